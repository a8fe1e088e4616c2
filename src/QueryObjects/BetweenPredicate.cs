/*
 * Builds a range test on one column, either COL BETWEEN low AND high or the NOT BETWEEN form, with
 * both bounds inserted verbatim into the SQL text. The bounds are not checked or reordered, so a
 * low bound above the high bound is passed through as given.
 */
using System;

namespace GALRENO.Persistence.QueryObjects
{
    public class BetweenPredicate : Predicate
    {
        private BetweenOperator     m_eBetweenOperator;
        private string              m_strLowerValue;
        private string              m_strHigherValue;

        public BetweenPredicate()
        {
        }

        public BetweenPredicate(string strColumnName, BetweenOperator betweenOperator,
            string strLowerValue, string strHigherValue):base(strColumnName)
        {
            m_eBetweenOperator = betweenOperator;
            m_strLowerValue = strLowerValue;
            m_strHigherValue = strHigherValue;
        }
    
        public BetweenOperator BetweenOperator
        {
            get
            {
                return m_eBetweenOperator;
            }
            set
            {
                m_eBetweenOperator = value;
            }
        }

        public string LowerValue
        {
            get
            {
                return m_strLowerValue;
            }
            set
            {
                m_strLowerValue = value;
            }
        }

        public string HigherValue
        {
            get
            {
                return m_strHigherValue;
            }
            set
            {
                m_strHigherValue = value;
            }
        }
    
        public override bool IsBindable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only Between and NotBetween are valid; any other enum value throws PersistenceException
        /// when SQL is requested.
        /// </summary>
        public override string GetOperatorSQL()
        {
            switch(m_eBetweenOperator)
            {
                case BetweenOperator.Between:
                    return " BETWEEN ";
                case BetweenOperator.NotBetween:
                    return " NOT BETWEEN ";
                default:
                    throw new PersistenceException("Invalid BetweenOperator value.");
            }
        }

        /// <summary>
        /// Example: AGE, Between, 18, 65 gives AGE BETWEEN 18 AND 65 with a trailing space.
        /// Negating a NotBetween predicate yields NOT (AGE NOT BETWEEN 18 AND 65 ) , which is the
        /// plain BETWEEN test.
        /// </summary>
        public override string GetPredicateDynamicSQL()
        {
            string strPredicateSQL = m_strColumnName + 
                                     GetOperatorSQL() 
                                     + m_strLowerValue 
                                     + " AND "
                                     + m_strHigherValue + " ";

            if(m_bNegatePredicate)
            {
                strPredicateSQL = "NOT (" + strPredicateSQL + ") ";
            }
            return strPredicateSQL;
        }
    }
}
