/*
 * The parsed non-blank lines of one batch file, in file order.
 */
using System.Collections.Generic;

namespace RallaVik.Solutions.Provisioning.Utilities.Domain
{
    public class BatchFile
    {
        public List<BatchFileLine> Lines { get; } = new List<BatchFileLine>();
    }
}
