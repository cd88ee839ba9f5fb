/*
 * Edits one data table definition in a dialog. SetData fills in the name, index type, hex start
 * address, element size and count. It also builds a field grid from td and tags each row with its
 * FieldDefinition. The additional-info button column and btnOK_Click both call ApplyFields, which
 * rebuilds td from the grid in row order and reuses the tagged objects. btnOK_Click checks
 * everything first, then updates td and the roe kept from SetData, and sets DialogResult to OK.
 * SetData must run before the dialog is shown, because every handler uses the fields it stores.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using PluginBase;

namespace SFCGENEditor
{
    /// <summary>
    /// データテーブル1つの定義 (名前、型、開始位置、要素サイズ・要素数、フィールド) を設定する
    /// </summary>
    public partial class DATAInforForm : Form
    {
        private ROMIndexElem roe;
        private TableDefinition td;
        private ROMDataSet ds;
        /// <summary>
        /// Holds the name at open. Keeping this name passes the duplicate-name check, and the
        /// overlap check is told to skip the definition under this name.
        /// </summary>
        private string OrgName;
        /// <summary>
        /// Maps each description to its field type, filled from ds. Grid type cells hold only the
        /// description string, and FieldTypeOf maps it back to a type.
        /// </summary>
        private DataTable FieldTypes = new DataTable();

        public DATAInforForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// roe と td は呼び出し元のオブジェクトをそのまま書き換える
        /// </summary>
        public void SetData(string name, ref ROMIndexElem roe, ref TableDefinition td, bool NoShowTree, bool EnableNoShowTree, ROMDataSet ds)
        {
            // The passed roe and td are kept here and edited later by ApplyFields and btnOK_Click;
            // the ref parameters themselves are never reassigned.
            this.roe = roe;
            this.td = td;
            this.ds = ds;
            OrgName = name;
            txtDataName.Text = name;
            chkShowTree.Checked = NoShowTree;
            chkShowTree.Enabled = EnableNoShowTree;

            DataTable types = new DataTable();
            types.Columns.Add("TypeDesc", typeof(string));
            types.Columns.Add("Type", typeof(object));
            ds.GetROMIndexTypeInDataDefinition(ref types);
            // Walks backwards so that RemoveAt does not shift rows that have not been visited yet.
            for (int i = types.Rows.Count - 1; i >= 0; i--)
                if (types.Rows[i][1] is ROMIndexType_Uncategorized) types.Rows.RemoveAt(i);
            cmbType.DisplayMember = "TypeDesc";
            cmbType.DataSource = types;
            // Selects the row whose type object has the same runtime class as roe.type. If several
            // match, the last one wins; with a null roe.type nothing is chosen here.
            for (int i = 0; i < types.Rows.Count; i++)
                if (roe.type != null && types.Rows[i][1].GetType() == roe.type.GetType()) cmbType.SelectedIndex = i;
            // Shown as six uppercase hex digits after the prefix, e.g. a start of 4660 is shown as
            // the prefix followed by 001234.
            txtStartAddr.Text = UtilClass.HexPrefix + roe.startpos.ToString("X6");
            // Unset values of 0 are shown as 1, so a new definition opens with a size and count of
            // 1.
            txtElementSize.Text = Math.Max(roe.elemsize, 1).ToString();
            txtElementCount.Text = Math.Max(roe.elemcount, 1).ToString();

            FieldTypes.Columns.Add("TypeDesc", typeof(string));
            FieldTypes.Columns.Add("Type", typeof(object));
            ds.GetROMFieldTypeInDataDefinition(ref FieldTypes);
            dgFields.AutoGenerateColumns = false;
            dgFields.Columns.Add("name", "名前");
            DataGridViewComboBoxColumn typecol = new DataGridViewComboBoxColumn();
            typecol.Name = "type";
            typecol.HeaderText = "型";
            typecol.Width = 120;
            // The combo column holds description strings only, in FieldTypes row order.
            foreach (DataRow dr in FieldTypes.Rows) typecol.Items.Add(dr[0]);
            dgFields.Columns.Add(typecol);
            dgFields.Columns.Add("bytepos", "バイト位置");
            dgFields.Columns.Add("bitpos", "ビット位置");
            dgFields.Columns.Add("bitsize", "ビット長");
            DataGridViewButtonColumn btn = new DataGridViewButtonColumn();
            btn.Name = "addinfo";
            btn.HeaderText = "";
            btn.Text = "追加情報";
            btn.UseColumnTextForButtonValue = true;
            dgFields.Columns.Add(btn);
            dgFields.CellContentClick += dgFields_CellContentClick;

            // Only a brand-new definition, with no fields and no name, gets the counter; an
            // existing definition keeps its stored fields as they are.
            if (td.Count == 0 && name == string.Empty)
            {
                // LoadDataSomeColumns は Num 列を使うので、新規テーブルにはカウンタを用意する
                FieldDefinition num = new FieldDefinition();
                num.Scm.name = "Num";
                num.Scm.type = ds.FieldTypeTable[DefinedFieldTypeDictionary.Counter];
                num.Scm.bytepos = -1;
                td.Add(num);
            }
            foreach (FieldDefinition fd in td)
            {
                int r = dgFields.Rows.Add(fd.Scm.name, fd.Scm.type == null ? null : fd.Scm.type.TypeDesc, fd.Scm.bytepos, fd.Scm.bitpos, fd.Scm.bitsize);
                // The tag lets ApplyFields update this same object instead of creating a new one.
                dgFields.Rows[r].Tag = fd;
            }
        }

        /// <summary>
        /// Returns the first FieldTypes entry whose description equals the text of desc. It returns
        /// null when desc is null or matches nothing, and btnOK_Click treats that as a missing
        /// type.
        /// </summary>
        private ROMFieldType FieldTypeOf(object desc)
        {
            foreach (DataRow dr in FieldTypes.Rows)
                if (desc != null && (string)dr[0] == desc.ToString()) return (ROMFieldType)dr[1];
            return null;
        }

        /// <summary>
        /// A null or blank cell counts as 0. Any other text goes through UtilClass.ParseInt, and
        /// nothing thrown there is caught here, so the callers handle it.
        /// </summary>
        private static int CellInt(DataGridViewRow row, string col)
        {
            object v = row.Cells[col].Value;
            return (v == null || v.ToString().Trim() == string.Empty) ? 0 : UtilClass.ParseInt(v.ToString().Trim());
        }

        /// <summary>
        /// 表の各行を td のフィールドに反映する (既存フィールドの表示設定と追加情報は引き継ぐ)
        /// </summary>
        private void ApplyFields()
        {
            // td is emptied first and refilled in grid order, so deleted rows drop out and
            // reordered rows take their new places.
            td.Clear();
            foreach (DataGridViewRow row in dgFields.Rows)
            {
                if (row.IsNewRow) continue;
                // Rows added in the grid have no tag yet; tagging the new object makes later calls
                // reuse it.
                FieldDefinition fd = row.Tag as FieldDefinition ?? new FieldDefinition();
                row.Tag = fd;
                fd.Scm.name = (row.Cells["name"].Value ?? "").ToString().Trim();
                fd.Scm.type = FieldTypeOf(row.Cells["type"].Value);
                fd.Scm.bytepos = CellInt(row, "bytepos");
                fd.Scm.bitpos = CellInt(row, "bitpos");
                fd.Scm.bitsize = CellInt(row, "bitsize");
                // Existing additional info is kept only when its runtime class matches what the
                // current type creates. After a change to a type with a different info class, the
                // old info is replaced by the fresh one.
                if (fd.Scm.type != null && fd.Scm.type.HasAdditionalInfo())
                {
                    AdditionalFieldInfo fresh = fd.Scm.type.CreateAdditionalFieldInfo();
                    if (fd.Scm.addinfo == null || fd.Scm.addinfo.GetType() != fresh.GetType())
                        fd.Scm.addinfo = fresh;
                    // ds and td are set on every pass, kept info included, so the info refers to
                    // the current dataset and this table.
                    fd.Scm.addinfo.ds = ds;
                    fd.Scm.addinfo.td = td;
                }
                td.Add(fd);
            }
        }

        private void dgFields_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only button cells in the additional-info column of a real row go on; a header click
            // has RowIndex -1.
            if (e.RowIndex < 0 || dgFields.Columns[e.ColumnIndex].Name != "addinfo" || dgFields.Rows[e.RowIndex].IsNewRow)
                return;
            // Commits the cell being edited so that ApplyFields sees its value.
            dgFields.EndEdit();
            try
            {
                // td and its start address are brought up to date before the info editor opens,
                // because the editor receives ds, td and the row index.
                ApplyFields();
                td.StartAddr = UtilClass.ParseHex(txtStartAddr.Text.Trim());
            }
            catch
            {
                ErrorMessageBox.Show("フィールドの値が正しくありません。", "入力エラー");
                return;
            }
            // ApplyFields has just tagged every real row, so the tag is set here.
            FieldDefinition fd = (FieldDefinition)dgFields.Rows[e.RowIndex].Tag;
            if (fd.Scm.type == null)
                return;
            // A null result leaves the field's info as it was.
            AdditionalFieldInfo info = fd.Scm.type.ChangeAdditionalFieldInfo(fd.Scm.addinfo, ds, td, e.RowIndex);
            if (info != null)
            {
                fd.Scm.addinfo = info;
                info.ds = ds;
                info.td = td;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits a pending cell edit so the checks below read it.
            dgFields.EndEdit();
            string name = txtDataName.Text.Trim();
            int start, size, count;
            try
            {
                start = UtilClass.ParseHex(txtStartAddr.Text.Trim());
                size = UtilClass.ParseInt(txtElementSize.Text.Trim());
                count = UtilClass.ParseInt(txtElementCount.Text.Trim());
            }
            catch
            {
                ErrorMessageBox.Show("開始位置(16進)、要素サイズ、要素数を正しく入力してください。", "入力エラー");
                return;
            }
            ROMIndexType type = (ROMIndexType)((DataRowView)cmbType.SelectedItem)[1];
            // Types limited to one entry force the count to 1, whatever was typed.
            if (type.LimitDataCountToOne)
                count = 1;
            // This is the inclusive last byte: start 0x1000, size 4 and count 3 give 0x1000 + 12 -
            // 1 = 0x100B.
            int end = start + size * count - 1;
            List<ROMIndexElem> drs;
            string msg = string.Empty;
            // The checks run in order and stop at the first failure. The end is checked against
            // ds.ar only when ar holds bytes, because && binds before || and an empty ar skips
            // that limit.
            if (name == string.Empty)
                msg = "名前を入力してください。";
            else if (name != OrgName && ds.ROMIndexTable.GetIndexByName(name) != null)
                msg = name + " は既に使われています。";
            else if (size < 1 || count < 1 || start < 0 || end >= ds.ar.Count && ds.ar.Count > 0)
                msg = "範囲が正しくありません。";
            else if (!ds.CheckDataDefinitionOverlapped(start, end, OrgName, out drs))
                msg = "他の定義と重なっています。";
            // Field rows are checked only when the table settings passed. A non-numeric position
            // stops the loop with its own message.
            if (msg == string.Empty)
            {
                List<string> names = new List<string>();
                foreach (DataGridViewRow row in dgFields.Rows)
                {
                    if (row.IsNewRow) continue;
                    string f = (row.Cells["name"].Value ?? "").ToString().Trim();
                    ROMFieldType ft = FieldTypeOf(row.Cells["type"].Value);
                    int bytepos, bitpos, bitsize;
                    try
                    {
                        bytepos = CellInt(row, "bytepos");
                        bitpos = CellInt(row, "bitpos");
                        bitsize = CellInt(row, "bitsize");
                    }
                    catch
                    {
                        msg = f + ": 位置が数値ではありません。";
                        break;
                    }
                    // Names must be non-empty and unique within the grid, and each row needs a
                    // known type.
                    if (f == string.Empty || names.Contains(f) || ft == null)
                        msg = "フィールド名が空か重複しているか、型がありません。";
                    else if (ft is RealFieldType && !(ft is ROMFieldType_Cuint || ft is ROMFieldType_Csint) && (bitsize < 1 || bitpos + bitsize > 24 || bytepos >= size))
                        msg = f + ": バイト位置・ビット長が要素に収まりません。";
                    if (msg != string.Empty) break;
                    names.Add(f);
                }
            }
            if (msg != string.Empty)
            {
                ErrorMessageBox.Show(msg, "入力エラー");
                return;
            }
            // Nothing has been written before this point; from here td and roe are updated
            // together.
            ApplyFields();
            roe.ChangeStartPos(start);
            roe.endpos = end;
            roe.elemsize = size;
            roe.elemcount = count;
            roe.type = type;
            // Runs only after the start, end, size, count and type are all in place.
            roe.UpdateLength();
            td.StartAddr = start;
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
