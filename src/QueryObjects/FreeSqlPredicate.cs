/*
 * Wraps a caller-written SQL fragment that follows a column name, so column AMOUNT with the text >
 * 100 renders as AMOUNT > 100. The fragment is neither parsed nor checked, and negation wraps the
 * result in NOT.
 */
using System;

namespace GALRENO.Persistence.QueryObjects
{
    public class FreeSqlPredicate : Predicate
    {
		private string	m_strTestSQL;

        public FreeSqlPredicate()
        {
        }

        public FreeSqlPredicate(string strColumnName, string strTestSql):
            base(strColumnName)
        {
            m_strTestSQL = strTestSql;
        }

        public string TestSql
        {
            get
            {
                return m_strTestSQL;
            }
            set
            {
                m_strTestSQL = value;
            }
        }

        public override bool IsBindable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The whole fragment stands in as the operator, since this predicate has no separate
        /// operator and value.
        /// </summary>
        public override string GetOperatorSQL()
        {
            return m_strTestSQL;
        }

        public override string GetPredicateDynamicSQL()
        {
            string strPredicateSQL = m_strColumnName + " " + m_strTestSQL;

            if(m_bNegatePredicate)
            {
                strPredicateSQL = "NOT (" + strPredicateSQL + ") ";
            }
            return strPredicateSQL;
        }
    }
}
