/*
 * Implements IServiceClient with a URL fixed at construction and credentials, cookies and an
 * authorization header that can be set later.
 */
using RallaVik.SharePoint.WebServices.Core;
using System;
using System.Net;
using System.Net.Http;

namespace RallaVik.Solutions.Provisioning.Auth.Domain
{
    public class AuthServiceClient : IServiceClient
    {
        /// <summary>
        /// new Uri throws UriFormatException when path is not a valid absolute URI.
        /// </summary>
        public AuthServiceClient(string path)
        {
            Url = new Uri(path);
        }

        public AuthServiceClient(Uri path)
        {
            Url = path;
        }

        public Uri Url { get; }
        public ICredentials Credentials { get; set; }

        public CookieContainer CookieContainer { get; set; }
        public string AuthorizationHeader { get; set; }
    }
}
