/*
 * Declares a package's persisted columns, while the partial parts add its source and target.
 * SPTarget builds its settings from a package through MigrationSettings.FromPackage.
 */
using System;
using System.Collections.Generic;

namespace RallaVik.Migration.Common.Model
{
	/// <summary>
	/// A saved migration: where to read, where to write and the options of the run.
	/// </summary>
	public partial class Package
	{
		public Guid Id { get; set; }
		public bool ConvertFilesToEmailSaveFormat { get; set; }
		public DateTime CreatedOn { get; set; }
		public string DestinationPath { get; set; }
		public string EmailFileNameFormat { get; set; }
		public EmailFormat EmailSaveFormat { get; set; }
		public bool ExtractZipFiles { get; set; }
		public string FieldMappingJson { get; set; }
		public bool FileExistsCreateCopy { get; set; }
		public bool FileExistsUpdateNewerSource { get; set; }
		/// <summary>
		/// Null means no limit. When set, SPTarget rejects any decoded destination URL longer than
		/// this many characters.
		/// </summary>
		public int? FileFolderPathLimit { get; set; }
		public bool IgnoreHiddenSourceItems { get; set; }
		public bool IncludeSourceLocation { get; set; }
		public bool MaintainCreatedModified { get; set; }
		public string Name { get; set; }
		public bool RecordBatchRunsInSingleLog { get; set; }
		public bool RunValidateOnly { get; set; }
		/// <summary>
		/// When the run's SkipItemDiscovery setting is true, MigrationProgress shows a running
		/// count with no total and does not update the percentage.
		/// </summary>
		public bool SkipItemDiscovery { get; set; }
		public string SourcePath { get; set; }
		/// <summary>
		/// Chooses the source class: FileSystem makes a FileSystemSource, and any other value makes
		/// an OutlookStoreSource.
		/// </summary>
		public MigrationSourceType SourceType { get; set; }
		public bool StandardizeMessageFileNames { get; set; }
		public bool TrimInvalidFileFolderCharacters { get; set; }
		public bool TrimTextFieldValues { get; set; }
		public bool UseLegacyEmailFileNameFormat { get; set; }
		public bool UseWorkerEndpoints { get; set; }
		public string WorkflowActivity { get; set; }

		/// <summary>
		/// EF Core fills these lists, when loaded, with the BatchItems and RunLogs rows whose
		/// PackageId equals this Id.
		/// </summary>
		public List<BatchItem> Batches { get; set; }
		public List<RunLog> RunLogs { get; set; }
	}
}
