using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    /// <summary>
    /// A dual interface, so COM clients can bind early or late; changing the member order breaks
    /// existing clients.
    /// </summary>
    [Guid("2535B323-FC79-4BFE-9D9F-0807B7A2F258")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IProvisioningClient
    {
        ILanguage[] GetLanguages();

        ISiteTemplate[] GetSiteTemplates();

        ITimezone[] GetTimezones();

        IConfigurationCheckResult CheckConfiguration();
    }
}
