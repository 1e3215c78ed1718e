using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PuCommon.Views.Controls
{
    /// <summary>
    /// An editable combo box whose list keeps only the items whose text contains what is typed.
    /// </summary>
    public class FilteringComboBox : ComboBox
    {
        public FilteringComboBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
            StaysOpenOnEdit = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.Key == Key.Enter || e.Key == Key.Up || e.Key == Key.Down) return;

            var filter = Text ?? string.Empty;
            var view = CollectionViewSource.GetDefaultView(ItemsSource ?? Items);
            view.Filter = item => item?.ToString().IndexOf(filter, System.StringComparison.CurrentCultureIgnoreCase) >= 0;
            IsDropDownOpen = true;
        }
    }
}
