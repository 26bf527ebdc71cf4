/*
 * Runs SQL text and stored procedures against SQL Server through SqlClient, using one connection
 * kept in the inherited conn field. Each operation connects lazily when bSuccess is false.
 * Exceptions each method catches are logged through CommonClass.SaveExceptionSqlParameterToFile
 * and turned into null, false or an empty string. The query and command methods close the
 * connection afterwards when bImmediatelyClose is set. Unlike the ODBC class, it sets no timeouts,
 * calls procedures by name rather than through call syntax, and passes nothing to native code.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    public class SqlClientDataAccess : Database
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strConnectString"></param>
        public SqlClientDataAccess(string strConnectString)
            : base(strConnectString)
        {
        }
        /// <summary>
        /// 连接数据库
        /// </summary>
        /// <returns></returns>
        public override bool ConnectServer()
        {
            try
            {
                // The SqlConnection is created once and reused, and only a Closed state is
                // reopened. The login timeout comes from the connection string.
                if (conn == null)
                {
                    conn = new SqlConnection(strConnectString);
                    (conn as SqlConnection).Open();
                }
                else
                {
                    if ((conn as SqlConnection).State == ConnectionState.Closed)
                    {
                        (conn as SqlConnection).Open();
                    }
                }
            }
            catch (System.Exception e)
            {
                // A failed connect also calls CloseServer when bImmediatelyClose is set. That
                // clears bSuccess, so the next operation retries ConnectServer.
                if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(e, "Connect database server.");
                return false;
            }

            bSuccess = true;
            return true;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <returns></returns>
        public override bool CloseServer()
        {
            try
            {
                if (conn != null)
                {
                    // Errors from Close are ignored and true is always returned. Clearing bSuccess
                    // makes the next operation reopen the same SqlConnection.
                    if ((conn as SqlConnection).State == ConnectionState.Open)
                        (conn as SqlConnection).Close();
                }
            }
            catch { }

            bSuccess = false;
            return true;
        }


        /// <summary>
        /// 获取连接
        /// </summary>
        /// <returns></returns>
        public override Object GetConn()
        {
            // Returns the shared connection itself, opened if needed. With bImmediatelyClose set,
            // any later query or command here closes it under the caller.
            if (!bSuccess)
            {
                if (!ConnectServer())
                    return null;
            }

            return (SqlConnection)conn;
        }


        /// <summary>
        /// 得到表的内容
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public override DataTable GetTable(string strSQL)
        {
            // A failed connect and a failed query both return null. A query with no rows returns
            // an empty table.
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return null;
                }
            }

            SqlDataAdapter rs = null;
            DataTable ReturnDataTable = null;
            try
            {
                rs = new SqlDataAdapter(strSQL, (SqlConnection)conn);
                ReturnDataTable = new DataTable();

                // No CommandTimeout is set, so SqlCommand's default of 30 seconds applies.
                rs.Fill(ReturnDataTable);
                rs.Dispose();
            }
            catch (System.Exception e)
            {
                if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(e, strSQL);
                return null;
            }

            if (bImmediatelyClose) CloseServer();

            return ReturnDataTable;
        }


        /// <summary>
        /// 执行sql语句
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public override bool ExeSQL(string strSQL)
        {
            if (!bSuccess)
            {
                if (!ConnectServer())
                    return false;
            }

            try
            {
                SqlCommand rs = new SqlCommand(strSQL, (SqlConnection)conn);
                // The text runs as one batch and the affected row count is discarded, so zero rows
                // changed still returns true.
                rs.ExecuteNonQuery();

                rs.Dispose();
            }
            catch (System.Exception e)
            {
                if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(e, strSQL);
                return false;
            }

            if (bImmediatelyClose) CloseServer();
            return true;
        }

        /// <summary>
        /// 执行sql语句
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public override bool ExeSQL(string[] strSQL)
        {
            if (!bSuccess)
            {
                if (!ConnectServer())
                    return false;
            }

            // Every non-blank statement runs in one transaction and commits only if all of them
            // succeed. Any failure rolls back the earlier statements and returns false.
            SqlTransaction myTrans = null;
            try
            {
                SqlCommand rs = new SqlCommand();
                rs.Connection = (SqlConnection)conn;
                rs.CommandType = CommandType.Text;
                myTrans = ((SqlConnection)conn).BeginTransaction();
                rs.Transaction = myTrans;

                for (int i = 0; i < strSQL.Length; i++)
                {
                    // Null, empty and whitespace-only entries are skipped. An empty array commits
                    // an empty transaction and returns true.
                    if (strSQL[i] == null || strSQL[i].Trim() == "")
                    {
                        continue;
                    }

                    rs.CommandText = strSQL[i];
                    rs.ExecuteNonQuery();
                }

                myTrans.Commit();
            }
            catch (System.Exception e)
            {
                // If BeginTransaction failed, myTrans is null and there is nothing to roll back.
                if (myTrans != null) myTrans.Rollback();
                // The rollback runs before logging and before CloseServer, so the transaction
                // still has its open connection.
                CommonClass.SaveExceptionSqlParameterToFile(e, "Execute transaction.");
                if (bImmediatelyClose) CloseServer();
                return false;
            }

            if (bImmediatelyClose) CloseServer();
            return true;
        }
        /// <summary>
        /// 得到SQL语句返回结果
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public override String GetResult(string strSQL)
        {
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return "";
                }
            }

            // The first column of the first row is returned as text. No rows, a NULL value, a
            // query error and a failed connect all give an empty string.
            string strResult = "";

            try
            {
                SqlCommand rs = new SqlCommand(strSQL, (SqlConnection)conn);
                SqlDataReader dataReader = rs.ExecuteReader();

                if (dataReader.Read())
                {
                    strResult = dataReader[0].ToString();
                }

                // Closing the reader frees the shared connection for the next command.
                dataReader.Close();
            }
            catch (System.Exception e)
            {
                if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(e, strSQL);
                return "";
            }

            if (bImmediatelyClose) CloseServer();

            return strResult;
        }
        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public override bool IsExist(string strSQL)
        {
            bool bResult = false;

            // Any returned row counts as existing, even one holding only NULLs. GetTable's null on
            // failure reads as false.
            DataTable dt = GetTable(strSQL);

            if (dt == null)
            {
                return false;
            }

            if (dt.Rows.Count > 0)
                bResult = true;

            dt.Dispose();

            return bResult;
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="strProcedure"></param>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public override bool ExeProcedure(string strProcedure, Object[] Parameters)
        {
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return false;
                }
            }
            // Parameters must be a SqlParameter[] at run time. The cast is outside the try, so
            // another array type throws InvalidCastException to the caller. A null array fails
            // inside the try and returns false.
            SqlParameter[] ParameterBase = (SqlParameter[])Parameters;
            try
            {
                // With CommandType.StoredProcedure, SqlClient calls the procedure by name, so no
                // call syntax or ? markers are needed and parameters are matched by ParameterName.
                SqlCommand rs = new SqlCommand(strProcedure,(SqlConnection)conn);
                rs.CommandType = CommandType.StoredProcedure;
                for (int i = 0; i < ParameterBase.Length; i++)
                    rs.Parameters.Add(ParameterBase[i]);

                // Output and ReturnValue parameters are filled in on the caller's objects, which
                // is how this method hands values back.
                rs.ExecuteNonQuery();
                rs.Dispose();
            }
            catch (System.Exception e)
            {
                if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(e, "Call procedure:" + strProcedure);
                return false;
            }

            if (bImmediatelyClose) CloseServer();
            return true;
        }

        /// <summary>
        /// 执行带返回的存储过程
        /// </summary>
        /// <param name="strProcedure"></param>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        public override DataTable RunProcedure(string strProcedure, Object[] Parameters)
        {
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return null;
                }
            }
            // Uses the same cast rules as ExeProcedure.
            SqlParameter[] ParameterBase = (SqlParameter[])Parameters;
            SqlDataAdapter rs = null;
            DataTable dt = null;
            try
            {
                SqlCommand sqlcmdSQL = new SqlCommand(strProcedure, (SqlConnection)conn);
                sqlcmdSQL.CommandType = CommandType.StoredProcedure;
                for (int i = 0; i < ParameterBase.Length; i++)
                    sqlcmdSQL.Parameters.Add(ParameterBase[i]);

                rs = new SqlDataAdapter(sqlcmdSQL);
                dt = new DataTable();
                // Fill puts the first result set the procedure returns into dt and leaves the open
                // shared connection open.
                rs.Fill(dt);
                sqlcmdSQL.Dispose();
                rs.Dispose();
            }
            catch (System.Exception e)
            {
                if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(e, "Call procedure:" + strProcedure);
                return null;
            }

            if (bImmediatelyClose) CloseServer();

            return dt;
        }
   

        /// <summary>
        /// 更新DATATABLE
        /// </summary>
        /// <param name="dt">要更新的DATATABLE</param>
        /// <returns>true or false</returns>
        public override bool UpdateDataTable(DataTable dt)
        {
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return false;
                }
            }
            // The adapter's select comes from SQL_GetAllRecordFromDemand(dt.TableName), and
            // SqlCommandBuilder derives the insert, update and delete commands from it. dt is read
            // outside any try, so a null table throws after connecting.
            SqlDataAdapter ad = new SqlDataAdapter(SQL_GetAllRecordFromDemand(dt.TableName), conn as SqlConnection);
            return UpdateDataTableByBuilder(dt, ad, new SqlCommandBuilder(ad));
        }
    }
}
