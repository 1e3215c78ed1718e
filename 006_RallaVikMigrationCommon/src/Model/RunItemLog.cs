/*
 * One row of the RunItemLogs table. It holds an item's names, paths, outcome flags, message,
 * exception text and size under its run.
 */
using System;

namespace RallaVik.Migration.Common.Model
{
	/// <summary>
	/// The outcome of one source item in a run.
	/// </summary>
	public class RunItemLog
	{
		public Guid Id { get; set; }
		public DateTime CreatedOn { get; set; }
		public string SourceName { get; set; }
		public string SourcePath { get; set; }
		public string DestinationName { get; set; }
		public string DestinationPath { get; set; }
		public string Message { get; set; }
		public string Exception { get; set; }
		public bool IsError { get; set; }
		public bool IsFile { get; set; }
		public bool IsMigrated { get; set; }
		public bool IsUploaded { get; set; }
		public long Size { get; set; }
		/// <summary>
		/// Nullable, so an item row may exist without a run. Together with RunLog it forms the
		/// foreign key to RunLogs.
		/// </summary>
		public Guid? RunLogId { get; set; }
		public RunLog RunLog { get; set; }
	}
}
