/*
 * Sets up the base AadProvider with a fixed client id and the OAuth out-of-band redirect URI. The
 * token cache path and task factory come from CredentialProviderUtility.
 */
using Microsoft.VisualStudio.Threading;
using RallaVik.SharePoint.WebServices.Core;
using System;

namespace RallaVik.Solutions.Provisioning.Auth.Domain
{
    public class MIVERENAadProvider : AadProvider
    {
        public const string DefaultRedirectUri = "urn:ietf:wg:oauth:2.0:oob";
        public const string OfficeClientId = "00000000-0000-0000-0000-000000000000";

        public MIVERENAadProvider(string tokenCachePath, JoinableTaskFactory joinableTaskFactory)
            : base(OfficeClientId, new Uri(DefaultRedirectUri), tokenCachePath, joinableTaskFactory)
        {
        }
    }
}
