/*
 * Holds one configured bulk option: its key, an operation type, its custom arguments, and name and
 * number properties, each mapped to destination fields.
 */
using System.Collections.Generic;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Operation;

namespace RallaVik.Solutions.Provisioning.Console.Domain.Config
{
    public class BulkPackageOption
    {
        public string OptionKey { get; set; }

        public OperationType OperationType { get; set; }

        public IEnumerable<CustomArgument> CustomArguments { get; set; }

        public CommonProperty Name { get; set; }

        public CommonProperty Number { get; set; }
    }
}
