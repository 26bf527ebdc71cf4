/*
 * Supplies SQLite data access objects, selected by DataAccessClass for type code 5; every
 * GetDataAccess call builds a new SQLiteDataAccess from the connection string.
 */
namespace DataAccess
{
    /// <summary>
    /// Sqlite普通連線類庫的抽象工廠實作對象
    /// </summary>
    public class SQLiteDataAccessFactory : IDataAccessFactory
    {
        /// <summary>
        /// 建立一個實作了IDataAccessFactory介面的Sqlite連線方式資料庫訪問物件
        /// </summary>
        /// <param name="_strConnectString">連線字串</param>
        /// <returns>IDataAccess對象</returns>
        public IDataAccess GetDataAccess(string _strConnectString)
        {
            return new SQLiteDataAccess(_strConnectString);
        }
    }
}
