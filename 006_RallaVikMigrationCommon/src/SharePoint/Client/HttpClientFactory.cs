/*
 * Wraps the sign-in library's factory for a target's token cache and offers client creation as a
 * task.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace RallaVik.Migration.Common.SharePoint.Client
{
    /// <summary>
    /// The sign-in library's HttpClientFactory for the target's token cache.
    /// </summary>
    public class HttpClientFactory
    {
        private readonly RallaVik.Solutions.Provisioning.Auth.HttpClientFactory _factory;

        public HttpClientFactory(SPTarget target)
        {
            _factory = new RallaVik.Solutions.Provisioning.Auth.HttpClientFactory(target.TokenCachePath);
        }

        /// <summary>
        /// Runs the synchronous CreateSharePointClient on the thread pool, so callers can await it
        /// without blocking their own thread.
        /// </summary>
        public Task<HttpClient> CreateSharePointClientAsync(string url)
        {
            return Task.Run(() => _factory.CreateSharePointClient(url));
        }
    }
}
