using RallaVik.Solutions.Provisioning.Auth.Domain;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.SharePoint.WebServices.Core;
using System.Net.Http.Headers;
using System.Net.Http;

namespace RallaVik.Solutions.Provisioning.Auth
{
    /// <summary>
    /// Class HttpClientFactory. The class that public members exposed from outer world
    /// to retrieve HttpClient to use Graph API
    /// </summary>
    /// <seealso cref="IHttpClientFactory" />
    public class HttpClientFactory : IHttpClientFactory
    {
        private const string _graphResource = "https://graph.microsoft.com";

        /// <summary>
        /// Directory of the cached tokens
        /// </summary>
        public string TokenCacheDirectory { get; private set; }

        /// <summary>
        /// Creates the factory for the given token cache directory
        /// </summary>
        /// <param name="tokenCachePath">Cached token path</param>
        public HttpClientFactory(string tokenCachePath)
        {
            TokenCacheDirectory = tokenCachePath;
        }

        /// <summary>
        /// Opens cached token and do graph api client by reading the token
        /// </summary>
        /// <param name="url">SharePoint url</param>
        /// <returns>Configure and return the <see cref="HttpClient"/></returns>
        public HttpClient CreateGraphClient(string url)
        {
            // Sets CredentialPrompt as default
            CredentialProviderUtility.InitDefaults(TokenCacheDirectory);
            HttpClient httpClient = new HttpClient();
            // Only SharePoint Online URLs get a Graph token; for any other URL a plain client with
            // no credentials is returned.
            if (SPOUtility.IsSharePointOnline(url))
            {
                // Factory.Run blocks this synchronous method until the silent acquisition
                // finishes; a null result or a token failure leaves the client without an
                // Authorization header.
                var accessToken = CredentialProviderUtility.JoinableTaskContext.Factory.Run(async () => await AuthenticationManager.AcquireTokenSilentAsync(url, new[] { $"{_graphResource}/.default" }));
                if (!string.IsNullOrWhiteSpace(accessToken?.AccessToken))
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken.AccessToken);
                }
            }
            return httpClient;
        }

        /// <summary>
        /// Opens cached token and do SharePoint api client by reading the token
        /// </summary>
        /// <param name="url">SharePoint url</param>
        /// <returns>Configure and return the <see cref="HttpClient"/></returns>
        public HttpClient CreateSharePointClient(string url)
        {
            // Sets CredentialPrompt as default
            CredentialProviderUtility.InitDefaults(TokenCacheDirectory);

            if (SPOUtility.IsSharePointOnline(url))
            {
                var scope = AadProvider.GetSharePointOnlineDefaultScope(url);
                // The scope is the SharePoint Online default scope for the URL, not the Graph one,
                // so the token is valid only against that SharePoint host.
                var accessToken = CredentialProviderUtility.JoinableTaskContext.Factory.Run(async () => await AuthenticationManager.AcquireTokenSilentAsync(url, new[] { scope }));

                if (!string.IsNullOrWhiteSpace(accessToken?.AccessToken))
                {
                    // The header is set on a new client; the caller owns it and must dispose it.
                    return new HttpClient { DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("Bearer", accessToken.AccessToken) } };
                }
            }

            // Fallback for on-premises URLs or when no cached token exists: a client built for the
            // URL rather than a bearer token.
            return new mvHttpClient(url);
        }
    }
}
