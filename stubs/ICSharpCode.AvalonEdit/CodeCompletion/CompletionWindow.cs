// Stand-in for ICSharpCode.AvalonEdit.CodeCompletion: the completion list and the overload
// window that open at the caret of a text area. The text area keeps the keyboard; the arrow keys,
// Enter, Tab and Escape are passed on to the open window.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    public interface ICompletionData
    {
        ImageSource Image { get; }

        string Text { get; }

        object Content { get; }

        object Description { get; }

        double Priority { get; }

        void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs);
    }

    public interface IOverloadProvider : INotifyPropertyChanged
    {
        int SelectedIndex { get; set; }

        int Count { get; }

        string CurrentIndexText { get; }

        object CurrentHeader { get; }

        object CurrentContent { get; }
    }

    public class CompletionList : ListBox
    {
        private readonly ObservableCollection<ICompletionData> _completionData = new ObservableCollection<ICompletionData>();

        public CompletionList()
        {
            ItemsSource = _completionData;
            // Only each entry's Content is shown, as text; AvalonEdit's own list template shows
            // the entry's Image beside it as well.
            DisplayMemberPath = nameof(ICompletionData.Content);
            MaxHeight = 300;
            MouseDoubleClick += (sender, e) => RequestInsertion(e);
        }

        public IList<ICompletionData> CompletionData => _completionData;

        public event EventHandler InsertionRequested;

        public void RequestInsertion(EventArgs e)
        {
            InsertionRequested?.Invoke(this, e);
        }

        /// <summary>
        /// Selects the first entry that starts with the typed text, or none.
        /// </summary>
        internal void SelectItem(string text)
        {
            // This only selects the first entry whose Text starts with the typed text, ignoring
            // case. AvalonEdit's list filters by default, so it also hides entries that don't
            // match, accepts substring and camel-case matches, and uses Priority to choose among
            // them.
            SelectedItem = text.Length == 0 ? null
                : _completionData.FirstOrDefault(d => d.Text.StartsWith(text, StringComparison.OrdinalIgnoreCase));
            if (SelectedItem != null)
                ScrollIntoView(SelectedItem);
        }
    }

    public abstract class CompletionWindowBase : Window
    {
        protected CompletionWindowBase(TextArea textArea)
        {
            TextArea = textArea;
            Owner = GetWindow(textArea);
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            ShowActivated = false;

            var caret = textArea.GetRectFromCharacterIndex(textArea.CaretIndex);
            var position = textArea.PointToScreen(caret.BottomLeft);
            Left = position.X;
            Top = position.Y;

            textArea.PreviewKeyDown += TextArea_PreviewKeyDown;
            Closed += (sender, e) => textArea.PreviewKeyDown -= TextArea_PreviewKeyDown;
        }

        public TextArea TextArea { get; }

        private void TextArea_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
                return;
            }
            e.Handled = HandleKey(e);
        }

        protected abstract bool HandleKey(KeyEventArgs e);
    }

    public class CompletionWindow : CompletionWindowBase
    {
        private readonly TextBlock _description = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 400 };

        public CompletionWindow(TextArea textArea) : base(textArea)
        {
            StartOffset = EndOffset = textArea.CaretIndex;
            CompletionList = new CompletionList();
            CompletionList.SelectionChanged += (sender, e) =>
                _description.Text = (CompletionList.SelectedItem as ICompletionData)?.Description?.ToString();
            CompletionList.InsertionRequested += CompletionList_InsertionRequested;

            var panel = new StackPanel();
            panel.Children.Add(CompletionList);
            panel.Children.Add(_description);
            Content = panel;

            textArea.TextChanged += TextArea_TextChanged;
            Closed += (sender, e) => textArea.TextChanged -= TextArea_TextChanged;
        }

        public CompletionList CompletionList { get; }

        public int StartOffset { get; set; }

        public int EndOffset { get; set; }

        private void TextArea_TextChanged(object sender, TextChangedEventArgs e)
        {
            EndOffset = TextArea.CaretIndex;
            if (EndOffset < StartOffset)
            {
                Close();
                return;
            }
            CompletionList.SelectItem(TextArea.Text.Substring(StartOffset, EndOffset - StartOffset));
        }

        private void CompletionList_InsertionRequested(object sender, EventArgs e)
        {
            Close();
            if (CompletionList.SelectedItem is ICompletionData item)
                item.Complete(TextArea, new TextSegment { StartOffset = StartOffset, EndOffset = EndOffset }, e);
        }

        protected override bool HandleKey(KeyEventArgs e)
        {
            // Only Up, Down, Enter and Tab are taken here, and Escape is handled in the base.
            // AvalonEdit's list also moves the selection with PageUp, PageDown, Home and End.
            switch (e.Key)
            {
                case Key.Down:
                    CompletionList.SelectedIndex = Math.Min(CompletionList.SelectedIndex + 1, CompletionList.Items.Count - 1);
                    return true;
                case Key.Up:
                    CompletionList.SelectedIndex = Math.Max(CompletionList.SelectedIndex - 1, 0);
                    return true;
                case Key.Enter:
                case Key.Tab:
                    CompletionList.RequestInsertion(e);
                    return true;
            }
            return false;
        }
    }

    public class OverloadInsightWindow : CompletionWindowBase
    {
        public OverloadInsightWindow(TextArea textArea) : base(textArea)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            var panel = new StackPanel { MaxWidth = 500 };
            foreach (var path in new[] { nameof(IOverloadProvider.CurrentIndexText), nameof(IOverloadProvider.CurrentHeader), nameof(IOverloadProvider.CurrentContent) })
            {
                var text = new TextBlock { TextWrapping = TextWrapping.Wrap };
                text.SetBinding(TextBlock.TextProperty, new Binding(path));
                panel.Children.Add(text);
            }
            Content = panel;
        }

        public IOverloadProvider Provider
        {
            get { return (IOverloadProvider)DataContext; }
            set { DataContext = value; }
        }

        protected override bool HandleKey(KeyEventArgs e)
        {
            if (Provider == null || Provider.Count < 2 || (e.Key != Key.Up && e.Key != Key.Down))
                return false;
            Provider.SelectedIndex = (Provider.SelectedIndex + (e.Key == Key.Down ? 1 : Provider.Count - 1)) % Provider.Count;
            return true;
        }
    }
}
