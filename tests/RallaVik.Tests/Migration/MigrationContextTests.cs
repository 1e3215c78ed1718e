/*
 * Tests the database layer and the item pass of MigrationPackageOperation against a database in a
 * temporary application-data folder. The static constructor sets that folder and creates the
 * tables once, before the first test. Each test saves its own package under a new GUID, so the
 * tests do not get in each other's way. The processing tests go through CountingTarget, which runs
 * the operation's item pass and records the paths handed to the target, so a re-run of a run log
 * and zip extraction can be checked without SharePoint.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ionic.Zip;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.Migrations;
using RallaVik.Migration.Common.Model;
using Xunit;

namespace RallaVik.Tests.Migration
{
    public class MigrationContextTests
    {
        static MigrationContextTests()
        {
            // The database lives in the application-data folder; point it at a folder of the test's own.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "mig-appdata-" + Guid.NewGuid().ToString("N")));
            // The initial migration's own operations make the tables: Database.Migrate() would look
            // for migrations through every type of the assembly, and its WPF types do not load here.
            using (var context = new MigrationContext())
            {
                // The migration's operations are turned into SQL for this context's model and
                // executed on the context's own connection.
                var commands = context.GetService<IMigrationsSqlGenerator>().Generate(new InitialCreate().UpOperations, context.Model);
                context.GetService<IMigrationCommandExecutor>().ExecuteNonQuery(commands, context.GetService<IRelationalConnection>());
            }
        }

        [Fact]
        public void PackageSavedIsReadBackByNewContext()
        {
            // Each value set here is read back below through a new context, so it must come from
            // the database and not from the tracked object.
            var package = new Package
            {
                Id = Guid.NewGuid(),
                Name = "Docs",
                CreatedOn = new DateTime(2021, 5, 4, 3, 2, 1),
                SourcePath = "/data/docs",
                DestinationPath = "http://127.0.0.1:1/sites/docs",
                EmailSaveFormat = EmailFormat.Eml,
                FileFolderPathLimit = 400,
                RunValidateOnly = true,
                FieldMappingJson = "[{\"PropertyName\":\"Subject\",\"FieldName\":\"Title\"}]"
            };
            var runLog = new RunLog { Id = Guid.NewGuid(), CreatedOn = DateTime.Now, PackageId = package.Id };
            using (var context = new MigrationContext())
            {
                context.Add(package);
                context.Add(runLog);
                // The item log belongs to the run log, which belongs to the package, and all three
                // are saved in one SaveChanges.
                context.Add(new RunItemLog { Id = Guid.NewGuid(), RunLogId = runLog.Id, SourceName = "a.txt", Size = 5, IsError = true });
                context.SaveChanges();
            }

            using (var context = new MigrationContext())
            {
                var read = context.Packages.Include(p => p.RunLogs).ThenInclude(l => l.RunItemLogs).Single(p => p.Id == package.Id);
                Assert.Equal("Docs", read.Name);
                Assert.Equal(package.CreatedOn, read.CreatedOn);
                Assert.Equal(EmailFormat.Eml, read.EmailSaveFormat);
                Assert.Equal(400, read.FileFolderPathLimit);
                Assert.Equal("a.txt", read.RunLogs.Single().RunItemLogs.Single().SourceName);

                // FromPackage turns RunValidateOnly into ValidateOnly and carries the email format
                // across.
                var settings = MigrationSettings.FromPackage(read);
                Assert.True(settings.ValidateOnly);
                Assert.Equal(EmailFormat.Eml, settings.EmailSaveFormat);
            }
        }

        /// <summary>
        /// Creates the source folder and saves a package for it. With zip set, both ExtractZipFiles
        /// and IncludeSourceLocation are true.
        /// </summary>
        private static Package SavePackage(string root, bool zip = false)
        {
            Directory.CreateDirectory(root);
            var package = new Package { Id = Guid.NewGuid(), Name = root, CreatedOn = DateTime.Now, SourcePath = root, ExtractZipFiles = zip, IncludeSourceLocation = zip };
            using (var context = new MigrationContext())
            {
                context.Add(package);
                context.SaveChanges();
            }
            return package;
        }

        [Fact]
        public async Task RerunOfARunLog_ProcessesItsFailedItems_IntoThatLog()
        {
            var root = Path.Combine(Path.GetTempPath(), "mig-rerun-" + Guid.NewGuid().ToString("N"));
            var package = SavePackage(root);
            File.WriteAllText(Path.Combine(root, "failed.txt"), "f");
            File.WriteAllText(Path.Combine(root, "done.txt"), "d");
            var runLogId = Guid.NewGuid();
            using (var context = new MigrationContext())
            {
                context.Add(new RunLog { Id = runLogId, CreatedOn = DateTime.Now, PackageId = package.Id });
                // failed.txt failed and still exists, gone.txt failed and has no file, and
                // done.txt was migrated. gone.txt is logged a second later.
                context.Add(new RunItemLog { Id = Guid.NewGuid(), RunLogId = runLogId, CreatedOn = DateTime.Now, SourceName = "failed.txt", SourcePath = Path.Combine(root, "failed.txt"), IsFile = true, IsError = true });
                context.Add(new RunItemLog { Id = Guid.NewGuid(), RunLogId = runLogId, CreatedOn = DateTime.Now.AddSeconds(1), SourceName = "gone.txt", SourcePath = Path.Combine(root, "gone.txt"), IsFile = true, IsError = true });
                context.Add(new RunItemLog { Id = Guid.NewGuid(), RunLogId = runLogId, CreatedOn = DateTime.Now, SourceName = "done.txt", SourcePath = Path.Combine(root, "done.txt"), IsFile = true, IsMigrated = true });
                context.SaveChanges();
            }

            // As the migrator's re-run joins it: the operation appends to the run log, over a source of its failed items.
            var operation = new MigrationPackageOperation(package.Id, appendRunLogId: runLogId);
            // RunLogSource replaces the folder source, so the run covers the log's items instead
            // of the whole folder.
            operation.Package.Source = new RunLogSource(operation.Package, runLogId);
            var target = await CountingTarget.ProcessAsync(operation);

            // Appending keeps the given run log as the operation's run log.
            Assert.Equal(runLogId, operation.RunLogId);
            // Only failed.txt reaches the target. done.txt was migrated before, and gone.txt has
            // no file.
            Assert.Equal(new[] { Path.Combine(root, "failed.txt") }, target.Paths);
            // The item no longer in the source is logged as failed again, without reaching the target.
            var logs = CountingTarget.RunItemLogs(operation);
            // failed.txt is now logged without error, and gone.txt is logged as an error again.
            Assert.Equal(new[] { "failed.txt:False", "gone.txt:True" }, logs.Select(l => $"{l.SourceName}:{l.IsError}"));
            Assert.All(logs, l => Assert.Equal(runLogId, l.RunLogId));
            Directory.Delete(root, true);
        }

        [Fact]
        public async Task ZipWithATopFolder_GivesEachItemOnce()
        {
            var root = Path.Combine(Path.GetTempPath(), "mig-zip-" + Guid.NewGuid().ToString("N"));
            var package = SavePackage(root, zip: true);
            using (var zip = new ZipFile())
            {
                zip.AddEntry("x/a.txt", "a");
                zip.AddEntry("x/y/b.txt", "b");
                zip.Save(Path.Combine(root, "pack.zip"));
            }

            // No run log is given here, so the operation runs the package's whole source.
            var target = await CountingTarget.ProcessAsync(new MigrationPackageOperation(package.Id));

            // Each path has the root prefix removed: the root gives "", followed by pack.zip and
            // the zip's folders and files. The folder x appears once even though both entries
            // begin with x/.
            Assert.Equal(new[] { "", "pack.zip", "x", "x/a.txt", "x/y", "x/y/b.txt" }, target.Paths.Select(p => p.Substring(root.Length).TrimStart('/')));
            Directory.Delete(root, true);
        }
    }
}
