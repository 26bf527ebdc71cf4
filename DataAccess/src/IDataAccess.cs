/*
 * Declares the data-access contract: connect, run SQL text, batches or stored procedures, and
 * close. It also declares a factory that turns a connection string into an implementation.
 */
using System;
using System.Data;

namespace DataAccess
{
    public interface IDataAccess
    {
        bool ConnectServer();
        DataTable GetTable(string strSQL);
        bool ExeSQL(string strSQL);
        bool ExeSQL(string[] strSQL);
        bool CloseServer();
        String GetResult(string strSQL);
        bool IsExist(string strSQL);
        object GetConn();
        /// <summary>
        /// In the classes shown, Parameters must be an array of the provider's own parameter type,
        /// such as OdbcParameter[] or SqlParameter[].
        /// </summary>
        bool ExeProcedure(string strProcedure, object[] Parameters);
        DataTable RunProcedure(string strProcedure, object[] Parameters);
        bool UpdateDataTable(DataTable dt);
    }

    public interface IDataAccessFactory
    {
        //
        // 摘要:
        //     获取具体数据访问类
        //
        // 参数:
        //   strConnectString:指定数据连接方式
        //
        // 返回结果:
        //     实现IDataAccess接口的数据访问类
        IDataAccess GetDataAccess(string strConnectString);
    }
}
