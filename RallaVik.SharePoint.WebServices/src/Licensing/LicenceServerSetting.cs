using System;
using System.Configuration;

namespace RallaVik.SharePoint.WebServices.Licensing
{
    /// <summary>
    /// The online licence server's address: the environment variable RALLAVIK_LICENCE_SERVER
    /// first, then the program's app.config setting "LicenceServerUrl".
    /// </summary>
    public static class LicenceServerSetting
    {
        public const string Name = "LicenceServerUrl";
        public const string Variable = "RALLAVIK_LICENCE_SERVER";

        public static string Url =>
            Environment.GetEnvironmentVariable(Variable)
            ?? ConfigurationManager.AppSettings[Name]
            ?? "https://licensing.vendor.example/";
    }
}
