/*
 * Renders SBC as a compound subtraction from its target, including the borrow.
 */
using System;
using System.Collections.Generic;

namespace PluginBase
{
    public class Mnemonic65816SBC : Mnemonic65816
    {

        public Mnemonic65816SBC()
        {
            // Marks the instruction as a subtraction acting on the accumulator.
            tt = TargetType.A;
            att = ActionType.Sub;
            Mnemonic = "SBC";
        }


        public override string MakeContents(ByteArrayList ar, ref int pos, ref bool m, ref bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg, ref Dictionary<int, BranchInfo> BrInfo)
        {
            string sr = "" + Contents;

            int len = GetArgSize(m, x);
            sr += GetTargetString(ar, pos, m, x, ROMIndex, SRArg, len);
            // This produces text such as "A-=(arg+!c)". It shows that a clear carry subtracts one
            // more.
            sr += "-=(";
            sr += GetArgString(ar, pos, m, x, ROMIndex, SRArg, len).Trim(); 
            sr += "+!c)";
            // Steps past the operand, whose size depends on the m and x flags.
            pos = pos + len;


            return sr;

        }






    }//class



    /// <summary>
    /// Used for SBC forms whose operand width follows the accumulator size.
    /// </summary>
    public class Mnemonic65816SBCmDep : Mnemonic65816SBC
    {
        public Mnemonic65816SBCmDep()
        {
        }

        public override int GetArgSize(bool m, bool x)
        {
            // A clear m flag means a 16-bit accumulator, so a two-byte operand is read. A set m
            // flag means a one-byte operand.
            if (m == false) return 2;
            else return 1;
        }

    }




























}
