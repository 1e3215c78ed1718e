using System;
using System.Web.Services.Protocols;

namespace RallaVik.SharePoint.WebServices.Core
{
    /// <summary>
    /// Base of the SOAP (asmx) services of a SharePoint web. The derived class names the service
    /// by serviceRelPath, which it may set after this constructor, so the proxy is made at the
    /// first call.
    /// </summary>
    public abstract class mvSPwebService<T> where T : SoapHttpClientProtocol, new()
    {
        private readonly string _path;
        protected string serviceRelPath;
        protected T service;

        protected mvSPwebService(string path)
        {
            _path = path;
        }

        /// <summary>Time-out of each call in milliseconds.</summary>
        public int Timeout { get; set; } = 100000;

        protected TResult invokeWebMethod<TResult>(Func<TResult> method)
        {
            if (service == null)
            {
                var uri = new Uri(_path.TrimEnd('/') + "/" + serviceRelPath.TrimStart('/'));
                service = new T
                {
                    Url = uri.AbsoluteUri,
                    Credentials = CredentialProviders.GetCredentials(uri),
                    CookieContainer = CredentialProviders.GetCookies(uri),
                    UserAgent = ServiceManager.DefaultUserAgent
                };
            }
            service.Timeout = Timeout;
            return method();
        }
    }
}
