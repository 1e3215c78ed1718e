using System;
using System.IO;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.FileSystem;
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
                var commands = context.GetService<IMigrationsSqlGenerator>().Generate(new InitialCreate().UpOperations, context.Model);
                context.GetService<IMigrationCommandExecutor>().ExecuteNonQuery(commands, context.GetService<IRelationalConnection>());
            }
        }

        [Fact]
        public void PackageSavedIsReadBackByNewContext()
        {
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

                var settings = MigrationSettings.FromPackage(read);
                Assert.True(settings.ValidateOnly);
                Assert.Equal(EmailFormat.Eml, settings.EmailSaveFormat);
            }
        }

        [Fact]
        public void RunLogSourceRootHoldsTheFailedItemsOfTheRun()
        {
            var root = Path.Combine(Path.GetTempPath(), "mig-rerun-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "failed.txt"), "f");
            var runLogId = Guid.NewGuid();
            using (var context = new MigrationContext())
            {
                context.Add(new RunLog { Id = runLogId, CreatedOn = DateTime.Now });
                context.Add(new RunItemLog { Id = Guid.NewGuid(), RunLogId = runLogId, CreatedOn = DateTime.Now, SourceName = "failed.txt", SourcePath = Path.Combine(root, "failed.txt"), IsFile = true, IsError = true });
                context.Add(new RunItemLog { Id = Guid.NewGuid(), RunLogId = runLogId, CreatedOn = DateTime.Now.AddSeconds(1), SourceName = "gone.txt", SourcePath = Path.Combine(root, "gone.txt"), IsFile = true, IsError = true });
                context.Add(new RunItemLog { Id = Guid.NewGuid(), RunLogId = runLogId, CreatedOn = DateTime.Now, SourceName = "done.txt", SourcePath = Path.Combine(root, "done.txt"), IsFile = true, IsMigrated = true });
                context.SaveChanges();
            }

            var source = new FileSystemSource(new Package { SourcePath = root });
            var items = new RunLogSourceRoot(source, runLogId).Items.ToList();

            Assert.Equal(new[] { "failed.txt", "gone.txt" }, items.Select(i => i.Name));
            Assert.IsType<SourceFile>(items[0]);
            Assert.True(Assert.IsType<NullSourceItem>(items[1]).IsFile);
            Directory.Delete(root, true);
        }
    }
}
