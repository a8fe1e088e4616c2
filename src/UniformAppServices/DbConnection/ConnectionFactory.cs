using System.Configuration;
using System.Data.OleDb;

namespace GALRENO.UniformAppServices.DbConnection
{
	public class ConnectionFactory
	{
		private ConnectionFactory(){}

		/// <summary>
		/// A new, unopened connection on the connection string that the application's config file
		/// names by the DatabaseID (connectionStrings, add name="DatabaseID").
		/// </summary>
		public static OleDbConnection CreateOledbConnection(string strDatabaseID)
		{
			ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[strDatabaseID];
			if (settings == null)
			{
				throw new UniformException("No connection string is configured for the DatabaseID \"" + strDatabaseID + "\".");
			}
			return new OleDbConnection(settings.ConnectionString);
		}
	}
}
