using System.Collections.Generic;
using PowerUser.Model.SharedLibraries;
using PuCommon.Model.Notifications;

namespace PowerUser.Model.Server
{
    public class LicenseResponse
    {
        /// <summary>
        /// True when the licence service handled the request, whatever it answered.
        /// </summary>
        public bool IsManaged { get; set; }

        public bool IsValid { get; set; }

        public bool CanResetLicense { get; set; }

        public Notification Notification { get; set; }

        /// <summary>
        /// The company's shared Excel template libraries that come with the licence, each a list of
        /// templates under its key.
        /// </summary>
        public Dictionary<string, List<PuSharedExcelTemplate>> SharedExcelTemplatesLibraries { get; set; }

        /// <summary>
        /// The add-in's own template libraries that come with the licence, in the same form.
        /// </summary>
        public Dictionary<string, List<PuSharedExcelTemplate>> PuExcelTemplatesLibraries { get; set; }
    }
}
