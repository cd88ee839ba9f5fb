/*
 * Models sound-script commands that are parsed from, laid out in and written back to a byte list.
 * Each command starts with its opcode byte; Parse reads the operands after it and moves Pos past
 * the command, AdjustOffset stores the command's offset and advances a running offset by the same
 * length, and MakeBinary appends opcode and operands, so the three agree on each command's size.
 * CheckOffset finds a command by its offset, and Clone copies fields through each copy
 * constructor.
 */
using System;
using System.Collections.Generic;
using PluginBase;

namespace DQ3SFCPlugin
{
    class DQ36SoundCommands : ICloneable
    {
        public string Command = "";
        public int Byte;
        public int Offset;
        /// <summary>
        /// Not copied by the copy constructor, so a clone starts with an empty list.
        /// </summary>
        public List<DQ36SoundCommands> JumpFrom = new List<DQ36SoundCommands>();

        public DQ36SoundCommands()
        {
        }

        public DQ36SoundCommands(DQ36SoundCommands obj)
        {
            this.Command = obj.Command;
            this.Byte = obj.Byte;
            this.Offset = obj.Offset;
        }

        public virtual object Clone()
        {
            return new DQ36SoundCommands(this);
        }

        /// <summary>
        /// The base command is one byte, so parsing only steps over it; the opcode is not read
        /// here.
        /// </summary>
        public virtual void Parse(ByteArrayList ar, ref int Pos)
        {
            Pos++;
        }

        public virtual void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset++;
        }

        /// <summary>
        /// Byte is cast to byte, keeping only its low 8 bits.
        /// </summary>
        public virtual void MakeBinary(ref ByteArrayList ar)
        {
            ar.Add((byte)Byte);
        }

        /// <summary>
        /// Returns this command when it starts at Offset, else null, so a caller can look up a
        /// command by position.
        /// </summary>
        public virtual DQ36SoundCommands CheckOffset(int Offset)
        {
            if (this.Offset == Offset)
            {
                return this;
            }
            else
            {
                return null;
            }
        }
    }
    class SetInstrument : DQ36SoundCommands
    {
        public int InstrumentID;
        public SetInstrument()
            : base()
        {

        }

        public SetInstrument(SetInstrument obj)
            : base(obj)
        {
            this.InstrumentID = obj.InstrumentID;
        }

        /// <summary>
        /// The instrument ID is the byte after the opcode, and the command takes 2 bytes.
        /// </summary>
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            InstrumentID = ar.Get1Byte(Pos + 1);
            Pos += 2;
        }

        public override object Clone()
        {
            return new SetInstrument(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)InstrumentID);
        }

        /// <summary>
        /// Advances by 2 to match the two bytes MakeBinary writes.
        /// </summary>
        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset += 2;
        }
    }
    class Pan : DQ36SoundCommands
    {
        public int Volume;
        public Pan()
            : base()
        {

        }

        public Pan(Pan obj)
            : base(obj)
        {
            this.Volume = obj.Volume;
        }

        /// <summary>
        /// Reads the single operand byte into Volume; the command takes 2 bytes.
        /// </summary>
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            Volume = ar.Get1Byte(Pos + 1);
            Pos += 2;
        }

        public override object Clone()
        {
            return new Pan(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)Volume);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset += 2;
        }
    }
    class VibTremoOn : DQ36SoundCommands
    {
        public int Delay;
        public int Rate;
        public int Depth;
        public VibTremoOn()
            : base()
        {

        }

        public VibTremoOn(VibTremoOn obj)
            : base(obj)
        {
            this.Delay = obj.Delay;
            this.Rate = obj.Rate;
            this.Depth = obj.Depth;
        }

        /// <summary>
        /// Four bytes: opcode, then delay, rate and depth; a command at offset 0x20 is followed by
        /// one at 0x24.
        /// </summary>
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            Delay = ar.Get1Byte(Pos + 1);
            Rate = ar.Get1Byte(Pos + 2);
            Depth = ar.Get1Byte(Pos + 3);
            Pos += 4;
        }

        public override object Clone()
        {
            return new VibTremoOn(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)Delay);
            ar.Add((byte)Rate);
            ar.Add((byte)Depth);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset += 4;
        }
    }
    class VibratoFade : DQ36SoundCommands
    {
        public int Length;
        public VibratoFade()
            : base()
        {

        }

        public VibratoFade(VibratoFade obj)
            : base(obj)
        {
            this.Length = obj.Length;
        }

        /// <summary>
        /// Two bytes: opcode and length.
        /// </summary>
        public override void Parse(ByteArrayList ar, ref int Pos)
        {
            Length = ar.Get1Byte(Pos + 1);
            Pos += 2;
        }

        public override object Clone()
        {
            return new VibratoFade(this);
        }

        public override void MakeBinary(ref ByteArrayList ar)
        {
            base.MakeBinary(ref ar);
            ar.Add((byte)Length);
        }

        public override void AdjustOffset(ref int Offset)
        {
            this.Offset = Offset;
            Offset += 2;
        }
    }
}
