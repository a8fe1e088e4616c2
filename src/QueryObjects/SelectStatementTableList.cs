/*
 * Holds the table names for a SELECT's FROM clause and renders them comma-separated. A
 * class-to-database map contributes its single read table.
 */
using System;
using System.Collections.Specialized;

using GALRENO.Persistence.ORMetadata;


namespace GALRENO.Persistence.QueryObjects
{
    public class SelectStatementTableList
    {
        #region Private Instance Fields

        StringCollection m_scolTables = new System.Collections.Specialized.StringCollection();

        #endregion

        #region Constructor
        public SelectStatementTableList()
        {
        }
        #endregion

        #region Public Members
        public void AddTableName(string strTableName)
        {
            // Null names are refused only here; AddTableNames and the TableList setter pass arrays
            // to the collection without this check.
            if (strTableName == null)
            {
                throw new ArgumentNullException("strTableName");
            }
            m_scolTables.Add(strTableName);
        }
		public void AddTableNames(string[] tableNames)
		{
			m_scolTables.AddRange(tableNames);
		}

        public string[] TableList 
        {
            set 
            {
                m_scolTables.Clear();
				m_scolTables.AddRange(value);
            }

            get 
            {
                // Returns a copy, so callers cannot change the stored list through the array.
                string[] saTables = new string[m_scolTables.Count];
                m_scolTables.CopyTo(saTables, 0);
                return saTables;
            }
        }

        public string GetFromTablesSQL() 
        {
            string strTablesSql=null;
            int nTablesCount = m_scolTables.Count;
            // For example, T1 and T2 give 'T1, T2 '; an empty list yields null.
            for (int i=0; i<nTablesCount; i++)
            {
                strTablesSql+=m_scolTables[i];
                if (i<(nTablesCount-1))
                {
                    strTablesSql+=", ";
                }
                else
                {
                    strTablesSql+=" ";
                }
            }
            return strTablesSql;
        }


        public void SetReadTablesFromClassMap(ClassToDbMap classMap)
        {
            // Adds to any tables already present, so calling this twice lists the read table
            // twice.
            this.AddTableName(classMap.ReadTableName);
        }
        #endregion

    }
}
