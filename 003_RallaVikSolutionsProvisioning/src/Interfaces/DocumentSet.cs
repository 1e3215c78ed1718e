namespace RallaVik.Solutions.Provisioning.Interfaces
{
    /// <summary>
    /// A document set to create, as read from a row of the Excel file.
    /// </summary>
    public class DocumentSet : IDocumentSet
    {
        public string Url { get; set; }

        public string Name { get; set; }
    }
}
