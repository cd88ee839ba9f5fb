namespace PluginBase {
    /// <summary>
    /// 値を確認するためのデータテーブル
    /// </summary>
    public class DataDT : BaseDT {
        /// <summary>
        /// Table used to view values. It has no columns of its own.
        /// </summary>
        public DataDT() {
        }
    }
}
