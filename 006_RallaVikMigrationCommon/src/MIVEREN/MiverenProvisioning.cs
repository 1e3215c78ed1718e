/*
 * Sends each provisioning request to the target's ProvisioningClient and turns an empty answer
 * into a MigrationException. Each public method first works out the URL of the new object. Site
 * collections take the parent's full URL, while webs and libraries go under the parent's web. The
 * method then passes the item's package key, option key and settings, and checks the IResult that
 * comes back.
 */
using System.Linq;
using RallaVik.Migration.Common.SharePoint;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using RallaVik.Migration.Common.Utilities;
using RallaVik.Solutions.Provisioning.Interfaces;

namespace RallaVik.Migration.Common.MIVEREN
{
    /// <summary>
    /// Creates site collections, webs and libraries through a Provisioner package option, at the
    /// URLs where the provisioning actions then find them.
    /// </summary>
    public static class MiverenProvisioning
    {
        public static void ProvisionSiteCollection(SPTarget target, SPTargetObject parentTargetObject, ProvisionMiverenSiteCollection siteCollection)
        {
            var url = parentTargetObject.MakeFullUrl(siteCollection.ServerRelativePath);
            // The error check uses the same url that was sent, so the message names the address
            // that was asked for.
            EnsureProvisioned(ProvisioningClient.GetClient(target).CreateSiteCollection(url, siteCollection.PackageKey, siteCollection.OptionKey,
                siteCollection.TemplateName, siteCollection.Title, siteCollection.LanguageId, (int)siteCollection.TimezoneId,
                (int)siteCollection.StorageInGigabytes, siteCollection.HubSite, siteCollection.Administrators, true), url);
        }

        public static void ProvisionWeb(SPTarget target, SPTargetObject parentTargetObject, ProvisionMiverenWeb web)
        {
            var url = ChildUrl(parentTargetObject, web.Name);
            EnsureProvisioned(ProvisioningClient.GetClient(target).CreateSite(url, web.PackageKey, web.OptionKey, web.Title, web.Description, 1033), url);
        }

        public static void ProvisionLibrary(SPTarget target, SPTargetObject parentTargetObject, ProvisionMiverenLibrary library)
        {
            var url = ChildUrl(parentTargetObject, library.Name);
            EnsureProvisioned(ProvisioningClient.GetClient(target).CreateLibrary(url, library.PackageKey, library.OptionKey, library.Title, library.Description), url);
        }

        /// <summary>
        /// The leaf is cleaned as ProvisionWebAction cleans it, so the action finds the new object.
        /// </summary>
        private static string ChildUrl(SPTargetObject parentTargetObject, string name)
        {
            // Under a site collection, the new item goes beneath its root web's path; under
            // anything else, beneath the parent's own web URL.
            var webUrl = parentTargetObject.ObjectType == SPObjectType.Site ? parentTargetObject.GetRootTargetWeb().ObjectPath : parentTargetObject.WebUrl;
            // Example: "/sites/a/" and "Docs" give "/sites/a/Docs", with exactly one slash between
            // them however the web URL ends.
            return webUrl.TrimEnd('/') + "/" + PnP.Framework.Utilities.UrlUtility.StripInvalidUrlChars(PathUtility.StripInvalidFileNameChars(name));
        }

        private static void EnsureProvisioned(IResult result, string url)
        {
            // A null result, a null component array and an empty array all count as failure; any
            // component at all counts as success, whatever it holds.
            if (result?.ResultComponents == null || !result.ResultComponents.Any())
            {
                throw new MigrationException($"RallaVik Provisioner did not provision '{url}'.");
            }
        }
    }
}
