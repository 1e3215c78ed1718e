/*
 * Contract for a migration destination. It migrates one source item at a time asynchronously with
 * cancellation, imports earlier state, and maps an activity to a target URL and parent object.
 */
using System.Threading;
using System.Threading.Tasks;
using RallaVik.Migration.Common.SharePoint;

namespace RallaVik.Migration.Common
{
  public interface IMigrationTarget
  {
    string RootPath { get; }
		
		string TokenCachePath { get; }

    Task<MigrationActivityResult> MigrateItemAsync(ISourceItem item, CancellationToken cancellationToken);

    void ImportState(IMigrationTargetState state);

    MigrationSettings Settings { get; }

    string GetTargetUrl(MigrationActivity activity);
    
    /// <summary>
    /// targetUrl is passed by reference, so an implementation can replace the caller's URL.
    /// </summary>
    SPTargetObject GetParentTargetObject(MigrationActivity activity, ref string targetUrl);
  }
}
