/*
 * Keeps the ordered column names for a SELECT and renders them as a comma-separated list. Columns
 * come from direct adds, from the ColumnList property, or from the readable member maps of a
 * class-to-database map.
 */
using System.Collections.Specialized;
using GALRENO.Persistence.ORMetadata;

namespace GALRENO.Persistence.QueryObjects
{
    public class SelectStatementColumnList
    {
        #region Private Instance Fields
        StringCollection m_scolColumns = new StringCollection();
        #endregion

        #region Constructor
        public SelectStatementColumnList()
        {
        }
        #endregion

        #region Public Members
        public void AddColumn(string strColumnName)
        {
            m_scolColumns.Add(strColumnName);
        }	
		public void AddColumns(string[] columns)
		{
			m_scolColumns.AddRange(columns);
		}

        public string[] ColumnList
        {
            set
            {
                // Setting replaces the whole list rather than adding to it.
                m_scolColumns.Clear();
				m_scolColumns.AddRange(value);
            }

            get
            {
                // Returns a copy, so changing the array does not alter the stored columns.
                string[] saColumns = new string[m_scolColumns.Count];
                m_scolColumns.CopyTo(saColumns, 0);
                return saColumns;
            }
        }
        
        public string GetColumnsSql()
        {
            string strColumnSql = null;
            int nColumnCount = m_scolColumns.Count;
            for (int i=0; i<nColumnCount; i++)
            {
                strColumnSql += m_scolColumns[i];
                // For example, A and B give 'A, B ', and the trailing space lets 'FROM ' follow
                // directly; with no columns the result is null.
                if (i<(nColumnCount-1))
                {
                    strColumnSql += ", ";
                }
                else
                {
                    strColumnSql += " ";
                }
            }
            return strColumnSql;
        }
        
        public void SetReadColumnsFromClassToDbMap(ClassToDbMap classMap)
        {
            MemberToColumnMap[] maColumns = classMap.GetReadTableMemberMaps();
            // A map with no member maps is rejected before any column is added.
            if (maColumns.Length==0)
            {
				throw(new PersistenceException(
					"No MemberToColumnMaps defined for the " 
						+ classMap.DomainClassFriendlyName 
						+ " ClassToDBMap."));
            }

            foreach (MemberToColumnMap memberColumnMap in maColumns) 
            {
                // Only readable maps become columns, so a non-empty map can still add nothing.
                if (memberColumnMap.CanRead)
                {
                    m_scolColumns.Add(memberColumnMap.ColumnName);
                }
            }
        }
        #endregion
    }
}
