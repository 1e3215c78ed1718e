namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
  /// <summary>
  /// A folder or document set to provision.
  /// </summary>
  public interface IProvisionFolder : IProvisionListItem
  {
  }
}
