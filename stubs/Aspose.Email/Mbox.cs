// Stand-in for Aspose.Email's mbox reader and writer (not served, paid): MimeKit's parser reads the
// mbox; both sides use the mboxrd escaping of body lines that begin with ">*From ".
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageReader : IDisposable
    {
        private readonly FileStream file;
        private readonly MimeParser parser;

        public MboxrdStorageReader(string path)
        {
            file = File.OpenRead(path);
            parser = new MimeParser(file, MimeFormat.Mbox);
        }

        /// <summary>
        /// The next message, or null at the end of the file.
        /// </summary>
        public MailMessage ReadNextMessage()
        {
            if (parser.IsEndOfStream)
                return null;
            MimeMessage message = parser.ParseMessage();
            foreach (TextPart part in message.BodyParts.OfType<TextPart>().Where(p => !p.IsAttachment))
            {
                Encoding encoding;
                string text = part.GetText(out encoding);
                if (Regex.IsMatch(text, "^>+From ", RegexOptions.Multiline))
                    part.SetText(encoding, Regex.Replace(text, "^>(>*From )", "$1", RegexOptions.Multiline));
            }
            return new MailMessage(message);
        }

        public void Dispose()
        {
            file.Dispose();
        }
    }

    public class MboxStorageWriter : IDisposable
    {
        private readonly FileStream file;

        /// <summary>
        /// A new mbox file at the path (an existing one is replaced). The writer owns the file it
        /// opens, so leaveOpen has no stream of the caller's to leave open.
        /// </summary>
        public MboxStorageWriter(string path, bool leaveOpen)
        {
            file = new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        /// <summary>
        /// Writes the "From sender date" line, then the message with its "From " lines escaped.
        /// </summary>
        public void WriteMessage(MailMessage message)
        {
            MimeMessage mime = message.ToMime();
            MailboxAddress sender = mime.From.Mailboxes.FirstOrDefault();
            DateTime date = mime.Date == DateTimeOffset.MinValue ? DateTime.UtcNow : mime.Date.UtcDateTime;
            StringBuilder sb = new StringBuilder();
            sb.Append("From ").Append(sender != null && sender.Address.Length > 0 ? sender.Address : "MAILER-DAEMON").Append(' ');
            sb.Append(date.ToString("ddd MMM ", System.Globalization.CultureInfo.InvariantCulture)).Append(date.Day.ToString().PadLeft(2));
            sb.Append(date.ToString(" HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture)).Append('\n');
            byte[] head = Encoding.ASCII.GetBytes(sb.ToString());
            file.Write(head, 0, head.Length);

            MemoryStream ms = new MemoryStream();
            FormatOptions options = FormatOptions.Default.Clone();
            options.NewLineFormat = NewLineFormat.Unix;
            mime.WriteTo(options, ms);
            byte[] data = ms.ToArray();
            int start = 0;
            while (start < data.Length)
            {
                int end = Array.IndexOf(data, (byte)'\n', start);
                end = end < 0 ? data.Length : end + 1;
                int gt = start;
                while (gt < end && data[gt] == '>')
                    gt++;
                if (end - gt >= 5 && Encoding.ASCII.GetString(data, gt, 5) == "From ")
                    file.WriteByte((byte)'>');
                file.Write(data, start, end - start);
                start = end;
            }
            if (data.Length == 0 || data[data.Length - 1] != '\n')
                file.WriteByte((byte)'\n');
            file.WriteByte((byte)'\n');
        }

        public void Dispose()
        {
            file.Dispose();
        }
    }
}
