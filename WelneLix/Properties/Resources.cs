namespace ArchiveMigratorHelper.Properties
{
    /// <summary>
    /// Texts and names read by MigrateMboxFilesToExchange: folder names, path markers (the
    /// English folder name plus "\") and the file kinds it tells apart.
    /// </summary>
    internal static class Resources
    {
        internal static string BackSlash { get { return @"\"; } }
        internal static string ForwardSlash { get { return "/"; } }
        // The parent URI of the message folder tree (EWS msgfolderroot).
        internal static string MsgFolderRoot { get { return "msgfolderroot"; } }

        // Folder names compared in lower case with EndsWith.
        internal static string InboxFolderName { get { return "inbox"; } }
        internal static string DeletedItemsFolderName { get { return "deleted items"; } }
        internal static string DraftsFolderName { get { return "drafts"; } }
        internal static string SentItemsFolderName { get { return "sent items"; } }
        internal static string OutboxFolderName { get { return "outbox"; } }
        internal static string rptCalendar { get { return "calendar"; } }
        internal static string rptContacts { get { return "contacts"; } }
        internal static string rptTasks { get { return "tasks"; } }
        internal static string rptNotes { get { return "notes"; } }
        internal static string rptJournal { get { return "journal"; } }
        internal static string rptJunkMail { get { return "junk e-mail"; } }
        // The texts MigrateMailboxesToExchange tests at the same spots.
        internal static string rptContactsType1 { get { return ".archive.pst"; } }
        internal static string rptContactsType2 { get { return ".nsf"; } }
        internal static string rptContactsType3 { get { return ".npf"; } }
        internal static string rptContactsType4 { get { return ".ntf"; } }
        internal static string rptContactsType5 { get { return ".nd2"; } }
        internal static string rptCalendarType1 { get { return ".ns2"; } }
        internal static string rptCalendarType2 { get { return ".nso"; } }
        internal static string rptNotesType1 { get { return "sent"; } }
        internal static string rptChatHistory { get { return ".archive.pst"; } }
        internal static string rptMailbox { get { return ".archive.ost"; } }
        internal static string rptFreebusy { get { return "Freebusy"; } }
        internal static string FreeBusyRootFolder { get { return "dav:/NonIPM"; } }

        // Path markers: the folder name and its separator (the Remove counts); as in
        // MigrateMailboxesToExchange, the path form replaced afterwards is the marker itself.
        internal static string IpmInbox { get { return @"Inbox\"; } }
        internal static string IpmInboxPath { get { return IpmInbox; } }
        internal static string DeletedItem { get { return @"Deleted Items\"; } }
        internal static string DeletedItemPath { get { return DeletedItem; } }
        internal static string IpmDrafts { get { return @"Drafts\"; } }
        internal static string IpmDraftsPath { get { return IpmDrafts; } }
        internal static string SentItems { get { return @"Sent Items\"; } }
        internal static string SentItemsShort { get { return @"Sent\"; } }
        internal static string SentItemsPath { get { return SentItems; } }
        internal static string IpmOutbox { get { return @"Outbox\"; } }
        internal static string IpmOutboxPath { get { return IpmOutbox; } }
        internal static string IpmJournal { get { return @"Journal\"; } }
        internal static string IpmJournalPath { get { return IpmJournal; } }
        internal static string JunkMail { get { return @"Junk E-mail\"; } }
        internal static string JunkMailPath { get { return JunkMail; } }
        internal static string IpmAppointment { get { return @"Calendar\"; } }
        internal static string IpmAppointmentPath { get { return IpmAppointment; } }
        internal static string IPMContact { get { return @"Contacts\"; } }
        internal static string IPMContactPath { get { return IPMContact; } }
        internal static string IPMNote { get { return @"Notes\"; } }
        internal static string IPMNotePath { get { return IPMNote; } }
        internal static string IPMTasks { get { return @"Tasks\"; } }
        internal static string IPMTasksPath { get { return IPMTasks; } }
        // The texts MigrateMailboxesToExchange tests at the same spot.
        internal static string RootFolderPrefix { get { return "/Outlook_Data"; } }
        internal static string RootFolderPrefixPath { get { return "undefined"; } }
        internal static string FolderSuffix { get { return "_FullTrialVersion"; } }

        // The probe next to a source file: a directory whose PST files tell the item type.
        internal static string CrawlDiscoverySearch { get { return @"\NoteStore"; } }
        internal static string PostBackSource { get { return "Directory"; } }
        internal static string PSTExtension { get { return "*.pst"; } }
        // Not evident: the extra text handed to ReadFolderStructure; the other callers pass "".
        internal static string Spoiler { get { return ""; } }
        internal static string NotAvailable { get { return "Unknown"; } }

        internal static string ReportFolderPrefix { get { return "Log_"; } }
        internal static string ReportFolderSuffix { get { return "_"; } }
        internal static string MigBatFilesLocation { get { return "\nSource mailbox -"; } }
        internal static string Processing { get { return "\nDestination mailbox -"; } }
        internal static string Error { get { return "Unable to impersonate user - "; } }
        internal static string SkippingStep { get { return "\n"; } }
        internal static string ErrorMsg { get { return "Error - "; } }
        internal static string RetryErrorMessage { get { return "\n\nPlease select the appropriate option "; } }
        internal static string Stopped { get { return "\nMigration to Exchange was cancelled"; } }
        internal static string Report3 { get { return "\nMigration to Exchange completed"; } }
        internal static string Location { get { return ".\n\nDestination folder created - "; } }
        internal static string ReportingSummary { get { return "\nDestination folder created - "; } }
        internal static string ReportStopped { get { return "\nMigration to Exchange was cancelled"; } }
        internal static string ReportCompleted { get { return "\nMigration to Exchange completed\n"; } }
        internal static string Report1 { get { return "To save your Reports in a text file you need to get the license."; } }
        internal static string Report2 { get { return "Please get the full version to remove all limits."; } }
        internal static string HTMLReportPath { get { return @"\Logs\Statistical_Report.txt"; } }
        internal static string IExplorer { get { return "notepad.exe"; } }
    }
}
