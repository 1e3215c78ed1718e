using Microsoft.Office.Core;

namespace PowerUser.Model.Helpers
{
    /// <summary>
    /// Answers the custom UI callbacks for a control id: what a click does and the control's state.
    /// </summary>
    public abstract class ActionManager
    {
        public virtual void OnButtonClick(string controlId)
        {
        }

        public virtual void OnToggleButtonClicked(string controlId, bool isPressed)
        {
        }

        public virtual void OnGalleryButtonClicked(string controlId)
        {
        }

        public virtual bool IsPressed(string controlId) => false;

        public virtual bool GetEnabled(string controlId) => true;

        public virtual bool GetVisible(string controlId) => true;

        public virtual RibbonControlSize GetSize(string controlId) => RibbonControlSize.RibbonControlSizeRegular;
    }
}
