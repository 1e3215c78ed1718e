/*
 * Enumerates the kinds of custom argument; String is the only member.
 */
namespace RallaVik.Solutions.Provisioning.Console.Domain.Config
{
    public enum CustomArgumentType
    {
        String,
    }
}
