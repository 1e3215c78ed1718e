namespace PuCommon.Model.Parameters
{
    /// <summary>
    /// The body of a request to the licence service.
    /// </summary>
    public class LicenseParameters
    {
        public string LicenseKey { get; set; }

        public string UserName { get; set; }

        public string MachineName { get; set; }

        public string ClientContext { get; set; }
    }
}
