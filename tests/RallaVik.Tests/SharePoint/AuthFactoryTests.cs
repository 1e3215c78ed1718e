/*
 * Checks the authentication factories and SPOUtility against the loopback server that
 * SharePointStandIn runs. Each test makes its own site collection, whose argument becomes the web
 * title. It then reads that title back through CSOM or the REST endpoint, or checks that a change
 * made in one context is visible from a later one. SPOUtility is checked on URL classification and
 * tenant lookup.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Microsoft.SharePoint.Client;
using RallaVik.Solutions.Provisioning.Auth;
using RallaVik.Solutions.Provisioning.Auth.Domain;
using Xunit;

namespace RallaVik.Tests.SharePoint
{
    public class AuthFactoryTests
    {
        /// <summary>
        /// The same token cache path that FieldUpdateTests uses.
        /// </summary>
        private static readonly string s_tokenCache = Path.Combine(Path.GetTempPath(), "rallavik-tests-tokens");

        [Fact]
        public void ClientContextFactory_ReadsTheWebTitleTheStandInHolds()
        {
            var siteUrl = SharePointStandIn.NewSiteCollection("Projects");

            using (var context = new ClientContextFactory(s_tokenCache).CreateClient(siteUrl))
            {
                // Only Title is loaded, which is all the assertion reads.
                context.Load(context.Web, w => w.Title);
                context.ExecuteQuery();

                Assert.Equal("Projects", context.Web.Title);
            }
        }

        [Fact]
        public void ClientContextFactory_AChangeMadeInOneContextIsReadFromTheNext()
        {
            var siteUrl = SharePointStandIn.NewSiteCollection("Clients");
            var factory = new ClientContextFactory(s_tokenCache);

            using (var context = factory.CreateClient(siteUrl))
            {
                context.Web.Lists.Add(new ListCreationInformation { Title = "Contracts", TemplateType = (int)ListTemplateType.DocumentLibrary });
                context.ExecuteQuery();
                var list = context.Web.Lists.GetByTitle("Contracts");
                // DefaultValue is set through the text field type, so the generic field is cast
                // first.
                var textField = list.Context.CastTo<FieldText>(list.Fields.GetByInternalNameOrTitle("Title"));
                textField.DefaultValue = "Draft";
                textField.Update();
                context.ExecuteQuery();
            }

            // A second context from the same factory is expected to see the earlier change, so the
            // change must have been stored on the server side.
            using (var context = factory.CreateClient(siteUrl))
            {
                var list = context.Web.Lists.GetByTitle("Contracts");
                var field = list.Fields.GetByInternalNameOrTitle("Title");
                context.Load(field);
                context.ExecuteQuery();

                Assert.Equal("Draft", field.DefaultValue);
            }
        }

        [Fact]
        public async Task HttpClientFactory_SharePointClientGetsAnAnswerFromTheLoopbackServer()
        {
            var siteUrl = SharePointStandIn.NewSiteCollection("Answers");

            using (var client = new HttpClientFactory(s_tokenCache).CreateSharePointClient(siteUrl))
            {
                // The relative path is expected to resolve under the site URL, and to return that
                // site's web as JSON that includes its Title.
                var response = await client.GetAsync("_api/web");

                Assert.True(response.IsSuccessStatusCode);
                Assert.Contains("\"Title\":\"Answers\"", await response.Content.ReadAsStringAsync());
            }
        }

        [Fact]
        public async Task SPOUtility_TellsOnlineAndOneDriveUrlsFromTheStandInsAndFindsItsTenant()
        {
            var siteUrl = SharePointStandIn.NewSiteCollection("Tenant");

            // sharepoint.com hosts count as Online, while the loopback site URL does not.
            Assert.True(SPOUtility.IsSharePointOnline("https://contoso.sharepoint.com/sites/a"));
            Assert.False(SPOUtility.IsSharePointOnline(siteUrl));
            // A "-my" host under sharepoint.us counts as OneDrive and reports the US Government
            // cloud. A sharepoint.com /sites/ URL does not count as OneDrive.
            Assert.True(SPOUtility.IsOneDrive("https://contoso-my.sharepoint.us/personal/a", out var cloud));
            Assert.Equal(AzureCloudInstance.AzureUsGovernment, cloud);
            Assert.False(SPOUtility.IsOneDrive("https://contoso.sharepoint.com/sites/a"));

            // Tenant lookup is expected to succeed for the loopback site URL.
            Assert.True(await SPOUtility.TenantExistsAsync(siteUrl));
        }
    }
}
