/*
 * A minimal plugin with fixed metadata that forwards the real work elsewhere. Parsing and updates
 * go to the ROMDataSet given to Init, and ROM map XML goes to a reader or writer primed with that
 * set and the caller's tree nodes. The other hooks do nothing or return false. Init must run
 * before ParseROM, UpdateData or the map methods, since all of them use the stored set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PluginBase
{
    public class PlainPlugin : ISFCEditorPlugin
    {
        /// <summary>
        /// Set by Init and null until then.
        /// </summary>
        private ROMDataSet ds;

        public string EditorName
        {
            get { return "SFCGENEditor"; }
        }

        public string TargetROM
        {
            get { return string.Empty; }
        }

        public string Version
        {
            get { return "1.00"; }
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public string Token
        {
            get
            {
                return string.Empty;
            }
        }

        public Icon PluginIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Static, so every instance shares one host.
        /// </summary>
        public static ISFCEditorPluginHost _PluginHost;

        public ISFCEditorPluginHost PluginHost
        {
            get { return PlainPlugin._PluginHost; }
            set
            {
                // Also passes the host to ROMDataSet, so data-set code reaches the same host.
                PlainPlugin._PluginHost = value;
                ROMDataSet.PluginHost = value;
            }
        }

        public void Init(ref ROMDataSet rds)
        {
            this.ds = rds;
        }

        public void ParseROM(ref int NodeCount)
        {
            this.ds.ReloadROMImage(ref NodeCount);
        }

        public Bitmap DecodeBitmap()
        {
            return null;
        }

        public bool MovingToNode(TreeNode node)
        {
            return false;
        }

        public bool MoveToNode(TreeNode node)
        {
            return false;
        }

        public bool MovedToNode(TreeNode node)
        {
            return false;
        }

        public bool CellValidating_DataV(DataDT dt, int rowindex, ref DataGridViewCellValidatingEventArgs e)
        {
            return false;
        }

        public void UpdateData(DataDT dt, int index)
        {
            this.ds.UpdateData(dt, index);
        }

        public void UpdateInfo(string TableName)
        {
        }

        public Bitmap SelectionChanged_OptionComboBox(Bitmap CurrentBitmap)
        {
            // Hands the current bitmap back unchanged.
            return CurrentBitmap;
        }

        public bool SelectionChanged_DataV(DataDT dt, int index)
        {
            return false;
        }

        public bool ChangeElementSize(DataDT dt, int count)
        {
            return false;
        }

        public bool InsertElementSize(DataDT dt, int count)
        {
            return false;
        }

        public bool RemoveElementSize(DataDT dt, int count)
        {
            return false;
        }

        public void Edit_DropDownOpening(ToolStripMenuItem EditMenu, object sender, EventArgs e)
        {
        }

        public bool ReadXml(string FileName)
        {
            return false;
        }

        public bool WriteXml(string FileName)
        {
            return false;
        }

        public bool ReadRomMapXML(string FilePath, ref ROMTreeDataNode XMLDataNodeTop, ref TreeNode RealProgramNodeTop, ref System.Collections.Generic.List<TreeNode> UserDefinedProgramNodeList)
        {
            // The ref parameters are only read here, so the caller's references stay as they were;
            // the reader works on the objects they point to.
            RomMapXMLReader RM = new RomMapXMLReader();

            RM.ds = this.ds;
            RM.XMLDataNodeTop = XMLDataNodeTop;
            RM.RealProgramNodeTop = RealProgramNodeTop;
            RM.ProgramNodeList = UserDefinedProgramNodeList;

            if (RM.ReadXMLFile(FilePath) == false) return false;

            return true;

        }

        public void SaveRomMapXML(string FilePath, ROMTreeDataNode XMLDataNodeTop, TreeNode RealProgramNodeTop)
        {
            // Works like ReadRomMapXML, but takes no program node list and reports no success.
            RomMapXMLWriter RM = new RomMapXMLWriter();

            RM.ds = this.ds;
            RM.XMLDataNodeTop = XMLDataNodeTop;
            RM.RealProgramNodeTop = RealProgramNodeTop;

            RM.WriteXMLFile(FilePath);
        }

        public void RefreshPDTables(System.Collections.Generic.List<PreDefinedDT> pdts)
        {
        }
    }
}
