using System;
using RallaVik.Migration.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace RallaVik.Migration.Common.Migrations
{
    [DbContext(typeof(MigrationContext))]
    class MigrationContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.21");

            modelBuilder.Entity("RallaVik.Migration.Common.Model.BatchItem", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("DestinationPath")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("PackageId")
                        .HasColumnType("TEXT");

                    b.Property<string>("SourcePath")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("PackageId");

                    b.ToTable("BatchItems");
                });

            modelBuilder.Entity("RallaVik.Migration.Common.Model.Package", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<bool>("ConvertFilesToEmailSaveFormat")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("CreatedOn")
                        .HasColumnType("TEXT");

                    b.Property<string>("DestinationPath")
                        .HasColumnType("TEXT");

                    b.Property<string>("EmailFileNameFormat")
                        .HasColumnType("TEXT");

                    b.Property<int>("EmailSaveFormat")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("ExtractZipFiles")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FieldMappingJson")
                        .HasColumnType("TEXT");

                    b.Property<bool>("FileExistsCreateCopy")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("FileExistsUpdateNewerSource")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("FileFolderPathLimit")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IgnoreHiddenSourceItems")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IncludeSourceLocation")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("MaintainCreatedModified")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<bool>("RecordBatchRunsInSingleLog")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("RunValidateOnly")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("SkipItemDiscovery")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SourcePath")
                        .HasColumnType("TEXT");

                    b.Property<int>("SourceType")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("StandardizeMessageFileNames")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("TrimInvalidFileFolderCharacters")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("TrimTextFieldValues")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("UseLegacyEmailFileNameFormat")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("UseWorkerEndpoints")
                        .HasColumnType("INTEGER");

                    b.Property<string>("WorkflowActivity")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Packages");
                });

            modelBuilder.Entity("RallaVik.Migration.Common.Model.RunItemLog", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreatedOn")
                        .HasColumnType("TEXT");

                    b.Property<string>("DestinationName")
                        .HasColumnType("TEXT");

                    b.Property<string>("DestinationPath")
                        .HasColumnType("TEXT");

                    b.Property<string>("Exception")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsError")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsFile")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsMigrated")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsUploaded")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Message")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("RunLogId")
                        .HasColumnType("TEXT");

                    b.Property<long>("Size")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SourceName")
                        .HasColumnType("TEXT");

                    b.Property<string>("SourcePath")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("RunLogId");

                    b.ToTable("RunItemLogs");
                });

            modelBuilder.Entity("RallaVik.Migration.Common.Model.RunLog", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("CompletedOn")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreatedOn")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsCancelled")
                        .HasColumnType("INTEGER");

                    b.Property<Guid?>("PackageId")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("PackageId");

                    b.ToTable("RunLogs");
                });

            modelBuilder.Entity("RallaVik.Migration.Common.Model.BatchItem", b =>
                {
                    b.HasOne("RallaVik.Migration.Common.Model.Package", "Package")
                        .WithMany("Batches")
                        .HasForeignKey("PackageId");
                });

            modelBuilder.Entity("RallaVik.Migration.Common.Model.RunItemLog", b =>
                {
                    b.HasOne("RallaVik.Migration.Common.Model.RunLog", "RunLog")
                        .WithMany("RunItemLogs")
                        .HasForeignKey("RunLogId");
                });

            modelBuilder.Entity("RallaVik.Migration.Common.Model.RunLog", b =>
                {
                    b.HasOne("RallaVik.Migration.Common.Model.Package", "Package")
                        .WithMany("RunLogs")
                        .HasForeignKey("PackageId");
                });
#pragma warning restore 612, 618
        }
    }
}
