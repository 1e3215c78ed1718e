using PuCommon.Model;

namespace PowerUser.ViewModels.Library
{
    /// <summary>
    /// One item of a library extension, with where its preview and its content are in the
    /// extension's resources. Its size is known once the preview is loaded.
    /// </summary>
    public class PuLibraryImageViewModel : PuImageBaseViewModel
    {
        public PuLibraryImageViewModel(string id, string previewPath, string contentPath) : base(0, 0)
        {
            Id = id;
            PreviewPath = previewPath;
            ContentPath = contentPath;
        }

        public string Id { get; }

        public string PreviewPath { get; }

        public string ContentPath { get; }
    }
}
