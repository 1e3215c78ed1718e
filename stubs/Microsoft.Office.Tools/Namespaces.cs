// Stand-in for VSTO's Microsoft.Office.Tools.Ribbon and Microsoft.VisualStudio.Tools.Applications.Runtime: the
// add-in's code imports these namespaces; it calls nothing in them, so each holds one VSTO type with no members.
namespace Microsoft.Office.Tools.Ribbon
{
    public interface RibbonControlEventArgs
    {
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
    public sealed class CachedAttribute : System.Attribute
    {
    }
}
