/*
 * Identifies a target field by internal name, which FieldUpdates upper-cases and trims into a key.
 */
namespace RallaVik.Solutions.Provisioning.Console.Domain.Config
{
    public class DestinationField
    {
        public string InternalName { get; set; }
    }
}
