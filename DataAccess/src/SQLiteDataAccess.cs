/*
 * Implements the abstract database contract with System.Data.SQLite, holding a single
 * SQLiteConnection in the shared conn field and using bSuccess to record whether it was opened.
 * Each operation lazily calls ConnectServer when bSuccess is false, performs its work in a try
 * block, logs failures through CommonClass with the SQL or a short label, and reports them by
 * returning null, false or an empty string. When bImmediatelyClose is true, as it is by default,
 * operations close the connection after running, so consecutive calls each reopen the same
 * connection object. UpdateDataTable writes a changed DataTable back through a command builder
 * inside a transaction.
 */
#region

using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

#endregion

namespace DataAccess {
	/// <summary>
	///     SQLite数据库操作类
	/// </summary>
	public class SQLiteDataAccess : Database {
		#region 构造函数

		/// <summary>
		///     构造函数
		/// </summary>
		/// <param name="strConnectString">数据库连接字符串</param>
		public SQLiteDataAccess(string strConnectString) : base(strConnectString) {
		}

		#endregion 构造函数

		#region 基类抽象方法实现

		/// <summary>
		///     连接数据库
		/// </summary>
		/// <returns>true or false</returns>
		public override bool ConnectServer() {
			try {
				// The connection object is created once and reused; if the first Open throws, conn
				// stays assigned but closed and the next call retries Open through the else
				// branch.
				if (conn == null) {
					conn = new SQLiteConnection(strConnectString);
                    ((SQLiteConnection)conn).Open();
				}
				else {
					// Only a Closed connection is reopened; an already Open one is used directly.
					if (((SQLiteConnection) conn).State == ConnectionState.Closed) {
						((SQLiteConnection) conn).Open();
					}
				}
			}
			catch (Exception ex) {
                CommonClass.SaveExceptionSqlParameterToFile(ex, "Connect database server.");
				return false;
			}
			// bSuccess becomes true only after a successful Open; every other method checks it to
			// decide whether to connect first.
			bSuccess = true;
			return true;
		}

		/// <summary>
		///     关闭数据库连接
		/// </summary>
		/// <returns>true or false</returns>
		public override bool CloseServer() {
			// Any exception from Close is swallowed and bSuccess is cleared regardless, so the
			// method always returns true and the next operation reconnects.
			try {
				if (conn != null) {
					if (((SQLiteConnection) conn).State == ConnectionState.Open) ((SQLiteConnection) conn).Close();
				}
			}
			catch {
			}
			bSuccess = false;
			return true;
		}

		/// <summary>
		///     获取记录
		/// </summary>
		/// <param name="strSQL">数据库查询语句</param>
		/// <returns>DATATABLE</returns>
		public override DataTable GetTable(string strSQL) {
			// A failed connect and a failed query both return null; a query that matches nothing
			// returns an empty table.
			if (!bSuccess) {
				if (!ConnectServer()) {
					return null;
				}
			}
			SQLiteDataAdapter Myda = null;
			DataTable Mydt = null;
			try {
				SQLiteCommand comm = new SQLiteCommand();
				comm.CommandText = strSQL;
				comm.Connection = (SQLiteConnection) conn;
				Myda = new SQLiteDataAdapter(comm);
				Mydt = new DataTable();
				Myda.Fill(Mydt);
				Myda.Dispose();
			}
			catch (Exception ex) {
				Myda.Dispose();
				if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, strSQL);
				return null;
			}
		    // All rows are already copied into Mydt by Fill, so the table remains usable after the
		    // connection closes.
		    if (bImmediatelyClose) CloseServer();
			return Mydt;
		}

		/// <summary>
		///     执行SQL语句,只返回true或者false
		/// </summary>
		/// <param name="strSQL">执行SQL语句</param>
		/// <returns>true or false</returns>
		public override bool ExeSQL(string strSQL) {
			if (!bSuccess) {
				if (!ConnectServer()) {
					return false;
				}
			}
			try {
				SQLiteCommand Mycmd = new SQLiteCommand((SQLiteConnection) conn);
				Mycmd.CommandText = strSQL;
				Mycmd.ExecuteNonQuery();
				Mycmd.Dispose();
			}
			catch (Exception ex) {
				if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, strSQL);
				return false;
			}
			if (bImmediatelyClose) CloseServer();
			return true;
		}

		/// <summary>
		///     执行SQL语句,只返回true或者false
		/// </summary>
		/// <param name="strSQL">执行SQL语句</param>
		/// <returns>true or false</returns>
		public override bool ExeSQL(string[] strSQL) {
			SQLiteTransaction myTrans = null;
			if (!bSuccess) {
				if (!ConnectServer()) {
					return false;
				}
			}
			try {
				SQLiteCommand Mycmd = new SQLiteCommand();
                Mycmd.Connection = (SQLiteConnection)conn;
				Mycmd.CommandType = CommandType.Text;
				myTrans = ((SQLiteConnection) conn).BeginTransaction(); //开始数据更新事务
				Mycmd.Transaction = myTrans; //为事务赋值指定目标数据
                // Null or whitespace-only entries are skipped, so {null, " ", "DELETE FROM t"}
                // executes one statement; an empty array commits an empty transaction and returns
                // true, and a null array throws inside the try, is rolled back and returns false.
                for (int i = 0; i < strSQL.Length; i++)
                {
                    if (strSQL[i] == null || strSQL[i].Trim() == "")
                        continue;
					Mycmd.CommandText = strSQL[i];
					Mycmd.ExecuteNonQuery();
				}
				// Commit runs only after every statement succeeded; the first failure jumps to the
				// catch and earlier statements are not kept.
				myTrans.Commit(); //提交事务命令(如果有)把不同的命令分组
			}
			catch (Exception ex) {
				// myTrans is null if BeginTransaction itself failed; there is nothing to roll back then.
				if (myTrans != null) myTrans.Rollback(); //命令发生异常的话就回滚(如果有)
                CommonClass.SaveExceptionSqlParameterToFile(ex, "Execute transaction.");
				if (bImmediatelyClose) CloseServer();
				return false;
			}
			if (bImmediatelyClose) CloseServer();
			return true;
		}

		/// <summary>
		///     得到执行SQL查询时的第一个结果
		/// </summary>
		/// <param name="strSQL">执行的SQL语句</param>
		/// <returns>执行查询的结果，字符串类型</returns>
		public override string GetResult(string strSQL) {
			if (!bSuccess) {
				if (!ConnectServer()) {
					return "";
				}
			}
			// sRes stays empty for no row, and a DBNull first column also becomes an empty string,
			// so "" covers no row, a null value and a failure alike.
			string sRes = "";
		    SQLiteDataReader dr = null;
			try {
				SQLiteCommand comm = new SQLiteCommand(strSQL, (SQLiteConnection) conn);
				 dr = comm.ExecuteReader();
				if (dr.Read()) {
					sRes = dr[0].ToString();
				}
				dr.Close();
			}
			catch (Exception ex) {
                // The reader is closed only when it was created and is still open, leaving the
                // connection usable when it is kept open.
                if (dr != null && !dr.IsClosed) dr.Close();
				if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, strSQL);
				return "";
			}
			if (bImmediatelyClose) CloseServer();
			return sRes;
		}

		/// <summary>
		///     查询符合查询条件的记录是否存在
		/// </summary>
		/// <param name="strSQL">查询SQL语句</param>
		/// <returns>符合条件返回true,否则返回false</returns>
		public override bool IsExist(string strSQL) {
			bool valExist = false;
			// Relies on GetTable, so connection handling matches it, and a failed query gives
			// false exactly like an empty result.
			DataTable dt = GetTable(strSQL);
			if (dt == null) return false;
			if (dt.Rows.Count > 0) valExist = true;
			dt.Dispose();
			return valExist;
		}

		/// <summary>
		///     获得已连接的数据库连接
		/// </summary>
		/// <returns>当前数据库连接</returns>
		public override object GetConn() {
			// Returns the open connection, connecting first if needed, or null when connecting
			// fails; later calls on this object close this same connection when bImmediatelyClose
			// is true.
			if (!bSuccess) {
				if (!ConnectServer()) {
					return null;
				}
			}
			return (SQLiteConnection) conn;
		}

		/// <summary>
		///     使用一个存储过程存储
		/// </summary>
		/// <param name="strProcedure">存储过程的名称</param>
		/// <param name="Parameters">参数</param>
		/// <returns>true for 成功，false for失败</returns>
		public override bool ExeProcedure(string strProcedure, object[] Parameters) {
			// The cast only succeeds if the array was created as SQLiteParameter[]; otherwise
			// InvalidCastException is thrown here, outside the try, and reaches the caller
			// unlogged, while a null array fails inside the try and returns false.
			SQLiteParameter[] NewParameters = (SQLiteParameter[]) Parameters;
			if (!bSuccess) {
				if (!ConnectServer()) {
					return false;
				}
			}
			try {
				SQLiteCommand Mycmd = new SQLiteCommand(strProcedure, (SQLiteConnection) conn);
				Mycmd.CommandType = CommandType.StoredProcedure;
				for (int i = 0; i < NewParameters.Length; i++) {
					Mycmd.Parameters.Add(NewParameters[i]); //把参数传递到执行对象
				}
				Mycmd.ExecuteNonQuery(); //使用nonquery方法执行
				Mycmd.Dispose(); //释放command的非托管代码
			}
			catch (Exception ex) {
				if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, "Call procedure:" + strProcedure);
				return false;
			}
			if (bImmediatelyClose) CloseServer();
			return true;
		}

		/// <summary>
		///     使用一个存储过程存储并且获取记录集
		/// </summary>
		/// <param name="strProcedure">存储过程的名称</param>
		/// <param name="Parameters">参数</param>
		/// <returns>记录集</returns>
		public override DataTable RunProcedure(string strProcedure, object[] Parameters) {
			// Same cast rule as ExeProcedure: only a real SQLiteParameter[] passes, and a null
			// array fails inside the try and returns null.
			SQLiteParameter[] NewParameters = (SQLiteParameter[]) Parameters;
			if (!bSuccess) {
				if (!ConnectServer()) {
					return null;
				}
			}
			SQLiteDataAdapter Myda = null;
			DataTable Mydt = null;
			try {
				SQLiteCommand Mycmd = new SQLiteCommand(strProcedure, (SQLiteConnection) conn);
				Mycmd.CommandType = CommandType.StoredProcedure;
				for (int i = 0; i < NewParameters.Length; i++) {
					Mycmd.Parameters.Add(NewParameters[i]);
				}
				// The adapter uses the prepared command as its select command, and Fill loads
				// whatever result set it returns into Mydt.
				Myda = new SQLiteDataAdapter(Mycmd);
				Mydt = new DataTable();
				Myda.Fill(Mydt);
				Mycmd.Dispose();
				Myda.Dispose();
			}
			catch (Exception ex) {
				if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, "Call procedure:" + strProcedure);
				return null;
			}
			if (bImmediatelyClose) CloseServer();
			return Mydt;
		}

		/// <summary>
		///     更新DATATABLE
		/// </summary>
		/// <param name="dt">要更新的DATATABLE</param>
		/// <returns>true or false</returns>
		public override bool UpdateDataTable(DataTable dt) {
			// dt.TableName must name a real table, because it is concatenated into SELECT * FROM
			// to build the select command from which the builder derives its insert, update and
			// delete commands.
			if (!bSuccess) {
				if (!ConnectServer()) {
					return false;
				}
			}
			try {
				SQLiteDataAdapter da = new SQLiteDataAdapter();
				SQLiteCommand comm = new SQLiteCommand(SQL_GetAllRecordFromDemand(dt.TableName),
					(SQLiteConnection) conn);
				da.SelectCommand = comm;
				// Attaching the builder to da lets da.Update issue generated commands for added,
				// changed and deleted rows; OverwriteChanges makes the generated WHERE clauses
				// match rows by primary key only, without comparing the other column values.
				SQLiteCommandBuilder comBuild = new SQLiteCommandBuilder(da);
				comBuild.ConflictOption = ConflictOption.OverwriteChanges;
				SQLiteTransaction myTrans = ((SQLiteConnection) conn).BeginTransaction();
				comm.Transaction = myTrans;
				try {
					// FillSchema merges the table's schema from the database, such as its primary
					// key, into dt before Update sends each row's pending change.
					da.FillSchema(dt, SchemaType.Mapped);
					da.Update(dt);
					myTrans.Commit();
				}
				catch (Exception ex) {
					// If Rollback itself throws a SQLiteException, that exception is logged
					// instead of the original ex and false is still returned; a rollback error of
					// another type falls through to the outer catch.
					try {
						myTrans.Rollback();
					}
					catch (SQLiteException exRollback) {
						if (bImmediatelyClose) CloseServer();
                        CommonClass.SaveExceptionSqlParameterToFile(exRollback, dt.TableName);
						return false;
					}
					if (bImmediatelyClose) CloseServer();
                    CommonClass.SaveExceptionSqlParameterToFile(ex, dt.TableName);
					return false;
				}
				finally {
				}
			}
			catch (Exception ex) {
				// Catches failures while building the adapter, builder or transaction before any
				// row is sent, as well as non-SQLite rollback errors from the inner catch.
				if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, dt.TableName);
				return false;
			}
			if (bImmediatelyClose) CloseServer();
			return true;
		}

		#endregion 基类抽象方法实现
	}
}
