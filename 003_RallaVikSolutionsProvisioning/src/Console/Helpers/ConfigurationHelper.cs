/*
 * Reads a JSON file into a BulkPackageConfiguration with Json.NET. Any read or parse failure, such
 * as a missing file or invalid JSON, is rethrown as a SerializationException that names the path
 * and keeps the cause as its inner exception.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using RallaVik.Solutions.Provisioning.Console.Domain.Config;
using Newtonsoft.Json;

namespace RallaVik.Solutions.Provisioning.Console.Helpers
{
    public static class ConfigurationHelper
    {
        public static BulkPackageConfiguration LoadConfig(string filePath)
        {
            BulkPackageConfiguration config = null;

            try
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    config = JsonConvert.DeserializeObject<BulkPackageConfiguration>(sr.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                throw new SerializationException($"Failed to deserialise the file '{filePath}'.", ex);
            }

            return config;
        }
    }
}
