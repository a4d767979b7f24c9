using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Xunit;

namespace WelneLix.Tests
{
    public class OutputTests
    {
        public const string Events =
            "BEGIN:VCALENDAR\nDTSTART:2021-03-04 09:15:30\nSEQUENCE:2021-03-04 09:00:00\nDTSTAMP:2021-03-04 10:30:00\n" +
            "DTEND:uid-0001\nBEGIN:VEVENT\nSUMMARY:Planning\nBEGIN:VALARM\nEND:VALARM\nEND:VEVENT\nEND:VCALENDAR\n" +
            "BEGIN:VCALENDAR\nDTSTART:2021-03-05 14:00:00\nSEQUENCE:2021-03-05 14:00:00\nDTSTAMP:2021-03-05 15:00:00\n" +
            "DTEND:uid-0002\nBEGIN:VEVENT\nSUMMARY:Review\nBEGIN:VALARM\nEND:VALARM\nEND:VEVENT\nEND:VCALENDAR\n";

        public const string Cards =
            "BEGIN:VCARD\nVERSION:3.0\nN:Example;Alice;;;\nFN:Alice Example\nEMAIL:alice@example.test\n" +
            "ADR;TYPE=WORK:;;1 Main St;Springfield;IL;62701;USA\nEND:VCARD\n" +
            "BEGIN:VCARD\nVERSION:3.0\nN:Builder;Bob;;;\nFN:Bob Builder\nEMAIL:bob@example.test\nEND:VCARD\n";

        // Picks the output and the format, then the source, presses Start and waits for the end
        internal static void RunLocal(App app, string source, int format, string output)
        {
            app.Ui(() =>
            {
                app.Control<ComboBox>("cmbOutputFormat").SelectedIndex = format;
                app.Control<TextBox>("txtOutputPath").Text = output;
            });
            app.StartRun(source);
            app.WaitForRun();
        }

        private static FolderInfo[] Folders(FolderInfo folder)
        {
            return folder.GetSubFolders().ToArray();
        }

        // Mail, contacts and calendar sources become folders and items of the PST store
        [Fact]
        public void StartWritesTheSourcesIntoAPstStore()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                dir.Write(@"src\Inbox.mbox", Samples.Mbox("First", "Second"));
                dir.Write(@"src\note.eml", "From: a@example.test\nSubject: Third\n\nBody\n");
                dir.Write(@"src\People\cards.vcf", Cards);
                dir.Write(@"src\People\events.vcs", Events);
                RunLocal(app, dir["src"], 0, dir["out.pst"]);
                Assert.Contains("Task Completed", app.BoxText);
                using (PersonalStorage store = PersonalStorage.FromFile(dir["out.pst"]))
                {
                    FolderInfo top = Folders(store.RootFolder).Single();
                    Assert.Equal("src", top.DisplayName);
                    Assert.Equal("IPF.Note", top.ContainerClass);
                    Assert.Equal(new[] { "First", "Second", "Third" }, top.GetContents().Select(m => m.Subject).OrderBy(s => s));
                    FolderInfo people = Folders(top).Single();
                    Assert.Equal(new[] { "IPM.Appointment", "IPM.Appointment", "IPM.Contact", "IPM.Contact" }, people.GetContents().Select(m => m.MessageClass).OrderBy(s => s));
                }
            }
        }

        // The first file of a folder tells its kind, and the PST folder
        // gets that class (the flags were passed in another order than the method takes them)
        [Fact]
        public void FolderKindComesFromItsFirstFile()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                dir.Write(@"src\Contacts\a.eml", "Subject: x\n\n(from a contact folder)\n");
                dir.Write(@"src\Sent Items\a.eml", "Subject: y\n\n(from a mail folder)\n");
                dir.Write(@"src\Plan\a.eml", "Subject: z\n\n(from a calendar folder)\n");
                RunLocal(app, dir["src"], 0, dir["out.pst"]);
                using (PersonalStorage store = PersonalStorage.FromFile(dir["out.pst"]))
                {
                    FolderInfo[] kinds = Folders(Folders(store.RootFolder).Single());
                    Assert.Equal("IPF.Contact", kinds.Single(f => f.DisplayName == "Contacts").ContainerClass);
                    Assert.Equal("IPF.Note", kinds.Single(f => f.DisplayName == "Sent Items").ContainerClass);
                    Assert.Equal("IPF.Appointment", kinds.Single(f => f.DisplayName == "Plan").ContainerClass);
                }
            }
        }

        // Per-backup output: each backup under "Outlook files" gets a store named after it, and a
        // typed folder directly under its root becomes the store's folder of that kind; a file
        // that fits no backup is logged, and the result says so
        [Fact]
        public void EachBackupGetsItsOwnStoreWithTypedFolders()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                dir.Write(@"src\Loose.mbox", Samples.Mbox("Loose"));
                dir.Write(@"src\Outlook files\Set1\Calendar\a.eml", "Subject: x\n\n(from a calendar folder)\n");
                dir.Write(@"src\Outlook files\Set1\Contacts\a.eml", "Subject: y\n\n(from a contact folder)\n");
                Directory.CreateDirectory(dir["out"]);
                app.Ui(() =>
                {
                    app.Control<CheckBox>("chkPstPerBackup").Checked = true;
                    app.Control<TextBox>("txtOutputPath").Text = dir["out"];
                    app.Control<TextBox>("tbPST").Text = dir["src"];
                    app.CallHere("selectFolder_Click");
                    TreeNode src = app.Control<TreeView>("tvSource").Nodes[0].Nodes[0];
                    src.Checked = true;
                    src.ExpandAll();
                    app.Control<Button>("btnStart").PerformClick();
                });
                app.WaitForRun();
                Assert.Contains("Task Completed with errors", app.BoxText);
                Assert.Contains("Error - " + dir[@"src\"], File.ReadAllText(app.Home["log.txt"]));
                using (PersonalStorage store = PersonalStorage.FromFile(dir[@"out\Set1.bak.pst"]))
                {
                    FolderInfo[] kinds = Folders(store.RootFolder);
                    Assert.Equal("IPF.Appointment", kinds.Single(f => f.DisplayName == "Calendar").ContainerClass);
                    Assert.Equal("IPF.Contact", kinds.Single(f => f.DisplayName == "Contacts").ContainerClass);
                }
            }
        }

        // The ".olm" of an archive folder's name is left out of the PST folder name
        [Fact]
        public void OlmIsStrippedFromTheTopFolderName()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                dir.Write(@"Archive.olm\Inbox.mbox", Samples.Mbox("First"));
                RunLocal(app, dir["Archive.olm"], 0, dir["out.pst"]);
                using (PersonalStorage store = PersonalStorage.FromFile(dir["out.pst"]))
                    Assert.Equal("Archive", Folders(store.RootFolder).Single().DisplayName);
            }
        }

        // Each mbox file becomes a text file of its messages in the dated output folder;
        // the log goes to the text editor and the output folder to the file browser (openers put
        // on PATH record what they are given). A folder that cannot be written is logged, and the
        // result says so
        [Fact]
        public void StartExportsMboxFilesToText()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            using (Folder bin = new Folder())
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                try
                {
                    string opened = bin["opened.txt"].Replace('\\', '/');
                    foreach (string opener in new[] { "notepad.exe", "explorer.exe" })
                        System.Diagnostics.Process.Start("chmod", "+x " + bin.Write(opener, "#!/bin/sh\nprintf '%s\\n' \"$(basename $0) $1\" >> " + opened + "\n").Replace('\\', '/')).WaitForExit();
                    Environment.SetEnvironmentVariable("PATH", bin.Path.Replace('\\', '/') + ":" + path);
                    dir.Write(@"src\Inbox.mbox", Samples.Mbox("First", "Second"));
                    dir.Write(@"src\Sent.mbox", Samples.Mbox("Third"));
                    Directory.CreateDirectory(dir["out"]);
                    RunLocal(app, dir["src"], 2, dir["out"]);
                    Assert.Contains("completed successfully", app.BoxText);
                    string inbox = File.ReadAllText(dir[@"out\src\Inbox.mbox.txt"]);
                    Assert.Contains("Subject: First", inbox);
                    Assert.Contains("Body of Second", inbox);
                    Assert.Contains("Subject: Third", File.ReadAllText(dir[@"out\src\Sent.mbox.txt"]));
                    Assert.Contains("Convert process completed successfully.", File.ReadAllText(app.Home["log.txt"]));
                    // Mono's argument parsing drops the backslashes of the path
                    Assert.Contains("explorer.exe " + dir["out"].Replace("\\", ""), File.ReadAllLines(opened));
                    Assert.DoesNotContain("notepad.exe " + dir["out"].Replace("\\", ""), File.ReadAllLines(opened));

                    // A file where the output folder of a sub-folder must go
                    dir.Write(@"src\Old\Old.mbox", Samples.Mbox("Fourth"));
                    dir.Write(@"out2\src", "");
                    app.Boxes.Clear();
                    RunLocal(app, dir["src"], 2, dir["out2"]);
                    Assert.Contains("completed with errors", app.BoxText);
                    Assert.Contains("Internal Error - " + dir[@"src\Old\"], File.ReadAllText(app.Home["log.txt"]));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }
            }
        }

        // One .msg per message, read back; the archive step is refused by the locked
        // component, so the folder stays and no archive is written
        [Fact]
        public void StartExportsMessagesAsMsgFiles()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                dir.Write(@"src\Inbox.mbox", Samples.Mbox("First", "Second"));
                Directory.CreateDirectory(dir["out"]);
                RunLocal(app, dir["src"], 3, dir["out"]);
                string[] msgs = Directory.GetFiles(dir["out"], "*.msg", SearchOption.AllDirectories);
                Assert.Equal(2, msgs.Length);
                MapiMessage first = MapiMessage.Load(msgs.Single(f => f.EndsWith("First.msg")));
                Assert.Equal("First", first.Subject);
                Assert.Contains("Body of First", first.Body);
                Assert.False(File.Exists(dir["out"] + ".tar.gz"));
            }
        }

        // One PDF per message with its header block and body
        [Fact]
        public void StartExportsMessagesAsPdf()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                dir.Write(@"src\Inbox.mbox", Samples.Mbox("First", "Second"));
                Directory.CreateDirectory(dir["out"]);
                RunLocal(app, dir["src"], 1, dir["out"]);
                string[] pdfs = Directory.GetFiles(dir["out"], "*.pdf", SearchOption.AllDirectories);
                Assert.Equal(2, pdfs.Length);
                iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(pdfs.Single(f => f.EndsWith("First.pdf")));
                string page = Encoding.ASCII.GetString(reader.GetPageContent(1));
                reader.Close();
                Assert.Contains("Subject: First", page);
                Assert.Contains("Body of First", page);
            }
        }

        // Each event of a calendar file is read with the dates of its
        // header (the header test kept 9 characters and compared them with 10)
        [Fact]
        public void CalendarFileGivesOneItemPerEventWithItsDates()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                string file = dir.Write("events.vcs", Events);
                using (StreamReader reader = new StreamReader(file))
                {
                    object[] args = { reader, 0, 0, false };
                    MapiCalendar first = (MapiCalendar)app.CallHere("CreateCalendarVcfFile", args);
                    MapiCalendar second = (MapiCalendar)app.CallHere("CreateCalendarVcfFile", args);
                    app.CallHere("CreateCalendarVcfFile", args);
                    Assert.Equal(new DateTime(2021, 3, 4), first.StartDate.Date);
                    Assert.Equal(new DateTime(2021, 3, 5), second.StartDate.Date);
                    Assert.Equal(2, args[2]);
                    Assert.Equal(true, args[3]);
                }
            }
        }
        // Contacts bound for Exchange go to the CSV location through the CSV template (its
        // path and markers are hidden strings, so the test puts a template where their keys point)
        [Fact]
        public void ContactsAreWrittenThroughTheCsvTemplate()
        {
            using (Folder ews = new Folder())
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                string template = app.Home.Path + "[3788][36033]";
                try
                {
                    File.WriteAllText(template, "city=[36332][36387] last=[38318][38365]\n");
                    Environment.SetEnvironmentVariable("WELNELIX_EWS_ROOT", ews.Path);
                    IEWSClient client = EWSClient.GetEWSClient("https://ews.test/ews", "admin@contoso.test", "pw");
                    ExchangeFolderInfo contacts = client.GetFolderInfo(client.GetMailboxInfo().ContactsUri);
                    app["Client"] = client;
                    app.Ui(() => app.Control<TextBox>("txtexportRecoveryPath").Text = dir.Path);
                    app.CallHere("ReadFolderStructure", 0, 23, null, null, null, "Contacts", dir.Write("cards.vcf", Cards), "", null, null, null, contacts);
                    Assert.Equal(new[] { "city=[36332][36181]Springfield[36387] last=[38318][36181]Example[38365]",
                        "city=[36332][36387] last=[38318][36181]Builder[38365]" }, File.ReadAllLines(dir["cards.vcf.csv"]));
                    Assert.Equal(2, app["convertedCount"]);
                }
                finally
                {
                    File.Delete(template);
                }
            }
        }
    }
}
