/*
 * A row of RunLogs that links a package to the item logs written during one run.
 */
using System;
using System.Collections.Generic;

namespace RallaVik.Migration.Common.Model
{
	/// <summary>
	/// One run of a package.
	/// </summary>
	public class RunLog
	{
		public Guid Id { get; set; }
		public DateTime CreatedOn { get; set; }
		/// <summary>
		/// Nullable so a run can be saved before it has a completion time.
		/// </summary>
		public DateTime? CompletedOn { get; set; }
		public bool IsCancelled { get; set; }
		public Guid? PackageId { get; set; }
		public Package Package { get; set; }
		public List<RunItemLog> RunItemLogs { get; set; }
	}
}
