/*
 * Tests the provisioning console's command line by starting it as a separate process and reading
 * its exit code and standard output. Each test gets its own home folder as the console's
 * application data, where the configuration store and token cache are found, and Dispose removes
 * that folder. WriteZip packs the sample configuration into a zip that DeployConfig accepts. The
 * tests cover help output, refused arguments, deploying and checking a configuration, and whether
 * -sessionEnabled keeps the token cache.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using RallaVik.Tests.SharePoint;
using Xunit;

namespace RallaVik.Tests.Provisioning
{
    /// <summary>
    /// Runs the provisioning console under Mono as a process (Main ends in Environment.Exit), with
    /// its application data folder in a fresh temporary folder.
    /// </summary>
    public class ConsoleTests : IDisposable
    {
        /// <summary>
        /// The sample configuration holds one language, one site template and one timezone, and the
        /// help lists print these values back.
        /// </summary>
        private const string Configuration = @"<Configuration Name=""Test Solution"" Version=""2.1"" Description=""For tests"">
  <Languages><Language ID=""1033"" Description=""English"" /></Languages>
  <SiteTemplates><SiteTemplate ID=""STS#3"" Description=""Modern Team Site"" /></SiteTemplates>
  <Timezones><Timezone ID=""76"" Name=""Canberra, Melbourne, Sydney"" /></Timezones>
</Configuration>";

        private readonly string _home = Path.Combine( Path.GetTempPath(), "prov-" + Guid.NewGuid().ToString( "N" ) );

        /// <summary>
        /// Where the tests expect the console to keep its configuration store and token cache under
        /// the home folder.
        /// </summary>
        private string Store => Path.Combine( _home, "MIVEREN", "Store" );

        private string TokenCache => Path.Combine( _home, "MIVEREN", "TokenCache" );

        public void Dispose()
        {
            if( Directory.Exists( _home ) )
            {
                Directory.Delete( _home, true );
            }
        }

        /// <summary>Runs the console with its application data in <paramref name="home"/>, the stand-ins' settings given.</summary>
        internal static (int ExitCode, string Output) Run( string home, params string[] args )
        {
            // The test assemblies may run from a shadow copy, so the exe is taken from the build folder.
            var exe = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, typeof( RallaVik.Solutions.Provisioning.Console.Program ).Assembly.GetName().Name + ".exe" );
            // Each argument, the exe path first, is put in double quotes, so paths with spaces
            // pass as one argument.
            var info = new ProcessStartInfo( "mono", string.Join( " ", new[] { exe }.Concat( args ).Select( a => "\"" + a + "\"" ) ) )
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // XDG_CONFIG_HOME points the console's application data at home. The other two
            // variables pass this process's StubStore root and licence server URL on to the child.
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = home;
            info.EnvironmentVariables["SHAREPOINT_STUB_ROOT"] = Microsoft.SharePoint.Client.StubStore.Root;
            info.EnvironmentVariables["RALLAVIK_LICENCE_SERVER"] = SharePointStandIn.LicenceServerUrl;
            using( var process = Process.Start( info ) )
            {
                // Output is read to the end before WaitForExit, so the test is not left waiting on
                // a child blocked writing to a full output pipe.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }

        private string WriteZip()
        {
            Directory.CreateDirectory( _home );
            var zipPath = Path.Combine( _home, "sample.zip" );
            // The entry writer and then the archive are disposed at the end of the block, so the
            // zip is complete on disk before its path is returned.
            using( var zip = ZipFile.Open( zipPath, ZipArchiveMode.Create ) )
            using( var writer = new StreamWriter( zip.CreateEntry( "Configuration.xml" ).Open() ) )
            {
                writer.Write( Configuration );
            }
            return zipPath;
        }

        [Fact]
        public void Help_PrintsOverviewAndTheStoreLists()
        {
            Directory.CreateDirectory( Store );
            File.WriteAllText( Path.Combine( Store, "Configuration.xml" ), Configuration );

            // /? alone prints the overview with a hint for each list, but no list rows.
            var overview = Run( _home, "/?" );
            Assert.Equal( 0, overview.ExitCode );
            Assert.Contains( "To view Timezones: /? /timezones", overview.Output );
            Assert.DoesNotContain( "\t1033\tEnglish", overview.Output );

            // Each list switch prints its rows tab-separated, and several switches can be given in
            // one run.
            var lists = Run( _home, "/?", "/languages", "/SiteTemplates", "/timezones" );
            Assert.Equal( 0, lists.ExitCode );
            Assert.Contains( "\t1033\tEnglish", lists.Output );
            Assert.Contains( "\tSTS#3\tModern Team Site", lists.Output );
            Assert.Contains( "\t76\tCanberra, Melbourne, Sydney", lists.Output );
        }

        [Theory]
        [InlineData( "unknown" )]
        [InlineData( "-operation", "NoSuchOperation" )]
        [InlineData( "-operation" )]
        public void UnknownArgument_IsRefusedWithHelpHint( params string[] args )
        {
            // Covers an unknown word, an unknown operation name and -operation with no value, and
            // each of them must exit with 1.
            var result = Run( _home, args );
            Assert.Equal( 1, result.ExitCode );
            Assert.Contains( "Invalid command line arguments.", result.Output );
            Assert.Contains( "Enter /? for help.", result.Output );
        }

        [Fact]
        public void DeployConfig_FillsTheStore_AndCheckConfigPrintsTheSolution()
        {
            var deploy = Run( _home, "-operation", "DeployConfig", "-filepath", WriteZip() );
            Assert.Equal( 0, deploy.ExitCode );
            Assert.Contains( "Successfully deployed the configuration files", deploy.Output );
            Assert.True( File.Exists( Path.Combine( Store, "Configuration.xml" ) ) );

            // The operation name is matched regardless of case: checkconfig here, CheckConfig in
            // the test below.
            var check = Run( _home, "-operation", "checkconfig" );
            Assert.Equal( 0, check.ExitCode );
            Assert.Contains( "Solution: Test Solution", check.Output );
            Assert.Contains( "Version: 2.1", check.Output );
        }

        [Theory]
        [InlineData( "missing.zip", "File not found" )]
        [InlineData( "config.txt", "is not a zip file" )]
        public void DeployConfig_RefusesAMissingOrNonZipFile( string fileName, string message )
        {
            Directory.CreateDirectory( _home );
            // config.txt holds the XML without a zip around it, for the non-zip case.
            File.WriteAllText( Path.Combine( _home, "config.txt" ), Configuration );
            // A good deploy comes first, so the test can show that a refused deploy leaves the
            // store as it was.
            Run( _home, "-operation", "DeployConfig", "-filepath", WriteZip() );

            var result = Run( _home, "-operation", "DeployConfig", "-filepath", Path.Combine( _home, fileName ) );
            Assert.Equal( 1, result.ExitCode );
            Assert.Contains( message, result.Output );
            // The refused file leaves the configuration deployed before it in place.
            Assert.True( File.Exists( Path.Combine( Store, "Configuration.xml" ) ) );
        }

        [Fact]
        public void CheckConfig_WithoutADeployedStore_Fails()
        {
            var result = Run( _home, "-operation", "CheckConfig" );
            Assert.Equal( 1, result.ExitCode );
            Assert.Contains( "No configuration is deployed", result.Output );
        }

        [Theory]
        [InlineData( "false", false )]
        [InlineData( "true", true )]
        public void SessionEnabled_ClearsTheTokenCacheUnlessTrue( string sessionEnabled, bool kept )
        {
            // The cache holds a file and a subfolder, and both must either go or stay.
            Directory.CreateDirectory( Path.Combine( TokenCache, "msal" ) );
            File.WriteAllText( Path.Combine( TokenCache, "token.bin" ), "cached" );
            // With false both are removed and with true both are kept. The run's exit code is not
            // checked here.
            Run( _home, "-operation", "DeployConfig", "-filepath", WriteZip(), "-sessionEnabled", sessionEnabled );

            Assert.Equal( kept, File.Exists( Path.Combine( TokenCache, "token.bin" ) ) );
            Assert.Equal( kept, Directory.Exists( Path.Combine( TokenCache, "msal" ) ) );
        }
    }
}
