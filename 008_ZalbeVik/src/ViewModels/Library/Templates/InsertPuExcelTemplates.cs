/*
 * Loads shared Excel templates for insertion. Initialize passes the templates to the base
 * DownloadFiles, together with the caller's failure list by ref, and returns that call's result.
 * It also stores the templates under templateKey. Progress for an insertion is shown with a
 * translated message that includes the template's description.
 */
using PowerUser.Model;
using PowerUser.Model.Interfaces;
using PowerUser.Model.SharedLibraries;
using PowerUser.ViewModels;
using ZalbeVik.Model.Helpers;
using PuCommon;
using PuCommon.Model;
using System.Collections.Generic;
using System.Linq;

namespace ZalbeVik.ViewModels.Library.Templates
{
    public class InsertPuExcelTemplates : InsertExcelTemplatesImpl
    {
        internal bool Initialize(string templateKey, List<PuSharedExcelTemplate> puSharedExcelTemplates, ref List<ISharedLibraryWithPreview> excelTemplatesPuLoadFailed)
        {
            var result = DownloadFiles(puSharedExcelTemplates.Select(p => p).ToList<ISharedLibraryWithPreview>(), ref excelTemplatesPuLoadFailed);
            // The indexer replaces any list already stored under the same key. The list is stored
            // even when the download reports failure.
            ZaltaVanPuSharedExcelTemplates[templateKey] = puSharedExcelTemplates;

            return result;
        }

        internal bool HasExcelTemplates
        {
            get
            {
                // Counts keys, not templates, so a key whose list is empty still makes this true.
                return ZaltaVanPuSharedExcelTemplates.Count > 0;
            }
        }

        public override List<PuImageBaseViewModel> Images { get; set; } = new List<PuImageBaseViewModel>();
        protected Dictionary<string, List<PuSharedExcelTemplate>> ZaltaVanPuSharedExcelTemplates = new Dictionary<string, List<PuSharedExcelTemplate>>();

        protected override void StartProgressManager(PuImage puImageTemplate)
        {
            ProgressManager.Show(string.Format(PuCommon.Properties.Translations.INSERTING_ZALBEVIK_TEMPLATE_COLON_X, puImageTemplate.Description), 0);
        }
    }
}
