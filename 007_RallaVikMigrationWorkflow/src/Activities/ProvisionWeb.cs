/*
 * Workflow activity that builds a site provisioning object from the source item's name and a
 * required template name. Optional name, title and description arguments can then override the
 * defaults, and the object is output through ProvisionObject.
 */
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using RallaVik.Migration.Workflow.Activities.v1;
using System;
using System.Activities;
using System.Activities.Expressions;
using System.ComponentModel;

namespace RallaVik.Migration.Workflow.Activities
{
    [Obsolete]
    public class ProvisionWeb : ProvisionCodeActivity
    {
        protected const string SiteCategory = "Site";

        [System.ComponentModel.DefaultValue(null)]
        [Category(SiteCategory)]
        public InArgument<string> Title { get; set; }

        [System.ComponentModel.DefaultValue(null)]
        [Category(SiteCategory)]
        public InArgument<string> Description { get; set; }

        [System.ComponentModel.DefaultValue(null)]
        [RequiredArgument]
        [Category(SiteCategory)]
        public InArgument<string> TemplateName { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            // The source item is treated as the parent of the new site, and only its Name is used,
            // so a null source item throws when the object is constructed.
            ISourceItem parent = SourceItem.Get(context);
            string name = Name.Get(context);
            string title = Title.Get(context);
            string description = Description.Get(context);
            string templateName = TemplateName.Get(context);

            RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionWeb web = new RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionWeb(parent.Name, templateName);


            // Each of the three overrides applies only to a non-blank value, so an unbound Title
            // leaves the constructor's title as it is.
            web.Name = !String.IsNullOrWhiteSpace(name) ? name : web.Name;
            web.Title = !String.IsNullOrWhiteSpace(title) ? title : web.Title;
            web.Description = !String.IsNullOrWhiteSpace(description) ? description : web.Description;
            web.CanReparent = CanReparent;
            ProvisionObject.Set(context, web);
        }
    }
}
