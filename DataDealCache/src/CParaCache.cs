/*
 * Caches a fixed set of parameter tables in memory, one CDataRecord per table, all loaded from the
 * database by Init, which must run before any lookup. Tables are found by a case-insensitive
 * linear search on their names, with the first match winning. Updates go to the database through
 * the save item first and then to the cached row. Deletes run a SQL delete and then remove
 * matching cached rows, but only for tables that are cached. Close clears every record and empties
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using JFBottomDLL;

namespace DataDealCache
{
    /// <summary>
    /// 参数缓冲类
    /// </summary>
    class CParaCache
    {
        List<CDataRecord> _tableCacheList = new List<CDataRecord>();
        public CParaCache()
        {
            
        }

        /// <summary>
        /// 内存初始化
        /// </summary>
        public void Init()
        {
            string szQuery = "";
            CDataRecord dataRecord = new CDataRecord("Def_Channel");
            szQuery = "select ChannelID, Descript ,ChannelType ,Status,PortType ,Port, CSBit , BaudRate ,dataBit ,StopBit,IP ,InitString, Code,AppType,MeterNo  from Def_Channel ";
            // Each table follows the same steps: name the record, register its key, load the rows,
            // add it to the list. If the query returns null the record has no table, so its
            // lookups return null and its row count is 0.
            dataRecord.AddKeyColumn("ChannelID", (int)KeyColumnType.eKeyIntType);
            dataRecord.RecordTable = CCacheServer.GetSQLTable(szQuery);
            _tableCacheList.Add(dataRecord);

			//1 RTU参数表
            CDataRecord dr_CO_PARA_RTU = new CDataRecord("Co_Para_Rtu");
			// Rows are ordered by RtuID in the query, though key lookups scan every row regardless
			// of order.
			szQuery = "select RtuID, RtuName, RtuAddress, HighPwd, ProtocalID,ReadschemeID,Channel1,RtuStatus,RtuType,Devtype,CreateTime from Co_Para_Rtu order by RtuID";
            dr_CO_PARA_RTU.AddKeyColumn("RtuID", (int)KeyColumnType.eKeyIntType);
            dr_CO_PARA_RTU.RecordTable = CCacheServer.GetSQLTable(szQuery);//rtuDt 缓冲这个表
            _tableCacheList.Add(dr_CO_PARA_RTU);

			//2 测点参数表
            CDataRecord dr_CO_PARA_POINT = new CDataRecord("Co_Para_Point");
            szQuery = "select PointID , PointName, Status , RtuID , MeterIndex ,ObjectType,ObjectID,Rate,MeterAddress,AppType  from Co_Para_Point order by PointID ";
            dr_CO_PARA_POINT.AddKeyColumn("PointID", (int)KeyColumnType.eKeyIntType);
            dr_CO_PARA_POINT.RecordTable = CCacheServer.GetSQLTable(szQuery);
            _tableCacheList.Add(dr_CO_PARA_POINT);

			//3 监测桥梁参数表
            CDataRecord dr_CO_PARA_PIER = new CDataRecord("Co_Para_Pier");
            szQuery = "select PierID,PierName,PierAddress from Co_Para_Pier";
            dr_CO_PARA_PIER.AddKeyColumn("PierID", (int)KeyColumnType.eKeyIntType);
            dr_CO_PARA_PIER.RecordTable = CCacheServer.GetSQLTable(szQuery);
            _tableCacheList.Add(dr_CO_PARA_PIER);

			//4 对象参数表 dr_CO_PARA_OBJECT
            CDataRecord dr_CO_PARA_OBJECT = new CDataRecord("Co_Para_Object");
            szQuery = "select ObjectID,ObjectType,ObjectName,ParentID,Address,Notes from Co_Para_Object order by ObjectType,ObjectID ";
            // Two integer keys are registered here, so GetMaxKeyID on this table always returns 0,
            // as it does for Def_CollectSchemeDetail below.
            dr_CO_PARA_OBJECT.AddKeyIntCol(new string[] { "ObjectID", "ObjectType" });
            dr_CO_PARA_OBJECT.RecordTable = CCacheServer.GetSQLTable(szQuery);//设备信息
            _tableCacheList.Add(dr_CO_PARA_OBJECT);
				
			//5 设备类型表 Def_EC_DeviceType
			CDataRecord dr_Def_EC_DeviceType = new CDataRecord("Def_EC_DeviceType");
			szQuery = "select DeviceID,Name,DevType,LineKind,MeterHZ,YGCS,WGCS,Voltage,Current,MaxCurrent,TreatyID,BaudRate,CheckType from Def_EC_DeviceType ";
			dr_Def_EC_DeviceType.AddKeyColumn("DeviceID", (int)KeyColumnType.eKeyIntType); //设备类型定义
			dr_Def_EC_DeviceType.RecordTable = CCacheServer.GetSQLTable(szQuery);//设备信息
			_tableCacheList.Add(dr_Def_EC_DeviceType);

			//6 数据采集调度表
            CDataRecord dr_Def_CollectScheme = new CDataRecord("Def_CollectScheme");
            szQuery = "select CollectSchemeID,Descript,CreateTime,BaseTime from Def_CollectScheme";
            dr_Def_CollectScheme.AddKeyColumn("CollectSchemeID", (int)KeyColumnType.eKeyIntType);
            dr_Def_CollectScheme.RecordTable = CCacheServer.GetSQLTable(szQuery);
            _tableCacheList.Add(dr_Def_CollectScheme);

			//7 数据采集调度子表
            CDataRecord dr_Def_CollectSchemeDetail = new CDataRecord("Def_CollectSchemeDetail");
            szQuery = "select CollectSchemeID,DataType,CycleType,CycleSpan,MaxCycleNum from Def_CollectSchemeDetail";
            dr_Def_CollectSchemeDetail.AddKeyIntCol(new string[] { "CollectSchemeID", "DataType" });
            dr_Def_CollectSchemeDetail.RecordTable = CCacheServer.GetSQLTable(szQuery);
            _tableCacheList.Add(dr_Def_CollectSchemeDetail);


            CDataRecord dr_Def_SinglePrice = new CDataRecord("Def_SinglePrice");
            szQuery = "select PriceID,PriceName, PriceValue from Def_SinglePrice order by PriceID";
            dr_Def_SinglePrice.AddKeyColumn("PriceID", (int)KeyColumnType.eKeyIntType);
            dr_Def_SinglePrice.RecordTable = CCacheServer.GetSQLTable(szQuery);
            _tableCacheList.Add(dr_Def_SinglePrice);

            CDataRecord dr_Para_Pre_Meter = new CDataRecord("Para_Pre_Meter");
            szQuery = "select MeterID,OwnerID, MeterTag,MeterNo,MeterType from Para_Pre_Meter order by MeterID";
            dr_Para_Pre_Meter.AddKeyColumn("MeterID", (int)KeyColumnType.eKeyIntType);
            dr_Para_Pre_Meter.RecordTable = CCacheServer.GetSQLTable(szQuery);
            _tableCacheList.Add(dr_Para_Pre_Meter);

            CDataRecord dr_Para_Pre_Customer = new CDataRecord("Para_Pre_Customer");
            szQuery = "select PCID,CustomerNo,Descript,Owner,LinkMan,LinkPhone,Address,Status,PriceID,PriceType,TokenPWD,SGCCode,PEACode,Collection,PEANo from Para_pre_Customer order by PCID";
            dr_Para_Pre_Customer.AddKeyColumn("PCID", (int)KeyColumnType.eKeyIntType);
            dr_Para_Pre_Customer.RecordTable = CCacheServer.GetSQLTable(szQuery);
            _tableCacheList.Add(dr_Para_Pre_Customer);

			//权限账户表
			CDataRecord dr_Role_Account = new CDataRecord("Role_Account");
			szQuery = "select nIndex,AccountID,UserName,Password,UserType,Type from Role_Account";
			dr_Role_Account.AddKeyColumn("nIndex", (int)KeyColumnType.eKeyIntType);
			dr_Role_Account.RecordTable = CCacheServer.GetSQLTable(szQuery);
			_tableCacheList.Add(dr_Role_Account);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // Clearing each record first releases its rows and keys before the list is emptied;
            // after Close, every lookup by name returns null until Init runs again.
            for(int i =0;i <_tableCacheList.Count;i++)
            {
                _tableCacheList[i].Clear();
            }
            _tableCacheList.Clear();
        }

        /// <summary>
        /// 获取某个表中某个关键字字段的最大数值，该表必须是缓冲的表
        /// </summary>
        /// <param name="TableName">表名如：Co_Para_Rtu</param>
        /// <param name="KeyColName">表缓冲时设定的关键字段名称，如(CO_PARA_RTU.RTUID)</param>
        public int GetMaxKeyID(string TableName, string KeyColName)
        {
            // The result uses the key registered at Init for that table, not the name passed in.
            // It is 0 for an uncached table, a table with more than one key, an empty table, or a
            // record with no table loaded.
            CDataRecord drCache = GetParaDataTable(TableName);
            if (drCache == null)
                return 0;
            return drCache.GetMaxKeyID();
        }

        /// <summary>
        /// 获取表中某了特定关键字的一行记录
        /// </summary>
        /// <param name="TableName">表名如：Co_Para_Rtu</param>
        /// <param name="KeyColName">表缓冲时设定的关键字段名称，如(CO_PARA_RTU.RTUID)</param>
        /// <param name="nKeyID">关键字键值</param>
        public DataRow GetTableRecordRow(string TableName, string KeyColName, int nKeyID)
        {
            CDataRecord drCache = GetParaDataTable(TableName);
            if (drCache == null)
                return null;
            // Compares the key column as an integer; returns null when the table is not cached or
            // no row matches.
            return drCache.GetRecordRow(KeyColName, nKeyID);
        }

        /// <summary>
        /// 获取缓冲的数据表 
        /// </summary>
        /// <param name="TableName">缓冲表名</param>
        public DataTable GetDataRecordTable(string TableName)
        {
            DataTable table = null;
            // Returns the record's DataTable object itself, not a copy.
            for (int i = 0; i < _tableCacheList.Count; i++)
            {
                // ToLower on both sides makes the match ignore case, e.g. "co_para_rtu" finds the
                // record named Co_Para_Rtu.
                if (_tableCacheList[i].TableName.ToLower() == TableName.ToLower())
                {
                    table = _tableCacheList[i].RecordTable;
                    break;
                }
            }
            return table;
        }


        /// <summary>
        /// Returns the wrapper rather than the DataTable, giving callers its keyed lookups and
        /// locked updates.
        /// </summary>
        public CDataRecord GetParaDataTable(string TableName)
        {
            CDataRecord table = null;
            for (int i = 0; i < _tableCacheList.Count; i++)
            {
                if (_tableCacheList[i].TableName.ToLower() == TableName.ToLower())
                {
                    table = _tableCacheList[i];
                    break;
                }
            }
            return table;
        }

        /// <summary>
        /// 修改表里的数据，数据服务器和二维表都修改
        /// </summary>
        /// <param name="saveItem">修改的记录，同一张表</param>
        public void UpdateTablePara(CSaveDataInDB saveItem)
        {
            // The table name comes from the save item, so the cache entry updated is the one whose
            // name matches it.
            string tableName = saveItem.TableName;
            // The database is written before the cache, so if the cached update returns early the
            // two differ until the table is reloaded.
            saveItem.SaveValueDataInDB();
           
            CDataRecord drRecord = GetParaDataTable(tableName);
            //修改缓冲中的数据
            if (drRecord != null)
                drRecord.UpdateRecordRow(saveItem);
            else
            {
                // With no cached record of that name, LoadDataRecord runs; it only refreshes
                // entries that are both in its name list and already in the cache list.
                LoadDataRecord(tableName);
            }
        }

        /// <summary>
        ///  从数据库重新载入缓冲表
        /// </summary>
        /// <param name="szTableName">表名</param>
        private void LoadDataRecord(string szTableName)
        {
            string szQuery = "";
            // Names are matched lower-cased against six known tables; any other name returns
            // without touching the cache.
            szTableName = szTableName.ToLower();
            if (szTableName == "def_channel")
            {
                szQuery = "select ChannelID, Descript ,ChannelType ,Status,PortType ,Port, CSBit , BaudRate ,dataBit ,StopBit,IP ,InitString  from Def_Channel order by  ChannelID";
            }
            else if (szTableName == "co_para_rtu")
            {
                szQuery = "select RtuID, RtuName, RtuAddress, HighPwd, ProtocalID,ReadschemeID,Channel1,RtuStatus,RtuType,Devtype from Co_Para_Rtu order by RtuID";
            }
            else if (szTableName == "co_para_point")
            {
                // The columns selected here differ from Init's for this table, so after a reload
                // the cached table carries this column set; the same holds for Def_Channel and
                // Co_Para_Rtu.
                szQuery = "select PointID , PointName, Status , RtuID , MeterIndex ,CustomerID,CT,PT,MeterAddress  from Co_Para_Point order by PointID ";
            }
            else if (szTableName == "para_customer")
            {
                szQuery = "select CustomerID, Descript, CustomerNo , ReadMeterNo , Code ,LinkMan,Phone,Address,CreateTime,Notes,PriceID,PriceType  from Para_Customer order by CustomerID ";
            }
            else if (szTableName == "def_collectscheme")
            {
                szQuery = "select CollectSchemeID,Descript,CreateTime,BaseTime from Def_CollectScheme order by CollectSchemeID";
            }
            else if (szTableName == "def_collectschemedetail")
            {
                szQuery = "select CollectSchemeID,DataType,CycleType,CycleSpan,MaxCycleNum from Def_CollectSchemeDetail order by CollectSchemeID,DataType";
            }
            else
            {
                return;
            }
            for (int i = 0; i < _tableCacheList.Count; i++)
            {
                if (_tableCacheList[i].TableName.ToLower() == szTableName)
                {
                    // Only the DataTable is replaced; the record's name and registered keys stay
                    // as Init set them.
                    _tableCacheList[i].RecordTable = CCacheServer.GetSQLTable(szQuery);
                    break;
                }
            }
        }

        /// <summary>
        /// 删除某一条记录，缓冲表和服务器都经历
        /// </summary>
        /// <param name="TableName">表名称</param>
        /// <param name="KeyColName">键列名称</param>
        /// <param name="nKeyID">键值 nKeyID</param>
        public void DeleteRecordFromParaTable(string TableName, string KeyColName, int nKeyID )
        {
            string szSQL = "";

            CDataRecord drPara = GetParaDataTable(TableName);
            // When the table is not cached, nothing is deleted in the database or the cache;
            // otherwise the database delete runs first and every cached row with that key is
            // removed.
            if (drPara != null)//更新缓冲中的数据
            {
                // The statement joins the table name, key column and key value, e.g. Co_Para_Rtu,
                // RtuID and 7 give: delete from Co_Para_Rtu where RtuID = 7.
                szSQL = "delete from " + TableName + " where " + KeyColName + " = " + nKeyID.ToString();
                CCacheServer.ExcuteSQL(szSQL);
                drPara.DeleteRecordRow(KeyColName, nKeyID);
            }
        }

        /// <summary>
        /// 删除某一条记录，缓冲表和服务器都经历
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="KeyColName1">键名1</param>
        /// <param name="nKey1">键值1</param>
        /// <param name="KeyColName2">键名2</param>
        /// <param name="nKey2">键值2</param>
        public void DeleteRecordFromParaTable(string TableName, string KeyColName1, int nKey1, string KeyColName2, int nKey2)
        {
            string szSQL = "";

            CDataRecord drPara = GetParaDataTable(TableName);
            if (drPara != null)//更新缓冲中的数据
            {
                // Both key conditions are joined with and, so only rows matching both keys are
                // deleted, here and in the cache.
                szSQL = "delete from " + TableName + " where " + KeyColName1 + " = " + nKey1.ToString()
                + " and " + KeyColName2 + " = " + nKey2.ToString();
                CCacheServer.ExcuteSQL(szSQL);
                drPara.DeleteRecordRow(KeyColName1, nKey1, KeyColName2, nKey2);
            }
        }
     }
}
