/*
 * Packs a list of 16-bit map values into the byte layout MapExtractor reads, with every value
 * stored as a literal.
 */
using System;
using System.Collections.Generic;
using PluginBase;

namespace DQ3SFCPlugin
{
	class MapCompressor
	{
		static readonly int MaxSize = 1024;
		static readonly int DefaultPos = 958;
		int InternalPos = DefaultPos;
		public int Count;
		int InternalPos2;
		ByteArrayList workar = new ByteArrayList();

		public ByteArrayList MakeMapDataNoCompress(List<int> list)
		{
			ByteArrayList retar = new ByteArrayList();
			for (int i = 0; i < list.Count; i++)
			{
				// Each group of four values gets a 0xFF flag byte, whose eight set bits mark the
				// next eight bytes as literals.
				if ((i % 4) == 0)
				{
					retar.Add(255);
				}
				retar.Insert2Byte(retar.Count, list[i]);
			}
			return retar;
		}

	}
}
