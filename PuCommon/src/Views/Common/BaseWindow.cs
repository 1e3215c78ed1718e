using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace PuCommon.Views.Common
{
    /// <summary>
    /// Base of the add-in's dialogs: the title comes from PuTitle, Escape closes the window and F1
    /// opens the HelpLink page when there is one.
    /// </summary>
    public class BaseWindow : Window
    {
        protected virtual string PuTitle => string.Empty;

        protected virtual string HelpLink => null;

        public BaseWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            Loaded += (sender, e) => Title = PuTitle;
            KeyDown += OnKeyDown;
        }

        public virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    e.Handled = true;
                    Close();
                    break;
                case Key.F1 when !string.IsNullOrEmpty(HelpLink):
                    e.Handled = true;
                    Process.Start(HelpLink);
                    break;
            }
        }
    }
}
