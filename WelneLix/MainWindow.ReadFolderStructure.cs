using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients.Exchange;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        // Source readers open while a file is read; ReleaseSourceResources closes them.
        private MboxrdStorageReader objSourceMboxReader = null;
        private StreamReader objSourceCalendarReader = null;
        // The .txt file that the shared mboxStorageWriter writes (code 4).
        private string strTxtWriterPath = string.Empty;

        /// <summary>
        /// Reads one source: an mbox file (Thunderbird's extension-less ones too), an .eml, .msg,
        /// .vcf or .vcs/.ics file, or a folder of them (top level only). Each item that passes the
        /// filters goes to the target of code: 0 the PST folder; 3 PDF, 4 TXT, 9 MSG files in
        /// folder; 21 the IMAP folder through imap or chilkat, else the Gmail label, else
        /// fallbackFolder; 11 and 23 the Exchange folder exchangeFolder. Stops between items on
        /// the cancel flag; logs one line per source. extra is an opaque tag.
        /// </summary>
        private void ReadFolderStructure(int index, int code, object unused3, object unused4, FolderInfo pstFolder, string folder, string source, string extra, ExchangeFolderInfo fallbackFolder, ImapClient imap, Chilkat.Imap chilkat, ExchangeFolderInfo exchangeFolder)
        {
            int iWritten = 0;
            int iSkipped = 0;
            string strTarget = folder;
            string strSourcePath = source.TrimEnd('\\', '/');
            string strSourceName = GetSourceFileName(strSourcePath);
            ExchangeFolderInfo exFolder = (exchangeFolder != null) ? exchangeFolder : fallbackFolder;
            string strGmailLabelId = null;
            string strCsvPath = string.Empty;

            // Writes one item to the target; filtered and failed items are counted as skipped.
            void WriteItem(IMapiMessageItem item, MailMessage mail)
            {
                try
                {
                    if (item == null)
                        item = MapiMessage.FromMailMessage(mail);
                    bool blKeep = true;
                    if (item is MapiCalendar)
                        blKeep = ApplyDateFilterAppointment((MapiCalendar)item);
                    else if (item is MapiTask)
                        blKeep = ApplyDateFilterTask((MapiTask)item);
                    else if (item is MapiMessage)
                    {
                        MapiMessage msg = (MapiMessage)item;
                        string strSender = (mail != null && mail.From != null) ? mail.From.ToString() : msg.SenderName + " " + msg.SenderEmailAddress;
                        blKeep = ApplyFilter(msg, strSender, msg.ClientSubmitTime);
                    }
                    if (!blKeep)
                    {
                        iSkipped++;
                        return;
                    }
                    if (mail == null)
                        mail = item.ToMailMessage();

                    bool blDone = true;
                    if (item is MapiContact && strCsvPath.Length > 0)
                    {
                        // ConvertVcardToCSV tells nothing back; its counter moves when it wrote.
                        var written = convertedCount;
                        ConvertVcardToCSV((MapiContact)item, strCsvPath);
                        blDone = written != convertedCount;
                    }
                    else if (code == 0)
                    {
                        if (item is MapiMessage)
                            pstFolder.AddMessage((MapiMessage)item);
                        else
                            pstFolder.AddMapiMessageItem(item);
                    }
                    else if (code == 3)
                        WriteMailToPdf(GetUniqueFileName(folder, item.Subject, ".pdf"), mail);
                    else if (code == 4)
                        ((MboxStorageWriter)mboxStorageWriter).WriteMessage(mail);
                    else if (code == 9)
                        ((item as MapiMessage) ?? MapiMessage.FromMailMessage(mail)).Save(GetUniqueFileName(folder, item.Subject, ".msg"));
                    else if (imap != null)
                        imap.AppendMessage(folder, mail);
                    else if (chilkat != null)
                        blDone = chilkat.AppendMime(folder, Encoding.UTF8.GetString(GetMimeBytes(mail)));
                    else if (strGmailLabelId != null)
                    {
                        // Raw is the MIME text in base64url.
                        Google.Apis.Gmail.v1.Data.Message gmailMessage = new Google.Apis.Gmail.v1.Data.Message();
                        gmailMessage.Raw = Convert.ToBase64String(GetMimeBytes(mail)).Replace('+', '-').Replace('/', '_').TrimEnd('=');
                        gmailMessage.LabelIds = new List<string> { strGmailLabelId };
                        gmailservice.Users.Messages.Insert(gmailMessage, "me").Execute();
                    }
                    else
                        this.Client.AppendMessage(exFolder.Uri, mail);

                    if (blDone)
                        iWritten++;
                    else
                    {
                        iSkipped++;
                        AppendLogLine("Item not written: " + item.Subject);
                    }
                }
                catch (Exception ex)
                {
                    iSkipped++;
                    AppendLogLine("Item not written: " + (item != null ? item.Subject : "") + " - " + ex.Message);
                }
            }

            try
            {
                // The target is checked once, before anything is read.
                if (code == 0)
                {
                    if (pstFolder == null)
                    {
                        AppendLogLine("No PST folder for " + source + ", skipped");
                        return;
                    }
                    strTarget = pstFolder.DisplayName;
                }
                else if (code == 21 && imap != null)
                {
                    // Each level of the folder path is created when missing.
                    string strLevel = string.Empty;
                    foreach (string strPart in folder.Split(new string[] { MainFolderDelimiter }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        strLevel = (strLevel.Length == 0) ? strPart : strLevel + MainFolderDelimiter + strPart;
                        try
                        {
                            if (!imap.ExistFolder(strLevel))
                                imap.CreateFolder(strLevel);
                        }
                        catch
                        {
                        }
                    }
                }
                else if (code == 21 && chilkat == null && this.chkGmailAPI.Checked && gmailservice != null)
                {
                    // The folder becomes a Gmail label; one of that name is reused.
                    IList<Google.Apis.Gmail.v1.Data.Label> lstLabels = gmailservice.Users.Labels.List("me").Execute().Labels;
                    if (lstLabels != null)
                    {
                        foreach (Google.Apis.Gmail.v1.Data.Label label in lstLabels)
                        {
                            if (string.Equals(label.Name, folder, StringComparison.OrdinalIgnoreCase))
                                strGmailLabelId = label.Id;
                        }
                    }
                    if (strGmailLabelId == null)
                    {
                        Google.Apis.Gmail.v1.Data.Label newLabel = new Google.Apis.Gmail.v1.Data.Label();
                        newLabel.Name = folder;
                        strGmailLabelId = gmailservice.Users.Labels.Create(newLabel, "me").Execute().Id;
                    }
                }
                else if ((code == 11 || code == 21 || code == 23) && chilkat == null)
                {
                    if (exFolder == null || string.IsNullOrEmpty(exFolder.Uri) || this.Client == null)
                    {
                        AppendLogLine("No destination folder for " + source + ", skipped");
                        return;
                    }
                    // Type 23 has a "CSV Files Location" box (MainWindow.ConversionType.cs): contacts go there.
                    if (code == 23 && txtexportRecoveryPath.Text.Trim().Length > 0)
                        strCsvPath = txtexportRecoveryPath.Text.Trim() + "\\" + strSourceName + ".csv";
                }
                else if (code != 3 && code != 4 && code != 9 && code != 21)
                {
                    AppendLogLine("Unknown target " + code + " for " + source + ", skipped");
                    return;
                }

                // A folder source ("C:\a\b\") gives its own files; its sub-folders come as entries
                // of their own.
                List<string> lstFiles = new List<string>();
                if (source.EndsWith("\\") || Directory.Exists(strSourcePath))
                {
                    foreach (string strFile in Directory.GetFiles(strSourcePath, "*", SearchOption.TopDirectoryOnly))
                        lstFiles.Add(strSourcePath + "\\" + GetSourceFileName(strFile));
                }
                else
                    lstFiles.Add(strSourcePath);
                lstFiles.Sort(StringComparer.OrdinalIgnoreCase);

                foreach (string strFile in lstFiles)
                {
                    if (blStopRequested)
                        break;
                    try
                    {
                        string strKind = GetSourceKind(strFile);
                        if (code == 4 && strKind.Length > 0)
                        {
                            // One .txt per source file, <folder>\<file name>.txt: its messages as
                            // mbox text (a "From " line, the headers, the body). The writer stays
                            // open for the next call on the same file and is replaced for a new one.
                            strTarget = folder + "\\" + GetSourceFileName(strFile) + ".txt";
                            if (mboxStorageWriter == null || strTxtWriterPath != strTarget)
                            {
                                if (mboxStorageWriter != null)
                                    ((MboxStorageWriter)mboxStorageWriter).Dispose();
                                mboxStorageWriter = new MboxStorageWriter(strTarget, false);
                                strTxtWriterPath = strTarget;
                            }
                        }
                        if (strKind == "mbox")
                        {
                            objSourceMboxReader = new MboxrdStorageReader(strFile);
                            MailMessage mail;
                            while (!blStopRequested && (mail = objSourceMboxReader.ReadNextMessage()) != null)
                                WriteItem(null, mail);
                        }
                        else if (strKind == "eml")
                            WriteItem(null, MailMessage.Load(strFile));
                        else if (strKind == "msg")
                            WriteItem(MapiMessage.Load(strFile).ToMapiMessageItem(), null);
                        else if (strKind == "vcf")
                        {
                            foreach (MapiContact contact in MapiContact.LoadAllFromVCard(strFile))
                            {
                                if (blStopRequested)
                                    break;
                                WriteItem(contact, null);
                            }
                        }
                        else if (strKind == "ics")
                        {
                            // Each call gives the next event, or null for one it could not build;
                            // iTotal counts both.
                            objSourceCalendarReader = new StreamReader(strFile);
                            bool blEOF = false;
                            int iTotal = 0;
                            int iFound = 0;
                            int iItemNo = 0;
                            while (!blEOF && !blStopRequested)
                            {
                                MapiCalendar calendar = CreateCalendarVcfFile(objSourceCalendarReader, iItemNo++, ref iTotal, ref blEOF);
                                if (calendar != null)
                                {
                                    iFound++;
                                    WriteItem(calendar, null);
                                }
                            }
                            iSkipped += iTotal - iFound;
                        }
                        else
                            AppendLogLine("Cannot read " + strFile + ", skipped");
                    }
                    catch (Exception ex)
                    {
                        AppendLogLine("Error reading " + strFile + ": " + ex.Message);
                    }
                    finally
                    {
                        ReleaseSourceResources();
                    }
                }
            }
            catch (Exception ex)
            {
                AppendLogLine("Error reading " + source + ": " + ex.Message);
            }
            AppendLogLine("Source: " + source + " | Target: " + strTarget + " | Items written: " + iWritten + " | Skipped: " + iSkipped);
        }

        /// <summary>
        /// The last segment of a path, split at "\" or "/" (Mono lists files with either).
        /// </summary>
        private static string GetSourceFileName(string strPath)
        {
            return strPath.Substring(Math.Max(strPath.LastIndexOf('\\'), strPath.LastIndexOf('/')) + 1);
        }

        /// <summary>
        /// "mbox", "eml", "msg", "vcf", "ics", or "" for a file the engine cannot read. Files of
        /// other names are mbox when they start with a "From " line.
        /// </summary>
        private string GetSourceKind(string strFile)
        {
            string strName = GetSourceFileName(strFile).ToLower();
            if (strName.EndsWith(".mbox") || strName.EndsWith(".mbx"))
                return "mbox";
            if (strName.EndsWith(".eml"))
                return "eml";
            if (strName.EndsWith(".msg"))
                return "msg";
            if (strName.EndsWith(".vcf") || strName.EndsWith(".vcard"))
                return "vcf";
            if (strName.EndsWith(".vcs") || strName.EndsWith(".ics") || strName.EndsWith(".ical"))
                return "ics";
            byte[] btHead = new byte[5];
            int iRead;
            using (FileStream fs = new FileStream(strFile, FileMode.Open, FileAccess.Read))
                iRead = fs.Read(btHead, 0, btHead.Length);
            return (Encoding.ASCII.GetString(btHead, 0, iRead) == "From ") ? "mbox" : "";
        }

        /// <summary>
        /// A free file path in strFolder named after the subject, cleaned as a folder name;
        /// " (1)", " (2)"... is added on a clash.
        /// </summary>
        private string GetUniqueFileName(string strFolder, string strSubject, string strExt)
        {
            string strName = (strSubject ?? string.Empty).Trim();
            CorrectingFolderName(ref strName);
            if (strName.Length > 100)
                strName = strName.Substring(0, 100).TrimEnd('.', ' ');
            if (strName.Length == 0)
                strName = "No Subject";
            string strPath = strFolder + "\\" + strName + strExt;
            for (int i = 1; File.Exists(strPath); i++)
                strPath = strFolder + "\\" + strName + " (" + i + ")" + strExt;
            return strPath;
        }

        /// <summary>
        /// One PDF page set: From, To, Date and Subject, then the plain body.
        /// </summary>
        private void WriteMailToPdf(string strPath, MailMessage mail)
        {
            iTextSharp.text.Document document = new iTextSharp.text.Document();
            using (FileStream fs = new FileStream(strPath, FileMode.Create))
            {
                iTextSharp.text.pdf.PdfWriter.GetInstance(document, fs);
                document.Open();
                document.Add(new iTextSharp.text.Paragraph("From: " + mail.From));
                document.Add(new iTextSharp.text.Paragraph("To: " + mail.To));
                document.Add(new iTextSharp.text.Paragraph("Date: " + mail.Date));
                document.Add(new iTextSharp.text.Paragraph("Subject: " + mail.Subject));
                document.Add(new iTextSharp.text.Paragraph(" "));
                document.Add(new iTextSharp.text.Paragraph(mail.Body ?? string.Empty));
                document.Close();
            }
        }

        /// <summary>
        /// The message as MIME bytes (written through a temporary .eml file).
        /// </summary>
        private byte[] GetMimeBytes(MailMessage mail)
        {
            string strTemp = Path.GetTempFileName();
            try
            {
                mail.Save(strTemp, SaveOptions.DefaultEml);
                return File.ReadAllBytes(strTemp);
            }
            finally
            {
                File.Delete(strTemp);
            }
        }
    }
}
