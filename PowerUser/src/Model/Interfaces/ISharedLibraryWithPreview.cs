namespace PowerUser.Model.Interfaces
{
    /// <summary>
    /// A library file kept on this computer, with a preview picture beside it.
    /// </summary>
    public interface ISharedLibraryWithPreview
    {
        string Name { get; }
        string LocalPath { get; }
        string PreviewLocalPath { get; }
        bool FileExist { get; }
        bool PreviewFileExist { get; }
    }
}
