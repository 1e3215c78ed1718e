/*
 * Builds in code a fixed-width, topmost progress window whose height follows a message line above
 * a bar, and updates both through SetProgress.
 */
using System.Windows;
using System.Windows.Controls;

namespace PuCommon.Views
{
    /// <summary>
    /// The window of the ProgressManager: a message over a progress bar, which runs without end when
    /// there is no percentage.
    /// </summary>
    public class ProgressView : Window
    {
        private readonly TextBlock _message = new TextBlock { Margin = new Thickness(0, 0, 0, 10) };
        /// <summary>
        /// The 0 to 100 range lets a percentage go straight into Value.
        /// </summary>
        private readonly ProgressBar _progressBar = new ProgressBar { Height = 16, Minimum = 0, Maximum = 100 };

        public ProgressView()
        {
            Width = 350;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            Topmost = true;
            var panel = new StackPanel { Margin = new Thickness(15) };
            panel.Children.Add(_message);
            panel.Children.Add(_progressBar);
            Content = panel;
        }

        /// <summary>
        /// A null title or message keeps the current text, and a null percentage makes the bar
        /// indeterminate and leaves Value as it was. So SetProgress(null, "Copying", 40) changes
        /// only the message and shows 40 percent.
        /// </summary>
        public void SetProgress(string title, string message, int? percentage)
        {
            if (title != null) Title = title;
            if (message != null) _message.Text = message;
            _progressBar.IsIndeterminate = percentage == null;
            if (percentage != null) _progressBar.Value = percentage.Value;
        }
    }
}
