/*
 * Lists the destination fields a common value is written to; the list starts empty, not null.
 */
using System.Collections.Generic;

namespace RallaVik.Solutions.Provisioning.Console.Domain.Config
{
    public class CommonProperty
    {
        public IEnumerable<DestinationField> DestinationFields { get; set; } = new List<DestinationField>();
    }
}
