#region 文件说明

/*
 * 摘    要： 规约处理基类实现文件
 * 当前版本： V 1.0.0.0
 */
#endregion 文件说明

using System;
using System.Collections.Generic;
using Common;

namespace TreatyDeal
{
    /// <summary>
    /// 规约处理基类实现类
    /// </summary>
    public partial class GWFKBase : CTreatyBase
    {
        /// <summary>
        /// 从BCD码字节数组提取出格式02的数值
        /// </summary>
        /// <param name="val">输入字节型数组</param>
        /// <returns>返回字符串</returns>
        public static string GetFormat02FromByte(byte[] val)
        {
            // Delegates with offset 0, so the two bytes read are val[0] and val[1].
            return GetFormat02FromByte(val, 0);
        }

        /// <summary>
        /// Reads the two bytes at nIndex and nIndex + 1. A null array returns an empty string, but
        /// a too-short array still throws. Example {0x45, 0x23}: the digits are "345", the exponent
        /// bits are 1, so the value is 10^3 × 345 and the result is " 345000.00".
        /// </summary>
        public static string GetFormat02FromByte(byte[] val, int nIndex)
        {
            if (val == null)
                return "";


            // Three hex digits are built: the high byte's low nibble, then the whole low byte.
            // int.Parse throws if any of these nibbles is above 9.
            string strBit = string.Format("{0:X}{1:X2}", val[nIndex + 1] & 0x0f, val[nIndex]);

            // Bits 5–7 of the high byte select the power of ten: 0 multiplies by 10^4, and 7 gives
            // 10^-3.
            double d = Math.Pow(10, 4 - (val[nIndex + 1] >> 5)) * int.Parse(strBit);
            // Bit 4 of the high byte is the sign. A clear bit puts a space in front instead of
            // '-', so the string width stays the same.
            strBit = string.Format("{0}{1:0.00}", (((val[nIndex + 1] & 0x10) == 0x10)) ? '-' : ' ', d);
            return strBit;
        }

        /// <summary>
        /// 字节码转BCD码
        /// </summary>
        /// <param name="Byte">需要转换的数值</param>
        /// <returns>返回字节类型</returns>
        public static byte GetBCDFromByte(byte Byte)
        {
            // The tens digit goes into the high nibble and the units into the low nibble. Hundreds
            // are dropped, so 45 gives 0x45 and 123 gives 0x23.
            return Convert.ToByte(Byte / 10 % 10 * 16 | Byte % 10);
        }

        /// <summary>
        /// BCD码转字节码
        /// </summary>
        /// <param name="Byte">需要转换的BCD码</param>
        /// <returns>返回字节类型</returns>
        public static byte GetByteFromBCD(byte Byte)
        {
            // A low nibble above 9, or any byte above 0x99, returns 0. That includes every high
            // nibble above 9. The result cannot be told apart from a real 0x00, which also gives
            // 0.
            if ((Byte & 0x0f) > 0x09 || Byte > 0x99)
                return 0;

            // For example, 0x37 gives 3 × 10 + 7 = 37.
            return Convert.ToByte(((Byte & 0xf0) >> 4) * 10 + ((Byte & 0x0f)));
        }

        /// <summary>
        /// 求上个月有多少天
        /// </summary>
        /// <param name="mon_tm">给定时间</param>
        /// <returns>返回天数</returns>
        public static int GetLastMonthDaysFromCTime(DateTime mon_tm)
        {
            // Takes midnight on the first day of this month and of the previous month. Their
            // difference in whole days is the length of the previous month: March 2024 gives 29.
            DateTime oLast;
            DateTime oCurrent = new DateTime(mon_tm.Year, mon_tm.Month, 1, 0, 0, 0);

            // January wraps to December of the year before, so January 2024 gives 31.
            if (mon_tm.Month == 1)
            {
                oLast = new DateTime(mon_tm.Year - 1, 12, 1, 0, 0, 0);
            }
            else
            {
                oLast = new DateTime(mon_tm.Year, mon_tm.Month - 1, 1, 0, 0, 0);
            }

            return Convert.ToInt32((oCurrent - oLast).TotalDays);
        }

        /// <summary>
        /// The units are in the low nibble and the tens in bits 4–5. Bits 6–7 are ignored, so both
        /// 0x23 and 0xE3 give 23.
        /// </summary>
        public static int GetHourFrozen2009(byte Value)
        {
            int nUnits = Value & 0x0f;
            int nTens = (Value >> 4) & 0x03;
            return nTens * 10 + nUnits;
        }

        /// <summary>
        /// Maps a density code to the minutes between points and the points per hour. Their product
        /// is 60 for each known code. An unknown code returns false and leaves both ref values
        /// unchanged.
        /// </summary>
        public static bool GetDensityNum2009(byte Value, ref int nNum, ref int SpanMin)
        {
            bool ret = true;
            switch (Value)
            {
                case 1:
                    SpanMin = 15;
                    nNum = 4;
                    break;
                case 2:
                    SpanMin = 30;
                    nNum = 2;
                    break;
                case 3:
                    SpanMin = 60;
                    nNum = 1;
                    break;
                case 254:
                    SpanMin = 5;
                    nNum = 12;
                    break;
                case 255:
                    SpanMin = 1;
                    nNum = 60;
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 数据单元的格式（键为AFN&lt;&lt;16|DI）：正数为一个该字节数的字段，-1为费率数M（1字节），
        /// 其他负数为M+1个该字节数的字段
        /// </summary>
        private static readonly Dictionary<int, int[]> _DILayouts = new Dictionary<int, int[]>
        {
            //一类数据：终端抄表时间、费率数M、各费率电能示值/最大需量及发生时间
            { 0x0C0401, new int[] { 5, -1, -5, -4, -4, -4 } },
            { 0x0C0402, new int[] { 5, -1, -5, -4, -4, -4 } },
            { 0x0C0404, new int[] { 5, -1, -3, -4, -3, -4 } },
            { 0x0C0408, new int[] { 5, -1, -3, -4, -3, -4 } },
            //一类数据：抄表时间、总及分相有功/无功功率、功率因数、电压、电流、零序电流
            { 0x0C0301, new int[] { 5, 3, 3, 3, 3, 3, 3, 3, 3, 2, 2, 2, 2, 2, 2, 2, 3, 3, 3, 3 } },
            //二类数据：日冻结（日月年）/月冻结（月年）时标、抄表时间、费率数M、各费率示值/最大需量及发生时间
            { 0x0D0001, new int[] { 3, 5, -1, -5, -4, -4, -4 } },
            { 0x0D0002, new int[] { 3, 5, -1, -5, -4, -4, -4 } },
            { 0x0D0004, new int[] { 3, 5, -1, -3, -4, -3, -4 } },
            { 0x0D0008, new int[] { 3, 5, -1, -3, -4, -3, -4 } },
            { 0x0D0201, new int[] { 2, 5, -1, -5, -4, -4, -4 } },
            { 0x0D0202, new int[] { 2, 5, -1, -5, -4, -4, -4 } },
            { 0x0D0204, new int[] { 2, 5, -1, -3, -4, -3, -4 } },
            { 0x0D0208, new int[] { 2, 5, -1, -3, -4, -3, -4 } },
            //二类数据：日/月冻结时标、总及分相最大有功功率及发生时间、有功功率为零时间
            { 0x0D0301, new int[] { 3, 3, 3, 3, 3, 3, 3, 3, 3, 2, 2, 2, 2 } },
            { 0x0D0401, new int[] { 2, 3, 3, 3, 3, 3, 3, 3, 3, 2, 2, 2, 2 } },
            //二类数据：日/月冻结时标、总及分相最大需量及发生时间
            { 0x0D0302, new int[] { 3, 3, 3, 3, 3, 3, 3, 3, 3 } },
            { 0x0D0402, new int[] { 2, 3, 3, 3, 3, 3, 3, 3, 3 } },
        };

        /// <summary>
        /// 解析数据标识DI(DT2&lt;&lt;8|DT1)从pData[pos]开始的数据单元，每个字段一个数据项（0xEE为无效），
        /// nLen返回用掉的字节数；不认识的标识或数据不足返回false
        /// </summary>
        public static bool GetDIValue(ushort DI, byte[] pData, int pos, ref List<CDataItem> list, ref int nLen, byte pnNum)
        {
            // The AFN is read from byte 12, so shorter buffers are rejected before any indexing.
            if (pData == null || pData.Length < 13)
                return false;
            int nAFN = pData[12];
            // Fields must end within six bytes past the 16-bit length at bytes 1–2, after its two
            // low bits are dropped. For example, 0x32, 0x00 gives 12, so the limit is 18. It is
            // also capped by the array length.
            int nEnd = Math.Min(pData.Length, 6 + ((pData[1] + pData[2] * 256) >> 2));
            int nStart = pos;
            int nTariff = 0;
            int[] layout;
            // Under AFN 0x0C, these four identifiers are hourly freezes. The second byte of the
            // time stamp is the density, so density 2 builds the layout {2, 4, 4} and uses 10
            // bytes.
            if (nAFN == 0x0C && (DI == 0xD10 || DI == 0xD20 || DI == 0xD40 || DI == 0xD80))
            {
                //小时冻结：时标Td_h（时、冻结密度），每个冻结点4字节
                int nNum = 0, nMinutes = 0;
                // pos + 2 makes sure the density byte exists before it is read.
                if (pos + 2 > nEnd || !GetDensityNum2009(pData[pos + 1], ref nNum, ref nMinutes))
                    return false;
                layout = new int[nNum + 1];
                for (int i = 0; i <= nNum; i++)
                    layout[i] = i == 0 ? 2 : 4;
            }
            else if (!_DILayouts.TryGetValue(nAFN << 16 | DI, out layout))
                return false;

            foreach (int nField in layout)
            {
                // Codes below -1 repeat M + 1 times, using the count read by an earlier -1 field.
                // With M = 4, the layout {5, -1, -5, ...} yields one 5-byte item, one 1-byte item,
                // then five 5-byte items. Before any -1 field, nTariff is 0 and the code repeats
                // once.
                int nCount = nField < -1 ? nTariff + 1 : 1;
                int nSize = nField == -1 ? 1 : Math.Abs(nField);
                for (int i = 0; i < nCount; i++)
                {
                    // When a field runs short, false is returned partway through. Items already
                    // added stay in the list, and nLen is not set.
                    if (pos + nSize > nEnd)
                        return false;
                    CDataItem item = new CDataItem();
                    item.m_DI = DI;
                    item.m_ByteNum = nSize;
                    Array.Copy(pData, pos, item.m_ByteValue, 0, nSize);
                    // An item is invalid only when every one of its bytes is 0xEE.
                    item.m_Valid = false;
                    for (int k = 0; k < nSize; k++)
                        item.m_Valid |= pData[pos + k] != 0xEE;
                    // The tariff count byte becomes the item's value and the repeat count for the
                    // fields that follow.
                    if (nField == -1)
                        item.m_LValue = nTariff = pData[pos];
                    list.Add(item);
                    pos += nSize;
                }
            }
            // nLen is the number of bytes consumed, so the caller can advance to the next data
            // unit.
            nLen = pos - nStart;
            return true;
        }

        /// <summary>
        /// Writes four bytes from nStartIndex, so the caller's array must have room for them.
        /// </summary>
        public static bool SetDIItem(ushort pn, ushort Fn, ref byte[] pData, int nStartIndex, ref ushort len)
        {
            // The order is pn then Fn, each with its low byte first. For example, pn 0x0102 with
            // Fn 0x0304 writes 02 01 04 03.
            len = 4;
            pData[nStartIndex] = Common.GlobalBaseFun.LOBYTE(pn);
            pData[nStartIndex + 1] = Common.GlobalBaseFun.HIBYTE(pn);
            pData[nStartIndex + 2] = Common.GlobalBaseFun.LOBYTE(Fn);
            pData[nStartIndex + 3] = Common.GlobalBaseFun.HIBYTE(Fn);
            return true;
        }

        /// <summary>
        /// Same layout as the overload above, but always written from index 0.
        /// </summary>
        public static bool SetDIItem(ushort pn, ushort Fn, ref byte[] pData, out int len)
        {
            len = 4;
            pData[0] = Common.GlobalBaseFun.LOBYTE(pn);
            pData[1] = Common.GlobalBaseFun.HIBYTE(pn);
            pData[2] = Common.GlobalBaseFun.LOBYTE(Fn);
            pData[3] = Common.GlobalBaseFun.HIBYTE(Fn);
            return true;
        }

        /// <summary>
        /// Any other word returns 0, such as a DA1 with several bits set, or a group above 8.
        /// </summary>
        public static byte GetPnFromData(ushort data)
        {
            for (int pn = 1; pn <= 64; pn++)
            {
                // Only pn 1 to 64 are tried. DA1 (low byte) is the point's bit in its group, DA2 (high
                // byte) the group number: pn 10 gives 0x02 and 2, pn 17 gives 0x01 and 3.
                if (data == Common.GlobalBaseFun.MAKEWORD(Convert.ToByte(1 << ((pn - 1) % 8)), Convert.ToByte((pn - 1) / 8 + 1)))
                    return Convert.ToByte(pn);
            }
            return 0;
        }

        /// <summary>
        /// The low byte must have exactly one bit set, and Fn is DT2 × 8 + bit index + 1. For
        /// example, DT1 0x02 with DT2 1 gives 10. A DT2 of 32 or more makes Convert.ToByte throw
        /// OverflowException.
        /// </summary>
        public static byte GetFnFromData(ushort data)
        {
            for (int iLow = 0; iLow < 8; iLow++)
            {
                if (1 << iLow == Common.GlobalBaseFun.LOBYTE(data))
                    return Convert.ToByte(Common.GlobalBaseFun.HIBYTE(data) * 8 + iLow + 1);
            }
            return 0;
        }

        /// <summary>
        /// Inverse of GetPnFromData: pn 1 gives 0x0101. Above 64, pn values still encode, but
        /// GetPnFromData decodes them as 0.
        /// </summary>
        public static ushort GetDataFromPn(byte Pn)
        {
            if (Pn == 0)
                return 0;
            return Common.GlobalBaseFun.MAKEWORD(Convert.ToByte(1 << ((Pn - 1) % 8)),
                Convert.ToByte((Pn - 1) / 8 + 1));
        }
    }
}
