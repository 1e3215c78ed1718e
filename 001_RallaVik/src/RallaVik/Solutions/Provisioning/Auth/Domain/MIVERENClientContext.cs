/*
 * Client context that waits up to 1,000,000 ms (about 16.7 minutes) per request and stamps each
 * web request with CredentialProviderUtility.DefaultUserAgent.
 */
using Microsoft.SharePoint.Client;
using RallaVik.SharePoint.WebServices.Core;
using System.Net.Http.Headers;
using System.Net;

namespace RallaVik.Solutions.Provisioning.Auth.Domain
{
    public class MIVERENClientContext : miveRenClientContext
    {
        public MIVERENClientContext(string webUrl) : base(webUrl, false)
        {
            RequestTimeout = 1000000;
            ExecutingWebRequest += (sender, e) => e.WebRequestExecutor.WebRequest.UserAgent = CredentialProviderUtility.DefaultUserAgent;
        }
    }
}
