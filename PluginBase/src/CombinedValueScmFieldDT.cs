/*
 * Holds ScmElem position triplets (byte position, bit position, bit size) as integer rows so they
 * can be edited as a table and read back. SetScm copies a list into rows and ApplyScm rebuilds a
 * list from the current rows, so SetScm followed by ApplyScm returns the same triplets in the same
 * order.
 */
namespace PluginBase {
    using System.Collections.Generic;
    using System.Data;

    public class CombinedValueScmFieldDT : DataTable {
        public static readonly string bytepos = "bytepos";
        public static readonly string bitpos = "bitpos";
        public static readonly string bitsize = "bitsize";

        public CombinedValueScmFieldDT() {
            this.Columns.Add(bytepos, typeof(int));
            this.Columns.Add(bitpos, typeof(int));
            this.Columns.Add(bitsize, typeof(int));

            // New rows start at 0 in every column, so a row added without values still casts to
            // int in ApplyScm.
            this.Columns[bytepos].DefaultValue = 0;
            this.Columns[bitpos].DefaultValue = 0;
            this.Columns[bitsize].DefaultValue = 0;

        }

        /// <summary>
        /// データテーブルに位置指定情報リストをセットする
        /// </summary>
        public void SetScm(List<ScmElem> list) {
            // そこから位置解析開始
            for (int i = 0;i < list.Count;i++) {
                DataRow dr = this.NewRow();
                dr[bytepos] = list[i].bytepos;
                dr[bitpos] = list[i].bitpos;
                dr[bitsize] = list[i].bitsize;
                this.Rows.Add(dr);
            }
            // Marks the added rows as unchanged; rows are appended, not replaced, so calling
            // SetScm twice doubles them.
            this.AcceptChanges();
        }

        /// <summary>
        /// データテーブルに格納された位置指定情報リストを ScmElem に適用する
        /// </summary>
        public void ApplyScm(ref List<ScmElem> list) {
            // The caller's list is replaced by a new one rather than edited in place.
            list = new List<ScmElem>();
            for (int i = 0;i < this.Rows.Count;i++) {
                ScmElem tmp = new ScmElem();
                tmp.bytepos = (int)this.Rows[i][bytepos];
                tmp.bitpos = (int)this.Rows[i][bitpos];
                tmp.bitsize = (int)this.Rows[i][bitsize];
                list.Add(tmp);
            }
        }

    }
}
