/*
 * Holds the settings for adding a package option to a site collection: option key, package key and
 * target URL. It also carries a Repair flag that is obsolete and only warns when used.
 */
using RallaVik.Solutions.Provisioning.Interfaces;
using System;

namespace RallaVik.Migration.Common.MIVEREN
{
    public class AddToSiteCollection : ISpAddToSiteCollection
    {
        public string OptionKey { get; set; }
        public string PackageKey { get; set; }
        public string Url { get; set; }

        [Obsolete("As PnP pushes content type changes on update, which affects libraries, we no longer repair content types", false)]
        public bool Repair { get; set; }
    }
}
