using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Linq;
using RallaVik.Migration.Common.SharePoint.Client;
using Microsoft.SharePoint.Client;
using RallaVik.SharePoint.WebServices.Core;
using static System.String;

namespace RallaVik.Migration.Common.SharePoint.Utilities
{
    /// <summary>
    /// Basic SharePoint Object Utility class for various operations, such working with targets.
    /// </summary>
    public static class SPObjectUtility
    {
        public static SPTargetObject GetRootTargetWeb(SPTargetObject targetSite)
        {
            // The context is built on the site's own path; only its root web's id and URL are
            // loaded, so any web inside a site collection resolves to the same root.
            using (var clientContext = new miveRenClientContext(targetSite.ObjectPath, true))
            {
                var rootWeb = clientContext.Site.RootWeb;
                clientContext.Load(rootWeb, r => r.Id, r => r.Url);
                clientContext.ExecuteQueryRetry();

                return new SPTargetObject(rootWeb.Url, rootWeb.Id, SPObjectType.Web);
            }
        }

        /// <summary>
        /// Gets the target object based on the object path. Objects can be a Web, Library, List, Content Type, List Item or a File.
        /// </summary>
        /// <param name="objectUrl">Valid path to a SharePoint object as follows: 
        /// Web: https://[tenant].sharepoint.com/sites/[not-root]/web
        /// Library: https://[tenant].sharepoint.com/sites/[parent web]/[library]
        /// Folder: https://[tenant].sharepoint.com/sites/[parent web]/[library]/[folder]
        /// List: https://[tenant].sharepoint.com/sites/[parent web]/lists/[list]
        /// Content Type: https://[tenant].sharepoint.com/sites/[parent web]/[library OR list diplayname]/[contenttype] *DOES NOT WORK with 2010
        /// List Item: https://[tenant].sharepoint.com/sites/[parent web]/lists/[list]/[listitemid]
        /// File: https://[tenant].sharepoint.com/sites/[parent web]/[library]/[file] OR 
        /// File: https://[tenant].sharepoint.com/sites/[parent web]/lists/[list]/attachments/[listitemid]/[file]</param>
        /// <returns>SPTargetObject with metadata depening on the type passed</returns>
        /// <exception cref="Exception">Thrown when exception occurs while processing.</exception>
        public static SPTargetObject GetTargetObject(string objectUrl)
        {
            // Bounds the retries of each query batch below; a throttled or failing request is
            // retried up to this many times before the exception surfaces.
            const int maxRetryCount = 10;

            // The query string is cut off before parsing, so ParseObjectUrl never sees a "?" and
            // queryParams stays null; the ID, RootFolder and View checks never run from here.
            var qPos = objectUrl.IndexOf("?", StringComparison.Ordinal);
            var urlBase = objectUrl;
            if (qPos >= 0)
            {
                urlBase = objectUrl.Substring(0, qPos);
            }

            var parsedUrl = ParseObjectUrl(urlBase, out var queryParams);

            // Resolves the web that actually contains the object, so the context below opens on
            // that web and not on the site collection root.
            var siteUrl = SPOUtility.GetContextInfo(parsedUrl).d.GetContextWebInformation.WebFullUrl;

            using (var clientContext = new miveRenClientContext(siteUrl, true))
            {
                var rootWeb = clientContext.Site.RootWeb;
                var webWeb = clientContext.Web;
                
                clientContext.Load(rootWeb, rw => rw.Id);
                clientContext.Load(webWeb, w => w.Id, w => w.Url, w => w.ParentWeb);
                clientContext.ExecuteQueryRetry(maxRetryCount);

                // Comparing ids rather than URLs decides whether the result gets a parent web; the
                // root web has none to attach.
                var isRootWeb = rootWeb.Id == webWeb.Id;

                var webService = new WebsService(siteUrl);
                var objectId = webService.GetObjectIdFromUrl(parsedUrl);
                // A folder outside any list is the web itself.
                if (objectId.IsFolder && objectId.LibraryId == Guid.Empty)
                {
                    return isRootWeb ? new SPTargetObject(parsedUrl, webWeb.Id, SPObjectType.Web) : new SPTargetObject(parsedUrl, webWeb.Id, SPObjectType.Web, webWeb.ParentWebToTargetObject());
                }

                if (objectId.IsFolder && !objectId.IsListItem && objectId.LibraryId != Guid.Empty)
                {
                    return new SPTargetObject(parsedUrl, objectId.LibraryId, SPObjectType.DocumentLibrary, webWeb.ToTargetObject());
                }

                // A folder that is also a list item can be a document set; its content type is
                // needed to tell the two apart.
                if (objectId.IsFolder && objectId.IsListItem && objectId.LibraryId != Guid.Empty)
                {
                    var listItem = webWeb.Lists.GetById(objectId.LibraryId).GetItemById(objectId.ListItemId);
                    var contentType = listItem.ContentType;

                    clientContext.Load(contentType, ct => ct.Id);
                    // UniqueId is read rather than the integer item id, so the returned object
                    // carries the item's GUID.
                    clientContext.Load(listItem, x => x["UniqueId"]);
                    clientContext.ExecuteQueryRetry(maxRetryCount);

                    // Matches any content type derived from the built-in Document Set, not only
                    // the exact one.
                    if (ContentTypeUtility.IsChildOf(contentType.Id.StringValue, BuiltInContentTypeId.DocumentSet))
                    {
                        return new SPTargetObject(parsedUrl, (Guid)listItem["UniqueId"], SPObjectType.DocumentSet, webWeb.ToTargetObject());
                    }

                    return new SPTargetObject(parsedUrl, (Guid)listItem["UniqueId"], SPObjectType.Folder, webWeb.ToTargetObject());
                }

                if (objectId.IsFile && objectId.IsListItem && objectId.LibraryId != Guid.Empty)
                {
                    // load the list item via its id
                    var item = webWeb.Lists.GetById(objectId.LibraryId).GetItemById(objectId.ListItemId);
                    clientContext.Load(item, x => x["UniqueId"]);
                    clientContext.ExecuteQueryRetry(maxRetryCount);

                    return new SPTargetObject(parsedUrl, (Guid)item["UniqueId"], SPObjectType.File, webWeb.ToTargetObject());
                }
            }

            // Reached for any object id that matches none of the cases above, including files
            // outside a library; callers must check for the empty object rather than null.
            return SPTargetObject.EmptyObject;
        }

        public static void TryAddToTargetObjectMap(this ConcurrentDictionary<string, SPTargetObject> targetObjectMap, string path, SPTargetObject targetObject)
        {
            // Trailing slashes and backslashes are stripped so that ".../lib/" and ".../lib" share
            // one key; TryAdd keeps the first value stored for a key and ignores later ones.
            var trimmedPath = path.TrimEnd(new[] { '/', '\\' });
            targetObjectMap.TryAdd(trimmedPath, targetObject);
        }

        /// <summary>
        /// Parses Object Url to gain internal information about the resource            
        /// </summary>
        /// <param name="url">Object Url consisting of a path and query string</param>
        /// <param name="queryParams">Query parameters from the given url transformed to a NameValueCollection</param>
        /// <returns>Object Url without a query string</returns>
        /// <exception cref="ArgumentException">Thrown when valid query string parameters are missing</exception>
        private static string ParseObjectUrl(string url, out NameValueCollection queryParams)
        {
            string parsedUrl = url;
            string queryString = Empty;
            queryParams = null;

            // check for proper input
            if (url.EndsWith("/"))
            {
                // This trim applies only when there is no query string; when "?" is present,
                // parsedUrl is rebuilt from the untrimmed url below.
                parsedUrl = url.TrimEnd('/');
            }
            if (url.Contains("?"))
            {
                int indexOfQMark = url.IndexOf("?");
                parsedUrl = url.Substring(0, indexOfQMark);
                queryString = url.Substring(indexOfQMark + 1);
                queryParams = System.Web.HttpUtility.ParseQueryString(queryString);
                ValidateQueryString(queryParams);
            }

            return parsedUrl;
        }

        /// <summary>
        /// Validates query string of the url
        /// </summary>
        /// <param name="queryParams">Query parameters from the given url transformed to a NameValueCollection</param>
        /// <exception cref="ArgumentException">Thrown when valid query string parameters are missing</exception>
        private static void ValidateQueryString(NameValueCollection queryParams)
        {
            StringCollection expectedKeys = new StringCollection();
            // Keys are compared in lower case, so "Id", "id" and "ID" are all accepted.
            expectedKeys.Add("ID".ToLower());
            expectedKeys.Add("RootFolder".ToLower());
            expectedKeys.Add("FolderCTID".ToLower());
            expectedKeys.Add("View".ToLower());
            bool idKeyPresent = false;
            bool rootFolderKeyPresnet = false;

            Console.WriteLine();
            foreach (string key in queryParams.AllKeys)
            {
                // Any key outside the four expected ones rejects the whole URL, even when ID or
                // RootFolder is also present.
                if (!expectedKeys.Contains(key.ToLower()))
                {
                    throw new ArgumentException("Invalid argument in passed query string");
                }

                if (key.Equals("id", StringComparison.OrdinalIgnoreCase))
                {
                    idKeyPresent = true;

                    if (queryParams[key].Equals(Empty))
                    {
                        throw new ArgumentException($"Query string parameter \"{key}\" can not be empty.");
                    }
                }

                if (key.Equals("rootfolder", StringComparison.OrdinalIgnoreCase))
                {
                    rootFolderKeyPresnet = true;

                    if (queryParams[key].Equals(Empty))
                    {
                        throw new ArgumentException($"Query string parameter \"{key}\" can not be empty.");
                    }
                }
            }
            Console.WriteLine();

            // FolderCTID and View alone are not enough; at least one of ID or RootFolder must name
            // the object.
            if (!(idKeyPresent || rootFolderKeyPresnet))
            {
                throw new ArgumentException("Query string must have at least one parameter from these: ID and RootFolder");
            }
        }
    }
}
