/*
 * Workflow activity that wraps the source item and a required content type in a folder
 * provisioning object, then sets its name and reparenting flag and stores it in the
 * ProvisionObject output for the rest of the workflow.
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
    public class ProvisionFolder : ProvisionCodeActivity
    {
        protected const string FolderCategory = "Folder";

        [System.ComponentModel.DefaultValue(null)]
        [RequiredArgument]
        [Category(FolderCategory)]
        public InArgument<string> ContentType { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            ISourceItem source = SourceItem.Get(context);
            string name = Name.Get(context);
            string contentType = ContentType.Get(context);

            RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionFolder folder = new RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionFolder(source, contentType);

            // Whitespace-only input such as "  " counts as no name, so the constructor's default
            // name stays in place.
            folder.Name = !String.IsNullOrWhiteSpace(name) ? name : folder.Name;
            folder.CanReparent = CanReparent;
            ProvisionObject.Set(context, folder);
        }
    }
}
