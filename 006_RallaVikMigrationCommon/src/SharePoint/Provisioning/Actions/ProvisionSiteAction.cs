using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RallaVik.Migration.Common.MIVEREN;
using RallaVik.Migration.Common.SharePoint.Client;
using RallaVik.Migration.Common.SharePoint.Utilities;
using RallaVik.Migration.Common.Utilities;
using RallaVik.SharePoint.WebServices.Core;
using UrlUtility = RallaVik.Migration.Common.SharePoint.Utilities.UrlUtility;
using Microsoft.SharePoint.Client;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Actions
{
    /// <summary>
    /// Does not create the site collection; it checks that one created elsewhere exists and returns
    /// its identity.
    /// </summary>
    public class ProvisionSiteAction : IProvisionAction
    {
        public async Task<ProvisionActionResult> ExecuteAsync(SPTarget target, SPTargetObject parentTargetObject, IProvisionObject provisionObject)
        {
            IProvisionSite provisionSiteObject = provisionObject as IProvisionSite;
            if (provisionSiteObject == null)
            {
                throw new ArgumentException("The ProvisionObject is not of type 'IProvisionSite'", nameof(provisionObject));
            }

            // The server-relative path is made absolute against the parent, so the parent and new
            // site must share a host.
            string newSiteUrl = parentTargetObject.MakeFullUrl(provisionSiteObject.ServerRelativePath);
            // Use DecodeUrl to convert any encoded %xx to a plain char for counting.
            // For example, %xx encoding for '#' is 7 chars long while '#' would only count as 1 char against the url char limit.
            string destinationObjectPath = PathUtility.StripInvalidPathChars(UrlUtility.DecodeUrl(newSiteUrl)).TrimEnd('/');
            target.ValidateDestinationPathLength(destinationObjectPath);

            // Use a fresh HTTP client to check that the new site exists.
            var authProvider = new HttpClientFactory(target);
            // The check uses a separate client from the context below, so a cached context cannot
            // answer for a site it has not seen.
            var sharePointClient = await authProvider.CreateSharePointClientAsync(newSiteUrl);
            bool targetSiteExists = sharePointClient.WebExists(newSiteUrl);
            if (!targetSiteExists)
            {
                // A missing site is an error rather than a creation trigger.
                throw new ArgumentException($"Site with '{newSiteUrl}' URL does not exist. MIVEREN did not provision the site.");
            }

            using (miveRenClientContext context = new miveRenClientContext(newSiteUrl, true))
            {
                var site = context.Site;
                context.Load(site, s => s.Url, s => s.Id);
                await context.ExecuteQueryRetryAsync();
                // No parent is passed, so the site becomes a top-level object in the target tree.
                return new ProvisionActionResult(new SPTargetObject(site.Url, site.Id, provisionSiteObject.TargetType));
            }
        }
    }
}
