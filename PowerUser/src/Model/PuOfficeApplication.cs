using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using PowerUser.Model.CustomUI;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.Backstage;
using PowerUser.Model.CustomUI.Artefacts.ContextMenus;
using PowerUser.Model.CustomUI.Artefacts.Ribbon;
using PowerUser.Model.Enums;
using PowerUser.Model.FeatureUsages;
using PowerUser.Model.Helpers;
using PowerUser.Model.Interfaces;
using PowerUser.Model.Notifications;
using PowerUser.Properties;
using PuCommon.Model.Helpers;
using PuCommon.Model.Notifications;

namespace PowerUser.Model
{
    /// <summary>
    /// The Office application the add-in runs in. Each application (Excel, ...) gives its window,
    /// its helpers and its custom UI; this base derives the Office version, the add-in folder and the
    /// custom UI XML from them, and picks the tips to show.
    /// </summary>
    public abstract class PuOfficeApplication
    {
        public enum OfficeVersions
        {
            V2007 = 2007,
            V2010 = 2010,
            V2013 = 2013,
            V2016 = 2016,
            V2019 = 2019,
            V2021 = 2021,
            V2024 = 2024
        }

        protected ColorHelper _officeColorHelper;

        public abstract bool HasActiveOfficeObject { get; }
        public abstract bool ActiveOfficeObjectHasWindows { get; }
        public abstract bool IsInitialized { get; }
        public abstract bool IsVisible { get; }
        public abstract bool CanRibbonBeEnabled { get; }

        public abstract RibbonConstants RibbonConstants { get; }
        public abstract BackstageConstants BackstageConstants { get; }
        public abstract ContextMenusConstants ContextMenusConstants { get; }
        public abstract CustomUiCreator CustomUiCreator { get; }
        public abstract ColorHelper ColorHelper { get; }
        public abstract FontHelper FontHelper { get; }
        public abstract ActionManager ActionManager { get; }
        public abstract LanguageManager LanguageManager { get; }
        public abstract UserSettingsManager UserSettingsManager { get; }
        public abstract IFeatureUsageKeys FeatureUsageKeys { get; }
        public abstract IOfficeEvents OfficeEvents { get; }

        public abstract OfficeApplication OfficeApplication { get; }

        /// <summary>
        /// "major.minor.build", e.g. "16.0.12345".
        /// </summary>
        public abstract string Version { get; }
        public abstract string Name { get; }
        public abstract double Width { get; }
        public abstract double Height { get; }
        public abstract double Top { get; }
        public abstract double Left { get; }
        public abstract WindowState WindowState { get; }
        public abstract int Hwnd { get; }

        protected abstract List<NotificationImpl> HintNotifications { get; }
        protected abstract List<NotificationImpl> BlogNotifications { get; }
        protected abstract List<NotificationImpl> FreeVersionNotifications { get; }
        protected abstract bool CanShowHintNotification { get; }

        /// <summary>
        /// Office 2016 and later all report 16.0; they differ by build number.
        /// </summary>
        public OfficeVersions OfficeVersion => GetOfficeVersion(Version);

        public static OfficeVersions GetOfficeVersion(string version)
        {
            var parts = version.Split('.');
            var major = int.Parse(parts[0]);
            var build = parts.Length > 2 ? int.Parse(parts[2]) : 0;
            switch (major)
            {
                case 12:
                    return OfficeVersions.V2007;
                case 14:
                    return OfficeVersions.V2010;
                case 15:
                    return OfficeVersions.V2013;
            }
            if (major < 12) return OfficeVersions.V2007;
            if (build < 10827) return OfficeVersions.V2016;
            if (build < 14332) return OfficeVersions.V2019;
            if (build < 17932) return OfficeVersions.V2021;
            return OfficeVersions.V2024;
        }

        /// <summary>
        /// The folder the add-in is installed in, which holds its content.
        /// </summary>
        public string FolderPath => Path.GetDirectoryName(GetType().Assembly.Location);

        public virtual bool IsProtectedOrInSlideShow => false;

        /// <summary>
        /// The custom UI XML that Office asks the add-in for.
        /// </summary>
        public string GetCustomUi()
        {
            var customUi = new CustomUi();
            CustomUiCreator.GetCustomUi(customUi);
            return customUi.ToString();
        }

        /// <summary>
        /// Warns when the add-in runs in an Office version older than it supports.
        /// </summary>
        public static void CheckVersion()
        {
            var application = OfficeGlobals.Instance.PuOfficeApplication;
            if (application.OfficeVersion < OfficeVersions.V2013)
            {
                LogHelper.Warning($"Office version {application.Version} is not supported.");
                NotificationManager.AddNotification(new LeftPositionNotification(
                    string.Format(Resources.THIS_VERSION_OF_OFFICE_X_IS_NOT_SUPPORTED, application.Version),
                    Resources.OFFICE_VERSION));
            }
        }

        /// <summary>
        /// The next tip to show: blog posts or premium prompts in the free version, hints otherwise;
        /// null when no tip is due.
        /// </summary>
        public NotificationImpl GetNextNotification()
        {
            if (!CanShowHintNotification) return null;
            List<NotificationImpl> notifications;
            if (!LicenseManager.Instance.IsValidLicense)
                notifications = FreeVersionNotifications;
            else
                notifications = Helper.IsRandomOneOf(2) ? BlogNotifications : HintNotifications;
            return notifications.Count == 0 ? null : notifications[Random.Next(notifications.Count)];
        }

        private static readonly Random Random = new Random();

        /// <summary>
        /// The tips every add-in shows, about the features the framework brings.
        /// </summary>
        protected List<NotificationImpl> GetCommonNotifications()
        {
            return new List<NotificationImpl>
            {
                new HintNotification(Resources.HINT_NOTIFICATION_FIND_ICONS_PICTURES_CHARTS_AND_MAPS_IN_THE_LIBRARY,
                    CustomUiConstants.GetCustomUiControl("btnDefaultLibrary").GetImage(),
                    new NotificationAction(() => ActionManager.OnToggleButtonClicked("btnDefaultLibrary", true))),
                new HintNotification(Resources.HINT_NOTIFICATION_CHOOSE_WHICH_TIPS_YOU_SEE_IN_YOUR_SETTINGS,
                    CustomUiConstants.GetCustomUiControl("BtnSettings").GetImage(),
                    new NotificationAction(OfficeActions.OpenUserSettings))
            };
        }

        protected NotificationImpl BlogNotificationFactory(string text, NotificationAction action)
        {
            return new BlogNotification(text, action);
        }
    }
}
