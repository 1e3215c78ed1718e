/*
 * A site template, as two settable strings: a name-and-configuration ID and a description.
 */
using RallaVik.Solutions.Provisioning.Interfaces;

namespace RallaVik.Solutions.Provisioning.Shared
{
    public class SiteTemplate : ISiteTemplate
    {
        public string TemplateNameAndConfigurationID { get; set; }

        public string Description { get; set; }
    }
}
