/*
 * Declares a dual COM interface, usable through both early and late binding. Through it, callers
 * list languages, site templates and time zones, check the configuration and a licence, and run
 * provisioning operations. Each operation returns an IResult whose components report what was
 * provisioned.
 */
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [Guid("2535B323-FC79-4BFE-9D9F-0807B7A2F258")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IProvisioningClient
    {
        ILanguage[] GetLanguages();

        ISiteTemplate[] GetSiteTemplates();

        ITimezone[] GetTimezones();

        IConfigurationCheckResult CheckConfiguration();

        ILicenceCheckResult CheckLicence(string path);

        /// <summary>
        /// Most operations take a target url, a package key and an option key as their first
        /// arguments; AddToSiteCollection instead takes a single ISpAddToSiteCollection object.
        /// </summary>
        IResult AddToLibrary(string url, string packageKey, string optionKey);

        IResult AddToSite(string url, string packageKey, string optionKey);

        IResult AddToSiteCollection(ISpAddToSiteCollection addToSiteCollection);

        /// <summary>
        /// languageId is unsigned to match ILanguage.ID, while timezoneId is a signed int to match
        /// ITimezone.ID.
        /// </summary>
        IResult CreateSiteCollection(string url, string packageKey, string optionKey, string siteTemplate, string title, uint languageId, int timezoneId, int storage, string hubSiteUrl, string administrator, bool includeList);

        IResult CreateSite(string url, string packageKey, string optionKey, string title, string description, uint languageId);

        IResult CreateLibrary(string url, string packageKey, string optionKey, string name, string description);

        IResult CreateTeam(string url, string packageKey, string optionKey, string displayName, string mailNickName, string description, string visibility, bool mailEnabled, bool securityEnabled, string hubSiteUrl, string owners, string members);

        IResult CreateChannel(string url, string packageKey, string optionKey, string displayName, string description);

        IResult CreateDocumentSet(string url, string packageKey, string optionKey, string displayName, string parentContentTypeId, string filePath, string components);
    }
}
