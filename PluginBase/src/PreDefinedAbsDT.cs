/*
 * Defines a two-column lookup table of display text keyed by integer value.
 */
namespace PluginBase {
    using System.Data;

    public abstract class PreDefinedAbsDT : DataTable {
        protected PreDefinedAbsDT() {
        }
    }
    /// <summary>
    /// 事前定義用データテーブル
    /// </summary>
    public class PreDefinedDT : PreDefinedAbsDT {
        public PreDefinedDT() {
            this.Columns.Add("Disp", typeof(string));
            this.Columns.Add("Value", typeof(int));
            DataColumn[] keys = new DataColumn[] { this.Columns[1] };
            // Keying on Value makes the table reject a second row with the same Value.
            this.PrimaryKey = keys;
        }
    }
}
