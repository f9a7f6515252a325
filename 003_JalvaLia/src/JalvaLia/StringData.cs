/*
 * Writes integers and length-prefixed strings into one string buffer and reads them back in the
 * same order through the 1-based cursor sp. Each integer takes two 16-bit characters, each holding
 * two of its bytes with their order swapped inside the character, which ReadInteger swaps back.
 * AppendString writes the length before the text so that ReadString knows how much to take.
 */
using System;
using JalvaLia;

namespace JalvaLia
{
    public class StringData
    {
        public string Buff;
        public int sp;
        public StringData(string StringBuff)
        {
            Buff = StringBuff;
            sp = 1;
        }
        public StringData()
        {
            Buff = "";
            sp = 1;
        }
        public bool eof()
        {
            return (sp > Buff.Length);
        }
        public void AppendInteger(int Value)
        {
            UInt32 t = (UInt32)Value;
            Buff = Buff + (char)((t & 0xFF) << 8 | (t & 0xFF00) >> 8);
            Buff = Buff + (char)((t & 0xFF0000) >> 8 | (t & 0xFF000000) >> 24);
        }
        /// <summary>
        /// Needs two characters from sp; otherwise it returns 0 and sp does not move.
        /// </summary>
        public int ReadInteger()
        {
            UInt32 t;
            UInt32 t1 = 0;
            if (!(sp < Buff.Length))
                return 0;
            t = Convert.ToUInt32(Buff[sp - 1]);
            sp++;
            t1 = (t & 0xFF) << 8 | (t & 0xFF00) >> 8;
            t = Convert.ToUInt32(Buff[sp - 1]);
            sp++;
            t1 = t1 + ((t & 0xFF) << 24) | (t & 0xFF00) << 8;
            return (int)t1;
        }
        public void AppendString(string Value)
        {
            AppendInteger(Value.Length);
            Buff = Buff + Value;
        }
        public string ReadString()
        {
            int l = ReadInteger();
            string res = DelphiString.copy(Buff, sp, l);
            sp += l;
            return res;
        }
    }
}
