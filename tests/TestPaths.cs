using System;
using System.IO;
using System.Linq;
using Common;
using DataDealCache;
using System.Threading;
using DBAccessLogic;

namespace Tests
{
    static class TestPaths
    {
        public static string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));

        public static bool WaitFor(Func<bool> done, int milliseconds)
        {
            for (int waited = 0; waited < milliseconds; waited += 100)
            {
                try { if (done()) return true; } catch (IOException) { }
                Thread.Sleep(100);
            }
            return false;
        }

        static string _database;

        /// <summary>
        /// The run's dbICM.db, made from the shipped schema with a terminal, its meter, a pier and their
        /// recent data, and the cache initialised on it (the cache loads once per process). The cache looks
        /// back over a year, so its window starts in an earlier month's and year's tables than the newest data.
        /// </summary>
        public static string Database()
        {
            if (_database == null)
            {
                _database = Path.Combine(Path.GetTempPath(), "dbICM-" + Guid.NewGuid().ToString("N") + ".db");
                DBOperate.connString = "Data Source=" + _database;
                string[] schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dbICM.sql")).Split(';');
                DBOperate.ExeSQL(schema.Where(sql => sql.Trim().Length > 0).ToArray());
                CCacheServer.nLastHours = 24 * 400;
                DateTime from = DateTime.Now.AddHours(-CCacheServer.nLastHours);
                long hourAgo = DateTime.Now.AddHours(-1).ToFileTime(), twoHoursAgo = from.AddHours(1).ToFileTime();
                string industry = "Co_Data_Industry" + from.ToString("yyyyMM"), sum = "Sum_Data_MaxMin" + from.Year;
                string industryNow = "Co_Data_Industry" + DateTime.Now.ToString("yyyyMM"), sumNow = "Sum_Data_MaxMin" + DateTime.Now.Year;
                DBOperate.ExeSQL(new[]
                {
                    "insert into Co_Para_Rtu (RtuID, RtuName, RtuAddress) values (1, 'bench', '000000000001')",
                    "insert into Co_Para_Point (PointID, PointName, RtuID, MeterIndex, MeterAddress) values (1, 'meter', 1, 0, '000000000011')",
                    "insert into Co_Para_Pier (PierID, PierName) values (1, 'pier')",
                    "create table " + industry + " (PointID int, FileTime bigint, DataValue text)",
                    "create table " + industryNow + " (PointID int, FileTime bigint, DataValue text)",
                    "insert into " + industry + " values (1, " + twoHoursAgo + ", '11.5')",
                    "insert into " + industryNow + " values (1, " + hourAgo + ", '12.5')",
                    "create table " + sum + " (ObjectID int, ObjectType int, DataType int, FileTime bigint, MaxValue int, MaxTime bigint, MinValue int, MinTime bigint, AvgValue int, DiffValue int)",
                    "create table " + sumNow + " (ObjectID int, ObjectType int, DataType int, FileTime bigint, MaxValue int, MaxTime bigint, MinValue int, MinTime bigint, AvgValue int, DiffValue int)",
                    "insert into " + sum + " values (1, " + (int)ObjDevDefine._Pier + ", " + (int)EDATATYPE.CALC_DATA_PIER_WIND + ", " + twoHoursAgo + ", 30, 0, 1, 0, 10, 29)",
                    "insert into " + sumNow + " values (1, " + (int)ObjDevDefine._Pier + ", " + (int)EDATATYPE.CALC_DATA_PIER_WIND + ", " + hourAgo + ", 40, 0, 2, 0, 20, 38)",
                });
                CCacheServer.Init();
            }
            DBOperate.connString = "Data Source=" + _database;
            return _database;
        }
    }
}
