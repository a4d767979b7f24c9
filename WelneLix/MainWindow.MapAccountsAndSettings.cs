/*
 * Maps source user names to destination accounts and saves or restores the form's filter and
 * option settings to a file. Mapping opens a SearchMails dialog and builds a list of "name
 * address" candidate strings from the user's selection, or from destinationMailboxes when that
 * gives none. It then fills gridMapping with one row per entry in sourceUserNames, copies the
 * candidates into accountMenu and preselects a candidate for each row by substring matching.
 * Settings are stored as a header followed by '~'-separated Yes/No flags, with each filter flag
 * followed by its value, and the whole text is Base64-encoded. Save and restore walk the same
 * fixed field order, so the two must change together.
 */
using Aspose.Email.PersonalInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using System.Data;
using System.Windows.Forms;
using DateTimePicker = System.Windows.Forms.DateTimePicker;

namespace WelneLix
{
    public partial class MainWindow: Form
    {
        /// <summary>
        /// Runs only while chkMapAccounts is checked, and unchecks it straight away, so each
        /// mapping pass needs the box checked again. The mapping is rebuilt only when the dialog
        /// reports iButtonPressed of 2. Any other value leaves the grid, the candidate list and the
        /// menu as they were. Each candidate string ends with Environment.NewLine, and that exact
        /// text goes into grid cells and menu items.
        /// </summary>
        private void btnMapAccounts_Click(object sender, EventArgs e)
        {
            List<string> accounts = new List<string>();
            List<string> userNames = new List<string>();
            if (chkMapAccounts.Checked)
            {
                chkMapAccounts.Checked = false;



                SearchMails searchMails = new SearchMails(destinationMailboxes, conversionTypeIndex);
                // These two assignments are guarded separately, so a failure setting them still
                // lets the dialog open.
                try
                {
                    searchMails.strMessageBoxCaption = messageBoxCaption;
                    searchMails.iListViewSelectedIndex = conversionTypeIndex;
                }
                catch { }
                searchMails.ShowDialog();
                if (searchMails.iButtonPressed == 2)
                {
                    // Clearing the grid here lets the loops below address rows by index: after
                    // Clear, the row added on pass k is Rows[k].
                    gridMapping.Rows.Clear();
                    destinationAccounts.Clear();
                    accountMenu.Items.Clear();
                    userNames = searchMails.strUserName;
                    accounts = searchMails.strAccountsSelected;

                    // Names and accounts are paired by position, and the loop runs over userNames.
                    // If accounts is shorter, the lookup throws and the empty catch drops that
                    // pair. Example: names "Ann" and "Bob" with accounts "a@x" and "b@x" give "Ann
                    // a@x" and "Bob b@x", each followed by a newline.
                    for (int i = 0; i < userNames.Count; i++)
                    {
                        try
                        {
                            string account = accounts[i];
                            string userName = userNames[i];
                            string entry = userName + " " + account + Environment.NewLine;
                            destinationAccounts.Add(entry);
                        }
                        catch { }
                    }
                }
                else
                {
                    // Any other button returns with only the checkbox changed.
                    return;
                }
                // Fallback when the dialog selection produced no entries, for example when nothing
                // was selected: candidates are built from the mailbox contacts instead.
                if (destinationAccounts.Count == 0)
                {
                    for (int j = 0; j < destinationMailboxes.Length; j++)
                    {
                        try
                        {
                            // Starts from the first address. A contact with no addresses throws
                            // here and is skipped by the catch.
                            string address = destinationMailboxes[j].EmailAddresses[0].Address;
                            // An address starting with "MAILER-DAEMON@", in any letter case, is
                            // replaced by the second address when there is one. With only one
                            // address, it is kept as is.
                            if (address.IndexOf("MAILER-DAEMON@", 0, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                if (destinationMailboxes[j].EmailAddresses.Count > 1)
                                {
                                    address = destinationMailboxes[j].EmailAddresses[1].Address;
                                }
                            }
                            // Only the text before the first comma is used, so "a@x,b@x" gives
                            // "a@x". An address with no comma passes through whole.
                            string[] addressParts = address.Split(',');
                            string contactEntry = destinationMailboxes[j].DisplayName + " " + addressParts[0] + Environment.NewLine;
                            destinationAccounts.Add(contactEntry);
                        }
                        catch { }
                    }
                }
                // Resets the status and hint labels, selects the third entry of cmbMapMode and
                // enables the mapping group before the rows are filled.
                lblMapStatus.Visible = false;
                lblMapStatus.Text = "";
                lblMapHint.Visible = false;
                cmbMapMode.SelectedIndex = 2;
                grpMapping.Enabled = true;
                // One row per source user name. Column 0 holds the name. Column 1 starts as the
                // placeholder "Select" until a match below replaces it. Column 2 is set to
                // "Matched" on every row.
                for (int k = 0; k < sourceUserNames.Count; k++)
                {
                    try
                    {
                        gridMapping.Rows.Add();
                        gridMapping.Rows[k].Cells[0].Value = sourceUserNames[k];
                        gridMapping.Rows[k].Cells[1].Value = "Select";
                        gridMapping.Rows[k].Cells[2].Value = "Matched";
                    }
                    catch { }
                }
                ToolStripMenuItem toolStripMenuItem = null;
                // Each candidate also becomes a context menu item, and clicking it goes to
                // accountMenu_ItemClicked.
                for (int l = 0; l < destinationAccounts.Count; l++)
                {
                    try
                    {
                        toolStripMenuItem = (ToolStripMenuItem)accountMenu.Items.Add(destinationAccounts[l]);
                        toolStripMenuItem.Click += accountMenu_ItemClicked;
                    }
                    catch { }
                }
                // For each source name, candidates are tried in list order and the first hit wins.
                // A row with no hit keeps "Select" in column 1.
                for (int k = 0; k < sourceUserNames.Count; k++)
                {
                    try
                    {
                        // sourceName is a per-row copy that the dot rule below can shorten. Once
                        // shortened, it stays shortened for every later candidate of the same row.
                        string sourceName = sourceUserNames[k];
                        for (int l = 0; l < destinationAccounts.Count; l++)
                        {
                            try
                            {
                                string candidate = destinationAccounts[l];

                                // The case-sensitive substring test comes first. A hit writes the
                                // whole candidate string into column 1 and ends the search for
                                // this row.
                                if (candidate.Contains(sourceName))
                                {
                                    gridMapping.Rows[k].Cells[1].Value = candidate;
                                    break;
                                }
                                // Case-insensitive search, so "ann" also matches "Ann a@x".
                                if (candidate.IndexOf(sourceName, 0, StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    gridMapping.Rows[k].Cells[1].Value = candidate;
                                    break;
                                }

                                // When the name has a dot at index 4 or later, it is cut to the
                                // part before the dot and both tests are retried. Example:
                                // "anna.lee" has its dot at 4, becomes "anna" and can match "Anna
                                // L anna@x". "al.b" has its dot at 2 and is left alone. The cut
                                // name contains no dot, so this happens at most once per row.
                                int dotIndex = sourceName.IndexOf('.');
                                if (dotIndex != -1 && dotIndex > 3)
                                {
                                    sourceName = sourceName.Substring(0, dotIndex);
                                    if (sourceName.Length > 3)
                                    {
                                        if (candidate.Contains(sourceName))
                                        {
                                            gridMapping.Rows[k].Cells[1].Value = candidate;
                                            break;
                                        }
                                        if (candidate.IndexOf(sourceName, 0, StringComparison.OrdinalIgnoreCase) != -1)
                                        {
                                            gridMapping.Rows[k].Cells[1].Value = candidate;
                                            break;
                                        }
                                    }
                                }


                            }
                            catch { }
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Reverses btnSaveSettings_Click in three steps. The file bytes are read as UTF-8 text,
        /// Base64-decoded and read again as UTF-8. The '~' fields are then applied to the controls
        /// in the same order the save wrote them.
        /// </summary>
        private void btnRestoreSettings_Click(object sender, EventArgs e)
        {
            DialogResult dialogResult = openSettingsDialog.ShowDialog();
            // Any dialog result except Cancel goes ahead.
            if (!dialogResult.Equals(DialogResult.Cancel))
            {
                // Several failures land in the catch below and show the same "Incorrect backup
                // format." message: an unreadable file, invalid Base64, a missing field or an
                // unparseable date. Controls already set before the failure keep their new values.
                try
                {
                    string fileName = openSettingsDialog.FileName;
                    byte[] fileBytes = File.ReadAllBytes(fileName);
                    string encoded = Encoding.UTF8.GetString(fileBytes);
                    byte[] decodedBytes = Convert.FromBase64String(encoded);
                    string content = Encoding.UTF8.GetString(decodedBytes);
                    // The header may appear anywhere in the decoded text, not only at the start.
                    // Without it, no control is touched.
                    if (content.IndexOf("SFDB2Eml.C0.V1", 0) == -1)
                    {
                        MessageBox.Show("Incorrect backup format.", messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand); return;
                    }
                    // Field 0 is the header, so reading starts at index 1. Empty fields are kept,
                    // so an empty filter text keeps its place.
                    string[] parts = content.Split("~".ToCharArray(), StringSplitOptions.None);
                    // index always points at the next unread field.
                    int index = 1;
                    // Date block: "Yes" is followed by a start field and an end field, so index
                    // moves on by three. "No" moves it on by one. Example: fields Yes, d1, d2 move
                    // index from 1 to 4.
                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkDateFilter.Checked = true;
                        // Convert.ToDateTime parses with the current culture, which matches the
                        // culture-dependent DateTime.ToString() the save uses when both run under
                        // the same culture.
                        DateTime fromDate = Convert.ToDateTime(parts[index]);
                        index++;
                        DateTime toDate = Convert.ToDateTime(parts[index]);
                        index++;
                        // Both dates are parsed before either picker is set, so a bad end date
                        // leaves both pickers unchanged.
                        dtpFromDate.Value = fromDate;
                        dtpToDate.Value = toDate;
                    }
                    else
                    {
                        index++;
                        chkDateFilter.Checked = false;
                    }
                    // Each text filter takes two fields when "Yes" (flag, then text) and one when
                    // "No". On "No", the text box keeps whatever it already held.
                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkFromFilter.Checked = true;
                        string value = parts[index];
                        index++;
                        txtFromFilter.Text = value;
                    }
                    else
                    {
                        index++;
                        chkFromFilter.Checked = false;
                    }

                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkToFilter.Checked = true;
                        string value = parts[index];
                        index++;
                        txtToFilter.Text = value;
                    }
                    else
                    {
                        index++;
                        chkToFilter.Checked = false;
                    }

                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkSubjectFilter.Checked = true;
                        string value = parts[index];
                        index++;
                        txtSubjectFilter.Text = value;
                    }
                    else
                    {
                        index++;
                        chkSubjectFilter.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkFilter4.Checked = true;
                        string value = parts[index];
                        index++;
                        txtFilter4.Text = value;
                    }
                    else
                    {
                        index++;
                        chkFilter4.Checked = false;
                    }

                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkFilter5.Checked = true;
                        string value = parts[index];
                        index++;
                        txtFilter5.Text = value;
                    }
                    else
                    {
                        index++;
                        chkFilter5.Checked = false;
                    }

                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkFilter6.Checked = true;
                        string value = parts[index];
                        index++;
                        txtFilter6.Text = value;
                    }
                    else
                    {
                        index++;
                        chkFilter6.Checked = false;
                    }

                    // The eight options are single flag fields with no value. Anything other than
                    // exactly "Yes", including "yes", unchecks the box.
                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkOption1.Checked = true;
                    }
                    else
                    {
                        index++;
                        chkOption1.Checked = false;
                    }

                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkOption2.Checked = true;
                    }
                    else
                    {
                        index++;
                        chkOption2.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkOption3.Checked = true;
                    }
                    else
                    {
                        index++;
                        chkOption3.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkOption4.Checked = true;
                    }
                    else
                    {
                        index++;
                        chkOption4.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkOption5.Checked = true;
                    }
                    else
                    {
                        index++;
                        chkOption5.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkOption6.Checked = true;
                    }
                    else
                    {
                        index++;
                        chkOption6.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkOption7.Checked = true;
                    }
                    else
                    {
                        index++;
                        chkOption7.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        chkOption8.Checked = true;
                    }
                    else
                    {
                        index++;
                        chkOption8.Checked = false;
                    }
                    // Reached only after every expected field was read. Extra trailing fields,
                    // such as the empty one after the final '~', are ignored.
                    MessageBox.Show("Backup file restored.", messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch
                {
                    MessageBox.Show("Incorrect backup format.", messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Builds the settings text field by field, Base64-encodes it and writes it to the file
        /// chosen in saveSettingsDialog. The field order is the one btnRestoreSettings_Click reads,
        /// so adding or moving a field means changing both methods.
        /// </summary>
        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            try
            {

                DateTime dateNow = DateTime.Now;
                // The proposed name is a day-month-two-digit-year stamp, then the time in 12-hour
                // form. For example, 15:05:09 becomes 030509, so a morning save and an afternoon
                // save at the same clock time propose the same name.
                string defaultName = dateNow.ToString("ddMMyy_hhmmss");
                defaultName += "_SFDBSettings.cfg";
                saveSettingsDialog.FileName = defaultName;
                DialogResult dialogResult = saveSettingsDialog.ShowDialog();
                // Only OK writes a file. Cancel ends the method silently.
                if (dialogResult == DialogResult.OK)
                {
                    string filename = saveSettingsDialog.FileName;

                    // This header is what the restore looks for. Every field, the last one
                    // included, is followed by '~', so the text always ends with '~'.
                    string content = "SFDB2Eml.C0.V1";
                    content += "~";
                    try
                    {
                        // When checked, the date block writes three fields: "Yes", then start and
                        // end formatted by DateTime.ToString() in the current culture's general
                        // format.
                        if (chkDateFilter.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            DateTime fromDate = dtpFromDate.Value;
                            DateTime toDate = dtpToDate.Value;
                            content += fromDate.ToString();
                            content += "~";
                            content += toDate.ToString();
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    // Each text filter writes "Yes" followed by its text as typed, or "No" alone.
                    try
                    {
                        if (chkFromFilter.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            content += txtFromFilter.Text;
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }

                    try
                    {
                        if (chkToFilter.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            content += txtToFilter.Text;
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }

                    try
                    {
                        if (chkSubjectFilter.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            content += txtSubjectFilter.Text;
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    try
                    {
                        if (chkFilter4.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            content += txtFilter4.Text;
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    try
                    {
                        if (chkFilter5.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            content += txtFilter5.Text;
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    try
                    {
                        if (chkFilter6.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            content += txtFilter6.Text;
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    // Options write a single "Yes" or "No" field each, with no value after it.
                    try
                    {
                        if (chkOption1.Checked)
                        {
                            content += "Yes";
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    try
                    {
                        if (chkOption2.Checked)
                        {
                            content += "Yes";
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    try
                    {
                        if (chkOption3.Checked)
                        {
                            content += "Yes";
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    try
                    {
                        if (chkOption4.Checked)
                        {
                            content += "Yes";
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    try
                    {
                        if (chkOption5.Checked)
                        {
                            content += "Yes";
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    try
                    {
                        if (chkOption6.Checked)
                        {
                            content += "Yes";
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    try
                    {
                        if (chkOption7.Checked)
                        {
                            content += "Yes";
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    try
                    {
                        if (chkOption8.Checked)
                        {
                            content += "Yes";
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    try
                    {
                        // The text is encoded as UTF-8, then as Base64, and the Base64 text is
                        // written as UTF-8 bytes. The restore undoes these steps in reverse order.
                        byte[] bytes = Encoding.UTF8.GetBytes(content);
                        content = Convert.ToBase64String(bytes);
                        File.WriteAllBytes(filename, Encoding.UTF8.GetBytes(content));
                    }
                    catch (Exception ex)
                    {
                        // A write failure shows the exception's message and returns before the
                        // success message.
                        MessageBox.Show(ex.Message, messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }

                    // This message is shown once the file is written.
                    MessageBox.Show("Backup File Saved.", messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch { }
        }

        /// <summary>
        /// Does nothing. Any event wired to it is accepted and ignored.
        /// </summary>
        private void emptyHandler_Click(object sender, EventArgs e)
        {
        }

    }
}
