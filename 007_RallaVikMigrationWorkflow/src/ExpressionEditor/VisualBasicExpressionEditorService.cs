/*
 * Supplies the workflow designer with Visual Basic expression editors. Each editor it creates is
 * recorded and subscribed, so that when it loses focus its text is sent to the designer's commit
 * command. The static constructor prepares shared MEF host services and starts a background
 * completion request once per process. CloseExpressionEditors undoes the subscriptions and forgets
 * the editors.
 */
using System.Activities.Presentation;
using System.Activities.Presentation.Hosting;
using System.Activities.Presentation.Model;
using System.Activities.Presentation.View;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.CodeAnalysis.Completion;
using Microsoft.CodeAnalysis.Host.Mef;

namespace RallaVik.Migration.Workflow.ExpressionEditor
{
    public class VisualBasicExpressionEditorService : IExpressionEditorService
    {
        public static MefHostServices HostServices { get; }

        /// <summary>
        /// Holds every editor that still has OnEditorLostFocus attached, so CloseExpressionEditors
        /// can detach each one.
        /// </summary>
        private readonly HashSet<IExpressionEditorInstance> _editors = new HashSet<IExpressionEditorInstance>();
        private WorkflowDesigner Designer { get; }

        static VisualBasicExpressionEditorService()
        {
            HostServices = MefHostServices.Create(MefHostServices.DefaultAssemblies);
            // The completion request on an empty document at position 0 runs on a thread-pool
            // task; neither the task nor its returned completions are awaited, so the type
            // initializer does not wait for it.
            Task.Run(() =>
            {
                var service = VisualBasicCompletionService.GetCompletionService(string.Empty, out var document, null, null, null);
                service.GetCompletionsAsync(document, 0, new CompletionTrigger());
            });
        }

        public VisualBasicExpressionEditorService(WorkflowDesigner designer)
        {
            Designer = designer;
        }

        public void CloseExpressionEditors()
        {
            // Detaching before clearing stops editors that outlive this call from committing text
            // through this service.
            foreach (var editor in _editors)
                editor.LostAggregateFocus -= OnEditorLostFocus;
            _editors.Clear();
        }

        public IExpressionEditorInstance CreateExpressionEditor(AssemblyContextControlItem assemblies,
            ImportedNamespaceContextItem importedNamespaces, List<ModelItem> variables, string text)
        {
            var editor = new VisualBasicExpressionEditorInstance(assemblies,importedNamespaces, variables) {Text = text};
            editor.LostAggregateFocus += OnEditorLostFocus;
            _editors.Add(editor);
            return editor;
        }

        /// <summary>
        /// The size and expression-type overloads ignore those extra arguments and create the same
        /// editor as the four-argument overload.
        /// </summary>
        public IExpressionEditorInstance CreateExpressionEditor(AssemblyContextControlItem assemblies,
            ImportedNamespaceContextItem importedNamespaces, List<ModelItem> variables, string text, Size initialSize)
            => CreateExpressionEditor(assemblies, importedNamespaces, variables, text);

        public IExpressionEditorInstance CreateExpressionEditor(AssemblyContextControlItem assemblies,
            ImportedNamespaceContextItem importedNamespaces, List<ModelItem> variables, string text,
            System.Type expressionType)
            => CreateExpressionEditor(assemblies, importedNamespaces, variables, text);

        public IExpressionEditorInstance CreateExpressionEditor(AssemblyContextControlItem assemblies,
            ImportedNamespaceContextItem importedNamespaces, List<ModelItem> variables, string text,
            System.Type expressionType,
            Size initialSize)
            => CreateExpressionEditor(assemblies, importedNamespaces, variables, text);

        /// <summary>
        /// Commits the editor's text through the designer when an expression editor loses focus
        /// </summary>
        private void OnEditorLostFocus(object sender, System.EventArgs e)
        {
            if (!(sender is IExpressionEditorInstance editor))
                return;
            // The routed command is executed without an explicit target, so WPF raises it from the
            // element holding keyboard focus, with the editor text as the parameter.
            DesignerView.CommitCommand.Execute(editor.Text);
        }

        public void UpdateContext(AssemblyContextControlItem assemblies, ImportedNamespaceContextItem importedNamespaces)
        {
        }
    }
}
