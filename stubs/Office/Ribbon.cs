// Stand-in for Office.dll (Microsoft.Office.Core): the ribbon contracts that an add-in implements (IRibbonExtensibility)
// and that the host hands to its callbacks (IRibbonControl, IRibbonUI).
namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
        void InvalidateControlMso(string ControlID);
        void ActivateTab(string ControlID);
    }
}
