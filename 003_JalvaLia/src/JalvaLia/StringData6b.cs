/*
 * Stores fields as raw 16-bit characters: a word is one character, an integer two, and each string
 * has a word or integer length prefix. Fields are read back in write order through the 1-based
 * cursor sp. InsertPos splices fields before data appended after MarkInsertPos. UrlEncode maps the
 * buffer to six-bit symbols from CodeTable, optionally after the private Pack step, and UrlDecode
 * reverses both, so both sides must pass the same CheckCRC.
 */
using System;
using JalvaLia;

namespace JalvaLia
{
    public class StringData6b
    {
        public string Buff;
        public int sp;
        public int InsertPos;
        /// <summary>
        /// Holds 64 symbols, one for each six-bit value; UrlDecode finds a symbol's value by its
        /// index here.
        /// </summary>
        static string CodeTable = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ*#";
        public StringData6b(string StringBuff)
        {
            Buff = StringBuff;
            sp = 1;
            InsertPos = 1;
        }
        public StringData6b()
        {
            Buff = "";
            sp = 1;
            InsertPos = 1;
        }
        /// <summary>
        /// Writes the low half first: 0x00120034 appends 0x0034 and then 0x0012.
        /// </summary>
        public void AppendInteger(int Value)
        {
            UInt32 t = (UInt32)Value;
            Buff = Buff + (char)(t & 0xFFFF);
            Buff = Buff + (char)((t & 0xFFFF0000) >> 16);
        }
        public void AppendWord(int Value)
        {
            UInt32 t = (UInt32)Value;
            // Keeps only the low 16 bits, so a word field holds 0 to 65535.
            Buff = Buff + (char)(t & 0xFFFF);
        }
        public void InsertInteger(int Value)
        {
            string t = Buff;
            Buff = DelphiString.copy(t, 1, InsertPos - 1);
            AppendInteger(Value);
            Buff = Buff + DelphiString.copy(t, InsertPos, t.Length);
            InsertPos += 2;
        }
        public void InsertWord(int Value)
        {
            string t = Buff;
            Buff = DelphiString.copy(t, 1, InsertPos - 1);
            AppendWord(Value);
            Buff = Buff + DelphiString.copy(t, InsertPos, t.Length);
            InsertPos += 1;
        }
        public int ReadInteger()
        {
            UInt32 t;
            UInt32 t1 = 0;
            // Needs two characters from sp; otherwise it returns 0 and sp does not move.
            if (!(sp < Buff.Length))
                return 0;
            t = Buff[sp - 1];
            sp++;
            t1 = t;
            t = Buff[sp - 1];
            sp++;
            t1 |= t << 16;
            return (int)t1;
        }
        public int ReadWord()
        {
            UInt32 t;
            UInt32 t1 = 0;
            if (sp > Buff.Length)
                return 0;
            t = Buff[sp - 1];
            sp++;
            t1 = t;
            return (int)t1;
        }
        public void AppendString(string Value)
        {
            AppendWord(Value.Length);
            Buff = Buff + Value;
        }
        /// <summary>
        /// The two-character length prefix allows lengths above 65535.
        /// </summary>
        public void AppendLongString(string Value)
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
            InsertPos += 1 + Value.Length;
        }
        public void InsertLongString(string Value)
        {
            string t = Buff;
            Buff = DelphiString.copy(t, 1, InsertPos - 1);
            AppendLongString(Value);
            Buff = Buff + DelphiString.copy(t, InsertPos, t.Length);
            InsertPos += 2 + Value.Length;
        }
        public string ReadString()
        {
            int l = ReadWord();
            string res = DelphiString.copy(Buff, sp, l);
            sp += l;
            return res;
        }
        public string ReadLongString()
        {
            int l = ReadInteger();
            string res = DelphiString.copy(Buff, sp, l);
            sp += l;
            return res;
        }
        public void MarkInsertPos()
        {
            InsertPos = Buff.Length + 1;
        }
        /// <summary>
        /// Applies the same two-bit rotation and XOR checksum as StringData2x, but here the
        /// checksum takes two characters.
        /// </summary>
        void Pack()
        {
            int i;
            string t1 = "";
            for (i = 0; i < Buff.Length; i++)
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
        bool Unpack()
        {
            if (Buff.Length < 2)
                return false;
            string t2 = "";
            UInt32 t3 = 0;
            int i;
            for (i = 0; i < Buff.Length - 2; i++)
            {
                t3 ^= Buff[i];
            }
            // With sp at Length - 1, the read covers the two checksum characters.
            sp = Buff.Length - 1;
            if (ReadInteger() != (int)t3)
                return false;
            sp = 1;
            for (i = 0; i < Buff.Length - 2; i++)
            {
                t3 = Buff[i];
                t3 = ((t3 & 3) << 16) | t3;
                t3 >>= 2;
                t2 = t2 + ((char)t3).ToString();
            }
            Buff = t2;
            return true;
        }
        /// <summary>
        /// Packs three characters into eight symbols. j is the bit offset within Buff[i], stepping
        /// 0, 6, 12, 2, 8, 14, 4, 10, and i advances whenever j passes 16. A single 'A' (0x0041)
        /// encodes as "044".
        /// </summary>
        public void UrlEncode(bool CheckCRC)
        {
            if(CheckCRC)
                Pack();
            string res = "";
            int i = 0;
            int j = 0;
            UInt32 c;
            // The added space lets Buff[i + 1] be read when a symbol straddles the last real
            // character. Its top bits are zero, so it adds only zero padding, and the loop never
            // starts a symbol in it.
            Buff += " ";
            while (i < Buff.Length - 1)
            {
                if (j < 10)
                {
                    c = (UInt32)Buff[i] >> (10 - j) & 0x3F;
                }
                else if (j == 0xA)
                {
                    c = (UInt32)Buff[i] & 0x3F;
                }
                else
                {
                    // Takes the low 16 - j bits of this character, moved up, plus the top j - 10
                    // bits of the next. At j = 12 that is 4 bits from here and 2 from Buff[i + 1].
                    c = ((UInt32)Buff[i] << (j - 10)) & 0x3F;
                    c |= ((UInt32)Buff[i + 1] >> (26 - j));
                }
                res = res + CodeTable[(int)c];
                j += 6;
                if (!(j < 16))
                {
                    j -= 16;
                    i++;
                }
            }
            Buff = res;
        }
        /// <summary>
        /// i is the bit offset where the next symbol lands. A character is emitted when a symbol
        /// reaches bit 0, and a straddling symbol's leftover bits start the next one. In "044", the
        /// last symbol's padding bits are dropped, giving 'A'.
        /// </summary>
        public bool UrlDecode(bool CheckCRC)
        {
            string res = "";
            int i;
            UInt32 c = 0;
            UInt32 tc = 0;
            i = 0;
            if(Buff == null)
                Buff = "";
            for (int t = 0; t < Buff.Length; t++)
            {
                int index = CodeTable.IndexOf(Buff[t]);
                // A character not in CodeTable stops decoding with false and leaves Buff
                // unchanged.
                if (index < 0)
                    return false;
                tc = (UInt32)index;
                if (i < 10)
                {
                    c |= tc << (10 - i);
                }
                else if (i == 0xA)
                {
                    c |= tc;
                    res = res + (char)c;
                    c = 0;
                }
                else
                {
                    c |= tc >> (i - 0xA);
                    res = res + (char)c;
                    // Keeps the symbol's low i - 10 bits at the top of the next character; the
                    // mask drops the bits already emitted.
                    c = (tc << (26 - i)) & 0xFFFF;
                }
                i += 6;
                if (i >= 16)
                    i -= 16;
            }
            Buff = res;
            // With CheckCRC, Unpack must accept the checksum. On failure the decoded but still
            // rotated text stays in Buff.
            if(CheckCRC)return Unpack();
            return true;
        }
    }
}
