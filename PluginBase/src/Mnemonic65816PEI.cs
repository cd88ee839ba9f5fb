/*
 * Renders PEI as the contents text followed by its one-byte operand.
 */
using System.Collections.Generic;

namespace PluginBase
{
    public class Mnemonic65816PEI : Mnemonic65816
    {

      


        public override string MakeContents(ByteArrayList ar, ref int pos, ref bool m, ref bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg, ref Dictionary<int, BranchInfo> BrInfo)
        {
            string sr = "" + Contents;

            int len = GetArgSize(m, x);
            // The operand is padded to six hex digits.
            sr += UtilClass.HexPrefix + ar.Get1Byte(pos + 1).ToString("X6");

           


            // Advances past the operand byte.
            pos = pos + 2;


            return sr;

        }





    }//class

    






























}
