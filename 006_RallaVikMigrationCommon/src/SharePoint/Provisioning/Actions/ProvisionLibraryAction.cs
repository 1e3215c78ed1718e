/*
 * Creates or reuses a library in the parent web and returns a target object for its root folder.
 * The parent web's title and lists are loaded first, and property values marked
 * SPObjectProperty.WebTitle are replaced by that title. A case-insensitive title match then picks
 * an existing list, and only when none matches is a new one built from the provision object's
 * settings. A second query loads the list's Id and root folder URL and sends any pending creation
 * in the same round trip.
 */
using System;
using System.Linq;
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
            IProvisionLibrary provisionLibrary = provisionObject as IProvisionLibrary;

            // The context is opened on the parent web, where the library is created.
            using (var context = new miveRenClientContext(parentTargetObject.WebUrl, true))
            {
                var parentWeb = context.Web;
                context.Load(parentWeb, w => w.Title);
                // Lists are loaded so the title search below runs over the fetched collection
                // without another request.
                context.Load(parentWeb.Lists);
                await context.ExecuteQueryRetryAsync();

                // Title must already be loaded by the query above; only the WebTitle placeholder
                // is resolved, and all other values are left as they are.
                provisionLibrary.Properties.ForEach(p =>
                {
                    object val = p.Value;
                    if (val is SPObjectProperty)
                    {
                        SPObjectProperty propResolver = (SPObjectProperty)val;
                        switch (propResolver)
                        {
                            case SPObjectProperty.WebTitle:
                            {
                                p.Value = parentWeb.Title;
                            }
                            break;
                        }
                    }
                });

                // An existing library of that title is reused, as ProvisionWebAction reuses webs.
                var list = parentWeb.Lists.FirstOrDefault(l => string.Equals(l.Title, provisionLibrary.Title, StringComparison.OrdinalIgnoreCase));
                if (list == null)
                {
                    ListCreationInformation lci = new ListCreationInformation();
                    lci.Title = provisionLibrary.Title;
                    lci.Description = provisionLibrary.Description;
                    // Parsing ignores case, so "genericlist" becomes GenericList, while a null,
                    // empty or unknown name falls back to DocumentLibrary.
                    lci.TemplateType = (int)(Enum.TryParse(provisionLibrary.TemplateName, true, out ListTemplateType templateType) ? templateType : ListTemplateType.DocumentLibrary);
                    lci.QuickLaunchOption = provisionLibrary.ShowOnQuickLaunch ? QuickLaunchOptions.On : QuickLaunchOptions.Off;
                    // Url takes the library's Name, which sets its address, while Title sets its
                    // display name.
                    lci.Url = provisionLibrary.Name;

                    list = context.Web.Lists.Add(lci);
                    if (!string.IsNullOrEmpty(provisionLibrary.Title))
                    {
                        // title var wasn't getting set with current PnP version. So we need to set it after creation.
                        list.Title = provisionLibrary.Title;
                    }
                    list.EnableVersioning = provisionLibrary.EnableVersioning;
                    // Minor versions are turned on only together with versioning, and an existing
                    // list keeps its own settings because this block runs only for new lists.
                    list.EnableMinorVersions = provisionLibrary.EnableVersioning && provisionLibrary.EnableMinorVersions;
                    // Update only queues the changes; they reach the server with the
                    // ExecuteQueryRetryAsync call below.
                    list.Update();
                }

                context.Load(list, l => l.Id);
                context.Load(list.RootFolder, f => f.ServerRelativeUrl);
                await context.ExecuteQueryRetryAsync();
                // The library's object path is its root folder URL, as for the other targets.
                return new ProvisionActionResult(new SPTargetObject(context.MakeFullUrl(list.RootFolder.ServerRelativeUrl), list.Id, provisionObject.TargetType, parentTargetObject));
            }
        }
    }
}
