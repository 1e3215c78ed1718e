/*
 * The kinds of outcome an operation can have, from success to a missing licence.
 */
namespace RallaVik.Solutions.Provisioning.Utilities.Domain.Operation
{
    public enum OperationResultType
    {
        Successful,
        AlreadyExists,
        FailedWarning,
        Failed,
        Unlicensed
    }
}
