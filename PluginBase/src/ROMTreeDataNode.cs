/*
 * Tree node types for the data tree: NoShowTreeNode marks nodes that are kept in the ROM map file
 * but drawn in gray, and RemoveNoShowTreeNode strips those nodes out of a subtree.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PluginBase
{
    public class ROMTreeDataNode : TreeNode
	{
        public static void RemoveNoShowTreeNode(TreeNode tn)
        {
            // Walks the children from last to first and cleans each child's own subtree before
            // testing the child, so a removal never shifts an index that is still to be visited.
            for (int n = tn.Nodes.Count - 1; n >= 0; n--)
            {
                RemoveNoShowTreeNode(tn.Nodes[n]);
                if (tn.Nodes[n] is NoShowTreeNode)
                {
                    tn.Nodes.Remove(tn.Nodes[n]);
                }
            }
        }
        public ROMTreeDataNode() {}
    }

    /// <summary>
    /// ROMマップファイルには読み書きするが、いわゆるData等のTreeには表示しない
    /// 便宜追加用夕イプ
    /// </summary>
    public class NoShowTreeNode : ROMTreeDataNode
    {
        public NoShowTreeNode()
        {
            ForeColor = Color.Gray;
        }
    }
}
