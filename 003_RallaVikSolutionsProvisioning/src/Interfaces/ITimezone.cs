/*
 * COM-visible time zone entry with a signed integer ID and a name.
 */
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [ComVisible(true)]
    [Guid("1D808D99-C95C-4277-8AF3-B859789E561A")]
    public interface ITimezone
    {
        int ID { get; set; }
        string Name { get; set; }
    }
}
