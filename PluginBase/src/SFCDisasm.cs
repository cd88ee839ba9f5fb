/*
 * Holds the shared state for disassembling the byte list ar: the opcode table, the ROM base bank,
 * the current m and x flags, and a per-address table of flag overrides. Address helpers map
 * between ROM offsets and CPU addresses for LoROM or HiROM, following what ROMBasicInfo reports.
 * The rest of the class uses these helpers to print operands and resolve jump targets. Parse
 * decodes one instruction into a ProgramElem and carries the flags on to the next call. ParseAuto
 * and ParseAuto2 step through code, tracking the farthest address reached, to find where a routine
 * ends.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;

namespace PluginBase {

	/// <summary>
	/// SFCの逆アセンブルコードを扱うクラス
	/// シングルトン
	/// </summary>
	public static class SFCDisasm {
		public static ByteArrayList ar = null;
		public static ROMIndexDictionary ROMIndexTable;
		public static SRIndexDictionary SRIndexTable;
		/// <summary>
		/// ROMマップのベースバンク
		/// これにこのクラスが持つ16ビットアドレスを足していくと、絶対アドレスが取得できる
		/// </summary>
		private static int ROMBaseBank = 0xC00000;
		/// <summary>
		/// Opcode table; Parse treats a null from GetMnemonic as an opcode without an entry.
		/// </summary>
		public static MnemonicList65816 mnlist = new MnemonicList65816();

		/// <summary>
		/// Xフラグ
		/// 呼び出し元が少なく、入れ子になっているようなところもないので、わざわざクラス化して固有のインスタンスを作る必要もないのでグローバル変数で
		/// </summary>
		private static bool x = false;

		/// <summary>
		/// Mフラグ
		/// 呼び出し元が少なく、入れ子になっているようなところもないので、わざわざクラス化して固有のインスタンスを作る必要もないのでグローバル変数で
		/// </summary>
		private static bool m = false;

		/// <summary>
		/// CallType フォーム上のどの表示方式が選ばれているか
		/// 呼び出し元が少なく、入れ子になっているようなところもないので、わざわざクラス化して固有のインスタンスを作る必要もないのでグローバル変数で
		/// </summary>
		private static bool ct = true;

		/// <summary>
		/// Flag overrides keyed by instruction position; Parse and SplitBytesForEdit use an entry
		/// at their position in place of the carried m and x, and ClearInfo empties the table.
		/// </summary>
		private static Dictionary<int, BranchInfo> BrInfo = new Dictionary<int, BranchInfo>();

		/// <summary>
		/// Aのニーモニック
		/// 毎回処理中に文字列生成するのも効率低いので、文字列定数に保持しておく
		/// </summary>
		public static readonly string A = "A";		
		
		/// <summary>
		/// Xのニーモニック
		/// 毎回処理中に文字列生成するのも効率低いので、文字列定数に保持しておく
		/// </summary>
		public static readonly string X = "X";

		/// <summary>
		/// Yのニーモニック
		/// 毎回処理中に文字列生成するのも効率低いので、文字列定数に保持しておく
		/// </summary>
		public static readonly string Y = "Y";

		/// <summary>
		/// モードがBRKのもの
		/// </summary>
		public static void ReplaceBRK(Mnemonic65816 obj) {
			mnlist.ReplaceBRK(obj);
		}

		/// <summary>
		/// モードがCOPのもの
		/// </summary>
		public static void ReplaceCOP(Mnemonic65816 obj) {
			mnlist.ReplaceCOP(obj);
		}

		/// <summary>
		/// Accepts only a bare two-character hex string such as C0; a $ or 0x prefix, any other
		/// length, or a parse failure gives false.
		/// </summary>
		public static bool CheckBankStr(String str) {
			if (str.StartsWith("$") || str.StartsWith("0x")) {
				return false;
			}

			if (str.Length == 2) {
				try {
					int i = UtilClass.ParseHex(str);
					if (i >= 0 && i < 256) {
						return true;
					}
				} catch {
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// ROMマップのベースバンクを設定する
		/// </summary>
		/// <param name="str">ベースとなるバンク（0から255までで入っている値）</param>
		public static void SetROMBaseBank(String str) {
			if (CheckBankStr(str)) {
				// Appending 0000 turns the bank into its base address, e.g. C0 gives 0xC00000.
				ROMBaseBank = UtilClass.ParseHex(str + "0000");
			}
		}

		/// <summary>
		/// ROMマップのベースバンクを取得する
		/// </summary>
		public static string GetROMBaseBank() {
			// The inverse of SetROMBaseBank: 0xC00000 gives C0.
			return (ROMBaseBank >> 16).ToString("X2");
		}

		/// <summary>
		/// MフラグとXフラグを設定する
		/// </summary>
		/// <param name="m1">Mフラグ</param>
		/// <param name="x1">Xフラグ</param>
		public static void SetMX(bool m1, bool x1) {
			m = m1;
			x = x1;
		}

		/// <summary>
		/// 表示方式を設定する
		/// </summary>
		/// <param name="ct1">どの表示方式が選ばれているか</param>
		public static void SetSize(bool ct1) {
			ct = ct1;
		}

		/// <summary>
		/// 対象のアドレスがROMかRAMか
		/// </summary>
		/// <param name="addr">CPUから見た絶対アドレス</param>
		public static bool CheckROMRangeOnRAM(int addr) {
			// HiROM accepts the 4 MB window starting at the base bank, or 0x400000 to 0x7DFFFF.
			// LoROM accepts only the upper half of a bank (low 16 bits 0x8000 and up) in banks
			// 0x80 to 0xFF or 0x00 to 0x6F, e.g. 0x018000 is ROM but 0x010000 is not.
			if (ROMBasicInfo.IsHiROM) {
				if (addr >= ROMBaseBank && addr <= ROMBaseBank + 0x3FFFFF) {
					return true;
				} else if (addr >= 0x400000 && addr <= 0x7DFFFF) {
					return true;
				}
			} else {
				if (addr >= 0x808000 && addr <= 0xFFFFFF) {
					int lowpart = addr & 0xFFFF;
					if (lowpart >= 0x8000 && lowpart <= 0xFFFF) {
						return true;
					}
					return false;
				}
				if (addr >= 0x008000 && addr <= 0x6FFFFF) {
					int lowpart = addr & 0xFFFF;
					if (lowpart >= 0x8000 && lowpart <= 0xFFFF) {
						return true;
					}
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// 16ビットアドレスがROMかRAMか
		/// </summary>
		/// <param name="addr">16ビットアドレス</param>
		public static bool CheckROMRangeOnRAML2B(int addr) {

			// HiROM counts every 16-bit address as ROM; LoROM counts only 0x8000 to 0xFFFF.
			if (ROMBasicInfo.IsHiROM) {
				return true;
			} else {
				if (addr >= 0x8000 && addr <= 0xFFFF) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// ROMアドレス（ROMサイズ+SRAMサイズ）を、CPU側から見たアドレスに変換する
		/// </summary>
		/// <param name="addr">ROMアドレス</param>
		public static int ConvertROMtoRAMAddress(int addr) {
			// HiROM adds the base bank to offsets below 0x400000. LoROM leaves 0x7E0000 to
			// 0x7FFFFF unchanged and maps each 0x8000-byte chunk into the upper half of its own
			// bank.
			if (ROMBasicInfo.IsHiROM) {
				if (addr < 0x400000) {
					return addr + ROMBaseBank;
				} else {
					return addr;
				}
			}
			if ((addr >= 0x7E0000 && addr <= 0x7FFFFF)) {
				return addr;
			}
			// E.g. 0x012345: 0x02468A masked to 0x020000, plus 0x2345, plus 0x8000 gives 0x02A345.
			return ((addr << 1) & 0x7F0000) + (addr & 0x7FFF) + 0x8000;
		}

		/// <summary>
		/// ROMの16ビットアドレスと、なにページ目かという情報を指定して、CPU側から見た絶対アドレスに変換する
		/// </summary>
		/// <param name="l2baddr">16ビットアドレス</param>
		/// <param name="bank">ページを指す0x8000刻みのROMアドレス</param>
		public static int ConvertROMtoRAMAddressL2B(int l2baddr, int bank) {
			if (ROMBasicInfo.IsHiROM) {
				// Keeps only the 16-bit part of the CPU address for ROM offset l2baddr plus bank.
				return SFCDisasm.ConvertROMtoRAMAddress(l2baddr + bank) & 0xFFFF;
			}
			return SFCDisasm.ConvertROMtoRAMAddress(l2baddr + bank) & 0xFFFF;
		}

		/// <summary>
		/// CPU側から見たアドレスをROMアドレスに変換する
		/// </summary>
		/// <param name="addr">CPU側から見たアドレス</param>
		/// <returns></returns>
		public static int ConvertRAMtoROMAddress(int addr) {
			// HiROM subtracts the base bank; an address below it but at or above 0x400000, and any
			// lower address, comes back unchanged.
			if (ROMBasicInfo.IsHiROM) {
				if (addr >= ROMBaseBank) {
					return addr - ROMBaseBank;
				} else if (addr >= 0x400000) {
					return addr;
				}
			} else {
				if (addr >= 0x7E0000 && addr <= 0x7FFFFF) {
					return addr;
				}
				// The inverse of the LoROM mapping: 0x02A345 gives 0x010000 plus 0x2345, which is
				// 0x012345. The 0x80 bank bit is dropped, so 0x82A345 maps to the same offset.
				return ((addr & 0x7F0000) >> 1) + (addr & 0x7FFF);
			}
			return addr;
		}

		/// <summary>
		/// 親アドレスから見た相対アドレス（16bitアドレス）よりさらに上位のページを計算し、ROMアドレスを算出する
		/// </summary>
		/// <param name="l2baddr">親アドレスから見た相対アドレス</param>
		/// <param name="curromaddr">親アドレスをROMアドレスにしたもの</param>
		public static int ConvertRAMtoROMAddressL2B(int l2baddr, int curromaddr) {
			// Places a 16-bit operand in the bank of the instruction's CPU address. It returns the
			// offset within that bank in HiROM, or within the 0x8000 chunk in LoROM;
			// GetDestinationAddress adds the bank back.
			int higherpart;

			if (ROMBasicInfo.IsHiROM) {
				higherpart = SFCDisasm.ConvertROMtoRAMAddress(curromaddr) & 0xFF0000;
				return SFCDisasm.ConvertRAMtoROMAddress(l2baddr + higherpart) & 0xFFFF;
			}
			higherpart = SFCDisasm.ConvertROMtoRAMAddress(curromaddr) & 0xFF8000;
			// Operands from 0x8000 to 0xFFFF go through the ROM mapping; lower ones keep only
			// their low 15 bits.
			if (CheckROMRangeOnRAML2B(l2baddr)) {
				return SFCDisasm.ConvertRAMtoROMAddress(l2baddr + higherpart) & 0x7FFF;
			} else {
				return (l2baddr + higherpart) & 0x7FFF;
			}
		}

		/// <summary>
		/// Decodes the instruction at pos into dr, appending hex, source and pseudo-code text.
		/// MakeVal and MakeSource run first because MakeContents moves pos past the operand, and
		/// the final increment covers the opcode, so pos ends 1 plus the operand size later. dr.m
		/// and dr.x hold the flags used for this instruction, and post_m and post_x hold the flags
		/// it leaves for the next call. An opcode without an entry consumes one byte and is marked
		/// NO ENTRY.
		/// </summary>
		public static void Parse(ref int pos, ref ProgramElem dr) {
			dr.Addr = pos;
			Mnemonic65816 curmn = mnlist.GetMnemonic(ar.Get1Byte(pos));
			if (curmn != null) {

				// A recorded override replaces the carried flags before any size is computed.
				if (BrInfo.ContainsKey(pos)) {
					m = BrInfo[pos].m;
					x = BrInfo[pos].x;
				}

				dr.Vals += curmn.MakeVal(ar, pos, m, x, ROMIndexTable, SRIndexTable);
				dr.Source += curmn.MakeSource(ar, pos, m, x, ROMIndexTable, SRIndexTable);
				dr.m = m;
				dr.x = x;
				dr.Comment += curmn.MakeContents(ar, ref pos, ref m, ref x, ROMIndexTable, SRIndexTable, ref BrInfo);
				dr.post_m = m;
				dr.post_x = x;

				string dummy = string.Empty;
				// dr.Addr still holds the start, so these lookups see the opcode rather than the
				// advanced pos.
				dr.srundefined = curmn.CheckSRDefined(ar, dr.Addr, ROMIndexTable, SRIndexTable, out dummy);
				dr.srcall = dummy;
				dr.JumpTo = GetDestinationAddress(dr.Addr);
			} else {
				dr.Vals += ar.Get1Byte(pos).ToString("X2");
				dr.Source += "NO ENTRY";
				dr.Comment += "NO ENTRY";
			}
			pos = pos + 1;
		}

		/// <summary>
		/// auto解析用
		/// </summary>
		/// <param name="pos">命令の開始地点</param>
		/// <param name="Endpos">記録されている最後の部分</param>
		public static bool ParseAuto(ref int pos, ref int Endpos) {

			// Steps one instruction during automatic analysis and raises Endpos to the value
			// GetEnd reports when it is larger. It returns true once a return or a
			// Mnemonic65816Jump7C instruction is reached with nothing recorded past it. The
			// carried m and x are used without BrInfo overrides.
			Mnemonic65816 curmn = mnlist.GetMnemonic(ar.Get1Byte(pos));
			if (curmn == null) {
				return false;
			}

			int InstEnd = curmn.GetEnd(ar, pos, m, x);

			// 分岐を無視する
			if (curmn is Mnemonic65816JumpNormal) {
				// Targets of normal jumps are kept from stretching the fragment end.
				InstEnd = 0;
			}

			if (InstEnd > Endpos) {
				// Grow frag-end
				Endpos = InstEnd;
			}

			// 命令の実行位置を進める部分
			curmn.SearchInstructionEnd(ar, ref pos, ref m, ref x, ROMIndexTable, SRIndexTable);
			pos = pos + 1;


			// pos - 1 is this instruction's last byte; e.g. a one-byte return at 0x100 with Endpos
			// 0x0F0 leaves pos at 0x101 and ends the fragment.
			if (curmn is Mnemonic65816Return && Endpos <= pos - 1) {
				return true;
			} 

			if (curmn is Mnemonic65816Jump7C && Endpos <= pos - 1) {
				return true;
			}


			return false;
		}

		/// <summary>
		/// auto解析用  
		/// スペシャル解析
		/// </summary>
		/// <param name="pos">命令の開始地点</param>
		/// <param name="Endpos">記録されている最後の部分</param>
		/// <returns>-1:正常 1:RETURN 2:RTS 3:RTI</returns>
		public static int ParseAuto2(int StartPos, ref int pos, ref int Endpos) {

			// Like ParseAuto, but relative to the routine start StartPos. It returns -1 to
			// continue, or a code that ends the routine with Endpos set to pos. pos is advanced
			// past the operand before the checks, so within them pos is this instruction's last
			// byte.
			Mnemonic65816 curmn = mnlist.GetMnemonic(ar.Get1Byte(pos));
			if (curmn == null) {
				return -1;
			}

			int InstEnd = curmn.GetEnd(ar, pos, m, x);
			curmn.SearchInstructionEnd(ar, ref pos, ref m, ref x, ROMIndexTable, SRIndexTable);
			// 要件（サブルーチンが終了したかどうかを見る）
			// １＜現在の命令が参照するアドレスの最大値＜このループ中にすでに探索したバイトの最大値　
			// 
			// 上の条件を満たしたら、そのサブルーチン自体の帰着点になるので、探索を終了して再帰的に戻る
			// 
			// 現在の命令が参照するアドレスの最大値を取らないと、後で処理される分岐命令が完結した、不正な命令列がサブルーチンに含まれてしまう


			if (curmn is Mnemonic65816Return) {
				// Endがサブルーチン外へ外れる数値（前方参照）のとき、Endposをposにするのは不適切
				if ((InstEnd > Endpos ? InstEnd : Endpos) <= pos) {
					Endpos = pos;
					// For a return with no operand, pos is still on its opcode, so this reads that
					// byte: 0x60 gives 2, any other value gives 3.
					if (ar.Get1Byte(pos) == 0x60) {
						return 2;
					}
					return 3;
				}
			} else if (curmn is Mnemonic65816Jump7C) {
				// Endがサブルーチン外へ外れる数値（前方参照）のとき、Endposをposにするのは不適切
				if ((InstEnd > Endpos ? InstEnd : Endpos) <= pos) {
					Endpos = pos;
					return 1;
				}
			} else if (curmn is Mnemonic65816JumpNormal || curmn is Mnemonic65816BranchAlways) {
				// A jump or always-taken branch ends the routine when its GetEnd value lies before
				// StartPos or beyond everything recorded, provided nothing recorded lies past this
				// instruction.
				if (InstEnd < StartPos && Endpos <= pos) {
					Endpos = pos;
					return 1;
				}
				if (InstEnd > Endpos && Endpos <= pos) {
					Endpos = pos;
					return 1;
				}


				// 分岐先が遠く離れている場合、近い分岐しない命令と同等に扱う（BRLは分岐命令だとは思うのだが)
				if (Math.Abs(InstEnd - pos) > 0x80) {
					// Zeroing keeps a distant target from raising Endpos below.
					InstEnd = 0;
				}
			}

			if (InstEnd > Endpos) {
				// Grow frag-end
				Endpos = InstEnd;
			}
			// When scanning continues, Endpos always covers the current instruction.
			if (pos > Endpos) {
				Endpos = pos;
			}

			

			// 命令の実行位置を進める部分
			pos = pos + 1;


			
			return -1;
		}

		/// <summary>
		/// 逆アセンブル可能な位置か判定する
		/// </summary>
		/// <param name="StartPos">判定開始位置</param>
		/// <param name="CallType">呼び出し方式</param>
		public static bool CheckDisassembable(int StartPos, int CallType) {

			bool rtnflg = false;

			// Rejects a start whose four bytes are all 0x00 or all 0xFF. It also rejects 0x3FFFFF,
			// and with CallType 2 any position whose low 16 bits are 0xFFFF.
			for (int i = StartPos; i < StartPos + 4; i++) {
				if (ar.Get1Byte(i) != 0) {
					rtnflg = true;
					break;
				}
			}

			if (rtnflg) {
				rtnflg = false;
				for (int i = StartPos; i < StartPos + 4; i++) {
					if (ar.Get1Byte(i) != 0xFF) {
						rtnflg = true;
						break;
					}
				}
			}
			if (rtnflg) {
				if (StartPos == 0x3FFFFF) {
					rtnflg = false;
				}
				if (CallType == 2) {
					if ((StartPos & 0xFFFF) == 0xFFFF) {
						rtnflg = false;
					}
				}
			}
			return rtnflg;
		}

		/// <summary>
		/// 分解後の情報を消す
		/// </summary>
		public static void ClearInfo() {
			BrInfo.Clear();
		}

		/// <summary>
		/// Editable hex split for the instruction at pos; an override from BrInfo changes only the
		/// local flag copies. An opcode without an entry gives its single byte and a space.
		/// </summary>
		public static string SplitBytesForEdit(ByteArrayList ar, int pos, bool m, bool x) {
			Mnemonic65816 curmn = mnlist.GetMnemonic(ar.Get1Byte(pos));
			if (curmn != null) {
				if (BrInfo.ContainsKey(pos)) {
					m = BrInfo[pos].m;
					x = BrInfo[pos].x;
				}
				return curmn.MakeValForEdit(ar,pos,m,x,ROMIndexTable,SRIndexTable);
			} else {
				return ar.Get1Byte(pos).ToString("X2") + " ";
			}
		}

		/// <summary>
		/// ある値を入れたとき、バンクの値は何になるか
		/// </summary>
		/// <param name="addr">バンク値を含んだアドレス</param>
		/// <returns>内部ROM上のアドレスとして変換して返す</returns>
		public static int GetCurrentBank(int addr) {
			// Bank start for a ROM offset, using 64 KB banks in HiROM and 32 KB in LoROM; e.g.
			// 0x012345 gives 0x010000 in LoROM.
			if (ROMBasicInfo.IsHiROM) {
				return addr & 0xFF0000;
			} else {
				return addr & 0xFF8000;
			}
		}

		/// <summary>
		/// そのアドレスが含まれるバンクの最後のアドレス
		/// </summary>
		/// <param name="addr">バンクを含んだアドレス値</param>
		public static int GetCurrentBankEnd(int addr) {
			// E.g. 0x012345 gives 0x017FFF in LoROM and 0x01FFFF in HiROM.
			if (ROMBasicInfo.IsHiROM) {
				return (addr & 0xFF0000) + 0x10000 - 1;
			} else {
				return (addr & 0xFF8000) + 0x8000 - 1;
			}
		}

		/// <summary>
		/// Returns the ROM offset that an instruction at ROM offset addr transfers to, or -1 when
		/// no case applies. A 16-bit operand is placed in the current bank; e.g. in LoROM an
		/// operand 0xA345 at 0x012000 resolves to 0x012345. A 24-bit operand is converted to a ROM
		/// offset when in ROM range and returned unchanged otherwise.
		/// </summary>
		public static int GetDestinationAddress(int addr) {
			byte b = ar.Get1Byte(addr);
			Mnemonic65816 curmn = mnlist.GetMnemonic(b);
			if (curmn is Mnemonic65816SC) {
				if (curmn.ArgSize == 2) {
					// 現在のバンクを補う
					int curbank = GetCurrentBank(addr);
					return (ConvertRAMtoROMAddressL2B(ar.Get2Byte(addr + 1), curbank)) + curbank;
				}
				if (!CheckROMRangeOnRAM(ar.Get3Byte(addr + 1))) {
					return ar.Get3Byte(addr + 1);
				}
				return ConvertRAMtoROMAddress(ar.Get3Byte(addr + 1));
			}  else if (curmn is Mnemonic65816Jump) {
				
				// Among jumps, only these three opcodes resolve; the others fall through to -1.
				if (b == 0x4C || b == 0x7C) {
					// 現在のバンクを補う
					int curbank = GetCurrentBank(addr);
					return (ConvertRAMtoROMAddressL2B(ar.Get2Byte(addr + 1), curbank)) + curbank;
				} else if (b == 0x5C) {
					if (!CheckROMRangeOnRAM(ar.Get3Byte(addr + 1))) {
						return ar.Get3Byte(addr + 1);
					}
					return ConvertRAMtoROMAddress(ar.Get3Byte(addr + 1));
				}

			} else if (curmn is Mnemonic65816BranchAlways) {
				if (b == 0x82) {
					// Relative targets count from the byte after the instruction: a 1-byte offset
					// from addr + 2, a 2-byte one from addr + 3. E.g. a 1-byte offset of -2 at
					// 0x1000 gives 0x1000.
					return ar.Get2ByteShort(addr + 1) + addr + 3;
				} else if (b == 0x80) {
					return ar.Get1ByteSByte(addr + 1) + addr + 2;
				}
				
			} else if (curmn is Mnemonic65816Branch) {
				return addr + 2 + ar.Get1ByteSByte(addr + 1);
			}

			return -1;
		}


		/// <summary>
		/// コードジャンプ命令を判定する
		/// </summary>
		/// <returns>trueならコードジャンプ命令</returns>
		public static bool IsNormalJSRJMP(byte Instruction) {
			// A fixed opcode list, independent of the instance classes that IsNormalJMP checks.
			if (Instruction == 0x20 || Instruction == 0x22 || Instruction == 0x4c ||
				Instruction == 0x5c || Instruction == 0x80 || Instruction == 0x82) {
				return true;
			}
			return false;
		}

		public static bool IsNormalJMP(byte Instruction) {
			Mnemonic65816 mn = mnlist[Instruction];
			if ( mn is Mnemonic65816Branch || mn is Mnemonic65816JumpNormal) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// branch命令を判定する
		/// </summary>
		/// <returns>trueならbranchコード命令</returns>
		public static bool IsBranch(byte Instruction) {
			Mnemonic65816 mn = mnlist[Instruction];
			if (mn is Mnemonic65816Branch) {
				return true;
			}
			return false;
		}


		/// <summary>
		/// ロングアドレスの値を取る命令を判定する
		/// </summary>
		/// <returns>trueならばlongアドレスを取る命令</returns>
		public static bool TakeLongArg(byte Instruction) {
			// Opcode 0 never counts as taking a long operand; for any other opcode, a table
			// ArgSize of 3 decides.
			if (Instruction == 0) {
				return false;
			}
			if (mnlist[Instruction].ArgSize == 3) {
				return true;
			}
			return false;
		}
	}
}
