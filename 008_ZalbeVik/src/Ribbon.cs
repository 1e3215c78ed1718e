using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using PowerUser.Model.CustomUI.Artefacts;
using PowerUser.Model.Helpers;

namespace ZalbeVik
{
    /// <summary>
    /// The ribbon callbacks that the custom UI XML names: clicks and states go to the application's
    /// action manager, labels and images come from the control itself.
    /// </summary>
    [ComVisible(true)]
    public class Ribbon : IRibbonExtensibility
    {
        private IRibbonUI _ribbonUi;

        private static ActionManager ActionManager => OfficeGlobals.Instance.PuOfficeApplication.ActionManager;

        public string GetCustomUI(string ribbonId) => OfficeGlobals.Instance.PuOfficeApplication.GetCustomUi();

        public void OnRibbonLoad(IRibbonUI ribbonUi) => _ribbonUi = ribbonUi;

        /// <summary>
        /// After each action Office is told to ask again for the states it may have changed (a
        /// pane's pressed state, the controls that a licence shows).
        /// </summary>
        public void OnButtonClicked(IRibbonControl control)
        {
            ActionManager.OnButtonClick(control.Id);
            _ribbonUi?.Invalidate();
        }

        public void OnToggleButtonClicked(IRibbonControl control, bool isPressed)
        {
            ActionManager.OnToggleButtonClicked(control.Id, isPressed);
            _ribbonUi?.Invalidate();
        }

        /// <summary>
        /// The chosen item's id is the one the action manager knows.
        /// </summary>
        public void OnGalleryButtonClicked(IRibbonControl control, string selectedId, int selectedIndex)
        {
            ActionManager.OnGalleryButtonClicked(selectedId);
            _ribbonUi?.Invalidate();
        }

        /// <summary>
        /// A control that decides its own visibility (the context-menu entries) is asked itself.
        /// </summary>
        public bool GetVisible(IRibbonControl control)
        {
            var getVisible = CustomUiConstants.GetCustomUiControl(control.Id).GetVisible;
            return getVisible?.Invoke() ?? ActionManager.GetVisible(control.Id);
        }

        public bool GetEnabled(IRibbonControl control) => ActionManager.GetEnabled(control.Id);

        public bool GetPressed(IRibbonControl control) => ActionManager.IsPressed(control.Id);

        public RibbonControlSize GetSize(IRibbonControl control) => ActionManager.GetSize(control.Id);

        public string GetLabel(IRibbonControl control) => CustomUiConstants.GetCustomUiControl(control.Id).GetLabel();

        public string GetScreentip(IRibbonControl control) => CustomUiConstants.GetCustomUiControl(control.Id).GetScreentip();

        public string GetSupertip(IRibbonControl control) => CustomUiConstants.GetCustomUiControl(control.Id).GetSupertip();

        public Bitmap GetImage(IRibbonControl control) => LoadImage(CustomUiConstants.GetCustomUiControl(control.Id).GetImage());

        /// <summary>
        /// An image of the Images folder beside the add-in, by file name; a blank one when it is missing.
        /// </summary>
        public Bitmap LoadImage(string imageId)
        {
            var path = Path.Combine(OfficeGlobals.Instance.PuOfficeApplication.FolderPath, "Images", imageId);
            return File.Exists(path) ? new Bitmap(path) : new Bitmap(32, 32);
        }
    }
}
