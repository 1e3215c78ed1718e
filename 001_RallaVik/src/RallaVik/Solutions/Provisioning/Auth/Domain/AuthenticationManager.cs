/*
 * Builds an MSAL public client application for a site URL and uses it to get tokens from its cache
 * without prompting. CreatePublicClientApplicationAsync chooses the authority and app info.
 * SharePoint Online URLs use their cloud's common authority and the shared AadProvider's default
 * app. Other URLs use what ServiceAuthenticator detects. AcquireTokenSilentAsync reports every
 * outcome without a token as null, not as an exception. CredentialProviderUtility.AadProvider must
 * first be set through InitDefaults.
 */
using Microsoft.Identity.Client;
using RallaVik.SharePoint.WebServices.Core;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace RallaVik.Solutions.Provisioning.Auth.Domain
{
    public static class AuthenticationManager
    {
        public static bool IsAadAuth(string path)
        {
            AadAppClientInfo clientInfo;
            // The detected client info is thrown away; only the yes or no answer is returned.
            return ServiceAuthenticator.IsAadAuth(path, out clientInfo);
        }

        internal static async Task<(IPublicClientApplication, string[])> CreatePublicClientApplicationAsync(string path)
        {
            IPublicClientApplication publicClientApplication = null;
            string[] scopes = null;

            AzureCloudInstance cloudInstance;

            if (UrlUtility.IsSharePointOnline(path, out cloudInstance))
            {
                publicClientApplication = await CredentialProviderUtility.AadProvider.CreatePublicClientApplicationAsync(
                    path, AadProvider.CommonAuthorityEndpoints[cloudInstance], CredentialProviderUtility.AadProvider.DefaultAppInfo);
                scopes = new[] { AadProvider.GetSharePointOnlineDefaultScope(path) };

            }
            else
            {
                AadAppClientInfo clientInfo;

                if (ServiceAuthenticator.IsAadAuth(path, out clientInfo))
                {
                    publicClientApplication = await CredentialProviderUtility.AadProvider.CreatePublicClientApplicationAsync(path, clientInfo.Authority, clientInfo.AppInfo);
                    scopes = clientInfo.Scopes;
                }
            }
            // Both items are null when the URL is neither SharePoint Online nor detected as
            // AAD-authenticated.
            return (publicClientApplication, scopes);
        }
        public static async Task<AuthenticationResult> AcquireTokenSilentAsync(string path, string[] scopes)
        {
            // Only the client is used here; the scopes the caller passes replace the ones in the
            // tuple.
            var publicClient = (await CreatePublicClientApplicationAsync(path)).Item1;

            if (publicClient != null)
            {
                return await AcquireTokenSilentInternalAsync(publicClient, scopes);
            }
            return null;
        }

        private static async Task<AuthenticationResult> AcquireTokenSilentInternalAsync(IPublicClientApplication pca, string[] scopes)
        {
            try
            {
                // Only the first cached account is tried. With none, null is passed on, and any
                // MsalException, such as one asking for interactive sign-in, becomes null.
                var accounts = await pca.GetAccountsAsync();
                var result = await
                    pca.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).ExecuteAsync();

                return AuthenticationResult.FromMsalAuthenticationResult(result);
            }
            catch (MsalException)
            {
                return null;
            }
        }
    }
}
