using System.IO;
using PowerUser.Model.Interfaces;
using PuCommon.Model;

namespace PowerUser.ViewModels.Library
{
    /// <summary>
    /// One item of a library extension. Its preview and its content are the extension's embedded
    /// resources "{Namespace}.{folder, with "." for "/"}{Id}{file extension}", written to files the
    /// first time they are asked for. Its size is known once the preview is loaded.
    /// </summary>
    public class PuLibraryImageViewModel : PuImageBaseViewModel
    {
        public PuLibraryImageViewModel(IPuLibraryExtension extension, string id) : base(0, 0)
        {
            Extension = extension;
            Id = id;
        }

        public IPuLibraryExtension Extension { get; }

        public string Id { get; }

        public string PreviewPath => GetFile(Extension.PreviewsFolder.Replace("/", "."), Extension.PreviewFilesExtension);

        public string ContentPath => GetFile(Extension.ContentFolderAddIn, Extension.ContentFilesExtension);

        /// <summary>
        /// Null when the extension has no such resource.
        /// </summary>
        private string GetFile(string folder, string fileExtension)
        {
            var assembly = Extension.GetAssembly();
            var name = $"{Extension.Namespace}.{folder}{Id}{fileExtension}";
            var path = Path.Combine(Path.GetTempPath(), "PowerUser", "Library", assembly.ManifestModule.ModuleVersionId.ToString("N"), name);
            if (File.Exists(path)) return path;
            using (var stream = assembly.GetManifestResourceStream(name))
            {
                if (stream == null) return null;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var file = File.Create(path))
                {
                    stream.CopyTo(file);
                }
            }
            return path;
        }
    }
}
