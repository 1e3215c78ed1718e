using System.Collections.Generic;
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
        /// The company's shared Excel template libraries that come with the licence.
        /// </summary>
        public List<string> SharedExcelTemplatesLibraries { get; set; }
    }
}
