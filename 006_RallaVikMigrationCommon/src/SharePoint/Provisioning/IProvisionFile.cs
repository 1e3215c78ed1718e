/*
 * A list item to provision whose content comes from a migration source item.
 */
namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
  public interface IProvisionFile : IProvisionListItem, IProvisionObject
  {
    ISourceItem SourceItem { get; }
  }
}
