/*
 * Returns caller-written conditions prefixed with WHERE and otherwise unchanged, so a null or
 * empty text still yields WHERE followed by a space.
 */
namespace GALRENO.Persistence.QueryObjects
{
	public class SearchByFreeSql : ISearchCondition
	{
		private string m_strWhereConditions;

		public SearchByFreeSql()
		{

		}

		public SearchByFreeSql(string strWhereConditions)
		{
			m_strWhereConditions = strWhereConditions;	
		}

		public string WhereConditions
		{
			get
			{
				return m_strWhereConditions;
			}
			set
			{
				m_strWhereConditions = value;
			}
		}

		#region ISearchCondition Members

		public string GetSearchConditionSql()
		{
			return "WHERE " + m_strWhereConditions;
		}

		#endregion
	}
}
