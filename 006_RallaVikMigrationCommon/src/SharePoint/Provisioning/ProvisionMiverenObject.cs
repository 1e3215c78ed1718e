/*
 * Base class for provision objects that carry a package key and an option key on top of the common
 * name and target type.
 */
namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    public abstract class ProvisionMiverenObject : ProvisionBaseObject
    {
        protected ProvisionMiverenObject(string name, SPObjectType targetType, string packageKey, string optionKey) : base(name, targetType)
        {
            PackageKey = packageKey;
            OptionKey = optionKey;
        }

        public string PackageKey { get; set; }
        public string OptionKey { get; set; }
    }
}
