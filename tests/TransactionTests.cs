/*
 * Checks transaction handling in PersistenceSession: each isolation level can begin and roll back,
 * committed work stays while rolled-back work and work left open at dispose is gone, writes
 * continue after a commit, and extra commit, rollback and dispose calls do not throw. It also
 * checks which connection reads see uncommitted rows.
 */
using System;
using System.Linq;
using GALRENO.Persistence.QueryObjects;
using Xunit;

namespace GALRENO.Persistence.Tests
{
	public class TransactionTests : DatabaseTest
	{
		/// <summary>
		/// The count goes through a built SELECT COUNT statement and so reads on whichever
		/// connection the session uses for retrieval.
		/// </summary>
		private int countOrders(PersistenceSession session)
		{
			return session.SelectCount(SelectStatementBuilder.BuildSelectCountStatement(typeof(Order)));
		}

		[Fact]
		public void CommittedWorkStaysRolledBackAndDisposedWorkGoes()
		{
			foreach (TransactionIsolationLevel level in Enum.GetValues(typeof(TransactionIsolationLevel)))
			{
				Session.BeginTransaction(level);
				Session.RollbackTransaction();
			}
			Session.BeginTransaction();
			Session.InsertObject(NewOrder(1, "Committed"));
			Session.CommitTransaction();
			Session.BeginTransaction();
			Session.InsertObject(NewOrder(2, "Rolled back"));
			Session.RollbackTransaction();
			using (PersistenceSession other = new PersistenceSession(DATABASE_ID))
			{
				other.BeginTransaction();
				// This session is disposed with its transaction still open, so order 3 is
				// discarded; the final count of 1 leaves only order 1.
				other.InsertObject(NewOrder(3, "Disposed"));
			}

			Assert.Equal(1, countOrders(Session));
		}

		[Fact]
		public void SessionWritesOnAfterACommitAndRepeatedEndsAreSafe()
		{
			Session.BeginTransaction(TransactionIsolationLevel.Serializable);
			Session.InsertObject(NewOrder(1, "One"));
			Session.CommitTransaction();
			// After a commit, writes with no new BeginTransaction still persist, as the other
			// session sees. The second commit, the rollback and the double dispose run with
			// nothing open.
			Session.InsertObject(NewOrder(2, "Two"));
			Session.ExecuteLiteralSql("UPDATE ORDERS SET NAME = 'Literal' WHERE ID = 2");
			Session.CommitTransaction();
			Session.RollbackTransaction();
			Session.Dispose();
			Session.Dispose();

			using (PersistenceSession other = new PersistenceSession(DATABASE_ID))
			{
				Assert.Equal(new[] { "One", "Literal" }, other.RetrieveObjectList("SELECT * FROM ORDERS ORDER BY ID", typeof(Order)).Cast<Order>().Select(o => o.Name));
			}
		}

		[Fact]
		public void OwnUncommittedWritesAreReadOnTheTransactionalConnection()
		{
			Session.BeginTransaction();
			Session.InsertObject(NewOrder(1, "Uncommitted"));

			// The count is 0 because the retrieval connection cannot see the open transaction's
			// insert. Once the flag is set, both RetrieveObject and SelectCountEx see the
			// uncommitted row.
			Assert.Equal(0, countOrders(Session));
			Session.UseTransactionalConnectionForRetrieval = true;
			Assert.Equal("Uncommitted", ((Order)Session.RetrieveObject("SELECT * FROM ORDERS", typeof(Order))).Name);
			Assert.Equal(1, Session.SelectCountEx("SELECT COUNT(*) FROM ORDERS"));
		}

		[Fact]
		public void TransactionalRetrievalWithNoTransactionOpenReadsCommittedRows()
		{
			// With the flag set but no transaction open, reads still work and see committed rows
			// both before and after a later transaction.
			Session.UseTransactionalConnectionForRetrieval = true;
			Session.InsertObject(NewOrder(1, "Before"));
			Assert.Equal("Before", ((Order)Session.RetrieveObject("SELECT * FROM ORDERS", typeof(Order))).Name);
			Session.BeginTransaction();
			Session.InsertObject(NewOrder(2, "After"));
			Session.CommitTransaction();
			Assert.Equal(2, Session.RetrieveObjectList("SELECT * FROM ORDERS", typeof(Order)).Count);
			Assert.Equal(2, Session.SelectCountEx("SELECT COUNT(*) FROM ORDERS"));
		}
	}
}
