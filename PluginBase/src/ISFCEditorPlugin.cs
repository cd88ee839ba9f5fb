/*
 * Declares what a host needs from an editor plugin: descriptive strings and an icon, a settable
 * host reference, and hooks for loading ROM data, tree-node navigation, grid cell validation and
 * edits, element resizing, menu opening, and reading and saving XML data. The implementation shown
 * keeps the data set passed to Init and uses it in ParseROM, UpdateData and the ROM map methods,
 * so Init has to run before them.
 */
using System;

namespace PluginBase
{
    public interface ISFCEditorPlugin
    {
        string EditorName
        {
            get;
        }

        string TargetROM
        {
            get;
        }

        string Version
        {
            get;
        }

        string Description
        {
            get;
        }

        string Token
        {
            get;
        }

        System.Drawing.Icon PluginIcon
        {
            get;
        }

        ISFCEditorPluginHost PluginHost { get; set; }

        void Init(ref ROMDataSet rds);

        System.Drawing.Bitmap DecodeBitmap();

        bool MovingToNode(System.Windows.Forms.TreeNode node);

        bool MoveToNode(System.Windows.Forms.TreeNode node);

        bool MovedToNode(System.Windows.Forms.TreeNode node);

        bool CellValidating_DataV(DataDT dt, int rowindex, ref System.Windows.Forms.DataGridViewCellValidatingEventArgs e);

        void UpdateData(DataDT dt, int index);

        void UpdateInfo(string TableName);

        /// <summary>
        /// Return null if nothing has been changed.
        /// </summary>
        System.Drawing.Bitmap SelectionChanged_OptionComboBox(System.Drawing.Bitmap CurrentBitmap);

        bool SelectionChanged_DataV(DataDT dt, int index);

        bool ChangeElementSize(DataDT dt, int count);

        bool InsertElementSize(DataDT dt, int count);

        bool RemoveElementSize(DataDT dt, int count);

        void Edit_DropDownOpening(System.Windows.Forms.ToolStripMenuItem EditMenu, System.Object sender, System.EventArgs e);

        /// <summary>
        /// NodeCount is passed by reference so that parsing can report a count back; the plain
        /// implementation hands it straight to ReloadROMImage.
        /// </summary>
        void ParseROM(ref int NodeCount);

        /// <summary>
        /// 读取XML获得游戏信息
        /// </summary>
        bool ReadXml(string FileName);

        /// <summary>
        /// 将游戏信息写到Xml中
        /// </summary>
        bool WriteXml(string FileName);
        bool ReadRomMapXML(string FilePath, ref ROMTreeDataNode XMLDataNodeTop, ref System.Windows.Forms.TreeNode RealProgramNodeTop, ref System.Collections.Generic.List<System.Windows.Forms.TreeNode> UserDefinedProgramNodeList);
        void SaveRomMapXML(string FilePath, ROMTreeDataNode XMLDataNodeTop, System.Windows.Forms.TreeNode RealProgramNodeTop);

        void RefreshPDTables(System.Collections.Generic.List<PreDefinedDT> pdts);
    }
}
