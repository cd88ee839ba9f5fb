/*
 * Decodes one sequence command at a time from a byte list by looking up its first byte in a table
 * of prototype command objects. Parse picks the prototype and makes a fresh copy: a clone for most
 * bytes, or, for 0xF9, a sub-command chosen by the following byte. It stamps the copy with the
 * caller's offset and lets it read its own operands and move the read position past them. The
 * table is filled once in the constructor and is only read afterwards, so one instance can serve
 * many Parse calls.
 */
using System;
using System.Collections.Generic;
using PluginBase;

namespace DQ3SFCPlugin
{
    class DQ36SoundCommandList
    {
        /// <summary>
        /// Maps each command byte to a prototype object, and several keys can share one prototype.
        /// Parse never returns a prototype itself, only a copy.
        /// </summary>
        SortedDictionary<int, DQ36SoundCommands> InstructionTable;
        
        public DQ36SoundCommandList()
        {
            InstructionTable = new SortedDictionary<int, DQ36SoundCommands>();
            // The table must be filled before Parse runs. Bytes with no entry make the dictionary
            // lookup in Parse throw KeyNotFoundException.
            InitCommands();
        }
        /// <summary>
        /// StartPos must point at the command byte, and on return it points at the first byte after
        /// the command, as moved by the chosen class's Parse. Offset is stored on the result rather
        /// than derived from StartPos, so the caller decides what position the command is recorded
        /// at.
        /// </summary>
        public DQ36SoundCommands Parse(ByteArrayList ar, ref int StartPos, int Offset)
        {

            int Command = ar.Get1Byte(StartPos);
            
            
            // Bytes such as 0xD5, 0xDE or 0xFA have no entry, so the indexer throws
            // KeyNotFoundException here.
            DQ36SoundCommands com = InstructionTable[Command];
            

            // 0xF9 is followed by a sub-command byte that selects the real class, so F9 05 yields
            // a SubCom05. The SubComList prototype itself is never cloned or returned.
            if (com is SubComList)
            {
                Command = ar.Get1Byte(StartPos + 1);
                com = ((SubComList)(com)).GetSubComInstance(Command);
            }
            else
            {
                // Cloning leaves the shared prototype untouched, so operands parsed into one
                // command do not overwrite those of another command with the same byte.
                com = (DQ36SoundCommands)com.Clone();
            }

            com.Offset = Offset;
            // The command reads its operands relative to StartPos and advances it by its size, for
            // example by 2 for a Volume command or by 4 for F9 01.
            com.Parse(ar, ref StartPos);
            return com;

        }
        private void InitCommands()
        {
            #region commands

            DQ36SoundCommands c;

            c = new EndOfTrack();
            c.Command = "End of Track";
            c.Byte = 0x00;
            InstructionTable.Add(0x00, c);

            // All bytes 0x01–0x7F share one NoteParam prototype, because such a byte is the note
            // length itself, which NoteParam.Parse reads from the command position rather than
            // from the byte after it.
            c = new NoteParam();
            for (int i = 1; i < 0x80; i++)
            {
                InstructionTable.Add(i, c);
            }

            // 0x80–0xD1 are note bytes, including the tie 0xD0 and the rest 0xD1. One Note
            // prototype serves them all, and Note.Parse stores the byte itself as the note value.
            c = new Note();
            for (int i = 0x80; i < 0xD2; i++)
            {
                InstructionTable.Add(i, c);
            }

            // Commands with no operands use the base class directly, with only their name and byte
            // set.
            c = new DQ36SoundCommands();
            c.Command = "Slur On";
            c.Byte = 0xD2;
            InstructionTable.Add(0xD2, c);

            c = new DQ36SoundCommands();
            c.Command = "Slur Off";
            c.Byte = 0xD3;
            InstructionTable.Add(0xD3, c);

            c = new SetInstrument();
            c.Command = "Set Instrument";
            c.Byte = 0xD4;
            InstructionTable.Add(0xD4, c);

            c = new Pan();
            c.Command = "Pan";
            c.Byte = 0xD6;
            InstructionTable.Add(0xD6, c);

            // Fade carries a length and a destination byte, and the same layout is reused for the
            // volume fades through VolumeFade.
            c = new Fade();
            c.Command = "Pan Fade";
            c.Byte = 0xD7;
            InstructionTable.Add(0xD7, c);

            c = new VibTremoOn();
            c.Command = "Vibrato On";
            c.Byte = 0xD8;
            InstructionTable.Add(0xD8, c);

            c = new VibratoFade();
            c.Command = "Vibrato Fade";
            c.Byte = 0xD9;
            InstructionTable.Add(0xD9, c);

            c = new DQ36SoundCommands();
            c.Command = "Vibrato Off";
            c.Byte = 0xDA;
            InstructionTable.Add(0xDA, c);

            c = new Volume();
            c.Command = "Master Volume";
            c.Byte = 0xDB;
            InstructionTable.Add(0xDB, c);

            c = new VolumeFade();
            c.Command = "Master Volume Fade";
            c.Byte = 0xDC;
            InstructionTable.Add(0xDC, c);

            c = new Tempo();
            c.Command = "Tempo";
            c.Byte = 0xDD;
            InstructionTable.Add(0xDD, c);

            // Global and per-voice transpose share the Transpose class and differ only in Command
            // and Byte.
            c = new Transpose();
            c.Command = "Global Transpose";
            c.Byte = 0xDF;
            InstructionTable.Add(0xDF, c);

            c = new Transpose();
            c.Command = "PerVoice Transpose";
            c.Byte = 0xe0;
            InstructionTable.Add(0xe0, c);

            c = new VibTremoOn();
            c.Command = "Tremolo On";
            c.Byte = 0xe1;
            InstructionTable.Add(0xe1, c);

            c = new DQ36SoundCommands();
            c.Command = "Tremolo Off";
            c.Byte = 0xe2;
            InstructionTable.Add(0xe2, c);

            c = new Volume();
            c.Command = "Volume";
            c.Byte = 0xe3;
            InstructionTable.Add(0xe3, c);

            c = new VolumeFade();
            c.Command = "Volume Fade";
            c.Byte = 0xe4;
            InstructionTable.Add(0xe4, c);

            c = new PitchEnvelop();
            c.Command = "Pitch Envelop To";
            c.Byte = 0xe6;
            InstructionTable.Add(0xe6, c);

            c = new PitchEnvelop();
            c.Command = "Pitch Envelop From";
            c.Byte = 0xe7;
            InstructionTable.Add(0xe7, c);

            c = new DQ36SoundCommands();
            c.Command = "Pitch Envelop OFF";
            c.Byte = 0xe8;
            InstructionTable.Add(0xe8, c);

            c = new Tuning();
            c.Command = "Tuning";
            c.Byte = 0xe9;
            InstructionTable.Add(0xe9, c);

            c = new EchoVolume();
            c.Command = "Echo Volume";
            c.Byte = 0xea;
            InstructionTable.Add(0xea, c);

            c = new EchoParam();
            c.Command = "Echo Parameters";
            c.Byte = 0xeb;
            InstructionTable.Add(0xeb, c);

            c = new DQ36SoundCommands();
            c.Command = "Echo Off";
            c.Byte = 0xed;
            InstructionTable.Add(0xed, c);

            c = new DQ36SoundCommands();
            c.Command = "Echo On";
            c.Byte = 0xee;
            InstructionTable.Add(0xee, c);

            c = new EchoFIR();
            c.Command = "Echo FIR";
            c.Byte = 0xef;
            InstructionTable.Add(0xef, c);

            c = new SetADSR();
            c.Command = "Set ADSR";
            c.Byte = 0xf0;
            InstructionTable.Add(0xf0, c);

            c = new DurVel();
            c.Command = "Set Duration/Velocity";
            c.Byte = 0xf1;
            InstructionTable.Add(0xf1, c);

            c = new Jump();
            c.Command = "JumpTo";
            c.Byte = 0xf2;
            InstructionTable.Add(0xf2, c);

            c = new CallSR();
            c.Command = "Call SR";
            c.Byte = 0xf3;
            InstructionTable.Add(0xf3, c);

            c = new SRReturn();
            c.Command = "Return";
            c.Byte = 0xf4;
            InstructionTable.Add(0xf4, c);

            c = new DQ36SoundCommands();
            c.Command = "Noise On";
            c.Byte = 0xf5;
            InstructionTable.Add(0xf5, c);

            c = new DQ36SoundCommands();
            c.Command = "Noise Off";
            c.Byte = 0xf6;
            InstructionTable.Add(0xf6, c);

            c = new NoiseClock();
            c.Command = "Noise Clock";
            c.Byte = 0xf7;
            InstructionTable.Add(0xf7, c);

            // Registered at 0xF9 so that Parse can detect it and hand the following byte to the
            // sub-command table it owns.
            c = new SubComList();
            c.Command = "Sub Command List";
            c.Byte = 0xf9;
            InstructionTable.Add(0xf9, c);
            #endregion
        }

    }
}
