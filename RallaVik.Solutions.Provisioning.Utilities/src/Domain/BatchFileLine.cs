namespace RallaVik.Solutions.Provisioning.Utilities.Domain
{
    public class BatchFileLine
    {
        public string RawLine { get; set; }

        /// <summary>
        /// The line split as a command line is, double quotes keeping a value together.
        /// </summary>
        public string[] Args { get; set; }
    }
}
