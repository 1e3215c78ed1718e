/*
 * Holds company-shared Excel templates grouped by key, first passing their files to the base
 * DownloadFiles and then recording the list. Each Initialize call replaces the entry for its key,
 * so repeating a key overwrites rather than appends. HasExcelTemplates becomes true once any key
 * is stored, even if that key's list is empty or DownloadFiles returned false.
 */
using System.Collections.Generic;
using System.Linq;
using PowerUser.Model.Interfaces;
using PowerUser.Model.SharedLibraries;
using PowerUser.ViewModels;
using ZalbeVik.Model;
using PuCommon.Model;
using PuCommon.Model.Enums;
using PuCommon.Model.Helpers;
using PuCommon.Model.Notifications;
using PuCommon.Properties;

namespace ZalbeVik.ViewModels.Library.Templates
{
    public class InsertExcelCompanyTemplates : InsertExcelTemplatesImpl
    {
        public override List<PuImageBaseViewModel> Images { get; set; } = new List<PuImageBaseViewModel>();

        readonly Dictionary<string, List<PuImageBaseViewModel>> _dictTeamsImages = new Dictionary<string, List<PuImageBaseViewModel>>();
        protected Dictionary<string, List<PuSharedExcelTemplate>> CompanySharedExcelTemplates = new Dictionary<string, List<PuSharedExcelTemplate>>();
        internal bool Initialize(string templateKey, List<PuSharedExcelTemplate> puSharedExcelTemplates, ref List<ISharedLibraryWithPreview> excelTemplatesLoadFailed)
        {
            // Each template is upcast to ISharedLibraryWithPreview for the base download. The
            // caller's ref list is passed straight through to it, and the download's result is the
            // method's return value.
            var returnValue = DownloadFiles(puSharedExcelTemplates.Select<PuSharedExcelTemplate, ISharedLibraryWithPreview>(p => p).ToList(), ref excelTemplatesLoadFailed);
            // The list is stored under its key after the download, whatever DownloadFiles
            // returned.
            CompanySharedExcelTemplates[templateKey] = puSharedExcelTemplates;
            return returnValue;
        }

        internal bool HasExcelTemplates => CompanySharedExcelTemplates.Count > 0;

        protected override void StartProgressManager(PowerUser.Model.PuImage puImageTemplate)
        {
            ProgressManager.Show(string.Format(Translations.INSERTING_COMPANY_EXCEL_TEMPLATE_COLON_X, puImageTemplate.Description));
        }
    }
}
