/*
 * Builds the ribbon's control dictionaries. A subclass adds its own sections, InitializeGeneral
 * adds the root and the tab, and InitializeFreeVersion, run after the others, copies each
 * free-version-compatible control under a FREE_VERSION_ id and then adds the controls that only
 * the free version shows. Each initialiser fills one dictionary and appends it to Dicts. The
 * shared-control properties build a fresh control on every read through SharedButton or
 * InitializeProperties, so the subclass chooses which of them go into its own sections.
 */
using System.Collections.Generic;
using System.Linq;
using PowerUser.Model.CustomUI.Artefacts.Ribbon.Controls;
using PowerUser.Model.CustomUI.Artefacts.Ribbon.Properties;

namespace PowerUser.Model.CustomUI.Artefacts.Ribbon
{
    /// <summary>
    /// The ribbon's controls. The application adds its sections in InitializeDicts; this base gives
    /// the ribbon root, the tab, the controls every add-in shares and the free-version controls.
    /// </summary>
    public abstract class RibbonConstants : ArtefactConstants
    {
        /// <summary>
        /// This prefix marks free-version copies: btnUserGuide becomes FREE_VERSION_btnUserGuide.
        /// RibbonCreator builds the same prefixed ids to fetch them.
        /// </summary>
        public const string FREE_VERSION_PREFIX = "FREE_VERSION_";

        private readonly Dictionary<string, ControlBase> _dictGeneral = new Dictionary<string, ControlBase>();
        private readonly Dictionary<string, ControlBase> _dictFreeVersion = new Dictionary<string, ControlBase>();

        protected void InitializeGeneral()
        {
            // Dictionary.Add throws on a repeated key, so calling InitializeGeneral twice on one
            // instance throws ArgumentException.
            _dictGeneral.Add("ribbon", new RibbonObject { Id = "ribbon" });
            // The tab's label is a fixed string, not read from Resources.
            _dictGeneral.Add("Power-user", InitializeProperties(new RibbonTab { Id = "Power-user", GetLabel = () => "Power-user" }));
            Dicts.Add(_dictGeneral);
        }

        /// <summary>
        /// Adds a FREE_VERSION_ copy of every control marked IsFreeVersionCompatible, and the renew
        /// licence group that only the free version shows.
        /// </summary>
        protected void InitializeFreeVersion()
        {
            // Only controls already in Dicts are copied, so this must run after every other
            // section has been added; ToList fixes that set before any copy is made. A second call
            // would throw on the repeated FREE_VERSION_ keys.
            foreach (var control in Dicts.SelectMany(d => d.Values).Where(c => c.IsFreeVersionCompatible).ToList())
            {
                // The clone keeps the callbacks and IsFreeVersionCompatible but starts with no
                // children, so containers among the copies must be filled again.
                var clone = control.Clone(FREE_VERSION_PREFIX + control.Id);
                clone.IsFreeVersionSpecific = true;
                _dictFreeVersion.Add(clone.Id, clone);
            }

            // This is built separately from BtnInsertLicenseKey. It is an in-group button that
            // names getSize, and it gets the prefixed id that CreateGroupRenewLicense looks up.
            var licenseKey = SharedButton(new RibbonButtonInGroup(), FREE_VERSION_PREFIX + "btnInsertLicenseKey", RibbonConstantsLabels.btnInsertLicenseKey, "LicenseKey.png");
            licenseKey.IsFreeVersionSpecific = true;
            _dictFreeVersion.Add(licenseKey.Id, licenseKey);
            _dictFreeVersion.Add(FREE_VERSION_PREFIX + "groupRenewLicense", InitializeProperties(new RibbonGroup
            {
                Id = FREE_VERSION_PREFIX + "groupRenewLicense",
                GetLabel = RibbonConstantsLabels.groupRenewLicense,
                GetImage = () => "RenewLicense.png",
                IsFreeVersionSpecific = true
            }));
            // This is stored without the prefix even though it sits in the free-version
            // dictionary; RibbonCreator fetches it as plain btnOurOffers.
            _dictFreeVersion.Add("btnOurOffers", InitializeProperties(new RibbonButtonInGroup
            {
                Id = "btnOurOffers",
                GetLabel = RibbonConstantsLabels.btnOurOffers,
                GetImage = () => "Offers.png",
                IsFreeVersionSpecific = true
            }));
            Dicts.Add(_dictFreeVersion);
        }

        #region Shared controls

        /// <summary>
        /// Each read of these properties builds a new control. Two reads therefore give two objects
        /// with the same id, and adding both to one dictionary would throw on the repeated key.
        /// </summary>
        protected RibbonButton BtnUserGuide => SharedButton(new RibbonClassicButton(), "btnUserGuide", RibbonConstantsLabels.btnUserGuide, "UserGuide.png");
        protected RibbonButton BtnYoutube => SharedButton(new RibbonClassicButton(), "btnYoutube", RibbonConstantsLabels.btnYoutube, "Youtube.png");
        protected RibbonButton BtnBlogs => SharedButton(new RibbonClassicButton(), "btnBlogs", RibbonConstantsLabels.btnBlogs, "Blogs.png");

        /// <summary>
        /// The split buttons and menus get only an id and a keytip before InitializeProperties;
        /// they have no label or image.
        /// </summary>
        protected RibbonSplitButton SplitButtonInformation => InitializeProperties(new RibbonSplitButtonInGroup { Id = "splitButtonInformation", Keytip = "IN" });
        protected RibbonButton BtnDefaultInformation => SharedButton(new RibbonSplitDefaultButton(), "btnDefaultInformation", RibbonConstantsLabels.btnDefaultInformation, "Information.png");
        protected RibbonMenu MenuInformation => InitializeProperties(new RibbonMenu { Id = "menuInformation" });
        protected RibbonButton BtnAboutYourPowerUserLicense => SharedButton(new RibbonClassicButton(), "btnAboutYourPowerUserLicense", RibbonConstantsLabels.btnAboutYourPowerUserLicense, "Information.png");
        protected RibbonButton BtnRecommendPowerUser => SharedButton(new RibbonClassicButton(), "btnRecommendPowerUser", RibbonConstantsLabels.btnRecommendPowerUser, "ContactUs.png");
        protected RibbonButton BtnInsertLicenseKey => SharedButton(new RibbonClassicButton(), "btnInsertLicenseKey", RibbonConstantsLabels.btnInsertLicenseKey, "LicenseKey.png");
        protected RibbonButton BtnSettings => SharedButton(new RibbonButtonInGroup { Keytip = "ST" }, "BtnSettings", RibbonConstantsLabels.btnSettings, "PageSetupSheetDialog.png");

        protected RibbonSplitButton SplitButtonLibrary => InitializeProperties(new RibbonSplitButtonInGroup { Id = "splitButtonLibrary", Keytip = "LI" });
        /// <summary>
        /// The library's default button is a toggle, so its XML names getPressed and it clicks
        /// through OnToggleButtonClicked.
        /// </summary>
        protected RibbonToggleButton BtnDefaultLibrary => SharedButton(new RibbonToggleButton(), "btnDefaultLibrary", RibbonConstantsLabels.btnDefaultLibrary, "Library.png");
        protected RibbonMenu MenuLibrary => InitializeProperties(new RibbonMenu { Id = "menuLibrary" });
        protected RibbonButton BtnInsertIcons => SharedButton(new RibbonClassicButton(), "btnInsertIcons", RibbonConstantsLabels.btnInsertIcons, "Icons.png");
        protected RibbonButton BtnInsertPictures => SharedButton(new RibbonClassicButton(), "btnInsertPictures", RibbonConstantsLabels.btnInsertPictures, "Pictures.png");
        protected RibbonButton BtnInsertCharts => SharedButton(new RibbonClassicButton(), "btnInsertCharts", RibbonConstantsLabels.btnInsertCharts, "Charts.png");
        protected RibbonButton BtnInsertMaps => SharedButton(new RibbonClassicButton(), "btnInsertMaps", RibbonConstantsLabels.btnInsertMaps, "Maps.png");

        protected RibbonToggleButton BtnTabExplorer => SharedButton(new RibbonToggleButtonInGroup { Keytip = "TE" }, "btnTabExplorer", RibbonConstantsLabels.btnTabExplorer, "TabExplorer.png");

        /// <summary>
        /// Sets the id, the label delegate and an image delegate that returns the fixed file name.
        /// It then runs InitializeProperties and returns the control as its own type T, so callers
        /// keep, for example, RibbonToggleButton.
        /// </summary>
        private T SharedButton<T>(T control, string id, System.Func<string> label, string image) where T : ControlBase
        {
            control.Id = id;
            control.GetLabel = label;
            control.GetImage = () => image;
            return InitializeProperties(control);
        }

        #endregion
    }
}
