using System.IO;
using System.Reflection;

namespace PuCommon.Model.Helpers
{
    public partial class EmbeddedResource
    {
        public static EmbeddedResource Instance { get; } = new EmbeddedResource();

        /// <summary>
        /// The text of an embedded resource of the assembly, or null when it has none by that name.
        /// </summary>
        public string GetFileContent(string resourceName, Assembly assembly)
        {
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null) return null;
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
