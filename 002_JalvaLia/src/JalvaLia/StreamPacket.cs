using System;

namespace JalvaLia {
    public class StreamPacket {

        StreamBuff buff = new StreamBuff();
        public byte headerSmallPacket = 0x3a;
        public byte headerNormalPacket = 0x4b;
        public byte headerBigPacket = 0x5c;
        public uint key = 0x74ab57a5;

        public byte[] packetReceive = new byte[0];
        public MemoryLog log = new MemoryLog();

        public bool pushStream(byte[] stream, int count) {
            buff.arrayValuePush = stream;
            return buff.pushArray(stream.Length);
        }

        public bool pushStream(byte[] stream) {
            return pushStream(stream, stream.Length);
        }

        // 将缓冲区的包头去掉
        // byte 3a      size < 256             总长为 size + 4
        // byte 4b      size 0-65535           总长为 size + 5
        // byte 5c      size 大于65535         总长为 size + 7
        public bool popPacket() {
            int nomatch = 0;
            for (; buff.viewArray(1); ++nomatch, buff.popArray(1)) {
                if (buff.arrayValuePop[0] == headerSmallPacket || buff.arrayValuePop[0] == headerNormalPacket
                    || buff.arrayValuePop[0] == headerBigPacket) break;
            }
            if (nomatch > 0) {
                log.writeError("包失步,丢失长度" + nomatch);
            }
            if (!buff.viewArray(1)) {
                returnNull();
                return true;
            }
            int headlen;
            if (buff.arrayValuePop[0] == headerSmallPacket) {
                headlen = 0x01;
            }
            else if (buff.arrayValuePop[0] == headerNormalPacket) {
                headlen = 0x02;
            }
            else if (buff.arrayValuePop[0] == headerBigPacket) {
                headlen = 0x04;
            }
            else {
                return false;
            }
            if (!buff.viewArray(3 + headlen)) {
                returnNull();
                return true;
            }
            int packetSize = 0;
            UInt16 sum = 0;
            int readSpread = 0x01;
            switch (headlen) {
                case 0x01: packetSize = ByteArrayContainer.readByte(buff.arrayValuePop, ref readSpread); break;
                case 0x02: packetSize = ByteArrayContainer.readUInt16(buff.arrayValuePop, ref readSpread); break;
                case 0x04: packetSize = ByteArrayContainer.readInt32(buff.arrayValuePop, ref readSpread); break;
            }
            sum = ByteArrayContainer.readUInt16(buff.arrayValuePop, ref readSpread);
            if (buff.count < packetSize + 3 + headlen) {
                returnNull();
                return true;
            }

            buff.popNone(headlen + 3);
            buff.popArray(packetSize);

            if (sum != Encrypt.dwordDecode(buff.arrayValuePop, key)) return false;
            packetReceive = buff.arrayValuePop;
            return true;
        }

        public void encodePacket(ref byte[] buff) {
            encodePacket(ref buff, buff.Length);
        }

        public void encodePacket(ref byte[] buff, int length) {
            byte[] newBuff = null;
            int writeSpread = 0;
            int nByte;
            if (length <= 255) {
                nByte = 0x01;
            }
            else if (length <= 65535) {
                nByte = 0x02;
            }
            else {
                nByte = 0x04;
            }
            newBuff = new byte[length + nByte + 3];
            switch (nByte) {
                case 0x01:
                    ByteArrayContainer.appendByte(headerSmallPacket, ref newBuff, ref writeSpread);
                    ByteArrayContainer.appendByte(Convert.ToByte(length), ref newBuff, ref writeSpread);
                    break;
                case 0x02:
                    ByteArrayContainer.appendByte(headerNormalPacket, ref newBuff, ref writeSpread);
                    ByteArrayContainer.appendUInt16(Convert.ToUInt16(length), ref newBuff, ref writeSpread);
                    break;
                case 0x04:
                    ByteArrayContainer.appendByte(headerBigPacket, ref newBuff, ref writeSpread);
                    ByteArrayContainer.appendInt32(length, ref newBuff, ref writeSpread);
                    break;
            }
            UInt16 sum = Encrypt.dwordEncode(buff, length, key);
            ByteArrayContainer.appendUInt16(sum, ref newBuff, ref writeSpread);
            for (int i = 0; i < length; ++i) {
                newBuff[i + nByte + 3] = buff[i];
            }
            buff = newBuff;
        }

        // 无数据，或者数据不足的处理措施
        void returnNull() {
            if (packetReceive.Length > 0) packetReceive = new byte[0];
        }

        // 清空内存
        public void clear() {
            buff.clear();
            buff.trim();
            packetReceive = new byte[0];
        }
    }
}
