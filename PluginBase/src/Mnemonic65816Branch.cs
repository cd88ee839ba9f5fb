/*
 * Disassembles 65816 relative branch instructions. MakeSource prints the raw operand as a hex
 * immediate, while MakeContents and GetEnd turn the signed offset into an absolute target address.
 * MakeContents also records each new target in the shared BrInfo map, together with the m and x
 * flags in effect at the branch.
 */
using System.Collections.Generic;

namespace PluginBase
{
    class Mnemonic65816Branch : Mnemonic65816
    {
        public override string MakeSource(ByteArrayList ar, int pos, bool m, bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg)
        {
            string sr = "";
            sr += Mnemonic + " ";

            // The operand is one byte for a short branch and two bytes otherwise, as decided by
            // GetArgSize.
            int size = GetArgSize(m, x);
            if (size == 1)
            {
                sr += "#" + UtilClass.HexPrefix + ar.Get1Byte(pos + 1).ToString("X2") + " ";
                sbyte b = ar.Get1ByteSByte(pos + 1);
            }
            else
            {
                sr += "#" + UtilClass.HexPrefix + ar.Get2Byte(pos + 1).ToString("X4") + " ";
                short b = ar.Get2ByteShort(pos + 1);
            }

            pos++;

            return sr;
        }

        public override string MakeContents(ByteArrayList ar, ref int pos, ref bool m, ref bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg, ref Dictionary<int, BranchInfo> BrInfo)
        {
            string sr = "" + Contents;

            int br = 0;
            int len = GetArgSize(m, x);
            // The offset is signed and relative to the next instruction: opcode plus one operand
            // byte gives pos+2. For example, pos 0x8010 with byte 0xFE (-2) gives 0x8010.
            if (len == 1)
            {
                br = pos + 2 + ar.Get1ByteSByte(pos + 1);

            }
            else
            {
                // With a 16-bit signed offset the instruction is three bytes long, so the base is
                // pos+3.
                br = pos + 3 + ar.Get2ByteShort(pos + 1);
            }


            sr += UtilClass.HexPrefix + br.ToString("X6");
            // Skips only the operand bytes.
            pos = pos + len;

            // Only the first branch seen for a target decides the m and x flags stored for it;
            // later branches to the same address are ignored.
            if (!BrInfo.ContainsKey(br))
            {
                BranchInfo BI = new BranchInfo();
                BI.BrPos = br;
                BI.m = m;
                BI.x = x;
                BrInfo.Add(br, BI);
            }

            return sr;
        }

        /// <summary>
        /// Repeats MakeContents' target arithmetic without advancing pos or touching BrInfo.
        /// </summary>
        public override int GetEnd(ByteArrayList ar, int pos, bool m, bool x)
        {
            int br = 0;
            int len = GetArgSize(m, x);
            if (len == 1)
            {
                br = pos + 2 + ar.Get1ByteSByte(pos + 1);

            }
            else
            {
                br = pos + 3 + ar.Get2ByteShort(pos + 1);
            }
            return br;
        }


        public Mnemonic65816Branch()
        {

        }



    }

    /// <summary>
    /// Adds nothing to the base branch logic.
    /// </summary>
    class Mnemonic65816BranchAlways : Mnemonic65816Branch
    {




        public Mnemonic65816BranchAlways()
        {

        }




    }//class



}
