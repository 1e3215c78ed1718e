using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.CustomUI.Artefacts.Ribbon;

namespace PowerUser.Model.Helpers
{
    /// <summary>
    /// Runs the controls that every add-in's ribbon shares (help, information, licence key,
    /// settings, renew licence, offers); the application's action manager handles the rest.
    /// </summary>
    public abstract class OfficeActionManager : ActionManager
    {
        public override void OnButtonClick(string controlId)
        {
            if (!OnButtonClickBase(controlId))
            {
                CustomUiConstants.GetCustomUiControl(controlId).ExecuteAction?.Invoke();
            }
        }

        public override void OnGalleryButtonClicked(string controlId)
        {
            OnGalleryButtonClickBase(controlId);
        }

        /// <summary>
        /// True when the id is one of the shared controls, which has then been run.
        /// </summary>
        protected bool OnButtonClickBase(string controlId)
        {
            switch (controlId)
            {
                case "btnUserGuide":
                    OfficeActions.OpenUserGuide();
                    return true;
                case "btnYoutube":
                    OfficeActions.OpenVideos();
                    return true;
                case "btnBlogs":
                    OfficeActions.OpenBlog();
                    return true;
                case "btnDefaultInformation":
                case "btnAboutYourPowerUserLicense":
                    OfficeActions.ShowLicenseInformation();
                    return true;
                case "btnRecommendPowerUser":
                    OfficeActions.RecommendPowerUser();
                    return true;
                case "btnInsertLicenseKey":
                case RibbonConstants.FREE_VERSION_PREFIX + "btnInsertLicenseKey":
                    OfficeActions.InsertLicenseKey();
                    return true;
                case "BtnSettings":
                    OfficeActions.OpenUserSettings();
                    return true;
                case "btnOurOffers":
                    OfficeActions.GoToWebSite();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs a gallery item that carries its own action; false when it has none.
        /// </summary>
        protected bool OnGalleryButtonClickBase(string controlId)
        {
            var control = CustomUiConstants.GetCustomUiControl(controlId);
            if (control.ExecuteAction == null)
            {
                return false;
            }
            control.ExecuteAction();
            return true;
        }
    }
}
