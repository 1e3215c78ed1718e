/*
 * Kinds of migration source: a file system tree or an Outlook store.
 */
namespace RallaVik.Migration.Common.Model
{
	public enum MigrationSourceType
	{
		FileSystem,
		OutlookStore,
	}
}
