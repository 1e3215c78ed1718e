using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.SharePoint.Client;

namespace RallaVik.Tests.SharePoint
{
    /// <summary>
    /// One loopback SharePoint stand-in for the test run, over one tenant folder
    /// (SHAREPOINT_STUB_ROOT, a new temporary folder unless set); each test makes its own site
    /// collection so tests do not see each other's changes.
    /// </summary>
    internal static class SharePointStandIn
    {
        private static readonly Lazy<int> s_port = new Lazy<int>(Start);

        public static string BaseUrl => $"http://127.0.0.1:{s_port.Value}";

        public static string NewSiteCollection(string title)
        {
            var url = $"{BaseUrl}/sites/{Guid.NewGuid():N}";
            StubStore.EnsureSiteCollection(url, title);
            return url;
        }

        private static int Start()
        {
            if (Environment.GetEnvironmentVariable("SHAREPOINT_STUB_ROOT") == null)
            {
                Environment.SetEnvironmentVariable("SHAREPOINT_STUB_ROOT", Path.Combine(Path.GetTempPath(), "rallavik-tests-" + Guid.NewGuid().ToString("N")));
            }

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new global::SharePointServer.SharePointServer(port);
            return port;
        }
    }
}
