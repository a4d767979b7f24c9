using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        // Decode reads this table: the 6-bit value of each character of the IMAP modified base64
        // alphabet (RFC 3501), 0xFF for every other character below 128.
        private static readonly byte[] modifiedBase64DecodeTable = CreateDecodeTable("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+,");

        private static byte[] CreateDecodeTable(string alphabet)
        {
            byte[] table = new byte[128];
            for (int i = 0; i < table.Length; i++)
                table[i] = byte.MaxValue;
            for (int i = 0; i < alphabet.Length; i++)
                table[alphabet[i]] = (byte)i;
            return table;
        }

        /// <summary>
        /// Start values of the settings the run code reads, then the licence check on the type list.
        /// </summary>
        private void InitializeMigrationSettings()
        {
            strInstallationPath = Application.StartupPath;
            messageBoxCaption = "WelneLix";
            strOutpath = "opath";
            SAVEANDSHARE = "WelneLix";
            pstPassword = SAVEANDSHARE;
            wizardStep = 1;
            // The calendar reader builds its work file in the run's folder; lines are CRLF and the
            // markers are iCalendar's escaped colon and semicolon.
            m_sTempFolderPath = _tempLocation;
            nobrk = "\r\n";
            colon = @"\:";
            semicolon = @"\;";
            MainFolderDelimiter = "/";
            strDefaultFolder = "Migrated Items";
            // The Office 365 folder mapping compares paths with the English folder names.
            strInbox = "Inbox";
            strDeletedItemsFolderName = "Deleted Items";
            strDraftsFolderName = "Drafts";
            strSentItemsFolderName = "Sent Items";
            strSentmailFolderName = "Sent";
            strOutboxFolderName = "Outbox";
            strJournalFolderName = "Journal";
            strJunkEMailFolderName = "Junk E-mail";
            strCalendarFolderName = "Calendar";
            strContactsFolderName = "Contacts";
            strNotesFolderName = strTopLevelFolderNotes = "Notes";
            strTasksFolderName = strTopLevelFolderTasks = "Tasks";
            // No licence key exists: the copy is unlicensed and runs as a trial.
            isLicense = false;
            c169e499c7cc5fd8d7487bb26333a4ddc = true;
            blFullTrialSaving = false;
            CleanWindowsMigrator();
        }

        private bool IsMigratingToOffice365()
        {
            return conversionTypeIndex == 21 || conversionTypeIndex == 22;
        }
    }
}
