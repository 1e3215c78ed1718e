/*
 * Settable description of a library to provision: title, description, template, quick launch
 * visibility, and major and minor versioning switches.
 */
namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
  public interface IProvisionLibrary : IProvisionObject
  {
    string Title { get; set; }

    string Description { get; set; }

    string TemplateName { get; set; }

    bool ShowOnQuickLaunch { get; set; }

    bool EnableVersioning { get; set; }
    
    bool EnableMinorVersions { get; set; }
  }
}
