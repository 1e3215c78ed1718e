/*
 * Signs in to Azure AD through MSAL for servers that use it and hands out bearer tokens for their
 * requests. Each call builds a fresh public client application, and all of them share one token
 * cache file, so a sign-in done by one is seen by later silent calls. SignInAsync tries a silent
 * token first and falls back to an interactive window on the main thread, while
 * AcquireTokenSilentAsync never prompts. The synchronous SignIn and AcquireTokenSilent wrap these
 * for callers that cannot await. GetTenantIdAsync and GetSharePointOnlineDefaultScope are static
 * helpers that derive a tenant id or a scope from a site URL.
 */
using Microsoft.Identity.Client;
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace RallaVik.SharePoint.WebServices.Core
{
    /// <summary>
    /// The application that signs in to Azure AD: its client id and redirect URI.
    /// </summary>
    public class AadAppInfo
    {
        public AadAppInfo(string clientId, Uri redirectUri)
        {
            ClientId = clientId;
            RedirectUri = redirectUri;
        }

        public string ClientId { get; }
        public Uri RedirectUri { get; }
    }

    /// <summary>
    /// Azure AD sign-in through MSAL, with the token cache kept in a file of the token cache
    /// directory.
    /// </summary>
    public class AadProvider : ICredentialPromptProvider
    {
        /// <summary>
        /// The multi-tenant "common" sign-in endpoint of each Azure cloud, keyed by cloud instance.
        /// </summary>
        public static IReadOnlyDictionary<AzureCloudInstance, string> CommonAuthorityEndpoints { get; } = new Dictionary<AzureCloudInstance, string>
        {
            { AzureCloudInstance.AzurePublic, "https://login.microsoftonline.com/common" },
            { AzureCloudInstance.AzureUsGovernment, "https://login.microsoftonline.us/common" },
            { AzureCloudInstance.AzureGermany, "https://login.microsoftonline.de/common" },
            { AzureCloudInstance.AzureChina, "https://login.chinacloudapi.cn/common" }
        };

        /// <summary>
        /// One cache file per provider, read and written by every client application this provider
        /// creates.
        /// </summary>
        private readonly string _tokenCacheFile;
        private readonly JoinableTaskFactory _joinableTaskFactory;
        /// <summary>
        /// Serialises the file reads and writes of the cache callbacks, which may run on different
        /// threads.
        /// </summary>
        private readonly object _cacheLock = new object();

        public AadProvider(string clientId, Uri redirectUri, string tokenCachePath, JoinableTaskFactory joinableTaskFactory)
        {
            DefaultAppInfo = new AadAppInfo(clientId, redirectUri);
            _tokenCacheFile = Path.Combine(tokenCachePath, "msal.cache");
            _joinableTaskFactory = joinableTaskFactory;
        }

        public AadAppInfo DefaultAppInfo { get; }

        /// <summary>
        /// Azure AD gives no credentials object; requests carry a bearer token instead.
        /// </summary>
        public ICredentials GetCredentials(Uri url)
        {
            return null;
        }

        public static string GetSharePointOnlineDefaultScope(string url)
        {
            var uri = new Uri(url);
            return $"{uri.Scheme}://{uri.Authority}/.default";
        }

        /// <summary>
        /// Reads the tenant id from the realm of the bearer challenge that the server answers an
        /// empty token with; Guid.Empty when there is none.
        /// </summary>
        public static async Task<Guid> GetTenantIdAsync(string url)
        {
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Get, url.TrimEnd('/') + "/_vti_bin/client.svc"))
            {
                // A bearer header with no token is refused, and the refusal's WWW-Authenticate
                // header carries the realm.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer");
                try
                {
                    using (var response = await client.SendAsync(request).ConfigureAwait(false))
                    {
                        // Takes the first challenge whose parameter has realm="...". A realm that
                        // is not a GUID gives Guid.Empty.
                        var realm = response.Headers.WwwAuthenticate
                            .Select(h => Regex.Match(h.Parameter ?? "", "realm=\"([^\"]+)\"", RegexOptions.IgnoreCase))
                            .FirstOrDefault(m => m.Success);
                        Guid tenantId;
                        return realm != null && Guid.TryParse(realm.Groups[1].Value, out tenantId) ? tenantId : Guid.Empty;
                    }
                }
                catch (HttpRequestException)
                {
                    // Only network failures are caught here; other exceptions, such as a timeout,
                    // reach the caller.
                    return Guid.Empty;
                }
            }
        }

        public Task<IPublicClientApplication> CreatePublicClientApplicationAsync(string path, string authority, AadAppInfo appInfo)
        {
            var publicClientApplication = PublicClientApplicationBuilder.Create(appInfo.ClientId)
                .WithAuthority(authority)
                .WithRedirectUri(appInfo.RedirectUri.ToString())
                .Build();

            publicClientApplication.UserTokenCache.SetBeforeAccess(args =>
            {
                lock (_cacheLock)
                {
                    // A missing file is passed as null, which starts MSAL with an empty cache.
                    args.TokenCache.DeserializeMsalV3(File.Exists(_tokenCacheFile) ? File.ReadAllBytes(_tokenCacheFile) : null);
                }
            });
            publicClientApplication.UserTokenCache.SetAfterAccess(args =>
            {
                // The file is rewritten only when the token operation changed the cache, for
                // example after a new sign-in or a refresh.
                if (args.HasStateChanged)
                {
                    lock (_cacheLock)
                    {
                        File.WriteAllBytes(_tokenCacheFile, args.TokenCache.SerializeMsalV3());
                    }
                }
            });

            return Task.FromResult<IPublicClientApplication>(publicClientApplication);
        }

        /// <summary>
        /// Signs in to the path interactively (over the window) unless a cached account still
        /// gets a token silently. True when a token was obtained; paths that do not use Azure AD
        /// need no sign-in and give true as well.
        /// </summary>
        public async Task<bool> SignInAsync(string path, IntPtr hwnd)
        {
            AadAppClientInfo clientInfo;
            if (!ServiceAuthenticator.IsAadAuth(path, out clientInfo))
            {
                return true;
            }

            var publicClientApplication = await CreatePublicClientApplicationAsync(path, clientInfo.Authority, clientInfo.AppInfo);
            var accounts = await publicClientApplication.GetAccountsAsync();
            try
            {
                // With no cached account, FirstOrDefault gives null and MSAL throws
                // MsalUiRequiredException, which leads to the interactive step. Other MSAL errors
                // from this call are not caught and reach the caller.
                await publicClientApplication.AcquireTokenSilent(clientInfo.Scopes, accounts.FirstOrDefault()).ExecuteAsync();
                return true;
            }
            catch (MsalUiRequiredException)
            {
            }

            try
            {
                // The interactive window must be opened on the UI thread that the
                // JoinableTaskContext was built for.
                await _joinableTaskFactory.SwitchToMainThreadAsync();
                await publicClientApplication.AcquireTokenInteractive(clientInfo.Scopes).WithParentActivityOrWindow(hwnd).ExecuteAsync();
                return true;
            }
            catch (MsalException)
            {
                // A cancelled or failed interactive sign-in gives false instead of throwing.
                return false;
            }
        }

        /// <summary>
        /// A token for the path from the cache, or null when there is none.
        /// </summary>
        internal async Task<string> AcquireTokenSilentAsync(string path)
        {
            AadAppClientInfo clientInfo;
            if (!ServiceAuthenticator.IsAadAuth(path, out clientInfo))
            {
                return null;
            }

            var publicClientApplication = await CreatePublicClientApplicationAsync(path, clientInfo.Authority, clientInfo.AppInfo);
            try
            {
                // Any MSAL failure, including the need for user interaction, gives null, so this
                // path never shows a window.
                var accounts = await publicClientApplication.GetAccountsAsync();
                var result = await publicClientApplication.AcquireTokenSilent(clientInfo.Scopes, accounts.FirstOrDefault()).ExecuteAsync();
                return result.AccessToken;
            }
            catch (MsalException)
            {
                return null;
            }
        }

        internal bool SignIn(string path)
        {
            // Run blocks until the task ends while still letting the main thread do the work it is
            // switched to, which avoids a deadlock when called from the UI thread. IntPtr.Zero
            // opens the window with no parent.
            return _joinableTaskFactory.Run(() => SignInAsync(path, IntPtr.Zero));
        }

        internal string AcquireTokenSilent(string path)
        {
            return _joinableTaskFactory.Run(() => AcquireTokenSilentAsync(path));
        }
    }
}
