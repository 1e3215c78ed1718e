/*
 * Settable title, description and template for a web to provision.
 */
namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
  public interface IProvisionWeb : IProvisionObject
  {
    string Title { get; set; }

    string Description { get; set; }

    string TemplateName { get; set; }
  }
}
