/*
 * Posts a licence request to a licence server over HTTP and returns the response body as a string,
 * or null on any failure. The request carries the tenant id for the given SharePoint path, the
 * current user's login name read through a client context, a fixed product code, and the assembly
 * and OS versions. Every exception is logged and swallowed here, including the one thrown when no
 * tenant is found.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using RallaVik.Migration.Common.SharePoint.Utilities;
using RallaVik.SharePoint.WebServices.Core;
using RallaVik.SharePoint.WebServices.Licensing;
using Microsoft.SharePoint.Client;

namespace RallaVik.Migration.Common.Licensing
{
    internal static class LicenceClient
    {
        private static readonly ILog s_log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        
        internal static string RequestLicence(string serverPath)
        {
            try
            {
                // Routes the request through the system proxy and authenticates to it with the
                // current user's default network credentials.
                IWebProxy webProxy = WebRequest.GetSystemWebProxy();
                webProxy.Credentials = CredentialCache.DefaultNetworkCredentials;

                var handler = new HttpClientHandler
                {
                    Proxy = webProxy
                };

                using (HttpClient client = new HttpClient(handler))
                {
                    client.BaseAddress = new Uri(LicenceServerSetting.Url);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // After 15 seconds the request is cancelled. The cancellation surfaces as an
                    // exception from WaitAll and is logged below.
                    client.Timeout = TimeSpan.FromSeconds(15);

                    LicenceRequest licenceRequest = LicenceRequest.Create(serverPath);
                    Task<HttpResponseMessage> postTask = client.PostAsJsonAsync("api/licences", licenceRequest);
                    // The body is deserialized as a JSON string value, so the licence XML must
                    // arrive JSON-encoded. Unwrap flattens the nested read task.
                    Task<string> readTask = postTask.ContinueWith(antecedent => antecedent.Result.Content.ReadAsAsync<string>()).Unwrap();
                    // Blocks the calling thread until both tasks finish; a failed post also faults
                    // readTask.
                    Task.WaitAll(postTask, readTask);
                    // An empty or whitespace body falls through and returns null.
                    if (!string.IsNullOrWhiteSpace(readTask.Result))
                    {
                        return readTask.Result;
                    }
                }
            }
            catch (Exception ex)
            {
                s_log.Error(ex);
            }
            return null;
        }

        private class LicenceRequest
        {
            /// <summary>
            /// The constructor is private, so instances come only from Create.
            /// </summary>
            private LicenceRequest()
            {
            }

            public Guid TenantId { get; set; }

            public string UserId { get; set; }

            public string ProductCode { get; set; }

            public string ProductVersion { get; set; }

            public string OSVersion { get; set; }

            public string MSOVersion { get; set; }

            public static LicenceRequest Create(string path)
            {
                // An empty tenant id stops before any user lookup or HTTP call, and RequestLicence
                // then returns null.
                Guid tenantId = SPOUtility.GetTenantId(path);
                if (tenantId == Guid.Empty)
                {
                    throw new ArgumentException("tenantId");
                }
                return new LicenceRequest
                {
                    TenantId = tenantId,
                    UserId = GetUserLoginName(path),
                    ProductCode = "Migration",
                    ProductVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                    OSVersion = Environment.OSVersion.Version.ToString(),
                    MSOVersion = null,
                };
            }

            /// <summary>
            /// Opens a client context for the path, loads only the web's CurrentUser, and runs a
            /// single query to read its login name.
            /// </summary>
            private static string GetUserLoginName(string path)
            {
                using (miveRenClientContext clientContext = new miveRenClientContext(path, false))
                {
                    clientContext.Load(clientContext.Web, x => x.CurrentUser);
                    clientContext.ExecuteQuery();
                    return clientContext.Web.CurrentUser.LoginName;
                }
            }
        }
    }
}
