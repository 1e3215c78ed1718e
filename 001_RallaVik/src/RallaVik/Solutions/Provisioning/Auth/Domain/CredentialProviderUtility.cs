/*
 * Sets up, once per process, the user agent and the credential prompt providers used for
 * SharePoint and AAD sign-in. It also keeps the shared AAD provider and JoinableTaskContext that
 * AuthenticationManager and HttpClientFactory rely on. Callers run InitDefaults before each client
 * is made.
 */
using RallaVik.SharePoint.WebServices.Core;
using Microsoft.Identity.Client;
using Microsoft.VisualStudio.Threading;
using System;
using System.IO;

namespace RallaVik.Solutions.Provisioning.Auth.Domain
{
    public static class CredentialProviderUtility
    {
        public static string DefaultUserAgent { get; } = $"ISV|RallaVik|MIVEREN/{typeof(CredentialProviderUtility).Assembly.GetName().Version}";

        private static bool s_initialised;

        public static MIVERENAadProvider AadProvider { get; private set; }

        public static JoinableTaskContext JoinableTaskContext { get; set; }

        static CredentialProviderUtility()
        {
            JoinableTaskContext = new JoinableTaskContext();
        }

        public static void InitDefaults(string tokenCachePath)
        {
            // Runs on every call, before the guard. A new path gets its directory, but the
            // providers keep the path from the first call.
            Directory.CreateDirectory(tokenCachePath);

            if (s_initialised) return;

            ServiceManager.DefaultUserAgent = DefaultUserAgent;

            RegisterCredentialPromptProviders(tokenCachePath);

            // The flag is set only after registration returns, so a registration that throws is
            // tried again on the next call.
            s_initialised = true;
        }

        public static void RegisterCredentialPromptProviders(string tokenCachePath)
        {
            // A null registry or a missing key both lead to registration; providers that already
            // exist are left in place.
            if (CredentialProviders.RegisteredCredentialPromptProviders?.ContainsKey(PromptTypes.Credentials) != true)
            {
                CredentialProviders.RegisterCredentialPromptProvider(PromptTypes.Credentials, new CredentialPrompt());
            }

            if (CredentialProviders.RegisteredCredentialPromptProviders?.ContainsKey(PromptTypes.Claims) != true)
            {
                CredentialProviders.RegisterCredentialPromptProvider(PromptTypes.Claims, new ClaimsWebPrompt(), new WindowsCookieProvider());
            }

            if (CredentialProviders.RegisteredCredentialPromptProviders?.ContainsKey(PromptTypes.ActiveDirectory) != true)
            {
                // AadProvider is assigned only here, so it stays null if an ActiveDirectory
                // provider was already registered. The task factory is read once, at this point.
                AadProvider = new MIVERENAadProvider(tokenCachePath, JoinableTaskContext.Factory);
                CredentialProviders.RegisterCredentialPromptProvider(PromptTypes.ActiveDirectory, AadProvider);
            }
        }
    }
}
