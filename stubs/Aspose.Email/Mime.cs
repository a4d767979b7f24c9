// Stand-in for Aspose.Email's mail message types (not served, paid): a MailMessage wraps a
// MimeKit MimeMessage; a .msg file is read through MapiMessage.Load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Aspose.Email.Mapi;
using MimeKit;

namespace Aspose.Email
{
    public class MailMessage
    {
        private readonly MimeMessage mime;
        private readonly List<MimePart> views = new List<MimePart>();

        public MailMessage() : this(new MimeMessage())
        {
        }

        internal MailMessage(MimeMessage message)
        {
            mime = message;
            To = new MailAddressCollection();
            CC = new MailAddressCollection();
            foreach (MailboxAddress a in message.To.Mailboxes)
                To.Add(new MailAddress(a.Address, a.Name));
            foreach (MailboxAddress a in message.Cc.Mailboxes)
                CC.Add(new MailAddress(a.Address, a.Name));
        }

        /// <summary>
        /// Loads a MIME file, or an Outlook .msg file (recognised by its compound-file signature).
        /// </summary>
        public static MailMessage Load(string path)
        {
            using (FileStream fs = File.OpenRead(path))
                return Load(fs);
        }

        public static MailMessage Load(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            ms.Position = 0;
            if (MapiMessage.IsMsg(ms.GetBuffer(), (int)ms.Length))
                return MapiMessage.Load(ms).ToMailMessage();
            return new MailMessage(MimeMessage.Load(ms));
        }

        public string Subject
        {
            get { return mime.Subject ?? string.Empty; }
        }

        public MailAddress From
        {
            get
            {
                MailboxAddress a = mime.From.Mailboxes.FirstOrDefault();
                return a == null ? null : new MailAddress(a.Address, a.Name);
            }
        }

        public MailAddressCollection To { get; }

        public MailAddressCollection CC { get; }

        public DateTime Date
        {
            get { return mime.Date == DateTimeOffset.MinValue ? DateTime.MinValue : mime.Date.LocalDateTime; }
        }

        /// <summary>
        /// The plain-text body; an HTML-only message gives its text without the markup.
        /// </summary>
        public string Body
        {
            get
            {
                if (mime.TextBody != null)
                    return mime.TextBody;
                if (mime.HtmlBody == null)
                    return string.Empty;
                string text = Regex.Replace(mime.HtmlBody, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                text = Regex.Replace(text, @"<br\s*/?>|</p>|</div>|</tr>", "\n", RegexOptions.IgnoreCase);
                return WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Trim();
            }
        }

        public void AddAlternateView(AlternateView view)
        {
            views.Add(view.Part);
            Rebuild(mime.TextBody, mime.HtmlBody);
        }

        public void Save(string path, SaveOptions options)
        {
            // Aspose writes the format the options name; this stub ignores the options and always
            // writes MIME.
            ToMime().WriteTo(path);
        }

        /// <summary>
        /// The MIME message with the recipient lists written back into its headers.
        /// </summary>
        internal MimeMessage ToMime()
        {
            mime.To.Clear();
            mime.Cc.Clear();
            foreach (MailAddress a in To)
                mime.To.Add(new MailboxAddress(a.DisplayName, a.Address));
            foreach (MailAddress a in CC)
                mime.Cc.Add(new MailboxAddress(a.DisplayName, a.Address));
            return mime;
        }

        // Text, HTML and the added views become one alternative; attachments stay beside it.
        private void Rebuild(string text, string html)
        {
            List<MimeEntity> attachments = mime.Attachments.ToList();
            MultipartAlternative alternative = new MultipartAlternative();
            if (!string.IsNullOrEmpty(text))
                alternative.Add(new TextPart("plain") { Text = text });
            if (!string.IsNullOrEmpty(html))
                alternative.Add(new TextPart("html") { Text = html });
            foreach (MimePart view in views)
                alternative.Add(view);
            MimeEntity body = alternative.Count == 1 ? alternative[0] : alternative;
            if (alternative.Count == 0)
                body = new TextPart("plain") { Text = string.Empty };
            if (attachments.Count > 0)
            {
                Multipart mixed = new Multipart("mixed") { body };
                foreach (MimeEntity attachment in attachments)
                    mixed.Add(attachment);
                body = mixed;
            }
            mime.Body = body;
        }
    }

    public class MailAddress
    {
        public MailAddress(string address, string displayName)
        {
            Address = address ?? string.Empty;
            DisplayName = displayName ?? string.Empty;
        }

        public string Address { get; private set; }

        public string DisplayName { get; private set; }

        public override string ToString()
        {
            return DisplayName.Length > 0 ? DisplayName + " <" + Address + ">" : Address;
        }
    }

    public class MailAddressCollection : List<MailAddress>
    {
        /// <summary>
        /// Adds every address of a list such as "a@b, C &lt;c@d&gt;"; a bad list throws FormatException.
        /// </summary>
        public void Add(string addresses)
        {
            InternetAddressList list;
            if (!InternetAddressList.TryParse(addresses ?? string.Empty, out list) || list.Mailboxes.Count() == 0)
                throw new FormatException("Not a mail address list: " + addresses);
            foreach (MailboxAddress a in list.Mailboxes)
            {
                if (a.Address.IndexOf('@') < 1)
                    throw new FormatException("Not a mail address: " + a.Address);
                Add(new MailAddress(a.Address, a.Name));
            }
        }

        public override string ToString()
        {
            return string.Join(", ", this.Select(a => a.ToString()));
        }
    }

    public class SaveOptions
    {
        private SaveOptions()
        {
        }

        public static SaveOptions DefaultEml { get; } = new SaveOptions();
    }

    /// <summary>
    /// One more form of the body (e.g. text/calendar), added with MailMessage.AddAlternateView.
    /// </summary>
    public class AlternateView
    {
        internal AlternateView(string text, string mediaSubtype, string method)
        {
            Part = new TextPart(mediaSubtype) { Text = text };
            if (method != null)
                Part.ContentType.Parameters.Add("method", method);
        }

        internal TextPart Part { get; private set; }
    }
}
