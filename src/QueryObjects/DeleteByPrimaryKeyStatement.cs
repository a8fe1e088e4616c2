/*
 * Produces DELETE statements for one domain object: one per aggregate table that is the root table
 * or cascades deletes, each restricted by that table's primary key values. The statements are
 * joined with semicolons and can be wrapped in a BEGIN ... END block.
 */
namespace GALRENO.Persistence.QueryObjects
{
	public class DeleteByPrimaryKeyStatement : PrimaryKeyQualifiedStatement, ISqlStatement
	{
		private bool m_bBuildAsBatchQuery;

		public DeleteByPrimaryKeyStatement(object domainObject, bool bBuildAsBatchQuery):base(domainObject)
		{
			m_bBuildAsBatchQuery = bBuildAsBatchQuery;
		}

		#region ISqlStatement Members

		public string GetSql()
		{
			string strSql = null;
						
			ORMetadata.AggregateTable[] aAggregateTables = this.ClassToDbMap.AggregateTables;

			bool bIsFirstTable = true;

			foreach(ORMetadata.AggregateTable i_aggTable in aAggregateTables)
			{
				if(i_aggTable.IsRootTable || i_aggTable.CascadeRules.CascadeDeletes)
				{
					if(!bIsFirstTable)
					{
						strSql += "; ";
					}
					else
					{
						bIsFirstTable = false;
					}

					strSql += "DELETE FROM " + i_aggTable.TableName + " ";
                    strSql += GetPrimaryKeyWhereClauseForTable(i_aggTable.TableName);
				}
			}

			// Example: if ORDERS and LINES qualify, the result is DELETE FROM ORDERS WHERE ID=5;
			// DELETE FROM LINES WHERE ID=5, wrapped as BEGIN ...; END;. If no table qualifies, the
			// result stays null and is returned unwrapped.
			if(m_bBuildAsBatchQuery && strSql != null)
			{
				strSql = "BEGIN " + strSql + "; END;";
			}

			return strSql;
		}

		#endregion
	}
}
