/*
 * Appends lines to a CSV file under the batch results location; the file name is joined to that
 * location by plain concatenation, with no separator added.
 */
using System;

using RallaVik.Solutions.Provisioning.Console.Utilities;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Paths;

namespace RallaVik.Solutions.Provisioning.Console.Helpers
{
    internal class CsvHelper
    {

        internal string FilePath { get; private set; }

        internal CsvHelper(string filePath)
        {
            this.FilePath = FilePaths.StandaloneBatchResultsLocation + filePath;
        }

        internal void WriteHeader(string header)
        {
            CsvFile.WriteToFile(this.FilePath, header);
        }

        internal void WriteOperation(string message, string rawLine)
        {
            // Semicolons in message become column breaks, and commas in rawLine are removed so
            // that it stays one column.
            CsvFile.WriteToFile(this.FilePath, message.Replace(';', ',') + "," + rawLine.ReplaceCommas());
        }
    }
}
