/*
 * Adapts a Roslyn completion item to AvalonEdit's completion-window entry. The static constructor
 * merges the editor's XAML resource dictionary into the application resources once, before any
 * entry is built. Image maps the item's tags to an icon key looked up in those resources. Complete
 * writes the item's display text into the editor.
 */
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

using Microsoft.CodeAnalysis.Completion;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace RallaVik.Migration.Workflow.ExpressionEditor
{
    public class ExpressionCompletionData : ICompletionData
    {
        /// <summary>
        /// Order decides the icon: Image takes the first entry here that the item's tags contain,
        /// so tags {ExtensionMethod, Method} give Method, because Method comes earlier.
        /// </summary>
        private static readonly ReadOnlyCollection<string> s_iconTags;

        public CompletionItem Item { get; }

        static ExpressionCompletionData()
        {
            s_iconTags = new List<string>
            {
                "Namespace",
                "Class",
                "Structure",
                "Method",
                "Property",
                "Field",
                "Event",
                "Enum",
                "Delegate",
                "Interface",
                "Union",
                "TypeDefinition",
                "Module",
                "ExtensionMethod",
                "Operator",
                "Constant",
                "EnumMember",
                "Keyword"
            }.AsReadOnly();

            // With no running Application, Current is null, nothing is merged, and Image returns
            // null for every entry.
            var dictionaries = Application.Current?.Resources.MergedDictionaries;
            dictionaries?.Add((ResourceDictionary)Application.LoadComponent(
                new Uri("/RallaVik.Migration.Workflow;component/ExpressionEditor/Resources.xaml",
                UriKind.Relative)));
        }

        public ExpressionCompletionData(CompletionItem item)
        {
            Item = item;
        }

        public ImageSource Image
        {
            get
            {
                // An item tagged Class resolves to the key ExpressionEditor_ClassIcon; an item
                // with none of the listed tags gets no icon.
                var iconTag = s_iconTags.FirstOrDefault(x => Item.Tags.Contains(x));
                if (iconTag is not null && !String.IsNullOrWhiteSpace(iconTag))
                {
                    var resourceName = $"ExpressionEditor_{iconTag}Icon";
                    // A missing key, or a resource that is not an ImageSource, also yields null.
                    return Application.Current?.Resources[resourceName] as ImageSource;
                }

                return null;
            }
        }

        public string Text => Item.DisplayText;

        public string HintText { get; }

        public object Content => Text;

        public object Description { get; set; }

        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
        {
            // Replaces the segment the completion window marks as typed so far with the full
            // display text; the event args are not used.
            textArea.Document.Replace(completionSegment, Text);
        }

        /// <summary>
        /// Every entry reports the same priority.
        /// </summary>
        public double Priority => 1;
    }
}
