/*
 * One-to-many reference that adds an ordered list of OrderBy entries and renders them as an SQL
 * ORDER BY clause.
 */
using System.Collections;
using GALRENO.UniformAppServices;

namespace GALRENO.Persistence.ORMetadata
{
	public class OneToManyObjectReference : ObjectReference
	{
		private ArrayList m_lstOrderBys=new ArrayList();

		public OneToManyObjectReference()
		{
		}

		public OneToManyObjectReference(string strAssemblyQualifiedTypeName, Join join)
			: base(strAssemblyQualifiedTypeName, join)
		{
		}

		public OrderBy[] OrderBys
		{
			get
			{
				return (OrderBy[])m_lstOrderBys.ToArray(typeof(OrderBy));
			}
			set
			{
				ArrayHelper.CopyArrayToArrayList(value,m_lstOrderBys,true);
			}
		}

		public void NewOrderBy(string strOrderByColumn, OrderByDirection direction)
		{
			OrderBy orderBy=new OrderBy();
			orderBy.OrderByDirection = direction;
			orderBy.OrderByColumn = strOrderByColumn;
			m_lstOrderBys.Add(orderBy);
		}

		public override ObjectRelationshipType ObjectRelationshipType
		{
			get
			{
				return ObjectRelationshipType.OneToManyRelationship;
			}
		}

		public string BuildOrderBySqlClause()
		{
			if(this.OrderBys == null)
				return null;

			if(this.OrderBys.Length==0)
				return null;

			// Each entry appends "column ASC " or "column DESC ", with entries separated by ", ".
			// Column a ascending followed by column b descending gives " ORDER BY a ASC , b DESC
			// ". Any direction other than Ascending becomes DESC, and no entries give null.
			string strOrderBy=" ORDER BY ";

			int i=0;

			// OrderBys builds a fresh array on each access.
			foreach(OrderBy orderBy in this.OrderBys)
			{
				if(i>0)
				{
					strOrderBy = strOrderBy + ", ";
				}

				strOrderBy = strOrderBy + orderBy.OrderByColumn + " ";

				if(orderBy.OrderByDirection == OrderByDirection.Ascending)
				{
					strOrderBy = strOrderBy + "ASC ";
				}
				else
				{
					strOrderBy = strOrderBy + "DESC ";
				}

				i++;
			}

			return strOrderBy;
		}

	}

} //end namespace
