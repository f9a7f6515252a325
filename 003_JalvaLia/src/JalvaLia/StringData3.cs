using System;
using System.Linq;
using System.Text;

namespace JalvaLia
{
    /// <summary>
    /// Appending goes to buffAppend and reading comes from buffRead. Output is never read back
    /// unless the caller copies it into buffRead.
    /// </summary>
    public class StringData3
    {
        /// <summary>
        /// StringBuilder avoids copying the whole string on every append.
        /// </summary>
        public StringBuilder buffAppend = new StringBuilder();
        public string buffRead = "";
        public int sp = 0;

        /// <summary>
        /// read pointer EOF 여부
        /// </summary>
        public bool eof()
        {
            return (sp >= buffRead.Length);
        }

        /// <summary>
        /// 처음 상태로 초기화
        /// </summary>
        public void clear()
        {
            // Resets both buffers and the read position, so the instance can be reused.
            sp = 0;
            buffAppend.Clear();
            buffRead = "";
        }

        /// <summary>
        /// append byte
        /// </summary>
        public void appendByte(byte value)
        {
            buffAppend.Append(value.ToString("X2"));
        }

        /// <summary>
        /// append 2byte int
        /// </summary>
        public void appendInt16(short value)
        {
            appendWord(Convert.ToUInt16(value));
        }

        /// <summary>
        /// append 2byte
        /// </summary>
        public void appendWord(UInt16 value)
        {
            // The low byte is written first. 0xABCD becomes "CDAB".
            appendByte(Convert.ToByte(value & 0xFF));
            appendByte(Convert.ToByte(value >> 8));
        }

        /// <summary>
        /// append 4byte int
        /// </summary>
        public void appendInt32(int value)
        {
            // Negative ints throw OverflowException, because Convert checks the range.
            appendDWord(Convert.ToUInt32(value));
        }

        /// <summary>
        /// append 4 byte
        /// </summary>
        public void appendDWord(UInt32 value)
        {
            // The low word is written first. 0x12345678 becomes "78563412".
            appendWord(Convert.ToUInt16(value & 0xFFFF));
            appendWord(Convert.ToUInt16(value >> 16));
        }

        /// <summary>
        /// read i byte
        /// </summary>
        public byte readByte()
        {
            // At least two hex digits must remain. Otherwise sp is set to the end and the result
            // is 0, so eof() becomes true.
            if ((sp >= (buffRead.Length - 1)))
            {
                sp = buffRead.Length;
                return 0;
            } 
            else
            {
                try
                {
                    byte ret = Convert.ToByte(buffRead.Substring(sp, 2), 16);
                    sp += 2;
                    return ret;
                }
                catch
                {
                    sp += 2;
                    return 0;
                } 
            }
        }

        /// <summary>
        /// read 2 byte int
        /// </summary>
        public short readInt16()
        {
            return Convert.ToInt16(readWord());
        }

        /// <summary>
        /// read 2byte
        /// </summary>
        public UInt16 readWord()
        {
            UInt16 ret = Convert.ToUInt16(readByte());
            // Little-endian: the first byte read is the low byte.
            ret = Convert.ToUInt16(ret | Convert.ToUInt16(readByte()) << 8);
            return (ret);
        }

        /// <summary>
        /// read 4 byte int
        /// </summary>
        public int readInt32()
        {
            return Convert.ToInt32(readDWord());
        }

        /// <summary>
        /// read 4 byte
        /// </summary>
        public UInt32 readDWord()
        {
            UInt32 ret = Convert.ToUInt32(readWord());
            ret |= Convert.ToUInt32(readWord()) << 16;
            return (ret);
        }

        /// <summary>
        /// read 4byte int 가변 문자열
        /// </summary>
        public string readString()
        {
            // The length prefix counts characters stored raw after the prefix. It is capped at the
            // remaining input, so a bad prefix returns a short string instead of throwing.
            int len = Math.Min(readInt32(), (buffRead.Length - sp));
            string ret = buffRead.Substring(sp, len);
            sp += len;
            return ret;
        }

        /// <summary>
        /// read 1byte int 가변 문자열
        /// </summary>
        public string readString8()
        {
            // A 1-byte prefix limits the string to 0 to 255 characters.
            int len = Math.Min((int)readByte(), (buffRead.Length - sp));
            string ret = buffRead.Substring(sp, len);
            sp += len;
            return ret;
        }

        /// <summary>
        /// read 2byte int 가번 문자열
        /// </summary>
        public string readString16()
        {
            int len = Math.Min((int)readWord(), (buffRead.Length - sp));
            string ret = buffRead.Substring(sp, len);
            sp += len;
            return ret;
        }

        /// <summary>
        /// append 4byte int 가변 문자열
        /// </summary>
        public void appendString(string value)
        {
            // The 4-byte prefix is written as 8 hex digits, followed by the raw text.
            appendInt32(value.Length);
            buffAppend.Append(value);
        }

        /// <summary>
        /// append 1byte int 가변 문자열
        /// </summary>
        public void appendString8(string value)
        {
            // Strings longer than 255 characters are cut silently before the prefix is written.
            value = value.Substring(0, Math.Min(255, value.Length));
            appendByte(Convert.ToByte(value.Length)); // 255 byte 제한
            buffAppend.Append(value);
        }

        /// <summary>
        /// append 2byte int 가변 문자열
        /// </summary>
        public void appendString16(string value)
        {
            // Strings longer than 65535 characters are cut silently, so the 2-byte prefix always
            // fits.
            value = value.Substring(0, Math.Min(65535, value.Length));
            appendWord(Convert.ToUInt16(value.Length)); // 65535 byte 제한
            buffAppend.Append(value);
        }
    }
}
