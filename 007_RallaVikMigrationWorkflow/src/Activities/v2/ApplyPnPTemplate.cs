/*
 * Applies a PnP provisioning template, supplied as XML text, directly to the web that holds the
 * current item. Execute returns early in validate-only runs. Otherwise it resolves the parent
 * target web and reads the template and optional parameters. ApplyProvisioningTemplate then parses
 * the XML, forces the scope to Undefined, merges the parameters and applies the template through a
 * client context opened on the web's URL. ApplyPnPTemplateAction differs: it only attaches a
 * linked action and does not contact the site at once.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.SharePoint;
using RallaVik.SharePoint.WebServices.Core;
using Microsoft.SharePoint.Client;
using PnP.Framework.Provisioning.Connectors;
using PnP.Framework.Provisioning.Model;
using PnP.Framework.Provisioning.ObjectHandlers;
using PnP.Framework.Provisioning.Providers.Xml;
using RallaVik.Migration.Common.SharePoint.Provisioning;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    [Obsolete("Use ApplyPnPTemplateAction instead.")]
    public class ApplyPnPTemplate : MigrationActivity
    {
        [DefaultValue(null)]
        [RequiredArgument]
        [Category(ProvisioningCategory)]
        public InArgument<string> Template { get; set; }

        [DefaultValue(null)]
        [Category(ProvisioningCategory)]
        public InArgument<IDictionary<string, string>> Parameters { get; set; }

        protected override void Execute(MigrationActivityContext context)
        {
            // In validate-only mode the method returns before any template is parsed or any site
            // is contacted.
            if (context.MigrationTarget.Settings.ValidateOnly)
                return;

            var targetWeb = GetParentTargetWeb(context);
            // GetParentTargetWeb can return null when the resolved target is not a web and has no
            // parent web. That case is turned into a MigrationException here.
            if (targetWeb == null)
                throw new MigrationException("ApplyPnPTemplate: Unable to get parent web for SourceItem");

            var template = Template.Get(context.ActivityContext);
            var parameters = Parameters.Get(context.ActivityContext);

            // The target web's ObjectPath is passed on as the URL for the client context.
            ApplyProvisioningTemplate(targetWeb.ObjectPath, template, parameters);
        }

        private static void ApplyProvisioningTemplate(string webUrl, string template, IDictionary<string, string> parameters = null)
        {
            var provider = new XMLStreamTemplateProvider();
            ProvisioningTemplate t;

            // The template string is encoded as UTF-8 because the XML provider reads from a
            // stream. The stream is disposed once parsing finishes.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(template)))
            {
                t = provider.GetTemplate(stream);
            }
            // The scope is set to Undefined whatever the XML declares.
            t.Scope = ProvisioningTemplateScope.Undefined;

            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    // The indexer is used, so a caller value replaces a template parameter with
                    // the same key. Keys the template lacks are added.
                    t.Parameters[parameter.Key] = parameter.Value;
                }
            }

            // The context is disposed after the template is applied, even if applying throws.
            using (var context = new miveRenClientContext(webUrl, true))
            {
                context.Web.ApplyProvisioningTemplate(t);
            }
        }
    }
}
