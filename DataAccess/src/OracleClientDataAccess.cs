/*
 * Implements the abstract database contract on top of System.Data.OracleClient, keeping one
 * OracleConnection in the shared conn field and a bSuccess flag that records whether it was
 * opened. Every query or command method first calls ConnectServer when bSuccess is false, does its
 * work inside a try, logs any exception through CommonClass with the SQL text or a short label,
 * and returns a failure value (null, false or an empty string) instead of throwing. With
 * bImmediatelyClose left true, each call closes the connection afterwards, so the next call
 * reopens the same connection object.
 */
#region

using System;
using System.Data;
using System.Data.OracleClient;

#endregion

namespace DataAccess {
	public partial class OracleClientDataAccess : Database {
		#region 构造函数

		/// <summary>
		///     构造函数，设置连接字符串
		/// </summary>
		/// <param name="strConnectString">连接字符串</param>
		public OracleClientDataAccess(string strConnectString) : base(strConnectString) {
		}

		#endregion 构造函数

		#region 数据库连接抽象实现

		/// <summary>
		///     连接数据库
		/// </summary>
		/// <returns>true连接成功,false连接失败</returns>
		public override bool ConnectServer() {
			try {
				// The connection object is created once and kept; if the first Open throws, conn
				// stays set but closed, so the next call takes the else branch and retries Open on
				// that same object.
				if (conn == null) {
					conn = new OracleConnection(strConnectString);
                    ((OracleConnection)conn).Open();
				}
				else {
					// Only a Closed connection is reopened; an Open one is used as it is.
					if (((OracleConnection) conn).State == ConnectionState.Closed) {
						((OracleConnection) conn).Open();
					}
				}
			}
			catch (Exception ex) {
                CommonClass.SaveExceptionSqlParameterToFile(ex, "Connect database server.");
				return false;
			}
			// bSuccess is set only after Open succeeded, and the other methods read it to decide
			// whether to connect first.
			bSuccess = true;
			return true;
		}

		/// <summary>
		///     关闭数据库连接
		/// </summary>
		public override bool CloseServer() {
			// Close failures are swallowed and bSuccess is cleared in every case, so this method
			// always returns true and the next operation always goes through ConnectServer again.
			try {
				if (conn != null) {
					if (((OracleConnection) conn).State == ConnectionState.Open) ((OracleConnection) conn).Close();
				}
			}
			catch {
			}
			bSuccess = false;
			return true;
		}


		/// <summary>
		///     获取已经连接上的Oracle数据库
		/// </summary>
		/// <returns>返回当前连接的Oracle数据库</returns>
		public override object GetConn() {
			// Returns the open connection, connecting first if needed, or null when connecting
			// fails; any later call on this object closes this same connection when
			// bImmediatelyClose is true.
			if (!bSuccess) {
				if (!ConnectServer()) {
					return null;
				}
			}
			return (OracleConnection) conn;
		}

		#endregion 数据库连接抽象实现

		#region 抽象函数实现

		/// <summary>
		///     返回一个表的记录
		/// </summary>
		/// <param name="strSQL">查询的SQLstring</param>
		/// <returns>返回查询到的数据</returns>
		public override DataTable GetTable(string strSQL) {
			// A failed connect returns null, the same value as a failed query, while a query with
			// no rows gives an empty table rather than null.
			if (!bSuccess) {
				if (!ConnectServer()) {
					return null;
				}
			}
			OracleDataAdapter Myda = null;
			DataTable Mydt = null;
			try {
				Myda = new OracleDataAdapter(strSQL, (OracleConnection) conn);
				Mydt = new DataTable();
				Myda.Fill(Mydt);
				Myda.Dispose();
			}
			catch (Exception ex) {
				if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, strSQL);
				return null;
			}
			// Fill has already copied every row into Mydt, so the returned table stays usable
			// after the connection is closed.
			if (bImmediatelyClose) CloseServer();
			return Mydt;
		}

		/// <summary>
		///     执行SQL语句
		/// </summary>
		/// <param name="strSQL">SQL</param>
		/// <returns>true or false</returns>
		public override bool ExeSQL(string strSQL) {
			if (!bSuccess) {
				if (!ConnectServer()) {
					return false;
				}
			}
			try {
				OracleCommand Mycmd = new OracleCommand(strSQL, (OracleConnection) conn);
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
		///     执行SQL语句，事务
		/// </summary>
		/// <param name="strSQL">SQL数组</param>
		/// <returns>true or false</returns>
		public override bool ExeSQL(string[] strSQL) {
			OracleTransaction myTrans = null;
			if (!bSuccess) {
				if (!ConnectServer()) {
					return false;
				}
			}
			try {
				OracleCommand Mycmd = new OracleCommand();
				Mycmd.Connection = (OracleConnection) conn;
				Mycmd.CommandType = CommandType.Text;
				myTrans = ((OracleConnection) conn).BeginTransaction(); //开始数据更新事务
				Mycmd.Transaction = myTrans; //为事务赋值指定目标数据
				// Null or blank entries are skipped, so {"", "UPDATE t SET a=1"} runs one
				// statement; an empty array commits an empty transaction and returns true, while a
				// null array throws inside the try, is rolled back and returns false.
				for (int i = 0; i < strSQL.Length; i++) {
                    if (strSQL[i] == null || strSQL[i].Trim() == "")
                        continue;
					Mycmd.CommandText = strSQL[i];
					Mycmd.ExecuteNonQuery();
				}
			    // Commit is reached only when every statement succeeded; the first failing
			    // statement jumps to the catch and none of the earlier statements are kept.
			    myTrans.Commit(); //提交事务命令(如果有)把不同的命令分组
			}
			catch (Exception ex) {
				// If BeginTransaction threw, myTrans is null and there is nothing to roll back.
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
			// sRes stays empty when no row comes back, and a DBNull first column also converts to
			// an empty string, so "" can mean no row, a null value or a failure.
			string sRes = "";
            OracleDataReader dr = null;
			try {
                OracleCommand comm = new OracleCommand(strSQL, (OracleConnection)conn);
				 dr = comm.ExecuteReader();

				// Only the first column of the first row is read; further rows and columns are
				// ignored.
				if (dr.Read()) {
					sRes = dr[0].ToString();
				}
				dr.Close();
			}
			catch (Exception ex) {
				// The reader is closed on failure too, so the kept connection takes later commands.
				if (dr != null) dr.Close();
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
			// Goes through GetTable, so connecting and closing follow its rules, and a failed
			// query yields false just as an empty result does.
			DataTable dt = GetTable(strSQL);
			if (dt == null) return false;
			if (dt.Rows.Count > 0) valExist = true;
			dt.Dispose();
			return valExist;
		}

		#endregion 抽象函数实现

		#region 其他函数实现


		/// <summary>
		///     使用一个存储过程存储
		/// </summary>
		/// <param name="strProcedure">存储过程的名称</param>
		/// <param name="Parameters">参数</param>
		/// <returns>true for 成功，false for失败</returns>
		public override bool ExeProcedure(string strProcedure, object[] Parameters) {
			// The cast succeeds only when the array was created as OracleParameter[]; any other
			// object[] throws InvalidCastException here, before the try, so it reaches the caller
			// unlogged, while a null array fails later at NewParameters.Length inside the try and
			// returns false.
			OracleParameter[] NewParameters = (OracleParameter[]) Parameters;
			if (!bSuccess) {
				if (!ConnectServer()) {
					return false;
				}
			}
			try {
				OracleCommand Mycmd = new OracleCommand(strProcedure, (OracleConnection) conn);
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
			// Same cast rule as ExeProcedure: only a real OracleParameter[] passes, and a null
			// array fails inside the try and yields null.
			OracleParameter[] NewParameters = (OracleParameter[]) Parameters;
			if (!bSuccess) {
				if (!ConnectServer()) {
					return null;
				}
			}
			OracleDataAdapter Myda = null;
			DataTable Mydt = null;
			try {
				OracleCommand Mycmd = new OracleCommand(strProcedure, (OracleConnection) conn);
				Mycmd.CommandType = CommandType.StoredProcedure;
				for (int i = 0; i < NewParameters.Length; i++) {
					Mycmd.Parameters.Add(NewParameters[i]);
				}
				// The adapter runs the stored procedure as its select command, and Fill collects
				// the result set it returns into Mydt.
				Myda = new OracleDataAdapter(Mycmd);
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

		#endregion 其他函数实现
	}
}
