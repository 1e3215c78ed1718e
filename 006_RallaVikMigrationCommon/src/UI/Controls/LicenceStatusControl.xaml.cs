/*
 * Code-behind for a WPF user control that exposes ServerPath as a bindable dependency property.
 * Each change of that property is passed on to the LicenceStatusViewModel held in the control's
 * DataContext, and that view model's setter starts a licence check.
 */
using RallaVik.Migration.Common.Licensing;
using System.Windows;
using System.Windows.Controls;

namespace RallaVik.Migration.Common.UI.Controls
{
    public partial class LicenceStatusControl : UserControl
    {
        public static readonly DependencyProperty ServerPathProperty =
            DependencyProperty.Register("ServerPath", typeof(string), typeof(LicenceStatusControl),
                new UIPropertyMetadata(null, ServerPathChangedCallBack));

        public LicenceStatusControl()
        {
            InitializeComponent();
        }

        public string ServerPath
        {
            get { return (string)GetValue(ServerPathProperty); }
            set { SetValue(ServerPathProperty, value); }
        }

        /// <summary>
        /// The DataContext must already be a LicenceStatusViewModel when ServerPath changes,
        /// because the cast and the property assignment assume it.
        /// </summary>
        private static void ServerPathChangedCallBack(DependencyObject property,
            DependencyPropertyChangedEventArgs args)
        {
            ((LicenceStatusViewModel)((LicenceStatusControl)property).DataContext).ServerPath =
                args.NewValue as string;
        }
    }
}
