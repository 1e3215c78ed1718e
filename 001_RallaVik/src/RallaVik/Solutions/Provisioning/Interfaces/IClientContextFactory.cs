using Microsoft.SharePoint.Client;
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    /// <summary>
    /// Class IClientContextFactory. The interface that public members exposed from outer world
    /// to retrieve ClietnContext to connect SharePoint Client Side Object Model
    /// </summary>
    [ComImport()]
    [Guid("9339648D-154C-4493-8A0F-BCD31BF5C02C")]
    public interface IClientContextFactory
    {
        /// <summary>
        /// Opens cached token and do client context by reading the token
        /// </summary>
        /// <param name="url">SharePoint url</param>
        /// <returns>Configure and return the <see cref="ClientContext"/></returns>
        ClientContext CreateClient(string url);
    }

}
