using System;
using System.IO;

namespace RallaVik.Solutions.Provisioning.Utilities.Domain.Paths
{
    /// <summary>
    /// The folders of the standalone console. Everything it writes sits under the user's
    /// application data folder in MIVEREN.
    /// </summary>
    public static class FilePaths
    {
        private static string StandaloneAppDataRoamingMiverenLocation => Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "MIVEREN" );

        public static string ProgramFilesMiverenDependenciesLocation => Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles ), "MIVEREN", "Dependencies" );

        /// <summary>
        /// The configuration store that DeployConfig fills.
        /// </summary>
        public static string StandaloneAppDataRoamingMiverenStoreLocation => Path.Combine( StandaloneAppDataRoamingMiverenLocation, "Store" );

        /// <summary>
        /// The licence files that the licence check keeps, one per server.
        /// </summary>
        public static string StandaloneLicenceLocation => Path.Combine( StandaloneAppDataRoamingMiverenLocation, "Licences" );

        public static string StandaloneTempLogFilePath => Path.Combine( StandaloneAppDataRoamingMiverenLocation, "Logs", "MIVERENConsoleTemp.log" );

        /// <summary>
        /// Ends with a separator, as callers append the file name to it.
        /// </summary>
        public static string StandaloneBatchResultsLocation => Path.Combine( StandaloneAppDataRoamingMiverenLocation, "BatchResults" ) + Path.DirectorySeparatorChar;

        public static string StandaloneFullLogFilePath()
        {
            return Path.Combine( StandaloneAppDataRoamingMiverenLocation, "Logs", "MIVERENConsole.log" );
        }

        public static string BulkProvisioningFilePath()
        {
            return Path.Combine( StandaloneAppDataRoamingMiverenStoreLocation, "BulkProvisioning.json" );
        }

        public static string TokenCacheDirectory()
        {
            return Path.Combine( StandaloneAppDataRoamingMiverenLocation, "TokenCache" );
        }
    }
}
