/*
 * Helpers for SharePoint Online endpoints. GetTenantId sends a request with an empty bearer token
 * to client.svc and reads the tenant GUID from the realm in the WWW-Authenticate challenge of the
 * error response. TenantExists turns that into a yes or no answer. GetContextInfo posts to a
 * site's contextinfo endpoint and deserializes the JSON reply. The remaining methods reshape URL
 * strings.
 */
namespace RallaVik.Migration.Common.SharePoint.Utilities
{
    using log4net;
    using RallaVik.Migration.Common.SharePoint.Client;
    using RallaVik.Migration.Common.Utilities;
    using RallaVik.SharePoint.WebServices.Core;
    using System;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Runtime.Serialization.Json;

    public static class SPOUtility
    {
        private static readonly ILog s_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static Guid GetTenantId(string tenantUrl)
        {
            var proxy = WebRequest.GetSystemWebProxy();
            proxy.Credentials = CredentialCache.DefaultNetworkCredentials;

            WebRequest request = WebRequest.Create(string.Format("{0}/{1}",
                tenantUrl.TrimEnd('/'),
                "_vti_bin/client.svc"));
            request.Proxy = proxy;
            // The empty bearer token makes the server reject the request, and the tenant id is
            // read from that rejection.
            request.Headers.Add("Authorization: Bearer ");

            try
            {
                // A successful response yields no realm, so control falls through to Guid.Empty.
                using (request.GetResponse())
                {
                }
            }
            catch (WebException e)
            {
                var httpResponse = e.Response as HttpWebResponse;
                if (httpResponse != null)
                {
                    s_log.TryLogResponseInfo(httpResponse, "GetTenantId");
                }

                // Network failures with no response, a missing header or a missing realm all
                // return Guid.Empty rather than throwing.
                if (e.Response == null)
                {
                    return Guid.Empty;
                }

                var bearer = e.Response.Headers["WWW-Authenticate"];
                if (string.IsNullOrEmpty(bearer))
                {
                    return Guid.Empty;
                }

                var bearerIndex = bearer.IndexOf("Bearer realm=\"", StringComparison.Ordinal);
                if (bearerIndex < 0)
                {
                    return Guid.Empty;
                }

                var realmIndex = bearerIndex + "Bearer realm=\"".Length;
                // 36 characters is a GUID in hyphenated form. A shorter remainder or text that
                // does not parse as a GUID gives Guid.Empty.
                if (bearer.Length >= realmIndex + 36)
                {
                    if (Guid.TryParse(bearer.Substring(realmIndex, 36), out Guid targetRealm))
                    {
                        return targetRealm;
                    }
                }
            }

            return Guid.Empty;
        }

        public static string EscapeReservedUriCharacters(string uri)
        {
            // Apostrophes are doubled before percent-encoding, so "O'Neil" becomes "O%27%27Neil".
            return Uri.EscapeDataString(uri.Replace("'", "''"));
        }

        public static string GetSchemeAndAuthority(string path)
        {
            var uri = new Uri(path);
            var hostName = uri.GetLeftPart(UriPartial.Authority);

            return hostName;
        }

        public static bool TenantExists(string path)
        {
            return GetTenantId(path) != Guid.Empty;
        }

        public static ContextInfo GetContextInfo(string url)
        {
            // The request is a zero-length POST. Failures from the request or from deserialization
            // propagate to the caller, and the response is always closed.
            mvWebRequest request = mvWebRequest.Create(url.TrimEnd('/') + "/_api/contextinfo");
            request.Method = "POST";
            request.ContentType = "application/x-www-url-encoded";
            request.Accept = "application/json; odata=verbose";
            request.ContentLength = 0;

            HttpWebResponse response = null;
            DataContractJsonSerializer serializer = null;
            ContextInfo contextInformation = null;

            try
            {
                response = (HttpWebResponse) request.GetResponse();
                using (Stream responseStream = response.GetResponseStream())
                {
                    serializer = new DataContractJsonSerializer(typeof(ContextInfo));
                    contextInformation = (ContextInfo) serializer.ReadObject(responseStream);
                }
            }
            finally
            {
                response?.Close();
            }

            return contextInformation;
        }
    }
}
