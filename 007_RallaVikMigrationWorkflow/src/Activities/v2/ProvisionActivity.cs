/*
 * Base for activities that publish a provision object and then run nested child activities one
 * after another, much like a sequence. ContentProperty lets XAML place the children directly
 * inside the element. Execute schedules the first child. Each completion then calls
 * InternalExecute, which finds the finished child's position and schedules the next one. The
 * position is kept in an implementation variable, so the progress belongs to each running instance
 * rather than to the shared activity definition.
 */
using System.Activities;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;
using RallaVik.Migration.Common;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    [ContentProperty("Activities")]
    public abstract class ProvisionActivity : MigrationActivity
    {
        /// <summary>
        /// Holds the index of the child most recently scheduled. Workflow variables give each
        /// execution its own value.
        /// </summary>
        private readonly Variable<int> _lastChildIndex;
        private readonly CompletionCallback _onChildComplete;

        [DefaultValue(null)]
        [Category(GeneralCategory)]
        public InArgument<string> Name { get; set; }

        [DefaultValue(false)]
        [Category(GeneralCategory)]
        public bool CanReparent { get; set; }

        [DefaultValue(null)]
        [Category(GeneralCategory)]
        public InArgument<string> DestinationServerRelativePathOverride { get; set; }

        public Collection<Activity> Activities { get; } = new Collection<Activity>();

        public Collection<Variable> Variables { get; } = new Collection<Variable>();

        protected ProvisionActivity()
        {
            _lastChildIndex = new Variable<int>();
            // The callback delegate is created once and reused for every child that gets
            // scheduled.
            _onChildComplete = InternalExecute;
        }

        /// <summary>
        /// The children, the public variables and the private index variable must all be registered
        /// here. Without that, the runtime will not let them be scheduled or read.
        /// </summary>
        protected override void CacheMetadata(NativeActivityMetadata metadata)
        {
            base.CacheMetadata(metadata);

            metadata.SetChildrenCollection(Activities);
            metadata.SetVariablesCollection(Variables);
            metadata.AddImplementationVariable(_lastChildIndex);
        }

        protected override void Execute(MigrationActivityContext context)
        {
            // With no children, the activity completes as soon as the subclass's work is done.
            if (Activities?.Any() != true)
                return;

            var child = Activities.First();
            context.ActivityContext.ScheduleActivity(child, _onChildComplete);
        }

        void InternalExecute(NativeActivityContext context, ActivityInstance completedInstance)
        {
            // The stored index is checked against the activity that actually completed. When they
            // differ, IndexOf finds the true position.
            var childIndex = _lastChildIndex.Get(context);

            if (childIndex >= Activities.Count || Activities[childIndex] != completedInstance.Activity)
                childIndex = Activities.IndexOf(completedInstance.Activity);

            // For example, with three children: child 0 completes, so 1 is scheduled and stored.
            // Child 1 completes, so 2 is scheduled. Child 2 completes, giving 3, which equals
            // Count, so the activity finishes.
            var nextChildIndex = childIndex + 1;

            if (nextChildIndex == Activities.Count)
                return;

            var child = Activities[nextChildIndex];
            context.ScheduleActivity(child, _onChildComplete);
            _lastChildIndex.Set(context, nextChildIndex);
        }
    }
}
