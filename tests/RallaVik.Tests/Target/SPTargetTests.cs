/*
 * Drives SPTarget's provisioning end to end against the loopback SharePoint server set up by
 * SharePointStandIn. Each test builds provision objects for items of a small source tree and hands
 * them one by one through Migrate to SPTarget.ProvisionAsync. It then checks the returned
 * MigrationActivityResult (TargetPath, IsMigrated, IsUploaded) and reads the server back through
 * ClientContext, SPObjectUtility or the on-disk store. xUnit makes a new instance per test, so the
 * source folder built by the constructor and the site collection are each fresh and no test sees
 * another's files or lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.SharePoint.Client;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.Model;
using RallaVik.Migration.Common.SharePoint;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using RallaVik.Migration.Common.SharePoint.Provisioning.Actions;
using RallaVik.Migration.Common.SharePoint.Utilities;
using RallaVik.Tests.SharePoint;
using Xunit;

namespace RallaVik.Tests.Target
{
    /// <summary>
    /// The SharePoint target past the package's workflow (which does not run under Mono): each
    /// test builds the provision objects as the workflow activities do and hands them to the
    /// target, against the SharePoint stand-in.
    /// </summary>
    public class SPTargetTests : IDisposable
    {
        /// <summary>
        /// PnP template with one list instance at Url "Matters", bound to one content type; its
        /// title is the ListTitle parameter, which the test supplies with ApplyPnPTemplateAction.
        /// </summary>
        private const string Template = @"<pnp:Provisioning xmlns:pnp=""http://schemas.dev.office.com/PnP/2021/03/ProvisioningSchema""><pnp:Templates><pnp:ProvisioningTemplate ID=""T""><pnp:Lists>
<pnp:ListInstance Title=""{parameter:ListTitle}"" Url=""Matters"" TemplateType=""101""><pnp:ContentTypeBindings><pnp:ContentTypeBinding ContentTypeID=""0x0120D520"" /></pnp:ContentTypeBindings></pnp:ListInstance>
</pnp:Lists></pnp:ProvisioningTemplate></pnp:Templates></pnp:Provisioning>";

        /// <summary>
        /// Per-instance source root with a GUID in its name; Dispose deletes it, and with it any
        /// file a test writes into it.
        /// </summary>
        private readonly string _source = Path.Combine(Path.GetTempPath(), "mig-target-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A site collection under a new GUID path for each instance, so web, list and file names
        /// can repeat across tests without clashing.
        /// </summary>
        private readonly string _site = SharePointStandIn.NewSiteCollection("Target");

        public SPTargetTests()
        {
            // Item walks exactly this tree by name, so the folder names here must match the names
            // the tests pass to Item.
            Directory.CreateDirectory(Path.Combine(_source, "Projects", "Docs", "Inbound"));
            // "first" is the content later compared after an upload and after a second upload that
            // may or may not replace it.
            System.IO.File.WriteAllText(Path.Combine(_source, "Projects", "Docs", "Inbound", "a.txt"), "first");
        }

        /// <summary>
        /// Recursive, so it also removes files a test added, such as b.eml.
        /// </summary>
        public void Dispose() => Directory.Delete(_source, true);

        /// <summary>
        /// With no destination the package targets the site collection root; tests pass a library's
        /// TargetPath instead to send files straight into that library.
        /// </summary>
        private Package NewPackage(string destination = null) => new Package { SourcePath = _source, DestinationPath = destination ?? _site };

        /// <summary>
        /// Starts at the source root and takes the single child with each name in turn; for
        /// ("Projects", "Docs") that is root, then Projects, then Docs. Single throws if a name is
        /// missing or repeated, so a wrong path fails the test at once.
        /// </summary>
        private static ISourceItem Item(Package package, params string[] names) =>
            names.Aggregate(package.Source.RootItem, (item, name) => item.Items.Single(i => i.Name == name));

        // What MigrateItemAsync does once the workflow has described the item.
        private static async Task<MigrationActivityResult> Migrate(SPTarget target, ISourceItem item, IProvisionObject provisionObject)
        {
            // ProvisionAsync fills this object rather than returning one; the tests read its
            // TargetPath and upload flags.
            var result = new MigrationActivityResult();
            await target.ProvisionAsync(new MigrationActivity(item) { ProvisionObject = provisionObject }, result, CancellationToken.None);
            return result;
        }

        /// <summary>
        /// Maps a target URL to its file in the store and reads the text, so uploaded content is
        /// checked without the client API.
        /// </summary>
        private static string Content(string url) => System.IO.File.ReadAllText(StubStore.DirOf(new Uri(url)));

        [Fact]
        public async Task WebLibraryFolderAndFileLandUnderTheTargetsOfTheirSourceParents()
        {
            var package = NewPackage();
            // One SPTarget serves all four calls, so each item is placed under the target its
            // source parent received from an earlier call.
            var target = new SPTarget(package);

            var web = await Migrate(target, Item(package, "Projects"), new ProvisionWeb("Projects", "STS#3") { Title = "Projects web" });
            var library = await Migrate(target, Item(package, "Projects", "Docs"),
                new ProvisionLibrary("Docs") { Description = "Matter documents", ShowOnQuickLaunch = true, EnableVersioning = true });
            // Folder and file take a content type name and a Title property; no destination is
            // given, so their place comes from their source parents.
            var folderObject = new ProvisionFolder(Item(package, "Projects", "Docs", "Inbound"), "Folder");
            folderObject.Properties.Add(new ItemProperty("Title", "Inbound mail"));
            var folder = await Migrate(target, Item(package, "Projects", "Docs", "Inbound"), folderObject);
            var fileObject = new ProvisionFile(Item(package, "Projects", "Docs", "Inbound", "a.txt"), "Document");
            fileObject.Properties.Add(new ItemProperty("Title", "First letter"));
            var file = await Migrate(target, fileObject.SourceItem, fileObject);

            // Each target is its parent's target plus the source name: the web's "/Projects", then
            // "/Docs", "/Inbound" and "/a.txt".
            Assert.Equal(_site + "/Projects", web.TargetPath);
            Assert.Equal(_site + "/Projects/Docs", library.TargetPath);
            Assert.Equal(_site + "/Projects/Docs/Inbound", folder.TargetPath);
            Assert.Equal(_site + "/Projects/Docs/Inbound/a.txt", file.TargetPath);
            Assert.True(file.IsMigrated && file.IsUploaded);
            Assert.Equal("first", Content(file.TargetPath));
            // The context opens on the new web, because GetByTitle looks only in that web's lists
            // and the library was created there.
            using (var context = new ClientContext(web.TargetPath))
            {
                var list = context.Web.Lists.GetByTitle("Docs");
                // Uri.AbsolutePath turns the full URL into the server-relative one the API
                // expects, for example "/sites/<guid>/Projects/Docs/Inbound".
                var folderItem = context.Web.GetFolderByServerRelativeUrl(new Uri(folder.TargetPath).AbsolutePath).ListItemAllFields;
                var fileItem = context.Web.GetFileByServerRelativeUrl(new Uri(file.TargetPath).AbsolutePath).ListItemAllFields;
                context.Load(context.Web);
                context.Load(list);
                context.Load(folderItem);
                context.Load(fileItem);
                // One round trip fills all four loaded objects; their properties and field values
                // can be read only after it.
                context.ExecuteQuery();
                Assert.Equal("Projects web", context.Web.Title);
                Assert.Equal("Matter documents", list.Description);
                Assert.True(list.EnableVersioning && list.OnQuickLaunch);
                Assert.Equal("Inbound mail", folderItem["Title"]);
                Assert.Equal("First letter", fileItem["Title"]);
            }
        }

        [Fact]
        public async Task LinkedTemplateCreatesItsListAndADocumentSetGoesIntoIt()
        {
            var package = NewPackage();
            var target = new SPTarget(package);
            var library = new ProvisionLibrary("Projects");
            // The linked action runs with the library and creates the "Matters" list from the
            // template, taking its title from ListTitle.
            library.LinkedActions.Add(new ApplyPnPTemplateAction(Template, new Dictionary<string, string> { ["ListTitle"] = "Matters" }));
            await Migrate(target, Item(package, "Projects"), library);

            var documentSetObject = new ProvisionDocumentSet(Item(package, "Projects", "Docs"), "Document Set")
            {
                DestinationServerRelativePathOverride = new Uri(_site).AbsolutePath + "/Matters"
            };
            documentSetObject.Properties.Add(new ItemProperty("Title", "Matter 1"));
            var documentSet = await Migrate(target, Item(package, "Projects", "Docs"), documentSetObject);

            Assert.Equal(_site + "/Matters/Docs", documentSet.TargetPath);
            // Resolving from the URL alone must tell a document set apart from a plain folder.
            var resolved = SPObjectUtility.GetTargetObject(documentSet.TargetPath);
            Assert.Equal(SPObjectType.DocumentSet, resolved.ObjectType);
            using (var context = new ClientContext(_site))
            {
                var item = context.Web.GetFolderByServerRelativeUrl(new Uri(documentSet.TargetPath).AbsolutePath).ListItemAllFields;
                context.Load(item);
                context.ExecuteQuery();
                Assert.Equal("Matter 1", item["Title"]);
            }
        }

        // A second upload of the same file, its source changed and made a day newer or older than
        // the first upload: no rule skips it, the copy rule adds "a (1).txt", newer-only
        // overwrites it only when the source is newer.
        [Theory]
        [InlineData(false, false, 1, "a.txt", "first", false)]
        [InlineData(true, false, 1, "a (1).txt", "second", true)]
        [InlineData(false, true, 1, "a.txt", "second", true)]
        [InlineData(false, true, -1, "a.txt", "first", false)]
        public async Task SameFileAgainFollowsTheExistsRule(bool createCopy, bool updateNewer, int days, string expectedName, string expectedContent, bool expectedUploaded)
        {
            var package = NewPackage();
            // The first package creates library "Projects" at the site root; every later package
            // targets that library directly.
            var library = await Migrate(new SPTarget(package), Item(package, "Projects"), new ProvisionLibrary("Projects"));
            var first = NewPackage(library.TargetPath);
            await Migrate(new SPTarget(first), Item(first, "Projects", "Docs", "Inbound", "a.txt"),
                new ProvisionFile(Item(first, "Projects", "Docs", "Inbound", "a.txt"), "Document") { CanReparent = true });

            // The source is rewritten and its write time moved by days, +1 or -1, relative to now.
            // In the last row it is a day older than the first upload, so newer-only keeps "first"
            // and reports no upload.
            var path = Path.Combine(_source, "Projects", "Docs", "Inbound", "a.txt");
            System.IO.File.WriteAllText(path, "second");
            System.IO.File.SetLastWriteTime(path, DateTime.Now.AddDays(days));
            // A new package and SPTarget carry the exists-rule settings; only the server's copy of
            // a.txt links this upload to the first.
            var again = NewPackage(library.TargetPath);
            again.FileExistsCreateCopy = createCopy;
            again.FileExistsUpdateNewerSource = updateNewer;
            var item = Item(again, "Projects", "Docs", "Inbound", "a.txt");
            var result = await Migrate(new SPTarget(again), item, new ProvisionFile(item, "Document") { CanReparent = true });

            Assert.Equal(library.TargetPath + "/" + expectedName, result.TargetPath);
            Assert.Equal(expectedUploaded, result.IsUploaded);
            Assert.Equal(expectedContent, Content(result.TargetPath));
            // With the copy rule the original a.txt must still hold "first"; otherwise the result
            // is a.txt itself and holds the expected content.
            Assert.Equal(createCopy ? "first" : expectedContent, Content(library.TargetPath + "/a.txt"));
        }

        // The library has two of the columns that the file's and the e-mail's values are meant
        // for: only those are written, and the stand-in refuses one that the library lacks.
        [Fact]
        public async Task FileAndEmailValuesGoOnlyIntoTheLibrarysColumns()
        {
            // A mail file whose Subject and Date headers the test later expects in Title and
            // SentOn.
            System.IO.File.WriteAllText(Path.Combine(_source, "Projects", "Docs", "Inbound", "b.eml"),
                "From: Alice <alice@example.com>\r\nSubject: Report\r\nDate: Tue, 05 Mar 2024 10:30:00 +0000\r\n\r\nHello\r\n");
            var package = NewPackage();
            var library = await Migrate(new SPTarget(package), Item(package, "Projects"), new ProvisionLibrary("Projects"));
            using (var context = new ClientContext(_site))
            {
                var fields = context.Web.Lists.GetByTitle("Projects").Fields;
                // Only OriginalModified and SentOn are added; OriginalCreated is left out, which
                // the last step relies on.
                fields.AddFieldAsXml("<Field Type='DateTime' Name='OriginalModified' />", false, AddFieldOptions.DefaultValue);
                fields.AddFieldAsXml("<Field Type='DateTime' Name='SentOn' />", false, AddFieldOptions.DefaultValue);
                context.ExecuteQuery();
            }

            var files = NewPackage(library.TargetPath);
            var target = new SPTarget(files);
            var urls = new List<string>();
            // The same target uploads both files; the server-relative paths are kept in order,
            // a.txt first, for reading back.
            foreach (var name in new[] { "a.txt", "b.eml" })
            {
                var item = Item(files, "Projects", "Docs", "Inbound", name);
                urls.Add(new Uri((await Migrate(target, item, new ProvisionFile(item, "Document") { CanReparent = true })).TargetPath).AbsolutePath);
            }

            using (var context = new ClientContext(_site))
            {
                var file = context.Web.GetFileByServerRelativeUrl(urls[0]).ListItemAllFields;
                var email = context.Web.GetFileByServerRelativeUrl(urls[1]).ListItemAllFields;
                context.Load(file);
                context.Load(email);
                context.ExecuteQuery();
                // The file's OriginalModified column holds the source item's Modified time.
                Assert.Equal(Item(files, "Projects", "Docs", "Inbound", "a.txt").Modified, file["OriginalModified"]);
                // The Date header is a UTC time; the client gives it back in local time, hence
                // ToLocalTime.
                Assert.Equal(new DateTime(2024, 3, 5, 10, 30, 0, DateTimeKind.Utc).ToLocalTime(), email["SentOn"]);
                Assert.Equal("Report", email["Title"]);

                // Writing a column the library lacks must be refused by the server with the
                // message below.
                file["OriginalCreated"] = DateTime.Now;
                file.Update();
                var refused = Assert.Throws<ServerException>(() => context.ExecuteQuery());
                Assert.StartsWith("Column 'OriginalCreated' does not exist.", refused.Message);
            }
        }

        [Fact]
        public void GetTargetObjectResolvesWebLibraryFolderAndFileUrls()
        {
            using (var context = new ClientContext(_site))
            {
                // Builds the objects with the client API alone: library "Files" with folder "Sub",
                // subweb "Team", then a file in the library and one in the web's root folder,
                // outside any list.
                var list = context.Web.Lists.Add(new ListCreationInformation { Title = "Files", Url = "Files", TemplateType = (int)ListTemplateType.DocumentLibrary });
                list.RootFolder.Folders.Add("Sub");
                context.Web.Webs.Add(new WebCreationInformation { Url = "Team", Title = "Team" });
                // The library, folder and subweb are committed before files are uploaded into
                // them.
                context.ExecuteQuery();
                list.RootFolder.UploadFile("a.txt", new MemoryStream(new byte[] { 1 }), false);
                context.Web.GetFolderByServerRelativeUrl(new Uri(_site).AbsolutePath).UploadFile("outside.txt", new MemoryStream(new byte[] { 1 }), false);
            }

            Assert.Equal(SPObjectType.Web, SPObjectUtility.GetTargetObject(_site).ObjectType);
            Assert.Equal(_site, SPObjectUtility.GetTargetObject(_site + "/Team").ParentTargetWeb.ObjectPath);
            Assert.Equal(SPObjectType.DocumentLibrary, SPObjectUtility.GetTargetObject(_site + "/Files").ObjectType);
            Assert.Equal(SPObjectType.Folder, SPObjectUtility.GetTargetObject(_site + "/Files/Sub").ObjectType);
            Assert.Equal(SPObjectType.File, SPObjectUtility.GetTargetObject(_site + "/Files/a.txt").ObjectType);
            // A file in no library is no object that the migration can use.
            Assert.Same(SPTargetObject.EmptyObject, SPObjectUtility.GetTargetObject(_site + "/outside.txt"));
            // A path that does not exist gives the same shared EmptyObject, compared by reference.
            Assert.Same(SPTargetObject.EmptyObject, SPObjectUtility.GetTargetObject(_site + "/Files/none"));
        }

        // The Provisioner's engine, found and created as its console does, against the refusing
        // licence-server stand-in.
        private static async Task<Exception> RefusedByTheProvisioner(Func<Task> migrate)
        {
            // The variable is process-wide, so every later licence check in the run goes to the
            // refusing server; any exception type is accepted and returned for its message.
            Environment.SetEnvironmentVariable("RALLAVIK_LICENCE_SERVER", SharePointStandIn.LicenceServerUrl);
            return await Assert.ThrowsAnyAsync<Exception>(migrate);
        }

        [Fact]
        public async Task ProvisionerWebIsRefusedWithoutALicence()
        {
            var package = NewPackage();

            var error = await RefusedByTheProvisioner(() =>
                Migrate(new SPTarget(package), Item(package, "Projects"), new ProvisionMiverenWeb("Projects", "MV", "MV_Create_Site")));

            Assert.Contains("No licence was found", error.Message);
            // The refusal comes before anything is created, so no "Projects" web exists.
            Assert.False(new ClientContext(_site).Web.WebExists("Projects"));
        }

        [Fact]
        public async Task LinkedAddToSiteCollectionRunsAfterTheLibraryAndIsRefusedWithoutALicence()
        {
            var package = NewPackage();
            var library = new ProvisionLibrary("Projects");
            library.LinkedActions.Add(new MiverenAddToSiteCollectionAction("MV_DMF", "MV_DMF_Add_SiteCollection"));

            var error = await RefusedByTheProvisioner(() => Migrate(new SPTarget(package), Item(package, "Projects"), library));

            // The message shows the failure came from the linked action after the library step.
            Assert.StartsWith("Failed to execute linked action 'MiverenAddToSiteCollectionAction'. No licence was found for '" + _site + "'", error.Message);
            // The library stays provisioned although its linked action failed.
            Assert.Equal(SPObjectType.DocumentLibrary, SPObjectUtility.GetTargetObject(_site + "/Projects").ObjectType);
        }

        [Fact]
        public void GetTenantIdReadsTheRealmOfTheBearerChallenge()
        {
            // The tenant id read from the server's bearer challenge must equal the one the store
            // holds for this site.
            Assert.Equal(StubStore.TenantId(_site), SPOUtility.GetTenantId(_site));
        }
    }
}
