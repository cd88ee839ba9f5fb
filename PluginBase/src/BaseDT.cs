/*
 * DataTable base class carrying a public starting address, default zero.
 */
namespace PluginBase {
    using System.Data;

    public abstract class BaseDT : DataTable {
        public int StartAddr = 0;
        protected BaseDT() {
        }
    }
}
