/*
 * Connects a ROM-specific editor to the host editor through ISFCEditorPlugin. The host calls Init
 * to swap in a DQ3SFCROMDataSet, then ParseROM to load the image and record where the graphic data
 * starts, then the node-change, drawing, validation and element-count hooks as the user works.
 * Image nodes are found through a map from node name to index table built in the constructor.
 * MoveToNode switches the host to image mode for them, and DecodeBitmap picks a decoder by node
 * text. A lazily created PaletteForm shows colours, and the paletteid list records which palette
 * rows the current view used, so that SavePalette can write edited colours back before any redraw
 * or node change.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data;
using System.IO;
using PluginBase;

namespace DQ3SFCPlugin
{
	/// <summary>
	/// Description of DQ3SFCPlugin.
	/// </summary>
	public class DQ3SFCPlugin : ISFCEditorPlugin
	{
		/// <summary>
		/// Editor-specific data set created in Init; every table read, validation and write in this
		/// class goes through it, so each host hook assumes Init has already run.
		/// </summary>
		private DQ3SFCROMDataSet ds;

		/// <summary>
		/// Caption shared by every error box this plugin shows.
		/// </summary>
		private static readonly string ErrorCaption = "DQ3SFCPlugin";

		/// <summary>
		/// 表示メニューへ追加するメニューコントロール
		/// </summary>
		private ToolStripMenuItem ViewPalette;
		/// <summary>
		/// 編集メニューへ追加するメニューコントロール
		/// </summary>
		private ToolStripMenuItem CharacterGraphicImport;

		#region 内部実装
		/// <summary>
		/// Stays null until PreparePaletteForm first needs it; UpdateColorPalette and SavePalette
		/// test for null, so both do nothing before the viewer has ever been opened.
		/// </summary>
		protected internal PaletteForm Paletteform;

		/// <summary>
		/// Static, so every instance of the plugin shares one host; the PluginHost setter also
		/// hands it to ROMDataSet.
		/// </summary>
		protected static ISFCEditorPluginHost _PluginHost;

		#endregion

		/// <summary>
		/// Only builds local menu items and lookup tables; the palette menu item is attached to the
		/// host's View menu later, in Init.
		/// </summary>
		public DQ3SFCPlugin()
		{
			InitCustomMenu();
			// イメージノード検出ルール
			InitImageNodeList();
			InitFontTableNodeList();
		}

		#region 画像ノードの追加
		/// <summary>
		/// イメージノードとＩｎｄｅｘテーブルノードを連想配列で管理する
		/// </summary>
		private void InitImageNodeList()
		{
			// Keys are tree node names tested in MoveToNode; each value is the table whose
			// BinaryPosition.ElementCount gives the number of images for that node. Dictionary.Add
			// throws on a repeated key, so each image node can be listed only once.
			ImageNodeTable.Add(DQ36TableNames.MonsterGraphicImage, DQ36TableNames.Monster);
			ImageNodeTable.Add(DQ36TableNames.SpriteGraphicImage, DQ36TableNames.SpriteGraphicIndex);
			ImageNodeTable.Add(DQ36TableNames.BG12GraphicImage, DQ36TableNames.BG12_Index);
			ImageNodeTable.Add(DQ36TableNames.CharacterGraphicImage, DQ36TableNames.CharacterGraphicInfo);
			ImageNodeTable.Add(DQ36TableNames.FontImage, DQ36TableNames.FontIndex);

			ImageNodeTable.Add(DQ36TableNames.FieldMapImage, DQ36TableNames.FieldMapIndex);
			ImageNodeTable.Add(DQ36TableNames.BattleFieldImage, DQ36TableNames.BattleFieldData);
			ImageNodeTable.Add(DQ36TableNames.SubMapImage, DQ36TableNames.SubMapData);
			ImageNodeTable.Add(DQ36TableNames.BG3Image, DQ36TableNames.BG3_Index);
			ImageNodeTable.Add(DQ36TableNames.MapParts1Image, DQ36TableNames.MapParts1);
			// The parts list is keyed to MapParts1Index, while the MapParts1 image node above
			// counts its images from the MapParts1 table.
			ImageNodeTable.Add(DQ36TableNames.MapParts1List, DQ36TableNames.MapParts1Index);

			ImageNodeTable.Add(DQ36TableNames.FieldMapPatternImage, DQ36TableNames.FieldParts);
			ImageNodeTable.Add(DQ36TableNames.MapParts2Image, DQ36TableNames.MapParts2);
		}

		/// <summary>
		/// Records the names of the one-byte and two-byte character map tables.
		/// </summary>
		private void InitFontTableNodeList()
		{
			FontTableNode.Add(DQ36TableNames.Character1BMap);
			FontTableNode.Add(DQ36TableNames.Character2BMap);
		}

		/// <summary>
		/// イメージノード名とIndexテーブルノード名の対応表
		/// </summary>
		private Dictionary<string, string> ImageNodeTable = new Dictionary<string, string>();
		/// <summary>
		/// Romを読みこむときに、、別処理を行うノードのリスト
		/// </summary>
		private List<string> FontTableNode = new List<string>();

		/// <summary>
		/// 色情報の更新を行う必要のあるパレット番号のリスト
		/// </summary>
		private List<int> paletteid = new List<int>();
		#endregion

		#region カスタムオブジェクトの追加
		private void InitCustomMenu()
		{
			// ViewPalette works as a toggle whose Checked state is flipped by hand at the end of
			// ViewPalette_Click, after the viewer has been shown or hidden.
			this.ViewPalette = new ToolStripMenuItem();
			this.ViewPalette.Name = "ViewPalette";
			this.ViewPalette.Text = "パレット情報表示(&P)";
			this.ViewPalette.Click += new EventHandler(ViewPalette_Click);

			// This item is not placed in any menu here; Edit_DropDownOpening appends it to the
			// Edit menu when the character graphic node is selected.
			this.CharacterGraphicImport = new ToolStripMenuItem();
			this.CharacterGraphicImport.Name = "CharacterGraphicImport";
			this.CharacterGraphicImport.Text = "キャラグラ差し替え(&C)";
			this.CharacterGraphicImport.Click += new EventHandler(this.OnClick_CharacterGraphicImport);
		}
		#endregion

		#region プロパティオーバーライド
		/// <summary>
		/// エディタ名を定義する 必ず定義されている必要があります　任意の名前を選んでください
		/// </summary>
		public string EditorName {
			// Fixed editor name reported to the host.
			get { return "DQ3SFCEditor"; }
		}
		/// <summary>
		/// エディタが対応しているROM名を定義する　これはROMメニューに表示されます　メニューを増やしたい場合はエディタをもっと作ってください
		/// </summary>
		public string TargetROM {
			get { return "DRAGONQUEST3"; }
		}
		/// <summary>
		/// このエディタのバージョン
		/// </summary>
		public string Version {
			get { return "1.00"; }
		}
		/// <summary>
		/// プラグインの説明
		/// </summary>
		public string Description {
			// No description text is supplied.
			get { return ""; }
		}
		/// <summary>
		/// Trの属性の有効化に使用できます。
		/// 指定する場合は、重複しない且つ単語単一の文字列で　英大文字　英小文字　数字　の組み合わせで指定してください
		/// </summary>
		public string Token {
			// Empty token.
			get { return ""; }
		}
		/// <summary>
		/// プラグインのアイコンです
		/// </summary>
		public System.Drawing.Icon PluginIcon
		{
			// No icon is supplied.
			get { return null; }
		}

		/// <summary>
		/// プラグインで使用できるホストのエクスポート機能
		/// </summary>
		public PluginBase.ISFCEditorPluginHost PluginHost
		{
			get
			{
				return DQ3SFCPlugin._PluginHost;
			}
			set
			{
				DQ3SFCPlugin._PluginHost = value;
				// Passing the same host to ROMDataSet lets base data-set code reach the host that
				// the plugin uses.
				PluginBase.ROMDataSet.PluginHost = value;
			}
		}
		#endregion

		#region 初期化
		/// <summary>
		/// 起動時
		/// </summary>
		/// <param name="rds"></param>
		public void Init(ref ROMDataSet rds)
		{
			// rds is passed by ref, so the host keeps this subclass from now on. The next lines
			// make the disassembler print BRK with a two-byte immediate argument and a fixed
			// description, and they add the palette item to the View menu.
			this.ds = new DQ3SFCROMDataSet(rds);
			// エディタ固有のクラス
			rds = this.ds;

			// BRK命令の解釈を置き換える
			SFCDisasm.ReplaceBRK(new Mnemonic65816() { Mnemonic = "BRK", ArgSize = 2, at = ArgType.immediateprocessaddress, Contents = "goto $00FFE6(メッセージ表示) " });

			// 表示メニューにメニューを追加する
			PluginHost.ViewMenu.DropDownItems.Add(this.ViewPalette);
		}

		/// <summary>
		/// パレットを表示させるチェックボックスのイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ViewPalette_Click(object sender, EventArgs e)
		{
			// Checked still holds the state from before this click: if it is set, the click turns
			// the viewer off; if not, the viewer is filled from the current selection and shown.
			if (this.ViewPalette.Checked) {
				if (this.Paletteform != null)
					this.Paletteform.Hide();
			} else {
				// データグリッドでパレット・パレットアクセス選択時、
				if (PluginHost.DataV.Enabled) {
					// With the Palette table selected, the row under the first selected cell fills
					// slot 0 and slots 1 to 7 get default colours; the cell lookup needs at least
					// one selected cell.
					if (PluginHost.ROMTreeV.SelectedNode.Text == DQ36TableNames.Palette) {
						int index = PluginHost.DataV.SelectedCells[0].RowIndex;
						this.PreparePaletteForm();
						this.Paletteform.SetPaletteColor(0, this.ds.GetOneRowInfo(DQ36TableNames.Palette, index));
						for (int i = 1; i < 8; i++)
							this.Paletteform.SetDefaultColor(i);
						this.Paletteform.Show();
					} else if (PluginHost.ROMTreeV.SelectedNode.Text == DQ36TableNames.PaletteAccess) {
						int index = PluginHost.DataV.SelectedCells[0].RowIndex;
						this.PreparePaletteForm();
						// パレットアクセスの各パレット番号から色情報を取得
						DataRow p_r = this.ds.GetOneRowInfo(DQ36TableNames.PaletteAccess, index);
						// Columns 1 to 8 of a PaletteAccess row hold palette numbers, and slot i
						// shows the Palette row named by column i+1; for example, if column 1
						// holds 5, slot 0 shows Palette row 5.
						for (int i = 0; i < 8; i++) {
							int pal_no = (int)p_r[i + 1];
							this.Paletteform.SetPaletteColor(i, this.ds.GetOneRowInfo(DQ36TableNames.Palette, pal_no));
						}
						this.Paletteform.Show();
					}
				} // イメージの色情報はビットマップのパレット情報から取得する
				else if (PluginHost.DrawnImageBitmap != null) {
					this.PreparePaletteForm();
					// The colour count comes from the drawn bitmap's palette and is capped at 128.
					// For example, a 16-colour bitmap copies 16 entries, and an 8-colour one
					// copies 8 and fills slots 8 to 127 with defaults.
					int maxColor = PluginHost.DrawnImageBitmap.Palette.Entries.Length;
					// インデックスカラーが256色の場合は128色までとする
					if (maxColor == 256) maxColor = 128;
					for (int i = 0; i < maxColor; i++)
						this.Paletteform.SetPaletteColor(i, PluginHost.DrawnImageBitmap.Palette.Entries[i]);
					
					// 8色の場合は128色まで不足している分をデフォルト値で埋める
					if (maxColor == 8) {
						for (int i = 8; i < 128; i++) this.Paletteform.SetDefaultColor(i);
					}

					this.Paletteform.Show();
				}
			}
			// The state is flipped after the work, so the next click takes the other branch.
			this.ViewPalette.Checked = !this.ViewPalette.Checked;
		}
		#endregion

		#region 各メソッドのオーバーライド
		/// <summary>
		/// ROM読み込みのタイミング
		/// </summary>
		/// <param name="NodeCount">ノード数を加算する基礎値を指定できる。</param>
		public void ParseROM(ref int NodeCount)
		{
			// ROM読み込みを先に行う
			this.ds.ReloadROMImage(ref NodeCount);

			// The ROM has been reloaded first, so the graphic region tables exist. Their start
			// positions go into DQ36BMP static fields for bitmap decoding; if a table has no
			// BinaryPosition, the previous value stays.
			BinaryPosition bp = this.ds.GetBP(DQ36TableNames.GraphicContents);
			if(bp!= null)
				DQ36BMP.GraphicStartAddress = bp.StartPos;

			BinaryPosition bp2 = this.ds.GetBP(DQ36TableNames.GraphicContents2);
			if(bp2!= null)
				DQ36BMP.GraphicStartAddress2 = bp2.StartPos;

		}

		/// <summary>
		/// ビットマップ描画処理の実装　イメージエディタは独自実装
		/// InitImageNodeListのメソッドで予め登録しておく
		/// </summary>
		public Bitmap DecodeBitmap()
		{
			// Stays null if the selected node's text matches none of the branches below; that null
			// is what gets returned.
			Bitmap image = null;
			try
			{
				// ビットマップ描画前にパレットを保存する。
				this.SavePalette(true);

				// Each decoder reports the palette numbers it used, and most branches copy them
				// into paletteid so SavePalette knows which Palette rows to write back.
				int[] palette;
				string selecting_node = PluginHost.ROMTreeV.SelectedNode.Text;
				// PicIndex is the image number chosen in the host.
				int index = PluginBase.UtilClass.ParseInt(PluginHost.PicIndex);
				ComboBox option = this.PluginHost.OptionComboBox;
				// hensuchi is read from the combo's selected text before any branch refills the
				// combo; if parsing fails, it stays 0.
				int hensuchi = 0;
				try{
					hensuchi = PluginBase.UtilClass.ParseInt(option.SelectedText);
				}catch{}

				// Cleared before every decode so it lists only the new image's palettes; the
				// character, parts-list and font branches leave it empty, so colour edits made
				// there are not written back.
				this.paletteid.Clear();
				string dummy = "";

				// キャラグラ
				if (selecting_node == DQ36TableNames.CharacterGraphicImage) {
					// The character graphic returns palettes that are not recorded; the combo is
					// emptied and disabled.
					image = this.ds.GetCharacterBitmap(index, out dummy, out palette);
					option.Text = string.Empty;
					option.Enabled = false;
				} // フィールドタイル
				else if (selecting_node == DQ36TableNames.MapParts1Image) {
					// Decodes with the value read before the combo is refilled with seven
					// time-zone entries and reset to index 0; later combo changes go through
					// SelectionChanged_OptionComboBox.
					image = this.ds.GetMapParts1Bitmap(index, hensuchi, out dummy, out palette);
					this.paletteid.AddRange(palette);
					option.Enabled = true;
					SetTimeZoneComboBox(option);
					option.SelectedIndex = 0;
					this.PluginHost.OptionTextBox.Text = dummy;
				} // フィールドアニメーションタイル
				else if (selecting_node == DQ36TableNames.MapParts2Image) {
					try{
						// This branch reads the typed combo text instead of the selection, and
						// clears the item list, so the value must be entered by hand.
						hensuchi = PluginBase.UtilClass.ParseInt(option.Text);
					}catch{
					}
					image = this.ds.GetMapParts2Bitmap(index, hensuchi, out dummy, out palette);
					this.paletteid.AddRange(palette);
					option.Enabled = true;
					option.Items.Clear();
					this.PluginHost.OptionTextBox.Text = dummy;
				} // フィールドマッププレビュー
				else if (selecting_node == DQ36TableNames.FieldMapPatternImage) {
					image = this.ds.GetFieldMapPatternBitmap(index, hensuchi, out dummy, out palette);
					this.paletteid.AddRange(palette);
					option.Enabled = true;
					SetTimeZoneComboBox(option);
					option.SelectedIndex = 0;
					this.PluginHost.OptionTextBox.Text = dummy;
				} // フィールドマップ
				else if (selecting_node == DQ36TableNames.FieldMapImage) {
					image = this.ds.GetFieldMapBitmap(index, hensuchi, out dummy, out palette);
					this.paletteid.AddRange(palette);
					option.Enabled = true;
					SetTimeZoneComboBox(option);
					option.SelectedIndex = 0;
					this.PluginHost.OptionTextBox.Text = dummy;
				} // 戦闘背景
				else if (selecting_node == DQ36TableNames.BattleFieldImage) {
					image = this.ds.GetBattleFieldBitmap(index, out dummy, out palette);
					this.paletteid.AddRange(palette);
					option.Text = string.Empty;
					option.Enabled = false;
					this.PluginHost.OptionTextBox.Text = dummy;
				}//　サブマップ
				else if (selecting_node == DQ36TableNames.SubMapImage) {
					// is_cave is true when hensuchi is below 4, and that includes the default of 0
					// after a failed parse.
					bool is_cave = hensuchi < 4;
					image = this.ds.GetSubMapBitmap(index, is_cave, out dummy, out palette);
					this.paletteid.AddRange(palette);
					option.Text = string.Empty;
					option.Enabled = false;
					this.PluginHost.OptionTextBox.Text = dummy;
				} // 背景1,2
				else if (selecting_node == DQ36TableNames.BG12GraphicImage) {
					// コンボお時間帯の値
					try {
						// Here a failed parse falls back to 1 rather than 0; the combo's enabled
						// state is left as MovedToNode set it.
						hensuchi = PluginBase.UtilClass.ParseInt(option.Text);
					} catch {
						hensuchi = 1;
					}

					image = this.ds.GetBG12Bitmap(index, hensuchi, out dummy, out palette);
					this.paletteid.AddRange(palette);
					this.PluginHost.OptionTextBox.Text = dummy;
				} // モンスター
				else if (selecting_node == DQ36TableNames.MonsterGraphicImage) {
					// nSprite goes in as -1 and the decoder reports the sprite count through the
					// ref, which SetSpriteCount turns into numbered combo entries before index 0
					// is selected.
					int nSprite = -1;
					image = this.ds.GetMonsterBitmap(index, out dummy, out palette, ref nSprite);
					this.paletteid.AddRange(palette);

					option.Enabled = true;
					SetSpriteCount(option, nSprite);
					option.SelectedIndex = 0;
					this.PluginHost.OptionTextBox.Text = dummy;
				} // スプライト
				else if (selecting_node == DQ36TableNames.SpriteGraphicImage) {
					int nSprite = -1;
					// Same flow as the monster branch, using the sprite decoder.
					image = this.ds.GetSpriteBitmap(index, out dummy, out palette, ref nSprite);
					this.paletteid.AddRange(palette);

					option.Enabled = true;
					SetSpriteCount(option, nSprite);
					option.SelectedIndex = 0;
					this.PluginHost.OptionTextBox.Text = dummy;
				} // 背景3
				else if (selecting_node == DQ36TableNames.BG3Image) {
					// コンボお時間帯の値
					try {
						// If parsing fails, hensuchi keeps the value read from the selected text,
						// which is 0 unless that parse succeeded.
						hensuchi = PluginBase.UtilClass.ParseInt(option.Text);
					} catch {}

					image = this.ds.GetBG3Bitmap(index, hensuchi, out dummy, out palette);
					this.paletteid.AddRange(palette);

					option.Enabled = true;
					option.Items.Clear();
					this.PluginHost.OptionTextBox.Text = dummy;
				} // パーツ展開(完全固定パレット)
				else if (selecting_node == DQ36TableNames.MapParts1List) {
					try {
						// A failed parse sets 7 and writes it back into the combo text, so the
						// next draw parses successfully.
						hensuchi = PluginBase.UtilClass.ParseInt(option.Text);
					} catch {
						hensuchi = 7;
						option.Text = hensuchi.ToString();
					}

					// This decoder returns no palette numbers, so paletteid stays empty.
					image = this.ds.GetMapParts1ListBitmap(index, hensuchi, out dummy);

					option.Enabled = true;
					this.PluginHost.OptionTextBox.Text = dummy;
				} // 固定色ビットマップの表示
				else if (selecting_node == DQ36TableNames.FontImage) {
					// The font bitmap is drawn in fixed colours, and the combo is disabled.
					image = this.ds.GetFontBitmap(index, out dummy);

					option.Enabled = false;
				}

				// With the viewer on, up to 128 colours of the decoded image are copied into it.
				// ColorChanged is then reset so that loading these colours is not taken as an edit
				// to save.
				if (this.ViewPalette.Checked) {
					this.PreparePaletteForm();
					int maxColor = image.Palette.Entries.Length;
					// インデックスカラーが256色の場合は128色までとする
					if (maxColor == 256) maxColor = 128;

					this.Paletteform.SetMaxColor(maxColor);
			
					for (int i = 0; i < maxColor; i++)
						this.Paletteform.SetPaletteColor(i, image.Palette.Entries[i]);

					this.Paletteform.fDataShown = true;
					this.Paletteform.ColorChanged = false;
					this.Paletteform.Show();
				}

			} catch (TableNotExistException p_ex) {
				// Each exception is shown in a message box and not rethrown, and image is returned
				// as far as it was assigned, possibly null.
				PluginBase.ExceptionInfoMessageBox.Show(p_ex.Message, p_ex.StackTrace, ErrorCaption);
			} catch (IndexOutOfRangeException i_ex) {
				PluginBase.ExceptionInfoMessageBox.Show(i_ex.Message, i_ex.StackTrace, ErrorCaption);
			} catch (Exception ex) {
				PluginBase.ExceptionInfoMessageBox.Show(ex.Message, ex.StackTrace, ErrorCaption);
			}

			return image;
		}

		/// <summary>
		/// Runs before the tree selection leaves a node, so pending colour edits are offered for
		/// saving; it always lets the move go ahead.
		/// </summary>
		public bool MovingToNode(TreeNode node)
		{
			// ビットマップ描画前にパレットを保存する。
			this.SavePalette(true);
			return true;
		}

		/// <summary>
		/// 検出されたイメージノードのときに描画処理を行うようにする
		/// </summary>
		public bool MoveToNode(TreeNode node)
		{
			// Only nodes registered in ImageNodeTable are claimed. The image count comes from the
			// paired index table, or -1 when that table has no BinaryPosition.
			if (this.ImageNodeTable.ContainsKey(node.Name)) {
				BinaryPosition bp = this.ds.GetBP(this.ImageNodeTable[node.Name]);
				int count = -1;
				if (bp != null)
					count = bp.ElementCount;

				PluginHost.SwitchToImageMode(count);
				return true;
			}
			return false;
		}
		/// <summary>
		/// ノードが移動した後に使用するイベント
		/// </summary>
		public bool MovedToNode(TreeNode node)
		{
			// Every node change empties and disables the option combo; of the nodes handled here,
			// only BG12GraphicImage re-enables it, and only when its BinaryPosition exists.
			this.ClearAndDisableOptionComboBox(this.PluginHost.OptionComboBox);

			BinaryPosition bp = this.ds.GetBP(node.Name);
			// With the viewer on, it stays visible only for the Palette and PaletteAccess tables
			// and is hidden for every other node.
			if (this.ViewPalette.Checked) {
				// パレットの編集が可能になったならパレットビューアを開く
				if (node.Name == DQ36TableNames.Palette || node.Name == DQ36TableNames.PaletteAccess) {
					this.PreparePaletteForm();
					if (!this.Paletteform.Visible)
						this.Paletteform.Show();
					this.Paletteform.fDataShown = true;
				} else { // パレットの編集が不可能になったならパレットビューアを隠す
					this.PreparePaletteForm();
					this.Paletteform.Hide();
				}
			}
			// ビットマップの切り替えコンボボックの使用の可不可
			if (bp != null) {
				if (node.Name == DQ36TableNames.BG12GraphicImage)
					PluginHost.OptionComboBox.Enabled = true;
			}

			return true;
		}

		/// <summary>
		/// セルの編集時に固定長文字テーブルの文字数よりも大きい文字列を禁止する
		/// </summary>
		public bool CellValidating_DataV(PluginBase.DataDT dt, int rowindex, ref DataGridViewCellValidatingEventArgs e)
		{
			// Claims only variable-length string tables, returning true for them and false
			// otherwise, and validates only edits in column 2. Each failed check sets e.Cancel
			// independently, so one edit can produce two messages.
			if (dt is VLenStringDT) {
				if(this.PluginHost.DataV.CurrentCell.ColumnIndex != 2)
					return true;
				if (dt is StaticStrDataDT) {
					if (!this.ds.CheckStaticStringLengthChange(rowindex, e.FormattedValue.ToString())) {
						PluginBase.ErrorMessageBox.Show("固定文字列を拡張できる空きサイズがありません", ErrorCaption);
						e.Cancel = true;
					} 
					// Row 35 of the static string table is exempt from the character check, though
					// its length check still applies.
					if (rowindex != 35) {
						string error = ds.CheckStaticStringInput(e.FormattedValue.ToString());
						if (error != string.Empty) {
							PluginBase.ErrorMessageBox.Show("固定文字列として使用できない文字 \"" + error + "\" を入力しています", ErrorCaption);
							e.Cancel = true;
						}
					}
				} else if (dt is StaticStr2BytesDataDT) {
					if (!this.ds.CheckStaticStringLengthChange(rowindex, e.FormattedValue.ToString())) {
						PluginBase.ErrorMessageBox.Show("固定文字列(2バイト)を拡張できる空きサイズがありません", ErrorCaption);
						e.Cancel = true;
					}
					string error = ds.CheckStaticString2BytesInput(e.FormattedValue.ToString());
					if (error != string.Empty) {
						PluginBase.ErrorMessageBox.Show("固定文字列(2バイト)として使用できない文字 \"" + error + "\" を入力しています", ErrorCaption);
						e.Cancel = true;
					}
				} else if(dt is BattleMsgDataDT){
					if (!this.ds.CheckBattleMsgLengthChange(rowindex, e.FormattedValue.ToString())) {
						PluginBase.ErrorMessageBox.Show("戦闘メッセージを拡張できる空きサイズがありません", ErrorCaption);
						e.Cancel = true;
					}
					string error = ds.CheckBattleMsgInput(e.FormattedValue.ToString());
					if (error != string.Empty) {
						PluginBase.ErrorMessageBox.Show("戦闘メッセージとして使用できない文字 \"" + error + "\" を入力しています", ErrorCaption);
						e.Cancel = true;
					}
				} else if (dt is MsgDataDT) {
					if (!this.ds.CheckMsgLengthChange(rowindex, e.FormattedValue.ToString())) {
						PluginBase.ErrorMessageBox.Show("メッセージを拡張できる空きサイズがありません", ErrorCaption);
						e.Cancel = true;
					}
					string error = ds.CheckMsgInput(e.FormattedValue.ToString());
					if (error != string.Empty) {
						PluginBase.ErrorMessageBox.Show("メッセージとして使用できない文字 \"" + error + "\" を入力しています", ErrorCaption);
						e.Cancel = true;
					}

				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// 可変長テーブルの書き込みオプション完了後に
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="index"></param>
		public void UpdateData(PluginBase.DataDT dt, int index)
		{
			// Forwards the finished write of row index in dt to the data set.
			this.ds.UpdateData(dt, index);
		}

		/// <summary>
		/// 文字テーブルなどの書き換えとは独立したオプション完了後に
		/// </summary>
		/// <param name="TableName"></param>
		public void UpdateInfo(string TableName)
		{
			// Lets the data set refresh whatever else depends on the named table.
			this.ds.UpdateRestInfo(TableName);
		}

		/// <summary>
		/// 選択された項目が変わるときに自動で呼び出す
		/// </summary>
		public bool SelectionChanged_DataV(PluginBase.DataDT dt, int index)
		{
			// 可変長テーブル選択時にイメージ上部のオプションに残り容量と残りレコード数をだす。
			if (dt is VLenStringDT) {
				// Without a BinaryPosition, both status fields are blanked; the code assumes the
				// status strip has at least four items.
				PluginBase.BinaryPosition bp = this.ds.GetBP(dt.TableName);
				if (bp == null) {
					PluginHost.OptionStatusStrip.Items[2].Text = "";
					PluginHost.OptionStatusStrip.Items[3].Text = "";
					return true;
				}
				VLenStringDT vdt = dt as VLenStringDT;

				// Remaining bytes are the region end minus the last used address, and remaining
				// records are the capacity minus the records in use; for example, EndPos 0x1000
				// and LastAddr 0x0F00 leave 256 bytes.
				int restSize = bp.EndPos - vdt.LastAddr;

				int restCount = bp.ElementCount - vdt.RealCount;
				PluginHost.OptionStatusStrip.Items[2].Text = "";
				PluginHost.OptionStatusStrip.Items[3].Text = "残り容量:" + restSize.ToString()
					+ " 残りレコード数:" + restCount.ToString();

				return true;
			} // データテーブルとして認識されたノードはパレット情報を更新する
			else if (dt != null) {
				// Palette tracking needs a table with a BinaryPosition, a valid row, and a table
				// other than the ROM index.
				if (this.ds.GetBP(dt.TableName) != null && index >= 0
				   && dt.TableName != ROMDataSet.ROMIndex)
				{
					if (dt.TableName == DQ36TableNames.Palette) {
						this.PreparePaletteForm();
						// A single Palette row is 16 colours, and paletteid is set to that row so
						// an edit writes back to it.
						this.Paletteform.SetMaxColor(16);
						this.Paletteform.SetPaletteColor(0, dt.Rows[index]);
						this.paletteid.Clear();
						this.paletteid.Add(index);
					} else if (dt.TableName == DQ36TableNames.PaletteAccess) {
						this.PreparePaletteForm();
						// PaletteAccess shows 8 palettes of 16 colours. Every referenced number
						// goes into paletteid, but a slot is only filled when the number is within
						// the Palette table's element count.
						this.Paletteform.SetMaxColor(128);
						DataRow rt = this.ds.GetOneRowInfo(DQ36TableNames.PaletteAccess, index);
						this.paletteid.Clear();
						for (int i = 0; i < 8; i++) {
							int pnum = (int)rt[i + 1];
							this.paletteid.Add(pnum);
							PluginBase.BinaryPosition bp = this.ds.GetBP(DQ36TableNames.Palette);
							if (pnum >= 0 && pnum < bp.ElementCount)
								this.Paletteform.SetPaletteColor(i, this.ds.GetOneRowInfo(DQ36TableNames.Palette, pnum));
						}
					}
				}
			}
			// Returns true only for the variable-length string case above.
			return false;
		}
		#endregion

		#region カスタムオブジェクトに対応させるイベント

		private void OnClick_CharacterGraphicImport(object sender, EventArgs e)
		{
			// Loads a user bitmap, checks its format and size, then hands it to
			// ImportCharacterGraphicForm as a modal dialog.
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter = "ビットマップファイル(*.bmp)|*.bmp";
			openFileDialog1.Multiselect = false;
			if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				Bitmap img = null;
				try {
					// The file is read into memory, so it is not kept open while the bitmap is in use.
					img = (Bitmap)Bitmap.FromStream(new MemoryStream(File.ReadAllBytes(openFileDialog1.FileName)));
					// Only 16-colour and 256-colour indexed bitmaps are accepted.
					if (img.PixelFormat != PixelFormat.Format4bppIndexed
							&& img.PixelFormat != PixelFormat.Format8bppIndexed) {
						MessageBox.Show("16色ビットマップまたは256色ビットマップのみ対応しています。");
						return;
					}
					// Width must be exactly 128 pixels, as the message says 16 pixels times 8
					// patterns, and height at least 24.
					if ((img.Width != 128)
						|| (img.Height < 24)) {
						MessageBox.Show("ビットマップのサイズは幅128ピクセル(16ピクセル x 8パターン分、固定) 高さ24ピクセル以上のみ対応しています。\r\n" + openFileDialog1.FileName + "\r\n幅:" + img.Width.ToString() + " 高さ:" + img.Height.ToString());
						return;
					}
					ImportCharacterGraphicForm form = new ImportCharacterGraphicForm();
					// The form needs the data set before CheckBMPValidity runs; on failure, its
					// errcause text explains the rejection.
					form.ds = this.ds;
					if (!form.CheckBMPValidity(img)) {
						MessageBox.Show("このビットマップは使用できません。\r\n\r\n理由\r\n" + form.errcause);
						return;
					}
					form.InitData(img);
					form.ShowDialog();
				} catch (Exception) {
					MessageBox.Show("ビットマップファイルの読み込みに失敗しました。");
				}
			}
		}

		/// <summary>
		/// オプションのコンボボックスの選択変更時
		/// </summary>
		public Bitmap SelectionChanged_OptionComboBox(Bitmap CurrentBitmap)
		{
			// 1.コンボボックス変更前に、現在のモードを確認して、パレットを保存する。
			this.SavePalette(true);

			// Pending colour edits are offered for saving first. An 8bpp image is recoloured in
			// place, with the combo index picking one of the seven time-zone palettes, while
			// monster and sprite images are redecoded with the combo index as the sprite number.
			// paletteid is not updated here, and any other image is returned unchanged.
			Bitmap img = CurrentBitmap;
			// 2.コンボボックスを変更したときのビットマップを描画する。
			if (img.PixelFormat == PixelFormat.Format8bppIndexed) {
				this.ds.ReplaceFieldMapPalette(ref img, this.PluginHost.OptionComboBox.SelectedIndex);
			} else if (PluginHost.ROMTreeV.SelectedNode.Name == DQ36TableNames.MonsterGraphicImage
			           || PluginHost.ROMTreeV.SelectedNode.Name == DQ36TableNames.SpriteGraphicImage) {
				int index = PluginBase.UtilClass.ParseInt(PluginHost.PicIndex);
				string msg = "";
				int[] palette = null;
				int nSprite = PluginHost.OptionComboBox.SelectedIndex;
				if (PluginHost.ROMTreeV.SelectedNode.Name == DQ36TableNames.MonsterGraphicImage)
					img = this.ds.GetMonsterBitmap(index, out msg, out palette, ref nSprite);
				else if (PluginHost.ROMTreeV.SelectedNode.Name == DQ36TableNames.SpriteGraphicImage)
					img = this.ds.GetSpriteBitmap(index, out msg, out palette, ref nSprite);
				PluginHost.OptionTextBox.Text = msg;
			}
			return img;
		}
		#endregion

		#region 要素数の変更
		/// <summary>
		/// 要素数の追加
		/// 固定文字列は16個、それ以外は8個増やす
		/// </summary>
		/// <param name="dt"></param>
		public bool ChangeElementSize(PluginBase.DataDT dt, int count)
		{
			// The two-byte static string table is refused outright, and false is returned.
			if (dt.TableName == DQ36TableNames.StaticString2Bytes) {
				MessageBox.Show("固定文字列(2バイト)の要素数変更は対応していません");
				return false;
			}

			if (dt.TableName == DQ36TableNames.StaticString
				||dt.TableName == DQ36TableNames.StaticString2Bytes
				||dt.TableName == DQ36TableNames.BattleMsg
				|| dt.TableName == DQ36TableNames.Msg)
			{
				// Static strings grow by 16 records; battle messages and messages grow by 8.
				int staticStringAddCount = 8;
				string msg = "";

				if (dt.TableName == DQ36TableNames.StaticString || dt.TableName == DQ36TableNames.StaticString2Bytes) {
					msg = "レコード数を16個増やします。よろしいですか?";
					staticStringAddCount = 16;
				} else {
					msg = "レコード数を8個増やします。よろしいですか?";
				}

				if (MessageBox.Show(msg, "要素数の追加", MessageBoxButtons.YesNo) == DialogResult.Yes) {

					string t = "";
					// t holds one "[AC]" per new record. Passing it as a replacement for row 0
					// tests whether the space is free, and the count check tests whether the
					// records are free; both must pass before the empty records are added and the
					// ROM is marked dirty.
					for (int i = 0; i < staticStringAddCount; i++) t += "[AC]";
					if (dt.TableName == DQ36TableNames.StaticString) {
						if (this.ds.CheckStaticStringLengthChange(0, t)
							&& this.ds.CheckStaticStringCount(staticStringAddCount)) {
							this.ds.AddEmptyStaticString(staticStringAddCount);
							PluginHost.SetROMDirty();
							return true;
						}
					} else if (dt.TableName == DQ36TableNames.BattleMsg) {
						if (this.ds.CheckBattleMsgLengthChange(0, t) 
						    && ds.CheckBattleMsgCount(staticStringAddCount)) {
							ds.AddEmptyBattleMsg(staticStringAddCount);
							PluginHost.SetROMDirty();
							return true;
						}
					} else {
						if (this.ds.CheckMsgLengthChange(0, t) && ds.CheckMsgCount(staticStringAddCount)) {
							ds.AddEmptyMsg(staticStringAddCount);
							PluginHost.SetROMDirty();
							return true;
						}
					}
					// Reached when either check failed after the user chose Yes; these tables
					// still return true whether the user confirmed or not.
					PluginBase.ErrorMessageBox.Show("空き領域が足りません", ErrorCaption);
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// 要素数の挿入は不対応
		/// </summary>
		public bool InsertElementSize(PluginBase.DataDT dt, int count)
		{
			// Inserting is refused for the four variable-length tables, with true returned as
			// handled; false is returned for every other table.
			if (dt.TableName == DQ36TableNames.StaticString
				|| dt.TableName == DQ36TableNames.BattleMsg
				|| dt.TableName == DQ36TableNames.Msg
				|| dt.TableName == DQ36TableNames.MenuString) {
				PluginBase.ErrorMessageBox.Show("可変長レコードサイズのデータには挿入できません", ErrorCaption);
				return true;
			}
			return false;
		}

		/// <summary>
		/// 要素数の削除は不対応
		/// </summary>
		public bool RemoveElementSize(PluginBase.DataDT dt, int count)
		{
			// Same rule as InsertElementSize, applied to removal.
			if (dt.TableName == DQ36TableNames.StaticString
				|| dt.TableName == DQ36TableNames.BattleMsg
				|| dt.TableName == DQ36TableNames.Msg
				|| dt.TableName == DQ36TableNames.MenuString) {
				PluginBase.ErrorMessageBox.Show("可変長レコードサイズのデータからは削除できません", ErrorCaption);
				return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// XML reading is not handled here and always returns false.
		/// </summary>
		public bool ReadXml(string FileName)
		{
			return false;
		}

		/// <summary>
		/// XML writing is not handled here and always returns false.
		/// </summary>
		public bool WriteXml(string FileName)
		{
			return false;
		}

		/// <summary>
		/// 編集メニューを開くとき、キャラグラ選択中ならキャラグラ差し替えメニューを追加する
		/// </summary>
		public void Edit_DropDownOpening(ToolStripMenuItem EditMenu, object sender, EventArgs e)
		{
			// While the character graphic node is selected, opening the menu makes the last
			// existing item visible and appends the import item.
			if (PluginHost.ROMTreeV.SelectedNode.Text == DQ36TableNames.CharacterGraphicImage) {
				EditMenu.DropDownItems[EditMenu.DropDownItems.Count - 1].Visible = true;
				EditMenu.DropDownItems.Add(this.CharacterGraphicImport);
			}
		}

		#region オプションコンボボックス内部メソッド

		private void ClearAndDisableOptionComboBox(System.Windows.Forms.ComboBox opcb)
		{
			// Clears the items, the selected text and the enabled state together, so no value from
			// the previous node carries over.
			opcb.Items.Clear();
			opcb.SelectedText = string.Empty;
			opcb.Enabled = false;
		}

		private void SetSpriteCount(System.Windows.Forms.ComboBox opcb, int nSprite)
		{
			opcb.Items.Clear();
			// Entries are numbered from 1, so combo index i stands for sprite i+1; a count of 0 or
			// less leaves the list empty.
			for (int i = 1; i <= nSprite; i++) {
				opcb.Items.Add(i.ToString() + "枚目");
			}
		}

		private void SetTimeZoneComboBox(System.Windows.Forms.ComboBox opcb)
		{
			// Seven entries whose index, 0 to 6, is what SelectionChanged_OptionComboBox passes to
			// ReplaceFieldMapPalette.
			opcb.Items.Clear();
			opcb.Items.Add("時間帯1");
			opcb.Items.Add("時間帯2");
			opcb.Items.Add("時間帯3");
			opcb.Items.Add("時間帯4");
			opcb.Items.Add("時間帯5");
			opcb.Items.Add("時間帯6");
			opcb.Items.Add("時間帯7");
		}
		#endregion

		#region 色情報表示フォームに関するメソッド
		private void PreparePaletteForm()
		{
			// Created once and reused; it is owned by the host's main form and keeps a back
			// reference to this plugin.
			if (this.Paletteform == null) {
				this.Paletteform = new PaletteForm();
				this.Paletteform.Owner = PluginHost.BaseForm;
				this.Paletteform.Host = PluginHost;
				this.Paletteform.parentPlugin = this;
				this.Paletteform.fDataShown = true;
			}
		}

		/// <summary>
		/// パレットフォームの色で表示中のビットマップのパレットを更新して再描画する
		/// </summary>
		protected internal void UpdateColorPalette()
		{
			// 4bpp images take 16 colours and 8bpp images take 128 from the form; any other format
			// copies nothing but is still redrawn. Bitmap.Palette hands out a copy, so the edited
			// copy has to be assigned back before redrawing.
			Bitmap img = PluginHost.DrawnImageBitmap;
			if (this.Paletteform != null && img != null) {
				ColorPalette pal = img.Palette;
				int maxcolor = 0;
				if (img.PixelFormat == PixelFormat.Format4bppIndexed) {
					maxcolor = 0x10;
				} else if (img.PixelFormat == PixelFormat.Format8bppIndexed) {
					maxcolor = 0x80;
				}
				for (int i = 0; i < maxcolor; i++)
					pal.Entries[i] = this.Paletteform.GetPaletteColor(i);
				img.Palette = pal;
				PluginHost.RedrawImage(img);
			}
		}

		protected internal void SavePalette(bool showmsg)
		{
			// Acts only after a colour edit. With showmsg, answering No discards the edits, and in
			// every case the flag is reset so the same edits are not offered again.
			if (this.Paletteform != null && this.Paletteform.ColorChanged) {
				bool result = true;

				if (showmsg) {
					if (MessageBox.Show("パレットの色が変更されています。変更を反映しますか？", "パレットの変更",
					                    MessageBoxButtons.YesNo) != DialogResult.Yes) {
						result = false;
					}
				}

				if (result) {
					// Form slot i is paired with paletteid[i]; entries holding palette number 0
					// are never written back.
					for(int i = 0; i < this.paletteid.Count;i++){
						DataRow dr = GetPaletteOneRow(paletteid[i]);
						if (paletteid[i] != 0) {
							// パレット色情報フォームのパレットテーブルの中身を更新する
							this.Paletteform.UpdateDataRow(i, ref dr);
							ds.UpdateData(dr, paletteid[i]);
							PluginHost.SetROMDirty();
						}
					}
				}
				this.Paletteform.ColorChanged = false;
			}
		}

		protected internal void HidePaletteWindow()
		{
			this.ViewPalette.Checked = false;
		}

		/// <summary>
		/// While the Palette node is selected, the row comes from the grid's bound table so the
		/// grid shows the change; this requires the grid's DataSource to be a BindingSource over a
		/// DataTable. Otherwise the row is read from the data set.
		/// </summary>
		private DataRow GetPaletteOneRow(int index)
		{
			// パレットを選択して単一のビットマップを表示しているならこちらを選択する
			if (PluginHost.ROMTreeV.SelectedNode == null)
				return ds.GetOneRowInfo(DQ36TableNames.Palette, index);
			if (PluginHost.ROMTreeV.SelectedNode.Name != DQ36TableNames.Palette) {
				return ds.GetOneRowInfo(DQ36TableNames.Palette, index);
			} 
			
			return ((DataTable)((BindingSource)PluginHost.DataV.DataSource).DataSource).Rows[index];
		}

		#endregion

		#region ＲｏＭマップ入出力システムメソッド
		public bool ReadRomMapXML(string FilePath,
		                          ref PluginBase.ROMTreeDataNode XMLDataNodeTop,
		                          ref TreeNode RealProgramNodeTop,
		                          ref List<TreeNode> UserDefinedProgramNodeList)
		{
			// The reader fills the passed tree nodes and program node list through the references
			// it is given; the result is true only when ReadXMLFile succeeds.
			DQ36RomMapXMLReader reader = new DQ36RomMapXMLReader();
			reader.ds = ds;
			reader.XMLDataNodeTop = XMLDataNodeTop;
			reader.RealProgramNodeTop = RealProgramNodeTop;
			reader.ProgramNodeList = UserDefinedProgramNodeList;

			if (reader.ReadXMLFile(FilePath))
				return true;

			return false;
		}

		public void SaveRomMapXML(string FilePath, PluginBase.ROMTreeDataNode XMLDataNodeTop, TreeNode RealProgramNodeTop)
		{
			// Writes the data tree and program tree to the given path using the same data set.
			DQ36RomMapXMLWriter writer = new DQ36RomMapXMLWriter();
			writer.ds = ds;
			writer.XMLDataNodeTop = XMLDataNodeTop;
			writer.RealProgramNodeTop = RealProgramNodeTop;
			writer.WriteXMLFile(FilePath);
		}
		#endregion

		public void RefreshPDTables(List<PreDefinedDT> pdts)
		{
			// Each predefined table named as a small or big font diff table replaces the font
			// table of the matching one-byte or two-byte character table.
			for (int i = 0; i < pdts.Count; i++) {
				if (pdts[i].TableName == DQ36TableNames.SmallFontDiffTable)
					ds.c1bdt.ReplaceFontTable(pdts[i]);
				if (pdts[i].TableName == DQ36TableNames.BigFontDiffTable)
					ds.c2bdt.ReplaceFontTable(pdts[i]);
			}
		}
	}
}
