using System;
using GALRENO.UniformAppServices;
using GALRENO.Persistence.ORMetadata;
using GALRENO.Persistence.QueryObjects;


namespace GALRENO.Persistence
{
	/// <summary>
	/// Static entry points that build statement objects and return their SQL text; the private
	/// constructor keeps it from being instantiated.
	/// </summary>
	public class SqlBuilder
	{
		// Prevent our default c'tor from being used 
		private SqlBuilder(){}

		public static string BuildInsertSql(object domainObject, bool bBuildAsBatchQuery)
		{
			InsertStatement insertStatement = new InsertStatement(domainObject, bBuildAsBatchQuery);
			return insertStatement.GetSql();   
		}


		public static string BuildSelectByPrimaryKeySql(ClassToDbMap class2DBMap, object domainObject, 
			SelectStatementColumnList selectColumns, string strTableName)
		{   
			SearchByPrimaryKeys primaryKeys = new SearchByPrimaryKeys(domainObject, strTableName);   
	
			SelectStatementTableList selectTables = new SelectStatementTableList();
			
			// A given table name is used for both the key search and the FROM list; null falls
			// back to the class map's read tables.
			if (strTableName != null) 
			{
				selectTables.AddTableName(strTableName);
			} 
			else 
			{
				selectTables.SetReadTablesFromClassMap(class2DBMap);
			}

			SelectStatement selectStatement = 
				new SelectStatement(selectTables, selectColumns, primaryKeys as ISearchCondition);
			
			return selectStatement.GetSql();
		}


		public static string BuildDeleteByPrimaryKeySql(object domainObject, bool bBuildAsBatchQuery)
		{      
			DeleteByPrimaryKeyStatement deleteStatement = 					
				new DeleteByPrimaryKeyStatement(domainObject, bBuildAsBatchQuery);
			
			return deleteStatement.GetSql();  
		}


		public static string BuildUpdateByPrimaryKeySql(object domainObject, bool bBuildAsBatchQuery)
		{
			UpdateByPrimaryKeyStatement updateStatement = 					
				new UpdateByPrimaryKeyStatement(domainObject, bBuildAsBatchQuery);

			return updateStatement.GetSql();  
		}


		public static string BuildSelectCountSql(ClassToDbMap class2DBMap, ISearchCondition searchCondition)
		{   
			// The count reads only the class map's single ReadTableName, while BuildSelectSql
			// takes every read table from the map.
			SelectCountStatement selectCountStatement = new 
				SelectCountStatement(class2DBMap.ReadTableName, searchCondition);
			
			return selectCountStatement.GetSql();
		}


		public static string BuildSelectSql(ClassToDbMap class2DBMap, ISearchCondition searchCondition, 
			SelectStatementColumnList selectColumns, OrderBys orderBys)
		{
			SelectStatementTableList selectTables = new SelectStatementTableList();
			selectTables.SetReadTablesFromClassMap(class2DBMap);
   
			SelectStatement selectStatement = 
				new SelectStatement(selectTables, selectColumns, searchCondition);
			
			// orderBys may be null; BuildChildSelectQueryFromParent passes null and puts its
			// ordering in the WHERE text instead.
			selectStatement.OrderBys = orderBys;

			return selectStatement.GetSql();
		}


		public static string BuildChildSelectQueryFromParent(object parentDomainObject,
			ObjectReference objectRef, SelectStatementColumnList selectColumns)
		{    
			///////////////////////////////////////////////////////////////////////////////////
			//
			// Objects with null foreign keys are not built: if the parent's keys to the
			// child are null, no child query is produced and null is returned.
			// 
			///////////////////////////////////////////////////////////////////////////////////

			ClassToDbMap parentClassMap = ORMetadataServer.GetClassToDbMap(parentDomainObject.GetType());
			ClassToDbMap childClassMap = ORMetadataServer.GetClassToDbMap(objectRef.Type);

			string strSql = null;

			bool bHasNullParentKey = 
				objectRef.DoKeyMappingsHaveNullParentKey(parentDomainObject, parentClassMap);
				
			if (!bHasNullParentKey == true)
			{
				string whereClause = null;
				
				whereClause = objectRef.BuildChildObjectWhereClause(parentDomainObject, parentClassMap, childClassMap);
				if (objectRef is OneToManyObjectReference)
				{
					// if this is a collection-based child, always apply ordering directly on the sql	
					OneToManyObjectReference collectionRef = (OneToManyObjectReference) objectRef;
					// The ORDER BY text is appended to the WHERE text, so nothing may be added to
					// the free SQL after it.
					whereClause = whereClause + collectionRef.BuildOrderBySqlClause();
				}
				SearchByFreeSql freeSql = new SearchByFreeSql(whereClause);
				strSql = BuildSelectSql(childClassMap, freeSql, selectColumns, null);
			}
			return strSql;
		}


		// This method builds the delete queries for all cascade-delete children of the
		// seed (parent) object.  For each child reference it builds the WHERE clause that
		// relates the child to the parent and surrounds it with DELETE FROM and the child's
		// root table name; the queries are separated by "; ".
		public static string BuildChildDeleteQueries(object parentDomainObject)
		{           
			ClassToDbMap parentClassMap = ORMetadataServer.GetClassToDbMap(parentDomainObject.GetType());
      
			string strSql = null;
			bool boolIsFirst = true;
            
			// First, get the registered object r4eferences for the class
			ObjectReference[] objectReferences = parentClassMap.ObjectReferences;
            
			// Returns null, not an empty string, when the class has no references.
			if (objectReferences == null || objectReferences.Length == 0)
			{
				// no children to delete
				return null;
			}
			else
			{
				string whereClause;

				foreach (ObjectReference objectRef in objectReferences)
				{                              
					if (objectRef.CascadeDeletes)
					{
						// Reset for each reference so that each DELETE carries only its own
						// condition.
						whereClause = "WHERE ";

						bool bHasNullParentKey = 
							objectRef.DoKeyMappingsHaveNullParentKey(parentDomainObject, parentClassMap);

						// References whose parent keys are null are skipped; if every reference is
						// skipped, the result stays null.
						if (!bHasNullParentKey == true)
						{
							// The separator goes before every query except the first, e.g. two
							// children give "DELETE FROM A WHERE ...; DELETE FROM B WHERE ...".
							if (boolIsFirst == false)
							{
								strSql = strSql + "; ";
							}
							else
							{
								boolIsFirst = false;
							}

							ClassToDbMap childClassMap = ORMetadataServer.GetClassToDbMap(objectRef.Type);
							whereClause = whereClause + objectRef.BuildChildObjectWhereClause(parentDomainObject, parentClassMap, childClassMap);
							strSql = strSql + "DELETE FROM " + childClassMap.RootTableName + " " + whereClause;                        
						}
					}//eof: (objectRef.CascadeDeletes)
				}// eof: foreach (ObjectReference objectRef in objectReferences)
			}

			return strSql;
		} 
	}
}
