/*
 * Carries out the shared data access operations through OLE DB, holding one OleDbConnection in the
 * inherited conn field. ConnectServer opens the connection and sets bSuccess. Each operation that
 * reaches the server calls ConnectServer first when bSuccess is false, and CloseServer closes the
 * connection and clears the flag. When bImmediatelyClose is set, each operation closes the
 * connection after finishing, so the following call reopens the same object. Failures in an
 * operation's try block are logged through CommonClass.SaveExceptionSqlParameterToFile and
 * returned as null, false or an empty string.
 */
using System;
using System.Data.OleDb;
using System.Data;

namespace DataAccess
{
    /// <summary>
    /// 此對象封裝了所有的與OLEDB資料庫有關的處理細節，包括建立與資料庫的連線和執行某個SQL語句
    /// </summary>
    public class OleDbDataAccess : Database
    {
        #region OleDbDataAccess建構函式和解構函式

        /// <summary>
        /// 建構函式中注入連線字串
        /// </summary>
        /// <param name="strConnectString">資料庫連線字串</param>
        public OleDbDataAccess(string strConnectString)
            : base(strConnectString)
        { 
        }

        #endregion

        #region 基本方法       
        /// <summary>
        /// 建立與OLEDB資料庫伺服器的連線
        /// </summary>
        /// <returns>成功返回true；失敗返回false</returns>
        public override bool ConnectServer()
        {
            try
            {
                // Creates the connection on the first call only. Afterwards the same object is
                // reopened when its State is Closed and otherwise left untouched.
                if (conn == null)
                {
                    // If Open throws, conn stays assigned but closed, so a retry goes through the
                    // else branch and reopens the same object.
                    conn = new OleDbConnection(strConnectString);
                    (conn as OleDbConnection).Open();
                }
                else
                {
                    if ((conn as OleDbConnection).State == ConnectionState.Closed)
                    {
                        (conn as OleDbConnection).Open();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonClass.SaveExceptionSqlParameterToFile(ex,"Connect database server.");
                return false;
            }
            // Set only after the connection is open or found not Closed; this flag lets later
            // operations skip reconnecting.
            bSuccess = true;
            return true;
        }
        /// <summary>
        /// 關閉伺服器
        /// </summary>
        /// <returns>成功返回true；失敗返回false</returns>
        public override bool CloseServer()
        {
            try
            {
                // Close errors are ignored, bSuccess is cleared and true is returned regardless;
                // conn is not discarded, so it can be reopened later.
                if (conn != null)
                {
                    if ((conn as OleDbConnection).State == ConnectionState.Open)
                        (conn as OleDbConnection).Close();
                }
            }
            catch
            { 
            }
            bSuccess = false;
            return true;
        }
        /// <summary>
        /// 獲取指定SQL語句的DataTable(注意關閉游標！)
        /// </summary>
        /// <param name="strSQL">要執行的SQL語句</param>
        /// <returns>成功返回DataTable物件；失敗返回null</returns>
        public override DataTable GetTable(string strSQL)
        {         
            // One connection attempt is made when the flag is clear; a failed attempt returns
            // null, which IsExist reads as no rows.
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return null;
                }
            }
            OleDbDataAdapter	sqlDataAdapter=null;
            DataTable			dt=null;           
            try
            {
                sqlDataAdapter=new OleDbDataAdapter(strSQL,conn as OleDbConnection);
                dt=new DataTable();
                // Fill reads all rows into dt on the already open connection and leaves it open,
                // so closing depends only on bImmediatelyClose.
                sqlDataAdapter.Fill(dt);
                sqlDataAdapter.Dispose();
               
            }
            catch (Exception ex)
            {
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
                // The statement runs as plain text with no parameters. The return value reports
                // only whether it threw, not how many rows it affected.
                OleDbCommand cmd=new OleDbCommand(strSQL,conn as OleDbConnection);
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
            OleDbTransaction trans=null;
            try 
            { 
                OleDbCommand cmd = new OleDbCommand(); 
                cmd.Connection = conn as OleDbConnection; 
                cmd.CommandType = CommandType.Text;
                trans = (conn as OleDbConnection).BeginTransaction();
                // OLE DB requires a command on a connection with a pending transaction to carry
                // that transaction, so it is attached before any statement runs.
                cmd.Transaction=trans;
                for (int iLoop=0;iLoop<strSQL.Length;iLoop++)
                {
                    // Null and whitespace-only entries are skipped. For {"DELETE ...", "", "INSERT
                    // ..."}, two statements run, and a failure in the INSERT undoes the DELETE
                    // through the rollback below. A null array fails after the transaction begins
                    // and is rolled back.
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
                if (trans != null) trans.Rollback();
                CommonClass.SaveExceptionSqlParameterToFile(ex, "Execute transaction.");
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
            OleDbDataReader reader = null;

            try 
            { 
                OleDbCommand cmd = new OleDbCommand(strSQL,conn as OleDbConnection); 
                reader = cmd.ExecuteReader(); 
                // Reads just the first column of the first row. An empty result and a database
                // NULL both come back as an empty string, the same value returned on failure.
                if (reader.Read()) 
                { 
                    strValue = reader[0].ToString(); 
                } 
                reader.Close(); 
            } 
            catch(Exception ex)
            { 
                // Closing the reader frees the connection for later commands; reader is still null
                // if ExecuteReader itself threw.
                if (reader != null) reader.Close();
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
            // True only when GetTable returns at least one row; a connection or query failure
            // gives false, the same as an empty result.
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
        /// <returns>執行成功返回OleDbConnection物件，失敗返回null</returns>
        public override object GetConn()
        {
            if (!bSuccess)
            {
                if (!ConnectServer())
                {
                    return null;
                }
            }
            // Hands out the shared connection itself, so anything the caller does to it, such as
            // closing it, affects later calls on this object.
            return (conn as OleDbConnection); 
        }
        /// <summary>
        /// 執行某個儲存程式，無返回值
        /// </summary>
        /// <param name="strProcedure">要執行的儲存程式語句</param>
        /// <param name="Parameters">儲存程式需要的參數陣列物件</param>
        /// <returns>執行成功返回true;失敗返回false</returns>
        public override bool ExeProcedure(string strProcedure, object[] Parameters)
        {
            // The cast happens outside the try, so an array not created as OleDbParameter[] throws
            // InvalidCastException to the caller. A null array gets past the cast, and the loop's
            // failure inside the try returns false.
            OleDbParameter[] parameters = (OleDbParameter[])Parameters;
            if (!bSuccess) 
            { 
                if (!ConnectServer()) 
                {
                    return false; 
                } 
            }
            try 
            { 
                
                OleDbCommand cmd = new OleDbCommand(strProcedure,conn as OleDbConnection); 
                cmd.CommandType = CommandType.StoredProcedure; 
                // OLE DB binds stored procedure parameters by position rather than by name, so the
                // array order must match the procedure's parameter list.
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
            OleDbParameter[] parameters = (OleDbParameter[])Parameters;
            if (!bSuccess)
            {
                if (!ConnectServer()) 
                {
                    return null;
                }
            }
            OleDbDataAdapter sqlDataAdapter=null;
            DataTable		 dt = null;
            try 
            { 
               
                OleDbCommand cmd = new OleDbCommand(strProcedure,conn as OleDbConnection); 
                cmd.CommandType = CommandType.StoredProcedure;
                for (int i=0; i<parameters.Length; i++)
                {
                    cmd.Parameters.Add(parameters[i]);
                }
                // Fill executes the procedure through the adapter and loads its first result set
                // into dt; parameters bind by position, as in ExeProcedure.
                sqlDataAdapter=new OleDbDataAdapter(cmd);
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
                OleDbDataAdapter ad = new OleDbDataAdapter();
                // TableName is the only input that picks the target table:
                // SQL_GetAllRecordFromDemand turns it into the select text, and the command
                // builder derives the insert, update and delete commands from that select.
                OleDbCommand cmd = new OleDbCommand(SQL_GetAllRecordFromDemand(dt.TableName),conn as OleDbConnection);
                ad.SelectCommand=cmd;
                // No ConflictOption is set, so the default CompareAllSearchableValues applies:
                // generated UPDATE and DELETE statements compare every original searchable value.
                // A row changed in the database since it was read makes Update throw, and the
                // catch then rolls back the whole batch.
                OleDbCommandBuilder comBuild=new OleDbCommandBuilder(ad);

                OleDbTransaction trans = (conn as OleDbConnection).BeginTransaction();
                cmd.Transaction=trans;
                try
                {
                   
                    // Update sends one command per added, modified or deleted row and accepts each
                    // row's changes in dt as that row succeeds.
                    ad.Update(dt); 
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Only an OleDbException from Rollback is handled here, and it is logged
                    // instead of the original error; other exception types reach the outer catch
                    // and are logged there.
                    try
                    {
                        trans.Rollback(); 
                    }
                    catch (OleDbException exRollback)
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
       
        #endregion
    }
}
