#region

using System;
using System.Data;
using System.Data.Common;

#endregion

namespace DataAccess {
	/// <summary>
	///     数据库操作抽象类
	/// </summary>
	public abstract class Database : IDataAccess {
		#region 类变量

		/// <summary>
		/// bSuccess is the only flag the data methods check before use; it is set only after a
		/// successful open and cleared by CloseServer, so it gates whether ConnectServer is tried
		/// again.
		/// </summary>
		protected bool bSuccess = false;
		/// <summary>
		/// Typed as object so one field can hold either provider's connection; each subclass casts
		/// it to its own connection type, and a wrong type throws on the cast.
		/// </summary>
		protected object conn = null;
		protected string strConnectString = "";
        protected bool IsUseShareMem = false;
        /// <summary>
        /// When true, every data method closes the connection after its call, on success and on
        /// failure; set false to keep one connection open across calls, which multi-call work
        /// needs.
        /// </summary>
        protected bool bImmediatelyClose = true;

		#endregion 类变量

		#region 构造函数

		/// <summary>
		///     构造函数
		/// </summary>
		/// <param name="_strConnectString">数据库字符串</param>
		public Database(string _strConnectString) {
			strConnectString = _strConnectString;
		}

		#endregion 构造函数

		#region 数据库操作公共函数

		/// <summary>
		///     获得全部记录的SQL命令
		/// </summary>
		/// <param name="strTblName">表名</param>
		/// <returns>全部记录的SQL命令</returns>
		protected string SQL_GetAllRecordFromDemand(string strTblName) {
			// The table name is concatenated unquoted, so it must be a plain valid identifier;
			// UpdateDataTable builds its select from this.
			return "SELECT * FROM " + strTblName;
		}

		/// <summary>
		///     用该数据库的命令生成器更新DATATABLE（ODBC、SqlClient、OracleClient共用）
		/// </summary>
		/// <param name="dt">要更新的DATATABLE</param>
		/// <param name="ad">选择命令已设为整表查询的数据适配器</param>
		/// <param name="comBuild">该适配器的命令生成器</param>
		/// <returns>true or false</returns>
		protected bool UpdateDataTableByBuilder(DataTable dt, DbDataAdapter ad, DbCommandBuilder comBuild) {
			try {
				comBuild.ConflictOption = ConflictOption.OverwriteChanges;
				DbTransaction trans = ad.SelectCommand.Connection.BeginTransaction();
				ad.SelectCommand.Transaction = trans;
				try {
					ad.FillSchema(dt, SchemaType.Mapped);
					ad.Update(dt);
					trans.Commit();
				}
				catch (Exception ex) {
					try {
						trans.Rollback();
					}
					catch (Exception exRollback) {
						if (bImmediatelyClose) CloseServer();
						CommonClass.SaveExceptionSqlParameterToFile(exRollback, dt.TableName);
						return false;
					}
					if (bImmediatelyClose) CloseServer();
					CommonClass.SaveExceptionSqlParameterToFile(ex, dt.TableName);
					return false;
				}
			}
			catch (Exception ex) {
				if (bImmediatelyClose) CloseServer();
				CommonClass.SaveExceptionSqlParameterToFile(ex, dt.TableName);
				return false;
			}
			if (bImmediatelyClose) CloseServer();
			return true;
		}

		#endregion 数据库操作公共函数

		#region 抽象方法

		/// <summary>
		///     获取记录
		/// </summary>
		/// <param name="strSQL">数据库查询语句</param>
		/// <returns>DATATABLE</returns>
		public abstract DataTable GetTable(string strSQL);


		/// <summary>
		///     执行SQL语句,只返回true或者false
		/// </summary>
		/// <param name="strSQL">执行SQL语句</param>
		/// <returns>true or false</returns>
		public abstract bool ExeSQL(string strSQL);


		/// <summary>
		///     执行SQL语句,只返回true或者false
		/// </summary>
		/// <param name="strSQL">执行SQL语句</param>
		/// <returns>true or false</returns>
		public abstract bool ExeSQL(string[] strSQL);

		/// <summary>
		///     连接数据库
		/// </summary>
		/// <returns>true or false</returns>
		public abstract bool ConnectServer();

		/// <summary>
		///     关闭数据库连接
		/// </summary>
		/// <returns>true or false</returns>
		public abstract bool CloseServer();


		/// <summary>
		///     得到执行SQL查询时的第一个结果
		/// </summary>
		/// <param name="strSQL">执行的SQL语句</param>
		/// <returns>执行查询的结果，字符串类型</returns>
		public abstract string GetResult(string strSQL);

		/// <summary>
		///     查询符合查询条件的记录是否存在
		/// </summary>
		/// <param name="strSQL">查询SQL语句</param>
		/// <returns>符合条件返回true,否则返回false</returns>
		public abstract bool IsExist(string strSQL);

		/// <summary>
		///     获得已连接的数据库连接
		/// </summary>
		/// <returns>当前数据库连接</returns>
		public abstract object GetConn();

		/// <summary>
		///     使用一个存储过程存储
		/// </summary>
		/// <param name="strProcedure">存储过程的名称</param>
		/// <param name="Parameters">参数</param>
		/// <returns>true for 成功，false for失败</returns>
		public abstract bool ExeProcedure(string strProcedure, object[] Parameters);

		/// <summary>
		///     使用一个存储过程存储并且获取记录集
		/// </summary>
		/// <param name="strProcedure">存储过程的名称</param>
		/// <param name="Parameters">参数</param>
		/// <returns>记录集</returns>
		public abstract DataTable RunProcedure(string strProcedure, object[] Parameters);


		/// <summary>
		///     更新DATATABLE
		/// </summary>
		/// <param name="dt">要更新的DATATABLE</param>
		/// <returns>true or false</returns>
		public abstract bool UpdateDataTable(DataTable dt);

		#endregion 抽象方法
	}
}
