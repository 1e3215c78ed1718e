/*
 * Describes a web to provision, with the title defaulting to the name and the description to an
 * empty string. ProvisionAsync calls MiverenProvisioning.ProvisionWeb before the base
 * ProvisionAsync.
 */
using RallaVik.Migration.Common.MIVEREN;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    public sealed class ProvisionMiverenWeb : ProvisionMiverenObject, IProvisionWeb
    {
        public ProvisionMiverenWeb(string name, string packageKey, string optionKey) : base(name, SPObjectType.Web, packageKey, optionKey)
        {
            Title = name;
            Description = string.Empty;
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public string TemplateName { get; set; }

        public override async Task<ProvisionActionResult> ProvisionAsync(SPTarget target, SPTargetObject parentTargetObject, CancellationToken cancellationToken)
        {
            // Blocks a thread-pool thread until it finishes. The base step starts only after it
            // completes, and an exception here means the base step never runs.
            await Task.Run(() => MiverenProvisioning.ProvisionWeb(target, parentTargetObject, this));
            cancellationToken.ThrowIfCancellationRequested();

            return await base.ProvisionAsync(target, parentTargetObject, cancellationToken);
        }
    }
}
