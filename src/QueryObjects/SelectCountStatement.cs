/*
 * Builds a SELECT COUNT statement over one table, with an optional column and search condition.
 * The constructors set different subsets of these fields, and the properties can change them
 * before GetSql assembles the text. GetSql counts '*' whenever no column was given.
 */
using System;

namespace GALRENO.Persistence.QueryObjects
{
	public class SelectCountStatement : ISqlStatement
	{
		#region Private Instance Fields

		private string m_strCountTable;
        private string m_strCountColumn;
        private ISearchCondition m_searchCondition;

		#endregion

		#region Constructor

		public SelectCountStatement(string strCountTable, 
			string strCountColumn, 
			ISearchCondition searchCondition)
		{
			m_strCountTable = strCountTable;
			m_strCountColumn = strCountColumn;
			m_searchCondition = searchCondition;
		}

		public SelectCountStatement(string strCountTable, 
			ISearchCondition searchCondition)
		{
			m_strCountTable = strCountTable;
			m_searchCondition = searchCondition;
		}

		public SelectCountStatement(string strCountTable)
		{
			m_strCountTable = strCountTable;
		}

		public SelectCountStatement(string strCountTable, string strCountColumn)
		{
			m_strCountTable = strCountTable;
			m_strCountColumn = strCountColumn;
		}

		#endregion

		#region Constants

		private const string DEFAULT_COUNT_COLUMN = "*";

		#endregion

		#region Public Properties

		public ISearchCondition SearchCondition 
		{			
			set 
			{
				m_searchCondition = value;
			}

			get 
			{
				return m_searchCondition;
			}
		}

		public string CountTable 
		{
			set 
			{
				m_strCountTable = value;
			}

			get 
			{
				return m_strCountTable;
			}
		}

		public string CountColumn 
		{
			set 
			{
				m_strCountColumn = value;
			}

			get 
			{
				// A null column falls back to '*', so the statement counts all rows of the table.
				if (m_strCountColumn == null)
					return DEFAULT_COUNT_COLUMN;
				else
					return m_strCountColumn;
			}
		}

		#endregion

		#region Public Methods

		public String GetSql()
		{
			// For example, table T with no column and no condition gives 'SELECT COUNT(*) FROM T
			// '. The trailing space lets the condition SQL follow directly.
			string stmtSql = "SELECT COUNT(" + CountColumn + ") FROM " + CountTable + " ";
			
			if(SearchCondition != null)
			{
				string strQueryElements= SearchCondition.GetSearchConditionSql();
				// A condition that renders as null leaves the count unfiltered.
				if(strQueryElements!=null)
					stmtSql+=strQueryElements;
			}

			return stmtSql;
		}
		#endregion
	}
}
