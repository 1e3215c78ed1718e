/*
 * Builds the gallery of configured Excel template libraries from user settings. Each stored
 * library path that exists on disk and has an Excel extension becomes a SharedTemplate. Each of
 * those then becomes an image view model sized from its preview file. The constructor runs
 * Initialize, and later calls do nothing because SharedTemplates is already set.
 * HasSharedTemplates re-reads settings and disk on every access, so it can disagree with the
 * cached Images list. Insertion progress shows the chosen template's description.
 */
using System.Collections.Generic;
using System.IO;
using PowerUser.Model.Library.Templates;
using PowerUser.ViewModels;
using ZalbeVik.Model.Helpers;
using PuCommon.Model;
using PuCommon.Model.Helpers;
using PuCommon.Properties;
using PuCommon.ViewModels.Common;

namespace ZalbeVik.ViewModels.Library.Templates
{
    public class InsertConfiguredTemplates : InsertExcelTemplatesImpl
    {
        public override List<PuImageBaseViewModel> Images { get; set; }

        protected List<SharedTemplate> SharedTemplates { get; private set; }

        /// <summary>
        /// Rescans the settings and file system on each read instead of using the cached
        /// SharedTemplates.
        /// </summary>
        internal bool HasSharedTemplates => GetAllSharedTemplates().Count > 0;

        internal InsertConfiguredTemplates()
        {
            Initialize();
        }

        internal bool Initialize()
        {
            // The guard makes initialization happen once. It returns false if the templates were
            // already loaded and true after building them.
            if (SharedTemplates != null) return false;

            Images = new List<PuImageBaseViewModel>();
            SharedTemplates = new List<SharedTemplate>();

            SharedTemplates = GetAllSharedTemplates();
            foreach (var sharedTemplate in SharedTemplates)
            {
                var image = GetPuImageViewModel(sharedTemplate);
                Images.Add(image);
            }

            return true;
        }

        /// <summary>
        /// Width is always 320. With a preview file, the height is the preview's own pixel height,
        /// unscaled, and SetPreviewSize receives the real dimensions; for example, a 960 by 480
        /// preview gives PuSize(320, 480). Without a preview file the size is 320 by 160. The view
        /// model gets puSize's Width and Height cast to int.
        /// </summary>
        internal static PuImageBaseViewModel GetPuImageViewModel(SharedTemplate sharedTemplate)
        {
            PuSize puSize;
            if (File.Exists(sharedTemplate.PreviewLocalPath))
            {
                var image = Helper.LoadImageFromPath(sharedTemplate.PreviewLocalPath);
                puSize = new PuSize(320, image.Height);
                puSize.SetPreviewSize(image.Width, image.Height);
            }
            else
            {
                puSize = new PuSize(320, 160);
                puSize.SetPreviewSize(320, 160);
            }

            var puImageViewModel = new PuImageViewModel(new PowerUser.Model.PuImage(
                "PuResources", "", "", sharedTemplate.LocalPath, sharedTemplate.PreviewLocalPath, sharedTemplate.Name,
                null, new List<PuCategoryViewModel>(), new List<PuCategoryViewModel>(),
                new List<PuCategoryViewModel>(), null, sharedTemplate.Extension), (int)puSize.Width, (int)puSize.Height);
            return puImageViewModel;
        }

        public List<SharedTemplate> GetAllSharedTemplates()
        {
            var allSharedTemplates = new List<SharedTemplate>();
            var configureLibraries = ConstantsExcel.Instance.UserSettingsManager.ConfiguredTemplatesLibraries;
            foreach (var configureTemplatesLibrary in configureLibraries)
            {
                // Libraries whose file is missing or lacks an Excel extension are skipped
                // silently, so they leave no image and no error.
                if (!File.Exists(configureTemplatesLibrary.FilePath)) continue;

                if (!Helper.HasExcelExtension(configureTemplatesLibrary.FilePath)) continue;

                var sharedTemplate = new SharedTemplate(configureTemplatesLibrary);
                allSharedTemplates.Add(sharedTemplate);
            }

            return allSharedTemplates;
        }

        protected override void StartProgressManager(PowerUser.Model.PuImage puImageTemplate)
        {
            ProgressManager.Show(string.Format(Translations.INSERTING_CONFIGURED_EXCEL_TEMPLATE_COLON_X, puImageTemplate.Description));
        }
    }
}
