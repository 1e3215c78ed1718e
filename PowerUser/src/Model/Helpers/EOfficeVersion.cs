namespace PowerUser.Model.Helpers
{
    /// <summary>
    /// Office versions under the names the Excel helpers compare against; the same values as
    /// PuOfficeApplication.OfficeVersions.
    /// </summary>
    public static class EOfficeVersion
    {
        public const PuOfficeApplication.OfficeVersions eExcel2013 = PuOfficeApplication.OfficeVersions.V2013;
    }
}
