/*
 * Decompresses map data, stored as literals and back-references into a 1024-byte ring window, into
 * 16-bit values. Callers set StartPos to the stream offset and Count to the number of values.
 * ParseArray advances StartPos, uses up Count and keeps its window position between calls. Each
 * flag byte's bits, lowest first, choose a literal byte or a window copy.
 */
using System.Collections.Generic;
using PluginBase;

namespace DQ3SFCPlugin
{
	class MapExtractor
	{
		private static readonly int MaxSize = 1024;
		public int StartPos;
		public int Count;

		/// <summary>
		/// Window writes begin at position 958 and wrap to 0 after 1023.
		/// </summary>
		private int InternalPos = 958;
		private int InternalPos2;

		public List<int> ParseArray(ByteArrayList ar)
		{
			List<int> retar = new List<int>();
			ByteArrayList tempar = new ByteArrayList();
			Dictionary<int, byte> allst = new Dictionary<int, byte>();
			// The whole window starts as zero, so a back-reference may read any index before it
			// has been written.
			for (int i = 0; i < MaxSize; ++i)
			{
				allst.Add(i, 0);
			}
			// Count becomes a byte count, since each value is two bytes.
			Count *= 2;
			while (Count > 0)
			{
				int p = ar.Get1Byte(StartPos++);
				for (int i = 0; (i < 8) && (Count > 0); ++i)
				{
					if ((p & 1) == 1)
					{
						byte lowb = ar.Get1Byte(StartPos);
						tempar.Add(lowb);
						allst[InternalPos] = lowb;
						InternalPos++;
						if (InternalPos == 1024)
						{
							InternalPos = 0;
						}
						StartPos++;
						Count--;
					}
					else
					{
						// A copy token gives a 10-bit window position, made of the first byte plus
						// the top two bits of the second, and a length of the low six bits plus 3,
						// so lengths run from 3 to 66.
						InternalPos2 = ar.Get1Byte(StartPos) + ((ar.Get1Byte(StartPos + 1) & 0xC0) << 2);
						int length = (ar.Get1Byte(StartPos + 1) & 0x3F) + 3;
						for (int j = 0; (j < length) && (Count > 0); ++j)
						{
							byte lowb = allst[InternalPos2];
							allst[InternalPos] = lowb;
							tempar.Add(lowb);
							InternalPos++;
							if (InternalPos == MaxSize)
							{
								InternalPos = 0;
							}
							InternalPos2++;
							if (InternalPos2 == MaxSize)
							{
								InternalPos2 = 0;
							}
							Count--;
						}
						StartPos += 2;
					}
					p >>= 1;
				}
			}
			for (int i = 0; i < tempar.Count; i += 2)
			{
				retar.Add(tempar.Get2Byte(i));
			}
			return retar;
		}

	}
}
