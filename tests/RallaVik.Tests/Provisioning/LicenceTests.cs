/*
 * Checks that operations are refused when the licence is missing, both through the console process
 * run by ConsoleTests.Run and through a ProvisioningClient called directly. Console runs get a
 * per-instance home folder, which Dispose deletes afterwards. The tests check exit codes, output
 * lines, batch CSV rows, and that nothing was created on the site. They also check which path the
 * licence request used.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.SharePoint.Client;
using File = System.IO.File;
using RallaVik.Solutions.Provisioning.Auth;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.Shared;
using RallaVik.Tests.SharePoint;
using Xunit;

namespace RallaVik.Tests.Provisioning
{
    /// <summary>
    /// The licence check in front of every operation, with the SharePoint stand-in and the
    /// licence-server stand-in (which refuses every licence) running.
    /// </summary>
    public class LicenceTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, because xUnit makes a new instance per test.
        /// </summary>
        private readonly string _home = Path.Combine( Path.GetTempPath(), "prov-lic-" + Guid.NewGuid().ToString( "N" ) );

        /// <summary>
        /// xUnit calls this after each test. The folder is deleted recursively only if a test
        /// created it.
        /// </summary>
        public void Dispose()
        {
            if( Directory.Exists( _home ) )
            {
                Directory.Delete( _home, true );
            }
        }

        private static string[] CreateSite( string url ) =>
            new[] { "-operation", "CreateSite", "-url", url, "-packageKey", "MV", "-optionKey", "MV_Create_Site", "-title", "Site 1", "-languageId", "1033" };

        [Fact]
        public void CreateSite_IsUnlicensed_AndExitsOne()
        {
            var site = SharePointStandIn.NewSiteCollection( "Clients" );
            var result = ConsoleTests.Run( _home, CreateSite( site + "/site1" ) );

            Assert.Equal( 1, result.ExitCode );
            // Expected console line format: status;operation;URL;.
            Assert.Contains( $"Unlicensed;CreateSite;{site}/site1;", result.Output );
            // No "site1" folder under the site collection's StubStore directory means the web was
            // not created.
            Assert.False( Directory.Exists( Path.Combine( StubStore.DirOf( new Uri( site ) ), "site1" ) ) );
        }

        [Fact]
        public void BatchFile_WritesTheUnlicensedLine_AndStops()
        {
            var site = SharePointStandIn.NewSiteCollection( "Clients" );
            Directory.CreateDirectory( _home );
            var batch = Path.Combine( _home, "batch.txt" );
            // Three lines, one for each of site1 to site3, with every argument wrapped in double
            // quotes.
            File.WriteAllLines( batch, new[] { "site1", "site2", "site3" }.Select( s => string.Join( " ", CreateSite( site + "/" + s ).Select( a => "\"" + a + "\"" ) ) ) );

            var result = ConsoleTests.Run( _home, "-operation", "BatchFile", "-filepath", batch );

            Assert.Equal( 1, result.ExitCode );
            var csv = File.ReadAllLines( Directory.GetFiles( Path.Combine( _home, "MIVEREN", "BatchResults" ), "Batch_File_Result_*.csv" ).Single() );
            // A header plus one row: processing stops after the first unlicensed line, so site2
            // and site3 are not reported.
            Assert.Equal( 2, csv.Length );
            Assert.StartsWith( $"1,Unlicensed,CreateSite,{site}/site1,No Id,", csv[1] );
            Assert.Contains( "Processing halted due to failure of licence check.", result.Output );
        }

        [Fact]
        public void CheckLicence_IsNone_AndAnOperationThrowsUnlicensed()
        {
            var site = SharePointStandIn.NewSiteCollection( "Clients" );
            var tokenCache = Path.Combine( _home, "TokenCache" );
            // The real client with its licence check, unlike PastLicenceCheck. The third argument
            // is null.
            var client = new ProvisioningClient( new ClientContextFactory( tokenCache ), new HttpClientFactory( tokenCache ), null );
            // Sets a process-wide environment variable that stays in place after this test.
            Environment.SetEnvironmentVariable( "RALLAVIK_LICENCE_SERVER", SharePointStandIn.LicenceServerUrl );

            // The licence server refuses the licence, so the status is None and the next operation
            // throws UnlicensedException.
            Assert.Equal( LicenceStatus.None, client.CheckLicence( site ).LicenceStatus );
            Assert.Throws<UnlicensedException>( () => client.CreateLibrary( site + "/Library1", "MV_DMF", "MV_DMF_Create_Library", "Library 1", null ) );
        }

        /// <summary>
        /// The licence-server stand-in also plays the farm's web application: it is asked for the
        /// farm's licence at the web application's address, not under the new site collection's URL.
        /// </summary>
        [Fact]
        public void CreateSiteCollection_AsksTheFarmAtTheWebApplicationsAddress_AndIsUnlicensed()
        {
            var tokenCache = Path.Combine( _home, "TokenCache" );
            var client = new ProvisioningClient( new ClientContextFactory( tokenCache ), new HttpClientFactory( tokenCache ), null );
            // Records the request count first, so only requests made by this call are compared.
            var asked = SharePointStandIn.LicenceRequestCount;

            // LicenceServerUrl is followed directly by "sites/new", so it is expected to end with
            // a slash.
            Assert.Throws<UnlicensedException>( () => client.CreateSiteCollection( SharePointStandIn.LicenceServerUrl + "sites/new", "MV", "MV_Create_Site", "STS#3", "New", 1033, 76, 1, null, null, false ) );
            // Only one licence request is expected, at a path on the web application's root rather
            // than under /sites/new.
            Assert.Equal( new[] { "/_vti_bin/rallavikdmfservice.asmx" }, SharePointStandIn.LicenceRequestsSince( asked ) );
        }
    }
}
