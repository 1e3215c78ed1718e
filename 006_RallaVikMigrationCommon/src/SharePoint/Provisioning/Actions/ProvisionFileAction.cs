/*
 * Provisions one file under an existing parent by handing it to the AddFileContext that
 * ActionContextCache returns for that parent. The created file's full URL and UniqueId are then
 * wrapped in a new target object. The result also carries the version flag that ProvisionFileAsync
 * reports, and it ties the new object to the parent's web rather than to the parent itself.
 */
using System;
using System.Threading.Tasks;
using RallaVik.Migration.Common.SharePoint.Client;
using RallaVik.Migration.Common.SharePoint.Provisioning.Cache;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Actions
{
    public class ProvisionFileAction : IProvisionAction
    {
        /// <summary>
        /// Executes the file action using the provided file object.
        /// </summary>
        public async Task<ProvisionActionResult> ExecuteAsync(SPTarget target, SPTargetObject parentTargetObject, IProvisionObject provisionObject)
        {
            IProvisionFile file = provisionObject as IProvisionFile;
            if (file == null)
            {
                throw new ArgumentException("The ProvisionObject is not of type 'IProvisionFile'", nameof(provisionObject));
            }

            AddFileContext context = ActionContextCache.GetAddFileContext(parentTargetObject);
            (var createdFile, var hasAddedVersion) = await context.ProvisionFileAsync(target, file);
            // TrimEnd drops a trailing slash before MakeFullUrl, and the UniqueId field must hold
            // a Guid or the cast throws.
            return new ProvisionActionResult(
                new SPTargetObject(
                    context.Context.MakeFullUrl(createdFile.ServerRelativeUrl.TrimEnd('/')), // file.ListItemAllFields won't include MCS props
                    (Guid)createdFile.ListItemAllFields["UniqueId"],
                    provisionObject.TargetType,
                    parentTargetObject.ParentTargetWeb),
                hasAddedVersion
            );
        }
    }
}
