using System;

namespace RallaVik.Migration.Common.Model
{
	/// <summary>
	/// One source and destination pair of a batch package.
	/// </summary>
	public class BatchItem
	{
		public Guid Id { get; set; }
		public string SourcePath { get; set; }
		public string DestinationPath { get; set; }
		public Guid? PackageId { get; set; }
		public Package Package { get; set; }
	}
}
