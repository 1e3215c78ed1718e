/*
 * Attaches a deferred PnP template step to the current provision object instead of applying the
 * template at once. GetProvisionAction wraps the template text and optional parameters in a linked
 * action, and ProvisionActionActivity adds that action to the object's LinkedActions.
 */
using System.Activities;
using System.Collections.Generic;
using System.ComponentModel;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.SharePoint;
using PnP.Framework.Provisioning.Connectors;
using PnP.Framework.Provisioning.Model;
using PnP.Framework.Provisioning.ObjectHandlers;
using PnP.Framework.Provisioning.Providers.Xml;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using RallaVik.Migration.Common.SharePoint.Provisioning.Actions;
using LinkedApplyPnPTemplateAction = RallaVik.Migration.Common.SharePoint.Provisioning.Actions.ApplyPnPTemplateAction;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public class ApplyPnPTemplateAction : ProvisionActionActivity
    {
        [DefaultValue(null)]
        [RequiredArgument]
        [Category(ProvisioningCategory)]
        public InArgument<string> Template { get; set; }

        [DefaultValue(null)]
        [Category(ProvisioningCategory)]
        public InArgument<IDictionary<string, string>> Parameters { get; set; }

        /// <summary>
        /// Both values are read at execution time. Parameters may be null and is passed on
        /// unchanged.
        /// </summary>
        protected override ILinkedProvisionAction GetProvisionAction(MigrationActivityContext context)
        {
            var template = Template.Get(context.ActivityContext);
            var parameters = Parameters.Get(context.ActivityContext);

            // The template text is stored as it is. It is neither parsed nor checked at this
            // point.
            return new LinkedApplyPnPTemplateAction(template, parameters);
        }
    }
}
