/*
 * Builds an EXISTS or NOT EXISTS test around a subquery, fetching the subquery's SQL from the
 * supplied statement each time the predicate is rendered. The column name passed to the
 * constructor does not appear in the generated text.
 */
using System;

namespace GALRENO.Persistence.QueryObjects
{

    public class ExistsPredicate : Predicate
    {
        private ExistsOperator  m_eExistsOperator;
        private ISqlStatement   m_subQuery;

        

        public ExistsPredicate()
        {
        }

        public ExistsPredicate(string strColumnName, ExistsOperator existsOperator, ISqlStatement subQuery):
            base(strColumnName)
        {
            m_eExistsOperator = existsOperator;
            m_subQuery = subQuery;
        }


        public ISqlStatement SubQuery
        {
            get
            {
                return m_subQuery;
            }
            set
            {
                m_subQuery = value;
            }
        }


        public ExistsOperator ExistsOperator
        {
            get
            {
                return m_eExistsOperator;
            }
            set
            {
                m_eExistsOperator = value;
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
            switch(m_eExistsOperator)
            {
                case ExistsOperator.Exists:
                    return " EXISTS ";
                case ExistsOperator.NotExists: 
                    return " NOT EXISTS ";
                default:
                    throw new PersistenceException("Invalid ExistsOperator value.");
            }
        }

        /// <summary>
        /// Example: Exists with a subquery yielding SELECT 1 FROM T gives EXISTS (SELECT 1 FROM T)
        /// . SubQuery must be set before this runs, since its GetSql is called directly.
        /// </summary>
        public override string GetPredicateDynamicSQL()
        {
            string strPredicateSQL = GetOperatorSQL()
                                     + "(" + m_subQuery.GetSql() + ") ";

            if(m_bNegatePredicate)
            {
                strPredicateSQL = "NOT (" + strPredicateSQL + ") ";
            }
            return strPredicateSQL;
        }
    }
}
