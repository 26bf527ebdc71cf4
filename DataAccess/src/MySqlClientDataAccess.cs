/*
 * Runs SQL text, transactions, stored procedures and table updates against MySQL through one
 * connection object held in the conn field inherited from Database. Operations that reach the
 * server first check bSuccess and, when it is false, call ConnectServer, which opens conn and sets
 * the flag; CloseServer closes conn and clears the flag. When bImmediatelyClose is set, each
 * operation closes the connection after it finishes, whether it succeeded or failed, so the next
 * call reopens the same object. Errors inside an operation's try block are written out through
 * CommonClass.SaveExceptionSqlParameterToFile, together with the SQL text or a short label, and
 * reported as null, false or an empty string.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;

namespace DataAccess
{
    /// <summary>
    /// 此對象封裝了所有的與MySQL資料庫有關的處理細節，包括建立與資料庫的連線和執行某個SQL語句
    /// </summary>
    public class MySqlClientDataAccess : Database
    {
        /// <summary>
        /// 建構函式中注入連線字串
        /// </summary>
        /// <param name="strConnectString">資料庫連線字串</param>
        public MySqlClientDataAccess(string strConnectString)
            : base(strConnectString)
        { 
        }

        /// <summary>
        /// 建立與MySQL資料庫伺服器的連線
        /// </summary>
        /// <returns>成功返回true；失敗返回false</returns>
        public override bool ConnectServer()
        {
            try
            {
                // The first call creates the connection. Later calls reuse that object and reopen
                // it only when its State is Closed, so a Broken or already Open connection is left
                // as it is.
                if (conn == null)
                {
                    // If Open fails below, conn keeps the unopened object, so the next call takes
                    // the else branch and retries Open on it.
                    conn = new MySqlConnection(strConnectString);
                    (conn as MySqlConnection).Open();
                }
                else
                {
                    if ((conn as MySqlConnection).State == ConnectionState.Closed)
                    {
                        (conn as MySqlConnection).Open();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.SaveExceptionSqlParameterToFile(ex, "Connect database server.");
                return false;
            }
            // Reached only after a successful open or when the connection was not Closed. The
            // other methods read this flag as meaning that no reconnect is needed.
            bSuccess = true;
            return true;
        }
        /// <summary>
        /// 關閉伺服器
        /// </summary>
        /// <returns>連線成功并關閉伺服器返回true，否則返回false</returns>
        public override bool CloseServer()
        {
            try
            {
                // Errors while closing are discarded and the method reports true in every case;
                // conn itself is kept so ConnectServer can reopen it.
                if (conn != null)
                {
                    if ((conn as MySqlConnection).State == ConnectionState.Open)
                        (conn as MySqlConnection).Close();
                }
            }
            catch
            { 
            }
            // Cleared even if the close failed, so the next operation goes through ConnectServer
            // again.
            bSuccess = false;
            return true;
        }
        /// <summary>
        /// 獲取指定SQL語句的DataTable
        /// </summary>
        /// <param name="strSQL">要執行的SQL語句</param>
        /// <returns>成功返回DataTable物件；失敗返回null</returns>
        public override DataTable GetTable(string strSQL)
        {
            // Connects lazily: if the flag says there is no connection, one attempt is made, and
            // null is returned when it fails.
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return null;
                }
            }
            MySqlDataAdapter	sqlDataAdapter=null;
            DataTable			dt=null;           
            try
            {
                sqlDataAdapter=new MySqlDataAdapter(strSQL,conn as MySqlConnection);
                dt=new DataTable();
                // Fill loads every row of the result into dt. The connection is already open here,
                // so Fill leaves it open, and only the bImmediatelyClose check below closes it.
                sqlDataAdapter.Fill(dt);
                sqlDataAdapter.Dispose();
               
            }
            catch (Exception ex)
            {
                sqlDataAdapter.Dispose();
                if (bImmediatelyClose) 
                    CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, strSQL);
                return null;
            }
            if (bImmediatelyClose) 
                CloseServer();
            return dt;
        }
        /// <summary>
        /// 執行某個sql語句，無返回值
        /// </summary>
        /// <param name="strSQL">要執行的SQL語句</param>
        /// <returns>執行成功返回true；失敗返回false</returns>
        public override bool ExeSQL(string strSQL)
        {
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return false;
                }
            }
            try
            {
                MySqlCommand cmd=new MySqlCommand(strSQL,conn as MySqlConnection);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
               
            }
            catch (Exception ex)
            {
                if (bImmediatelyClose) 
                    CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, strSQL);
                return false;
            }
            if (bImmediatelyClose) 
                CloseServer();
            return true;
        }
        /// <summary>
        /// 使用Transaction來執行sql語句陣列
        /// </summary>
        /// <param name="strSQL">要執行的SQL語句的陣列</param>
        /// <returns>執行成功返回true，失敗返回false</returns>
        public override bool ExeSQL(string[] strSQL)
        { 
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return false;
                }
            }
            // trans stays null until BeginTransaction succeeds; the catch rolls back only a begun one.
            MySqlTransaction trans=null;
            try 
            { 
                MySqlCommand cmd = new MySqlCommand(); 
                cmd.Connection = conn as MySqlConnection; 
                cmd.CommandType = CommandType.Text;
                trans = (conn as MySqlConnection).BeginTransaction();
                cmd.Transaction=trans;
                // Statements run in array order on one command inside one transaction. For
                // example, {"INSERT ...", "  ", null, "UPDATE ..."} sends two statements, and an
                // error in the UPDATE rolls back the INSERT as well. An empty array commits an
                // empty transaction and returns true.
                for (int iLoop=0;iLoop<strSQL.Length;iLoop++)
                {
                    if (strSQL[iLoop]==null||strSQL[iLoop].Trim()=="")
                    {
                        continue;
                    }
                    cmd.CommandText=strSQL[iLoop];
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
            } 
            catch (Exception ex)
            {
                // Rollback undoes every statement already run in this call; the log gets a fixed
                // label rather than the statement that failed.
                if (trans != null) trans.Rollback();
                CommonClass.SaveExceptionSqlParameterToFile(ex,"Execute transaction.");
                if (bImmediatelyClose) 
                    CloseServer();
                return false;
            }
            if (bImmediatelyClose) 
                CloseServer();
            return true;
        }
        /// <summary>
        /// 獲取第一行第一列的執行結果
        /// </summary>
        /// <param name="strSQL">要執行的SQL語句</param>
        /// <returns>成功返回第一行第一列的執行結果sql.或且連線打開失敗返回空字串 </returns>
        public override string GetResult(string strSQL)
        { 
            if (!bSuccess) 
            { 
                if (!ConnectServer())
                { 
                    return ""; 
                } 
            }
            string strValue=""; 
            MySqlDataReader reader = null; 
            try 
            { 
                MySqlCommand cmd = new MySqlCommand(strSQL,conn as MySqlConnection); 
                reader = cmd.ExecuteReader(); 
                // Only the first column of the first row is read. No rows leaves strValue empty,
                // and a database NULL also becomes an empty string because DBNull converts to an
                // empty string, so callers cannot tell these cases apart from a failure.
                if (reader.Read()) 
                { 
                    strValue = reader[0].ToString(); 
                } 
                reader.Close(); 
            } 
            catch(Exception ex)
            { 
                // An open reader blocks further commands on the same MySQL connection, so it is
                // closed here before the connection is reused or closed.
                if (reader != null && !reader.IsClosed)
                    reader.Close(); 
                if (bImmediatelyClose) 
                    CloseServer(); 
                CommonClass.SaveExceptionSqlParameterToFile(ex, strSQL); 
                return ""; 
            } 
            if (bImmediatelyClose) 
                CloseServer();
            return strValue; 
        }
        /// <summary>
        /// 獲取指定SQL語句的記錄是否存在
        /// </summary>
        /// <param name="strSQL">要執行的SQL語句</param>
        /// <returns>存在返回 true，不存在返回 false</returns>
        public override bool IsExist(string strSQL)
        {
            bool bResult=false;
            // Existence means the query returned at least one row. A failed query or connection
            // also yields false, and the whole result set is loaded into a DataTable to be
            // counted.
            DataTable dt=GetTable(strSQL);
            if (dt==null)
                return false;           
            if (dt.Rows.Count>0)
                bResult = true;
            dt.Dispose();

            return bResult;
        }
        /// <summary>
        /// 獲取連線物件，如果連線無法建立或斷開則返回空
        /// </summary>
        /// <returns>執行成功返回MySQLConnection物件，失敗返回null</returns>
        public override object GetConn()
        {
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return null;
                }
            }
            // The returned object is the same instance every other method here uses, so commands
            // run on it share its open state and any transaction in progress.
            return (conn as MySqlConnection); 
        }
        /// <summary>
        /// 執行某個儲存程式，無返回值
        /// </summary>
        /// <param name="strProcedure">要執行的儲存程式語句</param>
        /// <param name="Parameters">儲存程式需要的參數陣列物件</param>
        /// <returns>執行成功返回true;失敗返回false</returns>
        public override bool ExeProcedure(string strProcedure, object[] Parameters)
        {
            // The cast runs before the try block and succeeds only when the array was created as
            // MySqlParameter[]; any other array type throws InvalidCastException to the caller
            // instead of returning false. A null array passes the cast, then fails inside the try,
            // which returns false.
            MySqlParameter[] parameters = (MySqlParameter[])Parameters;
            if (!bSuccess) 
            { 
                if (!ConnectServer()) 
                {
                    return false; 
                } 
            }
            try 
            { 
                
                MySqlCommand cmd = new MySqlCommand(strProcedure,conn as MySqlConnection); 
                cmd.CommandType = CommandType.StoredProcedure; 
                // Parameters are added in array order. Because the caller's own objects are added,
                // any output values are written back into that array after execution.
                for (int i = 0; i < parameters.Length; i++)
                { 
                    cmd.Parameters.Add(parameters[i]); 
                } 
                cmd.ExecuteNonQuery(); 
                cmd.Dispose(); 
            } 
            catch (Exception ex)
            { 
                if (bImmediatelyClose) 
                    CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, "Call procedure:" + strProcedure); 
                return false; 
            } 
            if (bImmediatelyClose) 
                CloseServer(); 
            return true; 
        }
        /// <summary>
        /// 執行某個儲存程式，返回DataTable
        /// </summary>
        /// <param name="strProcedure">要執行的儲存程式語句</param>
        /// <param name="Parameters">儲存程式需要的參數陣列物件</param>
        /// <returns>執行成功返回DataATable物件；失敗返回null</returns>
        public override DataTable RunProcedure(string strProcedure, object[] Parameters)
        {
            MySqlParameter[] parameters = (MySqlParameter[])Parameters;
            if (!bSuccess)
            {
                if (!ConnectServer()) 
                {
                    return null;
                }
            }
            MySqlDataAdapter sqlDataAdapter=null;
            DataTable		 dt = null;
            try 
            { 
               
                MySqlCommand cmd = new MySqlCommand(strProcedure,conn as MySqlConnection); 
                cmd.CommandType = CommandType.StoredProcedure;
                for (int i=0; i<parameters.Length; i++)
                {
                    cmd.Parameters.Add(parameters[i]);
                }
                // The adapter wraps the prepared stored procedure command, so Fill runs the
                // procedure and loads its first result set into dt.
                sqlDataAdapter=new MySqlDataAdapter(cmd);
                dt=new DataTable();
                sqlDataAdapter.Fill(dt);
                cmd.Dispose();
                sqlDataAdapter.Dispose();
                
            } 
            catch (Exception ex)
            { 
                if (bImmediatelyClose) 
                    CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, "Call procedure:" + strProcedure); 
                return null; 
            } 
            if (bImmediatelyClose) 
                CloseServer();
            return dt;
        }

        /// <summary>
        /// 更新資料表到資料表（使用前需要調用GetTable方法將指定的表取出來）
        /// </summary>
        /// <param name="dt">需要更新的DataTable物件</param>
        /// <returns>表更新成功返回true，失敗返回false</returns>
        public override bool UpdateDataTable(DataTable dt)
        {
            if(!bSuccess)
            {
                if(!ConnectServer())
                {
                    return false;
                }
            }
            try
            {  
                MySqlDataAdapter ad = new MySqlDataAdapter();
                // The select command comes from SQL_GetAllRecordFromDemand with dt.TableName, so
                // TableName decides which table is written; the command builder derives the
                // INSERT, UPDATE and DELETE statements from this select.
                MySqlCommand cmd = new MySqlCommand(SQL_GetAllRecordFromDemand(dt.TableName),conn as MySqlConnection);
                ad.SelectCommand=cmd;
                MySqlCommandBuilder comBuild=new MySqlCommandBuilder(ad);
                // With OverwriteChanges, the generated UPDATE and DELETE match rows by primary key
                // only. A row changed in the database since it was read is therefore overwritten
                // rather than reported as a conflict, and the table needs a primary key.
                comBuild.ConflictOption = System.Data.ConflictOption.OverwriteChanges;

                MySqlTransaction trans = (conn as MySqlConnection).BeginTransaction();
                cmd.Transaction=trans;
                try
                {
                    // FillSchema merges the table's column and key definitions from the server
                    // into dt before Update writes each changed row.
                    ad.FillSchema(dt, System.Data.SchemaType.Mapped);
                    ad.Update(dt); 
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // A rollback failure that is a MySqlException is logged in place of the
                    // original error; any other exception from Rollback falls through to the outer
                    // catch.
                    try
                    {
                        trans.Rollback(); 
                    }
                    catch (MySqlException exRollback)
                    {
                        if (bImmediatelyClose) 
                            CloseServer();
                        CommonClass.SaveExceptionSqlParameterToFile(exRollback, dt.TableName); 
                        return false;
                    }
                    if (bImmediatelyClose) 
                        CloseServer();
                    CommonClass.SaveExceptionSqlParameterToFile(ex, dt.TableName); 
                    return false;
                }
                finally
                { 
                }
            }
            catch (Exception ex)
            { 
                if (bImmediatelyClose) 
                    CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, dt.TableName); 
                return false; 
            } 
            if (bImmediatelyClose) 
                CloseServer();
            return true; 
        }
    }
}
