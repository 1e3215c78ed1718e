// Stand-in for the licence servers (the Excel add-in family's licence service, the migration
// licence server, the provisioner's online licence server and the farm licence web service).
// It listens on 127.0.0.1 and refuses every request, in the form that each caller reads:
// api/licences (migration) gets no licence, api/tenants/{id}/status an unknown tenant, and
// every other request (the activator's api/licenses/...) a refusal with a notification.
using System;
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

        private readonly HttpListener _listener = new HttpListener();

        public LicenceServer(int port)
        {
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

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
                    var tenantStatus = path.StartsWith("/api/tenants/") && path.EndsWith("/status");
                    var body = Encoding.UTF8.GetBytes(tenantStatus ? NoLicenceTenant : path == "/api/licences" ? NoLicence : Refusal);
                    context.Response.StatusCode = (int)(tenantStatus ? HttpStatusCode.OK : HttpStatusCode.Forbidden);
                    context.Response.ContentType = "application/json";
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The listener has already answered a malformed request itself.
                }
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
