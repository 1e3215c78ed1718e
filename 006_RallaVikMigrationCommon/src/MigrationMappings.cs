/*
 * Loads two-column CSV mapping files from a Mappings folder beside the application and translates
 * values through them. The static constructor calls Init, which only creates a new Lazy; the files
 * are actually read on the first MapValue call that reaches the dictionary, so any read or parse
 * failure surfaces there. Calling Init again discards the cached result, and the next lookup
 * rereads the folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic.FileIO;

namespace RallaVik.Migration.Common
{
    public class MigrationMappings
    {
        /// <summary>
        /// Shared by all callers. With Lazy's default thread-safety mode the dictionary is built
        /// once even under concurrent first use, and an exception from InitMappings is cached, so
        /// every later lookup rethrows it until Init is called again.
        /// </summary>
        private static System.Lazy<IDictionary<string, IList<MappingRow>>> s_mappings;

        static MigrationMappings()
        {
            Init();
        }

        /// <summary>
        /// If mappings change after the user has validated the settings files, this can be called to reload the mappings.
        /// </summary>
        public static void Init()
        {
            s_mappings = new System.Lazy<IDictionary<string, IList<MappingRow>>>(InitMappings);
        }

        /// <summary>
        /// Mapping all of the files in the mappings directory that end with CSV.
        /// The key to the dictionary is the filename.
        /// The MappingRows are stored in a list.
        /// </summary>
        private static IDictionary<string, IList<MappingRow>> InitMappings()
        {
            try
            {
                // Keys ignore case, so a mappingFile of "Codes.CSV" finds "codes.csv".
                var mappingDictionary = new Dictionary<string, IList<MappingRow>>(System.StringComparer.OrdinalIgnoreCase);

                var mappingsFolder = Path.Combine(System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Mappings");
                if (!Directory.Exists(mappingsFolder))
                {
                    // A missing folder yields an empty dictionary, so every MapValue call returns
                    // its default.
                    return mappingDictionary;
                }

                var filePaths = Directory.GetFiles(mappingsFolder, "*.csv", System.IO.SearchOption.TopDirectoryOnly);
                foreach (var filePath in filePaths)
                {
                    var mappingFileName = Path.GetFileName(filePath);
                    var mappingRowList = new List<MappingRow>();
                    // Registered before parsing, so a file with no valid rows still exists as an
                    // empty list.
                    mappingDictionary[mappingFileName] = mappingRowList;
                    using (var reader = new TextFieldParser(filePath))
                    {
                        reader.TextFieldType = FieldType.Delimited;
                        reader.SetDelimiters(",");

                        while (!reader.EndOfData)
                        {
                            var values = reader.ReadFields();
                            // Skips rows with fewer than two fields or a blank first or second
                            // field, and ignores any extra fields; for example "A, X ,note"
                            // becomes ColumnA "A" and ColumnB "X".
                            if (values.Length > 1 && !string.IsNullOrWhiteSpace(values[0]) && !string.IsNullOrWhiteSpace(values[1]))
                            {
                                mappingRowList.Add(new MappingRow { ColumnA = values[0].Trim(), ColumnB = values[1].Trim() });
                            }
                        }
                    }
                }

                return mappingDictionary;

            }
            catch (System.Exception)
            {
                // Any read or parse failure is passed on to the caller of MapValue.
                throw;
            }
        }

        public static string MapValue(string mappingFile, string valueToMap)
        {
            // With no default given, an unmapped value is returned unchanged.
            return MapValue(mappingFile, valueToMap, valueToMap, DefaultMatchPredicate(valueToMap));
        }

        public static string MapValue(string mappingFile, string valueToMap, string defaultValue)
        {
            return MapValue(mappingFile, valueToMap, defaultValue, DefaultMatchPredicate(valueToMap));
        }

        public static string MapValue(string mappingFile, string valueToMap, string defaultValue, System.Func<MappingRow,bool> matchPredicate)
        {
            // A blank value or an unknown file name returns defaultValue; because the blank check
            // runs first, a blank value never triggers loading.
            if (!string.IsNullOrWhiteSpace(valueToMap) &&
                MigrationMappings.s_mappings.Value.TryGetValue(mappingFile, out var mappingList))
            {
                // When a file holds duplicate keys, the first matching row wins.
                var matchRow = mappingList.FirstOrDefault(matchPredicate);
                if( matchRow != null)
                {
                    return matchRow.ColumnB;
                }
            }

            return defaultValue;
        }

        private static System.Func<MappingRow, bool> DefaultMatchPredicate(string matchValue)
        {
            // Compares the untrimmed input with the trimmed ColumnA, ignoring case, so " A" does
            // not match "A".
            return (m) => string.Equals(matchValue, m.ColumnA, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
