/*
 * Base contract for everything provisioned: a name, the SharePoint object type it becomes, item
 * properties, a path override, linked actions, and ProvisionAsync, which creates it under a parent
 * object with cancellation.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
  public interface IProvisionObject
  {
    string Name { get; set; }
    SPObjectType TargetType { get; }
    List<ItemProperty> Properties { get; }
    bool CanReparent { get; set; }
    string DestinationServerRelativePathOverride { get; set; }
    List<ILinkedProvisionAction> LinkedActions { get; }
    Task<ProvisionActionResult> ProvisionAsync(SPTarget target, SPTargetObject parentTargetObject, System.Threading.CancellationToken cancellationToken);
  }
}
