using PowerUser.Model.Enums;

namespace ZalbeVik.ViewModels.Library
{
    /// <summary>
    /// The library pane of Excel: the library it opens on, set by the ribbon button that opens it.
    /// </summary>
    internal class PuExcelInserter
    {
        public static PuExcelInserter Instance { get; } = new PuExcelInserter();

        public LibraryType StartupLibrary { get; private set; }

        private PuExcelInserter()
        {
        }

        public void SetStartupLibrary(LibraryType libraryType)
        {
            StartupLibrary = libraryType;
        }
    }
}
