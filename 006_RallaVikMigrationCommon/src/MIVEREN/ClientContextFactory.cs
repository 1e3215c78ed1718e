/*
 * Serializable factory that creates miveRenClientContext instances for a given URL. It takes the
 * token cache path from the migration target and uses it to initialise the static
 * CredentialProviderUtility defaults. Deserialization does not run the constructor, so the
 * OnDeserialized hook repeats that setup on the copy before any client is created.
 */
using System;
using System.Runtime.Serialization;
using RallaVik.Solutions.Provisioning.Auth.Domain;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.SharePoint.WebServices.Core;
using Microsoft.SharePoint.Client;

namespace RallaVik.Migration.Common.MIVEREN
{
    [Serializable]
    public class ClientContextFactory : IClientContextFactory
    {
        public string TokenCachePath { get; set; }

        public ClientContextFactory(IMigrationTarget target)
        {
            TokenCachePath = target.TokenCachePath;
            CredentialProviderUtility.InitDefaults(TokenCachePath);
        }

        [OnDeserialized]
        void Init(StreamingContext context)
        {
            // A new JoinableTaskContext is assigned before InitDefaults, matching the setup order
            // of a fresh process.
            CredentialProviderUtility.JoinableTaskContext = new Microsoft.VisualStudio.Threading.JoinableTaskContext();
            CredentialProviderUtility.InitDefaults(TokenCachePath);
        }

        public ClientContext CreateClient(string url)
        {
            return new miveRenClientContext(url, true);
        }
    }
}
