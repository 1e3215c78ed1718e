/*
 * One language of the configuration, filled by ProvisioningClient.GetLanguages from its
 * attributes.
 */
using RallaVik.Solutions.Provisioning.Interfaces;

namespace RallaVik.Solutions.Provisioning.Shared
{
    public class Language : ILanguage
    {
        public uint ID { get; set; }

        public string Description { get; set; }
    }
}
