/*
 * Checks that email source items, from .eml and .msg files and from an Outlook store, yield a
 * message stream, a file name built from the message and SharePoint-style fields. Each file test
 * writes one file into its own subfolder of a per-test temporary directory, builds a file-system
 * Package over that subfolder and takes its single item, on which GetEmailData and
 * GetOriginalFileProperties are called. The .msg bytes are built with MsgKit from the same sender,
 * recipients, time and importance as the inline .eml text, so one theory checks both formats
 * against the same expected values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.Model;
using RallaVik.Migration.Common.SharePoint;
using RallaVik.Migration.Common.SharePoint.Utilities;
using Xunit;

namespace RallaVik.Tests.Email
{
    public class EmailTests : IDisposable
    {
        /// <summary>
        /// Kind is Utc, so the assertions compare the SentOn field with ToLocalTime() of this
        /// instant; the .eml Date header gives the same instant at +0000.
        /// </summary>
        private static readonly DateTime SentUtc = new DateTime(2024, 3, 5, 10, 30, 0, DateTimeKind.Utc);

        /// <summary>
        /// Uses CRLF line endings, with an empty line ending the headers before the body, and
        /// carries the same values that MakeMsg writes, plus a Message-ID.
        /// </summary>
        private const string Eml =
            "From: Alice Smith <alice@example.com>\r\n" +
            "To: Bob <bob@example.com>, Carol <carol@example.com>\r\n" +
            "Cc: Dan <dan@example.com>\r\n" +
            "Subject: Quarterly report\r\n" +
            "Date: Tue, 05 Mar 2024 10:30:00 +0000\r\n" +
            "Message-ID: <q1@example.com>\r\n" +
            "Importance: high\r\n" +
            "\r\nHello\r\n";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, which the
        /// constructor creates and Dispose deletes recursively.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "rv-email-" + Guid.NewGuid().ToString("N"));

        public EmailTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Field names are matched ignoring case; ToDictionary throws if two properties share a
        /// name under that comparison.
        /// </summary>
        private static Dictionary<string, object> Fields(List<ItemProperty> properties) =>
            properties.ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The one file that the folder holds, as the package's source walks it.
        /// </summary>
        private ISourceItem SourceFile(string name, byte[] data, Action<Package> setup = null)
        {
            // A fresh subfolder on each call keeps the Single() below at exactly one item, even
            // when a test calls this twice.
            var folder = Path.Combine(_dir, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, name), data);
            var package = new Package { SourcePath = folder, SourceType = MigrationSourceType.FileSystem };
            // Settings are applied before Source is read on the next line.
            setup?.Invoke(package);
            // Single() throws if the walk finds no item or more than one.
            return package.Source.RootItem.Items.Single();
        }

        private static byte[] MakeMsg()
        {
            // The message is saved into memory and copied out with ToArray() before both usings
            // dispose.
            using (var email = new MsgKit.Email(new MsgKit.Sender("alice@example.com", "Alice Smith"), "Quarterly report"))
            using (var stream = new MemoryStream())
            {
                email.Recipients.AddTo("bob@example.com", "Bob");
                email.Recipients.AddTo("carol@example.com", "Carol");
                email.Recipients.AddCc("dan@example.com", "Dan");
                email.SentOn = SentUtc;
                email.Importance = MsgKit.Enums.MessageImportance.IMPORTANCE_HIGH;
                email.BodyText = "Hello";
                email.Save(stream);
                return stream.ToArray();
            }
        }

        [Theory]
        [InlineData("report.eml")]
        [InlineData("report.msg")]
        public void GetEmailDataReadsTheMessageFields(string name)
        {
            // The .eml text is plain ASCII, so its bytes are its characters.
            var data = name.EndsWith(".eml") ? System.Text.Encoding.ASCII.GetBytes(Eml) : MakeMsg();
            var item = SourceFile(name, data);

            var (isEmail, stream, fileName, properties) = item.GetEmailData();
            using (stream)
            {
                var fields = Fields(properties);
                Assert.True(isEmail);
                // With no conversion set, the stream has the same length as the bytes written.
                Assert.Equal(data.Length, stream.Length);
                Assert.Equal("Alice Smith", fields["From"]);
                Assert.Equal("Bob;Carol", fields["To"]);
                Assert.Equal("Dan", fields["CC"]);
                Assert.Equal("Quarterly report", fields["Title"]);
                Assert.Equal(SentUtc.ToLocalTime(), fields["SentOn"]);
                // High importance maps to "2" for both formats.
                Assert.Equal("2", fields["Importance"]);
                Assert.Equal("Alice Smith", fields["mvOriginal_x0020_Author"]);
                // The .msg holds no Message-ID, so it gets none.
                Assert.Equal(name.EndsWith(".eml") ? "q1@example.com" : null, fields.TryGetValue("MessageID", out var id) ? id : null);
                // The built name keeps the source file's extension.
                Assert.EndsWith(Path.GetExtension(name), fileName);
            }
        }

        [Fact]
        public void AFileThatIsNoEmailGetsItsOriginalFileFields()
        {
            var item = SourceFile("notes.txt", new byte[] { 1, 2, 3 });

            var (isEmail, stream, _, _) = item.GetEmailData();
            var fields = Fields(item.GetOriginalFileProperties());

            Assert.False(isEmail);
            Assert.Null(stream);
            Assert.Equal("notes.txt", fields["Original_x0020_FileName"]);
            Assert.Equal("notes.txt", fields["mvOriginalFileName"]);
            Assert.Equal(item.Modified, fields["OriginalModified"]);
            // A zero-byte file, here with an upper-case EML extension, yields no original file
            // properties at all.
            Assert.Empty(SourceFile("a.EML", new byte[0]).GetOriginalFileProperties());
        }

        [Fact]
        public void FileNameIsBuiltFromTheFormat()
        {
            // Traced on Eml: the GMT sent time gives "2024-03-05 10.30.00", the sender "Alice
            // Smith", the first nine subject characters "Quarterly", the literal text " (x)" and
            // importance "2"; the underscores outside the brackets stay, and ".eml" is appended.
            var item = SourceFile("a.eml", System.Text.Encoding.ASCII.GetBytes(Eml), p =>
                p.EmailFileNameFormat = "[SentOnAsGMT_YYYY-MM-DD_WithTime]_[SenderName]_[Subject_First9][Text_ (x)]_[Importance]");

            var (_, stream, fileName, _) = item.GetEmailData();
            // Only the name is checked, so the stream is released at once.
            stream.Dispose();

            Assert.Equal("2024-03-05 10.30.00_Alice Smith_Quarterly (x)_2.eml", fileName);
        }

        [Fact]
        public void EmlConvertedToMsgAndBackKeepsSubjectAndSender()
        {
            var eml = SourceFile("a.eml", System.Text.Encoding.ASCII.GetBytes(Eml), p =>
            {
                p.ConvertFilesToEmailSaveFormat = true;
                p.EmailSaveFormat = EmailFormat.Msg;
            });
            var (_, msgStream, msgName, _) = eml.GetEmailData();
            byte[] msg;
            using (msgStream)
                msg = new BinaryReader(msgStream).ReadBytes((int)msgStream.Length);
            Assert.EndsWith(".msg", msgName);

            // Reusing the returned name makes the new file end in .msg, so it is read as a .msg.
            var back = SourceFile(msgName, msg, p =>
            {
                p.ConvertFilesToEmailSaveFormat = true;
                p.EmailSaveFormat = EmailFormat.Eml;
            });
            var (_, emlStream, emlName, _) = back.GetEmailData();
            using (emlStream)
            {
                var message = MimeKit.MimeMessage.Load(emlStream);
                Assert.EndsWith(".eml", emlName);
                Assert.Equal("Quarterly report", message.Subject);
                Assert.Equal("alice@example.com", message.From.Mailboxes.Single().Address);
                Assert.Equal("Alice Smith", message.From.Mailboxes.Single().Name);
            }
        }

        [Fact]
        public void OutlookStoreIsWalkedFromAFolder()
        {
            // A unique store name keeps repeated runs from meeting an earlier store in the
            // session.
            var store = new Application().Session.Folders.Add("Store " + Guid.NewGuid().ToString("N"));
            var inbox = store.Folders.Add("Inbox");
            foreach (var subject in new[] { "First", "Second" })
            {
                var mail = (MailItem)inbox.Items.Add();
                mail.Subject = subject;
                mail.SenderName = "Alice Smith";
                mail.SenderEmailAddress = "alice@example.com";
                mail.To = "bob@example.com";
                mail.SentOn = SentUtc.ToLocalTime();
                mail.Importance = OlImportance.olImportanceHigh;
                mail.Size = 100;
            }
            // An empty subfolder, to check that folders are listed after the mails and walked with
            // no children.
            inbox.Folders.Add("Sub");

            var package = new Package { SourcePath = inbox.FolderPath, SourceType = MigrationSourceType.OutlookStore };
            var source = package.Source;

            Assert.Equal("Inbox", source.RootItem.Name);
            // The count covers the two mails and the Sub folder.
            Assert.Equal(3UL, source.RootItem.GetItemCount(0, true));
            var items = source.RootItem.Items.ToList();
            // Mail items are named by subject plus ".msg"; the folder keeps its plain name.
            Assert.Equal(new[] { "First.msg", "Second.msg", "Sub" }, items.Select(i => i.Name));
            Assert.Equal(new[] { true, true, false }, items.Select(i => i.IsFile));
            // Importance is stored as the number 2, the value of olImportanceHigh.
            Assert.Equal(2, items[0].Properties["Importance"]);
            // A child folder's path is its parent's folder path joined with a backslash.
            Assert.Equal(inbox.FolderPath + "\\Sub", items[2].Path);
            Assert.Empty(items[2].Items);
            // A re-run looks up an item that could not be read by the path it was logged with: its file name alone.
            Assert.Null(source.GetSourceItem("Unreadable.msg", true));

            var (isEmail, stream, _, properties) = items[1].GetEmailData();
            using (stream)
            {
                var fields = Fields(properties);
                Assert.True(isEmail);
                Assert.Equal("Second", fields["Title"]);
                Assert.Equal("Alice Smith", fields["From"]);
            }
        }
    }
}
