/*
 * Describes what the library needs from an extension assembly: names and folders for its files,
 * display options, compatibility, filters and images. ExtensionManager creates each
 * implementation, checks its kind and initializes it.
 */
using System.Collections.Generic;
using System.Reflection;
using PowerUser.Model.Enums;
using PowerUser.Model.Library.Filters;
using PuCommon.Model;

namespace PowerUser.Model.Interfaces
{
    /// <summary>
    /// A library extension assembly: icons, pictures, charts or maps with their previews and filters.
    /// </summary>
    public interface IPuLibraryExtension
    {
        string Name { get; }
        /// <summary>
        /// ExtensionManager.GetExtensionType reads the kind from this text, so it must contain a
        /// kind's name, or the extension is not loaded.
        /// </summary>
        string Namespace { get; }
        string Id { get; }
        string PreviewsFolder { get; }
        string ContentFolder { get; }
        string ContentFolderAddIn { get; }
        string PreviewFilesExtension { get; }
        string ContentFilesExtension { get; }
        /// <summary>
        /// LoadExtensions sorts the extensions by this value, from lowest to highest.
        /// </summary>
        int Order { get; }
        bool IsPowerUserExtension { get; }
        bool ArePreviewsInOriginalSize { get; }
        bool IsCompatible { get; }
        bool IsSvgMultiColor { get; }
        bool CanRecolorIcons { get; }
        bool CanResizeIcon { get; }
        float InsertFactor { get; }
        List<OfficeVersionType> CompatibilityVersions { get; }
        List<Header> Filters { get; }
        Assembly GetAssembly();
        /// <summary>
        /// Called once by LoadExtensions after the instance is created and before it is listed.
        /// </summary>
        void Initialize();
        List<PuImageBaseViewModel> GetPuImages(ExtensionType extensionType);
    }
}
