/*
 * Opens a client context one level above the given URL and applies field updates to the named list
 * in that web, throwing if the list is not found. A new context factory that uses the token cache
 * directory is built on each call.
 */
using System;
using Microsoft.SharePoint.Client;
using RallaVik.Solutions.Provisioning.Auth;
using RallaVik.Solutions.Provisioning.Console.Domain.Custom;
using RallaVik.Solutions.Provisioning.Utilities.Domain.Paths;

namespace RallaVik.Solutions.Provisioning.Console.Helpers
{
    public static class CsomHelper
    {
        private static ClientContextFactory GetClientContextFactory()
        {
            return new ClientContextFactory(FilePaths.TokenCacheDirectory());
        }

        public static void UpdateList(string url, string name, FieldUpdates fieldUpdates)
        {
            // Drops the last path segment and ignores a trailing slash, e.g. sites/abc/lib/ gives
            // sites/abc.
            var libraryUrl = url.Substring(0, url.TrimEnd('/').LastIndexOf('/'));

            using (var clientContext = GetClientContextFactory().CreateClient(libraryUrl))
            {
                if (!clientContext.TryGetList(name, out var list))
                {
                    throw new ArgumentException($"Unable to update list / library, as the web '{libraryUrl}' does not contain the list '{name}'.");
                }

                clientContext.UpdateList(list, fieldUpdates);
            }
        }
    }
}
