/*
 * Decides whether a server signs in through Azure AD and, when it does, with which authority, app
 * and scope. SharePoint Online hosts are settled from the URL alone and need a registered
 * AadProvider. Other servers are probed once with an empty bearer token, and the WWW-Authenticate
 * challenge of the refusal is read. That result is cached per server.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace RallaVik.SharePoint.WebServices.Core
{
    /// <summary>
    /// Where and how a server signs in through Azure AD.
    /// </summary>
    public class AadAppClientInfo
    {
        public string Authority { get; set; }
        public AadAppInfo AppInfo { get; set; }
        public string[] Scopes { get; set; }
    }

    /// <summary>
    /// Finds out whether a server signs in through Azure AD: SharePoint Online always does; any
    /// other server does when its bearer challenge names an Azure AD authorization URI.
    /// </summary>
    public static class ServiceAuthenticator
    {
        /// <summary>
        /// Keyed case-insensitively by scheme, host and any port; a null value records a server
        /// found not to use Azure AD.
        /// </summary>
        private static readonly ConcurrentDictionary<string, AadAppClientInfo> s_knownServers = new ConcurrentDictionary<string, AadAppClientInfo>(StringComparer.OrdinalIgnoreCase);

        public static bool IsAadAuth(string path, out AadAppClientInfo info)
        {
            var aadProvider = CredentialProviders.Get<AadProvider>(PromptTypes.ActiveDirectory);

            Microsoft.Identity.Client.AzureCloudInstance cloudInstance;
            if (UrlUtility.IsSharePointOnline(path, out cloudInstance))
            {
                // Without a registered AadProvider no client info is made, so even SharePoint
                // Online answers false here.
                info = aadProvider == null ? null : new AadAppClientInfo
                {
                    Authority = AadProvider.CommonAuthorityEndpoints[cloudInstance],
                    AppInfo = aadProvider.DefaultAppInfo,
                    Scopes = new[] { AadProvider.GetSharePointOnlineDefaultScope(path) }
                };
                return info != null;
            }

            // The answer of other servers is asked once per server and kept.
            var authority = new Uri(path).GetLeftPart(UriPartial.Authority);
            // The first path seen for a server decides its cached answer for every later path on
            // it.
            info = s_knownServers.GetOrAdd(authority, key => GetChallengeClientInfo(path, aadProvider));
            return info != null;
        }

        private static AadAppClientInfo GetChallengeClientInfo(string path, AadProvider aadProvider)
        {
            var request = (HttpWebRequest)WebRequest.Create(path.TrimEnd('/') + "/_vti_bin/client.svc");
            request.Headers.Add("Authorization: Bearer ");
            request.UserAgent = ServiceManager.DefaultUserAgent;
            request.AllowAutoRedirect = false;
            request.Timeout = 15000;
            try
            {
                using (request.GetResponse())
                {
                    // A successful response carries no challenge, so the server is taken not to
                    // use Azure AD.
                    return null;
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                var challenge = e.Response.Headers["WWW-Authenticate"] ?? "";
                var authorizationUri = Regex.Match(challenge, "authorization_uri=\"([^\"]+)\"", RegexOptions.IgnoreCase);
                var clientId = Regex.Match(challenge, "client_id=\"([^\"]+)\"", RegexOptions.IgnoreCase);
                if (!authorizationUri.Success)
                {
                    return null;
                }

                var authorizeUri = new Uri(authorizationUri.Groups[1].Value);
                // The challenge's client_id, when present or when there is no provider, is used
                // with the provider's redirect URI; otherwise the provider's default app is used.
                return new AadAppClientInfo
                {
                    Authority = authorizeUri.GetLeftPart(UriPartial.Authority) + "/" + authorizeUri.Segments.Skip(1).First().Trim('/'),
                    AppInfo = clientId.Success || aadProvider == null
                        ? new AadAppInfo(clientId.Groups[1].Value, aadProvider?.DefaultAppInfo.RedirectUri)
                        : aadProvider.DefaultAppInfo,
                    Scopes = new[] { AadProvider.GetSharePointOnlineDefaultScope(path) }
                };
            }
            catch (WebException)
            {
                // A failure with no response, such as a timeout, is also treated as no Azure AD,
                // and IsAadAuth caches that null like any other.
                return null;
            }
        }
    }
}
