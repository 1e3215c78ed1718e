/*
 * Turns the console's raw arguments into either operation arguments or a help request, and prints
 * the help text for that request. GetArguments looks for a literal "/?" argument. If it finds one,
 * it builds a Help from the recognised switches and returns null arguments. Otherwise it hands the
 * array to OperationArgumentHelper and sets help to null, so callers must check help before using
 * the result. OutputHelp always prints the general overview and then each requested section in a
 * fixed order, with "/ALL" selecting every section. Only the languages, site templates and time
 * zones sections query the provisioning client; every other section prints fixed text.
 */
using System;
using System.Linq;

using RallaVik.Solutions.Provisioning.Console.Domain;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Operation;
using RallaVik.Solutions.Provisioning.Utilities.Helpers;

namespace RallaVik.Solutions.Provisioning.Console.Helpers
{
    public static class CommandLineHelper
    {
        /// <summary>
        /// Gives exactly one usable outcome: a non-null help with null arguments, or a null help
        /// with whatever OperationArgumentHelper returns.
        /// </summary>
        public static OperationArguments GetArguments(string[] args, out Help help)
        {
            try
            {
                // The match is exact and case-sensitive on the whole argument, and the argument
                // can sit at any position, e.g. {"-operation", "x", "/?"} still selects help. A
                // null element in args throws here or in GetHelp, and the catch below converts
                // that exception.
                var outputHelp = args.FirstOrDefault(arg => arg.Equals("/?")) != null;

                if (outputHelp)
                {
                    // Every argument goes to GetHelp, including "/?" itself and any operation
                    // arguments; GetHelp keeps only the switches it recognises.
                    help = GetHelp(args);
                    // Null arguments signal help mode, in which no operation is parsed; OutputHelp
                    // then needs the non-null help set above.
                    return null;
                }
                else
                {
                    // Help is cleared so that a null help tells the caller that parsing produced
                    // operation arguments.
                    help = null;
                    // OperationArgumentHelper parses and validates the operation arguments, and
                    // whatever it throws is wrapped by the catch below.
                    return OperationArgumentHelper.GetArguments(args);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a null args array, becomes an ArgumentException. Its
                // message is the cause's message followed by a hint to enter /?, and the original
                // exception is kept as InnerException.
                throw new ArgumentException("Invalid command line arguments. " + ex.Message + "\n" + "Enter /? for help.", ex);
            }
        }

        /// <summary>
        /// Collects the recognised help switches into a set. Unknown arguments, "/?" itself and
        /// operation arguments fall to the default case and are dropped. Duplicates collapse, e.g.
        /// "/? /Languages /LANGUAGES /foo" yields the single entry "/LANGUAGES". An args array
        /// holding only "/?" yields an empty set, which prints just the overview.
        /// </summary>
        private static Help GetHelp(string[] args)
        {
            var options = new System.Collections.Generic.HashSet<string>();

            foreach (var arg in args)
            {
                // Upper-casing makes the switches case-insensitive.
                var option = arg.ToUpperInvariant();

                // These labels must match the upper-case literals that the Output*Options methods
                // test. A switch listed here without a matching test is collected but prints
                // nothing, and a test without a label here can never be true.
                switch (option)
                {
                    case "/ALL":
                    case "/LANGUAGES":
                    case "/TIMEZONES":
                    case "/ADDTOSITE":
                    case "/BATCHFILE":
                    case "/EXCELFILE":
                    case "/SITETEMPLATES":
                    case "/CREATECHANNEL":
                    case "/CREATELIBRARY":
                    case "/ADDTOLIBRARY":
                    case "/DEPLOYCONFIG":
                    case "/ADDTOSITECOLLECTION":
                    case "/CREATEDOCUMENTSET":
                    case "/CREATESITE":
                    case "/CREATETEAM":
                    case "/CREATESITECOLLECTION":
                    case "/CHECKCONFIG":
                        // Storing the upper-cased form lets every later Contains check compare
                        // against upper-case literals only.
                        options.Add(option);
                        break;
                    default:
                        break;
                }
            }

            // The set is passed as is; the Help constructor stores the same reference rather than
            // a copy.
            return new Help(options);
        }

        /// <summary>
        /// Prints the overview and then the sections that help selects. Help must not be null,
        /// because its Options set is read directly. Exceptions from the client lookups are not
        /// caught here, so a failing lookup stops the output after the text already written.
        /// </summary>
        public static void OutputHelp(Help help, IProvisioningClient client)
        {
            OutputOverview();
            OutputSpecificOptions(help, client);
        }

        /// <summary>
        /// Fixes the printed order whatever the order of switches on the command line: reference
        /// data, configuration, add, create, then batch sections. For example, "/? /createSite
        /// /languages" prints the languages list before the Create Site command.
        /// </summary>
        private static void OutputSpecificOptions(Help help, IProvisioningClient client)
        {
            OutputReferenceDataOptions(help, client);
            OutputConfigurationOptions(help);
            OutputAddComponentOptions(help);
            OutputCreateComponentOptions(help);
            OutputBatchOptions(help);
        }

        /// <summary>
        /// Each block tests "/ALL" or its own switch, so one switch prints one section and "/ALL"
        /// prints all three. These are the only sections that call the client, and each call is
        /// made only when its section is selected.
        /// </summary>
        private static void OutputReferenceDataOptions(Help help, IProvisioningClient client)
        {
            if (help.Options.Contains("/ALL") || help.Options.Contains("/LANGUAGES"))
            {
                OutputLanguages(client);
            }

            if (help.Options.Contains("/ALL") || help.Options.Contains("/SITETEMPLATES"))
            {
                OutputSiteTemplates(client);
            }

            if (help.Options.Contains("/ALL") || help.Options.Contains("/TIMEZONES"))
            {
                OutputTimezones(client);
            }
        }

        /// <summary>
        /// Prints the check configuration section before the deploy configuration section, each on
        /// "/ALL" or its own switch.
        /// </summary>
        private static void OutputConfigurationOptions(Help help)
        {
            if (help.Options.Contains("/ALL") || help.Options.Contains("/CHECKCONFIG"))
            {
                OutputCheckConfiguration();
            }

            if (help.Options.Contains("/ALL") || help.Options.Contains("/DEPLOYCONFIG"))
            {
                OutputDeployConfiguration();
            }
        }

        /// <summary>
        /// Prints the library, site and site collection add sections in that order, each on "/ALL"
        /// or its own switch.
        /// </summary>
        private static void OutputAddComponentOptions(Help help)
        {
            if (help.Options.Contains("/ALL") || help.Options.Contains("/ADDTOLIBRARY"))
            {
                OutputAddToLibrary();
            }

            if (help.Options.Contains("/ALL") || help.Options.Contains("/ADDTOSITE"))
            {
                OutputAddToSite();
            }

            if (help.Options.Contains("/ALL") || help.Options.Contains("/ADDTOSITECOLLECTION"))
            {
                OutputAddToSiteCollection();
            }
        }

        /// <summary>
        /// Prints the six create sections in a fixed order: channel, library, site, site
        /// collection, team, then document set.
        /// </summary>
        private static void OutputCreateComponentOptions(Help help)
        {
            if (help.Options.Contains("/ALL") || help.Options.Contains("/CREATECHANNEL"))
            {
                OutputCreateChannel();
            }

            if (help.Options.Contains("/ALL") || help.Options.Contains("/CREATELIBRARY"))
            {
                OutputCreateLibrary();
            }

            if (help.Options.Contains("/ALL") || help.Options.Contains("/CREATESITE"))
            {
                OutputCreateSite();
            }

            if (help.Options.Contains("/ALL") || help.Options.Contains("/CREATESITECOLLECTION"))
            {
                OutputCreateSiteCollection();
            }

            if (help.Options.Contains("/ALL") || help.Options.Contains("/CREATETEAM"))
            {
                OutputCreateTeam();
            }

            if (help.Options.Contains("/ALL") || help.Options.Contains("/CREATEDOCUMENTSET"))
            {
                OutputCreateDocumentSet();
            }
        }

        /// <summary>
        /// Prints the batch file section before the Excel file section, each on "/ALL" or its own
        /// switch.
        /// </summary>
        private static void OutputBatchOptions(Help help)
        {
            if (help.Options.Contains("/ALL") || help.Options.Contains("/BATCHFILE"))
            {
                OutputBatchFile();
            }

            if (help.Options.Contains("/ALL") || help.Options.Contains("/EXCELFILE"))
            {
                OutputExcelFile();
            }
        }

        /// <summary>
        /// Writes the fixed index of help switches, the global -sessionEnabled argument and general
        /// notes. It is printed on every help request, before any section.
        /// </summary>
        private static void OutputOverview()
        {
            System.Console.WriteLine("MIVEREN Console Help");
            System.Console.WriteLine("Options");
            // The switches appear here in mixed case, yet they still match because GetHelp
            // upper-cases each argument before comparing.
            System.Console.WriteLine("\tTo view all options: /? /all");
            System.Console.WriteLine("\tTo view Languages: /? /languages");
            System.Console.WriteLine("\tTo view Site Templates: /? /sitetemplates");
            System.Console.WriteLine("\tTo view Timezones: /? /timezones");
            System.Console.WriteLine("\tTo view Check Configuration: /? /checkConfig");
            System.Console.WriteLine("\tTo view Deploy Configuration: /? /deployConfig");
            System.Console.WriteLine("\tTo view Add To Library command: /? /AddToLibrary");
            System.Console.WriteLine("\tTo view Add To Site command: /? /AddToSite");
            System.Console.WriteLine("\tTo view Add To Site Collection command: /? /AddToSiteCollection");
            System.Console.WriteLine("\tTo view Create Channel command: /? /CreateChannel");
            System.Console.WriteLine("\tTo view Create Library command: /? /CreateLibrary");
            System.Console.WriteLine("\tTo view Create Site command: /? /CreateSite");
            System.Console.WriteLine("\tTo view Create Site Collection command: /? /CreateSiteCollection");
            System.Console.WriteLine("\tTo view Create Team command: /? /CreateTeam");
            System.Console.WriteLine("\tTo view Create DocumentSet command: /? /CreateDocumentSet");
            System.Console.WriteLine("\tTo view Batch File command: /? /BatchFile");
            System.Console.WriteLine("\tTo view Excel File command: /? /ExcelFile");
            // Several switches can follow /? together, and each one adds its own section.
            System.Console.WriteLine("\tTo view more than one option: /? /languages /createSite /createLibrary");
            System.Console.WriteLine("Global Arguments");
            System.Console.WriteLine("\t-sessionEnabled: accepted values are 1, true, 0, false");
            System.Console.WriteLine("Information");
            System.Console.WriteLine("\tSharePoint Online: to stop being prompted to authenticate add -sessionEnabled \"true\" to every command you run");
            System.Console.WriteLine("\tNone of the options, arguments or commands are case sensitive");
            // Redirecting standard output with > captures all of the help, because every section
            // writes through System.Console.WriteLine.
            System.Console.WriteLine("\tTo create a help file: /? /all > miverenConsoleHelp.txt");
        }

        /// <summary>
        /// Lists each language the client returns as a tab-indented ID and description, one per
        /// line, under a Languages heading.
        /// </summary>
        private static void OutputLanguages(IProvisioningClient client)
        {
            // The blank line separates this section from the text printed before it; every section
            // method starts the same way.
            System.Console.WriteLine();
            System.Console.WriteLine("Languages");
            // The result is enumerated once and printed in the order the client returns it.
            var Languages = client.GetLanguages();
            foreach (var Language in Languages)
            {
                System.Console.WriteLine(string.Format("\t{0}\t{1}", Language.ID, Language.Description));
            }
        }

        /// <summary>
        /// Lists each site template as its combined template name and configuration ID, followed by
        /// its description, separated by a tab.
        /// </summary>
        private static void OutputSiteTemplates(IProvisioningClient client)
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Site Templates");
            var SiteTemplates = client.GetSiteTemplates();

            foreach (var SiteTemplate in SiteTemplates)
            {
                System.Console.WriteLine("\t" + SiteTemplate.TemplateNameAndConfigurationID + "\t" + SiteTemplate.Description);
            }
        }

        /// <summary>
        /// Lists each time zone as its ID and name, separated by a tab, under a Time Zones heading.
        /// </summary>
        private static void OutputTimezones(IProvisioningClient client)
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Time Zones");
            var Timezones = client.GetTimezones();

            foreach (var Timezone in Timezones)
            {
                System.Console.WriteLine(string.Format("\t{0}\t{1}", Timezone.ID, Timezone.Name));
            }
        }

        /// <summary>
        /// Prints fixed text for the CheckConfig operation, which needs no arguments beyond
        /// -operation.
        /// </summary>
        private static void OutputCheckConfiguration()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Check Configuration");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation CheckConfig");
            System.Console.WriteLine("Example");
            System.Console.WriteLine(@"-operation CheckConfig");
        }

        /// <summary>
        /// Prints fixed text for the DeployConfig operation, which also requires -filepath.
        /// </summary>
        private static void OutputDeployConfiguration()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Deploy Configuration");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation DeployConfig");
            System.Console.WriteLine("\t-filepath \"C:\\temp\\config.zip\"");
            System.Console.WriteLine("Example");
            // In a verbatim string a doubled quote prints as one quote and backslashes are
            // literal, so this prints -filepath "C:\temp\config.zip". The non-verbatim line above
            // needs \" and \\ to print the same thing.
            System.Console.WriteLine(@"-operation DeployConfig -filepath ""C:\temp\config.zip""");
        }

        /// <summary>
        /// Prints the required arguments and an example for AddToLibrary; none of the text depends
        /// on input.
        /// </summary>
        private static void OutputAddToLibrary()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Add To Library Command");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation AddToLibrary");
            System.Console.WriteLine("\t-url \"http://xyz.sharepoint.com/sites/abc/library1\"");
            System.Console.WriteLine("\t-packageKey MV_CM");
            System.Console.WriteLine("\t-optionKey MV_CM_MM_ADD_LIBRARY");
            System.Console.WriteLine("Example");
            // The $ prefix has no placeholders here, but any literal brace added to this text
            // would have to be doubled.
            System.Console.WriteLine($@"-operation AddToLibrary -url ""http://xyz.sharepoint.com/sites/abc/library1"" -packageKey MV_CM -optionKey MV_CM_MM_ADD_LIBRARY");
        }

        /// <summary>
        /// Prints the required arguments and an example for AddToSite.
        /// </summary>
        private static void OutputAddToSite()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Add To Site Command");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation AddToSite");
            System.Console.WriteLine("\t-url \"http://xyz.sharepoint.com/sites/abc/site1\"");
            System.Console.WriteLine("\t-packageKey MV_CM");
            System.Console.WriteLine("\t-optionKey MV_CM_MATTER_LIST_ADD_SITE");
            System.Console.WriteLine("Example");
            System.Console.WriteLine($@"-operation AddToSite -url ""http://xyz.sharepoint.com/sites/abc/site1"" -packageKey MV_CM -optionKey MV_CM_MATTER_LIST_ADD_SITE");
        }

        /// <summary>
        /// Prints AddToSiteCollection help, the only add section that lists an optional argument,
        /// -repair.
        /// </summary>
        private static void OutputAddToSiteCollection()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Add To Site Collection Command");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation AddToSiteCollection");
            System.Console.WriteLine("\t-url \"http://xyz.sharepoint.com/sites/abc/\"");
            System.Console.WriteLine("\t-packageKey MV_CM");
            System.Console.WriteLine("\t-optionKey MV_CM_MM_ADD_SITECOLLECTION");
            System.Console.WriteLine("Optional Arguments");
            System.Console.WriteLine("\t-repair 1");
            System.Console.WriteLine("Information");
            System.Console.WriteLine("\t-repair: accepted values are 1, true, 0, false");
            System.Console.WriteLine("Example");
            System.Console.WriteLine($@"-operation AddToSiteCollection -url ""http://xyz.sharepoint.com/sites/abc/"" -packageKey MV_CM -optionKey MV_CM_MM_ADD_SITECOLLECTION -repair 1");
        }

        /// <summary>
        /// Prints CreateChannel help, with a required display name and an optional description.
        /// </summary>
        private static void OutputCreateChannel()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Create Channel Command");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation CreateChannel");
            System.Console.WriteLine("\t-url \"http://xyz.sharepoint.com/sites/abc\"");
            System.Console.WriteLine("\t-packageKey MV");
            System.Console.WriteLine("\t-optionKey MV_Create_Channel");
            System.Console.WriteLine("\t-displayName \"Channel 1\"");
            System.Console.WriteLine("Optional Arguments");
            System.Console.WriteLine("\t-description \"Channel 1\"");
            System.Console.WriteLine("Information");
            System.Console.WriteLine("\tOffice 365 only");
            System.Console.WriteLine("Example");
            System.Console.WriteLine($@"-operation CreateChannel -url ""http://xyz.sharepoint.com/sites/abc"" -packageKey MV -optionKey MV_Create_Channel -displayName ""Channel 1"" -description ""Channel 1""");
        }

        /// <summary>
        /// Prints CreateLibrary help, with a required -name and an optional -description.
        /// </summary>
        private static void OutputCreateLibrary()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Create Library Command");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation CreateLibrary");
            System.Console.WriteLine("\t-url \"http://xyz.sharepoint.com/sites/abc/library1\"");
            System.Console.WriteLine("\t-packageKey MV_DMF");
            System.Console.WriteLine("\t-optionKey MV_DMF_Create_Library");
            System.Console.WriteLine("\t-name \"Library 1\"");
            System.Console.WriteLine("Optional Arguments");
            System.Console.WriteLine("\t-description \"Library 1\"");
            System.Console.WriteLine("Example");
            System.Console.WriteLine($@"-operation CreateLibrary -url ""http://xyz.sharepoint.com/sites/abc/library1"" -packageKey MV_DMF -optionKey MV_DMF_Create_Library -name ""Library 1"" -description ""Library 1""");
        }

        /// <summary>
        /// Prints CreateSite help; its information line points to the /? /languages section for
        /// valid -languageId values.
        /// </summary>
        private static void OutputCreateSite()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Create Site Command");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation CreateSite");
            System.Console.WriteLine("\t-url \"http://xyz.sharepoint.com/sites/abc/site1\"");
            System.Console.WriteLine("\t-packageKey MV");
            System.Console.WriteLine("\t-optionKey MV_Create_Site");
            System.Console.WriteLine("\t-title \"Site 1\"");
            System.Console.WriteLine("\t-languageId 1033");
            System.Console.WriteLine("Optional Arguments");
            System.Console.WriteLine("\t-description \"Site 1\"");
            System.Console.WriteLine("Information");
            System.Console.WriteLine("\t-languageId: 1033 is English, to view the complete list enter /? /languages");
            System.Console.WriteLine("Example");
            System.Console.WriteLine($@"-operation CreateSite -url ""http://xyz.sharepoint.com/sites/abc/site1"" -packageKey MV -optionKey MV_Create_Site -title ""Site 1"" -description ""Site 1"" -languageId 1033");
        }

        /// <summary>
        /// Prints CreateSiteCollection help, the longest argument list. Its information lines point
        /// to the languages, site templates and time zones sections for valid IDs.
        /// </summary>
        private static void OutputCreateSiteCollection()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Create Site Collection Command");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation CreateSiteCollection");
            System.Console.WriteLine("\t-url \"https://xyz.sharepoint.com/sites/abc\"");
            System.Console.WriteLine("\t-packageKey MV");
            System.Console.WriteLine("\t-optionKey MV_Create_SiteCollection");
            System.Console.WriteLine("\t-siteTemplate STS#3");
            System.Console.WriteLine("\t-languageId 1033");
            System.Console.WriteLine("\t-timezoneId 76");
            System.Console.WriteLine("\t-storage 1");
            System.Console.WriteLine("Optional Arguments");
            System.Console.WriteLine("\t-hubSiteUrl \"http://xyz.sharepoint.com/sites/hubsite\"");
            System.Console.WriteLine("\t-title \"A B C\"");
            System.Console.WriteLine("\t-administrator john.smith@xyz.onmicrosoft.com");
            System.Console.WriteLine("\t-includeList 1");
            System.Console.WriteLine("Information");
            System.Console.WriteLine("\tSharePoint Online only");
            System.Console.WriteLine("\t-languageId: 1033 is English, to view the complete list enter /? /languages");
            System.Console.WriteLine("\t-siteTemplate: STS#3 is 'SharePoint Modern Team Site', to view the complete list enter /? /sitetemplates");
            // The 1 to 100 gigabyte range is printed text only; nothing in this method checks it.
            System.Console.WriteLine("\t-storage (gigabytes): 1 is equal to one gigabyte, minimum is 1, maximum is 100");
            System.Console.WriteLine("\t-timezoneId: 76 is '(GMT + 10:00) Canberra, Melbourne, Sydney', to view the complete list enter /? /timezones");
            System.Console.WriteLine("\t-administrator: add administrators");
            System.Console.WriteLine("\t-includeList: accepted values are 1, true, 0, false");
            System.Console.WriteLine("Example");
            System.Console.WriteLine($@"-operation CreateSiteCollection -url ""https://xyz.sharepoint.com/sites/abc"" -packageKey MV -optionKey MV_Create_SiteCollection -siteTemplate STS#3 -title ""A B C"" -languageId 1033 -timezoneId 76 -storage 1");
        }

        /// <summary>
        /// Prints CreateTeam help, including the accepted -visibility values and the stated
        /// defaults for -mailEnabled and -securityEnabled.
        /// </summary>
        private static void OutputCreateTeam()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Create Team Command");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation CreateTeam");
            System.Console.WriteLine("\t-url \"http://xyz.sharepoint.com\"");
            System.Console.WriteLine("\t-packageKey MV");
            System.Console.WriteLine("\t-optionKey MV_Create_Team");
            System.Console.WriteLine("\t-displayName \"Team 1\"");
            System.Console.WriteLine("\t-mailNickName Team1");
            System.Console.WriteLine("\t-visibility Private");
            System.Console.WriteLine("Optional Arguments");
            System.Console.WriteLine("\t-mailEnabled 1");
            System.Console.WriteLine("\t-securityEnabled 0");
            System.Console.WriteLine("\t-hubSiteUrl \"http://xyz.sharepoint.com/sites/hubsite\"");
            // Several owners or members are given as one quoted argument with the entries
            // separated by semicolons.
            System.Console.WriteLine("\t-owners \"david.smith@xyz.onmicrosoft.com;alex.doe@xyz.onmicrosoft.com\"");
            System.Console.WriteLine("\t-members \"jane.smith@xyz.onmicrosoft.com;john.doe@xyz.onmicrosoft.com\"");
            System.Console.WriteLine("\t-description \"Team 1\"");
            System.Console.WriteLine("Information");
            System.Console.WriteLine("\tOffice 365 only");
            System.Console.WriteLine("\t-visibility: accepted values are Private, Public, HiddenMembership");
            System.Console.WriteLine("\t-mailEnabled: accepted values are 1, true, 0, false, if not specified it defaults to true");
            System.Console.WriteLine("\t-securityEnabled: accepted values are 1, true, 0, false, if not specified it defaults to false");
            System.Console.WriteLine("Example");
            // This example and the document set examples start with the executable name, while the
            // other sections show only the arguments.
            System.Console.WriteLine($@"RallaVik.Solutions.Provisioning.Console.exe -operation CreateTeam -packageKey MV -optionKey MV_Create_Team -url ""http://xyz.sharepoint.com"" -displayName ""Team 1"" -mailNickName Team1 -description ""Team 1"" -visibility Private -mailEnabled 1 -securityEnabled 0 -members ""jane.smith@xyz.onmicrosoft.com;john.doe@xyz.onmicrosoft.com""");

        }

        /// <summary>
        /// Prints CreateDocumentSet help with two examples: one without the optional -filepath and
        /// one with it.
        /// </summary>
        private static void OutputCreateDocumentSet()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Create DocumentSet Command");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation CreateDocumentSet");
            System.Console.WriteLine("\t-url \"http://xyz.sharepoint.com\"");
            System.Console.WriteLine("\t-packageKey MV");
            System.Console.WriteLine("\t-optionKey MV_DocumentSet_Create");
            System.Console.WriteLine("\t-displayName \"Docset 1\"");
            System.Console.WriteLine("\t-parentcontenttypeid \"0x0120D520\"");
            System.Console.WriteLine("Optional Arguments");
            System.Console.WriteLine("\t-filepath \"C:\\Temp\\DocumentSet.xml\"");
            // -components takes one quoted argument with the entries separated by semicolons, in
            // the same way as -owners and -members.
            System.Console.WriteLine("\t-components \"FolderStructureOne_ListContents;FolderStructureTwo_ListContents\"");
            System.Console.WriteLine("Example");
            System.Console.WriteLine(@"RallaVik.Solutions.Provisioning.Console.exe -operation CreateDocumentSet -packageKey MV -optionKey MV_DocumentSet_Create -url ""https://xyz.sharepoint.com/sites/sitecollection/library"" -displayName ""docset"" -parentcontenttypeid ""0x0120D520"" -sessionenabled 1");
            System.Console.WriteLine("Example with filepath");
            System.Console.WriteLine(@"RallaVik.Solutions.Provisioning.Console.exe -operation CreateDocumentSet -packageKey MV -optionKey MV_DocumentSet_Create -url ""https://xyz.sharepoint.com/sites/sitecollection/library"" -displayName ""docset"" -parentcontenttypeid ""0x0120D520"" -filepath ""C:\Temp\DocumentSet.xml"" -sessionenabled 1");

        }

        /// <summary>
        /// Prints BatchFile help; besides -operation, the only required argument is -filepath.
        /// </summary>
        private static void OutputBatchFile()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Batch File Command");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation BatchFile");
            System.Console.WriteLine("\t-filepath \"C:\\temp\\test.txt\"");
            System.Console.WriteLine("Example");
            System.Console.WriteLine(@"-operation BatchFile -filepath ""C:\temp\batchfile.txt""");
        }

        /// <summary>
        /// Prints ExcelFile help; besides -operation, the only required argument is -filepath.
        /// </summary>
        private static void OutputExcelFile()
        {
            System.Console.WriteLine();
            System.Console.WriteLine("Excel File Command");
            System.Console.WriteLine("Required Arguments");
            System.Console.WriteLine("\t-operation ExcelFile");
            System.Console.WriteLine("\t-filepath \"C:\\temp\\documnentSets.xlsx\"");
            System.Console.WriteLine("Example");
            System.Console.WriteLine(@"-operation ExcelFile -filepath ""C:\temp\documentSets.xlsx""");
        }
    }
}
