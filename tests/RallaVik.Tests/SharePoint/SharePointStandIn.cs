using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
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

            var port = FreePort();
            new global::SharePointServer.SharePointServer(port);
            return port;
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static readonly Lazy<(LicenceServer.LicenceServer Server, string Url)> s_licence = new Lazy<(LicenceServer.LicenceServer, string)>(() =>
        {
            var port = FreePort();
            return (new LicenceServer.LicenceServer(port), $"http://127.0.0.1:{port}/");
        });

        /// <summary>One refusing licence-server stand-in for the test run.</summary>
        public static string LicenceServerUrl => s_licence.Value.Url;

        /// <summary>Points RALLAVIK_LICENCE_SERVER at the stand-in and gives the requests it has answered so far.</summary>
        public static int LicenceRequestCount
        {
            get
            {
                Environment.SetEnvironmentVariable("RALLAVIK_LICENCE_SERVER", s_licence.Value.Url);
                return s_licence.Value.Server.Requests.Count;
            }
        }

        public static string[] LicenceRequestsSince(int count) => s_licence.Value.Server.Requests.Skip(count).ToArray();

        /// <summary>Signs the licence with a key made here and thrown away.</summary>
        public static void SignWithThrowAwayKey(XmlDocument xml)
        {
            using (var key = new RSACryptoServiceProvider(2048))
            {
                var signedXml = new SignedXml(xml) { SigningKey = key };
                var reference = new Reference("");
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signedXml.AddReference(reference);
                signedXml.ComputeSignature();
                xml.DocumentElement.AppendChild(xml.ImportNode(signedXml.GetXml(), true));
            }
        }
    }
}
