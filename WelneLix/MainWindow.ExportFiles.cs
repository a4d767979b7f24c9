/*
 * Exports a list of source mailbox files into an output folder tree, through three methods that
 * follow one pattern, one per target format. Each method loops over srcMboxFiles and checks
 * blStopRequested before each file. For each file it rebuilds, under txtOutputPath, the file's
 * path relative to strSourceDirectory, creating each folder on the way. It then hands that folder
 * and the file to ReadFolderStructure with a mode number that differs per method: 4, 9 or 3. A
 * failure on one file is written through AppendLogLine and marks the run as having errors, but the
 * loop goes on; afterwards each method logs a summary, shows the result and opens the log and the
 * destination, and one method also packs the output folder into a tar.gz archive and deletes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;
using System.IO;
using System.Diagnostics;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Microsoft.Win32;
using System.Net.Cache;
using System.Net.Security;
using Chilkat;
using Aspose.Email;
using System.Security.Cryptography;
using Google.Apis.Gmail.v1;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.PeopleService.v1;

using Google.Apis.Services;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Converts each file with ReadFolderStructure mode 4. After all files it disposes any
        /// writer left in the shared mboxStorageWriter field, then reports the result.
        /// </summary>
        private void btnExportMboxTxt() //MBOX
        {
            try
            {
                
                string strLog = string.Empty;

                // Set only by the per-file catch. It selects the "completed with errors" message
                // and log line, but a stop request outranks it.
                bool blPrintLog = false;

                // Used to cut each file path down to its part below the root. The +1 below skips
                // the separating backslash, so a root given with a trailing backslash would also
                // lose the first character of each relative path.
                int sourceRootLength = strSourceDirectory.Length;

                for (int fileIndex = 0; fileIndex < srcMboxFiles.Count; fileIndex++)
                {
                    try
                    {
                        // Checked once per file, so within this loop a stop request is only seen
                        // between files.
                        if (blStopRequested == true)
                            break;

                        string filenameWithoutExtension = string.Empty;

                        int index = srcMboxFiles[fileIndex].LastIndexOf('\\');
                        if (index != -1)
                        {
                            filenameWithoutExtension = srcMboxFiles[fileIndex].Substring(index + 1);

                            index = filenameWithoutExtension.LastIndexOf('.');
                            if (index != -1)
                                filenameWithoutExtension = filenameWithoutExtension.Substring(0, index);
                        }

                        string SaveFolderNameCreation = string.Empty;
                        string finalFolder = string.Empty;

                        // The output root is txtOutputPath plus the last segment of
                        // strSourceDirectory: source C:\Mail with output D:\Out gives D:\Out\Mail.
                        // A source path with no backslash writes straight into txtOutputPath.
                        index = strSourceDirectory.LastIndexOf('\\');


                        if (index != -1)
                        {
                            finalFolder = strSourceDirectory.Substring(index + 1);

                            SaveFolderNameCreation = finalFolder;
                            // A failure to create the folder is swallowed here, and the loop
                            // carries on with the path as built.
                            try
                            {
                                SaveFolderNameCreation = this.txtOutputPath.Text + @"\" + SaveFolderNameCreation;//dt:08-12-2016
                                if (!System.IO.Directory.Exists(SaveFolderNameCreation))//dt:03-11-2016 for check if save directory exists
                                {
                                    System.IO.Directory.CreateDirectory(SaveFolderNameCreation);//dt:03-11-2016
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            SaveFolderNameCreation = this.txtOutputPath.Text;
                        }

                        string FolderName = string.Empty;

                        try
                        {
                            // Relative path below the root: C:\Mail\Work\Inbox.mbox with root
                            // C:\Mail (length 7) gives Work\Inbox.mbox. A path no longer than the
                            // root makes Substring throw, and the catch leaves an empty name,
                            // which the walk below turns into no subfolders at all.
                            FolderName = srcMboxFiles[fileIndex].Substring(sourceRootLength + 1);

                            // Only a trailing ".data" is cut off, so a folder such as
                            // "x.data\y.data" keeps its first one.
                            if (FolderName.Length > 5)
                            {
                                // The comparison is case-sensitive, unlike the lower-case
                                // extension checks further down, so Inbox.DATA keeps its suffix.
                                // Inbox.data becomes Inbox, which then matches none of those
                                // extensions, so no folder is made for it.
                                string strTail = FolderName.Substring(FolderName.Length - 5, 5);
                                if (strTail == ".data")
                                    FolderName = FolderName.Substring(0, FolderName.Length - 5);
                            }
                        }
                        catch
                        {
                            FolderName = string.Empty;
                        }


                        // Used only as a gate: when strSourceDirectory has no backslash, the
                        // relative path is not mirrored. Inside the loop, index is reused for the
                        // next backslash in FolderName, and the loop ends through the break once
                        // none is left.
                        index = strSourceDirectory.LastIndexOf('\\');

                        if (index != -1)
                        {
                            while (index != -1)
                            {
                                index = FolderName.IndexOf('\\');
                                if (index != -1)
                                {
                                    // Each leading segment is passed through CorrectingFolderName
                                    // before use; the last segment, handled in the else branch, is
                                    // not.
                                    string folderSegment = FolderName.Substring(0, index);

                                    CorrectingFolderName(ref folderSegment);

                                    // Both branches append the segment, so the path grows the same
                                    // way whether or not the folder already existed; only the
                                    // creation differs. D:\Out\Mail plus Work gives
                                    // D:\Out\Mail\Work.
                                    if (!System.IO.Directory.Exists(SaveFolderNameCreation + @"\" + folderSegment))
                                    {
                                        SaveFolderNameCreation = SaveFolderNameCreation + @"\" + folderSegment;
                                        System.IO.Directory.CreateDirectory(SaveFolderNameCreation);//dt:03-11-2016
                                    }
                                    else
                                        SaveFolderNameCreation = SaveFolderNameCreation + @"\" + folderSegment;

                                    // Drops the segment and its backslash, so Work\Inbox.mbox
                                    // becomes Inbox.mbox and the next pass sees the following
                                    // segment.
                                    FolderName = FolderName.Remove(0, index + 1);
                                }
                                else
                                {
                                    // The last segment gets a folder of its own only when it ends
                                    // with one of these extensions. Inbox.mbox gives
                                    // D:\Out\Mail\Work\Inbox.mbox, while a name such as notes.txt
                                    // leaves the file in its parent folder.
                                    if (FolderName.ToLower().EndsWith(".pst") || 
                                        FolderName.ToLower().EndsWith(".ost") || 
                                        FolderName.ToLower().EndsWith(".msg") || 
                                        FolderName.ToLower().EndsWith(".eml") || 
                                        FolderName.ToLower().EndsWith(".edb") || 
                                        FolderName.ToLower().EndsWith(".emlx") ||
                                        FolderName.ToLower().EndsWith(".mbox") ||
                                        FolderName.ToLower().EndsWith(".data") ||
                                        FolderName.ToLower().EndsWith(".mbx") ||
                                        FolderName.ToLower().EndsWith(".olm") ||
                                        FolderName.ToLower().EndsWith(".nsf")
                                        )
                                    {
                                        string finalFolderName = FolderName;

                                        if (!System.IO.Directory.Exists(SaveFolderNameCreation + @"\" + finalFolderName))//dt:03-11-2016
                                        {
                                            SaveFolderNameCreation = SaveFolderNameCreation + @"\" + finalFolderName;
                                            System.IO.Directory.CreateDirectory(SaveFolderNameCreation);//dt:03-11-2016
                                        }
                                        else
                                            SaveFolderNameCreation = SaveFolderNameCreation + @"\" + finalFolderName;
                                    }
                                    // Ends the walk after the last segment, whether or not a
                                    // folder was added for it.
                                    break;
                                }
                            }//while ends
                        }

                        // Any exception from the conversion reaches the per-file catch below, so
                        // one bad file does not stop the rest.
                        ReadFolderStructure(fileIndex, 4, null, null, null, SaveFolderNameCreation, srcMboxFiles[fileIndex],"",null,null,null,null);
                    }
                    catch (System.Exception ex)
                    {
                        // The file is logged as not converted, and the result says so.
                        blPrintLog = true;
                        AppendLogLine("Internal Error - " + srcMboxFiles[fileIndex] + " - " + ex.Message);
                    }

                }

                // Any writer left in the shared field is disposed once, after all files, and then
                // cleared so that a later export does not find a disposed object there.
                if (mboxStorageWriter != null)
                {
                    ((MboxStorageWriter)(mboxStorageWriter)).Dispose();
                    mboxStorageWriter = null;
                }


                string strMessage;
                
                // A stop request outranks errors: a stopped run that also logged failures reports
                // only the stop.
                if (blStopRequested == true)
                    strMessage = "Convert process has been stopped by the user.";
                else if (blPrintLog)
                    strMessage = "Convert process has been completed with errors.";
                else
                    strMessage = "Convert process has been completed successfully.";

                // The message names txtOutputPath as the log folder, while the file opened below
                // is read from strInstallationPath.
                strMessage = strMessage + "\n\nThe log file (log.txt) is generated in \n" + txtOutputPath.Text.Trim();

                #region savelogfile

                // The summary goes to the log after any per-file errors, so the log ends with the
                // destination and the outcome. Failures while writing it are swallowed so that the
                // result box still appears.
                try
                {
                    string strDestinationLine = "Destination Path: " + txtOutputPath.Text.Trim();

                    AppendLogLine(strDestinationLine);
                    if (blStopRequested == true)
                        AppendLogLine("Internal Error - Convert process has been stopped by the user.");
                    else if (blPrintLog)
                        AppendLogLine("Convert process completed with errors.");
                    else
                        AppendLogLine("Convert process completed successfully.");
                }
                catch { }

                #endregion

                string finalDest = txtOutputPath.Text;

                AppendStrProductName();

                TopMostMessageBox.Show(strMessage, messageBoxCaption);

                // Trial builds show a second box after the result.
                if (ForTrialVersion == true)
                {
                    if (blFullTrialSaving == true)
                        strMessage = ("ss");
                    else
                        strMessage = ("ss");
                    TopMostMessageBox.Show(strMessage, messageBoxCaption);
                }


                string strLogFilePath = strInstallationPath + @"\log.txt";

                // Notepad is started only when the log file exists.
                if (File.Exists(strLogFilePath))
                {
                    Process.Start("notepad.exe", strLogFilePath);
                }


                // This call and the notepad call have no try of their own, so a failure in either
                // ends in the outer catch's message box.
                if (Directory.Exists(finalDest))
                {
                    Process.Start("explorer.exe", finalDest);
                }

                // Opens the drive root of the output path as returned by ChangeToRootOfDrive. Any
                // failure is ignored, so it never reaches the outer message box.
                try
                {
                    Process.Start(ChangeToRootOfDrive(this.txtOutputPath.Text.Trim()));
                }
                catch
                {
                }

            }

            catch (System.Exception ex)
            {
                // Any failure outside the per-file loop is only shown to the user; per-file
                // failures are logged by the inner catch.
                MessageBox.Show(ex.Message);
            }

        }


        /// <summary>
        /// Runs the same per-file walk as the text export, with ReadFolderStructure mode 9. Files
        /// whose last segment ends in .mbox, .data or .mbx go to a separate MBOX_export_No_2_Email
        /// tree. Afterwards the whole output folder is packed into a tar.gz and deleted, so the
        /// report points at the output folder's parent.
        /// </summary>
        private void btnExportMboxMsg()  //MBOX
        {
            try
            {

                string strLog = string.Empty;

                bool blPrintLog = false;

                int sourceRootLength = strSourceDirectory.Length;

                for (int fileIndex = 0; fileIndex < srcMboxFiles.Count; fileIndex++)
                {
                    try
                    {
                        if (blStopRequested == true)
                            break;

                        string filenameWithoutExtension = string.Empty;

                        int index = srcMboxFiles[fileIndex].LastIndexOf('\\');
                        if (index != -1)
                        {
                            filenameWithoutExtension = srcMboxFiles[fileIndex].Substring(index + 1);

                            index = filenameWithoutExtension.LastIndexOf('.');
                            if (index != -1)
                                filenameWithoutExtension = filenameWithoutExtension.Substring(0, index);
                        }

                        string SaveFolderNameCreation = string.Empty;
                        string onlyTopFolderName = string.Empty;

                        // Output root as in the other exports: txtOutputPath plus the last segment
                        // of strSourceDirectory.
                        index = strSourceDirectory.LastIndexOf('\\');

                        if (index != -1)
                        {
                            onlyTopFolderName = strSourceDirectory.Substring(index + 1);

                            SaveFolderNameCreation = onlyTopFolderName;
                            try
                            {
                                SaveFolderNameCreation = this.txtOutputPath.Text + @"\" + SaveFolderNameCreation;//dt:08-12-2016
                                if (!System.IO.Directory.Exists(SaveFolderNameCreation))//dt:03-11-2016 for check if save directory exists
                                {
                                    System.IO.Directory.CreateDirectory(SaveFolderNameCreation);//dt:03-11-2016
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            SaveFolderNameCreation = this.txtOutputPath.Text;
                        }

                        string folderName = string.Empty;

                        try
                        {
                            // Relative path below the root. A path no longer than the root throws,
                            // and the catch leaves an empty name.
                            folderName = srcMboxFiles[fileIndex].Substring(sourceRootLength + 1);

                            if (folderName.Length > 5)
                            {
                                string strTail = folderName.Substring(folderName.Length - 5, 5);
                                if (strTail == ".data")
                                    folderName = folderName.Substring(0, folderName.Length - 5);
                            }
                        }
                        catch
                        {
                            folderName = string.Empty;
                        }


                        // As in the other exports, index here only gates the walk below on
                        // strSourceDirectory containing a backslash.
                        index = strSourceDirectory.LastIndexOf('\\');
                        // If the file sits directly inside a folder whose name ends with a mail
                        // extension, that folder becomes the last segment and the file's own name
                        // is dropped: Archive.pst\Inbox gives Archive.pst. With no backslash the
                        // parent is the name itself, so a match leaves it unchanged.
                        string strParentPath = folderName;//dt:04-12-2016
                        try
                        {
                            int lenLimitPath = strParentPath.LastIndexOf('\\');
                            if (lenLimitPath != -1)
                            {
                                strParentPath = strParentPath.Substring(0, lenLimitPath);
                            }

                            if (strParentPath.ToLower().EndsWith(".mbox") || strParentPath.ToLower().EndsWith(".data") || strParentPath.ToLower().EndsWith(".mbx") ||
                                    strParentPath.ToLower().EndsWith(".pst") || strParentPath.ToLower().EndsWith(".ost") || strParentPath.ToLower().EndsWith(".msg")
                                    || strParentPath.ToLower().EndsWith(".eml") || strParentPath.ToLower().EndsWith(".edb") || strParentPath.ToLower().EndsWith(".emlx")
                                    || strParentPath.ToLower().EndsWith(".olm") || strParentPath.ToLower().EndsWith(".nsf"))
                            {
                                folderName = strParentPath;
                            }
                        }
                        catch
                        {
                        }//dt:04-12-2016

                        // Holds the whole relative path after the parent check, backslashes
                        // included, taken before the walk cuts it down. Only the MBOX branch below
                        // uses it.
                        string strOnlyTopFolder = folderName;//dt:06-12-2016
                        if (index != -1)
                        {
                            while (index != -1)
                            {
                                index = folderName.IndexOf('\\');
                                if (index != -1)
                                {
                                    string folderSegment = folderName.Substring(0, index);

                                    CorrectingFolderName(ref folderSegment);

                                    // As elsewhere, both branches append the segment; only the
                                    // creation differs.
                                    if (!System.IO.Directory.Exists(SaveFolderNameCreation + @"\" + folderSegment))
                                    {
                                        SaveFolderNameCreation = SaveFolderNameCreation + @"\" + folderSegment;
                                        System.IO.Directory.CreateDirectory(SaveFolderNameCreation);//dt:03-11-2016
                                    }
                                    else
                                        SaveFolderNameCreation = SaveFolderNameCreation + @"\" + folderSegment;

                                    folderName = folderName.Remove(0, index + 1);
                                }
                                else
                                {
                                    // Unlike the other exports, this list leaves out .mbox, .data
                                    // and .mbx, which the next check routes elsewhere.
                                    if (folderName.ToLower().EndsWith(".pst") || folderName.ToLower().EndsWith(".ost") || folderName.ToLower().EndsWith(".msg") ||
                                        folderName.ToLower().EndsWith(".eml") || folderName.ToLower().EndsWith(".edb") || folderName.ToLower().EndsWith(".emlx") ||
                                        folderName.ToLower().EndsWith(".olm") || folderName.ToLower().EndsWith(".nsf"))
                                    {
                                        string strOnlyTheFileName = folderName;
                                        if (!System.IO.Directory.Exists(SaveFolderNameCreation + @"\" + strOnlyTheFileName))//dt:03-11-2016
                                        {
                                            SaveFolderNameCreation = SaveFolderNameCreation + @"\" + strOnlyTheFileName;
                                            System.IO.Directory.CreateDirectory(SaveFolderNameCreation);//dt:03-11-2016
                                        }
                                        else
                                            SaveFolderNameCreation = SaveFolderNameCreation + @"\" + strOnlyTheFileName;
                                    }

                                    // These names drop the path built so far and go under
                                    // txtOutputPath\MBOX_export_No_2_Email plus the full relative
                                    // path. Work\Inbox.mbox with output D:\Out gives
                                    // D:\Out\MBOX_export_No_2_Email\Work\Inbox.mbox, made in one
                                    // CreateDirectory call. Folders already made for the leading
                                    // segments stay in place. A .data suffix reaches here only if
                                    // it survived the case-sensitive strip, as in Inbox.DATA.
                                    if (folderName.ToLower().EndsWith(".mbox") || folderName.ToLower().EndsWith(".data") || folderName.ToLower().EndsWith(".mbx"))
                                    {
                                        SaveFolderNameCreation = this.txtOutputPath.Text + @"\MBOX_export_No_2_Email";
                                        SaveFolderNameCreation = SaveFolderNameCreation + @"\" + strOnlyTopFolder;
                                        if (!System.IO.Directory.Exists(SaveFolderNameCreation))//dt:03-11-2016
                                        {
                                            System.IO.Directory.CreateDirectory(SaveFolderNameCreation);//dt:03-11-2016
                                        }
                                    }

                                    break;
                                }
                            }//while ends
                        }

                        // Exceptions from the conversion reach the per-file catch, which logs them
                        // and goes on with the next file.
                        ReadFolderStructure(fileIndex, 9, null, null, null, SaveFolderNameCreation, srcMboxFiles[fileIndex], "",null,null,null,null);
                    }
                    catch (System.Exception ex)
                    {
                        // The file is logged as not converted, and the result says so.
                        blPrintLog = true;
                        AppendLogLine("Internal Error - " + srcMboxFiles[fileIndex] + " - " + ex.Message);
                    }

                }


                // Runs after the loop even when a stop was requested. The whole txtOutputPath
                // tree, not just this run's files, is added in gnutar format and written to
                // strFilePathToSaveTarGzFile.
                try
                {
                    string pathSource = txtOutputPath.Text;
                    ShowBusyState(-1);

                    Chilkat.Tar myTar = new Chilkat.Tar();
                    bool success = myTar.UnlockComponent("CHILKAT_UNLOCK_CODE");
                    // Each step runs only when the one before returned true. A false result skips
                    // the rest without logging, leaving the output folder in place.
                    if (success == true)
                    {
                        myTar.WriteFormat = "gnutar";
                        success = myTar.AddDirRoot(@pathSource);
                        if (success == true)
                        {
                            success = myTar.WriteTarGz(@strFilePathToSaveTarGzFile);
                            if (success == true)
                            {
                                ShowBusyState(-2);
                                // The output folder and everything in it are deleted only after
                                // the archive has been written, so a failed write leaves the
                                // exported files on disk.
                                System.IO.Directory.Delete(@pathSource, true);
                            }
                        }

                    }
                }
                catch (System.Exception ex)
                {
                    // An exception while archiving marks the run as having errors, so both the
                    // message and the log report it.
                    blPrintLog = true;
                    AppendLogLine("Internal Error - " + ex.Message);
                }

                // On success the output folder has just been deleted, so the report points one
                // level up: D:\Out\Export gives D:\Out. A path with no backslash is used
                // unchanged.
                string finalDest = txtOutputPath.Text;
                int lastSlash = finalDest.LastIndexOf('\\');
                if (lastSlash != -1)
                {
                    finalDest = finalDest.Substring(0, lastSlash);
                }

                string strMessage;

                if (blStopRequested == true)
                    strMessage = "Convert process has been stopped by the user.";
                else if (blPrintLog)
                    strMessage = "Convert process has been completed with errors.";
                else
                    strMessage = "Convert process has been completed successfully.";

                // Unlike the other two exports, the message and the log name the parent folder
                // rather than txtOutputPath.
                strMessage = strMessage + "\n\nThe log file (log.txt) is generated in \n" + finalDest;

                #region savelogfile

                try
                {
                    string strDestinationLine = "Destination Path: " + finalDest;

                    AppendLogLine(strDestinationLine);
                    // Same precedence as the message: a stop outranks errors.
                    if (blStopRequested == true)
                        AppendLogLine("Internal Error - Convert process has been stopped by the user.");
                    else if (blPrintLog)
                        AppendLogLine("Convert process completed with errors.");
                    else
                        AppendLogLine("Convert process completed successfully.");

                }
                catch { }

                #endregion

                AppendStrProductName();

                TopMostMessageBox.Show(strMessage, messageBoxCaption);

                // Trial builds show a second box after the result.
                if (ForTrialVersion == true)
                {
                    if (blFullTrialSaving == true)
                        strMessage = ("ss");
                    else
                        strMessage = ("ss");

                    TopMostMessageBox.Show(strMessage, messageBoxCaption);
                }

                string strLogFilePath = strInstallationPath + @"\log.txt";

                // Opened only when the log file exists, as in the other exports.
                if (File.Exists(strLogFilePath))
                {
                    Process.Start("notepad.exe", strLogFilePath);
                }


                // Explorer is pointed at the parent folder, which still exists after the delete.
                if (Directory.Exists(finalDest))
                {
                    Process.Start("explorer.exe", finalDest);
                }


                // The drive root is still taken from txtOutputPath, and any failure is ignored.
                try
                {
                    Process.Start(ChangeToRootOfDrive(this.txtOutputPath.Text.Trim()));
                }
                catch
                {
                }

            }

            catch (System.Exception ex)
            {
                // Only failures outside the per-file loop and outside the archive try land here.
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Runs the same walk and report as the text export, with ReadFolderStructure mode 3 and no
        /// writer to dispose after the loop.
        /// </summary>
        private void btnExportMboxPdf()  //MBOX
        {
            try
            {

                string strLog = string.Empty;

                bool blPrintLog = false;

                int sourceRootLength = strSourceDirectory.Length;

                for (int fileIndex = 0; fileIndex < srcMboxFiles.Count; fileIndex++)
                {
                    try
                    {
                        if (blStopRequested == true)
                            break;

                        string filenameWithoutExtension = string.Empty;

                        int index = srcMboxFiles[fileIndex].LastIndexOf('\\');
                        if (index != -1)
                        {
                            filenameWithoutExtension = srcMboxFiles[fileIndex].Substring(index + 1);

                            index = filenameWithoutExtension.LastIndexOf('.');
                            if (index != -1)
                                filenameWithoutExtension = filenameWithoutExtension.Substring(0, index);
                        }

                        string SaveFolderNameCreation = string.Empty;
                        string finalFolder = string.Empty;

                        // Output root is txtOutputPath plus the last segment of
                        // strSourceDirectory, or txtOutputPath alone when the source has no
                        // backslash.
                        index = strSourceDirectory.LastIndexOf('\\');

                        if (index != -1)
                        {
                            finalFolder = strSourceDirectory.Substring(index + 1);

                            SaveFolderNameCreation = finalFolder;
                            try
                            {
                                SaveFolderNameCreation = this.txtOutputPath.Text + @"\" + SaveFolderNameCreation;//dt:08-12-2016
                                if (!System.IO.Directory.Exists(SaveFolderNameCreation))//dt:03-11-2016 for check if save directory exists
                                {
                                    System.IO.Directory.CreateDirectory(SaveFolderNameCreation);//dt:03-11-2016
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            SaveFolderNameCreation = this.txtOutputPath.Text;
                        }

                        string FolderName = string.Empty;

                        try
                        {
                            // Relative path below the root. A trailing case-sensitive .data is
                            // then cut, so Inbox.data becomes Inbox and gets no folder of its own
                            // below.
                            FolderName = srcMboxFiles[fileIndex].Substring(sourceRootLength + 1);

                            if (FolderName.Length > 5)
                            {
                                string strTail = FolderName.Substring(FolderName.Length - 5, 5);
                                if (strTail == ".data")
                                    FolderName = FolderName.Substring(0, FolderName.Length - 5);
                            }
                        }
                        catch
                        {
                            FolderName = string.Empty;
                        }


                        index = strSourceDirectory.LastIndexOf('\\');

                        if (index != -1)
                        {
                            // Walks the relative path one leading segment at a time, building and
                            // creating the matching folders until no backslash remains.
                            while (index != -1)
                            {
                                index = FolderName.IndexOf('\\');
                                if (index != -1)
                                {
                                    string folderSegment = FolderName.Substring(0, index);

                                    CorrectingFolderName(ref folderSegment);

                                    if (!System.IO.Directory.Exists(SaveFolderNameCreation + @"\" + folderSegment))
                                    {
                                        SaveFolderNameCreation = SaveFolderNameCreation + @"\" + folderSegment;
                                        System.IO.Directory.CreateDirectory(SaveFolderNameCreation);//dt:03-11-2016
                                    }
                                    else
                                        SaveFolderNameCreation = SaveFolderNameCreation + @"\" + folderSegment;

                                    FolderName = FolderName.Remove(0, index + 1);
                                }
                                else
                                {
                                    // As in the text export, the last segment becomes a folder
                                    // only when it ends with one of these extensions.
                                    if (FolderName.ToLower().EndsWith(".pst") ||
                                        FolderName.ToLower().EndsWith(".ost") ||
                                        FolderName.ToLower().EndsWith(".msg") ||
                                        FolderName.ToLower().EndsWith(".eml") ||
                                        FolderName.ToLower().EndsWith(".edb") ||
                                        FolderName.ToLower().EndsWith(".emlx") ||
                                        FolderName.ToLower().EndsWith(".mbox") ||
                                        FolderName.ToLower().EndsWith(".data") ||
                                        FolderName.ToLower().EndsWith(".mbx") ||
                                        FolderName.ToLower().EndsWith(".olm") ||
                                        FolderName.ToLower().EndsWith(".nsf")
                                        )
                                    {
                                        string finalFolderName = FolderName;

                                        if (!System.IO.Directory.Exists(SaveFolderNameCreation + @"\" + finalFolderName))//dt:03-11-2016
                                        {
                                            SaveFolderNameCreation = SaveFolderNameCreation + @"\" + finalFolderName;
                                            System.IO.Directory.CreateDirectory(SaveFolderNameCreation);//dt:03-11-2016
                                        }
                                        else
                                            SaveFolderNameCreation = SaveFolderNameCreation + @"\" + finalFolderName;
                                    }
                                    break;
                                }
                            }//while ends
                        }

                        // Any failure converting this file is logged by the catch below, and the
                        // loop moves on.
                        ReadFolderStructure(fileIndex, 3, null, null, null, SaveFolderNameCreation, srcMboxFiles[fileIndex], "",null,null,null,null);
                    }
                    catch (System.Exception ex)
                    {
                        // The file is logged as not converted, and the result says so.
                        blPrintLog = true;
                        AppendLogLine("Internal Error - " + srcMboxFiles[fileIndex] + " - " + ex.Message);
                    }

                }

                string strMessage;

                // A stop outranks errors in the message, as in the other exports.
                if (blStopRequested == true)
                    strMessage = "Convert process has been stopped by the user.";
                else if (blPrintLog)
                    strMessage = "Convert process has been completed with errors.";
                else
                    strMessage = "Convert process has been completed successfully.";

                strMessage = strMessage + "\n\nThe log file (log.txt) is generated in \n" + txtOutputPath.Text.Trim();


                #region savelogfile

                // Summary lines follow any per-file errors in the log, and failures while writing
                // them are swallowed.
                try
                {
                    string strDestinationLine = "Destination Path: " + txtOutputPath.Text.Trim();

                    AppendLogLine(strDestinationLine);
                    if (blStopRequested == true)
                        AppendLogLine("Internal Error - Convert process has been stopped by the user.");
                    else if (blPrintLog)
                        AppendLogLine("Convert process completed with errors.");
                    else
                        AppendLogLine("Convert process completed successfully.");

                }
                catch { }

                #endregion

                string finalDest = txtOutputPath.Text;

                AppendStrProductName();

                TopMostMessageBox.Show(strMessage, messageBoxCaption);

                // Trial builds show a second box after the result.
                if (ForTrialVersion == true)
                {
                    if (blFullTrialSaving == true)
                        strMessage = ("ss");
                    else
                        strMessage = ("ss");

                    TopMostMessageBox.Show(strMessage, messageBoxCaption);
                }

                string strLogFilePath = strInstallationPath + @"\log.txt";

                if (File.Exists(strLogFilePath))
                {
                    Process.Start("notepad.exe", strLogFilePath);
                }

                // Explorer opens txtOutputPath itself, since nothing is deleted in this export.
                if (Directory.Exists(finalDest))
                {
                    Process.Start("explorer.exe", finalDest);
                }

                try
                {
                    // Opens the drive root of the output path, and any failure is ignored.
                    Process.Start(ChangeToRootOfDrive(this.txtOutputPath.Text.Trim()));
                }
                catch
                {
                }

            }

            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
    }
}
