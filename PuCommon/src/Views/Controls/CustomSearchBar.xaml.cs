using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PuCommon.Views.Controls
{
    /// <summary>
    /// A search box with a button. OnSearch is raised by the button and by Enter; the text is bound to
    /// the SearchText of the data context.
    /// </summary>
    public partial class CustomSearchBar : UserControl
    {
        public event RoutedEventHandler OnSearch;

        public CustomSearchBar()
        {
            InitializeComponent();
        }

        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            OnSearch?.Invoke(this, e);
        }

        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                OnSearch?.Invoke(this, new RoutedEventArgs());
            }
        }
    }
}
