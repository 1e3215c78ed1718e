/*
 * Builds upload data and metadata for migration source items. For ordinary files,
 * GetOriginalFileProperties gathers created and modified dates, the name and the shell Authors
 * value. For .msg and .eml files, GetEmailData loads the message as both a MapiMessage and a
 * MailMessage. EnsureEmailData then pulls a text property dictionary from them, derives the target
 * file name and, when settings call for it, converts to the other format through a temp file. Each
 * metadata value goes through the Set helpers, which write it under every alias name and again
 * with an "mv" prefix.
 */
namespace RallaVik.Migration.Common.SharePoint.Utilities
{
    using Aspose.Email;
    using Aspose.Email.Mapi;
    using RallaVik.Migration.Common.Model;
    using RallaVik.Migration.Common.Utilities;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    public static class ISourceItemExtensions
    {
        /// <summary>
        /// Logger used only by the sender-address repair methods when they catch an exception.
        /// </summary>
        private static readonly log4net.ILog s_log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod()
            .DeclaringType);

        /// <summary>
        /// MAPI property tags read from mapi.Properties by EnsureFromEmailAddress and its fallback
        /// when a converted message lacks a From or Sender address.
        /// </summary>
        private const long LastModifierSmtpAddressTag = 0x5D0B001F;
        private const long LastModifierSimpleDisplayNameTag = 0x4039001F;
        private const long LastModifierNameTag = 0x3FFA001F;
        private const long PrimarySendAccountTag = 0x0E28001F;

        /// <summary>
        /// Alias column names. Set writes the same value under each of them, plus each one's
        /// mv-prefixed copy.
        /// </summary>
        private static string[] OriginalCreatedProperties { get; } =
        {
            "CreationDate", "Creation_x0020_Date", "OriginalCreated",
            "Original_x0020_Created", "First_x0020_Created"
        };

        private static string[] OriginalModifiedProperties { get; } =
        {
            "OriginalModified", "Original_x0020_Modified"
        };

        private static string[] OriginalFileNameProperties { get; } =
        {
            "OriginalFileName", "Original_x0020_FileName"
        };

        private static string[] OriginalAuthorProperties { get; } =
        {
            "OriginalAuthor", "Original_x0020_Author"
        };

        /// <summary>
        /// Only files count, and the extension test ignores case, so "A.MSG" is an email but a
        /// folder named "x.eml" is not.
        /// </summary>
        public static bool IsEmail(this ISourceItem item)
        {
            return item.IsFile && (IsMsgFile(item.Name) || IsEmlFile(item.Name));
        }

        /// <summary>
        /// Ordinary files get their metadata here. Emails get an empty list, because GetEmailData
        /// builds their metadata from the message itself.
        /// </summary>
        public static List<ItemProperty> GetOriginalFileProperties(this ISourceItem item)
        {
            // Keys ignore case, so a later write under the same name in another case replaces the
            // earlier entry instead of adding a duplicate.
            var properties = new Dictionary<string, ItemProperty>(StringComparer.OrdinalIgnoreCase);

            if (IsEmail(item))
            {
                return new List<ItemProperty>();
            }

            // An empty dictionary here just means no Authors value gets set; reading the shell
            // properties never throws.
            var shellProperties = item.GetShellFileProperties();

            // DateTime.MinValue is treated as "no date", so no created aliases are written for it.
            if (item.Created != DateTime.MinValue)
            {
                properties.Set(OriginalCreatedProperties, item.Created);
            }

            if (item.Modified != DateTime.MinValue)
            {
                properties.Set(OriginalModifiedProperties, item.Modified);
            }

            properties.Set(OriginalFileNameProperties, item.Name);

            if (shellProperties.ContainsKey(ShellFileProperty.Authors))
            {
                properties.Set(OriginalAuthorProperties, shellProperties[ShellFileProperty.Authors]);
            }

            // One created date alone yields 10 entries: 5 alias names, each with its mv copy.
            return properties.Values.ToList();
        }

        /// <summary>
        /// For non-email items this returns false with data, fileName and properties all null. For
        /// emails, the caller owns and must dispose the returned stream.
        /// </summary>
        public static (bool isEmail, Stream data, string fileName, List<ItemProperty> properties)
            GetEmailData(this ISourceItem item)
        {
            var isEmail = false;
            Stream data = null;
            string fileName = null;
            List<ItemProperty> properties = null;

            if (IsEmail(item))
            {
                isEmail = true;
                fileName = item.Name;

                // The item's own stream is the default result; EnsureEmailData may swap it for a
                // converted temp-file stream.
                var originalData = item.GetData();
                data = originalData;

                if (IsMsgFile(item.Name))
                {
                    // A .msg is parsed twice from the same stream, once as MAPI and once as a
                    // MailMessage.
                    using (var mapiMessage = MapiMessage.Load(originalData))
                    {
                        // The first load moves the stream position, so it must be rewound before
                        // the second load can read the message from the start.
                        originalData.Seek(0, SeekOrigin.Begin);
                        using (var mailMessage = MailMessage.Load(originalData, new MsgLoadOptions()))
                        {
                            EnsureEmailData(item, mapiMessage, mailMessage, EmailFormat.Msg, ref data, ref fileName, ref properties);
                        }
                    }
                }
                else if (IsEmlFile(item.Name))
                {
                    // An .eml is parsed as a MailMessage first, and the MAPI view is built from it
                    // with original dates, addresses and embedded message formats kept.
                    using (var mailMessage = MailMessage.Load(originalData, new EmlLoadOptions()))
                    using (var mapiMessage = MapiMessage.FromMailMessage(mailMessage, new MapiConversionOptions(OutlookMessageFormat.Unicode)
                    {
                        PreserveOriginalDates = true,
                        PreserveEmbeddedMessageFormat = true,
                        PreserveOriginalAddresses = true
                    }))
                    {
                        EnsureEmailData(item, mapiMessage, mailMessage, EmailFormat.Eml, ref data, ref fileName, ref properties);
                    }
                }

                // If conversion replaced the stream, the original is no longer returned and is
                // disposed here. Otherwise it is the returned stream and must stay open.
                if (originalData != data)
                {
                    originalData?.Dispose();
                }

                // Rewinds the returned stream so the caller reads it from the start.
                if (data != null)
                {
                    data.Seek(0, SeekOrigin.Begin);
                }
            }

            return (isEmail, data, fileName, properties);
        }

        /// <summary>
        /// Properties and the file name are always computed from the message as loaded. The file
        /// name starts with the extension of the original format, and only its extension changes if
        /// a conversion follows.
        /// </summary>
        private static void EnsureEmailData(this ISourceItem item, MapiMessage mapiMessage,
            MailMessage mailMessage, EmailFormat format, ref Stream data, ref string formattedFileName,
            ref List<ItemProperty> properties)
        {
            var emailFormat = ConvertEmailFormatToMessageFormat(format);
            properties = GetEmailProperties(mapiMessage, mailMessage, emailFormat, item.Source.Settings, out formattedFileName);

            // On conversion, data is replaced with a stream over the converted temp file.
            // Otherwise data keeps the original stream.
            if (item.EmailDataNeedsConversion(format, out var targetFormat))
            {
                //save the mapimessage changes to a temp file, and read back in as a stream so we don't end up holding it on memory if the stream is large
                var tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                
                if (targetFormat == EmailFormat.Eml)
                {
                    var mapiConversionOptions = new MailConversionOptions();
                    // For an EX sender address type, the original addresses are kept in the
                    // converted message.
                    if (mapiMessage.SenderAddressType == "EX")
                    {
                        mapiConversionOptions.KeepOriginalEmailAddresses = true;
                    }

                    var mailMsg = mapiMessage.ToMailMessage(mapiConversionOptions);
                    // If either From or Sender lacks an address, an attempt is made to fill it
                    // from MAPI properties before saving.
                    if (string.IsNullOrEmpty(mailMsg.From?.Address) || string.IsNullOrEmpty(mailMsg.Sender?.Address))
                    {
                        EnsureFromEmailAddress(mapiMessage, mailMsg);
                    }
                    mailMsg.Save(tempFile, new EmlSaveOptions(MailMessageSaveType.EmlFormat));
                    // Only the extension changes, for example "Report.msg" becomes "Report.eml".
                    formattedFileName = Path.ChangeExtension(formattedFileName, "eml");
                }
                else
                {
                    mapiMessage.Save(tempFile, new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode));
                    formattedFileName = Path.ChangeExtension(formattedFileName, "msg");
                }

                // DeleteOnClose removes the temp file once the caller disposes the stream, and
                // FileShare.None keeps others from opening it meanwhile.
                data = new FileStream(tempFile, FileMode.Open, FileAccess.Read, FileShare.None, 4096, FileOptions.DeleteOnClose);
            }
        }

        /// <summary>
        /// targetFormat is always the configured save format. File system sources convert only when
        /// ConvertFilesToEmailSaveFormat is on and the formats differ. Outlook store sources
        /// convert whenever the formats differ, and every other source type never converts.
        /// </summary>
        private static bool EmailDataNeedsConversion(this ISourceItem item, EmailFormat currentFormat,
            out EmailFormat targetFormat)
        {
            targetFormat = item.Source.Settings.EmailSaveFormat;
            switch (item.Source.SourceType)
            {
                case MigrationSourceType.FileSystem:
                    return item.Source.Settings.ConvertFilesToEmailSaveFormat &&
                           currentFormat != targetFormat;

                case MigrationSourceType.OutlookStore:
                    return currentFormat != targetFormat;
            
            }

            return false;
        }

        private static MessageFormat ConvertEmailFormatToMessageFormat(EmailFormat format)
        {
            // Any value other than Eml maps to Msg.
            return format == EmailFormat.Eml ? MessageFormat.Eml : MessageFormat.Msg;
        }

        private static void EnsureFromEmailAddress(MapiMessage mapi, MailMessage msg)
        {
            // Replaces only a From or Sender whose address is empty and whose display name exactly
            // matches the last modifier's display name, both using the SMTP address found. Any
            // exception is logged and swallowed, leaving the message unchanged from that point.
            try
            {
                var senderEmailAddress = mapi.Properties[LastModifierSmtpAddressTag]?.GetString();
                // Without an SMTP address property, the fallback tries the last modifier name and
                // the primary send account instead.
                if (senderEmailAddress == null)
                {
                    EnsureFromEmailAddressUsingAlternativeProperties(mapi, msg);
                    return;
                }

                var senderName = mapi.Properties[LastModifierSimpleDisplayNameTag]?.GetString();

                // The new address takes From's display name, so the visible name stays the same.
                var mailAddress = new MailAddress(senderEmailAddress, msg.From?.DisplayName);
                if (msg.From != null && string.IsNullOrEmpty(msg.From.Address) &&
                    msg.From.DisplayName.Equals(senderName, StringComparison.Ordinal))
                {
                    msg.From = mailAddress;
                }

                if (msg.Sender != null && string.IsNullOrEmpty(msg.Sender.Address) && 
                    msg.Sender.DisplayName.Equals(senderName, StringComparison.Ordinal))
                {
                    msg.Sender = mailAddress;
                }
            }
            catch (Exception ex)
            {
                s_log.Error("Exception occurred when trying to get set sender email address from MAPI properties.", ex);
            }
        }

        private static void EnsureFromEmailAddressUsingAlternativeProperties(MapiMessage mapi, MailMessage msg)
        {
            try
            {
                var senderEmailAddress = mapi.Properties[LastModifierNameTag]?.ToString();
                var primarySendAccount = mapi.Properties[PrimarySendAccountTag]?.GetString();
                if (string.IsNullOrEmpty(senderEmailAddress) || string.IsNullOrEmpty(primarySendAccount)) return;
                if (!primarySendAccount.EndsWith(senderEmailAddress, StringComparison.OrdinalIgnoreCase)) return;

                // Unlike the primary path, any From or Sender with an empty address is replaced
                // here whatever its display name. Both use Sender's display name.
                var modifierEmailAddress = new MailAddress(senderEmailAddress, msg.Sender?.DisplayName);
                if (msg.From != null && string.IsNullOrEmpty(msg.From.Address))
                {
                    msg.From = modifierEmailAddress;
                }

                if (msg.Sender != null && string.IsNullOrEmpty(msg.Sender.Address))
                {
                    msg.Sender = modifierEmailAddress;
                }
            }
            catch (Exception ex)
            {
                s_log.Error("Exception occurred when trying to get sender email address from PR_LAST_MODIFIER_NAME " +
                            "and PR_PRIMARY_SEND_ACCT MAPI properties.", ex);
            }
        }

        /// <summary>
        /// Properties are written in a fixed order: the alias sets, then the default field mapping,
        /// then Message_x0020_ID, then the custom mapping from settings. A later write replaces an
        /// earlier one with the same name.
        /// </summary>
        private static List<ItemProperty> GetEmailProperties(MapiMessage mapiMessage, 
            MailMessage mailMessage, MessageFormat format, MigrationSettings settings, out string formattedFileName)
        {
            var properties = new Dictionary<string, ItemProperty>(StringComparer.OrdinalIgnoreCase);
            var emailProperties = GetEmailProperties(mapiMessage, mailMessage);
            if (emailProperties.TryGetValue("CreationTime", out object value))
            {
                properties.Set(OriginalCreatedProperties, value);
            }

            if (emailProperties.TryGetValue("ModificationTime", out object value2))
            {
                properties.Set(OriginalModifiedProperties, value2);
            }

            if (emailProperties.TryGetValue("Subject", out object value3))
            {
                // The email subject fills the original file name aliases.
                properties.Set(OriginalFileNameProperties, value3);
            }

            if (emailProperties.TryGetValue("SenderName", out object value4))
            {
                properties.Set(OriginalAuthorProperties, value4);
            }

            // Each default mapping entry whose PropertyName was extracted is written with its mv
            // copy through Set.
            foreach (var field in FieldMapping.GetDefaultMapping(false))
            {
                if (emailProperties.TryGetValue(field.PropertyName, out object value5))
                {
                    properties.Set(field.FieldName, value5);
                }
            }

            if (emailProperties.TryGetValue("MessageId", out object value6))
            {
                properties.Set("Message_x0020_ID", value6);
            }

            if (settings.FieldMapping != null)
            {
                foreach (var field in settings.FieldMapping)
                {
                    if (emailProperties.TryGetValue(field.PropertyName, out object val))
                    {
                        // Custom mappings use the indexer directly, so they write only the plain
                        // field name. Any mv copy from an earlier Set keeps its old value.
                        properties[field.FieldName] = new ItemProperty(field.FieldName, val);
                    }
                }
            }

            // The file name is derived from the same extracted dictionary that feeds the metadata.
            formattedFileName = GetFormattedFileName(mapiMessage, mailMessage, format, settings, emailProperties);
            return properties.Values.ToList();
        }

        /// <summary>
        /// Inspects MapiMessage instance's Properties for commonly used settings only.
        /// </summary>
        private static Dictionary<string, object> GetEmailProperties(MapiMessage mapiMessage, MailMessage mailMessage)
        {
            //get commonly used properties in text form
            var emailProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            //Retrieve the information from several important properties
            if (!string.IsNullOrEmpty(mapiMessage.DisplayTo))
            {
                // Keys ignore case, and most entries are added only when their source value is
                // non-empty, so a missing key means no value.
                emailProperties["To"] = mapiMessage.DisplayTo;
            }

            if (!string.IsNullOrEmpty(mapiMessage.SenderName))
            {
                emailProperties["SenderName"] = mapiMessage.SenderName;
            }

            // The conversation topic falls back to the normalized subject property when the MAPI
            // topic is empty.
            if (!string.IsNullOrEmpty(mapiMessage.ConversationTopic))
            {
                emailProperties["ConversationTopic"] = mapiMessage.ConversationTopic;
            }
            else
            {
                var normalizedSubject = mapiMessage.Properties[MapiPropertyTag.PR_NORMALIZED_SUBJECT_W];
                if (normalizedSubject != null && !string.IsNullOrEmpty(normalizedSubject.ToString()))
                {
                    emailProperties["ConversationTopic"] = normalizedSubject.ToString();
                }
            }

            if (!string.IsNullOrEmpty(mapiMessage.DisplayCc))
            {
                emailProperties["Cc"] = mapiMessage.DisplayCc;
            }

            if (!string.IsNullOrEmpty(mapiMessage.DisplayBcc))
            {
                emailProperties["Bcc"] = mapiMessage.DisplayBcc;
            }

            if (mapiMessage.Attachments != null)
            {
                // Adds AttachmentCount and AttachmentNames only when the message has at least one
                // non-inline attachment.
                SetAttachmentProperties(mapiMessage, emailProperties);
            }

            // this is the time message was sent from sender
            if (mapiMessage.ClientSubmitTime != DateTime.MinValue)
            {
                // MinValue means the submit time is unset; otherwise it is stored in local time.
                emailProperties["ClientSubmitTime"] = mapiMessage.ClientSubmitTime.ToLocalTime();
            }

            // this is the time that the message was received by the recepient
            var deliveryTime = mapiMessage.Properties[MapiPropertyTag.PR_MESSAGE_DELIVERY_TIME];
            if (deliveryTime != null)
            {
                emailProperties["MessageDeliveryTime"] = deliveryTime.GetDateTime().ToLocalTime();
            }

            var importance = mapiMessage.Properties[MapiPropertyTag.PR_IMPORTANCE];
            if (importance != null)
            {
                emailProperties["Importance"] = importance.ToString();
            }

            // Sensitivity is always added, even when the message carries the default value.
            emailProperties["Sensitivity"] = mailMessage.Sensitivity.ToString();

            if (!string.IsNullOrEmpty(mailMessage.MessageId))
            {
                emailProperties["MessageId"] = mailMessage.MessageId;
            }

            if (!string.IsNullOrEmpty(mailMessage.Subject))
            {
                emailProperties["Subject"] = mailMessage.Subject;
            }

            // The creation and modification times are stored in local time, under the keys that
            // the original created and modified aliases read.
            if (mapiMessage.Properties.ContainsKey(MapiPropertyTag.PR_CREATION_TIME))
            {
                DateTime? createTime =
                    mapiMessage.Properties[MapiPropertyTag.PR_CREATION_TIME]?.GetDateTime().ToLocalTime();
                emailProperties["CreationTime"] = createTime;
            }

            if (mapiMessage.Properties.ContainsKey(MapiPropertyTag.PR_LAST_MODIFICATION_TIME))
            {
                DateTime? last = mapiMessage.Properties[MapiPropertyTag.PR_LAST_MODIFICATION_TIME]?.GetDateTime()
                    .ToLocalTime();
                emailProperties["ModificationTime"] = last;
            }

            return emailProperties;
        }

        private static string GetFormattedFileName(MapiMessage mapiMessage, MailMessage mailMessage, MessageFormat format,
            MigrationSettings settings, Dictionary<string, object> emailProperties)
        {
            string fileName;
            // The legacy name is used when it is requested or when no custom format is configured.
            // Characters invalid in file names are stripped first, then those invalid in URLs.
            if (settings.UseLegacyEmailFileNameFormat || string.IsNullOrWhiteSpace(settings.EmailFileNameFormat))
            {
                fileName = PnP.Framework.Utilities.UrlUtility.StripInvalidUrlChars(
                    PathUtility.StripInvalidFileNameChars(
                        GetLegacyEmailName(mapiMessage.SenderName, mapiMessage.ClientSubmitTime, mailMessage.Subject)));
            }
            else
            {
                fileName = EmailFileNameUtility.GetFormattedFileNameFromEmailProperties(
                    settings.EmailFileNameFormat, emailProperties);
            }

            // The extension follows the loaded format, so a .msg gives "name.msg" until
            // EnsureEmailData changes it after a conversion.
            var extension = (format == MessageFormat.Eml ? ".eml" : ".msg");
            return fileName + extension;
        }

        private static void SetAttachmentProperties(MapiMessage mapiMessage, Dictionary<string, object> emailProperties)
        {
            var attachments = mapiMessage.Attachments;
            // A null or empty attachment collection leaves the dictionary untouched.
            if (attachments == null || !attachments.Any())
            {
                return;
            }

            try
            {
                // Only non-inline attachments are counted and named. Inline ones, such as embedded
                // images, are ignored.
                var normalAttachments =
                    attachments.Where(attachment => attachment.IsInline == false).ToList();

                var normalCount = normalAttachments.Count();
                var names = normalAttachments.Select(attachment => attachment.LongFileName)
                    .ToArray();

                if (normalAttachments.Any())
                {
                    emailProperties["AttachmentCount"] = normalCount.ToString();
                    // Names are joined one per line, for example two attachments give "a.pdf" and
                    // "b.docx" on separate lines.
                    emailProperties["AttachmentNames"] = string.Join(Environment.NewLine, names);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Public entry point for the legacy naming scheme. The item itself is not used.
        /// </summary>
        public static string GetLegacyEmailName(this ISourceItem item, string senderName, DateTime clientSubmitTime,
            string subject)
        {
            return GetLegacyEmailName(senderName, clientSubmitTime, subject);
        }

        private static string GetLegacyEmailName(string senderName, DateTime clientSubmitTime, string subject)
        {
            // The legacy name is sender, submit time in UTC and subject, joined by underscores.
            // The time is formatted with the current culture, so the month abbreviation follows
            // the machine's language.
            return $"{senderName}_{clientSubmitTime.ToUniversalTime():ddMMMyy HH.mm.ss}_{LegacyFormatSubject(subject)}";
        }

        private static string LegacyFormatSubject(string subject)
        {
            // A null or empty subject becomes an empty string, leaving a trailing underscore in
            // the legacy name.
            var subj = String.Empty;
            if (!string.IsNullOrEmpty(subject))
            {
                subj = subject;
            }

            if (subj.Length > 20)
            {
                // The subject is cut to 20 characters, for example "Quarterly budget review
                // meeting" becomes "Quarterly budget rev".
                subj = subj.Substring(0, 20);
            }

            return subj;
        }

        private static bool IsMsgFile(string path)
        {
            // A path without an extension gives an empty extension, so it is not treated as .msg.
            return string.Equals(".msg", Path.GetExtension(path), StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsEmlFile(string path)
        {
            return string.Equals(".eml", Path.GetExtension(path), StringComparison.OrdinalIgnoreCase);
        }

        private static Dictionary<ShellFileProperty, string> GetShellFileProperties(this ISourceItem item)
        {
            var properties = new Dictionary<ShellFileProperty, string>();
            try
            {
                // Shell details are read only on a major OS version of at least 10 and only for a
                // file that exists on disk. Otherwise the result is empty.
                if (Environment.OSVersion.Version.Major < 10 || !File.Exists(item.Path))
                {
                    return properties;
                }

                // The Windows Shell COM object lists the file's folder, and GetDetailsOf reads a
                // detail column whose index is the enum value.
                var shell = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application")) as Shell32.IShellDispatch;
                var folder = shell.NameSpace(Path.GetDirectoryName(item.Path));
                var file = folder.ParseName(item.Name);
                var propertyList = new ShellFileProperty[]
                {
                    ShellFileProperty.Authors
                };
                foreach (var property in propertyList)
                {
                    var value = folder.GetDetailsOf(file, (int) property);
                    // Blank values are skipped, so a key present in the result always has text.
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        properties.Add(property, value);
                    }
                }
            }
            catch
            {
            }

            return properties;
        }

        private static void Set(this Dictionary<string, ItemProperty> properties, string[] propertyNames,
            object propertyValue)
        {
            // Writes the same value under every alias name, each through the single-name Set.
            foreach (var propertyName in propertyNames)
            {
                properties.Set(propertyName, propertyValue);
            }
        }

        private static void Set(this Dictionary<string, ItemProperty> properties, string propertyName,
            object propertyValue)
        {
            // Writes the value under the given name. Unless that name already starts with "mv"
            // (ignoring case), it also writes a copy under "mv" plus the name. For example,
            // "OriginalAuthor" also creates "mvOriginalAuthor", while "mvX" creates only itself.
            properties[propertyName] = new ItemProperty(propertyName, propertyValue);
            if (!propertyName.StartsWith("mv", StringComparison.OrdinalIgnoreCase))
            {
                var prefix = "mv";
                properties[prefix + propertyName] = new ItemProperty(prefix + propertyName, propertyValue);
            }
        }
    }
}
