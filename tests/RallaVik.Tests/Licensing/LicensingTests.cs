/*
 * Checks the licence code in cases where no licence is granted: a refused server request, a cached
 * licence file that does not verify, the status panel for a tenant the server reports as not
 * found, how a product's expiry is read and judged, and an unlicensed run that stops at its item
 * limit. The static constructor gives the class its own application-data folder and builds the
 * database tables there before any test runs, since cached licences and packages are kept there.
 * Each test notes LicenceRequestCount first and then compares only the requests made since, so
 * requests from other tests do not count.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.Licensing;
using RallaVik.Migration.Common.Migrations;
using RallaVik.Migration.Common.Model;
using RallaVik.Migration.Common.SharePoint;
using RallaVik.Migration.Common.SharePoint.Utilities;
using RallaVik.Migration.Common.UI.Controls;
using RallaVik.SharePoint.WebServices.Licensing;
using RallaVik.Tests.Migration;
using RallaVik.Tests.SharePoint;
using static RallaVik.Tests.SharePoint.SharePointStandIn;
using Xunit;

namespace RallaVik.Tests.Licensing
{
    public class LicensingTests
    {
        static LicensingTests()
        {
            // The database and the licence store live in the application-data folder: a folder of this test's own.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "lic006-appdata-" + Guid.NewGuid().ToString("N")));
            // The tables are made from the initial migration's own operations: they are generated
            // as SQL for this context's model and executed on the context's connection.
            using (var context = new MigrationContext())
            {
                var commands = context.GetService<IMigrationsSqlGenerator>().Generate(new InitialCreate().UpOperations, context.Model);
                context.GetService<IMigrationCommandExecutor>().ExecuteNonQuery(commands, context.GetService<IRelationalConnection>());
            }
        }

        [Fact]
        public void GetLicence_TheServerRefuses_GivesNoLicence()
        {
            var site = SharePointStandIn.NewSiteCollection("Licence");
            var asked = LicenceRequestCount;

            // The call passes true as its second argument. The server's refusal must give null
            // rather than an exception, after one request to /api/licences.
            Assert.Null(LicenceManager.GetLicence(site, true));
            Assert.Equal(new[] { "/api/licences" }, LicenceRequestsSince(asked));
        }

        /// <summary>
        /// Runs once with an unsigned file and once with a signed one, and both must be passed
        /// over.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GetLicence_ACachedLicenceThatDoesNotVerify_IsNotUsed(bool signed)
        {
            var site = SharePointStandIn.NewSiteCollection("Cached");
            // A licence for this tenant, valid for a year, unsigned or signed with a key made here and thrown away.
            var xml = new XmlDocument();
            // The farmid is the site's tenant id and the expiry a year ahead, written in the same
            // yyyy-MM-ddTHH:mm:ssZ form that Product_ReadsExpiry uses.
            xml.LoadXml($"<rallavikproductdetails farmid=\"{SPOUtility.GetTenantId(site)}\"><product code=\"Migration\" name=\"Migrator\" expirydate=\"{DateTime.UtcNow.AddYears(1):yyyy-MM-ddTHH:mm:ssZ}\" /></rallavikproductdetails>");
            if (signed)
            {
                SignWithThrowAwayKey(xml);
            }
            xml.Save(Path.Combine(LicenceManager.GetLocalLicenceDirectory(), "LICENCE_" + new Uri(site).GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped).Replace("://", "_").Replace(":", "$") + ".xml"));
            var asked = LicenceRequestCount;

            // The file is in place, yet one request to /api/licences is made and null comes back,
            // which shows the cached file was not accepted.
            Assert.Null(LicenceManager.GetLicence(site, false));
            Assert.Equal(new[] { "/api/licences" }, LicenceRequestsSince(asked));
        }

        [Fact]
        public void LicencePanel_ATenantTheServerDoesNotKnow_IsUnlicensed()
        {
            var site = SharePointStandIn.NewSiteCollection("Panel");
            var asked = LicenceRequestCount;
            var viewModel = new LicenceStatusViewModel();

            // Setting ServerPath starts the status load. The test polls IsLoading for up to 30
            // seconds rather than awaiting anything, and SpinUntil's false on timeout fails the
            // test.
            viewModel.ServerPath = site;
            Assert.True(SpinWait.SpinUntil(() => !viewModel.IsLoading, TimeSpan.FromSeconds(30)));

            // A tenant reported as not found is unlicensed, and the only request is the status
            // request for the site's tenant id.
            Assert.Equal(TenantStatus.NotFound, viewModel.TenantStatus);
            Assert.Equal(LicenceStatus.Unlicensed, viewModel.Status);
            Assert.Equal(SPOUtility.GetTenantId(site), viewModel.TenantId);
            Assert.Equal(new[] { $"/api/tenants/{viewModel.TenantId}/status" }, LicenceRequestsSince(asked));
        }

        /// <summary>
        /// Each row gives days until expiry, then whether it is expired and expiring: -1 is both, 5
        /// is expiring only, 30 is neither, and no expirydate at all is both.
        /// </summary>
        [Theory]
        [InlineData(-1.0, true, true)]
        [InlineData(5.0, false, true)]
        [InlineData(30.0, false, false)]
        [InlineData(null, true, true)]
        public void Product_ReadsExpiry_AndReportsExpiredAndExpiring(double? days, bool expired, bool expiring)
        {
            var expiry = days.HasValue ? DateTime.UtcNow.AddDays(days.Value) : (DateTime?)null;
            var element = new XElement("product", new XAttribute("code", "Migration"), new XAttribute("name", "Migrator"));
            if (expiry.HasValue)
            {
                element.Add(new XAttribute("expirydate", expiry.Value.ToString("yyyy-MM-ddTHH:mm:ssZ")));
            }
            var licence = new Licence(new XDocument(new XElement("rallavikproductdetails", new XAttribute("farmid", Guid.NewGuid()), element)));
            var product = licence.Products.Single();

            // Compared in the sortable "s" format, which keeps whole seconds as the attribute
            // does. With no attribute the expiry reads as DateTime.MinValue.
            Assert.Equal(expiry?.ToString("s") ?? DateTime.MinValue.ToString("s"), product.ExpiryDate.ToString("s"));
            Assert.Equal(expired, product.IsExpired);
            Assert.Equal(expiring, product.IsExpiring);
            // Without a second argument GetValidProducts drops only expired products. With false
            // it drops expiring ones too, so the 5-day row is valid in the first call but not in
            // the second.
            Assert.Equal(!expired, licence.GetValidProducts(LicenceManager.ProductCodes).Any());
            Assert.Equal(!expiring, licence.GetValidProducts(LicenceManager.ProductCodes, false).Any());
        }

        [Fact]
        public async Task Run_WithoutALicence_StopsAfterTheItemLimit()
        {
            var source = Path.Combine(Path.GetTempPath(), "lic006-source-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(source);
            // 1003 files, named 0000.txt to 1002.txt, are more than the 1000-item limit asserted
            // below, so the run has to be cut off inside the source.
            for (var i = 0; i < 1003; i++)
            {
                File.WriteAllText(Path.Combine(source, $"{i:D4}.txt"), "x");
            }
            var package = new Package
            {
                Id = Guid.NewGuid(),
                Name = "Unlicensed",
                CreatedOn = DateTime.Now,
                SourcePath = source,
                SourceType = MigrationSourceType.FileSystem,
                DestinationPath = SharePointStandIn.NewSiteCollection("Unlicensed")
            };
            // The operation is built from the package's id, so the package is saved first.
            using (var context = new MigrationContext())
            {
                context.Add(package);
                context.SaveChanges();
            }
            var operation = new MigrationPackageOperation(package.Id);
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            var asked = LicenceRequestCount;

            // The licence check of the run, up to where it sets the unlicensed limits (its dialogs are WPF's).
            Assert.False((bool)typeof(MigrationPackageOperation).GetMethod("HasValidMigratorLicense", flags).Invoke(operation, null));
            Assert.Equal(new[] { "/api/licences" }, LicenceRequestsSince(asked));
            // UnlicensedItemLimit is a private static int. The test itself then sets the private
            // ulong _itemLimit to that value.
            var limit = (int)typeof(MigrationPackageOperation).GetField("UnlicensedItemLimit", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            typeof(MigrationPackageOperation).GetField("_itemLimit", flags).SetValue(operation, (ulong)limit);

            // The target records each item handed to it. The root folder is one of those items, as
            // the paths in ZipWithATopFolder_GivesEachItemOnce show.
            var target = await CountingTarget.ProcessAsync(operation);

            Assert.Equal(1000, limit);
            Assert.Equal(limit, target.Count);
            // Reaching the limit cancels the operation's token, and ProcessAsync still completes
            // without throwing.
            Assert.True(operation.CancellationToken.IsCancellationRequested);
        }
    }
}
