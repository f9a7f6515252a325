using System;
using JalvaLia;

namespace JalvaLia
{
    /// <summary>
    /// Hex text buffer: each byte is written as two uppercase hex digits, little-endian. String
    /// payloads are raw characters after a hex length. sp is 0-based.
    /// </summary>
    public class StringData2
    {
        public string buff = "";
        public int sp = 0;
        public bool eof()
        {
            return sp >= buff.Length;
        }
        public void appendByte(byte value)
        {
            buff += value.ToString("X2");
        }
        public void appendInt16(Int16 value)
        {
            appendWord(Convert.ToUInt16(value));
        }
        public void appendWord(UInt16 value)
        {
            appendByte(Convert.ToByte(value & 0xff));
            appendByte(Convert.ToByte(value >> 8));
        }
        public void appendInt32(Int32 value)
        {
            appendDWord(Convert.ToUInt32(value));
        }
        public void appendDWord(UInt32 value)
        {
            appendWord(Convert.ToUInt16(value & 0xffff));
            appendWord(Convert.ToUInt16(value >> 16));
        }

        public byte readByte()
        {
            byte res;
            // Needs two hex digits. At the end, sp jumps to the end so that eof becomes true, and
            // 0 is returned.
            if (!(sp < buff.Length - 1))
            {
                sp = buff.Length;
                return 0;
            }
            try
            {
                res = Convert.ToByte(buff.Substring(sp, 2), 16);
            }
            catch
            {
                res = 0;
            }
            sp += 2;

            return res;
        }
        public Int16 readInt16()
        {
            // Convert.ToInt16 on a word above 32767 throws, unlike a cast, so negative values
            // written by appendInt16 cannot be read back.
            return Convert.ToInt16(readWord());
        }
        public UInt16 readWord()
        {
            UInt16 res = Convert.ToUInt16(readByte());
            res = Convert.ToUInt16(res | Convert.ToUInt16(readByte()) << 8);
            return res;
        }
        public Int32 readInt32()
        {
            // Same with Convert.ToInt32: a dword above Int32.MaxValue throws.
            return Convert.ToInt32(readDWord());
        }
        public UInt32 readDWord()
        {
            UInt32 res = Convert.ToUInt32(readWord());
            res |= Convert.ToUInt32(readWord()) << 16;
            return res;
        }

        public string readString()
        {
            // The length is clipped to what is left in buff, so a short buffer returns a truncated
            // string. A negative length makes Substring throw.
            int l = Math.Min(readInt32(), buff.Length - sp);
            string res = buff.Substring(sp, l);
            sp += l;
            return res;
        }
        public string readString8()
        {
            int l = Math.Min(Convert.ToInt32(readByte()), buff.Length - sp);
            string res = buff.Substring(sp, l);
            sp += l;
            return res;
        }
        public string readString16()
        {
            int l = Math.Min(Convert.ToInt32(readWord()), buff.Length - sp);
            string res = buff.Substring(sp, l);
            sp += l;
            return res;
        }
        public void appendString(string value)
        {
            appendInt32(value.Length);
            buff += value;
        }
        public void appendString8(string value)
        {
            // The string is cut to 255 characters so its length fits the one-byte prefix.
            value = value.Substring(0, Math.Min(255, value.Length));
            appendByte(Convert.ToByte(value.Length));
            buff += value;
        }
        public void appendString16(string value)
        {
            // The string is cut to 65535 characters so its length fits the word prefix.
            value = value.Substring(0, Math.Min(65535, value.Length));
            appendWord(Convert.ToUInt16(value.Length));
            buff += value;
        }
    }
    /// <summary>
    /// Busy-flag lock that polls every waitInterval ms. After LockTimeout ms (0 or less waits
    /// forever) it takes the lock anyway and returns false.
    /// </summary>
    public class ObnoMex
    {
        private object LockObj = new object();
        private bool Busy = false;
        public int LockTimeout = 10000;
        public int waitInterval = 5;

        public ObnoMex(int lockTimeout, int waitInterval)
        {
            LockTimeout = lockTimeout;
            this.waitInterval = waitInterval;
        }
        public ObnoMex()
        {
        }

        public bool Lock()
        {
            bool res = true;

            // Waiters queue on LockObj and spin inside it. Unlock does not take LockObj, so the
            // holder can still clear Busy.
            lock (LockObj)
            {
                DateTime tn = DateTime.Now;
                while (Busy)
                {
                    if (LockTimeout > 0)
                    {
                        if (DateTime.Now.Subtract(tn).TotalMilliseconds >= LockTimeout)
                        {
                            // On timeout the other holder's lock is cleared, and Busy is then set
                            // to true for this caller.
                            Unlock();
                            res = false;
                            break;
                        }
                    }
                    System.Threading.Thread.Sleep(waitInterval);
                }
                Busy = true;
            }
            return res;
        }
        public void Unlock()
        {
            Busy = false;
        }
    }
}
