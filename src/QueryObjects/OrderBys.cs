/*
 * Holds OrderBy entries in insertion order and renders them as an ORDER BY clause. Entries arrive
 * singly, as an array, or built from a column name and a direction.
 */
using System.Collections;

using GALRENO.Persistence.ORMetadata;
using GALRENO.UniformAppServices;

namespace GALRENO.Persistence.QueryObjects
{
	public class OrderBys
	{
        #region Private Instance Fields
        private ArrayList m_lstOrderBys = new ArrayList();
        #endregion

        #region Constructor
        public OrderBys()
        {
        }
        #endregion

        #region Public Methods

        public void AddOrderBy(OrderBy orderBy)
        {
            m_lstOrderBys.Add(orderBy);
        }
		public void AddOrderBys(OrderBy[] orderBys)
		{
			ArrayHelper.CopyArrayToArrayList(orderBys,m_lstOrderBys,false);
		}
			
		public void AppendOrderBy(string strColumnName, 
			OrderByDirection orderByDirection)
		{
			OrderBy orderBy = new OrderBy();
			orderBy.OrderByColumn = strColumnName;
			orderBy.OrderByDirection = orderByDirection;
			AddOrderBy(orderBy);
		}

		
        public string GetOrderBySQLClause()
        {
            string orderByClause = null;
            // An empty list yields null rather than a bare 'ORDER BY '.
            if (m_lstOrderBys.Count > 0)
            {
                orderByClause = "ORDER BY ";
                for(int i=0; i<m_lstOrderBys.Count; i++)
                {
                    OrderBy orderBy=(OrderBy)m_lstOrderBys[i];
                    
                    // For example, A ascending then B descending gives 'ORDER BY A ASC , B DESC '.
                    if(i>0)
                    {
                        orderByClause += ", ";
                    }

                    orderByClause += orderBy.OrderByColumn + " ";

                    // A direction that is neither Ascending nor Descending adds no keyword, so the
                    // column is emitted without one.
                    switch (orderBy.OrderByDirection) 
                    {
						case OrderByDirection.Ascending:
							orderByClause += "ASC ";
							break;
						case OrderByDirection.Descending:	
							orderByClause += "DESC ";
							break;
                    } 
                }
            }
            return orderByClause;
        }
        #endregion
	}
}
