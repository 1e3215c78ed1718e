// Stand-in for ICSharpCode.AvalonEdit.Document: the document of a text area, with offsets and
// line/column locations (both 1-based) over the area's text.
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Document
{
    public interface ISegment
    {
        int Offset { get; }

        int Length { get; }

        int EndOffset { get; }
    }

    public class TextSegment : ISegment
    {
        public int StartOffset { get; set; }

        public int EndOffset { get; set; }

        public int Offset => StartOffset;

        public int Length => EndOffset - StartOffset;
    }

    public struct TextLocation
    {
        public TextLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }

        public int Column { get; }
    }

    public class TextDocument
    {
        private readonly TextArea _textArea;

        internal TextDocument(TextArea textArea)
        {
            _textArea = textArea;
        }

        /// <summary>
        /// The column is added unchecked. AvalonEdit instead clamps a column below 1, or past the
        /// end of the line, to that line's start or end.
        /// </summary>
        public int GetOffset(TextLocation location)
            => _textArea.GetCharacterIndexFromLineIndex(location.Line - 1) + location.Column - 1;

        public TextLocation GetLocation(int offset)
        {
            var line = _textArea.GetLineIndexFromCharacterIndex(offset);
            return new TextLocation(line + 1, offset - _textArea.GetCharacterIndexFromLineIndex(line) + 1);
        }

        public void Replace(ISegment segment, string text)
        {
            _textArea.Select(segment.Offset, segment.Length);
            _textArea.SelectedText = text;
            _textArea.CaretIndex = segment.Offset + text.Length;
        }
    }
}
