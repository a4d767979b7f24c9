/*
 * Migrates each file in srcMboxFiles over IMAP by turning its path under strSourceDirectory into a
 * target folder path and passing that path, with a connection, to ReadFolderStructure. There are
 * three routes: a Gmail API route that opens no connection here, a Chilkat.Imap route when
 * chkOAuth is checked, and an Aspose ImapClient route otherwise. With one shared login, the
 * connection is opened before the loop. With login per mailbox, each file's first-level folder is
 * matched through sourceUserNames, destinationAccounts and savedLogins, and the connection is
 * rebuilt when the login changes. After the loop the connection is closed, and the result is
 * logged and shown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.Clients.Imap;
namespace WelneLix
{
    public partial class MainWindow : Form
    {
    /// <summary>
    /// Every way out of this method calls loadControlsEnabledState: the normal end, each of the
    /// three early returns, and the outer catch, which also shows the exception message.
    /// </summary>
    private void MigrationFunction()
    {
      try
      {
        // rootLength is read once, and each file path is cut at rootLength + 1 to drop the root
        // and the backslash after it. For root C:\src (6 chars) and file C:\src\a\b.mbox,
        // Substring(7) gives a\b.mbox.
        int rootLength = strSourceDirectory.Length;
        Chilkat.Imap chilkatImap = null;
        ImapClient imapClient = null;
        // Starts true so the Chilkat branch still tries ReadFolderStructure when no login was
        // attempted. It becomes false after a failed Connect or Login, and that skips every file
        // until a later login succeeds.
        bool isLoggedIn = true;
        // Shared-login mode applies when per-mailbox login is off or its checkbox is hidden, so
        // one connection serves every file.
        if (!this.chkLoginPerMailbox.Checked || !this.chkLoginPerMailbox.Visible)
        {
          // Gmail API with conversion type 24 or 25 needs no IMAP connection here, so both clients
          // stay null and the loop takes the API branch.
          if (!((this.conversionTypeIndex == 24 || this.conversionTypeIndex == 25) && this.chkGmailAPI.Checked))
          {
            if (this.chkOAuth.Checked)
            {
              try
              {
                chilkatImap = new Chilkat.Imap();
                // Any exception here aborts the whole run before any file is touched, and the
                // buttons are reset.
                chilkatImap.UnlockComponent("CHILKAT_UNLOCK_CODE");
              }
              catch
              {
                MessageBox.Show("Failed to use IMAP, please contact technical support.", messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                loadControlsEnabledState();
                return;
              }
              // Ssl is set on whatever port imapServerPort holds.
              chilkatImap.Ssl = true;
              chilkatImap.Port = this.imapServerPort;
              if (chilkatImap.Connect(this.imapServerName))
              {
                // A failed Login does not stop the run. It clears isLoggedIn, which makes the Chilkat
                // branch skip the files.
                isLoggedIn = chilkatImap.Login(this.imapUserName, this.imapPassword);
                if (isLoggedIn)
                {
                  try
                  {
                    // The target mailbox is deleted only after a successful login, and a failed
                    // delete is ignored so the run goes on.
                    if (this.chkDeleteTargetFolder.Checked)
                      chilkatImap.DeleteMailbox(this.txtOutputPath.Text);
                  }
                  catch
                  {
                  }
                }
              }
              else
                isLoggedIn = false;
            }
            else
            {
              // The Aspose client gets its credentials in the constructor, and no login result is
              // checked at this point.
              imapClient = new ImapClient(this.imapServerName, this.imapServerPort, this.imapUserName, this.imapPassword);
              imapClient.Timeout = 400000;
              try
              {
                if (this.chkDeleteTargetFolder.Checked)
                  imapClient.DeleteFolder(this.txtOutputPath.Text);
              }
              catch
              {
              }
            }
          }
          try
          {
            // Builds the login name written to the log. The suffix chosen by conversion type is
            // appended only when the lowercased, trimmed user name does not already contain it.
            // Errors are swallowed so logging cannot stop the run.
            string domainSuffix = string.Empty;
            if (this.conversionTypeIndex == 24 || this.conversionTypeIndex == 25)
              domainSuffix = "@tempmail.com";
            else if (this.conversionTypeIndex == 26)
              domainSuffix = "@hotmail.com";
            else if (this.conversionTypeIndex == 27)
              domainSuffix = "";
            string loggedLogin = !this.imapUserName.ToLower().Trim().Contains(domainSuffix) ? this.imapUserName + domainSuffix : this.imapUserName;
            string log = "Temporary login used is" + Environment.NewLine + loggedLogin;
            AppendLogLine(log);
          }
          catch
          {
          }
        }
        // currentLogin holds the login of the current connection. Comparing against it means a reconnect
        // happens only when consecutive files map to a different login. With files A, A, B, A the
        // connection is made three times.
        string currentLogin = string.Empty;
        // Files are handled in list order, and a stop request is checked only after the path for
        // the current file is built.
        for (int fileIndex = 0; fileIndex < this.srcMboxFiles.Count; ++fileIndex)
        {
          if (this.chkLoginPerMailbox.Checked && this.chkLoginPerMailbox.Visible)
          {
            ShowBusyState(-1);
            // The first folder under the source root is taken as the user name only when
            // blFirstLevelIsUser is set. Otherwise no login switch happens and the current
            // connection is reused.
            if (this.blFirstLevelIsUser)
            {
              try
              {
                string mappedLogin = string.Empty;
                // For root C:\src and file C:\src\alice\Inbox.mbox, the cut gives alice\Inbox.mbox
                // and the first segment gives alice. A file directly under the root has no
                // backslash and keeps its whole name as the user.
                string mailboxUserName = this.srcMboxFiles[fileIndex];
                mailboxUserName = mailboxUserName.Substring(strSourceDirectory.Length + 1);
                int separatorIndex = mailboxUserName.IndexOf('\\');
                if (separatorIndex != -1)
                  mailboxUserName = mailboxUserName.Substring(0, separatorIndex);
                // An empty user segment skips the file with no log entry.
                if (mailboxUserName == "")
                  continue;
                // sourceUserNames and destinationAccounts are parallel lists read at the same
                // index. Matching ignores case and stops at the first hit. An error at one index
                // moves on to the next.
                for (int index = 0; index < this.sourceUserNames.Count; ++index)
                {
                  try
                  {
                    string email = this.sourceUserNames[index];
                    if (mailboxUserName.ToLower().Equals(email.ToLower()))
                    {
                      mappedLogin = this.destinationAccounts[index];
                      break;
                    }
                  }
                  catch
                  {
                  }
                }
                // This marker value means the user has no usable login. The same marker is skipped
                // for unmatched users only if it equals the empty string left in mappedLogin.
                if (mappedLogin == NoGlobalAdminInEmailID)
                  continue;
                try
                {
                  bool found = false;
                  // savedLogins and savedPasswords are also parallel. A hit overwrites
                  // imapUserName and imapPassword, which the reconnect below uses, and a mapped
                  // login with no saved credentials skips the file.
                  for (int index = 0; index < this.savedLogins.Count; ++index)
                  {
                    if (mappedLogin == this.savedLogins[index])
                    {
                      found = true;
                      this.imapUserName = this.savedLogins[index];
                      this.imapPassword = this.savedPasswords[index];
                      break;
                    }
                  }
                  if (!found)
                    continue;
                  string login = mappedLogin;
                  if (login != currentLogin)
                  {
                    // Mailbox and login are logged only for a non-empty login, but the reconnect
                    // below still runs either way.
                    if (login.Length > 0)
                    {
                      try
                      {
                        string log = "Mailbox used is" + Environment.NewLine + mailboxUserName;
                        AppendLogLine(log);
                        log = "Temporary login used is" + Environment.NewLine + login;
                        AppendLogLine(log);
                      }
                      catch
                      {
                      }
                    }
                    currentLogin = login;
                    // On the first file in this mode no connection exists yet, so the close throws
                    // and its catch absorbs the error.
                    if (this.chkOAuth.Checked)
                    {
                      try
                      {
                        chilkatImap.Disconnect();
                      }
                      catch
                      {
                      }
                    }
                    else
                    {
                      try
                      {
                        imapClient.Dispose();
                      }
                      catch
                      {
                      }
                    }
                    if (this.chkOAuth.Checked)
                    {
                      try
                      {
                        chilkatImap = new Chilkat.Imap();
                        // A failed unlock on reconnect ends the whole run with the same message
                        // used at startup.
                        chilkatImap.UnlockComponent("CHILKAT_UNLOCK_CODE");
                      }
                      catch
                      {
                        MessageBox.Show("Failed to use IMAP, please contact technical support.", messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        loadControlsEnabledState();
                        return;
                      }
                      chilkatImap.Ssl = true;
                      chilkatImap.Port = this.imapServerPort;
                      if (chilkatImap.Connect(this.imapServerName))
                      {
                        // isLoggedIn is set again for every new login, so a failed login blocks
                        // files only until the login changes.
                        isLoggedIn = chilkatImap.Login(this.imapUserName, this.imapPassword);
                        if (isLoggedIn)
                        {
                          try
                          {
                            if (this.chkDeleteTargetFolder.Checked)
                              chilkatImap.DeleteMailbox(this.txtOutputPath.Text);
                          }
                          catch
                          {
                          }
                        }
                      }
                      else
                        isLoggedIn = false;
                    }
                    else
                    {
                      imapClient = new ImapClient(this.imapServerName, this.imapServerPort, this.imapUserName, this.imapPassword);
                      imapClient.Timeout = 400000;
                      try
                      {
                        if (this.chkDeleteTargetFolder.Checked)
                          imapClient.DeleteFolder(this.txtOutputPath.Text);
                      }
                      catch
                      {
                      }
                    }
                  }
                }
                catch
                {
                }
                // With chkDeleteTargetFolder on, mailboxRootFolderInfo is fetched again from
                // Client for each file that gets this far. Any error in this block is swallowed
                // and the file still goes on to the hand-off.
                if (this.chkDeleteTargetFolder.Checked)
                  this.mailboxRootFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.RootUri);
              }
              catch
              {
              }
            }
          }
          try
          {
            // With chkDeleteTargetFolder on, the path starts empty so folders are built from the
            // account root. Otherwise it starts from txtOutputPath.
            string targetFolderPath = string.Empty;
            int separatorIndex = -1;
            if (this.chkDeleteTargetFolder.Checked)
            {
              targetFolderPath = string.Empty;
            }
            else
            {
              string lastSegment = string.Empty;
              // For root D:\mail\Export and output Migrated, the start is Migrated +
              // MainFolderDelimiter + Export. A root with no backslash uses txtOutputPath alone.
              separatorIndex = strSourceDirectory.LastIndexOf('\\');
              if (separatorIndex != -1)
              {
                lastSegment = strSourceDirectory.Substring(separatorIndex + 1);
                targetFolderPath = lastSegment;
                try
                {
                  targetFolderPath = this.txtOutputPath.Text + MainFolderDelimiter + targetFolderPath;
                  // If the path ends in the five characters that LicensingClass.H returns for this
                  // key, Replace removes every copy of them from the path, not only the trailing
                  // one.
                  if (targetFolderPath.Length > 5)
                  {
                    if (targetFolderPath.Substring(targetFolderPath.Length - 5, 5) == LicensingClass.H("8e1ca12ed0e30c3067aa127cd4ce5488"))
                      targetFolderPath = targetFolderPath.Replace(LicensingClass.H("8e1ca12ed0e30c3067aa127cd4ce5488"), "");
                  }
                }
                catch
                {
                }
              }
              else
                targetFolderPath = this.txtOutputPath.Text;
            }
            string relativePath = string.Empty;
            try
            {
              relativePath = this.srcMboxFiles[fileIndex].Substring(rootLength + 1);
              // When there is exactly one source user and chkDeleteTargetFolder is on, the first
              // segment (the user folder) is dropped so its name does not become a target folder.
              if (this.sourceUserNames.Count == 1 && this.chkDeleteTargetFolder.Checked)
              {
                separatorIndex = relativePath.IndexOf('\\');
                if (separatorIndex != -1)
                  relativePath = relativePath.Substring(separatorIndex + 1);
              }
              if (relativePath.Length > 5)
              {
                if (relativePath.Substring(relativePath.Length - 5, 5) == LicensingClass.H("8e1ca12ed0e30c3067aa127cd4ce5488"))
                  relativePath = relativePath.Replace(LicensingClass.H("8e1ca12ed0e30c3067aa127cd4ce5488"), "");
              }
            }
            catch
            {
              // A path too short to cut leaves relativePath empty instead of ending the run.
              relativePath = string.Empty;
            }
            // The segment walk runs only when strSourceDirectory contains a backslash, and
            // separatorIndex is then reused as the loop variable. Each directory segment goes
            // through CleanIndvFullFolderPath and is joined with MainFolderDelimiter, so
            // a\b\c.mbox adds the segments a and b.
            separatorIndex = strSourceDirectory.LastIndexOf('\\');
            if (separatorIndex != -1)
            {
              while (separatorIndex != -1)
              {
                separatorIndex = relativePath.IndexOf('\\');
                if (separatorIndex != -1)
                {
                  string s = relativePath.Substring(0, separatorIndex);
                  CleanIndvFullFolderPath(ref s);
                  if (targetFolderPath.Length == 0)
                    targetFolderPath += s;
                  else
                    targetFolderPath = targetFolderPath + MainFolderDelimiter + s;
                  relativePath = relativePath.Remove(0, separatorIndex + 1);
                }
                else
                {
                  // The last segment is appended only if its lowercased name ends with one of
                  // these LicensingClass.H values. Otherwise the file maps to its parent's folder
                  // path. The walk always ends at this branch.
                  if (relativePath.ToLower().EndsWith(LicensingClass.H("80026be43e82e92e8386aa70ae67e044")) || relativePath.ToLower().EndsWith(LicensingClass.H("cf184fa597e28730e4e1ef15b68173a2")) || relativePath.ToLower().EndsWith(LicensingClass.H("b233abe056754f9653d4335f34186dfd")) || relativePath.ToLower().EndsWith(LicensingClass.H("527bce20fd95b55afcae100847642262")) || relativePath.ToLower().EndsWith(LicensingClass.H("2a21121b692265e3995dc61d7a03fb42")) || relativePath.ToLower().EndsWith(LicensingClass.H("4f9634b1c041f3f551bdb368c87cf06c")) || relativePath.ToLower().EndsWith(LicensingClass.H("5ba963ac6f69dbd5668b1ec2d6cdd25b")) || relativePath.ToLower().EndsWith(LicensingClass.H("8a099ab3aa33685054fa6082c839183f")) || relativePath.ToLower().EndsWith(LicensingClass.H("01eabe849c14c89f08ae4b81e7ff1822")) || relativePath.ToLower().EndsWith(LicensingClass.H("e3f33a6828c571a4c5ab0a7224a7e2d0")) || relativePath.ToLower().EndsWith(LicensingClass.H("6de0a930deee26b315adaee492ffe162")))
                  {
                    string lastSegment = relativePath;
                    if (targetFolderPath.Length == 0)
                      targetFolderPath += lastSegment;
                    else
                      targetFolderPath = targetFolderPath + MainFolderDelimiter + lastSegment;
                  }
                  break;
                }
              }
            }
            // A stop request leaves the loop before this file's hand-off, so the connection is
            // still closed and the summary still shown, as canceled.
            if (this.blStopRequested)
              break;
            if ((this.conversionTypeIndex == 24 || this.conversionTypeIndex == 25) && this.chkGmailAPI.Checked)
            {
              // The H value trimmed earlier is now removed from anywhere in the whole path before
              // each hand-off. The Gmail branch passes mailboxRootFolderInfo but neither client.
              targetFolderPath = targetFolderPath.Replace(LicensingClass.H("8e1ca12ed0e30c3067aa127cd4ce5488"), "");
              ReadFolderStructure(fileIndex, (int)MailStorageType.IMAP, null, null, null, targetFolderPath, this.srcMboxFiles[fileIndex], "", this.mailboxRootFolderInfo, null, null, null);
            }
            else if (this.chkOAuth.Checked)
            {
              // When the last Connect or Login failed, the file is skipped with no message.
              if (isLoggedIn)
              {
                if (this.blStopRequested)
                  break;
                // activeChilkatImap is set to the current connection before each hand-off.
                this.activeChilkatImap = chilkatImap;
                targetFolderPath = targetFolderPath.Replace(LicensingClass.H("8e1ca12ed0e30c3067aa127cd4ce5488"), "");
                ReadFolderStructure(fileIndex, (int)MailStorageType.IMAP, null, null, null, targetFolderPath, this.srcMboxFiles[fileIndex], "", null, null, chilkatImap, null);
              }
            }
            else
            {
              if (this.blStopRequested)
                break;
              try
              {
                // When the target is not being deleted, the output root folder is created if it is
                // missing. Errors are ignored and the hand-off still runs.
                if (!this.chkDeleteTargetFolder.Checked && !imapClient.ExistFolder(this.txtOutputPath.Text))
                  imapClient.CreateFolder(this.txtOutputPath.Text);
              }
              catch
              {
              }
              // activeImapClient and currentSourceFile are set to the connection and the file
              // being handed off, just before the call.
              this.activeImapClient = imapClient;
              this.currentSourceFile = this.srcMboxFiles[fileIndex];
              targetFolderPath = targetFolderPath.Replace(LicensingClass.H("8e1ca12ed0e30c3067aa127cd4ce5488"), "");
              ReadFolderStructure(fileIndex, (int)MailStorageType.IMAP, null, null, null, targetFolderPath, this.srcMboxFiles[fileIndex], "", this.mailboxRootFolderInfo, imapClient, null, null);
            }
          }
          catch (Exception ex)
          {
            // Any error while building a path or during the hand-off stops the whole run. The
            // connection is closed as at the end of the run.
            try
            {
              if (this.chkOAuth.Checked)
                chilkatImap.Disconnect();
              else
                imapClient.Dispose();
            }
            catch
            {
            }
            MessageBox.Show(ex.Message);
            loadControlsEnabledState();
            return;
          }
        }
        // The same chkOAuth test picks which client to close, and close errors are ignored,
        // including on a client that was never created.
        if (this.chkOAuth.Checked)
        {
          try
          {
            chilkatImap.Disconnect();
          }
          catch
          {
          }
        }
        else
        {
          try
          {
            imapClient.Dispose();
          }
          catch
          {
          }
        }
        // The headline text depends only on blStopRequested, so a stop after the last file still
        // reads as canceled.
        string str6 = !this.blStopRequested ? "Migration completed" : "Migration canceled";
        string targetName = this.txtOutputPath.Text.Trim();
        // With chkDeleteTargetFolder on, targetName is cleared, so the message ends right after
        // the type label. Apart from that, both branches build the same text. Types outside 24 to
        // 27 get no label.
        if (this.chkDeleteTargetFolder.Checked)
        {
          targetName = "";
          if (this.conversionTypeIndex == 24)
            str6 = str6 + " for profile " + targetName;
          else if (this.conversionTypeIndex == 25)
            str6 = str6 + " for CSV file " + targetName;
          else if (this.conversionTypeIndex == 26)
            str6 = str6 + " for PST file " + targetName;
          else if (this.conversionTypeIndex == 27)
            str6 = str6 + " for office 365 english profile " + targetName;
        }
        else if (this.conversionTypeIndex == 24)
          str6 = str6 + " for profile " + targetName;
        else if (this.conversionTypeIndex == 25)
          str6 = str6 + " for CSV file " + targetName;
        else if (this.conversionTypeIndex == 26)
          str6 = str6 + " for PST file " + targetName;
        else if (this.conversionTypeIndex == 27)
          str6 = str6 + " for office 365 english profile " + targetName;
        try
        {
          string summaryLine = string.Empty;
          // The type label and target are logged, then the outcome. A type outside 24 to 27 passes
          // an empty string to AppendLogLine.
          if (this.conversionTypeIndex == 24)
            summaryLine = "Profile " + targetName;
          else if (this.conversionTypeIndex == 25)
            summaryLine = "CSV " + targetName;
          else if (this.conversionTypeIndex == 26)
            summaryLine = "PST " + targetName;
          else if (this.conversionTypeIndex == 27)
            summaryLine = "Office 365 english Profile " + targetName;
          AppendLogLine(summaryLine);
          if (this.blStopRequested)
            AppendLogLine("Migration canceled");
          else
            AppendLogLine("Migration completed");
        }
        catch
        {
        }
        // Controls are re-enabled before the summary box is shown.
        loadControlsEnabledState();
        TopMostMessageBox.Show(str6, messageBoxCaption);
        // When c169e499c7cc5fd8d7487bb26333a4ddc is set, a second box follows, and
        // blFullTrialSaving picks its text.
        if (this.c169e499c7cc5fd8d7487bb26333a4ddc)
        {
          str6 = blFullTrialSaving ? "Your free version has been restricted to saving 100 items per folder only." : "Purchase full version to migrate all the items.";
          TopMostMessageBox.Show(str6, messageBoxCaption);
        }
        // The process is started only if the file at strInstallationPath plus AppBrowserExePath
        // exists. The path is passed as the argument to the program named by LicensingClass.H.
        string appBrowserPath = strInstallationPath + "\\" + AppBrowserExePath;
        if (File.Exists(appBrowserPath))
          Process.Start(LicensingClass.H("7b25bea31fee67f41908169fc4fa0c29"), appBrowserPath);
      }
      catch (Exception ex)
      {
        // Catches anything thrown outside the inner handlers, such as an error raised before the
        // loop, and still resets the controls.
        MessageBox.Show(ex.Message);
        loadControlsEnabledState();
      }
    }
  }
}
