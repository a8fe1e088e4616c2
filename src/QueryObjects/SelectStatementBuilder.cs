/*
 * Static factory that builds SelectStatement and SelectCountStatement objects from a domain type's
 * metadata. Every select overload leads to BuildStatement(Type), which looks up the type's
 * ClassToDbMap and loads its read columns and read table. The other overloads wrap predicates into
 * an Expression and attach it as the search condition. Count statements target the map's root
 * table and attach conditions the same way. The private constructor prevents instances.
 */
using System.Data.OleDb;
using GALRENO.Persistence.ORMetadata;

namespace GALRENO.Persistence.QueryObjects
{
	/// <summary>
	/// This factory class creates new SelectStatements.
	/// 
	/// Note that the type parameter for each method must be *concrete* 
	/// (IE not an interface or abstract class). 
	/// </summary>
	public class SelectStatementBuilder
	{
		#region Constructor
		private SelectStatementBuilder()
		{
		} 	
		#endregion

		#region Public Members
		
		public static SelectStatement BuildStatement(System.Type type)
		{
			// The lookup and load run on every call; loading throws PersistenceException when the
			// map has no member maps.
			ClassToDbMap classToDBMap = ORMetadataServer.GetClassToDbMap(type);
			SelectStatement selectStatement = new SelectStatement();			
			selectStatement.LoadColumnAndTableListsFromClassMap(classToDBMap);
			return selectStatement;
		}
		
		public static SelectStatement BuildStatement(System.Type type, Expression expression)
		{
			SelectStatement selectStatement = SelectStatementBuilder.BuildStatement(type);
			// Replaces the statement's search condition, so the expression becomes the whole
			// filter.
			selectStatement.SearchCondition = new SearchByExpression(expression);
			return selectStatement;
		}
		
		public static SelectStatement BuildStatement(System.Type type, Predicate predicate)
		{
			Expression expression = new Expression();
			// A single predicate becomes a one-term Expression so the Expression overload can be
			// reused.
			expression.AddPredicate(predicate);
			SelectStatement selectStatement = BuildStatement(type, expression);
			return selectStatement;
		}
		
		public static SelectStatement BuildStatement(System.Type type, Predicate[] predicates)
		{
			Expression expression = new Expression();
			// Predicates are added in array order to one Expression; an empty array leaves the
			// Expression with none.
			foreach (Predicate predicate in predicates) 
			{
				expression.AddPredicate(predicate);
			}
			SelectStatement selectStatement = BuildStatement(type, expression);
			return selectStatement;
		}

		public static SelectStatement BuildStatementWithNewBasicPredicate(
			System.Type type, 
			string strColumnName,
			string strSqlOperator,
			string strTestValue)
		{
			// The operator text is converted to the enum first, so both overloads build the
			// predicate the same way.
			ValueComparisonOperator opEnum=BasicPredicate.SqlOperatorToComparisonOperatorEnum(strSqlOperator);
			return SelectStatementBuilder.BuildStatementWithNewBasicPredicate(type,strColumnName,opEnum,strTestValue);
		}

		public static SelectStatement BuildStatementWithNewBasicPredicate(
			System.Type type, 
			string strColumnName,
			ValueComparisonOperator comparisonOperator,
			string strTestValue)
		{
			Expression expression = new Expression();
			// Builds a one-predicate Expression from the column, operator and test value.
			expression.AppendBasicPredicate(strColumnName, comparisonOperator, strTestValue);
			return SelectStatementBuilder.BuildStatement(type,expression);
		}
		
		/// <summary>
		/// This method is handy for using escape sequences or other non-standard, DBMS-specific
		/// WHERE clause syntax.  It create a SelectStatement by appending your (valid) SQL 
		/// string to the WHERE clause.
		/// </summary>
		/// <param name="type">The data type being queried.</param>
		/// <param name="strWhereConditions">The SQL string that will create the WHERE clause.</param>
		/// <returns>A configured SelectStatement.</returns>
		public static SelectStatement BuildStatementWithWhereSql(System.Type type, string strWhereConditions)
		{
			SelectStatement stmt = BuildStatement(type);
			// The free SQL becomes the search condition and is appended to the statement
			// unchanged.
			stmt.SearchCondition = new SearchByFreeSql(strWhereConditions);
			return stmt;
		}

		public static SelectCountStatement BuildSelectCountStatement(System.Type type)
		{
			ClassToDbMap classToDBMap = ORMetadataServer.GetClassToDbMap(type);
			// Counts use RootTableName while selects use ReadTableName, so the two statements can
			// address different tables.
			SelectCountStatement selectStatement = new SelectCountStatement(classToDBMap.RootTableName);
			return selectStatement;
		}
		public static SelectCountStatement BuildSelectCountStatement(System.Type type, Predicate predicate)
		{
			Expression expression = new Expression();
			expression.AddPredicate(predicate);
			SelectCountStatement selectCountStatement = SelectStatementBuilder.BuildSelectCountStatement(type, expression);
			return selectCountStatement;
		}
		public static SelectCountStatement BuildSelectCountStatement(System.Type type, Predicate[] predicates)
		{
			Expression expression = new Expression();
			foreach (Predicate predicate in predicates)
			{
				expression.AddPredicate(predicate);
			}
			SelectCountStatement selectCountStatement = SelectStatementBuilder.BuildSelectCountStatement(type, expression);
			return selectCountStatement;
		}
		public static SelectCountStatement BuildSelectCountStatement(System.Type type, Expression expression)
		{
			// Starts from the unfiltered count and then sets its condition, just as the select
			// overloads do.
			SelectCountStatement selectCountStatement = SelectStatementBuilder.BuildSelectCountStatement(type);
			selectCountStatement.SearchCondition = new SearchByExpression(expression);
			return selectCountStatement;
		}
		#endregion
	}
}
