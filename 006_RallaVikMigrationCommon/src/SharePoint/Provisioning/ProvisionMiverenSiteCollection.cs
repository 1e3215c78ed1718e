/*
 * Describes a site collection to provision. ProvisionAsync first calls
 * MiverenProvisioning.ProvisionSiteCollection on a thread-pool thread. It then calls the base
 * ProvisionAsync, which looks up the Site provision action for the parent's object type and runs
 * the linked actions.
 */
using RallaVik.Migration.Common.MIVEREN;
using RallaVik.Migration.Common.Utilities;
using System.Threading;
using System.Threading.Tasks;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    public sealed class ProvisionMiverenSiteCollection : ProvisionMiverenObject, IProvisionSite
    {
        public ProvisionMiverenSiteCollection(string name, string packageKey, string optionKey) : base(name, SPObjectType.Site, packageKey, optionKey)
        {
            Title = name;
        }
        
        public string Title { get; set; }
        public string TemplateName { get; set; }
        public uint TimezoneId { get; set; }
        public uint LanguageId { get; set; }
        public uint StorageInGigabytes { get; set; }
        public string Administrators { get; set; }

        public string HubSite { get; set; }
        
        /// <summary>
        /// Computed on every read from the current Name, so it follows later renames. Invalid
        /// file-name characters are stripped first, then invalid URL characters, and the result is
        /// always placed under /sites/.
        /// </summary>
        public string ServerRelativePath => "/sites/" + PnP.Framework.Utilities.UrlUtility.StripInvalidUrlChars(PathUtility.StripInvalidFileNameChars(Name));

        public override async Task<ProvisionActionResult> ProvisionAsync(SPTarget target, SPTargetObject parentTargetObject, CancellationToken cancellationToken)
        {
            await Task.Run(() => MiverenProvisioning.ProvisionSiteCollection(target, parentTargetObject, this));
            // Cancellation is checked only between the two stages, not during either one.
            cancellationToken.ThrowIfCancellationRequested();

            return await base.ProvisionAsync(target, parentTargetObject, cancellationToken);
        }
    }
}
