/*
 * Integration tests for the CCacheServer front and the cache classes behind it, run against the
 * database that TestPaths.Database() prepares. They check that parameter tables are loaded and
 * kept in step with saves and deletes, and that log rows written in the same second get distinct
 * keys. They also check that real values and pier statistics are returned by data type, and that
 * CSaveDataInDB updates a matched row and inserts otherwise.
 */
using System;
using System.Data;
using System.Linq;
using Common;
using DataDealCache;
using DBAccessLogic;
using JFBottomDLL;
using Xunit;

namespace Tests
{
    public class CacheTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the database setup runs before every test.
        /// </summary>
        public CacheTests() { TestPaths.Database(); }

        /// <summary>
        /// Reads the database directly, bypassing the cache, to see what was actually stored.
        /// </summary>
        static DataTable Rows(string sql) { return DBOperate.GetTable(sql); }

        [Fact]
        public void InitLoadsParameterTables()
        {
            Assert.Contains(CCacheServer.GetObjectParaTable("Co_Para_Rtu").Rows.Cast<DataRow>(), r => r["RtuName"].ToString() == "bench");
            Assert.Equal("meter", CCacheServer.GetObjectRecordRow("Co_Para_Point", "PointID", 1)["PointName"].ToString());
            // An unknown key gives null rather than throwing.
            Assert.Null(CCacheServer.GetObjectRecordRow("Co_Para_Point", "PointID", 999));
            Assert.Equal(Convert.ToInt32(DBOperate.GetTable("select max(RtuID) from Co_Para_Rtu").Rows[0][0]), CCacheServer.GetMaxKeyID("Co_Para_Rtu", "RtuID"));
        }

        [Fact]
        public void UpdateAddsThenChangesRow()
        {
            CSaveDataInDB add = new CSaveDataInDB("Def_SinglePrice");
            add.AddIntValueInList("PriceID", 700, true);
            add.AddTextValueInList("PriceName", "peak");
            add.AddFloatValueInList("PriceValue", 1.25f);
            // The new record can be read from the cache straight after the save.
            CCacheServer.UpdateRecordInParaTable(add);
            Assert.Equal("peak", CCacheServer.GetObjectRecordRow("Def_SinglePrice", "PriceID", 700)["PriceName"].ToString());

            // This save leaves out PriceValue. The single row that still holds 1.25 shows the
            // existing row was updated, not a second one inserted.
            CSaveDataInDB change = new CSaveDataInDB("Def_SinglePrice");
            change.AddIntValueInList("PriceID", 700, true);
            change.AddTextValueInList("PriceName", "valley");
            CCacheServer.UpdateRecordInParaTable(change);
            DataTable db = Rows("select PriceName, PriceValue from Def_SinglePrice where PriceID = 700");
            Assert.Single(db.Rows);
            Assert.Equal("valley", db.Rows[0][0].ToString());
            Assert.Equal(1.25, Convert.ToDouble(db.Rows[0][1]));
            Assert.Equal("valley", CCacheServer.GetObjectRecordRow("Def_SinglePrice", "PriceID", 700)["PriceName"].ToString());
        }

        [Fact]
        public void DeleteByOneKeyAndByTwo()
        {
            DBOperate.ExeSQL(new[] { "insert into Def_SinglePrice values (701, 'x', 1)", "insert into Def_CollectSchemeDetail values (701, 1, 0, 1, 1)", "insert into Def_CollectSchemeDetail values (701, 2, 0, 1, 1)" });
            CCacheServer.DeleteRecordFromTable("Def_SinglePrice", "PriceID", 701);
            Assert.Equal(0, Rows("select * from Def_SinglePrice where PriceID = 701").Rows.Count);
            // The two-key delete removes only the row that matches both keys, so the DataType 2
            // row survives.
            CCacheServer.DeleteRecordFromTable("Def_CollectSchemeDetail", "CollectSchemeID", 701, "DataType", 1);
            Assert.Equal("2", Rows("select DataType from Def_CollectSchemeDetail where CollectSchemeID = 701").Rows.Cast<DataRow>().Single()[0].ToString());
        }

        [Fact]
        public void LogRowsInOneSecondGetDistinctKeys()
        {
            // The rows are counted first because the table may already hold some.
            int before = Rows("select * from Log_HostLog").Rows.Count;
            CCacheServer.SaveLoginLog(true, "admin");
            CCacheServer.SaveOperateLog("changed a channel");
            CCacheServer.SaveOperateLog("changed a terminal");
            CCacheServer.SaveLoginLog(false);
            // Signing out cleared the account, so this note is skipped and only four rows are
            // added.
            CCacheServer.SaveOperateLog("not logged: nobody signed in");
            DataTable log = Rows("select LogIndex, Account, Notes from Log_HostLog");
            Assert.Equal(before + 4, log.Rows.Count);
            // Rows written within one second still get distinct LogIndex values because the
            // per-second counter goes up.
            Assert.Equal(log.Rows.Count, log.Rows.Cast<DataRow>().Select(r => r[0].ToString()).Distinct().Count());
            // The sign-out row still names admin, because the account is cleared only after that
            // row is saved.
            Assert.Contains(log.Rows.Cast<DataRow>(), r => r[1].ToString() == "admin" && r[2].ToString() == "Login Out");
        }

        [Fact]
        public void LastIndustryValueOfPoint()
        {
            UnitItemData last = (UnitItemData)CCacheServer.GetLastItemData(ObjDevDefine._measurepoint, 1, EDATATYPE.REALVALUE);
            Assert.Equal("12.5", new string(last.dataValue));
            UnitItemData same = (UnitItemData)CCacheServer.GetItemData(ObjDevDefine._measurepoint, 1, EDATATYPE.REALVALUE, last.fileTime);
            Assert.Equal(last.fileTime, same.fileTime);
            // GetItemData answers only for measure points, so a terminal gets null.
            Assert.Null(CCacheServer.GetItemData(ObjDevDefine._terminal, 1, EDATATYPE.REALVALUE, last.fileTime));
        }

        [Fact]
        public void ObjectCacheCountsAndBounds()
        {
            CObjCacheData cache = new CObjCacheData(ObjDevDefine._measurepoint, 1);
            // The times are added out of order. GetNum(150, 250) counts only 200, and the bounds
            // come out as 100 and 300.
            foreach (long time in new long[] { 300, 100, 200 }) cache.AddItemData(time, time);
            Assert.Equal(1, cache.GetNum(150, 250));
            Assert.Equal(new long[] { 100, 300 }, new[] { cache.MinFileTime, cache.MaxFileTime });
            cache.RemoveAll();
            // After RemoveAll, the cache accepts new items and counts from zero.
            cache.AddItemData(400, 400L);
            Assert.Equal(1, cache.Count);
        }

        [Fact]
        public void RecordRowByTextKeyAndByNumber()
        {
            DataTable table = new DataTable();
            table.Columns.Add("LogIndex");
            table.Columns.Add("PriceID", typeof(int));
            table.Rows.Add("login-a", 7);
            CDataRecord record = new CDataRecord("Log") { RecordTable = table };
            Assert.NotNull(record.GetRecordRow(new[] { "LogIndex" }, new[] { (byte)KeyColumnType.eKeyStringType }, new[] { "login-a" }));
            // Integer key columns compare by number, so the text "07" finds the row holding 7.
            Assert.NotNull(record.GetRecordRow(new[] { "PriceID" }, new[] { (byte)KeyColumnType.eKeyIntType }, new[] { "07" }));
        }

        [Fact]
        public void LatestPierStatistics()
        {
            // The pier statistics come from the summary rows loaded by CLocalCalc.Init.
            PIERCALCITEM wind = (PIERCALCITEM)CCacheServer.GetLastItemData(ObjDevDefine._Pier, 1, EDATATYPE.CALC_DATA_PIER_WIND);
            Assert.Equal(40, wind.MaxValue_wind);
            Assert.Equal(38, wind.DiffValue_wind);
            // An unknown pier gives null, not an empty item.
            Assert.Null(CCacheServer.GetLastItemData(ObjDevDefine._Pier, 99, EDATATYPE.CALC_DATA_PIER_WIND));
        }

        [Fact]
        public void SaveWithKeyFromSelect()
        {
            DBOperate.ExeSQL("create table if not exists Co_Data_Raw209901 (PointID int, CollectTime text, Tariff int, ImportEnergy real)");
            for (int i = 0; i < 2; i++)
            {
                CSaveDataInDB save = new CSaveDataInDB("Co_Data_Raw209901");
                // Both passes use the same keys, PointID from the select and CollectTime. The
                // second pass therefore updates the row, leaving one row whose ImportEnergy is 11.
                save.AddGetKeyByExcSQL("PointID", "select PointID from Co_Para_Point where RtuID = 1 and MeterIndex = 0");
                save.AddTextValueInList("CollectTime", "2099-01-01 00:00:00", true);
                save.AddFloatValueInList("ImportEnergy", 10 + i);
                Assert.True(save.SaveValueDataInDB());
            }
            DataTable rows = Rows("select PointID, ImportEnergy from Co_Data_Raw209901");
            Assert.Single(rows.Rows);
            Assert.Equal("1", rows.Rows[0][0].ToString());
            Assert.Equal(11.0, Convert.ToDouble(rows.Rows[0][1]));

            CSaveDataInDB orphan = new CSaveDataInDB("Co_Data_Raw209901");
            // No point matches, so the key is null and the save returns false before any SQL runs.
            orphan.AddGetKeyByExcSQL("PointID", "select PointID from Co_Para_Point where RtuID = 99");
            orphan.AddFloatValueInList("ImportEnergy", 1);
            Assert.False(orphan.SaveValueDataInDB());
        }
    }
}
