/*
 * Gives bit-field views of frame header bytes. ControlS splits a control byte into a 4-bit
 * function code and four flag bits, and SeqS1 does the same for a sequence byte. MS22 splits an
 * address byte into a group bit and a 7-bit address, and USERDATALEN splits a 16-bit word into 2
 * low bits and a 14-bit length. Each struct holds one of these classes, so copying a struct shares
 * the same object.
 */
using System;

namespace Common
{
    public struct ControlGB
    {
        public ControlS CStruct;
    }

    public struct MSADDRGB
    {
        public MS22 MStruct;
    }

    public struct SEQGB
    {
        public SeqS1 SEQStruct;
    }

    public struct UserDataLenGB
    {
        public USERDATALEN DLStruct;
    }

    public class ControlS
    {
        private byte ControlValue = 0;

        public byte FUN
        {
            // Setters OR the shifted value into the stored byte, so bits already set stay set, and
            // writing CByte replaces the whole byte. FUN=3 then FCV=1 gives 0x13.
            set { ControlValue = Convert.ToByte(value | ControlValue); }
            get { return Convert.ToByte((ControlValue & 15)); }
        }
        public byte FCV
        {
            set { ControlValue = Convert.ToByte((value << 4 | ControlValue)); }
            get { return Convert.ToByte((ControlValue & 16) >> 4); }
        }
        public byte FCB
        {
            set { ControlValue = Convert.ToByte((value << 5 | ControlValue)); }
            get { return Convert.ToByte((ControlValue & 32) >> 5); }
        }
        public byte PRM
        {
            set { ControlValue = Convert.ToByte((value << 6 | ControlValue)); }
            get { return Convert.ToByte((ControlValue & 64) >> 6); }
        }
        public byte DIR
        {
            // Only 0 and 1 fit: DIR=2 makes 256, which Convert.ToByte rejects with an
            // OverflowException.
            set { ControlValue = Convert.ToByte(value << 7 | ControlValue); }
            get { return Convert.ToByte((ControlValue & 128) >> 7); }
        }

        public byte CByte
        {
            set { ControlValue = value; }
            get { return ControlValue; }
        }

    }

    public class SeqS1
    {
        private byte SeqSValue = 0;
        public byte PSEQ
        {
            // Unlike the flag setters, PSEQ masks to 4 bits, so 0x1F adds only 0x0F.
            set { SeqSValue = Convert.ToByte((value & 15) | SeqSValue); }
            get { return Convert.ToByte((SeqSValue & 15)); }
        }
        public byte CON
        {
            set { SeqSValue = Convert.ToByte((value << 4 | SeqSValue)); }
            get { return Convert.ToByte((SeqSValue & 16) >> 4); }
        }
        public byte FIN
        {
            set { SeqSValue = Convert.ToByte((value << 5 | SeqSValue)); }
            get { return Convert.ToByte((SeqSValue & 32) >> 5); }
        }
        public byte PIR
        {
            set { SeqSValue = Convert.ToByte((value << 6 | SeqSValue)); }
            get { return Convert.ToByte((SeqSValue & 64) >> 6); }
        }
        public byte TpV
        {
            set { SeqSValue = Convert.ToByte(value << 7 | SeqSValue); }
            get { return Convert.ToByte((SeqSValue & 128) >> 7); }
        }

        /// <summary>
        /// 获取或设置帧序列字符域的byte取值
        /// </summary>
        public byte SByte
        {
            set { SeqSValue = value; }
            get { return SeqSValue; }
        }
    }

    public class MS22
    {
        private byte MSValue = 0;
        public byte GROUP
        {
            set { MSValue = Convert.ToByte((value & 1) | MSValue); }
            get { return Convert.ToByte((MSValue & 1)); }
        }
        public byte MSA
        {
            set { MSValue = Convert.ToByte((value << 1 | MSValue)); }
            // MSA=5 with GROUP=1 gives 0x0B, and the getter shifts the top 7 bits back down.
            get { return Convert.ToByte((MSValue & 254) >> 1); }
        }

        public byte Addr
        {
            set { MSValue = value; }
            get { return MSValue; }
        }
    }

    public class USERDATALEN
    {
        private ushort DataValue = 0;
        public byte DI
        {
            set { DataValue = Convert.ToUInt16((value & 3) | DataValue); }
            get { return Convert.ToByte((DataValue & 3)); }
        }
        public int LEN
        {
            // LEN=100 becomes 400 (0x190). Lengths above 16383 do not fit in 16 bits, and
            // Convert.ToUInt16 throws.
            set { DataValue = Convert.ToUInt16((value << 2 | DataValue)); }//处理长整
            // The getter masks off DI and shifts down, so 0x0192 gives 100.
            get { return Convert.ToUInt16((DataValue & 65532) >> 2); }
        }

        public ushort LData
        {
            set { DataValue = value; }
            get { return DataValue; }
        }
    }
}
