/*
 * Builds one column-versus-value SQL comparison such as PRICE >= 10, with the operator given
 * either as an enum or as one of six SQL operator strings. The test value is placed into the SQL
 * text exactly as supplied, so any quoting or formatting must already be in it. Optional
 * case-insensitivity wraps the column in UPPER and upper-cases the value text, and negation from
 * the base class wraps the whole comparison in NOT.
 */
using System;

namespace GALRENO.Persistence.QueryObjects
{
    public class BasicPredicate : Predicate
    {
        /// <summary>
        /// Off by default, unlike LikePredicate, which starts case-insensitive.
        /// </summary>
        private bool                    m_bIsCaseInsensitive;
        private string                  m_strTestValue;
		private ValueComparisonOperator m_eComparisonOperator;


        public BasicPredicate()
        {
           
        }

        public BasicPredicate(string strColumnName, ValueComparisonOperator comparisonOperator,
			 string  strValue):base(strColumnName)
        {
			m_eComparisonOperator = comparisonOperator;
			m_strTestValue = strValue;
        }

        /// <summary>
        /// The string is converted here, so an operator string that cannot be mapped throws
        /// PersistenceException at construction rather than when SQL is built.
        /// </summary>
        public BasicPredicate(string strColumnName, string strSqlOperator,
			string  strValue):base(strColumnName)
		{
			m_eComparisonOperator = SqlOperatorToComparisonOperatorEnum(strSqlOperator);
			m_strTestValue = strValue;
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

        public ValueComparisonOperator ValueComparisonOperator
        {
            get
            {
                return m_eComparisonOperator;
            }
            set
            {
                m_eComparisonOperator = value;
            }
        }

		/// <summary>
		/// Matches the string exactly: only =, &gt;, &gt;=, &lt;, &lt;= and != are accepted. Any
		/// other spelling, such as &lt;&gt; or a padded form like " = ", throws.
		/// </summary>
		public static ValueComparisonOperator SqlOperatorToComparisonOperatorEnum(string strSqlOperator)
		{
			switch(strSqlOperator)
			{
				case "=":
					return ValueComparisonOperator.EqualTo;
				case ">":
					return ValueComparisonOperator.GreaterThan;
				case ">=":
					return ValueComparisonOperator.GreaterThanOrEqual;
				case "<":
					return ValueComparisonOperator.LessThan;
				case "<=":
					return ValueComparisonOperator.LessThanOrEqual;
				case "!=":
					return ValueComparisonOperator.NotEqualTo;
				default:
					throw new PersistenceException("The specified SQL operator \"" + strSqlOperator + "\" can not be mapped to a valid ValueComparisonOperator value.");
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
        /// Each operator comes back with a space on both sides, so it can be concatenated directly
        /// between column and value.
        /// </summary>
        public override string GetOperatorSQL()
        {
            switch(m_eComparisonOperator)
            {
                case ValueComparisonOperator.EqualTo:
                    return " = ";
                case ValueComparisonOperator.GreaterThan:
                    return " > ";
                case ValueComparisonOperator.GreaterThanOrEqual:
                    return " >= ";
                case ValueComparisonOperator.LessThan:
                    return " < ";
                case ValueComparisonOperator.LessThanOrEqual:
                    return " <= ";
                case ValueComparisonOperator.NotEqualTo:
                    return " != ";
                default:
                    throw new PersistenceException("Invalid ValueComparisonOperator value.");
            }

        }

        /// <summary>
        /// Example: column NAME, EqualTo, value 'smith' with case-insensitivity on gives
        /// UPPER(NAME) = 'SMITH', and negated it becomes NOT (UPPER(NAME) = 'SMITH') . ToUpper is
        /// called on the value, so a null value throws in that branch, while the plain branch
        /// concatenates null as empty text.
        /// </summary>
        public override string GetPredicateDynamicSQL()
        {
            string strPredicateSQL = null; 

            if(m_bIsCaseInsensitive)
            {
                strPredicateSQL = "UPPER(" + m_strColumnName + ")"
                                     + GetOperatorSQL()
                                     + m_strTestValue.ToUpper();
            }
            else
            {
                strPredicateSQL = m_strColumnName 
                                  + GetOperatorSQL()
                                  + m_strTestValue;
            }
            if(m_bNegatePredicate)
            {
                strPredicateSQL = "NOT (" + strPredicateSQL + ") ";
            }
            return strPredicateSQL;
        }
    }
}
