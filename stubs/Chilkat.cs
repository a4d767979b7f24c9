// Stand-in for Chilkat's IMAP and TAR components (licensed, not served): no unlock code here
// unlocks them, so every call fails as a locked component's does (false, nothing done).
namespace Chilkat
{
    public class Imap
    {
        public bool Ssl { get; set; }

        public int Port { get; set; }

        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        public bool Connect(string hostname)
        {
            return false;
        }

        public bool Login(string login, string password)
        {
            return false;
        }

        public bool CreateMailbox(string mailbox)
        {
            return false;
        }

        public bool DeleteMailbox(string mailbox)
        {
            return false;
        }

        public bool AppendMime(string mailbox, string mimeText)
        {
            return false;
        }

        public bool Disconnect()
        {
            return false;
        }
    }

    public class Tar
    {
        public string WriteFormat { get; set; }

        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        public bool AddDirRoot(string dirPath)
        {
            return false;
        }

        public bool WriteTarGz(string tarGzPath)
        {
            return false;
        }
    }
}
