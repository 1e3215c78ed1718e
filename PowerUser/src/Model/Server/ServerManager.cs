/*
 * Posts licence activation and deactivation requests to the licence service and keeps, on the
 * shared instance, the template libraries named in its latest answer. Both public calls go through
 * Post, which resolves the service address, sends the parameters, marks the answer as handled and
 * replaces both library dictionaries before returning it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using PowerUser.Model.SharedLibraries;
using PuCommon.Model.Helpers.Services;
using PuCommon.Model.Parameters;

namespace PowerUser.Model.Server
{
    /// <summary>
    /// The client of the licence service. Its address is the setting "LicenceServerUrl", read from
    /// the environment variable POWERUSER_LICENCE_SERVER first, then from the program's app.config.
    /// </summary>
    public class ServerManager
    {
        public const string LicenceServerSetting = "LicenceServerUrl";
        public const string LicenceServerVariable = "POWERUSER_LICENCE_SERVER";

        public static ServerManager Instance { get; } = new ServerManager();

        /// <summary>
        /// Read anew on each access, so a changed variable or setting takes effect on the next
        /// request; app.config is used only when the variable returns null.
        /// </summary>
        public static string ServerUrl =>
            Environment.GetEnvironmentVariable(LicenceServerVariable)
            ?? ConfigurationManager.AppSettings[LicenceServerSetting];

        /// <summary>
        /// Whether the licence service's last answer named template libraries.
        /// </summary>
        public bool HasSharedExcelTemplatesLibraries => SharedExcelTemplatesLibraries.Count > 0 || PuExcelTemplatesLibraries.Count > 0;

        /// <summary>
        /// Never null: Post replaces a missing dictionary in the answer with an empty one, so
        /// HasSharedExcelTemplatesLibraries can count without a null check.
        /// </summary>
        public Dictionary<string, List<PuSharedExcelTemplate>> SharedExcelTemplatesLibraries { get; private set; } = new Dictionary<string, List<PuSharedExcelTemplate>>();

        public Dictionary<string, List<PuSharedExcelTemplate>> PuExcelTemplatesLibraries { get; private set; } = new Dictionary<string, List<PuSharedExcelTemplate>>();

        public LicenseResponse ActivateLicense(LicenseParameters parameters)
        {
            return Post("api/licenses/activate", parameters);
        }

        public LicenseResponse DeactivateLicense(LicenseParameters parameters)
        {
            return Post("api/licenses/deactivate", parameters);
        }

        /// <summary>
        /// Static, so it writes the libraries to the shared Instance, whichever object the caller
        /// used.
        /// </summary>
        private static LicenseResponse Post(string path, LicenseParameters parameters)
        {
            // An unset address fails here with a configuration error, before any Uri is built from
            // it.
            if (string.IsNullOrWhiteSpace(ServerUrl))
            {
                throw new ConfigurationErrorsException($"The setting {LicenceServerSetting} is missing.");
            }

            // Uri resolution drops the base's last path segment unless the base ends with a slash,
            // so a base ending in /app gives /api/licenses/..., while /app/ gives
            // /app/api/licenses/.... A null answer becomes an empty response, so the steps below
            // still run.
            var response = WebServiceHelper.Post<LicenseResponse>(new Uri(new Uri(ServerUrl), path).ToString(), parameters)
                ?? new LicenseResponse();
            // Set for every answer, including the empty one made from null.
            response.IsManaged = true;
            Instance.SharedExcelTemplatesLibraries = response.SharedExcelTemplatesLibraries ?? new Dictionary<string, List<PuSharedExcelTemplate>>();
            Instance.PuExcelTemplatesLibraries = response.PuExcelTemplatesLibraries ?? new Dictionary<string, List<PuSharedExcelTemplate>>();
            return response;
        }
    }
}
