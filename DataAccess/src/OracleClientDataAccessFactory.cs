/*
 * Supplies Oracle data access objects to DataAccessClass, which picks this factory for type code
 * 3; each GetDataAccess call returns a new OracleClientDataAccess built on the given connection
 * string.
 */
namespace DataAccess
{
    /// <summary>
    /// ADO.NET普通連線OracleClient連線類庫的抽象工廠實作對象
    /// </summary>
    public class OracleClientDataAccessFactory : IDataAccessFactory
    {
        #region IDataAccessFactory 成員

        /// <summary>
        /// 建立一個實作了IDataAccessFactory介面的OracleClient連線方式資料庫訪問物件
        /// </summary>
        /// <param name="_strConnectString">連線字串</param>
        /// <returns>IDataAccess對象</returns>
        public IDataAccess GetDataAccess(string _strConnectString)
        {
            return new OracleClientDataAccess(_strConnectString);
        }

        #endregion
    }
}
