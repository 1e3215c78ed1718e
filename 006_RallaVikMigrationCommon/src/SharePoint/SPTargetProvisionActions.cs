/*
 * Maps a pair of (parent object type, child object type) to the provisioning action that creates
 * the child under that parent. The static constructor builds one shared instance of each action
 * and a lookup table keyed by the type pair, and GetProvisionAction is the single entry point that
 * resolves a pair or rejects it. Adding a Web or library directly under a Site is redirected to
 * the Web-level actions using the Site's root Web.
 */
using RallaVik.Migration.Common.SharePoint.Provisioning;
using RallaVik.Migration.Common.SharePoint.Provisioning.Actions;
using System;
using System.Collections.Generic;

namespace RallaVik.Migration.Common.SharePoint
{
    public static class SPTargetProvisionActions
    {
        static SPTargetProvisionActions()
        {
            ProvisionSite = new ProvisionSiteAction();
            // The lambda reads ProvisionWeb when invoked, not here, so it works although
            // ProvisionWeb is assigned a few lines later.
            ProvisionSiteWeb = new DelegatedProvisionAction((target, parentTargetObject, provisionObject) =>
            {
                // Swaps the Site parent for its root Web, so ProvisionWebAction always receives a
                // Web as the parent.
                return ProvisionWeb.ExecuteAsync(target, parentTargetObject.GetRootTargetWeb(), provisionObject);
            });
            ProvisionSiteLibrary = new DelegatedProvisionAction((target, parentTargetObject, provisionObject) =>
            {
                return ProvisionLibrary.ExecuteAsync(target, parentTargetObject.GetRootTargetWeb(), provisionObject);
            });
            ProvisionWeb = new ProvisionWebAction();
            ProvisionLibrary = new ProvisionLibraryAction();
            ProvisionFolder = new ProvisionFolderAction();
            ProvisionFile = new ProvisionFileAction();

            // KeyValuePair is a struct compared field by field, so a freshly built pair in
            // GetProvisionAction finds these entries. Folders and document sets share
            // ProvisionFolder, but DocumentSet under DocumentSet and Web under WebApplication have
            // no entry.
            s_provisionActions = new Dictionary<KeyValuePair<SPObjectType, SPObjectType>, IProvisionAction>()
            {
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.WebApplication, SPObjectType.Site)] = ProvisionSite,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.Site, SPObjectType.Web)] = ProvisionSiteWeb,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.Site, SPObjectType.DocumentLibrary)] = ProvisionSiteLibrary,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.Web, SPObjectType.Web)] = ProvisionWeb,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.Web, SPObjectType.DocumentLibrary)] = ProvisionLibrary,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.DocumentLibrary, SPObjectType.Folder)] = ProvisionFolder,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.DocumentLibrary, SPObjectType.DocumentSet)] = ProvisionFolder,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.Folder, SPObjectType.Folder)] = ProvisionFolder,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.Folder, SPObjectType.DocumentSet)] = ProvisionFolder,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.DocumentSet, SPObjectType.Folder)] = ProvisionFolder,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.DocumentLibrary, SPObjectType.File)] = ProvisionFile,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.Folder, SPObjectType.File)] = ProvisionFile,
                [new KeyValuePair<SPObjectType, SPObjectType>(SPObjectType.DocumentSet, SPObjectType.File)] = ProvisionFile
            };
        }

        private static Dictionary<KeyValuePair<SPObjectType, SPObjectType>, IProvisionAction> s_provisionActions { get; }

        public static ProvisionSiteAction ProvisionSite { get; }
        public static IProvisionAction ProvisionSiteWeb { get; }
        public static IProvisionAction ProvisionSiteLibrary { get; }
        public static ProvisionWebAction ProvisionWeb { get; }
        public static ProvisionLibraryAction ProvisionLibrary { get; }
        public static ProvisionFolderAction ProvisionFolder { get; }
        public static ProvisionFileAction ProvisionFile { get; }

        /// <summary>
        /// Example: (Site, DocumentLibrary) returns ProvisionSiteLibrary, while (Folder, Web) has
        /// no entry and throws an ArgumentException naming both types.
        /// </summary>
        public static IProvisionAction GetProvisionAction(SPObjectType parentObjectType, SPObjectType targetObjectType)
        {
            KeyValuePair<SPObjectType, SPObjectType> objectTypes = new KeyValuePair<SPObjectType, SPObjectType>(parentObjectType, targetObjectType);

            if (!s_provisionActions.TryGetValue(objectTypes, out var provisionAction))
            {
                throw new ArgumentException($"Adding a [{Enum.GetName(typeof(SPObjectType), targetObjectType)}] to [{Enum.GetName(typeof(SPObjectType), parentObjectType)}] is unsupported.");
            }
            
            return provisionAction;
        }
    }
}
