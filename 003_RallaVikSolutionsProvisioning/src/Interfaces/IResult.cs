/*
 * COM-visible outcome of an operation, holding an array of result components.
 */
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [Guid("F6F4FF78-84C1-45BB-9DEE-00BF539B2536")]
    [ComVisible(true)]
    public interface IResult
    {
        IResultComponent[] ResultComponents { get; set; }
    }
}
