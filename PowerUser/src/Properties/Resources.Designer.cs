using System.Globalization;
using System.Resources;

namespace PowerUser.Properties
{
    /// <summary>
    /// The framework's own texts (Resources.resx), by key.
    /// </summary>
    public class Resources
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager => _resourceManager ??= new ResourceManager("PowerUser.Properties.Resources", typeof(Resources).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string ABOUT_YOUR_LICENSE => ResourceManager.GetString("ABOUT_YOUR_LICENSE", Culture);
        public static string BLOG => ResourceManager.GetString("BLOG", Culture);
        public static string CHARTS => ResourceManager.GetString("CHARTS", Culture);
        public static string DID_YOU_KNOW => ResourceManager.GetString("DID_YOU_KNOW", Culture);
        public static string FROM_OUR_BLOG => ResourceManager.GetString("FROM_OUR_BLOG", Culture);
        public static string HINT_NOTIFICATION_CHOOSE_WHICH_TIPS_YOU_SEE_IN_YOUR_SETTINGS => ResourceManager.GetString("HINT_NOTIFICATION_CHOOSE_WHICH_TIPS_YOU_SEE_IN_YOUR_SETTINGS", Culture);
        public static string HINT_NOTIFICATION_FIND_ICONS_PICTURES_CHARTS_AND_MAPS_IN_THE_LIBRARY => ResourceManager.GetString("HINT_NOTIFICATION_FIND_ICONS_PICTURES_CHARTS_AND_MAPS_IN_THE_LIBRARY", Culture);
        public static string ICONS => ResourceManager.GetString("ICONS", Culture);
        public static string INFORMATION => ResourceManager.GetString("INFORMATION", Culture);
        public static string INSERT_LICENSE_KEY => ResourceManager.GetString("INSERT_LICENSE_KEY", Culture);
        public static string LIBRARY => ResourceManager.GetString("LIBRARY", Culture);
        public static string MAPS => ResourceManager.GetString("MAPS", Culture);
        public static string OFFICE_VERSION => ResourceManager.GetString("OFFICE_VERSION", Culture);
        public static string OUR_OFFERS => ResourceManager.GetString("OUR_OFFERS", Culture);
        public static string PICTURES => ResourceManager.GetString("PICTURES", Culture);
        public static string PLEASE_ENTER_YOUR_LICENSE_KEY => ResourceManager.GetString("PLEASE_ENTER_YOUR_LICENSE_KEY", Culture);
        public static string PREMIUM_VERSION => ResourceManager.GetString("PREMIUM_VERSION", Culture);
        public static string RECOMMEND_MAIL_BODY => ResourceManager.GetString("RECOMMEND_MAIL_BODY", Culture);
        public static string RECOMMEND_MAIL_SUBJECT => ResourceManager.GetString("RECOMMEND_MAIL_SUBJECT", Culture);
        public static string RECOMMEND_POWER_USER => ResourceManager.GetString("RECOMMEND_POWER_USER", Culture);
        public static string RENEW_LICENSE => ResourceManager.GetString("RENEW_LICENSE", Culture);
        public static string SETTINGS => ResourceManager.GetString("SETTINGS", Culture);
        public static string STYLE_X => ResourceManager.GetString("STYLE_X", Culture);
        public static string TAB_EXPLORER => ResourceManager.GetString("TAB_EXPLORER", Culture);
        public static string THE_LICENSE_COULD_NOT_BE_ACTIVATED => ResourceManager.GetString("THE_LICENSE_COULD_NOT_BE_ACTIVATED", Culture);
        public static string THIS_IS_NOT_A_VALID_LICENSE_KEY => ResourceManager.GetString("THIS_IS_NOT_A_VALID_LICENSE_KEY", Culture);
        public static string THIS_VERSION_OF_OFFICE_X_IS_NOT_SUPPORTED => ResourceManager.GetString("THIS_VERSION_OF_OFFICE_X_IS_NOT_SUPPORTED", Culture);
        public static string UPDATE_ICON_STYLE => ResourceManager.GetString("UPDATE_ICON_STYLE", Culture);
        public static string USER_GUIDE => ResourceManager.GetString("USER_GUIDE", Culture);
        public static string VIDEO_TUTORIALS => ResourceManager.GetString("VIDEO_TUTORIALS", Culture);
        public static string YOUR_PREMIUM_LICENSE_IS_ACTIVE => ResourceManager.GetString("YOUR_PREMIUM_LICENSE_IS_ACTIVE", Culture);
        public static string YOU_ARE_USING_THE_FREE_VERSION => ResourceManager.GetString("YOU_ARE_USING_THE_FREE_VERSION", Culture);
    }
}
