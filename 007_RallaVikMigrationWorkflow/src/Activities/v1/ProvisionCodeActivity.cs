using System;
using System.Activities;
using System.ComponentModel;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.SharePoint.Provisioning;

namespace RallaVik.Migration.Workflow.Activities.v1
{
    /// <summary>
    /// Base for the older activities: each reads the source item and name and hands its provisioning
    /// object back through ProvisionObject.
    /// </summary>
    [Obsolete]
    public abstract class ProvisionCodeActivity : CodeActivity
    {
        protected const string GeneralCategory = "General";

        [RequiredArgument]
        [Category(GeneralCategory)]
        public InArgument<ISourceItem> SourceItem { get; set; }

        [DefaultValue(null)]
        [Category(GeneralCategory)]
        public InArgument<string> Name { get; set; }

        [DefaultValue(false)]
        [Category(GeneralCategory)]
        public bool CanReparent { get; set; }

        [Category(GeneralCategory)]
        public OutArgument<IProvisionObject> ProvisionObject { get; set; }
    }
}
