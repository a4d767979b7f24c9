using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        // Callbacks that re-run a method on the UI thread through Invoke
        private delegate void loadControlsEnabledStateDelegate();
        private delegate void startTransferThreadDelegate();
        private delegate void newUserCredFailDelegate();
        private delegate void StartMigrationThreadCallback();
        private delegate void GotoCutoverCallback();

        /// <summary>
        /// A message box kept above every other window. It is modal to the thread that calls it,
        /// so a worker thread can show it too.
        /// </summary>
        public static class TopMostMessageBox
        {
            public static DialogResult Show(string text, string caption)
            {
                using (Form owner = new Form())
                {
                    owner.TopMost = true;
                    owner.ShowInTaskbar = false;
                    owner.FormBorderStyle = FormBorderStyle.None;
                    owner.StartPosition = FormStartPosition.CenterScreen;
                    owner.Size = new Size(1, 1);
                    owner.Show();
                    return MessageBox.Show(owner, text, caption, MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// Shows the busy state: -1 while a step runs, any other value (-2) once it has ended.
        /// </summary>
        private void ShowBusyState(int iState)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int>(ShowBusyState), iState);
                return;
            }
            LabelWait.Visible = iState == -1;
            labelStatus.Text = iState == -1 ? "Working..." : "Done";
            labelStatus.Visible = true;
        }

        // A click on a Destination cell opens the account menu for that row
        private void gridMapping_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != 1 || accountMenu.Items.Count == 0)
                return;
            accountMenu.Tag = e.RowIndex;
            accountMenu.Show(Cursor.Position);
        }

        // Puts the page texts of the current wizard step on the source page
        private void ShowPageTexts(object sender, EventArgs e)
        {
            string title = string.Empty, subtitle = string.Empty, description = string.Empty, selectAll = string.Empty;
            string option = string.Empty, browse = string.Empty, hint = string.Empty;
            GetPersonalFoldersControlStrings(ref title, ref subtitle, ref description, ref selectAll, ref option, ref browse, ref hint);
            lblPageTitle.Text = title;
            lblPageSubtitle.Text = subtitle;
            lblPageDescription.Text = description;
            lblPageHint.Text = hint;
        }

        private void btnBrowseSource_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = tbPST.Text;
                // The run code splits paths at '\', which MONO_IOMAP lets stand for '/'
                if (dlg.ShowDialog() == DialogResult.OK)
                    tbPST.Text = dlg.SelectedPath.Replace('/', '\\');
            }
            if (tbPST.Text != string.Empty)
                selectFolder_Click();
        }

        /// <summary>
        /// Shows the tree that selectFolder_Click built. The root carries the machine name as its
        /// Tag, which GetCheckedItems strips from every path.
        /// </summary>
        private void AddRootNodeToTreeView()
        {
            tvSource.BeginUpdate();
            tvSource.Nodes.Clear();
            _rootNode.Tag = Environment.MachineName;
            tvSource.Nodes.Add(_rootNode);
            _rootNode.Expand();
            tvSource.EndUpdate();
            // The first folder level below the source root names the source users that the
            // account mapping pairs with destination accounts
            sourceUserNames.Clear();
            try
            {
                foreach (string dir in Directory.GetDirectories(tbPST.Text))
                    sourceUserNames.Add(dir.Substring(dir.LastIndexOfAny(new char[] { '\\', '/' }) + 1));
            }
            catch
            {
            }
        }

        // The path of a node: the Tags below the root joined with '\', as GetCheckedItems builds it
        private static string GetNodePath(TreeNode node)
        {
            string path = node.Tag.ToString();
            for (TreeNode parent = node.Parent; parent != null && parent.Parent != null; parent = parent.Parent)
                path = parent.Tag + "\\" + path;
            return path;
        }

        /// <summary>
        /// Replaces the empty placeholder child with the folder's sub-folders and files. Folders get
        /// a placeholder of their own; children of a ticked node start ticked.
        /// </summary>
        private void tvSource_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode node = e.Node;
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null || node.Nodes[0].Text != string.Empty)
                return;
            node.Nodes.Clear();
            try
            {
                string path = GetNodePath(node);
                foreach (string dir in Directory.GetDirectories(path))
                    AddChildNode(node, dir).Nodes.Add("");
                foreach (string file in Directory.GetFiles(path))
                    AddChildNode(node, file);
            }
            catch
            {
            }
        }

        private static TreeNode AddChildNode(TreeNode parent, string path)
        {
            string name = path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            TreeNode child = new TreeNode(name) { Tag = name, Checked = parent.Checked };
            parent.Nodes.Add(child);
            return child;
        }

        // Ticking a node ticks its loaded children; placeholders stay unticked
        private void tvSource_AfterCheck(object sender, TreeViewEventArgs e)
        {
            foreach (TreeNode child in e.Node.Nodes)
            {
                if (child.Tag != null && child.Checked != e.Node.Checked)
                    child.Checked = e.Node.Checked;
            }
        }
    }
}
