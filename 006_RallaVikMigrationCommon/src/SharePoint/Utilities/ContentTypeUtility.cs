/*
 * Checks whether one content type id string begins with another; blank input, or a candidate
 * shorter than the parent id, always counts as not a child.
 */
namespace RallaVik.Migration.Common.SharePoint.Utilities
{
    public static class ContentTypeUtility
    {
        public static bool IsChildOf(string current, string contentTypeId)
        {
            if (string.IsNullOrWhiteSpace(current) || string.IsNullOrWhiteSpace(contentTypeId))
            {
                return false;
            }

            if (current.Length < contentTypeId.Length)
            {
                return false;
            }

            return current.StartsWith(contentTypeId);
        }
    }
}
