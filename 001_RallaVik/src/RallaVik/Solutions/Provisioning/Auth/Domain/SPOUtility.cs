/*
 * URL helpers for SharePoint Online and OneDrive: tenant lookup, escaping, authority extraction,
 * and detecting OneDrive hosts and their cloud. The IsOneDrive overloads all lead to the Uri
 * version. It matches the end of the authority against host suffixes built from
 * UrlUtility.SPOAuthorities.
 */
using RallaVik.SharePoint.WebServices.Core;
using Microsoft.SharePoint.Client;
using Microsoft.Identity.Client;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace RallaVik.Solutions.Provisioning.Auth.Domain
{
    public static class SPOUtility
    {
        public static async Task<Guid> GetTenantIdAsync(string tenantUrl)
        {
            return await AadProvider.GetTenantIdAsync(tenantUrl);
        }

        /// <summary>
        /// Each SPO authority key K becomes "-my.K", so a host such as "tenant-my.K" maps to K's
        /// cloud instance.
        /// </summary>
        private static ReadOnlyDictionary<string, AzureCloudInstance> OneDriveAuthorities { get; } =
            new ReadOnlyDictionary<string, AzureCloudInstance>(
                UrlUtility.SPOAuthorities.ToDictionary(x => "-my." + x.Key, y => y.Value));


        public static string EscapeReservedUriCharacters(string uri)
        {
            // Single quotes are doubled before percent-encoding; a space, for example, becomes
            // "%20". Null or empty input comes back unchanged.
            return string.IsNullOrEmpty(uri) ? uri : Uri.EscapeDataString(uri.Replace("'", "''"));
        }

        public static string EncodeNonAsciiPrintableCharacters(string uri)
        {
            // Matches each character outside space to tilde and swaps it for its UTF-8 percent
            // form, e.g. "é" becomes "%C3%A9". Matching that runs past 500 ms throws
            // RegexMatchTimeoutException.
            Regex rx = new Regex("[^\x20-\x7E]", RegexOptions.None, TimeSpan.FromMilliseconds(500));
            string encoded = uri;
            foreach (Match match in rx.Matches(uri))
            {
                encoded = encoded.Replace(match.Value, Uri.EscapeDataString(match.Value));
            }
            return encoded;
        }

        public static string GetSchemeAndAuthority(string path)
        {
            var uri = new Uri(path);
            return uri.GetLeftPart(UriPartial.Authority);
        }

        public static bool IsSharePointOnline(string path)
        {
            return UrlUtility.IsSharePointOnline(path);
        }

        public static bool IsOneDrive(string path)
        {
            AzureCloudInstance cloudInstance;
            return IsOneDrive(path, out cloudInstance);
        }

        public static bool IsOneDrive(string path, out AzureCloudInstance cloudInstance)
        {
            Uri uri;
            // A relative or malformed path returns false, with AzurePublic as the cloud.
            if (!Uri.TryCreate(path, UriKind.Absolute, out uri))
            {
                cloudInstance = AzureCloudInstance.AzurePublic;
                return false;
            }

            return IsOneDrive(uri, out cloudInstance);
        }

        public static bool IsOneDrive(Uri path)
        {
            AzureCloudInstance cloudInstance;
            return IsOneDrive(path, out cloudInstance);
        }

        public static bool IsOneDrive(Uri path, out AzureCloudInstance cloudInstance)
        {
            cloudInstance = AzureCloudInstance.AzurePublic;
            var authority = path.GetLeftPart(UriPartial.Authority);
            // The suffix match ignores case. SingleOrDefault throws if more than one key matches,
            // and a non-default port left in the authority stops any match.
            var key = OneDriveAuthorities.Keys.SingleOrDefault(x => authority.EndsWith(x, StringComparison.OrdinalIgnoreCase));
            var result = !string.IsNullOrWhiteSpace(key);
            if (result)
            {
                cloudInstance = OneDriveAuthorities[key];
            }

            return result;
        }

        public static async Task<bool> TenantExistsAsync(string path)
        {
            // An empty Guid from the lookup means no tenant.
            return (await GetTenantIdAsync(path)) != Guid.Empty;
        }
    }
}
