/*
 * Keeps one database table in memory as a DataTable and answers lookups, inserts, updates and
 * deletes on it, matching rows by key columns with linear scans. Key columns are registered
 * through the Add... methods, but only GetMaxKeyID reads that list; row lookups take their key
 * names, types and values from the caller. Writes and lookups lock on a static object, so every
 * CDataRecord instance shares one lock, while reads of RecordTable and RecordNum take none. Until
 * a table is assigned through RecordTable, lookups return null and RecordNum is 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JFBottomDLL;

namespace DataDealCache
{
    /// <summary>
    /// 数据表记录类,将指定的表中的数据缓冲到内存，并对应每一条记录表中的一行数据
    /// </summary>
    public class CDataRecord
    {
        public CDataRecord(string TableName)
        {
            _TableName = TableName;
        }

        //表名
        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        /// <summary>
        /// 设置和获取缓冲的表
        /// </summary>
        public DataTable RecordTable
        {
            get { return _DataRecord; }
            set
            {
                // Replacing the table does not touch the key list, so keys registered earlier
                // still apply to the new table.
                lock (thisLock)
                {
                    _DataRecord = value;
                }
            }
        }
        //缓冲表的记录行数
        public int RecordNum
        {
            get 
            {
                if (_DataRecord == null) return 0;
                return _DataRecord.Rows.Count;
            }
        }

        /// <summary>
        /// 将一个文本和一个数字的关键字加入数据表中，是对应两列数据的缓冲
        /// </summary>
        /// <param name="strColID">文本关键字对应的列名</param>
        /// <param name="strColDate">数字关键字对应的列名</param>
        public void AddKeyColUnionTime(string strColID,string strColDate)
        {
            // Both columns are stored with ColType 0, the same value AddKeyIntCol uses.
            KeyItem keyitem = new KeyItem();
            keyitem.ColName = strColID;
            keyitem.ColType = 0;
            _Keylist.Add(keyitem);

            KeyItem keyitem2 = new KeyItem();
            keyitem2.ColName = strColDate;
            keyitem2.ColType = 0;
            _Keylist.Add(keyitem2);
        }
        /// <summary>
        /// 增加多个数字列类型的主键，如(nObjType,nObjectID)
        /// </summary>
        /// <param name="strColNameArray">列名数组</param>
        public void AddKeyIntCol(string[] strColNameArray)
        {
            for (int i = 0; i < strColNameArray.Length; i++)
            {
                KeyItem keyitem = new KeyItem();
                keyitem.ColName = strColNameArray[i];
                keyitem.ColType = 0;
                _Keylist.Add(keyitem);
            }
        }

        /// <summary>
        /// 增加单列数据主键的列名，只能1个，
        /// </summary>
        /// <param name="strColName">列名称</param>
        /// <param name="keyType">键值类型，0=数字，1=字符型，利于快速的查找</param>
        public void AddKeyColumn(string strColName, byte keyType = (int)KeyColumnType.eKeyIntType)
        {
            KeyItem keyitem = new KeyItem();
            keyitem.ColName = strColName;
            keyitem.ColType = keyType;
            _Keylist.Add(keyitem);
        }

        /// <summary>
        /// 清除记录
        /// </summary>
        public void Clear()
        {
            lock (thisLock)
            {
                // With no table loaded this returns before clearing the key list and name, so the
                // record stays findable by name; otherwise the name becomes empty and lookups by
                // table name no longer find it.
                if (_DataRecord == null) return;
                _DataRecord.Clear();
                _Keylist.Clear();
                _DataRecord = null;
                _TableName = "";
            }
        }

        /// <summary>
        /// 获取整形主键的最大的键值
        /// </summary>
        public int GetMaxKeyID()
        {
            int nMaxKeyID = 0;
            // Works only with exactly one registered key; composite keys or no table give 0.
            // Example: key values 3, 9 and 5 give 9, and an empty table or all negative keys give
            // 0. A key cell that is not integer text makes int.Parse throw.
            if (_Keylist.Count != 1 || _DataRecord == null)
                return 0;
            int rKey = 0;
            foreach (DataRow row in _DataRecord.Rows)
            {
                rKey = int.Parse(row[_Keylist[0].ColName].ToString());
                if (rKey > nMaxKeyID)
                {
                    nMaxKeyID = rKey;
                }
            }
            return nMaxKeyID;
        }

        /// <summary>
        /// 修改记录的值，如果没找到就增加一行
        /// </summary>
        /// <param name="saveItem">修改的的主键索引值</param>
        public void UpdateRecordRow(CSaveDataInDB saveItem)
        {
            lock (thisLock)
            {
                string[] szKeyNameArray;
                byte[] KeyType;
                string[] KeyIDArray;
                string colName = "";

                // Row lookup needs the key names, types and values from the save item; if it
                // cannot supply them nothing changes.
                if (!saveItem.GetMainKeyID(out szKeyNameArray, out KeyType, out KeyIDArray)) 
                return;
                // GetRecordRow takes the same static lock; C# lock is reentrant for the holding
                // thread, so calling it inside this lock does not block.
                DataRow row = GetRecordRow(szKeyNameArray, KeyType, KeyIDArray);
                Dictionary<string, string> szValueMap = new Dictionary<string, string>();
                saveItem.GetKeyValueMapList(out szValueMap);
                if (szValueMap.Count < 1) 
                return;
                //缓冲表列名要和更新的列名一致
                bool bColFind=false;
                // Every column to write must exist in the cached table, compared without case; one
                // unknown column abandons the whole update and leaves the row as it was.
                foreach (var item in szValueMap)
                {
                    colName = item.Key;
                    bColFind = false;
                    foreach (DataColumn col in _DataRecord.Columns)
                    {
                        if (col.ColumnName.ToUpper() == colName.ToUpper())
                        {
                            bColFind = true;
                            break;
                        }
                    }
                    if (!bColFind)
                        return;
                }

                if (row == null)
                {
                    // A new row gets only the columns in the value map; every other column keeps
                    // the DataTable's default for a new row.
                    row = _DataRecord.NewRow();

                    foreach (var item in szValueMap)
                    {
                        row[item.Key] = item.Value.ToString();
                    }

                    _DataRecord.Rows.Add(row);
                    return;
                }

                //修改数据
                foreach (var item in szValueMap)
                {
                    row[item.Key] = item.Value.ToString();
                }
            }
        }

        /// <summary>
        /// 删除某条记录
        /// </summary>
        /// <param name="KeyColName"></param>
        /// <param name="nKeyID"></param>
        public void DeleteRecordRow(string KeyColName, int nKeyID)
        {
            lock (thisLock)
            {
                // Walks backwards so RemoveAt does not shift rows not yet checked; every matching
                // row is removed, not just the first.
                for (int i = _DataRecord.Rows.Count - 1; i >=0;i--)
                {
                    if (Convert.ToInt32(_DataRecord.Rows[i][KeyColName]) == nKeyID)
                    {
                        _DataRecord.Rows.RemoveAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// 删除某条记录
        /// </summary>
        /// <param name="KeyColName1">列名1</param>
        /// <param name="nKey1">键值1</param>
        /// <param name="KeyColName2">列名2</param>
        /// <param name="nKey2">键值2</param>
        public void DeleteRecordRow(string KeyColName1, int nKey1, string KeyColName2, int nKey2)
        {
            lock (thisLock)
            {
                // Both keys must match; as above, all matching rows go.
                for (int i = _DataRecord.Rows.Count - 1; i >= 0; i--)
                {
                    if (Convert.ToInt32(_DataRecord.Rows[i][KeyColName1]) == nKey1
                        && Convert.ToInt32(_DataRecord.Rows[i][KeyColName2]) == nKey2)
                    {
                        _DataRecord.Rows.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Not called.
        /// </summary>
        private bool CheckIfKeyColumn(string KeyColName)
        {
            bool bIfKey = false;
            if (_DataRecord == null)
                return false;
            for (int i = 0; i < _Keylist.Count; i++)
            {
                if (_Keylist[i].ColName == KeyColName)
                {
                    bIfKey = true;
                    break;
                }
            }
            return bIfKey;
        }

        /// <summary>
        /// 获取某行记录，如果返回为null表示没有找到
        /// </summary>
        /// <param name="sKeyColName">列名</param>
        /// <param name="nKeyID">键值</param>
        public DataRow GetRecordRow(string sKeyColName, int nKeyID)
        {
            // Wraps a single integer key into the array form, e.g. ("RtuID", 7) becomes names
            // ["RtuID"], type integer, value "7".
            string[] keyName = new string[1];
            byte[] KeyType = new byte[1];
            string[] KeyIDArray = new string[1];

            keyName[0] = sKeyColName;
            KeyType[0] = (int)KeyColumnType.eKeyIntType;
            KeyIDArray[0] = nKeyID.ToString();

            return GetRecordRow(keyName, KeyType, KeyIDArray);
        }

        /// <summary>
        /// The three arrays are read in step by index, so they must hold at least as many types and
        /// values as there are names.
        /// </summary>
        public DataRow GetRecordRow(string[] KeyColNameArray, byte[] KeyTypeArray,string[] KeyIDArray)
        {
            DataRow row = null;
            if (_DataRecord == null)
                return null;

            lock (thisLock)
            {

                int rKey = 0;
                string szKeyValue = "";
                bool bFind = true;
                for (int i = 0; i < _DataRecord.Rows.Count; i++)
                {
                    bFind = true;
                    // A row matches only if every key column matches; a key type that is neither
                    // string nor integer is not compared and so never rejects a row, and an empty
                    // name array makes the first row match.
                    for (int iArr = 0; iArr < KeyColNameArray.Length; iArr++)
                    {

                        // String keys compare by text; integer keys by number, so a stored 7
                        // matches a requested "07".
                        if (KeyTypeArray[iArr] == (int)KeyColumnType.eKeyStringType)
                        {
                            szKeyValue = _DataRecord.Rows[i][KeyColNameArray[iArr]].ToString();
                            if (szKeyValue != KeyIDArray[iArr])
                            {
                                bFind = false;
                                break;
                            }
                        }
                        else if (KeyTypeArray[iArr] == (int)KeyColumnType.eKeyIntType)
                        {
                            rKey = int.Parse(_DataRecord.Rows[i][KeyColNameArray[iArr]].ToString());
                            if (rKey != int.Parse(KeyIDArray[iArr]))
                            {
                                bFind = false;
                                break;
                            }
                        }
                    }

                    if (bFind)
                    {
                        // Returns the first matching row, so duplicate keys hide later rows.
                        row = _DataRecord.Rows[i];
                        break;
                    }
                }
            }
            return row;
        }

        //表名称
        private string _TableName = "";
        //缓冲中的数据记录表
        private DataTable _DataRecord = null;
        //所有关键字段索引
        private List<KeyItem> _Keylist = new List<KeyItem>();
        //线程同步锁
        private static Object thisLock = new Object();
    }
}
