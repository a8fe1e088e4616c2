using System;

using GALRENO.Persistence.ORMetadata;
using GALRENO.UniformAppServices;

namespace GALRENO.Persistence.QueryObjects
{
	/// <summary>
	/// This class represents a SQL UPDATE statement that is qualified 
	/// by the primary key in its container DomainObject. 
	/// 
	/// Only the tables in this statement's ClassToDbMap that have 
	/// member to column maps that can write and that the given, bound 
	/// object supports writing to in its own PartialDomainObject subclass 
	/// will get update clauses generated. Nulls will be written to the database 
	/// as NULL.
	/// 
	/// The aggregate tables in the ClassToDbMap will also get 
	/// UPDATE statements if they are in the same transaction 
	/// as the root table in the map. This feature is customizable
	/// via the AggregateTable.CascadeRules.CascadeUpdates property.
	/// </summary>
	public class UpdateByPrimaryKeyStatement : PrimaryKeyQualifiedStatement, ISqlStatement 
	{
		#region Private Instance Fields
		private bool m_bBuildAsBatchQuery;
		#endregion

		#region Constructor
		public UpdateByPrimaryKeyStatement(object domainObject, bool bBuildAsBatchQuery): base(domainObject)
		{
			m_bBuildAsBatchQuery = bBuildAsBatchQuery;
		}
		#endregion

		#region Private Methods
		
		private string getUpdateSetColumnsClauseForTable(string strTableName)
		{
			string strSql=null;
			bool bIsFirstColumnToUpdateForTable = true;
			string strSetValuesClause = null;
			string strColumnValue = null;

			// Works on a single table of the map. Aggregate selection is done by GetSql.
			MemberToColumnMap[] arrMemberToColumnMapsByTable = ClassToDbMap.GetMemberMapsByTableName(strTableName);

			foreach (MemberToColumnMap mapper in arrMemberToColumnMapsByTable)
			{
				if (mapper.CanWrite)
				{
					strColumnValue=ValueMapper.ObjectValueToSqlFormattedString(m_domainObject,mapper);
					// A null formatted value leaves the column out of the SET list.
					if (strColumnValue != null)
					{
						if (bIsFirstColumnToUpdateForTable)
							bIsFirstColumnToUpdateForTable = false;
						else
							strSetValuesClause += ", ";

						strSetValuesClause += mapper.ColumnName + "=" + strColumnValue;
					}
				}
			}
			// If no column has a value, null is returned, so the table gets no UPDATE and no WHERE
			// clause.
			if (StringUtils.StringIsNullOrEmpty(strSetValuesClause))
			{
				strSql = null;
			}
			else
			{				
				// strSql is still null here, so the result starts with "UPDATE". For example:
				// "UPDATE T SET a=1, b=2".
				strSql = strSql + "UPDATE " + strTableName + " SET " + strSetValuesClause;
			}	
			return strSql;
		}
			
		#endregion

		#region Public Methods
		/// <summary>
		/// Public so that InsertStatement can reuse the per-table update when a root object is
		/// inserted.
		/// </summary>
		public string GetUpdateStatementForTable(string strTableName)
		{
			string strUpdateSql = this.getUpdateSetColumnsClauseForTable(strTableName);

			if(strUpdateSql!=null)
			{
				try{
					// The WHERE clause is built from the bound object's primary key for this
					// table.
					strUpdateSql = strUpdateSql + " " + this.GetPrimaryKeyWhereClauseForTable(strTableName) + " ";
				}
				catch(Exception)
				{
					throw;
				}
			}
			return strUpdateSql;
		}

		
		public String GetSql()
		{
			AggregateTable[] aggTables = ClassToDbMap.AggregateTables;
			string strSql = null;
			bool bFirstRun = true;
			string strUpdateSql;
			
			foreach (AggregateTable aggTable in aggTables)
			{
				// Only the root table and tables that cascade updates are included.
				if (aggTable.IsRootTable || aggTable.CascadeRules.CascadeUpdates)
				{
					strUpdateSql = GetUpdateStatementForTable(aggTable.TableName);
					if (strUpdateSql!=null)
					{
						if(!bFirstRun)
							strSql+="; ";
						else
							bFirstRun=false;
						strSql+=strUpdateSql;
					}
				}
			}

			// Batch mode wraps the joined statements as "BEGIN ...; END;". A null result is
			// returned unwrapped.
			if (m_bBuildAsBatchQuery && strSql != null)
			{
				strSql = "BEGIN " + strSql + "; END;";
			}

			return strSql;
		}
		#endregion
	}
}
