/*
 * Holds a bulk package configuration that ConfigurationHelper reads from JSON: client,
 * description, version, package key and its options.
 */
using System.Collections.Generic;

namespace RallaVik.Solutions.Provisioning.Console.Domain.Config
{
    public class BulkPackageConfiguration
    {
        public string Client { get; set; }

        public string Description { get; set; }

        public string Version { get; set; }

        public string PackageKey { get; set; }

        public IEnumerable<BulkPackageOption> Options { get; set; }
    }
}
