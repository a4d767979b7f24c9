using System;
using System.Windows.Forms;
using Aspose.Email.Clients.Exchange;
using Microsoft.Identity.Client;
using WelneLix.Stubs;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Start/Stop. While a run is going the button only sets the cancel flag, which the jobs
        /// read between items. Otherwise the run's sources are taken from the tree and the job starts:
        /// the local output job for types 0-20, the connect step (SetRunningState) for 21-27.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            if ((migrationThread != null && migrationThread.IsAlive) || backgroundWorker1.IsBusy)
            {
                blStopRequested = true;
                return;
            }
            // Every checked path starts with the root plus one "\"
            strSourceDirectory = tbPST.Text.Trim().TrimEnd('\\');
            srcMboxFiles = GetCheckedItems(tvSource.Nodes);
            blStopRequested = false;
            if (conversionTypeIndex >= 21 && conversionTypeIndex <= 27)
                backgroundWorker1.RunWorkerAsync();
            else
                GotoCutover();
        }

        //Thread proc: the IMAP/Gmail upload, or the local output chosen in cmbOutputFormat
        private void MigrateProcess()
        {
            try
            {
                if (conversionTypeIndex == 24 || conversionTypeIndex == 25 || conversionTypeIndex == 26 || conversionTypeIndex == 27)
                {
                    // It resets the form and shows its own end messages
                    MigrationFunction();
                    return;
                }
                // Nothing of an earlier run is reused
                mboxStorageWriter = null;
                pstStore = null;
                itemCount = 0;
                convertedCount = 0;
                string strDest = txtOutputPath.Text.Trim().TrimEnd('\\');
                if (cmbOutputFormat.SelectedIndex == 1)
                    btnExportMboxPdf();
                else if (cmbOutputFormat.SelectedIndex == 2)
                    btnExportMboxTxt();
                else if (cmbOutputFormat.SelectedIndex == 3)
                {
                    // The archive must lie outside the folder it is made of
                    strFilePathToSaveTarGzFile = strDest + ".tar.gz";
                    btnExportMboxMsg();
                }
                else
                {
                    // A folder as PST output: the store is named after it, inside it
                    if (!chkPstPerBackup.Checked && System.IO.Directory.Exists(strDest))
                        txtOutputPath.Text = strDest + "\\" + strDest.Substring(strDest.LastIndexOf('\\') + 1) + ".pst";
                    SaveMailFilesToPST();
                }
            }
            catch { }
            loadControlsEnabledState();
        }

        //Thread proc of the Exchange (23) and Office 365 (21, 22) uploads
        private void exchangeThreadProc()
        {
            try
            {
                // Per-user mode: each mapped source folder goes to the mailbox chosen in the grid
                mappedUserFolders.Clear();
                mappedUserMailboxes.Clear();
                foreach (DataGridViewRow row in gridMapping.Rows)
                {
                    try
                    {
                        string strAccount = row.Cells[1].Value.ToString().Trim();
                        string strFolder = row.Cells[0].Value.ToString();
                        // An entry reads "name address"; "Select" is an unmapped row
                        mappedUserMailboxes.Add(strAccount == "Select" || strAccount == "" ? ArchiveMigratorHelper.Properties.Resources.NotAvailable : strAccount.Substring(strAccount.LastIndexOf(' ') + 1));
                        mappedUserFolders.Add(strFolder);
                    }
                    catch { }
                }
                blMailboxPerUser = rbMailboxPerUser.Checked;
                if (conversionTypeIndex == 23)
                {
                    mailboxRootInfo = Client.GetMailboxInfo();
                    MigrateMboxFilesToExchange();
                }
                else
                    MigrateMailboxesToExchange();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            loadControlsEnabledState();
        }

        private void CheckConnect()
        {
            CheckConnect(0);
            CheckConnect(1);
        }

        //Stage 0 shows the connecting state, stage 1 starts the transfer
        private void CheckConnect(int stage)
        {
            if (stage == 0)
            {
                ShowBusyState(-1);
                return;
            }
            if (conversionTypeIndex == 21 || conversionTypeIndex == 22)
            {
                // Office 365: MSAL app, EWS endpoint, the form's account signed in, then the
                // mailbox through the token
                try
                {
                    if (publicClientApp == null)
                        publicClientApp = PublicClientApplicationBuilder.Create(cliendID).WithTenantId(tenantID).WithDefaultRedirectUri().WithHttpClientFactory(new MicrosoftSignIn()).Build();
                    ewsServiceUrl = "https://outlook.office365.com/EWS/Exchange.asmx";
                    publicClientApp.AcquireTokenByUsernamePassword(new[] { "https://outlook.office.com/EWS.AccessAsUser.All" }, txtLoginName.Text, txtLoginPassword.Text).ExecuteAsync().Wait();
                    ConnectExchangeOnline();
                }
                catch { }
                // No app or no token, no client: the caller reports the failed connection
                if (Client == null)
                {
                    loadControlsEnabledState();
                    throw new InvalidOperationException(ewsServiceUrl);
                }
                newUserCredFail();
            }
            else if (conversionTypeIndex == 23)
                newUserCredFail();
            else
                startTransferThread();
        }

        //After the sign-in: the upload folder is the typed name, else a dated one
        private void SetDestData()
        {
            try
            {
                if (txtUploadFolderName.Text.Trim() == string.Empty)
                    txtUploadFolderName.Text = SAVEANDSHARE + "_" + GMailStorage.on_dateToStr(DateTime.Now);
            }
            catch { }
        }

        private void SetIMAPDestination(string strFolder)
        {
            AddLabelItem(strFolder);
        }

        //The created IMAP folder becomes the run's destination and a label choice
        private void AddLabelItem(string strLabel)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(delegate { AddLabelItem(strLabel); }));
                    return;
                }
                txtOutputPath.Text = strLabel;
                if (!cmbLabel.Items.Contains(strLabel))
                    cmbLabel.Items.Add(strLabel);
                cmbLabel.SelectedItem = strLabel;
            }
            catch { }
        }

        //After a 501/504: CreateRootFolder365 reconnects, impersonates again and resolves the folder
        private void RetryCreateDestinationFolder(int imapType, string sImpersonatedUser, ref ExchangeFolderInfo folderInfo, string unstrippedPath, string segment, bool isMail, bool isContact, bool isCalendar, bool isNote, bool isTask, bool doNotMapSystemFolders)
        {
            CreateRootFolder365(imapType, sImpersonatedUser, ref folderInfo, unstrippedPath, segment, isMail, isContact, isCalendar, isNote, isTask, doNotMapSystemFolders);
        }
    }
}
