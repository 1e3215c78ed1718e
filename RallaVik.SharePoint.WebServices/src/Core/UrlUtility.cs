/*
 * Tells SharePoint Online URLs apart by host suffix and reports which Azure cloud signs in for
 * them.
 */
using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RallaVik.SharePoint.WebServices.Core
{
    public static class UrlUtility
    {
        /// <summary>
        /// The SharePoint Online host suffixes and the cloud that signs in for each.
        /// </summary>
        public static ReadOnlyDictionary<string, AzureCloudInstance> SPOAuthorities { get; } =
            new ReadOnlyDictionary<string, AzureCloudInstance>(new Dictionary<string, AzureCloudInstance>
            {
                { "sharepoint.com", AzureCloudInstance.AzurePublic },
                { "sharepoint.us", AzureCloudInstance.AzureUsGovernment },
                { "sharepoint.de", AzureCloudInstance.AzureGermany },
                { "sharepoint.cn", AzureCloudInstance.AzureChina }
            });

        /// <summary>
        /// For callers that need only the yes or no, not the cloud.
        /// </summary>
        public static bool IsSharePointOnline(string path)
        {
            AzureCloudInstance cloudInstance;
            return IsSharePointOnline(path, out cloudInstance);
        }

        public static bool IsSharePointOnline(string path, out AzureCloudInstance cloudInstance)
        {
            // The cloud stays AzurePublic whenever the answer is false, including for a path that
            // is not an absolute URI.
            cloudInstance = AzureCloudInstance.AzurePublic;
            Uri uri;
            if (!Uri.TryCreate(path, UriKind.Absolute, out uri))
            {
                return false;
            }

            // The host must end with a dot and the suffix, ignoring case. So tenant.sharepoint.us
            // gives AzureUsGovernment, while a bare sharepoint.com host does not match.
            var key = SPOAuthorities.Keys.FirstOrDefault(x => uri.Host.EndsWith("." + x, StringComparison.OrdinalIgnoreCase));
            if (key == null)
            {
                return false;
            }

            cloudInstance = SPOAuthorities[key];
            return true;
        }
    }
}
