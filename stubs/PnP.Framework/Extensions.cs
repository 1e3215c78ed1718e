// Stand-in for the PnP.Framework extension methods on CSOM objects (namespace
// Microsoft.SharePoint.Client), working over the CSOM stand-in.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using PnP.Framework.Entities;

namespace Microsoft.SharePoint.Client
{
    public static partial class ClientContextExtensions
    {
        /// <summary>Runs the query, retrying while the server throttles (429 or 503).</summary>
        public static void ExecuteQueryRetry(this ClientRuntimeContext clientContext, int retryCount = 10, string userAgent = null)
        {
            // The wait is 500 ms times the attempt number (500, 1000, 1500 ms and so on) and
            // userAgent is ignored, whereas PnP doubles its delay on each retry and sends the user
            // agent.
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    clientContext.ExecuteQuery();
                    return;
                }
                catch (WebException ex) when (attempt < retryCount && ex.Response is HttpWebResponse response &&
                    (response.StatusCode == (HttpStatusCode)429 || response.StatusCode == HttpStatusCode.ServiceUnavailable))
                {
                    System.Threading.Thread.Sleep(500 * attempt);
                }
            }
        }

        public static Task ExecuteQueryRetryAsync(this ClientRuntimeContext clientContext, int retryCount = 10, string userAgent = null) =>
            Task.Run(() => clientContext.ExecuteQueryRetry(retryCount, userAgent));
    }

    public static partial class WebExtensions
    {
        /// <summary>Whether the web has a sub-web with the given leaf URL.</summary>
        public static bool WebExists(this Web parentWeb, string webUrl)
        {
            parentWeb.Context.Load(parentWeb);
            parentWeb.Context.ExecuteQueryRetry();
            return parentWeb.GetWeb(webUrl) != null;
        }

        /// <summary>The sub-web with the given leaf URL, or null.</summary>
        public static Web GetWeb(this Web parentWeb, string webUrl) =>
            parentWeb.Webs.FirstOrDefault(w => string.Equals(w.ServerRelativeUrl.TrimEnd('/').Split('/').Last(), webUrl.Trim('/'), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// inheritNavigation has no effect here, unlike PnP, which sets the new web's shared
        /// navigation from it.
        /// </summary>
        public static Web CreateWeb(this Web parentWeb, SiteEntity subsite, bool inheritPermissions = true, bool inheritNavigation = true)
        {
            var web = parentWeb.Webs.Add(new WebCreationInformation
            {
                Url = subsite.Url,
                Title = subsite.Title,
                Description = subsite.Description ?? "",
                WebTemplate = subsite.Template,
                Language = (int)subsite.Lcid,
                UseSamePermissionsAsParentSite = inheritPermissions
            });
            parentWeb.Context.Load(web);
            parentWeb.Context.ExecuteQueryRetry();
            return web;
        }
    }

    public static partial class FileFolderExtensions
    {
        public static File UploadFile(this Folder folder, string fileName, Stream stream, bool overwriteIfExists)
        {
            var file = folder.Files.Add(new FileCreationInformation { Url = fileName, ContentStream = stream, Overwrite = overwriteIfExists });
            folder.Context.Load(file);
            folder.Context.ExecuteQueryRetry();
            return file;
        }

        /// <summary>Brings the file to the level: checks it in, and publishes it for Published.</summary>
        public static async Task PublishFileToLevelAsync(this File file, FileLevel level, string levelComment = null)
        {
            var context = file.Context;
            context.Load(file, f => f.Level);
            await context.ExecuteQueryRetryAsync();
            if (file.Level == level) return;
            if (file.Level == FileLevel.Checkout)
                file.CheckIn(levelComment ?? "", level == FileLevel.Draft ? CheckinType.MinorCheckIn : CheckinType.MajorCheckIn);
            if (level == FileLevel.Published)
                file.Publish(levelComment ?? "");
            await context.ExecuteQueryRetryAsync();
        }
    }

    public static partial class ListExtensions
    {
        /// <summary>The list's content type of that name, or null.</summary>
        public static ContentType GetContentTypeByName(this List list, string contentTypeName)
        {
            var contentTypes = list.ContentTypes;
            list.Context.Load(contentTypes);
            list.Context.ExecuteQueryRetry();
            return contentTypes.FirstOrDefault(c => string.Equals(c.Name, contentTypeName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public static partial class BuiltInContentTypeId
    {
        public const string Item = "0x01";
        public const string Document = "0x0101";
        public const string Folder = "0x0120";
        public const string DocumentSet = "0x0120D520";
    }
}

namespace PnP.Framework.Entities
{
    public partial class SiteEntity
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Template { get; set; }
        public uint Lcid { get; set; } = 1033;
        public int TimeZoneId { get; set; }
    }
}

namespace PnP.Framework.Utilities
{
    public static partial class UrlUtility
    {
        private static readonly System.Text.RegularExpressions.Regex InvalidCharsRegex =
            new System.Text.RegularExpressions.Regex(@"[\\~#%&*{}/:<>?+|""]");

        /// <summary>Drops the characters that SharePoint does not allow in a URL segment.</summary>
        public static string StripInvalidUrlChars(this string input) => InvalidCharsRegex.Replace(input, "");
    }
}
