/*
 * Builds request frames that ask a terminal for current readings, hour-freeze data, day-freeze
 * data or month-freeze data at one measurement point. Each method maps the point through
 * GWFKBase.GetDataFromPn and packs it with fixed constants into 32-bit identifiers. It writes a
 * two-byte header and those identifiers, plus a date for the day and month requests, into a local
 * buffer. It then hands the bytes to the inherited MakeSendDataFrame. Its only state is the
 * caller's PFC counter, which each call passes on and then advances by one.
 */
using System;
using Common;

namespace TreatyDeal
{
    /// <summary>
    /// 2009年国网规约
    /// </summary>
    public class TreatyGW2009:TreatyGWFK
    {
        /// <summary>
        /// 主动召测当前数据（A.1.3.3）
        /// </summary>
        /// <param name="RtuAddress">集中器地址</param>
        /// <param name="TnCode">测量点</param>
        /// <param name="FactoryAppID">厂家代码</param>
        /// <param name="PFC">PFC计数位</param>
        /// <param name="DataBuf">返回数据</param>
        public override int MakeFrameCallCurrentData(int RtuAddress, byte TnCode, byte FactoryAppID,ref byte PFC, ref byte[] DataBuf)
        {
            // TnCode is mapped once, and the same nDataItem goes into the second MAKELONG argument
            // of both identifiers. Only the first argument differs between them, so both items
            // refer to the same measurement point.
            ushort nDataItem = GWFKBase.GetDataFromPn(TnCode);
            int Di1 = GlobalBaseFun.MAKELONG(0x0401, nDataItem);
            int Di2 = GlobalBaseFun.MAKELONG(0x0402, nDataItem);

            // nPos is both the write cursor and the payload length later passed to
            // MakeSendDataFrame. This request uses 2 header bytes plus 4 bytes for each of two
            // identifiers, so 10 of the 512 bytes.
            ushort nPos = 0;
            byte[] pBuf = new byte[512];
            //功能码
            pBuf[nPos] = 0x0c;
            nPos++;
            //序列码FEC
            pBuf[nPos] = 0x00;
            nPos++;
            //数据单元标识
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.HIWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.HIWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.LOWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.LOWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.HIWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.HIWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.LOWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.LOWORD(Di2));
            nPos++;

            //组报文
            int nLen = MakeSendDataFrame(0x0b, GlobalBaseFun.HIWORD(RtuAddress), GlobalBaseFun.LOWORD(RtuAddress),
                    FactoryAppID, PFC++,
                    false, false, false,
                    pBuf, nPos, ref DataBuf);

            // nLen is whatever MakeSendDataFrame returned after filling DataBuf. The call splits
            // RtuAddress into its HIWORD and LOWORD halves. PFC++ passes the current counter and
            // then increments the caller's variable, so two back-to-back requests carry
            // consecutive values; in the default unchecked context a byte at 255 wraps to 0.
            return nLen;
        }

        /// <summary>
        /// 主动召测定时冻结（A.1.3.3）
        /// </summary>
        /// <param name="RtuAddress">集中器地址</param>
        /// <param name="TnCode">测量点</param>
        /// <param name="FactoryAppID">厂家代码</param>
        /// <param name="PFC">PFC计数位</param>
        /// <param name="DataBuf">返回数据</param>
        public override int MakeFrameCallHourFreezeData(int RtuAddress, byte TnCode, byte FactoryAppID, ref byte PFC, ref byte[] DataBuf)
        {
            // Four identifiers share the mapped point and differ only in their first MAKELONG
            // constant. The payload is therefore 2 + 4 × 4 = 18 bytes, built in the same order as
            // the current-data request.
            ushort nDataItem = GWFKBase.GetDataFromPn(TnCode);
            int Di1 = GlobalBaseFun.MAKELONG(0xD10, nDataItem);
            int Di2 = GlobalBaseFun.MAKELONG(0xd20, nDataItem);
            int Di3 = GlobalBaseFun.MAKELONG(0xd40, nDataItem);
            int Di4 = GlobalBaseFun.MAKELONG(0xD80, nDataItem);

            ushort nPos = 0;
            byte[] pBuf = new byte[512];
            //功能码
            pBuf[nPos] = 0x0c;
            nPos++;
            //序列码FEC
            pBuf[nPos] = 0x00;
            nPos++;
            //数据单元标识
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.HIWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.HIWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.LOWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.LOWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.HIWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.HIWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.LOWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.LOWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.HIWORD(Di3));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.HIWORD(Di3));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.LOWORD(Di3));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.LOWORD(Di3));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.HIWORD(Di4));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.HIWORD(Di4));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.LOWORD(Di4));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.LOWORD(Di4));
            nPos++;

            //组报文
            int nLen = MakeSendDataFrame(0x0b, GlobalBaseFun.HIWORD(RtuAddress), GlobalBaseFun.LOWORD(RtuAddress),
                    FactoryAppID, PFC++,
                    false, false, false,
                    pBuf, nPos, ref DataBuf);

            // Returns the frame length from MakeSendDataFrame. The frame also uses the 0x0b first
            // argument and the 0x0c header byte, so it differs from the current-data request only
            // in its identifiers.
            return nLen;
        }

        /// <summary>
        /// 主动召测日冻结（A.1.3.4）
        /// </summary>
        public override int MakeFrameCallDayFreezeData(int RtuAddress, byte TnCode, DateTime dataTime, byte FactoryAppID,ref byte PFC, ref byte[] DataBuf)
        {
            // Unlike the two requests above, this header starts with 0x0d, and each identifier is
            // followed by a three-byte date.
            ushort nDataItem = GWFKBase.GetDataFromPn(TnCode);
            int Di1 = GlobalBaseFun.MAKELONG(0x01, nDataItem);
            int Di2 = GlobalBaseFun.MAKELONG(0x02, nDataItem);

            ushort nPos = 0;
            byte[] pBuf = new byte[512];
            //功能码
            pBuf[nPos] = 0x0d;
            nPos++;
            //序列码FEC
            pBuf[nPos] = 0x00;
            nPos++;
            //数据单元标识
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.HIWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.HIWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.LOWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.LOWORD(Di1));
            nPos++;
            // The date follows Di1 as day, month, then two-digit year, each passed through
            // GetBCDFromByte. Convert.ToByte cannot overflow here because Day is 1–31, Month is
            // 1–12 and Year % 100 is 0–99; for 2013-07-05 the inputs are 5, 7 and 13.
            pBuf[nPos] = GlobalBaseFun.GetBCDFromByte(System.Convert.ToByte(dataTime.Day));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.GetBCDFromByte(System.Convert.ToByte(dataTime.Month));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.GetBCDFromByte(System.Convert.ToByte(dataTime.Year % 100));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.HIWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.HIWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.LOWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.LOWORD(Di2));
            nPos++;
            // The same date is repeated after Di2, so each identifier carries its own copy and
            // both items are read for one day.
            pBuf[nPos] = GlobalBaseFun.GetBCDFromByte(System.Convert.ToByte(dataTime.Day));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.GetBCDFromByte(System.Convert.ToByte(dataTime.Month));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.GetBCDFromByte(System.Convert.ToByte(dataTime.Year % 100));
            nPos++;
            
            //组报文
            int nLen = MakeSendDataFrame(0x0b, GlobalBaseFun.HIWORD(RtuAddress), GlobalBaseFun.LOWORD(RtuAddress),
                    FactoryAppID, PFC++,
                    false, false, false,
                    pBuf, nPos, ref DataBuf);

            // The payload here is 2 + (4 + 3) × 2 = 16 bytes.
            return nLen;
        }

        /// <summary>
        /// 主动召测月冻结（A.1.3.5）
        /// </summary>
        public override int MakeFrameCallMonthFreezeData(int RtuAddress, byte TnCode, DateTime dataTime, byte FactoryAppID, ref byte PFC, ref byte[] DataBuf)
        {
            // Built like the day-freeze request, but each identifier is followed by only a month
            // and a two-digit year.
            ushort nDataItem = GWFKBase.GetDataFromPn(TnCode);
            int Di1 = GlobalBaseFun.MAKELONG(0x201, nDataItem);
            int Di2 = GlobalBaseFun.MAKELONG(0x202, nDataItem);

            ushort nPos = 0;
            byte[] pBuf = new byte[512];
            //功能码
            pBuf[nPos] = 0x0d;
            nPos++;
            //序列码FEC
            pBuf[nPos] = 0x00;
            nPos++;
            //数据单元标识
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.HIWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.HIWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.LOWORD(Di1));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.LOWORD(Di1));
            nPos++;
            // For 2013-07 the bytes come from GetBCDFromByte(7) and then GetBCDFromByte(13). The
            // day of dataTime is ignored.
            pBuf[nPos] = GlobalBaseFun.GetBCDFromByte(System.Convert.ToByte(dataTime.Month));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.GetBCDFromByte(System.Convert.ToByte(dataTime.Year % 100));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.HIWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.HIWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.LOBYTE(GlobalBaseFun.LOWORD(Di2));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.HIBYTE(GlobalBaseFun.LOWORD(Di2));
            nPos++;
            // The month and year are repeated after Di2, just as the date is repeated in the
            // day-freeze request.
            pBuf[nPos] = GlobalBaseFun.GetBCDFromByte(System.Convert.ToByte(dataTime.Month));
            nPos++;
            pBuf[nPos] = GlobalBaseFun.GetBCDFromByte(System.Convert.ToByte(dataTime.Year % 100));
            nPos++;

            //组报文
            int nLen = MakeSendDataFrame(0x0b, GlobalBaseFun.HIWORD(RtuAddress), GlobalBaseFun.LOWORD(RtuAddress),
                    FactoryAppID, PFC++,
                    false, false, false,
                    pBuf, nPos, ref DataBuf);

            // The payload is 2 + (4 + 2) × 2 = 14 bytes, and the method returns the length
            // MakeSendDataFrame produced.
            return nLen;
        }
    }
}
