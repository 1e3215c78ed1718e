using RallaVik.SharePoint.WebServices.Core;
using System;
using System.Linq;
using static System.String;

namespace RallaVik.Migration.Common.SharePoint.Utilities
{
    /// <summary>
    /// Thin helpers for string-level URL work; most of them assume an absolute URL, because they
    /// construct a Uri.
    /// </summary>
    public static class UrlUtility
    {
        /// <summary>
        /// Checks if the passed path is a SharePoint Online path
        /// </summary>
        /// <param name="path">The path you want to check</param>
        /// <returns>True if it's SharePoint Online</returns>
        public static bool IsSharePointOnline(string path)
        {
            return global::RallaVik.SharePoint.WebServices.Core.UrlUtility.IsSharePointOnline(path);
        }

        /// <summary>
        /// Gets the parent of the specified URL string.
        /// </summary>
        /// <param name="path">URL for which to retrieve the parent</param>
        /// <returns>If the passed path has no path segments, it returns null, otherwise it returns the parent path of the current path</returns>
        public static string GetParentUrl(string path)
        {
            path = path.TrimEnd('/');

            var pathUrl = new Uri(path);
            if (pathUrl.Segments.Count() > 1)
            {
                return path.Substring(0, path.LastIndexOf('/')).TrimEnd('/');
            }

            return null;
        }

        /// <summary>
        /// Gets the last segment of the specified URL string.
        /// </summary>
        /// <param name="path">URL for which to retrieve the last segment</param>
        /// <returns>Last segment of the URL string.</returns>
        public static string GetLastSegment(string path)
        {
            path = path.TrimEnd('/');
            // With no "/" present, LastIndexOf gives -1 and Substring throws; callers must pass a
            // path with at least one slash.
            return path.Substring(path.LastIndexOf('/')).TrimStart('/');
        }

        /// <summary>
        /// Gets the Web Application URL based on the URL passed by the user.
        /// </summary>
        /// <param name="path">Full URL to a site or resource in a site</param>
        /// <returns>https://[tenant].sharepoint.com. Removes trailing slash.</returns>
        public static string GetServerUrl(string path)
        {
            var uri = new Uri(path);
            var webApplicationUrl = uri.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped).TrimEnd('/');

            return webApplicationUrl;
        }

        /// <summary>
        /// Decodes the SharePoint URL. Replaces + sign with %2B
        /// </summary>
        /// <param name="url">URL you want to decode</param>
        /// <returns>The decoded string</returns>
        public static string DecodeUrl(string url)
        {
            // HttpUtility.UrlDecode turns "+" into a space; escaping it first keeps a literal
            // plus, so "a+b%20c" decodes to "a+b c".
            return System.Web.HttpUtility.UrlDecode(url.Replace("+", "%2B"));
        }

        /// <summary>
        /// Makes a full URL out of base web and targets server-relative URl
        /// </summary>
        /// <param name="basePath">Some valid URL path</param>
        /// <param name="serverRelativePath">Some valid server-relative URL</param>
        /// <returns>A full URL out of base URL and relative URL</returns>
        /// <remarks>Given http://example.com/whatever/url1/url2 and /pages/default.aspx, the method will return http://example.com/pages/default.aspx</remarks>
        public static string MakeFullUrl(string basePath, string serverRelativePath)
        {
            var uri = new Uri(basePath);
            // Any path in basePath is dropped; only the scheme, host and port are kept.
            return uri.GetLeftPart(UriPartial.Authority) + "/" + serverRelativePath.Trim('/');
        }

        /// <summary>
        /// Removes the server path from the URL - usefull for turning urls to server-relative
        /// </summary>
        /// <returns>URL without server route - server relative URL</returns>
        /// <remarks>Given someserver.net/documents/Forms, the method should return just the URL /documents/Forms.</remarks>
        public static string MakeServerRelativeUrl(string fullUrl)
        {
            var uri = new Uri(fullUrl);
            string serverUrl = uri.GetLeftPart(UriPartial.Authority);
            return fullUrl.Substring(serverUrl.Length);
        }
    }
}
