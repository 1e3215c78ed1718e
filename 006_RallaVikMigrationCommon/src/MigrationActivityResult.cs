/*
 * Carries the outcome of migrating one source item. SPTarget.MigrateItemAsync fills it in, and
 * MigrationProgress.UpdateDestinationCount counts it, checking IsError before IsMigrated.
 */
namespace RallaVik.Migration.Common
{
  /// <summary>
  /// What migrating one source item did; written to the run log.
  /// </summary>
  public class MigrationActivityResult
  {
    public MigrationActivity Activity { get; set; }
    public string SourceName { get; set; }
    public string SourcePath { get; set; }
    public string TargetName { get; set; }
    public string TargetPath { get; set; }
    public bool IsMigrated { get; set; }
    public bool IsUploaded { get; set; }
    public bool IsFile { get; set; }
    public bool IsError { get; set; }
    public string ErrorMessage { get; set; }
    /// <summary>
    /// Holds the exception's full ToString text, while ErrorMessage holds only its message.
    /// </summary>
    public string Exception { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// SPTarget sets this only for files, so folders keep zero.
    /// </summary>
    public long Size { get; set; }
    public bool IsMiverenActivity { get; set; }
  }
}
