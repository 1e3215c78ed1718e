// Stand-in for ICSharpCode.AvalonEdit (the WPF code editor, not served): the editor control, its
// text area and document, over a plain WPF TextBox. It draws no syntax colours.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// This stub's position holds only its location, while AvalonEdit's TextViewPosition also gives
    /// Line, Column, VisualColumn and IsAtEndOfLine.
    /// </summary>
    public struct TextViewPosition
    {
        public TextViewPosition(TextLocation location)
        {
            Location = location;
        }

        public TextLocation Location { get; }
    }

    public class TextEditor : ContentControl
    {
        public TextEditor()
        {
            TextArea = new TextArea();
            TextArea.TextChanged += (sender, e) => TextChanged?.Invoke(this, e);
            Content = TextArea;
        }

        public TextArea TextArea { get; }

        public TextDocument Document => TextArea.Document;

        public string Text
        {
            get { return TextArea.Text; }
            set { TextArea.Text = value ?? String.Empty; }
        }

        public int CaretOffset
        {
            get { return TextArea.CaretIndex; }
            set { TextArea.CaretIndex = value; }
        }

        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return TextArea.VerticalScrollBarVisibility; }
            set { TextArea.VerticalScrollBarVisibility = value; }
        }

        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return TextArea.HorizontalScrollBarVisibility; }
            set { TextArea.HorizontalScrollBarVisibility = value; }
        }

        public bool CanUndo => TextArea.CanUndo;

        public bool CanRedo => TextArea.CanRedo;

        public event EventHandler TextChanged;

        public void Cut() => TextArea.Cut();

        public void Copy() => TextArea.Copy();

        public void Paste() => TextArea.Paste();

        public bool Undo() => TextArea.Undo();

        public bool Redo() => TextArea.Redo();

        /// <summary>
        /// The text position under a point of this control, or null when the point is over no
        /// character.
        /// </summary>
        public TextViewPosition? GetPositionFromPoint(Point point)
        {
            var offset = TextArea.GetCharacterIndexFromPoint(TranslatePoint(point, TextArea), false);
            if (offset < 0)
                return null;
            return new TextViewPosition(Document.GetLocation(offset));
        }
    }
}
