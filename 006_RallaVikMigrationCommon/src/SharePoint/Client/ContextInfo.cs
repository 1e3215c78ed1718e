/*
 * Data contracts for reading the JSON answer of SharePoint's contextinfo endpoint. Each DataMember
 * name must match its JSON key exactly, and the class nesting follows the d and
 * GetContextWebInformation wrappers.
 */
using System.Runtime.Serialization;

namespace RallaVik.Migration.Common.SharePoint.Client
{
    /// <summary>
    /// The verbose OData answer of /_api/contextinfo: {"d":{"GetContextWebInformation":{...}}}.
    /// </summary>
    [DataContract]
    public class ContextInfo
    {
        [DataMember(Name = "d")]
        public ContextInfoData d { get; set; }
    }

    [DataContract]
    public class ContextInfoData
    {
        [DataMember(Name = "GetContextWebInformation")]
        public ContextWebInformation GetContextWebInformation { get; set; }
    }

    [DataContract]
    public class ContextWebInformation
    {
        /// <summary>
        /// This is the form digest that SharePoint REST calls that change data send in the
        /// X-RequestDigest header.
        /// </summary>
        [DataMember(Name = "FormDigestValue")]
        public string FormDigestValue { get; set; }

        [DataMember(Name = "LibraryVersion")]
        public string LibraryVersion { get; set; }

        [DataMember(Name = "SiteFullUrl")]
        public string SiteFullUrl { get; set; }

        [DataMember(Name = "WebFullUrl")]
        public string WebFullUrl { get; set; }
    }
}
