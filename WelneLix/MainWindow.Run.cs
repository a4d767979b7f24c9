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
        private void cmdStart_Click(object sender, EventArgs e)
        {
            if ((t != null && t.IsAlive) || backgroundWorker1.IsBusy)
            {
                c759493f16d01bf89a856ac9b9a23c0c0 = true;
                return;
            }
            // Every checked path starts with the root plus one "\"
            strSourceDirectory = tbPST.Text.Trim().TrimEnd('\\');
            srcMboxFiles = GetCheckedItems(tvSource.Nodes);
            c759493f16d01bf89a856ac9b9a23c0c0 = false;
            if (GMAILTYPE >= 21 && GMAILTYPE <= 27)
                backgroundWorker1.RunWorkerAsync();
            else
                GOTOCUTOVER();
        }

        private void transferThreadProc()
        {
            MigrateProcess();
        }

        //Thread proc: the IMAP/Gmail upload, or the local output chosen in cmbconvto
        private void MigrateProcess()
        {
            try
            {
                if (GMAILTYPE == 24 || GMAILTYPE == 25 || GMAILTYPE == 26 || GMAILTYPE == 27)
                {
                    // It resets the form and shows its own end messages
                    MigrationFunction();
                    return;
                }
                // Nothing of an earlier run is reused
                mboxStorageWriter = null;
                c720bc5c886dc752d0d4c88885aa7a787 = null;
                c18b8c062b54d3b765970900f81e5bcea = 0;
                cee00e2afd2e26501f8a7ca98dc6b1a9f = 0;
                string strDest = tsDestinationDirectory.Text.Trim().TrimEnd('\\');
                if (cmbconvto.SelectedIndex == 1)
                    btnExportMboxPdf();
                else if (cmbconvto.SelectedIndex == 2)
                    btnExportMboxTxt();
                else if (cmbconvto.SelectedIndex == 3)
                {
                    // The archive must lie outside the folder it is made of
                    strFilePathToSaveTarGzFile = strDest + ".tar.gz";
                    btnExportMboxMsg();
                }
                else
                {
                    // A folder as PST output: the store is named after it, inside it
                    if (!c4f8307c8aa926e67f5c4cfbcefc0d681.Checked && System.IO.Directory.Exists(strDest))
                        c777ef004c116f0ad953a9e968b69c9c8.Text = strDest + "\\" + strDest.Substring(strDest.LastIndexOf('\\') + 1) + ".pst";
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
                userFolders.Clear();
                userEmailAddrs.Clear();
                foreach (DataGridViewRow row in dataGrid1.Rows)
                {
                    try
                    {
                        string strAccount = row.Cells[1].Value.ToString().Trim();
                        string strFolder = row.Cells[0].Value.ToString();
                        // An entry reads "name address"; "Select" is an unmapped row
                        userEmailAddrs.Add(strAccount == "Select" || strAccount == "" ? ArchiveMigratorHelper.Properties.Resources.NotAvailable : strAccount.Substring(strAccount.LastIndexOf(' ') + 1));
                        userFolders.Add(strFolder);
                    }
                    catch { }
                }
                blRootFolder = rdoLS.Checked;
                if (GMAILTYPE == 23)
                {
                    ExchangeMailboxRootInfo = Client.GetMailboxInfo();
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
                UpdateConnect(-1);
                return;
            }
            if (GMAILTYPE == 21 || GMAILTYPE == 22)
            {
                // Office 365: MSAL app, EWS endpoint, the form's account signed in, then the
                // mailbox through the token
                try
                {
                    if (publicClientApp == null)
                        publicClientApp = PublicClientApplicationBuilder.Create(cliendID).WithTenantId(tenantID).WithDefaultRedirectUri().WithHttpClientFactory(new MicrosoftSignIn()).Build();
                    ewsServiceUrl = "https://outlook.office365.com/EWS/Exchange.asmx";
                    publicClientApp.AcquireTokenByUsernamePassword(new[] { "https://outlook.office.com/EWS.AccessAsUser.All" }, tbUploadFullUsername.Text, tbUploadPassword.Text).ExecuteAsync().Wait();
                    ConnectExchange0o365Online();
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
            else if (GMAILTYPE == 23)
                newUserCredFail();
            else
                startTransferThread();
        }

        private void ZohoSMTPMigrate(int stage)
        {
            CheckConnect(stage);
        }

        private void checkStart()
        {
            GOTOCUTOVER();
        }

        //After the sign-in: the upload folder is the typed name, else a dated one
        private void SetDestData()
        {
            try
            {
                if (txtMigrationName.Text.Trim() == string.Empty)
                    txtMigrationName.Text = SAVEANDSHARE + "_" + GMailStorage.on_dateToStr(DateTime.Now);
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
                c777ef004c116f0ad953a9e968b69c9c8.Text = strLabel;
                if (!cmbLabel.Items.Contains(strLabel))
                    cmbLabel.Items.Add(strLabel);
                cmbLabel.SelectedItem = strLabel;
            }
            catch { }
        }

        private void ReconnectClient()
        {
            ConnectExchange0o365Online();
        }

        //After a 501/504: CreateRootFolder365 reconnects, impersonates again and resolves the folder
        private void RetryCreateDestinationFolder(int imapType, string sImpersonatedUser, ref ExchangeFolderInfo folderInfo, string unstrippedPath, string segment, bool isMail, bool isContact, bool isCalendar, bool isNote, bool isTask, bool doNotMapSystemFolders)
        {
            CreateRootFolder365(imapType, sImpersonatedUser, ref folderInfo, unstrippedPath, segment, isMail, isContact, isCalendar, isNote, isTask, doNotMapSystemFolders);
        }
    }
}
