/*
 * Forwards the SharePoint Online test of a URL to SPOUtility and returns its answer unchanged.
 */
using RallaVik.Solutions.Provisioning.Auth.Domain;

namespace RallaVik.Solutions.Provisioning.LicenceCheck.Helpers
{
    public static class MiverenServiceUtility
    {
        public static bool IsSharePointOnline(string url)
        {
            return SPOUtility.IsSharePointOnline(url);
        }
    }
}
