/*
 * Lets the user rearrange a cloned data node tree. SetTreeView puts the clone of the given top
 * node into tvData. The buttons add or rename folders, move nodes among their siblings, or pass
 * data definitions to main's DefineDataInfo, ChangeDataInfo and RemoveDataInfo. Each edit that
 * takes effect sets Changed, and the caller reads DataTopNode and Changed after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using PluginBase;

namespace SFCGENEditor
{
    /// <summary>
    /// RomMap のデータノード (非表示ノードを含む) のフォルダとデータ定義を管理する
    /// </summary>
    public partial class ManageTreeDataNodeForm : Form
    {
        public SFCGENEditorForm main;
        public ROMDataSet ds;
        /// <summary>変更があれば true</summary>
        public bool Changed = false;
        /// <summary>編集後のデータノードの最上位</summary>
        public TreeNode DataTopNode;

        public ManageTreeDataNodeForm()
        {
            InitializeComponent();
            // Clearing the view on close detaches DataTopNode from tvData, since a WinForms
            // TreeNode can belong to only one TreeView; this lets DataTopNode be added to another
            // one.
            FormClosed += delegate { tvData.Nodes.Clear(); };
        }

        public void SetTreeView(ROMTreeDataNode top)
        {
            DataTopNode = (ROMTreeDataNode)top.Clone();
            tvData.Nodes.Clear();
            tvData.Nodes.Add(DataTopNode);
            DataTopNode.ExpandAll();
            tvData.SelectedNode = DataTopNode;
        }

        private TreeNode Selected
        {
            // With nothing selected, actions apply to the top node.
            get { return tvData.SelectedNode ?? DataTopNode; }
        }

        /// <summary>データ定義でないノード (フォルダ)</summary>
        private bool IsFolder(TreeNode tn)
        {
            // A node counts as data when ds has a definition under its Name; the top node is
            // always a folder.
            return tn == DataTopNode || ds.GetBP(tn.Name) == null;
        }

        private void btnAddFolder_Click(object sender, EventArgs e)
        {
            // A new folder goes under the selected folder, or beside a selected data node.
            TreeNode parent = IsFolder(Selected) ? Selected : Selected.Parent;
            string name = string.Empty;
            if (UtilClass.ShowInputDialog("フォルダ追加", "フォルダ名を入力してください", ref name, ImeMode.On) != DialogResult.OK || name.Trim() == string.Empty)
                return;
            ROMTreeDataNode tn = new ROMTreeDataNode();
            tn.Name = tn.Text = name.Trim();
            parent.Nodes.Add(tn);
            tvData.SelectedNode = tn;
            Changed = true;
        }

        private void btnRename_Click(object sender, EventArgs e)
        {
            TreeNode tn = Selected;
            // Only folders below the top node are renamed here.
            if (tn == DataTopNode || !IsFolder(tn))
                return;
            string name = tn.Text;
            if (UtilClass.ShowInputDialog("名前変更", "フォルダ名を入力してください", ref name, ImeMode.On) != DialogResult.OK || name.Trim() == string.Empty)
                return;
            tn.Name = tn.Text = name.Trim();
            Changed = true;
        }

        private void btnAddData_Click(object sender, EventArgs e)
        {
            TreeNode parent = IsFolder(Selected) ? Selected : Selected.Parent;
            TreeNode tn;
            // main adds the definition under parent; on success the node it returns is selected.
            if (main.DefineDataInfo(out tn, ref parent))
            {
                tvData.SelectedNode = tn;
                Changed = true;
            }
        }

        private void btnChangeData_Click(object sender, EventArgs e)
        {
            TreeNode tn = Selected;
            if (IsFolder(tn))
                return;
            TreeNode top = DataTopNode;
            if (main.ChangeDataInfo(ref tn, ref top, true))
            {
                tvData.SelectedNode = tn;
                Changed = true;
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            TreeNode tn = Selected;
            if (tn == DataTopNode)
                return;
            TreeNode top = DataTopNode;
            // Any node except the top one is passed to main.RemoveDataInfo by name.
            if (main.RemoveDataInfo(tn.Name, ref top))
                Changed = true;
        }

        private void Move(int d)
        {
            TreeNode tn = Selected;
            TreeNode parent = tn.Parent;
            if (parent == null)
                return;
            // This is the target index among the siblings; the top node has no parent and cannot
            // move. Trace for A,B,C with A moved down: i=1, removing A leaves B,C, and inserting
            // at 1 gives B,A,C.
            int i = tn.Index + d;
            if (i < 0 || i >= parent.Nodes.Count)
                return;
            tn.Remove();
            parent.Nodes.Insert(i, tn);
            // Keeps the moved node selected so that repeated clicks keep moving it.
            tvData.SelectedNode = tn;
            Changed = true;
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            Move(-1);
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            Move(1);
        }
    }
}
