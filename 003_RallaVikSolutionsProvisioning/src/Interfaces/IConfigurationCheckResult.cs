/*
 * COM-visible result of a configuration check, carried as one SolutionDetails string.
 */
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [Guid("8006A712-396E-42B0-992E-A975BBE2982F")]
    [ComVisible(true)]
    public interface IConfigurationCheckResult
    {
        string SolutionDetails { get; set; }
    }
}
