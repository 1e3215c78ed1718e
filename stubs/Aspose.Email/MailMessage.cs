// Stand-in for Aspose.Email (a paid library that is not used): MailMessage and its options,
// kept as a MimeKit message; MSG data is turned into MIME by MsgKit.
using System;
using System.IO;
using System.Linq;
using MimeKit;

namespace Aspose.Email
{
    public enum MailSensitivity
    {
        None,
        Normal,
        Personal,
        Private,
        CompanyConfidential
    }

    public enum MessageFormat
    {
        Eml,
        Msg
    }

    public enum MailMessageSaveType
    {
        EmlFormat,
        OutlookMessageFormatUnicode
    }

    public abstract class LoadOptions
    {
    }

    public class EmlLoadOptions : LoadOptions
    {
    }

    public class MsgLoadOptions : LoadOptions
    {
    }

    public abstract class SaveOptions
    {
        // The format follows the options' type.
        protected SaveOptions(MailMessageSaveType saveType)
        {
        }
    }

    public class EmlSaveOptions : SaveOptions
    {
        public EmlSaveOptions(MailMessageSaveType saveType) : base(saveType)
        {
        }
    }

    public class MsgSaveOptions : SaveOptions
    {
        public MsgSaveOptions(MailMessageSaveType saveType) : base(saveType)
        {
        }
    }

    public class MailConversionOptions
    {
        public bool KeepOriginalEmailAddresses { get; set; }
    }

    public class MailAddress
    {
        public MailAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        public string Address { get; }

        public string DisplayName { get; }

        internal static MailAddress From(InternetAddressList list) =>
            list.Mailboxes.Select(m => new MailAddress(m.Address, m.Name)).FirstOrDefault();

        internal void To(InternetAddressList list)
        {
            list.Clear();
            list.Add(new MailboxAddress(DisplayName, Address));
        }
    }

    public class MailMessage : IDisposable
    {
        internal MailMessage(MimeMessage mime) => Mime = mime;

        internal MimeMessage Mime { get; }

        public static MailMessage Load(Stream stream, LoadOptions options)
        {
            var data = Mapi.MapiMessage.ReadAll(stream);
            return new MailMessage(options is MsgLoadOptions ? Mapi.MapiMessage.MsgToMime(data) : MimeMessage.Load(new MemoryStream(data)));
        }

        public MailAddress From
        {
            get => MailAddress.From(Mime.From);
            set => value.To(Mime.From);
        }

        public MailAddress Sender
        {
            get => Mime.Sender == null ? null : new MailAddress(Mime.Sender.Address, Mime.Sender.Name);
            set => Mime.Sender = new MailboxAddress(value.DisplayName, value.Address);
        }

        public string Subject => Mime.Subject;

        public string MessageId => Mime.MessageId;

        public MailSensitivity Sensitivity
        {
            get
            {
                var header = Mime.Headers[HeaderId.Sensitivity];
                if (string.IsNullOrEmpty(header))
                    return MailSensitivity.None;
                return Enum.TryParse(header.Replace("-", ""), true, out MailSensitivity value) ? value : MailSensitivity.None;
            }
        }

        public void Save(string fileName, SaveOptions options)
        {
            // Always writes MIME, whatever the options are; Aspose.Email saves in the format the
            // options name, such as MSG for MsgSaveOptions.
            Mime.WriteTo(fileName);
        }

        public void Dispose() => Mime.Dispose();
    }
}
