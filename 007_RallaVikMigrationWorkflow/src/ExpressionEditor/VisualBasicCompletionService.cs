/*
 * Builds a throwaway Roslyn workspace holding one Visual Basic script document so that a
 * completion service can answer for an expression. GetMetadataReferences turns assembly names into
 * references, with XML docs where a matching file exists, ready for the references parameter. The
 * variables text is put in front of the expression, so document positions are shifted by its
 * length.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Completion;
using Microsoft.CodeAnalysis.Text;
using Microsoft.CodeAnalysis.VisualBasic;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Reflection;

namespace RallaVik.Migration.Workflow.ExpressionEditor
{
    public static class VisualBasicCompletionService
    {
        private const string ReferenceAssemblyPath =
            @"C:\Program Files (x86)\Reference Assemblies\Microsoft\Framework\.NETFramework\v4.7.2";

        /// <summary>
        /// Each call makes a new workspace that owns the returned service and document. The
        /// document text is variables followed by text, so index 5 of text lies at 45 when
        /// variables is 40 characters long.
        /// </summary>
        public static CompletionService GetCompletionService(
            string text,
            out Document document,
            IEnumerable<GlobalImport> imports = null!,
            IEnumerable<MetadataReference> references = null!,
            string variables = null!)
        {
            var workspace = new AdhocWorkspace(VisualBasicExpressionEditorService.HostServices);
            // Global imports apply to the whole project, so imported namespaces are usable without
            // Imports lines in the expression.
            var options = new VisualBasicCompilationOptions(
                outputKind: OutputKind.DynamicallyLinkedLibrary,
                scriptClassName: "Script",
                globalImports: imports);

            var projectId = ProjectId.CreateNewId();

            var projectInfo = ProjectInfo.Create(projectId, VersionStamp.Create(), "Script", "Script", LanguageNames.VisualBasic)
                .WithMetadataReferences(references)
                .WithCompilationOptions(options);

            var project = workspace.AddProject(projectInfo);
            var documentId = DocumentId.CreateNewId(project.Id);
            var textLoader = TextLoader.From(TextAndVersion.Create(
                SourceText.From($"{variables ?? String.Empty}{text}"), VersionStamp.Create()));

            // Script kind lets top-level declarations and statements parse without an enclosing
            // type.
            var documentInfo = DocumentInfo.Create(documentId, "Script", sourceCodeKind: SourceCodeKind.Script, loader: textLoader);
            document = workspace.AddDocument(documentInfo);

            return CompletionService.GetService(document);
        }

        /// <summary>
        /// Each name is loaded into the running process to find its file. The docs are looked for
        /// under the same file name with an .xml extension in the reference folder, so
        /// System.Core.dll maps to System.Core.xml there. When that file is absent, the reference
        /// has no documentation.
        /// </summary>
        public static IEnumerable<MetadataReference> GetMetadataReferences(IEnumerable<string> assemblyNames)
        {
            var references = new List<MetadataReference>();
            foreach (var assemblyName in assemblyNames)
            {
                // A failure for one name drops only that name; later names are still processed.
                try
                {
                    var assembly = Assembly.Load(assemblyName);
                    var xmlFilePath = Path.Combine(ReferenceAssemblyPath,
                        Path.ChangeExtension(Path.GetFileName(assembly.Location), "xml"));

                    var documentationProvider = File.Exists(xmlFilePath) ?
                        XmlDocumentationProvider.CreateFromFile(xmlFilePath) : null;

                    references.Add(MetadataReference.CreateFromFile(assembly.Location,
                        documentation: documentationProvider));
                }
                catch
                {
                    // Just ignore and continue for now.
                }
            }

            return references;
        }
    }
}
