/*
 * Does the SharePoint and Microsoft Graph work behind each provisioning call. Every public method
 * first resolves its package option through GetOption, which throws for an unknown package or
 * option, and the creating methods then refuse a target that already exists. SharePoint work goes
 * through client contexts from the context factory. Site collection creation and the team and
 * channel calls use HttpClients from the HTTP factory and the Send helper. Where an option names a
 * PnP template, ApplyOption loads it from the store, fills its parameters and applies it to the
 * target web; each method then returns the id of the object it made or changed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using Microsoft.SharePoint.Client;
using Newtonsoft.Json.Linq;
using PnP.Framework.Entities;
using PnP.Framework.Provisioning.Model;
using PnP.Framework.Provisioning.Providers.Xml;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Paths;
using DocumentSetHelper = Microsoft.SharePoint.Client.DocumentSet.DocumentSet;

namespace RallaVik.Solutions.Provisioning.Shared
{
    /// <summary>
    /// The work of each operation, once ProvisioningClient has checked the licence. A package
    /// option of the configuration store (Packages/Package[@Key]/Option[@Key]) may name a PnP
    /// template (Template, relative to the store) that is applied to the web the operation works
    /// on, and folder structures (Component/Folder) for document sets.
    /// </summary>
    internal class ProvisioningOperations
    {
        /// <summary>The Graph address: the environment variable first, then the app.config setting.</summary>
        public const string GraphBaseUrlSetting = "GraphBaseUrl";
        public const string GraphBaseUrlVariable = "RALLAVIK_GRAPH_URL";

        private readonly IClientContextFactory _clientContextFactory;
        private readonly IHttpClientFactory _httpClientFactory;

        public ProvisioningOperations( IClientContextFactory clientContextFactory, IHttpClientFactory httpClientFactory )
        {
            _clientContextFactory = clientContextFactory;
            _httpClientFactory = httpClientFactory;
        }

        /// <summary>
        /// This is read again on each use, so AddUsers and CreateGraphClient see the value current
        /// at that moment; with neither source set it falls back to the Graph v1.0 address.
        /// </summary>
        private static string GraphBaseUrl =>
            Environment.GetEnvironmentVariable( GraphBaseUrlVariable ) ?? ConfigurationManager.AppSettings[GraphBaseUrlSetting] ?? "https://graph.microsoft.com/v1.0/";

        public IResult AddToLibrary( string url, string packageKey, string optionKey )
        {
            // The option is resolved before the context opens, so a bad package or option key
            // fails without connecting.
            var option = GetOption( packageKey, optionKey );
            using( var context = _clientContextFactory.CreateClient( url ) )
            {
                var list = GetList( context, url );
                // The library's own title fills the template's Name parameter. Repair is off, so
                // an option already in place raises AlreadyExistsException.
                ApplyOption( context.Web, option, false, url, new Dictionary<string, string> { { "Name", list.Title } } );
                return NewResult( ProvisionedComponentType.Library, list.Id );
            }
        }

        public IResult AddToSite( string url, string packageKey, string optionKey )
        {
            // This never repairs; AddToSiteCollection is the one add operation that passes a
            // repair flag through.
            return AddToWeb( url, GetOption( packageKey, optionKey ), false, ProvisionedComponentType.Site );
        }

        public IResult AddToSiteCollection( ISpAddToSiteCollection addToSiteCollection )
        {
            return AddToWeb( addToSiteCollection.Url, GetOption( addToSiteCollection.PackageKey, addToSiteCollection.OptionKey ), addToSiteCollection.Repair, ProvisionedComponentType.SiteCollection );
        }

        /// <summary>
        /// The site collection is asked of the SharePoint site manager (/_api/SPSiteManager), then
        /// the option is applied to its root web.
        /// </summary>
        public IResult CreateSiteCollection( string url, string packageKey, string optionKey, string siteTemplate, string title, uint languageId, int timezoneId, int storage, string hubSiteUrl, string administrator, bool includeList )
        {
            var option = GetOption( packageKey, optionKey );
            var authority = new Uri( url ).GetLeftPart( UriPartial.Authority );
            using( var client = _httpClientFactory.CreateSharePointClient( authority ) )
            {
                // The site URL is escaped and placed inside quotes in the query. SiteStatus 2 is
                // taken as a site that is there, both here and in the create answer below.
                var status = Send( client, HttpMethod.Get, $"{authority}/_api/SPSiteManager/status?url='{Uri.EscapeDataString( url )}'", null );
                if( (int?)status.SelectToken( "d.Status.SiteStatus" ) == 2 )
                {
                    throw new AlreadyExistsException( $"The site collection '{url}' already exists." );
                }

                var request = new JObject
                {
                    ["Url"] = url,
                    ["Title"] = title ?? url.TrimEnd( '/' ).Split( '/' ).Last(),
                    ["Lcid"] = languageId,
                    ["WebTemplate"] = siteTemplate,
                    ["TimeZoneId"] = timezoneId,
                    ["StorageMaximumLevel"] = storage * 1024,
                    ["Owner"] = administrator,
                    ["HubSiteUrl"] = hubSiteUrl
                };
                // The fields are wrapped in a 'request' object, and any answer other than
                // SiteStatus 2 counts as a failure.
                var created = Send( client, HttpMethod.Post, $"{authority}/_api/SPSiteManager/create", new JObject { ["request"] = request } );
                if( (int?)created.SelectToken( "d.Create.SiteStatus" ) != 2 )
                {
                    throw new InvalidOperationException( $"The site collection '{url}' was not created." );
                }
            }

            // A new context opens on the created site after the HTTP client is disposed; the site
            // is loaded so its Id can be returned.
            using( var context = _clientContextFactory.CreateClient( url ) )
            {
                var site = context.Site;
                context.Load( site );
                context.ExecuteQueryRetry();
                // Repair is on, so the already-added check is skipped for the new site.
                // IncludeList goes in as 'True' or 'False', and ApplyOption drops a null title.
                ApplyOption( site.RootWeb, option, true, url, new Dictionary<string, string> { { "Title", title }, { "IncludeList", includeList.ToString() } } );
                return NewResult( ProvisionedComponentType.SiteCollection, site.Id );
            }
        }

        public IResult CreateSite( string url, string packageKey, string optionKey, string title, string description, uint languageId )
        {
            var option = GetOption( packageKey, optionKey );
            var leaf = url.TrimEnd( '/' ).Split( '/' ).Last();
            using( var context = _clientContextFactory.CreateClient( ParentUrl( url ) ) )
            {
                if( context.Web.WebExists( leaf ) )
                {
                    throw new AlreadyExistsException( $"The site '{url}' already exists." );
                }

                // The option's SiteTemplate attribute picks the web template; without an option or
                // without that attribute, the fixed default is used.
                var web = context.Web.CreateWeb( new SiteEntity { Url = leaf, Title = title, Description = description, Lcid = languageId, Template = (string)option?.Attribute( "SiteTemplate" ) ?? "STS#3" } );
                ApplyOption( web, option, true, url, new Dictionary<string, string> { { "Title", title }, { "Description", description } } );
                return NewResult( ProvisionedComponentType.Site, web.Id );
            }
        }

        /// <summary>
        /// The library's URL is its web's URL and the library's leaf name.
        /// </summary>
        public IResult CreateLibrary( string url, string packageKey, string optionKey, string name, string description )
        {
            var option = GetOption( packageKey, optionKey );
            using( var context = _clientContextFactory.CreateClient( ParentUrl( url ) ) )
            {
                // The lists are loaded so that both duplicate tests below can run locally.
                var lists = context.Web.Lists;
                context.Load( lists );
                context.ExecuteQueryRetry();
                var leaf = url.TrimEnd( '/' ).Split( '/' ).Last();
                // A library counts as present if its title equals the name or its root folder's
                // last segment equals the URL's leaf, both ignoring case. So 'Docs' at
                // '.../Reports' is refused if a library titled 'Docs' or one at '.../Reports'
                // exists.
                if( lists.Any( l => string.Equals( l.Title, name, StringComparison.OrdinalIgnoreCase ) || string.Equals( l.RootFolder.ServerRelativeUrl.Split( '/' ).Last(), leaf, StringComparison.OrdinalIgnoreCase ) ) )
                {
                    throw new AlreadyExistsException( $"The library '{name}' already exists at '{url}'." );
                }

                // The URL leaf becomes the library's address and the name becomes its title. A
                // null description is sent as empty, and the library is shown on the quick launch.
                var list = lists.Add( new ListCreationInformation { Title = name, Description = description ?? string.Empty, Url = leaf, TemplateType = (int)ListTemplateType.DocumentLibrary, QuickLaunchOption = QuickLaunchOptions.On } );
                context.Load( list );
                context.ExecuteQueryRetry();
                // The template goes to the parent web, not to the list, with Name and Description
                // as parameters.
                ApplyOption( context.Web, option, true, url, new Dictionary<string, string> { { "Name", name }, { "Description", description } } );
                return NewResult( ProvisionedComponentType.Library, list.Id );
            }
        }

        /// <summary>
        /// A Microsoft 365 group with the given nickname, then its team; the group's site
        /// (/sites/{mail nickname}) joins the hub site where one is given.
        /// </summary>
        public IResult CreateTeam( string url, string packageKey, string optionKey, string displayName, string mailNickName, string description, string visibility, bool mailEnabled, bool securityEnabled, string hubSiteUrl, string owners, string members )
        {
            // The call's checks make an unknown package or option throw before any Graph call is
            // made.
            GetOption( packageKey, optionKey );
            using( var client = CreateGraphClient( url ) )
            {
                // Groups are matched by mail nickname, so a second team with the same nickname is
                // refused.
                if( FindGroup( client, mailNickName ) != null )
                {
                    throw new AlreadyExistsException( $"A group with the mail nickname '{mailNickName}' already exists." );
                }

                // A null description falls back to the display name, and 'Unified' in groupTypes
                // asks for a Microsoft 365 group.
                var group = new JObject
                {
                    ["displayName"] = displayName,
                    ["description"] = description ?? displayName,
                    ["mailNickname"] = mailNickName,
                    ["mailEnabled"] = mailEnabled,
                    ["securityEnabled"] = securityEnabled,
                    ["visibility"] = visibility,
                    ["groupTypes"] = new JArray( "Unified" )
                };
                // Owners and members are bound only when their strings have content; see AddUsers.
                AddUsers( group, "owners@odata.bind", owners );
                AddUsers( group, "members@odata.bind", members );
                // The new group's id drives the team call: the team is created on the group at
                // groups/{id}/team, with members allowed to create and update channels.
                var groupId = (string)Send( client, HttpMethod.Post, "groups", group )["id"];
                Send( client, HttpMethod.Put, $"groups/{groupId}/team", new JObject { ["memberSettings"] = new JObject { ["allowCreateUpdateChannels"] = true } } );
                if( !string.IsNullOrEmpty( hubSiteUrl ) )
                {
                    JoinHubSite( $"{new Uri( url ).GetLeftPart( UriPartial.Authority )}/sites/{mailNickName}", hubSiteUrl );
                }
                // This throws FormatException if Graph's id is not a GUID. The team sits on the
                // group, so both components below carry this one id.
                var id = Guid.Parse( groupId );
                return new Result
                {
                    ResultComponents = new IResultComponent[]
                    {
                        new ResultComponent
                        {
                            ComponentTypes = ProvisionedComponentType.Team | ProvisionedComponentType.Group,
                            ProvisionedComponents = new IProvisionedComponent[]
                            {
                                new ProvisionedComponent { ComponentType = ProvisionedComponentType.Team, Id = id },
                                new ProvisionedComponent { ComponentType = ProvisionedComponentType.Group, Id = id }
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// The team is the one of the group whose site the URL names (/sites/{mail nickname}).
        /// </summary>
        public IResult CreateChannel( string url, string packageKey, string optionKey, string displayName, string description )
        {
            GetOption( packageKey, optionKey );
            using( var client = CreateGraphClient( url ) )
            {
                var nickname = url.TrimEnd( '/' ).Split( '/' ).Last();
                // The group's id serves as the team id; if no group has that nickname,
                // ArgumentException is thrown.
                var teamId = (string)FindGroup( client, nickname )?["id"] ?? throw new ArgumentException( $"No team was found for '{url}'." );
                // Quotes are doubled for the OData literal before escaping, so Q'A is filtered as
                // Q''A. Any match counts as a duplicate.
                var existing = Send( client, HttpMethod.Get, $"teams/{teamId}/channels?$filter=displayName eq '{Uri.EscapeDataString( displayName.Replace( "'", "''" ) )}'", null );
                if( ((JArray)existing["value"]).Any() )
                {
                    throw new AlreadyExistsException( $"The channel '{displayName}' already exists in the team of '{url}'." );
                }

                // The channel is created as a standard channel. Its id is kept in NonGuidId as the
                // string Graph returns, not parsed.
                var channel = Send( client, HttpMethod.Post, $"teams/{teamId}/channels", new JObject { ["displayName"] = displayName, ["description"] = description, ["membershipType"] = "standard" } );
                return new Result
                {
                    ResultComponents = new IResultComponent[]
                    {
                        new ResultComponent
                        {
                            ComponentTypes = ProvisionedComponentType.Team | ProvisionedComponentType.Channel,
                            ProvisionedComponents = new IProvisionedComponent[]
                            {
                                new ProvisionedComponent { ComponentType = ProvisionedComponentType.Team, Id = Guid.Parse( teamId ) },
                                new ProvisionedComponent { ComponentType = ProvisionedComponentType.Channel, NonGuidId = (string)channel["id"] }
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// A document set of the library's content type that derives from the parent content type,
        /// with the folders of the option's components (those named by -components, else all), or
        /// of the Folder elements of the file at -filepath.
        /// </summary>
        public IResult CreateDocumentSet( string url, string packageKey, string optionKey, string displayName, string parentContentTypeId, string filePath, string components )
        {
            var option = GetOption( packageKey, optionKey );
            IEnumerable<XElement> folders;
            // A folder file wins over components: its top-level Folder elements are used, and the
            // option's components are not read.
            if( filePath != null )
            {
                folders = XElement.Load( filePath ).Elements( "Folder" );
            }
            else
            {
                // Names are split on ';', trimmed, and empty entries dropped: 'A; B;' gives A and
                // B. A null components value leaves names null, which means all components; an
                // empty or ';' string gives an empty list and so no folders.
                var names = components?.Split( new[] { ';' }, StringSplitOptions.RemoveEmptyEntries ).Select( c => c.Trim() ).ToList();
                var optionComponents = option?.Elements( "Component" ).ToList() ?? new List<XElement>();
                // The first requested name that is not in the option, ignoring case, stops the
                // call; with no option, every requested name is missing.
                var missing = names?.FirstOrDefault( n => optionComponents.All( c => !string.Equals( (string)c.Attribute( "Name" ), n, StringComparison.OrdinalIgnoreCase ) ) );
                if( missing != null )
                {
                    throw new ArgumentException( $"The component '{missing}' is not in the option '{optionKey}'." );
                }
                // These are the Folder elements of the chosen components, in option order;
                // AddFolders handles the nested Folder elements.
                folders = optionComponents.Where( c => names == null || names.Contains( (string)c.Attribute( "Name" ), StringComparer.OrdinalIgnoreCase ) ).Elements( "Folder" );
            }

            using( var context = _clientContextFactory.CreateClient( url ) )
            {
                // GetList finds the library from the URL, so the URL may name the library or a
                // path inside it.
                var list = GetList( context, url );
                if( list.RootFolder.Folders.Any( f => string.Equals( f.Name, displayName, StringComparison.OrdinalIgnoreCase ) ) )
                {
                    throw new AlreadyExistsException( $"The document set '{displayName}' already exists in '{url}'." );
                }

                // Ids of derived content types begin with the parent's id, so the prefix test
                // finds the first of the library's content types that derives from, or equals, the
                // parent.
                var contentType = list.ContentTypes.FirstOrDefault( c => c.Id.StringValue.StartsWith( parentContentTypeId, StringComparison.OrdinalIgnoreCase ) )
                    ?? throw new ArgumentException( $"The library '{url}' has no content type derived from '{parentContentTypeId}'." );
                // Creating the document set is queued and then sent. The set is then looked up by
                // name among the root folders to get a Folder to add to.
                DocumentSetHelper.Create( context, list.RootFolder, displayName, contentType.Id );
                context.ExecuteQueryRetry();

                var documentSet = list.RootFolder.Folders.First( f => string.Equals( f.Name, displayName, StringComparison.OrdinalIgnoreCase ) );
                // All folder adds are queued here and sent by the one ExecuteQueryRetry that
                // follows.
                AddFolders( documentSet, folders );
                context.ExecuteQueryRetry();
                // The document set's list item is loaded to read its UniqueId, which is returned
                // as the component id.
                var item = documentSet.ListItemAllFields;
                context.Load( item );
                context.ExecuteQueryRetry();
                return NewResult( ProvisionedComponentType.DocumentSet, (Guid)item["UniqueId"] );
            }
        }

        /// <summary>
        /// Joins the site collection at the URL to the hub site collection at hubSiteUrl, by the hub's site id.
        /// </summary>
        private void JoinHubSite( string url, string hubSiteUrl )
        {
            // The hub's site id is read through its own context, which is closed before the
            // joining site's context opens.
            Guid hubSiteId;
            using( var context = _clientContextFactory.CreateClient( hubSiteUrl ) )
            {
                var hub = context.Site;
                context.Load( hub );
                context.ExecuteQueryRetry();
                hubSiteId = hub.Id;
            }
            using( var context = _clientContextFactory.CreateClient( url ) )
            {
                context.Site.JoinHubSite( hubSiteId );
                context.ExecuteQueryRetry();
            }
        }

        /// <summary>
        /// This recurses: each Folder element adds a folder under the parent, and that element's
        /// own Folder children go under the new folder. The adds are only queued; the caller's
        /// ExecuteQueryRetry sends them.
        /// </summary>
        private static void AddFolders( Folder parent, IEnumerable<XElement> folders )
        {
            foreach( var folder in folders )
            {
                AddFolders( parent.Folders.Add( (string)folder.Attribute( "Name" ) ), folder.Elements( "Folder" ) );
            }
        }

        private IResult AddToWeb( string url, XElement option, bool repair, ProvisionedComponentType componentType )
        {
            using( var context = _clientContextFactory.CreateClient( url ) )
            {
                // The web is loaded so that its Id is available for the result.
                var web = context.Web;
                context.Load( web );
                context.ExecuteQueryRetry();
                ApplyOption( web, option, repair, url, new Dictionary<string, string>() );
                return NewResult( componentType, web.Id );
            }
        }

        /// <summary>
        /// Applies the option's template. Unless repairing, an option whose lists are all in place
        /// with all their fields has already been added.
        /// </summary>
        private static void ApplyOption( Web web, XElement option, bool repair, string url, Dictionary<string, string> parameters )
        {
            // With no option (no package given), or an option without Template, the web is left
            // unchanged and the already-added check is skipped.
            var templatePath = (string)option?.Attribute( "Template" );
            if( templatePath == null )
            {
                return;
            }

            ProvisioningTemplate template;
            // The template path is relative to the store folder, and a missing file throws from
            // OpenRead.
            using( var stream = System.IO.File.OpenRead( Path.Combine( FilePaths.StandaloneAppDataRoamingMiverenStoreLocation, templatePath ) ) )
            {
                template = new XMLStreamTemplateProvider().GetTemplate( stream );
            }
            // Null values are skipped, so an unset title or description keeps the template's own
            // parameter value; given values replace existing ones.
            foreach( var parameter in parameters.Where( p => p.Value != null ) )
            {
                template.Parameters[parameter.Key] = parameter.Value;
            }

            // A template with no lists is always applied. With lists, it counts as already added
            // only when every list and every field in it is found; repair skips this test and
            // reapplies.
            if( !repair && template.Lists.Any() && template.Lists.All( l => IsInPlace( web, template, l ) ) )
            {
                throw new AlreadyExistsException( $"The option '{(string)option.Attribute( "Key" )}' has already been added to '{url}'." );
            }
            web.ApplyProvisioningTemplate( template );
        }

        private static bool IsInPlace( Web web, ProvisioningTemplate template, ListInstance instance )
        {
            // Parameter tokens in the list title are replaced first: '{parameter:Name} Archive'
            // with Name 'Docs' becomes 'Docs Archive'.
            var title = template.Parameters.Aggregate( instance.Title, ( t, p ) => t.Replace( "{parameter:" + p.Key + "}", p.Value ) );
            var list = web.Lists.FirstOrDefault( l => string.Equals( l.Title, title, StringComparison.OrdinalIgnoreCase ) );
            // The list is found by title, ignoring case. Each template field's internal name comes
            // from the Name attribute of its SchemaXml and must match exactly.
            return list != null && instance.Fields.All( f => list.Fields.Any( e => e.InternalName == (string)XElement.Parse( f.SchemaXml ).Attribute( "Name" ) ) );
        }

        /// <summary>
        /// The package option from the configuration store; none when no package is given.
        /// </summary>
        private static XElement GetOption( string packageKey, string optionKey )
        {
            // A null package gives no option: the operation runs without a template, and
            // CreateSite falls back to its default web template.
            if( packageKey == null )
            {
                return null;
            }

            // The configuration file is read again for each lookup. Package and option keys match
            // ignoring case, and a null optionKey matches only an option with no Key attribute.
            var package = ProvisioningClient.LoadConfiguration().Elements( "Packages" ).Elements( "Package" )
                .FirstOrDefault( p => string.Equals( (string)p.Attribute( "Key" ), packageKey, StringComparison.OrdinalIgnoreCase ) )
                ?? throw new ArgumentException( $"The package '{packageKey}' is not in the configuration." );
            return package.Elements( "Option" ).FirstOrDefault( o => string.Equals( (string)o.Attribute( "Key" ), optionKey, StringComparison.OrdinalIgnoreCase ) )
                ?? throw new ArgumentException( $"The option '{optionKey}' is not in the package '{packageKey}'." );
        }

        /// <summary>
        /// The list whose root folder is at the URL (or holds it).
        /// </summary>
        private static List GetList( ClientContext context, string url )
        {
            var lists = context.Web.Lists;
            context.Load( lists );
            context.ExecuteQueryRetry();
            var path = new Uri( url ).AbsolutePath.TrimEnd( '/' );
            // A list matches when its root folder is the path itself or a parent of it. The '/'
            // suffix keeps '/sites/a/Docs2' from matching the root '/sites/a/Docs'. The first
            // match in list order wins, and no match throws ArgumentException.
            return lists.FirstOrDefault( l => path.Equals( l.RootFolder.ServerRelativeUrl, StringComparison.OrdinalIgnoreCase ) || path.StartsWith( l.RootFolder.ServerRelativeUrl + "/", StringComparison.OrdinalIgnoreCase ) )
                ?? throw new ArgumentException( $"No library was found at '{url}'." );
        }

        private static string ParentUrl( string url )
        {
            var trimmed = url.TrimEnd( '/' );
            return trimmed.Substring( 0, trimmed.LastIndexOf( '/' ) );
        }

        /// <summary>
        /// The result holds one component with one provisioned item, both of the given type.
        /// </summary>
        private static IResult NewResult( ProvisionedComponentType componentType, Guid id )
        {
            return new Result
            {
                ResultComponents = new IResultComponent[]
                {
                    new ResultComponent { ComponentTypes = componentType, ProvisionedComponents = new IProvisionedComponent[] { new ProvisionedComponent { ComponentType = componentType, Id = id } } }
                }
            };
        }

        private HttpClient CreateGraphClient( string url )
        {
            var client = _httpClientFactory.CreateGraphClient( url );
            // The trailing slash lets relative paths such as 'groups' append to the base; against
            // '.../v1.0' without it, 'groups' would replace 'v1.0'.
            client.BaseAddress = new Uri( GraphBaseUrl.TrimEnd( '/' ) + "/" );
            return client;
        }

        private static JObject FindGroup( HttpClient client, string mailNickName )
        {
            // Quotes are doubled and then escaped, as in CreateChannel. The first match is
            // returned, or null when the value array is empty.
            var groups = Send( client, HttpMethod.Get, $"groups?$filter=mailNickname eq '{Uri.EscapeDataString( mailNickName.Replace( "'", "''" ) )}'", null );
            return (JObject)((JArray)groups["value"]).FirstOrDefault();
        }

        private static void AddUsers( JObject group, string property, string users )
        {
            if( !string.IsNullOrWhiteSpace( users ) )
            {
                // Each ';'-separated entry becomes a users reference on the Graph base: 'u1; u2'
                // gives two entries ending in '/users/u1' and '/users/u2'. Whitespace-only input
                // sets nothing.
                group[property] = new JArray( users.Split( new[] { ';' }, StringSplitOptions.RemoveEmptyEntries ).Select( u => $"{GraphBaseUrl.TrimEnd( '/' )}/users/{u.Trim()}" ) );
            }
        }

        /// <summary>
        /// Sends the request and reads the JSON answer; an error answer throws with the server's message.
        /// </summary>
        private static JObject Send( HttpClient client, HttpMethod method, string uri, JObject body )
        {
            using( var request = new HttpRequestMessage( method, uri ) )
            {
                if( body != null )
                {
                    request.Content = new StringContent( body.ToString(), Encoding.UTF8, "application/json" );
                }
                // The method blocks on the async calls, so each request finishes before it
                // returns.
                using( var response = client.SendAsync( request ).GetAwaiter().GetResult() )
                {
                    var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    // An empty body becomes an empty object. A body that is not a JSON object
                    // makes JObject.Parse throw, whatever the status.
                    var json = string.IsNullOrWhiteSpace( text ) ? new JObject() : JObject.Parse( text );
                    if( !response.IsSuccessStatusCode )
                    {
                        // The message is the status code followed by the first of error.message,
                        // error.message.value or the reason phrase, such as '404 Not Found'.
                        throw new HttpRequestException( $"{(int)response.StatusCode} {(string)json.SelectToken( "error.message" ) ?? (string)json.SelectToken( "error.message.value" ) ?? response.ReasonPhrase}" );
                    }
                    return json;
                }
            }
        }
    }
}
