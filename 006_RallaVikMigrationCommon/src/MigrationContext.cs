/*
 * Maps the four model types to tables in one SQLite file, Migration.db. The file sits in the
 * folder that MigrationUtility.EnsureDirectory gives for an empty subfolder name, and its tables
 * are the ones InitialCreate creates.
 */
using System.IO;
using Microsoft.EntityFrameworkCore;
using RallaVik.Migration.Common.Model;
using RallaVik.Migration.Common.Utilities;

namespace RallaVik.Migration.Common
{
    /// <summary>
    /// The migrator's SQLite database, kept in the application-data folder.
    /// </summary>
    public class MigrationContext : DbContext
    {
        public DbSet<Package> Packages { get; set; }
        public DbSet<RunLog> RunLogs { get; set; }
        public DbSet<RunItemLog> RunItemLogs { get; set; }
        public DbSet<BatchItem> BatchItems { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // OnConfiguring runs for each new context, so the context can be created with no
            // options passed in.
            optionsBuilder.UseSqlite($"Data Source={Path.Combine(MigrationUtility.EnsureDirectory(string.Empty), "Migration.db")}");
        }
    }
}
