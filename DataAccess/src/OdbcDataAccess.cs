/*
 * Runs SQL text and stored procedures against an ODBC data source through one connection kept in
 * the inherited conn field. Query and command methods return tables, scalar strings or success
 * flags. Each public operation checks bSuccess first and calls ConnectServer when it is false.
 * CloseServer clears bSuccess, so the next call reopens the same connection object, and the query
 * and command methods call CloseServer after they finish or fail when bImmediatelyClose is set.
 * Exceptions caught in each method go to CommonClass.SaveExceptionSqlParameterToFile and become
 * null, false or an empty string. When IsUseShareMem is set, INSERT and UPDATE text is also
 * encoded and passed to the native PushToRemote function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Odbc;
using System.Runtime.InteropServices;

namespace DataAccess
{
    public class OdbcDataAccess : Database
    {

        /// <summary>
        /// Native entry point looked up by its exact exported name. ExeSQL calls it with a fixed
        /// type of 21, the byte count and the encoded statement bytes.
        /// </summary>
        [DllImport("DFetcherDLL.dll", EntryPoint = "?PushToRemote@@YAXGGPAE@Z", ExactSpelling = true, CharSet = CharSet.Auto)]
        static extern void PushToRemote(UInt16 type, UInt16 len, Byte[] pBuf);

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strConnectString"></param>
        public OdbcDataAccess(string strConnectString)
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
                // A null conn is created once and then reused. Later calls reopen it only when its
                // State is Closed, so Open or any other state is left as it is and still counts as
                // success.
                if (conn == null)
                {
                    // Both the create path and the reopen path set a 60-second login timeout
                    // before Open.
                    conn = new OdbcConnection(strConnectString);
                    (conn as OdbcConnection).ConnectionTimeout = 60;
                    (conn as OdbcConnection).Open();
                }
                else
                {
                    if ((conn as OdbcConnection).State == ConnectionState.Closed)
                    {
                        (conn as OdbcConnection).ConnectionTimeout = 60;
                        (conn as OdbcConnection).Open();
                    }
                }
            }
            catch (System.Exception e)
            {
                // On failure bSuccess is not changed and nothing is closed, so an operation that
                // sees bSuccess false will try to connect again next time.
                CommonClass.SaveExceptionSqlParameterToFile(e, "Connect database server.");
                return false;
            }

            // In this class bSuccess is set true only here and set false only in CloseServer.
            bSuccess = true;
            return true;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <returns></returns>
        public override bool CloseServer()
        {
            // Errors from Close are swallowed and the method always returns true. bSuccess is
            // cleared either way.
            try
            {
                if (conn != null)
                {
                    if ((conn as OdbcConnection).State == ConnectionState.Open)
                        (conn as OdbcConnection).Close();
                }
            }
            catch { }

            bSuccess = false;
            return true;
        }
        /// <summary>
        /// 得到表的内容
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public override DataTable GetTable(string strSQL)
        {
            // Lazy connect: a failed ConnectServer gives null, the same value as a failed query.
            // Callers cannot tell the two cases apart.
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return null;
                }
            }

            OdbcDataAdapter rs = null;
            DataTable ReturnDataTable = null;
            try
            {
                rs = new OdbcDataAdapter(strSQL, (OdbcConnection)conn);
                ReturnDataTable = new DataTable();
                (rs.SelectCommand).CommandTimeout = 60;// 设置命令的超时时间60秒
                // Fill uses the already open connection and leaves it open. A query with no rows
                // yields an empty, non-null table.
                rs.Fill(ReturnDataTable);
                rs.Dispose();
            }
            catch (System.Exception e)
            {
                // With bImmediatelyClose set, both the error path and the success path close the
                // connection, so the next call reconnects.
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
                OdbcCommand rs = new OdbcCommand(strSQL, (OdbcConnection)conn);
                // The affected row count is discarded, so a statement that changes zero rows still
                // returns true.
                rs.ExecuteNonQuery();

                rs.Dispose();

                // The keyword test is a plain substring check in all-upper or all-lower form only.
                // For example, "Insert" does not match, while any text containing "update", even a
                // column name, does. DELETE statements are not pushed.
                if (IsUseShareMem && (strSQL.Contains("INSERT") || strSQL.Contains("insert")
                    || strSQL.Contains("UPDATE") || strSQL.Contains("update")))
                {
                    // The statement is sent as GB2312 bytes, so the byte count is passed, not the
                    // character count. For example, two Chinese characters give 4 bytes.
                    Byte[] buf = System.Text.Encoding.GetEncoding("gb2312").GetBytes(strSQL);

                    // The length passed is the byte count of buf; a statement longer than 65535
                    // bytes wraps when cast to UInt16. The push happens after the statement has run,
                    // so a push failure returns false although the change is already applied.
                    PushToRemote(21, (UInt16)buf.Length, buf);
                }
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

            // All non-blank statements run in one transaction on the shared connection. An empty
            // or all-blank array still begins and commits an empty transaction and returns true.
            OdbcTransaction myTrans = null;
            List<Byte[]> pushList = new List<Byte[]>();
            try
            {
                OdbcCommand rs = new OdbcCommand();
                rs.Connection = (OdbcConnection)conn;
                rs.CommandType = CommandType.Text;
                myTrans = ((OdbcConnection)conn).BeginTransaction();
                rs.Transaction = myTrans;

                for (int i = 0; i < strSQL.Length; i++)
                {
                    // Null, empty and whitespace-only entries are skipped without affecting the
                    // rest of the batch.
                    if (strSQL[i] == null || strSQL[i].Trim() == "")
                    {
                        continue;
                    }

                    rs.CommandText = strSQL[i];
                    rs.ExecuteNonQuery();

                    // Each change is pushed only after Commit, so a later failure, which rolls
                    // back the database, sends none of the batch out.
                    if (IsUseShareMem && (strSQL[i].Contains("INSERT") || strSQL[i].Contains("insert")
                    || strSQL[i].Contains("UPDATE") || strSQL[i].Contains("update")))
                    {
                        Byte[] buf = System.Text.Encoding.GetEncoding("gb2312").GetBytes(strSQL[i]);

                        pushList.Add(buf);
                    }
                }

                myTrans.Commit();
                foreach (Byte[] buf in pushList)
                    PushToRemote(21, (UInt16)buf.Length, buf);
                rs.Dispose();
            }
            catch (System.Exception e)
            {
                // myTrans is still null if BeginTransaction itself threw, and has no connection once
                // committed (a failed push); there is nothing to roll back then.
                if (myTrans != null && myTrans.Connection != null) myTrans.Rollback();
                // The rollback comes before logging and before CloseServer, so it runs while the
                // connection is still open.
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

            // An empty string is returned for no rows, for a NULL first column (DBNull converts to
            // an empty string), for a query error and for a failed connect alike.
            string strResult = "";

            try
            {
                OdbcCommand rs = new OdbcCommand(strSQL, (OdbcConnection)conn);
                OdbcDataReader dataReader = rs.ExecuteReader();

                // Only the first column of the first row is read. Further rows and columns are
                // ignored.
                if (dataReader.Read())
                {
                    strResult = dataReader[0].ToString();
                }

                // The reader is closed so the shared connection is free to run its next command.
                dataReader.Close();
                rs.Dispose();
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

            // The whole result is loaded through GetTable, so connecting and bImmediatelyClose
            // behave as they do there. A failed query reads as false rather than as an error.
            DataTable dt = GetTable(strSQL);
            if (dt == null)
                return false;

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
            // Parameters must be an OdbcParameter[] at run time. This cast is outside the try, so
            // another array type throws InvalidCastException to the caller. A null array passes
            // the cast and fails inside the try, which returns false.
            OdbcParameter[] ParameterBase = (OdbcParameter[])Parameters;
            try
            {
                OdbcCommand rs = ((OdbcConnection)conn).CreateCommand();
                rs.CommandType = CommandType.StoredProcedure;
                // ODBC binds parameters by position, so they are added in the same order as the ?
                // markers produced by GetProcedurePostfix. Output and ReturnValue values are
                // written back to the caller's parameter objects.
                rs.CommandText = GetProcedurePostfix(strProcedure, ParameterBase);
                for (int i = 0; i < ParameterBase.Length; i++)
                    rs.Parameters.Add(ParameterBase[i]);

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
            // Uses the same cast and call syntax as ExeProcedure. Fill puts the first result set
            // the procedure returns into dt.
            OdbcParameter[] ParameterBase = (OdbcParameter[])Parameters;
            OdbcDataAdapter rs = null;
            DataTable dt = null;
            try
            {
                OdbcCommand scmdSQL = ((OdbcConnection)conn).CreateCommand();
                scmdSQL.CommandType = CommandType.StoredProcedure;
                scmdSQL.CommandText = GetProcedurePostfix(strProcedure, ParameterBase);
                for (int i = 0; i < ParameterBase.Length; i++)
                    scmdSQL.Parameters.Add(ParameterBase[i]);

                rs = new OdbcDataAdapter(scmdSQL);
                dt = new DataTable();
                rs.Fill(dt);
                scmdSQL.Dispose();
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
        /// 根据参数对存储过程加后缀.
        /// </summary>
        /// <param name="strProcedure"></param>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        private string GetProcedurePostfix(string strProcedure, OdbcParameter[] Parameters)
        {
            // Builds ODBC call escape text with one ? per parameter. With no parameters it returns
            // plain "call name" without braces.
            int iSize = Parameters.Length;
            if (iSize == 0)
                return "call " + strProcedure;

            bool bHaveReturn = false;
            for (int i = 0; i < iSize; i++)
            {
                if (Parameters[i].Direction == ParameterDirection.ReturnValue)
                    bHaveReturn = true;
            }

            string strReturn = "";
            // A ReturnValue parameter becomes the leading "? = " and is not counted among the
            // arguments. For example, three parameters with one ReturnValue give iSize 2 and "{ ?
            // =  call name (?,?)}". Two ordinary parameters give "{  call name (?,?)}". Only one
            // is subtracted however many ReturnValue parameters there are.
            if (bHaveReturn)
            {
                strReturn = "? = ";
                iSize -= 1;
            }
            // If the only parameter is the return value, iSize is 0 and the argument list is left
            // out, giving "{ ? =  call name }". The leading ? binds to the first parameter in the
            // array.
            string strParameter = (iSize > 0) ? "(?" : "";
            for (int i = 1; i < iSize; i++)
                strParameter += ",?";

            strParameter = ((iSize > 0) ? (strParameter + ")") : "");
            return "{ " + strReturn + " call " + strProcedure + " " + strParameter + "}";
        }

        /// <summary>
        /// Returns the shared connection itself after making sure it is open. With
        /// bImmediatelyClose set, any later query or command on this object closes it under the
        /// caller.
        /// </summary>
        public override Object GetConn()
        {
            if (!bSuccess)
            {
                if (!ConnectServer())
                    return null;
            }

            return (OdbcConnection)conn;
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
            // The adapter's select is built from dt.TableName by SQL_GetAllRecordFromDemand, and
            // OdbcCommandBuilder derives the insert, update and delete commands from it. dt is
            // read outside any try, so a null table throws after connecting.
            OdbcDataAdapter ad = new OdbcDataAdapter(SQL_GetAllRecordFromDemand(dt.TableName), conn as OdbcConnection);
            return UpdateDataTableByBuilder(dt, ad, new OdbcCommandBuilder(ad));
        }
    }
}
