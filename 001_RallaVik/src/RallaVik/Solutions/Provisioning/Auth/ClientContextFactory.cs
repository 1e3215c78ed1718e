using RallaVik.Solutions.Provisioning.Auth.Domain;
using RallaVik.Solutions.Provisioning.Interfaces;
using Microsoft.SharePoint.Client;
using System;

namespace RallaVik.Solutions.Provisioning.Auth
{
    /// <summary>
    /// Class ClientContextFactory. The class that public members exposed from outer world
    /// to retrieve ClietnContext to connect SharePoint Client Side Object Model
    /// </summary>
    /// <seealso cref="IClientContextFactory" />
    [Serializable]
    public class ClientContextFactory : IClientContextFactory
    {
        /// <summary>
        /// Directory of the cached tokens
        /// </summary>
        public string TokenCacheDirectory { get; private set; }

        /// <summary>
        /// Creates the factory for the given token cache directory
        /// </summary>
        /// <param name="tokenCachePath">Cached token path</param>
        public ClientContextFactory(string tokenCachePath)
        {
            // The path is not checked here; InitDefaults later creates the directory, so it must
            // be a usable directory path.
            TokenCacheDirectory = tokenCachePath;
        }

        /// <summary>
        /// Opens cached token and do client context by reading the token
        /// </summary>
        /// <param name="url">SharePoint url</param>
        /// <returns>Configure and return the <see cref="ClientContext"/></returns>
        public ClientContext CreateClient(string url)
        {
            // Sets CredentialPrompt as default
            CredentialProviderUtility.InitDefaults(TokenCacheDirectory);
            // InitDefaults runs first on every call so the cache directory exists and the
            // credential prompts are registered before the context is built; after the first call
            // it only ensures the directory.
            MIVERENClientContext clientContext = new MIVERENClientContext(url);
            // Lets the context obtain and refresh the request digest that SharePoint requires on
            // write requests.
            clientContext.FormDigestHandlingEnabled = true;

            return clientContext;
        }
    }
}
