/*
 * Creates a folder or document set under the cached parent and applies its content type and
 * properties. ProvisionFolderAsync cleans the name, checks the path length and returns any
 * existing folder at that URL untouched; otherwise it dispatches by target type. A plain folder is
 * added, loaded, and given ContentTypeId plus properties. A document set is created with its
 * content type, fetched again by the returned URL, and given properties the same way.
 */
using RallaVik.Migration.Common.SharePoint.Client;
using RallaVik.Migration.Common.SharePoint.Utilities;
using RallaVik.Migration.Common.Utilities;
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Cache
{
    internal class AddFolderContext : AddFileOrFolderContext
    {
        internal AddFolderContext(SPTargetObject libraryOrFolder)
            : base(libraryOrFolder)
        {
        }

        internal async Task<Folder> ProvisionFolderAsync(SPTarget target, IProvisionFolder provisionFolderObject)
        {
            // The name is trimmed the same way as file names when the setting is on.
            var targetFolderName = target.Settings.TrimInvalidFileFolderCharacters
                ? PnP.Framework.Utilities.UrlUtility.StripInvalidUrlChars(PathUtility.StripInvalidFileNameChars(provisionFolderObject.Name))
                : provisionFolderObject.Name;
            var objectPath = $"{ParentTargetObject.ObjectPath.Trim('/')}/{targetFolderName}";

            var decodedUrl = PathUtility.StripInvalidPathChars(UrlUtility.DecodeUrl(objectPath)).TrimEnd('/');
            target.ValidateDestinationPathLength(decodedUrl);

            var serverRelativeUrl = Context.MakeServerRelativeUrl(objectPath);
            // An existing folder is returned as is, so its properties are not applied again.
            var existingFolder = await ParentWeb.GetFolderIfExistsAsync(serverRelativeUrl);
            if (existingFolder != null)
                return existingFolder;

            if (provisionFolderObject.TargetType == SPObjectType.DocumentSet)
                return await ProvisionDocumentSetInternalAsync(target, provisionFolderObject, targetFolderName);

            return await ProvisionFolderInternalAsync(target, provisionFolderObject, targetFolderName);
        }

        private async Task<Folder> ProvisionFolderInternalAsync(SPTarget target, IProvisionFolder provisionFolderObject, string targetFolderName)
        {
            var provisionContentType = LoadContentType(provisionFolderObject.ContentType);

            var targetFolder = ParentFolder.Folders.Add(targetFolderName);
            var listItem = await LoadListItemAsync(targetFolder);
            // Setting ContentTypeId here lets ApplyProperties save it with the other fields in the
            // same Update.
            listItem["ContentTypeId"] = provisionContentType.Id;

            ApplyProperties(target, listItem, provisionFolderObject, provisionFolderObject.Properties);
            return targetFolder;
        }

        private async Task<Folder> ProvisionDocumentSetInternalAsync(SPTarget target, IProvisionFolder provisionFolderObject, string targetFolderName)
        {
            var contentType = LoadContentType(provisionFolderObject.ContentType);

            // CreateDocumentSet cannot set properties so we have to load the list item of the newly created folder and handle it like a regular folder
            var createDocumentSetResult = Microsoft.SharePoint.Client.DocumentSet.DocumentSet.Create(Context, ParentFolder, targetFolderName, contentType.Id);
            // This must execute before the next line so that createDocumentSetResult.Value holds
            // the new set's URL.
            await Context.ExecuteQueryRetryAsync();

            var serverRelativeUrl = Context.MakeServerRelativeUrl(createDocumentSetResult.Value);
            // SharePoint Online contexts fetch the folder by decoded resource path; other contexts
            // fetch it by server-relative URL string.
            var targetFolder = IsSpoContext()
                ? ParentWeb.GetFolderByServerRelativePath(ResourcePath.FromDecodedUrl(serverRelativeUrl))
                : ParentWeb.GetFolderByServerRelativeUrl(serverRelativeUrl);
            var listItem = await LoadListItemAsync(targetFolder);

            ApplyProperties(target, listItem, provisionFolderObject, provisionFolderObject.Properties);
            return targetFolder;
        }

        /// <summary>
        /// One round trip loads the folder's ServerRelativeUrl and its item's Id, text values and
        /// UniqueId. For a folder just added, this execute is also what creates it on the server.
        /// </summary>
        private async Task<ListItem> LoadListItemAsync(Folder folder)
        {
            var folderItem = folder.ListItemAllFields;
            Context.Load(folder, x => x.ServerRelativeUrl);
            Context.Load(folderItem, x => x.Id, x => x.FieldValuesAsText, x => x["UniqueId"]);
            await Context.ExecuteQueryRetryAsync();
            return folderItem;
        }
    }
}
