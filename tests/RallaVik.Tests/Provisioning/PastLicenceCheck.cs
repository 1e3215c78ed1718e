/*
 * Implements IProvisioningClient by passing each operation straight to ProvisioningOperations,
 * with no licence step in between. The listing, configuration and licence members throw
 * NotSupportedException. The first instance or read of Home runs Setup once through a Lazy. Setup
 * points XDG_CONFIG_HOME and the Graph URL at test values and writes Configuration.xml, Site.xml
 * and Library.xml into the configuration store. The constructor reads the Lazy before computing
 * the token cache directory, so that directory is resolved after the environment is set.
 * RunConsoleStep runs the console program's private static steps by reflection, passing this
 * client as their first argument.
 */
using System;
using System.IO;
using System.Reflection;
using RallaVik.Solutions.Provisioning.Auth;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.Shared;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Paths;
using RallaVik.Tests.SharePoint;

namespace RallaVik.Tests.Provisioning
{
    /// <summary>
    /// The engine's operation code past the licence check (the licence-server stand-in refuses
    /// every licence), against the SharePoint stand-in, with the console's application data
    /// folder and the configuration store in a temporary folder.
    /// </summary>
    internal class PastLicenceCheck : IProvisioningClient
    {
        /// <summary>
        /// Defines package MV, where the site option uses Site.xml, the team and channel options
        /// have no template, and the document-set option has two components with folder trees. It
        /// also defines package MV_DMF, whose library option uses Library.xml.
        /// </summary>
        internal const string Configuration = @"<Configuration Name=""Engine tests"" Version=""1.0"">
  <Packages>
    <Package Key=""MV"">
      <Option Key=""MV_Create_Site"" Template=""Site.xml"" />
      <Option Key=""MV_Create_Team"" />
      <Option Key=""MV_Create_Channel"" />
      <Option Key=""MV_DocumentSet_Create"">
        <Component Name=""Correspondence""><Folder Name=""Correspondence""><Folder Name=""Inbound"" /></Folder></Component>
        <Component Name=""Pleadings""><Folder Name=""Pleadings"" /></Component>
      </Option>
    </Package>
    <Package Key=""MV_DMF"">
      <Option Key=""MV_DMF_Create_Library"" Template=""Library.xml"" />
    </Package>
  </Packages>
</Configuration>";

        /// <summary>
        /// {0} is replaced by the ListInstance XML that Setup supplies.
        /// </summary>
        private const string Pnp = @"<pnp:Provisioning xmlns:pnp=""http://schemas.dev.office.com/PnP/2021/03/ProvisioningSchema""><pnp:Templates><pnp:ProvisioningTemplate ID=""T""><pnp:Lists>{0}</pnp:Lists></pnp:ProvisioningTemplate></pnp:Templates></pnp:Provisioning>";

        /// <summary>
        /// Lazy's default thread-safe mode runs Setup only once, even if test classes create
        /// clients at the same time.
        /// </summary>
        private static readonly Lazy<string> s_home = new Lazy<string>( Setup );

        private readonly ProvisioningOperations _operations;

        public PastLicenceCheck()
        {
            // Discarding the value is enough to force Setup to run.
            _ = s_home.Value;
            var tokenCache = FilePaths.TokenCacheDirectory();
            _operations = new ProvisioningOperations( new ClientContextFactory( tokenCache ), new HttpClientFactory( tokenCache ) );
        }

        public static string Home => s_home.Value;

        private static string Setup()
        {
            // A unique folder for each process, so runs do not share configuration or results.
            var home = Path.Combine( Path.GetTempPath(), "prov-engine-" + Guid.NewGuid().ToString( "N" ) );
            // Set before any FilePaths location is read below.
            Environment.SetEnvironmentVariable( "XDG_CONFIG_HOME", home );
            // Points Graph calls at the same loopback server, so the team tests can read teams and
            // groups back from BaseUrl/v1.0/.
            Environment.SetEnvironmentVariable( "RALLAVIK_GRAPH_URL", SharePointStandIn.BaseUrl + "/v1.0/" );
            var store = FilePaths.StandaloneAppDataRoamingMiverenStoreLocation;
            Directory.CreateDirectory( store );
            File.WriteAllText( Path.Combine( store, "Configuration.xml" ), Configuration );
            File.WriteAllText( Path.Combine( store, "Site.xml" ), string.Format( Pnp, @"<pnp:ListInstance Title=""Matters"" Url=""Lists/Matters"" TemplateType=""100"" />" ) );
            // "{parameter:Name}" is inside an argument of string.Format, not inside the format
            // string, so its braces are left untouched. It would throw a FormatException if it
            // were part of the format string. The MatterName field defined here is the one the
            // CreateLibrary test checks.
            File.WriteAllText( Path.Combine( store, "Library.xml" ), string.Format( Pnp, @"<pnp:ListInstance Title=""{parameter:Name}"" TemplateType=""101"">
  <pnp:ContentTypeBindings><pnp:ContentTypeBinding ContentTypeID=""0x0120D520"" /></pnp:ContentTypeBindings>
  <pnp:Fields><Field Type=""Text"" Name=""MatterName"" DisplayName=""Matter Name"" /></pnp:Fields></pnp:ListInstance>" ) );
            return home;
        }

        /// <summary>
        /// Runs a private step of the console program (ProcessSingleOperation, ProcessBatchFile,
        /// ProcessExcelFile) with this client.
        /// </summary>
        public T RunConsoleStep<T>( string step, params object[] arguments )
        {
            var method = typeof( RallaVik.Solutions.Provisioning.Console.Program ).GetMethod( step, BindingFlags.NonPublic | BindingFlags.Static );
            // The console steps take the client first, followed by the caller's arguments.
            var all = new object[arguments.Length + 1];
            all[0] = this;
            arguments.CopyTo( all, 1 );
            try
            {
                return (T)method.Invoke( null, all );
            }
            catch( TargetInvocationException ex )
            {
                // Rethrows the inner exception so tests see the operation's own exception type,
                // such as AlreadyExistsException, instead of TargetInvocationException.
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// These members throw NotSupportedException. CheckLicence is among them, so no path
        /// through this class asks for a licence.
        /// </summary>
        public ILanguage[] GetLanguages() => throw new NotSupportedException();
        public ISiteTemplate[] GetSiteTemplates() => throw new NotSupportedException();
        public ITimezone[] GetTimezones() => throw new NotSupportedException();
        public IConfigurationCheckResult CheckConfiguration() => throw new NotSupportedException();
        public ILicenceCheckResult CheckLicence( string path ) => throw new NotSupportedException();

        /// <summary>
        /// Each operation member passes its arguments unchanged to the matching
        /// ProvisioningOperations method and returns its IResult.
        /// </summary>
        public IResult AddToLibrary( string url, string packageKey, string optionKey ) => _operations.AddToLibrary( url, packageKey, optionKey );
        public IResult AddToSite( string url, string packageKey, string optionKey ) => _operations.AddToSite( url, packageKey, optionKey );
        public IResult AddToSiteCollection( ISpAddToSiteCollection addToSiteCollection ) => _operations.AddToSiteCollection( addToSiteCollection );

        public IResult CreateSiteCollection( string url, string packageKey, string optionKey, string siteTemplate, string title, uint languageId, int timezoneId, int storage, string hubSiteUrl, string administrator, bool includeList ) =>
            _operations.CreateSiteCollection( url, packageKey, optionKey, siteTemplate, title, languageId, timezoneId, storage, hubSiteUrl, administrator, includeList );

        public IResult CreateSite( string url, string packageKey, string optionKey, string title, string description, uint languageId ) =>
            _operations.CreateSite( url, packageKey, optionKey, title, description, languageId );

        public IResult CreateLibrary( string url, string packageKey, string optionKey, string name, string description ) =>
            _operations.CreateLibrary( url, packageKey, optionKey, name, description );

        public IResult CreateTeam( string url, string packageKey, string optionKey, string displayName, string mailNickName, string description, string visibility, bool mailEnabled, bool securityEnabled, string hubSiteUrl, string owners, string members ) =>
            _operations.CreateTeam( url, packageKey, optionKey, displayName, mailNickName, description, visibility, mailEnabled, securityEnabled, hubSiteUrl, owners, members );

        public IResult CreateChannel( string url, string packageKey, string optionKey, string displayName, string description ) =>
            _operations.CreateChannel( url, packageKey, optionKey, displayName, description );

        public IResult CreateDocumentSet( string url, string packageKey, string optionKey, string displayName, string parentContentTypeId, string filePath, string components ) =>
            _operations.CreateDocumentSet( url, packageKey, optionKey, displayName, parentContentTypeId, filePath, components );
    }
}
