/*
 * Decodes reply frames from a remote terminal and builds request frames to send to one.
 * ExplainData reads the function code at offset 12 and passes the frame to the class-one or
 * class-two parser. Each parser walks the data units that start at offset 14. For each unit it
 * decodes a 2-byte point code and a 2-byte identifier, and GetDIValue splits the unit body into
 * CDataItem values. The save methods turn BCD readings into decimal energy values and queue one
 * CSaveDataInDB row per value through saveDataEvent. The row goes into a per-month Co_Data_Raw
 * table, keyed by point, collect time and tariff. MakeSendDataFrame works the other way: it builds
 * a frame from the control field, the address, the SEQ byte and a payload, then appends a checksum
 * and the end byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using JFBottomDLL;

namespace TreatyDeal
{
    /// <summary>
    /// Parser and frame builder for one terminal protocol. All stored values leave through the
    /// base-class saveDataEvent, one CSaveDataInDB per reading.
    /// </summary>
    public class TreatyGWFK : GWFKBase
    {
        //正向（Phase1）、反向（Phase2）数据项四组示值对应的电量类型
        static readonly byte[] Phase1 = { 0, 2, 4, 5 };
        /// <summary>
        /// Phase1 covers forward readings and Phase2 reverse readings: entry i gives the GLType for
        /// the i-th group of values in a unit. GLType picks the column in SaveOneDataForClassTwo: 0
        /// ImportEnergy, 1 ExportEnergy, 2 ImportVarEnergy, 3 ExportVarEnergy. So Phase1[0]=0 and
        /// Phase1[1]=2 map to the import columns, and Phase2[0]=1 and Phase2[1]=3 map to the export
        /// columns. The values 4 to 7 fall outside those four columns.
        /// </summary>
        static readonly byte[] Phase2 = { 1, 3, 6, 7 };

        #region 解析045数据

        /// <summary>
        /// Entry point for one received frame of nLength bytes. Offsets are fixed from the frame
        /// start: length field at 1–2, control byte at 6, function code at 12, SEQ at 13, first
        /// data unit at 14. nextTime and nNextMeterIndex are only passed on to the handlers.
        /// </summary>
        public override void ExplainData(int nRtuID, byte[] DataBuf, int nLength,
                    ref int ReadContinue, ref DateTime nextTime, ref int nNextMeterIndex)
        {
            // Offset 12 holds the function code, because the address fields end at offset 11 (see
            // MakeSendDataFrame).
            byte AFN = DataBuf[12]; //应用层功能码AFN

            //解析相关数据

            ushort Len;

            UserDataLenGB APDULenGB = new UserDataLenGB();
            APDULenGB.DLStruct = new Common.USERDATALEN();

            ControlGB ConGB = new ControlGB();
            ConGB.CStruct = new Common.ControlS();
            SEQGB SeqGB = new SEQGB();
            SeqGB.SEQStruct = new SeqS1();

            // The length field is little-endian, with byte 1 as the low byte. The USERDATALEN
            // struct then splits it into its LEN and direction bits.
            APDULenGB.DLStruct.LData = Convert.ToUInt16(DataBuf[1] + DataBuf[2] * 256);
            Len = Convert.ToUInt16(APDULenGB.DLStruct.LEN);
            ConGB.CStruct.CByte = DataBuf[6];
            SeqGB.SEQStruct.SByte = DataBuf[13];
            // ReadContinue is cleared before dispatch, so a caller sees 0 unless a handler sets
            // it.
            ReadContinue = 0;
            if (SeqGB.SEQStruct.FIN == 1)
            {
                ReadContinue = 0;
            }

            // Function code 12 goes to the class-one parser and 13 to the class-two parser. Code
            // 14 and any other value are accepted but decode nothing.
            switch (AFN)
            {
                case 12://请求一类数据
                    ExplainReadClassOneData(nRtuID, ref ReadContinue, DataBuf, nLength, ref nextTime, ref nNextMeterIndex);
                    break;
                case 13://请求二类数据
                    ExplainReadClassTwoData(nRtuID, ref ReadContinue, DataBuf, nLength, ref nextTime, ref nNextMeterIndex);
                    break;
                // Function code 14 produces no stored data.
                case 14:
                    break;
                default:
                    break;
            }
        }

        //解析二类数据实现
        void ExplainReadClassTwoData(int nRtuID, ref int ReadContinue, byte[] pData, int dataLen,
            ref DateTime nextTime, ref int nMeterIndex)
        {
            //数据长度
            ushort len = Convert.ToUInt16((pData[1] + pData[2] * 256) >> 2);

            //head len
            if (len < 12) return;

            //固定定点个数
            byte pnNum = pData[12];

            //第一个 测量点位置
            int pos = 14;

            // The loop bound comes from the length field. Shifting right by 2 drops the two low
            // marker bits, and the remaining count starts at the control byte at offset 6, so len
            // + 6 is the offset just past the user data. Example: bytes 1–2 = 0x4A, 0x00 gives 74
            // >> 2 = 18, so units are read from offset 14 up to offset 24. The loop also returns
            // once pos comes within two bytes of dataLen.
            while (pos < len + 6)
            {
                //测量点号检验 高字节表示大测量点号
                if (pos >= dataLen - 2) return;
                // The first two bytes of a unit are the point code, little-endian, and
                // GetPnFromData reduces them to a one-byte point number TnCode.
                byte tPn = GetPnFromData(Convert.ToUInt16(pData[pos] + pData[pos + 1] * 256));

                // The next two bytes are the data identifier, little-endian. pos then moves past
                // these four header bytes to the unit body.
                ushort dataID = Convert.ToUInt16(pData[pos + 2] + pData[pos + 3] * 256);
                pos += 4;

                //数据项的信息
                List<CDataItem> valueLst = new List<CDataItem>();
                int nLen = 0;
                // GetDIValue decodes the body at pos into valueLst and reports the body length in
                // nLen. Byte 12 of the frame is passed as its last argument. A false return stops
                // the whole frame, because without nLen the next unit cannot be located.
                if (!GetDIValue(dataID, pData, pos, ref valueLst, ref nLen, pnNum))
                    return;

                // Only this unit's body is sliced out and passed on. That is why
                // SaveClassTwoDataItem reads the unit's own time stamp from pData[0] onward. An
                // empty valueLst saves nothing but still advances pos.
                if (valueLst.Count > 0)
                    SaveClassTwoDataItem(nRtuID, tPn, pData.Skip(pos).Take(nLen).ToArray(), nLen, valueLst, 1);

                // Moves to the next unit header. If nLen were 0, the next pass would reread the
                // same body offset as a header.
                pos += nLen;
            }
        }

        //解析一类数据实现
        void ExplainReadClassOneData(int nRtuID, ref int ReadContinue, byte[] pData, int dataLen,
            ref DateTime nextTime, ref int nNextMeterIndex)
        {
            // Walks the same unit layout as the class-two parser. Here, though, the loop bound
            // uses the LEN value from the USERDATALEN struct rather than a shift of the raw field.
            int pos = 0;//在数据中位置进行加四处理
            int nLen;
            ushort len, DI;
            byte tPn, pnNum;
            UserDataLenGB APDULenGB = new UserDataLenGB();
            APDULenGB.DLStruct = new Common.USERDATALEN();

            ControlGB ConGB = new ControlGB();
            ConGB.CStruct = new Common.ControlS();
            SEQGB SeqGB = new SEQGB();
            SeqGB.SEQStruct = new SeqS1();

            APDULenGB.DLStruct.LData = Convert.ToUInt16(pData[1] + pData[2] * 256);
            len = Convert.ToUInt16(APDULenGB.DLStruct.LEN);

            // A user-data length of 12 or less leaves no room for any data unit after the function
            // code and SEQ, so the method returns at once.
            if (len <= 12) return;//为了减少循环次数

            ConGB.CStruct.CByte = pData[6];
            pnNum = pData[12];
            SeqGB.SEQStruct.SByte = pData[13];
            // Offset 14 is the first byte after the function code (12) and SEQ (13).
            pos = 14;//默认从第十五个字节开始为数据项解析

            //产生此次抄收数据时间
            DateTime ST = DateTime.Now;

            // len + 6 is the offset of the checksum, because the length counts from the control
            // byte at offset 6. The check below returns when pos is within three bytes of dataLen,
            // so the four-byte unit header that follows is read inside dataLen.
            while (pos < len + 6)
            {
                if (pos >= dataLen - 2 - 1) return;

                tPn = GetPnFromData(Convert.ToUInt16(pData[pos] + pData[pos + 1] * 256));
                DI = Convert.ToUInt16(pData[pos + 2] + pData[pos + 3] * 256);

                pos += 4;

                //数据项的信息
                List<CDataItem> valueLst = new List<CDataItem>();
                nLen = 0;
                // pos moves past the body only when decoding succeeded. A failed decode ends the
                // frame, because the following unit cannot be located.
                if (GetDIValue(DI, pData, pos, ref valueLst, ref nLen, pnNum)) pos += nLen;
                else return;

                if (valueLst.Count > 0)
                {
                    // Class-one values carry their own time stamp inside valueLst. ST is the parse
                    // time, taken once per frame and passed along.
                    SaveClassOneDataItem(nRtuID, tPn, ST, valueLst, 1);
                }
            }
        }

        /// <summary>
        /// description：保存二类数据
        /// </summary>
        /// <param name="nRtuID">采集器地址</param>
        /// <param name="TnCode">终端local方向测量点号，从1开始</param>
        /// <param name="pData">传入的数据</param>
        /// <param name="nLen"> 数据长度</param>
        /// <param name="pVLst">解析后对应数据项的列表</param>
        /// <param name="SourceType">数据来源自动主动</param>
        void SaveClassTwoDataItem(int nRtuID, byte TnCode, byte[] pData, int nLen,
            List<CDataItem> pVLst, int SourceType)
        {
            int i, j;
            byte k;

            // An empty body or an empty value list stores nothing.
            if (nLen < 1 || pVLst.Count < 1) return;
            CDataItem oneData;
            //首先暂时以系统默认的当前时间为存储的上报时间
            DateTime SysTm = DateTime.Now;

            //冻结数据的时间
            DateTime lDdT, CurrentTime;
            // The first value in pVLst decides the layout. Each case rebuilds its date from the
            // body bytes in pData. If that date is invalid, DateTime throws and the case breaks
            // out of the switch without storing anything.
            List<CDataItem> list1 = new List<CDataItem>();
            List<CDataItem> list2 = new List<CDataItem>();
            List<CDataItem> list3 = new List<CDataItem>();
            List<CDataItem> listDay = new List<CDataItem>();

            //定时冻结数据 按分或者小时
            byte PhaseTmp;
            /**********以下是国家电网数据项格式对应的程序**********/
            oneData = pVLst[0];
            int nDay, nHour, nMinute, nMonth, nYear;
            byte tNum;
            // Dispatch is on the identifier of pVLst[0].
            switch (oneData.m_DI)
            { //0x00, 0x10, 0x20 0x30 正反有功、四象限无功电量
                // Energy readings for a frozen day. The body starts with a 3-byte BCD day, month
                // and year, with 2000 added to the year, and the stored time is midnight of that
                // day.
                case 0x01: //02010001, 02010002
                case 0x02: //这两数据项没有抄读，但本软件增加此分支处理
                    PhaseTmp = 0;
                    nMinute = 0;
                    nHour = 0;

                    //bcd码月份
                    nDay = GlobalBaseFun.GetByteFromBCD(pData[0]);
                    nMonth = GlobalBaseFun.GetByteFromBCD(pData[1]);
                    nYear = GlobalBaseFun.GetByteFromBCD(pData[2]) + 2000;
                    try
                    {
                        lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    tNum = pData[8];
                    // Byte 8 gives tNum, the tariff count. Each of the four groups holds tNum + 1
                    // values: the total first, then one per tariff. Three leading entries come
                    // before them. Example: tNum = 4 gives groups of 5 values at indexes 3–7,
                    // 8–12, 13–17 and 18–22, so at least 23 items are needed.
                    if (pVLst.Count < (tNum + 1) * 4 + 3) return;
                    j = 3;
                    // i selects the group and its GLType through Phase1 or Phase2. k is the tariff
                    // index passed as FLType, with 0 meaning the total. Only items marked valid
                    // are stored, as Type 2, with the frozen date used for both times.
                    for (i = 0; i < 4; i++)
                    {
                        k = 0;
                        while (true)
                        {
                            if (k > tNum) break;
                            oneData = pVLst[j++];
                            //ad hot fix
                            if (oneData.m_DI == 0x01) PhaseTmp = Phase1[i];
                            else if (oneData.m_DI == 0x02) PhaseTmp = Phase2[i];

                            if (oneData.m_Valid) SaveOneDataForClassTwo(nRtuID, 2, TnCode, lDdT, lDdT, oneData, SourceType, PhaseTmp, k);

                            k++;
                        }
                    }
                    break;

                //正反向有功、无功最大需量及出现时间
                case 0x04: //02020001, 02020002
                case 0x08: //02020004, 02020008
                    // Maximum demand with its time of occurrence for a frozen day. The date comes
                    // from the same three BCD bytes, and tNum again comes from byte 8.
                    PhaseTmp = 0;
                    nMinute = 0;
                    nHour = 0;

                    //bcd码月份
                    nDay = GlobalBaseFun.GetByteFromBCD(pData[0]);
                    nMonth = GlobalBaseFun.GetByteFromBCD(pData[1]);
                    nYear = GlobalBaseFun.GetByteFromBCD(pData[2]) + 2000;

                    tNum = pData[8];

                    try
                    {
                        lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    // Only two groups are read, but each group takes 2 × (tNum + 1) entries: tNum
                    // + 1 values, then tNum + 1 occurrence times. Example: tNum = 4 puts the
                    // values of group 0 at 3–7 and their times at 8–12, and those of group 1 at
                    // 13–17 and 18–22. The check therefore needs the same 23 items.
                    if (pVLst.Count < (tNum + 1) * 4 + 3) return;

                    j = 3;
                    for (i = 0; i < 2; i++)
                    {
                        k = 0;
                        while (true)
                        {
                            if (k > tNum) break;

                            oneData = pVLst[j++];

                            // An invalid value is skipped, but k still advances so the next value
                            // keeps its tariff index.
                            if (oneData.m_Valid == false)
                            {
                                k++;
                                continue;
                            }

                            //ad hot fix
                            if (oneData.m_DI == 0x04) PhaseTmp = Phase1[i];
                            else if (oneData.m_DI == 0x08) PhaseTmp = Phase2[i];

                            //测量点列表中的第k个
                            CDataItem tmpDataItem1 = pVLst[j + tNum];
                            // After j++, the entry at j + tNum is the time matching this value,
                            // tNum + 1 places further on. Its bytes are BCD minute, hour, day and
                            // month. Day is clamped to 1–31 and month to 1–12, and the year comes
                            // from the frozen date.
                            nMinute = GlobalBaseFun.GetByteFromBCD(tmpDataItem1.m_ByteValue[0]);
                            nHour = GlobalBaseFun.GetByteFromBCD(tmpDataItem1.m_ByteValue[1]);
                            nDay = Math.Max(1, Math.Min(31, Convert.ToInt32(GlobalBaseFun.GetByteFromBCD(tmpDataItem1.m_ByteValue[2]))));
                            nMonth = Math.Max(1, Math.Min(12, Convert.ToInt32(GlobalBaseFun.GetByteFromBCD(tmpDataItem1.m_ByteValue[3]))));
                            nYear = lDdT.Year;
                            DateTime tSysTimeHour;
                            try
                            {
                                // A clamped day can still fail for the month (for example day 31
                                // in a 30-day month). That one value is then skipped rather than
                                // the whole unit.
                                tSysTimeHour = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                            }
                            catch (Exception)
                            {
                                k++;
                                continue;
                            }
                            // Demand values are stored as Type 3. The occurrence time decides the
                            // table month and CollectTime.
                            SaveOneDataForClassTwo(nRtuID, 3, TnCode, lDdT, tSysTimeHour, oneData, SourceType, PhaseTmp, k);

                            k++;
                        }

                        // After the inner loop j has passed the tNum + 1 values, so adding tNum +
                        // 1 more skips the matching times and reaches the next group's values.
                        j = (byte)(j + tNum + 1); //调整除不尽情况
                    }
                    break;

                //总的正反向有功，1～4象限无功总电能
                //总的及A、B、C相的正向有功电量示值
                case 0x10: //02030000
                case 0x20: //02030100
                case 0x40: //02040000
                case 0x80: //02040100
                case 0x210: //02050000总的正向有功电能示值
                case 0x220: //02050100总的反向有功电能示值
                case 0x240: //02050400总的第一象限无功电能示值
                case 0x280: //02050800总的第二象限无功电能示值
                    // These identifiers are recognised but no row is produced for them.
                    break;

                //日冻结
                case 769:
                case 1025: //无功
                    // Daily (769) and monthly (1025) frozen data. 769 reads day, month and year
                    // from three BCD bytes. 1025 reads only month and year from two bytes and uses
                    // day 1.
                    nMinute = 0;
                    nHour = 0;

                    //上报日期时间
                    if (oneData.m_DI == 769)
                    {
                        nDay = GlobalBaseFun.GetByteFromBCD(pData[0]);
                        nMonth = GlobalBaseFun.GetByteFromBCD(pData[1]);
                        nYear = GlobalBaseFun.GetByteFromBCD(pData[2]) + 2000;
                    }
                    else
                    {
                        nDay = 1;
                        nMonth = GlobalBaseFun.GetByteFromBCD(pData[0]);
                        nYear = GlobalBaseFun.GetByteFromBCD(pData[1]) + 2000;
                    }
                    try
                    {
                        lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    // At least 13 items are required. Entries 1 to 12 are copied into list3.
                    if (pVLst.Count < 13) return;

                    //有功电量
                    for (i = 1; i < 13; i++)
                    {
                        oneData = pVLst[i];
                        list3.Add(oneData);
                    }
                    break;

                //1 2 3 4象限最大无功功率及发生时间
                case 770:
                case 1026:
                    // Maximum values with their occurrence times. The date is read as in the case
                    // above: full date for 770, month and year for 1026.
                    nMinute = 0;
                    nHour = 0;

                    if (oneData.m_DI == 770)
                    {
                        nDay = GlobalBaseFun.GetByteFromBCD(pData[0]);
                        nMonth = GlobalBaseFun.GetByteFromBCD(pData[1]);
                        nYear = GlobalBaseFun.GetByteFromBCD(pData[2]) + 2000;
                    }
                    else
                    {
                        nDay = 1;
                        nMonth = GlobalBaseFun.GetByteFromBCD(pData[0]);
                        nYear = GlobalBaseFun.GetByteFromBCD(pData[1]) + 2000;
                    }

                    try
                    {
                        lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    // Four value and time pairs follow entry 0, at indexes 2j+1 and 2j+2, so 9
                    // items are needed.
                    if (pVLst.Count < 9) return;

                    for (j = 0; j < 4; j++)
                    {
                        tNum = 2;
                        oneData = pVLst[j * tNum + 1];
                        if (!oneData.m_Valid)
                        {
                            continue;
                        }

                        //当前的发生时间
                        CDataItem tmpDataItem1 = pVLst[j * tNum + 2];
                        // The time item supplies BCD minute, hour and day (clamped to 1–31), and
                        // month and year come from the frozen date. An impossible day for that
                        // month skips only this pair.
                        nMinute = GlobalBaseFun.GetByteFromBCD(tmpDataItem1.m_ByteValue[0]);
                        nHour = GlobalBaseFun.GetByteFromBCD(tmpDataItem1.m_ByteValue[1]);
                        nDay = Math.Max(1, Math.Min(31, Convert.ToInt32(GlobalBaseFun.GetByteFromBCD(tmpDataItem1.m_ByteValue[2]))));
                        nMonth = lDdT.Month;
                        nYear = lDdT.Year;
                        DateTime tSysTimeDay;
                        try
                        {
                            tSysTimeDay = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        // For 770 the occurrence time is the stored time. For 1026 the first of
                        // the month is stored. GLType is 9 + j for pair j.
                        if (oneData.m_DI == 770)
                            SaveOneDataForClassTwo(nRtuID, 3, TnCode, lDdT, tSysTimeDay, oneData, SourceType, (byte)(9 + j), 0);
                        else
                            SaveOneDataForClassTwo(nRtuID, 3, TnCode, lDdT, lDdT, oneData, SourceType, (byte)(9 + j), 0);
                    }
                    break;

                //电网的数据项
                case 1793:
                case 1800:
                    nMinute = 0;
                    nHour = 0;

                    if (oneData.m_DI == 770)
                    {
                        nDay = GlobalBaseFun.GetByteFromBCD(pData[0]);
                        nMonth = GlobalBaseFun.GetByteFromBCD(pData[1]);
                        nYear = GlobalBaseFun.GetByteFromBCD(pData[2]) + 2000;
                    }
                    else
                    {
                        nDay = 1;
                        nMonth = GlobalBaseFun.GetByteFromBCD(pData[0]);
                        nYear = GlobalBaseFun.GetByteFromBCD(pData[1]) + 2000;
                    }
                    try
                    {
                        lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    // At least 6 items are required. Up to 12 entries after the first are copied
                    // into list3.
                    if (pVLst.Count < 6) return;
                    for (i = 1; i < 13 && i < pVLst.Count; i++)
                    {
                        oneData = pVLst[i];
                        list3.Add(oneData);
                    }

                    break;

                case 1794:
                case 1796:
                case 1808:
                case 1824:
                    // 1794 and 1796 take a 3-byte day date and a count in byte 3. 1808 and 1824
                    // take a month and year, with a count in byte 2. Each branch then requires at
                    // least count + 2 items.
                    tNum = 0;
                    if (oneData.m_DI == 1794 || oneData.m_DI == 1796)
                    {
                        nMinute = 0;
                        nHour = 0;

                        nDay = GlobalBaseFun.GetByteFromBCD(pData[0]);
                        nMonth = GlobalBaseFun.GetByteFromBCD(pData[1]);
                        nYear = GlobalBaseFun.GetByteFromBCD(pData[2]) + 2000;
                        try
                        {
                            lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        // For the day-dated identifiers, CurrentTime is one day before the frozen
                        // date.
                        CurrentTime = lDdT + new TimeSpan(-1, 0, 0, 0);

                        tNum = pData[3];
                        if (pVLst.Count < tNum + 2) return;
                        PhaseTmp = 1;
                    }

                    else
                    {

                        nMinute = 0;
                        nHour = 0;
                        nDay = 1;
                        nMonth = GlobalBaseFun.GetByteFromBCD(pData[0]);
                        nYear = GlobalBaseFun.GetByteFromBCD(pData[1]) + 2000;

                        try
                        {
                            lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        // For the month-dated identifiers, the day count returned by
                        // GetLastMonthDaysFromCTime is subtracted from the first of the month to
                        // give CurrentTime.
                        tNum = Convert.ToByte(GetLastMonthDaysFromCTime(lDdT));
                        CurrentTime = lDdT + new TimeSpan(-tNum, 0, 0, 0);

                        tNum = pData[2];
                        if (pVLst.Count < tNum + 2) return;
                        PhaseTmp = 2;
                    }

                    // PhaseTmp is 1 for 1794 and 1808 and 0 for 1796 and 1824, replacing the value
                    // set in each branch.
                    if (oneData.m_DI == 1794 || oneData.m_DI == 1808)
                        PhaseTmp = 1;
                    else
                        PhaseTmp = 0;

                    j = 2;
                    for (k = 0; k < tNum; k++)
                    {
                        oneData = pVLst[j];
                        j++;
                        lDdT = DateTime.Now;
                    }

                    break;

                //谐波无功电量总及各相累加值
                case 2308:
                case 2312:
                    // The body starts with a 5-byte BCD time (minute, hour, day, month, year).
                    // Byte 5 is the density passed to MoveNextTime.
                    nMinute = GlobalBaseFun.GetByteFromBCD(pData[0]);
                    nHour = GlobalBaseFun.GetByteFromBCD(pData[1]);
                    nDay = GlobalBaseFun.GetByteFromBCD(pData[2]);
                    nMonth = GlobalBaseFun.GetByteFromBCD(pData[3]);
                    nYear = GlobalBaseFun.GetByteFromBCD(pData[4]) + 2000;
                    try
                    {
                        lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    tNum = pData[5];
                    if (oneData.m_DI == 2308) PhaseTmp = 1;
                    else if (oneData.m_DI == 2312) PhaseTmp = 0;
                    k = 0;
                    j = 3;
                    while (j < pVLst.Count)
                    {
                        oneData = pVLst[j];
                        // CurrentTime is the step's start plus 15, 30 or 60 minutes for density 1,
                        // 2 or 3. lDdT then advances by the same step through MoveNextTime.
                        CurrentTime = lDdT;
                        if (tNum == 1) CurrentTime += new TimeSpan(0, 0, 15, 0);
                        else if (tNum == 2) CurrentTime += new TimeSpan(0, 0, 30, 0);
                        else if (tNum == 3) CurrentTime += new TimeSpan(0, 1, 0, 0);

                        MoveNextTime(ref lDdT, tNum); //更换为15,30,60分钟移动方式
                        j++;
                    }

                    break;

                //2305 谐波含有率
                //2306 谐波分量
                case 2305:
                case 2306:
                    // Same 5-byte BCD start time and density byte as the case above. PhaseTmp is 1
                    // for 2305 and 0 otherwise.
                    nMinute = GlobalBaseFun.GetByteFromBCD(pData[0]);
                    nHour = GlobalBaseFun.GetByteFromBCD(pData[1]);
                    nDay = GlobalBaseFun.GetByteFromBCD(pData[2]);
                    nMonth = GlobalBaseFun.GetByteFromBCD(pData[3]);
                    nYear = GlobalBaseFun.GetByteFromBCD(pData[4]) + 2000;
                    try
                    {
                        lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    tNum = pData[5];
                    if (oneData.m_DI == 2305) PhaseTmp = 1;
                    else PhaseTmp = 0;

                    // Entries from index 3 on are stepped through, with the time advancing once
                    // per entry.
                    j = 3;
                    while (j < pVLst.Count)
                    {
                        oneData = pVLst[j];
                        MoveNextTime(ref lDdT, tNum);

                        j++;
                    }
                    break;

                case 513:
                case 514:
                    // Monthly frozen data: month and year come from bytes 0–1, with day 1 at
                    // midnight. Byte 7 gives tNum.
                    nMinute = 0;
                    nHour = 0;
                    nDay = 1;
                    nMonth = GlobalBaseFun.GetByteFromBCD(pData[0]);
                    nYear = GlobalBaseFun.GetByteFromBCD(pData[1]) + 2000;

                    try
                    {
                        lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    tNum = pData[7];
                    // The item count must cover four groups of tNum + 1 entries after three
                    // leading ones, as in the frozen-day energy case.
                    if (pVLst.Count < (tNum + 1) * 4 + 3) return;

                    // Walks the four groups and sets PhaseTmp from Phase1 or Phase2 for each
                    // entry.
                    j = 3;
                    for (i = 0; i < 4; i++)
                    {
                        k = 0;
                        while (true)
                        {
                            if (k > tNum) break;

                            oneData = pVLst[j++];
                            if (oneData.m_DI == 513) PhaseTmp = Phase1[i];
                            else if (oneData.m_DI == 514) PhaseTmp = Phase2[i];

                            k++;
                        }
                    }
                    break;

                //A，B，C三相电压电流最大、最小值及出现时间
                case 516:
                case 520:
                    // Monthly counterpart of the demand case: date from bytes 0–1, tNum from byte
                    // 7, two groups each made of tNum + 1 values followed by tNum + 1 times.
                    PhaseTmp = 0;
                    nMinute = 0;
                    nHour = 0;
                    nDay = 1;
                    nMonth = GlobalBaseFun.GetByteFromBCD(pData[0]);
                    nYear = GlobalBaseFun.GetByteFromBCD(pData[1]) + 2000;

                    try
                    {
                        lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    tNum = pData[7];

                    if (pVLst.Count < (tNum + 1) * 4 + 3) return;

                    j = 3;
                    for (i = 0; i < 2; i++)
                    {
                        k = 0;
                        while (true)
                        {
                            if (k > tNum) break;

                            // Unlike the frozen-day demand case, invalid items are not skipped
                            // here.
                            oneData = pVLst[j++];

                            //ad hot fix
                            if (oneData.m_DI == 516) PhaseTmp = Phase1[i];
                            else if (oneData.m_DI == 520) PhaseTmp = Phase2[i];

                            //测量点列表中的第k个
                            CDataItem tmpDataItem1 = pVLst[j + tNum];
                            // The matching time sits tNum + 1 entries after the value. Its BCD
                            // minute, hour, clamped day and clamped month combine with the frozen
                            // year.
                            nMinute = GlobalBaseFun.GetByteFromBCD(tmpDataItem1.m_ByteValue[0]);
                            nHour = GlobalBaseFun.GetByteFromBCD(tmpDataItem1.m_ByteValue[1]);
                            nDay = Math.Max(1, Math.Min(31, Convert.ToInt32(GlobalBaseFun.GetByteFromBCD(tmpDataItem1.m_ByteValue[2]))));
                            nMonth = Math.Max(1, Math.Min(12, Convert.ToInt32(GlobalBaseFun.GetByteFromBCD(tmpDataItem1.m_ByteValue[3]))));
                            nYear = lDdT.Year;
                            DateTime tSysTimeDay;
                            try
                            {
                                tSysTimeDay = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                            }
                            catch (Exception)
                            {
                                // Here an impossible time ends the whole method, so later values
                                // in this unit are dropped.
                                return;
                            }

                            // Stored as Type 3 with DataType 2. The occurrence time sets the table
                            // month.
                            SaveOneDataForClassTwo(nRtuID, 3, TnCode, lDdT, tSysTimeDay, oneData, SourceType, PhaseTmp, k, 2);

                            k++;
                        }

                        // Skips the block of times so that j lands on the second group's values.
                        j = (byte)(j + tNum + 1); //调整除不尽情况
                    }

                    break;

                //当前正反向有功及四象限无功示值,相位不为 0 
                case 2561:
                case 2562:
                case 2564:
                case 2568:
                case 2576:
                case 2592:
                case 2624:
                case 2688:

                //正反向有功及四象限无功示值，相位为A
                case 2817:
                case 2818:
                case 2820:
                case 2824:
                case 2832:
                case 2848:
                case 2880:

                //正反向有功及四象限无功示值，相位为B
                case 3329:
                case 3330:
                case 3332:
                case 3336:
                    // Curves of current readings: month and year come from bytes 0–1, with day 1
                    // at midnight. Byte 5 is the density.
                    nMinute = 0;
                    nHour = 0;
                    nDay = 1;
                    nMonth = GlobalBaseFun.GetByteFromBCD(pData[0]);
                    nYear = GlobalBaseFun.GetByteFromBCD(pData[1]) + 2000;
                    try
                    {
                        lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    tNum = pData[5];
                    // Every entry from index 3 on is stored as ImportEnergy with tariff 0, and the
                    // time steps once per entry. Example: a start of 00:00 with density 2 stores
                    // points at 00:00, 00:30 and 01:00. A density outside 1–3 stamps every point
                    // with the same time.
                    j = 3;
                    while (j < pVLst.Count)
                    {
                        oneData = pVLst[j];
                        // Stored as Type 1, with GLType 0 and FLType 0.
                        SaveOneDataForClassTwo(nRtuID, 1, TnCode, lDdT, lDdT, oneData, SourceType, 0, 0);
                        MoveNextTime(ref lDdT, tNum);

                        j++;
                    }

                    break;

                //谐波电压含有率
                case 3088: //电压
                case 3104: //电流
                case 3136: //有功
                case 3200: //无功
                    // Same month date and density layout as the case above. PhaseTmp picks the
                    // column per identifier: 3088 → ImportEnergy, 3104 → ImportVarEnergy, 3136 →
                    // ExportEnergy, 3200 → ExportVarEnergy.
                    PhaseTmp = 0;
                    nMinute = 0;
                    nHour = 0;
                    nDay = 1;
                    nMonth = GlobalBaseFun.GetByteFromBCD(pData[0]);
                    nYear = GlobalBaseFun.GetByteFromBCD(pData[1]) + 2000;
                    try
                    {
                        lDdT = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    tNum = pData[5];

                    if (oneData.m_DI == 3088) PhaseTmp = 0;
                    else if (oneData.m_DI == 3104) PhaseTmp = 2;
                    else if (oneData.m_DI == 3136) PhaseTmp = 1;
                    else if (oneData.m_DI == 3200) PhaseTmp = 3;

                    j = 3;
                    while (j < pVLst.Count)
                    {
                        oneData = pVLst[j];
                        // Each entry from index 3 is stored as Type 2 with tariff 0, stepping the
                        // time by the density.
                        SaveOneDataForClassTwo(nRtuID, 2, TnCode, lDdT, lDdT, oneData, SourceType, PhaseTmp, 0);
                        MoveNextTime(ref lDdT, tNum);

                        j++;
                    }

                    break;
            }//switch
        }

        /// <summary>
        /// Writes one BCD energy reading as a row for the terminal's point. GLType selects the
        /// column and FLType is the tariff. occurTime picks the table month and CollectTime.
        /// </summary>
        void SaveOneDataForClassTwo(int nRtuID, byte Type, byte TnCode, DateTime SysTm, DateTime occurTime,
           CDataItem oneData, int SourceType, byte GLType = 0, byte FLType = 0, byte DataType = 1)
        {
            //电量类型GLType对应的列：0正向有功 1反向有功 2正向无功 3反向无功，FLType为费率（0为总）
            string[] strEnergyCols = new string[] { "ImportEnergy", "ExportEnergy", "ImportVarEnergy", "ExportVarEnergy" };
            // m_ByteValue holds the reading least significant byte first, two BCD digits per byte.
            byte[] v = oneData.m_ByteValue;
            // GLType must be 0–3, to index strEnergyCols, and the reading must be 4 or 5 bytes.
            // Anything else is dropped without output.
            if (GLType >= strEnergyCols.Length || (oneData.m_ByteNum != 4 && oneData.m_ByteNum != 5))
                return;
            // Any nibble above 9 makes the reading not valid BCD, so nothing is written for it.
            for (int l = 0; l < oneData.m_ByteNum; l++)
            {
                if ((v[l] & 0x0F) > 9 || (v[l] >> 4) > 9)
                    return;
            }
            //示值：5字节为XXXXXX.XXXX，4字节为XXXXXX.XX
            string strF = oneData.m_ByteNum == 5
                ? string.Format("{0:X2}{1:X2}{2:X2}.{3:X2}{4:X2}", v[4], v[3], v[2], v[1], v[0])
                : string.Format("{0:X2}{1:X2}{2:X2}.{3:X2}", v[3], v[2], v[1], v[0]);

            // The digits are laid out most significant first. Example, 5 bytes
            // {0x78,0x56,0x34,0x12,0x00} give "001234.5678", that is 1234.5678. Example, 4 bytes
            // {0x56,0x34,0x12,0x00} give "001234.56". The invariant culture makes '.' the decimal
            // separator whatever the locale.
            CSaveDataInDB sqldbPower = new CSaveDataInDB();
            // The table is chosen per month of occurTime, named Co_Data_Raw followed by the
            // four-digit year and the two-digit month.
            sqldbPower.TableName = string.Format("Co_Data_Raw{0}{1:D2}", occurTime.Year, occurTime.Month);
            // PointID is resolved by a lookup on RtuID and MeterIndex. MeterIndex is TnCode - 1
            // because the point number starts at 1.
            sqldbPower.AddGetKeyByExcSQL("PointID", string.Format("select PointID from Co_Para_Point where RtuID ={0} and MeterIndex={1} ", nRtuID, TnCode - 1));
            // CollectTime is written as text to the minute with seconds fixed at 00. It and Tariff
            // are added with the flag set to true.
            sqldbPower.AddTextValueInList("CollectTime", string.Format("{0}-{1:D2}-{2:D2} {3:D2}:{4:D2}:00",
                occurTime.Year, occurTime.Month, occurTime.Day, occurTime.Hour, occurTime.Minute), true);
            sqldbPower.AddIntValueInList("Tariff", FLType, true);
            sqldbPower.AddFloatValueInList(strEnergyCols[GLType], float.Parse(strF, System.Globalization.CultureInfo.InvariantCulture));
            // The row is handed to the base-class event rather than written here.
            saveDataEvent(sqldbPower);
        }

        /// <summary>
        /// Advances a curve time by one step: density 1 → 15 minutes, 2 → 30 minutes, 3 → 60
        /// minutes. Any other value leaves ST unchanged.
        /// </summary>
        void MoveNextTime(ref DateTime ST, byte Density)
        {
            switch (Density)
            {
                case 1:
                    ST += new TimeSpan(0, 0, 15, 0);
                    break;

                case 2:
                    ST += new TimeSpan(0, 0, 30, 0);
                    break;

                case 3:
                    ST += new TimeSpan(0, 1, 0, 0);
                    break;
            }
        }

        //保存一类数据
        void SaveClassOneDataItem(int nRtuID, byte TnCode, DateTime SysTm, List<CDataItem> valueLst, int SourceType)
        {
            // Walks the decoded class-one values. Each block starts with a time-stamp item and
            // then the items its identifier implies. Index j is shared by the whole walk, so each
            // branch must advance it past exactly the items it consumed.
            List<CDataItem> ssdl = new List<CDataItem>();
            List<CDataItem> ssxl = new List<CDataItem>();
            List<CDataItem> rdl = new List<CDataItem>();
            List<CDataItem> dqsj = new List<CDataItem>();
            List<CDataItem> oyrtj = new List<CDataItem>();

            DateTime occurTime;
            int j = 0, nDay, nHour, nMinute, nMonth, nYear;
            while (j < valueLst.Count)
            {
                int iNum;

                CDataItem oneData = valueLst[j];
                j++;

                // Invalid items are skipped one at a time.
                if (!oneData.m_Valid) continue;

                //小时冻结的数据单元以时标Td_h开始，没有抄表时间
                if (oneData.m_DI == 0xD10 || oneData.m_DI == 0xD20 || oneData.m_DI == 0xD40 || oneData.m_DI == 0xD80)
                {
                    // Hourly frozen identifiers map to nType: 0xD10 → 0, 0xD20 → 1, 0xD40 → 2,
                    // 0xD80 → 3.
                    int nType = 0;
                    if (oneData.m_DI == 0xD10) nType = 0;
                    else if (oneData.m_DI == 0xD20) nType = 1;
                    else if (oneData.m_DI == 0xD40) nType = 2;
                    else if (oneData.m_DI == 0xD80) nType = 3;
                    List<CDataItem> tempValueList = new List<CDataItem>();
                    // The whole list, from index 0, is passed on, and j advances by its full
                    // count, so the outer loop ends after this call.
                    for (int jj = 0; jj < valueLst.Count; jj++)
                    {
                        oneData = valueLst[jj];
                        tempValueList.Add(oneData);
                        j++;
                    }
                    SaveHourFrozenDataForClassOne(nRtuID, TnCode, tempValueList, nType);
                    continue;
                }

                // Other blocks begin with a 5-byte BCD time: minute, hour, day, month, year plus
                // 2000.
                nMinute = GlobalBaseFun.GetByteFromBCD(oneData.m_ByteValue[0]);
                nHour = GlobalBaseFun.GetByteFromBCD(oneData.m_ByteValue[1]);
                nDay = GlobalBaseFun.GetByteFromBCD(oneData.m_ByteValue[2]);
                nMonth = GlobalBaseFun.GetByteFromBCD(oneData.m_ByteValue[3]);
                nYear = GlobalBaseFun.GetByteFromBCD(oneData.m_ByteValue[4]) + 2000;
                try
                {
                    occurTime = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
                }
                catch (Exception)
                {
                    // An impossible time stamp ends the whole method, so no later block is
                    // processed.
                    return;
                }

                // After the time stamp, one item gives iNum, the tariff count, and 4 × (iNum + 1)
                // values follow. The count check returns before indexing past the list.
                if (oneData.m_DI == 0x401 || oneData.m_DI == 0x402)
                {
                    oneData = valueLst[j];
                    iNum = Convert.ToInt32(oneData.m_LValue);
                    ssdl.Add(oneData);
                    j++;
                    if ((iNum + 1) * 4 + j > valueLst.Count) return;
                    // Value jj belongs to group jj / (iNum + 1) and tariff jj % (iNum + 1).
                    // Example: iNum = 4 and jj = 7 give group 1, tariff 2. For 0x401 that is
                    // Phase1[1] = 2, the ImportVarEnergy column.
                    for (int jj = 0; jj < (iNum + 1) * 4; jj++)
                    {
                        oneData = valueLst[j];
                        ssdl.Add(oneData);
                        //示值与二类数据F1/F2相同：第jj/(iNum+1)组、费率jj%(iNum+1)，抄表时间为采集时间
                        if (oneData.m_Valid) SaveOneDataForClassTwo(nRtuID, 2, TnCode, occurTime, occurTime, oneData, SourceType,
                            (oneData.m_DI == 0x401 ? Phase1 : Phase2)[jj / (iNum + 1)], (byte)(jj % (iNum + 1)));
                        j++;
                    }
                }

                // Demand blocks use the same count item and 4 × (iNum + 1) entries, collected into
                // ssxl.
                if (oneData.m_DI == 0x404 || oneData.m_DI == 0x408)
                {
                    oneData = valueLst[j];
                    iNum = Convert.ToInt32(oneData.m_LValue);
                    ssxl.Add(oneData);
                    j++;
                    if ((iNum + 1) * 4 + j > valueLst.Count) return;
                    for (int jj = 0; jj < (iNum + 1) * 4; jj++)
                    {
                        oneData = valueLst[j];
                        ssxl.Add(oneData);
                        j++;
                    }
                }

                if (oneData.m_DI == 0x301)
                {
                    // A 0x301 block is 19 entries long and is collected into rdl once they are all
                    // present.
                    if (19 + j > valueLst.Count) return;
                    for (int jj = 0; jj < 19; jj++)
                    {
                        oneData = valueLst[j];
                        rdl.Add(oneData);
                        j++;
                    }
                }

            }
        }

        //day must put to data_powerdata
        void SaveHourFrozenDataForClassOne(int nRtuID, byte TnCode, List<CDataItem> pVLst, int nType)
        {
            // Stores an hourly frozen curve. pVLst[0] holds the freeze settings and each later
            // item is one reading.
            CDataItem oneData;
            int nCount = pVLst.Count;
            oneData = pVLst[0];

            string strF = "";//浮点值
            string strSb = "";
            //获取当前的抄读参数
            if (oneData.m_ByteNum == 2)
            {
                // A 2-byte settings item is required. Its first byte gives the start hour through
                // GetHourFrozen2009, and its second gives the step in minutes through
                // GetDensityNum2009. Any other size, or an hour outside 0–23, stores nothing.
                int nHour = GetHourFrozen2009(oneData.m_ByteValue[0]);
                int nMinutes = 1;
                int tmDensity = 0;
                GetDensityNum2009(oneData.m_ByteValue[1], ref tmDensity, ref nMinutes);
                if (nHour >= 0 && nHour < 24)
                {
                    // The curve is anchored to the current date at the start hour. An hour later
                    // than the current hour must belong to yesterday, so one day is subtracted.
                    DateTime TmS = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, nHour, 0, 0);
                    if (nHour > DateTime.Now.Hour)
                    {
                        TmS = TmS - new TimeSpan(1, 0, 0, 0);
                    }
                    for (int i = 1; i < nCount; i++)
                    {
                        oneData = pVLst[i];
                        // The step is added before each reading, so the first reading is stamped
                        // one step after the start hour. Example: hour 10 with a 15-minute step
                        // gives 10:15, 10:30 and so on. Invalid readings still use up their slot.
                        TmS += new TimeSpan(0, 0, nMinutes, 0);
                        if (!oneData.m_Valid)
                        {
                            continue;
                        }

                        // Same table, PointID lookup, CollectTime and tariff-0 keys as
                        // SaveOneDataForClassTwo, built per reading from its own time.
                        CSaveDataInDB sqldbPower = new CSaveDataInDB();
                        sqldbPower.TableName = string.Format("Co_Data_Raw{0}{1:D2}", TmS.Year, TmS.Month);
                        strSb = string.Format("select PointID from Co_Para_Point where RtuID ={0} and MeterIndex={1} ", nRtuID, TnCode - 1);
                        sqldbPower.AddGetKeyByExcSQL("PointID", strSb);
                        strSb = string.Format("{0}-{1:D2}-{2:D2} {3:D2}:{4:D2}:00", TmS.Year, TmS.Month, TmS.Day, TmS.Hour, TmS.Minute);
                        sqldbPower.AddTextValueInList("CollectTime", strSb, true);
                        sqldbPower.AddIntValueInList("Tariff", 0, true);
                        // Only 4-byte readings are stored, and only if every nibble is a decimal
                        // digit.
                        if (oneData.m_ByteNum == 4)
                        {
                            bool bInvalid = false;
                            byte nLowDigit, nHighDigit;
                            for (int l = 0; l < 4; l++)
                            {
                                nLowDigit = Convert.ToByte(oneData.m_ByteValue[l] & 0x0F);
                                nHighDigit = Convert.ToByte(oneData.m_ByteValue[l] >> 4);
                                if (nLowDigit > 9 || nHighDigit > 9)
                                {
                                    bInvalid = true;
                                    break;
                                }
                            }
                            if (!bInvalid)
                            {
                                // The top byte is formatted without padding. Example,
                                // {0x56,0x34,0x12,0x00} gives "01234.56", that is 1234.56. The
                                // parse uses the current culture's number format.
                                strF = string.Format("{0:X}{1:X2}{2:X2}.{3:X2}", oneData.m_ByteValue[3],
                                    oneData.m_ByteValue[2], oneData.m_ByteValue[1], oneData.m_ByteValue[0]);
                                float f = float.Parse(strF);
                                // The column order here is Import, ImportVar, Export, ExportVar,
                                // so it differs from the GLType order used in
                                // SaveOneDataForClassTwo.
                                if (nType == 0)
                                    sqldbPower.AddFloatValueInList("ImportEnergy", f);
                                else if (nType == 1)
                                    sqldbPower.AddFloatValueInList("ImportVarEnergy", f);
                                else if (nType == 2)
                                    sqldbPower.AddFloatValueInList("ExportEnergy", f);
                                else if (nType == 3)
                                    sqldbPower.AddFloatValueInList("ExportVarEnergy", f);

                                saveDataEvent(sqldbPower);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 数据打包

        /// <summary>
        /// 参数 Len : 发送数据长度，传入参数
        /// </summary>
        public static int MakeSendDataFrame(byte Func, ushort A1, ushort RtuAddr, byte MSAddr, byte SEQ, bool IsGroup, bool HaveTpv,
            bool con, byte[] pData, ushort Len, ref byte[] RecData)
        {
            // Returns 0 without writing if either buffer is null. RecData must hold Len + 14
            // bytes: 6 header bytes, control byte, 5 address bytes, Len payload bytes, checksum
            // and end byte.
            if (pData == null || RecData == null) return 0;

            int nLength = 0;
            ControlGB ConGB = new ControlGB();
            ConGB.CStruct = new Common.ControlS();
            MSADDRGB MSAddrGB = new MSADDRGB();
            MSAddrGB.MStruct = new Common.MS22();
            SEQGB SEQGB = new SEQGB();
            SEQGB.SEQStruct = new Common.SeqS1();

            UserDataLenGB UserDataLen = new UserDataLenGB();
            UserDataLen.DLStruct = new Common.USERDATALEN();
            // The length counts the control byte and the 5 address bytes along with the payload.
            // Example: Len = 4 gives a length of 10 and an 18-byte frame.
            UserDataLen.DLStruct.LEN = (ushort)(Len + 6);
            // The DI field fills the two low bits of the length word, which the parser above
            // strips with >> 2.
            UserDataLen.DLStruct.DI = 2;//传输方向位D，该位用于客户机=0 和服务器=1 之间的通信方向标识

            // The control byte is built from the function code, with direction 0, the start flag 1
            // and both frame-count bits cleared.
            ConGB.CStruct.FUN = Func;
            ConGB.CStruct.DIR = 0;//传输方向位D。该位用于客户机=0 和服务器=1 两者之间的通信方向标识
            ConGB.CStruct.PRM = 1;//启动标志位P。该位用于帧的发起站=1和接收站=0的标识
            ConGB.CStruct.FCB = 0;//帧计数位FCB
            ConGB.CStruct.FCV = 0;//帧计数字有效位FCV
            // The last address byte carries MSAddr and a group-address flag.
            MSAddrGB.MStruct.MSA = MSAddr;
            if (IsGroup)
                MSAddrGB.MStruct.GROUP = 1;
            else
                MSAddrGB.MStruct.GROUP = 0;
            // Only the low four bits of SEQ are kept as the sequence number. TpV and CON are set
            // from the flags.
            SEQGB.SEQStruct.PSEQ = Convert.ToByte(SEQ & 0x0F);
            SEQGB.SEQStruct.TpV = 0;
            if (HaveTpv) SEQGB.SEQStruct.TpV = 1;
            SEQGB.SEQStruct.CON = 0;
            if (con) SEQGB.SEQStruct.CON = 1;

            // FIN and PIR are both set to 1.
            SEQGB.SEQStruct.FIN = SEQGB.SEQStruct.PIR = 1;

            //align for 68
            RecData[nLength++] = 0x68;
            // The length word is written twice, low byte first, between the two 0x68 start bytes.
            RecData[nLength++] = GlobalBaseFun.LOBYTE(UserDataLen.DLStruct.LData);
            RecData[nLength++] = GlobalBaseFun.HIBYTE(UserDataLen.DLStruct.LData);
            RecData[nLength++] = GlobalBaseFun.LOBYTE(UserDataLen.DLStruct.LData);
            RecData[nLength++] = GlobalBaseFun.HIBYTE(UserDataLen.DLStruct.LData);
            RecData[nLength++] = 0x68;

            //CON =1 需要终端回复
            if (Func == 15) { RecData[nLength++] = 0x4B; }
            else RecData[nLength++] = ConGB.CStruct.CByte;

            // The address goes out as A1 (2 bytes, low first), then RtuAddr (2 bytes, low first),
            // then the one-byte MSAddr field. These are offsets 7–11.
            RecData[nLength++] = GlobalBaseFun.LOBYTE(A1);
            RecData[nLength++] = GlobalBaseFun.HIBYTE(A1);
            RecData[nLength++] = GlobalBaseFun.LOBYTE(RtuAddr);
            RecData[nLength++] = GlobalBaseFun.HIBYTE(RtuAddr);
            RecData[nLength++] = MSAddrGB.MStruct.Addr;

            if (Len > 0)
            {
                for (int i = 0; i < Len; i++)
                {
                    // The payload is copied from offset 12, so pData[0] becomes the function code
                    // that ExplainData reads.
                    RecData[nLength + i] = pData[i];
                }

                // Offset 13 is the SEQ position. The SEQ byte built here replaces whatever
                // pData[1] held.
                RecData[nLength + 1] = SEQGB.SEQStruct.SByte;

                nLength += Len;
            }

            // The checksum covers the bytes from the control byte at offset 6 up to the end of the
            // payload.
            RecData[nLength] = GlobalBaseFun.CheckOut_Sum(RecData, 6, nLength - 6);
            nLength++;
            // 0x16 closes the frame, and the returned count is the number of bytes written. With
            // Len = 0 the frame is 14 bytes and no SEQ byte is written.
            RecData[nLength++] = 0x16;

            return nLength;
        }
        #endregion
    }
}
