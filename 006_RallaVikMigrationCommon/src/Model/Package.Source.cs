using System.ComponentModel.DataAnnotations.Schema;
using RallaVik.Migration.Common.FileSystem;
using RallaVik.Migration.Common.Outlook;

namespace RallaVik.Migration.Common.Model
{
	public partial class Package
	{
		private IMigrationSource _source;

		/// <summary>
		/// The source named by SourceType and SourcePath, made on first use; a re-run sets a
		/// RunLogSource here instead.
		/// </summary>
		[NotMapped]
		public IMigrationSource Source
		{
			get => _source ?? (_source = SourceType == MigrationSourceType.FileSystem ? new FileSystemSource(this) : (IMigrationSource)new OutlookStoreSource(this));
			set => _source = value;
		}

		/// <summary>
		/// An Outlook store can only be read while Outlook runs.
		/// </summary>
		public void ThrowIfOutlookApplicationRequired()
		{
			if (SourceType != MigrationSourceType.OutlookStore)
			{
				return;
			}

			try
			{
				if (OutlookStoreSource.GetOutlookApplication() != null)
				{
					return;
				}
			}
			catch (System.Exception)
			{
			}

			throw new MigrationException("Outlook must be running to migrate from an Outlook store.");
		}
	}
}
