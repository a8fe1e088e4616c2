/*
 * Extends the basic comparison with an ALL, ANY or SOME quantifier, for tests such as PRICE > ALL
 * (subquery), by overriding only the operator text. Value handling, case-insensitivity and
 * negation come unchanged from BasicPredicate, whose rendering calls this override.
 */
namespace GALRENO.Persistence.QueryObjects
{
    public class GroupPredicate : BasicPredicate
    {
       
        private GroupQuantifier m_eGroupQuantifier;            

        public GroupPredicate()
        {
        }

        public GroupPredicate(string strColumnName, ValueComparisonOperator comparisonOperator,
            string  strValue, GroupQuantifier groupQuantifier):
            base(strColumnName, comparisonOperator, strValue)
        {
            m_eGroupQuantifier = groupQuantifier;
        }


        /// <summary>
        /// Example: GreaterThan with All gives " &gt;  ALL ". A quantifier value outside the three
        /// cases leaves just the plain operator, since concatenating a null string adds nothing.
        /// </summary>
        public override string GetOperatorSQL()
        {
            string strPredicateSQL;
            string strQuantifier = null;
        
            strPredicateSQL = base.GetOperatorSQL();
        
            switch(m_eGroupQuantifier)
            {
                case GroupQuantifier.All:
                    strQuantifier = " ALL ";
                    break;
                case GroupQuantifier.Any:
                    strQuantifier = " ANY ";
                    break;
                case GroupQuantifier.Some:
                    strQuantifier = " SOME ";
                    break;
            }
            return (strPredicateSQL + strQuantifier);
        }
    }
}
