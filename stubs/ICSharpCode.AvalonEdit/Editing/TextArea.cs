// Stand-in for ICSharpCode.AvalonEdit.Editing.TextArea: the typing surface, a TextBox that raises
// TextEntering before and TextEntered after a typed text is inserted.
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea : TextBox
    {
        public TextArea()
        {
            Document = new TextDocument(this);
            AcceptsReturn = true;
        }

        public TextDocument Document { get; }

        public event TextCompositionEventHandler TextEntering;

        public event TextCompositionEventHandler TextEntered;

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            TextEntering?.Invoke(this, e);
            if (!e.Handled)
                base.OnPreviewTextInput(e);
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            TextEntered?.Invoke(this, e);
        }
    }
}
