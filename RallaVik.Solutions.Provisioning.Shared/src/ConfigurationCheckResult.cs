/*
 * Carries the text report that ProvisioningClient.CheckConfiguration builds from the
 * configuration.
 */
using RallaVik.Solutions.Provisioning.Interfaces;

namespace RallaVik.Solutions.Provisioning.Shared
{
    public class ConfigurationCheckResult : IConfigurationCheckResult
    {
        public string SolutionDetails { get; set; }
    }
}
