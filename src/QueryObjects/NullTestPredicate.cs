/*
 * Builds an IS NULL or IS NOT NULL test on a single column. It takes no value, so the text
 * consists only of the column, the operator and optional negation.
 */
using System;

namespace GALRENO.Persistence.QueryObjects
{
    public class NullTestPredicate : Predicate
    {
        private NullTestOperator m_eNullTestOperator;

        public NullTestPredicate()
        {
        }

        public NullTestPredicate(string strColumnName, NullTestOperator nullTestOperator) :
            base(strColumnName)
        {
            m_eNullTestOperator = nullTestOperator;
        }

        public NullTestOperator NullTestOperator
        {
            get
            {
                return m_eNullTestOperator;
            }
            set
            {
                m_eNullTestOperator = value;
            }
        }

        public override bool IsBindable
        {
            get
            {
                return true;
            }
        }

        public override string GetOperatorSQL()
        {
            switch(m_eNullTestOperator)
            {
                case NullTestOperator.Null:
                    return " IS NULL ";
                case NullTestOperator.NotNull:
                    return " IS NOT NULL ";
                default:
                    throw new PersistenceException("Invalid NullTestOperator value.");
            }
        }

        /// <summary>
        /// Example: COMMENT with Null gives COMMENT IS NULL with a trailing space, and negated it
        /// becomes NOT (COMMENT IS NULL ) . Any operator value other than the two defined throws
        /// PersistenceException from GetOperatorSQL.
        /// </summary>
        public override string GetPredicateDynamicSQL()
        {
            string strPredicateSQL = m_strColumnName + GetOperatorSQL();

            if(m_bNegatePredicate)
            {
                strPredicateSQL = "NOT (" + strPredicateSQL + ") ";
            }
            return strPredicateSQL;
        }
    }
}
