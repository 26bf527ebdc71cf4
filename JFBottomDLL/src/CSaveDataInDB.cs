/*
 * Builds one table row as an ordered list of column values, some of them flagged as key columns,
 * and writes it with parameterised SQL. It first tries an update matched on the keys and inserts
 * when no row was matched. The same list also serves callers that need the keys, or all values, as
 * invariant-culture text. JFBaseDLL is a thin static pass-through to DBOperate for plain SQL.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using DBAccessLogic;

namespace JFBottomDLL
{
    /// <summary>
    /// 主键列的类型：0=数字，1=字符
    /// </summary>
    public enum KeyColumnType
    {
        /// <summary>
        /// These values are cast to byte in GetMainKeyID's type array.
        /// </summary>
        eKeyIntType = 0,
        eKeyStringType = 1,
    }

    /// <summary>
    /// 数据库基础操作
    /// </summary>
    public class JFBaseDLL
    {
        public static bool ExcuteSQL(string strSQL)
        {
            return DBOperate.ExeSQL(strSQL);
        }

        public static bool ExcuteSQL(string[] strSQL)
        {
            return DBOperate.ExeSQL(strSQL);
        }

        public static DataTable GetSQLTable(string strSQL)
        {
            return DBOperate.GetTable(strSQL);
        }
    }

    /// <summary>
    /// 一条记录：某张表一行的各列值及主键标志。保存时修改主键相同的行，没有则增加一行
    /// </summary>
    public class CSaveDataInDB
    {
        class ColumnValue
        {
            public string Name;
            public object Value;
            public bool IsKey;
        }

        private List<ColumnValue> _ValueList = new List<ColumnValue>();

        public string TableName { get; set; }

        public CSaveDataInDB()
        {
            TableName = "";
        }

        public CSaveDataInDB(string tableName)
        {
            TableName = tableName;
        }

        public void AddIntValueInList(string strColName, int nValue, bool bKey = false)
        {
            AddValueInList(strColName, nValue, bKey);
        }

        public void AddTextValueInList(string strColName, string strValue, bool bKey = false)
        {
            AddValueInList(strColName, strValue, bKey);
        }

        /// <summary>
        /// Float columns are never keys.
        /// </summary>
        public void AddFloatValueInList(string strColName, float fValue)
        {
            AddValueInList(strColName, fValue, false);
        }

        /// <summary>
        /// 主键的值取查询语句返回的第一个单元格，查不到时该记录不能保存
        /// </summary>
        public void AddGetKeyByExcSQL(string strColName, string strSelectSQL)
        {
            DataTable dt = JFBaseDLL.GetSQLTable(strSelectSQL);
            // An empty or missing result stores a null key, which makes SaveValueDataInDB return
            // false without running any SQL.
            object value = (dt != null && dt.Rows.Count > 0 && dt.Columns.Count > 0) ? dt.Rows[0][0] : null;
            AddValueInList(strColName, value, true);
        }

        private void AddValueInList(string strColName, object value, bool bKey)
        {
            ColumnValue item = new ColumnValue();
            item.Name = strColName;
            item.Value = value;
            item.IsKey = bKey;
            _ValueList.Add(item);
        }

        /// <summary>
        /// 按主键修改一行，没有修改到则插入，值都以参数传入
        /// </summary>
        public bool SaveValueDataInDB()
        {
            if (TableName == "" || _ValueList.Count < 1 || _ValueList.Any(v => v.IsKey && v.Value == null))
                return false;
            object[] values = _ValueList.Select(v => v.Value).ToArray();
            List<ColumnValue> keys = _ValueList.Where(v => v.IsKey).ToList();
            if (keys.Count > 0)
            {
                // Every column is set, keys included, and the key values are bound again after
                // them. With PriceID 700 as the key and PriceName as a value, this gives "update T
                // set PriceID=@p0,PriceName=@p1 where PriceID=@p2" with the values 700, peak, 700.
                string strSet = string.Join(",", _ValueList.Select((v, i) => v.Name + "=@p" + i));
                string strWhere = string.Join(" and ", keys.Select((v, i) => v.Name + "=@p" + (values.Length + i)));
                int nRows = DBOperate.ExeSQL("update " + TableName + " set " + strSet + " where " + strWhere,
                    values.Concat(keys.Select(v => v.Value)).ToArray());
                // If zero rows are matched, the code falls through to the insert; a negative count
                // returns false without inserting. With no key columns the update is skipped and
                // the row is always inserted.
                if (nRows != 0)
                    return nRows > 0;
            }
            // Table and column names go into the SQL text as given; only the values are bound as
            // parameters.
            string strCols = string.Join(",", _ValueList.Select(v => v.Name));
            string strParas = string.Join(",", _ValueList.Select((v, i) => "@p" + i));
            return DBOperate.ExeSQL("insert into " + TableName + " (" + strCols + ") values (" + strParas + ")", values) > 0;
        }

        /// <summary>
        /// 主键列的名称、类型(KeyColumnType)和值，没有主键返回false
        /// </summary>
        public bool GetMainKeyID(out string[] KeyNameArray, out byte[] KeyTypeArray, out string[] KeyValueArray)
        {
            List<ColumnValue> keys = _ValueList.Where(v => v.IsKey).ToList();
            KeyNameArray = keys.Select(v => v.Name).ToArray();
            // Any non-string value, a float included, is reported as the integer key type.
            KeyTypeArray = keys.Select(v => (byte)(v.Value is string ? KeyColumnType.eKeyStringType : KeyColumnType.eKeyIntType)).ToArray();
            KeyValueArray = keys.Select(v => ValueText(v.Value)).ToArray();
            return keys.Count > 0;
        }

        /// <summary>
        /// 所有列（含主键列）的列名和值
        /// </summary>
        public void GetKeyValueMapList(out Dictionary<string, string> ValueMap)
        {
            ValueMap = new Dictionary<string, string>();
            foreach (ColumnValue item in _ValueList)
                ValueMap[item.Name] = ValueText(item.Value);
        }

        private static string ValueText(object value)
        {
            // Invariant culture writes 1.25f as 1.25 in every locale.
            return value == null ? "" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
