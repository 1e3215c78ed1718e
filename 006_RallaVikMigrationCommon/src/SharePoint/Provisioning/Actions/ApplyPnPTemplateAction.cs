using RallaVik.SharePoint.WebServices.Core;
using Microsoft.SharePoint.Client;
using PnP.Framework.Provisioning.Extensions;
using PnP.Framework.Provisioning.Model;
using PnP.Framework.Provisioning.Providers.Xml;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Actions
{
    /// <summary>
    /// Apply a PnP ProvisioningTemplate XML file to a site
    /// </summary>
    public class ApplyPnPTemplateAction : ILinkedProvisionAction
    {
        private readonly string _template;
        private readonly IDictionary<string, string> _parameters;

        /// <summary>
        /// Applies a PnP ProvisioningTemplate XML file 
        /// </summary>
        /// <param name="template">XML file content containing the PnP ProvisioningTemplate.</param> 
        /// <param name="parameters">Optional parameters to inject into the template..</param> 
        public ApplyPnPTemplateAction(string template, IDictionary<string, string> parameters = null)
        {
            _template = template;
            _parameters = parameters;
        }

        /// <summary>
        /// Perform an action on the target SharePoint object
        /// </summary>
        /// <param name="target">Target SharePoint configuration</param>
        /// <param name="parentTargetObject">Target SharePoint site collection, web, list or folder, depending on parent action level</param> 
        public async Task ExecuteAsync(SPTarget target, SPTargetObject parentTargetObject)
        {
            // Template application is synchronous, so it runs on a worker thread to keep callers
            // from blocking.
            await Task.Run(() =>
            {
                XMLTemplateProvider provider = new XMLStreamTemplateProvider();

                ProvisioningTemplate tpl;
                using (MemoryStream templateStream = new MemoryStream(Encoding.UTF8.GetBytes(_template)))
                {
                    tpl = provider.GetTemplate(templateStream);
                }

                // Web scope is forced, so the template applies to the web at
                // parentTargetObject.WebUrl whatever scope the XML names.
                tpl.Scope = PnP.Framework.Provisioning.Model.ProvisioningTemplateScope.Web;

                // Given parameters replace template parameters of the same key; others in the
                // template stay.
                if (_parameters != null)
                {
                    foreach (var kvp in _parameters)
                        tpl.Parameters[kvp.Key] = kvp.Value;
                }

                // A new client context is built for each run and disposed when the template has
                // been applied.
                using (ClientContext context = new miveRenClientContext(parentTargetObject.WebUrl, true))
                {
                    context.Web.ApplyProvisioningTemplate(tpl);
                }
            });
        }
    }
}
