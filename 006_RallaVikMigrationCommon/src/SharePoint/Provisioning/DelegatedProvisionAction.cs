/*
 * Wraps a caller-supplied async delegate as an IProvisionAction, so a provisioning step can be
 * given as a lambda. ExecuteAsync passes target, parent and provision object unchanged to the
 * delegate and returns its result.
 */
using System;
using System.Threading.Tasks;
namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    public class DelegatedProvisionAction : IProvisionAction
    {
        private readonly Func<SPTarget, SPTargetObject, IProvisionObject, Task<ProvisionActionResult>> _action;

        public DelegatedProvisionAction(Func<SPTarget, SPTargetObject, IProvisionObject, Task<ProvisionActionResult>> action)
        {
            _action = action;
        }

        public async Task<ProvisionActionResult> ExecuteAsync(SPTarget target, SPTargetObject parentTargetObject, IProvisionObject provisionObject)
        {
            return await _action.Invoke(target, parentTargetObject, provisionObject);
        }
    }
}
