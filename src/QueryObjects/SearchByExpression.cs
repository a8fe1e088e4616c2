/*
 * Wraps an Expression as a search condition, returning WHERE followed by the expression's SQL. It
 * returns null when there is no expression, or when the expression holds neither predicates nor
 * child expressions.
 */
using System;

namespace GALRENO.Persistence.QueryObjects
{

	public class SearchByExpression : ISearchCondition
	{
		private Expression m_expression;

		/// <summary>
		/// Starts with an empty expression, so predicates can be added through this wrapper right
		/// away.
		/// </summary>
		public SearchByExpression()
		{
			m_expression = new Expression();
		}

		public SearchByExpression(Expression expression)
		{
			m_expression = expression;
		}

		public Expression Expression
		{
			get
			{
				return m_expression;
			}
			set
			{
				m_expression = value;
			}
		}

		public void AddPredicate(Predicate predicate)
		{
			m_expression.AddPredicate(predicate);
		}

		public void AppendORExpression(Expression expression)
		{
			m_expression.AppendORExpression(expression);
		}

		public void AppendANDExpression(Expression expression)
		{
			m_expression.AppendANDExpression(expression);
		}

		#region ISearchCondition Members

		public string GetSearchConditionSql()
		{	
			string strSearchConditionSql = null;
			
			if(m_expression != null)
			{
				if(m_expression.Predicates.Count > 0 || m_expression.Expressions.Count > 0)
				{
					strSearchConditionSql = "WHERE " + m_expression.GetExpressionSql();
				}
			}

			return strSearchConditionSql;

		}

		#endregion
	}
}
