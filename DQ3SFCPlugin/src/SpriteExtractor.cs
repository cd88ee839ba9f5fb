/*
 * Reads and relocates sprite data in a ROM byte list. StartPos points at a table of 3-byte
 * pointers to 4-byte records ended by 0xFF. StartPos2 points at a table of 3-byte pointers, each
 * leading to a graphic index list followed by arrangement entries, and EndPos is the block's last
 * byte. ParseOneSprite turns one sprite into placed 8x8 blocks and a size in tiles, by way of
 * MakeGraphicIndex and ParseSpriteArrangementData. ShiftAddr copies the block, moving its pointers
 * by diffaddr and renumbering its graphic indexes.
 */
using System;
using System.Collections.Generic;
using PluginBase;
using System.Drawing;

namespace DQ3SFCPlugin
{
	class SpriteExtractor
	{
		public int StartPos;
		public int StartPos2;
		public int EndPos;
		public List<int> ElemNum = new List<int>();

		/// <summary>
		/// Attribute bits: 0x80 with 0x40 gives direction 3, 0x80 alone gives 2, 0x40 alone gives
		/// 1, 0x10 makes a four-tile 16x16 block, and 0x20 picks the current index list over the
		/// static one.
		/// </summary>
		static bool IsUDown(int type)
		{
			return (type & 0x80) == 0x80;
		}

		static bool IsRLReverse(int type)
		{
			return (type & 0x40) == 0x40;
		}

		static bool IsBig(int type)
		{
			return (type & 0x10) == 0x10;
		}

		static bool UseCurrent(int type)
		{
			return (type & 0x20) == 0x20;
		}

		// OldPos until FFh
		public static int GetAnimationEndAddr(int StartAddr, ByteArrayList ar)
		{
			// Takes the 3-byte value at StartAddr minus 3 as an address and follows the pointer
			// found there, then skips 4-byte records until one starts with 0xFF; the address of
			// that terminator is returned.
			int AnimationAddr = StartAddr;
			AnimationAddr = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(AnimationAddr) - 3);
			AnimationAddr = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(AnimationAddr));

			while (ar.Get1Byte(AnimationAddr) != 0xFF)
			{
				AnimationAddr += 4;
			}
			return AnimationAddr;
		}

		public static int GetSpriteEndAddr(int StartAddr, ByteArrayList ar)
		{
			int SpriteAddr = StartAddr;
			SpriteAddr = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(SpriteAddr));
			SpriteAddr = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(SpriteAddr - 3));
			// gcount is the size of the index list, its header included, and the byte right after
			// the list holds the entry count; for gcount 8 and 2 entries the result is
			// SpriteAddr+16, the last byte of the final entry, which matches the inclusive EndPos.
			int gcount = ar.Get2Byte(SpriteAddr);
			return SpriteAddr + gcount + (4 * ar.Get1Byte(SpriteAddr + gcount));
		}

		public void ShiftAddr(ByteArrayList ar, int diffaddr, int snes4bppsindex,
								ref ByteArrayList SpriteByte, ref ByteArrayList SNES4BPPSByte)
		{
			// SpriteByte offsets are relative to StartPos; this first copy covers everything from
			// the StartPos table up to StartPos2.
			SpriteByte.AddRange(ar.GetRange(StartPos, StartPos2 - StartPos));
			int NextStartPos = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(StartPos));
			// The table ends where its first target begins, and each 3-byte pointer in it is
			// rewritten with diffaddr added.
			for (int i = StartPos; i < NextStartPos; i += 3)
			{
				SpriteByte.Set3Byte(i - StartPos, ar.Get3Byte(i) + diffaddr);
			}
			SpriteByte.AddRange(ar.GetRange(StartPos2, EndPos - StartPos2 + 1 ));

			// Get Graphic Addr List
			NextStartPos = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(StartPos2));
			SortedList<int, Snes4bppsConverter> resortList = new SortedList<int, Snes4bppsConverter>();
			// Gathers every distinct graphic index used by any list, skipping 0 and words with
			// high byte 0xFF, which mark padding runs; SortedList keeps them in ascending order.
			for (int fi = StartPos2; fi < NextStartPos; fi += 3)
			{
				SpriteByte.Set3Byte(fi - StartPos, ar.Get3Byte(fi) + diffaddr);
				int highAddr;
				highAddr = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(fi)); 
				int cLength = (ar.Get2Byte(highAddr));
				highAddr += 2;
				cLength = cLength - 2;
				// Skips the second header word, as MakeGraphicIndex does.
				ar.Get2Byte(highAddr);
				highAddr += 2;
				cLength = cLength - 2;

				while (cLength > 0)
				{
					int index = ar.Get2Byte(highAddr);
					if ((index != 0) && ((index & 0xFF00) != 0xFF00))
					{
						if (!resortList.ContainsKey(index))
						{
							Snes4bppsConverter ssc = new Snes4bppsConverter();
							ssc.orgindex = index;
							resortList.Add(index, ssc);
						}
					}
					cLength = cLength - 2;
					highAddr += 2;
				}
			}
			// New indexes are handed out in a row from snes4bppsindex in ascending order of the
			// old ones: old 0x30, 0x12, 0x30 starting at 5 give 0x12 as 5 and 0x30 as 6.
			int newindex = snes4bppsindex;
			List<Snes4bppsConverter> sortedConverters = new List<Snes4bppsConverter>();
			foreach (KeyValuePair<int, Snes4bppsConverter> kvp in resortList)
			{
				kvp.Value.newindex = newindex++;
				sortedConverters.Add(kvp.Value);
			}

			// Create new SpriteBytearray link to Graphic List
			NextStartPos = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(StartPos2));
			int Offset = StartPos2;

			for (int fi = StartPos2; fi < NextStartPos; fi += 3)
			{
				int highAddr2;
				highAddr2 = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(fi));
				int cLength2 = (ar.Get2Byte(highAddr2));
				highAddr2 += 2;
				cLength2 = cLength2 - 2;
				ar.Get2Byte(highAddr2);
				highAddr2 += 2;
				cLength2 = cLength2 - 2;

				while (cLength2 > 0)
				{
					int index = ar.Get2Byte(highAddr2);
					if ((index != 0) && ((index & 0xFF00) != 0xFF00))
					{
						Snes4bppsConverter ssc = resortList[index];
						// With Offset equal to StartPos2 this offset reduces to highAddr2 -
						// StartPos, so the index lists have to lie between StartPos and EndPos for
						// the write to land inside SpriteByte.
						SpriteByte.Set2Byte(highAddr2 - Offset + StartPos2 - StartPos,
													ssc.newindex);
					}
					cLength2 = cLength2 - 2;
					highAddr2 += 2;
				}
			}

			// Each graphic's 32 bytes, one 8x8 4bpp tile, are appended in new-index order, so a
			// tile's position equals newindex minus snes4bppsindex.
			for (int fi = 0; fi < sortedConverters.Count; fi++)
			{
				Snes4bppsConverter ssc = sortedConverters[fi];
				SNES4BPPSByte.AddRange(
					ar.GetRange(SpriteBMP.GetGraphicAddr(ssc.orgindex), 32));
			}
		}

		// if SpriteCount is -1 then SpriteCount will be decided by this function
		public List<SpriteBlockInfo> ParseOneSprite(ByteArrayList ar, out int width, out int height, ref int SpriteCount)
		{
			List<int> CurrentPicIndex = new List<int>();
			List<int> StaticPicIndex = new List<int>();
			int CurrentPos;

			// StaticPicIndex always comes from the first entry of the StartPos2 table.
			CurrentPos = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(StartPos2));
			MakeGraphicIndex(ar, ref CurrentPos, ref StaticPicIndex);
			CurrentPos = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(StartPos2));
			// When SpriteCount is given, that entry's list is used; when it is -1, entry 0 is used
			// and SpriteCount is filled in by GetSpriteCount.
			if (SpriteCount != -1)
			{
				CurrentPos = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(StartPos2 + (SpriteCount * 3)));
			}
			else
			{
				SpriteCount = GetSpriteCount(ar);
			}
			// After this call CurrentPos sits past the index list, at the arrangement count byte.
			MakeGraphicIndex(ar, ref CurrentPos, ref CurrentPicIndex);

			int cnt = ar.Get1Byte(CurrentPos);
			int HighAddr = CurrentPos;
			CurrentPos++;
			int minx, maxx, miny, maxy;
			// The bounds start from the first entry's signed coordinates; when the count is 0,
			// width and height come out as 0.
			minx = ar.Get1ByteSByte(CurrentPos);
			maxx = ar.Get1ByteSByte(CurrentPos);
			miny = ar.Get1ByteSByte(CurrentPos + 1);
			maxy = ar.Get1ByteSByte(CurrentPos + 1);
			for (; cnt > 0; cnt--)
			{
				int x = ar.Get1ByteSByte(CurrentPos );
				if ((minx > x))
				{
					minx = x;
				}
				int y = ar.Get1ByteSByte(CurrentPos +1);
				if ((miny > y))
				{
					miny = y;
				}

				// When bit 0x10 of the attribute byte is clear the block reaches 8 pixels, and
				// when it is set it reaches 16.
				if ((ar.Get1Byte(CurrentPos + 3) & 0x10) == 0x00)
				{
					if (maxx < x + 8)
					{
						maxx = x + 8;
					}
					if (maxy < y + 8)
					{
						maxy = y + 8;
					}
				}
				else if ((ar.Get1Byte(CurrentPos + 3) & 0x10) == 0x10)
				{
					if (maxx < x + 16)
					{
						maxx = x + 16;
					}
					if (maxy < y + 16)
					{
						maxy = y + 16;
					}
				}
				CurrentPos += 4;
			}

			// The pixel span is rounded up to whole 8-pixel tiles, so minx -12 and maxx 10 give 22
			// pixels, which is 3 tiles.
			width = ((maxx - minx) % 8) == 0 ? (maxx - minx) / 8 : (maxx - minx) / 8 + 1;
			height = ((maxy - miny) % 8) == 0 ? (maxy - miny) / 8 : (maxy - miny) / 8 + 1;
			cnt = ar.Get1Byte(HighAddr);
			HighAddr++;
			// The entries are read again from the count byte, and every position is shifted by the
			// minimum so that the top-left corner lands at 0,0.
			return ParseSpriteArrangementData(ar.GetRangeAr2(HighAddr, cnt * 4),
										cnt, new Point(minx, miny), CurrentPicIndex, StaticPicIndex);
		}


		int GetSpriteCount(ByteArrayList ar)
		{
			int count = 0;
			// The table length comes from where the first pointer's target lies, so a target at
			// StartPos+12 gives 4 entries.
			int add = (SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(StartPos)) - StartPos) / 3;
			for (int i = 0; i < add; ++i)
			{
				int CurrentPos = SFCDisasm.ConvertRAMtoROMAddress(ar.Get3Byte(StartPos + 3 * i));	// 座標アドレス
				for (; ar.Get1Byte(CurrentPos) != 0xFF; CurrentPos += 4)
				{
					count = Math.Max(count, ar.Get1Byte(CurrentPos));
				}
			}
			// The count is one more than the highest first byte of any record, so those bytes act
			// as zero-based numbers.
			return count + 1;
		}


		static List<SpriteBlockInfo> ParseSpriteArrangementData(ByteArrayList ar, int Count, Point pt,
																List<int> CurrentPicIndex, List<int> StaticPicIndex)
		{
			int CurrentPos = 0;
			List<SpriteBlockInfo> br = new List<SpriteBlockInfo>();
			for (; Count > 0; --Count)
			{
				// Each 4-byte entry holds a signed x, a signed y, nine bits of the word at +2 that
				// index the picture list, and flags in the byte at +3 with its lowest bit masked
				// off.
				int x = ar.Get1ByteSByte(CurrentPos) - pt.X;
				int ux = ar.Get1ByteSByte(CurrentPos + 1) - pt.Y;
				int nextpos = ar.Get2Byte(CurrentPos + 2) & 0x1ff;
				int reverse = ar.Get1Byte(CurrentPos + 3) & 0xFE;
				List<int> usePicArray = StaticPicIndex;
				if (UseCurrent(reverse))
				{
					usePicArray = CurrentPicIndex;
				}
				// A 16x16 block uses list entries nextpos, +1, +16 and +17, placed in the
				// quadrants that suit the flip; with only 0x40 set, entry nextpos goes to the
				// right half at x+8. Entries beyond the list's end are skipped.
				if (IsRLReverse(reverse))
				{
					if (IsUDown(reverse))
					{
						if (IsBig(reverse))
						{
							if (nextpos < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x + 8, ux + 8, usePicArray[nextpos], 3, true));
							}
							if (nextpos + 1 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x, ux + 8, usePicArray[nextpos + 1], 3, true));
							}
							if (nextpos + 16 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x + 8, ux, usePicArray[nextpos + 16], 3, true));
							}
							if (nextpos + 17 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x, ux, usePicArray[nextpos + 17], 3, true));
							}
						}
						else
						{
							if (nextpos < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x, ux, usePicArray[nextpos], 3, true));
							}
						}
					}
					else
					{
						if (IsBig(reverse))
						{
							if (nextpos < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x + 8, ux, usePicArray[nextpos], 1, true));
							}
							if (nextpos + 1 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x, ux, usePicArray[nextpos + 1], 1, true));
							}
							if (nextpos + 16 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x + 8, ux + 8, usePicArray[nextpos + 16], 1, true));
							}
							if (nextpos + 17 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x, ux + 8, usePicArray[nextpos + 17], 1, true));
							}
						}
						else
						{
							if (nextpos < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x, ux, usePicArray[nextpos], 1, true));
							}
						}
					}
				}
				else
				{
					if (IsUDown(reverse))
					{
						if (IsBig(reverse))
						{
							if (nextpos < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x, ux + 8, usePicArray[nextpos], 2, true));
							}
							if (nextpos + 1 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x + 8, ux + 8, usePicArray[nextpos + 1], 2, true));
							}
							if (nextpos + 16 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x, ux, usePicArray[nextpos + 16], 2, true));
							}
							if (nextpos + 17 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x + 8, ux, usePicArray[nextpos + 17], 2, true));
							}
						}
						else
						{
							if (nextpos < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x, ux, usePicArray[nextpos], 2, true));
							}
						}
					}
					else
					{
						if (nextpos < usePicArray.Count)
						{
							br.Add(new SpriteBlockInfo(x, ux, usePicArray[nextpos], 0, true));
						}
						if (IsBig(reverse))
						{
							if (nextpos + 1 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x + 8, ux, usePicArray[nextpos + 1], 0, true));
							}
							if (nextpos + 16 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x, ux + 8, usePicArray[nextpos + 16], 0, true));
							}
							if (nextpos + 17 < usePicArray.Count)
							{
								br.Add(new SpriteBlockInfo(x + 8, ux + 8, usePicArray[nextpos + 17], 0, true));
							}
						}
					}
				}
				CurrentPos += 4;
			}
			return br;
		}


		/// <summary>
		/// Public entry point for arrangement bytes that have already been cut out, with the origin
		/// and both index lists supplied by the caller.
		/// </summary>
		static public List<SpriteBlockInfo> ParseOneSprite(ByteArrayList ar, int Count, Point pt,
															List<int> CurrentPicIndex, List<int> StaticPicIndex)
		{
			return ParseSpriteArrangementData(ar, Count, pt, CurrentPicIndex, StaticPicIndex);
		}

		static public void MakeGraphicIndex(ByteArrayList ar, ref int Pos, ref List<int> ar1)
		{
			// The first word is the list's total length, counting its own 4 header bytes; of 8
			// with 0x0005 and 0xFF03 adds the address of graphic 5, then three padding entries for
			// graphic 0; Pos ends just past the list.
			int length = ar.Get2Byte(Pos);
			Pos = Pos + 2;
			length -= 2;
			ar.Get2Byte(Pos); // Useless Parameter
			Pos = Pos + 2;
			length -= 2;
			while (length > 0)
			{
				int gindex = ar.Get2Byte(Pos);
				if ((gindex & 0xFF00) == 0xFF00)
				{
					int plus = gindex & 0xFF;
					for (int i = 0; i < plus; ++i)
					{
						ar1.Add(DQ36BMP.GetGraphicAddr(0));
					}
				}
				else
				{
					ar1.Add(DQ36BMP.GetGraphicAddr(gindex));
				}
				length -= 2;
				Pos = Pos + 2;
			}
		}
	}
}
