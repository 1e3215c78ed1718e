using RallaVik.Migration.Common.SharePoint.Provisioning;

namespace RallaVik.Migration.Common
{
  /// <summary>
  /// A source item and the object that the workflow chose to provision for it.
  /// </summary>
  public class MigrationActivity
  {
    public MigrationActivity(ISourceItem sourceItem)
    {
      SourceItem = sourceItem;
    }

    public ISourceItem SourceItem { get; }

    public IProvisionObject ProvisionObject { get; set; }
  }
}
