/*
 * Three kinds of tip that differ only in the title they pass to the base, read from the add-in's
 * resources, and in the Type they report, which lets a caller tell them apart.
 */
using PowerUser.Properties;
using PuCommon.Model.Notifications;

namespace PowerUser.Model.Notifications
{
    public class HintNotification : NotificationImpl
    {
        /// <summary>
        /// A text-only hint, with no image and no click action.
        /// </summary>
        public HintNotification(string text) : this(text, null, null)
        {
        }

        public HintNotification(string text, string image, NotificationAction action)
            : base(text, Resources.DID_YOU_KNOW, image, action)
        {
        }

        public override Type Type => Type.HINT;
    }

    public class BlogNotification : NotificationImpl
    {
        public BlogNotification(string text, NotificationAction action)
            : base(text, Resources.FROM_OUR_BLOG, null, action)
        {
        }

        public override Type Type => Type.BLOG;
    }

    public class FreeVersionNotification : NotificationImpl
    {
        /// <summary>
        /// Like blog tips, premium prompts pass no image to the base.
        /// </summary>
        public FreeVersionNotification(string text, NotificationAction action)
            : base(text, Resources.PREMIUM_VERSION, null, action)
        {
        }

        public override Type Type => Type.FREE_VERSION;
    }
}
