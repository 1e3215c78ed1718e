using System;
using System.IO;
using PowerUser.Model.Interfaces;

namespace PowerUser.Model.Library.Templates
{
    /// <summary>
    /// A template file that the user added to the library from this computer or the network.
    /// </summary>
    public class ConfiguredTemplates
    {
        public string FilePath { get; }

        public ConfiguredTemplates(string filePath)
        {
            FilePath = filePath;
        }
    }

    /// <summary>
    /// A configured template as the library shows it; its preview is kept in the previews folder.
    /// </summary>
    public class SharedTemplate : ISharedLibraryWithPreview
    {
        public static string PreviewsFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PowerUser", "Previews");

        public string Name { get; }
        public string LocalPath { get; }
        public string Extension { get; }
        public string PreviewLocalPath { get; }
        public bool FileExist => File.Exists(LocalPath);
        public bool PreviewFileExist => File.Exists(PreviewLocalPath);

        public SharedTemplate(ConfiguredTemplates configuredTemplates)
        {
            LocalPath = configuredTemplates.FilePath;
            Name = Path.GetFileNameWithoutExtension(LocalPath);
            Extension = Path.GetExtension(LocalPath);
            PreviewLocalPath = Path.Combine(PreviewsFolder, $"{(uint)LocalPath.ToLowerInvariant().GetHashCode():X8}.png");
        }
    }
}
