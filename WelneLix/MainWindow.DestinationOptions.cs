/*
 * Sets up the destination-connection panel of the main form for the chosen destination and starts
 * the migration thread once a connection is made. loadControlsEnabledState puts the form back into
 * its idle state. Office365Option, ExchangeServerOption and IMAPOption each check the input and
 * try a connection. On success they hand off to CheckConnect, GotoCutover or newUserCredFail; on
 * failure they show a message and call loadControlsEnabledState. Methods that touch controls check
 * m_objPanelDestConnectInfo.InvokeRequired and re-run themselves on the UI thread through Invoke.
 * The methods share state through conversionTypeIndex, Client, migrationThread and the consent and
 * created flags.
 */
using System;
using System.Threading;
using System.Net.NetworkInformation;
using Aspose.Email.PersonalInfo;
using Aspose.Email.Mapi;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using Google.Apis.Drive.v3;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Services;
using Google.Apis.PeopleService.v1;
using Google.Apis.Util.Store;
using Google.Apis.Upload;

namespace WelneLix
{
	public partial class MainWindow : Form
	{
		//Event handler for activating all the controls
		private void loadControlsEnabledState()
		{
			
			try
			{
				// Calls from a worker thread take the else branch and are marshalled to the UI
				// thread, so every control write below runs on the thread that owns the controls.
				if (!m_objPanelDestConnectInfo.InvokeRequired)
				{
					// These flags and the thread reference are cleared so the next attempt does
					// not inherit state from a failed or finished one.
					CreateFolder=false;
					IMAPDestinationCreated = false;
					migrationThread = null;
					btnStart.Enabled = true;
					LabelWait.Visible = false;
					labelStatus.Visible = false;
					labelCopyingBox.Visible = false;
					// This default caption is replaced below only for destinations 21 and 23 while
					// check_outlook is ticked.
					btnStart.Text = Thistool.ReturnString(15692);
					moveToPst = false;
					if (conversionTypeIndex == 21 || conversionTypeIndex == 23)
					{
						if(check_outlook.Checked)
							btnStart.Text = Thistool.ReturnString(4874);
					}
					comboProfile.Enabled = true;
					// For these indices the connection-type combo and its label are hidden. Every
					// other index shows them again, so switching destinations restores them.
					if ((conversionTypeIndex == 0) || (conversionTypeIndex == 5) || (conversionTypeIndex == 12) || (conversionTypeIndex == 13) || (conversionTypeIndex == 14) || (conversionTypeIndex == 16) || (conversionTypeIndex == 17) || (conversionTypeIndex == 20))
					{
						comboConnectType.Enabled = false;
						comboConnectType.Visible = false;
						labelSMTPPort.Visible = false;
					}
					else
					{
						comboConnectType.Visible = true;
						labelSMTPPort.Visible = true;
						comboConnectType.Enabled = true;
					}
					// Indices 21 to 27 use an account login. Any previous Client is disposed and
					// nulled so a later Exchange attempt builds a new one. The empty catch also
					// absorbs the NullReferenceException thrown when Client is already null.
					if ((conversionTypeIndex == 21) || (conversionTypeIndex == 22) || (conversionTypeIndex == 23) || (conversionTypeIndex == 24) || (conversionTypeIndex == 25) || (conversionTypeIndex == 26) || (conversionTypeIndex == 27))
					{
						try
						{
							Client.Dispose();
						}
						catch {}

						Client = null;
						DomainName = Thistool.ReturnString(7130);
						comboConnectType.Enabled = false;
						comboConnectType.Visible = false;
						labelSMTPPort.Visible = false;
						domainLabel.Visible = false;
						txtOutputPath.Visible = false;
						btnSelect.Visible = false;
						userNameLabel.Visible = true;
						txtLoginName.Visible = true;
						// Index 21 never shows the password box. The others show it only when
						// check_outlook_microsoft365 is unticked; when it is ticked, the password
						// box keeps whatever visibility it already had.
						if (conversionTypeIndex == 21)
						{
							passwordLabel.Visible = false;
							txtLoginPassword.Visible = false;
						}
						else
						{
							if(!check_outlook_microsoft365.Checked)
							{
								passwordLabel.Visible = true;
								txtLoginPassword.Visible = true;
							}
						}
						txtLoginName.Enabled = true;
						txtLoginPassword.Enabled = true;
						txtServerName.Enabled = true;
						txtServerPort.Enabled = true;
					}
					//Gmail signs in through the browser, so the account textboxes are hidden
					if (check_google_gmail.Checked && check_google_gmail.Visible)
					{
						txtLoginName.Visible = false;
						txtLoginPassword.Visible = false;
						userNameLabel.Visible = false;
						passwordLabel.Visible = false;
						// For index 27 with Gmail ticked, the server and port fields are hidden as
						// well as the account fields.
						if (conversionTypeIndex == 27)
						{
							txtServerName.Visible = false;
							txtServerPort.Visible = false;
							serverLabel.Visible = false;
							portLabel.Visible = false;
						}
					}
					
					// Counters go back to zero and the output path is cleared, so progress figures
					// start fresh on the next run.
					txtOutputPath.Enabled = true;
					btnSelect.Enabled = true;
					GmailCreated = false;
					GmailConsent = false;
					ProfileName = String.Empty;
					MailsAdded = 0;
					txtOutputPath.Text = "";
					TotalMails = 0;
					OldMailboxDataRead = 0;
					NewMailboxDataRead = 0;
				}
				else
				{
					// Invoke blocks until the delegate finishes on the UI thread. There
					// InvokeRequired is false, so the re-entry does not loop.
					loadControlsEnabledStateDelegate resetOnUiThread = new loadControlsEnabledStateDelegate(loadControlsEnabledState);
					this.Invoke(resetOnUiThread);
				}
			}
			catch {}

		}
		
		private void accountMenu_ItemClicked(Object sender, EventArgs e)
		{
			// Senders that are not ToolStripItem instances are ignored.
			if (!(sender is ToolStripItem))
				return;
			ToolStripItem menu = (ToolStripItem)sender;
			// The menu item with this caption clears the cell; any other item writes its own
			// caption into it. accountMenu.Tag must hold the row index as a boxed int, or the
			// cast throws.
			if (menu.Text == Thistool.ReturnString(22589))
				gridMapping.Rows[(int)accountMenu.Tag].Cells[1].Value = "";
			else
				gridMapping.Rows[(int)accountMenu.Tag].Cells[1].Value = menu.Text;
		}
		
		//Event handler invoked when the destination is office365
		public async void Office365Option()
		{

			try {
				// The relative path resolves against the current working directory. When the file
				// is missing, the chosen file is copied in and the form is reset. The method then
				// returns, so the user has to start again to authorize.
				if(System.IO.File.Exists("credentials.json") == false)
				{
					btnStart.Text = "Select Your Office365 Account File";
					OpenFileDialog credentialsDialog = new OpenFileDialog();
					credentialsDialog.Title = "Kerio Migrator - Select Your Credentials File";
					credentialsDialog.Filter = "Credentials Files|*.json|All Files|*.*";
					if(credentialsDialog.ShowDialog() == DialogResult.OK)
					{
						System.IO.File.Copy(credentialsDialog.FileName,"credentials.json");
						this.loadControlsEnabledState();
						credentialsDialog.Dispose();
						return;
					}
					else
					{
						this.loadControlsEnabledState();
					}
					// The OK path disposes the dialog before it returns.
					credentialsDialog.Dispose();
				}
				btnStart.Text = "Loading Office365 Account Information...";
				CreateFolder = true;
				UserCredential credential;

				using (var stream =
					new FileStream("credentials.json", FileMode.Open, FileAccess.Read))
				{
					// Authorization tokens are stored under the user's Personal folder rather than
					// next to the program.
					string credPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PST_CONVERTER_WIZARD");


					var apiScopes = new []{GmailService.Scope.GmailReadonly,
					GmailService.Scope.GmailLabels,
					GmailService.Scope.GmailModify,
					GmailService.Scope.GmailCompose,
					GmailService.Scope.GmailSend,
					PeopleServiceService.Scope.Contacts,
					PeopleServiceService.Scope.UserinfoEmail,
					PeopleServiceService.Scope.UserinfoProfile,
					DriveService.Scope.Drive};

					// The token folder name comes from GMailStorage.on_dateToStr(DateTime.Now). A
					// stored token is found again only when that call returns the same folder
					// name. The true argument to FileDataStore marks credPath as a full path.
					credPath = Path.Combine(Path.Combine(credPath,GMailStorage.on_dateToStr(DateTime.Now)),"google-gmail.json");

					// .Result blocks the UI thread until the browser consent flow ends, because
					// nothing in this async method is awaited. Any failure arrives as an
					// AggregateException and lands in the outer catch. The "user" key names the
					// token entry in the store.
					credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
						GoogleClientSecrets.Load(stream).Secrets,apiScopes, "user", CancellationToken.None,
						new FileDataStore(credPath, true)).Result;
				}

				if (credential == null)
				{
					System.Windows.Forms.MessageBox.Show("Failed to connecto to Office365.",messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					// SetDestData runs before the consent flags are set. If it throws, the flags
					// stay false and the form is reset.
					try {
						SetDestData();
						GmailConsent = true;
						GmailCreated = true;
						CheckConnect();
					}
					catch (Exception ex) {
						System.Windows.Forms.MessageBox.Show("Failed to Connect to Office365.",messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
						loadControlsEnabledState();
					}
				
				}
			}catch{
				loadControlsEnabledState();
			}
		}
		
		private void startTransferThread()
		{
			try
			{
				// The thread is created and started on the UI thread, and the inputs are disabled
				// first so they cannot change during the run.
				if (!m_objPanelDestConnectInfo.InvokeRequired)
				{
					btnStart.Enabled = true;
					// A new Thread is a foreground thread by default, so it keeps the process
					// alive until MigrateProcess returns.
					migrationThread = new Thread(MigrateProcess);
					if (migrationThread != null)
					{
						btnStart.Text = Thistool.ReturnString(5149);
						btnSelect.Enabled = false;
						txtLoginName.Enabled = false;
						txtLoginPassword.Enabled = false;
					}
					migrationThread.Start();
				}
				else
				{
					startTransferThreadDelegate startOnUiThread = new startTransferThreadDelegate(startTransferThread);
					this.Invoke(startOnUiThread);
				}
			}
			catch {
				loadControlsEnabledState();
			}

		}
		
		//Event handler for the Exchange Web Services option
		public void ExchangeServerOption()
		{
			try
			{
				// All three fields are required. Text made only of whitespace counts as empty
				// because of the Trim calls.
				if ((txtLoginName.Text.Trim() == string.Empty) || (txtLoginPassword.Text.Trim() == string.Empty) || (txtServerName.Text.Trim() == string.Empty))
				{
					string msg = Thistool.ReturnString(22604);
					MessageBoxButtons buttons = MessageBoxButtons.OK;
					System.Windows.Forms.MessageBox.Show(msg, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
					loadControlsEnabledState();
					return;
				}

				try
				{

					// With check_outlook ticked the method goes through CheckConnect stages 0 and
					// 1; otherwise it only shows the busy state.
					if (check_outlook.Checked)
						CheckConnect(0);
					else
						ShowBusyState(-1);

					// A value of 0 means SystemDefault. Any other setting is replaced by TLS 1.2
					// alone, which drops the other flags. The setting is process-wide, so it
					// affects every later connection.
					int secProto=(int)System.Net.ServicePointManager.SecurityProtocol;

					try
					{
						if(secProto!=0)
						{
							System.Net.ServicePointManager.SecurityProtocol=System.Net.SecurityProtocolType.Tls12;  
						}
					}
					catch{}

					// The service URI is built by placing the server name between two fixed
					// strings.
					string serverURI = Thistool.ReturnString(22742) + txtServerName.Text + Thistool.ReturnString(22759);
					// The login is split at the first match of one separator, or of the second one
					// when the first is absent. Example: a separator at index 4 of a 10-character
					// login gives domain = characters 0 to 3 and user = characters 5 to 9. Without
					// a separator, the whole login is the user and the domain stays empty.
					int index = txtLoginName.Text.IndexOf(Thistool.ReturnString(3788));
					
					if (index == -1)
					{
						index = txtLoginName.Text.IndexOf(Thistool.ReturnString(22796));
					}
					
					string user = string.Empty;
					string domain = string.Empty;
					
					if (!(index == -1))
					{
						domain = txtLoginName.Text.Substring(0, index);
						user = txtLoginName.Text.Substring(index + 1);
					}
					else
					{
						user = txtLoginName.Text;
					}
					try {
						domain = domain.Trim();
						user = user.Trim();
					}catch{}
					
					
					// User and domain are trimmed, but the password is passed exactly as typed.
					Client = EWSClient.GetEWSClient(serverURI, user,txtLoginPassword.Text,domain);
					
					
					
					Client.UseSlashAsFolderSeparator = true;
					// The mailbox info is read once and stored as both the old and new statistics,
					// so progress starts from an equal baseline.
					oldMailboxStatistics = Client.GetMailboxInfo();
					
					if (Client == null)
					{
						string msg = Thistool.ReturnString(22799);
						MessageBoxButtons buttons = MessageBoxButtons.OK;
						System.Windows.Forms.MessageBox.Show(msg, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
						loadControlsEnabledState();
						return;
					}
					newMailboxStatistics = oldMailboxStatistics;
					// The check_outlook path loads the mailbox list and returns before any thread
					// starts. If GetMailboxes throws, the empty catch lets control reach
					// newUserCredFail, which starts the Exchange thread.
					if (check_outlook.Checked)
					{
						try
						{
							destinationMailboxes = Client.GetMailboxes();
							GoogleConsent = true;
							CheckConnect(1);
							return;
						}
						catch {}

					}
					else
						GoogleConsent = false;
				}
				catch (System.Exception ex)
				{
					// A client whose first calls failed is unusable, so every failure here is
					// reported and the Exchange thread is not started.
					string msg = Thistool.ReturnString(22799);
					MessageBoxButtons buttons = MessageBoxButtons.OK;
					System.Windows.Forms.MessageBox.Show(msg, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
					loadControlsEnabledState();
					return;
				}
				// Reached after a successful connect without check_outlook, or after a failed
				// GetMailboxes call.
				newUserCredFail();
			}
			catch (System.Exception ex)
			{
				string msg = Thistool.ReturnString(22916);
				MessageBoxButtons buttons = MessageBoxButtons.OK;
				System.Windows.Forms.MessageBox.Show(msg, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
				loadControlsEnabledState();
			}

		}
		
		/// <summary>
		/// Follows the same UI-thread pattern as startTransferThread but runs exchangeThreadProc.
		/// It also locks the server name field.
		/// </summary>
		private void newUserCredFail()
		{
			try
			{
				if (!m_objPanelDestConnectInfo.InvokeRequired)
				{
					btnStart.Enabled = true;
					migrationThread = new Thread(exchangeThreadProc);
					if (migrationThread != null)
					{
						btnStart.Text = Thistool.ReturnString(5149);
						btnSelect.Enabled = false;
						txtLoginName.Enabled = false;
						txtLoginPassword.Enabled = false;
						txtServerName.Enabled = false;
					}
					migrationThread.Start();
				}
				else
				{
					newUserCredFailDelegate exchangeStartOnUiThread = new newUserCredFailDelegate(newUserCredFail);
					this.Invoke(exchangeStartOnUiThread);
				}
			}
			catch {
				loadControlsEnabledState();
			}
		}
		
		//Event handler for IMAP
		public void IMAPOption()
		{
			try
			{
				// The warning text depends on the index: 24 to 27 each have their own message, and
				// any other index shows an empty message.
				if ((txtLoginName.Text.Trim() == string.Empty) || (txtLoginPassword.Text.Trim() == string.Empty))
				{
					string msg = string.Empty;
					if (conversionTypeIndex == 24)
					{
						msg = Thistool.ReturnString(22989);
					}
					else if (conversionTypeIndex == 25)
					{
						msg = Thistool.ReturnString(23084);
					}
					else if (conversionTypeIndex == 26)
					{
						msg = Thistool.ReturnString(23183);
					}
					else if (conversionTypeIndex == 27)
					{
						msg = Thistool.ReturnString(23278);
					}
					MessageBoxButtons buttons = MessageBoxButtons.OK;
					System.Windows.Forms.MessageBox.Show(msg, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
					// The Gmail box is unticked before the reset, so loadControlsEnabledState
					// skips its Gmail-only hiding of the account fields.
					check_google_gmail.Checked = false;
					loadControlsEnabledState();
					return;
				}
				Chilkat.Imap imap ;

				try
				{
					imap = new Chilkat.Imap();
					// UnlockComponent must succeed before the Imap object is used. A false result
					// or an exception ends the method here.
					bool success = imap.UnlockComponent(Thistool.ReturnString(23373));
					
					if (!success)
					{
						System.Windows.Forms.MessageBox.Show(Thistool.ReturnString(23428), messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return;
					}
					
				}
				catch
				{
					System.Windows.Forms.MessageBox.Show(Thistool.ReturnString(23428), messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				
				// The name typed in the output box becomes the IMAP folder to create on the
				// server.
				string IMAPDestinationFolder = txtOutputPath.Text;
				
				try
				{
					ShowBusyState(-1);
					// Indices 24 and 25 share one fixed host and 26 uses another, all on 993, the
					// standard IMAP-over-SSL port. Index 27 takes the host and port from the text
					// boxes. Any other index keeps the previous imapServerName and imapServerPort
					// values.
					if (conversionTypeIndex == 24 || conversionTypeIndex == 25)
					{
						imapServerName = Thistool.ReturnString(23536);
						imapServerPort = 993;
					}
					else if (conversionTypeIndex == 26)
					{
						imapServerName = Thistool.ReturnString(23586);
						imapServerPort = 993;
					}
					else if (conversionTypeIndex == 27) 
					{
						if (txtServerName.Text.Trim() == string.Empty || txtServerPort.Text.Trim() == string.Empty)
						{
							string msg = string.Empty;
							if (txtServerName.Text.Trim() == string.Empty)
								msg = Thistool.ReturnString(23625);
							else
								msg = Thistool.ReturnString(23682);
							MessageBoxButtons buttons = MessageBoxButtons.OK;
							System.Windows.Forms.MessageBox.Show(msg, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
							check_google_gmail.Checked = false;
							loadControlsEnabledState();
							return;
						}
						imapServerName = txtServerName.Text;
						// If the port text does not parse, TryParse sets imapServerPort to 0 and the
						// connect then fails.
						int.TryParse(txtServerPort.Text, out imapServerPort);
					}
					
					imapUserName = txtLoginName.Text;
					imapPassword = txtLoginPassword.Text;
					
					string userAccount = imapUserName;
					// Ssl = true makes Connect negotiate TLS right away on the given port.
					imap.Ssl = true;
					imap.Port = imapServerPort;
					bool success = imap.Connect(imapServerName);
					bool lastStepOk = true;
					
					if (success)
					{
						lastStepOk = imap.Login(userAccount, imapPassword);
						
						if (lastStepOk)
						{
							
							// If the plain folder name is refused, one retry uses a prefixed name.
							// Only that retry records the destination and sets
							// IMAPDestinationCreated; a first-try success sets neither here.
							lastStepOk = imap.CreateMailbox(IMAPDestinationFolder);
							
							if (!lastStepOk)
							{
								IMAPDestinationFolder = Thistool.ReturnString(23747) + IMAPDestinationFolder;
								
								lastStepOk = imap.CreateMailbox(IMAPDestinationFolder);
								
								if (lastStepOk)
								{
									SetIMAPDestination(IMAPDestinationFolder);
									IMAPDestinationCreated = true;
								}
							}
						}
						// Disconnect runs whenever Connect succeeded, whatever the login or create
						// result, so the session is not left open.
						imap.Disconnect();
					}
					
					// Each destination family gets its own failure message, and index 26 also
					// launches a process. After that the Gmail box is unticked and the form is
					// reset.
					if (!success || !lastStepOk)
					{
						MessageBoxButtons buttons = MessageBoxButtons.OK;
						if (conversionTypeIndex == 24 || conversionTypeIndex == 25)
							System.Windows.Forms.MessageBox.Show(Thistool.ReturnString(23760), messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
						else if (conversionTypeIndex == 26)
						{
							System.Windows.Forms.MessageBox.Show(Thistool.ReturnString(24200), messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
							Process.Start(Thistool.ReturnString(24706));
						}
						else if (conversionTypeIndex == 27)
						{
							System.Windows.Forms.MessageBox.Show(Thistool.ReturnString(24827), messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
						}
						check_google_gmail.Checked = false;
						loadControlsEnabledState();
						return;
					}
					imapUserName = userAccount;
				}
				catch (System.Exception ex)
				{
					MessageBoxButtons buttons = MessageBoxButtons.OK;
					if (conversionTypeIndex == 24 || conversionTypeIndex == 25)
					{
						System.Windows.Forms.MessageBox.Show(Thistool.ReturnString(23760), messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
					}
					else if (conversionTypeIndex == 26)
					{
						System.Windows.Forms.MessageBox.Show(Thistool.ReturnString(24200), messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
						Process.Start(Thistool.ReturnString(24706));
					}
					else if (conversionTypeIndex == 27)
					{
						System.Windows.Forms.MessageBox.Show(Thistool.ReturnString(24827), messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
					}
					check_google_gmail.Checked = false;
					loadControlsEnabledState();
					return;
				}

				// The Gmail browser flow moves through both CheckConnect stages. Other IMAP
				// destinations go straight to GotoCutover.
				if (check_google_gmail.Checked && check_google_gmail.Visible)
				{
					CheckConnect(0);
					CheckConnect(1);
				}
				else
				{
					GotoCutover();
				}
			}
			catch (System.Exception ex)
			{
				// Reached only when the early validation or the final hand-off throws. The form is
				// reset with a general message.
				string msg = Thistool.ReturnString(22916);
				MessageBoxButtons buttons = MessageBoxButtons.OK;
				System.Windows.Forms.MessageBox.Show(msg, messageBoxCaption, buttons, MessageBoxIcon.Exclamation);
				check_google_gmail.Checked = false;
				loadControlsEnabledState();
			}

		}
	}
}
