/*
 * UI tests that drive the converter window through the App harness. Each test sets controls inside
 * app.Ui calls, invokes handlers by name with app.Call, then reads controls, the message-box text
 * gathered in app.BoxText, or named values through the app indexer. Temporary Folder objects hold
 * source files, outputs and fake profiles, and they are disposed with the App when each using
 * block ends. The tests that change XDG_CONFIG_HOME or PATH restore the saved value in a finally
 * block, since these variables belong to the whole process. Some steps depend on order, such as
 * switching the type away and back to rerun a type's setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WelneLix.Tests
{
    public class UiTests
    {
        // Each type sets up its own work folder, file filter and export controls
        [Fact]
        public void PickingATypeSetsUpItsControls()
        {
            using (App app = new App())
            {
                // Type 1 enables export and points the source box at a folder under opath named
                // with 14 digits, with no trailing backslash.
                app.Ui(() => app.Control<ComboBox>("cmbConversionType").SelectedIndex = 1);
                Assert.True(app.Ui(() => app.Control<Button>("cmdexport").Enabled));
                Assert.Matches(@"\\opath\\\d{14}$", app.Ui(() => app.Control<TextBox>("txtSourceFilePath").Text));
                app.Ui(() => app.Control<ComboBox>("cmbConversionType").SelectedIndex = 5);
                Assert.False(app.Ui(() => app.Control<Button>("cmdexport").Enabled));
                // Back at type 0, the open dialog filters .pst files and the folder name becomes
                // pstFiles. Unlike the type-1 path above, the source path now ends with a
                // backslash.
                app.Ui(() => app.Control<ComboBox>("cmbConversionType").SelectedIndex = 0);
                Assert.Equal("PST|*.pst", app.Ui(() => app.Control<OpenFileDialog>("openFileDialog").Filter));
                Assert.Equal("pstFiles", app["strFolderName"]);
                Assert.Matches(@"\\opath\\\d{14}\\$", app.Ui(() => app.Control<TextBox>("txtSourceFilePath").Text));
            }
        }

        // Type 19 (behind the licence check, so the test puts the full list back): the
        // Thunderbird profile's Local Folders become the source, or a box says none is there
        [Fact]
        public void ThunderbirdTypeFindsTheProfileOrSaysItCannot()
        {
            // Saved before the using blocks so that the finally clause can restore the caller's
            // value, including null (unset), which SetEnvironmentVariable treats as a delete.
            string saved = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            using (Folder home = new Folder())
            using (App app = new App())
            {
                try
                {
                    // XDG_CONFIG_HOME points at the empty temporary home, so the first pick of
                    // type 19 has no Thunderbird folder to find and shows the box checked below.
                    Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home.Path);
                    ComboBox types = app.Control<ComboBox>("cmbConversionType");
                    app.Ui(() =>
                    {
                        // The licence check leaves 15 entries, so index 19 only exists after
                        // placeholder items refill the list to 28. Setting SelectedIndex to 19
                        // before this loop would throw ArgumentOutOfRangeException.
                        while (types.Items.Count < 28)
                            types.Items.Add("type " + types.Items.Count);
                        types.SelectedIndex = 19;
                    });
                    Assert.Contains("Unable to locate Thunderbird Path", app.BoxText);
                    // A profile folder with the default-default suffix gives the lookup something
                    // to find.
                    Directory.CreateDirectory(home[@"Mozilla\Thunderbird\Profiles\ab12.default-default"]);
                    // Selecting 19 again while it is already selected raises no change event, so
                    // the test goes through type 1 first to rerun the type-19 setup.
                    app.Ui(() => { types.SelectedIndex = 1; types.SelectedIndex = 19; });
                    Assert.EndsWith(@"ab12.default-default\Mail\Local Folders", app.Ui(() => app.Control<TextBox>("txtSourceFilePath").Text));
                    Assert.Equal(true, app["SetThunderDBXPath"]);
                    // The profile named in profilinginfo.txt, between its tags, comes first
                    Directory.CreateDirectory(home[@"Mozilla\Thunderbird\Profiles\zz99.named"]);
                    // profilinginfo.txt names zz99.named between thunderbirdpath tags. That
                    // profile must win over the ab12 default profile, which still exists.
                    home.Write(@"Mozilla\Thunderbird\profilinginfo.txt", "[profile]\n<thunderbirdpath>zz99.named</thunderbirdpath>\n");
                    app.Ui(() => { types.SelectedIndex = 1; types.SelectedIndex = 19; });
                    Assert.EndsWith(@"zz99.named\Mail\Local Folders", app.Ui(() => app.Control<TextBox>("txtSourceFilePath").Text));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved);
                }
            }
        }

        // The chosen folder is a tree under the machine name, its children load on expand,
        // and the ticked folders are the run's list
        [Fact]
        public void SourceTreeLoadsOnExpandAndGivesTheTickedFolders()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                // Two mailboxes sit at the top and one in a subfolder; the .txt and .info files
                // beside it serve the second half of the test.
                dir.Write(@"src\a.mbox", Samples.Mbox("A"));
                dir.Write(@"src\b.mbox", Samples.Mbox("B"));
                dir.Write(@"src\sub\c.mbox", Samples.Mbox("C"));
                dir.Write(@"src\sub\notes.txt", "x");
                dir.Write(@"src\sub\notes.info", "x");
                // selectFolder_Click builds the tree from the folder typed into tbPST, so the text
                // must be set first.
                app.Ui(() => app.Control<TextBox>("tbPST").Text = dir["src"]);
                app.Call("selectFolder_Click");
                List<string> list = app.Ui(() =>
                {
                    TreeNode root = app.Control<TreeView>("tvSource").Nodes[0];
                    Assert.Equal(Environment.MachineName, root.Text);
                    TreeNode src = root.Nodes[0];
                    // Before it is expanded, the folder holds one child with empty text, and
                    // Expand must replace that child.
                    Assert.Equal(new[] { "" }, src.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    src.Expand();
                    // After Expand the subfolder comes before the files. notes.txt and notes.info
                    // are inside sub, not listed here.
                    Assert.Equal(new[] { "sub", "a.mbox", "b.mbox" }, src.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    // Ticking only sub should give a one-item list holding its path with a
                    // trailing separator.
                    src.Nodes[0].Checked = true;
                    return (List<string>)app.CallHere("GetCheckedItems", app.Control<TreeView>("tvSource").Nodes);
                });
                Assert.Equal(new[] { dir[@"src\sub\"] }, list);
                // A ticked .txt file is also checked as its folder: one with .info files is taken
                list = app.Ui(() =>
                {
                    // Nodes[0] three times walks root, then src, then sub, the node ticked in the
                    // previous step.
                    TreeNode sub = app.Control<TreeView>("tvSource").Nodes[0].Nodes[0].Nodes[0];
                    // Unticking sub first means only the ticked file can bring its folder into the
                    // list.
                    sub.Checked = false;
                    sub.Expand();
                    // Single throws unless exactly one child is named notes.txt, so this also
                    // checks that expanding sub lists that file once.
                    sub.Nodes.Cast<TreeNode>().Single(n => n.Text == "notes.txt").Checked = true;
                    return (List<string>)app.CallHere("GetCheckedItems", app.Control<TreeView>("tvSource").Nodes);
                });
                // Contains rather than Equal: the list only has to include sub's path.
                Assert.Contains(dir[@"src\sub\"], list);
            }
        }

        // A .pst file for type 0, a dated folder made in the chosen folder for the others
        [Fact]
        public void OutputIsAPstFileOrADatedFolder()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                // Taken once, so both output names are compared with the same MMddyyyy stamp.
                string date = DateTime.Now.ToString("MMddyyyy");
                // Type 0 is still selected, so LocationSelection should fill the output box with a
                // .pst name made of WelneLix_ and the date.
                app.Ui(() => app.Control<SaveFileDialog>("savePstDialog").InitialDirectory = dir.Path);
                app.Call("LocationSelection", null, EventArgs.Empty);
                Assert.EndsWith("WelneLix_" + date + ".pst", app.Ui(() => app.Control<TextBox>("txtOutputPath").Text));
                app.Ui(() =>
                {
                    app.Control<ComboBox>("cmbConversionType").SelectedIndex = 1;
                    // The folder is given with forward slashes. The Directory.Exists check below
                    // requires the dated folder to be created inside it all the same.
                    app.Control<FolderBrowserDialog>("fbd").SelectedPath = dir.Path.Replace('\\', '/');
                });
                app.Call("LocationSelection", null, EventArgs.Empty);
                string output = app.Ui(() => app.Control<TextBox>("txtOutputPath").Text);
                // For a non-pst type the output is a folder name with no extension.
                Assert.EndsWith("WelneLix_" + date, output);
                Assert.True(Directory.Exists(dir["WelneLix_" + date]));
            }
        }

        // Filter settings go to a file and come back from it; a file of another
        // kind is refused
        [Fact]
        public void FilterSettingsAreSavedAndRestored()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                // The control names are held once so that the set, clear and restore steps address
                // the same controls.
                const string subject = "chkSubjectFilter", subjectText = "txtSubjectFilter";
                const string dates = "chkDateFilter", from = "dtpFromDate";
                const string sender = "chkFromFilter";
                app.Ui(() =>
                {
                    app.Control<SaveFileDialog>("saveSettingsDialog").InitialDirectory = dir.Path;
                    app.Control<CheckBox>(subject).Checked = true;
                    app.Control<TextBox>(subjectText).Text = "budget";
                    app.Control<CheckBox>(dates).Checked = true;
                    app.Control<DateTimePicker>(from).Value = new DateTime(2024, 3, 4);
                    // A ticked filter with no text keeps its place in the file
                    app.Control<CheckBox>(sender).Checked = true;
                });
                app.Call("btnSaveSettings_Click", null, EventArgs.Empty);
                Assert.Contains("Backup File Saved.", app.BoxText);
                // Single fails unless the save left exactly one *_SFDBSettings.cfg file in the
                // folder.
                string saved = Directory.GetFiles(dir.Path, "*_SFDBSettings.cfg").Single();
                // Every setting is cleared first, so the assertions after the restore can only
                // pass if the file put the values back.
                app.Ui(() =>
                {
                    app.Control<CheckBox>(subject).Checked = false;
                    app.Control<TextBox>(subjectText).Text = "";
                    app.Control<CheckBox>(dates).Checked = false;
                    app.Control<CheckBox>(sender).Checked = false;
                    app.Control<OpenFileDialog>("openSettingsDialog").FileName = saved;
                });
                app.Call("btnRestoreSettings_Click", null, EventArgs.Empty);
                // The sender box was ticked with no text, and it still comes back ticked.
                Assert.True(app.Ui(() => app.Control<CheckBox>(sender).Checked));
                Assert.True(app.Ui(() => app.Control<CheckBox>(subject).Checked));
                Assert.Equal("budget", app.Ui(() => app.Control<TextBox>(subjectText).Text));
                Assert.True(app.Ui(() => app.Control<CheckBox>(dates).Checked));
                // .Date drops any time part the picker holds.
                Assert.Equal(new DateTime(2024, 3, 4), app.Ui(() => app.Control<DateTimePicker>(from).Value.Date));

                // The file holds valid base64 of just three bytes, which is not a settings file,
                // so restore has to reject it.
                string other = dir.Write("other.cfg", Convert.ToBase64String(new byte[] { 65, 66, 67 }));
                app.Ui(() => app.Control<OpenFileDialog>("openSettingsDialog").FileName = other);
                app.Call("btnRestoreSettings_Click", null, EventArgs.Empty);
                Assert.Contains("Incorrect backup format.", app.BoxText);

                // A name that cannot be written (a folder of that name) is not reported as saved
                Directory.CreateDirectory(dir["locked.cfg"]);
                // Earlier boxes are cleared so the checks below see only the messages from this
                // save.
                app.Boxes.Clear();
                // The hook finds the save dialog's file-name combo by its _SFDBSettings.cfg suffix
                // and sets locked.cfg, which is a directory, before pressing OK.
                app.Answer = form =>
                {
                    ComboBox name = App.Find<ComboBox>(form, c => c.Text.EndsWith("_SFDBSettings.cfg"));
                    if (name != null)
                        name.Text = "locked.cfg";
                    App.Ok(form);
                };
                app.Call("btnSaveSettings_Click", null, EventArgs.Empty);
                // The box must name locked.cfg and must not claim that the file was saved.
                Assert.Contains("locked.cfg", app.BoxText);
                Assert.DoesNotContain("Backup File Saved.", app.BoxText);
            }
        }

        // The source's user folders are the rows of the mapping grid, the ticked accounts of
        // the dialog its choices; a user is matched to its account, and the context menu sets a row
        [Fact]
        public void SourceUsersAreMappedToAccounts()
        {
            using (Folder ews = new Folder())
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                // The source's user folders; the type-23 connect with "List the server's mailboxes"
                // ticked lists the destination's mailboxes (bob's and the signed-in alice's)
                Environment.SetEnvironmentVariable("WELNELIX_EWS_ROOT", ews.Path);
                // Only bob's mailbox folder is made under the EWS root; alice is the account that
                // signs in.
                Directory.CreateDirectory(ews["bob@dest.test"]);
                dir.Write(@"src\alice\Inbox.mbox", Samples.Mbox("A"));
                dir.Write(@"src\carol\Inbox.mbox", Samples.Mbox("C"));
                app.PickType(23);
                // check_outlook is ticked before the connect, so the account list holds the
                // server's mailboxes.
                app.Ui(() => app.Control<CheckBox>("check_outlook").Checked = true);
                MigrationTests.Start(app, dir["src"], "alice@dest.test", "pw", "ews.dest.test", "", "");
                // The hook ticks every item of the first ListView found in the account dialog, so
                // both alice and bob are chosen.
                app.Answer = form =>
                {
                    ListView list = App.Find<ListView>(form, l => true);
                    if (list != null)
                        foreach (ListViewItem item in list.Items)
                            item.Checked = true;
                    App.Ok(form);
                };
                app.Ui(() => app.Control<CheckBox>("chkMapAccounts").Checked = true);
                app.Call("btnMapAccounts_Click", null, EventArgs.Empty);
                DataGridView grid = app.Control<DataGridView>("gridMapping");
                ContextMenuStrip menu = app.Control<ContextMenuStrip>("accountMenu");
                // Row order is not asserted, so alice's row is looked up by its first cell.
                int alice = app.Ui(() => grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "alice").Index);
                // 1 - alice holds only because the grid has exactly two rows, one for each source
                // user folder.
                int carol = 1 - alice;
                Assert.Equal("carol", app.Ui(() => grid.Rows[carol].Cells[0].Value));
                // The account cell is the user name, a space, the address and a newline. alice
                // matches her account by name, while carol has no account and shows Select.
                Assert.Equal("alice alice@dest.test" + Environment.NewLine, app.Ui(() => grid.Rows[alice].Cells[1].Value));
                Assert.Equal("Select", app.Ui(() => grid.Rows[carol].Cells[1].Value));
                // Two menu items, one for each ticked account.
                Assert.Equal(2, app.Ui(() => menu.Items.Count));
                // A click on carol's account cell opens the menu for her row
                app.Call("gridMapping_CellMouseClick", grid, new DataGridViewCellMouseEventArgs(1, carol, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                app.Ui(() => menu.Items[1].PerformClick());
                Assert.Equal("bob bob@dest.test" + Environment.NewLine, app.Ui(() => grid.Rows[carol].Cells[1].Value));
                // Setting a row from the menu leaves chkMapAccounts unticked.
                Assert.False(app.Ui(() => app.Control<CheckBox>("chkMapAccounts").Checked));
            }
        }

        // The source page shows the texts of wizard step 1 (hidden strings: their keys)
        [Fact]
        public void SourcePageShowsTheStepTexts()
        {
            using (App app = new App())
            {
                // The labels show bracketed string keys; the test matches them exactly.
                Assert.Equal("[29592]", app.Ui(() => app.Control<Label>("lblPageTitle").Text));
                Assert.Equal("[29734]", app.Ui(() => app.Control<Label>("lblPageHint").Text));
            }
        }

        // The link hands the vendor page to the system. Mono looks a URL up as a program
        // on PATH, so an opener put at that name records the call
        [Fact]
        public void LinkOpensTheVendorPage()
        {
            // PATH is saved before the temporary bin folder is put in front of it, and the finally
            // clause restores it.
            string path = Environment.GetEnvironmentVariable("PATH");
            using (Folder bin = new Folder())
            using (App app = new App())
            {
                try
                {
                    string opened = bin["opened.txt"].Replace('\\', '/');
                    string opener = bin.Write(@"https:\www.vendor.example\pst-converter", "#!/bin/sh\necho \"$0\" > " + opened + "\n").Replace('\\', '/');
                    // Without the execute bit the PATH lookup could not run the script.
                    System.Diagnostics.Process.Start("chmod", "+x " + opener).WaitForExit();
                    // Colon-separated, the Unix form of PATH.
                    Environment.SetEnvironmentVariable("PATH", bin.Path.Replace('\\', '/') + ":" + path);
                    app.Call("linkLabel_LinkClicked", null, EventArgs.Empty);
                    // The script runs as a separate process, so the test polls every 100 ms, up to
                    // 50 times (about five seconds), for its output.
                    for (int i = 0; i < 50 && !File.Exists(opened); i++)
                        System.Threading.Thread.Sleep(100);
                    // EndsWith because $0 carries the bin folder in front of the URL.
                    Assert.EndsWith("https://www.vendor.example/pst-converter", File.ReadAllText(opened).Trim());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }
            }
        }
    }
}
