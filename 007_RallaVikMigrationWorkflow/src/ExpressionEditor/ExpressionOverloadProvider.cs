using System.Linq;
using System.Threading;
using ICSharpCode.AvalonEdit.CodeCompletion;

namespace RallaVik.Migration.Workflow.ExpressionEditor
{
    using System.ComponentModel;

    using Microsoft.CodeAnalysis;

    /// <summary>
    /// Provides the <see cref="SymbolInfo"/> information returned from <see cref="SemanticModel"/> methods into
    /// <see cref="OverloadInsightWindow"/> and <see cref="CompletionWindow"/> for proper tool tip and signature help
    /// formatting.
    /// </summary>
    public class ExpressionOverloadProvider : IOverloadProvider, INotifyPropertyChanged
    {
        /// <inheritdoc/>
        public SymbolInfo SymbolInfo { get; }

        private int _selectedIndex;

        /// <inheritdoc/>
        public int SelectedIndex { 
            get => _selectedIndex;
            // The index must stay within 0 to Count - 1, because CurrentHeader and CurrentContent
            // index CandidateSymbols directly.
            set {
                // All three derived display properties are re-announced on every set, even when
                // the value is unchanged, so bound views refresh. For example, index 0 with 3
                // candidates reads "1 of 3".
                _selectedIndex = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentHeader)));
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentIndexText)));
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentContent)));
            }
        }

        /// <inheritdoc/>
        public int Count => this.SymbolInfo.CandidateSymbols.Count();

        /// <inheritdoc/>
        public string CurrentIndexText => $"{this.SelectedIndex + 1} of {this.Count}";

        /// <inheritdoc/>
        public object CurrentHeader => this.SymbolInfo.CandidateSymbols[this.SelectedIndex].ToDisplayString();

        /// <inheritdoc/>
        public object CurrentContent => DocumentationComment.FromXmlFragment(this.SymbolInfo.CandidateSymbols[this.SelectedIndex].GetDocumentationCommentXml(null, false, default(CancellationToken))).SummaryText;

        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionOverloadProvider"/> class.
        /// </summary>
        /// <param name="symbolInfo">The symbol info.</param>
        public ExpressionOverloadProvider(SymbolInfo symbolInfo)
        {
            // Only CandidateSymbols are listed, never the resolved Symbol. With no candidates,
            // Count is 0 and no header can be read.
            this.SymbolInfo = symbolInfo;

        }
    }
}
