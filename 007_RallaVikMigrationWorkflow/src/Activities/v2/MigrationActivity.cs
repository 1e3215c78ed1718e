/*
 * Base for the v2 activities. The sealed native Execute wraps the runtime context in a
 * MigrationActivityContext and checks that the workflow has the three required arguments. Only
 * then does it call the typed Execute that subclasses implement. GetParentTargetWeb is a shared
 * helper that finds the web containing the current item.
 */
using System.Activities;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.SharePoint;
using RallaVik.Migration.Common.SharePoint.Provisioning;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public abstract class MigrationActivity : NativeActivity
    {
        internal const string GeneralCategory = "General";
        internal const string ProvisioningCategory = "Provisioning";

        protected abstract void Execute(MigrationActivityContext context);

        /// <summary>
        /// Sealing this method makes every subclass run through EnsureArguments before its own
        /// logic.
        /// </summary>
        protected sealed override void Execute(NativeActivityContext context)
        {
            var activityContext = new MigrationActivityContext(context);
            activityContext.EnsureArguments();

            Execute(activityContext);
        }

        #region Helpers

        /// <summary>
        /// Resolves the current item's target object. A web is returned as is; anything else yields
        /// its ParentTargetWeb, which may be null. targetUrl is passed by ref, so the lookup can
        /// adjust it.
        /// </summary>
        protected virtual SPTargetObject GetParentTargetWeb(MigrationActivityContext context)
        {
            var activity = context.ToMigrationActivity();
            var targetUrl = context.MigrationTarget.GetTargetUrl(activity);
            var targetObject = context.MigrationTarget.GetParentTargetObject(activity, ref targetUrl);

            if (targetObject.ObjectType == SPObjectType.Web)
                return targetObject;

            return targetObject.ParentTargetWeb;
        }

        #endregion
    }
}
