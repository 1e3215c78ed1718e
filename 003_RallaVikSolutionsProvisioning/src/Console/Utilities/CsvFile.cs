/*
 * Appends one line per call to a CSV file and creates its folder first. Any failure, such as a
 * locked file, is ignored and the line is lost.
 */
using System;
using System.IO;

using RallaVik.Solutions.Provisioning.Utilities.Domain.Paths;

namespace RallaVik.Solutions.Provisioning.Console.Utilities
{
    internal static class CsvFile
    {
        internal static void WriteToFile(string filePath, string message)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));

                using (var writer = File.AppendText(filePath))
                {
                    writer.WriteLine(message);
                }
            }
            catch (Exception)
            {
                // no action
            }
        }
    }
}
