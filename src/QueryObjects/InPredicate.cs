/*
 * Builds an IN or NOT IN test on a column, against either a fixed list of values or a subquery. A
 * flag chooses the source: the list constructor and AddTestValue switch to the value list, and the
 * subquery constructor to the subquery. Values are inserted verbatim, so string values must carry
 * their own quotes.
 */
using System;    
using System.Collections.Specialized;

namespace GALRENO.Persistence.QueryObjects
{
    public class InPredicate : Predicate
    {
        private InOperator          m_eInOperator;
        private ISqlStatement       m_subQuery;
        private	bool				m_bUseValueCollection=false;

		private StringCollection	m_colTestValues = new StringCollection();


        public InPredicate()
        {
        }

        public InPredicate(string strColumnName, ISqlStatement subQuery, InOperator inOperator) : base(strColumnName)
        {
            m_strColumnName = strColumnName;
            m_subQuery = subQuery;
            m_eInOperator = inOperator;
            m_bUseValueCollection = false;
        }

        public InPredicate(string strColumnName, string[] testValues, InOperator inOperator) : base(strColumnName)
        {
			// The array's elements are added to the collection, so later changes to the array do
			// not affect this predicate.
			m_colTestValues.AddRange(testValues);
            m_strColumnName = strColumnName;
            m_eInOperator = inOperator;
            m_bUseValueCollection = true;
        }

        /// <summary>
        /// Switches to list mode even if a subquery was given, after which the subquery is ignored.
        /// </summary>
        public void AddTestValue(string strTestValue)
        {
			m_colTestValues.Add(strTestValue);
            m_bUseValueCollection = true;
        }

        public InOperator InOperator
        {
            get
            {
                return m_eInOperator;
            }
            set
            {
                m_eInOperator = value;
            }
        }

        public override bool IsBindable
        {
            get
            {
                return false;
            }
        }

        public override string GetOperatorSQL()
        {
            switch(m_eInOperator)
            {
                case InOperator.In:
                    return " IN ";
                case InOperator.NotIn:
                    return " NOT IN ";
                default:
                    throw new PersistenceException("Invalid InOperator value.");
            }
        }

        /// <summary>
        /// Example: ID, In, values 1, 2, 3 gives ID IN (1, 2, 3). An empty list renders ID IN ().
        /// Subquery mode renders ID IN (subquery SQL) with a trailing space and needs a non-null
        /// subquery.
        /// </summary>
        public override string GetPredicateDynamicSQL()
        {
            string strPredicateSQL;

            strPredicateSQL = m_strColumnName + GetOperatorSQL();

            if(m_bUseValueCollection)
            {
				int i_testValueCount = m_colTestValues.Count;
                strPredicateSQL += "(";
				
				for(int i=0; i < i_testValueCount;  i++ )
                {
					strPredicateSQL += m_colTestValues[i];

					// Adds a comma separator after every value except the last.
					if(i < i_testValueCount - 1)
                    {
                        strPredicateSQL += ", ";
                    }
                }
                strPredicateSQL += ")";
            }
            else
            {
                strPredicateSQL += "(" + m_subQuery.GetSql() + ") ";
            }

            if(m_bNegatePredicate)
            {
                strPredicateSQL = "NOT (" + strPredicateSQL + ") ";
            }
            return strPredicateSQL;
        }
    }
}
