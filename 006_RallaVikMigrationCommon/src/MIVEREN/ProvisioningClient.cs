using System;
using System.IO;
using System.Reflection;
using RallaVik.Solutions.Provisioning.Interfaces;
using RallaVik.Solutions.Provisioning.Utilities.Domain;

namespace RallaVik.Migration.Common.MIVEREN
{
    /// <summary>
    /// Finds and creates the RallaVik Provisioner's engine the way its console does: through its
    /// ProgID, or by that type name from its assembly where there is no COM registration.
    /// </summary>
    public static class ProvisioningClient
    {
        private const string ProgId = "RallaVik.Solutions.Provisioning.Shared.ProvisioningClient";

        public static bool TryGetClientType(out Type clientType)
        {
            try
            {
                clientType = Type.GetTypeFromProgID(ProgId) ?? Type.GetType(ProgId + ", RallaVik.Solutions.Provisioning.Shared");
            }
            catch (Exception)
            {
                clientType = Type.GetType(ProgId + ", RallaVik.Solutions.Provisioning.Shared");
            }

            return clientType != null;
        }

        /// <summary>
        /// An engine that signs in with the target's token cache.
        /// </summary>
        public static IProvisioningClient GetClient(IMigrationTarget target)
        {
            if (!TryGetClientType(out var clientType))
            {
                throw new MigrationException("RallaVik Provisioner is not installed.");
            }

            return (IProvisioningClient)Activator.CreateInstance(clientType,
                new ClientContextFactory(target),
                new RallaVik.Solutions.Provisioning.Auth.HttpClientFactory(target.TokenCachePath),
                new ProvisioningSettings { SourceFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) });
        }
    }
}
