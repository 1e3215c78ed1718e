/*
 * Settable description of a site collection to provision: title, template, administrators, hub
 * site, language and time zone IDs, and storage in gigabytes. Its server-relative path is
 * read-only.
 */
namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
  public interface IProvisionSite : IProvisionObject
  {
    string Administrators { get; set; }

    string HubSite { get; set; }

    uint LanguageId { get; set; }

    string ServerRelativePath { get; }

    uint StorageInGigabytes { get; set; }

    string TemplateName { get; set; }

    uint TimezoneId { get; set; }

    string Title { get; set; }
  }
}
