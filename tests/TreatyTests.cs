using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common;
using DBAccessLogic;
using TreatyDeal;
using Xunit;

namespace Tests
{
    public class TreatyTests
    {
        /// <summary>A terminal's 376.1 reply: AFN, DA of point 1, DT and data units, framed with length, checksum and end.</summary>
        static byte[] Reply(byte afn, params byte[][] units)
        {
            List<byte> user = new List<byte> { 0x88, 0x34, 0x12, 0x56, 0x00, 0x02, afn, 0x60 };
            foreach (byte[] unit in units) user.AddRange(unit);
            ushort l = (ushort)(user.Count << 2 | 2);
            List<byte> frame = new List<byte> { 0x68, (byte)l, (byte)(l >> 8), (byte)l, (byte)(l >> 8), 0x68 };
            frame.AddRange(user);
            frame.Add(GlobalBaseFun.CheckSum(user.ToArray()));
            frame.Add(0x16);
            return frame.ToArray();
        }

        static byte[] Unit(byte dt1, byte dt2, params byte[] data)
        {
            return new byte[] { 0x01, 0x01, dt1, dt2 }.Concat(data).ToArray();
        }

        static string RawTable(DateTime t)
        {
            string table = "Co_Data_Raw" + t.ToString("yyyyMM");
            DBOperate.ExeSQL("create table if not exists " + table + " (PointID int, CollectTime text, Tariff int, ImportEnergy real, ImportVarEnergy real, ExportEnergy real, ExportVarEnergy real)");
            DBOperate.ExeSQL("delete from " + table);
            return table;
        }

        static void Explain(byte[] frame)
        {
            TreatyGW2009 treaty = new TreatyGW2009();
            treaty.saveDataEvent += item => item.SaveValueDataInDB();
            int readContinue = 0, meterIndex = 0;
            DateTime next = DateTime.Now;
            treaty.ExplainData(1, frame, frame.Length, ref readContinue, ref next, ref meterIndex);
        }

        static void AssertFrame(byte[] frame, int len, byte afn, byte[] units)
        {
            int userLen = 8 + units.Length;
            Assert.Equal(userLen + 8, len);
            Assert.Equal(new byte[] { 0x68, (byte)(userLen << 2 | 2), 0, (byte)(userLen << 2 | 2), 0, 0x68, 0x4B, 0x34, 0x12, 0x56, 0x00 }, frame.Take(11));
            Assert.Equal(afn, frame[12]);
            Assert.Equal(0x60, frame[13] & 0x60);
            Assert.Equal(units, frame.Skip(14).Take(units.Length));
            Assert.Equal(GlobalBaseFun.CheckSum(frame, 6, userLen), frame[len - 2]);
            Assert.Equal(0x16, frame[len - 1]);
        }

        [Fact]
        public void RequestFrames()
        {
            TreatyGW2009 treaty = new TreatyGW2009();
            byte pfc = 0;
            byte[] frame = new byte[512];
            int address = 0x12340056;
            AssertFrame(frame, treaty.MakeFrameCallCurrentData(address, 1, 0, ref pfc, ref frame), 0x0C,
                new byte[] { 1, 1, 0x01, 0x04, 1, 1, 0x02, 0x04 });
            // point 17: DA1 bit 0, DA2 group 3
            AssertFrame(frame, treaty.MakeFrameCallCurrentData(address, 17, 0, ref pfc, ref frame), 0x0C,
                new byte[] { 1, 3, 0x01, 0x04, 1, 3, 0x02, 0x04 });
            AssertFrame(frame, treaty.MakeFrameCallHourFreezeData(address, 1, 0, ref pfc, ref frame), 0x0C,
                new byte[] { 1, 1, 0x10, 0x0D, 1, 1, 0x20, 0x0D, 1, 1, 0x40, 0x0D, 1, 1, 0x80, 0x0D });
            Assert.Equal(64, GWFKBase.GetPnFromData(GWFKBase.GetDataFromPn(64)));
            DateTime day = new DateTime(2026, 11, 5);
            AssertFrame(frame, treaty.MakeFrameCallDayFreezeData(address, 1, day, 0, ref pfc, ref frame), 0x0D,
                new byte[] { 1, 1, 0x01, 0x00, 0x05, 0x11, 0x26, 1, 1, 0x02, 0x00, 0x05, 0x11, 0x26 });
            AssertFrame(frame, treaty.MakeFrameCallMonthFreezeData(address, 1, day, 0, ref pfc, ref frame), 0x0D,
                new byte[] { 1, 1, 0x01, 0x02, 0x11, 0x26, 1, 1, 0x02, 0x02, 0x11, 0x26 });
            Assert.Equal(5, pfc);

            byte[] chain = new byte[64];
            int len = new TreatyLowVol().MakeFrame_ChainPack("12345678", new byte[] { 0xA1, 0xA2, 0xA3 }, 3, ref chain, 0x01);
            Assert.Equal(16, len);
            Assert.Equal(new byte[] { 0x68, GlobalBaseFun.GetByteFromString("12"), GlobalBaseFun.GetByteFromString("34"), GlobalBaseFun.GetByteFromString("78"), GlobalBaseFun.GetByteFromString("56"), 0x4D, 0x00, 0x68, 0x01, 3, 0, 0xA1, 0xA2, 0xA3 }, chain.Take(14));
            Assert.Equal(GlobalBaseFun.CheckOut_Sum(chain, 0, 14), chain[14]);
            Assert.Equal(0x16, chain[15]);
        }

        [Fact]
        public void HourFreezeReplySavesValidPoints()
        {
            TestPaths.Database();
            string table = RawTable(DateTime.Today);
            // hour 00, density 1 (four points, 15 minutes apart); the third point is invalid (0xEE)
            Explain(Reply(0x0C, Unit(0x10, 0x0D, 0x00, 0x01,
                0x00, 0x01, 0x00, 0x00, 0x50, 0x01, 0x00, 0x00, 0xEE, 0xEE, 0xEE, 0xEE, 0x25, 0x02, 0x00, 0x00)));
            DataTable rows = DBOperate.GetTable("select CollectTime, ImportEnergy from " + table + " where PointID = 1 order by CollectTime");
            string day = DateTime.Today.ToString("yyyy-MM-dd ");
            Assert.Equal(new[] { day + "00:15:00", day + "00:30:00", day + "01:00:00" }, rows.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            Assert.Equal(new[] { 1.0, 1.5, 2.25 }, rows.Rows.Cast<DataRow>().Select(r => Math.Round(Convert.ToDouble(r[1]), 2)));
        }

        [Fact]
        public void DayFreezeReplySavesTariffRows()
        {
            TestPaths.Database();
            string table = RawTable(new DateTime(2026, 11, 1));
            byte[] unit = new byte[] { 0x05, 0x11, 0x26, 0x00, 0x00, 0x05, 0x11, 0x26, 0x01 }     // 5 Nov 2026, read at 00:00, M = 1
                .Concat(new byte[] { 0x00, 0x50, 0x34, 0x12, 0x00, 0x00, 0x00, 0x10, 0x00, 0x00 })   // forward active: 1234.5000, 10.0000
                .Concat(new byte[] { 0x25, 0x01, 0x00, 0x00, 0xEE, 0xEE, 0xEE, 0xEE })               // forward reactive: 1.25, invalid
                .Concat(Enumerable.Repeat((byte)0, 16)).ToArray();                                   // quadrant 1 and 4 reactive
            Explain(Reply(0x0D, Unit(0x01, 0x00, unit)));
            DataTable rows = DBOperate.GetTable("select Tariff, ImportEnergy, ImportVarEnergy, CollectTime from " + table + " order by Tariff");
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal("2026-11-05 00:00:00", rows.Rows[0][3].ToString());
            Assert.Equal(1234.5, Convert.ToDouble(rows.Rows[0][1]), 1);
            Assert.Equal(1.25, Convert.ToDouble(rows.Rows[0][2]), 2);
            Assert.Equal(10.0, Convert.ToDouble(rows.Rows[1][1]), 1);
            Assert.Equal(DBNull.Value, rows.Rows[1][2]);
        }

        [Fact]
        public void RealTimeEnergyReplyForPoints1And17()
        {
            TestPaths.Database();
            JFBottomDLL.CSaveDataInDB meter17 = new JFBottomDLL.CSaveDataInDB("Co_Para_Point");
            meter17.AddIntValueInList("PointID", 17, true);
            meter17.AddIntValueInList("RtuID", 1);
            meter17.AddIntValueInList("MeterIndex", 16);
            DataDealCache.CCacheServer.UpdateRecordInParaTable(meter17);
            string table = RawTable(new DateTime(2026, 11, 1));
            // F33: read at 10:30 on 5 Nov 2026, M = 0, forward active XX34.5000, forward reactive 1.25, quadrant 1 and 4 reactive
            Func<byte, byte[]> f33 = active => new byte[] { 0x30, 0x10, 0x05, 0x11, 0x26, 0x00, 0x00, 0x50, 0x34, active, 0x00, 0x25, 0x01, 0x00, 0x00 }
                .Concat(new byte[8]).ToArray();
            byte[] point17 = Unit(0x01, 0x04, f33(0x45));
            point17[1] = 0x03;
            try { Explain(Reply(0x0C, Unit(0x01, 0x04, f33(0x12)), point17)); }
            finally { DataDealCache.CCacheServer.DeleteRecordFromTable("Co_Para_Point", "PointID", 17); }   // the meter list test counts terminal 1's meters
            DataTable rows = DBOperate.GetTable("select PointID, CollectTime, Tariff, ImportEnergy, ImportVarEnergy from " + table + " order by PointID");
            Assert.Equal(new[] { "1 2026-11-05 10:30:00 0 1234.5 1.25", "17 2026-11-05 10:30:00 0 4534.5 1.25" },
                rows.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(v => v is double ? Math.Round((double)v, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) : v.ToString()))));
        }

        [Fact]
        public void UnknownIdentifierOrShortUnitStopsTheParse()
        {
            TestPaths.Database();
            string table = RawTable(DateTime.Today);
            byte[] hour = Unit(0x10, 0x0D, 0x00, 0x03, 0x00, 0x01, 0x00, 0x00);
            Explain(Reply(0x0C, Unit(0x01, 0x19, 0x00), hour));
            Explain(Reply(0x0C, hour.Take(hour.Length - 1).ToArray()));
            Assert.Empty(DBOperate.GetTable("select * from " + table).Rows);

            List<CDataItem> items = new List<CDataItem>();
            int len = 0;
            byte[] frame = Reply(0x0C, hour);
            Assert.True(GWFKBase.GetDIValue(0xD10, frame, 18, ref items, ref len, 0));
            Assert.Equal(6, len);
            Assert.Equal(new[] { 2, 4 }, items.Select(i => i.m_ByteNum));
            Assert.False(GWFKBase.GetDIValue(0x1901, frame, 18, ref items, ref len, 0));
        }
    }
}
