// Stand-in for Aspose.Email's IMAP client (not served, paid): MailKit against the real server.
// Port 993 is SSL on connect, any other port STARTTLS when offered; certificates as MailKit checks them.
using System;
using MailKit;
using MailKit.Security;
using MimeKit;

namespace Aspose.Email.Clients.Imap
{
    public class ImapFolderInfo
    {
        internal ImapFolderInfo()
        {
        }
    }

    /// <summary>
    /// Connects and logs in at the first call that needs the server. Folder names may use '/'
    /// between levels whatever the server's separator is.
    /// </summary>
    public class ImapClient : IDisposable
    {
        private readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();
        private readonly string host, username, password;
        private readonly int port;

        public ImapClient(string host, int port, string username, string password)
        {
            this.host = host;
            this.port = port;
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// Milliseconds to wait for the server.
        /// </summary>
        public int Timeout
        {
            get { return client.Timeout; }
            set { client.Timeout = value; }
        }

        /// <summary>
        /// Logs in and finds the folder; a missing one throws FolderNotFoundException.
        /// </summary>
        public ImapFolderInfo GetFolderInfo(string folderName)
        {
            Folder(folderName);
            return new ImapFolderInfo();
        }

        public bool ExistFolder(string folderName)
        {
            try
            {
                Folder(folderName);
                return true;
            }
            catch (FolderNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the folder and any missing level above it.
        /// </summary>
        public void CreateFolder(string folderName)
        {
            IMailFolder parent = client.GetFolder(Login().PersonalNamespaces[0]);
            string path = string.Empty;
            foreach (string level in Path(folderName).Split(new[] { Separator() }, StringSplitOptions.RemoveEmptyEntries))
            {
                path = path.Length == 0 ? level : path + Separator() + level;
                try
                {
                    parent = Find(path);
                }
                catch (FolderNotFoundException)
                {
                    parent = parent.Create(level, true);
                }
            }
        }

        public void DeleteFolder(string folderName)
        {
            Folder(folderName).Delete();
        }

        /// <summary>
        /// Appends the message with its date as the internal date; gives its UID ("" when the
        /// server names none).
        /// </summary>
        public string AppendMessage(string folderName, MailMessage message)
        {
            MimeMessage mime = message.ToMime();
            AppendRequest request = mime.Date == DateTimeOffset.MinValue ? new AppendRequest(mime, MessageFlags.None) : new AppendRequest(mime, MessageFlags.None, mime.Date);
            UniqueId? uid = Folder(folderName).Append(request);
            return uid.HasValue ? uid.Value.ToString() : string.Empty;
        }

        public void Dispose()
        {
            if (client.IsConnected)
                client.Disconnect(true);
            client.Dispose();
        }

        private MailKit.Net.Imap.ImapClient Login()
        {
            if (!client.IsConnected)
                client.Connect(host, port, port == 993 ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTlsWhenAvailable);
            if (!client.IsAuthenticated)
                client.Authenticate(username, password);
            return client;
        }

        private char Separator()
        {
            return Login().PersonalNamespaces[0].DirectorySeparator;
        }

        private string Path(string folderName)
        {
            return folderName.Replace('/', Separator());
        }

        private IMailFolder Folder(string folderName)
        {
            return Find(Path(folderName));
        }

        // MailKit keeps folders it has seen; one deleted since then no longer exists.
        private IMailFolder Find(string path)
        {
            IMailFolder folder = Login().GetFolder(path);
            if (!folder.Exists)
                throw new FolderNotFoundException(path);
            return folder;
        }
    }
}
