/*
 * Creates a new SqlClientDataAccess for the given connection string on every GetDataAccess call.
 */
namespace DataAccess {
	public class SqlClientDataAccessFactory : IDataAccessFactory {
		#region IDataAccessFactory 成员

		public IDataAccess GetDataAccess(string _strConnectString) {
			return new SqlClientDataAccess(_strConnectString);
		}

		#endregion IDataAccessFactory 成员
	}
}
