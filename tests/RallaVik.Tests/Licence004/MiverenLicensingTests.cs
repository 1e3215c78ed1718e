using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using RallaVik.Solutions.Provisioning.Auth;
using RallaVik.Solutions.Provisioning.LicenceCheck;
using RallaVik.Solutions.Provisioning.LicenceCheck.Helpers;
using RallaVik.Tests.SharePoint;
using Xunit;

namespace RallaVik.Tests.Licence004
{
    public class MiverenLicensingTests
    {
        private static readonly Lazy<(LicenceServer.LicenceServer Server, string Url)> s_licenceServer = new Lazy<(LicenceServer.LicenceServer, string)>(() =>
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var url = $"http://127.0.0.1:{port}/";
            Environment.SetEnvironmentVariable(WebRequestHelper.LicenceServerVariable, url);
            return (new LicenceServer.LicenceServer(port), url);
        });

        private static readonly List<string> s_codes = new List<string> { "MIVEREN" };

        private static LicenceServer.LicenceServer Server => s_licenceServer.Value.Server;

        // The stand-in licence server also plays the farm's web application, whose licence service it answers.
        private static string FarmUrl => s_licenceServer.Value.Url;

        private static string NewLicenceDirectory() => Path.Combine(Path.GetTempPath(), "rallavik-licence-" + Guid.NewGuid().ToString("N"));

        private static MiverenLicensing NewLicensing(string webApplicationUrl, string licenceDirectory) =>
            new MiverenLicensing(new ClientContextFactory(Path.Combine(licenceDirectory, "tokens")), webApplicationUrl, licenceDirectory);

        private static string[] AskedSince(int count) => Server.Requests.Skip(count).ToArray();

        /// <summary>A well-formed licence for the farm URL's cache file, unsigned or signed with a key made here and thrown away.</summary>
        private static void WriteCachedLicence(string licenceDirectory, bool signed)
        {
            var xml = new XmlDocument();
            xml.LoadXml($"<rallavikproductdetails farmid=\"{Guid.NewGuid()}\"><product code=\"MIVEREN\" name=\"Provisioner\" expirydate=\"{DateTime.UtcNow.AddYears(1):yyyy-MM-ddTHH:mm:ssZ}\" /></rallavikproductdetails>");
            if (signed)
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
            Directory.CreateDirectory(licenceDirectory);
            xml.Save(Path.Combine(licenceDirectory, new Uri(FarmUrl).GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped).Replace("://", "_").Replace(":", "_") + ".xml"));
        }

        [Fact]
        public void GetLicence_TheFarmServiceRefusal_GivesNoLicence()
        {
            var asked = Server.Requests.Count;

            Assert.Null(NewLicensing(FarmUrl, NewLicenceDirectory()).GetLicence(s_codes));
            Assert.Equal(new[] { "/_vti_bin/rallavikdmfservice.asmx" }, AskedSince(asked));
        }

        [Fact]
        public void GetLicence_WithoutAFarmService_AsksTheOnlineServerWhichRefuses()
        {
            var siteUrl = SharePointStandIn.NewSiteCollection("Licensed");
            var asked = Server.Requests.Count;

            Assert.Null(NewLicensing(siteUrl, NewLicenceDirectory()).GetLicence(s_codes));
            Assert.Equal(new[] { "/api/licences" }, AskedSince(asked));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GetLicence_ACachedLicenceThatDoesNotVerify_IsRejectedAndTheServerAsked(bool signed)
        {
            var licenceDirectory = NewLicenceDirectory();
            WriteCachedLicence(licenceDirectory, signed);
            var asked = Server.Requests.Count;

            Assert.Null(NewLicensing(FarmUrl, licenceDirectory).GetLicence(s_codes));
            Assert.Equal(new[] { "/_vti_bin/rallavikdmfservice.asmx" }, AskedSince(asked));
        }

        [Fact]
        public void GetLocalLicence_NeverCallsAServer()
        {
            var licenceDirectory = NewLicenceDirectory();
            var licensing = NewLicensing(FarmUrl, licenceDirectory);
            var asked = Server.Requests.Count;

            Assert.Null(licensing.GetLocalLicence(s_codes));
            WriteCachedLicence(licenceDirectory, true);
            Assert.Null(licensing.GetLocalLicence(s_codes));
            Assert.Equal(asked, Server.Requests.Count);
        }
    }
}
