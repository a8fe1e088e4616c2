/*
 * Base for every single-column condition. It stores the column name, a negation flag and the
 * connective to the preceding predicate, and leaves the SQL text to subclasses. Expression reads
 * the connective when joining predicates and calls GetPredicateDynamicSQL for each one.
 */
using System;

namespace GALRENO.Persistence.QueryObjects
{

    public abstract class Predicate
    {
        protected string m_strColumnName;
        protected bool m_bNegatePredicate;
        protected CombinationOperator m_eRelationshipWithPrevious;

        public abstract bool IsBindable {get;}

        public Predicate(string strColumnName)
        {
            m_strColumnName = strColumnName;
        }

        public Predicate()
        {
        }


        public string ColumnName
        {
            get
            {
                return m_strColumnName;
            }
            set
            {
                m_strColumnName = value;
            }
        }

        public bool NegatePredicate
        {
            get
            {
                return m_bNegatePredicate;
            }
            set
            {
                m_bNegatePredicate = value;
            }
        }


        public CombinationOperator RelationshipWithPreviousPredicate
        {
            get
            {
                return m_eRelationshipWithPrevious;
            }
            set
            {
                m_eRelationshipWithPrevious = value;
            }
        }

        /// <summary>
        /// Returns only the operator part of the condition, without the column or value.
        /// </summary>
        public abstract string GetOperatorSQL();

        public abstract string GetPredicateDynamicSQL();
    }
}
