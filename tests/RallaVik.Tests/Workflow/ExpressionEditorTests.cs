using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.VisualBasic;
using Microsoft.CodeAnalysis.VisualBasic.Syntax;
using RallaVik.Migration.Workflow.ExpressionEditor;
using Xunit;

namespace RallaVik.Tests.Workflow
{
    // The completion service itself takes its host services from the editor service, a
    // System.Activities.Presentation type that Mono lacks; the overload window's provider loads.
    public class ExpressionEditorTests
    {
        [Fact]
        public void UnfinishedCallOffersEachOverloadWithItsSummary()
        {
            var source = @"Module M
    ''' <summary>Greets by name.</summary>
    Function Greet(name As String) As String
        Return name
    End Function
    ''' <summary>Greets by number.</summary>
    Function Greet(number As Integer) As String
        Return CStr(number)
    End Function
    Sub Run()
        Dim result = Greet(";
            var tree = VisualBasicSyntaxTree.ParseText(source, new VisualBasicParseOptions(documentationMode: DocumentationMode.Parse));
            var compilation = VisualBasicCompilation.Create("Script", new[] { tree },
                new[] { MetadataReference.CreateFromFile(typeof(object).Assembly.Location) });
            // As the editor does: the last call in the text is the one whose bracket was typed.
            var call = tree.GetRoot().DescendantNodes().OfType<InvocationExpressionSyntax>().Last();

            var provider = new ExpressionOverloadProvider(compilation.GetSemanticModel(tree).GetSymbolInfo(call));

            Assert.Equal(2, provider.Count);
            Assert.Equal("1 of 2", provider.CurrentIndexText);
            var first = provider.CurrentContent;
            provider.SelectedIndex = 1;
            Assert.Equal("2 of 2", provider.CurrentIndexText);
            Assert.Equal(new[] { "Greets by name.", "Greets by number." }, new[] { first, provider.CurrentContent }.Cast<string>().OrderBy(s => s));
            Assert.StartsWith("Public Function Greet(", (string)provider.CurrentHeader);
        }
    }
}
