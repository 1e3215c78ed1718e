/*
 * Checks the provisioning operations by running them through PastLicenceCheck in three ways:
 * directly, through OperationHelper.ProcessOperation with parsed console arguments, and through
 * RunConsoleStep, which calls the console program's private steps. Each test makes a fresh site
 * collection with SharePointStandIn.NewSiteCollection and runs one operation. It then opens a new
 * ClientContext to read back what was created and compares ids with the result's
 * ProvisionedComponents. Repeating an operation must either throw AlreadyExistsException or report
 * AlreadyExists. xUnit builds a new instance for each test, so the constructor rewrites the
 * bulk-provisioning JSON before every test.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using Microsoft.SharePoint.Client;
using File = System.IO.File;
using RallaVik.Solutions.Provisioning.Auth;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.Shared;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Operation;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Paths;
using RallaVik.Solutions.Provisioning.Utilities.Helpers;
using RallaVik.Tests.SharePoint;
using Xunit;

namespace RallaVik.Tests.Provisioning
{
    /// <summary>
    /// The engine's operations past the licence check, alone and as the console runs them (single
    /// operations, batch and Excel files), against the SharePoint stand-in.
    /// </summary>
    public class EngineTests
    {
        /// <summary>
        /// Maps the Name argument of option MV_DMF_Create_Library to the destination field
        /// MatterName. The CreateLibrary console test expects MatterName's default to equal the
        /// library name, which matches this mapping.
        /// </summary>
        private const string BulkProvisioning = @"{ ""PackageKey"": ""MV_DMF"", ""Options"": [ { ""OptionKey"": ""MV_DMF_Create_Library"", ""OperationType"": ""CreateLibrary"",
  ""Name"": { ""DestinationFields"": [ { ""InternalName"": ""MatterName"" } ] } } ] }";

        /// <summary>
        /// Field initializers run before the constructor body. Creating this client first therefore
        /// runs PastLicenceCheck's one-time setup, including setting XDG_CONFIG_HOME, before the
        /// constructor resolves BulkProvisioningFilePath.
        /// </summary>
        private readonly PastLicenceCheck _client = new PastLicenceCheck();

        public EngineTests()
        {
            File.WriteAllText( FilePaths.BulkProvisioningFilePath(), BulkProvisioning );
        }

        /// <summary>
        /// Builds a new factory and context on each call. The caller owns the context and disposes
        /// it in a using block.
        /// </summary>
        private static ClientContext Open( string url ) => new ClientContextFactory( FilePaths.TokenCacheDirectory() ).CreateClient( url );

        /// <summary>
        /// Turns console-style flag and value pairs into the OperationArguments that
        /// OperationHelper and the console steps take.
        /// </summary>
        private static OperationArguments Arguments( params string[] args ) => OperationArgumentHelper.GetArguments( args );

        /// <summary>The id of the site collection at the URL and the id of the hub it is joined to.</summary>
        private static (Guid Id, Guid HubSiteId) SiteIds( string url )
        {
            using( var context = Open( url ) )
            {
                var site = context.Site;
                context.Load( site );
                // Load only queues the request, so Id and HubSiteId cannot be read until
                // ExecuteQuery has run.
                context.ExecuteQuery();
                return (site.Id, site.HubSiteId);
            }
        }

        /// <summary>
        /// The batch test also joins this array with single spaces to make a batch line, so the
        /// names it passes there contain no spaces.
        /// </summary>
        private static string[] CreateLibraryArgs( string url, string name ) =>
            new[] { "-operation", "CreateLibrary", "-url", url, "-packageKey", "MV_DMF", "-optionKey", "MV_DMF_Create_Library", "-name", name };

        /// <summary>
        /// Creates a site collection whose web title is "Matters", then a library named name
        /// directly under it. It returns site + "/" + name, for example ".../sites/x/Cases", which
        /// later tests use as the library URL.
        /// </summary>
        private string NewLibrary( string name )
        {
            var site = SharePointStandIn.NewSiteCollection( "Matters" );
            _client.CreateLibrary( site + "/" + name, "MV_DMF", "MV_DMF_Create_Library", name, null );
            return site + "/" + name;
        }

        [Fact]
        public void CreateSite_CreatesTheWebAndAppliesTheOption()
        {
            var site = SharePointStandIn.NewSiteCollection( "Clients" );
            // languageId 1031 and the title go through argument parsing. The result is expected to
            // hold exactly one result component containing one Site component.
            var result = OperationHelper.ProcessOperation( _client, Arguments( "-operation", "CreateSite", "-url", site + "/site1", "-packageKey", "MV", "-optionKey", "MV_Create_Site", "-title", "Site 1", "-languageId", "1031" ) );

            using( var context = Open( site + "/site1" ) )
            {
                var web = context.Web;
                context.Load( web );
                context.ExecuteQuery();
                Assert.Equal( "Site 1", web.Title );
                Assert.Equal( web.Id, result.ResultComponents.Single().ProvisionedComponents.Single( c => c.ComponentType == ProvisionedComponentType.Site ).Id );
                // The "Matters" list comes from Site.xml, the template that Configuration gives
                // option MV_Create_Site.
                Assert.Contains( web.Lists, l => l.Title == "Matters" );
            }
        }

        [Fact]
        public void CreateLibrary_ThroughTheConsole_SetsTheFieldDefault_AndASecondIsAlreadyExists()
        {
            var site = SharePointStandIn.NewSiteCollection( "Matters" );
            var args = CreateLibraryArgs( site + "/Library1", "Library 1" );

            // Through the console step, success comes back as an OperationResultType value rather
            // than as an IResult.
            Assert.Equal( OperationResultType.Successful, _client.RunConsoleStep<OperationResultType>( "ProcessSingleOperation", Arguments( args ) ) );
            using( var context = Open( site ) )
            {
                var list = context.Web.Lists.GetByTitle( "Library 1" );
                var field = list.Fields.GetByInternalNameOrTitle( "MatterName" );
                context.Load( field );
                context.ExecuteQuery();
                Assert.Equal( "Library 1", field.DefaultValue );
                // The content type prefix checked here is the one bound in Library.xml's
                // ContentTypeBinding.
                Assert.Contains( list.ContentTypes, c => c.Id.StringValue.StartsWith( "0x0120D520" ) );
            }

            // Running the same arguments a second time returns AlreadyExists through the console
            // step instead of throwing.
            Assert.Equal( OperationResultType.AlreadyExists, _client.RunConsoleStep<OperationResultType>( "ProcessSingleOperation", Arguments( args ) ) );
        }

        [Fact]
        public void CreateDocumentSet_MakesTheNamedComponentsFolders_AndRefusesAnUnknownComponent()
        {
            var library = NewLibrary( "Cases" );
            // The component is given in lower case as "correspondence" and is still expected to
            // match the configured "Correspondence" component. filePath is null, so no file is
            // supplied.
            var result = _client.CreateDocumentSet( library, "MV", "MV_DocumentSet_Create", "Smith v Jones", "0x0120D520", null, "correspondence" );

            using( var context = Open( library ) )
            {
                // The server-relative folder URL is the library URL's AbsolutePath plus the
                // document set's display name.
                var documentSet = context.Web.GetFolderByServerRelativeUrl( new Uri( library ).AbsolutePath + "/Smith v Jones" );
                var item = documentSet.ListItemAllFields;
                context.Load( item );
                context.ExecuteQuery();
                Assert.StartsWith( "0x0120D520", (string)item["ContentTypeId"] );
                // The provisioned component's Id is expected to be the document set item's
                // UniqueId.
                Assert.Equal( item["UniqueId"], result.ResultComponents.Single().ProvisionedComponents.Single().Id );
                // Only the named component's folder tree is built: Correspondence with Inbound
                // inside it. The Pleadings component is not built.
                Assert.Equal( new[] { "Correspondence" }, documentSet.Folders.Select( f => f.Name ) );
                Assert.Equal( "Inbound", documentSet.Folders.Single().Folders.Single().Name );
            }

            // A component name that Configuration does not define is rejected with
            // ArgumentException.
            Assert.Throws<ArgumentException>( () => _client.CreateDocumentSet( library, "MV", "MV_DocumentSet_Create", "Other", "0x0120D520", null, "NoSuchComponent" ) );
            // A repeated display name throws AlreadyExistsException even when no components are
            // asked for.
            Assert.Throws<AlreadyExistsException>( () => _client.CreateDocumentSet( library, "MV", "MV_DocumentSet_Create", "Smith v Jones", "0x0120D520", null, null ) );
        }

        [Fact]
        public void CreateTeam_JoinsItsSiteToTheHub_ThenCreateChannel_AreReadBackFromGraph_AndARepeatedChannelIsAlreadyExists()
        {
            // Eight hex characters from a new Guid give each run a mail nickname, and so a team
            // site URL under /sites/, that has not been used before.
            var nickname = "team" + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
            var hub = SharePointStandIn.NewSiteCollection( "Hub" );
            // The team operation's -url is the base URL rather than a site. The team's site is
            // then found at BaseUrl + "/sites/" + nickname.
            var team = OperationHelper.ProcessOperation( _client, Arguments( "-operation", "CreateTeam", "-url", SharePointStandIn.BaseUrl, "-packageKey", "MV", "-optionKey", "MV_Create_Team",
                "-displayName", "Team 1", "-mailNickName", nickname, "-visibility", "Private", "-hubSiteUrl", hub ) );
            // Joining the hub means the team site's HubSiteId equals the hub site collection's Id.
            Assert.Equal( SiteIds( hub ).Id, SiteIds( SharePointStandIn.BaseUrl + "/sites/" + nickname ).HubSiteId );
            // The channel is addressed by the team site's URL, and its result is expected to name
            // the same Team component as the team result.
            var channelArgs = Arguments( "-operation", "CreateChannel", "-url", SharePointStandIn.BaseUrl + "/sites/" + nickname, "-packageKey", "MV", "-optionKey", "MV_Create_Channel", "-displayName", "Channel 1" );
            var channel = OperationHelper.ProcessOperation( _client, channelArgs );

            var teamId = team.ResultComponents.Single().ProvisionedComponents.First( c => c.ComponentType == ProvisionedComponentType.Team ).Id;
            Assert.Equal( teamId, channel.ResultComponents.Single().ProvisionedComponents.First( c => c.ComponentType == ProvisionedComponentType.Team ).Id );
            using( var http = new HttpClient() )
            {
                // Reads the channels back over plain HTTP from the /v1.0/ address that Setup set
                // as the Graph URL. Both the new channel and "General" must be listed.
                var channels = http.GetStringAsync( $"{SharePointStandIn.BaseUrl}/v1.0/teams/{teamId}/channels" ).Result;
                Assert.Contains( "\"Channel 1\"", channels );
                Assert.Contains( "\"General\"", channels );
                // The group is expected to report mailEnabled true even though no mail-enabled
                // argument was passed.
                Assert.Contains( "\"mailEnabled\":true", http.GetStringAsync( $"{SharePointStandIn.BaseUrl}/v1.0/groups/{teamId}" ).Result );
            }

            // The same channel arguments a second time make ProcessOperation throw rather than
            // return.
            Assert.Throws<AlreadyExistsException>( () => OperationHelper.ProcessOperation( _client, channelArgs ) );
        }

        [Fact]
        public void CreateSiteCollection_ThroughTheSiteManager_JoinsTheHub_AndASecondIsAlreadyExists()
        {
            // A new Guid in "N" format gives a site collection URL that does not exist yet.
            var url = $"{SharePointStandIn.BaseUrl}/sites/{Guid.NewGuid():N}";
            var hub = SharePointStandIn.NewSiteCollection( "Hub" );
            var args = Arguments( "-operation", "CreateSiteCollection", "-url", url, "-packageKey", "MV", "-optionKey", "MV_Create_Site", "-siteTemplate", "STS#3",
                "-title", "A B C", "-languageId", "1036", "-timezoneId", "76", "-storage", "1", "-hubSiteUrl", hub );
            var result = OperationHelper.ProcessOperation( _client, args );

            using( var context = Open( url ) )
            {
                var site = context.Site;
                context.Load( site );
                context.ExecuteQuery();
                // The result holds exactly one provisioned component, and its Id is the new site
                // collection's Id.
                Assert.Equal( site.Id, result.ResultComponents.Single().ProvisionedComponents.Single().Id );
                Assert.Equal( "A B C", site.RootWeb.Title );
                Assert.Contains( site.RootWeb.Lists, l => l.Title == "Matters" );
                Assert.Equal( SiteIds( hub ).Id, site.HubSiteId );
            }
            Assert.Throws<AlreadyExistsException>( () => OperationHelper.ProcessOperation( _client, args ) );
        }

        [Fact]
        public void AddToLibrary_AddsTheOptionsFieldsToTheLibrary()
        {
            var site = SharePointStandIn.NewSiteCollection( "Matters" );
            using( var context = Open( site ) )
            {
                // The library is created directly with CSOM, so it starts without any of the
                // option's fields.
                context.Web.Lists.Add( new ListCreationInformation { Title = "Plain", TemplateType = (int)ListTemplateType.DocumentLibrary } );
                context.ExecuteQuery();
            }

            _client.AddToLibrary( site + "/Plain", "MV_DMF", "MV_DMF_Create_Library" );

            using( var context = Open( site ) )
            {
                Assert.Contains( context.Web.Lists.GetByTitle( "Plain" ).Fields, f => f.InternalName == "MatterName" );
            }
            // Adding the same option to the same library again throws AlreadyExistsException.
            Assert.Throws<AlreadyExistsException>( () => _client.AddToLibrary( site + "/Plain", "MV_DMF", "MV_DMF_Create_Library" ) );
        }

        [Fact]
        public void AddToSiteCollection_IsAlreadyExistsOnceApplied_UnlessRepairing()
        {
            var site = SharePointStandIn.NewSiteCollection( "Clients" );
            // The same request object is reused, so the only difference between the last two calls
            // is the Repair flag.
            var add = new SpAddToSiteCollection { Url = site, PackageKey = "MV", OptionKey = "MV_Create_Site" };
            _client.AddToSiteCollection( add );

            Assert.Throws<AlreadyExistsException>( () => _client.AddToSiteCollection( add ) );
            add.Repair = true;
            // With Repair set, the repeated call is expected to complete without throwing.
            _client.AddToSiteCollection( add );
        }

        [Fact]
        public void BatchFile_ReportsAMalformedLine_AndGoesOn()
        {
            var site = SharePointStandIn.NewSiteCollection( "Matters" );
            var batch = Path.Combine( PastLicenceCheck.Home, Guid.NewGuid().ToString( "N" ) + ".txt" );
            File.WriteAllLines( batch, new[]
            {
                string.Join( " ", CreateLibraryArgs( site + "/LibA", "LibA" ) ),
                "-operation CreateLibrary -url",
                string.Join( " ", CreateLibraryArgs( site + "/LibB", "LibB" ) ),
                string.Join( " ", CreateLibraryArgs( site + "/LibA", "LibA" ) )
            } );

            // Records the Batch_* files that already exist (none if the folder is missing yet), so
            // the file this run writes can be found by set difference.
            var before = Directory.Exists( FilePaths.StandaloneBatchResultsLocation ) ? Directory.GetFiles( FilePaths.StandaloneBatchResultsLocation, "Batch_*" ) : new string[0];
            var result = _client.RunConsoleStep<OperationResultType>( "ProcessBatchFile", Arguments( "-operation", "BatchFile", "-filepath", batch ) );

            Assert.Equal( OperationResultType.Failed, result );
            // csv[0] is the header row, so csv[n] is the report for batch line n.
            var csv = File.ReadAllLines( Directory.GetFiles( FilePaths.StandaloneBatchResultsLocation, "Batch_*" ).Except( before ).Single() );
            Assert.StartsWith( "1,Success,CreateLibrary", csv[1] );
            Assert.StartsWith( "2,FailedError,OperationTypeUnknown,Unknown URL", csv[2] );
            Assert.StartsWith( "3,Success,CreateLibrary", csv[3] );
            // A later AlreadyExists line does not hide the failed one.
            Assert.StartsWith( "4,AlreadyExists,CreateLibrary", csv[4] );
            using( var context = Open( site ) )
            {
                Assert.Equal( new[] { "LibA", "LibB" }, context.Web.Lists.Select( l => l.Title ).OrderBy( t => t ) );
            }
        }

        [Fact]
        public void ExcelFile_OfTwoRows_CreatesTwoDocumentSets()
        {
            // The library URL is both the target of every row and the parent of the new folders.
            var library = NewLibrary( "Matters" );
            var workbook = Path.Combine( PastLicenceCheck.Home, Guid.NewGuid().ToString( "N" ) + ".xlsx" );
            // The first row is the header, Url and Name. Each following row gives one library URL
            // and one name.
            WriteWorkbook( workbook, new[] { "Url", "Name" }, new[] { library, "Matter A" }, new[] { library, "Matter B" } );

            var result = _client.RunConsoleStep<OperationResultType>( "ProcessExcelFile", Arguments( "-operation", "ExcelFile", "-filepath", workbook ) );

            Assert.Equal( OperationResultType.Successful, result );
            using( var context = Open( library ) )
            {
                var folders = context.Web.GetFolderByServerRelativeUrl( new Uri( library ).AbsolutePath ).Folders;
                // Sorted by name, so the order in which the rows were processed does not matter.
                Assert.Equal( new[] { "Matter A", "Matter B" }, folders.Select( f => f.Name ).OrderBy( n => n ) );
            }
        }

        /// <summary>A workbook of one sheet of inline strings.</summary>
        private static void WriteWorkbook( string path, params string[][] rows )
        {
            // Builds the smallest package a reader needs: content types, package relationships,
            // the workbook, its relationships and one sheet.
            using( var zip = ZipFile.Open( path, ZipArchiveMode.Create ) )
            {
                // Disposing the writer closes each entry's stream before the next entry is
                // created. A ZipArchive in Create mode allows only one open entry at a time.
                void Part( string name, string xml )
                {
                    using( var writer = new StreamWriter( zip.CreateEntry( name ).Open() ) )
                    {
                        writer.Write( xml );
                    }
                }

                const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main", rels = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
                // Declares the content types for .rels and .xml parts and overrides them for the
                // workbook and sheet1 parts.
                Part( "[Content_Types].xml", @"<Types xmlns=""http://schemas.openxmlformats.org/package/2006/content-types""><Default Extension=""rels"" ContentType=""application/vnd.openxmlformats-package.relationships+xml""/><Default Extension=""xml"" ContentType=""application/xml""/>" +
                    @"<Override PartName=""/xl/workbook.xml"" ContentType=""application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml""/><Override PartName=""/xl/worksheets/sheet1.xml"" ContentType=""application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml""/></Types>" );
                Part( "_rels/.rels", $@"<Relationships xmlns=""http://schemas.openxmlformats.org/package/2006/relationships""><Relationship Id=""rId1"" Type=""{rels}/officeDocument"" Target=""xl/workbook.xml""/></Relationships>" );
                // The sheet's r:id "rId1" is resolved through xl/_rels/workbook.xml.rels, written
                // on the next line, to worksheets/sheet1.xml.
                Part( "xl/workbook.xml", $@"<workbook xmlns=""{main}"" xmlns:r=""{rels}""><sheets><sheet name=""Sheet1"" sheetId=""1"" r:id=""rId1""/></sheets></workbook>" );
                Part( "xl/_rels/workbook.xml.rels", $@"<Relationships xmlns=""http://schemas.openxmlformats.org/package/2006/relationships""><Relationship Id=""rId1"" Type=""{rels}/worksheet"" Target=""worksheets/sheet1.xml""/></Relationships>" );
                // Row r gets number r + 1, and cell c gets the letter 'A' + c, so the second cell
                // of the second row is "B2". References are single letters, so a row can hold at
                // most 26 cells. Each value is stored inline and escaped with
                // SecurityElement.Escape, so characters such as & and < stay valid XML.
                Part( "xl/worksheets/sheet1.xml", $@"<worksheet xmlns=""{main}""><sheetData>" +
                    string.Concat( rows.Select( ( row, r ) => $@"<row r=""{r + 1}"">" + string.Concat( row.Select( ( cell, c ) => $@"<c r=""{(char)( 'A' + c )}{r + 1}"" t=""inlineStr""><is><t>{System.Security.SecurityElement.Escape( cell )}</t></is></c>" ) ) + "</row>" ) ) +
                    "</sheetData></worksheet>" );
            }
        }
    }
}
