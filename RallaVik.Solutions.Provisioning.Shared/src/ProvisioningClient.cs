using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.Utilities.Domain;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Paths;

namespace RallaVik.Solutions.Provisioning.Shared
{
    /// <summary>
    /// The provisioning engine. Its reference data and solution details come from Configuration.xml
    /// in the configuration store that DeployConfig fills.
    /// </summary>
    [ComVisible( true )]
    [ProgId( "RallaVik.Solutions.Provisioning.Shared.ProvisioningClient" )]
    [ClassInterface( ClassInterfaceType.None )]
    public class ProvisioningClient : IProvisioningClient
    {
        private const string ConfigurationFileName = "Configuration.xml";

        private readonly IClientContextFactory _clientContextFactory;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ProvisioningSettings _settings;

        /// <summary>
        /// Without factories the client serves the reference data and the configuration check only.
        /// </summary>
        public ProvisioningClient()
        {
        }

        public ProvisioningClient( IClientContextFactory clientContextFactory, IHttpClientFactory httpClientFactory, ProvisioningSettings settings )
        {
            _clientContextFactory = clientContextFactory;
            _httpClientFactory = httpClientFactory;
            _settings = settings;
        }

        public ILanguage[] GetLanguages()
        {
            return LoadConfiguration().Elements( "Languages" ).Elements( "Language" )
                .Select( e => (ILanguage)new Language { ID = (uint)e.Attribute( "ID" ), Description = (string)e.Attribute( "Description" ) } ).ToArray();
        }

        public ISiteTemplate[] GetSiteTemplates()
        {
            return LoadConfiguration().Elements( "SiteTemplates" ).Elements( "SiteTemplate" )
                .Select( e => (ISiteTemplate)new SiteTemplate { TemplateNameAndConfigurationID = (string)e.Attribute( "ID" ), Description = (string)e.Attribute( "Description" ) } ).ToArray();
        }

        public ITimezone[] GetTimezones()
        {
            return LoadConfiguration().Elements( "Timezones" ).Elements( "Timezone" )
                .Select( e => (ITimezone)new Timezone { ID = (int)e.Attribute( "ID" ), Name = (string)e.Attribute( "Name" ) } ).ToArray();
        }

        public IConfigurationCheckResult CheckConfiguration()
        {
            var configuration = LoadConfiguration();
            var details = new StringBuilder();
            details.AppendLine( $"Solution: {(string)configuration.Attribute( "Name" )}" );
            details.AppendLine( $"Version: {(string)configuration.Attribute( "Version" )}" );
            details.AppendLine( $"Description: {(string)configuration.Attribute( "Description" )}" );
            details.AppendLine( $"Location: {FilePaths.StandaloneAppDataRoamingMiverenStoreLocation}" );
            details.AppendLine( $"Languages: {configuration.Elements( "Languages" ).Elements().Count()}" );
            details.AppendLine( $"Site templates: {configuration.Elements( "SiteTemplates" ).Elements().Count()}" );
            details.Append( $"Time zones: {configuration.Elements( "Timezones" ).Elements().Count()}" );
            return new ConfigurationCheckResult { SolutionDetails = details.ToString() };
        }

        private static XElement LoadConfiguration()
        {
            var path = Path.Combine( FilePaths.StandaloneAppDataRoamingMiverenStoreLocation, ConfigurationFileName );
            if( !File.Exists( path ) )
            {
                throw new FileNotFoundException( $"No configuration is deployed, '{path}' was not found. Deploy one with -operation DeployConfig." );
            }
            return XElement.Load( path );
        }
    }
}
