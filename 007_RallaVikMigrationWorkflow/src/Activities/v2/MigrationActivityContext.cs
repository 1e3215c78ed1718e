/*
 * Gives activities typed access to the workflow's IMigrationTarget, ISourceItem and
 * IProvisionObject arguments. The constructor scans the DataContext properties once and keeps a
 * descriptor for each. The getters read the live value on every access, and the ProvisionObject
 * setter writes back to the workflow data. Because of that write-back, a parent activity can
 * publish an object that its child activities then read. EnsureArguments turns a missing argument
 * into a MigrationException.
 */
using System.Activities;
using System.ComponentModel;
using System.Linq;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using CommonMigrationActivity = RallaVik.Migration.Common.MigrationActivity;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public class MigrationActivityContext
    {
        private readonly PropertyDescriptor _migrationTargetProperty;
        private readonly PropertyDescriptor _sourceItemProperty;
        private readonly PropertyDescriptor _provisionObjectProperty;

        public NativeActivityContext ActivityContext { get; }

        public MigrationActivityContext(NativeActivityContext activityContext)
        {
            ActivityContext = activityContext;

            // Matching uses exact type equality, so a property declared with a derived or
            // implementing type is not found. If several properties share the type, the first one
            // wins.
            var properties = activityContext.DataContext.GetProperties().Cast<PropertyDescriptor>();
            _migrationTargetProperty = properties.FirstOrDefault(p => p.PropertyType == typeof(IMigrationTarget));
            _sourceItemProperty = properties.FirstOrDefault(p => p.PropertyType == typeof(ISourceItem));
            _provisionObjectProperty = properties.FirstOrDefault(p => p.PropertyType == typeof(IProvisionObject));
        }

        public IMigrationTarget MigrationTarget
        {
            // The result is null when the descriptor is missing or the stored value is not an
            // IMigrationTarget.
            get { return _migrationTargetProperty?.GetValue(ActivityContext.DataContext) as IMigrationTarget; }
        }

        public ISourceItem SourceItem
        {
            get { return _sourceItemProperty?.GetValue(ActivityContext.DataContext) as ISourceItem; }
        }

        public IProvisionObject ProvisionObject
        {
            get { return _provisionObjectProperty?.GetValue(ActivityContext.DataContext) as IProvisionObject; }
            // The write does nothing when no IProvisionObject property was found.
            // MigrationActivity calls EnsureArguments first, so this case does not reach
            // subclasses.
            set { _provisionObjectProperty?.SetValue(ActivityContext.DataContext, value); }
        }

        public void EnsureArguments()
        {
            if (_migrationTargetProperty == null)
                throw new MigrationException("Workflow does not have an argument of type 'IMigrationTarget'");

            if (_sourceItemProperty == null)
                throw new MigrationException("Workflow does not have an argument of type 'ISourceItem'");

            if (_provisionObjectProperty == null)
                throw new MigrationException("Workflow does not have an argument of type 'IProvisionObject'");
        }

        /// <summary>
        /// Builds a common MigrationActivity from the current source item and provision object.
        /// Target-URL and parent-object lookups use it.
        /// </summary>
        public CommonMigrationActivity ToMigrationActivity()
        {
            return new CommonMigrationActivity(SourceItem)
            {
                ProvisionObject = ProvisionObject
            };
        }
    }
}
