/*
 * Creates the SQLite schema for MigrationContext. Packages holds every package option, BatchItems
 * and RunLogs each link to a package, and RunItemLogs link to a run. Up creates parent tables
 * before child tables so each foreign key has its table, and Down drops the children first. Column
 * names match the model's property names, and enums such as EmailSaveFormat and SourceType are
 * stored as integers.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace RallaVik.Migration.Common.Migrations
{
    [DbContext(typeof(MigrationContext))]
    [Migration("20211201000000_InitialCreate")]
    public partial class InitialCreate : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <summary>
        /// EF Core runs Up once, when this migration is first applied to a database, and records
        /// the id from the Migration attribute in its history table.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullability follows the model: strings and FileFolderPathLimit (int?) may be null,
            // and value types may not. A null FileFolderPathLimit means no limit, because
            // SPTarget.ValidateDestinationPathLength checks only when it has a value.
            migrationBuilder.CreateTable(
                name: "Packages",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    ConvertFilesToEmailSaveFormat = table.Column<bool>(nullable: false),
                    CreatedOn = table.Column<DateTime>(nullable: false),
                    DestinationPath = table.Column<string>(nullable: true),
                    EmailFileNameFormat = table.Column<string>(nullable: true),
                    EmailSaveFormat = table.Column<int>(nullable: false),
                    ExtractZipFiles = table.Column<bool>(nullable: false),
                    FieldMappingJson = table.Column<string>(nullable: true),
                    FileExistsCreateCopy = table.Column<bool>(nullable: false),
                    FileExistsUpdateNewerSource = table.Column<bool>(nullable: false),
                    FileFolderPathLimit = table.Column<int>(nullable: true),
                    IgnoreHiddenSourceItems = table.Column<bool>(nullable: false),
                    IncludeSourceLocation = table.Column<bool>(nullable: false),
                    MaintainCreatedModified = table.Column<bool>(nullable: false),
                    Name = table.Column<string>(nullable: true),
                    RecordBatchRunsInSingleLog = table.Column<bool>(nullable: false),
                    RunValidateOnly = table.Column<bool>(nullable: false),
                    SkipItemDiscovery = table.Column<bool>(nullable: false),
                    SourcePath = table.Column<string>(nullable: true),
                    SourceType = table.Column<int>(nullable: false),
                    StandardizeMessageFileNames = table.Column<bool>(nullable: false),
                    TrimInvalidFileFolderCharacters = table.Column<bool>(nullable: false),
                    TrimTextFieldValues = table.Column<bool>(nullable: false),
                    UseLegacyEmailFileNameFormat = table.Column<bool>(nullable: false),
                    UseWorkerEndpoints = table.Column<bool>(nullable: false),
                    WorkflowActivity = table.Column<string>(nullable: true)
                },
                constraints: table => table.PrimaryKey("PK_Packages", x => x.Id));

            // PackageId is nullable, so a batch item row can exist without a package.
            migrationBuilder.CreateTable(
                name: "BatchItems",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    DestinationPath = table.Column<string>(nullable: true),
                    PackageId = table.Column<Guid>(nullable: true),
                    SourcePath = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BatchItems", x => x.Id);
                    // With Restrict, the database refuses to delete a package that batch items
                    // still reference, so those rows have to be deleted first.
                    table.ForeignKey("FK_BatchItems_Packages_PackageId", x => x.PackageId, "Packages", "Id", onDelete: ReferentialAction.Restrict);
                });

            // CompletedOn is the only nullable date here, so a run row can be written before it
            // has a completion time.
            migrationBuilder.CreateTable(
                name: "RunLogs",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    CompletedOn = table.Column<DateTime>(nullable: true),
                    CreatedOn = table.Column<DateTime>(nullable: false),
                    IsCancelled = table.Column<bool>(nullable: false),
                    PackageId = table.Column<Guid>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RunLogs", x => x.Id);
                    // As with batch items, a package that has run logs cannot be deleted until
                    // those logs are.
                    table.ForeignKey("FK_RunLogs_Packages_PackageId", x => x.PackageId, "Packages", "Id", onDelete: ReferentialAction.Restrict);
                });

            // Holds the same fields as MigrationActivityResult except ErrorMessage,
            // IsMiverenActivity and the activity. DestinationName and DestinationPath take the
            // place of TargetName and TargetPath.
            migrationBuilder.CreateTable(
                name: "RunItemLogs",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    CreatedOn = table.Column<DateTime>(nullable: false),
                    DestinationName = table.Column<string>(nullable: true),
                    DestinationPath = table.Column<string>(nullable: true),
                    Exception = table.Column<string>(nullable: true),
                    IsError = table.Column<bool>(nullable: false),
                    IsFile = table.Column<bool>(nullable: false),
                    IsMigrated = table.Column<bool>(nullable: false),
                    IsUploaded = table.Column<bool>(nullable: false),
                    Message = table.Column<string>(nullable: true),
                    RunLogId = table.Column<Guid>(nullable: true),
                    Size = table.Column<long>(nullable: false),
                    SourceName = table.Column<string>(nullable: true),
                    SourcePath = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RunItemLogs", x => x.Id);
                    // Likewise, a run log cannot be deleted while item logs still reference it.
                    table.ForeignKey("FK_RunItemLogs_RunLogs_RunLogId", x => x.RunLogId, "RunLogs", "Id", onDelete: ReferentialAction.Restrict);
                });

            // These indexes on the foreign keys speed up lookups of a package's batches and runs
            // and of a run's items.
            migrationBuilder.CreateIndex("IX_BatchItems_PackageId", "BatchItems", "PackageId");
            migrationBuilder.CreateIndex("IX_RunItemLogs_RunLogId", "RunItemLogs", "RunLogId");
            migrationBuilder.CreateIndex("IX_RunLogs_PackageId", "RunLogs", "PackageId");
        }

        /// <summary>
        /// Down undoes Up when the migration is reverted.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // BatchItems and RunItemLogs go first and Packages last, so no remaining table still
            // references a dropped one.
            migrationBuilder.DropTable("BatchItems");
            migrationBuilder.DropTable("RunItemLogs");
            migrationBuilder.DropTable("RunLogs");
            migrationBuilder.DropTable("Packages");
        }
    }
}
