/*
 * Carries out the shared ribbon actions: opening web pages and a prefilled mail through the shell,
 * opening the settings file, and showing or activating the licence. Results reach the user through
 * NotificationManager, not through return values. InsertLicenseKey reads a key, checks its form,
 * activates it through LicenseManager, and then shows either the service's notification or a local
 * error.
 */
using System;
using System.Diagnostics;
using Microsoft.VisualBasic;
using PowerUser.Model.Enums;
using PowerUser.Properties;
using PuCommon.Model.Enums;
using PuCommon.Model.Helpers;
using PuCommon.Model.Notifications;

namespace PowerUser.Model.Helpers
{
    /// <summary>
    /// The actions of the shared ribbon controls and of the tips.
    /// </summary>
    public static class OfficeActions
    {
        public const string WEB_SITE_URL = "https://www.power-user.example/";
        public const string USER_GUIDE_URL = WEB_SITE_URL + "user-guide";
        public const string VIDEOS_URL = WEB_SITE_URL + "videos";
        public const string BLOG_URL = WEB_SITE_URL + "blog";

        public static void GoToWebSite() => Process.Start(WEB_SITE_URL);

        public static void OpenUserGuide() => Process.Start(USER_GUIDE_URL);

        public static void OpenVideos() => Process.Start(VIDEOS_URL);

        public static void OpenBlog() => Process.Start(BLOG_URL);

        public static void RecommendPowerUser()
        {
            // Subject and body are percent-escaped so that spaces or "&" in the texts cannot break
            // the mailto query; the body ends with the web site address.
            Process.Start($"mailto:?subject={Uri.EscapeDataString(Resources.RECOMMEND_MAIL_SUBJECT)}&body={Uri.EscapeDataString(Resources.RECOMMEND_MAIL_BODY + " " + WEB_SITE_URL)}");
        }

        /// <summary>
        /// Opens the user settings file in the system's editor.
        /// </summary>
        public static void OpenUserSettings()
        {
            var settings = UserSettingsManagerPu.Instance;
            // Saving first creates the folder and the file when no setting has been written yet,
            // so Process.Start has a file to open.
            settings.Save();
            Process.Start(settings.FilePath);
        }

        public static void ShowLicenseInformation()
        {
            // Reads the state from the last licence request; it is false until a request in this
            // session gets an answer that the service marks as valid.
            var text = LicenseManager.Instance.IsValidLicense ? Resources.YOUR_PREMIUM_LICENSE_IS_ACTIVE : Resources.YOU_ARE_USING_THE_FREE_VERSION;
            NotificationManager.AddNotification(new Notification(text, Resources.ABOUT_YOUR_LICENSE));
        }

        /// <summary>
        /// Asks for a licence key and activates it for the current user with the licence service.
        /// </summary>
        public static void InsertLicenseKey()
        {
            // Trim turns an answer of only spaces into the empty string, which, like cancelling
            // the box, returns without any message.
            var licenseKey = Interaction.InputBox(Resources.PLEASE_ENTER_YOUR_LICENSE_KEY, Resources.INSERT_LICENSE_KEY).Trim();
            if (licenseKey.Length == 0)
            {
                return;
            }
            if (!Helper.IsLicenseKey(licenseKey))
            {
                NotificationManager.AddNotification(new Notification(Resources.THIS_IS_NOT_A_VALID_LICENSE_KEY, Resources.INSERT_LICENSE_KEY, NotificationType.Error));
                return;
            }
            var response = LicenseManager.Instance.OnlyActivateLicense(licenseKey, Environment.UserName, ClientContextType.AddIn);
            // A managed response that carries a notification is shown as it is. Otherwise the
            // error depends on IsValidLicense after the call; a failed request leaves that value
            // unchanged, so the error appears only if it was already false.
            if (response.IsManaged && response.Notification != null)
            {
                NotificationManager.AddNotification(response.Notification);
            }
            else if (!LicenseManager.Instance.IsValidLicense)
            {
                LogHelper.Warning("The licence could not be activated.");
                NotificationManager.AddNotification(new Notification(Resources.THE_LICENSE_COULD_NOT_BE_ACTIVATED, Resources.INSERT_LICENSE_KEY, NotificationType.Error));
            }
        }
    }
}
