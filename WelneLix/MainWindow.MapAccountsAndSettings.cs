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
        /// Rebuilds the account mapping grid only while the checkbox is ticked, and unticks it
        /// first so the next click starts from an unticked state. Each source name gets one row,
        /// and a target is filled in by matching it against the candidate entries.
        /// </summary>
        private void btnMapAccounts_Click(object sender, EventArgs e)
        {
            List<string> accounts = new List<string>();
            List<string> userNames = new List<string>();
            // Nothing happens when the checkbox is not ticked.
            if (c1e9808f7099ddba6fa150885137d8602.Checked)
            {
                c1e9808f7099ddba6fa150885137d8602.Checked = false;



                SearchMails searchMails = new SearchMails(c2578cb26d44069b7e258f087b4360925, c3b3c8b0e20f687c536cd94a3f42400d2);
                // A failure while setting the caption or selected index is swallowed, so the
                // dialog still opens with its defaults.
                try
                {
                    searchMails.strMessageBoxCaption = cce82c8eeb5646a6c0b309c0520e11916;
                    searchMails.iListViewSelectedIndex = c3b3c8b0e20f687c536cd94a3f42400d2;
                }
                catch { }
                DialogResult searchResult = searchMails.ShowDialog();
                // The lists are rebuilt only when the dialog reports button 2. Any other result
                // returns before the grid, menu or candidate list is touched, so the earlier
                // mapping stays in place.
                if (searchMails.iButtonPressed == 2)
                {
                    // The grid is always emptied on this path, which lets the row loop below use k
                    // as both the source index and the row index.
                    c54549b7bc66a158c70c636279a6a3ff8.Rows.Clear();
                    c1751c10fb441c55fcb73a4fc2e55c1fa.Clear();
                    cb17ede6d00be48aa8b3850dd7671741e.Items.Clear();
                    userNames = searchMails.strUserName;
                    accounts = searchMails.strAccountsSelected;

                    // User names and accounts are paired by position, and the user name count sets
                    // the length. Extra accounts are ignored, and a user name without a matching
                    // account throws inside the try and is skipped.
                    for (int i = 0; i < userNames.Count; i++)
                    {
                        try
                        {
                            string account = accounts[i];
                            string userName = userNames[i];
                            string entry = userName + " " + account + Environment.NewLine;
                            c1751c10fb441c55fcb73a4fc2e55c1fa.Add(entry);
                        }
                        catch { }
                    }
                }
                else
                {
                    return;
                }
                // When the dialog returned no pairs, the candidates come from the contact array
                // instead, one entry per contact as "DisplayName address" plus a newline.
                if (c1751c10fb441c55fcb73a4fc2e55c1fa.Count == 0)
                {
                    for (int j = 0; j < c2578cb26d44069b7e258f087b4360925.Length; j++)
                    {
                        try
                        {
                            // A contact with no address throws here and is skipped.
                            string address = c2578cb26d44069b7e258f087b4360925[j].EmailAddresses[0].Address;
                            // An address starting with MAILER-DAEMON@ (in any case) is replaced by
                            // the second address when one exists. Otherwise it is kept.
                            if (address.IndexOf("MAILER-DAEMON@", 0, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                if (c2578cb26d44069b7e258f087b4360925[j].EmailAddresses.Count > 1)
                                {
                                    address = c2578cb26d44069b7e258f087b4360925[j].EmailAddresses[1].Address;
                                }
                            }
                            ListViewItem listViewItem = new ListViewItem();
                            string[] addressParts = address.Split(',');
                            string contactEntry = c2578cb26d44069b7e258f087b4360925[j].DisplayName + " " + addressParts[0] + Environment.NewLine;
                            c1751c10fb441c55fcb73a4fc2e55c1fa.Add(contactEntry);
                        }
                        catch { }
                    }
                }
                c5e913d341e9a36a04fabfc1c07d37297.Visible = false;
                c5e913d341e9a36a04fabfc1c07d37297.Text = "";
                cf3ae9a6729dbdcfb07e3f7505548093d.Visible = false;
                c9c4f9dbe7417613a99d1c04588d93e76.SelectedIndex = 2;
                c6422e985a9f55324daf854f6eae34edf.Enabled = true;
                // Every row starts as "Select" / "Matched". The matching pass below overwrites
                // column 1 only where a candidate is found, so an unmatched row keeps "Select".
                for (int k = 0; k < c07b54acfd69230b14c7218fc709e1852.Count; k++)
                {
                    try
                    {
                        c54549b7bc66a158c70c636279a6a3ff8.Rows.Add();
                        c54549b7bc66a158c70c636279a6a3ff8.Rows[k].Cells[0].Value = c07b54acfd69230b14c7218fc709e1852[k];
                        c54549b7bc66a158c70c636279a6a3ff8.Rows[k].Cells[1].Value = "Select";
                        c54549b7bc66a158c70c636279a6a3ff8.Rows[k].Cells[2].Value = "Matched";
                    }
                    catch { }
                }
                ToolStripMenuItem toolStripMenuItem = null;
                // Each candidate also becomes a context menu item, and clicking it goes to
                // accountMenuItem_Click.
                for (int l = 0; l < c1751c10fb441c55fcb73a4fc2e55c1fa.Count; l++)
                {
                    try
                    {
                        toolStripMenuItem = (ToolStripMenuItem)cb17ede6d00be48aa8b3850dd7671741e.Items.Add(c1751c10fb441c55fcb73a4fc2e55c1fa[l]);
                        toolStripMenuItem.Click += accountMenuItem_Click;
                    }
                    catch { }
                }
                // For each source name, the first candidate that matches wins and the search
                // stops. Candidate order therefore decides ties.
                for (int k = 0; k < c07b54acfd69230b14c7218fc709e1852.Count; k++)
                {
                    try
                    {
                        string sourceName = c07b54acfd69230b14c7218fc709e1852[k];
                        for (int l = 0; l < c1751c10fb441c55fcb73a4fc2e55c1fa.Count; l++)
                        {
                            try
                            {
                                string candidate = c1751c10fb441c55fcb73a4fc2e55c1fa[l];

                                // The case-sensitive test runs first. The ordinal case-insensitive
                                // test after it catches names that differ only by case.
                                if (candidate.Contains(sourceName))
                                {
                                    c54549b7bc66a158c70c636279a6a3ff8.Rows[k].Cells[1].Value = candidate;
                                    break;
                                }
                                if (candidate.IndexOf(sourceName, 0, StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    c54549b7bc66a158c70c636279a6a3ff8.Rows[k].Cells[1].Value = candidate;
                                    break;
                                }

                                // If the name has no match and holds a dot past position 3, it is
                                // cut at that dot and tried again. For example, "john.smith" has
                                // its dot at index 4 and becomes "john", while "abc.x" has its dot
                                // at index 3 and is not cut.
                                int dotIndex = sourceName.IndexOf('.');
                                if (dotIndex != -1 && dotIndex > 3)
                                {
                                    // sourceName is reassigned here, so every later candidate for
                                    // this row is compared against the shortened name.
                                    sourceName = sourceName.Substring(0, dotIndex);
                                    // A cut name must still be longer than 3 characters. This
                                    // keeps very short prefixes from matching.
                                    if (sourceName.Length > 3)
                                    {
                                        if (candidate.Contains(sourceName))
                                        {
                                            c54549b7bc66a158c70c636279a6a3ff8.Rows[k].Cells[1].Value = candidate;
                                            break;
                                        }
                                        if (candidate.IndexOf(sourceName, 0, StringComparison.OrdinalIgnoreCase) != -1)
                                        {
                                            c54549b7bc66a158c70c636279a6a3ff8.Rows[k].Cells[1].Value = candidate;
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
        /// Reads a file written by btnSaveSettings_Click and applies it to the filter controls. The
        /// field order below has to mirror the save order exactly, because fields are read by
        /// position.
        /// </summary>
        private void btnRestoreSettings_Click(object sender, EventArgs e)
        {
            DialogResult dialogResult = c7d871eecebf54c7f903a7a25397ffc28.ShowDialog();
            if (!dialogResult.Equals(DialogResult.Cancel))
            {
                try
                {
                    string fileName = c7d871eecebf54c7f903a7a25397ffc28.FileName;
                    // The file holds Base64 text stored as UTF-8. Decoding it gives the
                    // tilde-separated settings string.
                    byte[] fileBytes = File.ReadAllBytes(fileName);
                    string encoded = Encoding.UTF8.GetString(fileBytes);
                    byte[] decodedBytes = Convert.FromBase64String(encoded);
                    string content = Encoding.UTF8.GetString(decodedBytes);
                    // The header marker must appear somewhere in the decoded text, or the file is
                    // rejected before any control is changed.
                    if (content.IndexOf("SFDB2Eml.C0.V1", 0) == -1)
                    {
                        string formatMessage = "Incorrect backup format."; DialogResult formatResult = MessageBox.Show(formatMessage, cce82c8eeb5646a6c0b309c0520e11916, MessageBoxButtons.OK, MessageBoxIcon.Hand); return;
                    }
                    // Field 0 is the header, so reading starts at index 1. Empty fields are kept,
                    // so an empty filter text keeps its place.
                    string[] parts = content.Split("~".ToCharArray(), StringSplitOptions.None);
                    int index = 1;
                    // The date block takes three fields when it reads "Yes" (flag, from date, to
                    // date) and one field when it reads "No".
                    if (parts[index] == "Yes")
                    {
                        index++;
                        c22e11556b7a91189ebef8b7c330c0f5b.Checked = true;
                        // Convert.ToDateTime parses with the current culture. A file saved under a
                        // different date format can fail here and fall through to the format
                        // error.
                        DateTime date = Convert.ToDateTime(parts[index]);
                        index++;
                        DateTime fromDate = date; date = Convert.ToDateTime(parts[index]);
                        index++;
                        DateTime toDate = date;
                        c82f0336bb59b896f7329577305fc221b.Value = fromDate;
                        c29b3869a1e51e3a95263b85e5d6bf3c8.Value = toDate;
                    }
                    else
                    {
                        index++;
                        c22e11556b7a91189ebef8b7c330c0f5b.Checked = false;
                    }
                    // Each text filter takes two fields when it reads "Yes" (flag, text) and one
                    // field when it reads "No".
                    if (parts[index] == "Yes")
                    {
                        index++;
                        c5af37b8a6df9db125c5e4cff9aa3b7e5.Checked = true;
                        string value = parts[index];
                        index++;
                        c09d2380e34dece6732cdbfaa95eb74b7.Text = value;
                    }
                    else
                    {
                        index++;
                        c5af37b8a6df9db125c5e4cff9aa3b7e5.Checked = false;
                    }

                    if (parts[index] == "Yes")
                    {
                        index++;
                        c76b2cb7ae2a8759f52cf827839b163a0.Checked = true;
                        string value = parts[index];
                        index++;
                        ccbceadcb99e59958f919a259752c583b.Text = value;
                    }
                    else
                    {
                        index++;
                        c76b2cb7ae2a8759f52cf827839b163a0.Checked = false;
                    }

                    if (parts[index] == "Yes")
                    {
                        index++;
                        c096e7869182c39ccc4e9423e1ec7a70f.Checked = true;
                        string value = parts[index];
                        index++;
                        c5a9fd956e294e89a7d0b773030312a56.Text = value;
                    }
                    else
                    {
                        index++;
                        c096e7869182c39ccc4e9423e1ec7a70f.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        c5ad63f46586acfc3657ae50a6d36cbe1.Checked = true;
                        string value = parts[index];
                        index++;
                        cd496995a16f1b5544b1c82c5da1ebb2c.Text = value;
                    }
                    else
                    {
                        index++;
                        c5ad63f46586acfc3657ae50a6d36cbe1.Checked = false;
                    }

                    if (parts[index] == "Yes")
                    {
                        index++;
                        c1df4121fe2a08526e6cdbc15bc9cca11.Checked = true;
                        string value = parts[index];
                        index++;
                        c7af6e81a0cc343963a69bc26a26be3c4.Text = value;
                    }
                    else
                    {
                        index++;
                        c1df4121fe2a08526e6cdbc15bc9cca11.Checked = false;
                    }

                    if (parts[index] == "Yes")
                    {
                        index++;
                        c7544935c0da154215604029f1ccdeb20.Checked = true;
                        string value = parts[index];
                        index++;
                        c9a527e563788724041d00f06b235972c.Text = value;
                    }
                    else
                    {
                        index++;
                        c7544935c0da154215604029f1ccdeb20.Checked = false;
                    }

                    // These remaining options are plain flags of one field each.
                    if (parts[index] == "Yes")
                    {
                        index++;
                        c4369ddd36b6280c39a990a99f94b7571.Checked = true;
                    }
                    else
                    {
                        index++;
                        c4369ddd36b6280c39a990a99f94b7571.Checked = false;
                    }

                    if (parts[index] == "Yes")
                    {
                        index++;
                        c1c89fa90e3bced23ef3464e8a098033f.Checked = true;
                    }
                    else
                    {
                        index++;
                        c1c89fa90e3bced23ef3464e8a098033f.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        c55ea7745a179918cd436ea7ca6d92160.Checked = true;
                    }
                    else
                    {
                        index++;
                        c55ea7745a179918cd436ea7ca6d92160.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        c746ce55a14f779caf52de560cb57cf40.Checked = true;
                    }
                    else
                    {
                        index++;
                        c746ce55a14f779caf52de560cb57cf40.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        c346dec4a16ef2e54075edcc84f8e89bb.Checked = true;
                    }
                    else
                    {
                        index++;
                        c346dec4a16ef2e54075edcc84f8e89bb.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        c73aa3ec385f4516a9cfdf87939572a6c.Checked = true;
                    }
                    else
                    {
                        index++;
                        c73aa3ec385f4516a9cfdf87939572a6c.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        c125f4c8d1067f1ac01e3c119c7e7fdda.Checked = true;
                    }
                    else
                    {
                        index++;
                        c125f4c8d1067f1ac01e3c119c7e7fdda.Checked = false;
                    }
                    if (parts[index] == "Yes")
                    {
                        index++;
                        c9d3eef10c341e7531fcf86b15a4fae55.Checked = true;
                    }
                    else
                    {
                        index++;
                        c9d3eef10c341e7531fcf86b15a4fae55.Checked = false;
                    }
                    // Controls are set one by one as fields are read. A failure partway leaves the
                    // earlier controls already changed when the error message is shown.
                    string restoredMessage = "Backup file restored."; DialogResult restoredResult = MessageBox.Show(restoredMessage, cce82c8eeb5646a6c0b309c0520e11916, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch
                {
                    string errorMessage = "Incorrect backup format."; DialogResult errorResult = MessageBox.Show(errorMessage, cce82c8eeb5646a6c0b309c0520e11916, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Writes the date range, the text filters and the option flags as one tilde-separated
        /// string behind the header marker. That string is then Base64-encoded into the chosen
        /// file.
        /// </summary>
        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            try
            {

                DateTime dateNow = DateTime.Now;
                // The suggested name is day, month, two-digit year, then hours, minutes and
                // seconds. "hh" is the 12-hour clock, so morning and afternoon times can produce
                // the same name.
                string defaultName = dateNow.ToString("ddMMyy_hhmmss");
                defaultName += "_SFDBSettings.cfg";
                String suggestedName = defaultName;
                c93e87831b1963fe2bc2c5a77186d369d.FileName = suggestedName;
                DialogResult dialogResult = c93e87831b1963fe2bc2c5a77186d369d.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    string filename = c93e87831b1963fe2bc2c5a77186d369d.FileName;

                    // This header is what the restore step searches for to accept a file.
                    string content = "SFDB2Eml.C0.V1";
                    content += "~";
                    try
                    {
                        // When ticked, the date range is written as three fields: "Yes", from, and
                        // to. When unticked, only "No" is written. DateTime.ToString uses the
                        // current culture, and restore parses with the same rule.
                        if (c22e11556b7a91189ebef8b7c330c0f5b.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            DateTime fromDate = c82f0336bb59b896f7329577305fc221b.Value;
                            DateTime toDate = c29b3869a1e51e3a95263b85e5d6bf3c8.Value;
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
                    // Each text filter writes "Yes" plus its text, or "No" alone. This has to stay
                    // in the same order as in the restore method.
                    try
                    {
                        if (c5af37b8a6df9db125c5e4cff9aa3b7e5.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            string value = c09d2380e34dece6732cdbfaa95eb74b7.Text.ToString();
                            content += value.ToString();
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
                        if (c76b2cb7ae2a8759f52cf827839b163a0.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            string value = ccbceadcb99e59958f919a259752c583b.Text.ToString();
                            content += value.ToString();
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
                        if (c096e7869182c39ccc4e9423e1ec7a70f.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            string value = c5a9fd956e294e89a7d0b773030312a56.Text.ToString();
                            content += value.ToString();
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
                        if (c5ad63f46586acfc3657ae50a6d36cbe1.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            string value = cd496995a16f1b5544b1c82c5da1ebb2c.Text.ToString();
                            content += value.ToString();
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
                        if (c1df4121fe2a08526e6cdbc15bc9cca11.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            string value = c7af6e81a0cc343963a69bc26a26be3c4.Text.ToString();
                            content += value.ToString();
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
                        if (c7544935c0da154215604029f1ccdeb20.Checked)
                        {
                            content += "Yes";
                            content += "~";
                            string value = c9a527e563788724041d00f06b235972c.Text.ToString();
                            content += value.ToString();
                            content += "~";
                        }
                        else
                        {
                            content += "No";
                            content += "~";
                        }
                    }
                    catch { }
                    // The option flags write one field each, in the order the restore method reads
                    // them.
                    try
                    {
                        if (c4369ddd36b6280c39a990a99f94b7571.Checked)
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
                        if (c1c89fa90e3bced23ef3464e8a098033f.Checked)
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
                        if (c55ea7745a179918cd436ea7ca6d92160.Checked)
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
                        if (c746ce55a14f779caf52de560cb57cf40.Checked)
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
                        if (c346dec4a16ef2e54075edcc84f8e89bb.Checked)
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
                        if (c73aa3ec385f4516a9cfdf87939572a6c.Checked)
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
                        if (c125f4c8d1067f1ac01e3c119c7e7fdda.Checked)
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
                        if (c9d3eef10c341e7531fcf86b15a4fae55.Checked)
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
                        // UTF-8 text is Base64-encoded, and the Base64 string itself is written as
                        // UTF-8 bytes. Restore reverses both steps.
                        byte[] bytes = Encoding.UTF8.GetBytes(content);
                        content = Convert.ToBase64String(bytes);
                        File.WriteAllBytes(filename, Encoding.UTF8.GetBytes(content));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, cce82c8eeb5646a6c0b309c0520e11916, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }

                    // This message is shown once the file is written.
                    string message = "Backup File Saved.";
                    MessageBox.Show(message, cce82c8eeb5646a6c0b309c0520e11916, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch { }
        }

        private void emptyHandler_Click(object sender, EventArgs e)
        {
        }

    }
}
