using System;
using System.Net;

namespace RallaVik.SharePoint.WebServices.Core
{
    /// <summary>
    /// A client of a server: where it is and what it signs in with.
    /// </summary>
    public interface IServiceClient
    {
        Uri Url { get; }
        ICredentials Credentials { get; set; }
        CookieContainer CookieContainer { get; set; }
        string AuthorizationHeader { get; set; }
    }
}
