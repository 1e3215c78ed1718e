using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RallaVik.SharePoint.WebServices.Core;
using PnP.Framework.Entities;
using RallaVik.Migration.Common.SharePoint.Client;
using Microsoft.SharePoint.Client;

namespace RallaVik.Migration.Common.SharePoint.Provisioning.Actions
{
    public class ProvisionLibraryAction : IProvisionAction
    {
        public async Task<ProvisionActionResult> ExecuteAsync(SPTarget target, SPTargetObject parentTargetObject, IProvisionObject provisionObject)
        {
            // No type check here, unlike the other actions: a non-library object gives a null
            // reference at Properties.
            IProvisionLibrary provisionLibrary = provisionObject as IProvisionLibrary;

            var parentWeb = ((miveRenClientContext)parentTargetObject.ClientContext).Web;
            // Properties holding an SPObjectProperty marker are replaced with resolved values
            // before creation; other values stay untouched.
            provisionLibrary.Properties.ForEach(p =>
            {
                object val = p.Value;
                if (val is SPObjectProperty)
                {
                    SPObjectProperty propResolver = (SPObjectProperty)val;
                    switch (propResolver)
                    {
                        case SPObjectProperty.ParentWebTitle:
                        {
                            // Title was never loaded on parentWeb here, so reading it relies on
                            // the context having fetched it before.
                            p.Value = parentWeb.Title;
                            }
                            break;
                    }
                }
            });

            string targetFQN = SPUtility.CombineUrl(parentTargetObject.ObjectPath, provisionLibrary.Name);
            // The context is opened on the library path itself, not the parent web URL.
            using (var context = new miveRenClientContext(targetFQN))
            {
                ListCreationInformation lci = new ListCreationInformation();
                lci.Title = provisionLibrary.Title;
                lci.TemplateFeatureId = new Guid(provisionLibrary.TemplateFeatureId);
                lci.TemplateType = provisionLibrary.TemplateType;
                lci.QuickLaunchOption = provisionLibrary.OnQuickLaunch ? QuickLaunchOptions.On : QuickLaunchOptions.Off;
                lci.Url = provisionLibrary.Url;

                var list = context.Web.Lists.Add(lci);
                // Setting and updating the title is queued with the Add, so one round trip creates
                // and renames the list.
                if (!string.IsNullOrEmpty(provisionLibrary.Title))
                {
                    // title var wasn't getting set with current PnP version. So we need to set it after creation.
                    list.Title = provisionLibrary.Title;
                    list.Update();
                }

                await context.ExecuteQueryRetryAsync();
                // DefaultViewUrl and Id are read after the query, so they reflect the created
                // list.
                return new ProvisionActionResult(new SPTargetObject(list.DefaultViewUrl, list.Id, provisionObject.TargetType, parentTargetObject));
            }
        }
    }
}
