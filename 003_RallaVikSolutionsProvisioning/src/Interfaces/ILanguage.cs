/*
 * COM-visible language entry pairing an unsigned numeric ID with a description, as returned by
 * GetLanguages.
 */
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [Guid("08B0D0F9-FA25-4EEF-88A9-88F01592486D")]
    [ComVisible(true)]
    public interface ILanguage
    {
        uint ID { get; set; }
        string Description { get; set; }
    }
}
