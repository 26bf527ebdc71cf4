/*
 * Static helpers that run SQL and read or update DataTables. Each query method gets a fresh
 * IDataAccess from CreateInstance and hands the work to it. CreateInstance fills the shared static
 * connString on first use and chooses the factory that builds the data-access object. Tables read
 * by name are passed through DataTableCaption so their columns receive display captions from the
 * XML configuration. The parameterized ExeSQL builds its own DbCommand on the connection returned
 * by GetConn, while ExecuteSql skips IDataAccess and opens its own OleDb connection from
 * connString.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using DataAccess;

namespace DBAccessLogic
{
    #region 操作数据库的方式
    /// <summary>
    /// 暂时只支持OleDb，Odbc方式操作MSSQL,MYSQL，支持SQLITE\OleDb方式操作Access\mdb，Excel\xls
    /// </summary>
    public class DBOperate
    {
        /// <summary>
        /// 操作数据库的方式
        /// </summary>
        public enum EnumDataBaseType { OleDb = 1, Odbc = 2, Oracle = 3, Sql = 4, MySQL = 5, SQLite = 6 };
        /// <summary>
        /// 连接字符串
        /// </summary>
        public static string connString = string.Empty;
        #endregion

        #region 公共方法


        /// <summary>
        /// 执行SQL语句，返回DataTable
        /// </summary>
        /// <param name="sql">要执行的sql语句</param>
        /// <returns></returns>
        public static DataTable GetTable(string sql)
        {

            IDataAccess ida = CreateInstance();
            return ida.GetTable(sql);
        }

        /// <summary>
        /// 执行SQL语句，返回DataTable
        /// </summary>
        /// <remarks>
        /// 添加DataTable.TableName
        /// </remarks>
        /// <param name="sql">要执行的sql语句</param>
        /// <param name="tableName">设置DataTable.TableName</param>
        /// <returns></returns>
        public static DataTable GetTable(string sql, string tableName)
        {

            IDataAccess ida = CreateInstance();
            // The two-argument SetDataTableCaption also assigns tableName to the result's
            // TableName when the table is not null, so the caption lookup and the name stay
            // consistent.
            return DataTableCaption.SetDataTableCaption(ida.GetTable(sql), tableName);
        }


        /// <summary>
        /// 执行SQL语句，返回DataTable
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static DataTable GetTableData(string tableName)
        {

            IDataAccess ida = CreateInstance();
            // The table name is appended verbatim, and the column captions are later looked up
            // case-insensitively by this same name.
            DataTable dt = ida.GetTable("select * from " + tableName);
            // GetTable may return null; in that case no name or captions are set and null is
            // passed back.
            if (dt != null)
            {
                dt.TableName = tableName;
                dt = DataTableCaption.SetDataTableCaption(dt);
            }

            return dt;
        }


        /// <summary>
        /// 执行SQL语句，返回DataTable
        /// </summary>
        /// <param name="tableName">要执行的表名</param>
        /// <param name="strWhere">where条件，不需要where</param>
        /// <returns></returns>
        public static DataTable GetTableData(string tableName, string strWhere)
        {

            IDataAccess ida = CreateInstance();
            string sql = "select * from " + tableName;
            // A null or empty condition reads the whole table. For example, "users" with "id=1"
            // becomes "select * from users where id=1".
            if (!string.IsNullOrEmpty(strWhere))
            {
                sql += " where " + strWhere;
            }
            DataTable dt = ida.GetTable(sql);
            if (dt != null)
            {
                dt.TableName = tableName;
                dt = DataTableCaption.SetDataTableCaption(dt);
            }

            return dt;
        }


        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static bool UpdateDataTable(DataTable dt)
        {

            IDataAccess ida = CreateInstance();
            return ida.UpdateDataTable(dt);
        }


        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql">要执行的SQL语句</param>
        /// <returns></returns>
        public static bool ExeSQL(string sql)
        {

            IDataAccess ida = CreateInstance();
            return ida.ExeSQL(sql);
        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql">string[] 数组型的SQL语句</param>
        /// <returns></returns>
        public static bool ExeSQL(string[] sql)
        {

            IDataAccess ida = CreateInstance();
            return ida.ExeSQL(sql);
        }

        /// <summary>
        /// 执行带参数的SQL语句，参数名为@p0、@p1…，依次取values中的值
        /// </summary>
        /// <param name="sql">要执行的SQL语句</param>
        /// <param name="values">参数值</param>
        /// <returns>影响的行数，失败返回-1</returns>
        public static int ExeSQL(string sql, object[] values)
        {
            IDataAccess ida = CreateInstance();
            // A connection object that is not a DbConnection yields -1 without running anything.
            DbConnection conn = ida.GetConn() as DbConnection;
            if (conn == null)
                return -1;
            try
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    // Parameters are bound by position. For example, values {5, null} become @p0=5
                    // and @p1=DBNull.Value. A null values array throws here, inside the try, so it
                    // is logged and returns -1 like any other failure.
                    for (int i = 0; i < values.Length; i++)
                    {
                        DbParameter para = cmd.CreateParameter();
                        para.ParameterName = "@p" + i;
                        para.Value = values[i] ?? DBNull.Value;
                        cmd.Parameters.Add(para);
                    }
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The SQL text is logged together with the exception so the failing statement can
                // be identified.
                ExceptionHandle.WriteToFile.WriteExceptionToFileAndUpload(ExceptionHandle.EnumErrorType.DatabaseError, sql + Environment.NewLine + ex.ToString());
                return -1;
            }
            finally
            {
                // Runs on success and on failure, so the connection from GetConn is released after
                // each parameterized call.
                ida.CloseServer();
            }
        }

        /// <summary>
        /// 已过时 关闭数据库连接   可以不调用此方法，本类对数据库的每次操作后已经释放了数据库的链接
        /// </summary>
        public static bool CloseServer()
        {
            // Does nothing and always reports success.
            return true;
        }


        /// <summary>
        /// 执行sql语句
        /// </summary>
        /// <remarks>
        /// 执行后立马返回
        /// </remarks>
        /// <param name="SQLString">SQL语句</param>
        /// <returns></returns>
        public static int ExecuteSql(string SQLString, params OleDbParameter[] cmdParms)
        {
            // This path does not go through CreateInstance, so connString is not filled from
            // GetConnString here; it uses whatever value is current. Exceptions are not caught and
            // reach the caller, with the connection still disposed by the using block.
            using (OleDbConnection connection = new OleDbConnection(DBOperate.connString))
            {
                using (OleDbCommand cmd = new OleDbCommand(SQLString, connection))
                {
                    connection.Open();
                    cmd.Parameters.AddRange(cmdParms);
                    int rows = cmd.ExecuteNonQuery();
                    // An OleDbParameter can belong to only one parameter collection, so clearing
                    // it lets the caller reuse the same parameter objects on a later command.
                    cmd.Parameters.Clear();
                    return rows;
                }
            }
        }


        /// <summary>
        /// 根据设置操作数据库的方式
        /// </summary>
        /// <returns>返回IDataAccess接口的实例。</returns>
        private static IDataAccess CreateInstance()
        {
            IDataAccess ida = null;
            // The connection string is filled lazily once from GetConnString; later calls keep the
            // cached or externally assigned value.
            connString = connString == "" ? GetConnString() : connString;

            // The switch value is the constant SQLite, so every call uses the SQLite factory and
            // the other branches are not taken.
            switch (EnumDataBaseType.SQLite)
            {
                case EnumDataBaseType.OleDb:
                    OleDbDataAccessFactory factory = new OleDbDataAccessFactory();
                    ida = factory.GetDataAccess(connString);
                    break;
                case EnumDataBaseType.MySQL:
                    MySqlClientDataAccessFactory mfactory = new MySqlClientDataAccessFactory();
                    ida = mfactory.GetDataAccess(connString);
                    break;
                case EnumDataBaseType.SQLite:
                    SQLiteDataAccessFactory sfactory = new SQLiteDataAccessFactory();
                    ida = sfactory.GetDataAccess(connString);
                    break;
                case EnumDataBaseType.Odbc:
                    break;
                case EnumDataBaseType.Oracle:
                    break;
                case EnumDataBaseType.Sql:
                    break;

                default:
                    break;
            }

            return ida;
        }

        /// <summary>
        /// 生成程序目录下数据库文件的连接字符串
        /// </summary>
        /// <returns></returns>
        private static string GetConnString()
        {
            // The base directory and file name are joined with no separator added, so the result
            // is "Data Source=" followed by the application directory and then dbICM.db.
            return "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "dbICM.db";
        }



        #endregion
    }
}
