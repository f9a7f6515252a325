/*
 * Reads and writes integers byte by byte at the caller's position sp, passed by ref and advanced
 * past each byte, low byte first, so the wider methods just chain the byte ones.
 */
using System;

namespace JalvaLia
{
    // 字节数组的顺序读写 (小端, 与ByteArrayContainer2相同)
    public class ByteArrayContainer
    {
        public static byte readByte(byte[] buff, ref int sp)
        {
            // Out of range returns 0 without moving sp, so a UInt16 read at the last byte gets
            // that byte plus a zero high byte.
            if (sp < 0 || sp > buff.Length - 1) return 0; //异常情况

            sp++;
            return buff[sp - 1];
        }
        public static UInt16 readUInt16(byte[] buff, ref int sp)
        {
            UInt16 value = readByte(buff, ref sp);
            // Bytes 0x34 then 0x12 give 0x1234.
            value = Convert.ToUInt16(value | (((UInt16)readByte(buff, ref sp)) << 8));
            return value;
        }
        public static int readInt32(byte[] buff, ref int sp)
        {
            UInt32 value = readUInt16(buff, ref sp);
            value |= ((UInt32)readUInt16(buff, ref sp)) << 16;
            // The cast keeps the bits, so 0xFFFFFFFF reads as -1.
            return (int)value;
        }

        // 写入时数组不够长则扩展
        public static void appendByte(byte value, ref byte[] buff, ref int sp)
        {
            if (sp >= buff.Length)
            {
                // Doubles the length, but to at least sp + 1, since an empty array doubles to 0;
                // e.g. length 4 with sp 4 grows to 8.
                int size = buff.Length * 2;
                if (size < sp + 1) size = sp + 1;
                Array.Resize(ref buff, size);
            }

            buff[sp] = value;
            sp++;
        }
        public static void appendUInt16(UInt16 value, ref byte[] buff, ref int sp)
        {
            appendByte(Convert.ToByte(value & 0xff), ref buff, ref sp);
            appendByte(Convert.ToByte((value >> 8) & 0xff), ref buff, ref sp);
        }
        public static void appendInt32(int value, ref byte[] buff, ref int sp)
        {
            appendUInt16((UInt16)((UInt32)value & 0xffff), ref buff, ref sp);
            appendUInt16((UInt16)((UInt32)value >> 16), ref buff, ref sp);
        }
    }
}
