/*
 * Finds or creates a subsite under the parent object and returns a target object with its Id and
 * URL. The web name is stripped of invalid file-name and URL characters. It is then joined to the
 * parent path so the decoded full URL can be checked against the target's length limit, and it
 * serves as the relative URL for the existence check, the lookup or the creation. One context
 * opened on the parent's ObjectPath serves all of these calls.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RallaVik.Migration.Common.SharePoint.Client;
using RallaVik.Migration.Common.Utilities;
using RallaVik.SharePoint.WebServices.Core;
using UrlUtility = RallaVik.Migration.Common.SharePoint.Utilities.UrlUtility;
using Microsoft.SharePoint.Client;
using RallaVik.Migration.Common.SharePoint.Utilities;
using PnP.Framework.Entities;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Actions
{
    public class ProvisionWebAction : IProvisionAction
    {
        public async Task<ProvisionActionResult> ExecuteAsync(SPTarget target, SPTargetObject parentTargetObject, IProvisionObject provisionObject)
        {
            IProvisionWeb provisionWebObject = provisionObject as IProvisionWeb;
            if (provisionWebObject == null)
            {
                throw new ArgumentException("The ProvisionObject is not of type 'IProvisionWeb'", nameof(provisionObject));
            }

            // The cleaned name, not the raw Name, is what the existence check and the new web's
            // Url use, so two names that differ only by stripped characters reach the same web.
            var newSiteName = PnP.Framework.Utilities.UrlUtility.StripInvalidUrlChars(PathUtility.StripInvalidFileNameChars(provisionWebObject.Name));
            // Use DecodeUrl to convert any encoded %xx to a plain char for counting.
            // For example, %xx encoding for '#' is 7 chars long while '#' would only count as 1 char against the url char limit.
            string newSiteUrl = PathUtility.StripInvalidPathChars(UrlUtility.DecodeUrl(parentTargetObject.ObjectPath.TrimEnd('/') + "/" + newSiteName)).TrimEnd('/');
            // This check runs before the client context is opened, so it comes before any web is
            // looked up or created.
            target.ValidateDestinationPathLength(newSiteUrl);

            using (var context = new miveRenClientContext(parentTargetObject.ObjectPath, true))
            {
                var parentWeb = context.Web;
                Web targetWeb;
                // An existing web of that name is reused rather than recreated, so running this
                // twice returns the same web.
                if (parentWeb.WebExists(newSiteName))
                {
                    targetWeb = parentWeb.GetWeb(newSiteName);
                    context.Load(targetWeb, r => r.Id, r => r.Url);
                    await context.ExecuteQueryRetryAsync();
                }
                else
                {
                    SiteEntity webCreationInfo = new SiteEntity();
                    webCreationInfo.Url = newSiteName;
                    webCreationInfo.Title = provisionWebObject.Title;
                    webCreationInfo.Description = provisionWebObject.Description;
                    webCreationInfo.Template = provisionWebObject.TemplateName;
                    targetWeb = parentWeb.CreateWeb(webCreationInfo);
                    context.Load(targetWeb, r => r.Id, r => r.Url);
                    await context.ExecuteQueryRetryAsync();
                }
                // Both branches load the same Id and Url, and the result records
                // parentTargetObject as its parent.
                return new ProvisionActionResult(new SPTargetObject(targetWeb.Url, targetWeb.Id, provisionWebObject.TargetType, parentTargetObject));
            }
        }
    }
}
