using System;
using System.Linq;
using System.Web;

namespace JalvaLia
{
    public class StringData2
    {
        public string buff = "";
        public int sp = 0;

        /// <summary>
        /// read pointer EOF 여부
        /// </summary>
        public bool eof()
        {
            return (sp >= buff.Length);
        }

        /// <summary>
        /// append byte
        /// </summary>
        public void appendByte(byte value)
        {
            buff += value.ToString("X2");
        }

        /// <summary>
        /// append 2byte int
        /// </summary>
        public void appendInt16(short value)
        {
            // Convert.ToUInt16 throws OverflowException for a negative value, so only 0 to 32767
            // can be written.
            appendWord(Convert.ToUInt16(value));
        }

        /// <summary>
        /// append 2byte
        /// </summary>
        public void appendWord(UInt16 value)
        {
            // Little-endian, low byte first. 0x1234 becomes "3412".
            appendByte(Convert.ToByte(value & 0xFF));
            appendByte(Convert.ToByte(value >> 8));
        }

        /// <summary>
        /// append 4byte int
        /// </summary>
        public void appendInt32(int value)
        {
            // Negative values throw OverflowException here, because Convert is checked.
            appendDWord(Convert.ToUInt32(value));
        }

        /// <summary>
        /// append 4 byte
        /// </summary>
        public void appendDWord(UInt32 value)
        {
            appendWord(Convert.ToUInt16(value & 0xFFFF));
            appendWord(Convert.ToUInt16(value >> 16));
        }

        /// <summary>
        /// read i byte
        /// </summary>
        public byte readByte()
        {
            // Needs two hex digits left. A lone trailing digit or an empty buffer counts as end of
            // input. sp jumps to the end and the result is 0.
            if ((sp >= (buff.Length - 1)))
            {
                sp = buff.Length;
                return 0;
            } 
            else
            {
                try
                {
                    byte ret = Convert.ToByte(buff.Substring(sp, 2), 16);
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
            // A word above 32767 throws OverflowException.
            return Convert.ToInt16(readWord());
        }

        /// <summary>
        /// read 2byte
        /// </summary>
        public UInt16 readWord()
        {
            UInt16 ret = Convert.ToUInt16(readByte());
            // The low byte is read first. "3412" reads as 0x1234.
            ret = Convert.ToUInt16(ret | Convert.ToUInt16(readByte()) << 8);
            return (ret);
        }

        /// <summary>
        /// read 4 byte int
        /// </summary>
        public int readInt32()
        {
            // A dword above int.MaxValue throws OverflowException.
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
            // The length counts raw characters, not hex digits, and is capped at what is left.
            // Text appended by appendString is copied in as it is, not hex-encoded.
            int len = Math.Min(readInt32(), (buff.Length - sp));
            // A negative length cannot reach here, because readInt32 throws for anything above
            // int.MaxValue.
            string ret = buff.Substring(sp, len);
            sp += len;
            return ret;
        }

        /// <summary>
        /// read 1byte int 가변 문자열
        /// </summary>
        public string readString8()
        {
            int len = Math.Min((int)readByte(), (buff.Length - sp));
            string ret = buff.Substring(sp, len);
            sp += len;
            return ret;
        }

        /// <summary>
        /// read 2byte int 가번 문자열
        /// </summary>
        public string readString16()
        {
            int len = Math.Min((int)readWord(), (buff.Length - sp));
            string ret = buff.Substring(sp, len);
            sp += len;
            return ret;
        }

        /// <summary>
        /// append 4byte int 가변 문자열
        /// </summary>
        public void appendString(string value)
        {
            // The prefix is 8 hex digits. Length 5 becomes "05000000", followed by the 5 raw
            // characters.
            appendInt32(value.Length);
            buff += value;
        }

        /// <summary>
        /// append 1byte int 가변 문자열
        /// </summary>
        public void appendString8(string value)
        {
            // Truncating to 255 keeps the 1-byte prefix valid. Convert.ToByte would throw on 256.
            value = value.Substring(0, Math.Min(255, value.Length));
            appendByte(Convert.ToByte(value.Length)); // 255 byte 제한
            buff += value;
        }

        /// <summary>
        /// append 2byte int 가변 문자열
        /// </summary>
        public void appendString16(string value)
        {
            // Truncating to 65535 keeps the 2-byte prefix in range.
            value = value.Substring(0, Math.Min(65535, value.Length));
            appendWord(Convert.ToUInt16(value.Length)); // 65535 byte 제한
            buff += value;
        }
    }
}
