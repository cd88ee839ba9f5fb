/*
 * Main window of a SNES ROM image editor. Startup wires tree and grid handlers and reads settings
 * from an INI file under the working directory. It then lets the user pick a settings folder and
 * loads or creates the ROM map XML and the shortcut XML. Opening a ROM swaps placeholder tree
 * roots for the real ones and fills the shared byte list SFCGENEditorGlobal.ROMAR from the file.
 * The loaded plugin parses that list, then the program tree is built and timings are shown. ROMAR
 * is handed by reference to SFCDisasm and ROMBasicInfo at startup, so every later load must refill
 * that same object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using PluginBase;
using System.Security.Cryptography;
using Be.Windows.Forms;
using System.Linq;
using System.Linq.Expressions;

//
// 標準外のDLL：PluginBase.dll, Be.Windows.Forms.HexBox_Custom.dll
//
namespace SFCGENEditor
{
    /// <summary> 
    /// SNES-Windowsの汎用ROMイメージエディタ
    /// </summary>
    public partial class SFCGENEditorForm : Form ,ISFCEditorPluginHost
    {
        #region フィールド (82)

        private Bitmap DrawnImage;
        private Bitmap MagnifiedImage;
        protected internal string PluginFileName;
        protected internal ISFCEditorPlugin Plugin;

        /// <summary> 
        /// コンポーネント デザイナの変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region ToolStripMenu

        private MenuStrip MainMenuStrip;

        private ToolStripMenuItem FileToolStripMenuItem;
        private ToolStripMenuItem OpenROM;
        private ToolStripMenuItem SaveROM;
        private ToolStripMenuItem Exit;

        private ToolStripMenuItem Search;
        private ToolStripMenuItem LineJump;
        private ToolStripMenuItem QuickSearch;

        private ToolStripMenuItem AddressJump;

        private ToolStripMenuItem ViewToolStripMenuItem;
        private ToolStripMenuItem VersionToolStripMenuItem;

        private ToolStripMenuItem ToolToolStripMenuItem;
        private ToolStripMenuItem CopyHexFormat;

        #endregion

        #region StripMenuItem

        /// <summary>
        /// Set by OpenROM_Click from the open dialog's read-only checkbox, together with enabling
        /// or disabling the first ProgramMenuStrip item.
        /// </summary>
        public bool ReadOnlyModeVal = false;

        // DataGrid左端の行頭にデータ是直のオフセットを表示するためのBindingSource
        private BindingSource Bs1;
        private int ElementNum = 0;

        // ROMエディタ処理フォームでファイルを開いた時の
        // ファイル拡張子置換
        private string RomExt = "";

        // ダイアログ初期化ディレクトリ
        private string AppDir = "";
        /// <summary>
        /// The process's current directory with a trailing backslash, captured at startup. The INI,
        /// settings folder, RomMap and shortcut paths are all built from it, not from AppDir, so
        /// they follow the directory the program was started in.
        /// </summary>
        private string WorkingPath = "";
        
        // ROMのデフォルトディレクトリ
        private string ROMDefaultPath = "";
        /// <summary>
        /// Assigned only after LoadROMImage succeeds, so a failed load leaves the previous value.
        /// </summary>
        private string RomFilePath = "";

        // ROMを開く=>カレントディレクトリが変わった時の対処用情報
        PreviousImportFileInfo PrevImport = new PreviousImportFileInfo();

        #region フィールドファイルパス

        /// <summary>
        /// Must be set before ReadIniFile, because every INI read and write uses this path.
        /// </summary>
        private string IniFilePath = "";
        protected internal readonly string PlainPluginName = "PluginBase.dll";
        /// <summary>
        /// Built as WorkingPath + SettingsFolderName + RomMapFileName, after SpecifySettingsFolder
        /// has had a chance to change the folder name.
        /// </summary>
        private string RomMapFilePath = "";

        /// <summary>
        /// File name without its directory, used in the window title.
        /// </summary>
        private string CurrentROMFileName = "";

        private ROMDataSet ds = new ROMDataSet();
        private Point StartPoint = new Point(0, 0);

        // 戻る処理用
        private List<TreeNode> NodeHistory;
        /// <summary>
        /// Starts at -1, before any history entry exists.
        /// </summary>
        private int CurrentHistoryIndex = -1;
        public List<string> SearchingHistory = new List<string>();

        /// <summary>
        /// Filled in InitMainForm with seven widths; the first is 0.
        /// </summary>
        private List<int> ROMIndexColumnWidth = new List<int>();
        /// <summary>
        /// Filled in InitMainForm with six widths.
        /// </summary>
        private List<int> ProgramColumnWidth = new List<int>();

        //コードブロック 処理中のDataGridViewの行番号を退避する
        private Dictionary<string, DataGridViewFocusInfo> FocusedLineNo;
        // NodeClick時のEventHandler
        private TreeViewEventHandler tveh;
        // DataGridView選択時のEventHandler
        private EventHandler dgeh;
        // DataGridViewスクロール時のEventHandler
        private ScrollEventHandler dgsc;

        // 疑似ROMMAPデータノード
        PluginBase.ROMTreeDataNode DummyDataNodeTop;
        /// <summary>
        /// Placeholder program root shown while no ROM is loaded. When LiteMode is off, LoadROM
        /// swaps it for RealProgramNodeTop, and OpenROM_Click swaps it back before the next load.
        /// </summary>
        TreeNode DummyProgramNodeTop;

        // 本物のROMMAPデータノード
        PluginBase.ROMTreeDataNode RealDataNodeTop;
        PluginBase.ROMTreeDataNode XMLDataNodeTop = new PluginBase.ROMTreeDataNode();
        TreeNode RealProgramNodeTop = new TreeNode();
        // プログラムシンボル定義 追加用
        private List<TreeNode> UserDefinedProgramNodeList;
        /// <summary>
        /// Refilled by LoadROM from UserDefinedProgramNodeList. The list object is separate, but it
        /// holds the same TreeNode instances.
        /// </summary>
        private List<TreeNode> tmpProgramNodeList;

        private int TreeNodeDataCount = 0;
        private int TreeNodeCount = 0;

        /// <summary>
        /// Cleared after every load attempt in OpenROM_Click.
        /// </summary>
        private bool ROMDirty = false;
        /// <summary>
        /// Cleared right after a newly defined ROM map is saved, since the file on disk then
        /// matches memory.
        /// </summary>
        private bool ROMMAPDirty = false;
        /// <summary>
        /// True when the INI key ROM/CheckSumAutoAdjust holds any nonzero value.
        /// </summary>
        private bool CheckSumAutoAdjust = false;
        /// <summary>
        /// Only ever set to true, by ReadAutoDisasm, when the INI value is nonzero.
        /// </summary>
        private bool EnableAutoDisasm = false;
        private bool UseDefaultIcon = false;
        private bool ROMTVEmphed = false;
        private bool DataVEmphed = false;
        private bool BinImageVEmphed = false;
        private ROMBinaryLineInfo RBLIData = new ROMBinaryLineInfo();
        /// <summary>
        /// Read from the INI with a default of 1, so the folder chooser appears unless 0 is stored.
        /// After the chooser runs, it becomes the inverse of its "don't show" checkbox.
        /// </summary>
        private bool SelectSettingsFolder = false;
        private bool IgnoreSRCheck = false;
        /// <summary>
        /// Keeps its trailing backslash because file names are appended to it by plain
        /// concatenation.
        /// </summary>
        private string SettingsFolderName = @"Settings\";
        #endregion

        private DataGridViewRow dgrorg;
        private DataGridViewRow dgrdst;
        private Color dgrdstBK = Color.White;

        private Color DefaultCellBK = Color.White;
        private Color JumpRelation = Color.LightGreen;
        private Color JumptoOutRange = Color.LightBlue;
        private Color InvalidJump = Color.Red;
        private Color InvalidStore = Color.Pink;
        private Color SRUnDefined = Color.Violet;

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        ByteArrayList orgROMImageMD5 = new ByteArrayList();
        ByteArrayList orgROMMAPMD5 = new ByteArrayList();

        private Icon DefaultIcon;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel dataRange;
        private ToolStripStatusLabel dataSize;
        private ToolStripStatusLabel ElemInfo;
        private ToolStripMenuItem CloseROM;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private ToolStripMenuItem テストTToolStripMenuItem;
        private PictureBox pictureBox1;
        private ComboBox comboBox1;
        private TextBox textBox1;
        private Button button1;
        private ComboBox comboBox2;
        private ToolStripMenuItem EditToolStripMenuItem;
        private Button button3;
        private Button button2;
        private ToolStripMenuItem SaveROMMAP;
        private ToolStripMenuItem ReloadROMMAP;
        private ToolStripMenuItem ChangePos;
        private Button buttonLeft;
        private Button buttonUP;
        private Button buttonDown;
        private ToolStripMenuItem MoveToolStripMenuItem;
        private ToolStripMenuItem JumpToRommap;
        private ToolStripMenuItem MovePrev;
        private ToolStripMenuItem MoveNext;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem MoveToTreeView;
        private ToolStripMenuItem MoveToData;
        private ToolStripMenuItem MoveToAdditional;
        private ToolStripMenuItem DefineNewSR;
        private ToolStripStatusLabel Current;
        private ToolStripMenuItem ChangeSRInfo;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem RemoveSRInfo;
        private ToolStripMenuItem ChangeElementCount;
        private ToolStripMenuItem ImportBinaryFile;
        private ToolStripSeparator CustomMenuSeparator;
        private ToolStripMenuItem EditROMInfo;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator5;
        private ContextMenuStrip DataGridMenuStrip;
        private ToolStripMenuItem RemoveRecord;
        private ToolStripMenuItem InsertRecord;
        private SFCGENEditorDataGridView DataPartGridView;
        private System.Windows.Forms.RichTextBox ROMBinaryImage;
        private TreeView ROMTreeView;
        private ContextMenuStrip TreeViewMenuStrip;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem CopyExistingSR;
        private ToolStripMenuItem CopyRecords;
        private ToolStripMenuItem ReloadTable;
        private ToolStripMenuItem SaveImageAsBMP;
        private Panel panel1;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem DisasmMenu;
        private ToolStripMenuItem ExportDisasmToFile;
        private ToolStripMenuItem SearchByPattern;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem PasteFromClipboard;
        private ToolStripMenuItem ReloadPDTables;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem ManageDataTreeNode;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem ChangeROMMAPInfo;
        private ToolStripMenuItem ChangeTableDefinition;
        private ContextMenuStrip ProgramMenuStrip;
        private ToolStripMenuItem RemoveRows;
        private ToolStripMenuItem AutoSRDisassemble;
        private ToolStripMenuItem AutoSRDisassemble_Context;
        private ToolStripMenuItem CheckSRCallType;
        private ToolStripMenuItem ShowMXStatus;
        private ToolStripMenuItem InitRange;
        private ToolStripMenuItem ShowOnHexEditor;
        private ToolStripMenuItem ChangeElementSize;
        private ToolStripMenuItem SearchCallSRInPG;
        private ContextMenuStrip RomIndexMenuStrip;
        private ToolStripMenuItem ChangePosInROMIndex;
        private ToolStripMenuItem SearchCallSRInROMIndex;
        private ToolStripMenuItem RemoveSRInfoInROMIndex;
        private ToolStripMenuItem SearchCallSR;
        private ToolStripMenuItem DefinNewSRInROMIndex;
        private ToolStripMenuItem ChangeSRInfoInROMIndex;
        private ToolStripMenuItem AddPrefix;
        private ToolStripMenuItem ConvertToDec;
        private ToolStripMenuItem NoConvert;
        private ToolStripMenuItem JumpToCurrentPosInROMMAP;
        private ToolStripMenuItem JumpToCurrentPosInROMMAPfromData;
        private ToolStripMenuItem JumpToCurrentPosInROMMAPfromProgram;
        private Button buttonRight;
        private ToolStripMenuItem JumpToCurrentPosInROMMAPfromTreeView;
        private ToolStripMenuItem ChangeSRInfoInTreeView;
        private ToolStripMenuItem RemoveSRInfoInTreeView;
        private ToolStripMenuItem ChangeTableDefinitionInTreeView;
        private ToolStripMenuItem SearchCallSRInPGinTreeView;
        private ToolStripMenuItem CheckEmptyArea;
        private List<ShortCutMenu> SCArray = new List<ShortCutMenu>();
        private ToolStripMenuItem CheckEmptyAreaInROMIndex;

        private SearchByHexPatternForm Sbhp;
        private bool PasteMenuEnabled = false;
        #endregion

        #endregion

        /// <summary>
        /// Runs the same setup as the Lite constructor, then also calls UpdateROMImageMD5 with no
        /// ROM loaded yet.
        /// </summary>
        public SFCGENEditorForm()
        {
            InitializeComponent();

            InitMainForm();
            UpdateROMImageMD5();
        }

        /// <summary>
        /// LiteMode is assigned before InitializeComponent and InitMainForm, so everything run
        /// during setup sees the chosen mode. The title suffix is added only after setup.
        /// </summary>
        public SFCGENEditorForm(bool Lite)
        {
            LiteMode = Lite;

            InitializeComponent();
            InitMainForm();

            if(LiteMode){
                SetLiteModeToTitle();
            }
        }

        private void InitMainForm()
        {
            // The delegates are kept in fields so the exact same instances are available for a
            // later -=. dgsc is created here but not attached.
            tveh = new TreeViewEventHandler(ROMTreeView_AfterSelect);
            dgeh = new EventHandler(dataGridView1_SelectionChanged);
            dgsc = new ScrollEventHandler(DataPartGridView_Scroll);

            // Item 5 is hidden by position, so reordering RomIndexMenuStrip in the designer would
            // hide a different entry.
            RomIndexMenuStrip.Items[5].Enabled = false;
            RomIndexMenuStrip.Items[5].Visible = false;
            // The auto-disassembly command is disabled and hidden in both the Edit menu and the
            // program context menu, looked up by item name.
            EditMenu.DropDownItems["AutoSRDisassemble"].Enabled = false;
            EditMenu.DropDownItems["AutoSRDisassemble"].Visible = false;
            ProgramMenuStrip.Items["AutoSRDisassemble_Context"].Enabled = false;
            ProgramMenuStrip.Items["AutoSRDisassemble_Context"].Visible = false;
            InitBinarySearchForm();
            
            ROMTreeView.AfterSelect += tveh;
            DataPartGridView.SelectionChanged += dgeh;
            
            DefaultIcon = this.Icon;

            FocusedLineNo = new Dictionary<string, DataGridViewFocusInfo>();
            NodeHistory = new List<TreeNode>();
            UserDefinedProgramNodeList = new List<TreeNode>();
            tmpProgramNodeList = new List<TreeNode>();

            Bs1 = new BindingSource();
            DataPartGridView.DataSource = Bs1;

            // These statics receive references to the global tables and the ROMAR list.
            // LoadROMImage clears and refills ROMAR in place rather than replacing it, which keeps
            // these references pointing at the current ROM bytes.
            PluginBase.SFCDisasm.ROMIndexTable = SFCGENEditorGlobal.ROMIndexTable;
            PluginBase.SFCDisasm.SRIndexTable = SFCGENEditorGlobal.SRIndexTable;
            PluginBase.SFCDisasm.ar = SFCGENEditorGlobal.ROMAR;
            PluginBase.ROMBasicInfo.ar = SFCGENEditorGlobal.ROMAR;

            // ROM Indexリストの列幅を設定
            ROMIndexColumnWidth.Add(0);
            // Widths for the ROM index list. A width of 0 in the first slot leaves that column
            // with no visible width.
            ROMIndexColumnWidth.Add(90);
            ROMIndexColumnWidth.Add(80);
            ROMIndexColumnWidth.Add(80);
            ROMIndexColumnWidth.Add(60);
            ROMIndexColumnWidth.Add(50);
            ROMIndexColumnWidth.Add(200);

            ProgramColumnWidth.Add(70);
            ProgramColumnWidth.Add(130);
            ProgramColumnWidth.Add(120);
            ProgramColumnWidth.Add(280);
            ProgramColumnWidth.Add(30);
            ProgramColumnWidth.Add(30);

            // カレントディレクトリ保持
            FileInfo fileInfo = new FileInfo(Application.ExecutablePath);
            // AppDir comes from the executable's folder and WorkingPath from the current
            // directory; the two differ when the program is started from another folder.
            AppDir = fileInfo.DirectoryName + @"\";
            WorkingPath = System.IO.Directory.GetCurrentDirectory() + @"\";

            IniFilePath = WorkingPath + IniFileName;
            ReadIniFile();
            // Must follow ReadIniFile, because it depends on SelectSettingsFolder loaded there. It
            // may replace SettingsFolderName, so RomMapFilePath is built only after it.
            SpecifySettingsFolder();

            RomMapFilePath = WorkingPath + SettingsFolderName + RomMapFileName;

            // 同じ階層に Setting フォルダが無い場合、作成するかどうか問い合わせ
            if (!System.IO.Directory.Exists(WorkingPath + SettingsFolderName))
            {
                // If the user answers No, the folder stays missing and the RomMap check below will
                // report the file as absent.
                if (MessageBox.Show("設定ファイル(Rommap.xml, ShortCut.xml, PDTables\\*.csv)を保持するSettingsフォルダが見つかりません。バージョン0.7.9以降はこれらのファイルはSFCGENEditor.exeと同じフォルダにSettingsフォルダを用意し、その下に置いてください。Settingsフォルダを作成しますか?", "SFCGENEditor.exe起動時の警告", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    // The chosen settings folder is created under WorkingPath.
                    System.IO.Directory.CreateDirectory(WorkingPath + SettingsFolderName);
                }
            }
            

            // Becomes true only when the ROM map info dialog is confirmed with OK.
            bool CreateNewRomMap = false;
            if (!System.IO.File.Exists(RomMapFilePath))
            {
                if (MessageBox.Show("設定ファイル(RomMap.xml)が" + SettingsFolderName + "フォルダの下に存在しません。新規にRomMapを定義しますか?", "SFCGENEditor.exe起動時の警告", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    // 定義ファイルが存在しないならRommap定義したいだろう、という前提で、ROM情報タブを表示
                    ROMMAPInfoForm rif = new ROMMAPInfoForm();

                    rif.StartPosition = FormStartPosition.CenterScreen;
                    if (rif.ShowDialog() == DialogResult.OK)
                    {
                        // The new map is assembled from the dialog: the ROM name drives
                        // LoadPlugin, the size is kept as text, and the comment is wrapped in
                        // CRLFs. Empty nodes are prepared and the XML is saved at once, so the
                        // clean dirty flag matches the disk.
                        CreateNewRomMap = true;
                        RomMapXMLInfo.RomName = rif.txtROMName.Text.Trim();
                        LoadPlugin(RomMapXMLInfo.RomName);

                        UtilClass.HexPrefix = rif.txtHexPrefix.Text.Trim();
                        RomMapXMLInfo.RomSizeStr = rif.txtROMSize.Text.Trim();
                        RomMapXMLInfo.RomMapTopComment = "\r\n" + rif.rtxtComment.Text.Trim() + "\r\n";
                        PrepareEmptyNodes();

                        SaveRomMapXML();
                        ROMMAPDirty = false;
                    }
                }
            }
            // Runs in both the new-map and the existing-map path.
            ReadPreDefineTables();
            // 新規作成行わない場合はRomMap定義ファイル読み込みに行く
            if (!CreateNewRomMap)
            {
                InitPluginAndROMDataSet();
                ReadRomMapXML();
            }

            // Turns the bare shortcut file name into a full path under the chosen settings folder,
            // which is why this runs after the folder is settled.
            ShortCutFileName = WorkingPath + SettingsFolderName + ShortCutFileName;
            ReadShortCutXML();
            // Runs last so a prefix typed into the new-map dialog, or loaded with the map, reaches
            // the menu and the grid.
            SetHexPrefix();
        }
        // HEXプリフィクスのメニュー名書き換え
        protected internal void SetHexPrefix()
        {
            // The menu text is the prefix in double quotes followed by AddHexPrefixStr. With a
            // prefix of $, the text starts with "$". The same prefix is copied into the grid's
            // static setting.
            AddPrefix.Text = @"""" + UtilClass.HexPrefix + @"""" + AddHexPrefixStr;
            SFCGENEditorDataGridView.HexPrefix = UtilClass.HexPrefix;
        }
        protected internal void SetLiteModeToTitle()
        {
            // Appends to AppName itself, so titles later built from AppName in LoadROM keep the
            // Lite label.
            AppName += "(Liteモード)";
            this.Text = AppName;
        }

        // taskバー、ウィンドウサイズ、スクロール位置を固定する奴
        protected void ReadWindowState()
        {
            StringBuilder stringBuilder = new StringBuilder(1024);
            // The POS value is either the MAX or MIN token, or "Left,Top,Width,Height", for
            // example "100,50,800,600". An empty value keeps the designer's bounds.
            IniFileOperator.GetPrivateProfileString(APP, POS, "", stringBuilder, (uint)stringBuilder.Capacity, IniFilePath);
            if (stringBuilder.ToString() == "")
            {
                return;
            }
            // Tokens are compared case-insensitively by upper-casing both sides. A maximized or
            // minimized state sets only WindowState and leaves the bounds alone.
            if (stringBuilder.ToString().ToUpper() == MAX.ToUpper()){
                WindowState = FormWindowState.Maximized;
                return;
            }
            else if(stringBuilder.ToString().ToUpper() == MIN.ToUpper()){
                WindowState = FormWindowState.Minimized;
                return;
            }
            string[] pos = stringBuilder.ToString().Split(',');

            // Needs at least four comma-separated fields; fields beyond the fourth are ignored.
            if (pos.Length > 3)
            {
                try
                {
                    int Left = int.Parse(pos[0]);
                    int Top = int.Parse(pos[1]);
                    int Width = int.Parse(pos[2]);
                    int Height = int.Parse(pos[3]);

                    // 大きさチェック
                    if (Left < 0 || Top < 0 || Width <= 0 || Height <= 0)
                    {
                        ErrorMessageBox.Show(IniFileName + " に記述されているウィンドウ座標情報が正しくないため、デフォルトの座標情報を使用します。" +
                            "\r\n\r\n記述されている座標情報\r\n\r\n[" + APP + "]\r\n" + POS + "= \r\n\r\nLeft: " + pos[0] +
                            "\r\nTop: " + pos[1] + "\r\nWidth: " + pos[2] + " \r\nHeight: " + pos[3]);
                        return;
                    }

                    this.Left = Left;
                    this.Top = Top;
                    this.Width = Width;
                    this.Height = Height;
                }
                catch (Exception)
                {
                    ErrorMessageBox.Show(IniFileName + " に記述されているウィンドウ座標情報が正しくないため、デフォルトの座標情報を使用します。" +
                            "\r\n\r\n記述されている座標情報\r\n\r\n[" + APP + "]\r\n" + POS + "= \r\n\r\nLeft: " + pos[0] +
                            "\r\nTop: " + pos[1] + "\r\nWidth: " + pos[2] + " \r\nHeight: " + pos[3]);
                    return;
                }
            }
            else
            {
                ErrorMessageBox.Show(IniFileName + " に記述されているウィンドウ座標情報が正しくないため、デフォルトの座標情報を使用します。" +
                            "\r\n\r\n記述されている座標情報\r\n\r\n[" + APP + "]\r\n" + POS + "=" + stringBuilder.ToString());
            }
        }

        private void ReadAutoDisasm()
        {
            int AutoDisasm = IniFileOperator.GetPrivateProfileInt(APP, DISASM, 0, IniFilePath);

            // Any nonzero value turns the feature on; zero leaves the flag as it was.
            if (AutoDisasm != 0)
            {
                // 自動逆アセンブル機能を有効とする
                EnableAutoDisasm = true;
            }
        }
        private void ReadDefaultIcon()
        {
            int DefIcon = IniFileOperator.GetPrivateProfileInt(APP, DEFICON, 0, IniFilePath);

            if(DefIcon != 0)
            {
                UseDefaultIcon = true;
            }
            // DefaultIcon was captured from this.Icon in InitMainForm, so this restores the icon
            // as set by the designer.
            if (UseDefaultIcon == true)
            {
                Icon = DefaultIcon;
            }
        }
        private void ReadShowMX()
        {
            int ShowMX = IniFileOperator.GetPrivateProfileInt(APP, SHOWMX, 0, IniFilePath );
            // A zero leaves the menu item in its designer state rather than forcing it off.
            if(ShowMX != 0)
            {
                ShowMXStatus.Checked = true;
            }
        }
        private void WriteShowMX()
        {
            try
            {
                // Writes "1" or "0", which ReadShowMX reads back through its nonzero check. Write
                // exceptions are swallowed.
                string str = (ShowMXStatus.Checked)? "1":"0";
                IniFileOperator.WritePrivateProfileString(APP, SHOWMX,
                    str, IniFilePath);
            }
            catch (Exception)
            {
            }
        }
        private void WriteSelectSettingsFolder()
        {
            try
            {
                // Persists the chooser flag in the same "1"/"0" form that ReadIniFile reads with a
                // default of 1.
                string str = (SelectSettingsFolder) ? "1" : "0";
                IniFileOperator.WritePrivateProfileString(APP, SSF,
                    str, IniFilePath);
            }
            catch (Exception)
            {
            }
        }
        private void ReadFieldTemplatePath()
        {
        }

        // taskバー、ウィンドウサイズ、スクロール位置を保存する奴
        protected void WriteWindowState()
        {
            StringBuilder stringBuilder = new StringBuilder(1024);

            // In maximized or minimized state only the token is saved, so the normal-size bounds
            // from an earlier save are overwritten.
            if (WindowState == FormWindowState.Maximized)
            {
                stringBuilder.Append(MAX);
            }
            else if (WindowState == FormWindowState.Minimized)
            {
                stringBuilder.Append(MIN);
            }
            else
            {
                // Uses the same bounds rule as ReadWindowState, so a saved value can always be
                // read back. On failure nothing is written and the old POS stays.
                if (Left < 0 || Top < 0 || Width <= 0 || Height <= 0)
                {
                    ErrorMessageBox.Show("座標情報が想定しないものであるため、" + IniFileName +
                        " への座標情報の自動記録を行いません。" +
                        "\r\n\r\n現在の座標情報\r\n\r\nLeft: " + Left.ToString() + "\r\nTop: " + Top.ToString() +
                        "\r\nWidth: " + Width + "\r\nHeight:" + Height);
                    return;
                }
                stringBuilder.Append(Left.ToString());
                stringBuilder.Append(",");
                stringBuilder.Append(Top.ToString());
                stringBuilder.Append(",");
                stringBuilder.Append(Width.ToString());
                stringBuilder.Append(",");
                stringBuilder.Append(Height.ToString());                
            }
            try
            { 
                IniFileOperator.WritePrivateProfileString(APP, POS,
                    stringBuilder.ToString(), IniFilePath);
            }
            catch (Exception)
            {
                ErrorMessageBox.Show("ウィンドウサイズの保存に失敗しました");
            }
        }

        private void ReadIniFile()
        {
            StringBuilder stringBuilder = new StringBuilder(1024);

            // The default is a filter pair in OpenFileDialog's description|pattern form.
            IniFileOperator.GetPrivateProfileString("ROM", "DefaultROMExt", "SMCファイル(*.smc)|*.smc", stringBuilder, (uint)stringBuilder.Capacity, IniFilePath);
            RomExt = stringBuilder.ToString();

            // OpenROM_Click appends "|すべてのファイル(*.*)|*.*", and a trailing pipe would break the
            // description/pattern pairing. For example, "SMC(*.smc)|*.smc|" becomes
            // "SMC(*.smc)|*.smc". Only one trailing pipe is removed.
            if (RomExt.Length > 0 && RomExt.Substring(RomExt.Length - 1) == "|")
                RomExt = RomExt.Substring(0, RomExt.Length - 1);

            int ChkSum = IniFileOperator.GetPrivateProfileInt("ROM", "CheckSumAutoAdjust", 0, IniFilePath);

            if(ChkSum == 0)
            {
                CheckSumAutoAdjust = false;
            }
            else
            {
                CheckSumAutoAdjust = true;
            }

            int PostMX = IniFileOperator.GetPrivateProfileInt(APP, "ShowPostMXInSR", 0, IniFilePath);

            if (PostMX == 0)
            {
                // This is a static on SRInfoForm, so the setting applies to every instance of that
                // form.
                SRInfoForm.ShowPostMX = false;
            }
            else
            {
                SRInfoForm.ShowPostMX = true;
            }

            // Clears the buffer before it is reused for the next key.
            stringBuilder.Length = 0;
            IniFileOperator.GetPrivateProfileString("ROM", "DefaultROMPath", "", stringBuilder, (uint)stringBuilder.Capacity, IniFilePath);
            ROMDefaultPath = stringBuilder.ToString();

            int SelectSF = IniFileOperator.GetPrivateProfileInt(APP, SSF, 1, IniFilePath);

            if (SelectSF != 0)
            {
                SelectSettingsFolder = true;
            }
        }

        private void SpecifySettingsFolder()
        {
            // With the chooser disabled, SettingsFolderName keeps its default "Settings\".
            if (SelectSettingsFolder == false)
            {
                return;
            }
            SelectSettingsFolderForm Ssf = new SelectSettingsFolderForm();

            // Cancelling keeps the current folder name. The "don't show" checkbox is applied
            // either way; it is saved only by WriteSelectSettingsFolder.
            if (Ssf.SetupandShowDialog(WorkingPath) == DialogResult.OK)
            {
                SettingsFolderName = Ssf.GetSelectedFolder();
            }
            SelectSettingsFolder = !Ssf.chkNoShow.Checked;
        }

        // 終了
        private void Exit_Click(object sender, EventArgs e)
        {
            // The window state is saved before Close, while the form still has its final bounds.
            WriteWindowState();
            Close();
        }

        // ROMファイルを開く
        private void OpenROM_Click(object sender, EventArgs e)
        {
            // 未保存のROMファイルがある時には保存をまず勧告してみる。

            if (IsSaveDirtyROMImage())
            {
                SaveROM_Click(sender, e);
                return;
            }

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = GetDefaultPath();
            ofd.Filter = RomExt + "|すべてのファイル(*.*)|*.*";
            ofd.ShowReadOnly = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // ファイルを開くより先に前回開いたROMの解放を行う
                if (SFCGENEditorGlobal.ROMAR.Count > 0)
                {
                    ds.UnloadROMImage();
                    SFCGENEditorGlobal.ROMAR.Clear();
                    // ユーザー定義されたプログラム部分を削除する場合には
                    // ROMMAP要素のソート実施をすると問題を予防できそう・・・
                    if (PluginBase.RomMapXMLInfo.ProgramPartSort == true)
                    {
                        // Sorts by node text using string.CompareTo, which is culture-sensitive.
                        // LoadROM copies this list into tmpProgramNodeList, so the sorted order
                        // carries into the next load.
                        UserDefinedProgramNodeList.Sort(delegate(TreeNode a, TreeNode b)
                        {
                            if(a.Text == b.Text){
                                return 0;
                            }
                            return a.Text.CompareTo(b.Text);
                        });
                    }
                    ROMTreeView.Nodes.Remove(RealDataNodeTop);

                    if (LiteMode == false)
                    {
                        ROMTreeView.Nodes.Remove(RealProgramNodeTop);
                        // Program children are cleared so the next load rebuilds them;
                        // RealDataNodeTop's children are not touched here.
                        RealProgramNodeTop.Nodes.Clear();
                        ROMTreeView.Nodes.Insert(0, DummyProgramNodeTop);
                    }

                    ROMTreeView.Nodes.Insert(0, DummyDataNodeTop);
                }

                // The first ProgramMenuStrip item is switched by position to match the read-only
                // choice.
                if (ofd.ReadOnlyChecked == true)
                {
                    ReadOnlyModeVal = true;
                    ProgramMenuStrip.Items[0].Enabled = false;
                }
                else
                {
                    ReadOnlyModeVal = false;
                    ProgramMenuStrip.Items[0].Enabled = true;
                }

                LoadROM(ofd.FileName);

                // The dirty flag is cleared and the selection dropped even when LoadROM returned
                // after a failure.
                ROMDirty = false;
                ROMTreeView.SelectedNode = null;
                JumpToRommap_Click(sender, e);
                
            }
        }

        public void LoadROM(string filename)
        {
            try
            {
                // Redrawing is suspended here. The finally block always expands the tree and ends
                // the update, including after the early return on failure.
                ROMTreeView.BeginUpdate();
                // 仮ROMにあたる情報を削除。
                ROMTreeView.Nodes.Remove(DummyDataNodeTop);
                // Program roots exist only outside LiteMode. Each real root is inserted at index
                // 0, program first and data second, so the data root sits on top.
                if (LiteMode == false)
                {
                    ROMTreeView.Nodes.Remove(DummyProgramNodeTop);
                    // 真ROMに当たる情報は最上部に表示。
                    ROMTreeView.Nodes.Insert(0, RealProgramNodeTop);
                    tmpProgramNodeList.Clear();
                    tmpProgramNodeList.AddRange(UserDefinedProgramNodeList.ToArray());
                }
                ROMTreeView.Nodes.Insert(0, RealDataNodeTop);

                long BuildTime = 0;
                long TreeBuildTime = 0;

                Stopwatch sw = new Stopwatch();
                Stopwatch sw2 = new Stopwatch();
                // Both watches start together. sw2 stops after reading and parsing, and sw stops
                // after the program tree and UpdateROMImageMD5. The difference is reported as tree
                // sorting: with sw at 500 ms and sw2 at 320 ms, the report shows Total 500, Data
                // Building 320 and Sorting 180.
                sw.Start();
                sw2.Start();
                // 新たにROMイメージを開く
                if (LoadROMImage(filename, ref TreeNodeCount) == false)
                {
                    // ROMイメージの読み込みに失敗したら、ROM閉じる。
                    CloseROM_Click(null, null);
                    return;
                }

                RomFilePath = filename;

                sw2.Stop();

                SetProgramTreeNode();
                UpdateROMImageMD5();

                sw.Stop();

                FileInfo fi = new FileInfo(filename);
                CurrentROMFileName = fi.Name;

                if (ReadOnlyMode)
                {
                    // The size uses "#,0" formatting, so 1048576 bytes shows as "1,048,576Byte".
                    this.Text = AppName + " - " + CurrentROMFileName + " (" + fi.Length.ToString("#,0") + "Byte, 読み取り専用)";
                }
                else
                {
                    this.Text = AppName + " - " + CurrentROMFileName + " (" + fi.Length.ToString("#,0") + "Byte)";
                }
                BuildTime = sw.ElapsedMilliseconds;
                TreeBuildTime = sw2.ElapsedMilliseconds;

                ROMBinaryImage.Text = "Total:" + BuildTime.ToString() + "ms\r\n";
                ROMBinaryImage.Text += "-Data Building:" + TreeBuildTime.ToString() + "ms\r\n";
                ROMBinaryImage.Text += ds.TimeBD;
                ROMBinaryImage.Text += "-Treeview Sorting:" + (BuildTime - TreeBuildTime).ToString() + "ms\r\n";

                // ロードしたロケーション記録
                UpdateNodeHitory();

                // メモリ使用量を表示して終了        
                System.GC.Collect();
                Int64 m = Process.GetCurrentProcess().PrivateMemorySize64;
                ROMBinaryImage.Text += "Used Memory(KB):" + (m / 1024).ToString();
            }
            finally
            {
                ROMTreeView.ExpandAll();
                ROMTreeView.EndUpdate();
            }
        }

        private bool LoadROMImage(string filename, ref int TreeNodeCount)
        {
            FileStream fs = null;
            try
            {
                // ROMAR is emptied before anything else, so any failure after this point leaves it
                // empty or only partly filled.
                SFCGENEditorGlobal.ROMAR.Clear();

                fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                // The length is cast to int, so the loop assumes the file size fits that range.
                int length = (int)fs.Length;

                // Rommap不一致であればエラーお知らせ
                if (PluginBase.RomMapXMLInfo.RomSize != -1 && PluginBase.RomMapXMLInfo.RomSize != fs.Length)
                {
                    DialogResult dr = MessageBox.Show("Rommap.xmlに記述されているROMファイルのサイズ(" + PluginBase.RomMapXMLInfo.RomSize.ToString("#,##0") +
                        "B)と開こうとしているファイルサイズ(" + fs.Length.ToString("#,##0") + "B)が一致しません。ROMの解釈が正しくできない可能性があります。処理を続行しますか?",
                        "ROMファイルを開く", MessageBoxButtons.YesNo);
                    if (dr == DialogResult.No)
                    {
                        return false;
                    }

                }

                int read = 0;
                // Reads in 1024-byte blocks, with Math.Min capping the last request. A 2,049-byte
                // file is read as 1024, 1024 and then 1 byte. Each byte is appended to ROMAR one
                // at a time.
                while (length > 0)
                {
                    byte[] block = new byte[1024];
                    int actual = fs.Read(block, 0, Math.Min(block.Length, length));
                    for (int offset = 0; offset < actual; offset++)
                    {
                        SFCGENEditorGlobal.ROMAR.Add(block[offset]);
                    }
                    read += actual;
                    length -= actual;
                } //while
                // Parsing starts only after the whole file is in ROMAR. TreeNodeCount is passed by
                // reference through to the plugin.
                Plugin.ParseROM(ref TreeNodeCount);
                return true;
            }
            catch (Exception e)
            {
                // Failures while opening, reading or parsing show the message and stack trace, and
                // false makes LoadROM close the ROM.
                ExceptionInfoMessageBox.Show(e.Message, e.StackTrace);
                return false;
            }
            finally
            {
                // The stream is disposed on every path, including the early return after the size
                // question.
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
        }
    }
}
