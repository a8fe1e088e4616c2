// STAND-IN for System.Data.OleDb: the OLE DB provider runs on Windows only and Oracle not at all
// here, so these classes hand on to Npgsql and a PostgreSQL server. They hold only the members that
// GALRENO.Persistence and its framework call, and act as Oracle would where the library counts on
// it: an anonymous block "BEGIN ...; END;" runs as one PL/pgSQL DO block, TO_DATE( keeps the time
// of day (TO_TIMESTAMP), integer scalar results come back as decimal (Oracle NUMBER), and a row
// locked NOWAIT (lock_not_available) gives an error whose message starts ORA-00054.
using System.Data;
using Npgsql;

namespace System.Data.OleDb
{
	public class OleDbConnection : IDisposable
	{
		private NpgsqlConnection m_connection;

		public OleDbConnection(string strConnectionString)
		{
			m_connection = new NpgsqlConnection(strConnectionString);
		}

		public ConnectionState State
		{
			get { return m_connection.State; }
		}

		internal NpgsqlConnection NpgsqlConnection
		{
			get { return m_connection; }
		}

		public void Open()
		{
			m_connection.Open();
		}

		public void Close()
		{
			m_connection.Close();
		}

		public void Dispose()
		{
			m_connection.Dispose();
		}

		/// <summary>
		/// PostgreSQL has no Chaos level: it runs as ReadUncommitted, which PostgreSQL treats as
		/// ReadCommitted. The level asked for is the one reported.
		/// </summary>
		public OleDbTransaction BeginTransaction(IsolationLevel isolationLevel)
		{
			IsolationLevel level = (isolationLevel == IsolationLevel.Chaos) ? IsolationLevel.ReadUncommitted : isolationLevel;
			return new OleDbTransaction(this, m_connection.BeginTransaction(level), isolationLevel);
		}
	}

	public class OleDbTransaction
	{
		private OleDbConnection m_connection;
		private NpgsqlTransaction m_transaction;
		private IsolationLevel m_eIsolationLevel;

		internal OleDbTransaction(OleDbConnection connection, NpgsqlTransaction transaction, IsolationLevel isolationLevel)
		{
			m_connection = connection;
			m_transaction = transaction;
			m_eIsolationLevel = isolationLevel;
		}

		public OleDbConnection Connection
		{
			get { return m_connection; }
		}

		public IsolationLevel IsolationLevel
		{
			get { return m_eIsolationLevel; }
		}

		internal NpgsqlTransaction NpgsqlTransaction
		{
			get { return m_transaction; }
		}

		public void Commit()
		{
			m_transaction.Commit();
		}

		public void Rollback()
		{
			m_transaction.Rollback();
		}
	}

	public class OleDbParameter : NpgsqlParameter
	{
	}

	public class OleDbCommand : IDisposable
	{
		private const string LOCK_NOT_AVAILABLE = "55P03";
		private NpgsqlCommand m_command;

		public OleDbCommand(string strSql, OleDbConnection connection, OleDbTransaction transaction)
		{
			m_command = new NpgsqlCommand(translateSql(strSql), connection.NpgsqlConnection,
				transaction == null ? null : transaction.NpgsqlTransaction);
		}

		public CommandType CommandType
		{
			get { return m_command.CommandType; }
			set { m_command.CommandType = value; }
		}

		public NpgsqlParameterCollection Parameters
		{
			get { return m_command.Parameters; }
		}

		public object ExecuteScalar()
		{
			try
			{
				object objResult = m_command.ExecuteScalar();
				if (objResult is short || objResult is int || objResult is long)
				{
					objResult = Convert.ToDecimal(objResult);
				}
				return objResult;
			}
			catch (PostgresException ex) when (ex.SqlState == LOCK_NOT_AVAILABLE)
			{
				throw lockNotAvailable(ex);
			}
		}

		public int ExecuteNonQuery()
		{
			try
			{
				return m_command.ExecuteNonQuery();
			}
			catch (PostgresException ex) when (ex.SqlState == LOCK_NOT_AVAILABLE)
			{
				throw lockNotAvailable(ex);
			}
		}

		public IDataReader ExecuteReader()
		{
			try
			{
				return m_command.ExecuteReader();
			}
			catch (PostgresException ex) when (ex.SqlState == LOCK_NOT_AVAILABLE)
			{
				throw lockNotAvailable(ex);
			}
		}

		public void Dispose()
		{
			m_command.Dispose();
		}

		private static Exception lockNotAvailable(PostgresException ex)
		{
			return new NpgsqlException("ORA-00054: resource busy and acquire with NOWAIT specified", ex);
		}

		// Oracle's anonymous block becomes a DO block, and TO_DATE keeps the time of day as Oracle's does.
		private static string translateSql(string strSql)
		{
			string strTranslated = strSql.Replace("TO_DATE(", "TO_TIMESTAMP(").Trim();
			if (strTranslated.StartsWith("BEGIN ") && strTranslated.EndsWith("END;"))
			{
				return "DO $oledb$ " + strTranslated.Substring(0, strTranslated.Length - 1) + " $oledb$";
			}
			return strTranslated;
		}
	}
}
