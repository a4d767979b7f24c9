/*
 * Migrates the source mailbox files listed in srcMboxFiles into Exchange through an Aspose.Email
 * EWS client, one file at a time. For each file it may impersonate the mailbox mapped to the
 * file's top folder. It then turns the relative path into a folder name, classifies the file as
 * mail, contacts, calendar, notes or tasks, and applies the item-type filter. Finally it resolves
 * or creates the Exchange folder and hands the name and folder to ReadFolderStructure.
 * mailboxRootInfo and destinationFolderInfo are swapped per user, and each file's destination is
 * copied into fields that RetryCreateDestinationFolder reads. A summary message, the run report
 * and the statistical report close the run.
 */
using Aspose.Email;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// The form state must be filled in before this runs: strSourceDirectory, srcMboxFiles
        /// holding full paths, and a connected Client. In shared-mailbox mode with
        /// rbUnderMailboxRoot, mailboxRootInfo must already be read. Every Substring below uses
        /// strSourceDirectory.Length as its offset. The code therefore assumes each file path is
        /// the source directory, then one separator character, then the relative part, as in
        /// "C:\Exp" and "C:\Exp\alice\Inbox\box.mbox".
        /// </summary>
        private void MigrateMailboxesToExchange()
        {
            try
            {
                bool blIgnoreAll = false;
                // Concatenating with an empty string turns a null Text into an empty string, so
                // text is never null here. The same variable first holds the destination folder
                // name and is reused at the end for the summary message shown to the user.
                string text = "" + this.txtUploadFolderName.Text;
                string sourceFolderName = string.Empty;
                // The last segment of strSourceDirectory becomes the second half of the folder
                // name. For example, upload name "Migrated" and source "C:\Data\Export" give
                // "Migrated/Export". A source path with no backslash leaves the segment empty,
                // which gives "Migrated/".
                int separatorIndex = this.strSourceDirectory.LastIndexOf('\\');
                if (separatorIndex != -1)
                {
                    sourceFolderName = this.strSourceDirectory.Substring(separatorIndex + 1);
                }
                text = text + "/" + sourceFolderName;
                // migrationName keeps the combined name for the non-merge branches further down,
                // which prefix it to each file's own folder path when they create typed or mail
                // folders.
                this.migrationName = text;
                // rootLength marks where the separator after the source directory sits in each
                // file path. The consistency scans search for that separator from this offset, and
                // Substring(rootLength + 1) cuts out the relative path of a file.
                int rootLength = this.strSourceDirectory.Length;
                // blSameFirstFolder stays true only while every source file shares the first relative path
                // segment of the first file. Impersonation in the non-duplicate branches depends
                // on it.
                bool blSameFirstFolder = true;
                // This local is only the scan's working string. The field of the same name,
                // this.folderPath, is a separate member that is set for each file further down.
                string folderPath;
                // When the files are not spread over per-user mailboxes, the destination parent is
                // resolved once, here, with the connected client and before any file is read. In
                // the per-user mode the same choice is made again for every file after
                // impersonation, inside the loop.
                if (!this.rbMailboxPerUser.Checked)
                {
                    IEWSClient exchangeClient = this.Client;
                    string rootfolderUri = string.Empty;
                    // rbUnderMailboxRoot picks the connected mailbox's root URI as the parent.
                    // Otherwise an empty string is passed as the parent URI to the calls below.
                    if (this.rbUnderMailboxRoot.Checked)
                    {
                        rootfolderUri = this.mailboxRootInfo.RootUri;
                    }
                    else
                    {
                        rootfolderUri = "";
                    }
                    // With merging, no top-level folder is made: destinationFolderInfo becomes the
                    // parent folder itself, and each file later finds its own well-known or custom
                    // folder. Without merging, a single folder named by text is created under the
                    // parent for the whole run.
                    if (this.chkMergeIntoStandardFolders.Checked)
                    {
                        try
                        {
                            folderPath = string.Empty;
                            string firstFolder = string.Empty;
                            // This is the consistency scan. The first file's leading segment, such
                            // as "alice" from "alice\Inbox", becomes the reference, and any later
                            // file whose relative path does not start with it clears blSameFirstFolder.
                            // Failures are ignored and leave blSameFirstFolder as it was.
                            for (int i = 0; i < this.srcMboxFiles.Count; i++)
                            {
                                // Searching from rootLength finds the separator right after the
                                // source directory, so folderPath becomes the relative path, such
                                // as "alice\Inbox". An entry with nothing after the directory
                                // gives -1 and takes no part in the scan.
                                separatorIndex = this.srcMboxFiles[i].IndexOf('\\', rootLength);
                                if (separatorIndex != -1)
                                {
                                    folderPath = this.srcMboxFiles[i].Substring(separatorIndex + 1);
                                    if (i > 0)
                                    {
                                        // IndexOf(string, int) compares using the current culture
                                        // and with case, so "Alice\Inbox" does not match a
                                        // reference "alice". If the first file had no separator
                                        // after the root, firstFolder stays empty. IndexOf of an
                                        // empty string returns 0, so no later file can then clear
                                        // the flag.
                                        if (folderPath.IndexOf(firstFolder, 0) != 0)
                                        {
                                            blSameFirstFolder = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        firstFolder = folderPath;
                                        // The reference is cut at the first backslash of the first
                                        // file's relative path. When there is none, the whole
                                        // relative name, file name included, becomes the
                                        // reference.
                                        separatorIndex = firstFolder.IndexOf("\\");
                                        if (separatorIndex != -1)
                                        {
                                            firstFolder = firstFolder.Substring(0, separatorIndex);
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        // Only an existing folder is read here, and nothing is created. Exceptions
                        // from this call or from CreateFolder below are not caught locally. They
                        // end the whole run in the outer catch before any file is processed.
                        this.destinationFolderInfo = exchangeClient.GetFolderInfo(rootfolderUri);
                    }
                    else
                    {
                        this.destinationFolderInfo = exchangeClient.CreateFolder(rootfolderUri, text);
                    }
                }
                // sourceMailbox is also read by the merge path, which strips that mailbox segment
                // from folder paths. Both variables persist across files. They are updated in the
                // per-user path when the destination address changes, and in the shared path when
                // the file has a mailbox segment.
                string sourceMailbox = string.Empty;
                string previousMailId = string.Empty;
                // Set when a source file fails outside ReadFolderStructure; the summary then says so.
                bool blFileFailed = false;
                // Each pass handles one source file. It chooses and impersonates the mailbox if
                // needed, derives and classifies the folder path, filters by item type, resolves
                // the Exchange folder, and then calls ReadFolderStructure. A continue reached
                // before the folder-resolution loop skips the file without calling
                // ReadFolderStructure.
                for (int j = 0; j < this.srcMboxFiles.Count; j++)
                {
                    // impersonateUser is reset for each file. Within this method it gates the
                    // merge path's mailbox-relative mapping, and through the impersonateUser field
                    // it is handed to RetryCreateDestinationFolder.
                    bool impersonateUser = false;
                    if (this.rbMailboxPerUser.Checked)
                    {
                        // When the per-user radio is checked but blMailboxPerUser is false, this
                        // block is skipped. The file then goes straight to processing with
                        // impersonateUser false and no impersonation call made for it.
                        if (this.blMailboxPerUser)
                        {
                            // Apart from the impersonation failures handled by the inner catch,
                            // everything in this try ends in an empty catch. A failed log write or
                            // a failed destination lookup is therefore swallowed, and the file is
                            // still processed below.
                            try
                            {
                                impersonateUser = true;
                                string mailId = string.Empty;
                                // The mailbox name is the first segment after the source
                                // directory. For "C:\Exp\alice\Inbox\box.mbox" with source
                                // "C:\Exp" it is "alice". A file lying directly in the source
                                // directory yields its own file name instead.
                                string mailboxName = this.srcMboxFiles[j];
                                mailboxName = mailboxName.Substring(this.strSourceDirectory.Length + 1);
                                separatorIndex = mailboxName.IndexOf('\\');
                                if (separatorIndex != -1)
                                {
                                    mailboxName = mailboxName.Substring(0, separatorIndex);
                                }
                                // An empty name comes from a path that is just the source
                                // directory plus a separator, and such an entry is skipped without
                                // further work.
                                if (mailboxName == "")
                                {
                                    continue;
                                }
                                int i = 0;
                                // mailId stays empty when no mapped folder matches. The empty
                                // catch lets the scan move on when the second IndexOf gets a count
                                // larger than a shorter mapped name, which throws
                                // ArgumentOutOfRangeException. Such an entry could not pass the
                                // length test anyway.
                                while (i < this.mappedUserFolders.Count)
                                {
                                    try
                                    {
                                        // The length check combined with the prefix test amounts
                                        // to a case-insensitive equality test. For example,
                                        // "alice" matches "Alice" but not "Alice2". The first
                                        // match wins, and mappedUserMailboxes must be index-aligned
                                        // with mappedUserFolders.
                                        if ((mailboxName.IndexOf(this.mappedUserFolders[i], 0, mailboxName.Length, StringComparison.OrdinalIgnoreCase) == 0 || this.mappedUserFolders[i].IndexOf(mailboxName, 0, mailboxName.Length, StringComparison.OrdinalIgnoreCase) == 0) && this.mappedUserFolders[i].Length == mailboxName.Length)
                                        {
                                            mailId = this.mappedUserMailboxes[i];
                                            break;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    i++;
                                }
                                // A mapping to the literal value "Unknown" makes every file of
                                // that source folder skip migration. No impersonation, logging or
                                // folder work happens for them.
                                if (mailId == "Unknown")
                                {
                                    continue;
                                }
                                try
                                {
                                    ExchangeMailboxInfo exchangeMailboxInfo;
                                    // Each of the two calls below gets exactly two attempts. A
                                    // failure in the second attempt is not caught here. It goes to
                                    // the outer handler below, which asks the user what to do.
                                    try
                                    {
                                        // sImpersonatedUser records the address actually
                                        // impersonated. RetryCreateDestinationFolder later
                                        // receives it from this field, not from the local mailId.
                                        this.Client.ImpersonateUser(ItemChoice.SmtpAddress, mailId);
                                        this.sImpersonatedUser = mailId;
                                    }
                                    catch (Exception ex)
                                    {
                                        // && binds tighter than ||, so any "(501)" message
                                        // reconnects the client whatever the type, while
                                        // "(504)" reconnects only when conversionTypeIndex is 21. Every
                                        // other failure just waits five seconds before the second
                                        // attempt.
                                        if (ex.Message.IndexOf("(501)", 0) != -1 || ex.Message.IndexOf("(504)", 0) != -1 && this.conversionTypeIndex == 21)
                                        {
                                            this.ConnectExchangeOnline();
                                        }
                                        else
                                        {
                                            Thread.Sleep(5000);
                                        }
                                        this.Client.ImpersonateUser(ItemChoice.SmtpAddress, mailId);
                                        this.sImpersonatedUser = mailId;
                                    }
                                    exchangeMailboxInfo = null;
                                    try
                                    {
                                        exchangeMailboxInfo = this.Client.GetMailboxInfo(mailId);
                                    }
                                    catch (Exception ex2)
                                    {
                                        if (ex2.Message.IndexOf("(501)", 0) != -1 || ex2.Message.IndexOf("(504)", 0) != -1 && this.conversionTypeIndex == 21)
                                        {
                                            this.ConnectExchangeOnline();
                                        }
                                        else
                                        {
                                            Thread.Sleep(5000);
                                        }
                                        // Impersonation is applied again before the retried
                                        // GetMailboxInfo. The second read therefore runs under
                                        // mailId whichever recovery step was taken, the reconnect
                                        // or the pause.
                                        this.Client.ImpersonateUser(ItemChoice.SmtpAddress, mailId);
                                        this.sImpersonatedUser = mailId;
                                        exchangeMailboxInfo = this.Client.GetMailboxInfo(mailId);
                                    }
                                    // From here on, every well-known folder URI used below, such
                                    // as InboxUri, CalendarUri or RootUri, comes from the
                                    // impersonated user's mailbox, not from the account that
                                    // connected.
                                    this.mailboxRootInfo = exchangeMailboxInfo;
                                    string currentMailId = mailId;
                                    // The log header and strOutFileName change only when the
                                    // destination address differs from the previous file's, so
                                    // consecutive files for the same user share one header. For
                                    // example, three files under "alice" mapped to one address
                                    // write the two header lines once.
                                    if (currentMailId != previousMailId)
                                    {
                                        if (currentMailId.Length > 0)
                                        {
                                            try
                                            {
                                                // strOutFileName becomes "Log_", the source mailbox
                                                // name and a trailing underscore. Any failure while
                                                // writing these lines is swallowed, so logging never
                                                // blocks the file's migration.
                                                this.strOutFileName = "Log_" + mailboxName + "_";
                                                string logText = string.Empty;
                                                logText = "\nSource mailbox" + " - " + mailboxName;
                                                this.AppendLogLine(logText);
                                                logText = "\nDestination mailbox" + " - " + currentMailId;
                                                this.AppendLogLine(logText);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        // sourceMailbox and previousMailId remember the current source mailbox and
                                        // destination address across loop iterations.
                                        sourceMailbox = mailboxName;
                                        previousMailId = currentMailId;
                                    }
                                }
                                catch (Exception ex3)
                                {
                                    // Once the user picks Ignore, blIgnoreAll stays true for the rest of
                                    // the run, so later impersonation failures skip their file
                                    // silently without another dialog.
                                    if (!blIgnoreAll)
                                    {
                                        MessageBoxButtons buttons = MessageBoxButtons.AbortRetryIgnore;
                                        // The dialog blocks the loop until the user answers. Retry
                                        // and Ignore are tested explicitly, and any other result,
                                        // Abort included, falls through to the stop steps.
                                        DialogResult dialogResult = MessageBox.Show("Unable to impersonated user - " + mailId + "\n" + "Error - " + ex3.Message + "\n\nPlease select the appropriate option ", MainWindow.messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                                        if (dialogResult == DialogResult.Retry)
                                        {
                                            // Retry steps j back, so the same source file is
                                            // impersonated and processed again.
                                            j--;
                                            continue;
                                        }
                                        if (dialogResult == DialogResult.Ignore)
                                        {
                                            // Ignore also skips the current file, not just the
                                            // later failing ones, because the continue leaves this
                                            // pass before any folder work.
                                            blIgnoreAll = true;
                                            continue;
                                        }
                                        // Abort sets blStopRequested, so the summary and log
                                        // report a cancelled migration.
                                        this.blStopRequested = true;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                // impersonatedClient is the same Client object, now impersonating
                                // mailId. The destination parent is resolved again for every file
                                // in this mode, not only when the user changes.
                                IEWSClient impersonatedClient = this.Client;
                                string impersonatedRootUri = string.Empty;
                                // The root is re-read from mailboxRootInfo here, because mailboxRootInfo
                                // now belongs to the impersonated user.
                                if (this.rbUnderMailboxRoot.Checked)
                                {
                                    impersonatedRootUri = this.mailboxRootInfo.RootUri;
                                }
                                else
                                {
                                    impersonatedRootUri = "";
                                }
                                if (this.chkMergeIntoStandardFolders.Checked)
                                {
                                    try
                                    {
                                        string relativePath = string.Empty;
                                        string firstFolder = string.Empty;
                                        // This repeats the up-front consistency scan, so blSameFirstFolder can
                                        // also be cleared here for the current user.
                                        for (int k = 0; k < this.srcMboxFiles.Count; k++)
                                        {
                                            separatorIndex = this.srcMboxFiles[k].IndexOf('\\', rootLength);
                                            if (separatorIndex != -1)
                                            {
                                                relativePath = this.srcMboxFiles[k].Substring(separatorIndex + 1);
                                                if (k > 0)
                                                {
                                                    if (relativePath.IndexOf(firstFolder, 0) != 0)
                                                    {
                                                        blSameFirstFolder = false;
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    firstFolder = relativePath;
                                                    separatorIndex = firstFolder.IndexOf("\\");
                                                    if (separatorIndex != -1)
                                                    {
                                                        firstFolder = firstFolder.Substring(0, separatorIndex);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    // destinationFolderInfo is replaced for each file with the
                                    // current user's parent folder, read from the impersonated
                                    // mailbox's root or from an empty URI.
                                    this.destinationFolderInfo = impersonatedClient.GetFolderInfo(impersonatedRootUri);
                                }
                                else
                                {
                                    // destinationFolderInfo is filled through the out parameter,
                                    // and the null check creates the folder only when the lookup
                                    // returned none. A migration folder made for an earlier file
                                    // of the same user is therefore reused instead of created
                                    // again.
                                    impersonatedClient.FolderExists(impersonatedRootUri, text, out this.destinationFolderInfo);
                                    if (this.destinationFolderInfo == null)
                                    {
                                        this.destinationFolderInfo = impersonatedClient.CreateFolder(impersonatedRootUri, text);
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (this.blMailboxPerUser & blSameFirstFolder)
                    {
                        string mailboxName = this.srcMboxFiles[j];
                        mailboxName = mailboxName.Substring(this.strSourceDirectory.Length + 1);
                        separatorIndex = mailboxName.IndexOf('\\');
                        if (separatorIndex != -1)
                        {
                            // A file directly under the source directory has no further separator.
                            // It sets neither sourceMailbox nor impersonateUser, so sourceMailbox
                            // keeps any earlier value.
                            mailboxName = mailboxName.Substring(0, separatorIndex);
                            sourceMailbox = mailboxName;
                            impersonateUser = true;
                        }
                    }
                    else if (!this.blMailboxPerUser & blSameFirstFolder)
                    {
                        impersonateUser = true;
                    }
                    try
                    {
                        // The stop flag is checked before each file's folder work, so a stop takes
                        // effect between files rather than in the middle of one.
                        if (this.blStopRequested)
                        {
                            break;
                        }
                        string folderFullName = string.Empty;
                        // The four type flags start false for each file. The suffix test below
                        // sets at most one of them, and the content check that follows may change
                        // them through ref.
                        bool blLotusImport = false;
                        string relativePath = string.Empty;
                        bool blCalendarFile = false;
                        bool blTaskFile = false;
                        bool blNotesFile = false;
                        bool blContactsFile = false;
                        try
                        {
                            // relativePath is the file path after the source directory and its
                            // separator, for example "alice\Inbox\box.nsf". A path shorter than
                            // rootLength + 1 makes Substring throw, and the catch leaves
                            // relativePath empty, which in turn leaves folderFullName empty.
                            relativePath = this.srcMboxFiles[j].Substring(rootLength + 1);
                            if (relativePath.Length > 5)
                            {
                                // Replace removes the "_FullTrialVersion" text wherever it occurs
                                // in the path, not only at its end.
                                relativePath = relativePath.Replace("_FullTrialVersion", "");
                            }
                        }
                        catch
                        {
                            relativePath = string.Empty;
                        }
                        // The marker must start the relative path and is compared without regard
                        // to case. blLotusImport later places the file's folder under the NonIPM
                        // subtree in the merge path.
                        if (relativePath.Length > 0 && relativePath.IndexOf("_LotusNotesImport-", 0, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            blLotusImport = true;
                        }
                        // This loop runs only when the source directory contains a backslash. separatorIndex
                        // is reused as the loop variable, so the loop ends via break when no
                        // separator remains.
                        separatorIndex = this.strSourceDirectory.LastIndexOf('\\');
                        if (separatorIndex != -1)
                        {
                            while (separatorIndex != -1)
                            {
                                // Each pass peels one directory segment off relativePath and normalizes
                                // it. For example, "alice\Inbox\box.nsf" gives folderFullName
                                // "alice\Inbox", and then "\box.nsf" is appended.
                                separatorIndex = relativePath.IndexOf('\\');
                                if (separatorIndex != -1)
                                {
                                    string folderSegment = relativePath.Substring(0, separatorIndex);
                                    // CleanFolderName adjusts each directory segment in place
                                    // through ref before the segment is joined onto
                                    // folderFullName.
                                    this.CleanFolderName(ref folderSegment);
                                    if (folderFullName.Length == 0)
                                    {
                                        folderFullName += folderSegment;
                                    }
                                    else
                                    {
                                        folderFullName = folderFullName + "\\" + folderSegment;
                                    }
                                    relativePath = relativePath.Remove(0, separatorIndex + 1);
                                    continue;
                                }
                                // The leaf segment is appended only when its name ends with one of
                                // these suffixes. Any other leaf is dropped, so folderFullName
                                // holds just its parent directories. Leaf names are appended
                                // as-is, without CleanFolderName.
                                if (relativePath.ToLower().EndsWith("contacts") || relativePath.ToLower().EndsWith(".archive.pst") || relativePath.ToLower().EndsWith(".nsf") || relativePath.ToLower().EndsWith(".npf") || relativePath.ToLower().EndsWith(".ntf") || relativePath.ToLower().EndsWith(".nd2") || relativePath.ToLower().EndsWith("calendar") || relativePath.ToLower().EndsWith(".ns2") || relativePath.ToLower().EndsWith(".nso") || relativePath.ToLower().EndsWith(".nsg") || relativePath.ToLower().EndsWith(".ndl"))
                                {
                                    folderFullName = folderFullName + "\\" + relativePath;
                                    // The suffix groups set mutually exclusive flags. blContactsFile covers
                                    // contacts/.archive.pst/.nsf/.npf/.ntf/.nd2, blCalendarFile covers
                                    // calendar/.ns2/.nso, blNotesFile covers .ndl, and blTaskFile covers
                                    // .nsg. They are kept for the retry in the retry*File fields further
                                    // down.
                                    if (relativePath.ToLower().EndsWith("contacts") || relativePath.ToLower().EndsWith(".archive.pst") || relativePath.ToLower().EndsWith(".nsf") || relativePath.ToLower().EndsWith(".npf") || relativePath.ToLower().EndsWith(".ntf") || relativePath.ToLower().EndsWith(".nd2"))
                                    {
                                        blContactsFile = true;
                                    }
                                    else if (relativePath.ToLower().EndsWith("calendar") || relativePath.ToLower().EndsWith(".ns2") || relativePath.ToLower().EndsWith(".nso"))
                                    {
                                        blCalendarFile = true;
                                    }
                                    else if (relativePath.ToLower().EndsWith(".ndl"))
                                    {
                                        blNotesFile = true;
                                    }
                                    else if (relativePath.ToLower().EndsWith(".nsg"))
                                    {
                                        blTaskFile = true;
                                    }
                                }
                                break;
                            }
                        }
                        try
                        {
                            // Some sources are directories holding a NoteStore subfolder. When
                            // that subfolder exists, its files are inspected, and
                            // CheckFileRawLevel may change the four type flags through ref.
                            string noteStorePath = this.srcMboxFiles[j];
                            noteStorePath += "\\NoteStore";
                            try
                            {
                                // GetAttributes throws when the path does not exist, and the empty
                                // catch then keeps the flags from the suffix test. The ToString
                                // test also matches Directory combined with other attributes, such
                                // as "ReadOnly, Directory".
                                FileAttributes attributes = File.GetAttributes(noteStorePath);
                                if (attributes.ToString().IndexOf("Directory") != -1 || attributes == FileAttributes.Directory)
                                {
                                    string[] files = Directory.GetFiles(noteStorePath, "*.*", SearchOption.TopDirectoryOnly);
                                    if (files.Length != 0)
                                    {
                                        string noteStoreFile = files[0];
                                        this.CheckFileRawLevel(folderFullName, noteStoreFile, ref blContactsFile, ref blCalendarFile, ref blNotesFile, ref blTaskFile);
                                        // If the first file gave a type and a second file exists,
                                        // the flags are cleared and the second file decides
                                        // instead. With a single file, the first result stands.
                                        // For example, with files a and b, where a sets
                                        // blCalendarFile and b sets nothing, all four flags end
                                        // false and the source is treated as mail.
                                        if (blCalendarFile | blContactsFile | blNotesFile | blTaskFile)
                                        {
                                            if (files.Length >= 2)
                                            {
                                                blCalendarFile = false;
                                                blContactsFile = false;
                                                blNotesFile = false;
                                                blTaskFile = false;
                                                noteStoreFile = files[1];
                                                this.CheckFileRawLevel(folderFullName, noteStoreFile, ref blContactsFile, ref blCalendarFile, ref blNotesFile, ref blTaskFile);
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        catch
                        {
                        }
                        // The item-type filter applies only when at least one type box is ticked,
                        // and mail means a file with none of the four type flags. A file that
                        // matches no ticked type is skipped through continue, with no
                        // ReadFolderStructure call. An exception inside the test keeps the file.
                        if (this.importItemNamesCheckBox.Checked)
                        {
                            try
                            {
                                if (this.cbMail.Checked || this.cbAppointment.Checked || this.cbContact.Checked || this.cbTask.Checked || this.cbNotes.Checked)
                                {
                                    bool blCategoryMatches = false;
                                    if (this.cbMail.Checked && !blCalendarFile && !blContactsFile && !blTaskFile && !blNotesFile)
                                    {
                                        blCategoryMatches = true;
                                    }
                                    if (this.cbAppointment.Checked && blCalendarFile)
                                    {
                                        blCategoryMatches = true;
                                    }
                                    if (this.cbContact.Checked && blContactsFile)
                                    {
                                        blCategoryMatches = true;
                                    }
                                    if (this.cbTask.Checked && blTaskFile)
                                    {
                                        blCategoryMatches = true;
                                    }
                                    if (this.cbNotes.Checked && blNotesFile)
                                    {
                                        blCategoryMatches = true;
                                    }
                                    if (!blCategoryMatches)
                                    {
                                        continue;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        // The whole path is cleaned once more. This value is what
                        // ReadFolderStructure receives, after the mailbox segment and the marker
                        // are possibly removed in the merge path.
                        this.CleanFolderName(ref folderFullName);
                        this.folderPath = folderFullName;
                        // Both start as blank objects. If no branch assigns exchangeFolderInfo,
                        // the blank instance is what reaches ReadFolderStructure.
                        ExchangeFolderInfo exchangeFolderInfo = new ExchangeFolderInfo();
                        ExchangeFolderInfo nonIpmFolderInfo = new ExchangeFolderInfo();
                        this.destinationFolderPath = folderFullName;
                        this.sourceMailId = sourceMailbox;
                        this.impersonateUser = impersonateUser;
                        this.importNameAndPath = blLotusImport;
                        this.retryCalendarFile = blCalendarFile;
                        this.retryTaskFile = blTaskFile;
                        this.retryNotesFile = blNotesFile;
                        this.retryContactsFile = blContactsFile;
                        // blRetry and attemptCount allow at most two attempts at resolving the destination
                        // folder. A catch sets blRetry to request the second attempt, and the third
                        // pass breaks out.
                        bool blRetry = true;
                        int attemptCount = 0;
                        while (blRetry)
                        {
                            blRetry = false;
                            attemptCount++;
                            if (attemptCount > 2)
                            {
                                break;
                            }
                            try
                            {
                                // destionationFolderPath is a working copy that the mapping
                                // branches strip well-known names from, while folderFullName keeps
                                // the path handed to ReadFolderStructure. The mailbox and marker
                                // removals are the exceptions: they change both.
                                string destionationFolderPath = folderFullName;
                                // Three kinds of destination follow. Merging with impersonation or
                                // a typed file goes through the NonIPM and well-known-folder
                                // mapping. Merging plain mail without impersonation creates the
                                // path under the mailbox root. Without merging, each file goes
                                // under migrationName inside the well-known folder for its type,
                                // or under the chosen root for mail.
                                if (this.chkMergeIntoStandardFolders.Checked)
                                {
                                    if (impersonateUser || blContactsFile || blCalendarFile || blNotesFile || blTaskFile)
                                    {
                                        if (sourceMailbox.Length > 0)
                                        {
                                            // This strips the source mailbox segment, so the path
                                            // is relative to the impersonated mailbox. For
                                            // example, sourceMailbox "alice" turns "alice\Inbox\Projects"
                                            // into "Inbox\Projects". Replace removes every
                                            // occurrence of "alice\", not only the leading one.
                                            destionationFolderPath = destionationFolderPath.Replace(sourceMailbox + "\\", "");
                                            // folderFullName takes the stripped path too. The
                                            // change persists into a second pass of the while loop
                                            // and into ReadFolderStructure, and on a second pass
                                            // the Replace finds nothing left to strip.
                                            folderFullName = destionationFolderPath;
                                        }
                                        // The defaults are lowercase, but each test that reads
                                        // them compares without regard to case. GetSplFolderNames
                                        // may replace them through ref when cbChangeSplFolder is
                                        // ticked. They are read only by the tests for a name
                                        // followed by a backslash, while the EndsWith tests
                                        // further down use fixed English names.
                                        string deletedItemsStr = "deleted items";
                                        string inboxStr = "inbox";
                                        string outboxStr = "outbox";
                                        string draftsStr = "drafts";
                                        string sentItemsStr = "sent items";
                                        string calendarStr = "calendar";
                                        string contactsStr = "contacts";
                                        if (this.cbChangeSplFolder.Checked)
                                        {
                                            this.GetSplFolderNames(ref deletedItemsStr, ref inboxStr, ref outboxStr, ref draftsStr, ref sentItemsStr, ref calendarStr, ref contactsStr);
                                        }
                                        try
                                        {
                                            // folderPathToMatch keeps the path after the mailbox
                                            // strip but before the marker removal, and the
                                            // EndsWith tests below match against this snapshot.
                                            string folderPathToMatch = folderFullName;
                                            bool blPlacedUnderNonIpm = false;
                                            if (blLotusImport)
                                            {
                                                try
                                                {
                                                    // If the cleaned path no longer starts with the
                                                    // marker, it is used unchanged as the NonIPM
                                                    // subfolder path.
                                                    if (folderFullName.IndexOf("_LotusNotesImport-", 0, StringComparison.OrdinalIgnoreCase) == 0)
                                                    {
                                                        // Remove(0, 18) drops the whole "_LotusNotesImport-"
                                                        // marker from both the display path and the
                                                        // destination path. A name that is only the marker
                                                        // takes the continue below.
                                                        if (folderFullName.Length > 18)
                                                        {
                                                            folderFullName = folderFullName.Remove(0, 18);
                                                            destionationFolderPath = destionationFolderPath.Remove(0, 18);
                                                        }
                                                        else
                                                        {
                                                            // Inside the while loop, continue re-tests blRetry,
                                                            // which was cleared at the top of the pass. The loop
                                                            // therefore ends, and the file reaches
                                                            // ReadFolderStructure with the blank
                                                            // ExchangeFolderInfo created above.
                                                            continue;
                                                        }
                                                    }
                                                    blPlacedUnderNonIpm = true;
                                                    // Lotus import folders are placed under the
                                                    // mailbox's non-IPM subtree, not the visible folder
                                                    // tree. A failure anywhere in this block clears
                                                    // blPlacedUnderNonIpm, so the well-known folder mapping below
                                                    // takes over.
                                                    nonIpmFolderInfo = this.Client.GetFolderInfo("dav:/NonIPM");
                                                    // Plain mail gets an untyped folder, and the typed
                                                    // branches below differ only in the
                                                    // ExchangeFolderType they pass. Each looks up the
                                                    // file's own path first and creates it only when the
                                                    // lookup finds nothing, so later files with the same
                                                    // path reuse the folder. If the lookup or create
                                                    // throws, strDefaultFolder under the same parent is
                                                    // used instead.
                                                    if (!blCalendarFile && !blContactsFile && !blNotesFile && !blTaskFile)
                                                    {
                                                        // Backslashes from the file path are converted to
                                                        // slashes, the separator the client is set to use,
                                                        // so "Archive\Old" becomes "Archive/Old".
                                                        string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                        try
                                                        {
                                                            this.Client.FolderExists(nonIpmFolderInfo.Uri, slashedPath, out exchangeFolderInfo);
                                                            if (exchangeFolderInfo == null)
                                                            {
                                                                exchangeFolderInfo = this.Client.CreateFolder(nonIpmFolderInfo.Uri, slashedPath);
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                            // The fallback also looks strDefaultFolder up before
                                                            // creating it, so all files that fall back under one
                                                            // parent share a single folder.
                                                            this.Client.FolderExists(nonIpmFolderInfo.Uri, this.strDefaultFolder, out exchangeFolderInfo);
                                                            if (exchangeFolderInfo == null)
                                                            {
                                                                exchangeFolderInfo = this.Client.CreateFolder(nonIpmFolderInfo.Uri, this.strDefaultFolder);
                                                            }
                                                        }
                                                    }
                                                    else if (blContactsFile)
                                                    {
                                                        string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                        try
                                                        {
                                                            this.Client.FolderExists(nonIpmFolderInfo.Uri, slashedPath, out exchangeFolderInfo);
                                                            if (exchangeFolderInfo == null)
                                                            {
                                                                // Typed CreateFolder calls are bracketed by
                                                                // switching the slash separator off and back on.
                                                                // Every later call in this method assumes the
                                                                // separator is true, so the restore must stay after
                                                                // the create, and a catch after a failed create
                                                                // restores it first.
                                                                this.Client.UseSlashAsFolderSeparator = false;
                                                                exchangeFolderInfo = this.Client.CreateFolder(nonIpmFolderInfo.Uri, slashedPath, ExchangeFolderType.Contact);
                                                                this.Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                            this.Client.FolderExists(nonIpmFolderInfo.Uri, this.strDefaultFolder, out exchangeFolderInfo);
                                                            if (exchangeFolderInfo == null)
                                                            {
                                                                this.Client.UseSlashAsFolderSeparator = false;
                                                                exchangeFolderInfo = this.Client.CreateFolder(nonIpmFolderInfo.Uri, this.strDefaultFolder, ExchangeFolderType.Contact);
                                                                this.Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                    }
                                                    else if (blCalendarFile)
                                                    {
                                                        string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                        try
                                                        {
                                                            this.Client.FolderExists(nonIpmFolderInfo.Uri, slashedPath, out exchangeFolderInfo);
                                                            if (exchangeFolderInfo == null)
                                                            {
                                                                this.Client.UseSlashAsFolderSeparator = false;
                                                                exchangeFolderInfo = this.Client.CreateFolder(nonIpmFolderInfo.Uri, slashedPath, ExchangeFolderType.Appointment);
                                                                this.Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                            this.Client.FolderExists(nonIpmFolderInfo.Uri, this.strDefaultFolder, out exchangeFolderInfo);
                                                            if (exchangeFolderInfo == null)
                                                            {
                                                                this.Client.UseSlashAsFolderSeparator = false;
                                                                exchangeFolderInfo = this.Client.CreateFolder(nonIpmFolderInfo.Uri, this.strDefaultFolder, ExchangeFolderType.Appointment);
                                                                this.Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                    }
                                                    else if (blNotesFile)
                                                    {
                                                        string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                        try
                                                        {
                                                            this.Client.FolderExists(nonIpmFolderInfo.Uri, slashedPath, out exchangeFolderInfo);
                                                            if (exchangeFolderInfo == null)
                                                            {
                                                                this.Client.UseSlashAsFolderSeparator = false;
                                                                exchangeFolderInfo = this.Client.CreateFolder(nonIpmFolderInfo.Uri, slashedPath, ExchangeFolderType.Note);
                                                                this.Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                            this.Client.FolderExists(nonIpmFolderInfo.Uri, this.strDefaultFolder, out exchangeFolderInfo);
                                                            if (exchangeFolderInfo == null)
                                                            {
                                                                this.Client.UseSlashAsFolderSeparator = false;
                                                                exchangeFolderInfo = this.Client.CreateFolder(nonIpmFolderInfo.Uri, this.strDefaultFolder, ExchangeFolderType.Note);
                                                                this.Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                    }
                                                    else if (blTaskFile)
                                                    {
                                                        string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                        try
                                                        {
                                                            this.Client.FolderExists(nonIpmFolderInfo.Uri, slashedPath, out exchangeFolderInfo);
                                                            if (exchangeFolderInfo == null)
                                                            {
                                                                this.Client.UseSlashAsFolderSeparator = false;
                                                                exchangeFolderInfo = this.Client.CreateFolder(nonIpmFolderInfo.Uri, slashedPath, ExchangeFolderType.Task);
                                                                this.Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                            this.Client.FolderExists(nonIpmFolderInfo.Uri, this.strDefaultFolder, out exchangeFolderInfo);
                                                            if (exchangeFolderInfo == null)
                                                            {
                                                                this.Client.UseSlashAsFolderSeparator = false;
                                                                exchangeFolderInfo = this.Client.CreateFolder(nonIpmFolderInfo.Uri, this.strDefaultFolder, ExchangeFolderType.Task);
                                                                this.Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                    this.Client.UseSlashAsFolderSeparator = true;
                                                    blPlacedUnderNonIpm = false;
                                                }
                                            }
                                            // The EndsWith tests run first and send the whole file
                                            // to an existing well-known folder, with no subfolder.
                                            // For example, "Projects\Inbox" and "Inbox" both land
                                            // directly in the Inbox. Order settles overlaps:
                                            // ".ndl" and ".nsg" leaves go to Notes and Tasks
                                            // before any name test, and a path ending in "sent"
                                            // goes to Sent Items.
                                            if (!blPlacedUnderNonIpm)
                                            {
                                                if (folderPathToMatch.ToLower().EndsWith(".ndl"))
                                                {
                                                    exchangeFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.NotesUri);
                                                }
                                                else if (folderPathToMatch.ToLower().EndsWith(".nsg"))
                                                {
                                                    exchangeFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.TasksUri);
                                                }
                                                else if (folderPathToMatch.ToLower().EndsWith("inbox"))
                                                {
                                                    exchangeFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.InboxUri);
                                                }
                                                else if (folderPathToMatch.ToLower().EndsWith("deleted items"))
                                                {
                                                    exchangeFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.DeletedItemsUri);
                                                }
                                                else if (folderPathToMatch.ToLower().EndsWith("drafts"))
                                                {
                                                    exchangeFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.DraftsUri);
                                                }
                                                else if (folderPathToMatch.ToLower().EndsWith("sent items") || folderPathToMatch.ToLower().EndsWith("sent"))
                                                {
                                                    exchangeFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.SentItemsUri);
                                                }
                                                else if (folderPathToMatch.ToLower().EndsWith("outbox"))
                                                {
                                                    exchangeFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.OutboxUri);
                                                }
                                                else if (folderPathToMatch.ToLower().EndsWith("journal"))
                                                {
                                                    exchangeFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.JournalUri);
                                                }
                                                else if (folderPathToMatch.ToLower().EndsWith("junk e-mail"))
                                                {
                                                    exchangeFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.JunkeMailsUri);
                                                }
                                                else if (folderPathToMatch.ToLower().EndsWith("calendar") && !folderPathToMatch.ToLower().EndsWith(".archive.pst"))
                                                {
                                                    exchangeFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.CalendarUri);
                                                }
                                                else if (folderPathToMatch.ToLower().EndsWith("contacts") && !folderPathToMatch.ToLower().EndsWith(".archive.ost"))
                                                {
                                                    exchangeFolderInfo = this.Client.GetFolderInfo(this.mailboxRootInfo.ContactsUri);
                                                }
                                                else if (destionationFolderPath.IndexOf("/Outlook_Data", StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf("undefined", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        // Remove(matchIndex, 8) deletes eight characters starting
                                                        // at the match.
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 8);
                                                    }
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists("", slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        exchangeFolderInfo = this.Client.CreateFolder("", slashedPath);
                                                    }
                                                }
                                                else if (destionationFolderPath.IndexOf("/Notes_Archived_Data", StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf("/Notes_Archived_Data", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 6);
                                                    }
                                                    destionationFolderPath = destionationFolderPath.Replace("/Notes_Archived_Data", "");
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists(this.mailboxRootInfo.NotesUri, slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.NotesUri, slashedPath);
                                                    }
                                                }
                                                else if (destionationFolderPath.IndexOf("/Tasks_Archived_Data", StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf("/Tasks_Archived_Data", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 6);
                                                    }
                                                    destionationFolderPath = destionationFolderPath.Replace("/Tasks_Archived_Data", "");
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists(this.mailboxRootInfo.TasksUri, slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.TasksUri, slashedPath);
                                                    }
                                                }
                                                else if (destionationFolderPath.IndexOf("/Outlook_Offline_Data", StringComparison.OrdinalIgnoreCase) != -1 || destionationFolderPath.IndexOf(inboxStr + "\\", StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf(inboxStr + "\\", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, inboxStr.Length + 1);
                                                    }
                                                    matchIndex = destionationFolderPath.IndexOf("/Outlook_Offline_Data", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 6);
                                                    }
                                                    destionationFolderPath = destionationFolderPath.Replace("/Outlook_Offline_Data", "");
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists(this.mailboxRootInfo.InboxUri, slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.InboxUri, slashedPath);
                                                    }
                                                }
                                                else if (destionationFolderPath.IndexOf("/Outlook_Do_Not_Sync", StringComparison.OrdinalIgnoreCase) != -1 || destionationFolderPath.IndexOf(deletedItemsStr + "\\", StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf(deletedItemsStr + "\\", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, deletedItemsStr.Length + 1);
                                                    }
                                                    matchIndex = destionationFolderPath.IndexOf("/Outlook_Do_Not_Sync", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 14);
                                                    }
                                                    destionationFolderPath = destionationFolderPath.Replace("/Outlook_Do_Not_Sync", "");
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists(this.mailboxRootInfo.DeletedItemsUri, slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.DeletedItemsUri, slashedPath);
                                                    }
                                                }
                                                else if (destionationFolderPath.IndexOf("/Draft/", StringComparison.OrdinalIgnoreCase) != -1 || destionationFolderPath.IndexOf(draftsStr + "\\", StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf(draftsStr + "\\", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, draftsStr.Length + 1);
                                                    }
                                                    matchIndex = destionationFolderPath.IndexOf("/Draft/", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 7);
                                                    }
                                                    destionationFolderPath = destionationFolderPath.Replace("Draft", "");
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists(this.mailboxRootInfo.DraftsUri, slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.DraftsUri, slashedPath);
                                                    }
                                                }
                                                else if (destionationFolderPath.IndexOf("Sent_Items", StringComparison.OrdinalIgnoreCase) != -1 || destionationFolderPath.IndexOf("/Sent", StringComparison.OrdinalIgnoreCase) != -1 || destionationFolderPath.IndexOf(sentItemsStr + "\\", StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf(sentItemsStr + "\\", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, sentItemsStr.Length + 1);
                                                    }
                                                    matchIndex = destionationFolderPath.IndexOf("Sent_Items", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 11);
                                                    }
                                                    matchIndex = destionationFolderPath.IndexOf("/Sent", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 5);
                                                    }
                                                    destionationFolderPath = destionationFolderPath.Replace("Sent_Items", "");
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists(this.mailboxRootInfo.SentItemsUri, slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.SentItemsUri, slashedPath);
                                                    }
                                                }
                                                else if (destionationFolderPath.IndexOf("Outbox", StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf("Outbox", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 7);
                                                    }
                                                    destionationFolderPath = destionationFolderPath.Replace("Outbox", "");
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists(this.mailboxRootInfo.OutboxUri, slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.OutboxUri, slashedPath);
                                                    }
                                                }
                                                else if (destionationFolderPath.IndexOf("Journal", StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf("Journal", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 8);
                                                    }
                                                    destionationFolderPath = destionationFolderPath.Replace("Journal", "");
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists(this.mailboxRootInfo.JournalUri, slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.JournalUri, slashedPath);
                                                    }
                                                }
                                                else if (destionationFolderPath.IndexOf("Junk_E-mail", StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf("Junk_E-mail", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 12);
                                                    }
                                                    destionationFolderPath = destionationFolderPath.Replace("Junk_E-mail", "");
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists(this.mailboxRootInfo.JunkeMailsUri, slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.JunkeMailsUri, slashedPath);
                                                    }
                                                }
                                                else if (destionationFolderPath.IndexOf("Calendar", StringComparison.OrdinalIgnoreCase) != -1 || destionationFolderPath.IndexOf(calendarStr + "\\", StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf(calendarStr + "\\", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, calendarStr.Length + 1);
                                                    }
                                                    matchIndex = destionationFolderPath.IndexOf("Calendar", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 9);
                                                    }
                                                    destionationFolderPath = destionationFolderPath.Replace("Calendar", "");
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists(this.mailboxRootInfo.CalendarUri, slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        this.Client.UseSlashAsFolderSeparator = false;
                                                        exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.CalendarUri, slashedPath, ExchangeFolderType.Appointment);
                                                        this.Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                                else if (destionationFolderPath.IndexOf("Contacts", StringComparison.OrdinalIgnoreCase) != -1 || destionationFolderPath.IndexOf(contactsStr + "\\", StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int matchIndex = destionationFolderPath.IndexOf(contactsStr + "\\", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, contactsStr.Length + 1);
                                                    }
                                                    matchIndex = destionationFolderPath.IndexOf("Contacts", StringComparison.OrdinalIgnoreCase);
                                                    if (matchIndex != -1)
                                                    {
                                                        destionationFolderPath = destionationFolderPath.Remove(matchIndex, 9);
                                                    }
                                                    destionationFolderPath = destionationFolderPath.Replace("Contacts", "");
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    this.Client.FolderExists(this.mailboxRootInfo.ContactsUri, slashedPath, out exchangeFolderInfo);
                                                    if (exchangeFolderInfo == null)
                                                    {
                                                        this.Client.UseSlashAsFolderSeparator = false;
                                                        exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.ContactsUri, slashedPath, ExchangeFolderType.Contact);
                                                        this.Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                                else if (!blCalendarFile && !blContactsFile && !blNotesFile && !blTaskFile)
                                                {
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    try
                                                    {
                                                        this.Client.FolderExists(this.mailboxRootInfo.RootUri, slashedPath, out exchangeFolderInfo);
                                                        if (exchangeFolderInfo == null)
                                                        {
                                                            exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, slashedPath);
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        this.Client.FolderExists(this.mailboxRootInfo.RootUri, this.strDefaultFolder, out exchangeFolderInfo);
                                                        if (exchangeFolderInfo == null)
                                                        {
                                                            exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, this.strDefaultFolder);
                                                        }
                                                    }
                                                }
                                                else if (blContactsFile)
                                                {
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    try
                                                    {
                                                        this.Client.FolderExists(this.mailboxRootInfo.RootUri, slashedPath, out exchangeFolderInfo);
                                                        if (exchangeFolderInfo == null)
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = false;
                                                            exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, slashedPath, ExchangeFolderType.Contact);
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        this.Client.UseSlashAsFolderSeparator = true;
                                                        this.Client.FolderExists(this.mailboxRootInfo.RootUri, this.strDefaultFolder, out exchangeFolderInfo);
                                                        if (exchangeFolderInfo == null)
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = false;
                                                            exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, this.strDefaultFolder, ExchangeFolderType.Contact);
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                        }
                                                    }
                                                }
                                                else if (blCalendarFile)
                                                {
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    try
                                                    {
                                                        this.Client.FolderExists(this.mailboxRootInfo.RootUri, slashedPath, out exchangeFolderInfo);
                                                        if (exchangeFolderInfo == null)
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = false;
                                                            exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, slashedPath, ExchangeFolderType.Appointment);
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        this.Client.UseSlashAsFolderSeparator = true;
                                                        this.Client.FolderExists(this.mailboxRootInfo.RootUri, this.strDefaultFolder, out exchangeFolderInfo);
                                                        if (exchangeFolderInfo == null)
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = false;
                                                            exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, this.strDefaultFolder, ExchangeFolderType.Appointment);
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                        }
                                                    }
                                                }
                                                else if (blNotesFile)
                                                {
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    try
                                                    {
                                                        this.Client.FolderExists(this.mailboxRootInfo.RootUri, slashedPath, out exchangeFolderInfo);
                                                        if (exchangeFolderInfo == null)
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = false;
                                                            exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, slashedPath, ExchangeFolderType.Note);
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        this.Client.UseSlashAsFolderSeparator = true;
                                                        this.Client.FolderExists(this.mailboxRootInfo.RootUri, this.strDefaultFolder, out exchangeFolderInfo);
                                                        if (exchangeFolderInfo == null)
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = false;
                                                            exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, this.strDefaultFolder, ExchangeFolderType.Note);
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                        }
                                                    }
                                                }
                                                else if (blTaskFile)
                                                {
                                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                                    try
                                                    {
                                                        this.Client.FolderExists(this.mailboxRootInfo.RootUri, slashedPath, out exchangeFolderInfo);
                                                        if (exchangeFolderInfo == null)
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = false;
                                                            exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, slashedPath, ExchangeFolderType.Task);
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        this.Client.UseSlashAsFolderSeparator = true;
                                                        this.Client.FolderExists(this.mailboxRootInfo.RootUri, this.strDefaultFolder, out exchangeFolderInfo);
                                                        if (exchangeFolderInfo == null)
                                                        {
                                                            this.Client.UseSlashAsFolderSeparator = false;
                                                            exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, this.strDefaultFolder, ExchangeFolderType.Task);
                                                            this.Client.UseSlashAsFolderSeparator = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex4)
                                        {
                                            if (ex4.Message.IndexOf("(501)", 0) != -1 || ex4.Message.IndexOf("(504)", 0) != -1 && this.conversionTypeIndex == 21)
                                            {
                                                blRetry = true;
                                                // On a 501, or on a 504 for type 21, the
                                                // retry helper receives the state saved in the
                                                // fields set before the upload, not the locals. Those locals
                                                // may have been edited since, for example by the
                                                // mailbox prefix removal. blRetry still forces
                                                // one more pass.
                                                this.RetryCreateDestinationFolder((int)MailStorageType.Exchange365, this.sImpersonatedUser, ref exchangeFolderInfo, this.destinationFolderPath, this.sourceMailId, this.impersonateUser, this.retryContactsFile, this.retryCalendarFile, this.retryNotesFile, this.retryTaskFile, this.importNameAndPath);
                                            }
                                            else
                                            {
                                                // Any other failure restores the separator, waits
                                                // five seconds and lets the while loop make its
                                                // second and last attempt. That attempt starts from
                                                // folderFullName as already stripped on the first
                                                // pass.
                                                blRetry = true;
                                                this.Client.UseSlashAsFolderSeparator = true;
                                                Thread.Sleep(5000);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Merging plain mail without impersonation keeps the full
                                        // relative path, mailbox segment included. For example,
                                        // "alice\Inbox" becomes "alice/Inbox" under the mailbox
                                        // root instead of mapping to the Inbox.
                                        string slashedPath = destionationFolderPath.Replace("\\", "/");
                                        try
                                        {
                                            this.Client.FolderExists(this.mailboxRootInfo.RootUri, slashedPath, out exchangeFolderInfo);
                                            if (exchangeFolderInfo == null)
                                            {
                                                exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, slashedPath);
                                            }
                                        }
                                        catch
                                        {
                                            this.Client.FolderExists(this.mailboxRootInfo.RootUri, this.strDefaultFolder, out exchangeFolderInfo);
                                            if (exchangeFolderInfo == null)
                                            {
                                                exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.RootUri, this.strDefaultFolder);
                                            }
                                        }
                                    }
                                }
                                else if (blContactsFile)
                                {
                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                    string migrationFolderPath = this.migrationName + "/" + slashedPath;
                                    this.Client.UseSlashAsFolderSeparator = false;
                                    exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.ContactsUri, migrationFolderPath, ExchangeFolderType.Contact);
                                    this.Client.UseSlashAsFolderSeparator = true;
                                }
                                else if (blCalendarFile)
                                {
                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                    string migrationFolderPath = this.migrationName + "/" + slashedPath;
                                    this.Client.UseSlashAsFolderSeparator = false;
                                    exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.CalendarUri, migrationFolderPath, ExchangeFolderType.Appointment);
                                    this.Client.UseSlashAsFolderSeparator = true;
                                }
                                else if (blNotesFile)
                                {
                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                    string migrationFolderPath = this.migrationName + "/" + slashedPath;
                                    this.Client.UseSlashAsFolderSeparator = false;
                                    exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.NotesUri, migrationFolderPath, ExchangeFolderType.Note);
                                    this.Client.UseSlashAsFolderSeparator = true;
                                }
                                else if (blTaskFile)
                                {
                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                    string migrationFolderPath = this.migrationName + "/" + slashedPath;
                                    this.Client.UseSlashAsFolderSeparator = false;
                                    exchangeFolderInfo = this.Client.CreateFolder(this.mailboxRootInfo.TasksUri, migrationFolderPath, ExchangeFolderType.Task);
                                    this.Client.UseSlashAsFolderSeparator = true;
                                }
                                else
                                {
                                    string slashedPath = destionationFolderPath.Replace("\\", "/");
                                    string migrationFolderPath = this.migrationName + "/" + slashedPath;
                                    string rootFolderPath = string.Empty;
                                    if (this.rbUnderMailboxRoot.Checked)
                                    {
                                        rootFolderPath = this.mailboxRootInfo.RootUri;
                                    }
                                    else
                                    {
                                        rootFolderPath = "";
                                    }
                                    exchangeFolderInfo = this.Client.CreateFolder(rootFolderPath, migrationFolderPath);
                                }
                            }
                            catch (Exception ex5)
                            {
                                if (ex5.Message.IndexOf("(501)", 0) != -1 || ex5.Message.IndexOf("(504)", 0) != -1 && this.conversionTypeIndex == 21)
                                {
                                    blRetry = true;
                                    // This mirrors the catch of the merge path, but it covers the non-merge
                                    // branches and the non-impersonated merge path.
                                    this.RetryCreateDestinationFolder((int)MailStorageType.Exchange365, this.sImpersonatedUser, ref exchangeFolderInfo, this.destinationFolderPath, this.sourceMailId, this.impersonateUser, this.retryContactsFile, this.retryCalendarFile, this.retryNotesFile, this.retryTaskFile, this.importNameAndPath);
                                }
                                else
                                {
                                    // As in the merge path, any other failure restores the
                                    // separator and pauses. The second pass then repeats the
                                    // chosen branch with the same inputs.
                                    blRetry = true;
                                    this.Client.UseSlashAsFolderSeparator = true;
                                    Thread.Sleep(5000);
                                }
                            }
                        }
                        // This runs once per file that got this far, after at most two passes,
                        // whether or not a folder was resolved. exchangeFolderInfo holds whatever
                        // the last pass or RetryCreateDestinationFolder left in it, and
                        // folderFullName holds the cleaned path. The source is identified by j and
                        // srcMboxFiles[j].
                        this.ReadFolderStructure(j, (int)MailStorageType.Exchange365, null, null, null, folderFullName, this.srcMboxFiles[j], "", null, null, null, exchangeFolderInfo);
                    }
                    catch (Exception ex7)
                    {
                        // A failure for one file is logged with its path and marks the run as
                        // having errors. The loop then carries on with the next file.
                        this.AppendLogLine("\nError - " + this.srcMboxFiles[j] + " - " + ex7.Message);
                        blFileFailed = true;
                    }
                }
                // Cancellation takes precedence over errors in the summary. text is rebuilt from
                // scratch here, dropping the folder name it held until now.
                if (this.blStopRequested)
                {
                    text = "\nMigration to Exchange was cancelled";
                }
                else if (blFileFailed)
                {
                    text = "\nMigration to Exchange completed with errors";
                }
                else
                {
                    text = "\nMigration to Exchange completed";
                }
                // The folder name is trimmed for display and cleared when merging, since merging
                // reads an existing parent and creates no top-level folder.
                string createdFolderName = this.txtUploadFolderName.Text.Trim();
                if (this.chkMergeIntoStandardFolders.Checked)
                {
                    createdFolderName = string.Empty;
                }
                text = text + ".\n\nDestination folder created - " + createdFolderName;
                try
                {
                    // The log gets the folder line before the final status line. Write failures
                    // here are swallowed, so the summary dialog still appears.
                    this.AppendLogLine("\nDestination folder created - " + createdFolderName);
                    if (this.blStopRequested)
                    {
                        this.AppendLogLine("\nMigration to Exchange was cancelled");
                    }
                    else
                    {
                        this.AppendLogLine("\nMigration to Exchange completed\n");
                    }
                }
                catch
                {
                }
                // WriteRunReport runs before the summary dialog, and the outer catch also calls
                // it, so a report is written on both the normal path and the failing path.
                this.WriteRunReport();
                MainWindow.TopMostMessageBox.Show(text, MainWindow.messageBoxCaption);
                // When flagRate is set, a second top-most message follows the summary, and
                // blFullTrialSaving only picks its wording.
                if (this.flagRate)
                {
                    if (MainWindow.blFullTrialSaving)
                    {
                        text = "Thank you for using this software. Our competitors have denied access to export the statistics of the conversion.\n\nTo save your Reports in a text file you need to get the license.\n\nFor more information, please visit our website https://www.product.example/";
                    }
                    else
                    {
                        text = "Thank you for using this software. Our competitors have denied access to export the statistics of the conversion.\n\nIf you have any questions or feedback then please report to our support team at https://support.product.example/\n\nFor more information, please visit our website https://www.product.example/";
                    }
                    DialogResult dialogResult3 = MainWindow.TopMostMessageBox.Show(text, MainWindow.messageBoxCaption);
                }
                // The statistical report is opened in Notepad only if the file exists at this
                // point under the installation's Logs folder. Process.Start returns without
                // waiting for Notepad to close.
                string reportPath = this.strInstallationPath + "\\Logs\\Statistical_Report.txt";
                if (File.Exists(reportPath))
                {
                    Process.Start("notepad.exe", reportPath);
                }
            }
            catch (Exception ex6)
            {
                MessageBox.Show(ex6.Message);
                this.WriteRunReport();
            }
        }
    }
}
