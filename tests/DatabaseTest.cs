using System;
using System.IO;
using GALRENO.UniformAppServices;
using NullableTypes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GALRENO.Persistence.Tests
{
	/// <summary>
	/// Each test starts on freshly created, empty tables, with a session on the App.config database.
	/// </summary>
	public abstract class DatabaseTest : IDisposable
	{
		public const string DATABASE_ID = "TESTDB";
		protected PersistenceSession Session = new PersistenceSession(DATABASE_ID);

		protected DatabaseTest()
		{
			Session.ExecuteLiteralSql(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
		}

		public void Dispose()
		{
			Session.Dispose();
		}

		protected static Order NewOrder(int iId, string strName)
		{
			Order order = new Order();
			order.Id = new NullableInt32(iId);
			order.Name = strName;
			order.Active = new YesNoCharField("Y");
			return order;
		}

		/// <summary>
		/// Order 1 with a value in each kind of column but REMARK and MEMO.
		/// </summary>
		protected static Order NewFilledOrder()
		{
			Order order = NewOrder(1, "O'Brien");
			order.Price = new NullableDecimal(12.5m);
			order.OrderDate = new DateTime(2024, 1, 31);
			order.ShippedAt = new DateTime(2024, 1, 31, 13, 45, 0);
			order.Shipped = new TrueFalseCharField("F");
			order.HistoryNote = "history";
			return order;
		}

		protected static OrderLine NewLine(int iLineId, int iOrderId, int iLineNo)
		{
			OrderLine line = new OrderLine();
			line.LineId = iLineId;
			line.OrderId = iOrderId;
			line.LineNo = iLineNo;
			line.Item = "item " + iLineNo;
			return line;
		}
	}
}
