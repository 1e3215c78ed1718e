/*
 * An asynchronous provisioning step that applies one provision object beneath a parent target
 * object and returns a ProvisionActionResult.
 */
using System.Threading.Tasks;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
  public interface IProvisionAction
  {
    Task<ProvisionActionResult> ExecuteAsync(SPTarget target, SPTargetObject parentTargetObject, IProvisionObject provisionObject);
  }
}
