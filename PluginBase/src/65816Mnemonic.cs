// --------------------------------------------------------------
// 65816 関連ニーモニッククラス
// --------------------------------------------------------------
using System;
using System.Collections.Generic;
namespace PluginBase
{
	// -----------------------------------------------
	// 65816 ADC
	// -----------------------------------------------
	public class Mnemonic65816ADCmDep : Mnemonic65816ADC
	{
		/// <summary>
		/// In 65816 native mode a clear m flag means a 16-bit accumulator, so the operand takes two
		/// bytes; a set m flag gives one byte. Example: ADC immediate with m=false reads two
		/// operand bytes after the opcode.
		/// </summary>
		public override Int32 GetArgSize(bool m, bool x) {
			if (!m)
				return 2;
			else
				return 1;
		}
	}

	// -----------------------------------------------
	// 65816 AND
	// -----------------------------------------------
	public class Mnemonic65816AND : Mnemonic65816
	{
		public Mnemonic65816AND()
		{
			// The target type, action type and mnemonic are fixed in the constructor, so every AND
			// instance starts with the same settings before any decoding.
			tt = TargetType.A;
			att = ActionType.And;
			Mnemonic = "AND";
		}
		/// <summary>
		/// Builds C-like compound-assignment text: the target, then "&amp;=", then the argument.
		/// Both helpers read the operand at the opcode position pos with the same size, and m and x
		/// are passed through unchanged.
		/// </summary>
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo)
		{
			// Concatenating with "" turns a null Contents into an empty string, so the following
			// += calls always work on a real string.
			String str = "" + Contents;
			Int32 size = this.GetArgSize(m,x);
			str += GetTargetString(ar,pos,m,x,ROMIndex,SRArg,size) + "&=";
			str += GetArgString(ar,pos,m,x,ROMIndex,SRArg,size);
			// pos moves forward only after both helpers have read from the opcode position. It
			// moves by the operand size alone; the opcode byte itself is not counted here.
			pos += size;
			return str;
		}
	}
	// -----------------------------------------------
	// 65816 AND
	// -----------------------------------------------
	public class Mnemonic65816ANDmDep : Mnemonic65816AND
	{
		/// <summary>
		/// Same m-dependent width rule as the ADC variant: two operand bytes when m is clear, one
		/// when it is set.
		/// </summary>
		public override Int32 GetArgSize(bool m, bool x) {
			if (!m)
				return 2;
			else
				return 1;
		}
	}

	// -----------------------------------------------
	// 65816 BIT
	// -----------------------------------------------
	public class Mnemonic65816BIT : Mnemonic65816
	{
		public Mnemonic65816BIT()
		{
			tt = TargetType.A;
			att = ActionType.BIT;
			Mnemonic = "BIT";
		}
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo)
		{
			// BIT only tests bits, so the text is written as the expression "A & argument" with no
			// assignment and no target string.
			String str = "" + Contents;
			Int32 size = this.GetArgSize(m,x);
			str += "A & " + GetArgString(ar,pos,m,x,ROMIndex,SRArg,size);
			pos += size;
			return str;
		}
	}
	// -----------------------------------------------
	// 65816 BIT
	// -----------------------------------------------
	public class Mnemonic65816BITmDep : Mnemonic65816BIT
	{
		/// <summary>
		/// The operand width follows the m flag: two bytes when m is clear, one byte when it is
		/// set.
		/// </summary>
		public override Int32 GetArgSize(bool m, bool x) {
			if (!m)
				return 2;
			else
				return 1;
		}
	}

	// -----------------------------------------------
	// 65816 ORA
	// -----------------------------------------------
	public class Mnemonic65816ORA : Mnemonic65816
	{
		public Mnemonic65816ORA()
		{
			tt = TargetType.A;
			att = ActionType.Or;
			Mnemonic = "ORA";
		}
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo)
		{
			String str = "" + Contents;
			Int32 size = this.GetArgSize(m,x);
			// Same layout as AND, but the operator inserted between target and argument is "|=".
			str += GetTargetString(ar,pos,m,x,ROMIndex,SRArg,size) + "|=";
			str += GetArgString(ar,pos,m,x,ROMIndex,SRArg,size);
			pos += size;
			return str;
		}
	}
	// -----------------------------------------------
	// 65816 ORA
	// -----------------------------------------------
	public class Mnemonic65816ORAmDep : Mnemonic65816ORA
	{
		/// <summary>
		/// The m flag picks the operand width: two bytes when m is clear, one when it is set.
		/// </summary>
		public override Int32 GetArgSize(bool m, bool x) {
			if (!m)
				return 2;
			else
				return 1;
		}
	}
	
	// -----------------------------------------------
	// 65816 TSB
	// -----------------------------------------------
	public class Mnemonic65816TSB : Mnemonic65816
	{
		public Mnemonic65816TSB()
		{
			tt = TargetType.A;
			att = ActionType.Or;
			Mnemonic = "TSB";
		}
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg, ref Dictionary<Int32, BranchInfo> BrInfo)
		{
			String str = "" + Contents;
			Int32 size = this.GetArgSize(m,x);
			// TSB text joins target and argument with " | " and no "=", so the result reads as an
			// expression rather than an assignment.
			str += GetTargetString(ar,pos,m,x,ROMIndex,SRArg,size) + " | ";
			str += GetArgString(ar,pos,m,x,ROMIndex,SRArg,size);
			pos += size;
			return str;
		}
	}

	// -----------------------------------------------
	// 65816 TRB
	// -----------------------------------------------
	public class Mnemonic65816TRB : Mnemonic65816
	{
		public Mnemonic65816TRB()
		{
			tt = TargetType.A;
			att = ActionType.Xor;
			Mnemonic = "TRB";
		}
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg, ref Dictionary<Int32, BranchInfo> BrInfo)
		{
			String str = "" + Contents;
			Int32 size = this.GetArgSize(m,x);
			// TRB text joins target and argument with " ^ ", matching the Xor action type set in
			// the constructor.
			str += GetTargetString(ar,pos,m,x,ROMIndex,SRArg,size) + " ^ ";
			str += GetArgString(ar,pos,m,x,ROMIndex,SRArg,size);
			pos += size;
			return str;
		}
	}

	// -----------------------------------------------
	// 65816 EOR
	// -----------------------------------------------
	public class Mnemonic65816EOR : Mnemonic65816
	{
		public Mnemonic65816EOR()
		{
			tt = TargetType.A;
			att = ActionType.Xor;
			Mnemonic = "EOR";
		}
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo)
		{
			String str = "" + Contents;
			Int32 size = this.GetArgSize(m,x);
			// Same layout as AND and ORA, with "^=" as the operator.
			str += GetTargetString(ar,pos,m,x,ROMIndex,SRArg,size) + "^=";
			str += GetArgString(ar,pos,m,x,ROMIndex,SRArg,size);
			pos += size;
			return str;
		}
	}
	// -----------------------------------------------
	// 65816 EOR
	// -----------------------------------------------
	public class Mnemonic65816EORmDep : Mnemonic65816EOR
	{
		/// <summary>
		/// EOR takes a two-byte operand when m is clear and a one-byte operand when m is set.
		/// </summary>
		public override Int32 GetArgSize(bool m, bool x) {
			if (!m)
				return 2;
			else
				return 1;
		}
	}

	// -----------------------------------------------
	// 65816 比較命令群(CMP/CPX/CPY)
	// -----------------------------------------------
	public class Mnemonic65816CMP : Mnemonic65816
	{
		public Mnemonic65816CMP()
		{
			// Unlike the logic instructions, no target type is set here, so tt keeps whatever
			// value the base class gives it.
			att = ActionType.CMP;
			Mnemonic = "CMP";
		}
		/// <summary>
		/// Builds a comparison question such as target, an operator, argument and "?". The operator
		/// is chosen by looking ahead at the instruction that follows the compare.
		/// </summary>
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo)
		{
			String str = "";
			str += Contents;
			Int32 size = this.GetArgSize(m,x);
			str += GetTargetString(ar,pos,m,x,ROMIndex,SRArg,size);
			// pos points at the compare opcode and size covers its operand, so pos+size+1 is the
			// opcode of the next instruction. Example: with a one-byte operand at pos=0x100, the
			// byte at 0x102 is read, and 0xF0 there selects "==".
			switch (ar.Get1Byte(pos+size+1)) {
				case 0xD0:	// BNE
				case 0xF0:	// BEQ
					str += "==";
					break;
				case 0x10: // BPL
				case 0x30: // BMI
					str += ">=";
					break;
				case 0x90: // BCC
				case 0xB0: // BCS
					str += ">=";
					break;
				// When the next opcode is not one of the six listed branch opcodes, both readings
				// are given as "==or>=".
				default :
					str += "==or>=";
					break;
			}
			str += GetArgString(ar,pos,m,x,ROMIndex,SRArg,size);
			// Trimming before appending "?" removes the trailing space the argument text may
			// leave, so the question mark sits directly after it.
			str = str.Trim();
			str += "?";
			pos += size;
			return str;
		}
	}
	
	// -----------------------------------------------
	// 65816 CMP (m フラグ依存)
	// -----------------------------------------------
	public class Mnemonic65816CMPmDep : Mnemonic65816CMP
	{
		/// <summary>
		/// CMP works on the accumulator, so its width follows m: two bytes when m is clear.
		/// </summary>
		public override Int32 GetArgSize(bool m, bool x) {
			if (!m)
				return 2;
			else
				return 1;
		}
	}
	// -----------------------------------------------
	// 65816 CPX/CPY (x フラグ依存)
	// -----------------------------------------------
	public class Mnemonic65816CMPxDep : Mnemonic65816CMP
	{
		/// <summary>
		/// CPX and CPY work on the index registers, so the width follows x instead of m: two bytes
		/// when x is clear, one when it is set.
		/// </summary>
		public override Int32 GetArgSize(bool m, bool x) {
			if (!x)
				return 2;
			else
				return 1;
		}
	}
	// -----------------------------------------------
	// 65816 シフト命令メッセージ作成(ASL,ROL,LSR,ROR)
	// -----------------------------------------------
	public class Mnemonic65816Shift : Mnemonic65816
	{
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo)
		{
			String str = "";
			str += Contents;
			Int32 size = this.GetArgSize(m,x);
			str += GetArgString(ar,pos,m,x,ROMIndex,SRArg,size);
			// Only the four shift and rotate action types add a suffix. Left shift and rotate-left
			// add "<<1", right shift and rotate-right add ">>1", and any other action type leaves
			// the argument text as it is.
			if (att == ActionType.LSH || att == ActionType.ROL)
				str += "<<1";
			else if (att == ActionType.RSH || att == ActionType.ROR)
				str += ">>1";
			pos += size;
			return str;
		}
	}

	// -----------------------------------------------
	// 65816 プッシュ/プル命令(PHA/PLA/PHX/PLX/PHY/PLY/PHBやPLDなど)
	// -----------------------------------------------
	public class Mnemonic65816Stack : Mnemonic65816
	{
		public Mnemonic65816Stack()
		{
			// Push and pull opcodes such as PHA or PLD carry no operand bytes, so ArgSize starts
			// at 0.
			ArgSize = 0;
		}
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo)
		{
			String str = "";
			str += Contents;
			Int32 size = this.GetArgSize(m,x);
			// The direction word comes from att; for any other action type nothing is inserted
			// before the argument.
			if (att == ActionType.Push) {
				str += "Push ";
			}
			else if (att == ActionType.Pull) {
				str += "Pull ";
			}
			str += GetArgString(ar,pos,m,x,ROMIndex,SRArg,size);
			pos += size;
			return str;
		}
	}
	
	// -----------------------------------------------
	// 65816 インクリメント/デクリメント命令群(INC/DEC/INX/INY/DEX/DEY)
	// -----------------------------------------------
	public class Mnemonic65816IncDec : Mnemonic65816
	{
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo)
		{
			String str = "";
			str += Contents;
			Int32 size = this.GetArgSize(m,x);
			str += GetArgString(ar,pos,m,x,ROMIndex,SRArg,size);
			// The suffix "++" or "--" is added after the argument, and Trim then removes spaces at
			// both ends so the suffix reads directly on the operand.
			if (att == ActionType.Inc) {
				str += "++";
			}
			else if (att == ActionType.Dec) {
				str += "--";
			}
			str = str.Trim();
			pos += size;
			return str;
		}
	}
	
	// -----------------------------------------------
	// 65816 SEP
	// -----------------------------------------------
	public class Mnemonic65816SEP : Mnemonic65816
	{
		/// <summary>
		/// SEP always has a one-byte immediate operand, so the source text is the mnemonic and "#"
		/// followed by that byte in two hex digits, whatever m and x are.
		/// </summary>
		public override String MakeSource(ByteArrayList ar, Int32 pos, bool m, bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg) {
			String str = "";
			str += Mnemonic + " ";
			str += "#" + UtilClass.HexPrefix +ar.Get1Byte(pos+1).ToString("X2") + " ";
			return str;
		}
		/// <summary>
		/// Lists each status bit that the operand sets, from n down to c. Example: operand 0x30
		/// yields "m=on(A/M:8b) x=on(X/Y:8b)" and sets both m and x to true.
		/// </summary>
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo) {
			String str = "";
			Int32 size = 1;
			
			if ((ar.Get1Byte(pos+1) & 0x80) == 0x80)
				str += " n=on";
			if ((ar.Get1Byte(pos+1) & 0x40) == 0x40)
				str += " v=on";
			// Only set bits change the flags. Setting m and x here makes every later decode in
			// this pass use 8-bit accumulator and index widths, while clear bits leave m and x as
			// they were.
			if ((ar.Get1Byte(pos+1) & 0x20) == 0x20) {
				m = true;
				str += " m=on(A/M:8b)";
			}
			if ((ar.Get1Byte(pos+1) & 0x10) == 0x10) {
				x = true;
				str += " x=on(X/Y:8b)";
			}
			if ((ar.Get1Byte(pos+1) & 0x08) == 0x08)
				str += " d=on";
			if ((ar.Get1Byte(pos+1) & 0x04) == 0x04)
				str += " i=on";
			if ((ar.Get1Byte(pos+1) & 0x02) == 0x02)
				str += " z=on";
			if ((ar.Get1Byte(pos+1) & 0x01) == 0x01)
				str += " c=on";
			// The operand is always one byte, so pos moves forward by exactly 1.
			pos += size;
			return str.Trim();
		}

		/// <summary>
		/// Tracks only the width flags while scanning for the end of code, producing the same m and
		/// x result as MakeContents without building any text.
		/// </summary>
		public override void SearchInstructionEnd(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg)
		{
			Int32 size = 1;
			// 0x30 covers both width bits; the else-if chain then handles m alone (0x20) and x
			// alone (0x10). Example: 0x20 sets only m.
			if ((ar.Get1Byte(pos+1) & 0x30) == 0x30) {
				m = true;
				x = true;
			}
			else if ((ar.Get1Byte(pos+1) & 0x20) == 0x20) {
				m = true;
			}
			else if ((ar.Get1Byte(pos+1) & 0x10) == 0x10) {
				x = true;
			}
				
			pos += size;
		}
	}

	// -----------------------------------------------
	// 65816 REP
	// -----------------------------------------------
	public class Mnemonic65816REP : Mnemonic65816
	{
		/// <summary>
		/// REP, like SEP, always has a one-byte immediate operand, printed as two hex digits after
		/// "#".
		/// </summary>
		public override String MakeSource(ByteArrayList ar, Int32 pos, bool m, bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg) {
			String str = "";
			str += Mnemonic + " ";
			str += "#" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + " ";
			return str;
		}
		/// <summary>
		/// Mirror of SEP: each bit set in the operand is cleared in the status register. Example:
		/// operand 0x20 gives "m=off(A/M:16b)", sets m to false and leaves x unchanged.
		/// </summary>
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo)
		{
			String str = "";
			Int32 size = 1;
			
			if ((ar.Get1Byte(pos+1) & 0x80) == 0x80)
				str += " n=off";
			if ((ar.Get1Byte(pos+1) & 0x40) == 0x40)
				str += " v=off";
			// Clearing m or x switches later operand widths to 16 bits, which the m- and
			// x-dependent GetArgSize overrides rely on.
			if ((ar.Get1Byte(pos+1) & 0x20) == 0x20) {
				m = false;
				str += " m=off(A/M:16b)";
			}
			if ((ar.Get1Byte(pos+1) & 0x10) == 0x10) {
				x = false;
				str += " x=off(X/Y:16b)";
			}
			if ((ar.Get1Byte(pos+1) & 0x08) == 0x08)
				str += " d=off";
			if ((ar.Get1Byte(pos+1) & 0x04) == 0x04)
				str += " i=off";
			if ((ar.Get1Byte(pos+1) & 0x02) == 0x02)
				str += " z=off";
			if ((ar.Get1Byte(pos+1) & 0x01) == 0x01)
				str += " c=off";
			pos += size;
			return str.Trim();
		}

		/// <summary>
		/// Same width tracking as MakeContents, but only for the m and x bits and without building
		/// text.
		/// </summary>
		public override void SearchInstructionEnd(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg)
		{
			Int32 size = 1;
			if ((ar.Get1Byte(pos+1) & 0x30) == 0x30) {
				m = false;
				x = false;
			}
			else if ((ar.Get1Byte(pos+1) & 0x20) == 0x20) {
				m = false;
			}
			else if ((ar.Get1Byte(pos+1) & 0x10) == 0x10) {
				x = false;
			}
			pos += size;
		}
	}
	// -----------------------------------------------
	// 65816 サブルーチン
	// -----------------------------------------------
	public class Mnemonic65816SC : Mnemonic65816
	{
		/// <summary>
		/// These fixed strings are used to build the srname output of CheckSRDefined: a prefix,
		/// then a marker for an unregistered target or for a call into RAM.
		/// </summary>
		public readonly static string SR = "SR: ";
		public readonly static string undef = " (未定義)";
		public readonly static string ramcall = " (RAM上アドレスコール)";

		/// <summary>
		/// Hex dump of the call: the opcode, its operand bytes, then any inline argument bytes that
		/// the registered subroutine says follow the call.
		/// </summary>
		public override String MakeVal(ByteArrayList ar, Int32 pos, bool m, bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg) {
			String str = "";
			str = ar.Get1Byte(pos).ToString("X2") + " ";
			Int32 size = this.GetArgSize(m,x);
			for (Int32 i=0; i < size; i++) {
				str += ar.Get1Byte(pos+i+1).ToString("X2") + " ";
			}
			// 引数情報からそれに必要なサイズを取得して表示する
			Int32 sradr = SFCDisasm.GetDestinationAddress(pos);
			// The subroutine entry is looked up by the address GetDestinationAddress gives for
			// this position. No entry, or an entry with no argument list, means no inline bytes
			// are shown.
			SRIndexElem sr = SRArg.GetBody(sradr);
			if (sr != null && sr.ArgList != null) {
				for (Int32 i=0; i < sr.ArgList.Count; i++) {
					String ss = sr.ArgList[i];
					// An empty or blank argument entry ends the list, so any entries after it are
					// ignored.
					if (ss.Trim().Length == 0)
						break;
					for (Int32 j=0; j < GetArgumentSize(ss); j++) {
						str += ar.Get1Byte(pos+size+j+1).ToString("X2") + " ";
					}
					// size grows by each argument's byte count, so the next argument is read right
					// after the previous one. Example: a 3-byte call followed by entries of 2 and
					// 1 bytes reads at pos+4 and then pos+6.
					size += GetArgumentSize(ss);
				}
			}
			return str;
		}
		public override String MakeValForEdit(ByteArrayList ar, Int32 pos, bool m, bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg) {
			String str = "";
			str = ar.Get1Byte(pos).ToString("X2") + " ";
			Int32 size = this.GetArgSize(m,x);
			// Unlike MakeVal, each field is printed as one little-endian-assembled number, with 2,
			// 4 or 6 hex digits for 1, 2 or 3 bytes. Any other size prints no operand.
			if (size == 1)
				str += ar.Get1Byte(pos+1).ToString("X2") + " ";
			else if (size == 2)
				str += ar.Get2Byte(pos+1).ToString("X4") + " ";
			else if (size == 3)
				str += ar.Get3Byte(pos+1).ToString("X6") + " ";
			// 引数情報からそれに必要なサイズを取得して表示する
			Int32 sradr = SFCDisasm.GetDestinationAddress(pos);
			SRIndexElem sr = SRArg.GetBody(sradr);
			if (sr != null && sr.ArgList != null) {
				for (Int32 i=0; i < sr.ArgList.Count; i++) {
					String ss = sr.ArgList[i].ToString();
					if (ss.Trim().Length == 0)
						break;
					// An argument size outside 1 to 3 adds no text but is still added to size, so
					// later arguments shift by it.
					Int32 sradrsize = GetArgumentSize(ss);
					if (sradrsize == 1)
						str += ar.Get1Byte(pos+size+1).ToString("X2") + " ";
					else if (sradrsize == 2)
						str += ar.Get2Byte(pos+size+1).ToString("X4") + " ";
					else if (sradrsize == 3)
						str += ar.Get3Byte(pos+size+1).ToString("X6") + " ";
					size += sradrsize;
				}
			}
			return str.Trim() + " ";
		}

		public override String MakeSource(ByteArrayList ar, Int32 pos, bool m, bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg) {
			String str = "";
			str += Mnemonic + " ";
			// A two-byte operand is printed as four hex digits; any other size is read as a
			// three-byte long address.
			if (GetArgSize(m,x) == 2) {
				str += UtilClass.HexPrefix +ar.Get2Byte(pos+1).ToString("X4");
			}
			else {
				str += UtilClass.HexPrefix + ar.Get3Byte(pos+1).ToString("X6");
			}
			return str;
		}
		/// <summary>
		/// Builds the call text: the destination, then each inline argument as "引数:N" and an
		/// immediate value. It then applies the subroutine's recorded exit m and x states, and
		/// advances pos past the operand and all inline arguments.
		/// </summary>
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo) {
			String str = "" + Contents;
			Int32 size = this.GetArgSize(m,x);
			
			// With a 16-bit operand, the full 24-bit destination is shown only when
			// CheckROMRangeOnRAML2B accepts the operand; otherwise the raw four-digit operand is
			// shown.
			if (size == 2) {
				Int32 sradr = SFCDisasm.GetDestinationAddress(pos);
				if (at == ArgType.Addr_X) {
					if (SFCDisasm.CheckROMRangeOnRAML2B(ar.Get2Byte(pos+1)))
						str += UtilClass.HexPrefix + "("+UtilClass.HexPrefix + sradr.ToString("X6") + "+X) ";
					else
						str += UtilClass.HexPrefix + "("+UtilClass.HexPrefix + ar.Get2Byte(pos+1).ToString("X4") + "+X) ";
				}
				else {
					if (SFCDisasm.CheckROMRangeOnRAML2B(ar.Get2Byte(pos+1)))
						str += UtilClass.HexPrefix + sradr.ToString("X6") + " ";
					else
						str += UtilClass.HexPrefix + ar.Get2Byte(pos+1).ToString("X4") + " ";
				}
			}
			else {
				// A long operand is converted to a ROM address only when CheckROMRangeOnRAM
				// accepts it; otherwise the 24-bit value is printed as it is.
				if (SFCDisasm.CheckROMRangeOnRAM(ar.Get3Byte(pos+1)))
					str += UtilClass.HexPrefix + SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos+1)).ToString("X6") + " ";
				else
					str += UtilClass.HexPrefix + ar.Get3Byte(pos+1).ToString("X6") + " ";
			}

			// 引数情報からそれに必要なサイズを取得して表示する

			Int32 ifnadr;
			// The lookup key for the argument list is computed here, separately from the printed
			// address: a 16-bit operand goes through ConvertRAMtoROMAddressL2B with pos, and a
			// long operand is converted only if it is in ROM range.
			if (size == 2)
				ifnadr = SFCDisasm.ConvertRAMtoROMAddressL2B(ar.Get2Byte(pos+1),pos);
			else if (SFCDisasm.CheckROMRangeOnRAM(ar.Get3Byte(pos+1)))
				ifnadr = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos+1));
			else
				ifnadr = ar.Get3Byte(pos+1);
			
			SRIndexElem sr = SRArg.GetBody(ifnadr);
			if (sr != null && sr.ArgList != null) {
				for (Int32 i=0; i < sr.ArgList.Count; i++) {
					String xxx = sr.ArgList[i];
					if (xxx.Trim().Length == 0)
						break;
					Int32 ifnsize = GetArgumentSize(xxx);
					// The "引数:N" label is added only for entries with a nonzero size, so register
					// arguments (size 0) print nothing but still take their place in the
					// numbering.
					if (ifnsize > 0)
						str += "引数:" + (i+1).ToString();
					if (ifnsize == 1)
						str += "#" + UtilClass.HexPrefix + ar.Get1Byte(pos+size+1).ToString("X2") + " ";
					else if (ifnsize == 2)
						str += "#" + UtilClass.HexPrefix + ar.Get2Byte(pos+size+1).ToString("X4") + " ";
					else if (ifnsize == 3)
						str += "#" + UtilClass.HexPrefix + ar.Get3Byte(pos+size+1).ToString("X6") + " ";
					// Accumulating into size means pos += size at the end also skips the inline
					// data, so the next decode starts at the real next instruction.
					size += ifnsize;
				}
			}
			// リターン前にAとXとYの操作をSPRから探る
			if (sr != null) {
				// PostmxState.mxUndef leaves the flag alone; otherwise the caller's m and x take
				// the subroutine's exit state, so code after the call is decoded with the right
				// operand widths.
				if (sr.post_m != PostmxState.mxUndef)
					m = sr.post_m == PostmxState.mxTrue ? true : false;
				if (sr.post_x != PostmxState.mxUndef)
					x = sr.post_x == PostmxState.mxTrue ? true : false;
			}
			
			pos += size;
			return str;
		}
		/// <summary>
		/// Runs the same address and argument-size logic as MakeContents without text, so a scan
		/// and a listing step over the same number of bytes.
		/// </summary>
		public override void SearchInstructionEnd(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg) {
			Int32 size = this.GetArgSize(m,x);
			Int32 ifnadr;
			if (size == 2)
				ifnadr = SFCDisasm.ConvertRAMtoROMAddressL2B(ar.Get2Byte(pos+1),pos);
			else if (SFCDisasm.CheckROMRangeOnRAM(ar.Get3Byte(pos+1)))
				ifnadr = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos+1));
			else 
				ifnadr = ar.Get3Byte(pos+1);
			SRIndexElem sr = SRArg.GetBody(ifnadr);
			// In this method the exit m and x states are applied only inside the ArgList check, so
			// an entry without an argument list leaves m and x unchanged here.
			if (sr != null && sr.ArgList != null) {
				for (Int32 i=0; i < sr.ArgList.Count; i++) {
					String xxx = sr.ArgList[i].ToString();
					if (xxx.Trim().Length == 0)
						break;
					Int32 ifnsize = GetArgumentSize(xxx);
					size += ifnsize;
				}
				// リターン前にAとXとYの操作をSPRから探る
				if (sr.post_m != PostmxState.mxUndef)
					m = sr.post_m == PostmxState.mxTrue ? true : false;
				if (sr.post_x != PostmxState.mxUndef)
					x = sr.post_x == PostmxState.mxTrue ? true : false;
			}
			pos += size;	// JSRじゃマクロ呼び出しの後ろ側には行かないので
		}
		/// <summary>
		/// Argument entries are strings of the form name:size. An entry named A, X or Y (as given
		/// by SFCDisasm) takes 0 bytes, and an entry with no ':' also gives 0. Example: "p:2" gives
		/// 2 and "A:1" gives 0.
		/// </summary>
		public static Int32 GetArgumentSize(String str) {
			String[] data = str.Split(':');
			if (data.Length > 1) {
				if (data[0] == SFCDisasm.A || data[0] == SFCDisasm.X || data[0] == SFCDisasm.Y)
					return 0;
			}
			// A size part that is not a number makes Int32.Parse throw, and that exception reaches
			// the caller.
			if (data.Length > 1)
				return Int32.Parse(data[1]);
			else {
				return 0;
			}
		}
		// SPR確認
		public override bool CheckSRDefined(ByteArrayList ar, Int32 pos,
			ROMIndexDictionary ROMMapIndex, SRIndexDictionary SRIndex,out String srname) {
			// Returns true only when the call targets a ROM address with no entry in SRIndex. A
			// call into RAM, or one that resolves to a registered subroutine, returns false, and
			// srname describes the target in each case.
			srname = SR;
			Int32 refadr = 0;
			// A three-byte operand is a long call. If it is outside the ROM range it is reported
			// as a RAM call; otherwise it is converted to a ROM address and checked against
			// SRIndex.
			if (ArgSize == 3) {
				if (!SFCDisasm.CheckROMRangeOnRAM(ar.Get3Byte(pos+1))){
					srname = srname + UtilClass.HexPrefix + ar.Get3Byte(pos+1).ToString("X6") + ramcall;
					return false;
				}
				refadr = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos+1));
				if (!SRIndex.ContainsKey(refadr)) {
					srname = srname + UtilClass.HexPrefix + refadr.ToString("X6") + undef;
					return true;
				}
			}
			else {
				// In HiROM the 16-bit operand is combined with the current bank value to give the
				// full address without any further conversion.
				if (ROMBasicInfo.IsHiROM) { // HiROM
					refadr = ar.Get2Byte(pos+1) + SFCDisasm.GetCurrentBank(pos);
					if (!SRIndex.ContainsKey(refadr)) {
						srname = srname + UtilClass.HexPrefix + refadr.ToString("X6") + undef;
						return true;
					}
				}
				else { // LoROM
					// In LoROM a 16-bit operand outside the ROM range counts as a RAM call, and
					// its converted address is printed with four digits.
					if (!SFCDisasm.CheckROMRangeOnRAML2B(ar.Get2Byte(pos+1))) {
						refadr = SFCDisasm.ConvertRAMtoROMAddressL2B(ar.Get2Byte(pos+1),SFCDisasm.GetCurrentBank(pos));
						srname = srname + UtilClass.HexPrefix + refadr.ToString("X4") + ramcall;
						return false;
					}
					refadr = SFCDisasm.ConvertRAMtoROMAddressL2B(ar.Get2Byte(pos+1),SFCDisasm.GetCurrentBank(pos)) +
								SFCDisasm.GetCurrentBank(pos);
					if (!SRIndex.ContainsKey(refadr)) {
						srname = srname + UtilClass.HexPrefix + refadr.ToString("X6") + undef;
						return true;
					}
				}
			}
			// Reached only when the target is registered. Its display name comes from ROMMapIndex
			// at the same address, so both dictionaries are expected to hold that key.
			srname = srname + ROMMapIndex[refadr].name;
			return false;
		}
	}
	
	// -----------------------------------
	// 65816 サブルーチン (X インデックス間接呼び出し)
	//------------------------------------
	public class Mnemonic65816SC_FC : Mnemonic65816SC
	{
		/// <summary>
		/// The X-indexed indirect form checks the base of the pointer table against ROMMapIndex
		/// rather than SRIndex. It returns true only when a ROM-range base is missing from
		/// ROMMapIndex.
		/// </summary>
		public override bool CheckSRDefined(ByteArrayList ar, Int32 pos,
			ROMIndexDictionary ROMMapIndex, SRIndexDictionary SRIndex, out String srname) {
			srname = SR;
			Int32 refadr = 0;
			// In HiROM a RAM-range operand is shown raw with four digits. A ROM-range operand is
			// combined with the current bank and shown as six digits inside "(...+X)".
			if (ROMBasicInfo.IsHiROM) { // HiROM
				if (!SFCDisasm.CheckROMRangeOnRAML2B(ar.Get2Byte(pos+1))) {
					refadr = ar.Get2Byte(pos+1);
					srname = srname + UtilClass.HexPrefix + "("+UtilClass.HexPrefix + refadr.ToString("X4") + "+X)" + ramcall;
					return false;
				}
				refadr = ar.Get2Byte(pos+1) + SFCDisasm.GetCurrentBank(pos);
				srname = srname + UtilClass.HexPrefix + "("+UtilClass.HexPrefix + refadr.ToString("X6") + "+X)";
				if (!ROMMapIndex.ContainsKey(refadr)) {
					srname = srname + undef;
					return true;
				}
			}
			else { // SFC-LoROM
				// In LoROM the operand is first converted with ConvertRAMtoROMAddressL2B. If it is
				// out of ROM range it is reported as a RAM call, and otherwise the current bank is
				// added before the lookup.
				if (!SFCDisasm.CheckROMRangeOnRAML2B(ar.Get2Byte(pos+1))){
					refadr = SFCDisasm.ConvertRAMtoROMAddressL2B(ar.Get2Byte(pos+1),SFCDisasm.GetCurrentBank(pos));
					srname = srname + UtilClass.HexPrefix + "("+UtilClass.HexPrefix + refadr.ToString("X4") + "+X)" + ramcall;
					return false;
				}
				refadr = SFCDisasm.ConvertRAMtoROMAddressL2B(ar.Get2Byte(pos+1),SFCDisasm.GetCurrentBank(pos)) +
							SFCDisasm.GetCurrentBank(pos);
				srname = srname + UtilClass.HexPrefix + "("+UtilClass.HexPrefix + refadr.ToString("X6") + "+X)";
				if (!ROMMapIndex.ContainsKey(refadr)) {
					srname = srname + undef;
					return true;
				}
			}
			// A registered table base still returns false, and in that case srname carries the
			// address text without the undefined marker.
			return false;
		}
	}

	// -----------------------------------
	// 65816 アドレスへジャンプ
	//------------------------------------
	public class Mnemonic65816Jump : Mnemonic65816
	{
		/// <summary>
		/// Source text depends on the operand width: one byte becomes an immediate, two bytes show
		/// the raw operand (plus the resolved 24-bit address unless the operand is indirect), and
		/// three bytes show GetDestinationAddress.
		/// </summary>
		public override String MakeSource(ByteArrayList ar, Int32 pos, bool m, bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg) {
			String str = "";
			str = str + Mnemonic + " ";
			Int32 size = this.GetArgSize(m,x);
			if (size == 1) {
				str = str + "#" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2");
			}
			else if (size == 2) {
				if (at == ArgType.IndAddr)
					str = str + UtilClass.HexPrefix + ar.Get2Byte(pos+1).ToString("X4");
				else {
					Int32 bank = SFCDisasm.GetCurrentBank(pos);
					// The 16-bit operand is converted within the current bank and the bank is
					// added, so the text in parentheses is the full six-digit target.
					Int32 dest = SFCDisasm.ConvertRAMtoROMAddressL2B(ar.Get2Byte(pos+1),bank) + bank;
					str = str + UtilClass.HexPrefix + ar.Get2Byte(pos+1).ToString("X4") + " ("+UtilClass.HexPrefix + dest.ToString("X6") + ") ";
				}
			}
			else if (size == 3) {
				str = str + UtilClass.HexPrefix + SFCDisasm.GetDestinationAddress(pos).ToString("X6") + " ";
			}
			return str;
		}
		/// <summary>
		/// Listing text for a jump. For 16-bit operands the argument type picks the form: an
		/// indexed table, an immediate, an indirect pointer, or the full banked address. Long
		/// operands are converted to ROM only when they are in ROM range.
		/// </summary>
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo) {
			String str = "" + Contents;
			Int32 size = this.GetArgSize(m,x);
			if (size == 2) {
				Int32 bank = SFCDisasm.GetCurrentBank(pos);
				Int32 dest = SFCDisasm.ConvertRAMtoROMAddressL2B(ar.Get2Byte(pos+1),bank);
				if (at == ArgType.Addr_X) {
					str = str + UtilClass.HexPrefix + "("+UtilClass.HexPrefix + (dest + bank).ToString("X6") + "+X) ";
				}
				else if (at == ArgType.Const) {
					// A constant operand is printed as the converted value without the bank, in
					// four digits after "#".
					str += "#";
					str = str + UtilClass.HexPrefix + dest.ToString("X4") + " ";
				}
				else if (at == ArgType.IndAddr) {
					str = str + UtilClass.HexPrefix + "(" + UtilClass.HexPrefix + ar.Get2Byte(pos+1).ToString("X4") + ")";
				}
				else {
					str = str + UtilClass.HexPrefix + (dest + bank).ToString("X6") + " ";
				}
			}
			else if (size == 3) {
				if (SFCDisasm.CheckROMRangeOnRAM(ar.Get3Byte(pos+1)))
					str = str + UtilClass.HexPrefix + SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos+1)).ToString("X6") + " ";
				else
					str = str + UtilClass.HexPrefix +ar.Get3Byte(pos+1).ToString("X6") + " ";
			}
			pos += size;
			return str;
		}
	}
	// -----------------------------------
	// 65816 JMP/JSR系命令
	//------------------------------------
	public class Mnemonic65816JumpNormal : Mnemonic65816Jump
	{
		/// <summary>
		/// Returns the resolved jump target as the end address: a 16-bit operand is converted and
		/// banked, and a 24-bit operand is converted to ROM.
		/// </summary>
		public override Int32 GetEnd(ByteArrayList ar, Int32 pos, bool m, bool x) {
			Int32 endadr = 0;
			if (GetArgSize(m,x) == 2) {
				Int32 bank = SFCDisasm.GetCurrentBank(pos);
				endadr = SFCDisasm.ConvertRAMtoROMAddressL2B(ar.Get2Byte(pos+1),bank) + bank;
			}
			else {
				endadr = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos+1));
			}
			return endadr;
		}
		/// <summary>
		/// Writes the target address and, if it is new, registers it in BrInfo with the m and x in
		/// effect at this jump, so the target can later be decoded with the same widths.
		/// </summary>
		public override String MakeContents(ByteArrayList ar, ref Int32 pos, ref bool m, ref bool x,
			ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<Int32, BranchInfo> BrInfo) {
			String str = "" + Contents;
			Int32 jmpadr = 0;
			Int32 size = this.GetArgSize(m,x);
			String strfmt = "X6";
			if (size == 2) {
				// Opcode 0xDC keeps its raw 16-bit operand as the target and prints it with four
				// digits instead of resolving it through the bank.
				if (ar.Get1Byte(pos) == 0xDC) { // JMP [XXXX]
					jmpadr = ar.Get2Byte(pos+1);
					strfmt = "X4";
				}
				else {
					Int32 bank = SFCDisasm.GetCurrentBank(pos);
					jmpadr = SFCDisasm.ConvertRAMtoROMAddressL2B(ar.Get2Byte(pos+1),bank) + bank;
				}
			}
			else {
				jmpadr = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos+1));
			}
			str = str + UtilClass.HexPrefix + jmpadr.ToString(strfmt);
			pos += size;
			// Only the first registration of a target is kept. A later jump to the same address
			// with different m or x does not replace the stored widths.
			if (!BrInfo.ContainsKey(jmpadr)) {
				// 巡回処理の要求
				BranchInfo bi = new BranchInfo();
				bi.BrPos = jmpadr;
				bi.m = m;
				bi.x = x;
				BrInfo.Add(jmpadr,bi);
			}
			return str;
		}
	}
	
	/// <summary>
	/// This jump kind reports an end position based on the instruction itself rather than on its
	/// target.
	/// </summary>
	public class Mnemonic65816Jump7C : Mnemonic65816Jump
	{
		/// <summary>
		/// The result is two bytes past the opcode position, so the end is taken at this
		/// instruction and its target is never followed.
		/// </summary>
		public override Int32 GetEnd(ByteArrayList ar, Int32 pos, bool m, bool x) {
			return pos + 2;	// JMPだしSubでは無い
		}
	}

	/// <summary>
	/// Return instructions end a run of code at their own position.
	/// </summary>
	public class Mnemonic65816Return : Mnemonic65816
	{
		/// <summary>
		/// Returning pos unchanged marks the return opcode itself as the end point.
		/// </summary>
		public override Int32 GetEnd(ByteArrayList ar, Int32 pos, bool m, bool x) {
			return pos;
		}
	}
}
