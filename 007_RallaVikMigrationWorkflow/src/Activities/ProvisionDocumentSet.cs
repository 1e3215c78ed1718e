/*
 * Workflow activity that turns its bound arguments into a document-set provisioning object. It
 * reads the source item, an optional name and a content type, and builds the object from the
 * source item and content type. It then applies the name and the inherited CanReparent setting and
 * publishes the result through the inherited ProvisionObject argument.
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
    public class ProvisionDocumentSet : ProvisionCodeActivity
    {
        protected const string DocumentSetCategory = "Document Set";

        [System.ComponentModel.DefaultValue(null)]
        [RequiredArgument]
        [Category(DocumentSetCategory)]
        public InArgument<string> ContentType { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            ISourceItem source = SourceItem.Get(context);
            string name = Name.Get(context);
            string contentType = ContentType.Get(context);

            RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionDocumentSet documentSet = new RallaVik.Migration.Common.SharePoint.Provisioning.ProvisionDocumentSet(source, contentType);

            // A null, empty or whitespace name keeps the name the constructor chose, while
            // "Invoices" would replace it.
            documentSet.Name = !String.IsNullOrWhiteSpace(name) ? name : documentSet.Name;
            documentSet.CanReparent = CanReparent;
            ProvisionObject.Set(context, documentSet);
        }
    }
}
