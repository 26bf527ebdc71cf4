/*
 * Static front end that owns one parameter cache, one data cache and one calculation server, and
 * passes caller requests to them. Login, logout and operation events become rows of the
 * Log_HostLog table, keyed by the current second plus a sequence number that both log methods
 * share through static fields. Parameter-table reads and edits go to the parameter cache, and raw
 * SQL goes to JFBaseDLL. Value lookups send real-time values to the data cache and derived or
 * statistical kinds to the calculation server. Init starts the three instances and Close shuts
 * them down, each in the same order.
 */
using System;
using System.Data;
using Common;
using JFBottomDLL;
using System.Data.OleDb;

namespace DataDealCache
{
    public class CCacheServer
    {
        #region 静态数据区---------------------------------------

        /// <summary>
        /// Created once when the class is first used and shared by every caller; Init and Close act
        /// on these same instances.
        /// </summary>
        private static CParaCache _ParaCache = new CParaCache();
        private static CDataCache _DataCache = new CDataCache();
        private static CLocalCalc _CalcServer = new CLocalCalc();

        public static int nLastHours = 24;          //每次读取小时数

        /// <summary>
        /// Account from the last login: operation logs are dropped while this is empty, and logout
        /// clears it only after its own row is written.
        /// </summary>
        private static string _CurrentAccount = "";
        private static DateTime _lastLogTime = DateTime.Now;
        /// <summary>
        /// Paired with _lastLogTime so two rows written in the same second still get distinct keys:
        /// the first gets sequence 1, the next 2, and so on.
        /// </summary>
        private static int _lastLogIndex = 1;       //每秒钟写入的日志序号-自动累加

        #endregion

        #region 日志处理

        //1.保存登录登出记录
        public static void SaveLoginLog(bool bLogin,string strAccount = "")
        {
            string strNotes = "";
            if (bLogin)
            {
                _CurrentAccount = strAccount;
                strNotes = "Login In";
            }
            else
            {
                strNotes = "Login Out";
            }

            DateTime now = DateTime.Now;
            string strLogIndex = "";
            // Both sides are whole seconds since the DateTime epoch, so any change of second
            // restarts the sequence even if only milliseconds passed.
            if (now.Ticks / TimeSpan.TicksPerSecond != _lastLogTime.Ticks / TimeSpan.TicksPerSecond)
            {
                _lastLogIndex = 1;
            }
            else
            {
                _lastLogIndex++;
            }
            _lastLogTime = now;
            // Key is yyyyMMddHHmmss followed by a four-digit sequence, e.g. the third row in one
            // second ends in 0003. D4 is a minimum width, so a 10000th row in one second would
            // make a longer key.
            strLogIndex = string.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}{6:D4}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, _lastLogIndex);

            CSaveDataInDB saveItem = new CSaveDataInDB("Log_HostLog");
            saveItem.AddTextValueInList("LogIndex", strLogIndex, true);

            // DealTime takes the readable time "yyyy-MM-dd HH:mm:ss".
            saveItem.AddTextValueInList("DealTime", string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second), false);
            // On logout this still holds the account being logged out, because it is cleared only
            // after the save below.
            saveItem.AddTextValueInList("Account", _CurrentAccount, false);
            saveItem.AddTextValueInList("Notes", strNotes, false);
            saveItem.SaveValueDataInDB();

            if (!bLogin)                    //退出的要把成功登录的账号更改一下
            {
                _CurrentAccount = "";
            }
        }

        //处理日志-硬盘日志作为数据库记录
        public static void SaveOperateLog(string strNotes)
        {
            // Writes nothing when no account is logged in or the note is empty, so anonymous
            // operations leave no record.
            if (_CurrentAccount.Length < 1 || strNotes.Length < 1)
                return;

            DateTime now = DateTime.Now;
            string strLogIndex = "";

            // Uses the same counter as SaveLoginLog, so login and operation rows in one second
            // never share a key.
            if (now.Ticks / TimeSpan.TicksPerSecond != _lastLogTime.Ticks / TimeSpan.TicksPerSecond)
            {
                _lastLogIndex = 1;
            }
            else
            {
                _lastLogIndex++;
            }
            _lastLogTime = now;
            strLogIndex = string.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}{6:D4}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, _lastLogIndex);

            CSaveDataInDB saveItem = new CSaveDataInDB("Log_HostLog");
            saveItem.AddTextValueInList("LogIndex", strLogIndex, true);

            saveItem.AddTextValueInList("DealTime", string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second), false);
            saveItem.AddTextValueInList("Account", _CurrentAccount, false);
            saveItem.AddTextValueInList("Notes", strNotes, false);

            saveItem.SaveValueDataInDB();
        }

        #endregion

        #region 对象参数处理

        //获取参数表数据
        public static DataTable GetObjectParaTable(string TableName)
        {
            // Each parameter method below passes its arguments to _ParaCache unchanged and returns
            // its result.
            return _ParaCache.GetDataRecordTable(TableName);
        }

        //获取最大关键字值
        public static int GetMaxKeyID(string TableName, string KeyColName)
        {
            return _ParaCache.GetMaxKeyID(TableName, KeyColName);
        }

        //读取对象记录
        public static DataRow GetObjectRecordRow(string TableName, string KeyColName, int nKeyID)
        {
            return _ParaCache.GetTableRecordRow(TableName, KeyColName, nKeyID);
        }

        //删除表中的一个记录
        public static void DeleteRecordFromTable(string TableName, string KeyColName, int nKey)
        {
            _ParaCache.DeleteRecordFromParaTable(TableName, KeyColName, nKey);
        }

        //删除表中的一个记录
        public static void DeleteRecordFromTable(string TableName, string KeyColName1, int nKey1, string KeyColName2, int nKey2)
        {
            _ParaCache.DeleteRecordFromParaTable(TableName, KeyColName1, nKey1, KeyColName2, nKey2);
        }

        //更新对象记录
        public static void UpdateRecordInParaTable(CSaveDataInDB saveItem)
        {
            _ParaCache.UpdateTablePara(saveItem);
        }

        #endregion

        #region DLL中接口函数-主要是为了WEB服务等的使用---------------

        /// <summary>
        /// Thin pass-throughs to JFBaseDLL, so outside callers need no direct reference to it.
        /// </summary>
        public static bool ExcuteSQL(string strSQL)
        {
            return JFBaseDLL.ExcuteSQL(strSQL);
        }

        public static bool ExcuteSQL(string[] strSQL)
        {
            return JFBaseDLL.ExcuteSQL(strSQL);
        }

        public static DataTable GetSQLTable(string strSQL)
        {
            return JFBaseDLL.GetSQLTable(strSQL);
        }

        #endregion

        //获取最后一个数据-指定历史时间
        public static object GetLastItemData(ObjDevDefine devType, int nObjID, EDATATYPE DataType)
        {
            // Starts as a plain object, not null, so a DataType outside both case groups returns
            // an empty object instead of null.
            object obj = new object();
            long lFileTime = 0;

            switch ( DataType )
            {
                case EDATATYPE.REALVALUE:       //实时数据直接从这里取
                    // The data cache fills both the timestamp and the value by ref; only the value
                    // is returned and lFileTime is dropped.
                    _DataCache.FetchLastItemData(devType, nObjID, DataType, ref lFileTime, ref obj);
                    break;
                case EDATATYPE.HISVALUE:
                case EDATATYPE.SUMVALUE:
                case EDATATYPE.MAXVALUE:
                case EDATATYPE.MINVALUE:
                case EDATATYPE.AVGVALUE:
                case EDATATYPE.MAXTIME:
                case EDATATYPE.MINTIME:
                case EDATATYPE.VALIDRATE:
                case EDATATYPE.INTERVAL:
                case EDATATYPE.COM_ALARM:               //复合报警判断
                case EDATATYPE.CALC_DATA_PIER_WIND:     //码头统计数据
                case EDATATYPE.CALC_DATA_PIER_FLOW:
                case EDATATYPE.CALC_DATA_PIER_LEVEL:
                    // Historical, statistical, alarm and pier calculation kinds all come from the
                    // calculation server.
                    obj = _CalcServer.FetchLastItemData(devType, nObjID, DataType);
                    break;
            }
            return obj;
        }

        //获取指定历史时间-废弃不用
        public static object GetItemData(ObjDevDefine devType, int nObjID, EDATATYPE nDataType, long lFileTime)
        {
            // Stays null for any device type other than a measure point, since the else branch
            // does nothing.
            object obj = null;
            if (devType == ObjDevDefine._measurepoint)        //如果是点，则需要按参数判断进行处理
            {
                if (nDataType == EDATATYPE.REALVALUE) //实时数据直接从这里取
                {
                    obj = _DataCache.FetchItemData(devType, nObjID, nDataType, lFileTime);
                }
                else
                {
                    obj = _CalcServer.FetchItemData(devType, nObjID, nDataType, lFileTime);
                }
            }
            else
            {
            }
            return obj;
        }

        //初始化各个实例数据-在CommProcess中被函数接口被调用
        public static void Init()
        {
            // Parameter cache first, then data cache, then calculation server; Close below keeps
            // the same order.
            _ParaCache.Init();
            _DataCache.Init();
            _CalcServer.Init();
        }

        //删除各个实例
        public static void Close()
        {
            _ParaCache.Close();
            _DataCache.Close();
            _CalcServer.Close();
        }
    }

    /// <summary>
    /// Pairs a column name with a one-byte column type code.
    /// </summary>
    public struct KeyItem
    {
        public string ColName;
        public byte ColType;
    }
}
