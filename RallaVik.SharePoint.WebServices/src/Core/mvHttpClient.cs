using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace RallaVik.SharePoint.WebServices.Core
{
    /// <summary>
    /// An HttpClient for a SharePoint server that does not sign in through Azure AD: it sends the
    /// registered credentials and cookies, the library's user agent, and asks for verbose JSON.
    /// </summary>
    public class mvHttpClient : HttpClient
    {
        public mvHttpClient(string url) : this(new Uri(url))
        {
        }

        private mvHttpClient(Uri uri) : base(new HttpClientHandler
        {
            Credentials = CredentialProviders.GetCredentials(uri),
            CookieContainer = CredentialProviders.GetCookies(uri),
            PreAuthenticate = true
        })
        {
            BaseAddress = new Uri(uri.AbsoluteUri.TrimEnd('/') + "/");
            DefaultRequestHeaders.UserAgent.ParseAdd(ServiceManager.DefaultUserAgent);
            DefaultRequestHeaders.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json; odata=verbose"));
        }
    }
}
