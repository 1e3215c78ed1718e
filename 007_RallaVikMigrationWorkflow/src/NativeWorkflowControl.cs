/*
 * Base for WPF controls that host an instance of a type from the
 * System.Activities.Core.Presentation assembly. A derived class passes the type, and the base
 * creates it and makes it the content. GetDependencyProperty finds the hosted type's properties by
 * name so derived classes can bind to them.
 */
using RallaVik.Migration.Common.Utilities;

using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace RallaVik.Migration.Workflow
{
    public abstract class NativeWorkflowControl : UserControl
    {
        public static Assembly SACPAssembly { get; } = typeof(System.Activities.Core.Presentation.DesignerMetadata).Assembly;

        internal Control SACPControl { get; }

        internal Type SACPControlType { get; }

        protected NativeWorkflowControl(Type type)
        {
            SACPControlType = type;
            // The type must derive from UserControl, or the cast throws.
            SACPControl = (UserControl)Activator.CreateInstance(type);
            Content = SACPControl;
        }

        public DependencyProperty GetDependencyProperty(string name)
            => SACPControlType.GetDependencyProperty(name);
    }
}
