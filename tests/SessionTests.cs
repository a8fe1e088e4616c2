/*
 * Exercises PersistenceSession against the database: inserting and reading back each column kind,
 * converting values and stripping invalid XML characters on read, paging and record limits,
 * version-checked updates and their refusals, cascading and child deletes, loading child objects,
 * and SQL logging. In Order's map, ORDERS_HIST is a cascading table written along with each
 * insert, while ORDER_LINES and ORDER_NOTES hold child objects. Several tests open a second
 * session on the same DATABASE_ID to act as another user against rows the shared Session has
 * written or locked.
 */
using System;
using System.Collections;
using System.Linq;
using GALRENO.DataAccess;
using GALRENO.Persistence.ORMetadata;
using GALRENO.Persistence.QueryObjects;
using GALRENO.UniformAppServices;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using NullableTypes;
using Xunit;

namespace GALRENO.Persistence.Tests
{
	public class SessionTests : DatabaseTest
	{
		[Fact]
		public void InsertedObjectComesBackWithItsMembersSet()
		{
			Order order = NewFilledOrder();
			Session.InsertObject(order);

			// The insert sets the version member on the passed object itself, so that object can
			// be updated later without being read back.
			Assert.Equal("!", order.U_VERSION);
			Order back = (Order)Assert.Single(Session.RetrieveObjectList(SelectStatementBuilder.BuildStatement(typeof(Order)), typeof(Order)));
			Assert.Equal(1, back.Id.Value);
			Assert.Equal("O'Brien", back.Name);
			Assert.Equal(12.5m, back.Price.Value);
			Assert.Equal(new DateTime(2024, 1, 31), back.OrderDate.Value);
			Assert.Equal(new DateTime(2024, 1, 31, 13, 45, 0), back.ShippedAt.Value);
			Assert.Equal("Y", back.Active.ToString());
			Assert.Equal("F", back.Shipped.ToString());
			Assert.Equal("!", back.U_VERSION);
			// The create and update stamps are compared through DateFormatter's output rather than
			// raw, so only the formatted precision has to match.
			Assert.Equal(DateFormatter.GetFormattedDateTime(order.CreateDate.Value), DateFormatter.GetFormattedDateTime(back.CreateDate.Value));
			Assert.Equal(DateFormatter.GetFormattedDateTime(order.UpdateDate.Value), DateFormatter.GetFormattedDateTime(back.UpdateDate.Value));
			// The same single insert also wrote the cascading ORDERS_HIST row carrying the note
			// "history".
			Assert.Equal(1, Session.SelectCount("SELECT COUNT(*) FROM ORDERS_HIST WHERE HIST_NOTE = 'history'"));
		}

		private Order retrieveOrder(PersistenceSession session, int iId)
		{
			// The id is an int concatenated into the WHERE text, so it needs no quoting. A missing
			// row gives null, as id 2 shows below.
			return (Order)session.RetrieveObject(SelectStatementBuilder.BuildStatementWithWhereSql(typeof(Order), "ID = " + iId), typeof(Order));
		}

		[Fact]
		public void ReadValuesAreConvertedAndInvalidXmlCharactersStrippedUnlessPreserved()
		{
			Session.InsertObject(NewOrder(1, null));
			// Puts chr(1) into both NAME and REMARK, and the two bytes 1 and 2 into MEMO through a
			// PostgreSQL bytea hex literal.
			Session.ExecuteLiteralSql("UPDATE ORDERS SET NAME = 'a' || chr(1) || 'b', REMARK = 'c' || chr(1) || 'd', MEMO = '\\x0102'::bytea");

			Order order = retrieveOrder(Session, 1);
			// NAME loses the control character while REMARK keeps it, so stripping is decided per
			// member.
			Assert.Equal("ab", order.Name);
			Assert.Equal("c\u0001d", order.Remark);
			Assert.Equal(new byte[] { 1, 2 }, order.Memo);
			// The Price column came back NULL and is mapped to a NullableDecimal whose IsNull is
			// set.
			Assert.True(order.Price.IsNull);
			Assert.Null(retrieveOrder(Session, 2));
		}

		[Fact]
		public void PagingAndMaxRecordsLimitTheListAndTwoRowsAreRefusedForOneObject()
		{
			for (int i = 1; i <= 5; i++)
			{
				Session.InsertObject(NewOrder(i, "Order " + i));
			}
			SelectStatement statement = SelectStatementBuilder.BuildStatement(typeof(Order));
			statement.AppendOrderBy("ID", OrderByDirection.Ascending);
			PagingInfo paging = new PagingInfo();
			// Page 2 of size 2 over five rows ordered by ID holds ids 3 and 4. PagedRecordCount
			// counts the rows on the page, ActualRecordCount counts all five, and PageCount is 5 /
			// 2 rounded up, which is 3.
			paging.CurrentPage = 2;
			paging.PageSize = 2;

			Assert.Equal(new[] { 3, 4 }, Session.RetrieveObjectList(statement, typeof(Order), paging).Cast<Order>().Select(o => o.Id.Value));
			Assert.Equal(2, paging.PagedRecordCount);
			Assert.Equal(5, paging.ActualRecordCount);
			Assert.Equal(3, paging.PageCount);
			// The int overload caps the list at three rows.
			Assert.Equal(3, Session.RetrieveObjectList(statement, typeof(Order), 3).Count);
			// A statement that yields five rows is refused for a single object with
			// PersistenceException instead of returning the first row.
			Assert.Throws<PersistenceException>(() => Session.RetrieveObject(statement, typeof(Order)));
		}

		[Fact]
		public void UpdateChecksAndMovesOnTheVersion()
		{
			Session.InsertObject(NewOrder(1, "Old"));
			Order order = retrieveOrder(Session, 1);
			order.Name = "New";
			Session.BeginTransaction();
			// The committed update moves U_VERSION on from "!" to "\"" and fills UpdateDate.
			Session.UpdateObject(order);
			Session.CommitTransaction();

			Order back = retrieveOrder(Session, 1);
			Assert.Equal("New", back.Name);
			Assert.Equal("\"", back.U_VERSION);
			Assert.False(back.UpdateDate.IsNull);

			back.Name = "Newer";
			// A second update with no explicit transaction also succeeds, because it uses the
			// version on the object that was just read back.
			Session.UpdateObject(back);
			Assert.Equal("Newer", retrieveOrder(Session, 1).Name);
		}

		[Fact]
		public void UpdateOfAStaleDeletedOrLockedRowIsRefused()
		{
			Session.InsertObject(NewOrder(1, "One"));
			// stale keeps the version read before the committed update below, so that version no
			// longer matches the row.
			Order stale = retrieveOrder(Session, 1);
			Session.BeginTransaction();
			Session.UpdateObject(retrieveOrder(Session, 1));
			Session.CommitTransaction();

			using (PersistenceSession other = new PersistenceSession(DATABASE_ID))
			{
				// The stale version is refused with "changed by another user", while Session can
				// still update a freshly read copy.
				Assert.Contains("changed by another user", Assert.Throws<PersistenceException>(() => other.UpdateObject(stale)).Message);
				Session.UpdateObject(retrieveOrder(Session, 1));
			}
			using (PersistenceSession other = new PersistenceSession(DATABASE_ID))
			{
				// Order 2 was never inserted, so the version check finds no row at all.
				Assert.Contains("does not exist", Assert.Throws<PersistenceException>(() => other.UpdateObject(NewOrder(2, "Two"))).Message);
			}
			Session.BeginTransaction();
			// Session leaves this transaction open with the row updated, so the other session's
			// update of the same row reports it as locked.
			Session.UpdateObject(retrieveOrder(Session, 1));
			using (PersistenceSession other = new PersistenceSession(DATABASE_ID))
			{
				Assert.Contains("locked by another user", Assert.Throws<PersistenceException>(() => other.UpdateObject(retrieveOrder(other, 1))).Message);
			}
		}

		/// <summary>
		/// Writes one order, three lines with ids 10 * iId + 1 to + 3 (11 to 13 for order 1), and
		/// one note, so each order has three lines and one note.
		/// </summary>
		private void insertOrderWithChildren(int iId)
		{
			Session.InsertObject(NewOrder(iId, "Order " + iId));
			for (int i = 1; i <= 3; i++)
			{
				Session.InsertObject(NewLine(10 * iId + i, iId, i));
			}
			OrderNote note = new OrderNote();
			note.OrderId = iId;
			note.Text = "note " + iId;
			Session.InsertObject(note);
		}

		private int countRows(string strTableName)
		{
			return Session.SelectCount("SELECT COUNT(*) FROM " + strTableName);
		}

		[Fact]
		public void DeleteTakesCascadingTablesAndChildrenUnlessRootOnly()
		{
			insertOrderWithChildren(1);
			insertOrderWithChildren(2);

			// Passing true deletes only the ORDERS and ORDERS_HIST rows: the counts 1, 1, 6, 2
			// show that lines and notes are untouched. DeleteObjects then also removes order 2's
			// three lines and one note.
			Session.DeleteObject(retrieveOrder(Session, 1), true);
			Assert.Equal(new[] { 1, 1, 6, 2 }, new[] { countRows("ORDERS"), countRows("ORDERS_HIST"), countRows("ORDER_LINES"), countRows("ORDER_NOTES") });
			Session.DeleteObjects(new object[] { retrieveOrder(Session, 2) });
			Assert.Equal(new[] { 0, 0, 3, 1 }, new[] { countRows("ORDERS"), countRows("ORDERS_HIST"), countRows("ORDER_LINES"), countRows("ORDER_NOTES") });
		}

		[Fact]
		public void ChildrenFillTheirMembersInOrderAndNeverAutoLoadIsLeftAlone()
		{
			insertOrderWithChildren(1);
			insertOrderWithChildren(2);

			Order order = (Order)Session.RetrieveObjectWithChildren(SelectStatementBuilder.BuildStatementWithWhereSql(typeof(Order), "ID = 1"), typeof(Order));
			// Lines arrive as 3, 2, 1 because the Lines reference orders by line number
			// descending. Note fills a single object, and LineList stays null because it is not
			// loaded automatically.
			Assert.Equal(new[] { 3, 2, 1 }, order.Lines.Select(l => l.LineNo));
			Assert.Equal("note 1", order.Note.Text);
			Assert.Null(order.LineList);

			ClassToDbMap map = ORMetadataServer.GetClassToDbMap(typeof(Order));
			// ObjectReferences[1] is the LineList reference; loading it explicitly fills an
			// ArrayList in ascending line order.
			Session.RetrieveChildObjectReference(order, map, typeof(Order), map.ObjectReferences[1]);
			Assert.Equal(new[] { 1, 2, 3 }, order.LineList.Cast<OrderLine>().Select(l => l.LineNo));

			ArrayList orders = Session.RetrieveObjectListWithChildren(SelectStatementBuilder.BuildStatement(typeof(Order)), typeof(Order));
			// Loading children for a whole list gives each order only its own three lines.
			Assert.All(orders.Cast<Order>(), o => Assert.Equal(new[] { o.Id.Value, o.Id.Value, o.Id.Value }, o.Lines.Select(l => l.OrderId)));
		}

		[Fact]
		public void SqlIsLoggedAtDebugWhenAskedAndFailuresAlwaysAtError()
		{
			MemoryAppender appender = new MemoryAppender();
			// The MemoryAppender is attached to the log4net repository of the persistence
			// assembly, and finally resets that repository so later tests stop logging to memory.
			BasicConfigurator.Configure(LogManager.GetRepository(typeof(PersistenceSession).Assembly), appender);
			try
			{
				Session.SelectCount("SELECT COUNT(*) FROM ORDERS");
				// With LogDebugSql off, no "SQL: " debug event is written.
				Assert.DoesNotContain(appender.GetEvents(), e => e.RenderedMessage.StartsWith("SQL: "));
				Session.LogDebugSql = true;
				Session.SelectCount("SELECT COUNT(*) FROM ORDER_LINES");
				Session.LogDebugSql = false;
				Assert.Throws<Npgsql.PostgresException>(() => Session.ExecuteLiteralSql("DELETE FROM NO_SUCH_TABLE"));

				// Filtering on " FROM " drops unrelated events. The first event left is the debug
				// line with its "SQL: " prefix; the second is the error for the failed DELETE,
				// logged even though LogDebugSql was off. LastExecutedSql still holds the failed
				// statement.
				LoggingEvent[] events = appender.GetEvents().Where(e => e.RenderedMessage.Contains(" FROM ")).ToArray();
				Assert.Equal(Level.Debug, events[0].Level);
				Assert.Equal("SQL: SELECT COUNT(*) FROM ORDER_LINES", events[0].RenderedMessage);
				Assert.Equal(Level.Error, events[1].Level);
				Assert.Contains("DELETE FROM NO_SUCH_TABLE", events[1].RenderedMessage);
				Assert.Equal("DELETE FROM NO_SUCH_TABLE", Session.LastExecutedSql);
			}
			finally
			{
				LogManager.GetRepository(typeof(PersistenceSession).Assembly).ResetConfiguration();
			}
		}
	}
}
