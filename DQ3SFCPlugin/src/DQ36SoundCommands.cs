/*
 * Defines the command classes that the sequence parser builds and that later code lays out and
 * writes back. Most classes follow the same round trip: Parse reads operand bytes after the
 * command byte at Pos and advances Pos by the command's size, and AdjustOffset records a new
 * Offset and advances a running offset by that same size. MakeBinary then appends the operands
 * after whatever base.MakeBinary writes. Clone goes through a copy constructor, so each parsed
 * command is a separate object from its table prototype. The 0xF9 sub-commands add a second
 * selector byte, while notes, their shared length parameter and the NoteMap that turns notes into
 * MML text are handled apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginBase;

namespace DQ3SFCPlugin
{
    #region Volume and Tone control command class
    /// <summary>
    /// Serves both the master volume (0xDB) and the per-voice volume (0xE3) commands. It has one
    /// operand byte after the command byte, two bytes in all.
    /// </summary>
    class Volume : DQ36SoundCommands
    {
        public int VolumeVal;
        public Volume():base() { }
        public Volume(Volume obj) : base(obj)
        {
            VolumeVal = obj.VolumeVal;
        }
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            VolumeVal = ar.Get1Byte(Pos + 1);
            Pos = Pos + 2;
        }

        /// <summary>
        /// Goes through the copy constructor, so the clone keeps VolumeVal but is a separate object
        /// from the table prototype.
        /// </summary>
        public override object Clone()
        {
            return new Volume(this);
        }
        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)VolumeVal);
        }


        /// <summary>
        /// Must advance by the same 2 bytes that Parse steps over, or the offsets recorded for all
        /// later commands shift.
        /// </summary>
        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 2;
        }
    }

    /// <summary>
    /// Two operand bytes, length then destination, three bytes in all. Used directly for pan fade
    /// (0xD7) and through VolumeFade for the volume fades.
    /// </summary>
    class Fade : DQ36SoundCommands
    {
        public int Length;
        public int Destination;

        public Fade():base() { }

        public Fade(Fade obj):base(obj)
        {
            Length =  obj.Length;
            Destination = obj.Destination;
        }

        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            Length = ar.Get1Byte(Pos + 1);
            Destination = ar.Get1Byte(Pos + 2);
            Pos = Pos + 3;
        }

        public override object Clone()
        {
            return new Fade(this);
        }
        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)Length);
            ar.Add((byte)Destination);
        }


        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 3;
        }
    }

    /// <summary>
    /// Adds no fields. It overrides Clone so that a cloned volume fade stays a VolumeFade rather
    /// than becoming a plain Fade through the inherited Clone.
    /// </summary>
    class VolumeFade : Fade
    {
        public VolumeFade():base() { }
        public VolumeFade(VolumeFade obj) : base(obj) { }

        public override object Clone()
        {
            return new VolumeFade(this);
        }
    }


    #endregion
    #region Speed Control commands

    /// <summary>
    /// One operand byte, the speed, giving a two-byte command.
    /// </summary>
    class Tempo : DQ36SoundCommands
    {
        public int Speed;
        public Tempo():base() { }
        public Tempo(Tempo obj) : base(obj)
        {
            Speed = obj.Speed;
        }
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            Speed = ar.Get1Byte(Pos + 1);
             Pos = Pos + 2;
        }

        public override object Clone()
        {
            return new Tempo(this);
        }
        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)Speed);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 2;
        }
    }
    #endregion

    #region Pitch control commands
    /// <summary>
    /// Used for global (0xDF) and per-voice (0xE0) transpose and as the base of Tuning. It has one
    /// operand byte, two bytes in all.
    /// </summary>
    class Transpose : DQ36SoundCommands
    {
        public int Semitones;
        public Transpose():base() { }
        public Transpose(Transpose obj) : base(obj)
        {
            Semitones = obj.Semitones;
        }
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            Semitones = ar.Get1Byte(Pos + 1);
            Pos = Pos + 2;
        }

        public override object Clone()
        {
            return new Transpose(this);
        }
        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)Semitones);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 2;
        }
    }

    /// <summary>
    /// Three operand bytes in the order delay, length, key, so the command is four bytes. Shared by
    /// the "to" (0xE6) and "from" (0xE7) forms.
    /// </summary>
    class PitchEnvelop : DQ36SoundCommands
    {
        public int Delay;
        public int Length;
        public int Key;

        public PitchEnvelop():base() { }
        public PitchEnvelop(PitchEnvelop obj) : base(obj)
        {
            Delay = obj.Delay;
            Length = obj.Length;
            Key = obj.Key;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            Delay = ar.Get1Byte(Pos + 1);
            Length = ar.Get1Byte(Pos + 2);
            Key = ar.Get1Byte(Pos + 3);
            Pos = Pos + 4;
        }

        public override object Clone()
        {
            return new PitchEnvelop(this);
        }
        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)Delay);
            ar.Add((byte)Length);
            ar.Add((byte)Key);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 4;
        }
    }
    
    /// <summary>
    /// Reuses the one-byte layout of Transpose for 0xE9. The Clone override keeps the clone's type
    /// as Tuning.
    /// </summary>
    class Tuning : Transpose
    {
        public Tuning():base() { }
        public Tuning(Tuning obj) : base(obj) { }
         
        public override object Clone()
        {
            return new Tuning(this);
        }
    }
    #endregion

    #region Echo
    /// <summary>
    /// Left and right levels in that order, three bytes together with the command byte.
    /// </summary>
    class EchoVolume : DQ36SoundCommands
    {
        public int Left;
        public int Right;

        public EchoVolume():base() { }
        public EchoVolume(EchoVolume obj) : base(obj)
        {
            Left = obj.Left;
            Right = obj.Right;
        }

        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            Left = ar.Get1Byte(Pos + 1);
            Right = ar.Get1Byte(Pos + 2);
            Pos = Pos + 3;
        }

        public override object Clone()
        {
            return new EchoVolume(this);
        }
        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)Left);
            ar.Add((byte)Right);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 3;
        }
    }

    /// <summary>
    /// Delay, feedback and filter bytes in that order, four bytes in all.
    /// </summary>
    class EchoParam : DQ36SoundCommands
    {
        public int Delay;
        public int Feedback;
        public int Filter;

        public EchoParam():base() { }

        public EchoParam(EchoParam obj) : base(obj)
        {
            Delay = obj.Delay;
            Feedback = obj.Feedback;
            Filter = obj.Filter;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            Delay = ar.Get1Byte(Pos + 1);
            Feedback = ar.Get1Byte(Pos + 2);
            Filter = ar.Get1Byte(Pos + 3);
            Pos = Pos + 4;
        }

        public override object Clone()
        {

            return new EchoParam(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)Delay);
            ar.Add((byte)Feedback);
            ar.Add((byte)Filter);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 4;
        }
    }

    /// <summary>
    /// Holds the seven filter bytes that follow 0xEF in a list of its own, so the whole command
    /// spans eight bytes.
    /// </summary>
    class EchoFIR : DQ36SoundCommands
    {
        /// <summary>
        /// Starts empty on every new instance. Parse and the copy constructor append to it rather
        /// than replace it.
        /// </summary>
        public ByteArrayList ar = new ByteArrayList();
        public EchoFIR():base() { }
        public EchoFIR(EchoFIR obj) : base(obj)
        {
            // Fills the new instance's own list from the source's bytes instead of sharing the
            // source's list object.
            ar.AddRange( obj.ar.GetRangeAr2(0, obj.ar.Count));
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            // Takes exactly seven bytes, starting right after the command byte, and Pos then moves
            // past all eight.
            this.ar.AddRange(ar.GetRangeAr2(Pos + 1, 7));
            Pos = Pos + 8;
        }
        
        public override object Clone()
        {
            return new EchoFIR(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            // The stored bytes follow the base output. AdjustOffset counts 8 bytes, matching one
            // command byte and the seven held here.
            ar.AddRange( this.ar);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 8;
        }
    }
    #endregion

    #region SPC

    /// <summary>
    /// One operand byte, two bytes in all.
    /// </summary>
    class SetADSR : DQ36SoundCommands
    {
        int ADSR;

        public SetADSR():base() { }

        public SetADSR(SetADSR obj) : base(obj)
        {
            ADSR = obj.ADSR;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            ADSR = ar.Get1Byte(Pos + 1);
            Pos = Pos + 2;
        }

        public override object Clone()
        {
            return new SetADSR(this);
        }
        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)ADSR);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 2;
        }
    }
    #endregion

    #region Misc
    
    /// <summary>
    /// Packs duration into the high nibble and velocity into the low nibble of its single operand
    /// byte.
    /// </summary>
    class DurVel : DQ36SoundCommands
    {
        int Duration;
        int Velocity;
        public DurVel():base() { }
        public DurVel(DurVel obj) : base(obj)
        {
            Duration = obj.Duration;
            Velocity = obj.Velocity;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            // For operand 0x5A, Duration becomes 5 and Velocity 10, and MakeBinary rebuilds (5 <<
            // 4) + 10 = 0x5A.
            int temp = ar.Get1Byte(Pos+1);
            Duration = (temp & 0xF0) >> 4;
            Velocity = temp & 0x0F;

            Pos = Pos + 2;
        }

        public override object Clone()
        {
            return new DurVel(this);
        }
        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            int temp = (Duration << 4) + Velocity;
            ar.Add((byte)(temp));
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 2;
        }
    }
    #endregion

    #region Jump
    /// <summary>
    /// The target is a two-byte value, read with Get2Byte and written with Insert2Byte, so the
    /// command spans three bytes. OffsetTo keeps the raw target, while JumpTo can hold a command
    /// object for it, which this class does not set.
    /// </summary>
    class Jump : DQ36SoundCommands
    {
        public int OffsetTo;
        public DQ36SoundCommands JumpTo;

        public Jump():base() { }
        public Jump(Jump obj) : base(obj)
        {
            OffsetTo = obj.OffsetTo;
            // Copies the reference, so a clone points at the same target command object as its
            // source.
            JumpTo = obj.JumpTo;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            OffsetTo = ar.Get2Byte(Pos + 1);
            Pos = Pos + 3;
        }

        public override object Clone()
        {
            return new Jump(this);
        }
        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            // Inserting at ar.Count appends the two target bytes after the base output.
            ar.Insert2Byte(ar.Count,OffsetTo);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 3;
        }
    }

    /// <summary>
    /// Same three-byte layout as Jump, used for the subroutine call. Clone is overridden only to
    /// keep the CallSR type.
    /// </summary>
    class CallSR : Jump
    {
        public CallSR():base() { }
        public CallSR(CallSR obj):base(obj) { }

        public override object Clone()
        {
            return new CallSR(this);
        }
    }

    /// <summary>
    /// Has no operands and overrides only Clone, so parsing, sizing and writing come from the base
    /// class.
    /// </summary>
    class SRReturn : DQ36SoundCommands
    {
        public SRReturn():base() { }
        public SRReturn(SRReturn obj) : base(obj) { }

        public override object Clone()
        {
            return new SRReturn(this);
        }
    }
    #endregion

    #region Noise
    /// <summary>
    /// One operand byte, two bytes in all.
    /// </summary>
    class NoiseClock : DQ36SoundCommands
    {
        int Clock;

        public NoiseClock():base() { }
        public NoiseClock(NoiseClock obj) : base(obj)
        {
            Clock = obj.Clock;
        }

        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            Clock = ar.Get1Byte(Pos + 1);
            Pos = Pos + 2;
        }

        public override object Clone()
        {
            return new NoiseClock(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)Clock);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 2;
        }
    }
    #endregion

    #region Subcommands


    /// <summary>
    /// Never produced by a parse itself. It owns a second table keyed by the byte after 0xF9 and
    /// hands out clones of its entries.
    /// </summary>
    class SubComList : DQ36SoundCommands
    {
        /// <summary>
        /// Maps each sub-command byte to its prototype. 0x02 and 0x08 have no entry.
        /// </summary>
        SortedDictionary<int, SubCom> InstructionTable;

        public SubComList():base()
        {
            InstructionTable = new SortedDictionary<int, SubCom>();
            InitCommands();
        }

        /// <summary>
        /// Returns a clone, so each parsed sub-command is independent. A value with no entry throws
        /// KeyNotFoundException from the indexer.
        /// </summary>
        public SubCom GetSubComInstance(int val)
        {
            SubCom c = (SubCom)InstructionTable[val].Clone();
            return c;
        }
        private void InitCommands()
        {
            SubCom c = new SubCom00();
            c.Command = "Set Repeat Count";
            c.SubByte = 0x00;
            InstructionTable.Add(0x00,c);
            
            c = new SubCom01();
            c.Command = "Conditonal Loop";
            c.SubByte = 0x01;
            InstructionTable.Add(0x01,c);

            c = new SubCom03();
            c.Command = "Set Attack Rate";
            c.SubByte = 0x03;
            InstructionTable.Add(0x03,c);

            c = new SubCom04();
            c.Command = "Set Decay Rate";
            c.SubByte = 0x04;
            InstructionTable.Add(0x04,c);

            c = new SubCom05();
            c.Command = "Set Sustain Level";
            c.SubByte = 0x05;
            InstructionTable.Add(0x05,c);

            c = new SubCom06();
            c.Command = "Set Release Rate";
            c.SubByte = 0x06;
            InstructionTable.Add(0x06,c);

            c = new SubCom07();
            c.Command = "Set Sustain Rate";
            c.SubByte = 0x07;
            InstructionTable.Add(0x07,c);

            c = new SubCom09();
            c.Command = "Phase Reverse Surrond On/Off";
            c.SubByte = 0x09;
            InstructionTable.Add(0x09,c);
        }
    }

    /// <summary>
    /// Base for the 0xF9 forms. Each instance carries 0xF9 as Byte and its own selector in SubByte,
    /// so the layout is 0xF9, then SubByte, then the operands, and for that reason subclasses read
    /// operands from Pos + 2.
    /// </summary>
    abstract class SubCom : DQ36SoundCommands
    {
        public int SubByte;

        public SubCom() : base()
        {
            // Set here so that a sub-command built with this constructor carries 0xF9 in the
            // shared Byte field. The copy constructor does not set it here.
            Byte = 0xF9;
        }

        public SubCom(SubCom obj) : base(obj)
        {
            SubByte = obj.SubByte;
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            // The selector byte follows the base output and comes before any operand the subclass
            // writes.
            ar.Add((byte)SubByte);
        }
    }

    /// <summary>
    /// One operand, the repeat count, at Pos + 2, so the command spans three bytes, as in F9 00 03.
    /// </summary>
    class SubCom00 : SubCom
    {
        public int LoopCount;
        public SubCom00():base() { }
        public SubCom00(SubCom00 obj) : base(obj)
        {
            LoopCount = obj.LoopCount;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            LoopCount = ar.Get1Byte(Pos + 2);
            Pos = Pos + 3;
        }

        public override object Clone()
        {
            return new SubCom00(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)LoopCount);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 3;
        }
    }

    /// <summary>
    /// Carries a two-byte target after F9 01, four bytes in all. Like Jump, it copies JumpTo by
    /// reference when cloned.
    /// </summary>
    class SubCom01 : SubCom
    {
        public int OffsetTo;
        public DQ36SoundCommands JumpTo;
        public SubCom01():base() { }
        public SubCom01(SubCom01 obj) : base(obj)
        {
            OffsetTo = obj.OffsetTo;
            JumpTo = obj.JumpTo;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            OffsetTo = ar.Get2Byte(Pos + 2);
             Pos = Pos + 4;
        }

        public override object Clone()
        {
            return new SubCom01(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Insert2Byte(ar.Count,OffsetTo);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 4;
        }
    }

    /// <summary>
    /// One operand after the 0xF9 and selector bytes, three bytes in all. SubCom04 to SubCom07 use
    /// the same layout.
    /// </summary>
    class SubCom03 : SubCom
    {
        int AR;
        public SubCom03():base() { }
        public SubCom03(SubCom03 obj) : base(obj)
        {
            AR = obj.AR;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            AR = ar.Get1Byte(Pos + 2);
             Pos = Pos + 3;
        }

        public override object Clone()
        {
            return new SubCom03(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)AR);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 3;
        }
    }

    class SubCom04 : SubCom
    {
        int DR;
        public SubCom04():base() { }
        public SubCom04(SubCom04 obj) : base(obj)
        {
            DR = obj.DR;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            DR = ar.Get1Byte(Pos + 2);
            Pos = Pos + 3;
        }

        public override object Clone()
        {
            return new SubCom04(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)DR);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 3;
        }
    }

    class SubCom05 : SubCom
    {
        int SL;
        public SubCom05() : base() { }
        public SubCom05(SubCom05 obj) : base(obj)
        {
            SL = obj.SL;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            SL = ar.Get1Byte(Pos + 2);
             Pos = Pos + 3;
        }

        public override object Clone()
        {
            return new SubCom05(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)SL);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 3;
        }
    }

    class SubCom06 : SubCom
    {
        int RR;
        public SubCom06():base() { }
        public SubCom06(SubCom06 obj) : base(obj)
        {
            RR = obj.RR;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            RR = ar.Get1Byte(Pos + 2);
            Pos = Pos + 3;
        }

        public override object Clone()
        {
            return new SubCom06(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)RR);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 3;
        }
    }

    class SubCom07 : SubCom
    {
        int SR;
        public SubCom07():base() { }
        public SubCom07(SubCom07 obj) : base(obj)
        {
            SR = obj.SR;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            SR = ar.Get1Byte(Pos + 2);
             Pos = Pos + 3;
        }

        public override object Clone()
        {
            return new SubCom07(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)SR);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 3;
        }
    }

    /// <summary>
    /// Two operand bytes, left then right, after F9 09, so the command spans four bytes.
    /// </summary>
    class SubCom09 : SubCom
    {
        int PRSLeft;
        int PRSRight;
        public SubCom09():base() { }
        public SubCom09(SubCom09 obj) : base(obj)
        {
            PRSLeft = obj.PRSLeft;
            PRSRight = obj.PRSRight;
        }
        
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            PRSLeft = ar.Get1Byte(Pos + 2);
            PRSRight = ar.Get1Byte(Pos + 3);
            Pos = Pos + 4;
        }

        public override object Clone()
        {
            return new SubCom09(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)PRSLeft);
            ar.Add((byte)PRSRight);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset = Offset + 4;
        }
    }
    #endregion
    
    /// <summary>
    /// Registered for byte 0x00. It has no operands and relies on the base class for parsing,
    /// sizing and writing.
    /// </summary>
    class EndOfTrack : DQ36SoundCommands
    {
        public EndOfTrack():base() { }
        public EndOfTrack(EndOfTrack obj) : base(obj) { }

        public override object Clone()
        {
            return new EndOfTrack(this);
        }
    }

    #region Note and Lengths
    /// <summary>
    /// Holds one note byte from 0x80–0xD1. Its length, duration and velocity live in NP, which can
    /// be shared with other notes.
    /// </summary>
    class Note : DQ36SoundCommands
    {
        public int NoteVal;
        /// <summary>
        /// A new instance gets a fresh NoteParam, but clones share the source's NP object, so a
        /// change to the parameter through one note is seen through all its clones.
        /// </summary>
        public NoteParam NP = new NoteParam() ;
        public Note():base() { }
        public Note(Note obj) : base(obj)
        {
            NP = obj.NP;
            NoteVal = obj.NoteVal;
        }

        public override void Parse(ByteArrayList ar, ref int Pos)
        {

            // Unlike the other commands, the value is the command byte itself, so only one byte is
            // consumed.
            NoteVal = ar.Get1Byte(Pos);
            Pos = Pos + 1;
        }

        public override object Clone()
        {
            return new Note(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            ar.Add((byte)NoteVal);
        }

        /// <summary>
        /// Lays out the shared note parameter first when this note starts it or refers to it, then
        /// places the note byte right after it. For example, a parameter at 0x100 of size 2 leaves
        /// Offset at 0x102, so the note gets 0x102 and the running offset becomes 0x103.
        /// </summary>
        public override void AdjustOffset(ref int Offset)
        {
            if(NP.Top || NP.Referred)
            {
                NP.AdjustOffset(ref Offset);
            }

            this.Offset = Offset;
            Offset = Offset + 1;
        }

        /// <summary>
        /// Lets a lookup by position find either this note or the parameter laid out before it, and
        /// returns null when neither starts at Offset.
        /// </summary>
        public override DQ36SoundCommands CheckOffset(int Offset)
        {
            if (this.Offset == Offset)
                return this;
            else if (NP.Offset == Offset)
                return NP;
            else
                return null ;
        }

        /// <summary>
        /// Builds the MML text for this note and threads the last octave and tone through the refs.
        /// With prevoct o2 and NP.Length 24, 0x8E gives "d4 ", a following 0xD0 gives "&amp; d4 ",
        /// and 0x9A gives "o3 d4 " and sets prevoct to o3.
        /// </summary>
        public string GetMMLNote(NoteMap nm, ref string prevoct,ref string prevtone)
        {

            MMLInfo mmlinfo =  nm.GetMMLfromNote(NoteVal);

            // Values outside the NoteMap table, below 0x80 or above 0xD1, produce no text.
            if (mmlinfo == null)
            {
                return "";
            }

            string retstr = "";

            // Opens "[ " when this note's JumpFrom list is not empty, or when its parameter's list
            // is not empty and that parameter is Top.
            if (JumpFrom.Count > 0 || (NP.JumpFrom.Count > 0 && NP.Top))
            {
                retstr += "[ ";
            }
            // A tie writes "&" and then repeats the previous tone with this note's length. It
            // returns early, so neither prevoct nor prevtone changes.
            if (NoteVal == 0xD0)
            {
                retstr += mmlinfo.tone + " ";
                retstr += prevtone + GetLength() + " ";
                return retstr;
            }
            // The octave is written only when it changes. A rest has an empty octave, so it resets
            // prevoct, and the next real note repeats its octave.
            if (prevoct != mmlinfo.oct)
            {
                retstr += mmlinfo.oct + " ";
                prevoct = mmlinfo.oct;
            }

            retstr += mmlinfo.tone + GetLength() + " ";

            // After a rest this holds "r", so a tie that follows the rest repeats the rest.
            prevtone = mmlinfo.tone;
            return retstr;
        }
        
        /// <summary>
        /// Converts the length byte to an MML divisor by integer division of 96: 24 gives 4, 48
        /// gives 2 and 36 also gives 2. NP.Length must be non-zero, because 96 / 0 throws
        /// DivideByZeroException.
        /// </summary>
        string GetLength()
        {
            if(NP != null)
            {
                return ((96/NP.Length)).ToString();
            }

            return String.Empty;
        }

    }

    /// <summary>
    /// Octave prefix and tone text for one note value. The tie and rest entries have an empty
    /// octave.
    /// </summary>
    public class MMLInfo
    {
        public String oct = "";
        public String tone = "";

        public MMLInfo()
        {

        }
    }

    /// <summary>
    /// Builds the note-to-MML table. The range 0x80–0xC7 covers six octaves of 12 semitones each,
    /// labelled o1 to o6; for example 0x8E gives o2 d. The range 0xC8–0xCF holds the notes c
    /// through g of o7. 0xD0 is the tie and 0xD1 is the rest.
    /// </summary>
    public class NoteMap
    {
        Dictionary<int, MMLInfo> NotetoMML = new Dictionary<int, MMLInfo>();
        public NoteMap()
        {

            string[] tones = { "c", "c+", "d", "d+", "e", "f", "f+", "g", "g+", "a", "a+", "b" };

            MMLInfo mmlinfo = null;
            
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 12; j++)
                {
                    mmlinfo = new MMLInfo();
                    mmlinfo.oct = "o" + (i + 1).ToString();
                    mmlinfo.tone = tones[j];
                    NotetoMML.Add(0x80 + i * 12 + j, mmlinfo);
                }
            }

            for (int i = 0; i < 8; i++)
            {
                mmlinfo = new MMLInfo();
                mmlinfo.oct = "o7";
                mmlinfo.tone = tones[i];
                NotetoMML.Add(0xC8 + i, mmlinfo);
            }

            mmlinfo = new MMLInfo();
            mmlinfo.oct = "";
            mmlinfo.tone = "&";
            NotetoMML.Add(0xD0, mmlinfo);

            mmlinfo = new MMLInfo();
            mmlinfo.oct = "";
            mmlinfo.tone = "r";
            NotetoMML.Add(0xD1, mmlinfo);
        }

        #region Get MML Note
        /// <summary>
        /// Returns null instead of throwing for a value with no entry, and GetMMLNote turns that
        /// into empty text.
        /// </summary>
        public MMLInfo GetMMLfromNote(int val)
        {
            try
            {
                return NotetoMML[val];
            }
            catch (Exception)
            {
                return null;
            }

        }
        #endregion
    }

    /// <summary>
    /// Length parameter for notes. The length byte (0x01–0x7F) is the command byte itself and may
    /// be followed by a packed duration/velocity byte, so the parameter takes one or two bytes.
    /// </summary>
    class NoteParam : DQ36SoundCommands
    {
        public int Length;
        public int Duration;
        public int Velocity;
        /// <summary>
        /// When either flag is true, Note.AdjustOffset lays this parameter out directly before that
        /// note. Otherwise the note takes no room for it.
        /// </summary>
        public bool Top;
        public bool Referred;

        public NoteParam():base() { }
        /// <summary>
        /// Top and Referred are not copied, so a clone starts with both false.
        /// </summary>
        public NoteParam(NoteParam obj) : base(obj)
        {
            Length = obj.Length;
            Duration = obj.Duration;
            Velocity = obj.Velocity;
        }

        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            // A following byte below 0x80 is the packed duration/velocity byte and is consumed
            // too, while a byte of 0x80 or more starts the next command and is left in place. For
            // example, 18 47 8E gives Length 24, Duration 4 and Velocity 7 and moves Pos by 2,
            // while 18 8E moves it by 1.
            Length = ar.Get1Byte(Pos);
            int temp = ar.Get1Byte(Pos + 1);
            if (temp < 0x80)
            {
                Duration = (temp & 0xF0) >> 4;
                Velocity = temp & 0x0F;
                Pos = Pos + 1;
            }
            Pos = Pos + 1;
        }

        public override object Clone()
        {
            return new NoteParam(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            ar.Add((byte)Length);

            // The second byte is written only when Duration or Velocity is non-zero, so a
            // parameter with both at zero encodes as the length byte alone.
            if ((Duration != 0 || Velocity != 0) )
            {
                int temp = (Duration << 4) + Velocity;
                ar.Add((byte)temp);
            }
        }

        /// <summary>
        /// Sizes the parameter the same way MakeBinary writes it: 2 bytes when Duration or Velocity
        /// is non-zero, otherwise 1.
        /// </summary>
        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            if (Duration != 0 || Velocity != 0)
            {
                Offset = Offset + 1;
            }
            Offset = Offset + 1;
        }

        /// <summary>
        /// Compares only the encoded fields; Offset, Top and Referred are ignored.
        /// </summary>
        public bool IsSame(NoteParam obj)
        {
            if (this.Length == obj.Length && this.Duration == obj.Duration && this.Velocity == obj.Velocity)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Counts the length byte only when Length is positive, and the packed byte only when
        /// Duration or Velocity is non-zero. Length 24 with Duration 4 gives 2, and Length 24 with
        /// both at zero gives 1.
        /// </summary>
        public int GetDataSize()
        {
            return (
                     (this.Length > 0 ? 1 : 0) + 
                     ((Duration | Velocity) == 0 ? 0 : 1)
                  );
        }

    }
    #endregion
}
