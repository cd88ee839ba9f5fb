/*
 * Reads and writes fields of the cartridge header held in the shared byte list ar, which must be
 * assigned before any property is used. The layout is detected from the header checksum pair, and
 * the other properties read or write at the LoROM, HiROM or ExHiROM position that detection
 * selects. The checksum getter computes a sum over the whole image, while the setter stores a
 * value together with its complement.
 */
using System;
using System.Text;

namespace PluginBase {
	/// <summary>
	/// ROMの基本情報を扱うクラス
	/// シングルトン
	/// </summary>
	public static class ROMBasicInfo {

		public static readonly int LoRomRomInfoPos = 0x7FC0;			// LoROM ROM情報開始位置
		public static readonly int HiRomRomInfoPos = 0xFFC0;			// HiROM ROM情報開始位置
		public static readonly int ExHiromROMInfoPos = 0x40FFC0;		// ExHiROM ROM情報開始位置
		public static readonly int LoRomChecksumPos = 0x7FDC;			// LoROM ROMチェックサム開始位置
		public static readonly int HiRomChecksumPos = 0xFFDC;			// HiROM ROM チェックサム開始位置
		public static readonly int ExHiRomChecksumPos = 0x40FFDC;		// ExHiROM ROMチェックサム開始位置
		public static readonly int RomMakeupPos = 0x15;					// ROM情報のメイクアップ位置

		/// <summary>
		/// バイト配列リスト
		/// </summary>
		public static ByteArrayList ar = null;

		/// <summary>
		/// HiROMか取得する
		/// </summary>
		/// <returns>HiROMならtrue/LoROMならfalse</returns>
		public static bool IsHiROM {
			get {
				// HiROM when the complement and checksum words at 0xFFDC sum to 0xFFFF, e.g.
				// 0xEDCB and 0x1234; any other header counts as LoROM.
				if (ar.Get2Byte(HiRomChecksumPos) + ar.Get2Byte(HiRomChecksumPos + 2) == 0xFFFF) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// ExHiROMか取得する
		/// </summary>
		/// <returns>trueならExHiROM</returns>
		public static bool IsExHiROM {
			get {
				// ExHiROM requires HiROM and a low nibble of 5 in the makeup byte at 0xFFD5.
				if (IsHiROM && (ar.Get1Byte(HiRomRomInfoPos + RomMakeupPos) & 0xF) == 0x5) {
					return true;
				}
				return false;
			}
		}

		public static bool IsFastROM {
			get {
				if (IsHiROM) {
					// Fast ROM when the high nibble of the makeup byte at the detected header is
					// 3.
					if (((ar.Get1Byte(HiRomRomInfoPos + RomMakeupPos) & 0xF0) >> 4) == 0x3) {
						return true;
					}
				} else {
					if (((ar.Get1Byte(LoRomRomInfoPos + RomMakeupPos) & 0xF0) >> 4) == 0x3) {
						return true;
					}
				}
				return false;
			}
		}

		public static UInt16 ROMCheckSum {
			get {
				// The value is computed from all bytes of ar, not read from the header.
				return CalcCheckSum_Mirror_Sum(0, ar.Count, 0x800000);
			}

			set {

				if (IsHiROM) {
					ar.Set2Byte(HiRomChecksumPos + 2, value);
					// The checksum goes after its complement, and their sum stays 0xFFFF, so
					// IsHiROM still holds after the write; ExHiROM images get the same pair at the
					// second header as well.
					ar.Set2Byte(HiRomChecksumPos, 0xFFFF - value);
					if (IsExHiROM) {
						ar.Set2Byte(ExHiRomChecksumPos + 2, value);
						ar.Set2Byte(ExHiRomChecksumPos, 0xFFFF - value);
					}
				} else {
					ar.Set2Byte(LoRomChecksumPos + 2, value);
					ar.Set2Byte(LoRomChecksumPos, 0xFFFF - value);
				}
			}
		}

		/// <summary>
		/// Sums the image as if mirrored up to a power of two. mask shrinks to the largest power of
		/// two in length, that part is summed directly and the rest recursively, and the rest's sum
		/// is doubled until it covers as much as mask. E.g. with 0x300000 bytes, mask becomes
		/// 0x200000 and the last 0x100000 bytes are counted twice. All sums wrap at 16 bits.
		/// </summary>
		private static UInt16 CalcCheckSum_Mirror_Sum(int start, int length, int mask) {
			while ((length & mask) == 0)
				mask = mask >> 1;

			UInt16 part1 = CalcCheckSumCore(start, mask);
			UInt16 part2 = 0;

			int rest = length - mask;
			if (rest > 0) {
				part2 = CalcCheckSum_Mirror_Sum(start + mask, rest, mask >> 1);

				while (rest < mask) {
					rest = rest + rest;
					part2 = (ushort)(part2 + part2);
				}
				length = mask + mask;
			}

			return (ushort)(part1 + part2);
		}

		private static UInt16 CalcCheckSumCore(int start, int length) {
			UInt16 sum = 0;
			for (int i = 0; i < length; i++) {
				sum = (ushort)(sum + ar[start + i]);
			}
			return sum;
		}

		public static String GameTitle {
			get {
				int pos=0;
				if (IsHiROM) {
					pos = ROMBasicInfo.HiRomRomInfoPos;
				} else {
					pos = ROMBasicInfo.LoRomRomInfoPos;
				}

				byte[] gtitle = new byte[21];
				for (int i = 0; i < 21; i++) {
					gtitle[i] = ar.Get1Byte(pos + i);
				}
				// Reads the 21-byte title field as ASCII and trims surrounding spaces.
				return System.Text.Encoding.ASCII.GetString(gtitle).Trim();
			}

			set {
				// The title is padded with spaces to the 21-byte field, so no byte of a longer old
				// title is left behind.
				byte[] title = System.Text.Encoding.ASCII.GetBytes(value.PadRight(21));
				if (IsHiROM) {
					ar.ReplaceBytes(HiRomRomInfoPos, title);
					if (IsExHiROM) {
						ar.ReplaceBytes(ExHiromROMInfoPos, title);
					}
				} else {
					ar.ReplaceBytes(LoRomRomInfoPos, title);
				}
			}
		}
	}
}
