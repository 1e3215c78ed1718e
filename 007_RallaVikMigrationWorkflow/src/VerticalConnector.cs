/*
 * Hosts the workflow designer's VerticalConnector, a type found by name in the presentation
 * assembly. The base class creates the instance. The constructor binds the inner control's
 * AllowedItemType, Context and Focusable to the wrapper's properties of the same names, so the
 * wrapper is the only thing callers configure.
 */
using System;
using System.Activities.Presentation;
using System.Windows;
using System.Windows.Data;

namespace RallaVik.Migration.Workflow
{
    public class VerticalConnector : NativeWorkflowControl
    {
        private const string s_verticalConnectorTypeName = "System.Activities.Core.Presentation.VerticalConnector";

        public static readonly DependencyProperty AllowedItemTypeProperty =
            DependencyProperty.Register(nameof(AllowedItemType), typeof(Type), typeof(VerticalConnector), new UIPropertyMetadata(null));

        public static readonly DependencyProperty ContextProperty =
            DependencyProperty.Register(nameof(Context), typeof(EditingContext), typeof(VerticalConnector));

        /// <summary>
        /// Static initializers run in textual order before any constructor, so the type is found
        /// once per process before the base creates an instance.
        /// </summary>
        private static readonly Type s_verticalConnectorType = SACPAssembly.GetType(s_verticalConnectorTypeName);

        public VerticalConnector() : base(s_verticalConnectorType)
        {
            var allowedItemTypeProperty = GetDependencyProperty("AllowedItemTypeProperty");
            var contextProperty = GetDependencyProperty("ContextProperty");

            // Each binding uses this wrapper as its source, so values set on the wrapper reach the
            // inner control.
            var allowedItemTypeBinding = new Binding(nameof(AllowedItemType))
            {
                Source = this
            };

            var contextBinding = new Binding(nameof(Context))
            {
                Source = this
            };

            var focusableBinding = new Binding(nameof(Focusable))
            {
                Source = this
            };

            BindingOperations.SetBinding(SACPControl, allowedItemTypeProperty, allowedItemTypeBinding);
            BindingOperations.SetBinding(SACPControl, contextProperty, contextBinding);
            // Focusable is the shared UIElement property, so it needs no lookup on the inner type.
            BindingOperations.SetBinding(SACPControl, FocusableProperty, focusableBinding);
        }

        public Type AllowedItemType
        {
            get => (Type)GetValue(AllowedItemTypeProperty);
            set => SetValue(AllowedItemTypeProperty, value);
        }

        public EditingContext Context
        {
            get => (EditingContext)GetValue(ContextProperty);
            set => SetValue(ContextProperty, value);
        } 
    }
}
