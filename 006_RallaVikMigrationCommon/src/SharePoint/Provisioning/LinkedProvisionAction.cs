/*
 * Binds a provision action to one fixed provision object so it can later run with only a target
 * and a parent. ProvisionBaseObject does this for each entry of its LinkedActions, using the
 * target object that provisioning its owner produced.
 */
using System;
using System.Threading.Tasks;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    public class LinkedProvisionAction : ILinkedProvisionAction
    {
        private readonly IProvisionAction _provisionAction;
        private readonly IProvisionObject _provisionObject;

        public LinkedProvisionAction(IProvisionAction provisionAction, IProvisionObject provisionObject)
        {
            _provisionAction = provisionAction;
            _provisionObject = provisionObject;
        }

        public async Task ExecuteAsync(SPTarget target, SPTargetObject parentTargetObject)
        {
            // The ProvisionActionResult is discarded, so callers see only completion or an
            // exception.
            await _provisionAction.ExecuteAsync(target, parentTargetObject, _provisionObject);
        }
    }

    /// <summary>
    /// Creates a new T through its parameterless constructor each time a linked action is
    /// constructed.
    /// </summary>
    public class LinkedProvisionAction<T> : LinkedProvisionAction where T : IProvisionAction, new()
    {
        public LinkedProvisionAction(IProvisionObject provisionObject) : base(new T(), provisionObject) { }
    }
}
