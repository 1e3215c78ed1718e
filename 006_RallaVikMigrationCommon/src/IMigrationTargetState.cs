/*
 * State passed to IMigrationTarget.ImportState; it exposes only a source path.
 */
namespace RallaVik.Migration.Common
{
  public interface IMigrationTargetState
  {
    string SourcePath { get; }
  }
}
