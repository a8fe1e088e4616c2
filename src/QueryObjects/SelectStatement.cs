/*
 * Models a SELECT statement built from a column list, a table list, optional DISTINCT, a search
 * condition, GROUP BY and ORDER BY, or replaced entirely by literal SQL. The list and clause
 * properties create empty collections on first read, so callers can append to them at once. GetSql
 * joins each part's rendered text in SQL clause order. LoadColumnAndTableListsFromClassMap fills
 * the columns and tables from a class-to-database map.
 */
using System.Text;
using GALRENO.Persistence.ORMetadata;

namespace GALRENO.Persistence.QueryObjects
{
	public class SelectStatement : ISqlStatement
	{
        #region Private Instance Fields

        private SelectStatementColumnList m_selectColumns;
        private SelectStatementTableList m_fromTables;
		private bool m_bUseSelectDistinct;
        private ISearchCondition m_searchCondition;
        private OrderBys m_orderBys;
        private GroupBys m_groupBys;
        /// <summary>
        /// When this is set, GetSql returns it verbatim and ignores every other field.
        /// </summary>
        private string m_strLiteralSQLForSelect;

		#endregion

		#region Constructor

		public SelectStatement()
		{
		}

        public SelectStatement(string strLiteralSql)
        {
            m_strLiteralSQLForSelect = strLiteralSql;
        }

        public SelectStatement(SelectStatementTableList fromTables, 
			SelectStatementColumnList selectColumns)
        {
            m_fromTables = fromTables;
            m_selectColumns = selectColumns;
        }

        public SelectStatement(SelectStatementTableList fromTables, 
			SelectStatementColumnList selectColumns,
            ISearchCondition searchCondition) : this(fromTables, selectColumns)
        {
            m_searchCondition = searchCondition;
        }

		#endregion

		#region Public Properties

		public SelectStatementTableList SelectTableList 
		{
			set 
			{
				m_fromTables = value;
			}

			// Created on first read, so adding tables never meets a null list.
			get 
			{
				if (m_fromTables == null) 
				{
					m_fromTables = new SelectStatementTableList();
				}
				return m_fromTables;
			}
		}
		
		public SelectStatementColumnList SelectColumnList 
		{
			set 
			{
				m_selectColumns = value;
			}

			get 
			{
				if (m_selectColumns == null) 
				{
					m_selectColumns = new SelectStatementColumnList();
				}

				return m_selectColumns;
			}
		}

		public bool UseSelectDistinct 
		{
			set 
			{
				m_bUseSelectDistinct = value;
			}

			get 
			{
				return m_bUseSelectDistinct;
			}
		}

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
	
		public OrderBys OrderBys 
		{
			set 
			{
				m_orderBys = value;
			}

			// Created on first read; an empty OrderBys renders as null, which adds nothing to the
			// SQL.
			get 
			{
				if (m_orderBys == null) 
				{
					m_orderBys = new OrderBys();
				}
                return m_orderBys;
			}
		}

		public GroupBys GroupBys 
		{
			set 
			{
				m_groupBys = value;
			}

			get 
			{
				if (m_groupBys == null) 
				{
					m_groupBys = new GroupBys();
				}
				return m_groupBys;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Populates the columns to read in the class map, and the 
		/// read tables in each aggregate class transfer object
		/// in the class map.
		/// </summary>
		/// <param name="classToDBMap"></param>
		public void LoadColumnAndTableListsFromClassMap(ClassToDbMap classToDBMap)
		{
			SelectTableList.SetReadTablesFromClassMap(classToDBMap);
			SelectColumnList.SetReadColumnsFromClassToDbMap(classToDBMap);
		}
		
		public void AppendOrderBy(string strColumnName, 
			OrderByDirection orderByDirection)
		{
			// Goes through the property so the OrderBys exists before the entry is appended.
			this.OrderBys.AppendOrderBy(strColumnName,orderByDirection);
		}
		
		public void AppendGroupBy(string strColumnName, 
			string strHavingSql)
		{
			this.GroupBys.AppendGroupBy(strColumnName,strHavingSql);
		}

		/// <summary>
		/// Sets this SelectStatement to return the given sql literally.
		/// </summary>
		/// <param name="strSql">The SQL that should be returned.</param>
		public void UseLiteralSQL(string strSql)
		{
			m_strLiteralSQLForSelect = strSql;
		}
		
		public string GetSql()
		{
			StringBuilder builder = new StringBuilder();
			// Literal SQL wins even when lists, conditions or clauses were also set.
			if(m_strLiteralSQLForSelect != null)
			{
				builder.Append(m_strLiteralSQLForSelect);
				return builder.ToString();
			}

			builder.Append("SELECT ");

			if (m_bUseSelectDistinct) 
			{
				builder.Append("DISTINCT ");
			}

			// Each part ends in a space, so the pieces join without extra separators; for example,
			// columns A and B from table T give 'SELECT A, B FROM T '.
			builder.Append(SelectColumnList.GetColumnsSql());
			builder.Append("FROM ");
			builder.Append(SelectTableList.GetFromTablesSQL());

			// No WHERE keyword is added here, so the condition's own SQL has to supply it.
			if (this.m_searchCondition!=null)
			{
				string strQueryElements= SearchCondition.GetSearchConditionSql();
				if(strQueryElements!=null)
					builder.Append(strQueryElements);
			}
			// Checking the fields rather than the properties avoids creating empty GROUP BY and
			// ORDER BY objects just to render them.
			if(m_groupBys!=null)
			{
				builder.Append(this.GroupBys.GetGroupBySqlClause());
			}
			if(m_orderBys!=null)
			{
				builder.Append(this.OrderBys.GetOrderBySQLClause());
			}
			return builder.ToString();
		} 
		#endregion
	}
}
