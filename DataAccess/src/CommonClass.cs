/*
 * Logs an exception through ExceptionHandle's file-and-upload writer, preceded by its SQL text or
 * label on its own line.
 */
using System;

namespace DataAccess {
	internal class CommonClass {
		/// <summary>
		/// 保存参数为空导致的异常到文件
        /// 将该异常内容加入待上传队列
		/// </summary>
		public static void SaveExceptionSqlParameterToFile(Exception ex, string strSQL) {
			ExceptionHandle.WriteToFile.WriteExceptionToFileAndUpload(ExceptionHandle.EnumErrorType.SqlDataBaseParameterIsNull, strSQL + Environment.NewLine + ex.ToString());
		}
	}
}
