/*
 * Frames byte arrays as packets made of a header byte, a 1-, 2- or 4-byte body length, a 2-byte
 * checksum and the body, and splits an incoming byte stream back into such packets. encodePacket
 * turns a body into a frame in place. On the receiving side, pushStream adds bytes to an internal
 * StreamBuff and each popPacket call tries to take one frame from its front. popPacket puts a body
 * in packetReceive, or empties packetReceive when no complete frame is available yet, so callers
 * push data and keep calling popPacket while packets come out.
 */
using System;

namespace JalvaLia
{
    // 二进制流打包方案
    public class StreamPacket
    {
        // 打包协议
        // <标志><len><chcksum><body...>
        // 标志字节: 小包(长度1字节) 中包(长度2字节) 大包(长度4字节)

        private StreamBuff buff = new StreamBuff();

        /// <summary>
        /// popPacket also uses these three values to resynchronise, dropping bytes until one of
        /// them appears.
        /// </summary>
        public byte headerSmallPacket = (byte)58;
        public byte headerNormalPacket = (byte)75;
        public byte headerBigPacket = (byte)92;

        /// <summary>
        /// The checksum depends on key, so sender and receiver need the same value.
        /// </summary>
        public UInt32 key = 0x74AB57A5;

        // 接收到的封包
        public byte[] packetReceive = new byte[0];

        public MemoryLog log = new MemoryLog();

        // 给流对象填充缓冲区数据流
        public bool pushStream(byte[] stream, int count)
        {
            buff.arrayValuePush = stream;
            return buff.pushArray(count);
        }
        public bool pushStream(byte[] stream) { return pushStream(stream, stream.Length); }

        // 从流对象弹出一个封包
        // 将缓冲区的包头去掉
        // byte 3a      size < 256             总长为 size + 4
        // byte 4b      size 0-65535           总长为 size + 5
        // byte 5c      size 大于65535         总长为 size + 7
        public bool popPacket()
        {
            // 找到包头
            int lostLength = 0;
            // Discards bytes one at a time until the first byte is one of the three headers,
            // counting how many were lost for the log.
            while (buff.viewArray(1))
            {
                if (buff.arrayValuePop[0] == headerSmallPacket ||
                    buff.arrayValuePop[0] == headerNormalPacket ||
                    buff.arrayValuePop[0] == headerBigPacket)
                {
                    break;
                }
                lostLength++;
                buff.popArray(1);
            }
            if (lostLength > 0)
            {
                log.writeError("包失步,丢失长度" + lostLength);
            }

            // 没找到包头, 弹出已经匹配到的空数据
            if (!buff.viewArray(1))
            {
                // With no header byte left there is no frame yet; this counts as success with an
                // empty packetReceive.
                returnNull();
                return true;
            }

            // 确认body长度
            int look = 0;
            if (buff.arrayValuePop[0] == headerSmallPacket) look = 1;
            else if (buff.arrayValuePop[0] == headerNormalPacket) look = 2;
            else if (buff.arrayValuePop[0] == headerBigPacket) look = 4;
            else return false;

            // 确认数据不足
            if (!buff.viewArray(3 + look))
            {
                returnNull();
                return true;
            }

            int dwLength = 0;
            UInt16 dwCSum = 0;
            // sp starts at 1 to skip the header byte; the length is read first and the checksum
            // right after it.
            int sp = 1;
            switch (look)
            {
                case 1:
                    dwLength = ByteArrayContainer.readByte(buff.arrayValuePop, ref sp);
                    break;
                case 2:
                    dwLength = ByteArrayContainer.readUInt16(buff.arrayValuePop, ref sp);
                    break;
                case 4:
                    dwLength = ByteArrayContainer.readInt32(buff.arrayValuePop, ref sp);
                    break;
            }
            dwCSum = ByteArrayContainer.readUInt16(buff.arrayValuePop, ref sp);

            // 包长度无效, 丢弃包头字节以便重新同步
            if (dwLength < 0 || dwLength > int.MaxValue - 3 - look)
            {
                // The upper limit keeps dwLength + 3 + look from overflowing int; a four-byte
                // length read as negative also ends here.
                buff.popNone(1);
                returnNull();
                return false;
            }

            // 数据体不齐全, 弹出空数据
            if ((buff.count) < (dwLength + 3 + look))
            {
                returnNull();
                return true;
            }

            // 包数据弹出
            buff.popNone(look + 3);
            // The header, length and checksum bytes are dropped first, so popArray takes only the
            // body; a frame spans dwLength + 3 + look bytes, so a 10-byte body in a small packet
            // takes 14. If the checksum from Encrypt.dwordDecode then differs, false is returned
            // after the frame has already been consumed.
            buff.popArray(dwLength); // 弹出包体

            // 收到客户端包,解密
            if (dwCSum != Encrypt.dwordDecode(buff.arrayValuePop, key))
                return false;

            // 包解密完成后,位置是完整,校验后提交
            packetReceive = buff.arrayValuePop;

            return true;
        }

        // 把包封装
        public void encodePacket(ref byte[] buff)
        {
            // Replaces the caller's array with the framed one; length sets how many leading bytes
            // of buff form the body.
            encodePacket(ref buff, buff.Length);
        }
        public void encodePacket(ref byte[] buff, int length)
        {
            byte[] packet = null;
            int sp = 0;
            int num;

            // 计算包长度的字节数
            if (length <= 255)
                num = 1;
            else if (length <= 65535)
                num = 2;
            else num = 4;

            // 包大小数据复制
            packet = new byte[length + num + 3];
            // The length-field size follows the body length: 300 bytes needs two, so the frame is
            // 300 + 2 + 3 = 305 bytes with the body starting at offset 5, after the header, length
            // and checksum.
            switch (num)
            {
                case 1:
                    ByteArrayContainer.appendByte(headerSmallPacket, ref packet, ref sp);
                    ByteArrayContainer.appendByte(Convert.ToByte(length), ref packet, ref sp);
                    break;
                case 2:
                    ByteArrayContainer.appendByte(headerNormalPacket, ref packet, ref sp);
                    ByteArrayContainer.appendUInt16(Convert.ToUInt16(length), ref packet, ref sp);
                    break;
                case 4:
                    ByteArrayContainer.appendByte(headerBigPacket, ref packet, ref sp);
                    ByteArrayContainer.appendInt32(length, ref packet, ref sp);
                    break;
            }

            // 增加校验值
            UInt16 dwCSum = Encrypt.dwordEncode(buff, length, key);
            // The checksum is computed from the body before the body is copied, and is written
            // right after the length, in the order popPacket reads.
            ByteArrayContainer.appendUInt16(dwCSum, ref packet, ref sp);

            // 增加消息体
            for (int idx = 0; idx < length; idx++)
            {
                packet[idx + num + 3] = buff[idx];
            }

            buff = packet;
        }

        // 返回空弹出
        void returnNull()
        {
            // 提交本次包发现不完整
            if (packetReceive.Length > 0) packetReceive = new byte[0];
        }
        // 清理对象
        public void clear()
        {
            // Drops all buffered stream bytes and any received packet, so a partly received frame
            // is lost.
            buff.clear();
            buff.trim();
            packetReceive = new byte[0];
        }
    }
}
