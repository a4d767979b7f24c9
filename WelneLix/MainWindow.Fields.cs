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
    /// The form's state. The files name one thing under several names: each is declared once and
    /// the other names are properties that read and write it.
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
        private int selectedSourceIndex;
        private int GMAILTYPE { get { return selectedSourceIndex; } set { selectedSourceIndex = value; } }
        private int destType { get { return selectedSourceIndex; } set { selectedSourceIndex = value; } }
        private int c3b3c8b0e20f687c536cd94a3f42400d2 { get { return selectedSourceIndex; } set { selectedSourceIndex = value; } }
        // 21 (Office 365) lets the Exchange upload reconnect on a 504
        private int intThreadCount { get { return selectedSourceIndex; } set { selectedSourceIndex = value; } }

        // The worker thread of a run
        private Thread _migrationThread;
        private Thread t { get { return _migrationThread; } set { _migrationThread = value; } }
        private Thread threadMigrate { get { return _migrationThread; } set { _migrationThread = value; } }

        // Message box caption; static because MigrateMailboxesToExchange reads MainWindow.str_Caption
        private static string str_Caption;
        private string currentMessageBoxCaption { get { return str_Caption; } set { str_Caption = value; } }
        private string strProductName { get { return str_Caption; } set { str_Caption = value; } }
        private string cce82c8eeb5646a6c0b309c0520e11916 { get { return str_Caption; } set { str_Caption = value; } }
        private string strproduct { get { return str_Caption; } set { str_Caption = value; } }
        private string _appName { get { return str_Caption; } set { str_Caption = value; } }
        private string strConverterName { get { return str_Caption; } set { str_Caption = value; } }
        private string strMessageCaption { get { return str_Caption; } set { str_Caption = value; } }

        // Stop flag: set by Stop/Cancel, read by the worker between items
        private volatile bool blUserCancelled;
        private bool c759493f16d01bf89a856ac9b9a23c0c0 { get { return blUserCancelled; } set { blUserCancelled = value; } }
        private bool blForceStop { get { return blUserCancelled; } set { blUserCancelled = value; } }
        private bool blUserStop { get { return blUserCancelled; } set { blUserCancelled = value; } }
        private bool m_blStopMigration { get { return blUserCancelled; } set { blUserCancelled = value; } }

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
        private string strDefaultFolderName;
        private string temp_NonIPM_FolderName { get { return strDefaultFolderName; } set { strDefaultFolderName = value; } }
        private string strFallbackFolderName { get { return strDefaultFolderName; } set { strDefaultFolderName = value; } }
        // Wizard step whose page texts GetPersonalFoldersControlStrings gives
        private int c1c6ad321d25742d8f5a495c7bb50d8b1;

        // Per-run flags and counters of the form
        private bool CreateFolder, IMAPDestinationCreated, GmailCreated, GmailConsent, GoogleConsent, moveToPst;
        private bool SetThunderDBXPath, showDeleteOption, newFolderCreated;
        private int LOCALIMPORT, MailsAdded, TotalMails, OldMailboxDataRead, NewMailboxDataRead;
        private string DomainName, ProfileName, fileLocation, filePathUpdated, workingDirectory;

        // IMAP login of a run; the port is passed as an out argument under both of its names
        private string googleIMAPServerName;
        private string Server { get { return googleIMAPServerName; } set { googleIMAPServerName = value; } }
        private string cb868377dde3d20fab521e708f46e2d03 { get { return googleIMAPServerName; } set { googleIMAPServerName = value; } }
        private int serverPort;
        private ref int emailPort { get { return ref serverPort; } }
        private int ced58b9132684de87f7efdec333505a8d { get { return serverPort; } set { serverPort = value; } }
        private string googlegMailUserName;
        private string emailAccount { get { return googlegMailUserName; } set { googlegMailUserName = value; } }
        private string c3bfe4293ea44cfb6cb6bb2c5e5251355 { get { return googlegMailUserName; } set { googlegMailUserName = value; } }
        private string googlePassword;
        private string emailPwd { get { return googlePassword; } set { googlePassword = value; } }
        private string cb826d8d3abc354e3bc0a2aff78f07f5c { get { return googlePassword; } set { googlePassword = value; } }
        private ImapClient c79953ff411ffddb3df80b143a0ffa3f1;
        private Chilkat.Imap ca9662269625fe343432f13a42fdf4930;
        private string c972b75727704e2aa102c3202d40d0f66;
        // Per-mailbox mode: source user names, their logins, and the stored logins with passwords
        private List<string> c07b54acfd69230b14c7218fc709e1852 = new List<string>();
        private List<string> c1751c10fb441c55fcb73a4fc2e55c1fa = new List<string>();
        private List<string> c312b1cef77eeecce043934c2e6380979 = new List<string>();
        private List<string> cd36b7bf835706b4df658e46da8416de5 = new List<string>();
        // The first folder level below the source root names the user or backup
        private bool c738ae715aa151d469d6ca77897ef5bc7;

        // Gmail API
        private GmailService gmailservice;
        private UserCredential credential;
        private string cliendID, EASIP, tenantID, environment, serialID, legacyDN;
        private List<string> emailCount = new List<string>();

        // Exchange / Office 365
        private IEWSClient Client;
        private ExchangeMailboxInfo mailboxInfo;
        private ExchangeMailboxInfo c99bec98abdd98b1e6e4fa0134d91dafb { get { return mailboxInfo; } set { mailboxInfo = value; } }
        private ExchangeMailboxInfo myMailboxInfo { get { return mailboxInfo; } set { mailboxInfo = value; } }
        private ExchangeMailboxInfo ExchangeMailboxRootInfo { get { return mailboxInfo; } set { mailboxInfo = value; } }
        private ExchangeMailboxInfo oldMailboxStatistics, newMailboxStatistics;
        // The destination's mailboxes (Client.GetMailboxes()), offered by the account mapping
        private Contact[] oldContacts = new Contact[0];
        private Contact[] c2578cb26d44069b7e258f087b4360925 { get { return oldContacts; } set { oldContacts = value; } }
        private IPublicClientApplication publicClientApp;
        private IPublicClientApplication cc1fab42be7c7fee78178f7cdd8d43b15 { get { return publicClientApp; } set { publicClientApp = value; } }
        private OAuthNetworkCredential oauthCredential;
        private OAuthNetworkCredential cb87f242cb8719a74c962e83aa5e7bbe7 { get { return oauthCredential; } set { oauthCredential = value; } }
        private string ewsServiceUrl;
        private string ca4eb69360dcc74bcf6c78042c3e0f17b { get { return ewsServiceUrl; } set { ewsServiceUrl = value; } }
        private ExchangeFolderInfo c00d83f58052113d2df4bcca08a812348, destinationFolderInfo, rptRootFolderInfo;
        private bool blMultipleMailboxes;
        private bool blRootFolder { get { return blMultipleMailboxes; } set { blMultipleMailboxes = value; } }
        private List<string> srcMailboxNames = new List<string>();
        private List<string> userFolders { get { return srcMailboxNames; } set { srcMailboxNames = value; } }
        private List<string> destMailboxNames = new List<string>();
        private List<string> userEmailAddrs { get { return destMailboxNames; } set { destMailboxNames = value; } }
        // Written by the upload for its retry and its report
        private string migrationName, strMessageUploadRoot, sImpersonatedUser, folderPath, destionationFolderPath, sourceMailId;
        private string strOutFileName, strReportFolderName, strRelativePathGlobal;
        private bool impersonateUser, importNameAndPath, isLotusMail, isLotusContacts, isLotusNotes, isLotusCalendar;

        // PST and file outputs
        private PersonalStorage c720bc5c886dc752d0d4c88885aa7a787;
        private string ce52c14d38eabbfe812638336bae7cc1d, c08cbe6da3ed86d98dd991546af3aeaa0, cdbe79479f111d234fc6eff1719fdbbd6, c2d0b2a4ce4e282249dda78e5130a1656;
        private int c8866f28cdec8d1632538b465adeec73c, c18b8c062b54d3b765970900f81e5bcea, cee00e2afd2e26501f8a7ca98dc6b1a9f;
        // The TXT export's shared MboxStorageWriter, made by the first item written
        private object mboxStorageWriter;
        private string strFilePathToSaveTarGzFile;

        // Controls named differently from file to file
        private Button simpleButton1 { get { return cmdStart; } }
        private Button btnMigrate { get { return cmdStart; } }
        private Button okDomainButton { get { return btnSelect; } }
        private Panel mainPanel { get { return m_objPanelDestConnectInfo; } }
        private ComboBox cmbMigrationType { get { return cmbConversionType; } }
        private ComboBox cmbOutputType { get { return cmbconvto; } }
        private TextBox txtAccount { get { return userNameTextbox; } }
        private TextBox tbUploadFullUsername { get { return userNameTextbox; } }
        private TextBox cab3294220492e1a714fc00a509e5e5a1 { get { return userNameTextbox; } }
        private TextBox txtPassword { get { return passwordTextbox; } }
        private TextBox tbUploadPassword { get { return passwordTextbox; } }
        private TextBox c08dfc4affce25a6223aa715e461289d6 { get { return passwordTextbox; } }
        private TextBox txtGuidance { get { return serverTextbox; } }
        private TextBox txtServer { get { return portTextbox; } }
        private TextBox domainName { get { return txtOutputLocation; } }
        private TextBox c777ef004c116f0ad953a9e968b69c9c8 { get { return txtOutputLocation; } }
        private TextBox tsDestinationDirectory { get { return txtOutputLocation; } }
        private CheckBox chkZohoSMTP { get { return check_google_gmail; } }
        private CheckBox c67eb047881d2929baf83cbec9e7a182a { get { return chkOAuth; } }
        private CheckBox c075e4861410278a025ad2337035b55c8 { get { return chkGmailAPI; } }
        private DataGridView c54549b7bc66a158c70c636279a6a3ff8 { get { return dataGrid1; } }
        private ContextMenuStrip cb17ede6d00be48aa8b3850dd7671741e { get { return contextMenuStrip; } }
        private SaveFileDialog c615a804e1920b69ab5a978f73bcf9019 { get { return sfile; } }
        // The same options under their names in the two Exchange uploads
        private TextBox tbUploadFolderName { get { return txtMigrationName; } }
        private RadioButton rdoLS { get { return rbDuplicateItems; } }
        private RadioButton rdoUploadToMailbox { get { return rbSelectCustomLocation; } }
        private CheckBox rdoUploadToRootFolder { get { return checkBoxMergeMultipleUserOntoOne; } }
        private CheckBox RBSpecified { get { return importItemNamesCheckBox; } }
        private CheckBox journalCheckBox { get { return cbMail; } }
        private CheckBox inboxCheckBox { get { return cbAppointment; } }
        private CheckBox chatHistoryCheckBox { get { return cbContact; } }
        private CheckBox innab { get { return cbTask; } }
        private CheckBox callHistoryCheckBox { get { return cbNotes; } }
        private CheckBox checkBoxChatHistoryDatesFolder { get { return cbChangeSplFolder; } }
        private CheckBox cbRemoveFolderNameDuplicates { get { return cbChangeSplFolder; } }
    }
}
