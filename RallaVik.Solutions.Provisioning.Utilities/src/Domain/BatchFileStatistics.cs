/*
 * Counters of results by kind and a current line number, with Total fixed at construction and the
 * rest settable.
 */
namespace RallaVik.Solutions.Provisioning.Utilities.Domain
{
    public class BatchFileStatistics
    {
        public BatchFileStatistics( int total )
        {
            Total = total;
        }

        public int LineNumber { get; set; }

        public int Success { get; set; }

        public int AlreadyExists { get; set; }

        public int FailedWarning { get; set; }

        public int FailedError { get; set; }

        public int Total { get; private set; }
    }
}
