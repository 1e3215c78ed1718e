/*
 * COM-visible contract holding an option key, a package key, a target URL and a Repair flag, all
 * as settable properties.
 */
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [Guid("A9D24E61-5F3B-4C87-B1E2-0C6F8D93A745")]
    [ComVisible(true)]
    public interface ISpAddToSiteCollection
    {
        string OptionKey { get; set; }

        string PackageKey { get; set; }

        string Url { get; set; }

        bool Repair { get; set; }
    }
}
