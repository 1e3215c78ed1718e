/*
 * Supplies pairs that link a property name to a field name, either parsed from a package's JSON or
 * taken from a built-in list. FromPackage returns null both when the package has no mapping text
 * and when parsing fails. GetDefaultMapping builds a new list on each call, with or without an
 * "mv" prefix on the field names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RallaVik.Migration.Common.Model;

namespace RallaVik.Migration.Common {
    public class FieldMapping {
        public string PropertyName { get; set; }
        public string FieldName { get; set; }

        public static IList<FieldMapping> FromPackage(Package package) {
            if (string.IsNullOrWhiteSpace(package.FieldMappingJson))
                return null;

            try {
                // Expects a JSON array such as [{"PropertyName":"Subject","FieldName":"Title"}];
                // the JSON text "null" also yields null.
                return JsonConvert.DeserializeObject<List<FieldMapping>>(package.FieldMappingJson);
            }
            catch {
                // Every exception is swallowed, so callers cannot tell malformed JSON from missing
                // JSON.
                return null;
            }
        }

        /// <summary>
        /// The prefix goes on every field name except Title; "_x0020_" is the XML-name escape for a
        /// space. SenderName and Subject each appear twice and feed two fields, so the list must
        /// not be turned into a lookup keyed by PropertyName.
        /// </summary>
        public static IList<FieldMapping> GetDefaultMapping(bool withMvPrefix) {
            // Example: with withMvPrefix true, Cc maps to "mvCC" and Subject maps to both "Title"
            // and "mvOriginal_x0020_FileName".
            return new List<FieldMapping> {
                new FieldMapping() {PropertyName = "AttachmentCount", FieldName = withMvPrefix ? "mvAttach_x0020_Count" : "Attach_x0020_Count"},
                new FieldMapping() {PropertyName = "AttachmentNames", FieldName = withMvPrefix ? "mvAttachment_x0020_Names" : "Attachment_x0020_Names"},
                new FieldMapping() {PropertyName = "Bcc", FieldName = withMvPrefix ? "mvBCC" : "BCC"},
                new FieldMapping() {PropertyName = "Cc", FieldName = withMvPrefix ? "mvCC" : "CC"},
                new FieldMapping() {PropertyName = "ClientSubmitTime", FieldName = withMvPrefix ? "mvSentOn" : "SentOn"},
                new FieldMapping() {PropertyName = "ConversationTopic", FieldName = withMvPrefix ? "mvConversationTopic" : "ConversationTopic"},
                new FieldMapping() {PropertyName = "CreationTime", FieldName = withMvPrefix ? "mvOriginal_x0020_Created" : "Original_x0020_Created"},
                new FieldMapping() {PropertyName = "Importance", FieldName = withMvPrefix ? "mvImportance" : "Importance"},
                new FieldMapping() {PropertyName = "MessageId", FieldName = withMvPrefix ? "mvMessageID" : "MessageID"},
                new FieldMapping() {PropertyName = "MessageDeliveryTime", FieldName = withMvPrefix ? "mvReceivedTime" : "ReceivedTime"},
                new FieldMapping() {PropertyName = "ModificationTime", FieldName = withMvPrefix ? "mvOriginal_x0020_Modified" : "Original_x0020_Modified"},
                new FieldMapping() {PropertyName = "SenderName", FieldName = withMvPrefix ? "mvFrom" : "From"},
                new FieldMapping() {PropertyName = "SenderName", FieldName = withMvPrefix ? "mvOriginal_x0020_Author" : "Original_x0020_Author"},
                new FieldMapping() {PropertyName = "Sensitivity", FieldName = withMvPrefix ? "mvSensitivity" : "Sensitivity"},
                new FieldMapping() {PropertyName = "Subject", FieldName = "Title"},
                new FieldMapping() {PropertyName = "Subject", FieldName = withMvPrefix ? "mvOriginal_x0020_FileName" : "Original_x0020_FileName"},
                new FieldMapping() {PropertyName = "To", FieldName = withMvPrefix ? "mvTo" : "To"}
            };
        }
    }
}
