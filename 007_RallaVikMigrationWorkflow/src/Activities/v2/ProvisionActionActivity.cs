/*
 * Base for activities that create no provision object themselves and instead append a linked
 * action to the one already published in the workflow.
 */
using System.Activities;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.SharePoint.Provisioning;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public abstract class ProvisionActionActivity : MigrationActivity
    {
        protected abstract ILinkedProvisionAction GetProvisionAction(MigrationActivityContext context);

        protected sealed override void Execute(MigrationActivityContext context)
        {
            var provisionAction = GetProvisionAction(context);
            
            // If no provision object is set, or its LinkedActions is null, nothing is added. The
            // action is still created either way.
            context.ProvisionObject?.LinkedActions?.Add(provisionAction);
        }
    }
}
