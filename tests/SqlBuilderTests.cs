/*
 * Checks the exact SQL text produced by SqlBuilder, SearchByPrimaryKeys and ValueMapper: inserts,
 * updates and deletes for the root and cascading tables, selects by key, by free SQL and for child
 * references, key clauses, and literal formatting of input values. Most asserts compare whole
 * strings, including doubled and trailing spaces, so any whitespace change breaks them. One test
 * builds a ClassToDbMap by hand to control which keys are used without the XML map.
 */
using System;
using System.Linq;
using System.Reflection;
using GALRENO.Persistence.ORMetadata;
using GALRENO.Persistence.QueryObjects;
using GALRENO.UniformAppServices;
using NullableTypes;
using Xunit;

namespace GALRENO.Persistence.Tests
{
	public class SqlBuilderTests : DatabaseTest
	{
		[Fact]
		public void WriteSqlCoversRootAndCascadingTablesAndFormatsValues()
		{
			Order order = NewFilledOrder();

			// With true, the insert is wrapped in BEGIN ... END; and includes the cascading
			// ORDERS_HIST insert. The quote in O'Brien is doubled, the null REMARK becomes NULL,
			// and dates go through TO_DATE. The version and stamp values after 'F' are not
			// checked.
			string strInsert = SqlBuilder.BuildInsertSql(order, true);
			Assert.StartsWith("BEGIN  INSERT INTO ORDERS (ID, NAME, REMARK, PRICE, ORDER_DATE, SHIPPED_AT, ACTIVE, SHIPPED, U_VERSION, CREATE_DATE, UPDATE_DATE)"
				+ " VALUES (1, 'O''Brien', NULL, 12.5, TO_DATE('2024-01-31', 'YYYY-MM-DD'), TO_DATE('2024-01-31 13:45:00', 'YYYY-MM-DD HH24:MI:SS'), 'Y', 'F',", strInsert);
			Assert.EndsWith(";  INSERT INTO ORDERS_HIST (ORDER_ID, HIST_NOTE) VALUES (1, 'history' ) ; END;", strInsert);

			// With false, the update writes only the root table and selects the row with WHERE
			// ID=1.
			string strUpdate = SqlBuilder.BuildUpdateByPrimaryKeySql(order, false);
			Assert.StartsWith("UPDATE ORDERS SET ID=1, NAME='O''Brien', REMARK=NULL", strUpdate);
			Assert.EndsWith(" WHERE ID=1 ", strUpdate);
			Assert.DoesNotContain("ORDERS_HIST", strUpdate);
			order.Id = new NullableInt32();
			// A null key value cannot form the WHERE clause, so ORMetadataException is thrown, and
			// the id is then restored for the delete asserts.
			Assert.Throws<ORMetadataException>(() => SqlBuilder.BuildUpdateByPrimaryKeySql(order, false));
			order.Id = new NullableInt32(1);

			// The delete removes the root and cascading rows by key. Child deletes target
			// ORDER_LINES and ORDER_NOTES by ORDER_ID, and an order with no id yields null instead
			// of SQL.
			Assert.Equal("DELETE FROM ORDERS WHERE ID=1; DELETE FROM ORDERS_HIST WHERE ORDER_ID=1", SqlBuilder.BuildDeleteByPrimaryKeySql(order, false));
			Assert.Equal("DELETE FROM ORDER_LINES WHERE ORDER_ID=1 ; DELETE FROM ORDER_NOTES WHERE ORDER_ID=1 ", SqlBuilder.BuildChildDeleteQueries(order));
			Assert.Null(SqlBuilder.BuildChildDeleteQueries(new Order()));
		}

		[Fact]
		public void ReadSqlSelectsByKeyCountsAndSelectsChildrenInOrder()
		{
			ClassToDbMap map = ORMetadataServer.GetClassToDbMap(typeof(Order));
			ClassToDbMap lineMap = ORMetadataServer.GetClassToDbMap(typeof(OrderLine));
			SelectStatementColumnList columns = new SelectStatementColumnList();
			columns.AddColumn("NAME");
			OrderBys orderBys = new OrderBys();
			orderBys.AppendOrderBy("NAME", OrderByDirection.Ascending);
			Order order = NewOrder(7, "Seven");

			// Null order-bys leave out ORDER BY entirely.
			Assert.Equal("SELECT NAME FROM ORDERS WHERE ID=7", SqlBuilder.BuildSelectByPrimaryKeySql(map, order, columns, null));
			// The free SQL text is placed after WHERE exactly as given, trailing space included.
			Assert.Equal("SELECT NAME FROM ORDERS WHERE NAME = 'x' ORDER BY NAME ASC ", SqlBuilder.BuildSelectSql(map,
				new SearchByFreeSql("NAME = 'x' "), columns, orderBys));
			Assert.Equal("SELECT COUNT(*) FROM ORDERS WHERE ID = 7", SqlBuilder.BuildSelectCountSql(map, new SearchByFreeSql("ID = 7")));

			Session.InsertObject(order);
			Session.InsertObject(NewLine(1, 7, 1));
			Session.InsertObject(NewLine(2, 7, 2));
			SelectStatementColumnList lineColumns = new SelectStatementColumnList();
			lineColumns.SetReadColumnsFromClassToDbMap(lineMap);
			string strChildSql = SqlBuilder.BuildChildSelectQueryFromParent(order, map.ObjectReferences[0], lineColumns);

			Assert.Equal(new[] { 2, 1 }, Session.RetrieveObjectList(strChildSql, typeof(OrderLine)).Cast<OrderLine>().Select(l => l.LineNo));
			Assert.Null(SqlBuilder.BuildChildSelectQueryFromParent(new Order(), map.ObjectReferences[0], lineColumns));
		}

		[Fact]
		public void PrimaryKeyClauseSkipsNullCandidateKeysAndHonoursLimitPrimaryKeyReadTo()
		{
			// The hand-built map has ID as a plain key and NAME as a candidate key.
			ClassToDbMap map = new ClassToDbMap();
			map.Type = typeof(Order);
			map.AddAggregateTableToMap(new AggregateTable("ORDERS") { IsRootTable = true });
			map.AddMemberMap(keyMap("ID", "Id", false));
			map.AddMemberMap(keyMap("NAME", "Name", true));
			Order order = NewOrder(1, null);

			// With Id set and Name null, only ID appears, so a null candidate key is left out of
			// the clause.
			Assert.Equal("WHERE ID=1", new SearchByPrimaryKeys(order, map).GetSearchConditionSql());
			order.Id = new NullableInt32();
			order.Name = "x";
			// With Id null, a set candidate key alone is not enough and the call throws.
			// LimitPrimaryKeyReadTo = "Name" then restricts the key to that member, giving WHERE
			// NAME='x'.
			Assert.Throws<ORMetadataException>(() => new SearchByPrimaryKeys(order, map).GetSearchConditionSql());
			map.LimitPrimaryKeyReadTo = "Name";
			Assert.Equal("WHERE NAME='x'", new SearchByPrimaryKeys(order, map).GetSearchConditionSql());
		}

		private static MemberToColumnMap keyMap(string strColumnName, string strMemberName, bool bIsCandidateKey)
		{
			MemberToColumnMap memberMap = new MemberToColumnMap();
			memberMap.TableName = "ORDERS";
			memberMap.ColumnName = strColumnName;
			memberMap.MemberName = strMemberName;
			memberMap.MemberType = MemberTypes.Field;
			// Only ID is numeric, so its value is written unquoted while NAME's is quoted.
			memberMap.SqlDataType = strColumnName == "ID" ? SqlDataType.Numeric : SqlDataType.Varchar;
			memberMap.PrimaryKey = new PrimaryKey(new NonAutogenPrimaryKey());
			memberMap.PrimaryKey.IsCandidateKey = bIsCandidateKey;
			return memberMap;
		}

		[Fact]
		public void InputValuesForSelectAreFormattedAndBadNumbersRefused()
		{
			// Quote doubling also applies to YesNoCharField. Time "13:45" is padded to "13:45:00",
			// and null gives NULL for any type. A numeric value that fails to parse, such as "1 OR
			// 1=1", raises FormatException instead of being copied into the SQL.
			Assert.Equal("'O''Brien'", ValueMapper.SqlFormatInputValueForSelect("O'Brien", SqlDataType.YesNoCharField));
			Assert.Equal("TO_DATE('2024-01-31', 'YYYY-MM-DD')", ValueMapper.SqlFormatInputValueForSelect("2024-01-31", SqlDataType.Date));
			Assert.Equal("TO_DATE('13:45:00', 'HH24:MI:SS')", ValueMapper.SqlFormatInputValueForSelect("13:45", SqlDataType.Time));
			Assert.Equal("NULL", ValueMapper.SqlFormatInputValueForSelect((string)null, SqlDataType.Numeric));
			Assert.Equal("12.5", ValueMapper.SqlFormatInputValueForSelect("12.5", SqlDataType.Numeric));
			Assert.Throws<FormatException>(() => ValueMapper.SqlFormatInputValueForSelect("1 OR 1=1", SqlDataType.Numeric));
		}
	}
}
