/*
 * Runs provisioning operations from the command line and turns their outcome into a process exit
 * code of 0 or 1. Main installs an assembly resolver for a dependencies folder, parses the
 * arguments and creates a default client, which serves help output and the two configuration
 * commands. Any other operation goes to ProcessOperation, which builds a credentialed client and
 * runs one operation, a batch file of command lines, or the rows of an Excel sheet as document
 * sets. Results are reported as semicolon-separated lines to the console or log, and batch and
 * Excel runs also write a timestamped CSV. An optional bulk configuration file can add field
 * updates once an operation succeeds, and the token cache is emptied before operations and again
 * on exit unless SESSIONENABLED is true.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using RallaVik.Solutions.Provisioning.Auth;
using RallaVik.Solutions.Provisioning.Auth.Domain;
using RallaVik.Solutions.Provisioning.Console.Domain;
using RallaVik.Solutions.Provisioning.Console.Domain.Config;
using RallaVik.Solutions.Provisioning.Console.Domain.Custom;
using RallaVik.Solutions.Provisioning.Console.Helpers;
using RallaVik.Solutions.Provisioning.Console.Utilities;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.Utilities.Domain;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Excel;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Operation;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Paths;
using RallaVik.Solutions.Provisioning.Utilities.Helpers;
using OperationHelper = RallaVik.Solutions.Provisioning.Utilities.Helpers.OperationHelper;

namespace RallaVik.Solutions.Provisioning.Console
{
    /// <summary>
    /// Static entry point whose methods share only the dependencies folder path; all other state is
    /// passed in as arguments.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Set at the start of Main before the resolver is registered, because
        /// CurrentDomain_AssemblyResolve builds every probe path from it.
        /// </summary>
        private static string Dependencies_Folder;

        private static void Main( string[] args )
        {
            // Starts at 0 and is overwritten by each branch; every return in the try block still
            // ends in the finally block's Environment.Exit with the value held here.
            var exitCode = GetExitCode( OperationResultType.Successful );
            OperationArguments arguments = null;
            try
            {
                // The folder must be assigned before the handler is attached, so that any assembly
                // load the handler sees can be probed there.
                Dependencies_Folder = FilePaths.ProgramFilesMiverenDependenciesLocation;
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

                try
                {
                    // Runs before argument parsing, so the temporary log is reset even when the
                    // arguments turn out to be invalid.
                    LogFile.DeleteTempLog();
                }
                catch( Exception )
                {
                    // Swallow this for the moment all good if delete doesnt work as will be overwritten in most cases
                }

                // only build the arguments at this point as they will used in different was during help output and operations
                Help help;
                // If parsing throws, arguments stays null, the outer catch reports the message
                // with exit code 1, and the finally block skips the session check.
                arguments = CommandLineHelper.GetArguments( args, out help );

                IProvisioningClient defaultProvisioningClient;
                // The default client is needed even for help output, so a client that cannot be
                // created ends the run with exit code 1 before help is shown.
                if( !TryGetDefaultProvisioningClient( out defaultProvisioningClient ) )
                {
                    var message = "Error;failed to get default provisioning client.";
                    LogHelper.LogMessage( message );
                    System.Console.WriteLine( message );
                    exitCode = GetExitCode( OperationResultType.Failed );
                    // Returning here still runs the finally block, which checks the session flag
                    // and exits with 1.
                    return;
                }

                // Output help and exit
                if( help != null )
                {
                    OutputHelp( help, defaultProvisioningClient );
                    return;
                }

                // ensure miveren directories
                EnsureDirectory( FilePaths.StandaloneAppDataRoamingMiverenStoreLocation );

                // process config operations
                if( ProcessConfigOperation( defaultProvisioningClient, arguments, out exitCode ) )
                {
                    // Configuration commands stop here with exit code 0, and ProcessOperation
                    // never runs for them.
                    return;
                }

                // only now can we check the session enabled flag before processing any operations
                exitCode = ProcessOperation( arguments );
            }
            catch( Exception ex )
            {
                // Only the exception message is logged and printed here, with no stack trace, and
                // the exit code becomes 1.
                LogHelper.LogMessage( ex.Message );
                System.Console.WriteLine( ex.Message );
                exitCode = GetExitCode( OperationResultType.Failed );
            }
            finally
            {
                // if the arguments are null then we errored or we've output help/check configuration settings
                if( arguments != null )
                {
                    // The session check runs whenever GetArguments returned, including after help
                    // output and configuration commands, so the token cache is emptied on those
                    // paths unless SESSIONENABLED is true.
                    CheckSessionEnabled( arguments );
                }

                // Environment.Exit ends the process from inside finally, so no code after Main's
                // try block runs.
                Environment.Exit( exitCode );
            }
        }

        /// <summary>
        /// Returns true when the operation was a configuration command and has been handled,
        /// leaving exitCode at 0; exceptions from either command reach the catch in Main.
        /// </summary>
        private static bool ProcessConfigOperation( IProvisioningClient defaultProvisioningClient, OperationArguments arguments, out int exitCode )
        {
            exitCode = GetExitCode( OperationResultType.Successful );
            switch( arguments.OperationType )
            {
                case OperationType.CheckConfiguration:
                    CheckConfigurationFiles( defaultProvisioningClient );
                    return true;
                case OperationType.DeployConfiguration:
                    DeployConfigurationFiles( arguments );
                    return true;
            }
            return false;
        }

        private static int ProcessOperation( OperationArguments arguments )
        {
            // Clearing the token cache before the client is built means that, without
            // SESSIONENABLED=true, each run starts with no cached tokens.
            CheckSessionEnabled( arguments );

            IProvisioningClient provisioningClient;
            // A client that cannot be created is reported and mapped to exit code 1 without
            // throwing.
            if( !TryGetProvisioningClient( out provisioningClient ) )
            {
                var message = "Error;failed to get provisioning client.";
                LogHelper.LogMessage( message );
                System.Console.WriteLine( message );
                return GetExitCode( OperationResultType.Failed );
            }

            OperationResultType exitCode;
            switch( arguments.OperationType )
            {
                case OperationType.ProcessBatchFile:
                    exitCode = ProcessBatchFile( provisioningClient, arguments );
                    break;
                case OperationType.ProcessExcelFile:
                    exitCode = ProcessExcelFile( provisioningClient, arguments );
                    break;
                default:
                    {
                        // Every operation type other than the batch and Excel types is treated as
                        // one single command.
                        exitCode = ProcessSingleOperation( provisioningClient, arguments );
                        break;
                    }
            }
            return GetExitCode( exitCode );
        }

        private static void OutputHelp( Help help, IProvisioningClient defaultProvisioningClient )
        {
            CommandLineHelper.OutputHelp( help, defaultProvisioningClient );
        }

        /// <summary>
        /// Collapses result types into two exit codes. For example, AlreadyExists counts as success
        /// (0), while FailedWarning and Unlicensed count as failure (1); any other result type
        /// falls to 0.
        /// </summary>
        private static int GetExitCode( OperationResultType operationResultType )
        {
            switch( operationResultType )
            {
                case OperationResultType.Successful:
                case OperationResultType.AlreadyExists:
                    return 0;
                case OperationResultType.Failed:
                case OperationResultType.Unlicensed:
                case OperationResultType.FailedWarning:
                    return 1;
                default:
                    return 0;
            }
        }

        private static void CheckConfigurationFiles( IProvisioningClient defaultProvisioningClient )
        {
            // Only the SolutionDetails text of the check is printed, and the exit code stays 0
            // whatever that text reports.
            System.Console.WriteLine( defaultProvisioningClient.CheckConfiguration().SolutionDetails );
        }

        private static void DeployConfigurationFiles( OperationArguments deploymentArguments )
        {
            // The path comes from the parsed arguments; both checks below run before anything is
            // deleted.
            var filePath = OperationHelper.GetFilePath( deploymentArguments );

            // clear out any existing files
            var miverenStoreDirectory = new DirectoryInfo( FilePaths.StandaloneAppDataRoamingMiverenStoreLocation );
            // The store is emptied only after the archive is validated. A missing or non-zip file
            // therefore leaves the store untouched.
            if( !File.Exists( filePath ) )
            {
                throw new ArgumentException( $"File not found for '{filePath}' file path." );
            }

            if( !Path.GetExtension( filePath ).Equals( ".zip", StringComparison.OrdinalIgnoreCase ) )
            {
                throw new ArgumentException( $"File '{filePath}' is not a zip file." );
            }

            // ExtractToDirectory with two arguments throws when a file it extracts already exists,
            // so emptying the store first prevents clashes with earlier files. A failed extraction
            // happens after this point, so the store may then be left empty or partly filled.
            ClearDirectory( miverenStoreDirectory );

            try
            {
                ZipFile.ExtractToDirectory( filePath, miverenStoreDirectory.FullName );
                var message = "Successfully deployed the configuration files";
                LogHelper.LogMessage( message );
                System.Console.WriteLine( message );
            }
            catch( Exception exception )
            {
                // Any extraction error is rethrown with the file path in the message and reaches
                // Main's catch, giving exit code 1.
                throw new ConsoleProvisioningException( $"Failed to unzip '{filePath}' configuration file. {exception.Message}" );
            }
        }

        private static void EnsureDirectory( string folderPath )
        {
            if( !Directory.Exists( folderPath ) )
            {
                Directory.CreateDirectory( folderPath );
            }
        }

        /// <summary>
        /// Field updates are worked out before the operation runs and outside the try block, so a
        /// package key mismatch or a missing required argument reaches Main's catch and nothing is
        /// provisioned.
        /// </summary>
        private static OperationResultType ProcessSingleOperation( IProvisioningClient provisioningClient, OperationArguments arguments )
        {
            var url = arguments.GetStringProperty( "URL", true );

            FieldUpdates fieldUpdates = null;

            BulkPackageConfiguration configuration;
            if( TryGetCustomConfiguration( out configuration ) )
            {
                fieldUpdates = GetFieldUpdates( configuration, arguments, url );
            }

            try
            {
                // Field updates run only after the operation itself has succeeded; if they throw,
                // the catch reports Failed even though the component was already created.
                var result = OperationHelper.ProcessOperation( provisioningClient, arguments );
                if( fieldUpdates?.HasUpdates() == true )
                {
                    ExecuteFieldUpdates( arguments.OperationType, url, arguments, fieldUpdates );
                }

                var id = GetComponentId( result, arguments );

                // Success line format: result;operation type;URL;component id, as returned by
                // GetComponentId.
                var message = $"Success;{arguments.OperationType};{url};{id}";
                LogHelper.LogMessage( message );
                System.Console.WriteLine( message );
                return OperationResultType.Successful;
            }
            catch( Exception ex )
            {
                return HandleSingleOperationException( ex, arguments, url );
            }
        }

        /// <summary>
        /// The exception is checked against the marker interfaces in a fixed order, and the first
        /// match decides the result. Anything unmatched is reported as Failed with its bare
        /// message, while the full exception goes to the log.
        /// </summary>
        private static OperationResultType HandleSingleOperationException( Exception ex, OperationArguments arguments, string url )
        {
            if( ex is IAlreadyExistsException )
            {
                OutputSingleOperation( $"AlreadyExists;{arguments.OperationType};{url};{ex.Message}" );
                return OperationResultType.AlreadyExists;
            }

            if( ex is IResponseWarningException )
            {
                OutputSingleOperation( $"FailedWarning;{arguments.OperationType};{url};{ex.Message}" );
                return OperationResultType.FailedWarning;
            }

            if( ex is IUnlicensedException )
            {
                OutputSingleOperation( $"Unlicensed;{arguments.OperationType};{url};{ex.Message}" );
                return OperationResultType.Unlicensed;
            }

            OutputSingleOperation( ex.Message, ex );
            return OperationResultType.Failed;
        }

        /// <summary>
        /// When an exception is given, the console receives only the message but the log receives
        /// the full exception text, including the stack trace.
        /// </summary>
        private static void OutputSingleOperation( string message, Exception ex = null )
        {
            System.Console.WriteLine( message );
            if( ex != null )
            {
                LogHelper.LogMessage( ex.ToString() );
            }
            else
            {
                LogHelper.LogMessage( message );
            }
        }

        /// <summary>
        /// The configuration file is optional: a missing file gives false, while a file that exists
        /// but cannot be loaded lets the load exception propagate to the caller.
        /// </summary>
        private static bool TryGetCustomConfiguration( out BulkPackageConfiguration configuration )
        {
            var configurationPath = FilePaths.BulkProvisioningFilePath();
            if( File.Exists( configurationPath ) )
            {
                configuration = ConfigurationHelper.LoadConfig( configurationPath );
                return true;
            }

            configuration = null;
            return false;
        }

        /// <summary>
        /// Returns null, meaning no updates, when the configuration has no package key or the
        /// arguments lack PACKAGEKEY. When both are present they must match ignoring case, or the
        /// call throws.
        /// </summary>
        private static FieldUpdates GetFieldUpdates( BulkPackageConfiguration configuration, OperationArguments arguments, string url )
        {
            if( string.IsNullOrWhiteSpace( configuration?.PackageKey ) || arguments?.ContainsKey( "PACKAGEKEY" ) != true )
            {
                return null;
            }

            var packageKey = arguments.GetStringProperty( "PACKAGEKEY", true );
            if( !packageKey.Equals( configuration.PackageKey, StringComparison.OrdinalIgnoreCase ) )
            {
                throw new ArgumentException( "The command line '" + packageKey + "' package key does not equal the package key '" + configuration.PackageKey + "' in the '" + FilePaths.BulkProvisioningFilePath() + "' file." );
            }

            // Once a package key matches, OPTIONKEY is also read with the true flag, like URL and
            // NAME elsewhere.
            var optionKey = arguments.GetStringProperty( "OPTIONKEY", true );
            // Options are matched on both the operation type and the option key, ignoring case;
            // every matching option adds its updates, and none matching gives an empty set, which
            // HasUpdates later rejects.
            var options = configuration.Options.Where( opt => opt.OperationType == arguments.OperationType && opt.OptionKey.Equals( optionKey, StringComparison.OrdinalIgnoreCase ) );

            var fieldUpdates = new FieldUpdates();

            foreach( var option in options )
            {
                if( option.Name != null )
                {
                    AddNameFieldUpdate( option, arguments, fieldUpdates );
                }

                if( option.Number != null )
                {
                    AddNumberFieldUpdate( option, fieldUpdates, url );
                }

                if( option.CustomArguments?.Any() == true )
                {
                    AddCustomArgumentFieldUpdates( option, arguments, fieldUpdates );
                }
            }

            return fieldUpdates;
        }

        private static void AddNameFieldUpdate( BulkPackageOption option, OperationArguments arguments, FieldUpdates fieldUpdates )
        {
            foreach( var nameDestination in option.Name.DestinationFields )
            {
                // NAME is read once per destination field, so the same value is added to each of
                // that option's destinations.
                fieldUpdates.Add( nameDestination, arguments.GetStringProperty( "NAME", true ) );
            }
        }

        private static void AddNumberFieldUpdate( BulkPackageOption option, FieldUpdates fieldUpdates, string url )
        {
            // Takes the last path segment of the URL after trailing slashes are removed; for
            // example "sites/team/1234/" becomes "sites/team/1234" and then "1234".
            var number = url.TrimEnd( '/' ).Split( '/' ).Last();
            foreach( var numberDestination in option.Number.DestinationFields )
            {
                fieldUpdates.Add( numberDestination, number );
            }
        }

        private static void AddCustomArgumentFieldUpdates( BulkPackageOption option, OperationArguments arguments, FieldUpdates fieldUpdates )
        {
            foreach( var customArgument in option.CustomArguments )
            {
                // A required argument that is absent throws before any value is read, which stops
                // the whole operation.
                if( customArgument.Required && !arguments.ContainsKey( customArgument.Name ) )
                {
                    throw new ArgumentNullException( "The required command line argument '" + customArgument.Name + "' has not been specified." );
                }

                // Past the check above, this is true only when the argument is present, so
                // optional arguments that were not given are skipped.
                if( customArgument.Required || arguments.ContainsKey( customArgument.Name ) )
                {
                    object value = null;
                    switch( customArgument.ArgumentType )
                    {
                        case CustomArgumentType.String:
                            value = arguments.GetStringProperty( customArgument.Name, customArgument.Required );
                            break;
                        default:
                            // String is the only supported argument type. Any other type throws,
                            // even when the argument is optional and present.
                            throw new ArgumentException( $"Unable to update fields, as the custom argument '{customArgument.Name}' of type '{customArgument.ArgumentType}' is currently not a supported type." );
                    }

                    // The same value is written to each destination field that the custom argument
                    // lists.
                    foreach( var customArgumentDestination in customArgument.DestinationFields )
                    {
                        fieldUpdates.Add( customArgumentDestination, value );
                    }
                }
            }
        }

        /// <summary>
        /// CreateLibrary is the only operation type with field updates; the list is found by the
        /// NAME argument at the operation URL, and any other type throws after the main operation
        /// has already completed.
        /// </summary>
        private static void ExecuteFieldUpdates( OperationType operationType, string url, OperationArguments arguments, FieldUpdates fieldUpdates )
        {
            switch( operationType )
            {
                case OperationType.CreateLibrary:
                    var listName = arguments.GetStringProperty( "NAME", true );
                    CsomHelper.UpdateList( url, listName, fieldUpdates );
                    break;
                default:
                    throw new ConsoleProvisioningException( $"Unable to update fields, as the operation type of '{operationType}' is currently not supported." );
            }
        }

        private static OperationResultType ProcessBatchFile( IProvisioningClient provisioningClient, OperationArguments batchArguments )
        {
            BulkPackageConfiguration configuration;
            // The bulk configuration is read once and reused for every line of the batch file.
            var hasCustomConfiguration = TryGetCustomConfiguration( out configuration );

            var batchFilePath = OperationHelper.GetFilePath( batchArguments );
            var batchFile = BatchFileHelper.GetContents( batchFilePath );
            System.Console.WriteLine();
            LogHelper.LogBatchFileMessage( "Batch File Run", true );
            LogHelper.LogBatchFileMessage( $"Batch file: {batchFilePath}" );
            LogHelper.LogBatchFileMessage( $"Operations to process: {batchFile.Lines.Count}" );

            // An empty batch file gives FailedWarning, and so exit code 1, before any CSV file is
            // created.
            if( !batchFile.Lines.Any() )
            {
                LogHelper.LogBatchFileMessage( "Batch file is empty." );
                return OperationResultType.FailedWarning;
            }

            var statistics = new BatchFileStatistics( batchFile.Lines.Count );
            // The result file name carries the local start time as year, month, day, hour, minute
            // and second, so runs started in different seconds write separate files.
            var csvHelper = new CsvHelper( string.Format( "Batch_File_Result_{0:yyyyMMdd_HHmmss}.csv", DateTime.Now ) );
            LogHelper.LogBatchFileMessage( $"Results output to: {csvHelper.FilePath}" );
            // Each message written below is semicolon-separated and goes into the first column,
            // followed by the raw line; this header names the fields that message and raw line
            // carry.
            csvHelper.WriteHeader( "LineNumber,Result,OperationType,Url,Id,Message,Operation" );

            var exitCode = OperationResultType.Successful;
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            foreach( var line in batchFile.Lines )
            {
                // The counter goes up before the try block, so lines that fail still get their own
                // 1-based number in the log and CSV.
                statistics.LineNumber++;
                // Reset for each line, so a failure before the URL is read is reported as "Unknown
                // URL" rather than with the previous line's URL.
                var url = string.Empty;
                OperationArguments lineArguments = null;

                try
                {
                    Help help;
                    // Each line is parsed like a full command line; the help output parameter is
                    // ignored here.
                    lineArguments = CommandLineHelper.GetArguments( line.Args, out help );

                    url = lineArguments.GetStringProperty( "URL", true );

                    FieldUpdates fieldUpdates = null;
                    if( hasCustomConfiguration )
                    {
                        fieldUpdates = GetFieldUpdates( configuration, lineArguments, url );
                    }

                    var result = OperationHelper.ProcessOperation( provisioningClient, lineArguments );

                    if( fieldUpdates?.HasUpdates() == true )
                    {
                        ExecuteFieldUpdates( lineArguments.OperationType, url, lineArguments, fieldUpdates );
                    }

                    var id = GetComponentId( result, lineArguments );
                    // The URL passes through ReplaceCommas before it goes into the CSV message;
                    // the Id comes from GetComponentId as in single-operation mode.
                    var message = $"{statistics.LineNumber};Success;{lineArguments.OperationType};{url.ReplaceCommas()};{id};Successful";
                    LogHelper.LogBatchFileMessage( message );
                    csvHelper.WriteOperation( message, line.RawLine );
                    statistics.Success++;
                }
                catch( Exception ex )
                {
                    // exitCode takes the result of the most recent failing line unless that would
                    // lower the exit code, so an earlier Failed is kept over a later AlreadyExists.
                    // A success never resets it.
                    var lineResult = HandleBatchOperationException( ex, lineArguments, statistics, csvHelper, line, url );
                    // Both failure kinds map to exit code 1, so with lines ending Failed and then
                    // FailedWarning the batch result becomes FailedWarning.
                    if( GetExitCode( lineResult ) >= GetExitCode( exitCode ) ) exitCode = lineResult;
                    if( exitCode == OperationResultType.Unlicensed )
                    {
                        // An unlicensed line ends the batch at once: later lines are skipped and
                        // no statistics are written.
                        return exitCode;
                    }
                }
            }

            stopwatch.Stop();
            OutputStatistics( statistics, stopwatch );

            return exitCode;
        }

        /// <summary>
        /// Mirrors HandleSingleOperationException, but also counts the outcome and writes it to the
        /// CSV; an Unlicensed result adds to no counter.
        /// </summary>
        private static OperationResultType HandleBatchOperationException( Exception ex, OperationArguments operationArguments, BatchFileStatistics statistics, CsvHelper csvHelper, BatchFileLine line, string url )
        {
            var message = GetStrippedMessage( ex.Message );
            // Surrounding whitespace is trimmed and ReplaceCommas is applied; a URL that was never
            // read becomes "Unknown URL".
            var cleanedUrl = string.IsNullOrWhiteSpace( url ) ? "Unknown URL" : url.Trim().ReplaceCommas();

            if( ex is IAlreadyExistsException )
            {
                OutputBatchOperation( $"{statistics.LineNumber};AlreadyExists;{operationArguments.OperationType};{cleanedUrl};No Id;{message}", line, csvHelper );
                statistics.AlreadyExists++;
                return OperationResultType.AlreadyExists;
            }

            if( ex is IResponseWarningException )
            {
                OutputBatchOperation( $"{statistics.LineNumber};FailedWarning;{operationArguments.OperationType};{cleanedUrl};No Id;{message}", line, csvHelper );
                statistics.FailedWarning++;
                return OperationResultType.FailedWarning;
            }

            if( ex is IUnlicensedException )
            {
                OutputBatchOperation( $"{statistics.LineNumber};Unlicensed;{operationArguments.OperationType};{cleanedUrl};No Id;{message}", line, csvHelper );
                LogHelper.LogBatchFileMessage( "Processing halted due to failure of licence check." );
                return OperationResultType.Unlicensed;
            }

            // Only this fallback line allows for arguments that were never parsed, writing
            // "OperationTypeUnknown" in their place.
            OutputBatchOperation( $"{statistics.LineNumber};FailedError;{operationArguments?.OperationType.ToString() ?? "OperationTypeUnknown"};{cleanedUrl};No Id;{message}", line, csvHelper );
            statistics.FailedError++;
            return OperationResultType.Failed;
        }

        /// <summary>
        /// After ReplaceCommas, each tab, newline and carriage return becomes a space and then each
        /// run of whitespace becomes one space; for example "a\r\n  b" becomes "a    b" and then "a
        /// b". Each regex has a 500 ms limit and throws RegexMatchTimeoutException when it runs
        /// over.
        /// </summary>
        private static string GetStrippedMessage( string message )
        {
            return Regex.Replace( Regex.Replace( message.ReplaceCommas(), @"\t|\n|\r", " ", RegexOptions.None, TimeSpan.FromMilliseconds( 500.0 ) ), @"\s+", " ", RegexOptions.None, TimeSpan.FromMilliseconds( 500.0 ) );
        }

        private static void OutputBatchOperation( string message, BatchFileLine line, CsvHelper csvHelper )
        {
            LogHelper.LogBatchFileMessage( message );
            csvHelper.WriteOperation( message, line.RawLine );
        }

        /// <summary>
        /// Zero counts are left out, but the total is always written; the total comes from the line
        /// or row count given to BatchFileStatistics, not from the counters.
        /// </summary>
        private static void OutputStatistics( BatchFileStatistics statistics, Stopwatch stopwatch )
        {
            LogHelper.LogBatchFileMessage( "Statistics" );

            if( statistics.Success > 0 )
            {
                LogHelper.LogBatchFileMessage( $"Successful: {statistics.Success}" );
            }

            if( statistics.AlreadyExists > 0 )
            {
                LogHelper.LogBatchFileMessage( $"Already exits: {statistics.AlreadyExists}" );
            }

            if( statistics.FailedWarning > 0 )
            {
                LogHelper.LogBatchFileMessage( $"Failed with warning: {statistics.FailedWarning}" );
            }

            if( statistics.FailedError > 0 )
            {
                LogHelper.LogBatchFileMessage( $"Failed with error: {statistics.FailedError}" );
            }

            LogHelper.LogBatchFileMessage( $"Total: {statistics.Total}" );

            LogHelper.LogBatchFileMessage( "Total time taken: " + TimeTaken( stopwatch ) );

            LogHelper.LogBatchFileMessage( string.Empty );
        }

        /// <summary>
        /// Each data row is turned into one document set and created; unlike batch mode, no bulk
        /// configuration field updates are applied.
        /// </summary>
        private static OperationResultType ProcessExcelFile( IProvisioningClient provisioningClient, OperationArguments excelArguments )
        {
            var excelFilePath = OperationHelper.GetFilePath( excelArguments );
            var excelDataSet = ExcelFileHelper.GetContents( excelFilePath );
            System.Console.WriteLine();
            LogHelper.LogBatchFileMessage( "Excel File Run", true );
            LogHelper.LogBatchFileMessage( $"Excel file: {excelFilePath}" );
            LogHelper.LogBatchFileMessage( $"Header row column count: {excelDataSet.HeaderRow.Cells.Count}" );
            LogHelper.LogBatchFileMessage( $"Header columns: {string.Join( ", ", excelDataSet.HeaderRow.GetCellValuesArray() )}" );
            LogHelper.LogBatchFileMessage( $"Data rows in spreadsheet: {excelDataSet.ExcelDataRows.Count}" );

            // A sheet with a header row but no data rows gives FailedWarning, and so exit code 1,
            // before any CSV file is created.
            if( !excelDataSet.ExcelDataRows.Any() )
            {
                LogHelper.LogBatchFileMessage( "There are no data rows in the spreadsheet - nothing to process." );
                return OperationResultType.FailedWarning;
            }

            var statistics = new BatchFileStatistics( excelDataSet.ExcelDataRows.Count );
            var csvHelper = new CsvHelper( string.Format( "Excel_File_Result_{0:yyyyMMdd_HHmmss}.csv", DateTime.Now ) );
            LogHelper.LogBatchFileMessage( $"Results output to: {csvHelper.FilePath}" );
            csvHelper.WriteHeader( "LineNumber,Result,OperationType,Url,Id,Message,Operation" );

            var exitCode = OperationResultType.Successful;
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            foreach( var dataRow in excelDataSet.ExcelDataRows )
            {
                // Declared outside the try block so the error handler can still report the URL and
                // name of a document set that was built before the failure.
                IDocumentSet documentSet = null;
                try
                {
                    documentSet = ExcelDataHelper.GetDocumentSet( excelDataSet.HeaderRow, dataRow );
                    var operationType = OperationType.CreateDocumentSet;
                    OperationHelper.ProcessOperation( provisioningClient, documentSet );

                    // Rows are numbered by the sheet row index, not by a loop counter, and the Id
                    // column holds the document set name.
                    var message = $"{dataRow.Index};Success;{operationType};{documentSet.Url.ReplaceCommas()};{documentSet.Name};Successful";
                    LogHelper.LogBatchFileMessage( message );
                    // The CSV operation column joins the row's cell values with "; ".
                    csvHelper.WriteOperation( message, string.Join( "; ", dataRow.GetCellValuesArray() ) );
                    statistics.Success++;
                }
                catch( Exception ex )
                {
                    var rowResult = HandleExcelOperationException( ex, statistics, csvHelper, dataRow, documentSet, OperationType.CreateDocumentSet );
                    // Uses the same exit code rule as batch mode, and an unlicensed row likewise
                    // stops the run without statistics.
                    if( GetExitCode( rowResult ) >= GetExitCode( exitCode ) ) exitCode = rowResult;
                    if( exitCode == OperationResultType.Unlicensed )
                    {
                        return exitCode;
                    }
                }
            }

            stopwatch.Stop();
            OutputStatistics( statistics, stopwatch );

            return exitCode;
        }

        private static OperationResultType HandleExcelOperationException( Exception ex, BatchFileStatistics statistics, CsvHelper csvHelper, ExcelRow dataRow, IDocumentSet documentSet, OperationType operationType )
        {
            var message = GetStrippedMessage( ex.Message );
            // When the document set could not be built or has no URL, the row is reported as
            // "Unable to process document set".
            var cleanedUrl = string.IsNullOrWhiteSpace( documentSet?.Url ) ? "Unable to process document set" : documentSet.Url.Trim().ReplaceCommas();
            var rowIndex = dataRow.Index;

            if( ex is IAlreadyExistsException )
            {
                // documentSet may be null here, in which case the name field is written empty.
                OutputExcelOperation( $"{rowIndex};AlreadyExists;{operationType};{cleanedUrl};{documentSet?.Name};{message}", csvHelper, dataRow );
                statistics.AlreadyExists++;
                return OperationResultType.AlreadyExists;
            }

            if( ex is IResponseWarningException )
            {
                OutputExcelOperation( $"{rowIndex};FailedWarning;{operationType};{cleanedUrl};{documentSet?.Name};{message}", csvHelper, dataRow );
                statistics.FailedWarning++;
                return OperationResultType.FailedWarning;
            }

            if( ex is IUnlicensedException )
            {
                OutputExcelOperation( $"{rowIndex};Unlicensed;{operationType};{cleanedUrl};{documentSet?.Name};{message}", csvHelper, dataRow );
                LogHelper.LogBatchFileMessage( "Processing halted due to failure of licence check." );
                return OperationResultType.Unlicensed;
            }

            OutputExcelOperation( $"{rowIndex};FailedError;{operationType};{cleanedUrl};{documentSet?.Name};{message}", csvHelper, dataRow );
            statistics.FailedError++;
            return OperationResultType.Failed;
        }

        private static void OutputExcelOperation( string message, CsvHelper csvHelper, ExcelRow dataRow )
        {
            LogHelper.LogBatchFileMessage( message );
            csvHelper.WriteOperation( message, string.Join( "; ", dataRow.GetCellValuesArray() ) );
        }

        /// <summary>
        /// Picks the id reported on success lines. Some operation types always give "No Id", others
        /// look up one component type in the result and give "Missing" when it is absent, and
        /// unknown types give a descriptive text instead of an id.
        /// </summary>
        private static string GetComponentId( IResult result, OperationArguments arguments )
        {
            switch( arguments.OperationType )
            {
                case OperationType.CreateTenant:
                case OperationType.CreateSiteCollection:
                case OperationType.CreateTeam:
                case OperationType.CreateDocumentSet:
                    return "No Id";
                case OperationType.CreateLibrary:
                    {
                        var provisionedComponent = GetProvisionedComponent( result, ProvisionedComponentType.Library );
                        if( provisionedComponent != null )
                        {
                            return provisionedComponent.Id.ToString();
                        }
                        return "Missing";
                    }
                case OperationType.CreateSite:
                    {
                        var provisionedComponent = GetProvisionedComponent( result, ProvisionedComponentType.Site );
                        if( provisionedComponent != null )
                        {
                            return provisionedComponent.Id.ToString();
                        }
                        return "Missing";
                    }
                case OperationType.CreateNewSiteCollection:
                    {
                        var provisionedComponent = GetProvisionedComponent( result, ProvisionedComponentType.SiteCollection );
                        if( provisionedComponent != null )
                        {
                            return provisionedComponent.Id.ToString();
                        }
                        return "Missing";
                    }
                case OperationType.CreateChannel:
                    {
                        // For CreateChannel the lookup is by the Team component type.
                        var provisionedComponent = GetProvisionedComponent( result, ProvisionedComponentType.Team );
                        if( provisionedComponent != null )
                        {
                            return provisionedComponent.Id.ToString();
                        }
                        return "Missing";
                    }
                case OperationType.CreateChannelTab:
                    {
                        var provisionedComponent = GetProvisionedComponent( result, ProvisionedComponentType.Channel );
                        if( provisionedComponent != null )
                        {
                            // Channel tabs report NonGuidId instead of Id.
                            return provisionedComponent.NonGuidId;
                        }
                        return "Missing";
                    }
                default:
                    return $"Unknown operation type '{arguments.OperationType}' encountered.";
            }
        }

        /// <summary>
        /// Searches only the first result component whose flags include the requested type, then
        /// returns its first provisioned component of exactly that type, or null.
        /// </summary>
        private static IProvisionedComponent GetProvisionedComponent( IResult result, ProvisionedComponentType provisionedComponentType )
        {
            var resultComponent = result.ResultComponents.FirstOrDefault( rc => rc.ComponentTypes.HasFlag( provisionedComponentType ) );
            if( resultComponent != null )
            {
                return resultComponent.ProvisionedComponents.FirstOrDefault( pc => pc.ComponentType == provisionedComponentType );
            }
            return null;
        }

        /// <summary>
        /// For example 1 hour, 5 minutes and 1 second gives "1 hour 05 minutes 01 second". Hours
        /// comes from TimeSpan.Hours, so whole days are not shown.
        /// </summary>
        private static string TimeTaken( Stopwatch stopwatch )
        {
            var ts = stopwatch.Elapsed;
            return $"{ts.Hours} hour{(ts.Hours == 1 ? string.Empty : "s")} {ts.Minutes:00} minute{(ts.Minutes == 1 ? string.Empty : "s")} {ts.Seconds:00} second{(ts.Seconds == 1 ? string.Empty : "s")}";
        }

        private static void CheckSessionEnabled( OperationArguments arguments )
        {
            // only take action if the session enabled flag has a value, if it does not exist in the arguments nothing to do
            if( arguments.ContainsKey( "SESSIONENABLED" ) )
            {
                // A flag that is present but false or without a value falls through and the cache
                // is deleted.
                var sessionEnabled = arguments.GetNullableBooleanProperty( "SESSIONENABLED", false );
                if( sessionEnabled != null && sessionEnabled == true )
                {
                    // leave the cached files in situ
                    return;
                }
            }

            DeleteTokenCacheFiles();
        }

        private static void DeleteTokenCacheFiles()
        {
            // Only the contents are removed; the token cache directory itself remains.
            ClearDirectory( new DirectoryInfo( FilePaths.TokenCacheDirectory() ) );
        }

        /// <summary>
        /// Does nothing when the directory does not exist. Files at the top level are deleted
        /// first, then each subdirectory together with all its contents.
        /// </summary>
        private static void ClearDirectory( DirectoryInfo directory )
        {
            if( directory.Exists )
            {
                foreach( var file in directory.GetFiles() )
                {
                    file.Delete();
                }
                // The list of subdirectories is read again on each pass; working from the last
                // index down keeps the lower indexes valid as entries are removed.
                for( var i = directory.GetDirectories().Length - 1; i > -1; i-- )
                {
                    directory.GetDirectories()[i].Delete( true );
                }
            }
        }

        /// <summary>
        /// Creates the client through its parameterless constructor with no credential setup; it
        /// serves help output and the configuration check.
        /// </summary>
        private static bool TryGetDefaultProvisioningClient( out IProvisioningClient provisioningClient )
        {
            try
            {
                var shell = "RallaVik.Solutions.Provisioning.Shared.ProvisioningClient";
                // The client is resolved through its registered ProgID, or else by that type name in
                // its assembly. If neither is found, this method returns false.
                var provisioningClientType = GetProvisioningClientType( shell );
                if( provisioningClientType != null )
                {
                    // CreateInstance throws when the type has no parameterless constructor, and
                    // that exception is swallowed below, giving false.
                    provisioningClient = Activator.CreateInstance( provisioningClientType ) as IProvisioningClient;
                    return true;
                }
            }
            catch( Exception )
            {
                // eat any exception, will rely on so doing softly in this instance
            }

            provisioningClient = null;
            return false;
        }

        private static bool TryGetProvisioningClient( out IProvisioningClient provisioningClient )
        {
            try
            {
                // Credential defaults are set up with the token cache directory before the client
                // is built.
                CredentialProviderUtility.InitDefaults( FilePaths.TokenCacheDirectory() );
                var shell = "RallaVik.Solutions.Provisioning.Shared.ProvisioningClient";
                var provisioningClientType = GetProvisioningClientType( shell );
                if( provisioningClientType != null )
                {
                    // The client receives context and HTTP factories tied to the token cache
                    // directory, and a source folder taken from the directory of the running
                    // executable.
                    provisioningClient = Activator.CreateInstance( provisioningClientType, new ClientContextFactory( FilePaths.TokenCacheDirectory() ),
                        new HttpClientFactory( FilePaths.TokenCacheDirectory() ), new ProvisioningSettings { SourceFolderPath = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location ) } )  as IProvisioningClient;
                    return true;
                }
            }
            catch( Exception )
            {
                // eat any exception, will rely on so doing softly in this instance
            }

            provisioningClient = null;
            return false;
        }

        /// <summary>
        /// Where there is no COM registration (or no COM, as under Mono), the type of that name is
        /// taken from its assembly.
        /// </summary>
        private static Type GetProvisioningClientType( string progId )
        {
            try
            {
                // GetTypeFromProgID returns null when the ProgID is not registered, and
                // Type.GetType returns null when the named type cannot be found, so callers treat
                // null as failure. Loading the named assembly may go through
                // CurrentDomain_AssemblyResolve.
                return Type.GetTypeFromProgID( progId ) ?? Type.GetType( progId + ", RallaVik.Solutions.Provisioning.Shared" );
            }
            catch( Exception )
            {
                return Type.GetType( progId + ", RallaVik.Solutions.Provisioning.Shared" );
            }
        }

        /// <summary>
        /// Only the simple name of the requested assembly is used, so version and culture are
        /// ignored when looking for "&lt;name&gt;.dll" in the dependencies folder. Returning null
        /// when no file exists leaves the load to fail as it would without the handler.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve( object sender, ResolveEventArgs args )
        {
            var assemblyName = new AssemblyName( args.Name );
            var shortName = assemblyName.Name;
            var dllPath = Path.Combine( Dependencies_Folder, shortName + ".dll" );
            if( File.Exists( dllPath ) )
                return Assembly.LoadFrom( dllPath );

            return null;
        }
    }
}
