/*
 * Provisions one folder under an existing parent through the AddFolderContext that
 * ActionContextCache returns for it. It then builds the result from the created folder's full URL,
 * without a trailing slash, and its UniqueId. The new object takes the parent's ParentTargetWeb as
 * its web.
 */
using System;
using System.Threading.Tasks;
using RallaVik.Migration.Common.SharePoint.Client;
using RallaVik.Migration.Common.SharePoint.Provisioning.Cache;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Actions
{
    public class ProvisionFolderAction : IProvisionAction
    {
        /// <summary>
        /// Executes the folder action using the provided folder object.
        /// </summary>
        public async Task<ProvisionActionResult> ExecuteAsync(SPTarget target, SPTargetObject parentTargetObject, IProvisionObject provisionObject)
        {
            // Any other IProvisionObject, or null, fails here with an ArgumentException before the
            // cache is touched.
            IProvisionFolder folder = provisionObject as IProvisionFolder;
            if (folder == null)
            {
                throw new ArgumentException("The ProvisionObject is not of type 'IProvisionFolder'", nameof(provisionObject));
            }

            AddFolderContext context = ActionContextCache.GetAddFolderContext(parentTargetObject);
            var createdFolder = await context.ProvisionFolderAsync(target, folder);

            return new ProvisionActionResult(new SPTargetObject(
                context.Context.MakeFullUrl(createdFolder.ServerRelativeUrl.TrimEnd('/')), // createdFolder.ListItemAllFields won't include MCS props
                (Guid)createdFolder.ListItemAllFields["UniqueId"],
                provisionObject.TargetType,
                parentTargetObject.ParentTargetWeb));
        }
    }
}
