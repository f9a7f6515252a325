/*
 * Valid bytes sit in data from head up to tail; callers fill arrayValuePush before pushArray and
 * read arrayValuePop after viewArray or popArray. Popping only moves head, and a push that does
 * not fit after tail first shifts the held bytes to the front, growing the array only when they
 * still do not fit.
 */
using System;

namespace JalvaLia
{
    // 字节先进先出缓冲区
    public class StreamBuff
    {
        public byte[] arrayValuePush = new byte[0];
        public byte[] arrayValuePop = new byte[0];

        private byte[] data = new byte[0];
        private int head = 0; // 第一个有效字节
        private int tail = 0; // 最后一个有效字节之后

        public int count
        {
            get { return tail - head; }
        }

        // 追加arrayValuePush的前n个字节
        public bool pushArray(int n)
        {
            if (arrayValuePush == null || n < 0 || n > arrayValuePush.Length) return false;

            if (tail + n > data.Length)
            {
                int held = count;
                byte[] data2 = data;
                // E.g. length 8, head 5, tail 8 and a push of 4: 3 + 4 fits, so the 3 bytes move
                // to the front and the push lands at 3; a push of 6 allocates 16 instead.
                if (held + n > data.Length)
                {
                    int size = data.Length * 2;
                    if (size < held + n) size = held + n;
                    data2 = new byte[size];
                }
                // When data2 is data the ranges can overlap; Array.Copy handles that as if copying
                // through a temporary.
                Array.Copy(data, head, data2, 0, held);
                data = data2;
                head = 0;
                tail = held;
            }
            Array.Copy(arrayValuePush, 0, data, tail, n);
            tail += n;
            return true;
        }

        // 复制前n个字节到arrayValuePop, 不移除
        public bool viewArray(int n)
        {
            if (n < 0 || n > count) return false;

            // A fresh array each time, so an array returned earlier is not overwritten.
            arrayValuePop = new byte[n];
            Array.Copy(data, head, arrayValuePop, 0, n);
            return true;
        }

        // 移除前n个字节到arrayValuePop
        public bool popArray(int n)
        {
            if (!viewArray(n)) return false;
            return popNone(n);
        }

        // 丢弃前n个字节
        public bool popNone(int n)
        {
            if (n < 0 || n > count) return false;

            head += n;
            // Resets to the front once empty, so the next push needs no shifting.
            if (head == tail) head = tail = 0;
            return true;
        }

        public void clear()
        {
            head = tail = 0;
        }

        // 释放多余的空间
        public void trim()
        {
            // Shrinks to exactly count bytes; an empty buffer becomes a zero-length array that the
            // next push grows.
            int held = count;
            byte[] data2 = new byte[held];
            Array.Copy(data, head, data2, 0, held);
            data = data2;
            head = 0;
            tail = held;
        }
    }
}
