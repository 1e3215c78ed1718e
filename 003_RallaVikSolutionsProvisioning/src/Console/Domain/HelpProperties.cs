/*
 * Defines upper-case, slash-prefixed keywords as constants on a struct with no instance data. They
 * cover help listings for languages, site templates and time zones, one keyword per provisioning
 * operation, and switches for batch files, Excel files, configuration checks and configuration
 * deployment.
 */
namespace RallaVik.Solutions.Provisioning.Console.Domain
{
    public struct HelpProperties
    {
        public const string All = "/ALL";

        public const string Languages = "/LANGUAGES";

        public const string SiteTemplates = "/SITETEMPLATES";

        public const string Timezones = "/TIMEZONES";

        public const string AddToLibrary = "/ADDTOLIBRARY";

        public const string AddToSite = "/ADDTOSITE";

        public const string AddToSiteCollection = "/ADDTOSITECOLLECTION";

        public const string CreateChannel = "/CREATECHANNEL";

        public const string CreateLibrary = "/CREATELIBRARY";

        public const string CreateSite = "/CREATESITE";

        public const string CreateSiteCollection = "/CREATESITECOLLECTION";

        public const string CreateTeam = "/CREATETEAM";

        public const string CreateDocumentSet = "/CREATEDOCUMENTSET";

        public const string BatchFile = "/BATCHFILE";

        public const string ExcelFile = "/EXCELFILE";

        public const string CheckConfig = "/CHECKCONFIG";

        public const string DeployConfig = "/DEPLOYCONFIG";
    }
}
