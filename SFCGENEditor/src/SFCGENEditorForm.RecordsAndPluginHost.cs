/*
 * Provides the main editor form's record and definition editing commands, external binary import,
 * save prompts on close, and the members it exposes to plugins through ISFCEditorPluginHost. Most
 * commands read the current selection from ROMTreeView and DataPartGridView, then look up the
 * table's BinaryPosition (start, end, element size and count) through ds. They give the loaded
 * Plugin the first chance to handle an edit, change the ROM bytes and map through ds or
 * SFCGENEditorGlobal.ROMAR, and then reload the view. Each change that succeeds sets ROMDirty
 * and/or ROMMAPDirty. The close handler reads those flags, together with an MD5 comparison of the
 * ROM image, to decide whether to prompt for a save. SearchPluginDLL picks the plugin by matching
 * the ROM name against the DLLs in the plugins folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using System.Drawing.Imaging;

using PluginBase;

namespace SFCGENEditor
{
	public partial class SFCGENEditorForm : System.Windows.Forms.Form, ISFCEditorPluginHost
	{
		#region イベント処理
		/// <summary>
		/// Removes the SR definition for the selected tree node or, when the ROM index list is
		/// shown, for the selected grid row. Yes removes the definition and also clears the area,
		/// No removes only the definition, and Cancel aborts.
		/// </summary>
		private void RemoveSRInfo_Click(object sender, EventArgs e) {
			string ROMIndex = ROMTreeView.SelectedNode.Name;
			TreeNode SrcNode = ROMTreeView.SelectedNode;
			int SelectedRow = -1;
			if(ShowingROMIndex()) {
				if(DataPartGridView.SelectedRows.Count > 0) {
					SelectedRow = DataPartGridView.SelectedRows[0].Index;
				} else if(DataPartGridView.SelectedCells.Count > 0) {
					SelectedRow = DataPartGridView.SelectedCells[0].RowIndex;
				}
				// In the ROM index view the row's name cell replaces the tree node name, so the
				// lookup below targets the chosen row.
				ROMIndex = DataPartGridView.Rows[SelectedRow].Cells[ROMIndexDictionary.name].Value.ToString();
			}
			BinaryPosition bp = ds.GetBP(ROMIndex);
			if(bp != null) {
				DialogResult dr;
				// Read-only mode never offers full removal. After the user confirms, dr is forced
				// to No so only the definition is dropped.
				if(ReadOnlyMode) {
					dr = MessageBox.Show(ROMIndex + "\r\n\r\nの定義を削除しますか?", "SR定義情報の削除",
										 MessageBoxButtons.YesNo, MessageBoxIcon.None,
										 MessageBoxDefaultButton.Button2);
					if(dr == DialogResult.No) {
						return;
					}
					dr = DialogResult.No;
				} else {
					dr = MessageBox.Show(ROMIndex + "\r\n\r\nを完全に削除しますか?(SRのあった部分はFFで初期化されます)\r\n定義のみを削除する場合は「いいえ」を選んでください。",
										 "SR定義情報の削除", MessageBoxButtons.YesNoCancel,
										 MessageBoxIcon.None, MessageBoxDefaultButton.Button2);
				}

				if(dr != DialogResult.Cancel) {
					try {
						IgnoreSRCheck = true;
						// The name is read again from the map row at the start address before
						// removal, so it matches the stored definition.
						ROMIndex = ds.GetROMMapRow(bp.StartPos).name;
						ds.RemoveSRDefinition(bp.StartPos, dr == DialogResult.Yes, true);
						if(ShowingROMIndex()) {
							// Saves the scroll position before MoveToNode rebuilds the list. It is
							// restored below, and the row whose start address was removed is found
							// by binary search and made current.
							int displayRow = DataPartGridView.FirstDisplayedScrollingRowIndex;
							MoveToNode(ROMTreeView.SelectedNode);
							if(displayRow < DataPartGridView.RowCount) {
								DataPartGridView.FirstDisplayedCell = DataPartGridView[1, displayRow];
								int row = DoBinarySearchInROMMAPIndexByAddress(bp.StartPos);
								DataPartGridView.Rows[row].Cells[1].Selected = true;
								DataPartGridView.CurrentCell = DataPartGridView.Rows[row].Cells[1];
							}
						} else {
							if(ShowingProgramList()) {
								ROMBinaryImage.Text = string.Empty;
							}
							Bs1.DataSource = null;
						}
						// ROM bytes change only on a full removal; the map changes in both cases.
						if(dr == DialogResult.Yes) {
							ROMDirty = true;
						}
						ROMMAPDirty = true;
					} catch (Exception) { }
				}
			}
		}

		/// <summary>
		/// Changes the element count of a fixed-length table. The table comes from the selected ROM
		/// index row or from the selected tree node.
		/// </summary>
		private void ChangeElementCount_Click(object sender, EventArgs e) {
			DataDT dt = GetDataTableFromDataSource(Bs1) as DataDT;
			int SelectedRow = -1;
			if(DataPartGridView.SelectedRows.Count > 0) {
				SelectedRow = DataPartGridView.SelectedRows[0].Index;
			} else if(DataPartGridView.SelectedCells.Count > 0) {
				SelectedRow = DataPartGridView.SelectedCells[0].RowIndex;
			}
			BinaryPosition bp_foremost = null;
			if(ShowingROMIndex()) {
				// In the ROM index view both the position and a freshly created table come from
				// the selected row's startpos and name cells.
				bp_foremost = ds.GetBP(Int32.Parse(DataPartGridView.Rows[SelectedRow].Cells[ROMIndexDictionary.startpos].Value.ToString()));
				dt = ds.CreateDataTable(DataPartGridView.Rows[SelectedRow].Cells[ROMIndexDictionary.name].Value.ToString());
				if(dt == null) {
					return;
				}
			} else {
				bp_foremost = ds.GetBP(ROMTreeView.SelectedNode.Name);
			}
			if(bp_foremost != null) {
				// The plugin is given the first chance. When it returns true it has handled the
				// change and the built-in dialog is skipped.
				if(!Plugin.ChangeElementSize(dt, 0)) {
					// Only ROMIndexType_FLenData tables can be resized here.
					if(!(bp_foremost.Type is ROMIndexType_FLenData)) {
						return;
					}
					string NewElementCountString = "";
					if(UtilClass.ShowInputDialog("要素数の変更", "変更後の要素数を入力してください (16進表記で入力する場合は先頭に" + UtilClass.HexPrefix + "を付加)\r\n" +
								   "現在要素数:" + bp_foremost.ElementCount.ToString(),
								   ref NewElementCountString, ImeMode.Disable) == DialogResult.OK) {
						try {
							int NewElementCount = UtilClass.ParseInt(NewElementCountString);
							if(NewElementCount != bp_foremost.ElementCount) {
								if(NewElementCount > bp_foremost.ElementCount) {
									// Growing needs free space directly after the current end. For
									// example, with ElementSize 4 and a change from 10 to 12
									// elements, 8 free bytes must start at EndPos + 1.
									int SpaceSize = bp_foremost.ElementSize * (NewElementCount - bp_foremost.ElementCount);
									// 空き領域のチェック
									if(!ds.CheckEmptyArea(bp_foremost.EndPos + 1, SpaceSize)) {
										ErrorMessageBox.Show("空き領域が不足しています");
										return;
									}
								}
								if(MessageBox.Show("要素数の変更を行います(" + bp_foremost.ElementCount + " → " + NewElementCount + ")。続行しますか?",
												"要素数の変更", MessageBoxButtons.YesNo) == DialogResult.No) {
									return;
								}
								// When growing, the change happens at the old count with a fill of
								// 0. When shrinking, it happens at the new count with 0xFF. For
								// example, 10→12 passes index 10 and fill 0, while 10→8 passes
								// index 8 and fill 0xFF.
								ds.ChangeElementCount(bp_foremost.StartPos, NewElementCount, NewElementCount > bp_foremost.ElementCount ? bp_foremost.ElementCount : NewElementCount, (NewElementCount > bp_foremost.ElementCount ? (byte)0 : (byte)0xFF));
								SetRangeInfo(ROMTreeView.SelectedNode.Name);	// リソースデータを再度ロードする
								ROMDirty = true;
								ROMMAPDirty = true;
								RefreshCurrentTable();
							}
						} catch {
							ErrorMessageBox.Show("要素数の変更に失敗しました", "要素数の変更");
						}
					}
				}
			}
		}

		/// <summary>
		/// Decides whether the ROM image is dirty by hashing the current bytes with MD5 and
		/// comparing against orgROMImageMD5, not by reading ROMDirty. Edits that restore the
		/// original bytes therefore cause no prompt.
		/// </summary>
		private bool IsSaveDirtyROMImage() {
			ByteArrayList md = new ByteArrayList();
			md.AddBytes(this.md5.ComputeHash(ds.ar.GetBytes()));
			if(!md.Compare(orgROMImageMD5)) {
				if(MessageBox.Show("ROMイメージが変更されています。保存しますか?", "ROMイメージの保存",
									MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Unlike the ROM check, the RomMap check relies only on the ROMMAPDirty flag.
		/// </summary>
		private bool IsSaveDirtyROMMAP() {
			if(ROMMAPDirty) {
				if(MessageBox.Show("RomMapの情報が変更されています。保存しますか?", "RomMap.xmlの保存",
								   MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Unwraps the BindingSource. A DataView yields its underlying Table, a DataTable is
		/// returned as is, and anything else, including null, gives null.
		/// </summary>
		private DataTable GetDataTableFromDataSource(BindingSource bs) {
			if(bs.DataSource is System.Data.DataView) {
				return ((System.Data.DataView)bs.DataSource).Table;
			} else if(bs.DataSource is System.Data.DataTable) {
				return (System.Data.DataTable)bs.DataSource;
			} else {
				return null;
			}
		}

		/// <summary>
		/// If the user agrees to save either the ROM or the map, closing is cancelled and the save
		/// handler runs instead, so the user must close again. Declining the ROM prompt falls
		/// through to the map prompt.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {
			if(IsSaveDirtyROMImage()) {
				e.Cancel = true;
				SaveROM_Click(sender, e);
			} else if(IsSaveDirtyROMMAP()) {
				e.Cancel = true;
				SaveROMMAP_Click(sender, e);
			} else {
				// Settings are written only when the form actually closes.
				SearchByHexPatternForm.Working = false;
				e.Cancel = false;
				WriteShowMX();
				WriteSelectSettingsFolder();
				WriteWindowState();
			}
		}

		#region ツールメニュー
		// 外部ファイルのインポート
		private void ImportBinaryFile_Click(object sender, EventArgs e) {
			// Imports bytes from an external file over the ROM image at a hex address. It
			// remembers the file, address and range in PrevImport as defaults for the next import.
			OpenFileDialog ofd = new OpenFileDialog();

			try {
				// Opens the dialog on the last imported file. If that path is unset or invalid,
				// the exception is caught and the default path is used.
				FileInfo lastImported = new FileInfo(PrevImport.FilePath);
				ofd.InitialDirectory = lastImported.DirectoryName;
				ofd.FileName = lastImported.Name;
			} catch {
				ofd.InitialDirectory = GetDefaultPath();
			}
			ofd.Filter = "すべてのファイル(*.*)|*.*";

			if(ofd.ShowDialog() == DialogResult.OK) {
				// Nothing happens when no ROM image is loaded.
				if(SFCGENEditorGlobal.ROMAR.Count > 0) {
					FileInfo fi = new FileInfo(ofd.FileName);
					string ADDR = PrevImport.ImportAddress;
					DialogResult AddrResult;
					// 16進数として読めないアドレスは、入力したままもう一度聞く
					while((AddrResult = UtilClass.ShowInputDialog("外部ファイルのインポート",
								   "選択したファイル:" + fi.Name + "\r\nを指定アドレスに上書きします。アドレスを指定してください。(16進表記)",
								   ref ADDR, ImeMode.Disable)) == DialogResult.OK
						&& !UtilClass.TryParseInt(ADDR.StartsWith(UtilClass.HexPrefix) ? ADDR : UtilClass.HexPrefix + ADDR)) {
						ErrorMessageBox.Show("アドレスは16進数で入力してください。", "入力エラー");
					}
					// AddrResult is OK here only when a valid hex address was entered; closing the
					// dialog in any other way ends the import.
					if(AddrResult == DialogResult.OK) {
						int AddrInt = 0;
						// The hex prefix is added when missing, so "8000" and the prefixed form
						// both parse as hex.
						if(!ADDR.StartsWith(UtilClass.HexPrefix)) {
							ADDR = UtilClass.HexPrefix + ADDR;
						}
						AddrInt = UtilClass.ParseInt(ADDR);
						if((AddrInt < 0) || (AddrInt > SFCGENEditorGlobal.ROMAR.Count)) {
							WarningMessageBox.Show("指定アドレス:" + UtilClass.FormatAsAddress(AddrInt)
								+ "は無効です。\r\n有効なアドレス範囲は" + UtilClass.HexPrefix + "0-" + UtilClass.FormatAsAddress(SFCGENEditorGlobal.ROMAR.Count - 1) + "です。");
							return;
						}
						FileStream fs = null;
						try {
							// Saves the length so the image size can be verified after
							// ReplaceBytes.
							int OriginalImageLength = SFCGENEditorGlobal.ROMAR.Count;
							fs = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read);

							// ロード方法の指定
							ImportOuterBinFileForm daform = new ImportOuterBinFileForm();
							// Sets the range dialog from the previous import. A saved StartAddr or
							// EndAddr of -1 means the file's first byte or last byte.
							if(PrevImport.All) {
								daform.rdoAll.Checked = PrevImport.All;
							} else {
								daform.rdoRange.Checked = true;
							}

							if(!PrevImport.All) {
								if(PrevImport.StartAddr > -1) {
									daform.StartPos = PrevImport.StartAddr;
								} else {
									daform.StartPos = 0;
								}
								if(PrevImport.EndAddr > -1) {
									daform.EndPos = PrevImport.EndAddr;
								} else {
									daform.EndPos = (int)fs.Length - 1;
								}
							} else {
								daform.EndPos = (int)fs.Length - 1;
							}

							daform.SetRange();
							if(daform.ShowDialog() == DialogResult.OK) {
								// The range is inclusive. For example, StartPos 0x100 and EndPos
								// 0x1FF give 256 bytes, which must fit between AddrInt and the end
								// of the image.
								int LoadLength = daform.EndPos - daform.StartPos + 1;
								if(AddrInt + LoadLength > SFCGENEditorGlobal.ROMAR.Count) {
									WarningMessageBox.Show("指定ファイル:" + ofd.FileName + "を\r\n指定アドレス:" + UtilClass.FormatAsAddress(AddrInt) + "から読み込むとサイズがオーバーします。アドレスを再度指定してください。");
								} else {
									fs.Seek(daform.StartPos, SeekOrigin.Begin);
									ByteArrayList baNew = new ByteArrayList();
									int ReadTotal = 0;
									// FileStream.Read()を使用して一度に指定サイズ分読み込むのは危険らしいので分割して読むロジックに変更
									while(LoadLength > 0) {
										byte[] tmp = new byte[1024];
										// Each pass reads at most 1024 bytes. If the file ends
										// early the loop stops, so baNew can hold fewer bytes than
										// requested.
										int Readed = fs.Read(tmp, 0, Math.Min(tmp.Length, LoadLength));
										if(Readed <= 0) {
											break;
										}
										for(int i = 0; i < Readed; i++) {
											baNew.Add(tmp[i]);
										}
										ReadTotal += Readed;
										LoadLength -= Readed;
									}
									SFCGENEditorGlobal.ROMAR.ReplaceBytes(AddrInt, baNew);
									if(SFCGENEditorGlobal.ROMAR.Count != OriginalImageLength) {
										ErrorMessageBox.Show("ROMImageSize incorrect!");
									}

									// 開いているテーブルの範囲にかかっている場合はロードし直す
									ds.ReloadDataPartly(AddrInt, baNew.Count);

									ROMDirty = true;
									PrevImport.ImportAddress = ADDR;
									if(daform.rdoAll.Checked) {
										PrevImport.All = true;
										PrevImport.StartAddr = -1;
										PrevImport.EndAddr = -1;
									} else {
										PrevImport.All = false;
										// A range that starts at 0 or ends at the file's last byte
										// is stored as -1, so the next import defaults to the
										// bounds of whatever file is chosen then.
										if(daform.StartPos > 0) {
											PrevImport.StartAddr = daform.StartPos;
										} else {
											PrevImport.StartAddr = -1;
										}
										if(daform.EndPos < fs.Length - 1) {
											PrevImport.EndAddr = daform.EndPos;
										} else {
											PrevImport.EndAddr = -1;
										}
									}
									PrevImport.FilePath = fi.FullName;
									NoticeMessageBox.Show("指定ファイル:" + fi.Name + "を正常にインポートしました");
								}
							}
						} catch {
							ErrorMessageBox.Show("インポートに失敗しました", "外部ファイルのインポート");
						} finally {
							if(fs != null) {
								fs.Dispose();
							}
						}
					}
				}
			}
		}
		#endregion
		#endregion

		#region パブリックメソッド
		// プログラムノードを指定したプログラムラインの次行挿入方式に変更※データ依存プログラムラインには影響がない
		public void AddProgramTreeNode(string NodeName) {
			// Appends an unsorted, user-defined node, because AutoDisasm is false.
			AddProgramTreeNode(NodeName, 0, true, false);
		}
		/// <summary>
		/// Without Sort, the node is only added to the pending tmpProgramNodeList, and also to
		/// UserDefinedProgramNodeList when it is not auto-disassembled. With Sort, it is inserted
		/// into the tree after startpos through InsertSRTreeNode.
		/// </summary>
		public void AddProgramTreeNode(string NodeName, int startpos, bool AutoDisasm, bool Sort) {
			if(!Sort) {           // ソート処理を行わないときはプログラムリストの末尾に項目を追加
				TreeNode tmpNode = new TreeNode();
				tmpNode.Text = NodeName;
				tmpNode.Name = NodeName;
				if(!AutoDisasm) {
					// 自動ディスアセンブルのノードはUserDefinedProgramNodeListに含まれない
					UserDefinedProgramNodeList.Add(tmpNode);
				}
				tmpProgramNodeList.Add(tmpNode);
			} else {
				InsertSRTreeNode(startpos + 1, NodeName, AutoDisasm, Sort);
			}
		}
		public void RemoveProgramTreeNode(string NodeName) {
			// Only the first match found in the whole subtree is removed.
			TreeNode[] tmp = RealProgramNodeTop.Nodes.Find(NodeName, true);

			// The AfterSelect handler is detached during removal so that the selection change
			// caused by removing a node does not reload the view. It is attached again afterwards.
			this.ROMTreeView.AfterSelect -= tveh;
			RealProgramNodeTop.Nodes.Remove(tmp[0]);
			if(UserDefinedProgramNodeList.Contains(tmp[0])) {
				UserDefinedProgramNodeList.Remove(tmp[0]);
			}
			this.ROMTreeView.AfterSelect += tveh;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// GENSTAFF派生ROMエディタ簡易モード
		/// </summary>
		public bool Lite {
			get {
				return LiteMode;
			}
		}

		/// <summary>
		/// 選択ノード名
		/// </summary>
		public string SelectedNodeName {
			get {
				// Requires a selected node; the Name is the key used for ds lookups throughout
				// this form.
				return this.ROMTreeView.SelectedNode.Name;
			}
		}

		/// <summary>
		/// ユーザーが入力したピクチャインデックス(グラフィックリソース表示時のみ)
		/// </summary>
		public string PicIndex {
			get {
				// Returns the raw text of textBox1 without parsing it.
				return textBox1.Text;
			}
		}

		/// <summary>
		/// 基底フォーム
		/// </summary>
		public Form BaseForm {
			get {
				return this;
			}
		}

		/// <summary>
		/// このアプリケーションのメインメニュー
		/// </summary>
		public MenuStrip MainMenu {
			get {
				return MainMenuStrip;
			}
		}

		/// <summary>
		/// ファイルメニュー
		/// </summary>
		public ToolStripMenuItem FileMenu {
			get {
				return FileToolStripMenuItem;
			}
		}

		/// <summary>
		/// 編集メニュー
		/// </summary>
		public ToolStripMenuItem EditMenu {
			get {
				return EditToolStripMenuItem;
			}
		}
		/// <summary>
		/// 表示メニュー
		/// </summary>
		public ToolStripMenuItem ViewMenu {
			get {
				return ViewToolStripMenuItem;
			}
		}
		/// <summary>
		/// 移動メニュー
		/// </summary>
		public ToolStripMenuItem MoveMenu {
			get {
				return MoveToolStripMenuItem;
			}
		}
		/// <summary>
		/// ツールメニュー
		/// </summary>
		public ToolStripMenuItem ToolMenu {
			get {
				return ToolToolStripMenuItem;
			}
		}
		/// <summary>
		/// バージョン情報メニュー
		/// </summary>
		public ToolStripMenuItem VersionMenu {
			get {
				return VersionToolStripMenuItem;
			}
		}
		/// <summary>
		/// 配置ツリー
		/// </summary>
		public TreeView ROMTreeV {
			get {
				return ROMTreeView;
			}
		}

		/// <summary>
		/// データ
		/// </summary>
		public DataGridView DataV {
			get {
				return DataPartGridView;
			}
		}
		/// <summary>
		/// 追加オプションのコンボボックス
		/// </summary>
		public ComboBox OptionComboBox {
			get {
				return comboBox2;
			}
		}
		/// <summary>
		/// 追加オプションのテキスト欄
		/// </summary>
		public RichTextBox OptionTextBox {
			get {
				return ROMBinaryImage;
			}
		}
		/// <summary>
		/// 追加オプションのステータスバー
		/// </summary>
		public StatusStrip OptionStatusStrip {
			get {
				return statusStrip1;
			}
		}
		/// <summary>
		/// 表示図出力用
		/// </summary>
		public System.Drawing.Bitmap DrawnImageBitmap {
			get {
				return DrawnImage;
			}
		}
		/// <summary>
		/// デフォルトフォント
		/// </summary>
		public System.Drawing.Font DefaultFont {
			get {
				return Font;
			}
		}
		/// <summary>
		/// ROM本体はDirty
		/// </summary>
		public void SetROMDirty() {
			ROMDirty = true;
		}

		/// <summary>
		/// ROMMAPはDirty
		/// </summary>
		public void SetROMMAPDirty() {
			ROMMAPDirty = true;
		}

		/// <summary>
		/// 編集モードの取得用
		/// </summary>
		public bool ReadOnlyMode {
			get {
				return ReadOnlyModeVal;
			}
		}

		//指定された要素数でイメージモードに移行
		public void SwitchToImageMode(int ElementCount) {
			// Brings the picture box to the front and stores the element count in ElementNum.
			BringPictureBoxToFront();
			ElementNum = ElementCount;
		}

		public void ShowMessage(ISFCEditorPlugin plugin, string str) {
			// 実装部分がないので何もしない
		}
		#endregion

		#region プラグインの読み込みなど
		/// <summary>
		/// Finds the plugin for the given ROM name. It scans every DLL in the plugins folder under
		/// AppDir, skipping PluginBase.dll, and instantiates each public, non-abstract class that
		/// implements ISFCEditorPlugin.
		/// </summary>
		private ISFCEditorPlugin SearchPluginDLL(string ROMNAME) {
			string InterfaceName = typeof(ISFCEditorPlugin).FullName;
			string PluginDir = AppDir + "plugins";
			// A missing plugins folder throws instead of falling back; the fallback applies only
			// when no DLL matches.
			if(!Directory.Exists(PluginDir)) {
				throw new ApplicationException("プラグインフォルダ\"" + PluginDir + "\"が見つかりませんでした。");
			}
			string[] PluginFiles = Directory.GetFiles(PluginDir, "*.dll");
			foreach(string FileName in PluginFiles) {
				try {
					if(FileName.ToUpper().IndexOf("PLUGINBASE.DLL") != -1) {
						continue;
					}
					System.Reflection.Assembly DLL;
					DLL = System.Reflection.Assembly.LoadFrom(FileName);
					ISFCEditorPlugin IPlugin = null;

					Type[] types = DLL.GetTypes();
					foreach(Type type in types) {
						if(type.IsClass
							&& type.IsPublic
							&& !type.IsAbstract
							&& type.GetInterface(InterfaceName) != null) {
							IPlugin = (ISFCEditorPlugin)System.Reflection.Assembly.LoadFrom(FileName).CreateInstance(type.FullName);
							// The first instance whose TargetROM equals ROMNAME, ignoring case,
							// and that passes CheckToken is returned, and its path is recorded in
							// PluginFileName.
							if(IPlugin.TargetROM.ToUpper().Equals(ROMNAME.ToUpper())
								&& this.CheckToken(IPlugin)) {
								PluginFileName = FileName;
								return IPlugin;
							}
						}
					}
				} catch (Exception) {
				}
			}
			// When nothing matches, the built-in PlainPlugin is used and PluginFileName points to
			// AppDir + PlainPluginName.
			PluginFileName = AppDir + PlainPluginName;
			return new PlainPlugin();
		}

		/// <summary>
		/// SearchPluginDLL uses this as its final filter. A plugin passes only when its Token
		/// equals "".
		/// </summary>
		private bool CheckToken(ISFCEditorPlugin tmp) {
			if(tmp.Token == "") {
				return true;
			} else {
				return false;
			}
		}
		#endregion

		#region 編集
		/// <summary>
		/// Opens the ROM info dialog preloaded with the current checksum auto-adjust setting. On OK
		/// it applies the edits and saves the setting.
		/// </summary>
		private void EditROMInfo_Click(object sender, EventArgs e) {
			ROMInfoForm daform = new ROMInfoForm();
			daform.CheckSumAutoAdjust.Checked = this.CheckSumAutoAdjust;
			daform.SetROMInfo(this.ReadOnlyMode);
			if(daform.ShowDialog() == DialogResult.OK) {
				daform.ModifyROMInfo();
				this.CheckSumAutoAdjust = daform.CheckSumAutoAdjust.Checked;
				UpdateCheckSumAutoAdjust(this.CheckSumAutoAdjust);
			}
		}
		private void UpdateCheckSumAutoAdjust(bool value) {
			try {
				// Writes the setting to the INI file as 1 or 0 under section ROM. A failed write
				// is ignored.
				IniFileOperator.WritePrivateProfileInt("ROM", "CheckSumAutoAdjust", value ? 1 : 0, IniFilePath);
			} catch { }
		}
		#endregion

		#region 右クリックメニューの制御
		private void FileMenu_DropDownOpening(object sender, EventArgs e) {
			// File commands are enabled only when a data set exists and the ROM image is not
			// empty. Read-only mode then disables saving and importing again.
			if(ds != null && SFCGENEditorGlobal.ROMAR.Count != 0) {
				EditROMInfo.Enabled = true;
				SaveROM.Enabled = true;
				CloseROM.Enabled = true;
				ImportBinaryFile.Enabled = true;
				if(ReadOnlyMode) {
					SaveROM.Enabled = false;
					ImportBinaryFile.Enabled = false;
				}
			} else {
				SaveROM.Enabled = false;
				CloseROM.Enabled = false;
				EditROMInfo.Enabled = false;
			}
		}

		/// <summary>
		/// 編集中のまま表を読み直すと Mono の表が壊れるので、入力を確定して編集を終える
		/// (コンテキストメニューからでは編集が終わらない。変更の無いセルは EndEdit では終わらない)
		/// </summary>
		private void EndCellEdit() {
			DataPartGridView.EndEdit();
			DataPartGridView.CancelEdit();
		}

		/// <summary>
		/// Deletes one or more records starting at the current row of a fixed-length table.
		/// </summary>
		private void RemoveRecord_Click(object sender, EventArgs e) {
			DataDT dt = GetDataTableFromDataSource(Bs1) as DataDT;
			// The row index is read before EndCellEdit, while the current cell is still set.
			int idx = DataPartGridView.CurrentCell.RowIndex;
			EndCellEdit();
			BinaryPosition bp_foremost = ds.GetBP(this.ROMTreeView.SelectedNode.Name);
			if(bp_foremost != null && !(bp_foremost.Type is ROMIndexType_FLenData)) {
				return;
			}
			if((idx >= 0) && (idx < this.DataPartGridView.Rows.Count)) {
				// The plugin is given the first chance; when it returns true the built-in dialog
				// is skipped.
				if(!Plugin.RemoveElementSize(dt, 0)) {
					string ElementCountString = "1";
					if(UtilClass.ShowInputDialog("レコードの削除", "レコード番号:" + UtilClass.HexPrefix + UtilClass.FormatHex(idx) + "から" + "指定数のレコードを削除します。続けますか?",
								   ref ElementCountString, ImeMode.Disable) == DialogResult.OK) {
						try {
							int ElementCount = UtilClass.ParseInt(ElementCountString);
							// The deleted range must end inside the table. For example, with 10
							// elements and idx 8, at most 2 records can be removed.
							if((ElementCount > 0) && ((idx + ElementCount - 1) < bp_foremost.ElementCount)) {
								if(MessageBox.Show("要素数の変更を行います(" + bp_foremost.ElementCount + "→" + (bp_foremost.ElementCount - ElementCount).ToString() + ")。続行しますか？",
												"要素数の変更", MessageBoxButtons.YesNo) == DialogResult.No) {
									return;
								}
								// Removed records are taken out at idx. 0xFF is passed as the fill
								// byte for the space freed at the end of the table.
								ds.ChangeElementCount(bp_foremost.StartPos, bp_foremost.ElementCount - ElementCount, idx, 0xFF);
								// Fetches the table again after the change. If the data set no
								// longer has it under the node name, the grid is rebuilt from the
								// node.
								dt = this.ds.Tables[this.ROMTreeView.SelectedNode.Name] as DataDT;
								if(dt == null) {
									this.PrepareDataDataGrid(this.ROMTreeView.SelectedNode);
								}
								SetRangeInfo(ROMTreeView.SelectedNode.Name);	// リソースデータを再度ロードする
								ROMDirty = true;
								ROMMAPDirty = true;
							}
						} catch {
						}
					}
				}
			}
		}

		/// <summary>
		/// Inserts records before the current row of a fixed-length table. The table grows into
		/// free space after its end.
		/// </summary>
		private void InsertRecord_Click(object sender, EventArgs e) {
			DataDT dt = GetDataTableFromDataSource(Bs1) as DataDT;
			int idx = DataPartGridView.CurrentCell.RowIndex;
			EndCellEdit();
			BinaryPosition bp_foremost = this.ds.GetBP(this.ROMTreeView.SelectedNode.Name);
			if(bp_foremost != null && !(bp_foremost.Type is ROMIndexType_FLenData)) {
				return;
			}
			if((idx >= 0) && (idx < this.DataPartGridView.Rows.Count)) {
				if(!Plugin.InsertElementSize(dt, 0)) {
					string ElementCountString = "1";
					if(UtilClass.ShowInputDialog("レコードの挿入", "レコード番号:" + UtilClass.HexPrefix + UtilClass.FormatHex(idx) + "の前に" + "指定数のレコードを追加します。続けますか?",
								   ref ElementCountString, ImeMode.Disable) == DialogResult.OK) {
						try {
							int ElementCount = UtilClass.ParseInt(ElementCountString);
							if(ElementCount > 0) {
								// For example, ElementSize 6 and 2 new records need 12 free bytes
								// starting at EndPos + 1.
								int SpaceSize = bp_foremost.ElementSize * ElementCount;
								// 空き領域のチェック
								if(!ds.CheckEmptyArea(bp_foremost.EndPos + 1, SpaceSize)) {
									ErrorMessageBox.Show("空き領域が不足しています");
									return;
								}
								if(MessageBox.Show("要素数の変更を行います(" + bp_foremost.ElementCount + "→" + (bp_foremost.ElementCount + ElementCount).ToString() + ")。続行しますか？",
										"要素数の変更", MessageBoxButtons.YesNo) == DialogResult.No) {
									return;
								}
								// New records are inserted at idx with 0 passed as the fill byte.
								ds.ChangeElementCount(bp_foremost.StartPos, bp_foremost.ElementCount + ElementCount, idx, 0);
								dt = this.ds.Tables[this.ROMTreeView.SelectedNode.Name] as DataDT;
								if(dt == null) {
									this.PrepareDataDataGrid(this.ROMTreeView.SelectedNode);
								}
								SetRangeInfo(ROMTreeView.SelectedNode.Name);	// リソースデータを再度ロードする
								ROMDirty = true;
								ROMMAPDirty = true;
							}
						} catch {
						}
					}
				}
			}
		}

		private void CopyExistingSR_Click(object sender, EventArgs e) {
		}
		//指定要素までコピーする
		private void CopySpecifiedRecord_Click(object sender, EventArgs e) {
			// Copies a source record or inclusive range over existing records starting at the
			// current row. The element count stays the same.
			string Idx = "";
			if(UtilClass.ShowInputDialog("コピー元の行番号指定",
						   "コピーする元のレコード番号を指定してください (16進表記で入力する場合は先頭に" + UtilClass.HexPrefix + "を付加)。\r\n" +
						   "範囲指定する場合は - で終了レコード番号を指定してください。\r\n\r\n" +
						   "例:1-10で1レコード目から10レコード目をコピー",
						   ref Idx, ImeMode.Disable) == DialogResult.OK) {
				try {
					int CopyStartIdx, CopyEndIdx;
					UtilClass.ParseRange(Idx, out CopyStartIdx, out CopyEndIdx);
					// A single index with no "-" yields an end of -1, meaning a one-record copy.
					if(CopyEndIdx == -1) {
						CopyEndIdx = CopyStartIdx;
					}
					int PastedIdx = DataPartGridView.CurrentCell.RowIndex;
					BinaryPosition bp_foremost = ds.GetBP(ROMTreeView.SelectedNode.Name);
					if(bp_foremost == null) {
						return;
					}
					if(CopyStartIdx < 0 || CopyStartIdx >= bp_foremost.ElementCount) {
						return;
					}
					if(CopyEndIdx < 0 || CopyEndIdx >= bp_foremost.ElementCount) {
						return;
					}
					// PastedIdx may equal ElementCount at this point, but the overflow check below
					// then rejects every copy.
					if(PastedIdx < 0 || PastedIdx > bp_foremost.ElementCount) {
						return;
					}
					int CopyCount = CopyEndIdx - CopyStartIdx + 1;
					if(CopyStartIdx > CopyEndIdx) {
						MessageBox.Show("コピー元開始行:" + UtilClass.HexPrefix + UtilClass.FormatHex(CopyStartIdx) + " がコピー元終了行:" + UtilClass.HexPrefix + UtilClass.FormatHex(CopyEndIdx) + " より後ろになっています。\r\n開始行は終了行より小さい数字を指定してください。", "入力チェック");
						return;
					}
					if(PastedIdx + CopyCount > bp_foremost.ElementCount) {
						WarningMessageBox.Show("コピー先終了行がレコード数の終端をオーバーしています。コピーを行いません", "入力チェック");
						return;
					}
					// Rejects the copy when the destination's first record or its last record
					// falls inside the source range. For example, source 2..4 pasted at 4 is
					// rejected because record 4 is in both ranges.
					if(CopyStartIdx <= PastedIdx && CopyStartIdx + CopyCount - 1 >= PastedIdx || (CopyStartIdx <= PastedIdx + CopyCount - 1 && CopyStartIdx + CopyCount - 1 >= PastedIdx + CopyCount - 1)) {
						WarningMessageBox.Show("コピー元とコピー先の領域が重なっています。コピーを行いません", "入力チェック");
						return;
					}
					// Copies of a single record skip the confirmation.
					if(CopyCount > 1) {
						int PasteEnd = PastedIdx + CopyCount - 1;
						if(MessageBox.Show("コピー元開始行:" + UtilClass.HexPrefix + UtilClass.FormatHex(CopyStartIdx) + " から" + 
										"コピー元終了行:" + UtilClass.HexPrefix + UtilClass.FormatHex(CopyEndIdx) + "までの " + CopyCount + "レコードを\r\n" + 
										"コピー先開始行:" + UtilClass.HexPrefix + UtilClass.FormatHex(PastedIdx) + " から" + 
										"コピー先終了行:" + UtilClass.HexPrefix + UtilClass.FormatHex(PasteEnd) + "までにコピーします。続行しますか?", "レコードコピー",
														MessageBoxButtons.YesNo) == DialogResult.No) {
							return;
						}
					}
					// Byte offsets are StartPos + index × ElementSize. For example, StartPos
					// 0x8000, ElementSize 4 and source 2..4 copy 12 bytes from 0x8008.
					ByteArrayList bar = SFCGENEditorGlobal.ROMAR.GetRangeAr2(bp_foremost.StartPos + CopyStartIdx * bp_foremost.ElementSize, bp_foremost.ElementSize * CopyCount);
					SFCGENEditorGlobal.ROMAR.ReplaceBytes(bp_foremost.StartPos + PastedIdx * bp_foremost.ElementSize, bar);
					// The editable grid cells are also copied row by row, so the display matches
					// the new bytes without a reload.
					for(int i = 0; i < CopyCount; i++) {
						for(int j = 0; j < this.DataPartGridView.Columns.Count; j++) {
							if(!this.DataPartGridView.Columns[j].ReadOnly) {
								DataPartGridView.Rows[PastedIdx + i].Cells[j].Value = this.DataPartGridView.Rows[CopyStartIdx + i].Cells[j].Value;
							}
						}
					}
					ROMDirty = true;
				} catch {
				}
			}
		}
		#endregion

		#region DataGridViewのイベント
		//入力の制限(未使用)
		private void DataPartGridView_KeyPress(object sender, KeyPressEventArgs e) {
		}

		private void DataPartGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
		}
		#endregion

		/// <summary>
		/// Reloads the target table from ROM bytes. Outside Lite mode it first clears
		/// auto-disassembly SR info and afterwards parses it again.
		/// </summary>
		private void ReloadTable_Click(object sender, System.EventArgs e) {
			DataDT dt = GetTargetTable() as DataDT;
			if(dt != null) {
				TableDefinition td = ds.GetTableDefinition(dt.TableName);
				// ディスアセンブル定義をクリアする
				if(!Lite) {
					ds.ClearAutoDisasmSRInfo(dt, td);
				}
				// ロード
				ds.LoadData(dt, td);
				// 付加情報をデータテーブルに反映する
				TreeViewEventArgs tv2;
				if(!Lite) {
					int tmpStartAddr = 0;
					ds.ParseSRAutoDisasmFullTable(dt, td, ref tmpStartAddr);
				}

				// Saves the node, clears the selection and the data source, then calls AfterSelect
				// directly with the saved node, so the grid is rebuilt as if the node had been
				// selected anew.
				tv2 = new TreeViewEventArgs(this.ROMTreeView.SelectedNode);
				this.ROMTreeView.SelectedNode = null;
				this.Bs1.DataSource = null;
				this.ROMTreeView_AfterSelect(sender, tv2);
			}
		}

		/// <summary>
		/// In the ROM index view, returns the data-set table named in the selected row. In the data
		/// table view, returns the table bound to Bs1. Otherwise returns null.
		/// </summary>
		private DataTable GetTargetTable() {
			int SelectedRow = -1;
			if(DataPartGridView.SelectedRows.Count > 0) {
				SelectedRow = DataPartGridView.SelectedRows[0].Index;
			} else if(DataPartGridView.SelectedCells.Count > 0) {
				SelectedRow = DataPartGridView.SelectedCells[0].RowIndex;
			}
			if(ShowingROMIndex()) {
				return ds.Tables[DataPartGridView.Rows[SelectedRow].Cells[ROMIndexDictionary.name].Value.ToString()];
			} else if(ShowingDataDT()) {
				return GetDataTableFromDataSource(Bs1);
			}
			return null;
		}

		private void RefreshROMBinaryInfoText() {
			ROMBinaryImage.DeselectAll();
		}

		/// <summary>
		/// Selects a span of text.Length characters from pos in ROMBinaryImage. If the position is
		/// out of range the exception is caught and the selection is cleared.
		/// </summary>
		private void SetSeletectedText(int pos, string text) {
			try {
				ROMBinaryImage.SelectionStart = pos;
				ROMBinaryImage.SelectionLength = text.Length;
			} catch {
				ROMBinaryImage.DeselectAll();
			}
		}
		//画像出力
		private void SaveImageAsBMP_Click(object sender, EventArgs e) {
			// Acts only while the picture box shows an image.
			if(this.pictureBox1.Image != null) {
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.Filter = "ビットマップ(*.bmp)|*.bmp|すべてのファイル(*.*)|*.*";
				if(sfd.ShowDialog() == DialogResult.OK) {
					try {
						// The BMP filter, index 1, saves MagnifiedImage. The other filter saves
						// the picture box image. Both are written in BMP format.
						if(sfd.FilterIndex == 1) {
							MagnifiedImage.Save(sfd.FileName, ImageFormat.Bmp);
						} else {
							Bitmap organizedImage = (Bitmap)this.pictureBox1.Image;
							organizedImage.Save(sfd.FileName, ImageFormat.Bmp);
						}
						NoticeMessageBox.Show("保存完了しました", "ビットマップ保存");
					} catch {
						ErrorMessageBox.Show("保存に失敗しました", "ビットマップ保存");
					}
				}
			}
		}
		//ディスアセンブルデータのファイル出力
		private void ExportDisasmToFile_Click(object sender, EventArgs e) {
		}

		#region HEXパターンによる検索
		private void SearchByPattern_Click(object sender, EventArgs e) {
			// Prepares the search form before it is shown. An open form is focused; otherwise it
			// is shown modeless and owned by this form.
			InitBinarySearchForm();

			if(Sbhp.Visible) {
				Sbhp.Focus();
			} else {
				Sbhp.Show(this);
			}
		}
		#endregion
	}
}
