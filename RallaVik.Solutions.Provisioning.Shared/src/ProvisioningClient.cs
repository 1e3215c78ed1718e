/*
 * Serves a solution's reference data and runs its provisioning operations. The reference lists and
 * the configuration check read Configuration.xml from the standalone store through
 * LoadConfiguration, which reads the file again on every call. Each provisioning method first
 * passes its URL to EnsureLicence. EnsureLicence asks the licence library, through CheckLicence,
 * about that URL's web application. Only after that does the method call the matching
 * ProvisioningOperations method, which does the work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.LicenceCheck;
using RallaVik.Solutions.Provisioning.Utilities.Domain;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Paths;

namespace RallaVik.Solutions.Provisioning.Shared
{
    /// <summary>
    /// The provisioning engine. Its reference data and solution details come from Configuration.xml
    /// in the configuration store that DeployConfig fills. Each operation checks the licence of the
    /// operation's server first and then hands the work to ProvisioningOperations.
    /// </summary>
    [ComVisible( true )]
    [ProgId( "RallaVik.Solutions.Provisioning.Shared.ProvisioningClient" )]
    [ClassInterface( ClassInterfaceType.None )]
    public class ProvisioningClient : IProvisioningClient
    {
        /// <summary>
        /// LoadConfiguration looks for this file in the store folder, and ProvisioningOperations
        /// reaches the same file through it.
        /// </summary>
        private const string ConfigurationFileName = "Configuration.xml";

        private readonly IClientContextFactory _clientContextFactory;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ProvisioningSettings _settings;
        private readonly ProvisioningOperations _operations;

        /// <summary>
        /// The product code of the provisioner's licence.
        /// </summary>
        private static readonly List<string> ProductCodes = new List<string> { "MIVEREN" };

        /// <summary>
        /// Without factories the client serves the reference data and the configuration check only.
        /// </summary>
        public ProvisioningClient()
        {
        }

        /// <summary>
        /// The same factories go to ProvisioningOperations, so the licence checks and the
        /// operations connect to SharePoint through one factory.
        /// </summary>
        public ProvisioningClient( IClientContextFactory clientContextFactory, IHttpClientFactory httpClientFactory, ProvisioningSettings settings )
        {
            _clientContextFactory = clientContextFactory;
            _httpClientFactory = httpClientFactory;
            _settings = settings;
            _operations = new ProvisioningOperations( clientContextFactory, httpClientFactory );
        }

        /// <summary>
        /// Each Language element under Languages becomes one item, in file order. A missing or
        /// non-numeric ID throws on the uint cast, a missing Description gives null, and an absent
        /// Languages section gives an empty array.
        /// </summary>
        public ILanguage[] GetLanguages()
        {
            return LoadConfiguration().Elements( "Languages" ).Elements( "Language" )
                .Select( e => (ILanguage)new Language { ID = (uint)e.Attribute( "ID" ), Description = (string)e.Attribute( "Description" ) } ).ToArray();
        }

        /// <summary>
        /// The ID attribute fills TemplateNameAndConfigurationID as a string. Missing attributes
        /// give null, and an absent section gives an empty array.
        /// </summary>
        public ISiteTemplate[] GetSiteTemplates()
        {
            return LoadConfiguration().Elements( "SiteTemplates" ).Elements( "SiteTemplate" )
                .Select( e => (ISiteTemplate)new SiteTemplate { TemplateNameAndConfigurationID = (string)e.Attribute( "ID" ), Description = (string)e.Attribute( "Description" ) } ).ToArray();
        }

        /// <summary>
        /// The ID is cast to int, so a missing or non-numeric ID throws, as in GetLanguages.
        /// </summary>
        public ITimezone[] GetTimezones()
        {
            return LoadConfiguration().Elements( "Timezones" ).Elements( "Timezone" )
                .Select( e => (ITimezone)new Timezone { ID = (int)e.Attribute( "ID" ), Name = (string)e.Attribute( "Name" ) } ).ToArray();
        }

        /// <summary>
        /// A missing file throws from LoadConfiguration before anything is built, and a missing
        /// root attribute prints as empty.
        /// </summary>
        public IConfigurationCheckResult CheckConfiguration()
        {
            var configuration = LoadConfiguration();
            var details = new StringBuilder();
            details.AppendLine( $"Solution: {(string)configuration.Attribute( "Name" )}" );
            details.AppendLine( $"Version: {(string)configuration.Attribute( "Version" )}" );
            details.AppendLine( $"Description: {(string)configuration.Attribute( "Description" )}" );
            details.AppendLine( $"Location: {FilePaths.StandaloneAppDataRoamingMiverenStoreLocation}" );
            // These counts take every child element of a section, whatever its name.
            details.AppendLine( $"Languages: {configuration.Elements( "Languages" ).Elements().Count()}" );
            details.AppendLine( $"Site templates: {configuration.Elements( "SiteTemplates" ).Elements().Count()}" );
            // Append, not AppendLine, so the report has no line break after its last line.
            details.Append( $"Time zones: {configuration.Elements( "Timezones" ).Elements().Count()}" );
            return new ConfigurationCheckResult { SolutionDetails = details.ToString() };
        }

        /// <summary>
        /// The licence of the web application of the path (its scheme, host and port), through the
        /// licence check library.
        /// </summary>
        public ILicenceCheckResult CheckLicence( string path )
        {
            var webApplicationUrl = new Uri( path ).GetLeftPart( UriPartial.Authority );
            var licence = new MiverenLicensing( _clientContextFactory, webApplicationUrl, FilePaths.StandaloneLicenceLocation ).GetLicence( ProductCodes );
            // The status starts as Valid and is lowered below; with no licence, ExpiryDate stays
            // DateTime.MinValue.
            var result = new LicenceCheckResult { LicenceStatus = LicenceStatus.Valid, ExpiryDate = licence?.ExpiryDate ?? DateTime.MinValue };
            if( licence == null )
            {
                result.LicenceStatus = LicenceStatus.None;
            }
            else if( licence.IsExpired )
            {
                result.LicenceStatus = LicenceStatus.Expired;
            }
            else if( licence.IsExpiring )
            {
                result.LicenceStatus = LicenceStatus.IsExpiring;
            }
            return result;
        }

        /// <summary>
        /// Every operation below follows this pattern: the licence check can throw
        /// UnlicensedException before any SharePoint or Graph call is made.
        /// </summary>
        public IResult AddToLibrary( string url, string packageKey, string optionKey )
        {
            EnsureLicence( url );
            return _operations.AddToLibrary( url, packageKey, optionKey );
        }

        public IResult AddToSite( string url, string packageKey, string optionKey )
        {
            EnsureLicence( url );
            return _operations.AddToSite( url, packageKey, optionKey );
        }

        public IResult AddToSiteCollection( ISpAddToSiteCollection addToSiteCollection )
        {
            // Reading Url from a null argument throws NullReferenceException before the licence
            // check runs.
            EnsureLicence( addToSiteCollection.Url );
            return _operations.AddToSiteCollection( addToSiteCollection );
        }

        public IResult CreateSiteCollection( string url, string packageKey, string optionKey, string siteTemplate, string title, uint languageId, int timezoneId, int storage, string hubSiteUrl, string administrator, bool includeList )
        {
            EnsureLicence( url );
            return _operations.CreateSiteCollection( url, packageKey, optionKey, siteTemplate, title, languageId, timezoneId, storage, hubSiteUrl, administrator, includeList );
        }

        public IResult CreateSite( string url, string packageKey, string optionKey, string title, string description, uint languageId )
        {
            EnsureLicence( url );
            return _operations.CreateSite( url, packageKey, optionKey, title, description, languageId );
        }

        public IResult CreateLibrary( string url, string packageKey, string optionKey, string name, string description )
        {
            EnsureLicence( url );
            return _operations.CreateLibrary( url, packageKey, optionKey, name, description );
        }

        public IResult CreateTeam( string url, string packageKey, string optionKey, string displayName, string mailNickName, string description, string visibility, bool mailEnabled, bool securityEnabled, string hubSiteUrl, string owners, string members )
        {
            EnsureLicence( url );
            return _operations.CreateTeam( url, packageKey, optionKey, displayName, mailNickName, description, visibility, mailEnabled, securityEnabled, hubSiteUrl, owners, members );
        }

        public IResult CreateChannel( string url, string packageKey, string optionKey, string displayName, string description )
        {
            EnsureLicence( url );
            return _operations.CreateChannel( url, packageKey, optionKey, displayName, description );
        }

        public IResult CreateDocumentSet( string url, string packageKey, string optionKey, string displayName, string parentContentTypeId, string filePath, string components )
        {
            EnsureLicence( url );
            return _operations.CreateDocumentSet( url, packageKey, optionKey, displayName, parentContentTypeId, filePath, components );
        }

        /// <summary>
        /// Every operation runs only with a licence that has not expired.
        /// </summary>
        private void EnsureLicence( string url )
        {
            var licence = CheckLicence( url );
            // An IsExpiring licence passes; only None and Expired stop the operation.
            if( licence.LicenceStatus == LicenceStatus.None || licence.LicenceStatus == LicenceStatus.Expired )
            {
                // The expiry date is written in the current culture's short date format.
                throw new UnlicensedException( licence.LicenceStatus == LicenceStatus.None ? $"No licence was found for '{url}'." : $"The licence for '{url}' expired on {licence.ExpiryDate:d}." );
            }
        }

        internal static XElement LoadConfiguration()
        {
            // The file is read from disk on every call, with no caching, so the next call uses a
            // newly deployed configuration.
            var path = Path.Combine( FilePaths.StandaloneAppDataRoamingMiverenStoreLocation, ConfigurationFileName );
            if( !File.Exists( path ) )
            {
                throw new FileNotFoundException( $"No configuration is deployed, '{path}' was not found. Deploy one with -operation DeployConfig." );
            }
            // XElement.Load throws if the file is not well-formed XML. Callers query the returned
            // root element for Languages, SiteTemplates, Timezones and Packages.
            return XElement.Load( path );
        }
    }
}
