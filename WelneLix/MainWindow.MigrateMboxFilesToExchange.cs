/*
 * Copies every file listed in srcMboxFiles into an Exchange mailbox through the shared Aspose EWS
 * client held in Client. Setup runs once and picks the parent location and upload root. Then one
 * pass per file may switch to the mapped user's mailbox, sorts the file as mail, contacts,
 * calendar, tasks or notes from its path and neighbouring files, filters it by the item-type
 * checkboxes, finds or creates its target folder and passes it to ReadFolderStructure. Form fields
 * carry state between files, above all mailboxRootInfo and the client's UseSlashAsFolderSeparator.
 * A summary, the run report and closing dialogs follow the loop.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Resources;
using Google.Apis.Gmail.v1;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using Aspose.Email.Clients.Exchange.WebService;
using Microsoft.Identity.Client;
using Aspose.Email.Clients.Exchange;
using Google.Apis.PeopleService.v1;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Application = System.Windows.Forms.Application;
using Aspose.Email;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Uploads every file in srcMboxFiles to Exchange. Each file gets a target folder: a folder
        /// under the upload root, or, in root mode, the matching well-known mailbox folder. Its
        /// items are then read and uploaded through ReadFolderStructure. When rbMailboxPerUser is checked,
        /// each top-level source folder is mapped to a user and that user's mailbox is impersonated
        /// first.
        /// </summary>
        private void MigrateMboxFilesToExchange()
        {
            // This try covers the setup and the closing summary. Exceptions thrown while one file
            // is processed are caught per file at the bottom of the loop and never reach here.
            // Anything that does reach here ends the run through the handler at the end of the
            // method.
            try
            {
                // Starts false and becomes true only when the user picks Ignore in the per-user
                // error dialog. From then on, later mailbox failures skip their file without
                // asking again.
                bool blIgnoreAll = false;

                // The text box gives the base of the upload root. The last segment of the source
                // directory is added to it below.
                string strUploadRoot = txtUploadFolderName.Text;
                string strSourceFolderName = string.Empty;

                // Convert.ToChar on a one-character string gives the backslash char, so this finds
                // the last path separator in strSourceDirectory.
                int nPos = strSourceDirectory.LastIndexOf(Convert.ToChar("\\"));
                if (nPos != -1)
                {
                    // Keeps only the leaf folder name. For strSourceDirectory C:\Export\Archive,
                    // nPos is 9 and the result is Archive. With no backslash, strSourceFolderName
                    // stays empty and the upload root ends with the separator.
                    strSourceFolderName = strSourceDirectory.Substring(nPos + 1);
                }

                // With the text box holding Import and the leaf Archive, strUploadRoot becomes
                // Import + ForwardSlash + Archive. Only the setup code uses this combined value.
                // The closing summary reads the text box again instead.
                strUploadRoot = strUploadRoot + ArchiveMigratorHelper.Properties.Resources.ForwardSlash + strSourceFolderName;
                // Kept in a field so that custom-folder mode can later build each target path as
                // this root + ForwardSlash + the file's relative folder path.
                strMessageUploadRoot = strUploadRoot;

                // Each srcMboxFiles entry is taken to start with strSourceDirectory followed by a
                // separator. Substring(nCommonPathLen + 1) later skips both and leaves the path
                // relative to the source directory.
                int nCommonPathLen = strSourceDirectory.Length;
                // Stays true unless the merge-mode scan finds a file whose first folder level
                // differs from the first file's. Outside per-user mode it decides whether blSkip
                // is set, which sends files through the standard-folder mapping.
                bool blFolderStructure = true;

                // Without per-user mode every file goes to the one mailbox already described by
                // mailboxRootInfo, so the parent folder is resolved once here, before the loop.
                if (!rbMailboxPerUser.Checked)
                {
                    //create the folder structure on the server
                    IEWSClient client = Client;
                    // Parent location for the upload root. In root mode its folder info is read
                    // instead.
                    string strMainFolderLoc = string.Empty;

                    // The same radio-button choice is made again in the per-user branch and in
                    // custom-folder mode. All three places must stay in step.
                    if (rbUnderMailboxRoot.Checked)
                    {
                        strMainFolderLoc = mailboxRootInfo.RootUri;
                    }
                    else
                    {
                        strMainFolderLoc = ArchiveMigratorHelper.Properties.Resources.MsgFolderRoot;
                    }

                    // Root mode reuses the existing root folder. The other mode creates a folder
                    // named strUploadRoot under it.
                    if (chkMergeIntoStandardFolders.Checked)
                    {
                        // The scan is wrapped so that an out-of-range index leaves
                        // blFolderStructure at whatever value it had reached, and the folder
                        // lookup below still runs.
                        try
                        {
                            string strFirstFolderLast = string.Empty;
                            string strCommonName = string.Empty;

                            // Checks whether all files share one first-level folder. For source
                            // C:\Src, the files C:\Src\Alice\Inbox and C:\Src\Alice\Sent give the
                            // common name Alice and pass. A third file, C:\Src\Bob\Inbox, leaves
                            // Bob\Inbox, which does not start with Alice, so the flag turns false
                            // and the scan stops.
                            for (int nIndex = 0; nIndex < srcMboxFiles.Count; nIndex++)
                            {
                                // The search starts at nCommonPathLen, so it finds the separator
                                // just after the source directory. A path exactly that long
                                // returns -1 and is passed over. A shorter one throws, which the
                                // catch below absorbs.
                                nPos = srcMboxFiles[nIndex].IndexOf(Convert.ToChar("\\"), nCommonPathLen);

                                if (nPos != -1)
                                {
                                    strFirstFolderLast = srcMboxFiles[nIndex].Substring(nPos + 1);

                                    if (nIndex > 0)
                                    {
                                        // This is a prefix test against the first file's first
                                        // segment, done with IndexOf's culture-sensitive
                                        // comparison. If the first file had no separator,
                                        // strCommonName stays empty and IndexOf returns 0, so
                                        // every later file passes.
                                        if (strFirstFolderLast.IndexOf(strCommonName, 0) != 0)
                                        {
                                            blFolderStructure = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Only the first file sets the common name, keeping the
                                        // text up to its first backslash. A first file directly
                                        // under its folder keeps the whole remainder.
                                        strCommonName = strFirstFolderLast;
                                        nPos = strCommonName.IndexOf("\\", 0);
                                        if (nPos != -1)
                                        {
                                            strCommonName = strCommonName.Substring(0, nPos);
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }

                        // Root mode writes into the existing folders, so only the parent's folder
                        // info is fetched and nothing is created.
                        rptRootFolderInfo = client.GetFolderInfo(strMainFolderLoc);
                    }
                    else
                    {
                        // An upload root left by an earlier run is reused, as in per-user mode.
                        client.FolderExists(strMainFolderLoc, strUploadRoot, out rptRootFolderInfo);
                        // FolderExists sets the out value to null when the folder is absent. Only
                        // then is the upload root created, so repeated runs share one upload root.
                        if (rptRootFolderInfo == null)
                            rptRootFolderInfo = client.CreateFolder(strMainFolderLoc, strUploadRoot);
                    }
                }

                // The first-level folder name that merge mode strips from each file's relative
                // path. Per-user mode sets it to the mapped folder. The non-per-user branch sets
                // it to the file's first segment.
                string strLastFolder = string.Empty;
                // The mailbox address handled last. Comparing against it keeps the report folder
                // name and the log lines from being rewritten for every file of the same user.
                string strBaseFolder = string.Empty;

                // Each pass handles one file. A file whose mapping, filter or free-busy check
                // fails is skipped with continue. A blStopRequested flag or an Abort from the
                // dialog ends the loop early.
                for (int nIndex = 0; nIndex < srcMboxFiles.Count; nIndex++)
                {
                    // When true in merge mode, the file goes through the well-known-folder
                    // mapping. When false, it goes to a plain folder under the mailbox root. Typed
                    // files use the mapping either way.
                    bool blSkip = false;

                    // Per-user mode. Each file's first-level folder is looked up in mappedUserFolders to
                    // find which mailbox receives it.
                    if (rbMailboxPerUser.Checked)
                    {
                        // Per-user work needs both the radio button and blMailboxPerUser. With the
                        // radio checked and the flag false, the file gets no user switch and
                        // blSkip stays false.
                        if (blMailboxPerUser)
                        {
                            try
                            {
                                // Set first, so that even if a later step here throws into the
                                // swallowing catch below, the file is still uploaded through the
                                // standard-folder mapping.
                                blSkip = true;

                                string strUserEmailAddr = string.Empty;

                                string strPath = srcMboxFiles[nIndex];
                                // Makes the path relative, for example C:\Src\alice\Inbox becomes
                                // alice\Inbox. A path no longer than the source directory throws
                                // here, and the outer catch lets the file continue without a user
                                // switch.
                                strPath = strPath.Substring(strSourceDirectory.Length + 1);

                                int nPositions = strPath.IndexOf(Convert.ToChar("\\"));
                                if (nPositions != -1)
                                {
                                    strPath = strPath.Substring(0, nPositions);
                                }

                                // A relative path starting with a backslash leaves an empty first
                                // segment. No user can match it, so the file is skipped.
                                if (strPath == "")
                                {
                                    continue;
                                }

                                // mappedUserFolders is searched in order and the first match
                                // supplies the address. If nothing matches, strUserEmailAddr stays
                                // empty for the test below.
                                for (int nUserInfoCtr = 0; nUserInfoCtr < mappedUserFolders.Count; nUserInfoCtr++)
                                {
                                    try
                                    {
                                        // The two prefix tests plus the equal-length test amount
                                        // to a case-insensitive ordinal equality. Folder alice
                                        // matches a mapped ALICE, but not alice2. If strPath is
                                        // the longer one, the second IndexOf throws on its count,
                                        // and the empty catch treats it as no match.
                                        if ((strPath.IndexOf(mappedUserFolders[nUserInfoCtr], 0, strPath.Length, StringComparison.OrdinalIgnoreCase) == 0
                                            || mappedUserFolders[nUserInfoCtr].IndexOf(strPath, 0, strPath.Length, StringComparison.OrdinalIgnoreCase) == 0) &&
                                       mappedUserFolders[nUserInfoCtr].Length == strPath.Length)
                                        {
                                            // mappedUserFolders and mappedUserMailboxes are parallel lists,
                                            // so index n in one must match index n in the other.
                                            strUserEmailAddr = mappedUserMailboxes[nUserInfoCtr];
                                            // Stops at the first matching folder, so if a folder
                                            // appears twice in the list, the earlier entry decides
                                            // the mailbox.
                                            break;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                // Addresses equal to the NotAvailable resource stand for users
                                // without a mailbox. Their files are skipped through the
                                // else-continue below.
                                if (strUserEmailAddr != ArchiveMigratorHelper.Properties.Resources.NotAvailable)
                                {
                                    try
                                    {
                                        // An impersonation failure is swallowed, so the dialog
                                        // below appears only when GetMailboxInfo or a later step
                                        // throws.
                                        try
                                        {
                                            Client.ImpersonateUser(ItemChoice.SmtpAddress, strUserEmailAddr);
                                        }
                                        catch (Exception) { }

                                        ExchangeMailboxInfo userMailboxRootInfo = Client.GetMailboxInfo(strUserEmailAddr);
                                        // mailboxRootInfo is shared state. From here on, every
                                        // folder URI this method uses, such as Inbox, Calendar and
                                        // the root, points into this user's mailbox until another
                                        // user replaces it.
                                        mailboxRootInfo = userMailboxRootInfo;

                                        string strUserFolder = strUserEmailAddr;

                                        // Runs only when the address changes from the previous
                                        // file's. Consecutive files of one user reuse the report
                                        // folder name and log output already set.
                                        if (!strUserFolder.Equals(strBaseFolder))
                                        {
                                            if (strUserFolder.Length > 0)
                                            {
                                                try
                                                {
                                                    // strReportFolderName is built from the source
                                                    // folder name, not the address. Its logging steps
                                                    // are wrapped so a failure here never stops the
                                                    // upload.
                                                    strReportFolderName = ArchiveMigratorHelper.Properties.Resources.ReportFolderPrefix + strPath + ArchiveMigratorHelper.Properties.Resources.ReportFolderSuffix;

                                                    string strCommand = string.Empty;

                                                    // Two log lines: one pairing MigBatFilesLocation
                                                    // with the source folder, one pairing Processing
                                                    // with the mailbox address.
                                                    strCommand = ArchiveMigratorHelper.Properties.Resources.MigBatFilesLocation + " " + strPath;
                                                    AppendLogLine(strCommand);
                                                    strCommand = ArchiveMigratorHelper.Properties.Resources.Processing + @" " + strUserFolder;
                                                    AppendLogLine(strCommand);
                                                }
                                                catch
                                                {

                                                }
                                            }

                                            // Remembered for the merge-mode strip, so that for
                                            // example alice\Inbox\Work is later reduced to
                                            // Inbox\Work.
                                            strLastFolder = strPath;
                                            strBaseFolder = strUserFolder;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // After the user has chosen Ignore once, later failures go
                                        // straight to the next file without another dialog.
                                        if (!blIgnoreAll)
                                        {
                                            // AbortRetryIgnore maps to three outcomes. Retry moves
                                            // on to the next file, as Ignore does. Ignore also
                                            // stops future prompts. Abort sets blStopRequested and
                                            // leaves the file loop.
                                            DialogResult dResult = MessageBox.Show(ArchiveMigratorHelper.Properties.Resources.Error + strUserEmailAddr + ArchiveMigratorHelper.Properties.Resources.SkippingStep + ArchiveMigratorHelper.Properties.Resources.ErrorMsg + ex.Message + ArchiveMigratorHelper.Properties.Resources.RetryErrorMessage, messageBoxCaption, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
                                            if (dResult == DialogResult.Retry)
                                            {
                                                continue;
                                            }
                                            else if (dResult == DialogResult.Ignore)
                                            {
                                                blIgnoreAll = true;
                                                continue;
                                            }
                                            else
                                            {
                                                // blStopRequested also makes the closing summary
                                                // report a stopped run instead of a completed one.
                                                blStopRequested = true;
                                                // This break leaves the per-file loop itself, since
                                                // the user loop above has already ended, so no more
                                                // files are processed.
                                                break;
                                            }
                                        }
                                        else
                                            continue;
                                    }
                                }
                                else
                                    continue;

                                // userClient is the same Client object, so the folder calls below
                                // run under the impersonation set above.
                                IEWSClient userClient = Client;
                                string strMainFolderLoc = string.Empty;

                                // Same parent choice as in the setup, made again because
                                // mailboxRootInfo now describes the impersonated mailbox.
                                if (rbUnderMailboxRoot.Checked)
                                {
                                    strMainFolderLoc = mailboxRootInfo.RootUri;
                                }
                                else
                                {
                                    strMainFolderLoc = ArchiveMigratorHelper.Properties.Resources.MsgFolderRoot;
                                }

                                // Repeats the setup's root-mode scan and lookup for this user,
                                // once per file. The result lands in the shared rptRootFolderInfo
                                // field.
                                if (chkMergeIntoStandardFolders.Checked)
                                {
                                    try
                                    {
                                        string strFirstFolderLast = string.Empty;
                                        string strCommonName = string.Empty;
                                        // Same scan as in the setup. It also overwrites the outer
                                        // nPos variable, which nothing after the loop reads.
                                        for (int nScanIndex = 0; nScanIndex < srcMboxFiles.Count; nScanIndex++)
                                        {
                                            nPos = srcMboxFiles[nScanIndex].IndexOf(Convert.ToChar("\\"), nCommonPathLen);

                                            if (nPos != -1)
                                            {
                                                strFirstFolderLast = srcMboxFiles[nScanIndex].Substring(nPos + 1);

                                                if (nScanIndex > 0)
                                                {
                                                    if (strFirstFolderLast.IndexOf(strCommonName, 0) != 0)
                                                    {
                                                        blFolderStructure = false;
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    strCommonName = strFirstFolderLast;
                                                    nPos = strCommonName.IndexOf("\\", 0);
                                                    if (nPos != -1)
                                                    {
                                                        strCommonName = strCommonName.Substring(0, nPos);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    rptRootFolderInfo = userClient.GetFolderInfo(strMainFolderLoc);
                                }
                                else
                                {
                                    // As in the setup, an upload root already present in this
                                    // user's mailbox is reused, and a missing one is created.
                                    userClient.FolderExists(strMainFolderLoc, strUploadRoot, out rptRootFolderInfo);
                                    if (rptRootFolderInfo == null)
                                        rptRootFolderInfo = userClient.CreateFolder(strMainFolderLoc, strUploadRoot);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (blMailboxPerUser && blFolderStructure)
                    {
                        string strPath = srcMboxFiles[nIndex];
                        // Same relative-path cut as above. For C:\Src\alice\Inbox, strPath becomes
                        // alice\Inbox and then alice.
                        strPath = strPath.Substring(strSourceDirectory.Length + 1);

                        int nPositions = strPath.IndexOf(Convert.ToChar("\\"));

                        if (nPositions != -1)
                        {
                            strPath = strPath.Substring(0, nPositions);

                            strLastFolder = strPath;
                            blSkip = true;
                        }
                    }
                    else if (!blMailboxPerUser && blFolderStructure)
                    {
                        blSkip = true;
                    }

                    try
                    {
                        // Checked at the start of each file, so a stop request takes effect
                        // between files and never in the middle of one.
                        if (blStopRequested)
                        {
                            break;
                        }

                        // strLoc becomes the cleaned, backslash-joined folder path of the file.
                        // The four type flags stay false for mail. Only one of them is set by the
                        // path scan.
                        string strLoc = string.Empty;
                        bool blFreeBusy = false;
                        string strPathInfo = string.Empty;
                        bool blAppointment = false;
                        bool blTask = false;
                        bool blNotes = false;
                        bool blContact = false;

                        try
                        {
                            // The relative path, for example Alice\Archive\Inbox. If the path is
                            // not longer than the source directory, Substring throws and the catch
                            // makes it empty, which skips the free-busy test and the path scan.
                            strPathInfo = srcMboxFiles[nIndex].Substring(nCommonPathLen + 1);

                            // Paths of five characters or fewer keep FolderSuffix. Longer ones
                            // lose every occurrence of it, not only the one at the end.
                            if (strPathInfo.Length > 5)
                            {
                                strPathInfo = strPathInfo.Replace(ArchiveMigratorHelper.Properties.Resources.FolderSuffix, "");
                            }
                        }
                        catch
                        {
                            strPathInfo = string.Empty;
                        }

                        if (strPathInfo.Length > 0)
                        {
                            // The prefix test is case-insensitive and must match at index 0. It
                            // marks the file for the free-busy branch, which checks strLoc for the
                            // same prefix again.
                            if (strPathInfo.IndexOf(ArchiveMigratorHelper.Properties.Resources.rptFreebusy, 0, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                blFreeBusy = true;
                            }
                        }

                        // This only decides whether the loop runs. Once inside, nSeparatorPos is reused to
                        // walk the backslashes of strPathInfo.
                        int nSeparatorPos = strSourceDirectory.LastIndexOf(Convert.ToChar("\\"));

                        // If strSourceDirectory has no backslash, the scan never runs. strLoc then
                        // stays empty and no type flag is set from the path.
                        if (nSeparatorPos != -1)
                        {
                            // For A\B\C the passes give strLoc A, then A\B, and the third pass
                            // finds no backslash. The leaf C is then either appended with a type
                            // flag or left out, so a mail folder's path ends at its parent.
                            while (nSeparatorPos != -1)
                            {
                                nSeparatorPos = strPathInfo.IndexOf(Convert.ToChar("\\"));
                                if (nSeparatorPos != -1)
                                {
                                    string strSegment = strPathInfo.Substring(0, nSeparatorPos);
                                    // Each folder segment is cleaned by CleanFolderName through
                                    // ref before joining. The leaf appended further down is
                                    // cleaned only by the full-path call before the upload.
                                    CleanFolderName(ref strSegment);
                                    if (strLoc.Length == 0)
                                    {
                                        strLoc += strSegment;
                                    }
                                    else
                                        strLoc = strLoc + @"\" + strSegment;

                                    // Drops the consumed segment and its separator, so the next
                                    // IndexOf finds the following level.
                                    strPathInfo = strPathInfo.Remove(0, nSeparatorPos + 1);
                                }
                                else
                                {
                                    // The leaf is lowercased before the suffix tests, so it is
                                    // compared with the resource suffixes in lowercase. Only a
                                    // leaf ending in one of these contact, calendar, task or note
                                    // suffixes joins strLoc.
                                    if (strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContacts)
                                    || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContactsType1)
                                    || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContactsType2)
                                    || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContactsType3)
                                    || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContactsType4)
                                    || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContactsType5)
                                    || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptCalendar)
                                    || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptCalendarType1)
                                    || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptCalendarType2)
                                    || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptTasks)
                                    || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptNotes)
                                    )
                                    {
                                        string strSegment = strPathInfo;
                                        // With no parent segment, strLoc was empty and now starts
                                        // with a backslash before the leaf.
                                        strLoc = strLoc + @"\" + strSegment;

                                        // Contact suffixes are tested first, then calendar, notes
                                        // and tasks. A leaf matching more than one group is typed
                                        // by the first group it matches, and only one flag is set.
                                        if (strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContacts)
                                        || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContactsType1)
                                        || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContactsType2)
                                        || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContactsType3)
                                        || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContactsType4)
                                        || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContactsType5))
                                        {
                                            blContact = true;
                                        }
                                        else
                                        {
                                            if (strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptCalendar)
                                            || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptCalendarType1)
                                            || strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptCalendarType2))
                                            {
                                                blAppointment = true;
                                            }
                                            else if (strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptNotes))
                                            {
                                                blNotes = true;
                                            }
                                            else if (strPathInfo.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptTasks))
                                            {
                                                blTask = true;
                                            }
                                        }
                                    }

                                    // The leaf is the last segment, so the scan ends here whether
                                    // or not it matched.
                                    break;
                                }
                            }
                        }

                        try
                        {
                            // A side path is built by adding the CrawlDiscoverySearch resource to
                            // the file path. Items found there can change the type flags set by
                            // the path scan.
                            string strTempFile = srcMboxFiles[nIndex];
                            strTempFile += ArchiveMigratorHelper.Properties.Resources.CrawlDiscoverySearch;

                            try
                            {
                                // GetAttributes throws for a missing path. The catch then leaves
                                // the flags as the path scan set them.
                                System.IO.FileAttributes attributes = System.IO.File.GetAttributes(strTempFile);
                                // FileAttributes.ToString lists flag names separated by commas.
                                // The equality test matches only a path whose sole attribute is
                                // Directory, so a directory with other bits passes only through
                                // the PostBackSource text test.
                                if (attributes.ToString().IndexOf(ArchiveMigratorHelper.Properties.Resources.PostBackSource) != -1 || attributes == System.IO.FileAttributes.Directory)
                                {
                                    // Only the top level of that path is searched, with the
                                    // PSTExtension resource as the pattern, so files in deeper
                                    // folders are not seen.
                                    string[] strFiles = System.IO.Directory.GetFiles(strTempFile, ArchiveMigratorHelper.Properties.Resources.PSTExtension, System.IO.SearchOption.TopDirectoryOnly);

                                    if (strFiles.Length > 0)
                                    {
                                        string strFileLoc = strFiles[0];

                                        // CheckFileRawLevel receives the current flags by ref and
                                        // may change them, based on strLoc and the first match.
                                        CheckFileRawLevel(strLoc, strFileLoc, ref blContact, ref blAppointment, ref blNotes, ref blTask);

                                        // The flags tested here may come from the path scan as
                                        // well as from CheckFileRawLevel.
                                        if (blAppointment || blContact || blNotes || blTask)
                                        {
                                            if (strFiles.Length >= 2)
                                            {
                                                // If a second match exists, all four flags are
                                                // cleared and the second file alone decides the
                                                // type. A file that typed the first match is then
                                                // reclassified. With a single match, its result
                                                // stands.
                                                blAppointment = false; blContact = false; blNotes = false; blTask = false;
                                                strFileLoc = strFiles[1];
                                                CheckFileRawLevel(strLoc, strFileLoc, ref blContact, ref blAppointment, ref blNotes, ref blTask);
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

                        // Filtering applies only when importItemNamesCheckBox and at least one
                        // type box are checked. Otherwise every file goes on to the upload.
                        if (importItemNamesCheckBox.Checked)
                        {
                            try
                            {
                                if (cbMail.Checked || cbAppointment.Checked || cbContact.Checked || cbTask.Checked || cbNotes.Checked)
                                {
                                    bool blProceed = false;
                                    // Mail means no type flag is set. Each checked box that
                                    // matches the file's type allows it. With only cbContact
                                    // checked, a calendar file leaves blProceed false.
                                    if (cbMail.Checked)
                                    {
                                        if (!blAppointment && !blContact && !blTask && !blNotes)
                                            blProceed = true;
                                    }
                                    if (cbAppointment.Checked)
                                    {
                                        if (blAppointment)
                                            blProceed = true;
                                    }
                                    if (cbContact.Checked)
                                    {
                                        if (blContact)
                                            blProceed = true;
                                    }
                                    if (cbTask.Checked)
                                    {
                                        if (blTask)
                                            blProceed = true;
                                    }
                                    if (cbNotes.Checked)
                                    {
                                        if (blNotes)
                                            blProceed = true;
                                    }

                                    // A filtered-out file gets no folder and never reaches
                                    // ReadFolderStructure.
                                    if (!blProceed)
                                    {
                                        continue;
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }

                        // Cleans the whole joined path once more, including a leaf appended after
                        // the per-segment cleaning.
                        CleanFolderName(ref strLoc);

                        // Stored before the merge-mode strip and the free-busy trim, so this field
                        // keeps the full cleaned path, while strLoc sent to ReadFolderStructure
                        // may be shorter.
                        strRelativePathGlobal = strLoc;

                        // Starts as a non-null empty folder info, so that if every folder step
                        // fails inside its catch, ReadFolderStructure still gets an object.
                        ExchangeFolderInfo subFolderInfo = new ExchangeFolderInfo();
                        ExchangeFolderInfo exFolderInfofreeBusy = new ExchangeFolderInfo();

                        try
                        {
                            // Each branch below turns strRelativePath into a target folder name.
                            // Merge mode also writes the stripped value back to strLoc.
                            string strRelativePath = strLoc;

                            // Merge mode places items in the mailbox's own standard folders.
                            // Custom-folder mode builds them under the upload root.
                            if (chkMergeIntoStandardFolders.Checked)
                            {
                                if (blSkip || blContact || blAppointment || blNotes || blTask)
                                {
                                    // Replace is ordinal and case-sensitive and removes every
                                    // occurrence. With strLastFolder alice, alice\Inbox\Work
                                    // becomes Inbox\Work. A user folder spelled in another case is
                                    // left in place.
                                    if (strLastFolder.Length > 0)
                                    {
                                        strRelativePath = strRelativePath.Replace(strLastFolder + @"\", "");
                                        strLoc = strRelativePath;
                                    }

                                    // Defaults for the standard folder names. The branches below
                                    // use the Inbox, Deleted Items, Drafts, Sent Items, Calendar
                                    // and Contacts names as path markers.
                                    string strSpecF_DeletedItems = ArchiveMigratorHelper.Properties.Resources.DeletedItemsFolderName;
                                    string strSpecF_Inbox = ArchiveMigratorHelper.Properties.Resources.InboxFolderName;
                                    string strSpecF_Outbox = ArchiveMigratorHelper.Properties.Resources.OutboxFolderName;
                                    string strSpecF_Drafts = ArchiveMigratorHelper.Properties.Resources.DraftsFolderName;
                                    string strSpecF_SentItems = ArchiveMigratorHelper.Properties.Resources.SentItemsFolderName;
                                    string strSpecF_Calendar = ArchiveMigratorHelper.Properties.Resources.rptCalendar;
                                    string strSpecF_Contacts = ArchiveMigratorHelper.Properties.Resources.rptContacts;

                                    // When cbChangeSplFolder is checked, GetSplFolderNames may
                                    // replace these defaults through ref before any matching is
                                    // done.
                                    if (cbChangeSplFolder.Checked)
                                    {
                                        GetSplFolderNames(ref strSpecF_DeletedItems, ref strSpecF_Inbox, ref strSpecF_Outbox, ref strSpecF_Drafts, ref strSpecF_SentItems, ref strSpecF_Calendar, ref strSpecF_Contacts);
                                    }

                                    try
                                    {
                                        // The path before any free-busy trimming. The suffix tests
                                        // of the well-known-folder mapping read strTemp, so
                                        // trimming strLoc does not change which folder is chosen.
                                        string strTemp = strLoc;
                                        // Despite its name, blNotFound ends true only when the
                                        // free-busy branch ran to its end. While false, the
                                        // well-known-folder mapping below runs.
                                        bool blNotFound = false;

                                        if (blFreeBusy)
                                        {
                                            try
                                            {
                                                // Exactly 8 characters are dropped from both
                                                // strings, which hold the same text here. A
                                                // 20-character strLoc keeps its last 12. Eight
                                                // characters or fewer end the file with continue.
                                                if (strLoc.IndexOf(ArchiveMigratorHelper.Properties.Resources.rptFreebusy, 0, StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    if (strLoc.Length > 8)
                                                    {
                                                        strLoc = strLoc.Remove(0, 8);
                                                        strRelativePath = strRelativePath.Remove(0, 8);
                                                    }
                                                    else
                                                    {
                                                        // This continue leaves the file without a folder or
                                                        // an upload and goes to the next file.
                                                        continue;
                                                    }
                                                }

                                                blNotFound = true;
                                                // The free-busy root is fetched by the
                                                // FreeBusyRootFolder resource. Any failure from here
                                                // on sends control to the catch, which falls back to
                                                // the standard mapping.
                                                exFolderInfofreeBusy = Client.GetFolderInfo(ArchiveMigratorHelper.Properties.Resources.FreeBusyRootFolder);

                                                if (!blAppointment && !blContact && !blNotes && !blTask)
                                                {
                                                    // Backslashes are swapped for ForwardSlash, so that
                                                    // with UseSlashAsFolderSeparator on, each path level
                                                    // is read as a separate folder.
                                                    string strFolder = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    try
                                                    {
                                                        Client.FolderExists(exFolderInfofreeBusy.Uri, strFolder, out subFolderInfo);
                                                        if (subFolderInfo == null)
                                                        {
                                                            subFolderInfo = Client.CreateFolder(exFolderInfofreeBusy.Uri, strFolder);
                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                        // If the lookup or create fails, the
                                                        // strDefaultFolder folder under the same parent is
                                                        // used or created. A failure here goes to the outer
                                                        // catch.
                                                        Client.FolderExists(exFolderInfofreeBusy.Uri, strDefaultFolder, out subFolderInfo);
                                                        if (subFolderInfo == null)
                                                            subFolderInfo = Client.CreateFolder(exFolderInfofreeBusy.Uri, strDefaultFolder);
                                                    }
                                                }
                                                else
                                                {
                                                    if ((blContact))
                                                    {
                                                        string strContact = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                        try
                                                        {
                                                            Client.FolderExists(exFolderInfofreeBusy.Uri, strContact, out subFolderInfo);
                                                            if (subFolderInfo == null)
                                                            {
                                                                // The separator is turned off only for the typed
                                                                // create, so the whole path becomes one folder name,
                                                                // and is turned on again right after. Client is
                                                                // shared, so the setting carries over to later
                                                                // calls.
                                                                Client.UseSlashAsFolderSeparator = false;
                                                                subFolderInfo = Client.CreateFolder(exFolderInfofreeBusy.Uri, strContact, ExchangeFolderType.Contacts);
                                                                Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            // If a create threw, the line that turns the
                                                            // separator back on was skipped. It is set to true
                                                            // before the fallback lookup.
                                                            Client.UseSlashAsFolderSeparator = true;
                                                            Client.FolderExists(exFolderInfofreeBusy.Uri, strDefaultFolder, out subFolderInfo);
                                                            if (subFolderInfo == null)
                                                            {
                                                                Client.UseSlashAsFolderSeparator = false;
                                                                subFolderInfo = Client.CreateFolder(exFolderInfofreeBusy.Uri, strDefaultFolder, ExchangeFolderType.Contacts);
                                                                Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                    }
                                                    else if ((blAppointment))
                                                    {
                                                        string strAppointment = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                        try
                                                        {
                                                            Client.FolderExists(exFolderInfofreeBusy.Uri, strAppointment, out subFolderInfo);
                                                            if (subFolderInfo == null)
                                                            {
                                                                Client.UseSlashAsFolderSeparator = false;
                                                                subFolderInfo = Client.CreateFolder(exFolderInfofreeBusy.Uri, strAppointment, ExchangeFolderType.Calendar);
                                                                Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            Client.UseSlashAsFolderSeparator = true;
                                                            Client.FolderExists(exFolderInfofreeBusy.Uri, strDefaultFolder, out subFolderInfo);
                                                            if (subFolderInfo == null)
                                                            {
                                                                Client.UseSlashAsFolderSeparator = false;
                                                                subFolderInfo = Client.CreateFolder(exFolderInfofreeBusy.Uri, strDefaultFolder, ExchangeFolderType.Calendar);
                                                                Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                    }
                                                    else if ((blNotes))
                                                    {
                                                        string strNote = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                        try
                                                        {
                                                            Client.FolderExists(exFolderInfofreeBusy.Uri, strNote, out subFolderInfo);
                                                            if (subFolderInfo == null)
                                                            {
                                                                Client.UseSlashAsFolderSeparator = false;
                                                                // Note folders are created with
                                                                // ExchangeFolderType.Inbox in this branch and the
                                                                // matching ones below.
                                                                subFolderInfo = Client.CreateFolder(exFolderInfofreeBusy.Uri, strNote, ExchangeFolderType.Inbox);
                                                                Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            Client.UseSlashAsFolderSeparator = true;
                                                            Client.FolderExists(exFolderInfofreeBusy.Uri, strDefaultFolder, out subFolderInfo);
                                                            if (subFolderInfo == null)
                                                            {
                                                                Client.UseSlashAsFolderSeparator = false;
                                                                subFolderInfo = Client.CreateFolder(exFolderInfofreeBusy.Uri, strDefaultFolder, ExchangeFolderType.Inbox);
                                                                Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                    }
                                                    else if ((blTask))
                                                    {
                                                        string strTask = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                        try
                                                        {
                                                            Client.FolderExists(exFolderInfofreeBusy.Uri, strTask, out subFolderInfo);
                                                            if (subFolderInfo == null)
                                                            {
                                                                Client.UseSlashAsFolderSeparator = false;
                                                                subFolderInfo = Client.CreateFolder(exFolderInfofreeBusy.Uri, strTask, ExchangeFolderType.Tasks);
                                                                Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            Client.UseSlashAsFolderSeparator = true;
                                                            Client.FolderExists(exFolderInfofreeBusy.Uri, strDefaultFolder, out subFolderInfo);
                                                            if (subFolderInfo == null)
                                                            {
                                                                Client.UseSlashAsFolderSeparator = false;
                                                                subFolderInfo = Client.CreateFolder(exFolderInfofreeBusy.Uri, strDefaultFolder, ExchangeFolderType.Tasks);
                                                                Client.UseSlashAsFolderSeparator = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                                // Restores the separator that a failed create may
                                                // have left off. Clearing blNotFound makes the
                                                // well-known-folder mapping run for this file.
                                                Client.UseSlashAsFolderSeparator = true;
                                                blNotFound = false;
                                            }
                                        }

                                        // Runs when the file was not free-busy or its free-busy
                                        // handling failed. The checks go from exact folder
                                        // suffixes to path markers to the plain root.
                                        if (!blNotFound)
                                        {
                                            // The first matching suffix on the lowercased strTemp
                                            // wins: notes, tasks, inbox, deleted items, drafts,
                                            // sent items (or rptNotesType1), outbox, journal, junk
                                            // mail, calendar unless rptChatHistory also matches,
                                            // then contacts unless rptMailbox also matches. These
                                            // folders are fetched, never created.
                                            if (strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptNotes))
                                                subFolderInfo = Client.GetFolderInfo(mailboxRootInfo.NotesUri);
                                            else if (strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptTasks))
                                                subFolderInfo = Client.GetFolderInfo(mailboxRootInfo.TasksUri);
                                            else if (strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.InboxFolderName))
                                                subFolderInfo = Client.GetFolderInfo(mailboxRootInfo.InboxUri);
                                            else if (strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.DeletedItemsFolderName))
                                                subFolderInfo = Client.GetFolderInfo(mailboxRootInfo.DeletedItemsUri);
                                            else if (strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.DraftsFolderName))
                                                subFolderInfo = Client.GetFolderInfo(mailboxRootInfo.DraftsUri);
                                            else if (strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.SentItemsFolderName) || strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptNotesType1))
                                                subFolderInfo = Client.GetFolderInfo(mailboxRootInfo.SentItemsUri);
                                            else if (strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.OutboxFolderName))
                                                subFolderInfo = Client.GetFolderInfo(mailboxRootInfo.OutboxUri);
                                            else if (strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptJournal))
                                                subFolderInfo = Client.GetFolderInfo(mailboxRootInfo.JournalUri);
                                            else if (strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptJunkMail))
                                                subFolderInfo = Client.GetFolderInfo(mailboxRootInfo.JunkeMailsUri);
                                            else if (strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptCalendar) && (!(strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptChatHistory))))
                                                subFolderInfo = Client.GetFolderInfo(mailboxRootInfo.CalendarUri);
                                            else if (strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptContacts) && (!(strTemp.ToLower().EndsWith(ArchiveMigratorHelper.Properties.Resources.rptMailbox))))
                                                subFolderInfo = Client.GetFolderInfo(mailboxRootInfo.ContactsUri);
                                            else
                                            {
                                                // No suffix matched, so path markers are tested in
                                                // order and the first marker found picks the parent.
                                                // RootFolderPrefix counts only at index 0. The later
                                                // markers may appear anywhere.
                                                if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.RootFolderPrefix, StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    int nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.RootFolderPrefixPath, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        // Removes 8 characters at the marker's position. If
                                                        // RootFolderPrefixPath is at index 0 of a
                                                        // 20-character path, 12 characters remain.
                                                        strRelativePath = strRelativePath.Remove(nFound, 8);
                                                    }

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    // The parent is the MsgFolderRoot resource itself,
                                                    // not a URI from mailboxRootInfo.
                                                    Client.FolderExists(ArchiveMigratorHelper.Properties.Resources.MsgFolderRoot, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                        subFolderInfo = Client.CreateFolder(ArchiveMigratorHelper.Properties.Resources.MsgFolderRoot, strFolderName);
                                                }
                                                else if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IPMNote, StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IPMNotePath, StringComparison.OrdinalIgnoreCase);

                                                    if (nFound != -1)
                                                    {
                                                        // Removes 6 characters at the first IPMNotePath
                                                        // match, found without regard to case. The
                                                        // case-sensitive Replace below then removes any
                                                        // further exact matches.
                                                        strRelativePath = strRelativePath.Remove(nFound, 6);
                                                    }

                                                    strRelativePath = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.IPMNotePath, "");

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    // The remaining path is looked up and, if missing,
                                                    // created under the mailbox's Notes folder with
                                                    // slash separation on.
                                                    Client.FolderExists(mailboxRootInfo.NotesUri, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                        subFolderInfo = Client.CreateFolder(mailboxRootInfo.NotesUri, strFolderName);
                                                }
                                                else if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IPMTasks, StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IPMTasksPath, StringComparison.OrdinalIgnoreCase);

                                                    if (nFound != -1)
                                                    {
                                                        // Same two-step removal as for notes, with 6
                                                        // characters at the first IPMTasksPath match, then
                                                        // placement under TasksUri.
                                                        strRelativePath = strRelativePath.Remove(nFound, 6);
                                                    }

                                                    strRelativePath = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.IPMTasksPath, "");

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    Client.FolderExists(mailboxRootInfo.TasksUri, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                        subFolderInfo = Client.CreateFolder(mailboxRootInfo.TasksUri, strFolderName);
                                                }
                                                else if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IpmInbox, StringComparison.OrdinalIgnoreCase) != -1
                                                    || strRelativePath.IndexOf(strSpecF_Inbox + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    // The configured inbox name plus one more character
                                                    // is removed first, so a name of length 5 drops 6
                                                    // characters. Then 6 characters go at the first
                                                    // IpmInbox match, and IpmInboxPath is removed
                                                    // wherever it remains.
                                                    int nFound = strRelativePath.IndexOf(strSpecF_Inbox + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, strSpecF_Inbox.Length + 1);
                                                    }

                                                    nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IpmInbox, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, 6);
                                                    }

                                                    strRelativePath = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.IpmInboxPath, "");

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    Client.FolderExists(mailboxRootInfo.InboxUri, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                        subFolderInfo = Client.CreateFolder(mailboxRootInfo.InboxUri, strFolderName);
                                                }
                                                else if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.DeletedItem, StringComparison.OrdinalIgnoreCase) != -1
                                                    || strRelativePath.IndexOf(strSpecF_DeletedItems + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    // Deleted Items follows the inbox pattern: the
                                                    // configured name plus one character, then 14
                                                    // characters at DeletedItem, then a replace of
                                                    // DeletedItemPath.
                                                    int nFound = strRelativePath.IndexOf(strSpecF_DeletedItems + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, strSpecF_DeletedItems.Length + 1);
                                                    }

                                                    nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.DeletedItem, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, 14);
                                                    }

                                                    strRelativePath = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.DeletedItemPath, "");

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    Client.FolderExists(mailboxRootInfo.DeletedItemsUri, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                        subFolderInfo = Client.CreateFolder(mailboxRootInfo.DeletedItemsUri, strFolderName);
                                                }
                                                else if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IpmDrafts, StringComparison.OrdinalIgnoreCase) != -1
                                                    || strRelativePath.IndexOf(strSpecF_Drafts + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    // Drafts follows the same pattern, with 7 characters
                                                    // removed at the IpmDrafts match.
                                                    int nFound = strRelativePath.IndexOf(strSpecF_Drafts + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, strSpecF_Drafts.Length + 1);
                                                    }

                                                    nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IpmDrafts, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, 7);
                                                    }

                                                    strRelativePath = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.IpmDraftsPath, "");

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    Client.FolderExists(mailboxRootInfo.DraftsUri, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                        subFolderInfo = Client.CreateFolder(mailboxRootInfo.DraftsUri, strFolderName);
                                                }
                                                else if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.SentItems, StringComparison.OrdinalIgnoreCase) != -1
                                                    || strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.SentItemsShort, StringComparison.OrdinalIgnoreCase) != -1
                                                    || strRelativePath.IndexOf(strSpecF_SentItems + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    // Sent Items accepts three markers and removes each
                                                    // in turn: the configured name plus one character,
                                                    // 11 characters at SentItems, 5 at SentItemsShort,
                                                    // and finally any SentItemsPath.
                                                    int nFound = strRelativePath.IndexOf(strSpecF_SentItems + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, strSpecF_SentItems.Length + 1);
                                                    }

                                                    nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.SentItems, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, 11);
                                                    }

                                                    nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.SentItemsShort, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, 5);
                                                    }

                                                    strRelativePath = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.SentItemsPath, "");

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    Client.FolderExists(mailboxRootInfo.SentItemsUri, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                        subFolderInfo = Client.CreateFolder(mailboxRootInfo.SentItemsUri, strFolderName);
                                                }
                                                else if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IpmOutbox, StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    // Outbox, and the journal and junk-mail branches
                                                    // after it, remove a fixed number of characters at
                                                    // their marker (7, 8 and 12). Each then replaces its
                                                    // path resource and places the folder under the
                                                    // matching URI.
                                                    int nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IpmOutbox, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, 7);
                                                    }

                                                    strRelativePath = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.IpmOutboxPath, "");

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    Client.FolderExists(mailboxRootInfo.OutboxUri, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                        subFolderInfo = Client.CreateFolder(mailboxRootInfo.OutboxUri, strFolderName);
                                                }
                                                else if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IpmJournal, StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IpmJournal, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, 8);
                                                    }

                                                    strRelativePath = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.IpmJournalPath, "");

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    Client.FolderExists(mailboxRootInfo.JournalUri, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                        subFolderInfo = Client.CreateFolder(mailboxRootInfo.JournalUri, strFolderName);
                                                }
                                                else if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.JunkMail, StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    int nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.JunkMail, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, 12);
                                                    }

                                                    strRelativePath = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.JunkMailPath, "");

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    Client.FolderExists(mailboxRootInfo.JunkeMailsUri, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                        subFolderInfo = Client.CreateFolder(mailboxRootInfo.JunkeMailsUri, strFolderName);
                                                }
                                                else if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IpmAppointment, StringComparison.OrdinalIgnoreCase) != -1
                                                    || strRelativePath.IndexOf(strSpecF_Calendar + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    // Calendar uses the configured name plus one
                                                    // character and 9 characters at IpmAppointment.
                                                    int nFound = strRelativePath.IndexOf(strSpecF_Calendar + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, strSpecF_Calendar.Length + 1);
                                                    }

                                                    nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IpmAppointment, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, 9);
                                                    }

                                                    strRelativePath = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.IpmAppointmentPath, "");

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    Client.FolderExists(mailboxRootInfo.CalendarUri, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                    {
                                                        // Calendar and contact folders are created with
                                                        // their folder type and the separator off, so the
                                                        // remaining path becomes one folder name.
                                                        Client.UseSlashAsFolderSeparator = false;
                                                        subFolderInfo = Client.CreateFolder(mailboxRootInfo.CalendarUri, strFolderName, ExchangeFolderType.Calendar);
                                                        Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                                else if (strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IPMContact, StringComparison.OrdinalIgnoreCase) != -1
                                                    || strRelativePath.IndexOf(strSpecF_Contacts + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase) != -1)
                                                {
                                                    // Same pattern for contacts: the configured name
                                                    // plus one character, then 9 characters at
                                                    // IPMContact, with a typed create under ContactsUri.
                                                    int nFound = strRelativePath.IndexOf(strSpecF_Contacts + ArchiveMigratorHelper.Properties.Resources.BackSlash, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, strSpecF_Contacts.Length + 1);
                                                    }

                                                    nFound = strRelativePath.IndexOf(ArchiveMigratorHelper.Properties.Resources.IPMContact, StringComparison.OrdinalIgnoreCase);
                                                    if (nFound != -1)
                                                    {
                                                        strRelativePath = strRelativePath.Remove(nFound, 9);
                                                    }

                                                    strRelativePath = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.IPMContactPath, "");

                                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                    Client.FolderExists(mailboxRootInfo.ContactsUri, strFolderName, out subFolderInfo);
                                                    if (subFolderInfo == null)
                                                    {
                                                        Client.UseSlashAsFolderSeparator = false;
                                                        subFolderInfo = Client.CreateFolder(mailboxRootInfo.ContactsUri, strFolderName, ExchangeFolderType.Contacts);
                                                        Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // No marker matched. Mail goes to a folder of the
                                                    // same path under the mailbox root. If that fails,
                                                    // strDefaultFolder is used.
                                                    if (!blAppointment && !blContact && !blNotes && !blTask)
                                                    {
                                                        string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                        try
                                                        {
                                                            Client.FolderExists(mailboxRootInfo.RootUri, strFolderName, out subFolderInfo);
                                                            if (subFolderInfo == null)
                                                                subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strFolderName);
                                                        }
                                                        catch
                                                        {
                                                            Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out subFolderInfo);
                                                            if (subFolderInfo == null)
                                                                subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Typed items with no marker also go under the
                                                        // mailbox root, each as its own folder type, with
                                                        // strDefaultFolder as the fallback when the first
                                                        // lookup or create throws.
                                                        if ((blContact))
                                                        {
                                                            string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                            try
                                                            {
                                                                Client.FolderExists(mailboxRootInfo.RootUri, strFolderName, out subFolderInfo);
                                                                if (subFolderInfo == null)
                                                                {
                                                                    Client.UseSlashAsFolderSeparator = false;
                                                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strFolderName, ExchangeFolderType.Contacts);
                                                                    Client.UseSlashAsFolderSeparator = true;
                                                                }
                                                            }
                                                            catch
                                                            {
                                                                Client.UseSlashAsFolderSeparator = true;
                                                                Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out subFolderInfo);
                                                                if (subFolderInfo == null)
                                                                {
                                                                    Client.UseSlashAsFolderSeparator = false;
                                                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder, ExchangeFolderType.Contacts);
                                                                    Client.UseSlashAsFolderSeparator = true;
                                                                }
                                                            }
                                                        }
                                                        else if ((blAppointment))
                                                        {
                                                            string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                            try
                                                            {
                                                                Client.FolderExists(mailboxRootInfo.RootUri, strFolderName, out subFolderInfo);
                                                                if (subFolderInfo == null)
                                                                {
                                                                    Client.UseSlashAsFolderSeparator = false;
                                                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strFolderName, ExchangeFolderType.Calendar);
                                                                    Client.UseSlashAsFolderSeparator = true;
                                                                }
                                                            }
                                                            catch
                                                            {
                                                                Client.UseSlashAsFolderSeparator = true;
                                                                Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out subFolderInfo);
                                                                if (subFolderInfo == null)
                                                                {
                                                                    Client.UseSlashAsFolderSeparator = false;
                                                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder, ExchangeFolderType.Calendar);
                                                                    Client.UseSlashAsFolderSeparator = true;
                                                                }
                                                            }
                                                        }
                                                        else if ((blNotes))
                                                        {
                                                            string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                            try
                                                            {
                                                                Client.FolderExists(mailboxRootInfo.RootUri, strFolderName, out subFolderInfo);
                                                                if (subFolderInfo == null)
                                                                {
                                                                    Client.UseSlashAsFolderSeparator = false;
                                                                    // Notes again take ExchangeFolderType.Inbox, as in
                                                                    // the free-busy branch.
                                                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strFolderName, ExchangeFolderType.Inbox);
                                                                    Client.UseSlashAsFolderSeparator = true;
                                                                }
                                                            }
                                                            catch
                                                            {
                                                                Client.UseSlashAsFolderSeparator = true;
                                                                Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out subFolderInfo);
                                                                if (subFolderInfo == null)
                                                                {
                                                                    Client.UseSlashAsFolderSeparator = false;
                                                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder, ExchangeFolderType.Inbox);
                                                                    Client.UseSlashAsFolderSeparator = true;
                                                                }
                                                            }
                                                        }
                                                        else if ((blTask))
                                                        {
                                                            string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                                            try
                                                            {
                                                                Client.FolderExists(mailboxRootInfo.RootUri, strFolderName, out subFolderInfo);
                                                                if (subFolderInfo == null)
                                                                {
                                                                    Client.UseSlashAsFolderSeparator = false;
                                                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strFolderName, ExchangeFolderType.Tasks);
                                                                    Client.UseSlashAsFolderSeparator = true;
                                                                }
                                                            }
                                                            catch
                                                            {
                                                                Client.UseSlashAsFolderSeparator = true;
                                                                Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out subFolderInfo);
                                                                if (subFolderInfo == null)
                                                                {
                                                                    Client.UseSlashAsFolderSeparator = false;
                                                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder, ExchangeFolderType.Tasks);
                                                                    Client.UseSlashAsFolderSeparator = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // A failure anywhere in the mapping leaves subFolderInfo
                                        // as it stood, possibly null after a FolderExists call.
                                        // The separator is restored so later files start with it
                                        // on.
                                        Client.UseSlashAsFolderSeparator = true;
                                    }
                                }
                                else
                                {
                                    // Merge mode for untyped files with blSkip false. The
                                    // unstripped path goes under the mailbox root, and
                                    // strDefaultFolder is the fallback if it cannot be made.
                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                    try
                                    {
                                        Client.FolderExists(mailboxRootInfo.RootUri, strFolderName, out subFolderInfo);
                                        if (subFolderInfo == null)
                                            subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strFolderName);
                                    }
                                    catch
                                    {
                                        // This fallback runs outside the try, so its own failure
                                        // goes to the merge-mode catch above.
                                        Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out subFolderInfo);
                                        if (subFolderInfo == null)
                                            subFolderInfo = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder);
                                    }
                                }
                            }
                            else
                            {
                                // Custom-folder mode. Typed items go under their standard folder,
                                // with the upload root prepended to the path. Slash splitting is
                                // off, so the whole string becomes one folder name; the catch below
                                // turns it back on when a create fails.
                                if ((blContact))
                                {
                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                    // The folder name carries the upload root in front, for
                                    // example root + ForwardSlash + Work. With the separator off
                                    // it is created as one typed folder under ContactsUri.
                                    string strUploadFolderPath = strMessageUploadRoot + ArchiveMigratorHelper.Properties.Resources.ForwardSlash + strFolderName;
                                    Client.UseSlashAsFolderSeparator = false;
                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.ContactsUri, strUploadFolderPath, ExchangeFolderType.Contacts);
                                    Client.UseSlashAsFolderSeparator = true;
                                }
                                else if ((blAppointment))
                                {
                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                    string strUploadFolderPath = strMessageUploadRoot + ArchiveMigratorHelper.Properties.Resources.ForwardSlash + strFolderName;
                                    Client.UseSlashAsFolderSeparator = false;
                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.CalendarUri, strUploadFolderPath, ExchangeFolderType.Calendar);
                                    Client.UseSlashAsFolderSeparator = true;
                                }
                                else if ((blNotes))
                                {
                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                    string strUploadFolderPath = strMessageUploadRoot + ArchiveMigratorHelper.Properties.Resources.ForwardSlash + strFolderName;
                                    Client.UseSlashAsFolderSeparator = false;
                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.NotesUri, strUploadFolderPath, ExchangeFolderType.Inbox);
                                    Client.UseSlashAsFolderSeparator = true;
                                }
                                else if ((blTask))
                                {
                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                    string strUploadFolderPath = strMessageUploadRoot + ArchiveMigratorHelper.Properties.Resources.ForwardSlash + strFolderName;
                                    Client.UseSlashAsFolderSeparator = false;
                                    subFolderInfo = Client.CreateFolder(mailboxRootInfo.TasksUri, strUploadFolderPath, ExchangeFolderType.Tasks);
                                    Client.UseSlashAsFolderSeparator = true;
                                }
                                else
                                {
                                    // Mail in custom-folder mode is created under the same parent
                                    // used for the upload root in the setup, with the separator
                                    // on, so each slash-separated level is created as a folder.
                                    string strFolderName = strRelativePath.Replace(ArchiveMigratorHelper.Properties.Resources.BackSlash, ArchiveMigratorHelper.Properties.Resources.ForwardSlash);
                                    string strUploadFolderPath = strMessageUploadRoot + ArchiveMigratorHelper.Properties.Resources.ForwardSlash + strFolderName;
                                    string strParentFolder = string.Empty;

                                    if (rbUnderMailboxRoot.Checked)
                                    {
                                        strParentFolder = mailboxRootInfo.RootUri;
                                    }
                                    else
                                    {
                                        strParentFolder = ArchiveMigratorHelper.Properties.Resources.MsgFolderRoot;
                                    }

                                    // No FolderExists check comes first here. If CreateFolder
                                    // throws, the catch below runs and subFolderInfo keeps the
                                    // empty object it started with.
                                    subFolderInfo = Client.CreateFolder(strParentFolder, strUploadFolderPath);
                                }
                            }
                        }
                        catch
                        {
                            // Outside the try, so ReadFolderStructure below runs for this file
                            // even when every folder step failed.
                            Client.UseSlashAsFolderSeparator = true;

                        }

                        // Hands over the file path, the possibly stripped or trimmed strLoc and
                        // the resolved folder. This is the only upload call. Whatever it throws is
                        // caught just below and the loop moves on.
                        ReadFolderStructure(nIndex, 23, null, null, null, strLoc, srcMboxFiles[nIndex], ArchiveMigratorHelper.Properties.Resources.Spoiler, null, null, null, subFolderInfo);
                    }
                    catch
                    {
                    }
                }

                string strShowDets;

                // The closing message depends only on blStopRequested, so an Abort and a stop
                // request both report a stopped run.
                if (blStopRequested)
                    strShowDets = ArchiveMigratorHelper.Properties.Resources.Stopped;
                else
                    strShowDets = ArchiveMigratorHelper.Properties.Resources.Report3;

                // The text box is read again here, so the reported location leaves out the source
                // folder name that was added to the upload root.
                string strLocationName = txtUploadFolderName.Text.Trim();

                // Merge mode writes into the mailbox's own folders, so no upload location is
                // named.
                if (chkMergeIntoStandardFolders.Checked)
                    strLocationName = string.Empty;

                strShowDets += ArchiveMigratorHelper.Properties.Resources.Location + strLocationName;
                try
                {
                    // Logging is wrapped, so a log failure does not stop the report and the
                    // dialogs that follow.
                    AppendLogLine(ArchiveMigratorHelper.Properties.Resources.ReportingSummary + strLocationName);

                    if (blStopRequested)
                        AppendLogLine(ArchiveMigratorHelper.Properties.Resources.ReportStopped);
                    else
                        AppendLogLine(ArchiveMigratorHelper.Properties.Resources.ReportCompleted);
                }
                catch { }

                // The report is written before the dialog is shown, so it is already complete when
                // the user sees the summary.
                WriteRunReport();

                TopMostMessageBox.Show(strShowDets, messageBoxCaption);

                // A second dialog appears only when blShowTrialMessage is set. blFullTrialSaving
                // chooses between its two texts.
                if (blShowTrialMessage)
                {
                    if (blFullTrialSaving)
                        strShowDets = ArchiveMigratorHelper.Properties.Resources.Report1;
                    else
                        strShowDets = ArchiveMigratorHelper.Properties.Resources.Report2;

                    TopMostMessageBox.Show(strShowDets, messageBoxCaption);
                }

                // The report path is built from strInstallationPath and HTMLReportPath. It is
                // opened only if that file exists.
                string strReportXMLLocation = strInstallationPath + ArchiveMigratorHelper.Properties.Resources.HTMLReportPath;

                if (System.IO.File.Exists(strReportXMLLocation))
                {
                    // Opens the report by starting the program named by the IExplorer resource,
                    // with the report path as its argument.
                    Process.Start(ArchiveMigratorHelper.Properties.Resources.IExplorer, strReportXMLLocation);

                }

            }
            catch (Exception ex)
            {
                // A failure during setup or the summary shows only the exception text. The summary
                // and trial dialogs and the report opening are skipped.
                System.Windows.Forms.MessageBox.Show(ex.Message);

                // The run report is still written, so a run that failed partway keeps a record of
                // what finished.
                WriteRunReport();

            }
        }
    }
}
