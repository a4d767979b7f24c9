using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Imap;
using Aspose.Email.PersonalInfo;
using Aspose.Email.Storage.Pst;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Microsoft.Identity.Client;

namespace WelneLix
{
    /// <summary>
    /// The form's state. The trial flag is read under several names: it is declared once and the
    /// other names are properties that read and write it.
    /// </summary>
    public partial class MainWindow : Form
    {
        // Source tree and the run's list
        private TreeNode _rootNode;
        private List<string> _paths = new List<string>();
        private bool _folderExportType;
        private string _tempLocation;
        private string strSourceDirectory = string.Empty;
        private List<string> srcMboxFiles = new List<string>();

        // The migration type: the index picked in cmbConversionType
        private int conversionTypeIndex;

        // The worker thread of a run
        private Thread migrationThread;

        // Message box caption; static because MigrateMailboxesToExchange reads MainWindow.messageBoxCaption
        private static string messageBoxCaption;

        // Stop flag: set by Stop/Cancel, read by the worker between items
        private volatile bool blStopRequested;

        // Licence and trial
        private bool isLicense;
        private bool bOverSyncLimits;
        private static bool blFullTrialSaving;
        private bool ForTrialVersion;
        private bool c169e499c7cc5fd8d7487bb26333a4ddc { get { return ForTrialVersion; } set { ForTrialVersion = value; } }
        private bool blShowTrialMessage { get { return ForTrialVersion; } set { ForTrialVersion = value; } }
        private bool flagRate { get { return ForTrialVersion; } set { ForTrialVersion = value; } }

        // Settings (start values: InitializeMigrationSettings)
        private string strInstallationPath, strOutpath, SAVEANDSHARE, pstPassword, strFolderName;
        private string nobrk, colon, semicolon, m_sTempFolderPath, MainFolderDelimiter;
        private string AppBrowserExePath, NoGlobalAdminInEmailID, strThunderDBXPath;
        private string strInbox, strDeletedItemsFolderName, strDraftsFolderName, strSentItemsFolderName, strSentmailFolderName;
        private string strOutboxFolderName, strJournalFolderName, strJunkEMailFolderName, strCalendarFolderName, strContactsFolderName;
        private string strNotesFolderName, strTasksFolderName, strTopLevelFolderNotes, strTopLevelFolderTasks, strFolderNamePrefix;
        private string strDefaultFolder;
        // Wizard step whose page texts GetPersonalFoldersControlStrings gives
        private int wizardStep;

        // Per-run flags and counters of the form
        private bool CreateFolder, IMAPDestinationCreated, GmailCreated, GmailConsent, GoogleConsent, moveToPst;
        private bool SetThunderDBXPath, showDeleteOption, newFolderCreated;
        private int LOCALIMPORT, MailsAdded, TotalMails, OldMailboxDataRead, NewMailboxDataRead;
        private string DomainName, ProfileName, fileLocation, filePathUpdated, workingDirectory;

        // IMAP login of a run
        private string imapServerName;
        private int imapServerPort;
        private string imapUserName;
        private string imapPassword;
        private ImapClient activeImapClient;
        private Chilkat.Imap activeChilkatImap;
        private string currentSourceFile;
        // Per-mailbox mode: source user names, their logins, and the stored logins with passwords
        private List<string> sourceUserNames = new List<string>();
        private List<string> destinationAccounts = new List<string>();
        private List<string> savedLogins = new List<string>();
        private List<string> savedPasswords = new List<string>();
        // The first folder level below the source root names the user or backup
        private bool blFirstLevelIsUser;

        // Gmail API
        private GmailService gmailservice;
        private UserCredential credential;
        private string cliendID, EASIP, tenantID, environment, serialID, legacyDN;
        private List<string> emailCount = new List<string>();

        // Exchange / Office 365
        private IEWSClient Client;
        private ExchangeMailboxInfo mailboxRootInfo;
        private ExchangeMailboxInfo oldMailboxStatistics, newMailboxStatistics;
        // The destination's mailboxes (Client.GetMailboxes()), offered by the account mapping
        private Contact[] destinationMailboxes = new Contact[0];
        private IPublicClientApplication publicClientApp;
        private OAuthNetworkCredential oauthCredential;
        private string ewsServiceUrl;
        private ExchangeFolderInfo mailboxRootFolderInfo, destinationFolderInfo, rptRootFolderInfo;
        private bool blMailboxPerUser;
        private List<string> mappedUserFolders = new List<string>();
        private List<string> mappedUserMailboxes = new List<string>();
        // Written by the upload for its retry and its report
        private string migrationName, strMessageUploadRoot, sImpersonatedUser, folderPath, destinationFolderPath, sourceMailId;
        private string strOutFileName, strReportFolderName, strRelativePathGlobal;
        private bool impersonateUser, importNameAndPath, retryCalendarFile, retryTaskFile, retryNotesFile, retryContactsFile;

        // PST and file outputs
        private PersonalStorage pstStore;
        private string strPstFilePath, strPstFilePathCopy, strPstDisplayName, c2d0b2a4ce4e282249dda78e5130a1656;
        private int icsAsMailMode, itemCount, convertedCount;
        // The TXT export's shared MboxStorageWriter, made by the first item written
        private object mboxStorageWriter;
        private string strFilePathToSaveTarGzFile;
    }
}
