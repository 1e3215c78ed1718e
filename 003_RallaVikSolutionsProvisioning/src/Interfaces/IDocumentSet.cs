/*
 * COM-visible contract for a document set, identified by a read-write URL and name.
 */
using System.Runtime.InteropServices;

namespace RallaVik.Solutions.Provisioning.Interfaces
{
    [Guid("8CD532DE-5AC0-47B8-975C-E148ECAB7905")]
    [ComVisible(true)]
    public interface IDocumentSet
    {
        string Url { get; set; }

        string Name { get; set; }
    }
}
