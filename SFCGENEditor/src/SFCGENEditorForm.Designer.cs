namespace SFCGENEditor
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using PluginBase;

    public partial class SFCGENEditorForm : Form, ISFCEditorPluginHost
    {
        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SFCGENEditorForm));
            this.MainMenuStrip = new MenuStrip();
            this.FileToolStripMenuItem = new ToolStripMenuItem();
            this.OpenROM = new ToolStripMenuItem();
            this.SaveROM = new ToolStripMenuItem();
            this.CloseROM = new ToolStripMenuItem();
            this.EditROMInfo = new ToolStripMenuItem();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.ImportBinaryFile = new ToolStripMenuItem();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.ReloadPDTables = new ToolStripMenuItem();
            this.toolStripSeparator11 = new ToolStripSeparator();
            this.ChangeROMMAPInfo = new ToolStripMenuItem();
            this.ReloadROMMAP = new ToolStripMenuItem();
            this.SaveROMMAP = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.Exit = new ToolStripMenuItem();
            this.EditToolStripMenuItem = new ToolStripMenuItem();
            this.Search = new ToolStripMenuItem();
            this.SearchByPattern = new ToolStripMenuItem();
            this.LineJump = new ToolStripMenuItem();
            this.AddressJump = new ToolStripMenuItem();
            this.QuickSearch = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.ManageDataTreeNode = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.ChangePos = new ToolStripMenuItem();
            this.toolStripSeparator10 = new ToolStripSeparator();
            this.ChangeTableDefinition = new ToolStripMenuItem();
            this.PasteFromClipboard = new ToolStripMenuItem();
            this.ReloadTable = new ToolStripMenuItem();
            this.ChangeElementCount = new ToolStripMenuItem();
            this.ChangeElementSize = new ToolStripMenuItem();
            this.CopyRecords = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.DefineNewSR = new ToolStripMenuItem();
            this.AutoSRDisassemble = new ToolStripMenuItem();
            this.ChangeSRInfo = new ToolStripMenuItem();
            this.RemoveSRInfo = new ToolStripMenuItem();
            this.CopyExistingSR = new ToolStripMenuItem();
            this.CheckSRCallType = new ToolStripMenuItem();
            this.SearchCallSR = new ToolStripMenuItem();
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.ShowOnHexEditor = new ToolStripMenuItem();
            this.InitRange = new ToolStripMenuItem();
            this.toolStripSeparator9 = new ToolStripSeparator();
            this.SaveImageAsBMP = new ToolStripMenuItem();
            this.CustomMenuSeparator = new ToolStripSeparator();
            this.ViewToolStripMenuItem = new ToolStripMenuItem();
            this.ShowMXStatus = new ToolStripMenuItem();
            this.MoveToolStripMenuItem = new ToolStripMenuItem();
            this.MovePrev = new ToolStripMenuItem();
            this.MoveNext = new ToolStripMenuItem();
            this.JumpToRommap = new ToolStripMenuItem();
            this.JumpToCurrentPosInROMMAP = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.MoveToTreeView = new ToolStripMenuItem();
            this.MoveToData = new ToolStripMenuItem();
            this.MoveToAdditional = new ToolStripMenuItem();
            this.ToolToolStripMenuItem = new ToolStripMenuItem();
            this.CopyHexFormat = new ToolStripMenuItem();
            this.AddPrefix = new ToolStripMenuItem();
            this.ConvertToDec = new ToolStripMenuItem();
            this.NoConvert = new ToolStripMenuItem();
            this.CheckEmptyArea = new ToolStripMenuItem();
            this.VersionToolStripMenuItem = new ToolStripMenuItem();
            this.DisasmMenu = new ToolStripMenuItem();
            this.ExportDisasmToFile = new ToolStripMenuItem();
            this.テストTToolStripMenuItem = new ToolStripMenuItem();
            this.ROMBinaryImage = new RichTextBox();
            this.statusStrip1 = new StatusStrip();
            this.dataRange = new ToolStripStatusLabel();
            this.dataSize = new ToolStripStatusLabel();
            this.ElemInfo = new ToolStripStatusLabel();
            this.Current = new ToolStripStatusLabel();
            this.splitContainer1 = new SplitContainer();
            this.ROMTreeView = new TreeView();
            this.TreeViewMenuStrip = new ContextMenuStrip(this.components);
            this.JumpToCurrentPosInROMMAPfromTreeView = new ToolStripMenuItem();
            this.ChangeTableDefinitionInTreeView = new ToolStripMenuItem();
            this.ChangeSRInfoInTreeView = new ToolStripMenuItem();
            this.RemoveSRInfoInTreeView = new ToolStripMenuItem();
            this.SearchCallSRInPGinTreeView = new ToolStripMenuItem();
            this.splitContainer2 = new SplitContainer();
            this.buttonDown = new Button();
            this.buttonRight = new Button();
            this.buttonLeft = new Button();
            this.buttonUP = new Button();
            this.button3 = new Button();
            this.button2 = new Button();
            this.comboBox2 = new ComboBox();
            this.button1 = new Button();
            this.comboBox1 = new ComboBox();
            this.textBox1 = new TextBox();
            this.DataPartGridView = new SFCGENEditorDataGridView();
            this.pictureBox1 = new PictureBox();
            this.panel1 = new Panel();
            this.DataGridMenuStrip = new ContextMenuStrip(this.components);
            this.RemoveRecord = new ToolStripMenuItem();
            this.InsertRecord = new ToolStripMenuItem();
            this.JumpToCurrentPosInROMMAPfromData = new ToolStripMenuItem();
            this.ProgramMenuStrip = new ContextMenuStrip(this.components);
            this.RemoveRows = new ToolStripMenuItem();
            this.SearchCallSRInPG = new ToolStripMenuItem();
            this.JumpToCurrentPosInROMMAPfromProgram = new ToolStripMenuItem();
            this.AutoSRDisassemble_Context = new ToolStripMenuItem();
            this.RomIndexMenuStrip = new ContextMenuStrip(this.components);
            this.ChangePosInROMIndex = new ToolStripMenuItem();
            this.DefinNewSRInROMIndex = new ToolStripMenuItem();
            this.ChangeSRInfoInROMIndex = new ToolStripMenuItem();
            this.RemoveSRInfoInROMIndex = new ToolStripMenuItem();
            this.SearchCallSRInROMIndex = new ToolStripMenuItem();
            this.CheckEmptyAreaInROMIndex = new ToolStripMenuItem();
            this.MainMenuStrip.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.TreeViewMenuStrip.SuspendLayout();
            ((ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((ISupportInitialize)(this.DataPartGridView)).BeginInit();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.DataGridMenuStrip.SuspendLayout();
            this.ProgramMenuStrip.SuspendLayout();
            this.RomIndexMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainMenuStrip
            // 
            this.MainMenuStrip.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.MainMenuStrip.ImeMode = ImeMode.Close;
            this.MainMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.FileToolStripMenuItem,
                this.EditToolStripMenuItem,
                this.ViewToolStripMenuItem,
                this.MoveToolStripMenuItem,
                this.ToolToolStripMenuItem,
                this.VersionToolStripMenuItem,
                this.DisasmMenu,
                this.テストTToolStripMenuItem});
            this.MainMenuStrip.Location = new Point(0, 0);
            this.MainMenuStrip.Name = "MainMenuStrip";
            this.MainMenuStrip.Size = new Size(777, 24);
            this.MainMenuStrip.TabIndex = 0;
            this.MainMenuStrip.Text = "menuStrip1";
            // 
            // FileToolStripMenuItem
            // 
            this.FileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.OpenROM,
                this.SaveROM,
                this.CloseROM,
                this.EditROMInfo,
                this.toolStripSeparator6,
                this.ImportBinaryFile,
                this.toolStripSeparator7,
                this.ReloadPDTables,
                this.toolStripSeparator11,
                this.ChangeROMMAPInfo,
                this.ReloadROMMAP,
                this.SaveROMMAP,
                this.toolStripSeparator5,
                this.Exit});
            this.FileToolStripMenuItem.Name = "FileToolStripMenuItem";
            this.FileToolStripMenuItem.Size = new Size(66, 20);
            this.FileToolStripMenuItem.Text = "ファイル(&F)";
            this.FileToolStripMenuItem.DropDownOpening += new EventHandler(this.FileMenu_DropDownOpening);
            // 
            // OpenROM
            // 
            this.OpenROM.Name = "OpenROM";
            this.OpenROM.Size = new Size(304, 22);
            this.OpenROM.Text = "ROMを開く(&O)";
            this.OpenROM.Click += new EventHandler(this.OpenROM_Click);
            // 
            // SaveROM
            // 
            this.SaveROM.Name = "SaveROM";
            this.SaveROM.Size = new Size(304, 22);
            this.SaveROM.Text = "ROMを保存(&S)";
            this.SaveROM.Click += new EventHandler(this.SaveROM_Click);
            // 
            // CloseROM
            // 
            this.CloseROM.Name = "CloseROM";
            this.CloseROM.Size = new Size(304, 22);
            this.CloseROM.Text = "ROMを閉じる(&C)";
            this.CloseROM.Click += new EventHandler(this.CloseROM_Click);
            // 
            // EditROMInfo
            // 
            this.EditROMInfo.Name = "EditROMInfo";
            this.EditROMInfo.Size = new Size(304, 22);
            this.EditROMInfo.Text = "ROM基本情報を編集(&E)";
            this.EditROMInfo.Click += new EventHandler(this.EditROMInfo_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new Size(301, 6);
            // 
            // ImportBinaryFile
            // 
            this.ImportBinaryFile.Name = "ImportBinaryFile";
            this.ImportBinaryFile.ShortcutKeys = ((Keys)((Keys.Control | Keys.Alt) | Keys.I));
            this.ImportBinaryFile.Size = new Size(304, 22);
            this.ImportBinaryFile.Text = "外部バイナリファイルのインポート(&I)";
            this.ImportBinaryFile.Click += new EventHandler(this.ImportBinaryFile_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new Size(301, 6);
            // 
            // ReloadPDTables
            // 
            this.ReloadPDTables.Name = "ReloadPDTables";
            this.ReloadPDTables.Size = new Size(304, 22);
            this.ReloadPDTables.Text = "PDTablesフォルダの下のファイルの再読み込み(&D)";
            this.ReloadPDTables.Click += new EventHandler(this.ReloadPDTables_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new Size(301, 6);
            // 
            // ChangeROMMAPInfo
            // 
            this.ChangeROMMAPInfo.Name = "ChangeROMMAPInfo";
            this.ChangeROMMAPInfo.Size = new Size(304, 22);
            this.ChangeROMMAPInfo.Text = "RomMap.xml情報を編集(&T)";
            this.ChangeROMMAPInfo.Click += new EventHandler(this.ChangeROMMAPInfo_Click);
            // 
            // ReloadROMMAP
            // 
            this.ReloadROMMAP.Name = "ReloadROMMAP";
            this.ReloadROMMAP.ShortcutKeys = ((Keys)((Keys.Control | Keys.Alt) | Keys.R));
            this.ReloadROMMAP.Size = new Size(304, 22);
            this.ReloadROMMAP.Text = "RomMap.xmlを再読み込み(&R)";
            this.ReloadROMMAP.Click += new EventHandler(this.ReloadROMMAP_Click);
            // 
            // SaveROMMAP
            // 
            this.SaveROMMAP.Name = "SaveROMMAP";
            this.SaveROMMAP.ShortcutKeys = ((Keys)((Keys.Control | Keys.Alt) | Keys.A));
            this.SaveROMMAP.Size = new Size(304, 22);
            this.SaveROMMAP.Text = "RomMap.xmlを保存(&A)";
            this.SaveROMMAP.Click += new EventHandler(this.SaveROMMAP_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(301, 6);
            // 
            // Exit
            // 
            this.Exit.Name = "Exit";
            this.Exit.Size = new Size(304, 22);
            this.Exit.Text = "終了(&X)";
            this.Exit.Click += new EventHandler(this.Exit_Click);
            // 
            // EditToolStripMenuItem
            // 
            this.EditToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.Search,
                this.SearchByPattern,
                this.LineJump,
                this.AddressJump,
                this.QuickSearch,
                this.toolStripSeparator3,
                this.ManageDataTreeNode,
                this.toolStripSeparator2,
                this.ChangePos,
                this.toolStripSeparator10,
                this.ChangeTableDefinition,
                this.PasteFromClipboard,
                this.ReloadTable,
                this.ChangeElementCount,
                this.ChangeElementSize,
                this.CopyRecords,
                this.toolStripSeparator4,
                this.DefineNewSR,
                this.AutoSRDisassemble,
                this.ChangeSRInfo,
                this.RemoveSRInfo,
                this.CopyExistingSR,
                this.CheckSRCallType,
                this.SearchCallSR,
                this.toolStripSeparator8,
                this.ShowOnHexEditor,
                this.InitRange,
                this.toolStripSeparator9,
                this.SaveImageAsBMP,
                this.CustomMenuSeparator});
            this.EditToolStripMenuItem.Name = "EditToolStripMenuItem";
            this.EditToolStripMenuItem.Size = new Size(56, 20);
            this.EditToolStripMenuItem.Text = "編集(&E)";
            this.EditToolStripMenuItem.TextDirection = ToolStripTextDirection.Horizontal;
            this.EditToolStripMenuItem.DropDownOpening += new EventHandler(this.Edit_DropDownOpening);
            // 
            // Search
            // 
            this.Search.Name = "Search";
            this.Search.ShortcutKeys = ((Keys)((Keys.Control | Keys.F)));
            this.Search.Size = new Size(285, 22);
            this.Search.Text = "検索(&S)";
            this.Search.Click += new EventHandler(this.Search_Click);
            // 
            // SearchByPattern
            // 
            this.SearchByPattern.Name = "SearchByPattern";
            this.SearchByPattern.ShortcutKeys = ((Keys)((Keys.Control | Keys.I)));
            this.SearchByPattern.Size = new Size(285, 22);
            this.SearchByPattern.Text = "バイナリパターン検索(&I)";
            this.SearchByPattern.Click += new EventHandler(this.SearchByPattern_Click);
            // 
            // LineJump
            // 
            this.LineJump.Name = "LineJump";
            this.LineJump.ShortcutKeys = ((Keys)((Keys.Control | Keys.G)));
            this.LineJump.Size = new Size(285, 22);
            this.LineJump.Text = "行ジャンプ(&G)";
            this.LineJump.Click += new EventHandler(this.LineJump_Click);
            // 
            // AddressJump
            // 
            this.AddressJump.Name = "AddressJump";
            this.AddressJump.ShortcutKeys = ((Keys)((Keys.Control | Keys.J)));
            this.AddressJump.Size = new Size(285, 22);
            this.AddressJump.Text = "アドレスジャンプ(&A)";
            this.AddressJump.Click += new EventHandler(this.AddressJump_Click);
            // 
            // QuickSearch
            // 
            this.QuickSearch.Name = "QuickSearch";
            this.QuickSearch.ShortcutKeys = ((Keys)((Keys.Control | Keys.R)));
            this.QuickSearch.Size = new Size(285, 22);
            this.QuickSearch.Text = "アドレス早引き";
            this.QuickSearch.Click += new EventHandler(this.QuickSearch_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(282, 6);
            // 
            // ManageDataTreeNode
            // 
            this.ManageDataTreeNode.Name = "ManageDataTreeNode";
            this.ManageDataTreeNode.Size = new Size(285, 22);
            this.ManageDataTreeNode.Text = "データノード管理(&T)";
            this.ManageDataTreeNode.Click += new EventHandler(this.ManageDataTreeNode_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(282, 6);
            // 
            // ChangePos
            // 
            this.ChangePos.Name = "ChangePos";
            this.ChangePos.Size = new Size(285, 22);
            this.ChangePos.Text = "ROM内移動(&M)";
            this.ChangePos.Click += new EventHandler(this.ChangePos_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new Size(282, 6);
            // 
            // ChangeTableDefinition
            // 
            this.ChangeTableDefinition.Name = "ChangeTableDefinition";
            this.ChangeTableDefinition.ShortcutKeys = ((Keys)((Keys.Control | Keys.T)));
            this.ChangeTableDefinition.Size = new Size(285, 22);
            this.ChangeTableDefinition.Text = "このテーブルの定義を変更(&C)";
            this.ChangeTableDefinition.Click += new EventHandler(this.ChangeTableDefinition_Click);
            // 
            // PasteFromClipboard
            // 
            this.PasteFromClipboard.Name = "PasteFromClipboard";
            this.PasteFromClipboard.ShortcutKeys = ((Keys)((Keys.Control | Keys.V)));
            this.PasteFromClipboard.Size = new Size(285, 22);
            this.PasteFromClipboard.Text = "クリップボードのデータをセルにコピー(&L)";
            this.PasteFromClipboard.Click += new EventHandler(this.PasteFromClipboard_Click);
            // 
            // ReloadTable
            // 
            this.ReloadTable.Name = "ReloadTable";
            this.ReloadTable.Size = new Size(285, 22);
            this.ReloadTable.Text = "このテーブルのデータを再読み込み(&O)";
            this.ReloadTable.Click += new EventHandler(this.ReloadTable_Click);
            // 
            // ChangeElementCount
            // 
            this.ChangeElementCount.Name = "ChangeElementCount";
            this.ChangeElementCount.Size = new Size(285, 22);
            this.ChangeElementCount.Text = "レコード数を変更(&E)";
            this.ChangeElementCount.Click += new EventHandler(this.ChangeElementCount_Click);
            // 
            // ChangeElementSize
            // 
            this.ChangeElementSize.Name = "ChangeElementSize";
            this.ChangeElementSize.Size = new Size(285, 22);
            this.ChangeElementSize.Text = "レコードサイズを変更(&G)";
            this.ChangeElementSize.Click += new EventHandler(this.ChangeElementSize_Click);
            // 
            // CopyRecords
            // 
            this.CopyRecords.Name = "CopyRecords";
            this.CopyRecords.Size = new Size(285, 22);
            this.CopyRecords.Text = "指定レコードのデータをコピー(&Y)";
            this.CopyRecords.Click += new EventHandler(this.CopySpecifiedRecord_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(282, 6);
            // 
            // DefineNewSR
            // 
            this.DefineNewSR.Name = "DefineNewSR";
            this.DefineNewSR.Size = new Size(285, 22);
            this.DefineNewSR.Text = "SRを新規に定義(&D)";
            this.DefineNewSR.Click += new EventHandler(this.DefineNewSR_Click);
            // 
            // AutoSRDisassemble
            // 
            this.AutoSRDisassemble.Name = "AutoSRDisassemble";
            this.AutoSRDisassemble.Size = new Size(285, 22);
            this.AutoSRDisassemble.Text = "SRを自動解釈(&S)";
            this.AutoSRDisassemble.Click += new EventHandler(this.AutoSRDisassemble_Click);
            // 
            // ChangeSRInfo
            // 
            this.ChangeSRInfo.Name = "ChangeSRInfo";
            this.ChangeSRInfo.Size = new Size(285, 22);
            this.ChangeSRInfo.Text = "SR定義情報を変更(&C)";
            this.ChangeSRInfo.Click += new EventHandler(this.ChangeSRInfo_Click);
            // 
            // RemoveSRInfo
            // 
            this.RemoveSRInfo.Name = "RemoveSRInfo";
            this.RemoveSRInfo.Size = new Size(285, 22);
            this.RemoveSRInfo.Text = "SR定義情報を削除(&R)";
            this.RemoveSRInfo.Click += new EventHandler(this.RemoveSRInfo_Click);
            // 
            // CopyExistingSR
            // 
            this.CopyExistingSR.Enabled = false;
            this.CopyExistingSR.Name = "CopyExistingSR";
            this.CopyExistingSR.Size = new Size(285, 22);
            this.CopyExistingSR.Text = "既存SRをコピー(&P)";
            this.CopyExistingSR.Visible = false;
            this.CopyExistingSR.Click += new EventHandler(this.CopyExistingSR_Click);
            // 
            // CheckSRCallType
            // 
            this.CheckSRCallType.Enabled = false;
            this.CheckSRCallType.Name = "CheckSRCallType";
            this.CheckSRCallType.Size = new Size(285, 22);
            this.CheckSRCallType.Text = "SRの定義をチェック(&K)";
            this.CheckSRCallType.Visible = false;
            this.CheckSRCallType.Click += new EventHandler(this.CheckSRCallType_Click);
            // 
            // SearchCallSR
            // 
            this.SearchCallSR.Name = "SearchCallSR";
            this.SearchCallSR.Size = new Size(285, 22);
            this.SearchCallSR.Text = "このSRをコールしている場所を検索(&F)";
            this.SearchCallSR.Click += new EventHandler(this.SearchCallSR_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new Size(282, 6);
            // 
            // ShowOnHexEditor
            // 
            this.ShowOnHexEditor.Name = "ShowOnHexEditor";
            this.ShowOnHexEditor.ShortcutKeys = ((Keys)(((Keys.Control | Keys.Shift) | Keys.B)));
            this.ShowOnHexEditor.Size = new Size(285, 22);
            this.ShowOnHexEditor.Text = "バイナリエディタ上で編集(&B)";
            this.ShowOnHexEditor.Click += new EventHandler(this.ShowOnHexEditor_Click);
            // 
            // InitRange
            // 
            this.InitRange.Enabled = false;
            this.InitRange.Name = "InitRange";
            this.InitRange.Size = new Size(285, 22);
            this.InitRange.Text = "指定範囲を初期化(&G)";
            this.InitRange.Visible = false;
            this.InitRange.Click += new EventHandler(this.InitRange_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new Size(282, 6);
            // 
            // SaveImageAsBMP
            // 
            this.SaveImageAsBMP.Name = "SaveImageAsBMP";
            this.SaveImageAsBMP.Size = new Size(285, 22);
            this.SaveImageAsBMP.Text = "画像をBMP形式で保存(&V)";
            this.SaveImageAsBMP.Click += new EventHandler(this.SaveImageAsBMP_Click);
            // 
            // CustomMenuSeparator
            // 
            this.CustomMenuSeparator.Name = "CustomMenuSeparator";
            this.CustomMenuSeparator.Size = new Size(282, 6);
            this.CustomMenuSeparator.Visible = false;
            // 
            // ViewToolStripMenuItem
            // 
            this.ViewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.ShowMXStatus});
            this.ViewToolStripMenuItem.Name = "ViewToolStripMenuItem";
            this.ViewToolStripMenuItem.Size = new Size(57, 20);
            this.ViewToolStripMenuItem.Text = "表示(&V)";
            this.ViewToolStripMenuItem.DropDownOpening += new EventHandler(this.ViewMenu_DropDownOpening);
            this.ViewToolStripMenuItem.Click += new EventHandler(this.ViewMenu_Click);
            // 
            // ShowMXStatus
            // 
            this.ShowMXStatus.Name = "ShowMXStatus";
            this.ShowMXStatus.Size = new Size(186, 22);
            this.ShowMXStatus.Text = "m,xフラグ状態を表示(&M)";
            this.ShowMXStatus.Click += new EventHandler(this.ShowMXStatus_Click);
            // 
            // MoveToolStripMenuItem
            // 
            this.MoveToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.MovePrev,
                this.MoveNext,
                this.JumpToRommap,
                this.JumpToCurrentPosInROMMAP,
                this.toolStripSeparator1,
                this.MoveToTreeView,
                this.MoveToData,
                this.MoveToAdditional});
            this.MoveToolStripMenuItem.Name = "MoveToolStripMenuItem";
            this.MoveToolStripMenuItem.Size = new Size(58, 20);
            this.MoveToolStripMenuItem.Text = "移動(&M)";
            this.MoveToolStripMenuItem.DropDownOpening += new EventHandler(this.MoveToolStripMenuItem_DropDownOpening);
            // 
            // MovePrev
            // 
            this.MovePrev.Name = "MovePrev";
            this.MovePrev.ShortcutKeys = ((Keys)((Keys.Alt | Keys.Left)));
            this.MovePrev.Size = new Size(283, 22);
            this.MovePrev.Text = "前へ(&P)";
            this.MovePrev.Click += new EventHandler(this.MovePrev_Click);
            // 
            // MoveNext
            // 
            this.MoveNext.Name = "MoveNext";
            this.MoveNext.ShortcutKeys = ((Keys)((Keys.Alt | Keys.Right)));
            this.MoveNext.Size = new Size(283, 22);
            this.MoveNext.Text = "次へ(&N)";
            this.MoveNext.Click += new EventHandler(this.MoveNext_Click);
            // 
            // JumpToRommap
            // 
            this.JumpToRommap.Name = "JumpToRommap";
            this.JumpToRommap.ShortcutKeys = ((Keys)((Keys.Control | Keys.P)));
            this.JumpToRommap.Size = new Size(283, 22);
            this.JumpToRommap.Text = "ROM索引(&R)";
            this.JumpToRommap.Click += new EventHandler(this.JumpToRommap_Click);
            // 
            // JumpToCurrentPosInROMMAP
            // 
            this.JumpToCurrentPosInROMMAP.Name = "JumpToCurrentPosInROMMAP";
            this.JumpToCurrentPosInROMMAP.ShortcutKeys = ((Keys)(((Keys.Control | Keys.Shift) | Keys.J)));
            this.JumpToCurrentPosInROMMAP.Size = new Size(283, 22);
            this.JumpToCurrentPosInROMMAP.Text = "ROM索引中の現在アドレス(&J)";
            this.JumpToCurrentPosInROMMAP.Click += new EventHandler(this.JumpToCurrentPosInROMMAP_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(280, 6);
            // 
            // MoveToTreeView
            // 
            this.MoveToTreeView.Name = "MoveToTreeView";
            this.MoveToTreeView.ShortcutKeys = Keys.F6;
            this.MoveToTreeView.Size = new Size(283, 22);
            this.MoveToTreeView.Text = "ツリービュー(&T)";
            this.MoveToTreeView.Click += new EventHandler(this.MoveToTreeView_Click);
            // 
            // MoveToData
            // 
            this.MoveToData.Name = "MoveToData";
            this.MoveToData.ShortcutKeys = Keys.F7;
            this.MoveToData.Size = new Size(283, 22);
            this.MoveToData.Text = "データビュー(&D)";
            this.MoveToData.Click += new EventHandler(this.MoveToData_Click);
            // 
            // MoveToAdditional
            // 
            this.MoveToAdditional.Name = "MoveToAdditional";
            this.MoveToAdditional.ShortcutKeys = Keys.F8;
            this.MoveToAdditional.Size = new Size(283, 22);
            this.MoveToAdditional.Text = "追加情報(&A)";
            this.MoveToAdditional.Click += new EventHandler(this.MoveToAdditional_Click);
            // 
            // ToolToolStripMenuItem
            // 
            this.ToolToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.CopyHexFormat,
                this.CheckEmptyArea});
            this.ToolToolStripMenuItem.Name = "ToolToolStripMenuItem";
            this.ToolToolStripMenuItem.Size = new Size(61, 20);
            this.ToolToolStripMenuItem.Text = "ツール(&T)";
            // 
            // CopyHexFormat
            // 
            this.CopyHexFormat.DropDownItems.AddRange(new ToolStripItem[] {
                this.AddPrefix,
                this.ConvertToDec,
                this.NoConvert});
            this.CopyHexFormat.Name = "CopyHexFormat";
            this.CopyHexFormat.Size = new Size(287, 22);
            this.CopyHexFormat.Text = "16進文字列のクリップボードへのコピー形式(&C)";
            // 
            // AddPrefix
            // 
            this.AddPrefix.Checked = true;
            this.AddPrefix.CheckOnClick = true;
            this.AddPrefix.CheckState = CheckState.Checked;
            this.AddPrefix.Name = "AddPrefix";
            this.AddPrefix.ShortcutKeys = ((Keys)((Keys.Control | Keys.Alt) | Keys.H));
            this.AddPrefix.Size = new Size(214, 22);
            this.AddPrefix.Text = "を先頭に付加(&H)";
            this.AddPrefix.Click += new EventHandler(this.AddPrefix_Click);
            // 
            // ConvertToDec
            // 
            this.ConvertToDec.CheckOnClick = true;
            this.ConvertToDec.Name = "ConvertToDec";
            this.ConvertToDec.ShortcutKeys = ((Keys)((Keys.Control | Keys.Alt) | Keys.D));
            this.ConvertToDec.Size = new Size(214, 22);
            this.ConvertToDec.Text = "10進数に変換(&D)";
            this.ConvertToDec.Click += new EventHandler(this.ConvertToDec_Click);
            // 
            // NoConvert
            // 
            this.NoConvert.CheckOnClick = true;
            this.NoConvert.Name = "NoConvert";
            this.NoConvert.ShortcutKeys = ((Keys)((Keys.Control | Keys.Alt) | Keys.D0));
            this.NoConvert.Size = new Size(214, 22);
            this.NoConvert.Text = "変換しない(&N)";
            this.NoConvert.Click += new EventHandler(this.NoConvert_Click);
            // 
            // CheckEmptyArea
            // 
            this.CheckEmptyArea.Name = "CheckEmptyArea";
            this.CheckEmptyArea.Size = new Size(287, 22);
            this.CheckEmptyArea.Text = "全ROM空き・未解析チェック(&K)";
            this.CheckEmptyArea.Click += new EventHandler(this.CheckEmptyArea_Click);
            // 
            // VersionToolStripMenuItem
            // 
            this.VersionToolStripMenuItem.Name = "VersionToolStripMenuItem";
            this.VersionToolStripMenuItem.Size = new Size(102, 20);
            this.VersionToolStripMenuItem.Text = "バージョン情報(&A)";
            this.VersionToolStripMenuItem.Click += new EventHandler(this.VersionInfo_Click);
            // 
            // DisasmMenu
            // 
            this.DisasmMenu.DropDownItems.AddRange(new ToolStripItem[] {
                this.ExportDisasmToFile});
            this.DisasmMenu.Enabled = false;
            this.DisasmMenu.Name = "DisasmMenu";
            this.DisasmMenu.Size = new Size(92, 20);
            this.DisasmMenu.Text = "逆アセンブル(&D)";
            this.DisasmMenu.Visible = false;
            // 
            // ExportDisasmToFile
            // 
            this.ExportDisasmToFile.Name = "ExportDisasmToFile";
            this.ExportDisasmToFile.Size = new Size(316, 22);
            this.ExportDisasmToFile.Text = "現在解釈している逆アセンブル内容をエクスポート(&X)";
            this.ExportDisasmToFile.Click += new EventHandler(this.ExportDisasmToFile_Click);
            // 
            // テストTToolStripMenuItem
            // 
            this.テストTToolStripMenuItem.Enabled = false;
            this.テストTToolStripMenuItem.Name = "テストTToolStripMenuItem";
            this.テストTToolStripMenuItem.Size = new Size(58, 20);
            this.テストTToolStripMenuItem.Text = "テスト(&T)";
            this.テストTToolStripMenuItem.Visible = false;
            // 
            // ROMBinaryImage
            // 
            this.ROMBinaryImage.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.ROMBinaryImage.Font = new Font("ＭＳ ゴシック", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.ROMBinaryImage.HideSelection = false;
            this.ROMBinaryImage.Location = new Point(3, 3);
            this.ROMBinaryImage.Name = "ROMBinaryImage";
            this.ROMBinaryImage.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            this.ROMBinaryImage.Size = new Size(529, 133);
            this.ROMBinaryImage.TabIndex = 3;
            this.ROMBinaryImage.Text = "";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
                this.dataRange,
                this.dataSize,
                this.ElemInfo,
                this.Current});
            this.statusStrip1.Location = new Point(0, 439);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(777, 22);
            this.statusStrip1.TabIndex = 4;
            // 
            // dataRange
            // 
            this.dataRange.BorderStyle = Border3DStyle.SunkenInner;
            this.dataRange.Name = "dataRange";
            this.dataRange.Size = new Size(0, 17);
            // 
            // dataSize
            // 
            this.dataSize.BorderStyle = Border3DStyle.RaisedInner;
            this.dataSize.Name = "dataSize";
            this.dataSize.Size = new Size(0, 17);
            // 
            // ElemInfo
            // 
            this.ElemInfo.BorderStyle = Border3DStyle.SunkenInner;
            this.ElemInfo.Name = "ElemInfo";
            this.ElemInfo.Size = new Size(0, 17);
            // 
            // Current
            // 
            this.Current.Name = "Current";
            this.Current.Size = new Size(0, 17);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.splitContainer1.Location = new Point(0, 27);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.ROMTreeView);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new Size(777, 409);
            this.splitContainer1.SplitterDistance = 238;
            this.splitContainer1.TabIndex = 5;
            this.splitContainer1.TabStop = false;
            this.splitContainer1.Paint += new PaintEventHandler(this.splitContainer1_Paint);
            // 
            // ROMTreeView
            // 
            this.ROMTreeView.ContextMenuStrip = this.TreeViewMenuStrip;
            this.ROMTreeView.Dock = DockStyle.Fill;
            this.ROMTreeView.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.ROMTreeView.HideSelection = false;
            this.ROMTreeView.Location = new Point(0, 0);
            this.ROMTreeView.Name = "ROMTreeView";
            this.ROMTreeView.Size = new Size(238, 409);
            this.ROMTreeView.TabIndex = 1;
            this.ROMTreeView.BeforeSelect += new TreeViewCancelEventHandler(this.ROMTreeView_BeforeSelect);
            this.ROMTreeView.Enter += new EventHandler(this.ROMTreeView_Enter);
            // 
            // TreeViewMenuStrip
            // 
            this.TreeViewMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.JumpToCurrentPosInROMMAPfromTreeView,
                this.ChangeTableDefinitionInTreeView,
                this.ChangeSRInfoInTreeView,
                this.RemoveSRInfoInTreeView,
                this.SearchCallSRInPGinTreeView});
            this.TreeViewMenuStrip.Name = "TreeViewMenuStrip";
            this.TreeViewMenuStrip.Size = new Size(252, 114);
            this.TreeViewMenuStrip.Opening += new CancelEventHandler(this.TreeViewMenuStrip_Opening);
            // 
            // JumpToCurrentPosInROMMAPfromTreeView
            // 
            this.JumpToCurrentPosInROMMAPfromTreeView.Name = "JumpToCurrentPosInROMMAPfromTreeView";
            this.JumpToCurrentPosInROMMAPfromTreeView.Size = new Size(251, 22);
            this.JumpToCurrentPosInROMMAPfromTreeView.Text = "ROM索引中の現在アドレスに移動(&J)";
            this.JumpToCurrentPosInROMMAPfromTreeView.Click += new EventHandler(this.JumpToCurrentPosInROMMAPfromTreeView_Click);
            // 
            // ChangeTableDefinitionInTreeView
            // 
            this.ChangeTableDefinitionInTreeView.Name = "ChangeTableDefinitionInTreeView";
            this.ChangeTableDefinitionInTreeView.Size = new Size(251, 22);
            this.ChangeTableDefinitionInTreeView.Text = "このテーブルの定義を変更(&C)";
            this.ChangeTableDefinitionInTreeView.Click += new EventHandler(this.ChangeTableDefinitionInTreeView_Click);
            // 
            // ChangeSRInfoInTreeView
            // 
            this.ChangeSRInfoInTreeView.Name = "ChangeSRInfoInTreeView";
            this.ChangeSRInfoInTreeView.Size = new Size(251, 22);
            this.ChangeSRInfoInTreeView.Text = "SR定義情報を変更(&C)";
            this.ChangeSRInfoInTreeView.Click += new EventHandler(this.ChangeSRInfoInTreeView_Click);
            // 
            // RemoveSRInfoInTreeView
            // 
            this.RemoveSRInfoInTreeView.Name = "RemoveSRInfoInTreeView";
            this.RemoveSRInfoInTreeView.Size = new Size(251, 22);
            this.RemoveSRInfoInTreeView.Text = "SR定義情報を削除(&R)";
            this.RemoveSRInfoInTreeView.Click += new EventHandler(this.RemoveSRInfoInTreeView_Click);
            // 
            // SearchCallSRInPGinTreeView
            // 
            this.SearchCallSRInPGinTreeView.Name = "SearchCallSRInPGinTreeView";
            this.SearchCallSRInPGinTreeView.Size = new Size(251, 22);
            this.SearchCallSRInPGinTreeView.Text = "このSRをコールしている場所を検索(&S)";
            this.SearchCallSRInPGinTreeView.Click += new EventHandler(this.SearchCallSRInPGinTreeView_Click);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Location = new Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.buttonDown);
            this.splitContainer2.Panel1.Controls.Add(this.buttonRight);
            this.splitContainer2.Panel1.Controls.Add(this.buttonLeft);
            this.splitContainer2.Panel1.Controls.Add(this.buttonUP);
            this.splitContainer2.Panel1.Controls.Add(this.button3);
            this.splitContainer2.Panel1.Controls.Add(this.button2);
            this.splitContainer2.Panel1.Controls.Add(this.comboBox2);
            this.splitContainer2.Panel1.Controls.Add(this.button1);
            this.splitContainer2.Panel1.Controls.Add(this.comboBox1);
            this.splitContainer2.Panel1.Controls.Add(this.textBox1);
            this.splitContainer2.Panel1.Controls.Add(this.DataPartGridView);
            this.splitContainer2.Panel1.Controls.Add(this.pictureBox1);
            this.splitContainer2.Panel1.Controls.Add(this.panel1);
            this.splitContainer2.Panel2.Controls.Add(this.ROMBinaryImage);
            this.splitContainer2.Size = new Size(535, 409);
            this.splitContainer2.SplitterDistance = 278;
            this.splitContainer2.SplitterWidth = 2;
            this.splitContainer2.TabIndex = 0;
            this.splitContainer2.TabStop = false;
            this.splitContainer2.Paint += new PaintEventHandler(this.splitContainer2_Paint_1);
            // 
            // buttonDown
            // 
            this.buttonDown.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.buttonDown.Location = new Point(406, 253);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new Size(25, 21);
            this.buttonDown.TabIndex = 13;
            this.buttonDown.Text = "下";
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new EventHandler(this.buttonDown_Click);
            // 
            // buttonRight
            // 
            this.buttonRight.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.buttonRight.Location = new Point(442, 239);
            this.buttonRight.Name = "buttonRight";
            this.buttonRight.Size = new Size(25, 21);
            this.buttonRight.TabIndex = 12;
            this.buttonRight.Text = "右";
            this.buttonRight.UseVisualStyleBackColor = true;
            this.buttonRight.Click += new EventHandler(this.buttonRight_Click);
            // 
            // buttonLeft
            // 
            this.buttonLeft.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.buttonLeft.Location = new Point(372, 239);
            this.buttonLeft.Name = "buttonLeft";
            this.buttonLeft.Size = new Size(25, 21);
            this.buttonLeft.TabIndex = 11;
            this.buttonLeft.Text = "左";
            this.buttonLeft.TextAlign = ContentAlignment.MiddleRight;
            this.buttonLeft.UseVisualStyleBackColor = true;
            this.buttonLeft.Click += new EventHandler(this.buttonLeft_Click);
            // 
            // buttonUP
            // 
            this.buttonUP.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.buttonUP.Location = new Point(406, 226);
            this.buttonUP.Name = "buttonUP";
            this.buttonUP.Size = new Size(25, 21);
            this.buttonUP.TabIndex = 10;
            this.buttonUP.Text = "上";
            this.buttonUP.UseVisualStyleBackColor = true;
            this.buttonUP.Click += new EventHandler(this.buttonUP_Click);
            // 
            // button3
            // 
            this.button3.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.button3.Location = new Point(328, 249);
            this.button3.Name = "button3";
            this.button3.Size = new Size(25, 19);
            this.button3.TabIndex = 9;
            this.button3.Text = ">";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.button2.Location = new Point(295, 249);
            this.button2.Name = "button2";
            this.button2.Size = new Size(25, 19);
            this.button2.TabIndex = 8;
            this.button2.Text = "<";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // comboBox2
            // 
            this.comboBox2.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new Point(208, 249);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new Size(71, 20);
            this.comboBox2.TabIndex = 7;
            this.comboBox2.SelectedIndexChanged += new EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // button1
            // 
            this.button1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.button1.Location = new Point(76, 249);
            this.button1.Name = "button1";
            this.button1.Size = new Size(65, 19);
            this.button1.TabIndex = 5;
            this.button1.Text = "参照(&R)";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
                "x1",
                "x2",
                "x3",
                "x4"});
            this.comboBox1.Location = new Point(147, 249);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(46, 20);
            this.comboBox1.TabIndex = 6;
            this.comboBox1.Text = "x1";
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.textBox1.Location = new Point(16, 249);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(45, 19);
            this.textBox1.TabIndex = 4;
            // 
            // DataPartGridView
            // 
            this.DataPartGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.DataPartGridView.BorderStyle = BorderStyle.Fixed3D;
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.BackColor = SystemColors.Control;
            columnHeaderStyle.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            columnHeaderStyle.ForeColor = SystemColors.WindowText;
            columnHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.DataPartGridView.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            this.DataPartGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.DataPartGridView.DefaultCellStyle = defaultCellStyle;
            this.DataPartGridView.ImeMode = ImeMode.Off;
            this.DataPartGridView.Location = new Point(3, 0);
            this.DataPartGridView.Name = "DataPartGridView";
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = SystemColors.Control;
            rowHeaderStyle.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.DataPartGridView.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.DataPartGridView.RowHeadersWidth = 50;
            this.DataPartGridView.RowTemplate.Height = 21;
            this.DataPartGridView.Size = new Size(529, 277);
            this.DataPartGridView.StandardTab = true;
            this.DataPartGridView.TabIndex = 2;
            this.DataPartGridView.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.DataPartGridView_CellBeginEdit);
            this.DataPartGridView.CellDoubleClick += new DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.DataPartGridView.CellEndEdit += new DataGridViewCellEventHandler(this.DataPartGridView_CellEndEdit);
            this.DataPartGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
            this.DataPartGridView.CellValidating += new DataGridViewCellValidatingEventHandler(this.dataGridView1_CellValidating);
            this.DataPartGridView.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.DataPartGridView.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.DataPartGridView_ColumnWidthChanged);
            this.DataPartGridView.DataError += new DataGridViewDataErrorEventHandler(this.DataPartGridView_DataError);
            this.DataPartGridView.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.DataPartGridView_EditingControlShowing);
            this.DataPartGridView.Scroll += new ScrollEventHandler(this.DataPartGridView_Scroll);
            this.DataPartGridView.SelectionChanged += new EventHandler(this.DataPartGridView_SelectionChanged);
            this.DataPartGridView.UserDeletedRow += new DataGridViewRowEventHandler(this.DataPartGridView_UserDeletedRow);
            this.DataPartGridView.UserDeletingRow += new DataGridViewRowCancelEventHandler(this.DataPartGridView_UserDeletingRow);
            this.DataPartGridView.KeyPress += new KeyPressEventHandler(this.DataPartGridView_KeyPress);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pictureBox1.BorderStyle = BorderStyle.Fixed3D;
            this.pictureBox1.Location = new Point(3, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(529, 218);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.SizeChanged += new EventHandler(this.pictureBox1_SizeChanged);
            // 
            // panel1
            // 
            this.panel1.Location = new Point(3, 224);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(529, 52);
            this.panel1.TabIndex = 14;
            // 
            // DataGridMenuStrip
            // 
            this.DataGridMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.RemoveRecord,
                this.InsertRecord,
                this.JumpToCurrentPosInROMMAPfromData});
            this.DataGridMenuStrip.Name = "DataGridMenuStrip";
            this.DataGridMenuStrip.Size = new Size(252, 70);
            this.DataGridMenuStrip.Opening += new CancelEventHandler(this.DataGridMenuStrip_Opening);
            // 
            // RemoveRecord
            // 
            this.RemoveRecord.Name = "RemoveRecord";
            this.RemoveRecord.Size = new Size(251, 22);
            this.RemoveRecord.Text = "レコードの削除(&R)";
            this.RemoveRecord.Click += new EventHandler(this.RemoveRecord_Click);
            // 
            // InsertRecord
            // 
            this.InsertRecord.Name = "InsertRecord";
            this.InsertRecord.Size = new Size(251, 22);
            this.InsertRecord.Text = "レコードの挿入(&I)";
            this.InsertRecord.Click += new EventHandler(this.InsertRecord_Click);
            // 
            // JumpToCurrentPosInROMMAPfromData
            // 
            this.JumpToCurrentPosInROMMAPfromData.Name = "JumpToCurrentPosInROMMAPfromData";
            this.JumpToCurrentPosInROMMAPfromData.Size = new Size(251, 22);
            this.JumpToCurrentPosInROMMAPfromData.Text = "ROM索引中の現在アドレスに移動(&J)";
            this.JumpToCurrentPosInROMMAPfromData.Click += new EventHandler(this.JumpToCurrentPosInROMMAPfromData_Click);
            // 
            // ProgramMenuStrip
            // 
            this.ProgramMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.RemoveRows,
                this.SearchCallSRInPG,
                this.JumpToCurrentPosInROMMAPfromProgram,
                this.AutoSRDisassemble_Context});
            this.ProgramMenuStrip.Name = "ProgramMenuStrip";
            this.ProgramMenuStrip.Size = new Size(252, 92);
            // 
            // RemoveRows
            // 
            this.RemoveRows.Name = "RemoveRows";
            this.RemoveRows.Size = new Size(251, 22);
            this.RemoveRows.Text = "選択行を削除(&R)";
            this.RemoveRows.Click += new EventHandler(this.RemoveRows_Click);
            // 
            // SearchCallSRInPG
            // 
            this.SearchCallSRInPG.Name = "SearchCallSRInPG";
            this.SearchCallSRInPG.Size = new Size(251, 22);
            this.SearchCallSRInPG.Text = "このSRをコールしている場所を検索(&F)";
            this.SearchCallSRInPG.Click += new EventHandler(this.SearchCallSRInPG_Click);
            // 
            // JumpToCurrentPosInROMMAPfromProgram
            // 
            this.JumpToCurrentPosInROMMAPfromProgram.Name = "JumpToCurrentPosInROMMAPfromProgram";
            this.JumpToCurrentPosInROMMAPfromProgram.Size = new Size(251, 22);
            this.JumpToCurrentPosInROMMAPfromProgram.Text = "ROM索引中の現在アドレスに移動(&J)";
            this.JumpToCurrentPosInROMMAPfromProgram.Click += new EventHandler(this.JumpToCurrentPosInROMMAPfromProgram_Click);
            // 
            // AutoSRDisassemble_Context
            // 
            this.AutoSRDisassemble_Context.Name = "AutoSRDisassemble_Context";
            this.AutoSRDisassemble_Context.Size = new Size(251, 22);
            this.AutoSRDisassemble_Context.Text = "SRを自動解釈(&S)";
            this.AutoSRDisassemble_Context.Click += new EventHandler(this.AutoSRDisassemble_Context_Click);
            // 
            // RomIndexMenuStrip
            // 
            this.RomIndexMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.ChangePosInROMIndex,
                this.DefinNewSRInROMIndex,
                this.ChangeSRInfoInROMIndex,
                this.RemoveSRInfoInROMIndex,
                this.SearchCallSRInROMIndex,
                this.CheckEmptyAreaInROMIndex});
            this.RomIndexMenuStrip.Name = "RomMapMenuStrip";
            this.RomIndexMenuStrip.Size = new Size(248, 136);
            this.RomIndexMenuStrip.Opening += new CancelEventHandler(this.RomIndexMenuStrip_Opening);
            // 
            // ChangePosInROMIndex
            // 
            this.ChangePosInROMIndex.Name = "ChangePosInROMIndex";
            this.ChangePosInROMIndex.Size = new Size(247, 22);
            this.ChangePosInROMIndex.Text = "ROM内移動(&M)";
            this.ChangePosInROMIndex.Click += new EventHandler(this.ChangePosInROMIndex_Click);
            // 
            // DefinNewSRInROMIndex
            // 
            this.DefinNewSRInROMIndex.Name = "DefinNewSRInROMIndex";
            this.DefinNewSRInROMIndex.Size = new Size(247, 22);
            this.DefinNewSRInROMIndex.Text = "SRを新規定義(&D)";
            this.DefinNewSRInROMIndex.Click += new EventHandler(this.DefinNewSRInROMIndex_Click);
            // 
            // ChangeSRInfoInROMIndex
            // 
            this.ChangeSRInfoInROMIndex.Name = "ChangeSRInfoInROMIndex";
            this.ChangeSRInfoInROMIndex.Size = new Size(247, 22);
            this.ChangeSRInfoInROMIndex.Text = "SR定義情報を変更(&C)";
            this.ChangeSRInfoInROMIndex.Click += new EventHandler(this.ChangeSRInfoInROMIndex_Click);
            // 
            // RemoveSRInfoInROMIndex
            // 
            this.RemoveSRInfoInROMIndex.Name = "RemoveSRInfoInROMIndex";
            this.RemoveSRInfoInROMIndex.Size = new Size(247, 22);
            this.RemoveSRInfoInROMIndex.Text = "SR定義情報を削除(&R)";
            this.RemoveSRInfoInROMIndex.Click += new EventHandler(this.RemoveSRInfoInROMIndex_Click);
            // 
            // SearchCallSRInROMIndex
            // 
            this.SearchCallSRInROMIndex.Name = "SearchCallSRInROMIndex";
            this.SearchCallSRInROMIndex.Size = new Size(247, 22);
            this.SearchCallSRInROMIndex.Text = "このSRをコールしている場所を検索(&F)";
            this.SearchCallSRInROMIndex.Click += new EventHandler(this.SearchCallSRInROMIndex_Click);
            // 
            // CheckEmptyAreaInROMIndex
            // 
            this.CheckEmptyAreaInROMIndex.Name = "CheckEmptyAreaInROMIndex";
            this.CheckEmptyAreaInROMIndex.Size = new Size(247, 22);
            this.CheckEmptyAreaInROMIndex.Text = "空き・未解析チェック(&E)";
            this.CheckEmptyAreaInROMIndex.Click += new EventHandler(this.CheckEmptyAreaInROMIndex_Click);
            // 
            // SFCGENEditorForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(777, 461);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.MainMenuStrip);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ImeMode.Disable;
            this.Name = "SFCGENEditorForm";
            this.Text = "SFCGENEditor";
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new EventHandler(this.MainForm_Load);
            this.MainMenuStrip.ResumeLayout(false);
            this.MainMenuStrip.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.TreeViewMenuStrip.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((ISupportInitialize)(this.DataPartGridView)).EndInit();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.DataGridMenuStrip.ResumeLayout(false);
            this.ProgramMenuStrip.ResumeLayout(false);
            this.RomIndexMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
