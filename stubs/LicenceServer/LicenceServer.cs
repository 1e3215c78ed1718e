// Stand-in for the licence servers (the Excel add-in family's licence service, the migration
// licence server, the provisioner's online licence server and the farm licence web service).
// It listens on 127.0.0.1 and refuses every request, in the form that each caller reads:
// api/licences (migration, provisioner) gets no licence, api/tenants/{id}/status an unknown tenant,
// the farm service's GetFarmLicence (/_vti_bin/rallavikdmfservice.asmx) a licence root with a
// status, and every other request (the activator's api/licenses/...) a refusal with a notification.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenceServer
{
    public sealed class LicenceServer : IDisposable
    {
        private const string Refusal =
            "{\"IsManaged\":true,\"IsValid\":false,\"CanResetLicense\":false," +
            "\"Notification\":{\"Title\":\"License refused\",\"Message\":\"The license server refused this license key.\"}}";

        // The migration licence client reads a JSON string holding the licence: a blank one is none.
        private const string NoLicence = "\"\"";

        // The migration licence panel reads the tenant's status: the service knows no licensed tenant.
        private const string NoLicenceTenant = "\"NotFound\"";

        // The farm licence service reads a root carrying a status as no licence.
        private const string FarmRefusal =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
            "<soap:Body><GetFarmLicenceResponse xmlns=\"http://tempuri.org/\"><GetFarmLicenceResult>" +
            "<rallavikproductdetails xmlns=\"\" status=\"Unlicensed\" /></GetFarmLicenceResult></GetFarmLicenceResponse></soap:Body></soap:Envelope>";

        private readonly HttpListener _listener = new HttpListener();

        public LicenceServer(int port)
        {
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The path of every request answered, in order.</summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            using (new LicenceServer(port))
            {
                Console.WriteLine($"Licence server stand-in refusing every request on http://127.0.0.1:{port}/");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    var path = context.Request.Url.AbsolutePath;
                    Requests.Enqueue(path);
                    if (path.EndsWith("/_vti_bin/rallavikdmfservice.asmx", StringComparison.OrdinalIgnoreCase))
                    {
                        Write(context.Response, HttpStatusCode.OK, "text/xml; charset=utf-8", FarmRefusal);
                        continue;
                    }

                    var tenantStatus = path.StartsWith("/api/tenants/") && path.EndsWith("/status");
                    Write(context.Response, tenantStatus ? HttpStatusCode.OK : HttpStatusCode.Forbidden, "application/json",
                        tenantStatus ? NoLicenceTenant : path == "/api/licences" ? NoLicence : Refusal);
                }
                catch (Exception)
                {
                    // The listener has already answered a malformed request itself.
                }
            }
        }

        private static void Write(HttpListenerResponse response, HttpStatusCode status, string contentType, string text)
        {
            var body = Encoding.UTF8.GetBytes(text);
            response.StatusCode = (int)status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
