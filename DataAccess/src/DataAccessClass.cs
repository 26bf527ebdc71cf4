/*
 * Wraps one database access object chosen at construction and forwards every query, command,
 * procedure and connection call to it. Both constructors end in CreateDataAccess, which creates a
 * factory class by type name from the DataAccess assembly and keeps the IDataAccess it returns in
 * acs. The integer constructor first turns a type code into that name. Each forwarding method
 * checks acs for null and, if so, returns null, false or an empty string without touching the
 * database.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;

namespace DataAccess
{
    /// <summary>
    /// 資料訪問封裝類
    /// </summary>
    public class DataAccessClass
    { 
        #region 變數
        /// <summary>
        /// 資料庫介面的定義
        /// </summary>
        IDataAccess acs = null;
        #endregion    

        #region 建構函式和解構函式實現
        /// <summary>
        /// 建構函式1：依資料庫類型建立資料庫訪問物件的初始化函數
        /// </summary>
        /// <param name="iConnectType">資料庫類型，參考SupportDB helper類</param>
        /// <param name="strConnectString">資料庫連線字串</param>
        public DataAccessClass(int iConnectType, string strConnectString)
        {   
            // The type code is mapped to a factory class name first, e.g. 2 gives
            // DataAccess.OdbcDataAccessFactory; codes outside 1 to 5 give an empty name.
            CreateDataAccess(strConnectString, GetLibraryNamespaceName(iConnectType));
        }
        /// <summary>
        /// 建構函式2：調用指定DLL檔導向，建立資料庫訪問物件的初始化函數，連線字串入參指定
        /// </summary>
        /// <param name="strLibraryNamespaceName">DLL檔中的DataAccess工廠物件名稱，包括命名空間</param>
        /// <param name="strConnectString">資料庫連線字串</param>
        public DataAccessClass(string strLibraryNamespaceName, string strConnectString)
        { 
            // The name must include the namespace and denote a class in the DataAccess assembly
            // that implements IDataAccessFactory, because CreateDataAccess loads it from there and
            // casts it.
            CreateDataAccess(strConnectString, strLibraryNamespaceName);
        }
        /// <summary>
        ///  解構函式，用於關閉資料庫伺服器連線
        /// </summary>
        ~DataAccessClass()
        {
            // Runs only when the garbage collector finalizes this object, so the connection may
            // stay open until then; call CloseServer directly to release it sooner.
            CloseServer();
        }
        #endregion  

        #region intferface IDataAccess implement

        #region GetTable
        /// <summary>
        /// 獲取指定SQL語句的DataTable
        /// </summary>
        /// <param name="strSQL">要執行的SQL語句</param>
        /// <returns>成功返回DataTable物件；失敗返回null</returns>
        public DataTable GetTable(string strSQL)
        {
            if (acs == null) return null;
            return acs.GetTable(strSQL);            
        }
        #endregion

        #region ExeSQL
        /// <summary>
        /// 執行某個SQL語句，無返回值
        /// </summary>
        /// <param name="strSQL">要執行的SQL語句</param>
        /// <returns>執行成功返回true；失敗返回false</returns>
        public bool ExeSQL(string strSQL)
        {
            if (acs == null) return false;
            return acs.ExeSQL(strSQL);  
        }
        /// <summary>
        /// 使用Transaction來執行某個SQL語句陣列
        /// </summary>
        /// <param name="strSQL">要執行的SQL語句陣列</param>
        /// <returns>執行成功返回true；失敗返回false</returns>
        public bool ExeSQL(string[] strSQL)
        {
            // The array is passed through whole; this wrapper does no filtering or splitting of
            // its entries.
            if (acs == null) return false;
            return acs.ExeSQL(strSQL);  
        }
        #endregion

        #region ServerRegion
        /// <summary>
        /// 連線SQL資料庫伺服器，建立連線對象，類似SqlConn物件，以實作連線池的功能
        /// </summary>
        /// <returns>連線成功返回true，不成功則返回false</returns>
        public bool ConnectServer()
        {
            if (acs == null) return false;
            return acs.ConnectServer();  
        }
        /// <summary>
        /// 關閉伺服器
        /// </summary>
        /// <returns>關閉伺服器</returns>
        public bool CloseServer()
        {
            if (acs == null) return false;
            return acs.CloseServer();  
        }
        #endregion

        #region GetResult
        /// <summary>
        /// 獲取第一行第一列的執行結果
        /// </summary>
        /// <param name="strSQL">要執行的SQL語句</param>
        /// <returns>成功返回第一行第一列的執行結果字串；失敗返回""</returns>
        public string GetResult(string strSQL)
        {
            if (acs == null) return "";
            return acs.GetResult(strSQL);  
        }
        #endregion

        #region IsExist
        /// <summary>
        /// 判斷指定SQL語句的記錄是否存在
        /// </summary>
        /// <param name="strSQL">要執行的SQL語句</param>
        /// <returns>存在返回true，不存在返回false</returns>
        public bool IsExist(string strSQL)
        {
            if (acs == null) return false;
            return acs.IsExist(strSQL);  
        }
        #endregion

        #region RunProcedure
        /// <summary>
        /// 執行某個儲存程式，並返回DataTable
        /// </summary>
        /// <param name="strProcedure">要執行的儲存程式語句</param>
        /// <param name="Parameters">儲存程式需要的參數陣列物件</param>
        /// <returns>執行成功返回DataTable物件；失敗返回null</returns>
        public DataTable RunProcedure(string strProcedure, object[] Parameters)
        {
            if (acs == null) return null;
            return acs.RunProcedure(strProcedure, Parameters);  

        }
        #endregion

        #region ExecuteProcedure
        /// <summary>
        /// 執行某個儲存程式，無返回值
        /// </summary>
        /// <param name="strProcedure">要執行的儲存程式語句</param>
        /// <param name="Parameters">儲存程式需要的參數陣列物件</param>
        /// <returns>執行成功返回true；失敗返回false</returns>
        public bool ExeProcedure(string strProcedure, object[] Parameters)
        {
            if (acs == null) return false;
            return acs.ExeProcedure(strProcedure, Parameters);  
        }
        #endregion

        #region GetConnectObject
        /// <summary>
        /// 獲取連線物件，如果連線無法建立或斷開則返回空
        /// </summary>
        /// <returns>執行成功返回連線對象</returns>
        public object GetConn()
        { 
            if (acs == null) return null;
            // Typed as object because the concrete connection class depends on the provider chosen
            // at construction; callers must cast it to that class.
            return acs.GetConn();  
        }
        #endregion

        #endregion

        #region System.private
        private void CreateDataAccess(string strConnectString, string strFactoryClassName)
        {
            // Loads the named type from the assembly called DataAccess and creates it through its
            // public parameterless constructor; a name that does not resolve makes this throw out
            // of the constructor, so no wrapper is created.
            System.Runtime.Remoting.ObjectHandle obj = System.Activator.CreateInstance("DataAccess", strFactoryClassName);
            // Unwrap yields the created object; the cast throws InvalidCastException if that class
            // does not implement IDataAccessFactory.
            IDataAccessFactory  parFactory = (IDataAccessFactory)obj.Unwrap();           
            acs = parFactory.GetDataAccess(strConnectString);
        }
        private string GetLibraryNamespaceName(int iConnectType)
        {
            // Maps the numeric database type to a factory class name: 1 SqlClient, 2 Odbc, 3
            // OracleClient, 4 OleDb, 5 SQLite.
            switch(iConnectType)
            {                
                case 1:
                    return "DataAccess.SqlClientDataAccessFactory";
                case 2:
                    return "DataAccess.OdbcDataAccessFactory";
                case 3:
                    return "DataAccess.OracleClientDataAccessFactory";
                case 4:
                    return "DataAccess.OleDbDataAccessFactory";
                case 5:
                    return "DataAccess.SQLiteDataAccessFactory";
                // Any other code, including 0 and negatives, yields an empty name that
                // CreateDataAccess receives unchanged.
                default:
                    return "";
            }
        }
        #endregion
    }
}
