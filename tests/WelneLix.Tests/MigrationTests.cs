using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WelneLix.Tests
{
    public class MigrationTests
    {
        // Fills the account page and the source tree, then presses Start
        internal static void Start(App app, string source, string user, string password, string server, string port, string target)
        {
            app.Ui(() =>
            {
                app.Control<TextBox>("txtLoginName").Text = user;
                app.Control<TextBox>("txtLoginPassword").Text = password;
                app.Control<TextBox>("txtServerName").Text = server;
                app.Control<TextBox>("txtServerPort").Text = port;
                app.Control<TextBox>("txtOutputPath").Text = target;
            });
            // The fields are set before the run starts, so the run reads them as given.
            app.StartRun(source);
            app.WaitForRun();
        }

        // Type 27 uploads the ticked folders into folders of a real IMAP server (a local
        // dovecot); an empty password stops at the code's own message
        [Fact]
        public void ImapServerReceivesTheSourceFolders()
        {
            using (Dovecot server = new Dovecot())
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                dir.Write(@"src\Inbox.mbox", Samples.Mbox("First", "Second"));
                dir.Write(@"src\Sent\Sent.mbox", Samples.Mbox("Third"));
                app.PickType(27);
                // The first run, with an empty password, must stop before any upload; the same
                // server and source serve the second run.
                Start(app, dir["src"], Dovecot.User, "", "127.0.0.1", server.Port.ToString(), "Dest");
                Assert.Contains("Please enter 'Gmail ID'", app.BoxText);
                Start(app, dir["src"], Dovecot.User, Dovecot.Password, "127.0.0.1", server.Port.ToString(), "Dest");
                Assert.Contains("Migration completed", app.BoxText);
                // The source root "src" lands under the target "Dest", and its subfolder Sent
                // under that, joined by dovecot's "/" separator.
                Assert.Equal(new[] { "First", "Second" }, server.Subjects("Dest/src"));
                Assert.Equal(new[] { "Third" }, server.Subjects("Dest/src/Sent"));
            }
        }

        // The Chilkat path is refused at the component's unlock
        [Fact]
        public void ChilkatPathIsRefusedAtItsUnlock()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                dir.Write(@"src\Inbox.mbox", Samples.Mbox("First"));
                app.PickType(27);
                app.Ui(() => app.Control<CheckBox>("chkOAuth").Checked = true);
                Start(app, dir["src"], "tester", "secret", "127.0.0.1", "1", "Dest");
                Assert.Contains("[23428]", app.BoxText);
            }
        }

        // Type 23 connects to the Exchange stand-in and uploads each folder's mail under
        // the migration folder; an empty server stops at the code's own message
        [Fact]
        public void ExchangeMailboxReceivesTheSourceFolders()
        {
            using (Folder ews = new Folder())
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                Environment.SetEnvironmentVariable("WELNELIX_EWS_ROOT", ews.Path);
                dir.Write(@"src\Inbox\Inbox.mbox", Samples.Mbox("First", "Second"));
                dir.Write(@"src\Sent\Sent.mbox", Samples.Mbox("Third"));
                app.PickType(23);
                app.Ui(() => app.Control<TextBox>("txtUploadFolderName").Text = "Batch1");
                Start(app, dir["src"], "admin@contoso.test", "pw", "", "", "");
                // An empty server name must stop the run before any mailbox directory is made, so
                // Single below finds only the second run's mailbox.
                Assert.Contains("[22604]", app.BoxText);
                Start(app, dir["src"], "admin@contoso.test", "pw", "ews.contoso.test", "", "");
                Assert.Contains("Migration to Exchange completed", app.BoxText);
                string mailbox = Directory.GetDirectories(ews.Path).Single();
                // Items land under mailbox/Batch1/src/<folder>; Inbox holds two, Sent one.
                Assert.Equal(2, Directory.GetFiles(Path.Combine(mailbox, "Batch1", "src", "Inbox"), "*.eml").Length);
                Assert.Equal(1, Directory.GetFiles(Path.Combine(mailbox, "Batch1", "src", "Sent"), "*.eml").Length);
            }
        }
        /// <summary>
        /// A client file in the "installed" layout that Google's auth library reads.
        /// </summary>
        private const string Secrets = "{\"installed\":{\"client_id\":\"test.apps.googleusercontent.com\",\"client_secret\":\"test-secret\"," +
            "\"auth_uri\":\"https://accounts.google.com/o/oauth2/auth\",\"token_uri\":\"https://oauth2.googleapis.com/token\",\"redirect_uris\":[\"http://localhost\"]}}";

        // A Google token store that already holds the user's token, so the sign-in runs behind it
        private static void SeedToken(string store, string user)
        {
            Directory.CreateDirectory(store);
            // Both issue times are now, so with expires_in 3600 the token stays unexpired for an
            // hour and no interactive sign-in is needed.
            string issued = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            // The file name follows the FileDataStore key layout, the full type name, "-" and the
            // user.
            File.WriteAllText(Path.Combine(store, "Google.Apis.Auth.OAuth2.Responses.TokenResponse-" + user),
                "{\"access_token\":\"test-access\",\"token_type\":\"Bearer\",\"expires_in\":3600,\"refresh_token\":\"test-refresh\"," +
                "\"issued\":\"" + issued + "\",\"issued_utc\":\"" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss") + "Z\"}");
        }

        // Types 21/22 sign in to Google from the token store, then sign the form's account
        // in to Microsoft (the sign-in stand-in) and upload the ticked folders into its mailbox; the
        // migration name is left empty, so the code names the folder itself
        [Fact]
        public void Office365MailboxReceivesTheSourceFolders()
        {
            string personal = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PST_CONVERTER_WIZARD");
            // The personal folder is deleted afterwards only when this test created it.
            bool hadStore = Directory.Exists(personal);
            using (Folder ews = new Folder())
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                try
                {
                    Environment.SetEnvironmentVariable("WELNELIX_EWS_ROOT", ews.Path);
                    File.WriteAllText("credentials.json", Secrets);
                    // The token store sits under a folder named for today's date.
                    SeedToken(Path.Combine(personal, DateTime.Now.ToString("yyyyMMdd"), "google-gmail.json"), "user");
                    dir.Write(@"src\Inbox.mbox", Samples.Mbox("First", "Second"));
                    app.PickType(21);
                    // A fresh value on each run.
                    app["cliendID"] = Guid.NewGuid().ToString();
                    app["tenantID"] = "common";
                    Start(app, dir["src"], "admin@contoso.test", "pw", "", "", "");
                    Assert.Contains("Migration to Exchange completed", app.BoxText);
                    // The mailbox directory is named by the login address; both source messages
                    // must be under it.
                    string[] items = Directory.GetFiles(Path.Combine(ews.Path, "admin@contoso.test"), "*.eml", SearchOption.AllDirectories);
                    Assert.Equal(2, items.Length);

                    // One mailbox per user folder: alice's folder goes to the mailbox mapped to
                    // her. Impersonating it fails while it is missing; Retry, once it is made,
                    // migrates the same folder
                    dir.Write(@"users\alice\Inbox.mbox", Samples.Mbox("Third"));
                    app.Ui(() =>
                    {
                        app.Control<RadioButton>("rbMailboxPerUser").Checked = true;
                        app.Control<DataGridView>("gridMapping").Rows.Add("alice", "ghost ghost@contoso.test");
                    });
                    // Retry is pressed only after the mailbox directory exists, so the first
                    // impersonation fails and the retry succeeds; other boxes are closed with OK.
                    app.Answer = form =>
                    {
                        Button retry = App.Find<Button>(form, b => b.Text.Replace("&", "") == "Retry");
                        if (retry != null)
                        {
                            Directory.CreateDirectory(ews["ghost@contoso.test"]);
                            retry.PerformClick();
                        }
                        else
                            App.Ok(form);
                    };
                    Start(app, dir["users"], "admin@contoso.test", "pw", "", "", "");
                    Assert.Contains("Unable to impersonated user - ghost@contoso.test", app.BoxText);
                    // Only alice's single message, "Third", reaches the mapped mailbox.
                    Assert.Single(Directory.GetFiles(ews["ghost@contoso.test"], "*.eml", SearchOption.AllDirectories));
                }
                finally
                {
                    // credentials.json is written to the working folder, so it is removed even
                    // when an assertion fails.
                    File.Delete("credentials.json");
                    if (!hadStore)
                        Directory.Delete(personal, true);
                }
            }
        }

        // Types 24/25 with the API box sign in to Gmail from the token store and upload
        // each folder's mail under a label
        [Fact]
        public void GmailApiReceivesTheSourceFolders()
        {
            using (Folder gmail = new Folder())
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                Environment.SetEnvironmentVariable("WELNELIX_GMAIL_ROOT", gmail.Path);
                // This path reads credentials.json and the token store from the app's home folder,
                // not from the working folder.
                File.WriteAllText(app.Home["credentials.json"], Secrets);
                SeedToken(app.Home["Output"], "someone@gmail.com");
                dir.Write(@"src\Inbox.mbox", Samples.Mbox("First", "Second"));
                app.PickType(24);
                app.Ui(() => app.Control<CheckBox>("chkGmailAPI").Checked = true);
                Start(app, dir["src"], "someone@gmail.com", "", "", "", "Dest");
                Assert.Contains("Migration completed", app.BoxText);
                Assert.Equal(2, Directory.GetFiles(gmail.Path, "*.eml", SearchOption.AllDirectories).Length);
            }
        }

        // Cancel, confirmed with Yes, stops the running thread between items, the
        // form is reset after it, and the reset to defaults restores the output
        [Fact]
        public void StopEndsARunBetweenItemsAndTheFormIsReset()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                // 20000 messages keep the run busy long enough for Cancel to land mid-run.
                dir.Write(@"src\Big.mbox", Samples.Mbox(Enumerable.Range(0, 20000).Select(i => "Item " + i).ToArray()));
                Directory.CreateDirectory(dir["out"]);
                string text = dir[@"out\src\Big.mbox.txt"];
                app.Ui(() =>
                {
                    app.Control<ComboBox>("cmbOutputFormat").SelectedIndex = 2;
                    app.Control<TextBox>("txtOutputPath").Text = dir["out"];
                });
                app.StartRun(dir["src"]);
                // Waits up to 200 × 50 ms = 10 s until output has started, so the cancel comes
                // after the first item.
                for (int i = 0; i < 200 && !(File.Exists(text) && new FileInfo(text).Length > 0); i++)
                    Thread.Sleep(50);
                // Yes confirms the cancel; any other box is closed with OK.
                app.Answer = form =>
                {
                    Button yes = App.Find<Button>(form, b => b.Text.Replace("&", "") == "Yes");
                    if (yes != null)
                        yes.PerformClick();
                    else
                        App.Ok(form);
                };
                app.Ui(() => app.Control<Button>("btnCancel").PerformClick());
                Assert.Contains("Are you sure you want to cancel the process?", app.BoxText);
                // From here on every box is just closed with OK.
                app.Answer = App.Ok;
                app.WaitForRun();
                Assert.Contains("Convert process has been stopped by the user.", app.BoxText);
                int written = File.ReadAllLines(text).Count(l => l.StartsWith("Subject: Item "));
                // At least one and fewer than all 20000 items were written, so the run stopped
                // between items.
                Assert.InRange(written, 1, 19999);
                Assert.True(app.Ui(() => app.Control<Button>("btnStart").Enabled));
                Assert.Equal("[15692]", app.Ui(() => app.Control<Button>("btnStart").Text));
                // The stopped run empties the output path; only the reset below fills it again.
                Assert.Equal("", app.Ui(() => app.Control<TextBox>("txtOutputPath").Text));
                // The reset to defaults restores a .pst output path and the full list of 15
                // conversion types.
                app.Call("CleanWindowsMigrator");
                Assert.EndsWith(".pst", app.Ui(() => app.Control<TextBox>("txtOutputPath").Text));
                Assert.Equal(15, app.Ui(() => app.Control<ComboBox>("cmbConversionType").Items.Count));
            }
        }
    }
}
