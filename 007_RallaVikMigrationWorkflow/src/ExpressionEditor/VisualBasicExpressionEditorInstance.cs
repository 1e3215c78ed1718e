/*
 * Turns an AvalonEdit text editor into a workflow designer expression editor for Visual Basic,
 * with code completion and overload hints. The constructor builds a source prefix of "Dim"
 * declarations, one for each workflow variable, ending in "Dim result = ", so the typed expression
 * can be analysed as the right side of an assignment. It also starts loading the imported
 * namespaces and the assembly metadata references in the background. Typing "." or pressing
 * Ctrl+Space asks a Roslyn completion service for items at the caret, counted past the prefix.
 * Typing "(" shows overload hints for the call being typed, and ")" closes them.
 */
using System;
using System.Activities;
using System.Activities.Presentation.Hosting;
using System.Activities.Presentation.Model;
using System.Activities.Presentation.View;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Highlighting;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.VisualBasic;
using Microsoft.CodeAnalysis.VisualBasic.Syntax;
using Microsoft.VisualStudio.Threading;
using RallaVik.Migration.Common.Utilities;
using CredentialProviderUtility = RallaVik.Solutions.Provisioning.Auth.Domain.CredentialProviderUtility;
using Microsoft.CodeAnalysis.Completion;
using ICSharpCode.AvalonEdit.Editing;

namespace RallaVik.Migration.Workflow.ExpressionEditor
{
    public class VisualBasicExpressionEditorInstance
        : TextEditor, IExpressionEditorInstance
    {
        public bool AcceptsReturn
        {
            get;
            set;
        }

        public bool AcceptsTab
        {
            get;
            set;
        }

        public bool HasAggregateFocus
        {
            get
            {
                return true;
            }
        }

        public Control HostControl
        {
            get
            {
                return this;
            }
        }

        public int MaxLines
        {
            get;
            set;
        }

        public int MinLines
        {
            get;
            set;
        }

        public event EventHandler Closing;

        public event EventHandler GotAggregateFocus;

        public event EventHandler LostAggregateFocus;

        /// <summary>
        /// Every capability query reports true, and the matching command methods below return true
        /// without doing anything themselves.
        /// </summary>
        public bool CanCompleteWord()
        {
            return true;
        }

        public bool CanCopy()
        {
            return true;
        }

        public bool CanCut()
        {
            return true;
        }

        public bool CanDecreaseFilterLevel()
        {
            return true;
        }

        public bool CanGlobalIntellisense()
        {
            return true;
        }

        public bool CanIncreaseFilterLevel()
        {
            return true;
        }

        public bool CanParameterInfo()
        {
            return true;
        }

        public bool CanPaste()
        {
            return true;
        }

        public bool CanQuickInfo()
        {
            return true;
        }

        public void ClearSelection()
        {
        }

        public void Close()
        {
        }

        public bool CompleteWord()
        {
            return true;
        }

        public string GetCommittedText()
        {
            return Text;
        }

        public bool GlobalIntellisense()
        {
            return true;
        }

        public bool DecreaseFilterLevel()
        {
            return true;
        }

        public bool IncreaseFilterLevel()
        {
            return true;
        }

        public bool ParameterInfo()
        {
            return true;
        }

        public bool QuickInfo()
        {
            return true;
        }

        /// <summary>
        /// The interface members below forward to the TextEditor members of the same name. For cut,
        /// copy and paste the editor's void methods are wrapped to report success.
        /// </summary>
        void IExpressionEditorInstance.Focus()
        {
            Focus();
        }

        bool IExpressionEditorInstance.Cut()
        {
            Cut();
            return true;
        }

        bool IExpressionEditorInstance.Copy()
        {
            Copy();
            return true;
        }

        bool IExpressionEditorInstance.Paste()
        {
            Paste();
            return true;
        }

        bool IExpressionEditorInstance.Undo()
        {
            return Undo();
        }

        bool IExpressionEditorInstance.Redo()
        {
            return Redo();
        }

        bool IExpressionEditorInstance.CanUndo()
        {
            return CanUndo;
        }

        bool IExpressionEditorInstance.CanRedo()
        {
            return CanRedo;
        }

        event EventHandler IExpressionEditorInstance.TextChanged
        {
            add
            {
                this.TextChanged += value;
            }
            remove
            {
                this.TextChanged -= value;
            }
        }

        string IExpressionEditorInstance.Text
        {
            get { return Text; }
            set { Text = value; }
        }

        ScrollBarVisibility IExpressionEditorInstance.VerticalScrollBarVisibility
        {
            get { return VerticalScrollBarVisibility; }
            set { VerticalScrollBarVisibility = value; }
        }

        ScrollBarVisibility IExpressionEditorInstance.HorizontalScrollBarVisibility
        {
            get { return HorizontalScrollBarVisibility; }
            set { HorizontalScrollBarVisibility = value; }
        }

        /// <summary>
        /// Set while the completion popup is open and reset to null by its Closed handler;
        /// TextArea_TextEntering uses null to mean no popup is shown.
        /// </summary>
        private CompletionWindow _completionWindow;

        private OverloadInsightWindow _overloadWindow;

        /// <summary>
        /// Both lazies are started in the constructor and awaited synchronously in
        /// GetVisualBasicCompletionService, so the first completion request may wait for loading to
        /// finish.
        /// </summary>
        private readonly AsyncLazy<IEnumerable<GlobalImport>> _imports;

        private readonly AsyncLazy<IEnumerable<MetadataReference>> _references;

        /// <summary>
        /// Declaration prefix built by ParseVariables; its length is the distance between editor
        /// offsets and offsets in the analysed source.
        /// </summary>
        private readonly string _variables;

        private const string ExpressionResultVariable = "result";

        public VisualBasicExpressionEditorInstance(AssemblyContextControlItem assemblies, ImportedNamespaceContextItem namespaces, List<ModelItem> variables)
        {
            // Task.Run keeps namespace parsing and reference loading off the UI thread. The
            // JoinableTaskFactory lets the later blocking GetValue calls wait on the UI thread
            // without deadlocking.
            _imports = new AsyncLazy<IEnumerable<GlobalImport>>(() =>
            {
                return Task.Run(() =>
                {
                    return GlobalImport.Parse(namespaces.ImportedNamespaces);
                });
            }, CredentialProviderUtility.JoinableTaskContext.Factory);

            _references = new AsyncLazy<IEnumerable<MetadataReference>>(() =>
            {
                return Task.Run(() =>
                {
                    return VisualBasicCompletionService.GetMetadataReferences(assemblies.AllAssemblyNamesInContext);
                });
            }, CredentialProviderUtility.JoinableTaskContext.Factory);

            _variables = (ParseVariables(variables));

            // Starting both lazies here, with the results discarded, begins loading at once
            // instead of on the first keystroke.
            _imports.GetValueAsync();

            _references.GetValueAsync();

            TextArea.TextEntering += TextArea_TextEntering;
            TextArea.TextEntered += TextArea_TextEntered;
            TextArea.KeyDown += TextArea_KeyDown;
            TextArea.LostKeyboardFocus += TextArea_LostFocus;

            SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("VB");
            FontFamily = new FontFamily("Consolas");
            FontSize = 12;

            Loaded += VisualBasicExpressionEditorInstance_Loaded;
        }

        /// <summary>
        /// Puts the caret under the mouse, so the click that opened the editor places the caret
        /// where the user clicked. GetPositionFromPoint yields no value when the pointer is not
        /// over text, and the caret is then left alone.
        /// </summary>
        private void VisualBasicExpressionEditorInstance_Loaded(object sender, RoutedEventArgs e)
        {
            Point mousePosition = Mouse.GetPosition(this);
            var textPosition = GetPositionFromPoint(mousePosition);
            if (textPosition.HasValue)
            {
                 CaretOffset = Document.GetOffset(textPosition.Value.Location);
            }

            Keyboard.Focus(TextArea);
        }

        /// <summary>
        /// Maps an editor offset into the prefixed source, e.g. a 40-character prefix and caret 5
        /// give 45.
        /// </summary>
        public int CaretOffsetWithVariables
        {
            get { return _variables.Length + CaretOffset; }
        }

        /// <summary>
        /// Only variables whose value is a LocationReference are declared. A variable x of type
        /// Int32 adds the line "Dim x As System.Int32", and the builder always ends with "Dim
        /// result = " and no newline, so the expression continues that line.
        /// </summary>
        private static string ParseVariables(IEnumerable<ModelItem> variables)
        {
            var builder = new StringBuilder();

            foreach (ModelItem var in variables)
            {
                if (var.GetCurrentValue() is LocationReference item)
                {
                    builder.AppendLine("Dim " + item.Name + " As " + GetVisualBasicTypeName(item.Type));
                }
            }

            builder.Append($"Dim {ExpressionResultVariable} = ");

            return builder.ToString();
        }

        /// <summary>
        /// Produces a fully qualified VB type name. For example, Int32[,] gives "System.Int32(,)"
        /// because rank 2 adds one comma, and Dictionary&lt;string, int&gt; gives
        /// "System.Collections.Generic.Dictionary(Of System.String, System.Int32)".
        /// </summary>
        private static string GetVisualBasicTypeName(Type type)
        {
            if (type.IsArray)
            {
                return GetVisualBasicTypeName(type.GetElementType()) + "(" + new string(',', type.GetArrayRank() - 1) + ")";
            }

            if (type.IsGenericParameter)
            {
                return type.Name;
            }

            string name = type.Name;
            // CLR generic names carry an arity suffix such as "List`1", which VB syntax cannot
            // use, so it is cut off.
            int tick = name.IndexOf('`');
            if (tick >= 0)
            {
                name = name.Substring(0, tick);
            }

            string prefix = type.IsNested
                ? GetVisualBasicTypeName(type.DeclaringType) + "."
                : (string.IsNullOrEmpty(type.Namespace) ? string.Empty : type.Namespace + ".");

            if (type.IsGenericType)
            {
                // A nested type's generic arguments list those of its declaring type first.
                // Skipping that many leaves only the nested type's own arguments, and if none
                // remain, no "(Of ...)" is added.
                int inherited = type.IsNested ? type.DeclaringType.GetGenericArguments().Length : 0;
                var arguments = type.GetGenericArguments().Skip(inherited).Select(GetVisualBasicTypeName).ToList();
                if (arguments.Count > 0)
                {
                    name += "(Of " + string.Join(", ", arguments) + ")";
                }
            }

            return prefix + name;
        }

        /// <summary>
        /// The handler is async void, so an exception escaping it would be rethrown on the UI
        /// dispatcher. The empty catch makes a failed analysis show no popup instead.
        /// </summary>
        private async void TextArea_TextEntered(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // code completion
                if (e.Text == ".")
                {
                    await ShowCompletionWindowAsync();
                }
                // overload insight
                else if (e.Text == "(")
                {
                    await ShowOverloadWindowAsync();
                }
                else if (e.Text == ")")
                {
                    _overloadWindow?.Close();
                }
            }
            catch
            {
            }
        }

        private async void TextArea_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Space opens completion on demand. Marking the key handled stops a space from
            // also being inserted.
            if (e.Key == Key.Space && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = true;

                try
                {
                    await ShowCompletionWindowAsync();
                }
                catch
                {
                }
            }
        }

        private async Task ShowOverloadWindowAsync()
        {
            // Only the text before the caret is analysed, so the last invocation in the tree is
            // the call whose "(" was just typed.
            string text = Text.Substring(0, CaretOffset);
            Document document;
            var service = GetVisualBasicCompletionService(text, out document);
            SemanticModel semanticModel = await document.GetSemanticModelAsync();

            var root = await document.GetSyntaxRootAsync();
            var node = root.DescendantNodes(null, false).OfType<InvocationExpressionSyntax>().LastOrDefault();

            if (node == null)
            {
                return;
            }

            var symbol = semanticModel.GetSymbolInfo(node);
            // Only candidate symbols are offered. A call that binds to exactly one symbol has no
            // candidates and shows no window.
            if (!symbol.CandidateSymbols.Any())
            {
                return;
            }

            _overloadWindow = new OverloadInsightWindow(TextArea);
            _overloadWindow.Provider = new ExpressionOverloadProvider(symbol);

            // Clearing the field lets the ")" branch of TextArea_TextEntered skip a window that is
            // already closed.
            _overloadWindow.Closed += (sender, e) => _overloadWindow = null;

            _overloadWindow.Show();
        }

        private async Task ShowCompletionWindowAsync()
        {
            // The full text is analysed here, with the caret shifted past the variable prefix.
            string text = Text;
            int offset = CaretOffsetWithVariables;
            Document document;
            var service = GetVisualBasicCompletionService(text, out document);
            Microsoft.CodeAnalysis.Completion.CompletionList list = await service.GetCompletionsAsync(document, offset);
            if (list == null || !list.Items.Any())
            {
                return;
            }

            _completionWindow = new CompletionWindow(TextArea)
            {
                SizeToContent = SizeToContent.WidthAndHeight
            };

            var completionItems = _completionWindow.CompletionList.CompletionData;
            completionItems.Clear();
            foreach (var item in list.Items)
            {
                // remove private field result variable from list
                if (item.DisplayText == ExpressionResultVariable && item.Tags.Contains("Private") && item.Tags.Contains("Field"))
                    continue;

                completionItems.Add(new ExpressionCompletionData(item));
            }

            // update description when item is selected
            var completionWindow = _completionWindow;
            _completionWindow.CompletionList.SelectionChanged += async (sender, e) =>
            {
                var item = completionWindow.CompletionList.SelectedItem;
                ExpressionCompletionData completionData = item as ExpressionCompletionData;
                // The event raised at the end of this handler has no added items, so this check
                // makes the handler return early instead of looping.
                if (completionData == null || e.AddedItems.Count == 0)
                    return;

                //display the description for this entry
                var description = await service.GetDescriptionAsync(document, completionData.Item);
                completionData.Description = description.Text;

                // Raising a selection change again lets listeners on the list pick up the newly
                // set Description.
                completionWindow.CompletionList.RaiseEvent(new SelectionChangedEventArgs(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new List<ExpressionCompletionData>(), new List<ExpressionCompletionData>()));
            };

            _completionWindow.Closed += (sender, e) => _completionWindow = null;

            _completionWindow.Show();
        }

        private void TextArea_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only loss of focus is reported to the designer. HasAggregateFocus always reports
            // true.
            LostAggregateFocus?.Invoke(this, e);
        }

        /// <summary>
        /// While the popup is open, a typed character that is not a letter or digit, such as "(" or
        /// a space, first commits the selected completion item.
        /// </summary>
        private void TextArea_TextEntering(object sender, TextCompositionEventArgs e)
        {
            if (e.Text.Length > 0 && _completionWindow != null)
            {
                if (!char.IsLetterOrDigit(e.Text[0]))
                {
                    _completionWindow.CompletionList.RequestInsertion(e);
                }
            }
        }

        /// <summary>
        /// Blocks until both background loads have finished, then builds a service and document
        /// from the text, imports, references and variable prefix.
        /// </summary>
        CompletionService GetVisualBasicCompletionService(string text, out Document document)
        {
            return VisualBasicCompletionService.GetCompletionService(text, out document, _imports.GetValue(), _references.GetValue(), _variables);
        }
    }
}
