/*
 * Abstract base for MIVEREN provisioning activities. It adds required package and option key
 * arguments, made virtual so each subclass can supply its own defaults.
 */
using System.Activities;
using System.ComponentModel;
using RallaVik.Migration.Common.MIVEREN;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public abstract class MiverenMigrationActivity : ProvisionActivity, IMiverenMigrationActivity
    {
        protected const string MiverenCategory = "MIVEREN";

        /// <inheritdoc />
        [RequiredArgument]
        [Category(MiverenCategory)]
        public virtual InArgument<string> PackageKey { get; set; }

        /// <inheritdoc />
        [RequiredArgument]
        [Category(MiverenCategory)]
        public virtual InArgument<string> OptionKey { get; set; }
    }
}
