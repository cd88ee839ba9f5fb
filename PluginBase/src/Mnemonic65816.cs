/*
 * Turns one 65816 instruction in a byte list into text in four forms: raw hex bytes, an editable
 * hex split, assembler-style source, and a readable pseudo-code line. Each opcode is handled by an
 * instance whose fields drive shared formatters. Those fields are operand size, target kind,
 * argument kind, action kind and prefix text. Subclasses override only what differs, such as an
 * operand size that depends on the m or x flag, or the operator text. The pseudo-code path is
 * MakeContents, which joins GetTargetString, an operator chosen from the action kind, and
 * GetArgString. Every formatter reads the opcode at pos and operand bytes from pos+1, and the
 * methods that advance pos move it only past the operand, leaving the opcode byte for the caller.
 */
using System;
using System.Collections.Generic;

namespace PluginBase
{
	public class Mnemonic65816 {
		/// <summary>
		/// Operand byte count after the opcode; GetArgSize returns it unless a subclass makes the
		/// size depend on m or x.
		/// </summary>
		public int ArgSize;
		public string Mnemonic;
		/// <summary>
		/// Selects how GetTargetString renders the destination, and together with at decides the
		/// index suffix in MakeSource.
		/// </summary>
		public TargetType tt;

		/// <summary>
		/// Selects how GetArgString renders the source operand; in MakeSource only ArgType.Const
		/// adds the # sign.
		/// </summary>
		public ArgType at;

		/// <summary>
		/// Picks the operator MakeContents puts between target and argument; a kind without a case
		/// there adds nothing.
		/// </summary>
		public ActionType att;
		/// <summary>
		/// Text placed before the target in MakeContents; the local variable of the same name in
		/// that method shadows this field, so it is reached there as this.Contents.
		/// </summary>
		public string Contents;

		/// <summary>
		/// Lists the opcode and each operand byte as two-digit hex, each followed by a space, with
		/// the byte count taken from GetArgSize for the current flags; e.g. opcode A9 with a 2-byte
		/// operand 34 12 gives "A9 34 12 ".
		/// </summary>
		public virtual String MakeVal(ByteArrayList ar, int pos, bool m, bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRIndexDic ){
			string HexVal = "";
			
			HexVal = ar.Get1Byte(pos).ToString("X2")+" ";
			
			int ArgLength = this.GetArgSize(m, x);
			for(int i =0;i<ArgLength;i++){
				HexVal = HexVal + ar.Get1Byte(pos+i+1).ToString("X2")+" ";
			}

			return HexVal;
		}

		/// <summary>
		/// Like MakeVal, but the operand is read as one 1-, 2- or 3-byte value and printed with 2,
		/// 4 or 6 hex digits, so a 2-byte operand shows as a single four-digit group; any other
		/// size prints only the opcode.
		/// </summary>
		public virtual String MakeValForEdit(ByteArrayList ar, int pos, bool m, bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg  ){
			string HexVal = "";

			HexVal = ar.Get1Byte(pos).ToString("X2") + " ";

            int ArgLength = this.GetArgSize(m, x);
			if (ArgLength == 1)
			{
				HexVal = HexVal + ar.Get1Byte(pos + 1).ToString("X2");
			}
			else if (ArgLength == 2)
			{
				HexVal = HexVal + ar.Get2Byte(pos + 1).ToString("X4");
			}
			else if (ArgLength == 3)
			{
				HexVal = HexVal + ar.Get3Byte(pos + 1).ToString("X6");
			}

			// Trimming and then adding one space leaves exactly one trailing space in every case,
			// including an instruction with no operand, e.g. opcode 18 gives "18 ".
			return HexVal.Trim() + " ";
		}

		/// <summary>
		/// Renders the destination from tt alone: single-byte forms read the byte at pos+1, address
		/// forms the 2-byte value there and long forms the 3-byte value; a kind with no case yields
		/// an empty string.
		/// </summary>
		protected String GetTargetString(ByteArrayList ar, int pos, bool m, bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg, int arg) {
			string ArgString = "";

			switch (this.tt) {
				case TargetType.A:
					ArgString += "A";
					break;
				case TargetType.X:
					ArgString += "X";
					break;
				case TargetType.Y:
					ArgString += "Y";
					break;
				case TargetType.D:
					ArgString += "D";
					break;
				case TargetType.DB:
					ArgString += "DB";
					break;
				case TargetType.P:
					ArgString += "P Flag";
					break;
				case TargetType.PB:
					ArgString += "Program Bank";
					break;
				case TargetType.S:
					ArgString += "S";
					break;
				case TargetType.StackR:
					ArgString += "Stack(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + ")";
					break;
				case TargetType.StackR_Y:
					ArgString += "Stack(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + "+Y)";
					break;
				case TargetType.DP:
					ArgString += "DP(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + ")";
					break;
				case PluginBase.TargetType.DP_X:
					ArgString += "DP(" + UtilClass.HexPrefix + ar.Get1Byte(pos + 1).ToString("X2") + ")+X";
					break;
				case PluginBase.TargetType.DP_Y:
					ArgString += "DP(" + UtilClass.HexPrefix + ar.Get1Byte(pos + 1).ToString("X2") + ")+Y";
					break;
				case TargetType.IndDP:
					ArgString += UtilClass.HexPrefix + "(DP(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + ")";
					break;
				case TargetType.IndDP_X:
					ArgString += UtilClass.HexPrefix + "(DP(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + "+X)";
					break;
				case TargetType.IndDP_Y:
					ArgString += UtilClass.HexPrefix + "(DP(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + ")+Y";
					break;
				case TargetType.Addr:
					ArgString += UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4");
					break;
				case PluginBase.TargetType.Addr_X:
					ArgString += UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4") + "+X";
					break;
				case PluginBase.TargetType.Addr_Y:
					ArgString += UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4")+"+Y";
					break;
				case TargetType.IndAddr:
					ArgString += UtilClass.HexPrefix+"(" + UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4") + ")";
					break;
				case PluginBase.TargetType.IndAddr_X:
					ArgString += UtilClass.HexPrefix + "(" + UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4") + ")+X";
					break;
				// A long address that CheckROMRangeOnRAM places in ROM is shown as its ROM offset,
				// e.g. in LoROM 0x02A345 prints as 012345 after HexPrefix; other long addresses
				// print as read.
				case TargetType.Long:
					if (SFCDisasm.CheckROMRangeOnRAM(ar.Get3Byte(pos + 1)) ) {
						ArgString += UtilClass.HexPrefix + SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos + 1)).ToString("X6");
					} else {
						ArgString += UtilClass.HexPrefix + ar.Get3Byte(pos + 1).ToString("X6");
					}
					break;
				case PluginBase.TargetType.Long_X:
					if (SFCDisasm.CheckROMRangeOnRAM(ar.Get3Byte(pos + 1))) {
						ArgString += UtilClass.HexPrefix + SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos + 1)).ToString("X6")+"+X";
					} else {
						ArgString += UtilClass.HexPrefix + ar.Get3Byte(pos + 1).ToString("X6")+"+X";
					}
					break;
				case TargetType.IndLong:
					ArgString += UtilClass.HexPrefix + "(DP["+UtilClass.HexPrefix+ar.Get1Byte(pos+1).ToString("X2")+"])";
					break;
				case TargetType.IndLong_Y:
					ArgString += UtilClass.HexPrefix + "(DP["+UtilClass.HexPrefix+ar.Get1Byte(pos+1).ToString("X2")+"])+Y";
					break;
				case TargetType.A_C:
					ArgString += "(A+c)";
					break;
			}

			return ArgString;
		}
		/// <summary>
		/// Renders the source operand from at. arg is the operand size from GetArgSize and matters
		/// only for ArgType.Const, where it picks a 2-, 4- or 6-digit immediate followed by a
		/// space; a size outside 1 to 3 leaves just "#". Register kinds print their name, and Zero
		/// prints a fixed #00 immediate.
		/// </summary>
		protected String GetArgString(ByteArrayList ar, int pos, bool m, bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg, int arg) {
			string ArgString = "";

			switch (this.at) {
				case ArgType.A:
					ArgString += "A";
					break;
				case ArgType.X:
					ArgString += "X";
					break;
				case ArgType.Y:
					ArgString += "Y";
					break;
				case ArgType.D:
					ArgString += "D";
					break;
				case ArgType.DB:
					ArgString += "DB";
					break;
				case ArgType.P:
					ArgString += "P Flag";
					break;
				case ArgType.PB:
					ArgString += "Program Bank";
					break;
				case ArgType.S:
					ArgString += "S";
					break;
				case ArgType.Const:
					ArgString += "#";

					if (arg == 1) {
						ArgString += UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + " ";
					}else if(arg == 2) {
						ArgString += UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4") + " ";
					}else if(arg == 3) {
						// A 3-byte immediate in ROM range is converted to a ROM offset in the same
						// way as a long address.
						if (SFCDisasm.CheckROMRangeOnRAM(ar.Get3Byte(pos + 1))) {
							ArgString += UtilClass.HexPrefix + SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos + 1)).ToString("X6") + " ";
						} else {
							ArgString += UtilClass.HexPrefix + ar.Get3Byte(pos + 1).ToString("X6") + " ";
						}
					}
					break;
				case ArgType.StackR:
					ArgString += "Stack(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + ")";
					break;
				case ArgType.StackR_Y:
					ArgString += "Stack(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + "+Y)";
					break;
				case ArgType.DP:
					ArgString += "DP(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + ")";
					break;
				case ArgType.DP_R:
					ArgString += "DP Register";
					break;
				case PluginBase.ArgType.DP_X:
					ArgString += "DP(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + "+X)";
					break;
				case PluginBase.ArgType.DP_Y:
					ArgString += "DP(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + "+Y)";
					break;
				case ArgType.IndDP:
					ArgString += UtilClass.HexPrefix + "(DP(" + UtilClass.HexPrefix + ar.Get1Byte(pos + 1).ToString("X2") + "))";
					break;
				case ArgType.IndDP_X:
					ArgString += UtilClass.HexPrefix + "(DP(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + "+X))";
					break;
				case ArgType.IndDP_Y:
					ArgString += UtilClass.HexPrefix + "(" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + ")+Y";
					break;
				case ArgType.Addr:
					ArgString += UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4");
					break;
				case PluginBase.ArgType.Addr_X:
					ArgString += UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4") + "+X";
					break;
				case PluginBase.ArgType.Addr_Y:
					ArgString += UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4") + "+Y";
					break;
				case ArgType.IndAddr:
					ArgString += UtilClass.HexPrefix + "(" + UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4") + ")";
					break;
				case PluginBase.ArgType.IndAddr_X:
					ArgString += UtilClass.HexPrefix + "(" + UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4") + ")+X";
					break;
				case PluginBase.ArgType.IndAddr_Y:
					ArgString += UtilClass.HexPrefix + "(" + UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4") + ")+Y";
					break;
				// Long operands in the ROM range are shown as ROM offsets, as in GetTargetString.
				case ArgType.Long:
					if (SFCDisasm.CheckROMRangeOnRAM(ar.Get3Byte(pos + 1))) {
						ArgString += UtilClass.HexPrefix + SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos + 1)).ToString("X6");
					} else {
						ArgString += UtilClass.HexPrefix + ar.Get3Byte(pos + 1).ToString("X6");
					}
					break;
				case PluginBase.ArgType.Long_X:
					if (SFCDisasm.CheckROMRangeOnRAM(ar.Get3Byte(pos + 1))) {
						ArgString += UtilClass.HexPrefix + SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(pos + 1)).ToString("X6") +"+X";
					} else {
						ArgString += UtilClass.HexPrefix + ar.Get3Byte(pos + 1).ToString("X6") +"+X";
					}
					break;
				case ArgType.IndLong:
					ArgString += UtilClass.HexPrefix + "(DP[" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + "])";
					break;
				case ArgType.IndLong_Y:
					ArgString += UtilClass.HexPrefix + "(DP[" + UtilClass.HexPrefix + ar.Get1Byte(pos+1).ToString("X2") + "])+Y";
					break;
				case ArgType.Zero:
					ArgString += "#" + UtilClass.HexPrefix + "00";
					break;
			}

			return ArgString;
		}

		/// <summary>
		/// Builds the pseudo-code line as Contents, then target, then operator, then argument. E.g.
		/// with Contents empty, tt A, at Const, att Sub and operand 05, the result is A-=# followed
		/// by HexPrefix, 05 and a space. pos then advances by the operand size only, and Parse adds
		/// the opcode byte afterward. m, x and BrInfo are passed by reference so overrides can
		/// change the flags, which Parse records as post_m and post_x.
		/// </summary>
		public virtual String MakeContents(ByteArrayList ar, ref int pos, ref bool m, ref bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg,ref Dictionary<int, BranchInfo> BrInfo  ){
			string Contents = "";
			// The size is taken before pos changes, so the target and argument both read their
			// operands from pos+1.
			int ArgLength = this.GetArgSize(m, x);
			Contents = Contents + this.Contents;
			Contents = Contents + this.GetTargetString(ar, pos, m, x, ROMIndex, SRArg, ArgLength);

			// Shift and rotate kinds print the same one-bit shift text, RSH with ROR and LSH with
			// ROL.
			switch (this.att) {
				case ActionType.Set:
					Contents += "=";
					break;
				case ActionType.Add:
					Contents += "+=";
					break;
				case ActionType.Sub:
					Contents += "-=";
					break;
				case ActionType.Inc:
					Contents += "++";
					break;
				case ActionType.Dec:
					Contents += "--";
					break;
				case ActionType.RSH:
				case ActionType.ROR:
					Contents += ">>1";
					break;
				case ActionType.LSH:
				case ActionType.ROL:
					Contents += "<<1";
					break;
				case ActionType.And:
					Contents += "&=";
					break;
				case ActionType.Or:
					Contents += "|=";
					break;
				case ActionType.Xor:
					Contents += " ^ ";
					break;
				case ActionType.BIT:
					Contents += " & ";
					break;
				case ActionType.COP:
					Contents += UtilClass.HexPrefix+"00FFE4";
					break;
				case ActionType.BRK:
					Contents += UtilClass.HexPrefix + "00FFE6";
					break;
				case PluginBase.ActionType.TRB:
					Contents += " ^ ";
					break;
				case PluginBase.ActionType.TSB:
					Contents += " | ";
					break;
			}

			Contents = Contents + this.GetArgString(ar, pos, m, x, ROMIndex, SRArg, ArgLength);
			pos = pos + ArgLength;
			return Contents;
		}

		/// <summary>
		/// Fixed size by default; the m- and x-dependent subclasses return 2 or 1 from the matching
		/// flag.
		/// </summary>
		public virtual int GetArgSize(bool m, bool x) {
			return ArgSize;
		}

		/// <summary>
		/// Returns -1 here; the automatic scans in SFCDisasm compare the value from this method
		/// against Endpos to grow the fragment end.
		/// </summary>
		public virtual int GetEnd(ByteArrayList ar, int pos, bool m, bool x) {
			return -1;
		}

		/// <summary>
		/// Builds assembler-style text: the mnemonic, a space, # for immediates, then the operand
		/// as one hex value of 2, 4 or 6 digits after HexPrefix. The suffix is chosen in order:
		/// X-indexed kinds, then stack-relative indirect Y (which wraps the operand as (op,S),Y),
		/// then Y-indexed kinds, then plain stack-relative. The first match wins, so a form whose
		/// at and tt fall in two groups gets the earlier suffix.
		/// </summary>
		public virtual string MakeSource(ByteArrayList ar, int pos, bool m, bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg) {
			string Src = "";
			string Arg = "";
			Src = Src + Mnemonic + " ";
			int ArgLength = this.GetArgSize(m, x);

			if (at == ArgType.Const) {
				Arg += "#";
			}

			if (ArgLength == 1) {
				Arg = Arg + UtilClass.HexPrefix + ar.Get1Byte(pos + 1).ToString("X2");
			} else if (ArgLength == 2) {
				Arg = Arg + UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4");
			} else if (ArgLength == 3) {
				Arg = Arg + UtilClass.HexPrefix + ar.Get3Byte(pos + 1).ToString("X6");
			}

			if (at == ArgType.IndAddr_X || at == ArgType.Addr_X || at == ArgType.Long_X ||
				at == ArgType.DP_X ||
				tt == TargetType.IndAddr_X || tt == TargetType.Addr_X ||
				tt == TargetType.Long_X || tt == TargetType.DP_X
				) {
				Arg += ",X";
			} else if (at == ArgType.StackR_Y || tt == TargetType.StackR_Y) {
				Arg = "("+Arg+",S),Y";
			} else if (at == ArgType.IndAddr_Y ||
				at==ArgType.Addr_Y ||
				at==ArgType.DP_Y||
				tt == TargetType.Addr_Y ||
				tt == TargetType.DP_Y
				) {
				Arg += ",Y";
			} else if (at == ArgType.StackR ||tt == TargetType.StackR) {
				Arg += ",S";
			}

			pos = pos + ArgLength;
			return Src + Arg;


		}

		/// <summary>
		/// Advances pos past the operand only, using the flags as they stand before this
		/// instruction; callers add 1 for the opcode. m and x are passed by reference so overrides
		/// can carry flag changes into the following instructions.
		/// </summary>
		public virtual void SearchInstructionEnd(ByteArrayList ar,ref int pos,ref bool m,ref bool x,ROMIndexDictionary ROMMapIndex,SRIndexDictionary SRArg) {
			int ArgLength = GetArgSize(m, x);
			pos = pos + ArgLength;
		}

		/// <param name="pos">Instruction Start Position</param>
		public virtual bool CheckSRDefined(ByteArrayList ar,int pos,ROMIndexDictionary ROMMapIndex,SRIndexDictionary SRIndex,out string srname) {
			
			srname = "";
			return false;
		}
	}

	/// <summary>
	/// Always joins target and argument with "=", whatever att holds; the constructor also sets att
	/// to Set.
	/// </summary>
	public class Mnemonic65816Set : Mnemonic65816 {
		public Mnemonic65816Set() {
			att = ActionType.Set;
		}
		public override String MakeContents(ByteArrayList ar, ref int pos, ref bool m, ref bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg, ref Dictionary<int, BranchInfo> BrInfo) {
			string Contents = "";
			int ArgLength = this.GetArgSize(m, x);
			Contents = Contents + this.Contents;
			Contents = Contents + this.GetTargetString(ar, pos, m, x, ROMIndex, SRArg, ArgLength);
			Contents += "=";
			Contents = Contents + this.GetArgString(ar, pos, m, x, ROMIndex, SRArg, ArgLength);
			pos = pos + ArgLength;
			return Contents;
		}
	}

	/// <summary>
	/// Operand size follows the m flag: 2 bytes when m is false, 1 when it is true.
	/// </summary>
	class Mnemonic65816SetmDep : Mnemonic65816Set {
		public Mnemonic65816SetmDep() {
		}
		public override int GetArgSize(bool m, bool x) {
			if (m==false) {
				return 2;
			}
			return 1;
		}
	}

	/// <summary>
	/// Operand size follows the x flag: 2 bytes when x is false, 1 when it is true.
	/// </summary>
	class Mnemonic65816SetxDep : Mnemonic65816Set {
		public Mnemonic65816SetxDep() {
		}
		public override int GetArgSize(bool m, bool x) {
			if (x==false) {
				return 2;
			}
			return 1;
		}
	}

	public class Mnemonic65816ADC : Mnemonic65816 {

		public Mnemonic65816ADC() {
			this.tt = TargetType.A;
			this.att = ActionType.Add;
			this.Mnemonic = "ADC";
		}

		/// <summary>
		/// Renders add-with-carry as target+=(argument+c), e.g. A+=(# then HexPrefix then 05+c) for
		/// a one-byte immediate 05.
		/// </summary>
		public override String MakeContents(ByteArrayList ar, ref int pos, ref bool m, ref bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg, ref Dictionary<int, BranchInfo> BrInfo) {
			string Contents = "";
			int ArgLength = this.GetArgSize(m, x);
			Contents = Contents + this.Contents;
			Contents = Contents + this.GetTargetString(ar, pos, m, x, ROMIndex, SRArg, ArgLength);

			Contents += "+=(";

			Contents = Contents + this.GetArgString(ar, pos, m, x, ROMIndex, SRArg, ArgLength);
			// Trim removes the trailing space that a Const argument carries, so +c follows the
			// value directly.
			Contents = Contents.Trim() + "+c)";

			pos = pos + ArgLength;
			return Contents;
		}
	}
}
