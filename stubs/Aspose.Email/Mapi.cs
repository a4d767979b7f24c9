// Stand-in for Aspose.Email's MAPI message (not served, paid): a MapiMessage holds the MIME form of
// the item; .msg files are written with MsgKit and read back with OpenMcdf.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Calendar;
using MimeKit;
using OpenMcdf;

namespace Aspose.Email.Mapi
{
    /// <summary>
    /// Any item a store can hold; ToMailMessage gives it as MIME (mail as itself, a contact as
    /// text/vcard, a calendar item or task as text/calendar).
    /// </summary>
    public interface IMapiMessageItem
    {
        string Subject { get; }

        string MessageClass { get; }

        MailMessage ToMailMessage();
    }

    public class MapiConversionOptions
    {
        private MapiConversionOptions()
        {
        }

        public static MapiConversionOptions UnicodeFormat { get; } = new MapiConversionOptions();
    }

    public class MapiMessage : IMapiMessageItem
    {
        private byte[] mimeBytes;
        private string itemText;

        private MapiMessage()
        {
        }

        public string Subject { get; private set; }
        public string Body { get; private set; }
        public string SenderName { get; private set; }
        public string SenderEmailAddress { get; private set; }
        public string DisplayTo { get; private set; }
        public string MessageClass { get; private set; }
        public DateTime ClientSubmitTime { get; private set; }
        public DateTime DeliveryTime { get; private set; }

        public static MapiMessage FromMailMessage(MailMessage msg)
        {
            return FromMailMessage(msg, MapiConversionOptions.UnicodeFormat);
        }

        /// <summary>
        /// The options argument is ignored here, so every call gives the same conversion; in
        /// Aspose.Email the options choose the format of the converted message.
        /// </summary>
        public static MapiMessage FromMailMessage(MailMessage msg, MapiConversionOptions options)
        {
            MimeMessage mime = msg.ToMime();
            MemoryStream ms = new MemoryStream();
            mime.WriteTo(ms);
            MapiMessage m = new MapiMessage();
            m.mimeBytes = ms.ToArray();
            m.Subject = msg.Subject;
            m.Body = msg.Body;
            m.SenderName = msg.From == null ? string.Empty : msg.From.DisplayName;
            m.SenderEmailAddress = msg.From == null ? string.Empty : msg.From.Address;
            m.DisplayTo = string.Join("; ", msg.To.Select(a => a.DisplayName.Length > 0 ? a.DisplayName : a.Address));
            m.ClientSubmitTime = m.DeliveryTime = msg.Date;
            m.MessageClass = "IPM.Note";
            // A calendar or vCard body (alone or as an alternative) makes the message that item.
            IEnumerable<MimeEntity> main = mime.Body is MultipartAlternative ? (IEnumerable<MimeEntity>)mime.Body : new[] { mime.Body };
            foreach (TextPart p in main.OfType<TextPart>())
            {
                string type = p.ContentType.MimeType.ToLowerInvariant();
                if (type == "text/calendar")
                    m.MessageClass = p.Text.ToUpperInvariant().Contains("BEGIN:VTODO") ? "IPM.Task" : "IPM.Appointment";
                else if (type == "text/vcard" || type == "text/x-vcard" || type == "text/directory")
                    m.MessageClass = "IPM.Contact";
                else
                    continue;
                m.itemText = p.Text;
                break;
            }
            return m;
        }

        /// <summary>
        /// An Outlook .msg file (subject, bodies, sender, recipients, times, class), or a MIME file.
        /// </summary>
        public static MapiMessage Load(string path)
        {
            using (FileStream fs = File.OpenRead(path))
                return Load(fs);
        }

        internal static MapiMessage Load(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            ms.Position = 0;
            if (!IsMsg(ms.GetBuffer(), (int)ms.Length))
                return FromMailMessage(new MailMessage(MimeMessage.Load(ms)));
            using (RootStorage root = RootStorage.Open(ms, StorageModeFlags.LeaveOpen))
                return ReadMsg(root);
        }

        internal static bool IsMsg(byte[] head, int length)
        {
            byte[] signature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
            return length >= 8 && signature.SequenceEqual(head.Take(8));
        }

        public MailMessage ToMailMessage()
        {
            return new MailMessage(MimeMessage.Load(new MemoryStream(mimeBytes)));
        }

        /// <summary>
        /// The item this message carries: a MapiCalendar, MapiTask or MapiContact, else itself.
        /// </summary>
        public IMapiMessageItem ToMapiMessageItem()
        {
            if (MessageClass.StartsWith("IPM.Appointment"))
                return new MapiCalendar(itemText != null ? CalendarData.Parse(itemText) : new CalendarData { Summary = Subject, Description = Body });
            if (MessageClass.StartsWith("IPM.Task"))
                return new MapiTask(itemText != null ? CalendarData.Parse(itemText) : new CalendarData { Kind = "VTODO", Summary = Subject, Description = Body });
            if (MessageClass.StartsWith("IPM.Contact"))
                return MapiContact.FromVCardText(itemText ?? "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:" + ContentLine.Escape(Subject) + "\r\nNOTE:" + ContentLine.Escape(Body) + "\r\nEND:VCARD")[0];
            return this;
        }

        /// <summary>
        /// Writes an Outlook .msg file (MsgKit).
        /// </summary>
        public void Save(string path)
        {
            using (FileStream fs = File.Create(path))
                MsgKit.Converter.ConvertEmlToMsg(new MemoryStream(mimeBytes), fs);
        }

        internal byte[] MimeBytes
        {
            get { return mimeBytes; }
        }

        // A stored item as a message with one body part of the given text type.
        internal static MailMessage ItemMail(string subject, string subtype, string text)
        {
            MimeMessage mime = new MimeMessage();
            mime.Subject = subject;
            mime.Body = new TextPart(subtype) { Text = text };
            return new MailMessage(mime);
        }

        private static MapiMessage ReadMsg(RootStorage root)
        {
            Dictionary<int, long> fixedProps = FixedProps(root, 32);
            MapiMessage m = new MapiMessage();
            m.Subject = Str(root, 0x0037);
            m.Body = Str(root, 0x1000);
            byte[] html = Bin(root, 0x1013);
            Encoding encoding = Encoding.UTF8;
            try
            {
                if (fixedProps.ContainsKey(0x3FDE))
                    encoding = Encoding.GetEncoding((int)fixedProps[0x3FDE]);
            }
            catch
            {
            }
            string bodyHtml = html != null ? encoding.GetString(html).TrimEnd('\0') : Str(root, 0x1013);
            m.SenderName = Str(root, 0x0C1A);
            m.SenderEmailAddress = Str(root, 0x5D01).Length > 0 ? Str(root, 0x5D01) : Str(root, 0x0C1F);
            m.MessageClass = Str(root, 0x001A).Length > 0 ? Str(root, 0x001A) : "IPM.Note";
            m.ClientSubmitTime = fixedProps.ContainsKey(0x0039) ? DateTime.FromFileTimeUtc(fixedProps[0x0039]).ToLocalTime() : DateTime.MinValue;
            m.DeliveryTime = fixedProps.ContainsKey(0x0E06) ? DateTime.FromFileTimeUtc(fixedProps[0x0E06]).ToLocalTime() : m.ClientSubmitTime;

            MimeMessage mime = new MimeMessage();
            mime.Subject = m.Subject;
            if (m.SenderEmailAddress.Contains("@"))
                mime.From.Add(new MailboxAddress(m.SenderName, m.SenderEmailAddress));
            List<string> to = new List<string>();
            foreach (EntryInfo entry in root.EnumerateEntries().Where(e => e.Type == EntryType.Storage && e.Name.StartsWith("__recip_version1.0_")).ToList())
            {
                OpenMcdf.Storage recip = root.OpenStorage(entry.Name);
                string name = Str(recip, 0x3001);
                string address = Str(recip, 0x39FE).Length > 0 ? Str(recip, 0x39FE) : Str(recip, 0x3003);
                long type;
                FixedProps(recip, 8).TryGetValue(0x0C15, out type);
                if (type != 2)
                    to.Add(name.Length > 0 ? name : address);
                if (address.Contains("@"))
                    (type == 3 ? mime.Bcc : type == 2 ? mime.Cc : mime.To).Add(new MailboxAddress(name, address));
            }
            m.DisplayTo = Str(root, 0x0E04).Length > 0 ? Str(root, 0x0E04) : string.Join("; ", to);
            if (m.ClientSubmitTime != DateTime.MinValue)
                mime.Date = m.ClientSubmitTime;
            BodyBuilder builder = new BodyBuilder();
            builder.TextBody = m.Body.Length > 0 ? m.Body : null;
            builder.HtmlBody = bodyHtml.Length > 0 ? bodyHtml : null;
            mime.Body = builder.ToMessageBody();
            MemoryStream ms = new MemoryStream();
            mime.WriteTo(ms);
            m.mimeBytes = ms.ToArray();
            return m;
        }

        // A string property: its Unicode (001F) or 8-bit (001E) stream, "" when absent.
        private static string Str(OpenMcdf.Storage storage, int id)
        {
            byte[] data = Stream(storage, id, "001F");
            if (data != null)
                return Encoding.Unicode.GetString(data).TrimEnd('\0');
            data = Stream(storage, id, "001E");
            return data != null ? Encoding.Default.GetString(data).TrimEnd('\0') : string.Empty;
        }

        private static byte[] Bin(OpenMcdf.Storage storage, int id)
        {
            return Stream(storage, id, "0102");
        }

        private static byte[] Stream(OpenMcdf.Storage storage, int id, string type)
        {
            CfbStream stream;
            if (!storage.TryOpenStream("__substg1.0_" + id.ToString("X4") + type, out stream))
                return null;
            using (stream)
            {
                MemoryStream ms = new MemoryStream();
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        // The fixed-size values (times, numbers) of the property stream, by property id.
        private static Dictionary<int, long> FixedProps(OpenMcdf.Storage storage, int headerSize)
        {
            Dictionary<int, long> props = new Dictionary<int, long>();
            byte[] data;
            CfbStream stream;
            if (!storage.TryOpenStream("__properties_version1.0", out stream))
                return props;
            using (stream)
            {
                MemoryStream ms = new MemoryStream();
                stream.CopyTo(ms);
                data = ms.ToArray();
            }
            for (int o = headerSize; o + 16 <= data.Length; o += 16)
                props[(int)(BitConverter.ToUInt32(data, o) >> 16)] = BitConverter.ToInt64(data, o + 8);
            return props;
        }
    }

    public class MapiProperty
    {
        public MapiProperty(long tag, byte[] data)
        {
            Tag = tag;
            Data = data;
        }

        internal long Tag { get; private set; }

        internal byte[] Data { get; private set; }
    }

    public static class MapiPropertyTag
    {
        public const long PR_CREATION_TIME = 0x30070040;
    }

    public enum MapiRecipientType
    {
        MAPI_TO = 1
    }

    public class MapiRecipient
    {
        internal MapiRecipient(string emailAddress)
        {
            EmailAddress = emailAddress;
        }

        internal string EmailAddress { get; private set; }
    }

    public class MapiRecipientCollection : List<MapiRecipient>
    {
        /// <summary>
        /// Only the address is kept: the calendar item writes its attendees by address.
        /// </summary>
        public void Add(string emailAddress, string displayName, MapiRecipientType type)
        {
            // The display name and recipient type are dropped here, while Aspose.Email keeps both
            // on the recipient it adds.
            Add(new MapiRecipient(emailAddress));
        }
    }
}
