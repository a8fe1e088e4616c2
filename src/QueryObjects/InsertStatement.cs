using System;
using GALRENO.Persistence.ORMetadata;

namespace GALRENO.Persistence.QueryObjects
{
	/// <summary>
	/// This class models a database insert statement (include explicity aggregates). 
	/// </summary>
	public class InsertStatement: ISqlStatement
	{
		// private instance fields
		private bool m_bBuildAsBatchQuery;
		private object m_domainObject;

		public InsertStatement(object domainObject, bool bBuildAsBatchQuery)
		{
			m_bBuildAsBatchQuery = bBuildAsBatchQuery;
			m_domainObject = domainObject;
		}
		
		
		/// <summary>
		/// Builds one INSERT for the root table and for each table that cascades inserts, separated
		/// by "; ". When built as a batch, the result is wrapped as "BEGIN ...; END;". Returns null
		/// if no statement is produced.
		/// </summary>
		public String GetSql()
		{			
			// create a temp class map for the current type of the object passed into the constructor:
			System.Type t = m_domainObject.GetType();
			string strSql = null;          
			ClassToDbMap dbMap = ORMetadataServer.GetClassToDbMap(t);
			AggregateTable[] aggTables = dbMap.AggregateTables;
			
			//for each table in the class map:
			MemberToColumnMap[] memberMaps;

			bool bIsFirstColumnToUpdateForTable;

			string strColValue = null;
			bool bFirstRun = true;

			UpdateByPrimaryKeyStatement updatePKStmt;
			string strUpdatePKSql;

			foreach (AggregateTable aggTable in aggTables)
			{
				string strTableName = aggTable.TableName;
				// Tables that neither are the root nor cascade inserts get no INSERT. They get a
				// primary-key UPDATE instead, but only when UpdateOnRootInsert is set.
				if (aggTable.IsRootTable || 
					aggTable.CascadeRules.CascadeInserts)
				{
					//to separate each insert statement...
					if (!bFirstRun)
					{
						strSql += "; ";			
					}
					else
						bFirstRun = false;
				
					string strColumnNamesClause = null;
					string strColumnValuesClause = null;
				
					bIsFirstColumnToUpdateForTable = true;

					memberMaps = dbMap.GetMemberMapsByTableName(strTableName);
					foreach (MemberToColumnMap mapper in memberMaps)
					{
						if (mapper.CanWrite)
						{
							strColValue = ValueMapper.ObjectValueToSqlFormattedString(m_domainObject, mapper);
							// A null formatted value leaves the column out of both the name list
							// and the value list.
							if (strColValue != null)
							{
								if (bIsFirstColumnToUpdateForTable)
								{
									bIsFirstColumnToUpdateForTable = false;
								}
								else
								{
									strColumnNamesClause += ", ";
									strColumnValuesClause += ", ";
								}
								strColumnNamesClause += mapper.ColumnName;
								strColumnValuesClause += strColValue;
							}
						}
					}
					// The opening parentheses come from the template below. For example, the
					// result is " INSERT INTO T (a, b) VALUES (1, 2 ) ".
					strColumnNamesClause += ")";
					strColumnValuesClause += " )";
						
                                    // non-@ strings get a little hard to read, 
                                    // but here we are concatenating a string with the preceeding strSql to form a literal string for the insert into...
					strSql += 
						" INSERT INTO " + 
						strTableName + 	
						" (" + 
						strColumnNamesClause 
						+ " VALUES (" + 
						strColumnValuesClause + 						
						" ";					
				}
				else if (aggTable.CascadeRules.UpdateOnRootInsert)
                    { 
					// The UPDATE is built for this one table only, and never wrapped as a batch.
					updatePKStmt = new UpdateByPrimaryKeyStatement(m_domainObject, false);
                    strUpdatePKSql = updatePKStmt.GetUpdateStatementForTable(strTableName);
					if (strUpdatePKSql != null)
					{
						// strSql is null only while nothing has been emitted, so a separator is
						// never added in front of the first statement.
						if (strSql != null)
						{
							strSql += "; ";
						}
						strSql += strUpdatePKSql + " ";
					}
				}
			}
				//end loop
			if (m_bBuildAsBatchQuery && strSql != null)
				strSql = "BEGIN " + strSql + "; END;";
			return strSql;
		}
	}
}
