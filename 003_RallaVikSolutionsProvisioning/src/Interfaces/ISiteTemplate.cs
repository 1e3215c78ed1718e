/*
 * COM-visible site template entry: one string joining template name and configuration ID, plus a
 * description.
 */
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [Guid("6CDECA6D-A0E6-4DB6-8F93-C1FDF81AF2ED")]
    [ComVisible(true)]
    public interface ISiteTemplate
    {
        string TemplateNameAndConfigurationID { get; set; }

        string Description { get; set; }
    }
}
