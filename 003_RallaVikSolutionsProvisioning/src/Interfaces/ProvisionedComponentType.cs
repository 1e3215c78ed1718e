/*
 * Flags enum exposed to COM in which each component kind owns one bit, so values can be
 * OR-combined; for example, Site | Library is 0x10 | 0x40 = 0x50. None is zero.
 */
using System;
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [ComVisible(true)]
    [Guid("278EEE11-C2BA-487E-813F-3B6625CA2638")]
    [Flags]
    public enum ProvisionedComponentType
    {
        None = 0x000000,
        WebApplication = 0x000001,
        HubSite = 0x000002,
        SiteCollection = 0x000004,
        SiteCollectionFeature = 0x000008,
        Site = 0x000010,
        SiteFeature = 0x000020,
        Library = 0x000040,
        List = 0x000080,
        Folder = 0x000100,
        DocumentSet = 0x000200,
        Team = 0x000400,
        Group = 0x000800,
        Channel = 0x001000,
        TermGroup = 0x002000,
        TermSet = 0x004000,
        Term = 0x008000,
        SiteColumn = 0x010000,
        ContentType = 0x020000,
        User = 0x040000,
        SharePointGroup = 0x080000,
        Permission = 0x100000,
        /// <summary>
        /// Sets the 21 bits from 0x000001 through 0x100000, so it equals every other member
        /// combined.
        /// </summary>
        All = 0x1FFFFF
    }
}
