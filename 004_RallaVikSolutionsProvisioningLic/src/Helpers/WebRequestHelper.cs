/*
 * Posts a JSON licence request to the licence server and returns the server's string reply.
 * RequestLicence builds an HttpClient that goes through the system proxy with the process's
 * network credentials. It has LicenceRequest.Create look up the tenant for the URL, then waits
 * synchronously for both the post and the reading of the body.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using RallaVik.Solutions.Provisioning.Auth.Domain;
using RallaVik.SharePoint.WebServices.Licensing;

namespace RallaVik.Solutions.Provisioning.LicenceCheck.Helpers
{
    /// <summary>
    /// Asks the online licence server (at LicenceServerSetting.Url) for the licence of a web
    /// application's tenant.
    /// </summary>
    public static class WebRequestHelper
    {
        /// <summary>
        /// Returns the licence XML string from the server's JSON reply, or null on any failure or blank reply.
        /// </summary>
        public static string RequestLicence(string webApplicationUrl, string loginName)
        {
            // Every failure is swallowed here and ends as null, including a missing tenant, a
            // timeout or an unreadable body.
            try
            {
                IWebProxy webProxy = WebRequest.GetSystemWebProxy();
                // The proxy authenticates as the account the process runs under.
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
                    // After 15 seconds the post is cancelled; the resulting exception lands in the
                    // catch, so the method returns null.
                    client.Timeout = TimeSpan.FromSeconds(15);

                    // Throws before any request is sent when no tenant id is found for the URL.
                    LicenceRequest licenceRequest = LicenceRequest.Create(webApplicationUrl, loginName);
                    Task<HttpResponseMessage> postTask = client.PostAsJsonAsync("api/licences", licenceRequest);
                    // The body is read whatever the status code.
                    Task<string> readTask = postTask.ContinueWith(antecedent => antecedent.Result.Content.ReadAsAsync<string>()).Unwrap();
                    // Blocks the calling thread; a failed post also faults the read task, and
                    // WaitAll rethrows both as an AggregateException.
                    Task.WaitAll(postTask, readTask);
                    // A blank body, for example "" or "  ", is treated the same as getting no
                    // licence.
                    if (!string.IsNullOrWhiteSpace(readTask.Result))
                    {
                        return readTask.Result;
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Request body serialised to JSON by property name; instances come only from Create,
        /// because the constructor is private.
        /// </summary>
        private class LicenceRequest
        {
            private LicenceRequest()
            {
            }

            public Guid TenantId { get; set; }

            public string UserId { get; set; }

            public string ProductCode { get; set; }

            public string ProductVersion { get; set; }

            public string OSVersion { get; set; }

            public string MSOVersion { get; set; }

            public static LicenceRequest Create(string path, string loginName)
            {
                // Blocks on the asynchronous tenant lookup for the web application URL.
                Guid tenantId = SPOUtility.GetTenantIdAsync(path).GetAwaiter().GetResult();
                // An empty Guid is refused; the exception is caught in RequestLicence, which then
                // returns null.
                if (tenantId == Guid.Empty)
                {
                    throw new ArgumentException("tenantId");
                }
                // ProductVersion is this assembly's version, and MSOVersion is always sent as
                // null.
                return new LicenceRequest
                {
                    TenantId = tenantId,
                    UserId = loginName,
                    // The farm service's licence key for this product.
                    ProductCode = "MIVEREN",
                    ProductVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                    OSVersion = Environment.OSVersion.Version.ToString(),
                    MSOVersion = null,
                };
            }
        }
    }
}
