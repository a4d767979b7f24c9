/*
 * Writes the source paths in srcMboxFiles into Aspose.Email PST stores, either into one store or
 * into one store for each backup set found in the paths. For each source path, the method picks or
 * creates a destination folder. It then builds the folder chain named by the rest of the path,
 * choosing folder types from file extensions and from CheckFileRawLevel flags, and hands the
 * source and that folder to ReadFolderStructure. Form state such as pstStore, strPstFilePath,
 * blStopRequested and the option controls is read and written along the way. Afterwards the store
 * is disposed, a status is shown, and the output folder and Configuration.ini are opened if they
 * exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Builds the PST output for every entry in srcMboxFiles. With the per-backup option
        /// (chkPstPerBackup) unchecked, one store is written at the path typed in
        /// txtOutputPath. With it checked, a directory is created at that path
        /// and each backup set found in the source paths gets its own ".bak.pst" store inside it.
        /// Any exception escaping the loop is shown in a message box, and source resources are
        /// still released.
        /// </summary>
        private void SaveMailFilesToPST()
        {
            // The outer try catches errors that escape the per-file handling below, such as
            // failing to create the single store or the output directory.
            try
            {
                // This is the index in each source path where the part to mirror as folders begins
                // (the separator before it). In single-store mode it is fixed to the source
                // directory length. In per-backup mode it is recomputed for every file.
                int intBasePathLength = -1;
                // This is the backup name whose store is currently open. When a file yields a
                // different name, the open store is closed and a new one is created.
                string strOldSubName = string.Empty;
                string mbxFileSaveSubName = string.Empty;
                string bis;
                string strOutputLocation;
                int lastSlshPos;
                string strFolderToOpen;
                // In single-store mode the store is created once, before the loop, and every file
                // is written into it.
                if (chkPstPerBackup.Checked == false)
                {
                    strPstFilePath = txtOutputPath.Text;
                    strPstFilePathCopy = strPstFilePath;
                    strPstDisplayName = savePstDialog.FileName;
                    pstStore = PersonalStorage.Create(txtOutputPath.Text.Trim(), FileFormatVersion.Unicode);
                    pstStore.Store.ChangeDisplayName(strPstDisplayName);
                    // With base length equal to the source directory length, each file's folders
                    // are mirrored relative to the source directory. For example, "C:\src\A\B"
                    // gives "A\B".
                    intBasePathLength = strSourceDirectory.Length;
                }
                else
                {
                    // In per-backup mode the typed path becomes a directory. No store exists yet;
                    // one is opened inside the loop when the first backup name is found.
                    System.IO.Directory.CreateDirectory(txtOutputPath.Text.Trim());
                }

                // Once cleared by the fallback further down, this stays false, so every later file
                // skips backup detection and goes into the fallback store.
                bool blIsValidBackUp = true;
                bool blIsFullPath = false;
                // Set when a source file fails outside ReadFolderStructure; the result then says so.
                bool blFileFailed = false;

                // Each iteration handles one source path. Its own try/catch logs a failing path
                // and moves on to the next one.
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        // Cancellation is checked only between files. The store open at that point
                        // is still disposed after the loop.
                        if (blStopRequested == true)
                            break;

                        // These are reset per file. blIsFullPath tells the folder step below to
                        // start from the store root instead of a folder named after the source
                        // directory.
                        blIsFullPath = false;
                        string strTempPath = string.Empty;
                        int slashPos;

                        if ((chkPstPerBackup.Checked == true) && (blIsValidBackUp))
                        {
                            // This defaults to the source directory. It is moved further along
                            // only when a backup segment is followed by another separator.
                            intBasePathLength = strSourceDirectory.Length;
                            bool blOutlookFilesFound = false;
                            int backUpStartIndex = -1;
                            // When the first level under the source is the user, the segment right
                            // after the source directory is the backup name.
                            if (blFirstLevelIsUser == true)
                            {
                                // Worked example: the source is "C:\src" (length 6) and the file
                                // is "C:\src\User1\Mail\Inbox". The first separator at or after 6
                                // is at 6, and the next one is at 12. The base becomes 12, the
                                // start becomes 7, the name read below is "User1", and the
                                // relative part is "Mail\Inbox".
                                backUpStartIndex = srcMboxFiles[i].IndexOf(@"\", strSourceDirectory.Length, StringComparison.CurrentCultureIgnoreCase);
                                int backUpEndIndex = srcMboxFiles[i].IndexOf(@"\", backUpStartIndex + 1, StringComparison.CurrentCultureIgnoreCase);
                                if (backUpEndIndex != -1)
                                {
                                    blIsFullPath = true;
                                    intBasePathLength = backUpEndIndex;
                                }
                                // Moves the start past the separator, onto the first character of
                                // the backup name.
                                if (backUpStartIndex != -1)
                                    backUpStartIndex++;
                            }
                            else
                            {
                                // The marker is searched from index 0, so a match anywhere in the
                                // path counts, including inside the source directory itself.
                                backUpStartIndex = srcMboxFiles[i].IndexOf("Outlook files", 0, StringComparison.CurrentCultureIgnoreCase);
                                if (backUpStartIndex != -1)
                                {
                                    // Moves the start to the separator that follows "Outlook
                                    // files". The name is read after it in the branch flagged by
                                    // blOutlookFilesFound.
                                    backUpStartIndex = srcMboxFiles[i].IndexOf(@"\", backUpStartIndex, StringComparison.CurrentCultureIgnoreCase);
                                }
                                if (backUpStartIndex == -1)
                                {
                                    // With neither marker, the segment right after the source
                                    // directory is taken as the backup name. blIsFullPath stays
                                    // false there, so the base remains the source directory.
                                    backUpStartIndex = srcMboxFiles[i].IndexOf("Ost files", 0, StringComparison.CurrentCultureIgnoreCase);
                                    if (backUpStartIndex == -1)
                                        backUpStartIndex = srcMboxFiles[i].IndexOf(@"\", strSourceDirectory.Length, StringComparison.CurrentCultureIgnoreCase);
                                    else
                                    {
                                        // After "Ost files", the start is the separator following
                                        // the marker. If another separator follows the next
                                        // segment, that segment becomes the base end and the store
                                        // root is used.
                                        backUpStartIndex = srcMboxFiles[i].IndexOf(@"\", backUpStartIndex, StringComparison.CurrentCultureIgnoreCase);
                                        if (backUpStartIndex != -1)
                                        {
                                            int backUpEndIndex = srcMboxFiles[i].IndexOf(@"\", backUpStartIndex + 1, StringComparison.CurrentCultureIgnoreCase);
                                            if (backUpEndIndex != -1)
                                            {
                                                blIsFullPath = true;
                                                intBasePathLength = backUpEndIndex;
                                            }
                                        }
                                    }
                                    if (backUpStartIndex != -1)
                                        backUpStartIndex++;
                                    else
                                    {
                                        // Without a usable separator there is no backup name. The
                                        // method then falls back to the single store for this file
                                        // and all later ones. The output path is the directory made
                                        // above, so the store is named after it, inside it; a backup
                                        // store already open is closed first.
                                        blIsValidBackUp = false;

                                        if (pstStore != null)
                                            pstStore.Dispose();
                                        string strOutput = txtOutputPath.Text.Trim();
                                        // The fallback store is named after the last segment of
                                        // the output directory and placed inside it. For example,
                                        // "C:\out\Backups" gives "C:\out\Backups\Backups.pst".
                                        // With no backslash, LastIndexOf gives -1, so the whole
                                        // text is used.
                                        pstStore = PersonalStorage.Create(strOutput + @"\" + strOutput.Substring(strOutput.LastIndexOf('\\') + 1) + ".pst", FileFormatVersion.Unicode);
                                        pstStore.Store.ChangeDisplayName(savePstDialog.FileName);
                                        // Going back to the source directory as the base makes
                                        // this file's folders mirror the full relative path, as in
                                        // single-store mode.
                                        intBasePathLength = strSourceDirectory.Length;
                                    }

                                }
                                else
                                    blOutlookFilesFound = true;

                            }
                            // The start points at the first character of the name, except in the
                            // "Outlook files" case, where it is still on the separator.
                            if (backUpStartIndex != -1)
                            {
                                if (!blOutlookFilesFound)
                                {
                                    // The name runs up to the next separator. For example, from
                                    // index 7 in "C:\src\User1\Mail" the next separator is at 12,
                                    // giving "User1".
                                    var backUpEndIndex = srcMboxFiles[i].IndexOf(@"\", backUpStartIndex);
                                    if (backUpEndIndex != -1)
                                    {
                                        mbxFileSaveSubName = srcMboxFiles[i].Substring(backUpStartIndex, backUpEndIndex - backUpStartIndex);
                                    }
                                    else
                                    {
                                        // With no further separator, the name runs to the end of
                                        // the path, so the last segment itself names the backup.
                                        mbxFileSaveSubName = srcMboxFiles[i].Substring(backUpStartIndex, srcMboxFiles[i].Length - backUpStartIndex);
                                    }
                                }
                                else
                                {

                                    // backUpStartIndex is already on the separator after the
                                    // marker. The segment after that separator becomes the backup
                                    // name, and the base is set to the separator that ends it.
                                    int backUpNameStart = srcMboxFiles[i].IndexOf(@"\", backUpStartIndex);

                                    // The search starts on the separator itself, so it finds that
                                    // same position whenever backUpStartIndex is not -1.
                                    if (backUpNameStart != -1)
                                    {
                                        backUpNameStart++;

                                        var backUpEndIndex = srcMboxFiles[i].IndexOf(@"\", backUpNameStart);


                                        if (backUpEndIndex != -1)
                                        {
                                            blIsFullPath = true;
                                            mbxFileSaveSubName = srcMboxFiles[i].Substring(backUpNameStart, backUpEndIndex - backUpNameStart);
                                            // This simplifies to backUpEndIndex, the separator
                                            // right after the backup name.
                                            intBasePathLength = backUpNameStart + backUpEndIndex - backUpNameStart;
                                        }
                                        else
                                        {

                                            mbxFileSaveSubName = srcMboxFiles[i].Substring(backUpNameStart, srcMboxFiles[i].Length - backUpNameStart);
                                        }
                                    }
                                }
                            }

                            // A new store is opened only when the name differs from the previous
                            // file's. Files of one backup share a store only while they are
                            // adjacent in srcMboxFiles. An empty name keeps the current store.
                            if (strOldSubName != mbxFileSaveSubName && mbxFileSaveSubName.Length > 0)
                            {
                                if (pstStore != null)
                                    pstStore.Dispose();
                                string strTemp = txtOutputPath.Text.Substring(0, txtOutputPath.Text.Length);
                                // For example, an output of "C:\out" and a name of "User1" give
                                // "C:\out\User1.bak.pst".
                                strTemp = strTemp + @"\" + mbxFileSaveSubName + ".bak.pst";
                                strPstFilePath = strTemp;
                                strPstFilePathCopy = strPstFilePath;
                                strPstDisplayName = strTempPath;
                                pstStore = PersonalStorage.Create(strTemp.Trim(), FileFormatVersion.Unicode);
                                strTempPath = savePstDialog.FileName + " - " + mbxFileSaveSubName;
                                // The store display name is the save dialog's file name, followed
                                // by " - " and the backup name.
                                pstStore.Store.ChangeDisplayName(strTempPath);
                                strOldSubName = mbxFileSaveSubName;
                            }

                        }

                        FolderInfo fldrInfo = null;
                        string strTopFolderName = string.Empty;
                        // Reset to empty for every source file, before its destination folders are
                        // built.
                        c2d0b2a4ce4e282249dda78e5130a1656 = string.Empty;

                        // A full path means the backup segment already consumed the top level, so
                        // folders are built straight under the store root. If reading the root
                        // throws, fldrInfo stays null and the loop below creates predefined
                        // folders instead.
                        if (blIsFullPath == true)
                        {
                            try
                            {
                                fldrInfo = pstStore.RootFolder;
                            }
                            catch
                            {

                            }
                        }
                        else
                        {
                            // Otherwise the top folder is named after the last segment of the
                            // source directory, and its type comes from that segment's extension.
                            slashPos = strSourceDirectory.LastIndexOf('\\');
                            if (slashPos != -1)
                            {
                                strTopFolderName = strSourceDirectory.Substring(slashPos + 1);
                                try
                                {
                                    // Only names longer than five characters are checked. Replace
                                    // removes every ".olm" in the name, not just the final one, so
                                    // "Mail.olm" becomes "Mail".
                                    if (strTopFolderName.Length > 5)
                                    {
                                        string strTail = strTopFolderName.Substring(strTopFolderName.Length - 4, 4);
                                        if (strTail == ".olm")
                                            strTopFolderName = strTopFolderName.Replace(".olm", "");
                                    }
                                    string strOriName = string.Empty;
                                    if (chkDecodeFolderNames.Checked == true)
                                    {
                                        strOriName = GetOriginalFolderName(ref strTopFolderName);
                                    }

                                    // The extension is taken from the name before GetOriginalFolderName may
                                    // swap it for strOriName. The substituted name is used only as
                                    // the folder's display name.
                                    string strRawName = strTopFolderName;
                                    if (strOriName.Length > 0)
                                        strTopFolderName = strOriName;

                                    // The extension tests run in this order. .pab maps to
                                    // Contacts, .ost and .nsf to Notes, .dir to Sent Items, and
                                    // .msg to Unspecified. Mail-like types, and .ics when
                                    // icsAsMailMode is 1, map to Inbox, other calendar types to
                                    // Appointments, and anything else to Inbox. Each create falls
                                    // back to fetching the existing predefined folder when it
                                    // throws.
                                    if (strRawName.ToLower().EndsWith(".pab"))
                                    {
                                        try
                                        {
                                            fldrInfo = pstStore.CreatePredefinedFolder(strTopFolderName, StandardIpmFolder.Contacts);
                                        }
                                        catch
                                        {
                                            fldrInfo = pstStore.GetPredefinedFolder(StandardIpmFolder.Contacts);
                                        }
                                    }
                                    else if (strRawName.ToLower().EndsWith(".ost") || strRawName.ToLower().EndsWith(".nsf"))
                                    {
                                        try
                                        {
                                            fldrInfo = pstStore.CreatePredefinedFolder(strTopFolderName, StandardIpmFolder.Notes);
                                        }
                                        catch
                                        {
                                            fldrInfo = pstStore.GetPredefinedFolder(StandardIpmFolder.Notes);
                                        }
                                    }
                                    else if (strRawName.ToLower().EndsWith(".dir"))
                                    {
                                        try
                                        {
                                            fldrInfo = pstStore.CreatePredefinedFolder(strTopFolderName, StandardIpmFolder.SentItems);
                                        }
                                        catch
                                        {
                                            fldrInfo = pstStore.GetPredefinedFolder(StandardIpmFolder.SentItems);
                                        }
                                    }
                                    else if (strRawName.ToLower().EndsWith(".msg"))
                                    {
                                        try
                                        {
                                            fldrInfo = pstStore.CreatePredefinedFolder(strTopFolderName, StandardIpmFolder.Unspecified);
                                        }
                                        catch
                                        {
                                            fldrInfo = pstStore.GetPredefinedFolder(StandardIpmFolder.Unspecified);
                                        }
                                    }
                                    else if (strRawName.ToLower().EndsWith(".vcf") || strRawName.ToLower().EndsWith(".vcard") || strRawName.ToLower().EndsWith(".wab") || strRawName.ToLower().EndsWith(".mbox") || strRawName.ToLower().EndsWith(".eml") || (strRawName.ToLower().EndsWith(".ics") && icsAsMailMode == 1))
                                    {
                                        try
                                        {
                                            fldrInfo = pstStore.CreatePredefinedFolder(strTopFolderName, StandardIpmFolder.Inbox);
                                        }
                                        catch
                                        {
                                            fldrInfo = pstStore.GetPredefinedFolder(StandardIpmFolder.Inbox);
                                        }

                                    }
                                    else if (strRawName.ToLower().EndsWith(".ics") || strRawName.ToLower().EndsWith(".ical") || strRawName.ToLower().EndsWith(".vcs"))
                                    {
                                        try
                                        {
                                            fldrInfo = pstStore.CreatePredefinedFolder(strTopFolderName, StandardIpmFolder.Appointments);
                                        }
                                        catch
                                        {
                                            fldrInfo = pstStore.GetPredefinedFolder(StandardIpmFolder.Appointments);
                                        }

                                    }
                                    else
                                    {
                                        fldrInfo = pstStore.CreatePredefinedFolder(strTopFolderName, StandardIpmFolder.Inbox);
                                    }
                                }
                                catch
                                {
                                    // This catches any failure in the naming or extension steps,
                                    // including a create in the final else, which has no fallback
                                    // of its own.
                                    fldrInfo = pstStore.GetPredefinedFolder(StandardIpmFolder.Inbox);
                                }
                            }
                            else
                            {
                                // A source directory without a backslash has no segment to name
                                // the folder, so a fixed "Temp" Inbox folder is used.
                                fldrInfo = pstStore.CreatePredefinedFolder("Temp", StandardIpmFolder.Inbox);
                            }
                        }

                        string tempPortion;
                        var fldrFnd = false;
                        var contactsFnd = false;
                        var calendarFnd = false;
                        var taskFnd = false;

                        try
                        {
                            // This is the path relative to the base, skipping the separator at the
                            // base index. For example, a base of 12 in "C:\src\User1\Mail\Inbox"
                            // gives "Mail\Inbox". A base past the end throws, which leaves the
                            // part empty.
                            tempPortion = srcMboxFiles[i].Substring(intBasePathLength + 1);
                            if (tempPortion.Length > 5)
                            {
                                string strTail = tempPortion.Substring(tempPortion.Length - 4, 4);
                                if (strTail == ".olm")
                                    tempPortion = tempPortion.Replace(".olm", "");
                            }
                        }
                        catch
                        {
                            tempPortion = string.Empty;
                        }

                        try
                        {
                            // Appending a separator and reading attributes tests whether the
                            // source path is a directory. A plain file, or one that cannot be
                            // read, leaves all four type flags false.
                            var fldrPth = srcMboxFiles[i];
                            fldrPth += "\\";
                            try
                            {
                                System.IO.FileAttributes fileAttr = System.IO.File.GetAttributes(fldrPth);

                                // The text test matches any attribute set that includes Directory,
                                // not only the bare Directory value.
                                if ((fileAttr.ToString().IndexOf("Directory") != -1) || (fileAttr == FileAttributes.Directory))
                                {

                                    string[] fileArray = System.IO.Directory.GetFiles(fldrPth, "*",
                                                                                      System.IO.SearchOption.
                                                                                          TopDirectoryOnly);
                                    if (fileArray.Length != 0)
                                    {
                                        string FileName = fileArray[0];
                                        // CheckFileRawLevel classifies the directory by its first
                                        // file and sets at most the flags it finds.
                                        CheckFileRawLevel(tempPortion, FileName, ref contactsFnd, ref calendarFnd,
                                                          ref fldrFnd, ref taskFnd);
                                        if ((fldrFnd == true) || (calendarFnd == true) || (contactsFnd == true) ||
                                            (taskFnd == true))
                                        {

                                            // If the first file set a flag and a second file
                                            // exists, the flags are cleared and the second file
                                            // decides. Its result replaces the first, even when it
                                            // sets none.
                                            if (fileArray.Length >= 2)
                                            {

                                                fldrFnd = false;
                                                calendarFnd = false;
                                                contactsFnd = false;
                                                taskFnd = false;
                                                FileName = fileArray[1];
                                                CheckFileRawLevel(tempPortion, FileName, ref contactsFnd, ref calendarFnd,
                                                                  ref fldrFnd, ref taskFnd);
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

                        // The whole relative path is passed through ValidateFolderNames before it
                        // is split into segments.
                        ValidateFolderNames(ref tempPortion);

                        // This value only serves as the entry condition of the loop below, which
                        // then reassigns slashPos from tempPortion.
                        slashPos = strSourceDirectory.LastIndexOf('\\');

                        if (slashPos != -1)
                        {

                            var fileSlashPos = srcMboxFiles[i].LastIndexOf('\\');
                            if (fileSlashPos != -1)
                            {
                                var strFileName = srcMboxFiles[i].Substring(fileSlashPos + 1);
                            }

                            // Each pass handles one segment of tempPortion. For example, with
                            // "Mail\Inbox" the first pass joins or creates "Mail" and leaves
                            // "Inbox", and the second pass treats "Inbox" as the last segment and
                            // stops.
                            while (slashPos != -1)
                            {

                                slashPos = tempPortion.IndexOf('\\');

                                if (slashPos != -1)
                                {
                                    string folderName = tempPortion.Substring(0, slashPos);
                                    string strTemp = string.Empty;
                                    if (chkDecodeFolderNames.Checked == true)
                                    {
                                        strTemp = GetOriginalFolderName(ref folderName);
                                    }

                                    // The raw name keeps the extension for the type tests below,
                                    // while the decoded and validated name is what the store
                                    // shows.
                                    string strRawName = folderName;
                                    if (strTemp.Length > 0)
                                        folderName = strTemp;
                                    ValidateFolderNames(ref folderName);
                                    // fldrInfo is null only when reading the store root failed
                                    // above. In that case each segment becomes a predefined folder
                                    // typed by its extension, with Appointments as the default.
                                    if (fldrInfo == null)
                                    {
                                        if (strRawName.ToLower().EndsWith(".dir"))
                                            fldrInfo = pstStore.CreatePredefinedFolder(folderName,
                                                                                  StandardIpmFolder.SentItems);
                                        else if (strRawName.ToLower().EndsWith(".msg"))
                                            fldrInfo = pstStore.CreatePredefinedFolder(folderName,
                                                                                  StandardIpmFolder.Unspecified);
                                        else
                                        fldrInfo = pstStore.CreatePredefinedFolder(folderName, StandardIpmFolder.Appointments);
                                    }
                                    else
                                    {
                                        // An existing subfolder with this name is reused, so
                                        // repeated or overlapping source paths add to the same
                                        // folder instead of duplicating it.
                                        FolderInfo childFolder = fldrInfo.GetSubFolder(folderName, true);
                                        if (childFolder == null)
                                        {
                                            // tempPortion.Length == slashPos + 1 means this
                                            // segment ends the path with a trailing separator.
                                            // Only then do the CheckFileRawLevel flags choose its
                                            // type, in the order calendar, mail, contacts, tasks.
                                            // Otherwise the extension decides.
                                            if (calendarFnd == true && tempPortion.Length == slashPos + 1)
                                            {
                                                // Directly under the store root a predefined folder
                                                // of the matching kind is created. Deeper down, a
                                                // subfolder with the matching container class is
                                                // added.
                                                if (fldrInfo == pstStore.RootFolder)
                                                    fldrInfo = pstStore.CreatePredefinedFolder(folderName,
                                                                                          StandardIpmFolder.Appointments);
                                                else
                                                fldrInfo = fldrInfo.AddSubFolder(folderName, "IPF.Appointment");
                                            }
                                            else if (fldrFnd == true && tempPortion.Length == slashPos + 1)
                                            {
                                                if (fldrInfo == pstStore.RootFolder)
                                                    fldrInfo = pstStore.CreatePredefinedFolder(folderName,
                                                                                          StandardIpmFolder.Inbox);
                                                else
                                                fldrInfo = fldrInfo.AddSubFolder(folderName, "IPF.Note");
                                            }
                                            else if (contactsFnd == true && tempPortion.Length == slashPos + 1)
                                            {
                                                if (fldrInfo == pstStore.RootFolder)
                                                    fldrInfo = pstStore.CreatePredefinedFolder(folderName,
                                                                                          StandardIpmFolder.Contacts);
                                                else
                                                fldrInfo = fldrInfo.AddSubFolder(folderName, "IPF.Contact");
                                            }
                                            else if (taskFnd == true && tempPortion.Length == slashPos + 1)
                                            {
                                                if (fldrInfo == pstStore.RootFolder)
                                                    fldrInfo = pstStore.CreatePredefinedFolder(folderName,
                                                                                          StandardIpmFolder.
                                                                                              Tasks);
                                                else
                                                fldrInfo = fldrInfo.AddSubFolder(folderName, "IPF.Task");
                                            }
                                            else if (strRawName.ToLower().EndsWith(".eml"))
                                            {
                                                if (fldrInfo == pstStore.RootFolder)
                                                    fldrInfo = pstStore.CreatePredefinedFolder(folderName,
                                                                                          StandardIpmFolder.Inbox);
                                                else
                                                    fldrInfo = fldrInfo.AddSubFolder(folderName, "IPF.Note");
                                            }
                                            else if (strRawName.ToLower().EndsWith(".pab"))
                                            {
                                                if (fldrInfo == pstStore.RootFolder)
                                                {
                                                    try
                                                    {
                                                        fldrInfo = pstStore.CreatePredefinedFolder(folderName,
                                                                                              StandardIpmFolder.
                                                                                                  Contacts);
                                                    }
                                                    catch
                                                    {
                                                        fldrInfo = pstStore.GetPredefinedFolder(StandardIpmFolder.
                                                                                               Contacts);
                                                    }

                                                }
                                                else
                                                    fldrInfo = fldrInfo.AddSubFolder(folderName, "IPF.Contact");
                                            }
                                            else if (strRawName.ToLower().EndsWith(".ics"))
                                            {
                                                if (fldrInfo == pstStore.RootFolder)
                                                    fldrInfo = pstStore.CreatePredefinedFolder(folderName,
                                                                                          StandardIpmFolder.Appointments);
                                                else
                                                fldrInfo = fldrInfo.AddSubFolder(folderName, "IPF.Appointment");
                                            }
                                            else if (strRawName.ToLower().EndsWith(".nsf") || strRawName.ToLower().EndsWith(".ost"))
                                            {
                                                if (fldrInfo == pstStore.RootFolder)
                                                    fldrInfo = pstStore.CreatePredefinedFolder(folderName,
                                                                                          StandardIpmFolder.Notes);
                                                else
                                                fldrInfo = fldrInfo.AddSubFolder(folderName, "IPF.Note");
                                            }
                                            else if (strRawName.ToLower().EndsWith(".vcf"))
                                            {
                                                if (fldrInfo == pstStore.RootFolder)
                                                    fldrInfo = pstStore.CreatePredefinedFolder(folderName,
                                                                                          StandardIpmFolder.Contacts);
                                                else
                                                fldrInfo = fldrInfo.AddSubFolder(folderName, "IPF.Contact");
                                            }
                                            else
                                            fldrInfo = fldrInfo.AddSubFolder(folderName);

                                        }
                                        else
                                            fldrInfo = childFolder;
                                    }

                                    // Removes the segment and its separator, so the next pass sees
                                    // the rest of the path.
                                    tempPortion = tempPortion.Remove(0, slashPos + 1);

                                }
                                else if (tempPortion.Length > 0)
                                {
                                    // The last segment, which has no trailing separator, is joined
                                    // or created only when a type flag is set, checked in the
                                    // order calendar, mail, tasks, contacts. With no flag,
                                    // fldrInfo stays on its parent.
                                    string strDecodedName = string.Empty;
                                    if (chkDecodeFolderNames.Checked == true)
                                    {
                                        strDecodedName = GetOriginalFolderName(ref tempPortion);
                                    }
                                    string existingFolderOriginalName = tempPortion;
                                    if ((strDecodedName.Length > 0))
                                        tempPortion = strDecodedName;

                                    if (calendarFnd == true)
                                    {
                                        FolderInfo childFolder = fldrInfo.GetSubFolder(tempPortion, true);
                                        if (childFolder == null)
                                            fldrInfo = fldrInfo.AddSubFolder(tempPortion, "IPF.Appointment");
                                        else
                                            fldrInfo = childFolder;
                                    }
                                    else if (fldrFnd == true)
                                    {
                                        FolderInfo childFolder = fldrInfo.GetSubFolder(tempPortion, true);
                                        if (childFolder == null)
                                            fldrInfo = fldrInfo.AddSubFolder(tempPortion, "IPF.Note");
                                        else
                                            fldrInfo = childFolder;
                                    }
                                    else if (taskFnd == true)
                                    {
                                        FolderInfo childFolder = fldrInfo.GetSubFolder(tempPortion, true);
                                        if (childFolder == null)
                                            fldrInfo = fldrInfo.AddSubFolder(tempPortion, "IPF.Task");
                                        else
                                            fldrInfo = childFolder;
                                    }
                                    else if (contactsFnd == true)
                                    {
                                        FolderInfo childFolder = fldrInfo.GetSubFolder(tempPortion, true);
                                        if (childFolder == null)
                                            fldrInfo = fldrInfo.AddSubFolder(tempPortion, "IPF.Contact");
                                        else
                                            fldrInfo = childFolder;
                                    }

                                    // The last segment ends the walk. An empty tempPortion ends it
                                    // instead on the next IndexOf, which returns -1.
                                    break;
                                }
                            }
                        }

                        // The folder reached above is passed as the destination, together with the
                        // file index and the full source path.
                        ReadFolderStructure(i, 0, null, null, fldrInfo, "", srcMboxFiles[i], "", null, null, null, null);

                    }
                    catch (System.Exception ex)
                    {
                        // The failure is logged with the source path and marks the run as finished
                        // with errors. The loop then goes on to the next file.
                        AppendLogLine("Error - " + srcMboxFiles[i] + " - " + ex.Message);
                        blFileFailed = true;
                    }
                }

                // This closes the last store opened, whether the single one, the fallback one or
                // the current backup's.
                if (pstStore != null)
                    pstStore.Dispose();

                // Cancellation takes precedence over errors when the status text is chosen.
                if (blStopRequested)
                    bis = "Task Cancelled";
                else if (blFileFailed)
                    bis = "Task Completed with errors";
                else
                    bis = "Task Completed";

                strOutputLocation = txtOutputPath.Text.Trim();
                // In per-backup mode, "\Password" under the output directory is reported and
                // passed on instead of the directory itself.
                if ((chkPstPerBackup.Checked == true))
                {
                    strOutputLocation = strOutputLocation.Substring(0, strOutputLocation.Length);
                    strOutputLocation = strOutputLocation + @"\Password";
                }
                bis = bis + "  " + strOutputLocation;

                try
                {
                    // CreateMailAddressConfigFile is called with the reported location first, and
                    // then with a cancelled or completed status string.
                    CreateMailAddressConfigFile(strOutputLocation);
                    if (blStopRequested)
                        CreateMailAddressConfigFile(@"Task Cancelled");
                    else
                        CreateMailAddressConfigFile(@"Task Completed");
                }
                catch
                {
                }

                strFolderToOpen = string.Empty;
                // This is the folder to open in Explorer. In per-backup mode it is the output
                // directory itself; otherwise it is the directory part of the store path, so
                // "C:\out\mail.pst" gives "C:\out\". With no backslash it stays empty, and nothing
                // is opened below.
                lastSlshPos = txtOutputPath.Text.LastIndexOf('\\');
                if (lastSlshPos != -1)
                {
                    if (chkPstPerBackup.Checked == true)
                    {
                        strFolderToOpen = txtOutputPath.Text.Substring(0);
                    }
                    else
                    {
                        strFolderToOpen = txtOutputPath.Text.Substring(0);
                        strFolderToOpen = strFolderToOpen.Remove(lastSlshPos + 1);
                    }
                }
                // Source resources are released before the blocking message box, so they are not
                // held while the user reads the status.
                ReleaseSourceResources();
                TopMostMessageBox.Show(bis, messageBoxCaption);
                // When c169e499c7cc5fd8d7487bb26333a4ddc is true, a second message follows, with
                // its text chosen by blFullTrialSaving.
                if (c169e499c7cc5fd8d7487bb26333a4ddc == true)
                {
                    if (blFullTrialSaving == true)
                        bis = "Free trial edition!\n You can export up to 25 records per folder.\n To export more please get the full version";
                    else
                        bis = "Please consider taking the full version of this tool. It gives you complete access to remove all limits and save data also supports our continued development of this and other software";
                    DialogResult trialPopResult = TopMostMessageBox.Show(bis, messageBoxCaption);
                }
                // Configuration.ini in the installation path is opened in Notepad only if it
                // exists.
                var configPath = strInstallationPath + "\\Configuration.ini";

                if (File.Exists(configPath))
                    Process.Start("notepad.exe", configPath);
                if (Directory.Exists(strFolderToOpen))
                {
                    Process.Start("explorer.exe", strFolderToOpen);
                }
            }
            catch (Exception ex)
            {
                // Errors reaching this catch only show their message. Source resources are
                // released here as well, but no status text or folder is shown.
                MessageBox.Show(ex.Message);
                ReleaseSourceResources();
            }
        }
    }
}
