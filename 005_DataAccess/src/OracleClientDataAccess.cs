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
                if (!ConnectServer())
                {
                    return false;
                }
            }
            try
            {
                OracleDataAdapter ad = new OracleDataAdapter();
                OracleCommand cmd = new OracleCommand(SQL_GetAllRecordFromDemand(dt.TableName), conn as OracleConnection);
                ad.SelectCommand = cmd;
                OracleCommandBuilder comBuild = new OracleCommandBuilder(ad);
                comBuild.ConflictOption = ConflictOption.OverwriteChanges;

                OracleTransaction trans = (conn as OracleConnection).BeginTransaction();
                cmd.Transaction = trans;
                try
                {
                    ad.FillSchema(dt, SchemaType.Mapped);
                    ad.Update(dt);
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    try
                    {
                        trans.Rollback();
                    }
                    catch (Exception exRollback)
                    {
                        if (bImmediatelyClose) CloseServer();
                        CommonClass.SaveExceptionSqlParameterToFile(exRollback, dt.TableName);
                        return false;
                    }
                    if (bImmediatelyClose) CloseServer();
                    CommonClass.SaveExceptionSqlParameterToFile(ex, dt.TableName);
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (bImmediatelyClose) CloseServer();
                CommonClass.SaveExceptionSqlParameterToFile(ex, dt.TableName);
                return false;
            }
            if (bImmediatelyClose) CloseServer();
            return true;
        }
    }
}
