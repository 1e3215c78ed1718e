/*
 * Declares an empty internal sealed attribute type in Microsoft.CodeAnalysis.
 */
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
