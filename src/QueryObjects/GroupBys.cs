/*
 * Collects GROUP BY columns, each with an optional HAVING fragment, and renders them as one
 * clause. Every HAVING fragment is gathered separately, joined with AND, and appended after the
 * column list.
 */
using System.Collections;

using GALRENO.Persistence.ORMetadata;

namespace GALRENO.Persistence.QueryObjects
{
	public class GroupBys
	{
		#region Private Instance Fields

		private ArrayList m_lstGroupBys;
		#endregion
		
		#region Constructor

		public GroupBys()
		{
			m_lstGroupBys = new ArrayList();
		}

		#endregion

		#region Public Members
		
		public void AddGroupBy(GroupBy groupBy)
		{            
			m_lstGroupBys.Add(groupBy);
		}
		
		public void AppendGroupBy(string strColumnName, 
			string strHavingSql)
		{
			GroupBy groupBy = new GroupBy();
			groupBy.ColumnName = strColumnName;
			groupBy.HavingSql = strHavingSql;
			AddGroupBy(groupBy);
		}

		public string GetGroupBySqlClause()
		{
			string strGroupBySqlClause = null;

			// With no entries the result stays null, which appends as nothing.
			if (m_lstGroupBys.Count > 0)
			{
				strGroupBySqlClause = "GROUP BY ";
				string strHavingSql = null;

				foreach (GroupBy grp in m_lstGroupBys)
				{
					// Comparing with the bare prefix detects the first column; for example,
					// columns A and B give 'GROUP BY A , B '.
					if (strGroupBySqlClause != "GROUP BY ")
					{
						strGroupBySqlClause += ", ";
					}
					 strGroupBySqlClause += grp.ColumnName + " ";
					if (grp.HavingSql != null)
					{
						// For example, fragments x and y give 'HAVING x AND y '. With none,
						// strHavingSql stays null and concatenating it adds nothing.
						strHavingSql += (strHavingSql == null ? "HAVING " : "AND ") + grp.HavingSql + " ";
					}
				}
				strGroupBySqlClause += strHavingSql;
			}
			return strGroupBySqlClause;
		}
		#endregion
	}
}
