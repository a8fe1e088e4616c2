/*
 * Builds a LIKE or NOT LIKE pattern test on a column, case-insensitive unless that is turned off.
 * Any * in the pattern is turned into the SQL % wildcard before the pattern is written verbatim
 * into the text.
 */
using System;

namespace GALRENO.Persistence.QueryObjects
{
    public class LikePredicate : Predicate
    {
        private LikeOperator    m_eLikeOperator;
        private string          m_strTestValue;
        /// <summary>
        /// True by default, so a new LikePredicate upper-cases both sides unless
        /// CaseInsensitiveCompare is set to false.
        /// </summary>
        private bool            m_bIsCaseInsensitive = true;
        

        public LikePredicate()
        {
        }
        
        public LikePredicate(string strColumnName, LikeOperator eLikeOperator, 
             string strTestValue) : base(strColumnName)
        {
            m_eLikeOperator = eLikeOperator;
            m_strTestValue = strTestValue;
        }

        public LikeOperator LikeOperator
        {
            get
            {
                return m_eLikeOperator;
            }
            set
            {
                m_eLikeOperator = value;
            }
        }

        public bool CaseInsensitiveCompare
        {
            get
            {
                return m_bIsCaseInsensitive;
            }
            set
            {
                m_bIsCaseInsensitive = value;
            }
        }

        public string TestValue
        {
            get
            {
                return m_strTestValue;
            }
            set
            {
                m_strTestValue = value;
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
            switch(m_eLikeOperator)
            {
                case LikeOperator.Like:
                    return " LIKE ";
                case LikeOperator.NotLike:
                    return " NOT LIKE ";
                default:
                    throw new PersistenceException("Invalid LikeOperator value.");
            }
        }

        /// <summary>
        /// Example: NAME with pattern 'sm*' gives UPPER(NAME) LIKE 'SM%', or NAME LIKE 'sm%' with
        /// case-insensitivity off. The wildcard replacement runs first and calls Replace on the
        /// value, so a null pattern throws in either branch.
        /// </summary>
        public override string GetPredicateDynamicSQL()
        {
            string strTestValue = fixORAWildcards(m_strTestValue);
            
            string strPredicateSQL;

            if(m_bIsCaseInsensitive)
            {
                strPredicateSQL = "UPPER(" + m_strColumnName + ")"
                                  + GetOperatorSQL()
                                  + strTestValue.ToUpper();
            }
            else
            {
                strPredicateSQL = m_strColumnName 
                                  + GetOperatorSQL()
                                  + strTestValue;
            }
            if(m_bNegatePredicate)
            {
                strPredicateSQL = "NOT (" + strPredicateSQL + ") ";
            }
            return strPredicateSQL;
        }


        /// <summary>
        /// Only * is replaced; every other character, including an existing % or _, passes through
        /// unchanged.
        /// </summary>
        private static string fixORAWildcards(string strTestVal)
        {
            return strTestVal.Replace("*", "%");
        }
    }
}
