namespace RallaVik.Solutions.Provisioning.Utilities.Domain
{
    public class ProvisioningSettings
    {
        /// <summary>
        /// The folder the calling program runs from.
        /// </summary>
        public string SourceFolderPath { get; set; }
    }
}
