/*
 * Internal name of the built-in SharePoint UniqueId field.
 */
namespace RallaVik.Migration.Common.SharePoint.Utilities
{
  public static class BuiltInField
  {
    public const string UniqueId = "UniqueId";
  }
}
