using Microsoft.SharePoint.Client;
using System;

namespace RallaVik.SharePoint.WebServices.Core
{
    /// <summary>
    /// A CSOM context that signs in the way the server asks: a bearer token from Azure AD for
    /// SharePoint Online (and servers that sign in through Azure AD), otherwise the credentials and
    /// cookies of the registered prompt providers.
    /// </summary>
    public class miveRenClientContext : ClientContext
    {
        public miveRenClientContext(string url) : this(url, true)
        {
        }

        /// <param name="url">Web URL</param>
        /// <param name="allowPrompt">Whether a sign-in window may be shown when the cached token is not enough.</param>
        public miveRenClientContext(string url, bool allowPrompt) : base(url)
        {
            AllowPrompt = allowPrompt;
            var uri = new Uri(url);
            AadAppClientInfo clientInfo;
            var aadProvider = CredentialProviders.Get<AadProvider>(PromptTypes.ActiveDirectory);
            if (aadProvider != null && ServiceAuthenticator.IsAadAuth(url, out clientInfo))
            {
                ExecutingWebRequest += (sender, e) =>
                {
                    var token = aadProvider.AcquireTokenSilent(url);
                    if (token == null && AllowPrompt && aadProvider.SignIn(url))
                    {
                        token = aadProvider.AcquireTokenSilent(url);
                    }
                    if (token != null)
                    {
                        e.WebRequestExecutor.WebRequest.Headers["Authorization"] = "Bearer " + token;
                    }
                };
            }
            else
            {
                Credentials = CredentialProviders.GetCredentials(uri);
                ExecutingWebRequest += (sender, e) => e.WebRequestExecutor.WebRequest.CookieContainer = CredentialProviders.GetCookies(uri);
            }
            ExecutingWebRequest += (sender, e) => e.WebRequestExecutor.WebRequest.UserAgent = ServiceManager.DefaultUserAgent;
        }

        public bool AllowPrompt { get; }
    }
}
