using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using PowerUser.Model;
using PowerUser.Model.Interfaces;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using PuCommon.ViewModels.Common;

namespace PowerUser.ViewModels.Library.Templates
{
    /// <summary>
    /// A list of templates of the library: the files are fetched once into their local folder and
    /// each gets a preview that the library shows.
    /// </summary>
    public abstract class InsertSharedTemplatesImpl
    {
        public virtual List<PuImageBaseViewModel> Images { get; set; } = new List<PuImageBaseViewModel>();

        /// <summary>
        /// The picture shown for a template that has no preview.
        /// </summary>
        protected virtual string DefaultImage => null;

        protected virtual void CreatePreviewIfNeeded(ISharedLibraryWithPreview libraryWithPreview)
        {
        }

        /// <summary>
        /// Fetches the templates that are not on this computer yet (those with a server address)
        /// and lists each one that is there. Returns false when one could not be had; it is then
        /// added to failed.
        /// </summary>
        public bool DownloadFiles(List<ISharedLibraryWithPreview> libraries, ref List<ISharedLibraryWithPreview> failed)
        {
            var result = true;
            foreach (var library in libraries)
            {
                try
                {
                    if (!library.FileExist && library is Model.SharedLibraries.PuSharedExcelTemplate shared)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(library.LocalPath));
                        using (var client = new WebClient())
                            client.DownloadFile(shared.Url, library.LocalPath);
                    }
                    if (!library.FileExist)
                        throw new FileNotFoundException("The template is not available.", library.LocalPath);

                    Directory.CreateDirectory(Path.GetDirectoryName(library.PreviewLocalPath));
                    CreatePreviewIfNeeded(library);
                    var preview = library.PreviewFileExist ? library.PreviewLocalPath : DefaultImage;
                    Images.Add(new PuImageViewModel(new PuImage("PuResources", "", "", library.LocalPath, preview, library.Name, null,
                        new List<PuCategoryViewModel>(), new List<PuCategoryViewModel>(), new List<PuCategoryViewModel>(), null, Path.GetExtension(library.LocalPath)), 320, 160));
                }
                catch (Exception e)
                {
                    LogHelper.Warning($"The template {library.Name} could not be loaded: {e.Message}");
                    failed.Add(library);
                    result = false;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// A template file the user added to the library; it can be taken out of it again.
    /// </summary>
    public abstract class PuConfiguredTemplateBaseViewModel : MainViewModel
    {
        private readonly EventHandler<PuConfiguredTemplateBaseViewModel> _onConfiguredTemplatesUpdate;

        public Model.Library.Templates.ConfiguredTemplates ConfiguredTemplates { get; }

        public string FilePath => ConfiguredTemplates.FilePath;

        protected abstract List<Model.Library.Templates.ConfiguredTemplates> ConfiguredTemplatesLibraries { get; set; }

        protected PuConfiguredTemplateBaseViewModel(Model.Library.Templates.ConfiguredTemplates configuredTemplates, EventHandler<PuConfiguredTemplateBaseViewModel> onConfiguredTemplatesUpdate)
        {
            ConfiguredTemplates = configuredTemplates;
            _onConfiguredTemplatesUpdate = onConfiguredTemplatesUpdate;
        }

        private System.Windows.Input.ICommand _removeCommand;
        public System.Windows.Input.ICommand RemoveCommand => _removeCommand ?? (_removeCommand = new PuCommon.Views.Helpers.CustomRelayCommand(Remove));

        public void Remove()
        {
            var libraries = ConfiguredTemplatesLibraries;
            libraries.RemoveAll(c => string.Equals(c.FilePath, FilePath, StringComparison.OrdinalIgnoreCase));
            ConfiguredTemplatesLibraries = libraries;
            _onConfiguredTemplatesUpdate?.Invoke(this, this);
        }
    }
}
