/*
 * Describes a named argument with its type, whether it is required, and the destination fields it
 * feeds; the field list defaults to empty.
 */
using System.Collections.Generic;

namespace RallaVik.Solutions.Provisioning.Console.Domain.Config
{
    public class CustomArgument
    {
        public string Name { get; set; }

        public CustomArgumentType ArgumentType { get; set; }

        public bool Required { get; set; }

        public IEnumerable<DestinationField> DestinationFields { get; set; } = new List<DestinationField>();
    }
}
