using System;
using System.IO;
using PowerUser.Model.Interfaces;

namespace PowerUser.Model.SharedLibraries
{
    /// <summary>
    /// An Excel template shared from a server: downloaded from its address into the templates folder.
    /// </summary>
    public class PuSharedExcelTemplate : ISharedLibraryWithPreview
    {
        public static string TemplatesFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PowerUser", "Templates");

        public string Name { get; set; }
        public string Url { get; set; }

        public string LocalPath => Path.Combine(TemplatesFolder, Path.GetFileName(new Uri(Url).LocalPath));
        public string PreviewLocalPath => Path.ChangeExtension(LocalPath, ".png");
        public bool FileExist => File.Exists(LocalPath);
        public bool PreviewFileExist => File.Exists(PreviewLocalPath);
    }
}
