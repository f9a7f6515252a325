using System;
using System.Text;

namespace JalvaLia {
    public class ByteArrayContainer2 {
        private byte[] buff = null;
        public int spWrite = 0;
        public int spRead = 0;
        private int spInsert = 0;

        public ByteArrayContainer2(int initSize) {
            buff = new byte[initSize];
        }
        public ByteArrayContainer2() {
            buff = new byte[64];
        }
        void expandBuff() {
            int addstep = buff.Length;
            if (addstep < 128) addstep = 128;
            byte[] newbuff = new byte[buff.Length + addstep];
            for (int i = 0; i < buff.Length; ++i) newbuff[i] = buff[i];
            this.buff = newbuff;
        }

        public void reset() {
            spWrite = 0;
            spRead = 0;
            spInsert = 0;
        }

        public void clear() {
            reset();
        }

        public byte[] getBuff() {
            byte[] buff = new byte[spWrite];
            for (int i = 0; i < spWrite; ++i) {
                buff[i] = this.buff[i];
            }
            return buff;
        }

        public void setBuff(byte[] buff) {
            this.buff = buff;
            reset();
        }

        private static string CodeTable = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ*!";
        public string getBuffAsString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            appendByte(Convert.ToByte(' '));
            int readSp = 0, shift = 0, r;
            while (true) {
                if (shift == 0) {
                    r = buff[readSp] & 0x3f;
                }
                else if (shift <= 2) {
                    r = (buff[readSp] >> shift) & 0x3f;
                }
                else {
                    r = buff[readSp] >> shift;
                    r |= ((buff[readSp + 1] << (8 - shift)) & 0x3f);
                }
                sb.Append(CodeTable[r]);
                shift += 6;
                if (shift >= 8) {
                    shift -= 8;
                    ++readSp;
                    if (readSp >= (spWrite - 1)) break;
                }
            }

            return sb.ToString();
        }

        public bool setBuffAsString(string stringBuff) {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            reset();
            int shift = 0, z = 0, idx = 0;
            for (int i = 0; i < stringBuff.Length; ++i) {
                idx = CodeTable.IndexOf(stringBuff[i]);
                if (idx < 0) return false;
                if (shift == 0) {
                    z |= idx;
                    shift += 6;
                }
                else if (shift <= 2) {
                    z |= (idx << shift);
                    shift = (shift + 6) % 8;
                    if (shift == 0) {
                        appendByte((Convert.ToByte(z)));
                        z = 0;
                    }
                }
                else {
                    z |= ((idx << shift) & 0xff);
                    shift -= 2;
                    appendByte((Convert.ToByte(z)));
                    z = (idx >> (6 - shift));
                }
            }

            return true;
        }

        public int length {
            get {
                return spWrite;
            }
        }

        public byte[] readBuff(int readCount) {
            int charCount = readCount;
            if (charCount > (spWrite - spRead)) {
                charCount = spWrite - spRead;
            }
            byte[] chars = new byte[charCount];
            int i = 0;
            while (i < charCount) {
                chars[i] = buff[spRead++];
                ++i;
            }
            return chars;
        }

        public int readBuff(byte[] buff, int startIndex, int maxCount) {
            int count = maxCount;
            if (count > (spWrite - spRead)) count = spWrite - spRead;
            int i = startIndex;
            int readcount = 0;
            while (readcount < count) {
                buff[i] = this.buff[spRead];
                ++i;
                ++spRead;
                ++readcount;
            }

            return count;
        }

        public byte readByte() {
            if (spRead < 0 || spRead > buff.Length - 1) return 0;
            ++spRead;
            return buff[spRead - 1];
        }

        public UInt16 readUInt16() {
            UInt16 value = readByte();
            value = Convert.ToUInt16(value | (readByte() << 8));
            return value;

        }
        public UInt16 readWord() {
            return readUInt16();
        }
        public UInt32 readUInt32() {
            UInt32 value = (UInt32)readUInt16();
            value = Convert.ToUInt32(value | (Convert.ToUInt32(readUInt16()) << 16));
            return value;
        }
        public int readInt32() {
            int value = (int)readUInt32();
            return value;
        }

        string readStringLen(int len) {
            if (len <= 0) return "";
            int available = (buff.Length - spRead) / 2;
            if (len > available) len = available;
            if (len <= 0) return "";
            char[] cBuff = new char[len];
            for (int i = 0; i < len; ++i) {
                cBuff[i] = Convert.ToChar(readUInt16());
            }

            string string1 = new string(cBuff, 0, len);

            return string1;

        }

        public string readString() {
            int len = Convert.ToInt32(readByte());

            return readStringLen(len);
        }
        public string readLongString() {
            int len = Convert.ToInt32(readUInt16());

            return readStringLen(len);
        }
        public string readHugeString() {
            int len = readInt32();

            return readStringLen(len);
        }

        public string readFixedString(int stringLength) {
            return readStringLen(stringLength);
        }

        public double readDouble() {
            if ((spRead + 8) > buff.Length) return 0;
            spRead += 8;
            return BitConverter.ToDouble(buff, spRead - 8);
        }
        public string readAscIIString() {
            int len = readByte();
            if (len <= 0) return "";
            char[] cBuff = new char[len];

            for (int i = 0; i < len; ++i) {
                cBuff[i] = Convert.ToChar(readByte());
            }
            string retString = new string(cBuff, 0, len);

            return retString;
        }

        public void appendByte(byte value) {
            if (spWrite >= buff.Length) expandBuff();
            buff[spWrite] = value;
            ++spWrite;
            if (spWrite == 511) {
                Console.WriteLine("" + spWrite);
            }

        }
        public void appendBuff(byte[] buff) {
            for (int i = 0; i < buff.Length; ++i) {
                appendByte(buff[i]);
            }
        }

        public void appendBuff(byte[] buff, int startIndex, int count) {
            int i;
            int endIndex = startIndex + count;
            for (i = startIndex; i < endIndex; ++i) {
                appendByte(buff[i]);
            }
        }

        public void appendUInt16(UInt16 value) {
            appendByte(Convert.ToByte(value & 0xff));
            appendByte(Convert.ToByte((value >> 8) & 0xff));
        }
        public void appendWord(UInt16 value) {
            appendUInt16(value);
        }
        public void appendUInt32(UInt32 value) {
            appendUInt16(Convert.ToUInt16(value & 0xffff));
            appendUInt16(Convert.ToUInt16((value >> 16) & 0xffff));
        }
        public void appendInt32(int value) {
            appendUInt32((UInt32)value);
        }
        public void appendInteger(int value) {
            appendInt32(value);
        }
        public void appendString(string value) {
            if (value.Length > 0xff) value = value.Substring(0, 0xff);
            appendByte(Convert.ToByte(value.Length));
            appendFixedString(value);
        }
        public void appendLongString(string value) {
            if (value.Length > 65535) value = value.Substring(0, 65535);
            appendUInt16(Convert.ToUInt16(value.Length));
            appendFixedString(value);
        }
        public void appendHugeString(string value) {
            appendInt32(value.Length);
            appendFixedString(value);
        }

        public void appendFixedString(string value) {
            for (int i = 0; i < value.Length; ++i) {
                appendUInt16(Convert.ToUInt16(value[i]));
            }
        }

        public void appendDouble(Double value) {
            byte[] bArray = BitConverter.GetBytes(value);
            for (int i = 0; i < bArray.Length; ++i) {
                appendByte(bArray[i]);
            }
        }

        public void appendAscIIString(string value) {
            if (value.Length > 0xff) value = value.Substring(0, 0xff);
            appendByte(Convert.ToByte(value.Length));
            for (int i = 0; i < value.Length; ++i)
                appendByte(Convert.ToByte((ushort)(value[i]) & 0xff));
        }

        public int markInsertPos() {
            spInsert = spWrite;
            return spWrite;
        }
        public void markInsertPos(int index) {
            spInsert = index;
        }
        public void insertByte(byte value) {
            appendByte(value);
            for (int i = spWrite - 2; i >= spInsert; --i) {
                buff[i + 1] = buff[i];
            }
            buff[spInsert] = value;
            ++spInsert;
        }

        public void insertUInt16(UInt16 value) {
            insertByte(Convert.ToByte(value & 0xff));
            insertByte(Convert.ToByte((value >> 8) & 0xff));
        }
        public void insertWord(UInt16 value) {
            insertUInt16(value);
        }
        public void insertUInt32(UInt32 value) {
            insertUInt16(Convert.ToUInt16(value & 0xffff));
            insertUInt16(Convert.ToUInt16((value >> 16) & 0xffff));
        }
        public void insertInt32(int value) {
            insertUInt32((UInt32)value);
        }
        public void insertInteger(int value) {
            insertInt32(value);
        }
        public void insertString(string value) {
            if (value.Length > 0xff) value = value.Substring(0, 0xff);
            insertByte(Convert.ToByte(value.Length));
            insertFixedString(value);
        }
        public void insertLongString(string value) {
            if (value.Length > 65535) value = value.Substring(0, 65535);
            insertUInt16(Convert.ToUInt16(value.Length));
            insertFixedString(value);
        }
        public void insertHugeString(string value) {
            insertInt32(value.Length);
            insertFixedString(value);
        }

        public void insertFixedString(string value) {
            for (int i = 0; i < value.Length; ++i) {
                insertUInt16(Convert.ToUInt16(value[i]));
            }
        }

        public void insertDouble(Double value) {
            byte[] bArray = BitConverter.GetBytes(value);
            for (int i = 0; i < bArray.Length; ++i) {
                insertByte(bArray[i]);
            }
        }

        public void insertAscIIString(string value) {
            if (value.Length > 0xff) value = value.Substring(0, 0xff);
            insertByte(Convert.ToByte(value.Length));
            for (int i = 0; i < value.Length; ++i)
                insertByte(Convert.ToByte((UInt16)(value[i]) & 0xff));
        }
    }
}
