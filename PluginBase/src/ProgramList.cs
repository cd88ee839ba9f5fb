/*
 * Holds analysed program lines as a bindable list of ProgramElem rows, each with an address, byte
 * values, source text, comment, m and x flag states before and after the line, jump status and
 * jump target. ProgramList adds a table name and a check that a jump target matches the address of
 * some row in the list. ProgramElem is a plain data holder whose properties read and write
 * protected fields with no checks.
 */
namespace PluginBase {
    using System.ComponentModel;

    /// <summary>
    /// BindingList raises list-change events on add, remove and item replacement, so a grid bound
    /// to it follows edits made through the list.
    /// </summary>
    public class ProgramList : BindingList<ProgramElem> {
        public string TableName = string.Empty;

        public ProgramList() {
        }
        /// <summary>
        /// Linear scan over all rows that returns true at the first row whose Addr equals jumpto,
        /// and false for an empty list or no match; for example, rows at 0x8000 and 0x8002 accept
        /// 0x8002 but reject 0x8001.
        /// </summary>
        public bool CheckJumpAddressValidity(int jumpto) {
            for (int i = 0;i < this.Count;i++) {
                if (this[i].Addr == jumpto) return true;
            }

            return false;
        }
    }

    /// <summary>
    /// 解析した位置情報等
    /// </summary>
    public class ProgramElem {
        /// <summary>
        /// A freshly constructed element has Addr and JumpTo at -1 and js at NotSimulate.
        /// </summary>
        protected int _Addr = -1;
        protected string _Vals = string.Empty;				// 表に表示する
        protected string _Source = string.Empty;				// 表に表示する
        protected string _Comment = string.Empty;				// 表に表示するコメント
        protected bool _m = false;										// m フラグ (demand 時 の定義分岐に使用,0:8bit 1:16bit)
        protected bool _x = false;										// x フラグ (demand 時 の定義分岐に使用,0:8bit 1:16bit)
        protected bool _post_m = false;								// この行の命令を実行した後の m フラグの状態
        protected bool _post_x = false;								// この行の命令を実行した後の x フラグの状態
        protected string _srcall = string.Empty;				// シミュレートで表示用(仮)
        protected bool _srundefined = false;							// 遡っても対応するフラグの情報が見つからない
        protected JumpStatus _js = JumpStatus.NotSimulate;  // 各種ジャンプ

        protected bool _longaddress = false;					// long アドレス指定
        protected int _JumpTo = -1;

        public int Addr {
            get {
                return _Addr;
            }
            set {
                _Addr = value;
            }
        }
        public string Vals {
            set {
                _Vals = value;
            }
            get {
                return _Vals;
            }
        }
        public string Source {
            set {
                _Source = value;
            }
            get {
                return _Source;
            }
        }
        public string Comment {
            set {
                _Comment = value;
            }
            get {
                return _Comment;
            }
        }
        public bool m {
            set {
                _m = value;
            }
            get {
                return _m;
            }
        }
        public bool x {
            set {
                _x = value;
            }
            get {
                return _x;
            }
        }
        // 保存予定のフラグ
        public bool post_m {
            set {
                _post_m = value;
            }
            get {
                return _post_m;
            }
        }
        // 保存予定のフラグ
        public bool post_x {
            set {
                _post_x = value;
            }
            get {
                return _post_x;
            }
        }		// 渡された値を保存

        public string srcall {
            set {
                _srcall = value;
            }
            get {
                return _srcall;
            }
        }
        public bool srundefined {
            set {
                _srundefined = value;
            }
            get {
                return _srundefined;
            }
        }		// 遡っても対応するフラグの情報が見つからない
        public JumpStatus js {
            set {
                _js = value;
            }
            get {
                return _js;
            }
        }
        public bool longaddress {
            set {
                _longaddress = value;
            }
            get {
                return _longaddress;
            }
        }
        /// <summary>
        /// JumpTo is not tied to Addr; CheckJumpAddressValidity on the owning list is the shown way
        /// to test that it names an existing row.
        /// </summary>
        public int JumpTo {
            set {
                _JumpTo = value;
            }
            get {
                return _JumpTo;
            }
        }
    }
}
