/*
 * Workflow activity that builds a file provisioning object from the source item and a required
 * content type, overrides its name only when a non-blank name is bound, copies the inherited
 * CanReparent flag and returns the object through ProvisionObject.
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
    public class ProvisionFile : ProvisionCodeActivity
    {
        protected const string FileCategory = "File";

        /// <summary>
        /// RequiredArgument makes workflow validation fail when ContentType is left unbound.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [RequiredArgument]
        [Category(FileCategory)]
        public InArgument<string> ContentType { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            ISourceItem source = SourceItem.Get(context);
            string name = Name.Get(context);
            string contentType = ContentType.Get(context);

            RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionFile file = new RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionFile(source, contentType);

            file.Name = !String.IsNullOrWhiteSpace(name) ? name : file.Name;
            file.CanReparent = CanReparent;
            ProvisionObject.Set(context, file);
        }
    }
}
