using System;
using System.Collections;
using GALRENO.Persistence.QueryObjects;
using GALRENO.UniformAppServices;
using NullableTypes;
using Xunit;

namespace GALRENO.Persistence.Tests
{
	public class SessionTests : DatabaseTest
	{
		[Fact]
		public void InsertedObjectComesBackWithItsMembersSet()
		{
			Order order = NewOrder(1, "O'Brien");
			order.Price = new NullableDecimal(12.5m);
			order.OrderDate = new NullableDateTime(new DateTime(2024, 1, 31));
			order.ShippedAt = new DateTime(2024, 1, 31, 13, 45, 0);
			order.Shipped = new TrueFalseCharField("F");
			order.HistoryNote = "history";
			Session.InsertObject(order);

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
			Assert.Equal(DateFormatter.GetFormattedDateTime(order.CreateDate.Value), DateFormatter.GetFormattedDateTime(back.CreateDate.Value));
			Assert.Equal(DateFormatter.GetFormattedDateTime(order.UpdateDate.Value), DateFormatter.GetFormattedDateTime(back.UpdateDate.Value));
			Assert.Equal(1, Session.SelectCount("SELECT COUNT(*) FROM ORDERS_HIST WHERE HIST_NOTE = 'history'"));
		}
	}
}
