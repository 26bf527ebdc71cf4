/*
 * Supplies ODBC data access objects: GetDataAccess wraps the given connection string in a new
 * OdbcDataAccess on each call and keeps no state of its own.
 */
namespace DataAccess
{
    /// <summary>
    /// ODBC普通連線類庫的抽象工廠實作對象
    /// </summary>
    public class OdbcDataAccessFactory : IDataAccessFactory
    {
        #region IDataAccessFactory 成員

        /// <summary>
        /// 建立一個實作了IDataAccessFactory介面的ODBC連線方式資料庫訪問物件
        /// </summary>
        /// <param name="_strConnectString">連線字串</param>
        /// <returns>IDataAccess物件</returns>
        public IDataAccess GetDataAccess(string _strConnectString)
        {
            return new OdbcDataAccess(_strConnectString);
        }

        #endregion
    }
}
