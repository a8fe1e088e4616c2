/*
 * Static wrappers over OleDbCommand that all build their command through prepareCommand. It opens
 * the connection when it is not open, binds the command to the connection and the optional
 * transaction, and adds any parameters. Scalar and non-query commands are disposed once they have
 * run, but reader commands are not. The transaction overloads take their connection from the
 * transaction.
 */
using System.Data;
using System.Data.OleDb;

namespace GALRENO.DataAccess
{
	/// <summary>
	/// Runs SQL on an OLE DB connection or transaction. A closed connection is opened and left open:
	/// the caller owns it.
	/// </summary>
	public class OleDbHelper
	{
		/// <summary>
		/// The private constructor prevents instances; every member is static.
		/// </summary>
		private OleDbHelper(){}

		public static object ExecuteScalar(OleDbConnection connection, CommandType commandType, string strSql)
		{
			using (OleDbCommand command = prepareCommand(connection, null, commandType, strSql, null))
			{
				return command.ExecuteScalar();
			}
		}

		public static object ExecuteScalar(OleDbTransaction transaction, CommandType commandType, string strSql)
		{
			using (OleDbCommand command = prepareCommand(transaction.Connection, transaction, commandType, strSql, null))
			{
				return command.ExecuteScalar();
			}
		}

		public static int ExecuteNonQuery(OleDbConnection connection, CommandType commandType, string strSql)
		{
			// This overload passes no transaction and no parameters.
			return ExecuteNonQuery(null, connection, commandType, strSql, null);
		}

		public static int ExecuteNonQuery(OleDbTransaction transaction, OleDbConnection connection, CommandType commandType,
			string strSql, OleDbParameter[] parameters)
		{
			using (OleDbCommand command = prepareCommand(connection, transaction, commandType, strSql, parameters))
			{
				return command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The caller closes the reader.
		/// </summary>
		public static IDataReader ExecuteReader(OleDbConnection connection, CommandType commandType, string strSql)
		{
			// The command is not disposed here because the reader that is returned still uses it.
			return prepareCommand(connection, null, commandType, strSql, null).ExecuteReader();
		}

		/// <summary>
		/// The caller closes the reader.
		/// </summary>
		public static IDataReader ExecuteReader(OleDbTransaction transaction, CommandType commandType, string strSql)
		{
			return prepareCommand(transaction.Connection, transaction, commandType, strSql, null).ExecuteReader();
		}

		private static OleDbCommand prepareCommand(OleDbConnection connection, OleDbTransaction transaction,
			CommandType commandType, string strSql, OleDbParameter[] parameters)
		{
			if (connection.State != ConnectionState.Open)
			{
				connection.Open();
			}

			// A null transaction gives a command that runs outside any transaction.
			OleDbCommand command = new OleDbCommand(strSql, connection, transaction);
			command.CommandType = commandType;
			// A null parameters array adds nothing. Each parameter is added to this command, so
			// the same OleDbParameter instances should not be reused in another command at the
			// same time.
			if (parameters != null)
			{
				foreach (OleDbParameter parameter in parameters)
				{
					command.Parameters.Add(parameter);
				}
			}
			return command;
		}
	}
}
