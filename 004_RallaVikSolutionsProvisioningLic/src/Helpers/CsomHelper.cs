using Microsoft.SharePoint.Client;
using RallaVik.Solutions.Provisioning.Interfaces;

namespace RallaVik.Solutions.Provisioning.LicenceCheck.Helpers
{
    /// <summary>
    /// SharePoint reads for the licence check, through the caller's client context factory.
    /// </summary>
    public class CsomHelper
    {
        private readonly IClientContextFactory _clientContextFactory;

        public CsomHelper(IClientContextFactory clientContextFactory)
        {
            _clientContextFactory = clientContextFactory;
        }

        /// <summary>
        /// The login name of the signed-in user; needs network access and valid credentials for the site.
        /// </summary>
        public string GetLoginName(string url)
        {
            using (ClientContext clientContext = _clientContextFactory.CreateClient(url))
            {
                clientContext.Load(clientContext.Web, x => x.CurrentUser);
                clientContext.ExecuteQuery();
                return clientContext.Web.CurrentUser.LoginName;
            }
        }
    }
}
