namespace PowerUser.Model.Enums
{
    /// <summary>
    /// Office versions an extension can declare itself compatible with. The values are the years,
    /// the same numbers as PuOfficeApplication.OfficeVersions, so the two compare by value.
    /// </summary>
    public enum OfficeVersionType
    {
        V2013 = 2013,
        V2016 = 2016,
        V2019 = 2019,
        V2021 = 2021,
        V2024 = 2024
    }
}
