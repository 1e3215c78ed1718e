/*
 * Groups provisioned components under a ProvisionedComponentType value, which, as a flags enum,
 * can combine several types.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [Guid("343D8D74-E2D5-4F63-A15D-3FC64F71D45C")]
    [ComVisible(true)]
    public interface IResultComponent
    {
        ProvisionedComponentType ComponentTypes { get; set; }
        IEnumerable<IProvisionedComponent> ProvisionedComponents { get; set; }
    }
}
