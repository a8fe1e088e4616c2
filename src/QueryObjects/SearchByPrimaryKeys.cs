/*
 * Search condition that matches one domain object's row by its primary key values. The clause
 * comes from the shared base generator, for either a table named at construction or the class
 * map's read table.
 */
namespace GALRENO.Persistence.QueryObjects
{
	public class SearchByPrimaryKeys : PrimaryKeyQualifiedStatement, ISearchCondition
	{
		private string m_strFromTableName;

		public SearchByPrimaryKeys(object domainObject) : base(domainObject)
		{
		}

		public SearchByPrimaryKeys(object domainObject, ORMetadata.ClassToDbMap classMap) : base(domainObject, classMap)
		{
			
		}

		public SearchByPrimaryKeys(object domainObject, ORMetadata.ClassToDbMap classMap, string strFromTableName) : 
			base(domainObject, classMap)
		{
			m_strFromTableName = strFromTableName;
		}

		public SearchByPrimaryKeys(object domainObject, string strFromTableName) : base(domainObject)
		{
			m_strFromTableName = strFromTableName;
		}

		#region ISearchCondition Members

		public string GetSearchConditionSql()
		{
			string strSearchConditionSql = null;

			// Without a table name, the class map is loaded here if it was not supplied, and its
			// ReadTableName decides whose key maps are used.
			if(m_strFromTableName != null)
			{
				strSearchConditionSql = GetPrimaryKeyWhereClauseForTable(m_strFromTableName);
			}
			else
			{
				strSearchConditionSql = GetPrimaryKeyWhereClauseForTable(this.ClassToDbMap.ReadTableName);
			}
			
			return strSearchConditionSql;
		}

		#endregion
	}
}
