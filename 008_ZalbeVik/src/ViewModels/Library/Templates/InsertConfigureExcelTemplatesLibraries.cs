/*
 * Lets the user pick an Excel file and register it as a configured templates library in the user
 * settings. A path that is already registered is refused with an error notification. The image
 * list is handed in through Initialize rather than built here, and insertion shows a fixed loading
 * message. A successful registration returns a view model whose callback re-raises
 * ConfiguredTemplatesUpdated, so listeners on this object hear about changes made through that
 * view model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PowerUser.Model.Library.Templates;
using PowerUser.ViewModels;
using ZalbeVik.Model.Helpers;
using PuCommon.Model;
using PuCommon.Model.Enums;
using PuCommon.Model.Helpers;
using PuCommon.Model.Notifications;
using PuCommon.Properties;

namespace ZalbeVik.ViewModels.Library.Templates
{
    public class InsertConfigureExcelTemplatesLibraries : InsertExcelTemplatesImpl
    {
        public override List<PuImageBaseViewModel> Images { get; set; } = new List<PuImageBaseViewModel>();

        public event System.EventHandler<PowerUser.ViewModels.Library.Templates.PuConfiguredTemplateBaseViewModel> ConfiguredTemplatesUpdated;

        protected override void StartProgressManager(PowerUser.Model.PuImage puImageTemplate)
        {
            ProgressManager.Show(Translations.LOADING_CONFIGURE_LIBRARIES);
        }

        /// <summary>
        /// Stores the caller's list reference itself, so later changes made through either
        /// reference are seen by both.
        /// </summary>
        public void Initialize(List<PuImageBaseViewModel> images)
        {
            Images = images;
        }

        /// <summary>
        /// Returns false with a null out value when the dialog is cancelled or the file is already
        /// registered. Only when it returns true is the out value a new view model.
        /// </summary>
        internal bool TryAddConfiguredTemplate(out PuConfiguredTemplateViewModel puConfiguredTemplateViewModel)
        {
            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = PuConstants.ANY_SUPPORTED_EXCEL_FILE_FILTER;
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    puConfiguredTemplateViewModel = null;
                    return false;
                }

                var configuredTemplatesLibraries = ConstantsExcel.Instance.UserSettingsManager.ConfiguredTemplatesLibraries;
                var configuredShortCut = new ConfiguredTemplates(openFileDialog.FileName);

                // The duplicate check compares the new entry's FilePath with each stored entry's
                // FilePath using ==. No notification is raised for a cancelled dialog, only for a
                // duplicate.
                if (configuredTemplatesLibraries.Any(s => s.FilePath == configuredShortCut.FilePath))
                {
                    var notification = new Notification(
                        Translations.NOTIFICATION_TEXT_A_LIBRARY_HAS_ALREADY_BEEN_DEFINED_FOR_THIS_FILE,
                        Translations.NOTIFICATION_TITLE_A_LIBRARY_HAS_ALREADY_BEEN_DEFINED_FOR_THIS_FILE,
                        NotificationType.Error);
                    NotificationManager.AddNotification(notification);

                    puConfiguredTemplateViewModel = null;
                    return false;
                }

                // The list is changed in place and then assigned back through the settings setter,
                // so whatever that setter does runs with the updated list.
                configuredTemplatesLibraries.Add(configuredShortCut);
                ConstantsExcel.Instance.UserSettingsManager.ConfiguredTemplatesLibraries = configuredTemplatesLibraries;
                // The lambda reads the event when it fires rather than when it is created, so
                // subscribers added after this view model is built are still notified.
                puConfiguredTemplateViewModel = new PuConfiguredTemplateViewModel(configuredShortCut, (sender, e) => ConfiguredTemplatesUpdated?.Invoke(sender, e));
                return true;
            }
        }
    }
}
