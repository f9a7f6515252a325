/*
 * Keeps a growable byte array with a write cursor spWrite and a read cursor spRead, so values
 * appended at the end are read back from the front in the same order. Multi-byte integers and
 * UTF-16 string characters are stored low byte first, strings can carry a 1-, 2- or 4-byte length
 * prefix, and doubles go through BitConverter. A third cursor, spInsert, set by markInsertPos,
 * lets the insert methods splice bytes into data already written by shifting the tail right.
 * getBuffAsString and setBuffAsString turn the written bytes into text of 6 bits per character and
 * back.
 */
using System;
using System.Text;

namespace JalvaLia
{
    // 字节缓冲区数据容器
    // 支持顺序读写, 并可在标记的位置插入数据
    public class ByteArrayContainer2
    {
        /// <summary>
        /// Holds 64 characters, one per 6-bit value, so indexing it encodes a 6-bit group and
        /// IndexOf reverses the mapping.
        /// </summary>
        private static string CodeTable = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ*!"; // 64进制的编码字符串

        private byte[] buff = null;

        /// <summary>
        /// spWrite is both the next write position and the count of valid bytes; reads only return
        /// written data while spRead stays at or below it.
        /// </summary>
        public int spWrite = 0;
        public int spRead = 0;
        private int spInsert = 0; // 插入位置

        public ByteArrayContainer2(int initSize)
        {
            buff = new byte[initSize]; // 初始化缓冲区
        }
        public ByteArrayContainer2()
        {
            buff = new byte[64]; // 初始化缓冲区
        }
        
        // 扩展buff的容量
        void expandBuff()
        {
            // Grows by the current length, with at least 128 bytes of growth, so 64 becomes 192
            // and 192 becomes 384; written bytes keep their positions.
            int ss = this.buff.Length;
            if (ss < 128) ss = 128; // 扩展容量最小为128字节

            byte[] buff2 = new byte[this.buff.Length + ss];
            for (int idx = 0; idx < this.buff.Length; idx++)
                buff2[idx] = this.buff[idx];

            this.buff = buff2;
        }
        // 清除 spWrite和spRead
        public void reset()
        {
            // Only the cursors are zeroed; the array and its old bytes remain, and later writes
            // overwrite them.
            spWrite = 0;
            spRead = 0;
            spInsert = 0;
        }
        public void clear()
        {
            reset();
        }

        // 获取buff (以实际的数据长度为准)
        public byte[] getBuff()
        {
            // Copies exactly spWrite bytes, leaving out the spare capacity of the array.
            byte[] buff2 = new byte[spWrite];
            for (int idx = 0; idx < spWrite; idx++)
            {
                buff2[idx] = this.buff[idx];
            }
            return buff2;
        }
        public void setBuff(byte[] buff)
        {
            // The array passed in is kept by reference, so writes through this container change
            // the caller's array until expandBuff replaces it.
            this.buff = buff;
            reset();
            spWrite = buff.Length; // 写入位置在数据末尾
        }
        // 获取buff的字符串表达方式,以64进制编码格式
        public string getBuffAsString()
        {
            StringBuilder cs = new StringBuilder();
            // A space byte is appended as padding so the read of buff[idx + 1] at the last source
            // byte stays inside written data; the loop stops before that pad and spWrite-- removes
            // it again, so the length ends unchanged.
            appendByte(Convert.ToByte(' '));

            int idx = 0, offset = 0;
            while (idx < spWrite - 1) // 空的缓冲区只有补位的空格,不编码
            {
                int bit6;
                // Bits are taken from the least significant end, six at a time, with offset as the
                // start bit inside buff[idx]; offsets above 2 leave fewer than six bits in the
                // byte, so the rest come from the low bits of the next byte. Three bytes give four
                // characters and one byte gives two.
                if (offset == 0)
                {
                    bit6 = (buff[idx] & 0x3f); //取出前6位
                }
                else if (offset <= 2)
                {
                    bit6 = (buff[idx] >> offset) & 0x3f; //取出 2-8 1-7 0-6位
                }
                else
                {
                    bit6 = (buff[idx] >> offset);
                    bit6 |= (buff[idx + 1]) << (8 - offset) & 0x3f; //取出低位和高位
                }

                cs.Append(CodeTable[bit6]);

                offset += 6;
                // After a group crosses a byte boundary, offset becomes the start bit in the next
                // byte, cycling 0, 6, 4, 2, then 0 again.
                if (offset >= 8)
                {
                    offset -= 8;
                    idx++;
                }
            }
            spWrite--; // 去掉补位的空格字节

            return cs.ToString();
        }
        public bool setBuffAsString(string stringBuff)
        {
            StringBuilder cs = new StringBuilder();

            // Decoding writes from position 0 of the existing array; on a character outside
            // CodeTable it returns false and keeps the bytes decoded so far.
            reset();
            int bitcount = 0, bitbuff2 = 0, bit6 = 0; //bit6
            for (int idx = 0; idx < stringBuff.Length; idx++)
            {
                bit6 = CodeTable.IndexOf(stringBuff[idx]);
                if (bit6 < 0) return false;

                // bitcount is how many bits bitbuff2 already holds for the next byte; each
                // character adds six bits at that position, a byte is appended once eight are
                // present, and leftover high bits of the character carry over into bitbuff2.
                if (bitcount == 0)
                {
                    bitbuff2 |= bit6;
                    bitcount += 6;
                }
                else if (bitcount <= 2)
                { //要写入的字节 2-8 1-7 0-6
                    bitbuff2 |= (bit6 << bitcount);
                    bitcount = (bitcount + 6) % 8;

                    if (bitcount == 0)
                    {
                        appendByte(Convert.ToByte(bitbuff2));
                        bitbuff2 = 0;
                    }
                }
                else
                {                                   // 高位需要保留
                    // With 4 or 6 pending bits the character completes the byte and leaves 2 or 4
                    // bits over; for bitcount 6 its low 2 bits finish the byte, bitcount becomes
                    // 4, and bit6 >> 2 keeps the other 4 bits.
                    bitbuff2 |= (bit6 << bitcount) & 0xff;   //低位
                    bitcount -= 2;
                    appendByte(Convert.ToByte(bitbuff2));
                    bitbuff2 = bit6 >> (6 - bitcount);       //高位
                }
            }
            // Bits still in bitbuff2 after the last character never form a byte and are dropped,
            // so two characters decode to one byte.
            return true;
        }
        // 可读取的字符串长度
        public int length
        {
            // This is the total written length, not the number of bytes still unread.
            get { return spWrite; } // 返回的是写入位置
        }

        // 从缓冲区中读取数据
        public byte[] readBuff(int readCount)
        {
            // Returns fewer than readCount bytes, possibly an empty array, when less remains
            // between spRead and spWrite.
            int count = readCount;
            if ((spWrite - spRead) < count)
            {
                count = (spWrite - spRead);
            }

            byte[] buff2 = new byte[count];
            for (int idx = 0; idx < count; idx++)
            {
                buff2[idx] = buff[spRead];
                spRead++;
            }
            return buff2;
        }
        public int readBuff(byte[] buff, int startIndex, int maxCount)
        {
            int count = maxCount;
            if (count > (spWrite - spRead))
                count = (spWrite - spRead);

            // The destination must have room for count bytes from startIndex; the return value is
            // how many were copied.
            int sp1 = startIndex;
            for (int idx = 0; idx < count; idx++)
            {
                buff[sp1] = this.buff[spRead];
                sp1++;
                spRead++;
            }
            return count;
        }

        // 从缓冲区中读取单个数据
        public byte readByte()
        {
            // The check is against the array's capacity rather than spWrite, so bytes past the
            // written data up to capacity are still returned; out of range it returns 0 without
            // moving spRead.
            if (spRead < 0 || spRead > buff.Length - 1) return 0; //异常情况

            spRead++;
            return buff[spRead - 1];
        }
        public UInt16 readUInt16()
        {
            UInt16 value = readByte();
            // Low byte first: the bytes 0x01 then 0x02 read as 0x0201, which is 513.
            value = Convert.ToUInt16(value | (((UInt16)readByte()) << 8));
            return value;
        }
        public UInt16 readWord() { return readUInt16(); }
        public UInt32 readUInt32()
        {
            UInt32 value = readUInt16();
            // Two 16-bit halves, low half first, the layout appendUInt32 writes.
            value = Convert.ToUInt32(value | (Convert.ToUInt32(readUInt16()) << 16));
            return value;
        }
        public Int32 readInt32()
        {
            // Reinterprets the 32 bits, so 0xFFFFFFFF reads as -1.
            Int32 value = (Int32)readUInt32();
            return value;
        }
        string readStringLen(int len)
        {
            if (len <= 0) return string.Empty;
            // Each char takes two bytes, so the count is cut to what the remaining array capacity
            // holds: with spRead 10 and a 20-byte array at most 5 chars are read.
            int available = (this.buff.Length - spRead) / 2;
            if (len > available) len = available;
            if (len <= 0) return "";

            char[] buff = new char[len];
            for (int idx = 0; idx < len; idx++)
            {
                buff[idx] = Convert.ToChar(readUInt16());
            }

            string value = new string(buff, 0, len);
            return value;
        }
        // 字符串前导1字节长度 UTF16解码
        public string readString()
        {
            int len = Convert.ToInt32(readByte());
            return readStringLen(len);
        }
        // 字符串前导2字节长度 UTF16解码
        public string readLongString()
        {
            int len = Convert.ToInt32(readUInt16());
            return readStringLen(len);
        }
        public string readHugeString()
        {
            // A negative length read here yields an empty string through the len <= 0 check in
            // readStringLen.
            int len = readInt32();
            return readStringLen(len);
        }
        public string readFixedString(int stringLength)
        {
            // No prefix is read; the caller supplies the char count written by appendFixedString.
            return readStringLen(stringLength);
        }

        public Double readDouble()
        {
            // With fewer than eight bytes left in the array it returns 0.0 and does not advance
            // spRead.
            if ((spRead + 8) > buff.Length) return 0.0; //异常情况
            spRead += 8;
            return BitConverter.ToDouble(buff, spRead - 8);
        }

        // 字符串长度最长是255字节,不支持UTF8编码,直接使用Ascii码来编码,速度极快速
        public string readAscIIString()
        {
            // The length byte is 0..255, and each following byte becomes a char with the same
            // code.
            int len = readByte();
            if (len <= 0) return string.Empty;

            char[] buff = new char[len];
            for (int idx = 0; idx < len; idx++)
            {
                buff[idx] = Convert.ToChar(readByte());
            }

            string value = new string(buff, 0, len);
            return value;
        }

        // 向缓冲区中添加数据
        public void appendByte(byte value)
        {
            // Growing before the write means appends never run out of space.
            if (spWrite >= buff.Length) expandBuff();

            buff[spWrite] = value;
            spWrite++;
            if (spWrite == 511)
            {
                Console.WriteLine(spWrite);
            }
        }
        public void appendBuff(byte[] buff)
        {
            for (int idx = 0; idx < buff.Length; idx++)
            {
                appendByte(buff[idx]);
            }
        }
        public void appendBuff(byte[] buff, int startIndex, int count)
        {
            int sp1;

            // Copies buff[startIndex] up to, but not including, buff[startIndex + count].
            int sp2 = startIndex + count;
            for (sp1 = startIndex; sp1 < sp2; sp1++)
            {
                appendByte(buff[sp1]);
            }
        }
        public void appendUInt16(UInt16 value)
        {
            // Little-endian order: 0x1234 is written as 0x34 then 0x12.
            appendByte(Convert.ToByte(value & 0xff));
            appendByte(Convert.ToByte((value >> 8) & 0xff));
        }
        public void appendWord(UInt16 value) { appendUInt16(value); }
        public void appendUInt32(UInt32 value)
        {
            appendUInt16(Convert.ToUInt16(value & 0xffff));
            appendUInt16(Convert.ToUInt16((value >> 16) & 0xffff));
        }
        public void appendInt32(Int32 value) { appendUInt32((UInt32)value); }
        public void appendInteger(Int32 value) { appendInt32(value); }

        public void appendString(string value)
        {
            // Cutting to 255 chars keeps the length within one byte, since Convert.ToByte throws
            // above 255.
            if (value.Length > 255) value = value.Substring(0, 255);

            appendByte(Convert.ToByte(value.Length));
            appendFixedString(value);
        }
        public void appendLongString(string value)
        {
            // 65535 is the largest count a UInt16 prefix can hold.
            if (value.Length > 65535) value = value.Substring(0, 65535);

            appendUInt16(Convert.ToUInt16(value.Length));
            appendFixedString(value);
        }
        public void appendHugeString(string value)
        {
            // No truncation here; the Int32 prefix holds any string length.
            appendInt32(value.Length);
            appendFixedString(value);
        }
        public void appendFixedString(string value)
        {
            // Each UTF-16 code unit becomes two bytes, so a surrogate pair takes four, and no
            // length is written.
            for (int idx = 0; idx < value.Length; idx++)
            {
                appendUInt16(Convert.ToUInt16(value[idx]));
            }
        }
        public void appendDouble(Double value)
        {
            // BitConverter uses the machine's byte order, unlike the explicit low-byte-first
            // integers.
            byte[] buff = BitConverter.GetBytes(value);
            for (int idx = 0; idx < buff.Length; idx++)
            {
                appendByte(buff[idx]);
            }
        }

        public void appendAscIIString(string value)
        {
            if (value.Length > 255) value = value.Substring(0, 255);

            appendByte(Convert.ToByte(value.Length));
            // Only the low 8 bits of each char are kept, so characters above 0xFF lose their high
            // byte; readAscIIString maps bytes straight back to chars.
            for (int idx = 0; idx < value.Length; idx++)
                appendByte(Convert.ToByte(Convert.ToUInt16(value[idx]) & 0xff));
        }


        // 标记插入位置为当前写入位置
        // 返回插入位置
        public int markInsertPos()
        {
            // Later insert calls place their bytes at this point in order, each pushing everything
            // after it one slot right.
            spInsert = spWrite;
            return spWrite;
        }
        // 修改插入位置
        public void markInsertPos(int index)
        {
            // index must lie within 0..spWrite for insertByte's shift to stay inside the written
            // data.
            spInsert = index;
        }
        public void insertByte(byte value)
        {
            // appendByte grows the array and moves spWrite on by one; the loop then shifts bytes
            // spInsert..spWrite-2 right by one before value lands at spInsert. With [A,B,C] and
            // spInsert 1, inserting X gives [A,X,B,C] and spInsert 2, so the next insert follows
            // X. spRead is not adjusted, and every inserted byte shifts the whole tail.
            appendByte(value);
            for (int idx = spWrite - 2; idx >= spInsert; idx--)
            {
                buff[idx + 1] = buff[idx];
            }
            buff[spInsert] = value;
            spInsert++;
        }
        public void insertUInt16(UInt16 value)
        {
            // Works byte by byte because spInsert advances after each byte, keeping the low byte
            // first as appendUInt16 does.
            insertByte(Convert.ToByte(value & 0xff));
            insertByte(Convert.ToByte((value >> 8) & 0xff));
        }
        public void insertWord(UInt16 value) { insertUInt16(value); }
        public void insertUInt32(UInt32 value)
        {
            insertUInt16(Convert.ToUInt16(value & 0xffff));
            insertUInt16(Convert.ToUInt16((value >> 16) & 0xffff));
        }
        public void insertInt32(Int32 value) { insertUInt32((UInt32)value); }
        public void insertInteger(Int32 value) { insertInt32(value); }

        public void insertString(string value)
        {
            if (value.Length > 255) value = value.Substring(0, 255);

            // The length byte is inserted before the characters, giving the inserted block the
            // same layout appendString produces.
            insertByte(Convert.ToByte(value.Length));
            insertFixedString(value);
        }
        public void insertLongString(string value)
        {
            if (value.Length > 65535) value = value.Substring(0, 65535);

            insertUInt16(Convert.ToUInt16(value.Length));
            insertFixedString(value);
        }
        public void insertHugeString(string value)
        {
            insertInt32(value.Length);
            insertFixedString(value);
        }
        public void insertFixedString(string value)
        {
            for (int idx = 0; idx < value.Length; idx++)
            {
                insertUInt16(Convert.ToUInt16(value[idx]));
            }
        }
        public void insertDouble(double value)
        {
            byte[] buff = BitConverter.GetBytes(value);
            for (int idx = 0; idx < buff.Length; idx++)
            {
                insertByte(buff[idx]);
            }
        }

        public void insertAscIIString(string value)
        {
            if (value.Length > 255) value = value.Substring(0, 255);

            insertByte(Convert.ToByte(value.Length));
            for (int idx = 0; idx < value.Length; idx++)
                insertByte(Convert.ToByte(Convert.ToUInt16(value[idx]) & 0xff));
        }
    }
}
