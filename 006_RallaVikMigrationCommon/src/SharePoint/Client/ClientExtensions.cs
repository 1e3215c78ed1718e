using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.SharePoint.Client;
using File = Microsoft.SharePoint.Client.File;
using UrlUtility = RallaVik.Migration.Common.SharePoint.Utilities.UrlUtility;

namespace RallaVik.Migration.Common.SharePoint.Client
{
    /// <summary>
    /// CSOM and HTTP helpers of the migration's SharePoint target.
    /// </summary>
    public static class ClientExtensions
    {
        public static string MakeFullUrl(this ClientRuntimeContext context, string serverRelativeUrl)
        {
            return UrlUtility.MakeFullUrl(context.Url, serverRelativeUrl);
        }

        public static string MakeServerRelativeUrl(this ClientRuntimeContext context, string url)
        {
            return Uri.IsWellFormedUriString(url, UriKind.Absolute) ? UrlUtility.MakeServerRelativeUrl(url) : url;
        }

        /// <summary>
        /// The file of that name in the folder, with its item's Id and UniqueId loaded, or null.
        /// </summary>
        public static File GetFileIfExists(this Folder folder, string fileName)
        {
            var context = (ClientContext)folder.Context;
            context.Load(folder, f => f.ServerRelativeUrl);
            context.ExecuteQueryRetry();

            var file = context.Web.GetFileByServerRelativeUrl(folder.ServerRelativeUrl.TrimEnd('/') + "/" + fileName);
            context.Load(file, f => f.Exists);
            context.ExecuteQueryRetry();
            if (!file.Exists)
            {
                return null;
            }

            context.Load(file, f => f.ServerRelativeUrl, f => f.TimeLastModified);
            context.Load(file.ListItemAllFields, i => i.Id, i => i["UniqueId"]);
            context.ExecuteQueryRetry();
            return file;
        }

        /// <summary>
        /// The name itself when no file has it, else the first free "name (n).ext".
        /// </summary>
        public static string GetCopyFileName(this Folder folder, string fileName)
        {
            var copyName = fileName;
            for (var n = 1; folder.GetFileIfExists(copyName) != null; n++)
            {
                copyName = $"{Path.GetFileNameWithoutExtension(fileName)} ({n}){Path.GetExtension(fileName)}";
            }

            return copyName;
        }

        /// <summary>
        /// The folder at the URL, with its URL and item's UniqueId loaded, or null.
        /// </summary>
        public static async Task<Folder> GetFolderIfExistsAsync(this Web web, string serverRelativeUrl)
        {
            var folder = web.GetFolderByServerRelativeUrl(serverRelativeUrl);
            web.Context.Load(folder, f => f.Exists);
            await web.Context.ExecuteQueryRetryAsync();
            if (!folder.Exists)
            {
                return null;
            }

            web.Context.Load(folder, f => f.ServerRelativeUrl);
            web.Context.Load(folder.ListItemAllFields, i => i["UniqueId"]);
            await web.Context.ExecuteQueryRetryAsync();
            return folder;
        }

        /// <summary>
        /// Writes the values named by the internal name of a field of the item's list (its fields
        /// already loaded); the others are left out, as SharePoint refuses an update that names a
        /// column the list lacks.
        /// </summary>
        public static void SetProperties(this ListItem listItem, IEnumerable<ItemProperty> properties, List list)
        {
            var internalNames = new HashSet<string>(list.Fields.Select(f => f.InternalName));
            foreach (var property in properties.Where(p => internalNames.Contains(p.Name)))
            {
                listItem[property.Name] = property.Value;
            }
        }

        public static SPTargetObject ToTargetObject(this Web web)
        {
            return new SPTargetObject(web.Url, web.Id, SPObjectType.Web);
        }

        public static SPTargetObject ParentWebToTargetObject(this Web web)
        {
            return new SPTargetObject(web.Context.MakeFullUrl(web.ParentWeb.ServerRelativeUrl), web.ParentWeb.Id, SPObjectType.Web);
        }

        /// <summary>
        /// Whether the web answers at {url}/_api/web.
        /// </summary>
        public static bool WebExists(this HttpClient client, string url)
        {
            using (var response = client.GetAsync(url.TrimEnd('/') + "/_api/web").GetAwaiter().GetResult())
            {
                return response.IsSuccessStatusCode;
            }
        }
    }
}
