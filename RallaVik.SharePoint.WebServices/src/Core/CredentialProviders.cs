using System;
using System.Collections.Generic;
using System.Net;

namespace RallaVik.SharePoint.WebServices.Core
{
    public enum PromptTypes
    {
        Credentials,
        Claims,
        ActiveDirectory
    }

    /// <summary>
    /// Something that can obtain credentials for a server when the current ones are refused.
    /// </summary>
    public interface ICredentialPromptProvider
    {
        ICredentials GetCredentials(Uri url);
    }

    /// <summary>
    /// Keeps the cookies of a claims (forms) sign-in for the server.
    /// </summary>
    public interface ICookieProvider
    {
        CookieContainer GetCookies(Uri url);
    }

    /// <summary>
    /// The prompt providers that the library turns to, one per kind of sign-in.
    /// </summary>
    public static class CredentialProviders
    {
        private static readonly object s_lock = new object();
        private static Dictionary<PromptTypes, ICookieProvider> s_cookieProviders;

        /// <summary>Null until the first provider is registered.</summary>
        public static Dictionary<PromptTypes, ICredentialPromptProvider> RegisteredCredentialPromptProviders { get; private set; }

        public static void RegisterCredentialPromptProvider(PromptTypes promptType, ICredentialPromptProvider provider)
        {
            RegisterCredentialPromptProvider(promptType, provider, null);
        }

        public static void RegisterCredentialPromptProvider(PromptTypes promptType, ICredentialPromptProvider provider, ICookieProvider cookieProvider)
        {
            lock (s_lock)
            {
                var providers = RegisteredCredentialPromptProviders ?? new Dictionary<PromptTypes, ICredentialPromptProvider>();
                providers[promptType] = provider;
                RegisteredCredentialPromptProviders = providers;

                if (cookieProvider != null)
                {
                    s_cookieProviders = s_cookieProviders ?? new Dictionary<PromptTypes, ICookieProvider>();
                    s_cookieProviders[promptType] = cookieProvider;
                }
            }
        }

        /// <summary>The credentials that the registered provider gives for the URL (Windows sign-in by default).</summary>
        internal static ICredentials GetCredentials(Uri url)
        {
            return Get<ICredentialPromptProvider>(PromptTypes.Credentials)?.GetCredentials(url) ?? CredentialCache.DefaultNetworkCredentials;
        }

        internal static CookieContainer GetCookies(Uri url)
        {
            ICookieProvider cookieProvider = null;
            s_cookieProviders?.TryGetValue(PromptTypes.Claims, out cookieProvider);
            return cookieProvider?.GetCookies(url) ?? new CookieContainer();
        }

        internal static T Get<T>(PromptTypes promptType) where T : class
        {
            ICredentialPromptProvider provider = null;
            RegisteredCredentialPromptProviders?.TryGetValue(promptType, out provider);
            return provider as T;
        }
    }

    /// <summary>
    /// Windows (NTLM or Kerberos) sign-in: the signed-in account's own credentials.
    /// </summary>
    public class CredentialPrompt : ICredentialPromptProvider
    {
        public ICredentials GetCredentials(Uri url)
        {
            return CredentialCache.DefaultNetworkCredentials;
        }
    }

    /// <summary>
    /// Claims (forms) sign-in. The sign-in page is a browser window, which is not offered here, so
    /// the account's own credentials are sent and the cookies come from the cookie provider.
    /// </summary>
    public class ClaimsWebPrompt : ICredentialPromptProvider
    {
        public ICredentials GetCredentials(Uri url)
        {
            return CredentialCache.DefaultNetworkCredentials;
        }
    }

    /// <summary>
    /// Holds the sign-in cookies per server for the life of the process.
    /// </summary>
    public class WindowsCookieProvider : ICookieProvider
    {
        private readonly Dictionary<string, CookieContainer> _cookies = new Dictionary<string, CookieContainer>(StringComparer.OrdinalIgnoreCase);

        public CookieContainer GetCookies(Uri url)
        {
            lock (_cookies)
            {
                CookieContainer container;
                if (!_cookies.TryGetValue(url.Host, out container))
                {
                    container = new CookieContainer();
                    _cookies[url.Host] = container;
                }
                return container;
            }
        }
    }
}
