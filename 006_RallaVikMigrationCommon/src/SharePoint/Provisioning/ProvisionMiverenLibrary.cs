/*
 * Provisions a document library in two stages. First, MiverenProvisioning.ProvisionLibrary runs on
 * a thread-pool thread. Then the base ProvisionAsync runs the regular DocumentLibrary provision
 * action under the same parent and executes the linked actions.
 */
using RallaVik.Migration.Common.MIVEREN;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    public sealed class ProvisionMiverenLibrary : ProvisionMiverenObject, IProvisionLibrary
    {
        public ProvisionMiverenLibrary(string name, string packageKey, string optionKey) : base(name, SPObjectType.DocumentLibrary, packageKey, optionKey)
        {
            Title = name;
            Description = string.Empty;
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public string TemplateName { get; set; }
        public bool ShowOnQuickLaunch { get; set; }
        public bool EnableVersioning { get; set; }
        public bool EnableMinorVersions { get; set; }

        public override async Task<ProvisionActionResult> ProvisionAsync(SPTarget target, SPTargetObject parentTargetObject, CancellationToken cancellationToken)
        {
            // The token is not passed into this call, so cancellation is only noticed after it
            // returns. An exception thrown here stops provisioning before the base step runs.
            await Task.Run(() => MiverenProvisioning.ProvisionLibrary(target, parentTargetObject, this));
            cancellationToken.ThrowIfCancellationRequested();

            return await base.ProvisionAsync(target, parentTargetObject, cancellationToken);
        }
    }
}
