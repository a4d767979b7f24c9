/*
 * Connects a mail account and starts a migration from a WinForms window. SetRunningState picks a
 * connection routine by conversionTypeIndex. The mail routine checks the entered fields, signs in
 * through the Gmail API or over IMAP to Gmail, Yahoo or a custom server, and makes sure the target
 * folder exists. It then hands off to GotoCutover or CheckConnect, and GotoCutover locks the
 * inputs and runs MigrateProcess on a new thread. Form fields such as imapUserName,
 * imapServerName, imapServerPort and newFolderCreated carry the results onward. LocationSelection
 * and CleanWindowsMigrator build the output path from pstPassword and the current date, and reset
 * the form.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.IO;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Threading;
using System.Resources;
using System.Runtime.InteropServices;
using Google.Apis.Gmail.v1;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using Microsoft.Identity.Client;
using System.Diagnostics;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Mapi;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using Aspose.Email;
using iTextSharp.text;

#pragma warning disable CS0612

namespace WelneLix
{
    /////////////////////////////////////////////////////////////////
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Connects the source account for conversionTypeIndex 24 to 27 in one of two ways. The
        /// Gmail API is used when the index is 24 or 25 and chkGmailAPI is ticked; otherwise a
        /// direct IMAP login is made. Each empty-field check and each IMAP login failure shows a
        /// message, unticks check_google_gmail and calls loadControlsEnabledState before returning,
        /// so the form is ready for another try.
        /// </summary>
        public void GmailOption()
        {
            if ((conversionTypeIndex == 24 || conversionTypeIndex == 25) && chkGmailAPI.Checked)
            {
                try
                {
                    // Cleared first, so a repeated run holds only the current account.
                    emailCount.Clear();
                    if (txtLoginName.Text.Trim() == string.Empty)
                    {
                        string message = string.Empty;
                        if (conversionTypeIndex == 24)
                            message = "All compulsary fields have not been entered. Please enter 'Email Account'.";
                        else if (conversionTypeIndex == 25)
                            message = "All compulsary fields have not been entered. Please enter 'Gmail ID'.";

                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                        MessageBox.Show(message, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                        check_google_gmail.Checked = false;
                        loadControlsEnabledState();
                        return;
                    }

                    ShowBusyState(-1);

                    string clientSecret = string.Empty;
                    // The Output folder under strInstallationPath is created ahead of the call
                    // because its path is passed to GmailConnection as the last argument.
                    if (!System.IO.Directory.Exists(strInstallationPath + @"\Output"))
                    {
                        System.IO.Directory.CreateDirectory(strInstallationPath + @"\Output");
                    }

                    // clientSecret and credential are ref parameters filled in by the call, and
                    // the returned service is kept in the gmailservice field.
                    gmailservice = clsGmailAPI.GmailConnection(cliendID, EASIP, tenantID, environment, txtLoginName.Text, strInstallationPath, serialID, ref clientSecret, ref credential, strInstallationPath + @"\Output");
                    // A non-empty clientSecret is the only sign here that sign-in succeeded; when
                    // it stays empty, emailCount and imapUserName are left unset, yet GotoCutover
                    // below still runs.
                    if (clientSecret.Length > 0)
                    {

                        legacyDN = clientSecret;
                        if (txtLoginName.Text.IndexOf('@') == -1)
                        {
                            emailCount.Add(txtLoginName.Text + "@gmail.com");
                            imapUserName = txtLoginName.Text + "@gmail.com";
                        }
                        else
                        {
                            emailCount.Add(txtLoginName.Text);
                            imapUserName = txtLoginName.Text;
                        }

                    }
                }
                catch { }

                // Also runs after an exception in the try above, because that catch is empty.
                GotoCutover();
            }
            else //IMAPOption
            {
                // Declared outside the try so that the catch blocks can dispose it and build the
                // retry client in the same variable.
                ImapClient client = null;
                try
                {
                    // Both login name and password are required here, unlike the API branch, which
                    // needs only the name. For index 25 this branch asks for 'Email Account'
                    // rather than 'Gmail ID'.
                    if (txtLoginName.Text.Trim() == string.Empty || txtLoginPassword.Text.Trim() == string.Empty)
                    {
                        string message = string.Empty;
                        if (conversionTypeIndex == 24)
                            message = "All compulsary fields have not been entered. Please enter 'Email Account'.";
                        else if (conversionTypeIndex == 25)
                            message = "All compulsary fields have not been entered. Please enter 'Email Account'.";
                        else if (conversionTypeIndex == 26)
                            message = "All compulsary fields have not been entered. Please enter 'Yahoo! Mail ID'.";
                        else if (conversionTypeIndex == 27)
                            message = "All compulsary fields have not been entered. Please enter 'Gmail ID'.";

                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                        MessageBox.Show(message, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                        check_google_gmail.Checked = false;
                        loadControlsEnabledState();
                        return;
                    }

                    // strLabel is read from txtOutputPath, so for IMAP this box holds the name of
                    // the server folder to use rather than a disk path.
                    string strLabel = txtOutputPath.Text;
                    try
                    {
                        ShowBusyState(-1);

                        string strDomain = string.Empty;
                        string strLoginName;

                        // Gmail and Yahoo use fixed hosts on port 993, and only index 27 reads the
                        // host and port from the form. The domain chosen here is appended to bare
                        // login names below.
                        if (conversionTypeIndex == 24 || conversionTypeIndex == 25)
                        {
                            strDomain = "@gmail.com";
                            imapServerName = "Imap.gmail.com";
                            imapServerPort = 993;
                        }
                        else if (conversionTypeIndex == 26)
                        {
                            strDomain = "@yahoo.com";
                            imapServerName = "Imap.mail.yahoo.com";
                            imapServerPort = 993;
                        }
                        else if (conversionTypeIndex == 27)
                        {
                            // For generic IMAP, txtServerName holds the server host and txtServerPort
                            // holds the port.
                            if (txtServerName.Text.Trim() == string.Empty || txtServerPort.Text.Trim() == string.Empty)
                            {
                                string message = string.Empty;
                                if (txtServerName.Text.Trim() == string.Empty)
                                    message = "All compulsary fields have not been entered. Please enter 'IMAP Server'.";
                                else
                                    message = "All compulsary fields have not been entered. Please enter 'IMAP Port'.";

                                MessageBoxButtons buttons = MessageBoxButtons.OK;
                                MessageBox.Show(message, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                                check_google_gmail.Checked = false;
                                loadControlsEnabledState();
                                return;
                            }

                            strDomain = "";
                            imapServerName = txtServerName.Text;
                            // A port that does not parse leaves imapServerPort at 0, and the connection
                            // attempt then fails into the fallback below.
                            int.TryParse(txtServerPort.Text, out imapServerPort);
                        }

                        // imapUserName keeps the name exactly as typed until the first attempt
                        // succeeds, and the retry path depends on that.
                        imapUserName = txtLoginName.Text;
                        imapPassword = txtLoginPassword.Text;
                        strLoginName = imapUserName;

                        if (imapUserName.ToLower().Trim().Contains(strDomain))
                        {
                            client = new ImapClient(imapServerName, imapServerPort, strLoginName, imapPassword);
                        }
                        else
                        {
                            client = new ImapClient(imapServerName, imapServerPort, strLoginName + strDomain, imapPassword);
                            strLoginName += strDomain;
                        }

                        // Timeout is in milliseconds, so this attempt waits up to 40 seconds and
                        // the retry below up to 30.
                        client.Timeout = 40000;

                        // This is the first request that needs the server. A bad host, port or
                        // login that throws here or in the constructor sends control to the retry
                        // catch.
                        client.GetFolderInfo("INBOX");

                        // A missing folder is first created at the top level. If the server
                        // refuses, the same name is created under "INBOX.", and only that nested
                        // case calls AddLabelItem and sets newFolderCreated.
                        if (client.ExistFolder(strLabel) == false)
                        {
                            try
                            {
                                client.CreateFolder(strLabel);
                            }
                            catch
                            {
                                strLabel = "INBOX." + strLabel;
                                client.CreateFolder(strLabel);
                                AddLabelItem(strLabel);
                                newFolderCreated = true;
                            }
                        }

                        client.Dispose();
                        // Only after a successful attempt is imapUserName replaced by the suffixed
                        // form that the migration goes on to use.
                        imapUserName = strLoginName;
                    }

                    catch
                    {
                        // The retry connects with imapUserName exactly as typed, with no domain
                        // appended. This covers servers that reject the suffixed form.
                        try
                        {
                            client.Dispose();
                            client = new ImapClient(imapServerName, imapServerPort, imapUserName, imapPassword);
                            client.Timeout = 30000;
                            client.GetFolderInfo("INBOX");

                            if (client.ExistFolder(strLabel) == false)
                            {
                                try
                                {
                                    client.CreateFolder(strLabel);
                                }
                                catch
                                {
                                    strLabel = "INBOX." + strLabel;
                                    client.CreateFolder(strLabel);
                                    AddLabelItem(strLabel);
                                    newFolderCreated = true;
                                }
                            }

                            client.Dispose();
                        }
                        catch
                        {
                            // The retry client is closed whether its login or its folder failed.
                            try
                            {
                                client.Dispose();
                            }
                            catch
                            {
                            }
                            // The message is chosen by provider. The Yahoo case also opens the
                            // account security page in the default browser so an app password can
                            // be made there.
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            if (conversionTypeIndex == 24 || conversionTypeIndex == 25)
                            {
                                MessageBox.Show("Invalid Gamil credential is provided. Please re-try", messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                            }
                            else if (conversionTypeIndex == 26)
                            {
                                MessageBox.Show("Invalid Yahoo! Mail credential is provided. Please re-try"+Environment.NewLine+ "Additionally please configure your Yahoo account by below process:'ref link' >> then Press 'Manage Apps password - >> 'Generate app password' for another app and use this password here" + Environment.NewLine+ "https://help.yahoo.com/kb/generate-third-party-passwords-sln15241.html", messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                                Process.Start("https://login.yahoo.com/account/security");
                            }
                            else if (conversionTypeIndex == 27)
                            {
                                MessageBox.Show("Invalid IMAP credential or a 'Custom-domain' is provided. Please re-try", messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                            }

                            check_google_gmail.Checked = false;
                            loadControlsEnabledState();
                            return;
                        }
                    }

                    // When Zoho SMTP is both ticked and visible, migration runs through
                    // CheckConnect in two passes, 0 then 1, instead of starting the migration
                    // thread.
                    if (check_google_gmail.Checked && check_google_gmail.Visible)
                    {
                        CheckConnect(0);
                        CheckConnect(1);
                    }
                    else
                    {
                        GotoCutover();
                    }
                }
                catch (Exception)
                {
                    // Reached by any exception the inner catches do not take, such as one from the
                    // field checks or from the hand-off calls after login.
                    string message = "Invalid credential is provided. Please re-try";
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    MessageBox.Show(message, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                    check_google_gmail.Checked = false;
                    loadControlsEnabledState();
                }
            }
        }
        /// <summary>
        /// This method does the same work as GotoCutover.
        /// </summary>
        private void StartMigrationThread()
        {
            // When called off the UI thread, the method runs itself again through Invoke on the
            // thread that owns the form and waits for it, so the control changes happen on the UI
            // thread.
            try
            {
                if (!m_objPanelDestConnectInfo.InvokeRequired)
                {
                    btnStart.Enabled = true;
                    migrationThread = new Thread(new ThreadStart(MigrateProcess));
                    if (migrationThread != null)
                    {
                        btnStart.Text = "Stop";
                        btnSelect.Enabled = false;
                        txtLoginName.Enabled = false;
                        txtLoginPassword.Enabled = false;
                        txtServerName.Enabled = false;
                        txtServerPort.Enabled = false;
                    }
                    migrationThread.Start();
                }
                else
                {
                    StartMigrationThreadCallback callback = new StartMigrationThreadCallback(StartMigrationThread);
                    this.Invoke(callback, new object[0]);
                }
            }
            catch
            {
                loadControlsEnabledState();
            }
        }
        /// <summary>
        /// Starts MigrateProcess on a new thread and replaces whatever migrationThread held before.
        /// A call from a non-UI thread goes through the Invoke branch and comes back here on the UI
        /// thread.
        /// </summary>
        private void GotoCutover()
        {
            try
            {
                if (!m_objPanelDestConnectInfo.InvokeRequired)
                {
                    // btnStart stays enabled and is relabelled "Stop", while the login, password,
                    // server and port inputs and btnSelect are locked. If starting throws,
                    // loadControlsEnabledState restores the controls.
                    btnStart.Enabled = true;
                    migrationThread = new Thread(new ThreadStart(MigrateProcess));
                    if (migrationThread != null)
                    {
                        btnStart.Text = "Stop";
                        btnSelect.Enabled = false;
                        txtLoginName.Enabled = false;
                        txtLoginPassword.Enabled = false;
                        txtServerName.Enabled = false;
                        txtServerPort.Enabled = false;
                    }
                    // A new Thread is a foreground thread by default, so a running migration keeps
                    // the process alive after the window closes.
                    migrationThread.Start();
                }
                else
                {
                    GotoCutoverCallback callback = new GotoCutoverCallback(GotoCutover);
                    this.Invoke(callback, new object[0]);
                }
            }
            catch
            {
                loadControlsEnabledState();
            }
        }
        /// <summary>
        /// This is a DoWork handler, so it runs on a background thread. Controls are reached from
        /// here, and GotoCutover and StartMigrationThread marshal back to the UI thread where it
        /// matters.
        /// </summary>
        private void SetRunningState(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Indexes 24 to 27 are mail accounts. An unticked chkOAuth routes to GmailOption
                // and a ticked one to IMAPOption. Indexes 21 and 22 go to Office365Option, 23 goes
                // to ExchangeServerOption, and any other index does nothing.
                if (conversionTypeIndex == 24 || conversionTypeIndex == 25 || conversionTypeIndex == 26 || conversionTypeIndex == 27)
                {
                    if (chkOAuth.Checked == false)
                    {
                        GmailOption();
                    }
                    else
                        IMAPOption();
                }
                else
                {
                    if (conversionTypeIndex == 21 || conversionTypeIndex == 22)
                    {
                        Office365Option();
                    }
                    else if (conversionTypeIndex == 23)
                    {
                        ExchangeServerOption();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes an option method is shown with its raw message, and
                // the controls are restored.
                MessageBox.Show(ex.Message);
                loadControlsEnabledState();
            }
        }
        /// <summary>
        /// Chooses where output goes. Indexes 0 and 16 use savePstDialog for a single file, and
        /// every other index uses the fbd folder browser and creates a subfolder. The default name
        /// is pstPassword, with "_" and the date in MMddyyyy form appended only when pstPassword
        /// equals SAVEANDSHARE.
        /// </summary>
        private void LocationSelection(object sender, EventArgs e)
        {
            if (conversionTypeIndex != 0 && conversionTypeIndex != 16)
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    DateTime currentDate = DateTime.Now;
                    string selectedDate = currentDate.ToString("MMddyyyy");
                    string strPath = fbd.SelectedPath;
                    // For example, a selected folder D:\Out becomes D:\Out\ followed by
                    // pstPassword, plus "_" and the eight-digit date in the SAVEANDSHARE case.
                    if (pstPassword != SAVEANDSHARE)
                        strPath = strPath + @"\" + pstPassword;
                    else
                        strPath = strPath + @"\" + pstPassword + "_" + selectedDate;

                    // Index 19 writes into a MessageJournal subfolder and also makes it
                    // workingDirectory, and unlike the other branches it leaves filePathUpdated
                    // unchanged. CreateDirectory also creates missing parents and does nothing if
                    // the folder already exists.
                    if (conversionTypeIndex == 19)
                    {
                        fileLocation = strPath + @"\MessageJournal";

                        Directory.CreateDirectory(fileLocation);


                        txtOutputPath.Text = fileLocation;
                    }
                    else
                    {
                        Directory.CreateDirectory(strPath);
                        txtOutputPath.Text = strPath;
                        filePathUpdated = @"X";
                    }

                    if (conversionTypeIndex == 19)
                    {
                        workingDirectory = txtOutputPath.Text;
                    }
                }
            }
            else if (conversionTypeIndex == 0)
            {
                string currentDate = DateTime.Now.ToString("MMddyyyy");
                string value = string.Empty;
                if (pstPassword != SAVEANDSHARE)
                    value = pstPassword;
                else
                    value = pstPassword + @"_" + currentDate;

                savePstDialog.FileName = value;
                if (savePstDialog.ShowDialog() == DialogResult.OK)
                {
                    txtOutputPath.Text = savePstDialog.FileName;
                    filePathUpdated = @"X";
                    // FileName is reset to the default after the pick, so the next opening
                    // proposes the generated name rather than the path last chosen.
                    savePstDialog.FileName = value;
                }
            }
            else if (conversionTypeIndex == 16)
            {
                string currentDate = DateTime.Now.ToString("MMddyyyy");
                string value = string.Empty;
                if (pstPassword != SAVEANDSHARE)
                    value = pstPassword;
                else
                    value = pstPassword + @"_" + currentDate;

                savePstDialog.FileName = value;
                // Only index 16 sets this filter, and because savePstDialog is shared, the filter
                // stays in place for later openings under index 0.
                savePstDialog.Filter = "PST (*.pst)|*.pst";
                if (savePstDialog.ShowDialog() == DialogResult.OK)
                {
                    txtOutputPath.Text = savePstDialog.FileName;
                    filePathUpdated = @"X";
                }
            }
        }
        /// <summary>
        /// Resets the form to its starting state: conversion type 0, the first output format and
        /// label, hidden label controls, and a default PST path on the desktop. pstPassword becomes
        /// SAVEANDSHARE unless scheduling and a custom file name are both ticked with a non-empty
        /// name, in which case that name is used. Exceptions in the reset are swallowed.
        /// </summary>
        private bool CleanWindowsMigrator()
        {
            try
            {
                pstPassword = SAVEANDSHARE;
                if (chkSetSchedule.Checked == true)
                {
                    if (chkFileName.Checked == true)
                    {
                        if (txtFileName.Text.Length > 0)
                        {
                            pstPassword = txtFileName.Text;
                        }
                    }
                }

                cmbOutputFormat.SelectedIndex = 0;
                LOCALIMPORT = 0;
                cmbLabel.SelectedIndex = 0;
                cmbConversionType.SelectedIndex = 0;
                conversionTypeIndex = 0;
                cmbLabel.Enabled = false;
                cmbLabel.Visible = false;
                LblAccount.Visible = false;
                // The desktop folder is set on its own first so that InitialDirectory gets only
                // the folder. The box is then extended to Desktop\name_MMddyyyy.pst, and here the
                // date is appended even for a custom name, unlike in LocationSelection.
                txtOutputPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                savePstDialog.InitialDirectory = txtOutputPath.Text;
                filePathUpdated = @"X";

                string currentDate = DateTime.Now.ToString("MMddyyyy");
                string fileName = pstPassword + @"_" + currentDate;
                savePstDialog.FileName = fileName;
                txtOutputPath.Text = txtOutputPath.Text + @"\" + fileName + ".pst";
                chkDelete.Enabled = true;

                chkMergeToSingle.Enabled = true;
                chkHideProcess.Enabled = true;
                cmbScheduleType.Enabled = true;

                // Each RemoveAt shifts the later items down, so seven removals at 21 drop the
                // items that sat at 21 to 27, and thirteen removals at 15 drop those at 15 to 27.
                // A licensed build over its sync limits removes nothing.
                if (isLicense == true && bOverSyncLimits == false)
                {
                    cmbConversionType.Items.RemoveAt(21);
                    cmbConversionType.Items.RemoveAt(21);
                    cmbConversionType.Items.RemoveAt(21);
                    cmbConversionType.Items.RemoveAt(21);
                    cmbConversionType.Items.RemoveAt(21);
                    cmbConversionType.Items.RemoveAt(21);
                    cmbConversionType.Items.RemoveAt(21);
                }
                else if (isLicense == false)
                {
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                    cmbConversionType.Items.RemoveAt(15);
                }
            }
            catch { }
            // This runs outside the try, so it still applies when a step above threw. Every call
            // that reaches it returns true.
            cmbScheduleType.SelectedIndex = 0;
            return true;
        }

    }
}
