/*
 * Runs query objects against a seeded database and compares the names of the orders that come
 * back. The constructor inserts four orders priced 10, 20, 30 and null, with only Beta inactive,
 * plus three order lines on orders 1, 3 and 3. The tests cover predicates with AND/OR grouping,
 * group-by with having, a quantified subquery, search by example and row counts. Every expected
 * list depends on this seed data.
 */
using System.Collections;
using System.Linq;
using GALRENO.Persistence.ORMetadata;
using GALRENO.Persistence.QueryObjects;
using GALRENO.UniformAppServices;
using NullableTypes;
using Xunit;

namespace GALRENO.Persistence.Tests
{
	public class QueryTests : DatabaseTest
	{
		public QueryTests()
		{
			string[] names = { "Alpha", "Beta", "Gamma", "Delta" };
			for (int i = 0; i < names.Length; i++)
			{
				Order order = NewOrder(i + 1, names[i]);
				// For i = 0..2 this gives Alpha 10, Beta 20 and Gamma 30; Delta gets a null
				// NullableDecimal, which the IS NULL test finds.
				order.Price = (i < 3) ? new NullableDecimal(10 * (i + 1)) : new NullableDecimal();
				// Only Beta (i == 1) is stored as "N", so three orders are active.
				order.Active = new YesNoCharField(i == 1 ? "N" : "Y");
				Session.InsertObject(order);
			}
			// The second argument is the order id, so only Alpha and Gamma have rows in
			// ORDER_LINES, with Gamma appearing twice.
			Session.InsertObject(NewLine(1, 1, 1));
			Session.InsertObject(NewLine(2, 3, 1));
			Session.InsertObject(NewLine(3, 3, 2));
		}

		/// <summary>
		/// Casts the untyped ArrayList and keeps its row order, so the expected arrays are
		/// order-sensitive.
		/// </summary>
		private string[] namesOf(ArrayList orders)
		{
			return orders.Cast<Order>().Select(o => o.Name).ToArray();
		}

		[Fact]
		public void StatementWithPredicatesAndOrderByReturnsItsRows()
		{
			Expression expression = new Expression();
			// BETWEEN 15 and 35 matches Beta (20) and Gamma (30). The OR'ed LIKE on 'a*' adds
			// Alpha, giving three rows sorted by name descending. Values are raw SQL text, so
			// string literals carry their own quotes.
			expression.AppendBetweenPredicate("PRICE", "15", "35");
			Expression orExpression = new Expression();
			orExpression.AppendLikePredicate("NAME", "'a*'");
			expression.AppendORExpression(orExpression);
			SelectStatement statement = SelectStatementBuilder.BuildStatement(typeof(Order), expression);
			statement.AppendOrderBy("NAME", OrderByDirection.Descending);

			Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, namesOf(Session.RetrieveObjectList(statement, typeof(Order))));

			expression = new Expression();
			expression.AppendInPredicate("ID", new[] { "1", "4" });
			// IN (1, 4) matches Alpha and Delta, and the IS NULL on price then leaves only Delta,
			// so predicates appended one after another are ANDed.
			expression.AppendIsNullPredicate("PRICE");
			Assert.Equal(new[] { "Delta" }, namesOf(Session.RetrieveObjectList(SelectStatementBuilder.BuildStatement(typeof(Order), expression), typeof(Order))));

			expression = new Expression();
			expression.GroupingLevel = ExpressionGroupingLevel.GroupWithPrevious;
			expression.AppendBasicPredicate("ACTIVE", ValueComparisonOperator.EqualTo, "'Y'");
			Expression eitherName = new Expression();
			eitherName.AppendBasicPredicate("NAME", ValueComparisonOperator.EqualTo, "'Alpha'");
			BasicPredicate orBeta = new BasicPredicate("NAME", ValueComparisonOperator.EqualTo, "'Beta'");
			// Setting Or links this predicate to the Alpha one. Because Beta is 'N' and only Alpha
			// comes back, the two names are grouped before the AND with ACTIVE = 'Y'.
			orBeta.RelationshipWithPreviousPredicate = CombinationOperator.Or;
			eitherName.AddPredicate(orBeta);
			expression.AppendANDExpression(eitherName);
			Assert.Equal(new[] { "Alpha" }, namesOf(Session.RetrieveObjectList(SelectStatementBuilder.BuildStatement(typeof(Order), expression), typeof(Order))));
		}

		[Fact]
		public void GroupByWithHavingReturnsTheGroups()
		{
			SelectStatement statement = new SelectStatement();
			statement.SelectTableList.AddTableName("ORDERS");
			statement.SelectColumnList.AddColumn("ACTIVE");
			// Grouping by ACTIVE gives Y with three rows and N with one, so COUNT(*) > 1 keeps a
			// single Y group, mapped onto an Order with only Active set.
			statement.AppendGroupBy("ACTIVE", "COUNT(*) > 1");

			Order group = (Order)Assert.Single(Session.RetrieveObjectList(statement, typeof(Order)));
			Assert.Equal("Y", group.Active.ToString());

			statement = new SelectStatement();
			statement.SelectTableList.AddTableName("ORDERS");
			statement.SelectColumnList.AddColumns(new[] { "ACTIVE", "NAME" });
			// Each (ACTIVE, NAME) pair is unique, so COUNT(*) = 1 holds for all four groups.
			// MIN(ID) > 1 then drops Alpha. The names are sorted here because the statement has no
			// ORDER BY.
			statement.AppendGroupBy("ACTIVE", "COUNT(*) = 1");
			statement.AppendGroupBy("NAME", "MIN(ID) > 1");
			Assert.Equal(new[] { "Beta", "Delta", "Gamma" }, namesOf(Session.RetrieveObjectList(statement, typeof(Order))).OrderBy(n => n));
		}

		[Fact]
		public void GroupPredicateQuantifiesTheSubquery()
		{
			Expression expression = new Expression();
			// = ANY against the ORDER_LINES ids (1, 3, 3) matches Alpha and Gamma, and the
			// duplicate 3 does not duplicate Gamma.
			expression.AddPredicate(new GroupPredicate("ID", ValueComparisonOperator.EqualTo, "(SELECT ORDER_ID FROM ORDER_LINES)", GroupQuantifier.Any));
			SelectStatement statement = SelectStatementBuilder.BuildStatement(typeof(Order), expression);
			statement.AppendOrderBy("ID", OrderByDirection.Ascending);

			Assert.Equal(new[] { "Alpha", "Gamma" }, namesOf(Session.RetrieveObjectList(statement, typeof(Order))));
		}

		[Fact]
		public void SearchByExampleMatchesTheSetMembersOnly()
		{
			Order example = new Order();
			// Only the set members become conditions: Active "Y" and price 30 together match Gamma
			// alone, while the unset Id and Name are ignored.
			example.Active = new YesNoCharField("Y");
			example.Price = new NullableDecimal(30);
			SelectStatement statement = SelectStatementBuilder.BuildStatement(typeof(Order));
			statement.SearchCondition = new SearchByExample(example);

			Assert.Equal(new[] { "Gamma" }, namesOf(Session.RetrieveObjectList(statement, typeof(Order))));
			// An example with nothing set yields null condition SQL rather than an empty WHERE.
			Assert.Null(new SearchByExample(new Order()).GetSearchConditionSql());
		}

		[Fact]
		public void CountsTheRowsAndRefusesSqlWithoutSelectCount()
		{
			// The operator can also be given as the string "="; Alpha, Gamma and Delta are active,
			// so the count is 3.
			Assert.Equal(3, Session.SelectCount(SelectStatementBuilder.BuildSelectCountStatement(typeof(Order),
				new BasicPredicate("ACTIVE", "=", "'Y'"))));
			Assert.Equal(4, Session.SelectCountEx("SELECT COUNT(*) FROM ORDERS"));
			// SQL that is not of the SELECT COUNT form is refused with ArgumentException instead
			// of being counted.
			Assert.Throws<System.ArgumentException>(() => Session.SelectCount("SELECT ID FROM ORDERS"));
		}
	}
}
