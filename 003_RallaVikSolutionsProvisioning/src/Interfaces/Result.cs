/*
 * Plain IResult holding an array of result components, which may be null.
 */
namespace RallaVik.Solutions.Provisioning.Interfaces
{
    public class Result : IResult
    {
        public IResultComponent[] ResultComponents { get; set; }
    }
}
