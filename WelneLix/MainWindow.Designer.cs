using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        private IContainer components = null;

        private TabControl grpComboBoxes;
        private TabPage tabSource, tabDest, tabTypeOptions, tabExchange, tabFilters, tabMapping, tabThunderDBXpath;
        private Panel m_objPanelDestConnectInfo, pnlUsers, pnlRoot, pnlTarget;
        private GroupBox grpMapping;
        private TreeView tvSource;
        private DataGridView gridMapping;
        private ContextMenuStrip accountMenu;
        private BackgroundWorker backgroundWorker1;
        private OpenFileDialog openFileDialog, openSettingsDialog;
        private SaveFileDialog savePstDialog, saveSettingsDialog;
        private FolderBrowserDialog fbd;
        private LinkLabel linkLabel;
        private Button btnStart, btnCancel, btnSelect, btnBrowseSource, Button1, btnexportRecoveryPath, cmdexport, btnSaveSettings, btnRestoreSettings;
        private Label LabelWait, labelStatus, labelCopyingBox, lblType, lblPageTitle, lblPageSubtitle, lblPageDescription, lblPageHint, lblSourceFolder;
        private Label domainLabel, lblSources, userNameLabel, passwordLabel, serverLabel, portLabel, labelSMTPPort, lblProfile, LblAccount;
        private Label lblPstFilePath, lblexportRecoveryPath, lbldownloadpath, lblSourceConOpt, lblMigrationName, lblFilterTo, lblMapMode, lblThunderbird;
        private Label lblMapStatus, lblMapHint;
        private TextBox tbPST, txtOutputPath, txtSourceFilePath, txtLoginName, txtLoginPassword, txtServerName, txtServerPort, txtFileName;
        private TextBox txtcontactname, txtproviderkey, txtexportRecoveryPath, txtexportpathAll, txtexport, txtUploadFolderName;
        private TextBox txtSubjectFilter, txtFromFilter, txtToFilter;
        private TextBox txtFilter4, txtFilter5, txtFilter6;
        private ComboBox cmbConversionType, cmbOutputFormat, comboConnectType, comboProfile, cmbLabel, cmbScheduleType, cmbSourceCon, cmbexportoptions;
        private ComboBox cmbMapMode;
        private CheckBox chkPstPerBackup, chkDecodeFolderNames, check_outlook, check_outlook_microsoft365, check_google_gmail;
        private CheckBox chkGmailAPI, chkOAuth, chkLoginPerMailbox, chkDeleteTargetFolder;
        private CheckBox chkSetSchedule, chkFileName, chkDelete, chkMergeToSingle, chkHideProcess;
        private CheckBox chkdeletefiles, chkenablerecoverymode, chkautoduplicateremoval, chkenableccmode, chkDeleteIncrementalFiles;
        private CheckBox chkPrintCalSummary, chkPrintContactSummary, chkPrintTaskSummary, chkPrintNoteSummary;
        private CheckBox chkgroupmultipstoDestPSTorMBOX, chksinglepstsource, chkexportfilter;
        private CheckBox chkMergeIntoStandardFolders, cbChangeSplFolder, importItemNamesCheckBox, cbMail, cbAppointment, cbContact, cbTask, cbNotes, cbCreateFolderAttr;
        private CheckBox chkDateFilter, chkSubjectFilter, chkFromFilter, chkToFilter;
        private CheckBox chkFilter4, chkFilter5, chkFilter6;
        private CheckBox chkOption1, chkOption2, chkOption3, chkOption4;
        private CheckBox chkOption5, chkOption6, chkOption7, chkOption8;
        private CheckBox chkMapAccounts;
        private RadioButton rbMailboxPerUser, rbSingleMailbox, rbUnderMailboxRoot, rbDefaultLocation, rbTargetPlatform, rbOwnMailbox;
        private DateTimePicker dtpFromDate, dtpToDate;

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Places a control on its parent at (x, y): w wide, or sized to its text when w is 0.
        /// </summary>
        private static T Put<T>(Control parent, T control, string name, string text, int x, int y, int w) where T : Control
        {
            control.Name = name;
            control.Text = text;
            control.Location = new Point(x, y);
            if (w > 0)
                control.Width = w;
            else
                control.AutoSize = true;
            parent.Controls.Add(control);
            return control;
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.SuspendLayout();
            this.ClientSize = new Size(900, 624);
            this.grpComboBoxes = Put(this, new TabControl(), "grpComboBoxes", "", 8, 8, 884);
            this.grpComboBoxes.Height = 460;
            this.grpComboBoxes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabSource = new TabPage("Source") { Name = "tabSource" };
            this.tabDest = new TabPage("Destination") { Name = "tabDest" };
            this.tabTypeOptions = new TabPage("Type options") { Name = "tabTypeOptions" };
            this.tabExchange = new TabPage("Exchange") { Name = "tabExchange" };
            this.tabFilters = new TabPage("Filters") { Name = "tabFilters" };
            this.tabMapping = new TabPage("Accounts") { Name = "tabMapping" };
            this.tabThunderDBXpath = new TabPage("Thunderbird") { Name = "tabThunderDBXpath" };
            this.grpComboBoxes.TabPages.AddRange(new TabPage[] { tabSource, tabDest, tabTypeOptions, tabExchange, tabFilters, tabMapping, tabThunderDBXpath });

            // Source page: the type, the page texts, the source folder and its tree
            this.lblType = Put(tabSource, new Label(), "lblType", "Migration type:", 10, 14, 0);
            this.cmbConversionType = Put(tabSource, new ComboBox(), "cmbConversionType", "", 130, 10, 300);
            this.cmbConversionType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbConversionType.MaxDropDownItems = 28;
            this.cmbConversionType.Items.AddRange(new object[] { "Outlook PST files", "MBOX files", "EML files", "MSG files", "EMLX files",
                "vCard files (VCF)", "OST files", "OLM files", "MBX files", "Apple Mail folders", "DBX files", "EDB files",
                "vCalendar files (VCS)", "iCalendar files (ICS)", "Address book files (WAB, PAB)", "CSV files", "Lotus Notes NSF",
                "Text files (TXT)", "Mail folders", "Thunderbird", "JSON mail lists", "Office 365", "Google (download MBOX)",
                "Exchange Server", "Gmail", "Google account", "Yahoo! Mail", "IMAP server" });
            this.cmbConversionType.SelectedIndexChanged += new System.EventHandler(this.cmbConversionType_SelectedIndexChanged);
            this.lblPageTitle = Put(tabSource, new Label(), "lblPageTitle", "", 450, 8, 0);
            this.lblPageTitle.Font = new Font(this.Font, FontStyle.Bold);
            this.lblPageSubtitle = Put(tabSource, new Label(), "lblPageSubtitle", "", 450, 28, 0);
            this.lblPageDescription = Put(tabSource, new Label(), "lblPageDescription", "", 450, 48, 0);
            this.lblSourceFolder = Put(tabSource, new Label(), "lblSourceFolder", "Source folder:", 10, 84, 0);
            this.tbPST = Put(tabSource, new TextBox(), "tbPST", "", 130, 80, 600);
            this.btnBrowseSource = Put(tabSource, new Button(), "btnBrowseSource", "Browse...", 740, 78, 110);
            this.btnBrowseSource.Click += new System.EventHandler(this.btnBrowseSource_Click);
            this.tvSource = Put(tabSource, new TreeView(), "tvSource", "", 10, 110, 840);
            this.tvSource.Height = 280;
            this.tvSource.CheckBoxes = true;
            this.tvSource.BeforeExpand += new TreeViewCancelEventHandler(this.tvSource_BeforeExpand);
            this.tvSource.AfterCheck += new TreeViewEventHandler(this.tvSource_AfterCheck);
            this.lblPageHint = Put(tabSource, new Label(), "lblPageHint", "", 10, 398, 0);

            // Destination page: output, format, account, connection and schedule
            this.m_objPanelDestConnectInfo = new Panel { Name = "m_objPanelDestConnectInfo", Dock = DockStyle.Fill };
            this.tabDest.Controls.Add(this.m_objPanelDestConnectInfo);
            Panel p = this.m_objPanelDestConnectInfo;
            this.domainLabel = Put(p, new Label(), "domainLabel", "Output location:", 10, 16, 0);
            this.txtOutputPath = Put(p, new TextBox(), "txtOutputPath", "", 170, 12, 560);
            this.btnSelect = Put(p, new Button(), "btnSelect", "Browse...", 740, 10, 110);
            this.btnSelect.Click += new System.EventHandler(this.LocationSelection);
            this.lblSources = Put(p, new Label(), "lblSources", "Work folder and format:", 10, 46, 0);
            this.txtSourceFilePath = Put(p, new TextBox(), "txtSourceFilePath", "", 170, 42, 560);
            this.cmbOutputFormat = Put(p, new ComboBox(), "cmbOutputFormat", "", 740, 42, 110);
            this.cmbOutputFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbOutputFormat.Items.AddRange(new object[] { "PST", "PDF", "TXT", "MSG" });
            this.chkPstPerBackup = Put(p, new CheckBox(), "chkPstPerBackup", "One PST file per backup folder", 10, 72, 0);
            this.chkDecodeFolderNames = Put(p, new CheckBox(), "chkDecodeFolderNames", "Decode encoded folder names", 300, 72, 0);
            this.userNameLabel = Put(p, new Label(), "userNameLabel", "User name:", 10, 108, 0);
            this.txtLoginName = Put(p, new TextBox(), "txtLoginName", "", 170, 104, 240);
            this.passwordLabel = Put(p, new Label(), "passwordLabel", "Password:", 430, 108, 0);
            this.txtLoginPassword = Put(p, new TextBox(), "txtLoginPassword", "", 530, 104, 200);
            this.txtLoginPassword.UseSystemPasswordChar = true;
            this.serverLabel = Put(p, new Label(), "serverLabel", "Server:", 10, 138, 0);
            this.txtServerName = Put(p, new TextBox(), "txtServerName", "", 170, 134, 240);
            this.portLabel = Put(p, new Label(), "portLabel", "Port:", 430, 138, 0);
            this.txtServerPort = Put(p, new TextBox(), "txtServerPort", "", 530, 134, 80);
            this.labelSMTPPort = Put(p, new Label(), "labelSMTPPort", "Connection:", 10, 168, 0);
            this.comboConnectType = Put(p, new ComboBox(), "comboConnectType", "", 170, 164, 150);
            this.lblProfile = Put(p, new Label(), "lblProfile", "Profile:", 430, 168, 0);
            this.comboProfile = Put(p, new ComboBox(), "comboProfile", "", 530, 164, 200);
            this.LblAccount = Put(p, new Label(), "LblAccount", "Label:", 10, 198, 0);
            this.cmbLabel = Put(p, new ComboBox(), "cmbLabel", "", 170, 194, 240);
            this.cmbLabel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLabel.Items.Add("INBOX");
            this.chkSetSchedule = Put(p, new CheckBox(), "chkSetSchedule", "Schedule:", 10, 236, 0);
            this.cmbScheduleType = Put(p, new ComboBox(), "cmbScheduleType", "", 170, 234, 150);
            this.cmbScheduleType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbScheduleType.Items.AddRange(new object[] { "Once", "Daily", "Weekly" });
            this.chkFileName = Put(p, new CheckBox(), "chkFileName", "File name:", 430, 236, 0);
            this.txtFileName = Put(p, new TextBox(), "txtFileName", "", 530, 234, 200);
            this.chkDelete = Put(p, new CheckBox(), "chkDelete", "Delete", 10, 262, 0);
            this.chkMergeToSingle = Put(p, new CheckBox(), "chkMergeToSingle", "Merge into one file", 300, 262, 0);
            this.chkHideProcess = Put(p, new CheckBox(), "chkHideProcess", "Hide the progress", 590, 262, 0);

            // Type options page: the controls the type change shows or hides
            TabPage o = this.tabTypeOptions;
            this.lblPstFilePath = Put(o, new Label(), "lblPstFilePath", "Download location", 10, 16, 0);
            this.Button1 = Put(o, new Button(), "Button1", "Select...", 400, 10, 110);
            this.txtcontactname = Put(o, new TextBox(), "txtcontactname", "", 10, 42, 250);
            this.txtproviderkey = Put(o, new TextBox(), "txtproviderkey", "", 280, 42, 250);
            this.lblexportRecoveryPath = Put(o, new Label(), "lblexportRecoveryPath", "Recovery source folder", 10, 76, 0);
            this.txtexportRecoveryPath = Put(o, new TextBox(), "txtexportRecoveryPath", "", 200, 72, 400);
            this.btnexportRecoveryPath = Put(o, new Button(), "btnexportRecoveryPath", "Browse...", 610, 70, 90);
            this.cmbSourceCon = Put(o, new ComboBox(), "cmbSourceCon", "", 710, 72, 140);
            this.lbldownloadpath = Put(o, new Label(), "lbldownloadpath", "", 10, 106, 0);
            this.lblSourceConOpt = Put(o, new Label(), "lblSourceConOpt", "", 400, 106, 0);
            this.chkdeletefiles = Put(o, new CheckBox(), "chkdeletefiles", "Delete the files after the run", 10, 130, 0);
            this.chkenablerecoverymode = Put(o, new CheckBox(), "chkenablerecoverymode", "Recovery mode", 300, 130, 0);
            this.chkautoduplicateremoval = Put(o, new CheckBox(), "chkautoduplicateremoval", "Remove duplicates", 590, 130, 0);
            this.chkenableccmode = Put(o, new CheckBox(), "chkenableccmode", "CC mode", 10, 156, 0);
            this.chkDeleteIncrementalFiles = Put(o, new CheckBox(), "chkDeleteIncrementalFiles", "Incremental run", 300, 156, 0);
            this.chkPrintCalSummary = Put(o, new CheckBox(), "chkPrintCalSummary", "Calendar summary", 10, 182, 0);
            this.chkPrintContactSummary = Put(o, new CheckBox(), "chkPrintContactSummary", "Contacts summary", 220, 182, 0);
            this.chkPrintTaskSummary = Put(o, new CheckBox(), "chkPrintTaskSummary", "Tasks summary", 430, 182, 0);
            this.chkPrintNoteSummary = Put(o, new CheckBox(), "chkPrintNoteSummary", "Notes summary", 640, 182, 0);
            this.txtexportpathAll = Put(o, new TextBox(), "txtexportpathAll", "", 10, 210, 390);
            this.chkgroupmultipstoDestPSTorMBOX = Put(o, new CheckBox(), "chkgroupmultipstoDestPSTorMBOX", "Group several stores into one", 420, 212, 0);
            this.chksinglepstsource = Put(o, new CheckBox(), "chksinglepstsource", "Single store source", 680, 212, 0);
            this.chkexportfilter = Put(o, new CheckBox(), "chkexportfilter", "Export filter", 10, 242, 0);
            this.cmbexportoptions = Put(o, new ComboBox(), "cmbexportoptions", "", 170, 240, 200);
            this.cmdexport = Put(o, new Button(), "cmdexport", "Export", 10, 270, 110);
            this.txtexport = Put(o, new TextBox(), "txtexport", "", 130, 272, 400);

            // Exchange page: upload options; each radio choice has its alternative beside it
            TabPage x = this.tabExchange;
            this.lblMigrationName = Put(x, new Label(), "lblMigrationName", "Migration folder:", 10, 16, 0);
            this.txtUploadFolderName = Put(x, new TextBox(), "txtUploadFolderName", "", 170, 12, 300);
            this.pnlUsers = Put(x, new Panel(), "pnlUsers", "", 10, 40, 840);
            this.pnlRoot = Put(x, new Panel(), "pnlRoot", "", 10, 68, 840);
            this.pnlTarget = Put(x, new Panel(), "pnlTarget", "", 10, 190, 840);
            this.pnlUsers.Height = this.pnlRoot.Height = this.pnlTarget.Height = 26;
            this.rbMailboxPerUser = Put(pnlUsers, new RadioButton(), "rbMailboxPerUser", "One mailbox per user folder", 0, 3, 0);
            this.rbSingleMailbox = Put(pnlUsers, new RadioButton(), "rbSingleMailbox", "All into the signed-in mailbox", 300, 3, 0);
            this.rbUnderMailboxRoot = Put(pnlRoot, new RadioButton(), "rbUnderMailboxRoot", "Under the mailbox root", 0, 3, 0);
            this.rbDefaultLocation = Put(pnlRoot, new RadioButton(), "rbDefaultLocation", "At the default location", 300, 3, 0);
            this.rbTargetPlatform = Put(pnlTarget, new RadioButton(), "rbTargetPlatform", "Office 365: into the mapped user's mailbox", 0, 3, 0);
            this.rbOwnMailbox = Put(pnlTarget, new RadioButton(), "rbOwnMailbox", "Into the signed-in mailbox", 300, 3, 0);
            this.rbSingleMailbox.Checked = this.rbDefaultLocation.Checked = this.rbOwnMailbox.Checked = true;
            this.chkMergeIntoStandardFolders = Put(x, new CheckBox(), "chkMergeIntoStandardFolders", "Merge into the standard folders", 10, 104, 0);
            this.cbChangeSplFolder = Put(x, new CheckBox(), "cbChangeSplFolder", "Use localized standard folder names", 10, 130, 0);
            this.importItemNamesCheckBox = Put(x, new CheckBox(), "importItemNamesCheckBox", "Selected item types only:", 10, 156, 0);
            this.cbMail = Put(x, new CheckBox(), "cbMail", "Mail", 220, 156, 0);
            this.cbAppointment = Put(x, new CheckBox(), "cbAppointment", "Calendar", 300, 156, 0);
            this.cbContact = Put(x, new CheckBox(), "cbContact", "Contacts", 400, 156, 0);
            this.cbTask = Put(x, new CheckBox(), "cbTask", "Tasks", 500, 156, 0);
            this.cbNotes = Put(x, new CheckBox(), "cbNotes", "Notes", 580, 156, 0);
            this.cbCreateFolderAttr = Put(x, new CheckBox(), "cbCreateFolderAttr", "Office 365: create the folders", 10, 222, 0);

            // Filters page: date range, text filters, saved options, save/restore
            TabPage f = this.tabFilters;
            this.chkDateFilter = Put(f, new CheckBox(), "chkDateFilter", "Dates from:", 10, 12, 0);
            this.dtpFromDate = Put(f, new DateTimePicker(), "dtpFromDate", "", 150, 10, 200);
            this.lblFilterTo = Put(f, new Label(), "lblFilterTo", "to:", 360, 14, 0);
            this.dtpToDate = Put(f, new DateTimePicker(), "dtpToDate", "", 400, 10, 200);
            this.chkSubjectFilter = Put(f, new CheckBox(), "chkSubjectFilter", "Subject:", 10, 42, 0);
            this.txtSubjectFilter = Put(f, new TextBox(), "txtSubjectFilter", "", 150, 40, 450);
            this.chkFromFilter = Put(f, new CheckBox(), "chkFromFilter", "From:", 10, 70, 0);
            this.txtFromFilter = Put(f, new TextBox(), "txtFromFilter", "", 150, 68, 450);
            this.chkToFilter = Put(f, new CheckBox(), "chkToFilter", "To:", 10, 98, 0);
            this.txtToFilter = Put(f, new TextBox(), "txtToFilter", "", 150, 96, 450);
            this.chkFilter4 = Put(f, new CheckBox(), "chkFilter4", "Filter 4:", 10, 126, 0);
            this.txtFilter4 = Put(f, new TextBox(), "txtFilter4", "", 150, 124, 450);
            this.chkFilter5 = Put(f, new CheckBox(), "chkFilter5", "Filter 5:", 10, 154, 0);
            this.txtFilter5 = Put(f, new TextBox(), "txtFilter5", "", 150, 152, 450);
            this.chkFilter6 = Put(f, new CheckBox(), "chkFilter6", "Filter 6:", 10, 182, 0);
            this.txtFilter6 = Put(f, new TextBox(), "txtFilter6", "", 150, 180, 450);
            this.chkOption1 = Put(f, new CheckBox(), "chkOption1", "Option 1", 10, 216, 0);
            this.chkOption2 = Put(f, new CheckBox(), "chkOption2", "Option 2", 220, 216, 0);
            this.chkOption3 = Put(f, new CheckBox(), "chkOption3", "Option 3", 430, 216, 0);
            this.chkOption4 = Put(f, new CheckBox(), "chkOption4", "Option 4", 640, 216, 0);
            this.chkOption5 = Put(f, new CheckBox(), "chkOption5", "Option 5", 10, 242, 0);
            this.chkOption6 = Put(f, new CheckBox(), "chkOption6", "Option 6", 220, 242, 0);
            this.chkOption7 = Put(f, new CheckBox(), "chkOption7", "Option 7", 430, 242, 0);
            this.chkOption8 = Put(f, new CheckBox(), "chkOption8", "Option 8", 640, 242, 0);
            this.btnSaveSettings = Put(f, new Button(), "btnSaveSettings", "Save settings...", 10, 280, 150);
            this.btnSaveSettings.Click += new System.EventHandler(this.btnSaveSettings_Click);
            this.btnRestoreSettings = Put(f, new Button(), "btnRestoreSettings", "Restore settings...", 170, 280, 150);
            this.btnRestoreSettings.Click += new System.EventHandler(this.btnRestoreSettings_Click);

            // Accounts page: the map trigger, the mapping grid and the menu of its column 1
            TabPage m = this.tabMapping;
            this.chkMapAccounts = Put(m, new CheckBox(), "chkMapAccounts", "Map accounts...", 10, 10, 150);
            this.chkMapAccounts.Appearance = Appearance.Button;
            this.chkMapAccounts.TextAlign = ContentAlignment.MiddleCenter;
            this.chkMapAccounts.Click += new System.EventHandler(this.btnMapAccounts_Click);
            this.lblMapMode = Put(m, new Label(), "lblMapMode", "Mailboxes:", 180, 16, 0);
            this.cmbMapMode = Put(m, new ComboBox(), "cmbMapMode", "", 260, 12, 200);
            this.cmbMapMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbMapMode.Items.AddRange(new object[] { "Signed-in mailbox", "Same names", "Mapped accounts" });
            this.lblMapStatus = Put(m, new Label(), "lblMapStatus", "No accounts mapped yet.", 480, 16, 0);
            this.lblMapHint = Put(m, new Label(), "lblMapHint", "Pick the accounts, then click a Destination cell to choose from them.", 10, 44, 0);
            this.grpMapping = Put(m, new GroupBox(), "grpMapping", "Mapping", 10, 68, 840);
            this.grpMapping.Height = 330;
            this.grpMapping.Enabled = false;
            this.gridMapping = new DataGridView { Name = "gridMapping", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true,
                RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            this.grpMapping.Controls.Add(this.gridMapping);
            this.gridMapping.Columns.Add("colSource", "Source");
            this.gridMapping.Columns.Add("colDestination", "Destination");
            this.gridMapping.Columns.Add("colStatus", "Status");
            this.gridMapping.CellMouseClick += new DataGridViewCellMouseEventHandler(this.gridMapping_CellMouseClick);
            this.accountMenu = new ContextMenuStrip(this.components);
            this.accountMenu.Name = "accountMenu";

            this.lblThunderbird = Put(tabThunderDBXpath, new Label(), "lblThunderbird", "Thunderbird profile folder", 10, 14, 0);

            // Below the pages: the account options (the run code reads them only while they
            // are visible, so they stay outside the pages), status, link, Cancel and Start/Stop
            this.check_outlook = Put(this, new CheckBox(), "check_outlook", "List the server's mailboxes", 12, 474, 0);
            this.check_outlook_microsoft365 = Put(this, new CheckBox(), "check_outlook_microsoft365", "Sign in without a password", 302, 474, 0);
            this.check_google_gmail = Put(this, new CheckBox(), "check_google_gmail", "Sign in through the browser", 592, 474, 0);
            this.chkGmailAPI = Put(this, new CheckBox(), "chkGmailAPI", "Use the Gmail API", 12, 498, 0);
            this.chkOAuth = Put(this, new CheckBox(), "chkOAuth", "Use the other IMAP component", 302, 498, 0);
            this.chkLoginPerMailbox = Put(this, new CheckBox(), "chkLoginPerMailbox", "One login per mailbox", 592, 498, 0);
            this.chkDeleteTargetFolder = Put(this, new CheckBox(), "chkDeleteTargetFolder", "Delete the target folder first", 12, 522, 0);
            this.LabelWait = Put(this, new Label(), "LabelWait", "Please wait...", 12, 556, 0);
            this.labelStatus = Put(this, new Label(), "labelStatus", "", 120, 556, 0);
            this.labelCopyingBox = Put(this, new Label(), "labelCopyingBox", "", 400, 556, 0);
            this.LabelWait.Visible = this.labelStatus.Visible = this.labelCopyingBox.Visible = false;
            this.linkLabel = Put(this, new LinkLabel(), "linkLabel", "Product web page", 12, 592, 0);
            this.linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            this.btnCancel = Put(this, new Button(), "btnCancel", "Cancel", 682, 586, 100);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.btnStart = Put(this, new Button(), "btnStart", "&Start", 792, 586, 100);
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            foreach (Control c in new Control[] { check_outlook, check_outlook_microsoft365, check_google_gmail, chkGmailAPI, chkOAuth,
                chkLoginPerMailbox, chkDeleteTargetFolder, LabelWait, labelStatus, labelCopyingBox, linkLabel })
                c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.Anchor = this.btnStart.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.backgroundWorker1 = new BackgroundWorker();
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.SetRunningState);
            this.openFileDialog = new OpenFileDialog();
            this.fbd = new FolderBrowserDialog();
            this.savePstDialog = new SaveFileDialog();
            this.savePstDialog.Filter = "PST (*.pst)|*.pst";
            this.savePstDialog.DefaultExt = "pst";
            this.openSettingsDialog = new OpenFileDialog();
            this.saveSettingsDialog = new SaveFileDialog();
            this.openSettingsDialog.Filter = this.saveSettingsDialog.Filter = "Settings (*.cfg)|*.cfg|All files (*.*)|*.*";

            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(916, 662);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Name = "MainWindow";
            this.Text = "WelneLix";
            this.Load += new System.EventHandler(this.MigrationWindow_Load);
            this.Load += new System.EventHandler(this.ShowPageTexts);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
