/*
 * Describes a 65816 block move as concrete source and destination address ranges. It combines the
 * two bank operand bytes with 16-bit values found in load instructions placed just before the
 * move.
 */
using System.Collections.Generic;
using System.Linq;

namespace PluginBase
{
    public class Mnemonic65816Move : Mnemonic65816
    {





        public override string MakeContents(ByteArrayList ar, ref int pos, ref bool m, ref bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg, ref Dictionary<int, BranchInfo> BrInfo)
        {
            int iSrcBank = 0;
            int iDstBank = 0;
            int iLen = 0;
            // The byte after the opcode is used as the destination bank and the next byte as the
            // source bank. Each is shifted into bits 16-23.
            iSrcBank = ar.Get1Byte(pos + 2) << 16;
            iDstBank = ar.Get1Byte(pos + 1) << 16;
            // The values 162, 160 and 169 are the LDX, LDY and LDA immediate opcodes, so X gives
            // the source offset, Y the destination offset and A the count minus one.
            iSrcBank += GetAXYInfo(ar, pos, 162);
            iDstBank += GetAXYInfo(ar, pos, 160);
            // For example, LDA #$000F gives iLen 16.
            iLen = GetAXYInfo(ar, pos, 169) + 1;

            string sr = "";
            sr += Contents;

            // For opcode 0x54 the range runs upward from the start. With bank 0x7E and X=0x1000 it
            // reads 7E1000-7E1010. Otherwise it runs downward, ending at the loaded address.
            if (ar.Get1Byte(pos) == 0x54)
            {
                sr += " from " + UtilClass.HexPrefix + iSrcBank.ToString("X6") + "-" + UtilClass.HexPrefix + (iSrcBank + iLen).ToString("X6");
                sr += " to " + UtilClass.HexPrefix + iDstBank.ToString("X6") + "-" + UtilClass.HexPrefix + (iDstBank + iLen).ToString("X6");
            }
            else
            {
                sr += " from " + UtilClass.HexPrefix + (iSrcBank - iLen).ToString("X6") + "-" + UtilClass.HexPrefix + (iSrcBank).ToString("X6");
                sr += " to " + UtilClass.HexPrefix + (iDstBank - iLen).ToString("X6") + "-" + UtilClass.HexPrefix + (iDstBank).ToString("X6");
            }

            pos = pos + 2;


            return sr;

        }

        /// <summary>
        /// Checks only the three 3-byte slots directly before the move. Returns 0 if the opcode is
        /// in none of them.
        /// </summary>
        private int GetAXYInfo(ByteArrayList ar, int pos, int Mnemonic)
        {
            if (ar.Get1Byte(pos - 3) == Mnemonic)
            {
                return ar.Get2Byte(pos - 2);
            }
            else if (ar.Get1Byte(pos - 6) == Mnemonic)
            {
                return ar.Get2Byte(pos - 5);
            }
            else if (ar.Get1Byte(pos - 9) == Mnemonic)
            {
                return ar.Get2Byte(pos - 8);
            }
            else
                return 0;

        }






    }//class

    













}
