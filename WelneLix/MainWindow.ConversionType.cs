/*
 * Reconfigures the main form whenever the user picks a conversion type in cmbConversionType. The
 * handler first resets a common baseline of controls, then branches on the selected index: 0, 21
 * to 27, 16, 19, and all other values. Each branch shows or enables only the source, output,
 * filter, summary and delete controls its types use, and fills txtSourceFilePath with a default
 * path. It reads form state (strOutpath, showDeleteOption, strSourceDirectory) and writes
 * conversionTypeIndex, strFolderName, SetThunderDBXPath and strThunderDBXPath. For index 19 it
 * searches the disk for a Thunderbird profile and may show a warning dialog.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
		/// <summary>
		/// Resetting shared controls first means a branch only has to turn on what it needs;
		/// anything a previous selection showed is hidden again before the new layout is applied.
		/// </summary>
		private void cmbConversionType_SelectedIndexChanged(object sender, EventArgs e) {
			btnStart.Text = "&Start";

			lblexportRecoveryPath.Visible = false; txtexportRecoveryPath.Visible = false; btnexportRecoveryPath.Visible = false; cmbSourceCon.Visible = false;
			lbldownloadpath.Visible = false; chkdeletefiles.Visible = false;
			// Recovery mode is unchecked as well as hidden, so a value set while index 27 was
			// selected does not carry over into other types.
			chkenablerecoverymode.Checked = false; chkenablerecoverymode.Visible = false;

			// The source path is cleared here; if the index 19 branch returns early or finds no
			// profile, it stays empty.
			chkautoduplicateremoval.Visible = false; txtSourceFilePath.Text = "";
			txtcontactname.Text = "A. Example"; txtproviderkey.UseSystemPasswordChar = true;
			chkenableccmode.Visible = false; chkenableccmode.Checked = false;

			cmbOutputFormat.Enabled = true;
			chkDeleteIncrementalFiles.Checked = false;

			chkPrintCalSummary.Visible = false; chkPrintContactSummary.Visible = false; chkPrintTaskSummary.Visible = false; chkPrintNoteSummary.Visible = false;

			grpComboBoxes.TabPages.Remove(tabThunderDBXpath);
			// Every later comparison uses this stored index. A value of -1, when nothing is
			// selected, matches no list and falls through to the final default branch.
			conversionTypeIndex = cmbConversionType.SelectedIndex;

			// Index 0 shows the source box and output format, hides the account fields and uses a
			// PST file filter.
			if (conversionTypeIndex == 0) { 
				//PST
				lblSources.Visible = true; txtSourceFilePath.Visible = true; cmbOutputFormat.Visible = true;
				lblPstFilePath.Visible = false; Button1.Visible = false;
				txtcontactname.Visible = false; txtproviderkey.Visible = false;
				lblexportRecoveryPath.Visible = false; btnexportRecoveryPath.Visible = false; txtexportRecoveryPath.Visible = false; cmbSourceCon.Visible = false;
				txtexportpathAll.Visible = true;
				chkexportfilter.Visible = true; cmbexportoptions.Visible = true;
				chkexportfilter.Enabled = true;
				// The export options combo follows the filter checkbox, so it is only usable while
				// filtering is on.
				cmbexportoptions.Enabled = chkexportfilter.Checked;
				chkDeleteIncrementalFiles.Visible = false;
				cmdexport.Enabled = false; cmdexport.Visible = false; txtexport.Visible = false;
				txtSourceFilePath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				openFileDialog.InitialDirectory = txtSourceFilePath.Text; strFolderName = "pstFiles";
				openFileDialog.Filter = "PST|*.pst";
				// If strOutpath holds anything other than "opath", it is used as the output name
				// as is. Otherwise a 14-digit yyyyMMddHHmmss timestamp is appended, giving
				// "opath\" followed by that timestamp.
				DateTime localDate = DateTime.Now; var localTimestamp = localDate.ToString("yyyyMMddHHmmss");
				var outputName = string.Empty;
				if (strOutpath != "opath") outputName = strOutpath;
				else outputName = strOutpath + '\\' + localTimestamp;
				openFileDialog.FileName = outputName; txtSourceFilePath.Text = txtSourceFilePath.Text + '\\' + outputName + "\\";
				txtexportpathAll.Enabled = true; chkgroupmultipstoDestPSTorMBOX.Enabled = true; chksinglepstsource.Enabled = true;
				chkdeletefiles.Enabled = false;
				txtexportpathAll.Visible = true; chkgroupmultipstoDestPSTorMBOX.Visible = true; chksinglepstsource.Visible = true;
				
			} else {
				// Every non-zero index hides and disables the PST-only grouping, single-source and
				// filter controls, and enables the delete checkbox by default.
				txtexportpathAll.Visible = false; chkgroupmultipstoDestPSTorMBOX.Visible = false; chksinglepstsource.Visible = false;
				chkexportfilter.Visible = false; cmbexportoptions.Visible = false;
				chkexportfilter.Enabled = false; cmbexportoptions.Enabled = false;
				chkdeletefiles.Enabled = true;
				txtexportpathAll.Enabled = false; chkgroupmultipstoDestPSTorMBOX.Enabled = false; chksinglepstsource.Enabled = false;

				// Indices 21 to 27 share one layout: lblPstFilePath and Button1 replace the source
				// box, and strFolderName becomes "opath".
				if ((conversionTypeIndex == 21) || (conversionTypeIndex == 22) || (conversionTypeIndex == 23) || (conversionTypeIndex == 24) || (conversionTypeIndex == 25) || (conversionTypeIndex == 26) || (conversionTypeIndex == 27)) {
					switch (conversionTypeIndex)
					{
						case 21:
							tabThunderDBXpath.Text = "";
							lblSourceConOpt.Text = "";
							lblPstFilePath.Text = "";
							chkPrintCalSummary.Visible = true;
							chkexportfilter.Visible = true;
							cmbexportoptions.Visible = true;
							chkexportfilter.Enabled = true;
							cmbexportoptions.Enabled = chkexportfilter.Checked;
							// The delete option is shown only when showDeleteOption allows it.
							// Otherwise it is forced unchecked, so a hidden checkbox cannot stay
							// checked.
							if (showDeleteOption) {
								chkdeletefiles.Visible = true;
								lbldownloadpath.Visible = true;
								lbldownloadpath.Text = "";
								// While delete is checked, the Start button caption is replaced.
								if (chkdeletefiles.Checked) btnStart.Text = "";
							} else {
								chkdeletefiles.Checked = false;
							}
							chkPrintTaskSummary.Visible = true;
							chkPrintNoteSummary.Visible = true;
							chkPrintTaskSummary.Checked = true;
							chkPrintNoteSummary.Checked = false;
							break;
						case 22:
							lblPstFilePath.Text = "Download MBOX Files from Google";
							break;
						case 23:
							tabThunderDBXpath.Text = "";
							lblSourceConOpt.Text = "";
							lblPstFilePath.Text = "CSV File Export Location";
							chkPrintCalSummary.Visible = true;
							chkexportfilter.Visible = true;
							cmbexportoptions.Visible = true;
							chkexportfilter.Enabled = true;
							cmbexportoptions.Enabled = chkexportfilter.Checked;
							if (showDeleteOption) {
								chkdeletefiles.Visible = true;
								lbldownloadpath.Visible = true;
								lbldownloadpath.Text = "";
								if (chkdeletefiles.Checked) btnStart.Text = "";
							} else {
								chkdeletefiles.Checked = false;
							}
							chkPrintTaskSummary.Visible = true;
							chkPrintNoteSummary.Visible = true;
							chkPrintTaskSummary.Checked = true;
							chkPrintNoteSummary.Checked = false;
							break;
						case 24:
							// cc mode is checked right here, so the block below hides the contact
							// summary and account fields whenever this case runs.
							chkenableccmode.Visible = true; chkenableccmode.Checked = true;
							lblPstFilePath.Text = "";
							chkPrintCalSummary.Visible = true;
							chkexportfilter.Visible = true;
							cmbexportoptions.Visible = true;
							chkexportfilter.Enabled = true;
							cmbexportoptions.Enabled = chkexportfilter.Checked;
							if (chkenableccmode.Checked){
								chkPrintContactSummary.Visible = false;
								txtcontactname.Visible = false;
								txtproviderkey.Visible = false;
							}
							break;
						case 25:
							chkenableccmode.Visible = true; chkenableccmode.Checked = true;
							lblPstFilePath.Text = "";
							chkPrintCalSummary.Visible = true;
							chkexportfilter.Visible = true;
							cmbexportoptions.Visible = true;
							chkexportfilter.Enabled = true;
							cmbexportoptions.Enabled = chkexportfilter.Checked;
							if (chkenableccmode.Checked){
								chkPrintContactSummary.Visible = false;
								txtcontactname.Visible = false;
								txtproviderkey.Visible = false;
							}
							break;
						case 26:
							lblPstFilePath.Text = "";
							chkPrintCalSummary.Visible = true;
							chkexportfilter.Visible = true;
							cmbexportoptions.Visible = true;
							chkexportfilter.Enabled = true;
							cmbexportoptions.Enabled = chkexportfilter.Checked;
							break;
						case 27:
							lblPstFilePath.Text = "";
							chkPrintCalSummary.Visible = true;
							chkexportfilter.Visible = true;
							cmbexportoptions.Visible = true;
							chkexportfilter.Enabled = true;
							cmbexportoptions.Enabled = chkexportfilter.Checked;

							chkenablerecoverymode.Visible = true;
							chkautoduplicateremoval.Visible = true;
							break;
					}
					strFolderName = "opath";
					chkDeleteIncrementalFiles.Visible = false;
					cmdexport.Enabled = false; cmdexport.Visible = false; txtexport.Visible = false;
					// For 21 to 23 the contact summary is hidden. For 24 and 25, cc mode was just
					// checked, so it is shown only for 26 and 27.
					if (conversionTypeIndex != 21 && conversionTypeIndex != 22 && conversionTypeIndex != 23) {
						if (!chkenableccmode.Checked) chkPrintContactSummary.Visible = true;
					} else {
						chkPrintContactSummary.Visible = false;
					}
					lblSources.Visible = false; txtSourceFilePath.Visible = false; cmbOutputFormat.Visible = false;
					lblPstFilePath.Visible = true; Button1.Visible = true;
					// With cc mode unchecked by the baseline, the contact name and provider key
					// boxes appear for 22, 23, 26 and 27. For 24 and 25 they stay hidden, and for
					// 21 they are hidden.
					if (conversionTypeIndex == 21) {
						txtcontactname.Visible = false; txtproviderkey.Visible = false;
					} else if (!chkenableccmode.Checked) {
						txtcontactname.Visible = true; txtproviderkey.Visible = true;
					}
					DateTime localDate = DateTime.Now; var localTimestamp = localDate.ToString("yyyyMMddHHmmss");
					// The source box is hidden in this layout but still receives the bare
					// timestamp as its text.
					txtSourceFilePath.Text = localTimestamp;
					// Only 21 and 23 re-enable deleting files; the other types leave it disabled.
					chkdeletefiles.Enabled = false;
					if (conversionTypeIndex == 21) {
						chkdeletefiles.Enabled = true;
					} else if (conversionTypeIndex == 23) {					
						// Index 23 shows a CSV location box without a browse button or source
						// combo.
						lblexportRecoveryPath.Visible = true; lblexportRecoveryPath.Text = "CSV Files Location"; txtexportRecoveryPath.Visible = true;
						btnexportRecoveryPath.Visible = false; cmbSourceCon.Visible = false;
						chkdeletefiles.Enabled = true;
					} else if (conversionTypeIndex == 27) {
						// Index 27 shows the recovery source folder with a browse button and the
						// source combo.
						lblexportRecoveryPath.Visible = true; lblexportRecoveryPath.Text = "Recovery Source Folder"; btnexportRecoveryPath.Visible = true; txtexportRecoveryPath.Visible = true;
						cmbSourceCon.Visible = true;
					} else {
						lblexportRecoveryPath.Visible = false; btnexportRecoveryPath.Visible = false; txtexportRecoveryPath.Visible = false; cmbSourceCon.Visible = false;
					}
				} else if (conversionTypeIndex == 16) {
					// Index 16 uses the same path setup as index 0, but with a Notes database
					// filter and without the filter and grouping controls.
					lblSources.Visible = true;
					txtSourceFilePath.Visible = true; cmbOutputFormat.Visible = true;

					lblPstFilePath.Visible = false; Button1.Visible = false;
					txtcontactname.Visible = false; txtproviderkey.Visible = false;

					lblexportRecoveryPath.Visible = false;
					btnexportRecoveryPath.Visible = false;
					txtexportRecoveryPath.Visible = false;
					cmbSourceCon.Visible = false;

					chkDeleteIncrementalFiles.Visible = false;
					cmdexport.Enabled = false; cmdexport.Visible = false; txtexport.Visible = false;
					txtSourceFilePath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					openFileDialog.InitialDirectory = txtSourceFilePath.Text; strFolderName = "pstFiles";
					DateTime localDate = DateTime.Now; var localTimestamp = localDate.ToString("yyyyMMddHHmmss");
					var outputName = string.Empty;
					if (strOutpath != "opath") outputName = strOutpath;
					else outputName = strOutpath + '\\' + localTimestamp;
					openFileDialog.FileName = outputName;
					openFileDialog.Filter = "Notes Database-Notes Storage Facility Files|*.nsf";
					txtSourceFilePath.Text = txtSourceFilePath.Text + '\\' + outputName + "\\";
					chkdeletefiles.Enabled = false;
				} else {                                                       
					// Remaining types start with the export button and box visible; the branches
					// below narrow this down.
					cmdexport.Enabled = true; cmdexport.Visible = true; txtexport.Visible = true;

					lblSources.Visible = true;                                
					txtSourceFilePath.Visible = true;                         
					cmbOutputFormat.Visible = true;

					lblPstFilePath.Visible = false;
					Button1.Visible = false;
					txtcontactname.Visible = false;
					txtproviderkey.Visible = false;

					lblexportRecoveryPath.Visible = false;
					btnexportRecoveryPath.Visible = false;
					txtexportRecoveryPath.Visible = false;
					cmbSourceCon.Visible = false;

					if (conversionTypeIndex == 19)
					{
						// Index 19 reads mail from a local Thunderbird profile, so export and
						// incremental delete are hidden, and SetThunderDBXPath stays false until a
						// profile is found.
						chkdeletefiles.Enabled = false;
						chkDeleteIncrementalFiles.Visible = false;
						SetThunderDBXPath = false;
						cmdexport.Enabled = false; cmdexport.Visible = false; txtexport.Visible = false;

						string profilesPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
						profilesPath = profilesPath + @"\Mozilla\Thunderbird\Profiles\";
						var errmsg = "";
						// Without the Profiles folder, the user is warned and the handler returns.
						// The source box stays empty and strFolderName keeps its previous value.
						if (!Directory.Exists(profilesPath)) {

							errmsg = "Unable to locate Thunderbird Path: "; MessageBoxButtons buttons = MessageBoxButtons.OK;
							System.Windows.Forms.MessageBox.Show(errmsg, messageBoxCaption, buttons, MessageBoxIcon.Warning);
							return;
						}

						var profileFolderName = string.Empty;
						StreamReader infoReader = null;
						// The second line of profilinginfo.txt, with its tags stripped, names the
						// preferred profile folder. Any failure is swallowed and leaves the name
						// empty, including a missing file or a file with one line, where ReadLine
						// returns null and Replace throws.
						try {
							string profilingInfoPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
							profilingInfoPath = profilingInfoPath + @"\Mozilla\Thunderbird\profilinginfo.txt";
							using (infoReader = new StreamReader(profilingInfoPath)) {
								infoReader.ReadLine();
								profileFolderName = infoReader.ReadLine();
								profileFolderName = profileFolderName.Replace("<thunderbirdpath>", "").Replace("</thunderbirdpath>", "");
							}
						} catch { }
						strFolderName = "opath";
						var dir = new DirectoryInfo(profilesPath);
						var mozPath = string.Empty;
						// The preferred folder is used only if it exists. Otherwise the first
						// directory, in enumeration order, whose name ends in ".default-default"
						// is taken.
						if (!string.IsNullOrEmpty(profileFolderName) && Directory.Exists(profilesPath + '\\' + profileFolderName)) {
							mozPath = profilesPath + '\\' + profileFolderName;
						} else {
							foreach (DirectoryInfo profileDir in dir.EnumerateDirectories()) {
								if (profileDir.Name.EndsWith(".default-default")) {
									mozPath = profileDir.FullName;
									break;
								}
							}
						}

						if (mozPath.Length > 0) {
							// On success, the path points at the profile's Mail\Local Folders
							// subfolder. It is stored in strThunderDBXPath and also shown as the
							// source.
							SetThunderDBXPath = true; mozPath = mozPath + "\\Mail\\Local Folders"; strThunderDBXPath = mozPath; txtSourceFilePath.Text = strThunderDBXPath;
						} else {
							errmsg = "Thunderbird Path could not be detected, please check that Thunderbird is installed and that you selected the right Windows User Profile";
							System.Windows.Forms.MessageBox.Show(errmsg, messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
					} else {
						// Indices 5, 12, 13, 14, 17 and 20 hide the export controls and
						// incremental delete. All other remaining indices show both.
						if ((conversionTypeIndex == 5) || (conversionTypeIndex == 12) || (conversionTypeIndex == 13) || (conversionTypeIndex == 14) || (conversionTypeIndex == 17) || (conversionTypeIndex == 20))
						{
							cmdexport.Enabled = false; cmdexport.Visible = false; txtexport.Visible = false;
							chkDeleteIncrementalFiles.Visible = false;
						} else {
							cmdexport.Enabled = true; cmdexport.Visible = true; txtexport.Visible = true;
							chkDeleteIncrementalFiles.Visible = true;
						}

						// Index 18 keeps the export controls but hides incremental delete.
						if (conversionTypeIndex == 18) chkDeleteIncrementalFiles.Visible = false;

						if (chkDeleteIncrementalFiles.Checked)
						{
							// The source becomes the parent of strSourceDirectory, so C:\data\run
							// gives C:\data. Without a backslash the whole value is used. The
							// output format is locked in this state.
							int lastSeparator = strSourceDirectory.LastIndexOf('\\');
							if (lastSeparator != -1) txtSourceFilePath.Text = strSourceDirectory.Substring(0, lastSeparator);
							else txtSourceFilePath.Text = strSourceDirectory;
							strFolderName = "opath";
							cmbOutputFormat.Enabled = false;
						} else {
							// The default output is a folder on the Desktop: Desktop\strOutpath,
							// or Desktop\opath\ followed by a timestamp when strOutpath is
							// "opath". Unlike branches 0 and 16, there is no trailing backslash.
							DateTime localDate = DateTime.Now; var localTimestamp = localDate.ToString("yyyyMMddHHmmss");
							string outputPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
							if (strOutpath != "opath") outputPath = outputPath + '\\' + strOutpath;
							else outputPath = outputPath + '\\' + strOutpath + '\\' + localTimestamp;
							txtSourceFilePath.Text = outputPath;
							strFolderName = "opath";
						}
					}
				}
			}
		}
	}
}
