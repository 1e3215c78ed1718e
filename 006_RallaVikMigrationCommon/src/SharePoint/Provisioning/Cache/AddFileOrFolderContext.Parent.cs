using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using RallaVik.Migration.Common.SharePoint.Client;
using RallaVik.SharePoint.WebServices.Core;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Cache
{
    internal abstract partial class AddFileOrFolderContext
    {
        /// <summary>
        /// Opens the parent's web and loads the parent folder (a library's root folder, or the
        /// folder or document set itself), its library with ForceCheckout, and the library's text
        /// fields.
        /// </summary>
        protected AddFileOrFolderContext(SPTargetObject libraryOrFolder)
            : base(new miveRenClientContext(libraryOrFolder.WebUrl, true), libraryOrFolder)
        {
            _contentTypes = new ConcurrentDictionary<string, ContentType>();
            ParentWeb = Context.Web;
            ParentFolder = ParentWeb.GetFolderByServerRelativeUrl(Context.MakeServerRelativeUrl(libraryOrFolder.ObjectPath));
            ParentLibrary = libraryOrFolder.ObjectType == SPObjectType.DocumentLibrary
                ? ParentWeb.Lists.GetById(libraryOrFolder.ObjectId)
                : ParentFolder.ListItemAllFields.ParentList;

            Context.Load(ParentFolder, f => f.ServerRelativeUrl);
            Context.Load(ParentLibrary, l => l.ForceCheckout);
            Context.Load(ParentLibrary.Fields);
            Context.ExecuteQueryRetry();

            TextFieldInternalNames = new HashSet<string>(ParentLibrary.Fields
                .Where(f => f.FieldTypeKind == FieldType.Text)
                .Select(f => f.InternalName));
        }
    }
}
