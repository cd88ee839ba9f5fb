/*
 * Builds a lookup table that maps 65816 opcode values to mnemonic objects and answers three
 * questions about it: which mnemonic an opcode byte decodes to, which opcode a given mnemonic
 * object is stored under, and how many operand bytes follow an opcode. The constructor fills the
 * table once through InitMnemonic. After that, callers read from it and may swap the entries for
 * BRK, COP, JSR and JSL through the Replace helpers. The table holds no processor state. The m and
 * x width flags must be tracked by the caller and passed into GetArgBytes for each opcode.
 */
using System.Collections.Generic;
using System.Linq;

namespace PluginBase
{
    /// <summary>
    /// The dictionary key is the opcode as an int, and the value is the mnemonic object describing
    /// that opcode. The class is a public Dictionary, so callers can also use the inherited Add,
    /// Remove and indexer on any key. The Replace helpers below are a convenience for four fixed
    /// opcodes only.
    /// </summary>
    public class MnemonicList65816 : Dictionary<int, Mnemonic65816>
    {
        /// <summary>
        /// The base constructor runs first and gives an empty dictionary. InitMnemonic then adds
        /// every entry, so an instance is fully populated once construction returns.
        /// </summary>
        public MnemonicList65816()
            : base()
        {
            // InitMnemonic uses Add for every entry, and Add throws if a key already exists. A
            // repeated opcode anywhere in the table would therefore make construction fail rather
            // than silently overwrite.
            this.InitMnemonic();
        }
        /// <summary>
        /// Puts a caller-supplied object in place of the BRK entry built in InitMnemonic, under the
        /// same opcode key 0x00.
        /// </summary>
        public void ReplaceBRK(Mnemonic65816 obj)
        {
            // Remove must come before Add, because Add throws ArgumentException when the key is
            // already present. If the key was already gone, Remove just returns false and Add
            // inserts the new entry. A null obj is stored as a null value, which GetMnemonic then
            // returns just as it would for a missing opcode.
            Remove(0x00); Add(0x00, obj);
        }
        /// <summary>
        /// Same remove-then-add swap as ReplaceBRK, for the COP entry at key 0x02.
        /// </summary>
        public void ReplaceCOP(Mnemonic65816 obj)
        {
            Remove(0x02); Add(0x02, obj);
        }
        /// <summary>
        /// Swaps only the JSL entry at 0x22, which InitMnemonic builds with a 3-byte operand. The
        /// object passed in takes over operand sizing for that opcode through its own GetArgSize.
        /// </summary>
        public void ReplaceJSL(Mnemonic65816 obj)
        {
            Remove(0x22); Add(0x22, obj);
        }
        /// <summary>
        /// Replaces only the absolute JSR at 0x20. The indexed JSR form at 0xFC is a separate entry
        /// and keeps the object built in InitMnemonic.
        /// </summary>
        public void ReplaceJSR(Mnemonic65816 obj)
        {
            Remove(0x20); Add(0x20, obj);
        }

        /// <summary>
        /// The byte parameter limits lookups to opcodes 0x00 to 0xFF and widens implicitly to the
        /// int key. Every key InitMnemonic adds lies in that range.
        /// </summary>
        public Mnemonic65816 GetMnemonic(byte Inst)
        {
            // The ContainsKey check guards the indexer, which would throw KeyNotFoundException for
            // an absent key. Either an absent key or a stored null value gives null, so callers
            // cannot tell the two apart from the result.
            if (ContainsKey(Inst) == true) return base[Inst];
            return null;
        }
        /// <summary>
        /// Reverse lookup from a mnemonic object back to its opcode. It has no index for this
        /// direction, so it scans every entry, and its cost grows with the table size. Each entry
        /// InitMnemonic adds is a separate new object, so an object taken from this table is stored
        /// under one key unless a caller has added it again elsewhere.
        /// </summary>
        public int GetInstruction(Mnemonic65816 mn)
        {
            // Enumerable.ToArray builds an array of the key/value pairs before the loop starts, so
            // the scan walks that array rather than the live dictionary.
            foreach (KeyValuePair<int, Mnemonic65816> mnemonics in this.ToArray())
            {
                // The test uses == on the stored value, and the first match in enumeration order
                // wins. If a Replace call stored null, then passing null finds that key instead of
                // falling through to -1.
                if (mn == mnemonics.Value) return mnemonics.Key;
            }
            // -1 signals no match. It cannot collide with a real key, because every opcode key is
            // non-negative.
            return -1;
        }
        /// <summary>
        /// Returns the operand length in bytes that follows the opcode, not counting the opcode
        /// byte itself. The m and x flags are passed straight to the entry's GetArgSize, so the
        /// caller must supply the width flags that apply at that point in the code being decoded.
        /// The table never updates them itself, even for SEP and REP.
        /// </summary>
        public int GetArgBytes(int val, bool m, bool x)
        {
            // The val parameter is an int with no range check, and the indexer throws
            // KeyNotFoundException for any key the table lacks. Callers must therefore pass an
            // opcode that is present, for example one already checked through GetMnemonic.
            Mnemonic65816 obj = base[val];
            // The 0 result is reached only when the key exists but holds a null value, which can
            // only come from one of the Replace helpers or an inherited Add given null.
            if (obj != null) return obj.GetArgSize(m, x);
            return 0;
        }
        /// <summary>
        /// Fills the table one opcode at a time. Each entry creates a fresh object of the class
        /// matching the instruction's behaviour, then sets its fields. at is the source or
        /// addressing mode, tt is the target, att is the action variant, ArgSize is the fixed
        /// operand byte count, Mnemonic is the display name and Contents is descriptive text. Each
        /// object is added under its opcode value. Order does not matter for lookups, but each key
        /// may appear only once.
        /// </summary>
        private void InitMnemonic()
        {
            /* Group 1 */
            //ADC
            Mnemonic65816ADC mn0 = new Mnemonic65816ADC();
            // Group 1 shares one opcode layout. ORA starts at 0x01, AND at 0x21, EOR at 0x41, ADC
            // at 0x61, STA at 0x81, LDA at 0xA1, CMP at 0xC1 and SBC at 0xE1. The addressing mode
            // is a fixed offset from that start: +0x00 IndDP_X, +0x02 StackR, +0x04 DP, +0x06
            // IndLong, +0x08 Const, +0x0C Addr, +0x0E Long, +0x10 IndDP_Y, +0x11 IndDP, +0x12
            // StackR_Y, +0x14 DP_X, +0x16 IndLong_Y, +0x18 Addr_Y, +0x1C Addr_X and +0x1E Long_X.
            mn0.at = ArgType.IndDP_X; mn0.ArgSize = 1;
            Add(0x61, mn0);
            Mnemonic65816ADC mn1 = new Mnemonic65816ADC();
            mn1.at = ArgType.StackR; mn1.ArgSize = 1;
            Add(0x63, mn1);
            Mnemonic65816ADC mn2 = new Mnemonic65816ADC();
            mn2.at = ArgType.DP; mn2.ArgSize = 1;
            Add(0x65, mn2);
            Mnemonic65816ADC mn3 = new Mnemonic65816ADC();
            // IndLong takes a 1-byte operand because the operand is a direct page offset. The
            // 24-bit pointer it names sits in memory, not in the instruction stream, so this
            // opcode is 1 + 1 = 2 bytes long.
            mn3.at = ArgType.IndLong; mn3.ArgSize = 1;
            Add(0x67, mn3);
            // The immediate form uses a separate mDep class and sets no ArgSize. On the 65816 the
            // immediate operand of an accumulator instruction is one byte with m set and two bytes
            // with m clear, so its length depends on the m flag passed to GetArgBytes rather than
            // on a stored constant.
            Mnemonic65816ADCmDep mn4 = new Mnemonic65816ADCmDep();
            mn4.at = ArgType.Const;
            Add(0x69, mn4);
            Mnemonic65816ADC mn5 = new Mnemonic65816ADC();
            // Addr has a 2-byte operand, so opcode 0x6D with its operand spans 1 + 2 = 3 bytes.
            // The Long form at 0x6F carries a 3-byte operand, for 4 bytes in all.
            mn5.at = ArgType.Addr; mn5.ArgSize = 2;
            Add(0x6D, mn5);
            Mnemonic65816ADC mn6 = new Mnemonic65816ADC();
            mn6.at = ArgType.Long; mn6.ArgSize = 3;
            Add(0x6F, mn6);
            Mnemonic65816ADC mn7 = new Mnemonic65816ADC();
            mn7.at = ArgType.IndDP_Y; mn7.ArgSize = 1;
            Add(0x71, mn7);
            Mnemonic65816ADC mn8 = new Mnemonic65816ADC();
            // IndDP at 0x72 breaks the odd-opcode pattern of the other Group 1 modes. It sits at
            // start + 0x11, so for ADC 0x61 + 0x11 = 0x72.
            mn8.at = ArgType.IndDP; mn8.ArgSize = 1;
            Add(0x72, mn8);
            Mnemonic65816ADC mn9 = new Mnemonic65816ADC();
            mn9.at = ArgType.StackR_Y; mn9.ArgSize = 1;
            Add(0x73, mn9);
            Mnemonic65816ADC mn10 = new Mnemonic65816ADC();
            mn10.at = ArgType.DP_X; mn10.ArgSize = 1;
            Add(0x75, mn10);
            Mnemonic65816ADC mn11 = new Mnemonic65816ADC();
            // IndLong_Y, like IndLong, has a 1-byte direct page operand. The indexing by Y adds no
            // bytes to the instruction.
            mn11.at = ArgType.IndLong_Y; mn11.ArgSize = 1;
            Add(0x77, mn11);
            Mnemonic65816ADC mn12 = new Mnemonic65816ADC();
            mn12.at = ArgType.Addr_Y; mn12.ArgSize = 2;
            Add(0x79, mn12);
            Mnemonic65816ADC mn13 = new Mnemonic65816ADC();
            mn13.at = ArgType.Addr_X; mn13.ArgSize = 2;
            Add(0x7D, mn13);
            Mnemonic65816ADC mn14 = new Mnemonic65816ADC();
            mn14.at = ArgType.Long_X; mn14.ArgSize = 3;
            Add(0x7F, mn14);
            //SBC
            Mnemonic65816SBC mn15 = new Mnemonic65816SBC();
            // Unlike the shift, load and store entries further down, the ADC, SBC, AND, EOR and
            // ORA entries are given no Mnemonic text here. Only their class type tells them apart.
            mn15.at = ArgType.IndDP_X; mn15.ArgSize = 1;
            Add(0xE1, mn15);
            Mnemonic65816SBC mn16 = new Mnemonic65816SBC();
            mn16.at = ArgType.StackR; mn16.ArgSize = 1;
            Add(0xE3, mn16);
            Mnemonic65816SBC mn17 = new Mnemonic65816SBC();
            mn17.at = ArgType.DP; mn17.ArgSize = 1;
            Add(0xE5, mn17);
            Mnemonic65816SBC mn18 = new Mnemonic65816SBC();
            mn18.at = ArgType.IndLong; mn18.ArgSize = 1;
            Add(0xE7, mn18);
            // As with ADC, the SBC immediate at offset +0x08 (0xE1 + 0x08 = 0xE9) uses the
            // m-dependent class and leaves ArgSize unset.
            Mnemonic65816SBCmDep mn19 = new Mnemonic65816SBCmDep();
            mn19.at = ArgType.Const;
            Add(0xE9, mn19);
            Mnemonic65816SBC mn20 = new Mnemonic65816SBC();
            mn20.at = ArgType.Addr; mn20.ArgSize = 2;
            Add(0xED, mn20);
            Mnemonic65816SBC mn21 = new Mnemonic65816SBC();
            mn21.at = ArgType.Long; mn21.ArgSize = 3;
            Add(0xEF, mn21);
            Mnemonic65816SBC mn22 = new Mnemonic65816SBC();
            mn22.at = ArgType.IndDP_Y; mn22.ArgSize = 1;
            Add(0xF1, mn22);
            Mnemonic65816SBC mn23 = new Mnemonic65816SBC();
            mn23.at = ArgType.IndDP; mn23.ArgSize = 1;
            Add(0xF2, mn23);
            Mnemonic65816SBC mn24 = new Mnemonic65816SBC();
            mn24.at = ArgType.StackR_Y; mn24.ArgSize = 1;
            Add(0xF3, mn24);
            Mnemonic65816SBC mn25 = new Mnemonic65816SBC();
            mn25.at = ArgType.DP_X; mn25.ArgSize = 1;
            Add(0xF5, mn25);
            Mnemonic65816SBC mn26 = new Mnemonic65816SBC();
            mn26.at = ArgType.IndLong_Y; mn26.ArgSize = 1;
            Add(0xF7, mn26);
            Mnemonic65816SBC mn27 = new Mnemonic65816SBC();
            mn27.at = ArgType.Addr_Y; mn27.ArgSize = 2;
            Add(0xF9, mn27);
            Mnemonic65816SBC mn28 = new Mnemonic65816SBC();
            mn28.at = ArgType.Addr_X; mn28.ArgSize = 2;
            Add(0xFD, mn28);
            Mnemonic65816SBC mn29 = new Mnemonic65816SBC();
            mn29.at = ArgType.Long_X; mn29.ArgSize = 3;
            Add(0xFF, mn29);
            //AND
            Mnemonic65816AND mn30 = new Mnemonic65816AND();
            mn30.at = ArgType.IndDP_X; mn30.ArgSize = 1;
            Add(0x21, mn30);
            Mnemonic65816AND mn31 = new Mnemonic65816AND();
            mn31.at = ArgType.StackR; mn31.ArgSize = 1;
            Add(0x23, mn31);
            Mnemonic65816AND mn32 = new Mnemonic65816AND();
            mn32.at = ArgType.DP; mn32.ArgSize = 1;
            Add(0x25, mn32);
            Mnemonic65816AND mn33 = new Mnemonic65816AND();
            mn33.at = ArgType.IndLong; mn33.ArgSize = 1;
            Add(0x27, mn33);
            // The AND immediate at 0x29 is the third m-dependent entry. It follows the same rule
            // as ADC and SBC: no fixed ArgSize is assigned here.
            Mnemonic65816ANDmDep mn34 = new Mnemonic65816ANDmDep();
            mn34.at = ArgType.Const;
            Add(0x29, mn34);
            Mnemonic65816AND mn35 = new Mnemonic65816AND();
            mn35.at = ArgType.Addr; mn35.ArgSize = 2;
            Add(0x2D, mn35);
            Mnemonic65816AND mn36 = new Mnemonic65816AND();
            mn36.at = ArgType.Long; mn36.ArgSize = 3;
            Add(0x2F, mn36);
            Mnemonic65816AND mn37 = new Mnemonic65816AND();
            mn37.at = ArgType.IndDP_Y; mn37.ArgSize = 1;
            Add(0x31, mn37);
            Mnemonic65816AND mn38 = new Mnemonic65816AND();
            mn38.at = ArgType.IndDP; mn38.ArgSize = 1;
            Add(0x32, mn38);
            Mnemonic65816AND mn39 = new Mnemonic65816AND();
            mn39.at = ArgType.StackR_Y; mn39.ArgSize = 1;
            Add(0x33, mn39);
            Mnemonic65816AND mn40 = new Mnemonic65816AND();
            mn40.at = ArgType.DP_X; mn40.ArgSize = 1;
            Add(0x35, mn40);
            Mnemonic65816AND mn41 = new Mnemonic65816AND();
            mn41.at = ArgType.IndLong_Y; mn41.ArgSize = 1;
            Add(0x37, mn41);
            Mnemonic65816AND mn42 = new Mnemonic65816AND();
            mn42.at = ArgType.Addr_Y; mn42.ArgSize = 2;
            Add(0x39, mn42);
            Mnemonic65816AND mn43 = new Mnemonic65816AND();
            mn43.at = ArgType.Addr_X; mn43.ArgSize = 2;
            Add(0x3D, mn43);
            Mnemonic65816AND mn44 = new Mnemonic65816AND();
            mn44.at = ArgType.Long_X; mn44.ArgSize = 3;
            Add(0x3F, mn44);
            //EOR
            Mnemonic65816EOR mn45 = new Mnemonic65816EOR();
            mn45.at = ArgType.IndDP_X; mn45.ArgSize = 1;
            Add(0x41, mn45);
            Mnemonic65816EOR mn46 = new Mnemonic65816EOR();
            mn46.at = ArgType.StackR; mn46.ArgSize = 1;
            Add(0x43, mn46);
            Mnemonic65816EOR mn47 = new Mnemonic65816EOR();
            mn47.at = ArgType.DP; mn47.ArgSize = 1;
            Add(0x45, mn47);
            Mnemonic65816EOR mn48 = new Mnemonic65816EOR();
            mn48.at = ArgType.IndLong; mn48.ArgSize = 1;
            Add(0x47, mn48);
            Mnemonic65816EORmDep mn49 = new Mnemonic65816EORmDep();
            mn49.at = ArgType.Const;
            Add(0x49, mn49);
            Mnemonic65816EOR mn50 = new Mnemonic65816EOR();
            mn50.at = ArgType.Addr; mn50.ArgSize = 2;
            Add(0x4D, mn50);
            Mnemonic65816EOR mn51 = new Mnemonic65816EOR();
            mn51.at = ArgType.Long; mn51.ArgSize = 3;
            Add(0x4F, mn51);
            Mnemonic65816EOR mn52 = new Mnemonic65816EOR();
            mn52.at = ArgType.IndDP_Y; mn52.ArgSize = 1;
            Add(0x51, mn52);
            Mnemonic65816EOR mn53 = new Mnemonic65816EOR();
            mn53.at = ArgType.IndDP; mn53.ArgSize = 1;
            Add(0x52, mn53);
            Mnemonic65816EOR mn54 = new Mnemonic65816EOR();
            mn54.at = ArgType.StackR_Y; mn54.ArgSize = 1;
            Add(0x53, mn54);
            Mnemonic65816EOR mn55 = new Mnemonic65816EOR();
            mn55.at = ArgType.DP_X; mn55.ArgSize = 1;
            Add(0x55, mn55);
            Mnemonic65816EOR mn56 = new Mnemonic65816EOR();
            mn56.at = ArgType.IndLong_Y; mn56.ArgSize = 1;
            Add(0x57, mn56);
            Mnemonic65816EOR mn57 = new Mnemonic65816EOR();
            mn57.at = ArgType.Addr_Y; mn57.ArgSize = 2;
            Add(0x59, mn57);
            Mnemonic65816EOR mn58 = new Mnemonic65816EOR();
            mn58.at = ArgType.Addr_X; mn58.ArgSize = 2;
            Add(0x5D, mn58);
            Mnemonic65816EOR mn59 = new Mnemonic65816EOR();
            mn59.at = ArgType.Long_X; mn59.ArgSize = 3;
            Add(0x5F, mn59);
            //ORA
            Mnemonic65816ORA mn60 = new Mnemonic65816ORA();
            mn60.at = ArgType.IndDP_X; mn60.ArgSize = 1;
            Add(0x01, mn60);
            Mnemonic65816ORA mn61 = new Mnemonic65816ORA();
            mn61.at = ArgType.StackR; mn61.ArgSize = 1;
            Add(0x03, mn61);
            Mnemonic65816ORA mn62 = new Mnemonic65816ORA();
            mn62.at = ArgType.DP; mn62.ArgSize = 1;
            Add(0x05, mn62);
            Mnemonic65816ORA mn63 = new Mnemonic65816ORA();
            mn63.at = ArgType.IndLong; mn63.ArgSize = 1;
            Add(0x07, mn63);
            Mnemonic65816ORAmDep mn64 = new Mnemonic65816ORAmDep();
            mn64.at = ArgType.Const;
            Add(0x09, mn64);
            Mnemonic65816ORA mn65 = new Mnemonic65816ORA();
            mn65.at = ArgType.Addr; mn65.ArgSize = 2;
            Add(0x0D, mn65);
            Mnemonic65816ORA mn66 = new Mnemonic65816ORA();
            mn66.at = ArgType.Long; mn66.ArgSize = 3;
            Add(0x0F, mn66);
            Mnemonic65816ORA mn67 = new Mnemonic65816ORA();
            mn67.at = ArgType.IndDP_Y; mn67.ArgSize = 1;
            Add(0x11, mn67);
            Mnemonic65816ORA mn68 = new Mnemonic65816ORA();
            mn68.at = ArgType.IndDP; mn68.ArgSize = 1;
            Add(0x12, mn68);
            Mnemonic65816ORA mn69 = new Mnemonic65816ORA();
            mn69.at = ArgType.StackR_Y; mn69.ArgSize = 1;
            Add(0x13, mn69);
            Mnemonic65816ORA mn70 = new Mnemonic65816ORA();
            mn70.at = ArgType.DP_X; mn70.ArgSize = 1;
            Add(0x15, mn70);
            Mnemonic65816ORA mn71 = new Mnemonic65816ORA();
            mn71.at = ArgType.IndLong_Y; mn71.ArgSize = 1;
            Add(0x17, mn71);
            Mnemonic65816ORA mn72 = new Mnemonic65816ORA();
            mn72.at = ArgType.Addr_Y; mn72.ArgSize = 2;
            Add(0x19, mn72);
            Mnemonic65816ORA mn73 = new Mnemonic65816ORA();
            mn73.at = ArgType.Addr_X; mn73.ArgSize = 2;
            Add(0x1D, mn73);
            Mnemonic65816ORA mn74 = new Mnemonic65816ORA();
            mn74.at = ArgType.Long_X; mn74.ArgSize = 3;
            Add(0x1F, mn74);

            /* Group 2 */
            //TSB
            Mnemonic65816TSB mn75 = new Mnemonic65816TSB();
            mn75.at = ArgType.DP; mn75.ArgSize = 1;
            Add(0x04, mn75);
            Mnemonic65816TSB mn76 = new Mnemonic65816TSB();
            mn76.at = ArgType.Addr; mn76.ArgSize = 2;
            Add(0x0C, mn76);
            //TRB
            Mnemonic65816TRB mn77 = new Mnemonic65816TRB();
            mn77.at = ArgType.DP; mn77.ArgSize = 1;
            Add(0x14, mn77);
            Mnemonic65816TRB mn78 = new Mnemonic65816TRB();
            mn78.at = ArgType.Addr; mn78.ArgSize = 2;
            Add(0x1C, mn78);
            //ASL
            Mnemonic65816Shift mn79 = new Mnemonic65816Shift();
            mn79.at = ArgType.DP; mn79.ArgSize = 1; mn79.att = ActionType.LSH; mn79.Mnemonic = "ASL";
            Add(0x06, mn79);
            Mnemonic65816Shift mn80 = new Mnemonic65816Shift();
            // The accumulator form works on register A and has no operand, so ArgSize is 0 and the
            // instruction is a single byte.
            mn80.ArgSize = 0; mn80.at = ArgType.A; mn80.att = ActionType.LSH; mn80.Mnemonic = "ASL";
            Add(0x0A, mn80);
            Mnemonic65816Shift mn81 = new Mnemonic65816Shift();
            mn81.ArgSize = 2; mn81.at = ArgType.Addr; mn81.att = ActionType.LSH; mn81.Mnemonic = "ASL";
            Add(0x0E, mn81);
            Mnemonic65816Shift mn82 = new Mnemonic65816Shift();
            mn82.ArgSize = 1; mn82.at = ArgType.DP_X; mn82.att = ActionType.LSH; mn82.Mnemonic = "ASL";
            Add(0x16, mn82);
            Mnemonic65816Shift mn83 = new Mnemonic65816Shift();
            mn83.ArgSize = 2; mn83.at = ArgType.Addr_X; mn83.att = ActionType.LSH; mn83.Mnemonic = "ASL";
            Add(0x1E, mn83);
            //LSR
            Mnemonic65816Shift mn84 = new Mnemonic65816Shift();
            // LSR uses the same modes as ASL, shifted up by 0x40, with att set to RSH instead of
            // LSH.
            mn84.ArgSize = 1; mn84.at = ArgType.DP; mn84.att = ActionType.RSH; mn84.Mnemonic = "LSR";
            Add(0x46, mn84);
            Mnemonic65816Shift mn85 = new Mnemonic65816Shift();
            mn85.ArgSize = 0; mn85.at = ArgType.A; mn85.att = ActionType.RSH; mn85.Mnemonic = "LSR";
            Add(0x4A, mn85);
            Mnemonic65816Shift mn86 = new Mnemonic65816Shift();
            mn86.ArgSize = 2; mn86.at = ArgType.Addr; mn86.att = ActionType.RSH; mn86.Mnemonic = "LSR";
            Add(0x4E, mn86);
            Mnemonic65816Shift mn87 = new Mnemonic65816Shift();
            mn87.ArgSize = 1; mn87.at = ArgType.DP_X; mn87.att = ActionType.RSH; mn87.Mnemonic = "LSR";
            Add(0x56, mn87);
            Mnemonic65816Shift mn88 = new Mnemonic65816Shift();
            mn88.ArgSize = 2; mn88.at = ArgType.Addr_X; mn88.att = ActionType.RSH; mn88.Mnemonic = "LSR";
            Add(0x5E, mn88);
            //ROL
            Mnemonic65816Shift mn89 = new Mnemonic65816Shift();
            // ROL sits between ASL and LSR, at ASL's opcodes plus 0x20.
            mn89.ArgSize = 1; mn89.at = ArgType.DP; mn89.att = ActionType.ROL; mn89.Mnemonic = "ROL";
            Add(0x26, mn89);
            Mnemonic65816Shift mn90 = new Mnemonic65816Shift();
            mn90.ArgSize = 0; mn90.at = ArgType.A; mn90.att = ActionType.ROL; mn90.Mnemonic = "ROL";
            Add(0x2A, mn90);
            Mnemonic65816Shift mn91 = new Mnemonic65816Shift();
            mn91.ArgSize = 2; mn91.at = ArgType.Addr; mn91.att = ActionType.ROL; mn91.Mnemonic = "ROL";
            Add(0x2E, mn91);
            Mnemonic65816Shift mn92 = new Mnemonic65816Shift();
            mn92.ArgSize = 1; mn92.at = ArgType.DP_X; mn92.att = ActionType.ROL; mn92.Mnemonic = "ROL";
            Add(0x36, mn92);
            Mnemonic65816Shift mn93 = new Mnemonic65816Shift();
            mn93.ArgSize = 2; mn93.at = ArgType.Addr_X; mn93.att = ActionType.ROL; mn93.Mnemonic = "ROL";
            Add(0x3E, mn93);
            //ROR
            Mnemonic65816Shift mn94 = new Mnemonic65816Shift();
            // ROR occupies the last slot at ASL's opcodes plus 0x60. Its Addr_X entry sets its
            // fields in a different order, which has no effect because each assignment is
            // independent.
            mn94.ArgSize = 1; mn94.at = ArgType.DP; mn94.att = ActionType.ROR; mn94.Mnemonic = "ROR";
            Add(0x66, mn94);
            Mnemonic65816Shift mn95 = new Mnemonic65816Shift();
            mn95.ArgSize = 0; mn95.at = ArgType.A; mn95.att = ActionType.ROR; mn95.Mnemonic = "ROR";
            Add(0x6A, mn95);
            Mnemonic65816Shift mn96 = new Mnemonic65816Shift();
            mn96.ArgSize = 2; mn96.at = ArgType.Addr; mn96.att = ActionType.ROR; mn96.Mnemonic = "ROR";
            Add(0x6E, mn96);
            Mnemonic65816Shift mn97 = new Mnemonic65816Shift();
            mn97.ArgSize = 1; mn97.at = ArgType.DP_X; mn97.att = ActionType.ROR; mn97.Mnemonic = "ROR";
            Add(0x76, mn97);
            Mnemonic65816Shift mn98 = new Mnemonic65816Shift();
            mn98.ArgSize = 2; mn98.att = ActionType.ROR; mn98.at = ArgType.Addr_X; mn98.Mnemonic = "ROR";
            Add(0x7E, mn98);
           
            /* Group 3 */
            //BIT
            Mnemonic65816BIT mn99 = new Mnemonic65816BIT();
            // BIT has DP, Addr, DP_X and Addr_X forms with fixed sizes, plus an immediate form
            // below. Its opcodes 0x24, 0x2C, 0x34 and 0x3C are 0x08 apart in pairs.
            mn99.at = ArgType.DP; mn99.ArgSize = 1;
            Add(0x24, mn99);
            Mnemonic65816BIT mn100 = new Mnemonic65816BIT();
            mn100.at = ArgType.Addr; mn100.ArgSize = 2;
            Add(0x2C, mn100);
            Mnemonic65816BIT mn101 = new Mnemonic65816BIT();
            mn101.at = ArgType.DP_X; mn101.ArgSize = 1;
            Add(0x34, mn101);
            Mnemonic65816BIT mn102 = new Mnemonic65816BIT();
            mn102.at = ArgType.Addr_X; mn102.ArgSize = 2;
            Add(0x3C, mn102);
            // The BIT immediate uses 0x89, which in the Group 1 layout would be STA's +0x08 Const
            // slot. STA has no immediate form, so that slot is free. Like the other immediates it
            // uses an m-dependent class with no ArgSize.
            Mnemonic65816BITmDep mn103 = new Mnemonic65816BITmDep();
            mn103.at = ArgType.Const;
            Add(0x89, mn103);
            //CMP
            Mnemonic65816CMP mn104 = new Mnemonic65816CMP();
            // CMP follows the Group 1 layout from 0xC1. It also sets tt to A, which tells the
            // shared CMP class which register is compared. CPX and CPY reuse the same class with
            // tt set to X or Y.
            mn104.tt = TargetType.A; mn104.ArgSize = 1; mn104.at = ArgType.IndDP_X;
            Add(0xC1, mn104);
            Mnemonic65816CMP mn105 = new Mnemonic65816CMP();
            mn105.tt = TargetType.A; mn105.at = ArgType.StackR; mn105.ArgSize = 1;
            Add(0xC3, mn105);
            Mnemonic65816CMP mn106 = new Mnemonic65816CMP();
            mn106.tt = TargetType.A; mn106.at = ArgType.DP; mn106.ArgSize = 1;
            Add(0xC5, mn106);
            Mnemonic65816CMP mn107 = new Mnemonic65816CMP();
            mn107.tt = TargetType.A; mn107.at = ArgType.IndLong; mn107.ArgSize = 1;
            Add(0xC7, mn107);
            Mnemonic65816CMPmDep mn108 = new Mnemonic65816CMPmDep();
            mn108.tt = TargetType.A; mn108.at = ArgType.Const;
            Add(0xC9, mn108);
            Mnemonic65816CMP mn109 = new Mnemonic65816CMP();
            mn109.tt = TargetType.A; mn109.at = ArgType.Addr; mn109.ArgSize = 2;
            Add(0xCD, mn109);
            Mnemonic65816CMP mn110 = new Mnemonic65816CMP();
            // From the Long form onward the CMP entries also set Mnemonic to "CMP". The earlier
            // CMP entries leave it unset.
            mn110.tt = TargetType.A; mn110.ArgSize = 3; mn110.at = ArgType.Long; mn110.Mnemonic = "CMP";
            Add(0xCF, mn110);
            Mnemonic65816CMP mn111 = new Mnemonic65816CMP();
            mn111.tt = TargetType.A; mn111.at = ArgType.IndDP_Y; mn111.ArgSize = 1; mn111.Mnemonic = "CMP";
            Add(0xD1, mn111);
            Mnemonic65816CMP mn112 = new Mnemonic65816CMP();
            mn112.tt = TargetType.A; mn112.at = ArgType.IndDP; mn112.ArgSize = 1; mn112.Mnemonic = "CMP";
            Add(0xD2, mn112);
            Mnemonic65816CMP mn113 = new Mnemonic65816CMP();
            mn113.tt = TargetType.A; mn113.at = ArgType.StackR_Y; mn113.ArgSize = 1; mn113.Mnemonic = "CMP";
            Add(0xD3, mn113);
            Mnemonic65816CMP mn114 = new Mnemonic65816CMP();
            mn114.tt = TargetType.A; mn114.at = ArgType.DP_X; mn114.ArgSize = 1; mn114.Mnemonic = "CMP";
            Add(0xD5, mn114);
            Mnemonic65816CMP mn115 = new Mnemonic65816CMP();
            mn115.tt = TargetType.A; mn115.ArgSize = 1; mn115.at = ArgType.IndLong_Y; mn115.Mnemonic = "CMP";
            Add(0xD7, mn115);
            Mnemonic65816CMP mn116 = new Mnemonic65816CMP();
            mn116.ArgSize = 2; mn116.tt = TargetType.A; mn116.at = ArgType.Addr_Y; mn116.Mnemonic = "CMP";
            Add(0xD9, mn116);
            Mnemonic65816CMP mn117 = new Mnemonic65816CMP();
            mn117.ArgSize = 2; mn117.tt = TargetType.A; mn117.at = ArgType.Addr_X; mn117.Mnemonic = "CMP";
            Add(0xDD, mn117);
            Mnemonic65816CMP mn118 = new Mnemonic65816CMP();
            mn118.tt = TargetType.A; mn118.ArgSize = 3; mn118.at = ArgType.Long_X; mn118.Mnemonic = "CMP";
            Add(0xDF, mn118);
            //CPX
            Mnemonic65816CMPxDep mn119 = new Mnemonic65816CMPxDep();
            mn119.tt = TargetType.X; mn119.at = ArgType.Const; mn119.Mnemonic = "CPX";
            Add(0xE0, mn119);
            Mnemonic65816CMP mn120 = new Mnemonic65816CMP();
            // Only the immediate form of CPX varies with a flag. Its DP and Addr forms carry fixed
            // 1- and 2-byte operands.
            mn120.ArgSize = 1; mn120.tt = TargetType.X; mn120.at = ArgType.DP; mn120.Mnemonic = "CPX";
            Add(0xE4, mn120);
            Mnemonic65816CMP mn121 = new Mnemonic65816CMP();
            mn121.ArgSize = 2; mn121.tt = TargetType.X; mn121.at = ArgType.Addr; mn121.Mnemonic = "CPX";
            Add(0xEC, mn121);
            //CPY
            Mnemonic65816CMPxDep mn122 = new Mnemonic65816CMPxDep();
            mn122.tt = TargetType.Y; mn122.at = ArgType.Const; mn122.Mnemonic = "CPY";
            Add(0xC0, mn122);
            Mnemonic65816CMP mn123 = new Mnemonic65816CMP();
            mn123.ArgSize = 1; mn123.tt = TargetType.Y; mn123.at = ArgType.DP; mn123.Mnemonic = "CPY";
            Add(0xC4, mn123);
            Mnemonic65816CMP mn124 = new Mnemonic65816CMP();
            mn124.ArgSize = 2; mn124.tt = TargetType.Y; mn124.at = ArgType.Addr; mn124.Mnemonic = "CPY";
            Add(0xCC, mn124);
            //DEC, INC
            Mnemonic65816IncDec mn125 = new Mnemonic65816IncDec();
            // Increment and decrement share one class, chosen by att (Inc or Dec) and by at, which
            // is either a register or an addressing mode. Memory forms have a 1-byte (DP, DP_X) or
            // 2-byte (Addr, Addr_X) operand, and register forms have none.
            mn125.att = ActionType.Dec; mn125.at = ArgType.A; mn125.ArgSize = 0; mn125.Mnemonic = "DEC";
            Add(0x3A, mn125);
            Mnemonic65816IncDec mn126 = new Mnemonic65816IncDec();
            mn126.att = ActionType.Dec; mn126.at = ArgType.DP; mn126.ArgSize = 1; mn126.Mnemonic = "DEC";
            Add(0xC6, mn126);
            Mnemonic65816IncDec mn127 = new Mnemonic65816IncDec();
            mn127.att = ActionType.Dec; mn127.at = ArgType.Addr; mn127.ArgSize = 2; mn127.Mnemonic = "DEC";
            Add(0xCE, mn127);
            Mnemonic65816IncDec mn128 = new Mnemonic65816IncDec();
            mn128.att = ActionType.Dec; mn128.at = ArgType.DP_X; mn128.ArgSize = 1; mn128.Mnemonic = "DEC";
            Add(0xD6, mn128);
            Mnemonic65816IncDec mn129 = new Mnemonic65816IncDec();
            mn129.ArgSize = 2; mn129.att = ActionType.Dec; mn129.at = ArgType.Addr_X; mn129.Mnemonic = "DEC";
            Add(0xDE, mn129);
            Mnemonic65816IncDec mn130 = new Mnemonic65816IncDec();
            // DEX and DEY are register forms with at set to X or Y and no operand. Their opcodes
            // 0xCA and 0x88 follow no shared offset pattern.
            mn130.att = ActionType.Dec; mn130.at = ArgType.X; mn130.ArgSize = 0; mn130.Mnemonic = "DEX";
            Add(0xCA, mn130);
            Mnemonic65816IncDec mn131 = new Mnemonic65816IncDec();
            mn131.att = ActionType.Dec; mn131.at = ArgType.Y; mn131.ArgSize = 0; mn131.Mnemonic = "DEY";
            Add(0x88, mn131);
            Mnemonic65816IncDec mn132 = new Mnemonic65816IncDec();
            mn132.att = ActionType.Inc; mn132.at = ArgType.A; mn132.ArgSize = 0; mn132.Mnemonic = "INC";
            Add(0x1A, mn132);
            Mnemonic65816IncDec mn133 = new Mnemonic65816IncDec();
            mn133.att = ActionType.Inc; mn133.at = ArgType.DP; mn133.ArgSize = 1; mn133.Mnemonic = "INC";
            // INC memory opcodes are the matching DEC opcodes plus 0x20. For example, DEC DP 0xC6
            // becomes INC DP 0xE6, and DEC Addr_X 0xDE becomes INC Addr_X 0xFE.
            Add(0xE6, mn133);
            Mnemonic65816IncDec mn134 = new Mnemonic65816IncDec();
            mn134.att = ActionType.Inc; mn134.at = ArgType.Addr; mn134.ArgSize = 2; mn134.Mnemonic = "INC";
            Add(0xEE, mn134);
            Mnemonic65816IncDec mn135 = new Mnemonic65816IncDec();
            mn135.att = ActionType.Inc; mn135.at = ArgType.DP_X; mn135.ArgSize = 1; mn135.Mnemonic = "INC";
            Add(0xF6, mn135);
            Mnemonic65816IncDec mn136 = new Mnemonic65816IncDec();
            mn136.att = ActionType.Inc; mn136.at = ArgType.Addr_X; mn136.ArgSize = 2; mn136.Mnemonic = "INC";
            Add(0xFE, mn136);
            Mnemonic65816IncDec mn137 = new Mnemonic65816IncDec();
            mn137.att = ActionType.Inc; mn137.at = ArgType.X; mn137.ArgSize = 0; mn137.Mnemonic = "INX";
            Add(0xE8, mn137);
            Mnemonic65816IncDec mn138 = new Mnemonic65816IncDec();
            mn138.att = ActionType.Inc; mn138.at = ArgType.Y; mn138.ArgSize = 0; mn138.Mnemonic = "INY";
            Add(0xC8, mn138);
            //XBA
            Mnemonic65816 mn139 = new Mnemonic65816();
            // XBA uses the plain base class, with its description kept in Contents. It has no
            // operand.
            mn139.ArgSize = 0; mn139.Mnemonic = "XBA"; mn139.Contents = "Exchange A(HighByte) and A(LowByte)";
            Add(0xEB, mn139);
            //Branch
            Mnemonic65816Branch mn140 = new Mnemonic65816Branch();
            // Conditional branches carry a 1-byte relative displacement, so each branch is 2 bytes
            // long. The opcodes come in pairs 0x20 apart for the two states of one flag: BPL 0x10
            // and BMI 0x30, BVC 0x50 and BVS 0x70, BCC 0x90 and BCS 0xB0, BNE 0xD0 and BEQ 0xF0.
            mn140.ArgSize = 1; mn140.Mnemonic = "BCC"; mn140.Contents = "if(c==off) goto ";
            Add(0x90, mn140);
            Mnemonic65816Branch mn141 = new Mnemonic65816Branch();
            mn141.ArgSize = 1; mn141.Mnemonic = "BCS"; mn141.Contents = "if(c==on) goto ";
            Add(0xB0, mn141);
            Mnemonic65816Branch mn142 = new Mnemonic65816Branch();
            mn142.ArgSize = 1; mn142.Mnemonic = "BEQ"; mn142.Contents = "if(z==on) goto ";
            Add(0xF0, mn142);
            Mnemonic65816Branch mn143 = new Mnemonic65816Branch();
            mn143.ArgSize = 1; mn143.Mnemonic = "BMI"; mn143.Contents = "if(n==on) goto ";
            Add(0x30, mn143);
            Mnemonic65816Branch mn144 = new Mnemonic65816Branch();
            mn144.ArgSize = 1; mn144.Mnemonic = "BNE"; mn144.Contents = "if(z==off) goto ";
            Add(0xD0, mn144);
            Mnemonic65816Branch mn145 = new Mnemonic65816Branch();
            mn145.ArgSize = 1; mn145.Mnemonic = "BPL"; mn145.Contents = "if(n==off) goto ";
            Add(0x10, mn145);
            Mnemonic65816BranchAlways mn146 = new Mnemonic65816BranchAlways();
            // BRA and BRL use the unconditional branch class, so their Contents carry no condition
            // text.
            mn146.ArgSize = 1; mn146.Mnemonic = "BRA"; mn146.Contents = "goto ";
            Add(0x80, mn146);
            Mnemonic65816BranchAlways mn147 = new Mnemonic65816BranchAlways();
            // BRL has the same meaning as BRA but takes a 2-byte displacement, so the instruction
            // is 3 bytes long instead of 2.
            mn147.ArgSize = 2; mn147.Mnemonic = "BRL"; mn147.Contents = "goto ";
            Add(0x82, mn147);
            Mnemonic65816Branch mn148 = new Mnemonic65816Branch();
            mn148.ArgSize = 1; mn148.Mnemonic = "BVC"; mn148.Contents = "if(v==off) goto ";
            Add(0x50, mn148);
            Mnemonic65816Branch mn149 = new Mnemonic65816Branch();
            mn149.ArgSize = 1; mn149.Mnemonic = "BVS"; mn149.Contents = "if(v==on) goto ";
            Add(0x70, mn149);
            //BRK, COP
            Mnemonic65816Jump mn150 = new Mnemonic65816Jump();
            // The BRK and COP entries are built with ArgSize 0. Their Contents text joins the
            // configurable UtilClass.HexPrefix to a fixed address string. BRK also sets at to
            // Const, while COP leaves at unset. ReplaceBRK and ReplaceCOP swap exactly these two
            // keys.
            mn150.ArgSize = 0; mn150.att = ActionType.BRK; mn150.at = ArgType.Const; mn150.Mnemonic = "BRK"; mn150.Contents = "goto " + UtilClass.HexPrefix + "00FFE6";
            Add(0x00, mn150);
            Mnemonic65816Jump mn151 = new Mnemonic65816Jump();
            mn151.ArgSize = 0; mn151.att = ActionType.COP; mn151.Mnemonic = "COP"; mn151.Contents = "goto " + UtilClass.HexPrefix + "00FFE4";
            Add(0x02, mn151);
            //RTI
            Mnemonic65816Return mn152 = new Mnemonic65816Return();
            // RTI is a return with no operand, and it shares the Return class with RTS and RTL.
            mn152.ArgSize = 0; mn152.Mnemonic = "RTI"; mn152.Contents = "return (from interrupt)";
            Add(0x40, mn152);
            //WAI, STP
            Mnemonic65816 mn153 = new Mnemonic65816();
            // WAI and STP are plain base-class entries with no operand and no Contents.
            mn153.ArgSize = 0; mn153.Mnemonic = "WAI";
            Add(0xCB, mn153);
            Mnemonic65816 mn154 = new Mnemonic65816();
            mn154.ArgSize = 0; mn154.Mnemonic = "STP";
            Add(0xDB, mn154);

            //LDA, LDX, LDY
            Mnemonic65816Set mn155 = new Mnemonic65816Set();
            // Loads and stores use one Set class. tt is the destination and at is the source, so a
            // load has the register as tt and the addressing mode as at. LDA follows the Group 1
            // layout starting at 0xA1.
            mn155.tt = TargetType.A; mn155.at = ArgType.IndDP_X; mn155.ArgSize = 1; mn155.Mnemonic = "LDA";
            Add(0xA1, mn155);
            Mnemonic65816Set mn156 = new Mnemonic65816Set();
            mn156.tt = TargetType.A; mn156.at = ArgType.StackR; mn156.ArgSize = 1; mn156.Mnemonic = "LDA";
            Add(0xA3, mn156);
            Mnemonic65816Set mn157 = new Mnemonic65816Set();
            mn157.tt = TargetType.A; mn157.at = ArgType.DP; mn157.ArgSize = 1; mn157.Mnemonic = "LDA";
            Add(0xA5, mn157);
            Mnemonic65816Set mn158 = new Mnemonic65816Set();
            mn158.tt = TargetType.A; mn158.at = ArgType.IndLong; mn158.ArgSize = 1; mn158.Mnemonic = "LDA";
            Add(0xA7, mn158);
            // The LDA immediate at 0xA9 is m-dependent, like the other accumulator immediates.
            Mnemonic65816SetmDep mn159 = new Mnemonic65816SetmDep();
            mn159.tt = TargetType.A; mn159.at = ArgType.Const; mn159.Mnemonic = "LDA";
            Add(0xA9, mn159);
            Mnemonic65816Set mn160 = new Mnemonic65816Set();
            mn160.tt = TargetType.A; mn160.at = ArgType.Addr; mn160.ArgSize = 2; mn160.Mnemonic = "LDA";
            Add(0xAD, mn160);
            Mnemonic65816Set mn161 = new Mnemonic65816Set();
            mn161.tt = TargetType.A; mn161.at = ArgType.Long; mn161.ArgSize = 3; mn161.Mnemonic = "LDA";
            Add(0xAF, mn161);
            Mnemonic65816Set mn162 = new Mnemonic65816Set();
            mn162.tt = TargetType.A; mn162.at = ArgType.IndDP_Y; mn162.ArgSize = 1; mn162.Mnemonic = "LDA";
            Add(0xB1, mn162);
            Mnemonic65816Set mn163 = new Mnemonic65816Set();
            mn163.tt = TargetType.A; mn163.at = ArgType.IndDP; mn163.ArgSize = 1; mn163.Mnemonic = "LDA";
            Add(0xB2, mn163);
            Mnemonic65816Set mn164 = new Mnemonic65816Set();
            mn164.tt = TargetType.A; mn164.at = ArgType.StackR_Y; mn164.ArgSize = 1; mn164.Mnemonic = "LDA";
            Add(0xB3, mn164);
            Mnemonic65816Set mn165 = new Mnemonic65816Set();
            mn165.tt = TargetType.A; mn165.at = ArgType.DP_X; mn165.ArgSize = 1; mn165.Mnemonic = "LDA";
            Add(0xB5, mn165);
            Mnemonic65816Set mn166 = new Mnemonic65816Set();
            mn166.tt = TargetType.A; mn166.at = ArgType.IndLong_Y; mn166.ArgSize = 1; mn166.Mnemonic = "LDA";
            Add(0xB7, mn166);
            Mnemonic65816Set mn167 = new Mnemonic65816Set();
            mn167.tt = TargetType.A; mn167.at = ArgType.Addr_Y; mn167.ArgSize = 2; mn167.Mnemonic = "LDA";
            Add(0xB9, mn167);
            Mnemonic65816Set mn168 = new Mnemonic65816Set();
            mn168.tt = TargetType.A; mn168.at = ArgType.Addr_X; mn168.ArgSize = 2; mn168.Mnemonic = "LDA";
            Add(0xBD, mn168);
            Mnemonic65816Set mn169 = new Mnemonic65816Set();
            mn169.tt = TargetType.A; mn169.at = ArgType.Long_X; mn169.ArgSize = 3; mn169.Mnemonic = "LDA";
            Add(0xBF, mn169);
            // The LDX and LDY immediates at 0xA2 and 0xA0 use the x-dependent class, because their
            // operand width follows the index register size.
            Mnemonic65816SetxDep mn170 = new Mnemonic65816SetxDep();
            mn170.tt = TargetType.X; mn170.at = ArgType.Const; mn170.Mnemonic = "LDX";
            Add(0xA2, mn170);
            Mnemonic65816Set mn171 = new Mnemonic65816Set();
            mn171.tt = TargetType.X; mn171.at = ArgType.DP; mn171.ArgSize = 1; mn171.Mnemonic = "LDX";
            Add(0xA6, mn171);
            Mnemonic65816Set mn172 = new Mnemonic65816Set();
            mn172.tt = TargetType.X; mn172.at = ArgType.Addr; mn172.ArgSize = 2; mn172.Mnemonic = "LDX";
            Add(0xAE, mn172);
            Mnemonic65816Set mn173 = new Mnemonic65816Set();
            // LDX indexes by Y in its DP_Y and Addr_Y forms at 0xB6 and 0xBE. LDY, below, indexes
            // by X at the same positions (0xB4 and 0xBC).
            mn173.tt = TargetType.X; mn173.at = ArgType.DP_Y; mn173.ArgSize = 1; mn173.Mnemonic = "LDX";
            Add(0xB6, mn173);
            Mnemonic65816Set mn174 = new Mnemonic65816Set();
            mn174.tt = TargetType.X; mn174.at = ArgType.Addr_Y; mn174.ArgSize = 2; mn174.Mnemonic = "LDX";
            Add(0xBE, mn174);
            Mnemonic65816SetxDep mn175 = new Mnemonic65816SetxDep();
            mn175.tt = TargetType.Y; mn175.at = ArgType.Const; mn175.Mnemonic = "LDY";
            Add(0xA0, mn175);
            Mnemonic65816Set mn176 = new Mnemonic65816Set();
            mn176.tt = TargetType.Y; mn176.at = ArgType.DP; mn176.ArgSize = 1; mn176.Mnemonic = "LDY";
            Add(0xA4, mn176);
            Mnemonic65816Set mn177 = new Mnemonic65816Set();
            mn177.tt = TargetType.Y; mn177.at = ArgType.Addr; mn177.ArgSize = 2; mn177.Mnemonic = "LDY";
            Add(0xAC, mn177);
            Mnemonic65816Set mn178 = new Mnemonic65816Set();
            mn178.tt = TargetType.Y; mn178.at = ArgType.DP_X; mn178.ArgSize = 1; mn178.Mnemonic = "LDY";
            Add(0xB4, mn178);
            Mnemonic65816Set mn179 = new Mnemonic65816Set();
            mn179.tt = TargetType.Y; mn179.at = ArgType.Addr_X; mn179.ArgSize = 2; mn179.Mnemonic = "LDY";
            Add(0xBC, mn179);
            //STA, STX, STY
            Mnemonic65816Set mn180 = new Mnemonic65816Set();
            // Stores reverse the Set fields. tt is the addressing mode, which is the destination,
            // and at is the source register. STA follows the Group 1 layout from 0x81 but skips
            // the +0x08 immediate slot, which BIT uses.
            mn180.tt = TargetType.IndDP_X; mn180.at = ArgType.A; mn180.ArgSize = 1; mn180.Mnemonic = "STA";
            Add(0x81, mn180);
            Mnemonic65816Set mn181 = new Mnemonic65816Set();
            mn181.tt = TargetType.StackR; mn181.at = ArgType.A; mn181.ArgSize = 1; mn181.Mnemonic = "STA";
            Add(0x83, mn181);
            Mnemonic65816Set mn182 = new Mnemonic65816Set();
            mn182.tt = TargetType.DP; mn182.at = ArgType.A; mn182.ArgSize = 1; mn182.Mnemonic = "STA";
            Add(0x85, mn182);
            Mnemonic65816Set mn183 = new Mnemonic65816Set();
            mn183.tt = TargetType.IndLong; mn183.at = ArgType.A; mn183.ArgSize = 1; mn183.Mnemonic = "STA";
            Add(0x87, mn183);
            Mnemonic65816Set mn184 = new Mnemonic65816Set();
            mn184.tt = TargetType.Addr; mn184.at = ArgType.A; mn184.ArgSize = 2; mn184.Mnemonic = "STA";
            Add(0x8D, mn184);
            Mnemonic65816Set mn185 = new Mnemonic65816Set();
            mn185.tt = TargetType.Long; mn185.at = ArgType.A; mn185.ArgSize = 3; mn185.Mnemonic = "STA";
            Add(0x8F, mn185);
            Mnemonic65816Set mn186 = new Mnemonic65816Set();
            mn186.tt = TargetType.IndDP_Y; mn186.at = ArgType.A; mn186.ArgSize = 1; mn186.Mnemonic = "STA";
            Add(0x91, mn186);
            Mnemonic65816Set mn187 = new Mnemonic65816Set();
            mn187.tt = TargetType.IndDP; mn187.at = ArgType.A; mn187.ArgSize = 1; mn187.Mnemonic = "STA";
            Add(0x92, mn187);
            Mnemonic65816Set mn188 = new Mnemonic65816Set();
            mn188.ArgSize = 1; mn188.tt = TargetType.StackR_Y; mn188.at = ArgType.A; mn188.Mnemonic = "STA";
            Add(0x93, mn188);
            Mnemonic65816Set mn189 = new Mnemonic65816Set();
            mn189.tt = TargetType.DP_X; mn189.at = ArgType.A; mn189.ArgSize = 1; mn189.Mnemonic = "STA";
            Add(0x95, mn189);
            Mnemonic65816Set mn190 = new Mnemonic65816Set();
            mn190.tt = TargetType.IndLong_Y; mn190.at = ArgType.A; mn190.ArgSize = 1; mn190.Mnemonic = "STA";
            Add(0x97, mn190);
            Mnemonic65816Set mn191 = new Mnemonic65816Set();
            mn191.tt = TargetType.Addr_Y; mn191.at = ArgType.A; mn191.ArgSize = 2; mn191.Mnemonic = "STA";
            Add(0x99, mn191);
            Mnemonic65816Set mn192 = new Mnemonic65816Set();
            mn192.tt = TargetType.Addr_X; mn192.at = ArgType.A; mn192.ArgSize = 2; mn192.Mnemonic = "STA";
            Add(0x9D, mn192);
            Mnemonic65816Set mn193 = new Mnemonic65816Set();
            mn193.tt = TargetType.Long_X; mn193.at = ArgType.A; mn193.ArgSize = 3; mn193.Mnemonic = "STA";
            Add(0x9F, mn193);
            Mnemonic65816Set mn194 = new Mnemonic65816Set();
            // STX and STY store index registers. STX uses DP_Y for its indexed direct page form at
            // 0x96, while STY uses DP_X at 0x94.
            mn194.tt = TargetType.DP; mn194.at = ArgType.X; mn194.ArgSize = 1; mn194.Mnemonic = "STX";
            Add(0x86, mn194);
            Mnemonic65816Set mn195 = new Mnemonic65816Set();
            mn195.tt = TargetType.Addr; mn195.at = ArgType.X; mn195.ArgSize = 2; mn195.Mnemonic = "STX";
            Add(0x8E, mn195);
            Mnemonic65816Set mn196 = new Mnemonic65816Set();
            mn196.tt = TargetType.DP_Y; mn196.at = ArgType.X; mn196.ArgSize = 1; mn196.Mnemonic = "STX";
            Add(0x96, mn196);
            Mnemonic65816Set mn197 = new Mnemonic65816Set();
            mn197.tt = TargetType.DP; mn197.at = ArgType.Y; mn197.ArgSize = 1; mn197.Mnemonic = "STY";
            Add(0x84, mn197);
            Mnemonic65816Set mn198 = new Mnemonic65816Set();
            mn198.tt = TargetType.Addr; mn198.at = ArgType.Y; mn198.ArgSize = 2; mn198.Mnemonic = "STY";
            Add(0x8C, mn198);
            Mnemonic65816Set mn199 = new Mnemonic65816Set();
            mn199.tt = TargetType.DP_X; mn199.at = ArgType.Y; mn199.ArgSize = 1; mn199.Mnemonic = "STY";
            Add(0x94, mn199);
            //STZ
            Mnemonic65816Set mn300 = new Mnemonic65816Set();
            // STZ is modelled as a Set whose source is ArgType.Zero. The variables mn300 to mn303
            // are local names only; the dictionary key is the opcode value.
            mn300.tt = TargetType.DP; mn300.at = ArgType.Zero; mn300.ArgSize = 1; mn300.Mnemonic = "STZ";
            Add(0x64, mn300);
            Mnemonic65816Set mn301 = new Mnemonic65816Set();
            mn301.tt = TargetType.DP_X; mn301.at = ArgType.Zero; mn301.ArgSize = 1; mn301.Mnemonic = "STZ";
            Add(0x74, mn301);
            Mnemonic65816Set mn302 = new Mnemonic65816Set();
            mn302.tt = TargetType.Addr; mn302.at = ArgType.Zero; mn302.ArgSize = 2; mn302.Mnemonic = "STZ";
            Add(0x9C, mn302);
            Mnemonic65816Set mn303 = new Mnemonic65816Set();
            mn303.tt = TargetType.Addr_X; mn303.at = ArgType.Zero; mn303.ArgSize = 2; mn303.Mnemonic = "STZ";
            Add(0x9E, mn303);
            //TAX, TAY
            Mnemonic65816Set mn200 = new Mnemonic65816Set();
            // Transfers are Set entries with both tt and at naming registers and ArgSize 0, so
            // each is one byte. For example, TAX sets tt = X and at = A.
            mn200.tt = TargetType.X; mn200.at = ArgType.A; mn200.Mnemonic = "TAX"; mn200.ArgSize = 0;
            Add(0xAA, mn200);
            Mnemonic65816Set mn201 = new Mnemonic65816Set();
            mn201.tt = TargetType.Y; mn201.at = ArgType.A; mn201.Mnemonic = "TAY"; mn201.ArgSize = 0;
            Add(0xA8, mn201);
            //TCD, TCS
            Mnemonic65816Set mn222 = new Mnemonic65816Set();
            // TCD and TCS copy A into the direct page register D and the stack pointer S.
            mn222.tt = TargetType.D; mn222.at = ArgType.A; mn222.Mnemonic = "TCD"; mn222.ArgSize = 0;
            Add(0x5B, mn222);
            Mnemonic65816Set mn223 = new Mnemonic65816Set();
            mn223.tt = TargetType.S; mn223.at = ArgType.A; mn223.Mnemonic = "TCS"; mn223.ArgSize = 0;
            Add(0x1B, mn223);
            //TDC, TSC
            Mnemonic65816Set mn224 = new Mnemonic65816Set();
            // TDC and TSC are the reverse of TCD and TCS: tt is A and at is D or S.
            mn224.tt = TargetType.A; mn224.at = ArgType.D; mn224.Mnemonic = "TDC"; mn224.ArgSize = 0;
            Add(0x7B, mn224);
            Mnemonic65816Set mn225 = new Mnemonic65816Set();
            mn225.tt = TargetType.A; mn225.at = ArgType.S; mn225.Mnemonic = "TSC"; mn225.ArgSize = 0;
            Add(0x3B, mn225);
            //TSX, TXA, TXY, TXS, TYA, TYX
            Mnemonic65816Set mn202 = new Mnemonic65816Set();
            // This block covers the remaining register transfers, including TXY and TYX between
            // the two index registers. Each one follows the same tt/at convention.
            mn202.tt = TargetType.X; mn202.at = ArgType.S; mn202.Mnemonic = "TSX"; mn202.ArgSize = 0;
            Add(0xBA, mn202);
            Mnemonic65816Set mn203 = new Mnemonic65816Set();
            mn203.tt = TargetType.A; mn203.at = ArgType.X; mn203.Mnemonic = "TXA"; mn203.ArgSize = 0;
            Add(0x8A, mn203);
            Mnemonic65816Set mn204 = new Mnemonic65816Set();
            mn204.tt = TargetType.S; mn204.at = ArgType.X; mn204.Mnemonic = "TXS"; mn204.ArgSize = 0;
            Add(0x9A, mn204);
            Mnemonic65816Set mn205 = new Mnemonic65816Set();
            mn205.tt = TargetType.Y; mn205.at = ArgType.X; mn205.Mnemonic = "TXY"; mn205.ArgSize = 0;
            Add(0x9B, mn205);
            Mnemonic65816Set mn206 = new Mnemonic65816Set();
            mn206.tt = TargetType.A; mn206.at = ArgType.Y; mn206.Mnemonic = "TYA"; mn206.ArgSize = 0;
            Add(0x98, mn206);
            Mnemonic65816Set mn207 = new Mnemonic65816Set();
            mn207.tt = TargetType.X; mn207.at = ArgType.Y; mn207.Mnemonic = "TYX"; mn207.ArgSize = 0;
            Add(0xBB, mn207);

            //JMP, JML
            Mnemonic65816JumpNormal mn208 = new Mnemonic65816JumpNormal();
            // The JMP entries are told apart by opcode, class and ArgSize. The first three use
            // JumpNormal and do not assign at. 0x4C and 0x6C take 2-byte operands, and 0x5C takes
            // a 3-byte operand, making it 4 bytes in all.
            mn208.ArgSize = 2; mn208.Mnemonic = "JMP"; mn208.Contents = "goto ";
            Add(0x4C, mn208);
            Mnemonic65816JumpNormal mn209 = new Mnemonic65816JumpNormal();
            mn209.ArgSize = 3; mn209.Mnemonic = "JMP"; mn209.Contents = "goto ";
            Add(0x5C, mn209);
            Mnemonic65816JumpNormal mn210 = new Mnemonic65816JumpNormal();
            mn210.ArgSize = 2; mn210.Mnemonic = "JMP"; mn210.Contents = "goto ";
            Add(0x6C, mn210);
            // The Addr_X jump at 0x7C has its own class, and it is the only JMP entry before 0xDC
            // to set at.
            Mnemonic65816Jump7C mn211 = new Mnemonic65816Jump7C();
            mn211.ArgSize = 2; mn211.at = ArgType.Addr_X; mn211.Mnemonic = "JMP"; mn211.Contents = "goto ";
            Add(0x7C, mn211);
            //JMP (IndAddr)
            Mnemonic65816JumpNormal mn254 = new Mnemonic65816JumpNormal();
            // 0xDC is another JumpNormal with a 2-byte operand, marked with ArgType.IndAddr. It is
            // shown under the same "JMP" name as the other jumps.
            mn254.ArgSize = 2;mn254.at = ArgType.IndAddr; mn254.Mnemonic = "JMP"; mn254.Contents = "goto ";
            Add(0xDC, mn254);

            //JSR, JSL
            Mnemonic65816SC mn212 = new Mnemonic65816SC();
            // Subroutine calls use the SC class. JSR at 0x20 has a 2-byte operand (3 bytes in all)
            // and JSL at 0x22 has a 3-byte operand (4 bytes in all). ReplaceJSR and ReplaceJSL
            // swap exactly these two keys.
            mn212.ArgSize = 2; mn212.Mnemonic = "JSR"; mn212.Contents = "SR: ";
            Add(0x20, mn212);
            Mnemonic65816SC mn213 = new Mnemonic65816SC();
            mn213.ArgSize = 3; mn213.Mnemonic = "JSL"; mn213.Contents = "SR: ";
            Add(0x22, mn213);
            // The indexed JSR at 0xFC has its own class with at set to Addr_X. It is not affected
            // by ReplaceJSR.
            Mnemonic65816SC_FC mn214 = new Mnemonic65816SC_FC();
            mn214.ArgSize = 2; mn214.at = ArgType.Addr_X; mn214.Mnemonic = "JSR"; mn214.Contents = "SR: ";
            Add(0xFC, mn214);
            //RTS, RTL
            Mnemonic65816Return mn215 = new Mnemonic65816Return();
            // RTS and RTL share the Return class and the text "return". Only the Mnemonic string
            // and the opcode tell them apart.
            mn215.ArgSize = 0; mn215.Mnemonic = "RTS"; mn215.Contents = "return";
            Add(0x60, mn215);
            Mnemonic65816Return mn216 = new Mnemonic65816Return();
            mn216.ArgSize = 0; mn216.Mnemonic = "RTL"; mn216.Contents = "return";
            Add(0x6B, mn216);
            //SEP, REP
            Mnemonic65816SEP mn217 = new Mnemonic65816SEP();
            // SEP and REP take a 1-byte mask operand. They are the instructions that change the m
            // and x flags on the 65816, but this table does not track those flags. Whoever calls
            // GetArgBytes must follow the effect of each SEP or REP to pass the right m and x for
            // the instructions after it.
            mn217.ArgSize = 1; mn217.Mnemonic = "SEP";
            Add(0xE2, mn217);
            Mnemonic65816REP mn218 = new Mnemonic65816REP();
            mn218.ArgSize = 1; mn218.Mnemonic = "REP";
            Add(0xC2, mn218);
            //SEC, SED, SEI
            Mnemonic65816 mn226 = new Mnemonic65816();
            // Flag set and clear entries are plain base-class objects with no operand. Each clear
            // opcode is its set opcode minus 0x20: SEC 0x38 and CLC 0x18, SEI 0x78 and CLI 0x58,
            // SED 0xF8 and CLD 0xD8.
            mn226.ArgSize = 0; mn226.Mnemonic = "SEC"; mn226.Contents = "c=on";
            Add(0x38, mn226);
            Mnemonic65816 mn227 = new Mnemonic65816();
            mn227.ArgSize = 0; mn227.Mnemonic = "SED"; mn227.Contents = "d=on";
            Add(0xF8, mn227);
            Mnemonic65816 mn228 = new Mnemonic65816();
            mn228.ArgSize = 0; mn228.Mnemonic = "SEI"; mn228.Contents = "i=on";
            Add(0x78, mn228);
            //CLC, CLD, CLI, CLV
            Mnemonic65816 mn229 = new Mnemonic65816();
            mn229.ArgSize = 0; mn229.Mnemonic = "CLC"; mn229.Contents = "c=off";
            Add(0x18, mn229);
            Mnemonic65816 mn230 = new Mnemonic65816();
            mn230.ArgSize = 0; mn230.Mnemonic = "CLD"; mn230.Contents = "d=off";
            Add(0xD8, mn230);
            Mnemonic65816 mn231 = new Mnemonic65816();
            mn231.ArgSize = 0; mn231.Mnemonic = "CLI"; mn231.Contents = "i=off";
            Add(0x58, mn231);
            // CLV has no SE counterpart in this table. Its opcode 0xB8 does not follow the 0x20
            // pairing.
            Mnemonic65816 mn232 = new Mnemonic65816();
            mn232.ArgSize = 0; mn232.Mnemonic = "CLV"; mn232.Contents = "v=off";
            Add(0xB8, mn232);
            //XCE
            Mnemonic65816 mn233 = new Mnemonic65816();
            // XCE has no operand and no Contents here.
            mn233.ArgSize = 0; mn233.Mnemonic = "XCE";
            Add(0xFB, mn233);

            //Stack Operation
            //PHA, PHX, PHY, PHD, PHB, PHP, PHK, PEA, PEI, PER
            Mnemonic65816Stack mn234 = new Mnemonic65816Stack();
            // Push and pull share the Stack class, chosen by att (Push or Pull) and by at for what
            // is moved. Each pull opcode is its push opcode plus 0x20; for example, PHA 0x48 pairs
            // with PLA 0x68. The register pushes set no ArgSize.
            mn234.att = ActionType.Push; mn234.at = ArgType.A; mn234.Mnemonic = "PHA";
            Add(0x48, mn234);
            Mnemonic65816Stack mn235 = new Mnemonic65816Stack();
            mn235.att = ActionType.Push; mn235.at = ArgType.X; mn235.Mnemonic = "PHX";
            Add(0xDA, mn235);
            Mnemonic65816Stack mn236 = new Mnemonic65816Stack();
            mn236.att = ActionType.Push; mn236.at = ArgType.Y; mn236.Mnemonic = "PHY";
            Add(0x5A, mn236);
            Mnemonic65816Stack mn237 = new Mnemonic65816Stack();
            mn237.att = ActionType.Push; mn237.at = ArgType.D; mn237.Mnemonic = "PHD";
            Add(0x0B, mn237);
            Mnemonic65816Stack mn238 = new Mnemonic65816Stack();
            mn238.att = ActionType.Push; mn238.at = ArgType.DB; mn238.Mnemonic = "PHB";
            Add(0x8B, mn238);
            Mnemonic65816Stack mn239 = new Mnemonic65816Stack();
            mn239.att = ActionType.Push; mn239.at = ArgType.P; mn239.Mnemonic = "PHP";
            Add(0x08, mn239);
            Mnemonic65816Stack mn240 = new Mnemonic65816Stack();
            // PHK pushes the program bank (ArgType.PB) and has no matching pull entry.
            mn240.att = ActionType.Push; mn240.at = ArgType.PB; mn240.Mnemonic = "PHK";
            Add(0x4B, mn240);
            Mnemonic65816Stack mn241 = new Mnemonic65816Stack();
            // PEA pushes a 2-byte constant taken from the instruction stream, and PEI pushes
            // through a 1-byte direct page operand. These are the only stack entries with a
            // non-empty operand.
            mn241.att = ActionType.Push; mn241.at = ArgType.Const; mn241.ArgSize = 2; mn241.Mnemonic = "PEA";
            Add(0xF4, mn241);
            Mnemonic65816Stack mn242 = new Mnemonic65816Stack();
            mn242.att = ActionType.Push; mn242.at = ArgType.IndDP; mn242.ArgSize = 1; mn242.Mnemonic = "PEI";
            Add(0xD4, mn242);
            Mnemonic65816 mn243 = new Mnemonic65816();
            // PER uses the plain base class with a 2-byte operand and sets no att or at.
            mn243.ArgSize = 2; mn243.Mnemonic = "PER";
            Add(0x62, mn243);
            //PLA, PLX, PLY, PLD, PLB, PLP
            Mnemonic65816Stack mn244 = new Mnemonic65816Stack();
            mn244.att = ActionType.Pull; mn244.at = ArgType.A; mn244.Mnemonic = "PLA";
            Add(0x68, mn244);
            Mnemonic65816Stack mn245 = new Mnemonic65816Stack();
            mn245.att = ActionType.Pull; mn245.at = ArgType.X; mn245.Mnemonic = "PLX";
            Add(0xFA, mn245);
            Mnemonic65816Stack mn246 = new Mnemonic65816Stack();
            mn246.att = ActionType.Pull; mn246.at = ArgType.Y; mn246.Mnemonic = "PLY";
            Add(0x7A, mn246);
            Mnemonic65816Stack mn247 = new Mnemonic65816Stack();
            // PLD sets its source as ArgType.DP_R, while its push counterpart PHD uses ArgType.D.
            mn247.att = ActionType.Pull; mn247.at = ArgType.DP_R; mn247.Mnemonic = "PLD";
            Add(0x2B, mn247);
            Mnemonic65816Stack mn248 = new Mnemonic65816Stack();
            mn248.att = ActionType.Pull; mn248.at = ArgType.DB; mn248.Mnemonic = "PLB";
            Add(0xAB, mn248);
            Mnemonic65816Stack mn249 = new Mnemonic65816Stack();
            mn249.att = ActionType.Pull; mn249.at = ArgType.P; mn249.Mnemonic = "PLP";
            Add(0x28, mn249);
            //MVN, MVP
            Mnemonic65816Move mn250 = new Mnemonic65816Move();
            // The block moves MVN and MVP both use the Move class with a 2-byte operand. Their
            // opcodes 0x54 and 0x44 are 0x10 apart.
            mn250.ArgSize = 2; mn250.Mnemonic = "MVN"; mn250.Contents = "Copy";
            Add(0x54, mn250);
            Mnemonic65816Move mn251 = new Mnemonic65816Move();
            mn251.ArgSize = 2; mn251.Mnemonic = "MVP"; mn251.Contents = "Copy";
            Add(0x44, mn251);
            //WDM
            Mnemonic65816 mn252 = new Mnemonic65816();
            // WDM is a base-class entry with ArgSize 0.
            mn252.ArgSize = 0; mn252.Mnemonic = "WDM";
            Add(0x42, mn252);
            //NOP
            Mnemonic65816 mn253 = new Mnemonic65816();
            // NOP at 0xEA is the last entry added. It has no operand and no Contents.
            mn253.ArgSize = 0; mn253.Mnemonic = "NOP";
            Add(0xEA, mn253);
        }
    }
}
