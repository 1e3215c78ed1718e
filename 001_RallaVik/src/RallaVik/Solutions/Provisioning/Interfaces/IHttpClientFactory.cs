using System.Net.Http;
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    /// <summary>
    /// Class IHttpClientFactory. The interface that public members exposed from outer world
    /// to retrieve HttpClient to use Graph API
    /// </summary>
    [ComImport()]
    [Guid("3093BFEC-F746-425A-A7D0-3832C4F83F2B")]
    public interface IHttpClientFactory
    {
        /// <summary>
        /// Opens cached token and do graph api client by reading the token
        /// </summary>
        /// <param name="url">SharePoint url</param>
        /// <returns>Configure and return the <see cref="HttpClient"/></returns>
        HttpClient CreateGraphClient(string url);

        /// <summary>
        /// Opens cached token and do SharePoint api client by reading the token
        /// </summary>
        /// <param name="url">SharePoint url</param>
        /// <returns>Configure and return the <see cref="HttpClient"/></returns>
        HttpClient CreateSharePointClient(string url);
    }

}
