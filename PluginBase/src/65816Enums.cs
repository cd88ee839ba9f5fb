namespace PluginBase
{
	/// <summary>
	/// 命令の引数の種類。None は引数なし (NOP, RTS, CLC など) で、疑似コードに何も出さない。
	/// </summary>
	public enum ArgType
	{
		None = 0,
		A, X, Y, S, D, DB, PB, P, Zero, Const,
		Addr, Addr_X, Addr_Y, Long, Long_X,
		DP, DP_X, DP_Y, DP_R,
		IndAddr, IndAddr_X, IndAddr_Y,
		IndDP, IndDP_X, IndDP_Y, IndLong, IndLong_Y,
		StackR, StackR_Y,
		/// <summary>プラグインの BRK: 後続の処理アドレス</summary>
		immediateprocessaddress,
		/// <summary>プラグインの BRK: 可変長の引数</summary>
		VariableArgument
	}

	/// <summary>
	/// 命令の操作対象。None は対象なし。
	/// </summary>
	public enum TargetType
	{
		None = 0,
		A, A_C, X, Y, S, D, DB, PB, P,
		Addr, Addr_X, Addr_Y, Long, Long_X,
		DP, DP_X, DP_Y,
		IndAddr, IndAddr_X,
		IndDP, IndDP_X, IndDP_Y, IndLong, IndLong_Y,
		StackR, StackR_Y
	}

	/// <summary>
	/// 命令の動作。None は演算子を出さない。
	/// </summary>
	public enum ActionType
	{
		None = 0,
		Set, Add, Sub, And, Or, Xor, CMP, BIT, Inc, Dec,
		LSH, RSH, ROL, ROR, TRB, TSB, Push, Pull, BRK, COP
	}

	/// <summary>
	/// 分岐・ジャンプ先の検査結果
	/// </summary>
	public enum JumpStatus
	{
		NotSimulate = 0,
		CORRECT,
		INVALID,
		NOJUMP,
		OUTRANGE,
		UNKNOWN
	}

	/// <summary>
	/// サブルーチンから戻った後の m/x フラグ。
	/// エディタは None/No/Yes、PluginBase は mxUndef(Nochange)/mxFalse/mxTrue の名前で同じ値を使う。
	/// </summary>
	public enum PostmxState
	{
		mxUndef = 0,
		Nochange = mxUndef,
		None = mxUndef,
		mxFalse = 1,
		No = mxFalse,
		mxTrue = 2,
		Yes = mxTrue
	}
}
