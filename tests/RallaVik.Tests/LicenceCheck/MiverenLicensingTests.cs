/*
 * These tests check where MiverenLicensing looks for a licence by counting the requests the
 * licence server receives. Each test takes LicenceRequestCount before acting and then asserts the
 * exact paths asked since. For the farm URL only the farm service is asked, and for a plain site
 * collection only the online /api/licences is asked; both refuse, so the licence is null. A cached
 * licence that is unsigned, or signed with a key made in the test, is rejected. GetLocalLicence
 * makes no request at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using RallaVik.Solutions.Provisioning.Auth;
using RallaVik.Solutions.Provisioning.LicenceCheck;
using static RallaVik.Tests.SharePoint.SharePointStandIn;
using Xunit;

namespace RallaVik.Tests.LicenceCheck
{
    public class MiverenLicensingTests
    {
        /// <summary>
        /// This is the one product code asked for, and it matches the product code written into the
        /// cached licence below.
        /// </summary>
        private static readonly List<string> s_codes = new List<string> { "MIVEREN" };

        // The stand-in licence server also plays the farm's web application, whose licence service it answers.
        private static string FarmUrl => LicenceServerUrl;

        /// <summary>
        /// Each call gives a new directory, so cached licences and tokens from one test never reach
        /// another.
        /// </summary>
        private static string NewLicenceDirectory() => Path.Combine(Path.GetTempPath(), "rallavik-licence-" + Guid.NewGuid().ToString("N"));

        private static MiverenLicensing NewLicensing(string webApplicationUrl, string licenceDirectory) =>
            new MiverenLicensing(new ClientContextFactory(Path.Combine(licenceDirectory, "tokens")), webApplicationUrl, licenceDirectory);

        /// <summary>A well-formed licence for the farm URL's cache file, unsigned or signed with a key made here and thrown away.</summary>
        private static void WriteCachedLicence(string licenceDirectory, bool signed)
        {
            var xml = new XmlDocument();
            // The expiry is a year ahead and the code matches, so only the signature can make this
            // licence fail.
            xml.LoadXml($"<rallavikproductdetails farmid=\"{Guid.NewGuid()}\"><product code=\"MIVEREN\" name=\"Provisioner\" expirydate=\"{DateTime.UtcNow.AddYears(1):yyyy-MM-ddTHH:mm:ssZ}\" /></rallavikproductdetails>");
            if (signed)
            {
                SignWithThrowAwayKey(xml);
            }
            Directory.CreateDirectory(licenceDirectory);
            xml.Save(Path.Combine(licenceDirectory, new Uri(FarmUrl).GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped).Replace("://", "_").Replace(":", "_") + ".xml"));
        }

        [Fact]
        public void GetLicence_TheFarmServiceRefusal_GivesNoLicence()
        {
            var asked = LicenceRequestCount;

            Assert.Null(NewLicensing(FarmUrl, NewLicenceDirectory()).GetLicence(s_codes));
            // There is exactly one request, so the farm's refusal does not fall back to the online
            // server.
            Assert.Equal(new[] { "/_vti_bin/rallavikdmfservice.asmx" }, LicenceRequestsSince(asked));
        }

        [Fact]
        public void GetLicence_WithoutAFarmService_AsksTheOnlineServerWhichRefuses()
        {
            var siteUrl = NewSiteCollection("Licensed");
            var asked = LicenceRequestCount;

            Assert.Null(NewLicensing(siteUrl, NewLicenceDirectory()).GetLicence(s_codes));
            Assert.Equal(new[] { "/api/licences" }, LicenceRequestsSince(asked));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GetLicence_ACachedLicenceThatDoesNotVerify_IsRejectedAndTheServerAsked(bool signed)
        {
            var licenceDirectory = NewLicenceDirectory();
            WriteCachedLicence(licenceDirectory, signed);
            var asked = LicenceRequestCount;

            // The rejected cache still leads to a single farm-service call.
            Assert.Null(NewLicensing(FarmUrl, licenceDirectory).GetLicence(s_codes));
            Assert.Equal(new[] { "/_vti_bin/rallavikdmfservice.asmx" }, LicenceRequestsSince(asked));
        }

        [Fact]
        public void GetLocalLicence_NeverCallsAServer()
        {
            var licenceDirectory = NewLicenceDirectory();
            var licensing = NewLicensing(FarmUrl, licenceDirectory);
            var asked = LicenceRequestCount;

            // The first call finds no cache file and the second finds one with a foreign
            // signature; neither call contacts a server.
            Assert.Null(licensing.GetLocalLicence(s_codes));
            WriteCachedLicence(licenceDirectory, true);
            Assert.Null(licensing.GetLocalLicence(s_codes));
            Assert.Equal(asked, LicenceRequestCount);
        }
    }
}
