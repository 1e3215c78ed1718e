// Stand-in for ICSharpCode.AvalonEdit.Highlighting: the named highlighting definitions that an
// editor can be given. The stand-in editor draws no colours, so a definition is its name.
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    public class HighlightingManager
    {
        private class HighlightingDefinition : IHighlightingDefinition
        {
            public string Name { get; set; }
        }

        private readonly Dictionary<string, IHighlightingDefinition> _definitions = new Dictionary<string, IHighlightingDefinition>();

        public static HighlightingManager Instance { get; } = new HighlightingManager();

        private HighlightingManager()
        {
            foreach (var name in new[] { "C#", "VB", "XML" })
                _definitions[name] = new HighlightingDefinition { Name = name };
        }

        public IHighlightingDefinition GetDefinition(string name)
        {
            _definitions.TryGetValue(name, out var definition);
            return definition;
        }
    }
}
