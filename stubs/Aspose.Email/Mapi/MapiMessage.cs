// Stand-in for Aspose.Email (a paid library that is not used): the MAPI view of a message, read
// from MSG data by MsgReader; MIME data is turned into MSG by MsgKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using MsgReader.Outlook;

namespace Aspose.Email.Mapi
{
    public enum OutlookMessageFormat
    {
        Unicode
    }

    public class MapiConversionOptions
    {
        public MapiConversionOptions(OutlookMessageFormat format)
        {
        }

        public bool PreserveOriginalDates { get; set; }

        public bool PreserveEmbeddedMessageFormat { get; set; }

        public bool PreserveOriginalAddresses { get; set; }
    }

    public static class MapiPropertyTag
    {
        public const long PR_IMPORTANCE = 0x00170003;
        public const long PR_MESSAGE_DELIVERY_TIME = 0x0E060040;
        public const long PR_NORMALIZED_SUBJECT_W = 0x0E1D001F;
        public const long PR_CREATION_TIME = 0x30070040;
        public const long PR_LAST_MODIFICATION_TIME = 0x30080040;
    }

    public class MapiProperty
    {
        private readonly object _value;

        internal MapiProperty(object value) => _value = value;

        public string GetString() => _value as string ?? _value.ToString();

        public DateTime GetDateTime() => _value is DateTimeOffset offset ? offset.UtcDateTime : (DateTime)_value;

        public override string ToString() => _value.ToString();
    }

    public class MapiPropertyCollection
    {
        private readonly Storage.Message _message;

        internal MapiPropertyCollection(Storage.Message message) => _message = message;

        /// <summary>
        /// Looks a property up by its tag's id (the high 16 bits); null when the message lacks it.
        /// </summary>
        public MapiProperty this[long tag]
        {
            get
            {
                // The type in the low 16 bits is ignored here, while Aspose.Email's collection is
                // keyed by the full tag.
                var value = _message.GetMapiProperty(((tag >> 16) & 0xFFFF).ToString("X4"));
                return value == null ? null : new MapiProperty(value);
            }
        }

        public bool ContainsKey(long tag) => this[tag] != null;
    }

    public class MapiAttachment
    {
        internal MapiAttachment(bool isInline, string longFileName)
        {
            IsInline = isInline;
            LongFileName = longFileName;
        }

        public bool IsInline { get; }

        public string LongFileName { get; }
    }

    public class MapiMessage : IDisposable
    {
        private readonly byte[] _data;
        private readonly Storage.Message _message;

        private MapiMessage(byte[] data)
        {
            _data = data;
            _message = new Storage.Message(new MemoryStream(data), FileAccess.Read, false);
            Properties = new MapiPropertyCollection(_message);
        }

        public static MapiMessage Load(Stream stream) => new MapiMessage(ReadAll(stream));

        /// <summary>
        /// The conversion options are ignored here, while Aspose.Email applies them, for instance
        /// to keep the original dates.
        /// </summary>
        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options)
        {
            using (var eml = new MemoryStream())
            using (var msg = new MemoryStream())
            {
                message.Mime.WriteTo(eml);
                eml.Position = 0;
                MsgKit.Converter.ConvertEmlToMsg(eml, msg);
                return new MapiMessage(msg.ToArray());
            }
        }

        public MapiPropertyCollection Properties { get; }

        public string DisplayTo => Properties[0x0E04001F]?.GetString();

        public string DisplayCc => Properties[0x0E03001F]?.GetString();

        public string DisplayBcc => Properties[0x0E02001F]?.GetString();

        public string SenderName => _message.Sender?.DisplayName;

        public string SenderAddressType => Properties[0x0C1E001F]?.GetString();

        public string ConversationTopic => _message.ConversationTopic;

        public DateTime ClientSubmitTime => _message.SentOn?.UtcDateTime ?? DateTime.MinValue;

        public List<MapiAttachment> Attachments => _message.Attachments
            .Select(a => a is Storage.Attachment attachment
                ? new MapiAttachment(attachment.IsInline, attachment.FileName)
                : new MapiAttachment(false, ((Storage.Message)a).FileName))
            .ToList();

        /// <summary>
        /// KeepOriginalEmailAddresses and the other options are ignored here, while Aspose.Email
        /// applies them.
        /// </summary>
        public MailMessage ToMailMessage(MailConversionOptions options) => new MailMessage(MsgToMime(_data));

        /// <summary>
        /// Writes the loaded MSG bytes unchanged whatever the options are; Aspose.Email saves in
        /// the format the options name.
        /// </summary>
        public void Save(string fileName, SaveOptions options) => File.WriteAllBytes(fileName, _data);

        public void Dispose() => _message.Dispose();

        /// <summary>
        /// The message as MIME, with the Message-ID that it holds and none where it holds none (the
        /// conversion makes up a new one then).
        /// </summary>
        internal static MimeMessage MsgToMime(byte[] data)
        {
            var eml = new MemoryStream();
            MsgKit.Converter.ConvertMsgToEml(new MemoryStream(data), eml);
            eml.Position = 0;
            var mime = MimeMessage.Load(eml);
            using (var message = new Storage.Message(new MemoryStream(data), FileAccess.Read, false))
            {
                if (message.Id == null)
                    mime.Headers.Remove(HeaderId.MessageId);
            }
            return mime;
        }

        /// <summary>
        /// Reads the whole message from the start, so one stream can be loaded more than once.
        /// </summary>
        internal static byte[] ReadAll(Stream stream)
        {
            if (stream.CanSeek)
                stream.Position = 0;
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }
    }
}
