/*
 * Returns a new OleDbDataAccess for each call; nothing is cached or shared.
 */
using System.Data.OleDb;


namespace DataAccess
{
    public class OleDbDataAccessFactory : IDataAccessFactory
    {
        public IDataAccess GetDataAccess(string _strConnectString)
        {
            //Access
            return new OleDbDataAccess(_strConnectString);
        }
    }
}
