/*
 * COM-visible enumeration of licence states; None comes first, so it is zero and the value of any
 * unset field.
 */
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [ComVisible(true)]
    [Guid("5B0E3A52-7C1D-4F0B-9E4C-2D8A6F1B3C70")]
    public enum LicenceStatus
    {
        None,
        Valid,
        IsExpiring,
        Expired
    }
}
