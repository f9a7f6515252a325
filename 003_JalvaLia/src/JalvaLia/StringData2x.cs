/*
 * Writes integers and length-prefixed strings into a buffer, four characters per integer, and
 * reads them back in write order through sp. InsertPos allows fields to be spliced in front of
 * data appended after MarkInsertPos. Pack and Unpack wrap the buffer with a bit rotation and an
 * XOR checksum, and UrlEncode and UrlDecode map each character to four hex digits and back. A
 * writer appends, packs, then encodes; a reader decodes, unpacks, then reads.
 */
using System;
using JalvaLia;

namespace JalvaLia
{
    public class StringData2x
    {
        public string Buff;
        public int sp;
        public int InsertPos;
        public StringData2x(string StringBuff)
        {
            Buff = StringBuff;
            sp = 1;
            InsertPos = 1;
        }
        public StringData2x()
        {
            Buff = "";
            sp = 1;
            InsertPos = 1;
        }
        /// <summary>
        /// Each byte is split into two nibbles, stored as 0x10 | nibble in the low and high halves
        /// of one character, so every character lies between 0x1010 and 0x1F1F. The value 0x12
        /// yields the first character 0x1112.
        /// </summary>
        public void AppendInteger(int Value)
        {
            UInt32 t = (UInt32)Value;
            Buff = Buff + (char)((t & 0xF) | 0x10 | (((t & 0xF0) >> 4) | 0x10) << 8);
            Buff = Buff + (char)(((t & 0xF00) >> 8) | 0x10 | (((t & 0xF000) >> 12) | 0x10) << 8);
            Buff = Buff + (char)(((t & 0xF0000) >> 16) | 0x10 | (((t & 0xF00000) >> 20) | 0x10) << 8);
            Buff = Buff + (char)(((t & 0xF000000) >> 24) | 0x10 | (((t & 0xF0000000) >> 28) | 0x10) << 8);
        }
        /// <summary>
        /// InsertPos moves past the four new characters, so consecutive inserts keep their order.
        /// </summary>
        public void InsertInteger(int Value)
        {
            string t = Buff;
            Buff = DelphiString.copy(t, 1, InsertPos - 1);
            AppendInteger(Value);
            Buff = Buff + DelphiString.copy(t, InsertPos, t.Length);
            InsertPos += 4;
        }
        public int ReadInteger()
        {
            UInt32 t;
            UInt32 t1;
            // Needs four characters from sp; otherwise it returns 0 and sp does not move.
            if (!(sp < Buff.Length - 2))
                return 0;
            t = Buff[sp - 1];
            sp++;
            t1 = (t & 0xF) | ((t & 0xF00) >> 4);
            t = Buff[sp - 1];
            sp++;
            t1 = t1 + (((t & 0xF) | ((t & 0xF00) >> 4)) << 8);
            t = Buff[sp - 1];
            sp++;
            t1 = t1 + (((t & 0xF) | ((t & 0xF00) >> 4)) << 16);
            t = Buff[sp - 1];
            sp++;
            t1 = t1 + (((t & 0xF) | ((t & 0xF00) >> 4)) << 24);
            return (int)t1;
        }
        public void AppendString(string Value)
        {
            AppendInteger(Value.Length);
            Buff = Buff + Value;
        }
        public void InsertString(string Value)
        {
            string t = Buff;
            Buff = DelphiString.copy(t, 1, InsertPos - 1);
            AppendString(Value);
            Buff = Buff + DelphiString.copy(t, InsertPos, t.Length);
            InsertPos += 4 + Value.Length;
        }
        public string ReadString()
        {
            int l = ReadInteger();
            string res = DelphiString.copy(Buff, sp, l);
            sp += l;
            return res;
        }
        /// <summary>
        /// After marking, data is appended as usual, and a later Insert call places its field
        /// before that data.
        /// </summary>
        public void MarkInsertPos()
        {
            InsertPos = Buff.Length + 1;
        }
        /// <summary>
        /// Rotates each character left by two bits within 16 bits, so 0xC001 becomes 0x0007. It
        /// then appends the XOR of the rotated characters as a four-character integer.
        /// </summary>
        public void Pack()
        {
            int i;
            string t1 = "";
            for(i=0; i<Buff.Length; i++)
            {
                UInt32 t2 = (UInt32)Buff[i];
                t2 <<= 2;
                t2 = ((t2 & 0xF0000) >> 16) | (t2 & 0xFFFF);
                t1 = t1 + ((char)t2).ToString();
            }
            Buff = t1;
            UInt32 t3 = 0;
            for (i = 0; i < Buff.Length; i++)
            {
                t3 ^= Buff[i];
            }
            AppendInteger((int)t3);
        }
        public bool Unpack()
        {
            if (Buff.Length < 4)
                return false;
            string t2 = "";
            UInt32 t3 = 0;
            int i;
            for (i=0; i<Buff.Length-4; i++)
            {
                t3 ^= Buff[i];
            }
            // With sp at Length - 3, the read covers exactly the four checksum characters.
            sp = Buff.Length - 3;
            if (ReadInteger() != (int)t3)
                return false;
            sp = 1;
            for (i = 0; i < Buff.Length - 4; i++)
            {
                t3 = Buff[i];
                // Moves the low two bits above bit 15 before shifting right by two, which undoes
                // Pack's rotation.
                t3 = ((t3 & 3) << 16) | t3;
                t3 >>= 2;
                t2 = t2 + ((char)t3).ToString();
            }
            Buff = t2;
            return true;
        }
        /// <summary>
        /// Each character becomes four uppercase hex digits, zero-padded, so "A" becomes "0041".
        /// </summary>
        public void UrlEncode()
        {
            string res = "";
            string t = "";
            for (int i=0; i<Buff.Length; i++)
            {
                t = string.Format("{0:X}", (UInt32)Buff[i]);
                for (; t.Length < 4; t = "0" + t) { }
                res += t;
            }
            Buff = res;
        }
        public bool UrlDecode()
        {
            string res = "";
            // A length that is not a multiple of four is refused and Buff stays unchanged. Non-hex
            // groups make Convert.ToInt32 throw.
            if (Buff.Length % 4 != 0)
                return false;
            for (int i=0; i<Buff.Length; i+=4)
            {
                res = res + (char)Convert.ToInt32(Buff.Substring(i, 4), 16);
            }
            Buff = res;
            return true;
        }
    }
}
