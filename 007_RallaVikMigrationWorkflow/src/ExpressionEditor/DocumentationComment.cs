/*
 * Exposes the text parts of a parsed XML documentation comment by wrapping the Roslyn
 * DocumentationComment type, which is reached only through reflection. FromXmlFragment loads that
 * type from Microsoft.CodeAnalysis.Workspaces, calls its static parser and keeps the result. Each
 * property then reads the same-named property from that object when it is read.
 */
using System;

namespace RallaVik.Migration.Workflow.ExpressionEditor
{
    public class DocumentationComment
    {
        /// <summary>
        /// Typed as object because the wrapped type is only known at runtime; it holds whatever the
        /// static parser returned.
        /// </summary>
        private readonly object/*DocumentationComment*/ _roslynDocumentationComment;

        /// <summary>
        /// Each property passes its own name, so the names must match the Roslyn members exactly.
        /// </summary>
        public bool HadXmlParseError => GetPropertyValue<bool>(nameof(HadXmlParseError));
        public string FullXmlFragment => GetPropertyValue<string>(nameof(FullXmlFragment));
        public string ExampleText => GetPropertyValue<string>(nameof(ExampleText));
        public string SummaryText => GetPropertyValue<string>(nameof(SummaryText));
        public string ReturnsText => GetPropertyValue<string>(nameof(ReturnsText));
        public string ValueText => GetPropertyValue<string>(nameof(ValueText));
        public string RemarksText => GetPropertyValue<string>(nameof(RemarksText));
        public string CompletionListCref => GetPropertyValue<string>(nameof(CompletionListCref));

        private DocumentationComment(object roslynDocumentationComment)
        {
            _roslynDocumentationComment = roslynDocumentationComment;
        }

        public static DocumentationComment FromXmlFragment(string xml)
        {
            var documentationCommentType = Type.GetType(
                "Microsoft.CodeAnalysis.Shared.Utilities.DocumentationComment, Microsoft.CodeAnalysis.Workspaces");

            var roslynDocumentationComment = documentationCommentType.GetMethod(nameof(FromXmlFragment))
                .Invoke(null, new object[] { xml });

            return new(roslynDocumentationComment);
        }

        /// <summary>
        /// Looks the property up again on every read, with no caching; for bool the cast unboxes
        /// the reflected value.
        /// </summary>
        private T GetPropertyValue<T>(string propertyName)
            => (T)_roslynDocumentationComment.GetType().GetProperty(propertyName)
                .GetValue(_roslynDocumentationComment);
    }
}
