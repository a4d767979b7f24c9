// Stand-in for Aspose.Email's Exchange Web Services client (not served, paid; no Exchange server here):
// mailboxes are folders of .eml files under WELNELIX_EWS_ROOT (default: <temp>/WelneLix.EWS).
//
// A mailbox is the folder named by its address (lower case). A client built with a user name works
// on that user's mailbox (user@domain when a domain is given and the name has no '@'; else the name
// as given), built with a token on the token's user; the mailbox is made with its well-known folders.
// Any credentials are accepted. Folder URIs are "ews://<mailbox>/<folder>/<sub-folder>"; "", "root"
// and "msgfolderroot" are the top of the current mailbox. Another mailbox must already exist to be
// impersonated or asked about; GetFolderInfo of a URI of no folder throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.PersonalInfo;
using WelneLix.Stubs;

namespace Aspose.Email.Clients
{
    /// <summary>
    /// An OAuth access token as the credentials of an EWS client.
    /// </summary>
    public class OAuthNetworkCredential : NetworkCredential
    {
        public OAuthNetworkCredential(string accessToken)
        {
            AccessToken = accessToken;
        }

        internal string AccessToken { get; private set; }
    }
}

namespace Aspose.Email.Clients.Exchange
{
    public class ExchangeFolderInfo
    {
        public string Uri { get; internal set; }
    }

    public class ExchangeMailboxInfo
    {
        public string RootUri { get; internal set; }
        public string InboxUri { get; internal set; }
        public string SentItemsUri { get; internal set; }
        public string DraftsUri { get; internal set; }
        public string DeletedItemsUri { get; internal set; }
        public string OutboxUri { get; internal set; }
        public string JournalUri { get; internal set; }
        public string JunkeMailsUri { get; internal set; }
        public string CalendarUri { get; internal set; }
        public string ContactsUri { get; internal set; }
        public string NotesUri { get; internal set; }
        public string TasksUri { get; internal set; }
    }

    /// <summary>
    /// The kind of items a new folder holds; the callers use both names of each kind.
    /// </summary>
    public enum ExchangeFolderType
    {
        Note,
        Appointment,
        Contact,
        Task,
        StickyNote,
        Inbox = Note,
        Calendar = Appointment,
        Contacts = Contact,
        Tasks = Task,
        Notes = StickyNote
    }
}

namespace Aspose.Email.Clients.Exchange.WebService
{
    public enum ItemChoice
    {
        SmtpAddress
    }

    public interface IEWSClient : IDisposable
    {
        /// <summary>
        /// When true, '/' in a folder name given to FolderExists and CreateFolder separates levels.
        /// </summary>
        bool UseSlashAsFolderSeparator { get; set; }

        ExchangeMailboxInfo GetMailboxInfo();

        ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress);

        ExchangeFolderInfo GetFolderInfo(string folderUri);

        bool FolderExists(string parentFolderUri, string folderName, out ExchangeFolderInfo folderInfo);

        ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName);

        ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName, ExchangeFolderType folderType);

        void ImpersonateUser(ItemChoice itemChoice, string mailboxAddress);

        Contact[] GetMailboxes();

        string AppendMessage(string folderUri, MailMessage message);
    }

    public static class EWSClient
    {
        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password)
        {
            return GetEWSClient(mailboxUri, username, password, string.Empty);
        }

        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password, string domain)
        {
            string mailbox = username.Contains("@") || string.IsNullOrEmpty(domain) ? username : username + "@" + domain;
            return new LocalEWSClient(mailbox);
        }

        /// <summary>
        /// With an OAuthNetworkCredential the mailbox is the user the token names (its
        /// preferred_username, upn, unique_name or email claim).
        /// </summary>
        public static IEWSClient GetEWSClient(string mailboxUri, ICredentials credentials)
        {
            NetworkCredential credential = credentials as NetworkCredential;
            string mailbox = credential == null ? null : credential.UserName;
            OAuthNetworkCredential token = credentials as OAuthNetworkCredential;
            if (string.IsNullOrEmpty(mailbox) && token != null && token.AccessToken != null && token.AccessToken.Split('.').Length == 3)
            {
                try
                {
                    string payload = token.AccessToken.Split('.')[1].Replace('-', '+').Replace('_', '/');
                    payload = Encoding.UTF8.GetString(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=')));
                    Match m = Regex.Match(payload, "\"(preferred_username|upn|unique_name|email)\"\\s*:\\s*\"([^\"]+)\"");
                    mailbox = m.Success ? m.Groups[2].Value : null;
                }
                catch (FormatException)
                {
                }
            }
            if (credential != null && !string.IsNullOrEmpty(mailbox) && !mailbox.Contains("@") && !string.IsNullOrEmpty(credential.Domain))
                mailbox += "@" + credential.Domain;
            return new LocalEWSClient(string.IsNullOrEmpty(mailbox) ? null : mailbox);
        }
    }

    internal sealed class LocalEWSClient : IEWSClient
    {
        private const string Scheme = "ews://";
        private static readonly string[][] WellKnown =
        {
            new[] { "Inbox", "IPF.Note" }, new[] { "Sent Items", "IPF.Note" }, new[] { "Drafts", "IPF.Note" },
            new[] { "Deleted Items", "IPF.Note" }, new[] { "Outbox", "IPF.Note" }, new[] { "Journal", "IPF.Journal" },
            new[] { "Junk E-mail", "IPF.Note" }, new[] { "Calendar", "IPF.Appointment" }, new[] { "Contacts", "IPF.Contact" },
            new[] { "Notes", "IPF.StickyNote" }, new[] { "Tasks", "IPF.Task" }
        };
        private static readonly string[] FolderClasses = { "IPF.Note", "IPF.Appointment", "IPF.Contact", "IPF.Task", "IPF.StickyNote" };
        private readonly string root = LocalStore.Root("WELNELIX_EWS_ROOT", "WelneLix.EWS");
        private string mailbox;
        private bool disposed;

        public LocalEWSClient(string mailbox)
        {
            if (!string.IsNullOrWhiteSpace(mailbox))
            {
                this.mailbox = mailbox.Trim().ToLowerInvariant();
                foreach (string[] folder in WellKnown)
                    MakeFolder(Path.Combine(MailboxPath(this.mailbox), folder[0]), folder[1]);
            }
        }

        public bool UseSlashAsFolderSeparator { get; set; }

        public ExchangeMailboxInfo GetMailboxInfo()
        {
            return GetMailboxInfo(Current());
        }

        /// <summary>
        /// The folder URIs of a mailbox of the store; an empty or unknown address throws.
        /// </summary>
        public ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress)
        {
            string box = Existing(mailboxAddress);
            Func<int, string> uri = i => Uri(box, new[] { WellKnown[i][0] });
            return new ExchangeMailboxInfo
            {
                RootUri = Uri(box, new string[0]), InboxUri = uri(0), SentItemsUri = uri(1), DraftsUri = uri(2),
                DeletedItemsUri = uri(3), OutboxUri = uri(4), JournalUri = uri(5), JunkeMailsUri = uri(6),
                CalendarUri = uri(7), ContactsUri = uri(8), NotesUri = uri(9), TasksUri = uri(10)
            };
        }

        public ExchangeFolderInfo GetFolderInfo(string folderUri)
        {
            string box;
            string[] path = Resolve(folderUri, out box);
            return new ExchangeFolderInfo { Uri = Uri(box, path) };
        }

        /// <summary>
        /// False with a null folderInfo when the folder (or its parent) is missing.
        /// </summary>
        public bool FolderExists(string parentFolderUri, string folderName, out ExchangeFolderInfo folderInfo)
        {
            folderInfo = null;
            try
            {
                string box;
                List<string> path = Resolve(parentFolderUri, out box).Concat(Names(folderName)).ToList();
                if (!Directory.Exists(FolderPath(box, path)))
                    return false;
                folderInfo = new ExchangeFolderInfo { Uri = Uri(box, path) };
                return true;
            }
            catch (Exception ex) when (!(ex is ObjectDisposedException))
            {
                return false;
            }
        }

        public ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName)
        {
            return CreateFolder(parentFolderUri, folderName, ExchangeFolderType.Note);
        }

        /// <summary>
        /// Creates the folder and any missing level above it; an existing folder is returned.
        /// </summary>
        public ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName, ExchangeFolderType folderType)
        {
            if (string.IsNullOrEmpty(folderName))
                throw new ArgumentException("A folder needs a name.");
            string box;
            List<string> path = Resolve(parentFolderUri, out box).ToList();
            foreach (string name in Names(folderName))
            {
                path.Add(name);
                MakeFolder(FolderPath(box, path), FolderClasses[(int)folderType]);
            }
            return new ExchangeFolderInfo { Uri = Uri(box, path) };
        }

        /// <summary>
        /// Later calls act on that mailbox, which must be in the store.
        /// </summary>
        public void ImpersonateUser(ItemChoice itemChoice, string mailboxAddress)
        {
            mailbox = Existing(mailboxAddress);
        }

        public Contact[] GetMailboxes()
        {
            Check();
            return Directory.Exists(root) ? Directory.GetDirectories(root).Select(d => LocalStore.Unescape(Path.GetFileName(d))).OrderBy(a => a)
                .Select(a => new Contact(a.Split('@')[0], a)).ToArray() : new Contact[0];
        }

        /// <summary>
        /// Writes the message as one .eml file into the folder; gives the item's id.
        /// </summary>
        public string AppendMessage(string folderUri, MailMessage message)
        {
            string box;
            string[] path = Resolve(folderUri, out box);
            string id = Guid.NewGuid().ToString("N");
            message.ToMime().WriteTo(Path.Combine(FolderPath(box, path), id + ".eml"));
            return id;
        }

        public void Dispose()
        {
            disposed = true;
        }

        private void Check()
        {
            if (disposed)
                throw new ObjectDisposedException("EWSClient");
        }

        private string Current()
        {
            Check();
            if (mailbox == null)
                throw new InvalidOperationException("The credentials name no mailbox.");
            return mailbox;
        }

        private string Existing(string mailboxAddress)
        {
            Check();
            string box = (mailboxAddress ?? string.Empty).Trim().ToLowerInvariant();
            if (box.Length == 0 || !Directory.Exists(MailboxPath(box)))
                throw new ArgumentException("No such mailbox: " + mailboxAddress);
            return box;
        }

        // The folder levels of a URI (escaped names); the folder must exist.
        private string[] Resolve(string folderUri, out string box)
        {
            string uri = folderUri ?? string.Empty;
            string[] path;
            if (uri.Length == 0 || uri.Equals("root", StringComparison.OrdinalIgnoreCase) || uri.Equals("msgfolderroot", StringComparison.OrdinalIgnoreCase))
            {
                box = Current();
                path = new string[0];
            }
            else if (uri.StartsWith(Scheme))
            {
                Check();
                string rest = uri.Substring(Scheme.Length);
                int slash = rest.IndexOf('/');
                box = (slash < 0 ? rest : rest.Substring(0, slash)).ToLowerInvariant();
                path = slash < 0 ? new string[0] : rest.Substring(slash + 1).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
                throw new ArgumentException("Not a folder URI of this server: " + folderUri);
            if (!Directory.Exists(FolderPath(box, path)))
                throw new DirectoryNotFoundException("No such folder: " + folderUri);
            return path;
        }

        // A folder name as escaped levels: split at '/' when the separator is on.
        private IEnumerable<string> Names(string folderName)
        {
            string[] names = UseSlashAsFolderSeparator ? folderName.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries) : new[] { folderName };
            return names.Select(LocalStore.Escape);
        }

        private string MailboxPath(string box)
        {
            return Path.Combine(root, LocalStore.Escape(box));
        }

        private string FolderPath(string box, IEnumerable<string> path)
        {
            return Path.Combine(new[] { MailboxPath(box) }.Concat(path).ToArray());
        }

        private static string Uri(string box, IEnumerable<string> path)
        {
            return Scheme + box + "/" + string.Join("/", path);
        }

        // A folder keeps the class of its items in ".class".
        private static void MakeFolder(string path, string folderClass)
        {
            if (Directory.Exists(path))
                return;
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, ".class"), folderClass);
        }
    }
}
