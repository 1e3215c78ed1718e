/*
 * Attaches a MIVEREN add-to-site-collection action, identified by package and option keys, to the
 * current provision object. The keys are read when the activity runs, so values bound in the
 * workflow take precedence over the defaults set on the properties.
 */
using System.Activities;
using RallaVik.Migration.Common.MIVEREN;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using RallaVik.Migration.Common.SharePoint.Provisioning.Actions;
using LinkedMiverenAddToSiteCollectionAction = RallaVik.Migration.Common.SharePoint.Provisioning.Actions.MiverenAddToSiteCollectionAction;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public class MiverenAddToSiteCollectionAction : ProvisionActionActivity, IMiverenMigrationActivity
    {
        protected const string SiteCollectionCategory = "Site Collection";

        /// <summary>
        /// The two keys go unchanged into the linked action, which ProvisionActionActivity then
        /// appends to LinkedActions.
        /// </summary>
        protected override ILinkedProvisionAction GetProvisionAction(MigrationActivityContext context)
        {
            var packageKey = PackageKey.Get(context.ActivityContext);
            var optionKey = OptionKey.Get(context.ActivityContext);

            return new LinkedMiverenAddToSiteCollectionAction(packageKey, optionKey);
        }

        /// <inheritdoc />
        public InArgument<string> PackageKey { get; set; } = "MV_DMF";

        /// <inheritdoc />
        public InArgument<string> OptionKey { get; set; } = "MV_DMF_Add_SiteCollection";
    }
}
