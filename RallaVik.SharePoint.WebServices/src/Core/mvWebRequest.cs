/*
 * Builds HTTP requests to a SharePoint server that carry the credentials and cookies registered
 * for the request's URI and the library's user agent. Create makes the inner HttpWebRequest, fills
 * those three values from CredentialProviders and ServiceManager, and wraps it. The constructor is
 * private, so Create is the way to get an instance. The overridden members read and write the
 * inner request directly, so settings made on the wrapper are the ones the inner request sends.
 */
using System;
using System.IO;
using System.Net;

namespace RallaVik.SharePoint.WebServices.Core
{
    /// <summary>
    /// A web request to a SharePoint server with the registered credentials and cookies and the
    /// library's user agent.
    /// </summary>
    public class mvWebRequest : WebRequest
    {
        private readonly HttpWebRequest _request;

        private mvWebRequest(HttpWebRequest request)
        {
            _request = request;
        }

        /// <summary>
        /// This hides WebRequest.Create(string), so a call through mvWebRequest gets the wrapper,
        /// while a call through WebRequest still gets the framework's request.
        /// </summary>
        public static new mvWebRequest Create(string url)
        {
            var uri = new Uri(url);
            // The cast holds for http and https URIs; for another scheme the created request is of
            // a different type and the cast throws InvalidCastException.
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Credentials = CredentialProviders.GetCredentials(uri);
            request.CookieContainer = CredentialProviders.GetCookies(uri);
            request.UserAgent = ServiceManager.DefaultUserAgent;
            return new mvWebRequest(request);
        }

        public override string Method { get => _request.Method; set => _request.Method = value; }
        public override string ContentType { get => _request.ContentType; set => _request.ContentType = value; }
        public override long ContentLength { get => _request.ContentLength; set => _request.ContentLength = value; }
        public override WebHeaderCollection Headers { get => _request.Headers; set => _request.Headers = value; }
        public override Uri RequestUri => _request.RequestUri;
        public override int Timeout { get => _request.Timeout; set => _request.Timeout = value; }
        public string Accept { get => _request.Accept; set => _request.Accept = value; }

        public override Stream GetRequestStream() => _request.GetRequestStream();
        public override WebResponse GetResponse() => _request.GetResponse();
    }
}
