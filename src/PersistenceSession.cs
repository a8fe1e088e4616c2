using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;

using GALRENO.Persistence.ORMetadata;
using GALRENO.Persistence.Auditing;
using GALRENO.Persistence.QueryObjects;
using GALRENO.UniformAppServices;
using GALRENO.UniformAppServices.DbConnection;
using GALRENO.UniformAppServices.LogService;
using GALRENO.DataAccess;

namespace GALRENO.Persistence
{
	/// <summary>
	/// The manager interface that must be used for all Persistence/database interaction.  This is
	/// the interface used to load, update, delete and otherwise interact with data.
	/// </summary>
	/// <remarks>
	/// <para>To ensure that any transaction commit or rollback calls are applied to all operations on
	/// this connection, <see cref="PersistenceSession"/> should always be used within a using block:</para>
	///	<code>
	/// using (PersistenceSession session = new PersistenceSession(strDatabaseID))
	/// {
	/// 	// Data interaction routines here.
	/// }
	/// 	</code>
	/// </remarks>
	public class PersistenceSession : IDisposable
	{
		#region -- Private Instance Fields section --
		/// <summary>
		/// Writes and transactions always use this connection. Reads use m_NonTxConnection unless
		/// UseTransactionalConnectionForRetrieval is set. Both connections are built from the same
		/// DatabaseID but are separate connections.
		/// </summary>
		private OleDbConnection m_TxConnection;
		private OleDbConnection m_NonTxConnection;
		/// <summary>
		/// This defaults to false, so reads normally run on the second connection. They are not
		/// guaranteed to see rows written in this session's uncommitted transaction.
		/// </summary>
		private bool m_bUseTransactionalConnectionForRetrieval;
		private OleDbTransaction m_transaction;
		private bool m_bInTransaction;
		private bool m_bLogDebugSql;
		private string m_strDatabaseID;
		private string m_strLastExecutedSql;
		private Hashtable m_htTrackedObjects = new Hashtable();
		#endregion

		/// <summary>
		/// Creates and returns a new, empty instance of <c>PersistenceSession</c> using the Persistence (creational ORM tool) component.
		/// </summary>
		/// <param name="strDatabaseID">The GALRENO DatabaseID.  This must correspond to a connection string so that 
		/// we can create a valid connection.</param>
		public PersistenceSession(string strDatabaseID)
		{
			// No connection is created here. Each connection is created on first use.
			m_strDatabaseID = strDatabaseID;
		}

		/// <summary>
		/// Releases all held resources currently being consumed by this PersistenceSession instance.
		/// This will close and reset any database connections as required.
		/// </summary>
		~PersistenceSession() 
		{
			// This passes false so that the connections and transaction, which are managed
			// objects, are not touched from the finalizer thread. It only marks the instance as
			// disposed.
			InternalDispose(false);
		}

		#region -- Public Instance Properties section --
		/// <summary>
		/// Directs this class to log every SQL statement that is executed
		/// during operation.
		/// </summary>
		public bool LogDebugSql
		{
			get { return m_bLogDebugSql; }
			set { m_bLogDebugSql = value; }
		}

		/// <summary>
		/// Holds the database identifier for this session.
		/// </summary>
		public string DatabaseID
		{
			get
			{
				return m_strDatabaseID; 
				
			}
		}

		/// <summary>
		/// Directs retrieval methods to use the transaction connection if
		/// a transaction is also active.
		/// </summary>
		public bool UseTransactionalConnectionForRetrieval
		{
			get { return m_bUseTransactionalConnectionForRetrieval; }
			set { m_bUseTransactionalConnectionForRetrieval = value; }
		}

		/// <summary>
		/// Holds the current transaction associated with this PersistenceSession.
		/// Client code should never use this but can delegate handling of transaction
		/// to other classes by passing it as a parameter.
		/// </summary>
		public OleDbTransaction Transaction
		{
			// This is null whenever no transaction is active, including after a commit or
			// rollback.
			get { return m_transaction; }
		}


		/// <summary>
		/// Holds the last SQL statement executed by this PersistenceSession.
		/// </summary>
		public string LastExecutedSql
		{
			get { return m_strLastExecutedSql; }
		}

		
		/// <summary>
		/// Holds access to the database connection to use when retrieving.
		/// This is either the active transaction connection or a non-transactional
		/// connection.
		/// </summary>
		public OleDbConnection RetrieveConnection
		{
			// This may create the connection but never opens it and never attaches the
			// transaction.
			get {return this.getRetrieveConnection; }
		}
		#endregion

		#region -- Private Instance Properties section --
		/// <summary>
		/// The connection is created lazily and not opened here. Within this class, only
		/// BeginTransaction opens it.
		/// </summary>
		private OleDbConnection getTransactionalConnection
		{
			get
			{
				if (m_TxConnection == null)
				{
					m_TxConnection = ConnectionFactory.CreateOledbConnection(m_strDatabaseID);
				}
				return m_TxConnection;
			}
		}

		private OleDbConnection getNonTransactionalConnection
		{
			get
			{
				if (m_NonTxConnection == null)
				{
					m_NonTxConnection = ConnectionFactory.CreateOledbConnection(m_strDatabaseID);
				}
				return m_NonTxConnection;
			}
		}

		/// <summary>
		/// This chooses only the connection, not the transaction. With the flag set and no
		/// transaction active, it still returns the transactional connection.
		/// </summary>
		private OleDbConnection getRetrieveConnection
		{
			get
			{
				if (m_bUseTransactionalConnectionForRetrieval)
				{
					return this.getTransactionalConnection;
				}
				else
				{
					return this.getNonTransactionalConnection;
				}
			}
		}
		#endregion

		#region -- IDisposable Members --

		private bool m_bDisposed = false;
		/// <summary>
		/// Releases all resources held by this instance of <c>PersistenceSession</c>.
		/// </summary>
		public void Dispose()
		{
			InternalDispose(true);
			// This comes after the cleanup so the finalizer does not run a second pass on an
			// already disposed instance.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Inherited from IDisposable.
		/// </summary>
		/// <param name="disposing">A flag used to determine if the function is being called
		/// through the Dispose call or from the destructor.</param>
		protected virtual void InternalDispose(bool disposing)
		{
			// Repeated Dispose calls are no-ops once this flag is set.
			if(!m_bDisposed)
			{
				if(disposing)
				{
					//Rollback any transactions
					if(m_bInTransaction && m_transaction != null)
					{
						RollbackTransaction();
					}

					// Dispose of NonTx connection if still active.
					if (m_NonTxConnection != null)
					{
						if (m_NonTxConnection.State == ConnectionState.Open)
						{
							m_NonTxConnection.Close();
						}
						m_NonTxConnection.Dispose();
						m_NonTxConnection = null;

						ProcessScopedLog.Debug("Non-transactional database connection disposed.");
					}

					// Dispose of Tx connection if still active.
					if (m_TxConnection != null)
					{
						if (m_TxConnection.State == ConnectionState.Open)
						{
							m_TxConnection.Close();
						}
						m_TxConnection.Dispose();
						m_TxConnection = null;

						ProcessScopedLog.Debug("Transactional database connection disposed.");
					}

				}

				m_bDisposed = true;
			}
		}
		#endregion

		#region -- Public Instance Methods section --
		/// <summary>
		/// Attempts to start a new database transaction at the read-committed isolation level.
		/// </summary>
		/// <remarks>
		/// <para>This method will only throw an error if this class instance is already within
		/// a database transaction.</para>
		/// <para>Calls to CommitTransaction and RollbackTransaction will explicitly terminate
		/// this session's handling of a transaction but you can also call this class's 
		/// instance Dispose method to terminate the transaction.  This class can safely handle
		/// multiple calls to either CommitTransaction, RollbackTransaction or Dispose without
		/// causing any errors.</para>
		/// </remarks>
		public void BeginTransaction()
		{
			this.BeginTransaction(TransactionIsolationLevel.ReadCommitted);
		}


		/// <summary>
		/// Attempts to start a new database transaction at the specified isolation level.
		/// </summary>
		/// <remarks>
		/// <para>This method will only throw an error if this class instance is already within
		/// a database transaction.</para>
		/// <para>Calls to CommitTransaction and RollbackTransaction will explicitly terminate
		/// this session's handling of a transaction but you can also call this class's 
		/// instance Dispose method to terminate the transaction.  This class can safely handle
		/// multiple calls to either CommitTransaction, RollbackTransaction or Dispose without
		/// causing any errors.</para>
		/// </remarks>
		/// <param name="isolationLevel">The isolation level of the begin transaction call.</param>
		public void BeginTransaction(TransactionIsolationLevel isolationLevel)
		{
			// Any enum value not listed in the switch falls back to ReadCommitted.
			IsolationLevel level = IsolationLevel.ReadCommitted;
			switch(isolationLevel)
			{
				case TransactionIsolationLevel.Chaos:
					level = IsolationLevel.Chaos;
					break;
				case TransactionIsolationLevel.ReadUncommitted:
					level = IsolationLevel.ReadUncommitted;
					break;
				case TransactionIsolationLevel.ReadCommitted:
					level = IsolationLevel.ReadCommitted;
					break;
				case TransactionIsolationLevel.RepeatableRead:
					level = IsolationLevel.RepeatableRead;
					break;
				case TransactionIsolationLevel.Serializable:
					level = IsolationLevel.Serializable;
					break;
			}			

			// The connection is reused across transactions and opened only when it is not already
			// open.
			if (this.getTransactionalConnection.State != ConnectionState.Open)
			{
				getTransactionalConnection.Open();
			}
			// OleDbConnection refuses a second pending transaction, so calling this twice throws
			// here before m_transaction is overwritten.
			m_transaction = this.getTransactionalConnection.BeginTransaction(level);
			// The flag is set only after the transaction exists, so a failed begin leaves the
			// session outside a transaction.
			m_bInTransaction = true;
			ProcessScopedLog.Debug("Transaction Started, isolation level is " + m_transaction.IsolationLevel.ToString() + ".");
		}


		/// <summary>
		/// Requests the current database transaction if there is one to be rolled back.
		/// </summary>
		public void RollbackTransaction()
		{
			// Without a transaction this only logs. The flag is cleared either way, so repeated
			// calls do not throw. If Rollback itself throws, m_transaction and the flag keep their
			// values.
			if (m_transaction != null)
			{
				m_transaction.Rollback();
				m_transaction = null;
				ProcessScopedLog.Debug("Transaction Aborted.");
			}
			else
			{
				ProcessScopedLog.Debug("A call to RollbackTransaction could not be executed as there is no current " +
					"transaction for the PersistenceSession.");
			}
			m_bInTransaction = false;
		}


		/// <summary>
		/// Requests the current database transaction to be committed.
		/// </summary>
		public void CommitTransaction()
		{
			// Without a transaction nothing is committed, but the flag is still cleared and the
			// message still logged.
			if (m_transaction != null)
			{
				m_transaction.Commit();
				m_transaction = null;
			}
			m_bInTransaction = false;
			ProcessScopedLog.Debug("Transaction Commited.");
		}

		/// <summary>
		/// Executes a SELECT COUNT SQL statement and returns the integer result.
		/// </summary>
		/// <param name="selectCount">The select statement to execute.</param>
		/// <returns>An integer, the result of the select count query.</returns>
		/// <exception cref="ArgumentNullException">The selectCount parameter may not be null.</exception>
		public int SelectCount(SelectCountStatement selectCount)
		{
			if (selectCount == null)
			{
				throw new ArgumentNullException("selectCount");
			}

			return SelectCount(selectCount.GetSql());
		}

		/// <summary>
		/// Executes a SELECT COUNT SQL statement and returns the integer result.
		/// </summary>
		/// <param name="strSql">The select statement to execute.</param>
		/// <returns>An integer, the result of the select count query.</returns>
		/// <exception cref="ArgumentException">The strSql parameter may not be null or empty.  In addition
		/// the strSql parameter msut contain a valid SELECT COUNT(...) SQL statement.</exception>
		public int SelectCount(string strSql)
		{
			if (StringUtils.StringIsNullOrEmpty(strSql))
			{
				throw new ArgumentException("SELECT COUNT SQL may not be null or empty.", "strSql");
			}

			// The match is case sensitive and needs exactly one space. "select count" or "SELECT
			// COUNT" is rejected, while any string containing "SELECT COUNT" anywhere passes.
			if (strSql.IndexOf("SELECT COUNT") < 0)
			{
				throw new ArgumentException("SQL string does not contain a SELECT COUNT statement.", "strSql");
			}

			logDebugSql(strSql);

			object objResult = null;
			try
			{
				// This passes only the connection, never m_transaction, even when
				// UseTransactionalConnectionForRetrieval is set and a transaction is active.
				// SelectCountEx is the overload that runs the count inside the transaction.
				objResult = OleDbHelper.ExecuteScalar(this.getRetrieveConnection, CommandType.Text, strSql);
			}
			catch (Exception ex)
			{
				logErrorSql(strSql, ex); 
				throw;
			}

			// The scalar is unboxed straight to decimal, so the provider must return a boxed
			// decimal. Any other numeric type throws InvalidCastException, and a null result
			// throws NullReferenceException. Convert.ToInt32 then rounds, so 42m gives 42, and a
			// count above Int32.MaxValue throws OverflowException.
			decimal dcmlResult = (decimal)objResult;
			return Convert.ToInt32(dcmlResult);
		}

		/// <summary>
		/// Executes a SELECT COUNT SQL statement and returns the integer result.
		/// This will use the Transactional Connection if one is active and
		/// <see cref="UseTransactionalConnectionForRetrieval"/> is true.
		/// </summary>
		/// <param name="selectCount">The select statement to execute.</param>
		/// <returns>An integer, the result of the select count query.</returns>
		/// <exception cref="ArgumentNullException">The selectCount parameter may not be null.</exception>
		public int SelectCountEx(SelectCountStatement selectCount)
		{
			if (selectCount == null)
			{
				throw new ArgumentNullException("selectCount");
			}

			return SelectCountEx(selectCount.GetSql());
		}

		/// <summary>
		/// Executes a SELECT COUNT SQL statement and returns the integer result.
		/// This will use the Transactional Connection if one is active and
		/// <see cref="UseTransactionalConnectionForRetrieval"/> is true.
		/// </summary>
		/// <param name="strSql">The select statement to execute.</param>
		/// <returns>An integer, the result of the select count query.</returns>
		/// <exception cref="ArgumentException">The strSql parameter may not be null or empty.  In addition
		/// the strSql parameter msut contain a valid SELECT COUNT(...) SQL statement.</exception>
		public int SelectCountEx(string strSql)
		{
			if (StringUtils.StringIsNullOrEmpty(strSql))
			{
				throw new ArgumentException("SELECT COUNT SQL may not be null or empty.", "strSql");
			}

			if (strSql.IndexOf("SELECT COUNT") < 0)
			{
				throw new ArgumentException("SQL string does not contain a SELECT COUNT statement.", "strSql");
			}

			logDebugSql(strSql);

			object objResult = null;
			try
			{
				// Use the transactional connection if we are retrieving on the
				// tx connection and a transaction is active.  This occurs when
				// we are inserting/updating/deleting and then wish to retrieve
				// using the same connection.
				if (m_bUseTransactionalConnectionForRetrieval && m_transaction != null)
				{
					objResult = OleDbHelper.ExecuteScalar(m_transaction, CommandType.Text, strSql);
				}
				else
				{
					objResult = OleDbHelper.ExecuteScalar(this.getRetrieveConnection, CommandType.Text, strSql);
				}
			}
			catch (Exception ex)
			{
				logErrorSql(strSql, ex); 
				throw;
			}

			// Same rule as SelectCount: the result must be a boxed decimal, and counts above
			// Int32.MaxValue overflow.
			decimal dcmlResult = (decimal)objResult;
			return Convert.ToInt32(dcmlResult);
		}

		/// <summary>
		/// Inserts the specified object into the database.  The object is not required
		/// to be of a specific type but it must have a ClassToDbMap configured for it.
		/// </summary>
		/// <remarks>If any throwable exception occurs we log the sql to log4net and throw exception
		/// to caller.</remarks>
		/// <param name="obj">The object to insert.</param>
		/// <exception cref="ArgumentNullException">The obj parameter cannot be null.</exception>
		public void InsertObject(object obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			// If an object has U_VERSION defined we want to initialize it to 0
			// since this is a new object.  Othesize we might include non-null
			// u_version values and never be able to update it later.
			U_VersionOptimisticLocking.InitializeUVersion(obj);

			if (obj is IHasRowLevelAuditing)
			{
				RowLevelAuditor.AuditCreate((IHasRowLevelAuditing)obj);
			}

			string strSql = SqlBuilder.BuildInsertSql(obj, true);

            logDebugSql(strSql);

            try
            {
                // With no transaction, the statement still runs on the transactional connection
                // and is committed on its own.
                if (m_transaction != null)
                {
                    OleDbHelper.ExecuteNonQuery(m_transaction, this.getTransactionalConnection, CommandType.Text,
                                                strSql, new OleDbParameter[0]);
                }
                else
                {
                    OleDbHelper.ExecuteNonQuery(this.getTransactionalConnection, CommandType.Text, strSql);
                }
            }
            catch (Exception ex)
            {
                logErrorSql(strSql, ex);
                throw;
            }
		}

		/// <summary>
		/// Inserts an array of objects, one at a time, into the database.
		/// </summary>
		/// <param name="objs">The array of objects to be inserted.</param>
		/// <exception cref="ArgumentNullException">The objs parameter may not be null.</exception>
		public void InsertObjects(object[] objs)
		{
			if (objs == null)
			{
				throw new ArgumentNullException("objs");
			}

			// No transaction is begun here. A failure part-way, including a null element, leaves
			// earlier inserts in place unless the caller wrapped the call in a transaction.
			foreach (object obj in objs)
			{
				InsertObject(obj);
			}
		}
		
		/// <summary>
		/// Updates the specified object in the database.  The object is not required
		/// to be of a specific type but it must have a ClassToDbMap configured for it.
		/// </summary>
		/// <remarks>If any throwable exception occurs we log the sql to log4net and throw exception
		/// to caller.</remarks>
		/// <param name="obj">The object to update.</param>
		/// <exception cref="ArgumentNullException">The obj parameter may not be null.</exception>
		public void UpdateObject(object obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			string strSql = null;
			// This is captured before checkUVersionAndLockRowForUpdate, which may begin a
			// transaction. The flag records whether the caller already had one, so only a
			// transaction begun inside this call is committed or rolled back here.
			bool bOwnTransaction = (m_transaction == null);
			if (obj is IHasRowLevelAuditing)
			{
				// This runs before the version check, so obj's audit values are already changed
				// even if the check then refuses the update.
				RowLevelAuditor.AuditUpdate((IHasRowLevelAuditing)obj);
			}

			try
			{
				// First check whether the record exists and if it
				// does check for optimistic locking through a u_version
				// and lock the record for update if the owning ClassMap
				// is using such a scheme.
				// If this function does not throw an error we can consider
				// the update to be safe.  If a U_VERSION is defined
				// but the object's u_version and the table's u_version
				// do not exactly match the function will throw an error.
				checkUVersionAndLockRowForUpdate(obj);

				strSql = SqlBuilder.BuildUpdateByPrimaryKeySql(obj, true);

				logDebugSql(strSql);

				if (m_transaction != null)
				{
					OleDbHelper.ExecuteNonQuery(m_transaction, this.getTransactionalConnection, CommandType.Text, strSql,
						new OleDbParameter[0]);
				}
				else
				{
					OleDbHelper.ExecuteNonQuery(this.getTransactionalConnection, CommandType.Text, strSql);
				}

				// A transaction begun above to lock the versioned row is this call's own.
				if (bOwnTransaction && m_transaction != null)
				{
					this.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				// strSql is null when the failure happens before the SQL is built. logErrorSql
				// skips null, and the version check has already logged its own query.
				logErrorSql(strSql, ex); 
				// A transaction the caller began is left open for the caller to commit or roll
				// back. Only one begun by the version check is rolled back here.
				if (bOwnTransaction && m_transaction != null)
				{
					this.RollbackTransaction();
				}
				throw;
			}
		}

		/// <summary>
		/// Updates an array of objects, one at a time, into the database.
		/// </summary>
		/// <param name="objs">The array of objects to be updated.</param>
		/// <exception cref="ArgumentNullException">The objs parameter may not be null.</exception>
		public void UpdateObjects(object[] objs)
		{
			if (objs == null)
			{
				throw new ArgumentNullException("objs");
			}

			// Each element goes through UpdateObject. Without a caller transaction, each versioned
			// update is committed separately.
			foreach (object obj in objs)
			{
				UpdateObject(obj);
			}
		}

		#region -- These methods are likely to be removed in the future. --
		public void ExecuteLiteralSql(string strSql)
		{
			if (StringUtils.StringIsNullOrEmpty(strSql))
			{
				throw new ArgumentException("Literal SQL statement may not be null or empty.", "strSql");
			}

			try
			{
				logDebugSql(strSql);

				// The statement joins the active transaction if there is one. Otherwise it runs on
				// its own on the transactional connection.
				if (m_transaction != null)
				{
					OleDbHelper.ExecuteNonQuery(m_transaction, this.getTransactionalConnection, CommandType.Text, strSql,
						new OleDbParameter[0]);
				}
				else
				{
					OleDbHelper.ExecuteNonQuery(this.getTransactionalConnection, CommandType.Text, strSql);
				}
			}
			catch (Exception ex)
			{
				logErrorSql(strSql, ex); 
				throw;
			}
		}
		#endregion

		/// <summary>
		/// Deletes the specified object from the database.  The object is not required
		/// to be of a specific type but it must have a ClassToDbMap configured for it.  The
		/// delete command will also attempt to read any cascading object deletion rules on 
		/// the object's class map and include all child data deletion queries in this delete
		/// statement.
		/// </summary>
		/// <remarks>If any throwable exception occurs we log the sql to log4net and throw exception
		/// to caller.</remarks>
		/// <param name="obj">The object to delete.</param>
		/// <param name="bDeleteRootObjectOnly">A flag used to determine if just the root object should
		/// be deleted or if the entire composite object should be deleted, as configured.</param>
		public void DeleteObject(object obj, bool bDeleteRootObjectOnly)
		{
			/*
			 * DANGER WILL ROBINSON, HERE BE DRAGONS BEYOND THIS POINT.
			 * 
			 * All the sql generated here is from the .NET representation of a class and the object's properties.
			 * The orm config xml file is loaded by an internal component of the ORMetadataServer class and
			 * read into an OOP version of all the configured mappings in that file.  The original Java version
			 * of Persistence did a number of things that do not exist here in the C# version because there is no
			 * reliable code injection function in C# that allows for loading code from files as part of executing
			 * the program using pre-compiled code.  The only other option is the reflection API or CodeDom but it
			 * is quite convulated to use both successfully with any degree of granular control to the same level as the
			 * code injection function in the Java version of Persistence.  This means however that we must write every SQL
			 * statement that should be executed against the database through the Persistence tool carefully
			 * because we have no ability to execute operations on the .NET representation of enumerated classes.
			 * We can only execute operations on tables and columns directly, as configured in the XML configuration
			 * file used by Persistence.  For this reason we generate as much of the literal SQL by hand as possible
			 * in this function where it can be optimized for specific types if necessary.  The end result is that
			 * all we do is apply and update and delete as configured against the configuration file directly.
			 * 
			 * The good news however is that we also get a number of other advantages in the C# version that we did
			 * not have in the Java version as we can inspect all the internal objects applicable to this operation
			 * at any time so we can rely on the ORMetadataServer to write our SQL statements for us and optimize them.
			 */

			string strSql = SqlBuilder.BuildDeleteByPrimaryKeySql(obj, false);

			// Custom delete queries transposed, in certain conditions, from the Java version of Persistence.
			if (!bDeleteRootObjectOnly)
			{
				// null means there are no child delete statements. Only the root row is then
				// deleted.
				string strCustomDeleteQuery = SqlBuilder.BuildChildDeleteQueries(obj);
				if (strCustomDeleteQuery != null)
				{
					// Child deletes follow the root delete, joined with ';'. The whole text is
					// then wrapped as "BEGIN ...; END;" so that all statements run as one command.
					// For example, "DELETE A...;DELETE B..." becomes "BEGIN DELETE A...;DELETE
					// B...; END;".
					strSql += ";" + strCustomDeleteQuery;
				}
			}
			
			// Little bit of magic to allow the OleDbHelper class to execute the
			// dynamic SQL stored in strSql.
			strSql = "BEGIN " + strSql + "; END;";

			// The logged and recorded SQL is the wrapped block, not the individual statements.
			logDebugSql(strSql);

			try
			{
				if (m_transaction != null)
				{
					OleDbHelper.ExecuteNonQuery(m_transaction, this.getTransactionalConnection, CommandType.Text, strSql,
						new OleDbParameter[0]);
				}
				else
				{
					OleDbHelper.ExecuteNonQuery(this.getTransactionalConnection, CommandType.Text, strSql);
				}
			}
			catch (Exception ex)
			{
				logErrorSql(strSql, ex); 
				throw;
			}
		}


		/// <summary>
		/// Deletes the specified object from the database.  This is equivalent to calling
		/// <c>DeleteObject(obj, false)</c> which will also invoke any cascading object deletion
		/// rules.
		/// </summary>
		/// <param name="obj">The object to delete.</param>
		public void DeleteObject(object obj)
		{
			// The default deletes the whole composite, including configured child rows.
			DeleteObject(obj, false);
		}


		/// <summary>
		/// Deletes an array of objects, one at a time, from the database.
		/// </summary>
		/// <param name="objs">The array of objects to be deleted.</param>
		/// <exception cref="ArgumentNullException">The objs parameter may not be null.</exception>
		public void DeleteObjects(object[] objs)
		{
			if (objs == null)
			{
				throw new ArgumentNullException("objs");
			}

			foreach (object obj in objs)
			{
				DeleteObject(obj);
			}
		}


		/// <summary>
		/// Retrieves a single object from the database using a SQL statement.  This routine
		/// will throw an error if more than one record is returned from the database.
		/// </summary>
		/// <param name="strSql">The SQL that will be executed.</param>
		/// <param name="type">The desired type of object to be returned.</param>
		/// <returns>A single instance of Type type holding the result of the database retrieval
		/// if found otherwise null.</returns>
		public object RetrieveObject(string strSql, Type type)
		{
			logDebugSql(strSql);

			IDataReader adoReader = null;
			object obj = null;
			try
			{
                // The transaction is used only when both the flag is set and a transaction is
                // active. Otherwise the reader comes from the retrieve connection.
                if (this.m_bUseTransactionalConnectionForRetrieval && m_transaction != null)
                {
                    adoReader = OleDbHelper.ExecuteReader(m_transaction, CommandType.Text, strSql);
                }
                else
                {
                    adoReader = OleDbHelper.ExecuteReader(getRetrieveConnection, CommandType.Text, strSql);
                }

				ClassToDbMap classMap = ORMetadataServer.GetClassToDbMap(type);
				MemberToColumnMap[] memberMaps = classMap.GetReadTableMemberMaps();
			
				// Zero rows leave obj null, and null is returned. memberMaps is only checked
				// inside loadObjectFromDataReader, so a missing mapping surfaces only when a row
				// exists.
				if (adoReader.Read())
				{
					// Load properties from retrieved record
					obj = loadObjectFromDataReader(type, adoReader, memberMaps);
				}

				// A second Read detects extra rows. The first row has already been loaded, but the
				// exception means nothing is returned.
				if (adoReader.Read())
				{
					throw new PersistenceException("Retrieve object request returned more than one record from the database.  Verify query parameters.");
				}
			}
			catch (Exception ex)
			{
				logErrorSql(strSql, ex);
				throw;
			}
			finally
			{
				// The reader is closed on every path, including the multiple-record exception.
				if (adoReader != null)
				{
					adoReader.Close();
				}
			}

			return obj;
		}

		/// <summary>
		/// Retrieves a single object from the database using a SelectStatement.  This routine
		/// will throw an error if more than one record is returned from the database.
		/// </summary>
		/// <param name="selectStatement">The select statement to be executed to retrieve the object.</param>
		/// <param name="type">The desired return type of the retrieved objects.</param>
		/// <returns>A single instance of Type type holding the result of the database retrieval if found otherwise null.</returns>
		public object RetrieveObject(SelectStatement selectStatement, Type type)
		{
			string strSql = selectStatement.GetSql();
			return RetrieveObject(strSql, type);
		}

		/// <summary>
		/// Retrieves a list of objects from the database using a SelectStatement an optionally using
		/// a PagingInfo object to specifiy which records to retrieve.
		/// </summary>
		/// <param name="selectStatement">The select statement to be executed to retrieve the objects.</param>
		/// <param name="type">The desired return type of the retrieved objects.</param>
		/// <returns>An array of instances of Type type holding the result of the database retrieval.</returns>
		public ArrayList RetrieveObjectList(SelectStatement selectStatement, Type type)
		{
			return RetrieveObjectList(selectStatement, type, null, 0);
		}

		/// <summary>
		/// Retrieves a list of objects from the database using a SelectStatement an optionally using
		/// a PagingInfo object to specifiy which records to retrieve.
		/// </summary>
		/// <param name="selectStatement">The select statement to be executed to retrieve the objects.</param>
		/// <param name="type">The desired return type of the retrieved objects.</param>
		/// <param name="lngMaxRecords">The maximum number of records to retrieve.  This overrides paging
		/// if both it and a <see cref="PagingInfo"/> object are adequate.</param>
		/// <returns>An array of instances of Type type holding the result of the database retrieval.</returns>
		public ArrayList RetrieveObjectList(SelectStatement selectStatement, Type type, long lngMaxRecords)
		{
			return RetrieveObjectList(selectStatement, type, null, lngMaxRecords);
		}

		/// <summary>
		/// Retrieves a list of objects from the database using a SelectStatement an optionally using
		/// a PagingInfo object to specifiy which records to retrieve.
		/// </summary>
		/// <param name="selectStatement">The select statement to be executed to retrieve the objects.</param>
		/// <param name="type">The desired return type of the retrieved objects.</param>
		/// <param name="pagingInfo">An optional PagingInfo object to direct this function to return records
		/// from the database on a page by page basis instead of a whole set.</param>
		/// <returns>An array of instances of Type type holding the result of the database retrieval.</returns>
		public ArrayList RetrieveObjectList(SelectStatement selectStatement, Type type, PagingInfo pagingInfo)
		{
			string strSql = selectStatement.GetSql();
			return RetrieveObjectList(strSql, type, pagingInfo, 0);
		}

		/// <summary>
		/// Retrieves a list of objects from the database using a SelectStatement an optionally using
		/// a PagingInfo object to specifiy which records to retrieve.
		/// </summary>
		/// <param name="selectStatement">The select statement to be executed to retrieve the objects.</param>
		/// <param name="type">The desired return type of the retrieved objects.</param>
		/// <param name="pagingInfo">An optional PagingInfo object to direct this function to return records
		/// from the database on a page by page basis instead of a whole set.</param>
		/// <param name="lngMaxRecords">The maximum number of records to retrieve.  This overrides paging
		/// if both it and a <see cref="PagingInfo"/> object are adequate.</param>
		/// <returns>An array of instances of Type type holding the result of the database retrieval.</returns>
		public ArrayList RetrieveObjectList(SelectStatement selectStatement, Type type, PagingInfo pagingInfo, long lngMaxRecords)
		{
			string strSql = selectStatement.GetSql();
			return RetrieveObjectList(strSql, type, pagingInfo, lngMaxRecords);
		}

		/// <summary>
		/// Retrieves a list of objects from the database using a SQL statement.
		/// </summary>
		/// <param name="strSql">The SQL that will be executed.</param>
		/// <param name="type">The desired type of object to be returned.</param>
		/// <returns>An array of instances of Type type holding the result of the database retrieval.</returns>
		public ArrayList RetrieveObjectList(string strSql, Type type)
		{
			return RetrieveObjectList(strSql, type, null, 0);
		}

		/// <summary>
		/// Retrieves a list of objects from the database using a SQL statement.
		/// </summary>
		/// <param name="strSql">The SQL that will be executed.</param>
		/// <param name="type">The desired type of object to be returned.</param>
		/// <param name="lngMaxRecords">The maximum number of records to retrieve.  This overrides paging
		/// if both it and a <see cref="PagingInfo"/> object are adequate.</param>
		/// <returns>An array of instances of Type type holding the result of the database retrieval.</returns>
		public ArrayList RetrieveObjectList(string strSql, Type type, long lngMaxRecords)
		{
			return RetrieveObjectList(strSql, type, null, lngMaxRecords);
		}

		/// <summary>
		/// Retrieves a list of objects from the database using a SQL statement using
		/// a PagingInfo object to specifiy which records to retrieve.
		/// </summary>
		/// <param name="strSql">The SQL that will be executed.</param>
		/// <param name="type">The desired type of object to be returned.</param>
		/// <param name="pagingInfo">An optional PagingInfo object to direct this function to return records
		/// from the database on a page by page basis instead of a whole set.</param>
		/// <returns>An array of instances of Type type holding the result of the database retrieval.</returns>
		public ArrayList RetrieveObjectList(string strSql, Type type, PagingInfo pagingInfo)
		{
			return RetrieveObjectList(strSql, type, pagingInfo, 0);
		}

		/// <summary>
		/// Retrieves a list of objects from the database using a SQL statement using
		/// a PagingInfo object to specifiy which records to retrieve.
		/// </summary>
		/// <param name="strSql">The SQL that will be executed.</param>
		/// <param name="type">The desired type of object to be returned.</param>
		/// <param name="pagingInfo">An optional PagingInfo object to direct this function to return records
		/// from the database on a page by page basis instead of a whole set.</param>
		/// <param name="lngMaxRecords">The maximum number of records to retrieve.  This overrides paging
		/// if both it and a <see cref="PagingInfo"/> object are adequate.</param>
		/// <returns>An array of instances of Type type holding the result of the database retrieval.</returns>
		public ArrayList RetrieveObjectList(string strSql, Type type, PagingInfo pagingInfo, long lngMaxRecords)
		{
			if (strSql == null)
			{
				throw new ArgumentNullException("strSql");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			if (lngMaxRecords < 0)
			{
				throw new ArgumentException("lngMaxRecords must be greater than or equal to zero.", "lngMaxRecords");
			}

			logDebugSql(strSql);

			int intPageIndexStart;
			int intPageIndexEnd;
			int intRecordsRead = 0;
			bool bIsPaging;
			if (pagingInfo != null)
			{
				bIsPaging = true;
				// Page numbers are 1-based and so are record positions. For example, CurrentPage 3
				// with PageSize 10 gives positions 21 through 30.
				intPageIndexStart = ((pagingInfo.CurrentPage - 1) * pagingInfo.PageSize) + 1;
				intPageIndexEnd = (pagingInfo.CurrentPage * pagingInfo.PageSize);
			}
			else
			{
				bIsPaging = false;
				intPageIndexStart = 1;
				// This value is never read when not paging, because the position check
				// short-circuits on !bIsPaging.
				intPageIndexEnd = -1; 
			}

			IDataReader adoReader = null;
			ArrayList lstResults = new ArrayList();
			try
			{
				if(m_bUseTransactionalConnectionForRetrieval && m_transaction != null)
				{
					adoReader = OleDbHelper.ExecuteReader(m_transaction, CommandType.Text, strSql);
				}
				else
				{
					adoReader = OleDbHelper.ExecuteReader(this.getRetrieveConnection, CommandType.Text, strSql);
				}

				ClassToDbMap classMap = ORMetadataServer.GetClassToDbMap(type);
				MemberToColumnMap[] memberMaps = classMap.GetReadTableMemberMaps();
				
				// Unlike RetrieveObject, a missing mapping is reported here even when the query
				// returns no rows.
				if (memberMaps == null)
				{
					throw new ORMetadataException("No Read Table MemberToColumnMaps have been configured in the ClassToDbMap for the type \"" + type.AssemblyQualifiedName + "\".");
				}

				while (adoReader.Read())
				{
					intRecordsRead++;
					// Every row is read so that ActualRecordCount covers the whole result. Only
					// rows inside the page are turned into objects.
					if (!bIsPaging || (intRecordsRead >= intPageIndexStart && intRecordsRead <= intPageIndexEnd))
					{
						object obj = loadObjectFromDataReader(type, adoReader, memberMaps);
						lstResults.Add(obj);

						// Note: We are not paging at the SQL level.  We are instead executing the full query and then
						// retrieving all results.  If the total resultset size becomes a problem we may want to direct
						// the SQL builders to use database specific SQL syntax in addition to the paging logic of the
						// PagingInfo class for specialized paging retrieval per DB Vendor.
						if (bIsPaging)
						{
							// This is incremented from whatever value pagingInfo already holds.
							// This method never resets it.
							pagingInfo.PagedRecordCount++;
						}
					}
					// The limit counts rows read, not rows returned. Zero means no limit. For
					// example, with lngMaxRecords 25, PageSize 10 and CurrentPage 3, reading stops
					// at row 25, rows 21 to 25 are returned, and ActualRecordCount is 25.
					if (lngMaxRecords > 0 && intRecordsRead == lngMaxRecords)
					{
						// We have reached the maximum record limit specified.
						break;
					}
				}

				if (bIsPaging)
				{
					// This is a ceiling division over the rows read. For example, 25 rows with
					// PageSize 10 gives 2 remainder 5, so PageCount is 3. A PageSize of 0 throws
					// DivideByZeroException.
					pagingInfo.ActualRecordCount = intRecordsRead;
					int rem = intRecordsRead % pagingInfo.PageSize;
					pagingInfo.PageCount = intRecordsRead / pagingInfo.PageSize;
					if (rem != 0)
					{
						pagingInfo.PageCount++;
					}
				}
			}
			catch (Exception ex)
			{
				logErrorSql(strSql, ex); 
				throw;
			}
			finally
			{
				if (adoReader != null)
				{
					adoReader.Close();
				}
			}

			return lstResults;	
		}

		/// <summary>
		/// Retrieves a single object from the database using a SQL statement.
		/// This will load the object and all child objects configured for the
		/// root object.  If the main retrieve functions return an non-null object
		/// all children will be loaded.  If no root object is retrieved no children
		/// will be searched for.
		/// </summary>
		/// <remarks>
		/// This function will throw an error if a 
		/// query passed to it retrieves more than a single top level parent object.
		/// </remarks>
		/// <param name="selectStatement">The select statement to be executed to retrieve the object.</param>
		/// <param name="type">The desired return type of the retrieved objects.</param>
		/// <returns>A single object including all child objects.</returns>
		public object RetrieveObjectWithChildren(SelectStatement selectStatement, Type type)
		{
			return RetrieveObjectWithChildren(selectStatement.GetSql(), type);
		}
		
		/// <summary>
		/// Retrieves a single object from the database using a SQL statement.
		/// This will load the object and all child objects configured for the
		/// root object.  If the main retrieve functions return an non-null object
		/// all children will be loaded.  If no root object is retrieved no children
		/// will be searched for.
		/// </summary>
		/// <remarks>
		/// This function will throw an error if a 
		/// query passed to it retrieves more than a single top level parent object.
		/// </remarks>
		/// <param name="strSql">The literal select SQL to be executed to retrieve the object.</param>
		/// <param name="type">The desired return type of the retrieved objects.</param>
		/// <returns>A single object including all child objects.</returns>
		public object RetrieveObjectWithChildren(string strSql, Type type)
		{
            // Children are looked up only when the root was found. A missing root returns null
            // without further queries.
            object obj = RetrieveObject(strSql, type);
            if (obj != null)
            {
                RetrieveAllChildObjectReferences(obj, type);
            }
            
			return obj;
		}

		/// <summary>
		/// Retrieves a list of objects from the database using a SELECT SQL statement.
		/// Each object in the root list result will be loaded including all children configured
		/// for each object.
		/// </summary>
		/// <param name="selectStatement">The select statement to be executed to retrieve the objects.</param>
		/// <param name="type">The desired type of object to be returned.</param>
		/// <returns>An Array list containing Objects of the specified return type and their children objects.</returns>
		public ArrayList RetrieveObjectListWithChildren(SelectStatement selectStatement, Type type)
		{
			return RetrieveObjectListWithChildren(selectStatement.GetSql(), type);
		}

		/// <summary>
		/// Retrieves a list of objects from the database using a SELECT SQL statement.
		/// Each object in the root list result will be loaded including all children configured
		/// for each object.
		/// </summary>
		/// <param name="strSql">The literal select SQL to be executed to retrieve the objects.</param>
		/// <param name="type">The desired type of object to be returned.</param>
		/// <returns>An Array list containing Objects of the specified return type and their children objects.</returns>
		public ArrayList RetrieveObjectListWithChildren(string strSql, Type type)
		{
			ArrayList lstObjects = RetrieveObjectList(strSql, type);
			if (lstObjects != null)
			{
				for(int i = 0; i < lstObjects.Count; i++)
				{
					// Each root issues its own child queries. For example, 20 roots with 3
					// auto-loaded references run 60 extra queries.
					RetrieveAllChildObjectReferences(lstObjects[i], type);
				}
			}

			return lstObjects;
		}


		/// <summary>
		/// Retrieves all child objects for a given root object.
		/// </summary>
		/// <param name="parentObj">The root object for which to retrieve children.</param>
		/// <param name="parentType">The type of the root object for which to retrieve all children.</param>
		public void RetrieveAllChildObjectReferences(object parentObj, Type parentType)
		{
			if (parentObj == null)
			{
				throw new ArgumentNullException("parentObj", "Cannot retrieve child objects for a null parent object.");
			}
			if (parentType == null)
			{
				throw new ArgumentNullException("parentType", "Cannot retrieve child objects for a null parent Type.");
			}
			
			// Get all the one-to-many child objects.
			ClassToDbMap parentClassMap = ORMetadataServer.GetClassToDbMap(parentType);

			// Only references marked LoadOnParentDetailRetrieve are loaded. Children of children
			// are not loaded, because RetrieveChildObjectReference uses the plain retrieve
			// methods.
			foreach (ObjectReference objRef in parentClassMap.ObjectReferences)
			{
				if (objRef.AutoLoadingBehaviour == ObjectReferenceAutoLoadingBehaviour.LoadOnParentDetailRetrieve)
				{
					RetrieveChildObjectReference(parentObj, parentClassMap, parentType, objRef);
				}
			}
		}


		/// <summary>
		/// Retrieves a child object for a given root object and a particular object reference.
		/// </summary>
		/// <param name="parentObj">The root object for which to retrieve children.</param>
		/// <param name="parentClassMap">The ORM configuration for the root object.</param>
		/// <param name="parentType">The type of the root object for which to retrieve all children.</param>
		/// <param name="objRef">The object reference for the child object to retrieve.</param>
		public void RetrieveChildObjectReference(object parentObj, ClassToDbMap parentClassMap, Type parentType, 
			ObjectReference objRef)
		{
			if (parentObj == null)
			{
				throw new ArgumentNullException("parentObj", "Cannot retrieve child objects for a null parent object.");
			}
			if (parentType == null)
			{
				throw new ArgumentNullException("parentType", "Cannot retrieve child objects for a null parent Type.");
			}
			if (parentClassMap == null)
			{
				throw new ArgumentNullException("parentClassMap", "Cannot retrieve child objects for a null parent ClassToDbMap.");
			}

			// Figure out the data struct type of the child
			Type typeObjRef = objRef.Type;

			// Get the ClassToDbMap for the child "data struct" class
			ClassToDbMap classMapObjRef = ORMetadataServer.GetClassToDbMap(typeObjRef);
			
			SelectStatement selectChildStatement = new SelectStatement();
			// The child filter is built from the parent's current values, so the parent's key
			// members must already be loaded.
			string strWhereClause = objRef.BuildChildObjectWhereClause(parentObj, parentClassMap, classMapObjRef);
			selectChildStatement.SearchCondition = new SearchByFreeSql(strWhereClause);
			selectChildStatement.LoadColumnAndTableListsFromClassMap(classMapObjRef);

			if (objRef is OneToManyObjectReference)
			{
				OneToManyObjectReference otmref = (OneToManyObjectReference)objRef;
				selectChildStatement.OrderBys.AddOrderBys(otmref.OrderBys);

				ArrayList lstChildObjects = null;
				// For an array member, rows are read as the element type and copied into a typed
				// array afterwards.
				if (typeObjRef.IsArray)
				{
					Type elementType = typeObjRef.GetElementType();
					lstChildObjects = RetrieveObjectList(selectChildStatement, elementType);
				}
				else
				{
					lstChildObjects = RetrieveObjectList(selectChildStatement, typeObjRef);
				}

				appendChildObjectsToParentObject(parentObj, lstChildObjects, typeObjRef, otmref);
			}
			else if (objRef is OneToOneObjectReference)
			{
				// More than one matching row throws. No matching row sets the parent's member to
				// null, replacing any earlier value.
				object objChild = RetrieveObject(selectChildStatement, typeObjRef);
				appendChildObjectToParentObject(parentObj, objChild, objRef);
			}
		}

		#endregion
		
		#region -- Private methods section --
		private void appendChildObjectToParentObject(object parentObject, object childObject, 
			ObjectReference objRef)
		{
			ReflectionUtils.SetNamedMemberValue(parentObject, objRef.MemberName, 
				objRef.MemberType, childObject);
		} 

		private void appendChildObjectsToParentObject(object parentObject, ArrayList lstChildObjects, Type childType,
			OneToManyObjectReference objRef)
		{
			// If the target type is an array we can do a simple copy routine.
			if (childType.IsArray)
			{
				// The array is sized to the row count, so no children gives an empty array, not
				// null.
				Array arrChildren = Array.CreateInstance(childType.GetElementType(), lstChildObjects.Count);
				int i = 0;
				foreach (object obj in lstChildObjects)
				{
					arrChildren.SetValue(obj, i);
					i++;
				}

				ReflectionUtils.SetNamedMemberValue(parentObject, objRef.MemberName, 
					objRef.MemberType, arrChildren);
			}
			else
			{
				ReflectionUtils.SetNamedMemberValue(parentObject, objRef.MemberName, 
					objRef.MemberType, lstChildObjects);
			}
		} 

		/// <summary>
		/// This does nothing for objects without a U_VERSION. Otherwise it reads the stored version
		/// inside m_transaction, beginning one when none is active. That transaction is left open
		/// for UpdateObject to commit or roll back. It throws when the row is missing.
		/// </summary>
		private void checkUVersionAndLockRowForUpdate(object obj)
		{
			if (!U_VersionOptimisticLocking.ObjectHasUVersion(obj))
			{
				return;
			}

			string strSql = U_VersionOptimisticLocking.BuildUVersionSelectQuery(obj);
			logDebugSql(strSql);

			IDataReader adoReader = null;
			try
			{
				// Ensure we are using the transactional database connection, this ensures
				// that we lock this tx during this update operation.  This occurs because
				// we are reading from the database connection to use with the
				// new Persistence API.  We want to lock the entire record in case someone 
				// else updates before we finish and an operation is lost.  Only do this if we
				// are not within a transaction already.
				if (m_transaction == null)
				{
					this.BeginTransaction();
				}
				adoReader = OleDbHelper.ExecuteReader(m_transaction, CommandType.Text, strSql);
			}
			catch (Exception ex)
			{
				logErrorSql(strSql, ex); 

				if (adoReader != null)
				{
					adoReader.Close();
				}

				// Only errors whose message contains this code are turned into the "locked by
				// another user" PersistenceException. Every other error is rethrown unchanged. A
				// transaction begun above is not rolled back here.
				if (ex.Message.IndexOf("ORA-00054") >= 0)
				{
					throw new PersistenceException("Cannot update as this record is currently locked by another user."
						+ "  Object type is " + obj.GetType().ToString() + ".");
				}
				else
				{
					throw;
				}
			}

			if (adoReader.Read())
			{
				string strDbUVersion;
				
				int intOrdinal = adoReader.GetOrdinal("U_VERSION");
				if (adoReader.IsDBNull(intOrdinal))
				{
					// A NULL U_VERSION in the database is passed on as an empty string.
					strDbUVersion = String.Empty;
				}
				else
				{
					strDbUVersion = adoReader.GetString(intOrdinal);
				}

				if (adoReader != null)
				{
					// The reader is closed before the version comparison, so a throw from
					// CheckAndIncrementUVersion does not leave it open on the transactional
					// connection.
					adoReader.Close();
				}

				U_VersionOptimisticLocking.CheckAndIncrementUVersion(obj, strDbUVersion);
			}
			else
			{
				if (adoReader != null)
				{
					adoReader.Close();
				}

				// Zero rows means the primary key no longer matches a row, so the update is
				// refused instead of silently updating nothing.
				throw new PersistenceException("Cannot update as this record does not exist in the database."
					+ "  Another user may have deleted the record."
					+ "  Object type is " + obj.GetType().ToString() + ".");
			}
		}
		
		/// <summary>
		/// type needs a public parameterless constructor for Activator.CreateInstance. Columns that
		/// are NULL, or absent from the result set, leave the member at the value the constructor
		/// gave it.
		/// </summary>
		private object loadObjectFromDataReader(Type type, IDataReader adoReader, 
			MemberToColumnMap[] memberMaps)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			if (adoReader == null)
			{
				throw new ArgumentNullException("adoReader");
			}
			if (memberMaps == null)
			{
				throw new ArgumentNullException("memberMaps");
			}

			// Create the instance of the object and assume the Primary key properties
			// will be set by this mapping routine, no access is made to Primary keys in code.
            object obj = Activator.CreateInstance(type);
			foreach (MemberToColumnMap mcm in memberMaps)
			{		
				try 
				{
					int intOrdinal = adoReader.GetOrdinal(mcm.ColumnName);
					if (!adoReader.IsDBNull(intOrdinal))
					{
						object dbValue = adoReader.GetValue(intOrdinal);
						ValueMapper.SetObjectValueFromDatabaseValue(obj, dbValue, mcm);
					}
				}
				catch (IndexOutOfRangeException ex)
				{
					GALRENO.UniformAppServices.LogService.ProcessScopedLog.Debug("IndexOutOfRangeException caused by an attempt to retrieve column named \"" + mcm.ColumnName + "\".", ex);
				}
			}

			return obj;
		}

		private void logDebugSql(string strSql)
		{
			// This is recorded before execution and whether or not logging is on, so
			// LastExecutedSql also holds a statement that failed.
			m_strLastExecutedSql = strSql;
			if (this.LogDebugSql)
			{
				string strMessage = String.Format("SQL: {0}", strSql);

				if (ProcessScopedLog.IsDebugEnabled)
				{
					ProcessScopedLog.Debug(strMessage);
				}
			}
		}

		// We always log errors since they are costly to the application
		private void logErrorSql(string strSql, Exception ex)
		{
			// UpdateObject can pass null when it fails before building its SQL. Nothing is logged
			// in that case.
			if (strSql != null)
			{
				string strMessage = String.Format("An error occurred during an attempt to execute this SQL statement: {0}\n{1}", 
					strSql, ex.ToString());

				if (ProcessScopedLog.IsErrorEnabled)
				{
					ProcessScopedLog.Error(strMessage);
				}
			}
		}
		#endregion
	}
}
