/*
 * An extra asynchronous step run against a target and a parent object, returning no result.
 */
using System.Threading.Tasks;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
  public interface ILinkedProvisionAction
  {
    Task ExecuteAsync(SPTarget target, SPTargetObject parentTargetObject);
  }
}
