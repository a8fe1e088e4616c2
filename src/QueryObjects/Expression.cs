/*
 * Holds a tree of SQL conditions, made of its own list of predicates plus child expressions, and
 * renders the whole tree as the body of a WHERE clause. Predicates are rendered first, each in
 * parentheses and joined by the connective stored on the later predicate. Child expressions
 * follow, each prefixed by AND or OR taken from the child itself and rendered recursively.
 * Grouping puts an outer pair of parentheses around the predicates only, and negation wraps the
 * finished text in NOT(...). The Append helpers create a predicate of the named kind and add it to
 * the end of the list.
 */
using System;
using System.Collections;

namespace GALRENO.Persistence.QueryObjects
{
    public class Expression
    {
        private bool                            m_bNegateExpression;
        private ExpressionGroupingLevel         m_eGroupingLevel;
        /// <summary>
        /// Set by the parent when this expression is appended. It is read by the parent, not by
        /// this instance, to choose the AND or OR placed before it.
        /// </summary>
        private RootExpressionRelationship      m_eRelationshipToRootExpression;
        private ArrayList                       m_lstExpressions = new ArrayList();
        private ArrayList                       m_lstPredicates = new ArrayList();

        public Expression()
        {
        }
    
        public RootExpressionRelationship RelationshipToRootExpression
        {
            get
            {
                return m_eRelationshipToRootExpression;
			}
			set
			{
				m_eRelationshipToRootExpression = value;
			}
        }
    
        public ExpressionGroupingLevel GroupingLevel
        {
            get
            {
                return m_eGroupingLevel;
            }
            set
            {
                m_eGroupingLevel = value;
            }
        }

        public bool NegateExpression
        {
            get
            {
                return m_bNegateExpression;
            }
            set
            {
                m_bNegateExpression = value;
            }
        }

        /// <summary>
        /// The live list is returned, so items can be added directly; any item that is not a
        /// Predicate makes rendering throw InvalidCastException.
        /// </summary>
        public ArrayList Predicates
        {
            get
            {
                return m_lstPredicates;
            }
        }
    
        public ArrayList Expressions
        {
            get
            {
                return m_lstExpressions;
            }
        }
    
        /// <summary>
        /// Example with predicates x = 1 and y = 2 (the second marked Or), no grouping, and one AND
        /// child holding z = 3: (x = 1 ) OR (y = 2 )  AND ((z = 3 ) ). An expression with no
        /// predicates, no children, no grouping and no negation returns null.
        /// </summary>
        public string GetExpressionSql()
        {
            string strExpressionSql = null;
            int intPredicateCount = 0;

            if(GroupingLevel == ExpressionGroupingLevel.GroupWithPrevious)
            {
                strExpressionSql += " ( ";
            }

            foreach(Predicate i_predicate in m_lstPredicates)
            {
                // The first predicate's RelationshipWithPreviousPredicate is never read; for every
                // later predicate it supplies the connective.
                if(intPredicateCount > 0)
                {
                    strExpressionSql += combinationOperatorToString(i_predicate.RelationshipWithPreviousPredicate) + " ";
                }
                
                strExpressionSql += "(" + i_predicate.GetPredicateDynamicSQL() + " ) ";

                intPredicateCount++;
            }

            if(GroupingLevel == ExpressionGroupingLevel.GroupWithPrevious)
            {
                strExpressionSql += " ) ";
            }

            foreach(Expression i_expression in m_lstExpressions)
            {
                // A child marked IsRootExpression is appended with no connective, directly after
                // the preceding text.
                switch(i_expression.RelationshipToRootExpression)
                {
                    case RootExpressionRelationship.ANDRelationship:
                        strExpressionSql += " AND ";
                        break;
                    case RootExpressionRelationship.ORRelationship:
                        strExpressionSql += " OR ";
                        break;
                    case RootExpressionRelationship.IsRootExpression:
                        break;
                    default:
                        throw new PersistenceException("Invalid RootExpressionRelationship value.");
                }

				// Grouping here only changes the spacing around each child; the child's own
				// grouping and negation are applied inside its recursive call.
				if(GroupingLevel != ExpressionGroupingLevel.GroupWithPrevious)
				{
					strExpressionSql += "(" + i_expression.GetExpressionSql() + ")";
				}
				else
				{
					strExpressionSql += " (" + i_expression.GetExpressionSql() + ") ";
				}
            }

            if(m_bNegateExpression)
            {
                strExpressionSql = " NOT(" + strExpressionSql + ") ";
            }

            return strExpressionSql;
        }

        public void AddPredicate(Predicate predicate)
        {
            m_lstPredicates.Add(predicate);
        }

        /// <summary>
        /// Each Append method overwrites the child's RelationshipToRootExpression, so an instance
        /// appended twice carries only the last relationship at both positions.
        /// </summary>
        public void AppendANDExpression(Expression expression)
        {
            expression.RelationshipToRootExpression = RootExpressionRelationship.ANDRelationship;
            m_lstExpressions.Add(expression);
        }

        public void AppendORExpression(Expression expression)
        {
            expression.RelationshipToRootExpression = RootExpressionRelationship.ORRelationship;
            m_lstExpressions.Add(expression);
        }

        public void AppendExpression(Expression expression, RootExpressionRelationship rootExpressionRelationship)
        {
            expression.RelationshipToRootExpression = rootExpressionRelationship;
            m_lstExpressions.Add(expression);
        }

        /// <summary>
        /// These helpers add a predicate without setting its RelationshipWithPreviousPredicate, so
        /// unless it is changed afterwards, the enum's default value decides the connective.
        /// </summary>
        public void AppendBasicPredicate(string strColumnName, ValueComparisonOperator comparisonOperator, string strTestValue)
        {
            BasicPredicate basicPredicate = new BasicPredicate(strColumnName,
                                    comparisonOperator, strTestValue);

            this.AddPredicate(basicPredicate);
        }

		public void AppendBasicPredicate(string strColumnName, string strSqlOperator, string strTestValue)
		{
			BasicPredicate basicPredicate = new BasicPredicate(strColumnName,
									strSqlOperator, strTestValue);

			this.AddPredicate(basicPredicate);
		}

		public void AppendFreeSqlPredicate(string strColumnName, string strSql)
		{
			FreeSqlPredicate freeSqlPredicate = new FreeSqlPredicate(strColumnName, strSql);
			this.AddPredicate(freeSqlPredicate);
		}

		public void AppendInPredicate(string strColumnName, string[] colValues)
		{
			InPredicate inPredicate = new InPredicate(strColumnName, colValues, InOperator.In);
			this.AddPredicate(inPredicate);
		}

		public void AppendNotInPredicate(string strColumnName, string[] colValues)
		{
			InPredicate inPredicate = new InPredicate(strColumnName, colValues, InOperator.NotIn);
			this.AddPredicate(inPredicate);
		}

		public void AppendIsNullPredicate(string strColumnName)
		{
			NullTestPredicate nullTestPredicate = new NullTestPredicate(strColumnName, NullTestOperator.Null);
			this.AddPredicate(nullTestPredicate);
		}

		public void AppendIsNotNullPredicate(string strColumnName)
		{
			NullTestPredicate nullTestPredicate = new NullTestPredicate(strColumnName, NullTestOperator.NotNull);
			this.AddPredicate(nullTestPredicate);
		}

		public void AppendLikePredicate(string strColumnName, string strTestValue)
		{
			LikePredicate likePredicate = new LikePredicate(strColumnName, LikeOperator.Like, strTestValue); 
			this.AddPredicate(likePredicate);
		}

		public void AppendNotLikePredicate(string strColumnName, string strTestValue)
		{
			LikePredicate likePredicate = new LikePredicate(strColumnName, LikeOperator.NotLike, strTestValue); 
			this.AddPredicate(likePredicate);
		}

		public void AppendBetweenPredicate(string strColumnName, string strLowerValue, string strUpperValue)
		{
			BetweenPredicate betweenPredicate = new BetweenPredicate(strColumnName, BetweenOperator.Between, 
				strLowerValue, strUpperValue); 
			this.AddPredicate(betweenPredicate);
		}

		public void AppendNotBetweenPredicate(string strColumnName, string strLowerValue, string strUpperValue)
		{
			BetweenPredicate betweenPredicate = new BetweenPredicate(strColumnName, BetweenOperator.NotBetween, 
										strLowerValue, strUpperValue); 
			this.AddPredicate(betweenPredicate);
		}

		/// <summary>
		/// Only And and Or map to text; any other value throws PersistenceException during
		/// rendering.
		/// </summary>
		private static string combinationOperatorToString(CombinationOperator combOperator)
		{
			switch(combOperator)
			{
				case CombinationOperator.And:
					return "AND";
				case CombinationOperator.Or:
					return "OR";
				default:
					throw new PersistenceException("Invalid CombinationOperator value.");
			}
		}
	}
}
