/*
 * Writes a DataTable's pending changes to Oracle by connecting on demand, then building an adapter
 * from the table name and handing an OracleCommandBuilder to UpdateDataTableByBuilder.
 */
using System;
using System.Data;
using System.Data.OracleClient;

namespace DataAccess
{
    public partial class OracleClientDataAccess
    {
        /// <summary>
        /// 更新DATATABLE
        /// </summary>
        /// <param name="dt">要更新的DATATABLE</param>
        /// <returns>true or false</returns>
        public override bool UpdateDataTable(DataTable dt)
        {
            if (!bSuccess)
            {
                // A failed connect returns false here, and ConnectServer has already logged the
                // exception.
                if (!ConnectServer())
                {
                    return false;
                }
            }
            // The adapter's select query comes from dt.TableName.
            OracleDataAdapter ad = new OracleDataAdapter(SQL_GetAllRecordFromDemand(dt.TableName), conn as OracleConnection);
            return UpdateDataTableByBuilder(dt, ad, new OracleCommandBuilder(ad));
        }
    }
}
