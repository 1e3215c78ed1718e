/*
 * Plain IResultComponent pairing a component type with the provisioned components of that result
 * entry.
 */
using System.Collections.Generic;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    public class ResultComponent : IResultComponent
    {
        public ProvisionedComponentType ComponentTypes { get; set; }

        public IEnumerable<IProvisionedComponent> ProvisionedComponents { get; set; }
    }
}
