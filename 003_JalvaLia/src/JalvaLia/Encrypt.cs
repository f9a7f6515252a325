/*
 * Encode adds each byte to the checksum before the XOR and decode adds it after, so both return
 * the sum of the plain bytes, and XOR with the same key undoes itself. Encode stops at length
 * while decode covers the whole array, so the array given to decode must hold just the encoded
 * bytes.
 */
using System;

namespace JalvaLia
{
    // 封包数据的加密解密 (按位置轮换使用key的4个字节做异或)
    // 校验值为明文字节之和的低16位
    public class Encrypt
    {
        // 就地加密buff的前length个字节,返回校验值
        public static UInt16 dwordEncode(byte[] buff, int length, UInt32 key)
        {
            UInt16 sum = 0;
            for (int idx = 0; idx < length; idx++)
            {
                sum = (UInt16)(sum + buff[idx]);
                // Key 0x11223344 XORs bytes 0, 1, 2, 3 with 0x44, 0x33, 0x22, 0x11, then repeats
                // from byte 4.
                buff[idx] ^= (byte)(key >> ((idx % 4) * 8));
            }
            return sum;
        }

        // 就地解密整个buff,返回校验值
        public static UInt16 dwordDecode(byte[] buff, UInt32 key)
        {
            UInt16 sum = 0;
            for (int idx = 0; idx < buff.Length; idx++)
            {
                buff[idx] ^= (byte)(key >> ((idx % 4) * 8));
                sum = (UInt16)(sum + buff[idx]);
            }
            return sum;
        }
    }
}
