/*
 * Plain settable implementation of ISpAddToSiteCollection; nothing here validates its properties,
 * and any of the strings may be null.
 */
namespace RallaVik.Solutions.Provisioning.Interfaces
{
    public class SpAddToSiteCollection : ISpAddToSiteCollection
    {
        public string OptionKey { get; set; }

        public string PackageKey { get; set; }

        public string Url { get; set; }

        public bool Repair { get; set; }
    }
}
