namespace RallaVik.SharePoint.WebServices.Core
{
    /// <summary>
    /// Settings shared by every request that the library sends.
    /// </summary>
    public static class ServiceManager
    {
        public static string DefaultUserAgent { get; set; } = "ISV|RallaVik|WebServices";
    }
}
