using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace WelneLix.Tests
{
    /// <summary>
    /// Debian's dovecot on 127.0.0.1 with a configuration of its own: plain login for one
    /// passwd-file user, mail kept under a temporary folder.
    /// </summary>
    public sealed class Dovecot : IDisposable
    {
        public const string User = "tester", Password = "secret";
        public readonly int Port;
        private readonly string dir;

        public Dovecot()
        {
            // A random eight-character folder name keeps instances running side by side from
            // sharing files.
            dir = Path.Combine(Path.GetTempPath(), "wlxdc" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            // Port 0 lets the system pick a free loopback port; the listener is stopped again so
            // dovecot can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // As root the dovecot service users become nobody/nogroup; otherwise they are the
            // current user and its primary group.
            bool root = Environment.UserName == "root";
            string user = root ? "nobody" : Environment.UserName;
            string group = root ? "nogroup" : Run("id", "-gn").Trim();
            File.WriteAllText(Path.Combine(dir, "users"), User + ":{PLAIN}" + Password + "\n");
            // The "/" separator lets tests name nested folders such as "Dest/src"; port 0 turns
            // the imaps listener off, leaving plain IMAP only.
            File.WriteAllText(Path.Combine(dir, "dovecot.conf"), string.Join("\n",
                "base_dir = " + dir + "/run", "state_dir = " + dir + "/state", "log_path = " + dir + "/dovecot.log",
                "protocols = imap", "listen = 127.0.0.1", "ssl = no", "disable_plaintext_auth = no", "auth_mechanisms = plain login",
                "default_internal_user = " + user, "default_login_user = " + user, "default_internal_group = " + group,
                "mail_location = maildir:" + dir + "/mail/%u", "mail_uid = " + user, "mail_gid = " + group, "first_valid_uid = 0",
                "passdb {", "  driver = passwd-file", "  args = scheme=PLAIN username_format=%u " + dir + "/users", "}",
                "userdb {", "  driver = static", "  args = uid=" + user + " gid=" + group + " home=" + dir + "/mail/%u", "}",
                "service imap-login {", "  inet_listener imap {", "    address = 127.0.0.1", "    port = " + Port, "  }",
                "  inet_listener imaps {", "    port = 0", "  }", "}",
                "namespace inbox {", "  inbox = yes", "  separator = /", "}", ""));
            // The service users may differ from the test user, so they need write access to the
            // run, state and mail folders.
            Run("chmod", "-R a+rwx " + dir);
            Run("/usr/sbin/dovecot", "-c " + dir + "/dovecot.conf");
            // Waits up to 50 × 100 ms = 5 s for the listener, then fails with dovecot's log.
            for (int i = 0; i < 50; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port))
                        return;
                }
                catch
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("dovecot did not start: " + File.ReadAllText(Path.Combine(dir, "dovecot.log")));
        }

        private static string Run(string file, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        // The subjects of the messages in a folder of the test user's mailbox
        public string[] Subjects(string folder)
        {
            using (MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient())
            {
                client.Connect("127.0.0.1", Port, MailKit.Security.SecureSocketOptions.None);
                client.Authenticate(User, Password);
                MailKit.IMailFolder box = client.GetFolder(folder);
                box.Open(MailKit.FolderAccess.ReadOnly);
                // Sorting by subject makes the result independent of the order the messages were
                // uploaded in.
                string[] subjects = Enumerable.Range(0, box.Count).Select(i => box.GetMessage(i).Subject).OrderBy(s => s).ToArray();
                client.Disconnect(true);
                return subjects;
            }
        }

        public void Dispose()
        {
            // Errors are swallowed so a failed stop or delete does not hide the test's own
            // outcome.
            try
            {
                Run("/usr/sbin/dovecot", "-c " + dir + "/dovecot.conf stop");
                Directory.Delete(dir, true);
            }
            catch { }
        }
    }
}
