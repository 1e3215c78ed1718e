using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RallaVik.Migration.Common.SharePoint.Provisioning
{
    public abstract class ProvisionBaseObject : IProvisionObject
    {
        public string Name { get; set; }
        public SPObjectType TargetType { get; private set; }
        public List<ItemProperty> Properties { get; private set; }
        public bool CanReparent { get; set; }
        public string DestinationServerRelativePathOverride { get; set; }
        public List<ILinkedProvisionAction> LinkedActions { get; private set; }

        protected ProvisionBaseObject(string name, SPObjectType targetType)
        {
            Name = name;
            TargetType = targetType;
            Properties = new List<ItemProperty>();
            LinkedActions = new List<ILinkedProvisionAction>();
            CanReparent = false;
        }

        /// <summary>
        /// Provisions a ProvisionObject to a specific target, with the passed parentTargetObject as the parent
        /// </summary>
        /// <param name="target">The target where the ProvisionObject will be delegated</param>
        /// <param name="parentTargetObject">The parent container/object where the ProvisionObject will be delegated</param>
        /// <param name="cancellationToken">Allows to cancel the operation</param>
        /// <returns>Returns the result fromt he provision action</returns>
        public virtual async Task<ProvisionActionResult> ProvisionAsync(SPTarget target, SPTargetObject parentTargetObject, CancellationToken cancellationToken)
        {
            // The action is chosen from the pair of parent type and own type, so an unsupported
            // nesting fails at this lookup.
            var result = await SPTargetProvisionActions
                .GetProvisionAction(parentTargetObject.ObjectType, TargetType)
                .ExecuteAsync(target, parentTargetObject, this);

            // Cancellation is checked after the item exists, so a cancelled run can leave the item
            // created but with none of its linked actions.
            cancellationToken.ThrowIfCancellationRequested();
            // Linked actions receive the newly created object as their parent, not the parent this
            // object was created under.
            await ExecuteLinkedActionsAsync(target, result.TargetObject, cancellationToken);

            return result;
        }

        /// <summary>
        /// Executes all the actions in the LinkedActions property
        /// </summary>
        /// <param name="target">The source target where the ProvisionObject will deligated</param>
        /// <param name="parentTargetObject">The source parent object of the ProvisionObject</param>
        /// <param name="cancellationToken">Allows to cancel the operation</param>
        protected async Task ExecuteLinkedActionsAsync(SPTarget target, SPTargetObject parentTargetObject, CancellationToken cancellationToken)
        {
            // A null list can occur, since the protected setter allows derived types to replace
            // it.
            if (LinkedActions == null || !LinkedActions.Any())
            {
                return;
            }

            foreach (var linkedAction in LinkedActions)
            {
                // Actions run in order; the first failure stops the rest.
                cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    await linkedAction.ExecuteAsync(target, parentTargetObject);
                }
                catch (Exception ex)
                {
                    // The original exception is reduced to its message, so its stack trace and
                    // type are lost in the wrapped error.
                    throw new MigrationException("Failed to execute linked action '" + linkedAction.GetType().Name + "'. " + ex.Message);
                }
            }
        }
    }
}
