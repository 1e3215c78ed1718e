/*
 * Builds a snapshot of any Outlook item. Late-bound reads of EntryID, Subject, CreationTime and
 * Size work for whatever item type is passed. The parent folder's EntryID and path are copied when
 * the parent is a Folder, and mail items get a further set of named values in Properties. COM
 * objects obtained along the way are tracked by one ComObjectScope, which FromItem shares with
 * TrySetMailItemProperties and disposes before returning.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;

namespace RallaVik.Migration.Common.Outlook
{
    public class OutlookItem
    {
        /// <summary>
        /// Keys compare case-insensitively, so a lookup of "cc" finds the "Cc" entry; only MailItem
        /// inputs fill it, and other items leave it empty.
        /// </summary>
        public Dictionary<string, object> Properties { get; private set; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public string EntryId { get; private set; }
        public string StoreId { get; private set; }
        public string ParentEntryId { get; private set; }
        public string ParentPath { get; private set; }
        public string Subject { get; private set; }
        public DateTime CreationTime { get; private set; }
        public long Size { get; private set; }
        public bool IsDocumentItem { get; private set; }

        private OutlookItem()
        {

        }

        public static OutlookItem FromItem(object item, string storeId)
        {
            // dynamic defers member lookup to run time, so an item lacking one of these members
            // throws here, before any snapshot is returned.
            dynamic untypedItem = item;

            OutlookItem outlookItem = new OutlookItem
            {
                StoreId = storeId,
                EntryId = untypedItem.EntryID,
                Subject = untypedItem.Subject,
                CreationTime = untypedItem.CreationTime,
                Size = untypedItem.Size
            };

            using (ComObjectScope scope = new ComObjectScope())
            {
                Folder parentFolder = scope.Track(untypedItem.Parent) as Folder;
                if (parentFolder != null)
                {
                    outlookItem.ParentEntryId = parentFolder.EntryID;
                    outlookItem.ParentPath = parentFolder.FolderPath;
                }

                outlookItem.IsDocumentItem = item is DocumentItem;
                // Only a MailItem gets the extra properties, and its Attachments collection is
                // tracked in the same scope as the parent folder.
                if (item is MailItem mailItem)
                {
                    outlookItem.TrySetMailItemProperties(mailItem, scope);
                }
            }

            return outlookItem;
        }

        private void TrySetMailItemProperties(MailItem item, ComObjectScope scope)
        {
            // Values are assigned in order, so if one read throws, every key set before it stays
            // in Properties and the rest are absent; the exception is swallowed and FromItem still
            // returns the item.
            try
            {
                Attachments attachments = scope.Track(item.Attachments);
                // Blank or whitespace-only strings are skipped, so these keys exist only when they
                // carry text.
                if (!string.IsNullOrWhiteSpace(item.Subject))
                {
                    Properties["Subject"] = item.Subject;
                }
                if (!string.IsNullOrWhiteSpace(item.ConversationTopic))
                {
                    Properties["ConversationTopic"] = item.ConversationTopic;
                }
                if (!string.IsNullOrWhiteSpace(item.SenderName))
                {
                    Properties["SenderName"] = item.SenderName;
                }
                if (!string.IsNullOrWhiteSpace(item.To))
                {
                    Properties["To"] = item.To;
                }
                if (!string.IsNullOrWhiteSpace(item.CC))
                {
                    Properties["Cc"] = item.CC;
                }
                if (!string.IsNullOrWhiteSpace(item.BCC))
                {
                    Properties["Bcc"] = item.BCC;
                }
                // AttachmentCount is written whenever this line is reached, even when it is 0.
                Properties["AttachmentCount"] = attachments.Count;

                // Outlook returns DateTime's with Local time kind, but does not specify
                Properties["ClientSubmitTime"] = DateTime.SpecifyKind(item.SentOn, DateTimeKind.Local);
                Properties["MessageDeliveryTime"] = DateTime.SpecifyKind(item.ReceivedTime, DateTimeKind.Local);

                // The enums are stored as their numeric values, so readers get an int rather than
                // the Outlook enum type.
                Properties["Importance"] = (int)item.Importance;
                Properties["Sensitivity"] = (int)item.Sensitivity;

                Properties["Size"] = item.Size;
            }
            catch
            {
                // Sometimes there can be random COM exceptions when setting properties.
                // If an exception is thrown, we should continue with as many properties as we can set, and if that fails, just use the default MailItem.
            }
        }
    }
}
