using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// There are two prompts: one when a migration thread object exists, which is paused around
        /// the dialog, and one when it is null. In both, answering No leaves blStopRequested
        /// unchanged and the work carries on.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (migrationThread != null)
            {
                // The migration thread is paused while the confirmation box is open, then resumed
                // after it closes. Suspend and Resume are called only while the thread is alive.
                // Yes sets the stop flag, which the run reads between items.
                if (migrationThread != null && migrationThread.IsAlive)
                {
                    migrationThread.Suspend();
                }
                // The dialog is modal, so the UI thread waits here while the worker stays
                // suspended until Resume below.
                DialogResult dialogResult = MessageBox.Show("Are you sure you want to cancel the process?", messageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (dialogResult == DialogResult.Yes)
                {
                    blStopRequested = true;
                }
                if (migrationThread != null && migrationThread.IsAlive)
                {
                    migrationThread.Resume();
                }
            }
            else
            {
                DialogResult dialogResult = MessageBox.Show("You are running PST Migration, Are you sure you want to cancel it ?", messageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == DialogResult.Yes)
                {
                    // Confirming sets the stop flag, as for a running thread.
                    blStopRequested = true;
                }
            }
        }

        /// <summary>
        /// Hands the address to the shell, so the system's default handler for it opens it; the
        /// sender and event data are not used.
        /// </summary>
        private void linkLabel_LinkClicked(object sender, EventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://www.vendor.example/pst-converter"));
        }

        /// <summary>
        /// Builds a fresh root named after the machine with image index 0, holding one node with
        /// image index 2 for the path typed in tbPST. That path is also the node's Tag.
        /// </summary>
        private void selectFolder_Click()
        {
            _rootNode = new TreeNode(Environment.MachineName, 0, 0);
            TreeNode treeNode = new TreeNode(tbPST.Text, 2, 2)
            {
                Tag = tbPST.Text
            };
            treeNode.Text = tbPST.Text;
            // The empty child makes the node show an expand marker before its real contents are
            // filled in.
            treeNode.Nodes.Add("");
            _rootNode.Nodes.Add(treeNode);
            // Invoke runs AddRootNodeToTreeView on the thread that owns the form and waits for it,
            // so this method can be called from a worker thread.
            Invoke(new MethodInvoker(AddRootNodeToTreeView));
        }

        /// <summary>
        /// Walks the tree depth first and returns the paths of checked nodes that qualify as
        /// sources, using different rules depending on _folderExportType. A node's own entry is
        /// added before the results from its subtree.
        /// </summary>
        private List<string> GetCheckedItems(TreeNodeCollection nodes)
        {
            List<string> list = new List<string>();
            if (nodes != null)
            {
                foreach (object obj in nodes)
                {
                    TreeNode treeNode = (TreeNode)obj;
                    if (treeNode.Checked)
                    {
                        FileAttributes itemAttributes = FileAttributes.Normal;
                        string itemPath;
                        if (!_folderExportType)
                        {
                            // _paths is a shared field reused for every node, so it is cleared
                            // first. It then collects Tags from this node up through its
                            // ancestors, leaf first.
                            _paths.Clear();
                            _paths.Add(treeNode.Tag.ToString());
                            TreeNode parent = treeNode.Parent;
                            while (parent != null)
                            {
                                _paths.Add(parent.Tag.ToString());
                                parent = parent.Parent;
                            }
                            itemPath = string.Empty;
                            // Joins the Tags from the top down to the leaf. For example, Tags
                            // C:\Data then Mail give C:\Data\Mail. The machine-name prefix is
                            // removed after each append, so a leading segment such as PC1\ drops
                            // out of the result.
                            for (int i = _paths.Count - 1; i >= 0; i--)
                            {
                                itemPath += _paths[i];
                                // Every segment but the leaf gets a backslash as a separator.
                                if (i != 0)
                                {
                                    itemPath += "\\";
                                }
                                string machinePrefix = Environment.MachineName + "\\";
                                itemPath = itemPath.Replace(machinePrefix, "");
                            }
                            // Attributes are read only for an existing folder; a file or a missing
                            // path keeps FileAttributes.Normal.
                            if (Directory.Exists(itemPath))
                            {
                                itemAttributes = File.GetAttributes(itemPath);
                            }
                        }
                        else
                        {
                            // Folder mode builds the path from the node texts joined by the tree's
                            // path separator instead of the Tags, and strips the machine prefix
                            // the same way.
                            string machinePrefix = Environment.MachineName + "\\";
                            string fullPath = treeNode.FullPath.Replace(machinePrefix, "");
                            itemAttributes = File.GetAttributes(fullPath);
                            itemPath = fullPath;
                        }
                        // In folder mode, only checked entries that are not directories are
                        // returned.
                        if (_folderExportType)
                        {
                            bool isDirectory = (itemAttributes & FileAttributes.Directory) == FileAttributes.Directory;
                            if (!isDirectory)
                            {
                                list.Add(itemPath);
                            }
                        }
                        else
                        {
                            bool isTextFile = false;
                            // The extension tests lower-case the path first, so .TXT or .Txt also
                            // count.
                            if (itemPath.ToLower().EndsWith(".txt") || itemPath.ToLower().EndsWith(".text"))
                            {
                                isTextFile = true;
                            }
                            // Non-folder mode only considers existing folders and .txt or .text
                            // paths. Anything else adds nothing for this node, though its children
                            // are still searched.
                            if (Directory.Exists(itemPath) || isTextFile)
                            {
                                if ((itemAttributes & FileAttributes.Directory) == FileAttributes.Directory || isTextFile)
                                {
                                    string checkpointPath = itemPath + "\\" + "checkpoint.txt";
                                    string informationPath = itemPath + "\\" + "information.txt";
                                    // The tests run in order, and the first match adds the path
                                    // once. First come the mail and data extensions, then a .lst
                                    // path or a folder holding checkpoint.txt, then .json, .nsf or
                                    // a folder holding information.txt.
                                    bool isMailFile = itemPath.ToLower().EndsWith(".msg") || itemPath.ToLower().EndsWith(".eml") || itemPath.ToLower().EndsWith(".mbox") || itemPath.ToLower().EndsWith(".pst") || itemPath.ToLower().EndsWith(".ost") || itemPath.ToLower().EndsWith(".csv");
                                    if (isMailFile)
                                    {
                                        list.Add(itemPath);
                                    }
                                    else
                                    {
                                        bool isListSource = itemPath.ToLower().EndsWith(".lst") || File.Exists(checkpointPath);
                                        if (isListSource)
                                        {
                                            list.Add(itemPath);
                                        }
                                        else
                                        {
                                            bool isExportSource = itemPath.ToLower().EndsWith(".json") || itemPath.ToLower().EndsWith(".nsf") || File.Exists(informationPath);
                                            if (isExportSource)
                                            {
                                                list.Add(itemPath);
                                            }
                                            else
                                            {
                                                // If none of those match, the folder's contents
                                                // decide. A text file gets a second pass that checks
                                                // its containing folder, for example D:\Exp\a.txt
                                                // gives D:\Exp.
                                                int passCount = 1;
                                                if (isTextFile)
                                                {
                                                    passCount = 2;
                                                }
                                                for (int j = 0; j < passCount; j++)
                                                {
                                                    string folderToCheck = itemPath;
                                                    if (j == 1)
                                                    {
                                                        int lastBackslash = folderToCheck.LastIndexOf('\\');
                                                        if (lastBackslash != -1)
                                                        {
                                                            folderToCheck = folderToCheck.Substring(0, lastBackslash);
                                                        }
                                                    }
                                                    // A path that is not an existing folder is treated
                                                    // as holding no files.
                                                    string[] files = new string[0];
                                                    if (Directory.Exists(folderToCheck))
                                                    {
                                                        files = Directory.GetFiles(folderToCheck, "*.txt", SearchOption.TopDirectoryOnly);
                                                    }
                                                    // A folder with no top-level .txt files is added
                                                    // with a trailing backslash. One that has .txt files
                                                    // is added only if it also holds top-level .info
                                                    // files.
                                                    if (files.Length == 0)
                                                    {
                                                        list.Add(folderToCheck + "\\");
                                                    }
                                                    else
                                                    {
                                                        files = Directory.GetFiles(folderToCheck, "*.info", SearchOption.TopDirectoryOnly);
                                                        if (files.Length != 0)
                                                        {
                                                            list.Add(folderToCheck + "\\");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Runs for every node, checked or not, and appends the subtree's results after
                    // this node's own entry.
                    list.AddRange(GetCheckedItems(treeNode.Nodes));
                }
            }
            return list;
        }

        /// <summary>
        /// Designer components are released only on an explicit Dispose, not from a finalizer; the
        /// base form then releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void cmbTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Delegate.Combine appends this callback to any handler already set instead of replacing
        /// it. When a combined delegate with a return value runs, the value from the last one
        /// invoked is used. This callback returns true only when SslPolicyErrors.None is reported.
        /// </summary>
        public static void BypassCertificateError()
        {
            ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)Delegate.Combine(ServicePointManager.ServerCertificateValidationCallback, new RemoteCertificateValidationCallback((object obj, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) => errors == SslPolicyErrors.None));
        }

        /// <summary>
        /// On load, a per-session temp folder is set up first. IsMigratingToOffice365,
        /// InitializeMigrationSettings and the certificate callback then follow in that order.
        /// </summary>
        private void MigrationWindow_Load(object sender, EventArgs e)
        {
            _tempLocation = Path.GetTempPath();
            try
            {
                DateTime now = DateTime.Now;
                // The yyyyMMddHHmmss stamp gives 14 digits down to the second, so the folder is
                // Data_ plus those digits, placed directly under the temp path, which already ends
                // with a separator.
                string futureMigrationDate = now.ToString("yyyyMMddHHmmss");
                _tempLocation = _tempLocation + "Data_" + futureMigrationDate;
                try
                {
                    if (!Directory.Exists(_tempLocation))
                    {
                        Directory.CreateDirectory(_tempLocation);
                    }
                    else
                    {
                        // An existing folder with the same stamp is deleted along with its
                        // contents and then recreated, so the session starts with it empty.
                        Directory.Delete(_tempLocation, true);
                        Directory.CreateDirectory(_tempLocation);
                    }
                }
                catch
                {
                }
                // The trailing backslash lets later code append file names directly. It is added
                // even when creating or clearing the folder failed, since that failure is
                // swallowed above.
                _tempLocation += "\\";
            }
            catch
            {
            }
            IsMigratingToOffice365();
            InitializeMigrationSettings();
            BypassCertificateError();
        }
    }
}
