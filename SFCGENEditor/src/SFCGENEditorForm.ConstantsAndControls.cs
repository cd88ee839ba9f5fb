/*
 * Holds the editor form's constant file names, setting strings and history limit, plus small
 * helper types used with its grids. ROMBinaryLineInfo keeps one row per text line with a running
 * character offset and can join the lines back into text. ComboBoxWithIndex can swap a combo box's
 * shown text between its display and value members. SFCGENEditorDataGridView rewrites copied cell
 * text: it either prefixes hex values or converts them to decimal, depending on a shared static
 * mode and each column's format. The remaining classes are plain data holders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using PluginBase;
using Be.Windows.Forms;
using System.ComponentModel;
using System.Xml.XPath;
using System.Data;

namespace SFCGENEditor
{
    /// <summary>
    /// Form that holds the entire SFCGENEditor Application
    /// </summary>
    public partial class SFCGENEditorForm : Form, ISFCEditorPluginHost
    {
        private static string AppName = "SFCGENEditor";

        /// <summary>
        /// ini file name
        /// </summary>
        private static readonly string IniFileName = "SFCGENEditor.ini";
        /// <summary>
        /// RomMap file name
        /// </summary>
        private static readonly string RomMapFileName = "RomMap.xml";
        /// <summary>
        /// Shortcut file name
        /// </summary>
        private static string ShortCutFileName = "ShortCut.xml";

        private static string AddHexPrefixStr = "を先頭に付加";

        protected internal static bool LiteMode = false;

        /// <summary>
        /// Maximum number of use file in history
        /// </summary>
        private static readonly int MaxHistory = 30;

        private static readonly string ROM = "ROM";
        private static readonly string APP = "APP";
        private static readonly string POS = "WindowPos";
        private static readonly string MAX = "Maximized";
        private static readonly string MIN = "Minimized";
        private static readonly string DISASM = "AutoDisasm";
        private static readonly string DEFICON = "UseDefaultIcon";
        private static readonly string SHOWMX = "ShowMX";
        private static readonly string SSF = "ShowSSFolder";

    }

    /// <summary>
    /// ショートカット情報
    /// </summary>
    class ShortCutMenu
    {
        /// <summary>
        /// ショートカットメニュー
        /// </summary>
        public ToolStripMenuItem mn = new ToolStripMenuItem();

    }

    /// <summary>
    /// Plain holder for a grid's scroll row, focused row, sort direction and sort column;
    /// SortColumnName starts empty rather than null.
    /// </summary>
    class DataGridViewFocusInfo
    {
        public int FirstDisplayLineIndex;
        public int FocusedLineIndex;
        public bool Ascend;
        public string SortColumnName = String.Empty;
    }

    /// <summary>
    /// Table with one row per text line, whose columns are Type, Address, Contents and AccumLength;
    /// code here reads and writes them by position 0 to 3.
    /// </summary>
    class ROMBinaryLineInfo : DataTable
    {
        public ROMBinaryLineInfo()
        {
            this.Columns.Add("Type", typeof(ROMBinaryLineInfoType));
            this.Columns.Add("Address", typeof(int));
            this.Columns.Add("Contents", typeof(string));
            this.Columns.Add("AccumLength", typeof(int));

            // Until assigned, new rows get type none and -1 for Address and AccumLength; only
            // SetAccumLength fills AccumLength.
            this.Columns[0].DefaultValue = ROMBinaryLineInfoType.none;
            this.Columns[1].DefaultValue = -1;
            this.Columns[3].DefaultValue = -1;
        }
        /// <summary>
        /// Gives each row the summed Contents lengths of all earlier rows plus one per earlier row;
        /// for contents "AB" and "CDE" the offsets are 0 and 3.
        /// </summary>
        public void SetAccumLength()
        {
            int loop = 0;

            for (int i = 0; i < this.Rows.Count; i++)
            {
                this.Rows[i][3] = loop;
                // +1 is '\n' 
                loop += this.Rows[i][2].ToString().Length + 1;
            }
        }
        /// <summary>
        /// Appends "\r\n" after every row, the last one included, so an empty table yields an empty
        /// string.
        /// </summary>
        public string MakeText()
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < this.Rows.Count; i++)
            {
                sb.Append(this.Rows[i][2]);
                sb.Append("\r\n");
            }
            return sb.ToString();
        }
    }

    class ProgramTextBox : DataGridViewTextBoxEditingControl
    {
        public ProgramTextBox()
            : base()
        {

        }

    }

    /// <summary>
    /// Editing control whose AddIndex and RemoveIndex toggle the shown text between ValueMember and
    /// the saved DisplayMember.
    /// </summary>
    class ComboBoxWithIndex : DataGridViewComboBoxEditingControl
    {
        private object DS;
        List<string> orgList = new List<string>();
        string orgDisplayMember = "";
        public ComboBoxWithIndex()
            : base()
        {
        }

        public void Clone()
        {
            new ComboBoxWithIndex();
        }
        /// <summary>
        /// Keeps the selected index across the DisplayMember change so the same item stays
        /// selected.
        /// </summary>
        public void ComboBoxWithIndex_DropDownClosed(object sender, EventArgs e)
        {
            int index = this.SelectedIndex;
            RemoveIndex();
            this.SelectedIndex = index;
        }
        /// <summary>
        /// Saves the current DisplayMember first, since RemoveIndex restores whatever was saved;
        /// calling RemoveIndex before any AddIndex sets it to "".
        /// </summary>
        public void AddIndex()
        {
            orgDisplayMember = this.DisplayMember;

            this.DisplayMember = this.ValueMember;
        }

        public void RemoveIndex()
        {
            this.DisplayMember = orgDisplayMember;
        }
    }

    class SFCGENEditorDataGridView : DataGridView
    {
        public enum HexCopyMethod
        {
            None,
            Hex,
            Dec,
        }
        /// <summary>
        /// Static, so one setting governs copying in every grid of this type; None leaves the
        /// copied text unchanged.
        /// </summary>
        public static HexCopyMethod hpm = HexCopyMethod.Hex;
        public static string HexPrefix = UtilClass.HexPrefix;

        private int left = 0;
        private int top = 0;
        private int right = 0;
        private int bottom = 0;
        public SFCGENEditorDataGridView()
            : base()
        {
        }

        /// <summary>
        /// The base call returns null when there is nothing to copy, and that null is passed on
        /// before any rewriting.
        /// </summary>
        public override DataObject GetClipboardContent()
        {
            DataObject copyData = base.GetClipboardContent();

            if (copyData == null)
                return null;

            if (hpm == HexCopyMethod.Hex)
                copyData = AddHexPrefix(copyData.GetText());
            else if (hpm == HexCopyMethod.Dec)
                copyData = ConvertHexToDec(copyData.GetText());

            return copyData;
        }

        /// <summary>
        /// Parses each non-empty field of a hex-formatted, non-combo column as hex and writes it
        /// back in decimal; a field "1F" becomes "31". All other fields pass through unchanged.
        /// </summary>
        private DataObject ConvertHexToDec(string str)
        {
            this.GetMaxEdge();

            str = str.Replace("\r\n", "\n");

            string[] strArray = str.Split('\n');

            StringBuilder sb = new StringBuilder();

            var cols = this.GetSelectedColumns();

            for (int i = 0; i < strArray.Length; i++)
            {
                string[] strArray2 = strArray[i].Split('\t');
                for (int j = 0; j < strArray2.Length; j++)
                {
                    // Field j of each line is matched to column left + j from GetSelectedColumns,
                    // so the text layout must follow the selection's column span.
                    if (strArray2[j].Trim().Length != 0 && !(cols[j] is DataGridViewComboBoxColumn))
                    {
                        // Formatに"X"を含む
                        if (cols[j].DefaultCellStyle.Format.Contains("X"))
                        {
                            // Convert only numeric characters
                            strArray2[j] = UtilClass.ParseHex(strArray2[j]).ToString("D");
                       }
                    }
                }
                sb.AppendLine(MakeOneLineString(strArray2));
            }

            // TrimEnd drops the newline that the last AppendLine adds; a leading tab of an empty
            // first cell stays.
            string newstr = sb.ToString().TrimEnd();
            if (newstr.EndsWith("\t"))
            {
                newstr = newstr.Substring(0, str.Length - 1);
            }
            return new DataObject(newstr);

        }

        /// <summary>
        /// Finds the bounding rectangle of the selected cells; for columns 2 and 5 selected, left
        /// is 2 and right is 5. With nothing selected, left stays above right.
        /// </summary>
        private void GetMaxEdge()
        {
            left = Columns.Count - 1;
            top = Rows.Count - 1;
            right = 0;
            bottom = 0;

            for (int i = 0; i < SelectedCells.Count; i++)
            {
                if (left > SelectedCells[i].ColumnIndex)
                    left = SelectedCells[i].ColumnIndex;
                if (top > SelectedCells[i].RowIndex)
                    top = SelectedCells[i].RowIndex;
                if (right < SelectedCells[i].ColumnIndex)
                    right = SelectedCells[i].ColumnIndex;
                if (bottom < SelectedCells[i].RowIndex)
                    bottom = SelectedCells[i].RowIndex;
            }
        }

        /// <summary>
        /// Returns the columns from left to right inclusive, as set by GetMaxEdge, which must run
        /// first; it returns an empty list when left exceeds right.
        /// </summary>
        private List<DataGridViewColumn> GetSelectedColumns()
        {
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();


            for (int i = 0; i < right - left + 1; i++)
            {
                cols.Add(this.Columns[left + i]);
            }
            return cols;
        }

        /// <summary>
        /// Same field walk as ConvertHexToDec, but it puts UtilClass.HexPrefix in front of each
        /// matching field instead of converting it.
        /// </summary>
        private DataObject AddHexPrefix(string str)
        {
            this.GetMaxEdge();

            str = str.Replace("\r\n", "\n");

            string[] strArray = str.Split('\n');

            StringBuilder sb = new StringBuilder();

            var cols = this.GetSelectedColumns();

            for (int i = 0; i < strArray.Length; i++)
            {
                string[] strArray2 = strArray[i].Split('\t');
                for (int j = 0; j < strArray2.Length; j++)
                {
                    if (strArray2[j].Trim().Length != 0 && !(cols[j] is DataGridViewComboBoxColumn))
                        {
                            // Formatに"X"を含む
                            if (cols[j].DefaultCellStyle.Format.Contains("X"))
                                strArray2[j] = UtilClass.HexPrefix + strArray2[j];
                        }
                }
                sb.AppendLine(MakeOneLineString(strArray2));
            }

            string newstr = sb.ToString().TrimEnd();
            if (newstr.EndsWith("\t"))
            {
                newstr = newstr.Substring(0, str.Length - 1);
            }
            return new DataObject(newstr);
        }

        /// <summary>
        /// Every field, the last one included, is followed by a tab, so {"A","B"} becomes "A\tB\t";
        /// the callers' TrimEnd then removes only the trailing whitespace at the very end of the
        /// text.
        /// </summary>
        private string MakeOneLineString(string[] array)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < array.Length; i++)
            {
                sb.Append(array[i] + "\t");
            }
            return sb.ToString();
        }
    }
    /// <summary>
    /// Plain holder for an import's file path, address text and range; All starts true and both
    /// addresses start at -1.
    /// </summary>
    class PreviousImportFileInfo
    {
        public string FilePath;
        public string ImportAddress;
        public bool All = true;
        public int StartAddr = -1;
        public int EndAddr = -1;
    }
}
