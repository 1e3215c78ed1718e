/*
 * Each ribbon label is kept as a delegate that reads its text from Resources when called. The
 * caption is therefore looked up at the moment a callback asks, not when the control is built.
 * RibbonConstants hands these delegates over as GetLabel for the shared buttons and the
 * renew-licence group.
 */
using System;
using PowerUser.Properties;

namespace PowerUser.Model.CustomUI.Artefacts.Ribbon.Properties
{
    /// <summary>
    /// Captions and tips of the controls that every Office add-in's ribbon shares.
    /// </summary>
    internal static class RibbonConstantsLabels
    {
        /// <summary>
        /// Generated Resources properties read through its ResourceManager with the current
        /// Culture, so running the delegate again picks up the culture in force at that call.
        /// </summary>
        internal static Func<string> btnUserGuide = () => Resources.USER_GUIDE;
        internal static Func<string> btnYoutube = () => Resources.VIDEO_TUTORIALS;
        internal static Func<string> btnBlogs = () => Resources.BLOG;
        internal static Func<string> btnDefaultInformation = () => Resources.INFORMATION;
        internal static Func<string> btnAboutYourPowerUserLicense = () => Resources.ABOUT_YOUR_LICENSE;
        internal static Func<string> btnRecommendPowerUser = () => Resources.RECOMMEND_POWER_USER;
        internal static Func<string> btnInsertLicenseKey = () => Resources.INSERT_LICENSE_KEY;
        internal static Func<string> btnSettings = () => Resources.SETTINGS;
        internal static Func<string> btnDefaultLibrary = () => Resources.LIBRARY;
        internal static Func<string> btnInsertIcons = () => Resources.ICONS;
        internal static Func<string> btnInsertPictures = () => Resources.PICTURES;
        internal static Func<string> btnInsertCharts = () => Resources.CHARTS;
        internal static Func<string> btnInsertMaps = () => Resources.MAPS;
        internal static Func<string> btnTabExplorer = () => Resources.TAB_EXPLORER;
        /// <summary>
        /// This is the label of the FREE_VERSION_groupRenewLicense group that InitializeFreeVersion
        /// adds.
        /// </summary>
        internal static Func<string> groupRenewLicense = () => Resources.RENEW_LICENSE;
        internal static Func<string> btnOurOffers = () => Resources.OUR_OFFERS;
        internal static Func<string> updateIconStyle = () => Resources.UPDATE_ICON_STYLE;
        internal static Func<string> iconStyle = () => Resources.STYLE_X;
    }
}
