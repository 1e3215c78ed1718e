/*
 * Registers a package and option for the site collection that contains the parent web. The root
 * web's URL is looked up over a client context, decoded, cleaned of invalid path characters and
 * sent to the provisioning client for the target. The synchronous calls run inside Task.Run so
 * ExecuteAsync can be awaited, and any exception, including the missing-WebUrl one, surfaces when
 * the returned task is awaited.
 */
using System.Threading.Tasks;
using RallaVik.Migration.Common.MIVEREN;
using RallaVik.Migration.Common.SharePoint.Utilities;
using RallaVik.Migration.Common.Utilities;
using RallaVik.SharePoint.WebServices.Core;
using UrlUtility = RallaVik.Migration.Common.SharePoint.Utilities.UrlUtility;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Actions
{
    public class MiverenAddToSiteCollectionAction : ILinkedProvisionAction
    {
        private readonly string _packageKey;
        private readonly string _optionKey;

        public MiverenAddToSiteCollectionAction(string packageKey, string optionKey)
        {
            _packageKey = packageKey;
            _optionKey = optionKey;
        }

        public async Task ExecuteAsync(SPTarget target, SPTargetObject parentTargetObject)
        {
            await Task.Run(() =>
            {
                string parentWebUrl = parentTargetObject.WebUrl;
                if (string.IsNullOrWhiteSpace(parentWebUrl))
                {
                    throw new MigrationException("MiverenAddToSiteCollectionAction: Unable to get parent WebUrl.");
                }

                // The parent may be a subsite, so the site collection root's URL is fetched rather
                // than using parentWebUrl directly.
                string siteCollectionUrl = GetSiteCollectionUrl(parentWebUrl);

                AddToSiteCollection addToSiteCollection = new AddToSiteCollection
                {
                    Url = PathUtility.StripInvalidPathChars(UrlUtility.DecodeUrl(siteCollectionUrl)),
                    PackageKey = _packageKey,
                    OptionKey = _optionKey
                };

                ProvisioningClient.GetClient(target).AddToSiteCollection(addToSiteCollection);
            });
        }

        private string GetSiteCollectionUrl(string webUrl)
        {
            using (var context = new miveRenClientContext(webUrl, true))
            {
                var rootWeb = context.Site.RootWeb;
                // Only the Url property is requested, and ExecuteQuery must run before rootWeb.Url
                // can be read.
                context.Load(rootWeb, rw => rw.Url);
                context.ExecuteQuery();

                return rootWeb.Url;
            }
        }

    }
}
