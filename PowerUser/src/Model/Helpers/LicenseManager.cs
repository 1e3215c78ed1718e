/*
 * Sends licence activation and deactivation requests to the licence service through one shared
 * instance, and keeps the validity the service last reported. Both public methods pass a
 * ServerManager request to Send, which builds the parameters from the key, the user, this
 * machine's name and the client context. IsValidLicense changes only when an answer arrives; a
 * failed request returns an unmanaged response and leaves the earlier state, so callers read both.
 */
using System;
using PowerUser.Model.Enums;
using PowerUser.Model.Server;
using PuCommon.Model.Parameters;

namespace PowerUser.Model.Helpers
{
    public class LicenseManager
    {
        public static LicenseManager Instance { get; } = new LicenseManager();

        /// <summary>
        /// The state that the licence service gave for the last request.
        /// </summary>
        public bool IsValidLicense { get; private set; }

        public LicenseResponse OnlyActivateLicense(string licenseKey, string userName, ClientContextType clientContextType)
        {
            return Send(ServerManager.Instance.ActivateLicense, licenseKey, userName, clientContextType);
        }

        public LicenseResponse OnlyDeactivateLicense(string licenseKey, string userName, ClientContextType clientContextType)
        {
            return Send(ServerManager.Instance.DeactivateLicense, licenseKey, userName, clientContextType);
        }

        private LicenseResponse Send(Func<LicenseParameters, LicenseResponse> request, string licenseKey, string userName, ClientContextType clientContextType)
        {
            // ClientContext carries the enum member's name, e.g. ClientContextType.AddIn is sent
            // as "AddIn".
            var parameters = new LicenseParameters
            {
                LicenseKey = licenseKey,
                UserName = userName,
                MachineName = Environment.MachineName,
                ClientContext = clientContextType.ToString()
            };

            try
            {
                var response = request(parameters);
                // Set before returning, so ShowLicenseInformation and InsertLicenseKey, which read
                // IsValidLicense, see this answer.
                IsValidLicense = response.IsValid;
                return response;
            }
            catch (Exception)
            {
                // The service could not be reached or gave no answer that can be read.
                return new LicenseResponse { IsManaged = false };
            }
        }
    }
}
