namespace RallaVik.SharePoint.WebServices.Licensing
{
    /// <summary>
    /// The licence state of a product for a tenant.
    /// </summary>
    public enum LicenceStatus
    {
        Unknown,
        Unlicensed,
        Licensed,
        Expired
    }

    /// <summary>
    /// Whether the licence server knows the tenant (the body of api/tenants/{id}/status).
    /// </summary>
    public enum TenantStatus
    {
        Unknown,
        NotFound,
        Registered
    }
}
