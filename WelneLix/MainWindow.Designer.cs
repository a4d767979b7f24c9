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
        private GroupBox c6422e985a9f55324daf854f6eae34edf;
        private TreeView tvSource;
        private DataGridView dataGrid1;
        private ContextMenuStrip contextMenuStrip;
        private BackgroundWorker backgroundWorker1;
        private OpenFileDialog openFileDialog, c7d871eecebf54c7f903a7a25397ffc28;
        private SaveFileDialog sfile, c93e87831b1963fe2bc2c5a77186d369d;
        private FolderBrowserDialog fbd;
        private LinkLabel linkLabel;
        private Button cmdStart, btnCancel, btnSelect, btnBrowseSource, Button1, btnexportRecoveryPath, cmdexport, btnSaveSettings, btnRestoreSettings;
        private Label LabelWait, labelStatus, labelCopyingBox, lblType, lblPageTitle, lblPageSubtitle, lblPageDescription, lblPageHint, lblSourceFolder;
        private Label domainLabel, lblSources, userNameLabel, passwordLabel, serverLabel, portLabel, labelSMTPPort, lblProfile, LblAccount;
        private Label lblPstFilePath, lblexportRecoveryPath, lbldownloadpath, lblSourceConOpt, lblMigrationName, lblFilterTo, lblMapMode, lblThunderbird;
        private Label c5e913d341e9a36a04fabfc1c07d37297, cf3ae9a6729dbdcfb07e3f7505548093d;
        private TextBox tbPST, txtOutputLocation, txtSourceFilePath, userNameTextbox, passwordTextbox, serverTextbox, portTextbox, txtFileName;
        private TextBox txtcontactname, txtproviderkey, txtexportRecoveryPath, txtexportpathAll, txtexport, txtMigrationName;
        private TextBox c5a9fd956e294e89a7d0b773030312a56, c09d2380e34dece6732cdbfaa95eb74b7, ccbceadcb99e59958f919a259752c583b;
        private TextBox cd496995a16f1b5544b1c82c5da1ebb2c, c7af6e81a0cc343963a69bc26a26be3c4, c9a527e563788724041d00f06b235972c;
        private ComboBox cmbConversionType, cmbconvto, comboConnectType, comboProfile, cmbLabel, cmbScheduleType, cmbSourceCon, cmbexportoptions;
        private ComboBox c9c4f9dbe7417613a99d1c04588d93e76;
        private CheckBox c4f8307c8aa926e67f5c4cfbcefc0d681, c41859357fdcb0ba16484c22d37a632a9, check_outlook, check_outlook_microsoft365, check_google_gmail;
        private CheckBox chkGmailAPI, chkOAuth, c72bfd81592253e8856cbb9c1788c1299, ce64bf95f1f53f0c98ed3a729b77902ed;
        private CheckBox chkSetSchedule, chkFileName, chkDelete, chkMergeToSingle, chkHideProcess;
        private CheckBox chkdeletefiles, chkenablerecoverymode, chkautoduplicateremoval, chkenableccmode, chkDeleteIncrementalFiles;
        private CheckBox chkPrintCalSummary, chkPrintContactSummary, chkPrintTaskSummary, chkPrintNoteSummary;
        private CheckBox chkgroupmultipstoDestPSTorMBOX, chksinglepstsource, chkexportfilter;
        private CheckBox checkBoxMergeMultipleUserOntoOne, cbChangeSplFolder, importItemNamesCheckBox, cbMail, cbAppointment, cbContact, cbTask, cbNotes, cbCreateFolderAttr;
        private CheckBox c22e11556b7a91189ebef8b7c330c0f5b, c096e7869182c39ccc4e9423e1ec7a70f, c5af37b8a6df9db125c5e4cff9aa3b7e5, c76b2cb7ae2a8759f52cf827839b163a0;
        private CheckBox c5ad63f46586acfc3657ae50a6d36cbe1, c1df4121fe2a08526e6cdbc15bc9cca11, c7544935c0da154215604029f1ccdeb20;
        private CheckBox c4369ddd36b6280c39a990a99f94b7571, c1c89fa90e3bced23ef3464e8a098033f, c55ea7745a179918cd436ea7ca6d92160, c746ce55a14f779caf52de560cb57cf40;
        private CheckBox c346dec4a16ef2e54075edcc84f8e89bb, c73aa3ec385f4516a9cfdf87939572a6c, c125f4c8d1067f1ac01e3c119c7e7fdda, c9d3eef10c341e7531fcf86b15a4fae55;
        private CheckBox c1e9808f7099ddba6fa150885137d8602;
        private RadioButton rbDuplicateItems, rbSingleMailbox, rbSelectCustomLocation, rbDefaultLocation, rbTargetPlatform, rbOwnMailbox;
        private DateTimePicker c82f0336bb59b896f7329577305fc221b, c29b3869a1e51e3a95263b85e5d6bf3c8;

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
            this.txtOutputLocation = Put(p, new TextBox(), "txtOutputLocation", "", 170, 12, 560);
            this.btnSelect = Put(p, new Button(), "btnSelect", "Browse...", 740, 10, 110);
            this.btnSelect.Click += new System.EventHandler(this.LocationSelection);
            this.lblSources = Put(p, new Label(), "lblSources", "Work folder and format:", 10, 46, 0);
            this.txtSourceFilePath = Put(p, new TextBox(), "txtSourceFilePath", "", 170, 42, 560);
            this.cmbconvto = Put(p, new ComboBox(), "cmbconvto", "", 740, 42, 110);
            this.cmbconvto.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbconvto.Items.AddRange(new object[] { "PST", "PDF", "TXT", "MSG" });
            this.c4f8307c8aa926e67f5c4cfbcefc0d681 = Put(p, new CheckBox(), "c4f8307c8aa926e67f5c4cfbcefc0d681", "One PST file per backup folder", 10, 72, 0);
            this.c41859357fdcb0ba16484c22d37a632a9 = Put(p, new CheckBox(), "c41859357fdcb0ba16484c22d37a632a9", "Decode encoded folder names", 300, 72, 0);
            this.userNameLabel = Put(p, new Label(), "userNameLabel", "User name:", 10, 108, 0);
            this.userNameTextbox = Put(p, new TextBox(), "userNameTextbox", "", 170, 104, 240);
            this.passwordLabel = Put(p, new Label(), "passwordLabel", "Password:", 430, 108, 0);
            this.passwordTextbox = Put(p, new TextBox(), "passwordTextbox", "", 530, 104, 200);
            this.passwordTextbox.UseSystemPasswordChar = true;
            this.serverLabel = Put(p, new Label(), "serverLabel", "Server:", 10, 138, 0);
            this.serverTextbox = Put(p, new TextBox(), "serverTextbox", "", 170, 134, 240);
            this.portLabel = Put(p, new Label(), "portLabel", "Port:", 430, 138, 0);
            this.portTextbox = Put(p, new TextBox(), "portTextbox", "", 530, 134, 80);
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
            this.txtMigrationName = Put(x, new TextBox(), "txtMigrationName", "", 170, 12, 300);
            this.pnlUsers = Put(x, new Panel(), "pnlUsers", "", 10, 40, 840);
            this.pnlRoot = Put(x, new Panel(), "pnlRoot", "", 10, 68, 840);
            this.pnlTarget = Put(x, new Panel(), "pnlTarget", "", 10, 190, 840);
            this.pnlUsers.Height = this.pnlRoot.Height = this.pnlTarget.Height = 26;
            this.rbDuplicateItems = Put(pnlUsers, new RadioButton(), "rbDuplicateItems", "One mailbox per user folder", 0, 3, 0);
            this.rbSingleMailbox = Put(pnlUsers, new RadioButton(), "rbSingleMailbox", "All into the signed-in mailbox", 300, 3, 0);
            this.rbSelectCustomLocation = Put(pnlRoot, new RadioButton(), "rbSelectCustomLocation", "Under the mailbox root", 0, 3, 0);
            this.rbDefaultLocation = Put(pnlRoot, new RadioButton(), "rbDefaultLocation", "At the default location", 300, 3, 0);
            this.rbTargetPlatform = Put(pnlTarget, new RadioButton(), "rbTargetPlatform", "Office 365: into the mapped user's mailbox", 0, 3, 0);
            this.rbOwnMailbox = Put(pnlTarget, new RadioButton(), "rbOwnMailbox", "Into the signed-in mailbox", 300, 3, 0);
            this.rbSingleMailbox.Checked = this.rbDefaultLocation.Checked = this.rbOwnMailbox.Checked = true;
            this.checkBoxMergeMultipleUserOntoOne = Put(x, new CheckBox(), "checkBoxMergeMultipleUserOntoOne", "Merge into the standard folders", 10, 104, 0);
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
            this.c22e11556b7a91189ebef8b7c330c0f5b = Put(f, new CheckBox(), "c22e11556b7a91189ebef8b7c330c0f5b", "Dates from:", 10, 12, 0);
            this.c82f0336bb59b896f7329577305fc221b = Put(f, new DateTimePicker(), "c82f0336bb59b896f7329577305fc221b", "", 150, 10, 200);
            this.lblFilterTo = Put(f, new Label(), "lblFilterTo", "to:", 360, 14, 0);
            this.c29b3869a1e51e3a95263b85e5d6bf3c8 = Put(f, new DateTimePicker(), "c29b3869a1e51e3a95263b85e5d6bf3c8", "", 400, 10, 200);
            this.c096e7869182c39ccc4e9423e1ec7a70f = Put(f, new CheckBox(), "c096e7869182c39ccc4e9423e1ec7a70f", "Subject:", 10, 42, 0);
            this.c5a9fd956e294e89a7d0b773030312a56 = Put(f, new TextBox(), "c5a9fd956e294e89a7d0b773030312a56", "", 150, 40, 450);
            this.c5af37b8a6df9db125c5e4cff9aa3b7e5 = Put(f, new CheckBox(), "c5af37b8a6df9db125c5e4cff9aa3b7e5", "From:", 10, 70, 0);
            this.c09d2380e34dece6732cdbfaa95eb74b7 = Put(f, new TextBox(), "c09d2380e34dece6732cdbfaa95eb74b7", "", 150, 68, 450);
            this.c76b2cb7ae2a8759f52cf827839b163a0 = Put(f, new CheckBox(), "c76b2cb7ae2a8759f52cf827839b163a0", "To:", 10, 98, 0);
            this.ccbceadcb99e59958f919a259752c583b = Put(f, new TextBox(), "ccbceadcb99e59958f919a259752c583b", "", 150, 96, 450);
            this.c5ad63f46586acfc3657ae50a6d36cbe1 = Put(f, new CheckBox(), "c5ad63f46586acfc3657ae50a6d36cbe1", "Filter 4:", 10, 126, 0);
            this.cd496995a16f1b5544b1c82c5da1ebb2c = Put(f, new TextBox(), "cd496995a16f1b5544b1c82c5da1ebb2c", "", 150, 124, 450);
            this.c1df4121fe2a08526e6cdbc15bc9cca11 = Put(f, new CheckBox(), "c1df4121fe2a08526e6cdbc15bc9cca11", "Filter 5:", 10, 154, 0);
            this.c7af6e81a0cc343963a69bc26a26be3c4 = Put(f, new TextBox(), "c7af6e81a0cc343963a69bc26a26be3c4", "", 150, 152, 450);
            this.c7544935c0da154215604029f1ccdeb20 = Put(f, new CheckBox(), "c7544935c0da154215604029f1ccdeb20", "Filter 6:", 10, 182, 0);
            this.c9a527e563788724041d00f06b235972c = Put(f, new TextBox(), "c9a527e563788724041d00f06b235972c", "", 150, 180, 450);
            this.c4369ddd36b6280c39a990a99f94b7571 = Put(f, new CheckBox(), "c4369ddd36b6280c39a990a99f94b7571", "Option 1", 10, 216, 0);
            this.c1c89fa90e3bced23ef3464e8a098033f = Put(f, new CheckBox(), "c1c89fa90e3bced23ef3464e8a098033f", "Option 2", 220, 216, 0);
            this.c55ea7745a179918cd436ea7ca6d92160 = Put(f, new CheckBox(), "c55ea7745a179918cd436ea7ca6d92160", "Option 3", 430, 216, 0);
            this.c746ce55a14f779caf52de560cb57cf40 = Put(f, new CheckBox(), "c746ce55a14f779caf52de560cb57cf40", "Option 4", 640, 216, 0);
            this.c346dec4a16ef2e54075edcc84f8e89bb = Put(f, new CheckBox(), "c346dec4a16ef2e54075edcc84f8e89bb", "Option 5", 10, 242, 0);
            this.c73aa3ec385f4516a9cfdf87939572a6c = Put(f, new CheckBox(), "c73aa3ec385f4516a9cfdf87939572a6c", "Option 6", 220, 242, 0);
            this.c125f4c8d1067f1ac01e3c119c7e7fdda = Put(f, new CheckBox(), "c125f4c8d1067f1ac01e3c119c7e7fdda", "Option 7", 430, 242, 0);
            this.c9d3eef10c341e7531fcf86b15a4fae55 = Put(f, new CheckBox(), "c9d3eef10c341e7531fcf86b15a4fae55", "Option 8", 640, 242, 0);
            this.btnSaveSettings = Put(f, new Button(), "btnSaveSettings", "Save settings...", 10, 280, 150);
            this.btnSaveSettings.Click += new System.EventHandler(this.btnSaveSettings_Click);
            this.btnRestoreSettings = Put(f, new Button(), "btnRestoreSettings", "Restore settings...", 170, 280, 150);
            this.btnRestoreSettings.Click += new System.EventHandler(this.btnRestoreSettings_Click);

            // Accounts page: the map trigger, the mapping grid and the menu of its column 1
            TabPage m = this.tabMapping;
            this.c1e9808f7099ddba6fa150885137d8602 = Put(m, new CheckBox(), "c1e9808f7099ddba6fa150885137d8602", "Map accounts...", 10, 10, 150);
            this.c1e9808f7099ddba6fa150885137d8602.Appearance = Appearance.Button;
            this.c1e9808f7099ddba6fa150885137d8602.TextAlign = ContentAlignment.MiddleCenter;
            this.c1e9808f7099ddba6fa150885137d8602.Click += new System.EventHandler(this.btnMapAccounts_Click);
            this.lblMapMode = Put(m, new Label(), "lblMapMode", "Mailboxes:", 180, 16, 0);
            this.c9c4f9dbe7417613a99d1c04588d93e76 = Put(m, new ComboBox(), "c9c4f9dbe7417613a99d1c04588d93e76", "", 260, 12, 200);
            this.c9c4f9dbe7417613a99d1c04588d93e76.DropDownStyle = ComboBoxStyle.DropDownList;
            this.c9c4f9dbe7417613a99d1c04588d93e76.Items.AddRange(new object[] { "Signed-in mailbox", "Same names", "Mapped accounts" });
            this.c5e913d341e9a36a04fabfc1c07d37297 = Put(m, new Label(), "c5e913d341e9a36a04fabfc1c07d37297", "No accounts mapped yet.", 480, 16, 0);
            this.cf3ae9a6729dbdcfb07e3f7505548093d = Put(m, new Label(), "cf3ae9a6729dbdcfb07e3f7505548093d", "Pick the accounts, then click a Destination cell to choose from them.", 10, 44, 0);
            this.c6422e985a9f55324daf854f6eae34edf = Put(m, new GroupBox(), "c6422e985a9f55324daf854f6eae34edf", "Mapping", 10, 68, 840);
            this.c6422e985a9f55324daf854f6eae34edf.Height = 330;
            this.c6422e985a9f55324daf854f6eae34edf.Enabled = false;
            this.dataGrid1 = new DataGridView { Name = "dataGrid1", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true,
                RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            this.c6422e985a9f55324daf854f6eae34edf.Controls.Add(this.dataGrid1);
            this.dataGrid1.Columns.Add("colSource", "Source");
            this.dataGrid1.Columns.Add("colDestination", "Destination");
            this.dataGrid1.Columns.Add("colStatus", "Status");
            this.dataGrid1.CellMouseClick += new DataGridViewCellMouseEventHandler(this.dataGrid1_CellMouseClick);
            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.contextMenuStrip.Name = "contextMenuStrip";

            this.lblThunderbird = Put(tabThunderDBXpath, new Label(), "lblThunderbird", "Thunderbird profile folder", 10, 14, 0);

            // Below the pages: the account options (the run code reads them only while they
            // are visible, so they stay outside the pages), status, link, Cancel and Start/Stop
            this.check_outlook = Put(this, new CheckBox(), "check_outlook", "List the server's mailboxes", 12, 474, 0);
            this.check_outlook_microsoft365 = Put(this, new CheckBox(), "check_outlook_microsoft365", "Sign in without a password", 302, 474, 0);
            this.check_google_gmail = Put(this, new CheckBox(), "check_google_gmail", "Sign in through the browser", 592, 474, 0);
            this.chkGmailAPI = Put(this, new CheckBox(), "chkGmailAPI", "Use the Gmail API", 12, 498, 0);
            this.chkOAuth = Put(this, new CheckBox(), "chkOAuth", "Use the other IMAP component", 302, 498, 0);
            this.c72bfd81592253e8856cbb9c1788c1299 = Put(this, new CheckBox(), "c72bfd81592253e8856cbb9c1788c1299", "One login per mailbox", 592, 498, 0);
            this.ce64bf95f1f53f0c98ed3a729b77902ed = Put(this, new CheckBox(), "ce64bf95f1f53f0c98ed3a729b77902ed", "Delete the target folder first", 12, 522, 0);
            this.LabelWait = Put(this, new Label(), "LabelWait", "Please wait...", 12, 556, 0);
            this.labelStatus = Put(this, new Label(), "labelStatus", "", 120, 556, 0);
            this.labelCopyingBox = Put(this, new Label(), "labelCopyingBox", "", 400, 556, 0);
            this.LabelWait.Visible = this.labelStatus.Visible = this.labelCopyingBox.Visible = false;
            this.linkLabel = Put(this, new LinkLabel(), "linkLabel", "Product web page", 12, 592, 0);
            this.linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            this.btnCancel = Put(this, new Button(), "btnCancel", "Cancel", 682, 586, 100);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.cmdStart = Put(this, new Button(), "cmdStart", "&Start", 792, 586, 100);
            this.cmdStart.Click += new System.EventHandler(this.cmdStart_Click);
            foreach (Control c in new Control[] { check_outlook, check_outlook_microsoft365, check_google_gmail, chkGmailAPI, chkOAuth,
                c72bfd81592253e8856cbb9c1788c1299, ce64bf95f1f53f0c98ed3a729b77902ed, LabelWait, labelStatus, labelCopyingBox, linkLabel })
                c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.Anchor = this.cmdStart.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.backgroundWorker1 = new BackgroundWorker();
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.SetRunningState);
            this.openFileDialog = new OpenFileDialog();
            this.fbd = new FolderBrowserDialog();
            this.sfile = new SaveFileDialog();
            this.sfile.Filter = "PST (*.pst)|*.pst";
            this.sfile.DefaultExt = "pst";
            this.c7d871eecebf54c7f903a7a25397ffc28 = new OpenFileDialog();
            this.c93e87831b1963fe2bc2c5a77186d369d = new SaveFileDialog();
            this.c7d871eecebf54c7f903a7a25397ffc28.Filter = this.c93e87831b1963fe2bc2c5a77186d369d.Filter = "Settings (*.cfg)|*.cfg|All files (*.*)|*.*";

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
