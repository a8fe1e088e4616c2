using System;
using System.Reflection;
using GALRENO.UniformAppServices;
using GALRENO.Persistence.ORMetadata;
using GALRENO.Persistence.QueryObjects;

namespace GALRENO.Persistence
{
	/// <summary>
	/// Optimistic locking through a one-character public U_VERSION field: the object's value must
	/// match the database value before a save, and each save moves it to the next character.
	/// </summary>
	public class U_VersionOptimisticLocking
	{       
		// Prevent our default c'tor from being used 
		private U_VersionOptimisticLocking(){}
        
		public const string U_VERSION_COLUMNNAME = "U_VERSION";
		public const string U_VERSION_INITIAL_VALUE = "!"; // Hex(21))        
        
		/// <summary>
		/// Caches, per type name, whether the type has a public instance U_VERSION field, so
		/// reflection runs only once per type.
		/// </summary>
		private static StaticCache m_htUVersionObjects = new StaticCache();

		//========================================================================================
		//
		//     Methods that BUILD SQL Statements:
		//
		//========================================================================================
		public static string BuildUVersionSelectQuery(object obj)
		{
			ClassToDbMap class2DBMap = ORMetadataServer.GetClassToDbMap(obj.GetType());
			
			SelectStatementColumnList columns = new SelectStatementColumnList();
			// It is very important that the U_VERSION column be first, as this is the column that 
			// the object reload mechanism uses as it's id column for the query.
			columns.AddColumn(U_VERSION_COLUMNNAME);

			string strSql = SqlBuilder.BuildSelectByPrimaryKeySql(class2DBMap, obj, columns, class2DBMap.RootTableName);		
			// NOWAIT makes the row lock fail at once rather than wait when another session already
			// holds the row.
			strSql = strSql + " FOR UPDATE NOWAIT";
			
			return strSql;
		}

		//========================================================================================
		//
		//     U_VERSION Utilities
		//
		//========================================================================================

		public static bool ObjectHasUVersion(object obj)
		{            
			// Shortcut: see if we have a cached value so added memory operations are not needed:
			string strTypeName = obj.GetType().ToString();
			if (m_htUVersionObjects.Hashtable.ContainsKey(strTypeName) == false)
			{
				FieldInfo fi = getUVersionField(obj);
				
				bool objHasUVersion = false;

				if (fi == null)
				{
					objHasUVersion = false;
				}
				else
				{
					objHasUVersion = true;
				}
                
				// Add the value to the cache for the next request
				m_htUVersionObjects.AddObjectToCache(strTypeName, objHasUVersion);
			}
            
			return (bool)m_htUVersionObjects.GetCachedObject(strTypeName);
		}

		public static string IncrementUVersionValue(object obj, string strCurrentValue)
		{
			// strCurrentValue must not be null; an empty string passes this check and yields the
			// initial value "!".
			if (strCurrentValue.Length > 1)
			{
				throw new PersistenceException("U_VERSION value must only be one character in length");
			}
			else
			{                                
				if (ObjectHasUVersion(obj) == false)
				{                        
					throw new PersistenceException("The specified object does not have a public U_VERSION field or property.");
				}
			}

			string strNewUVersionValue = getNextUVERSIONValue(strCurrentValue);
			setObjectUVersionValue(obj, strNewUVersionValue);
                    
			return strNewUVersionValue;
		}

		public static void CheckAndIncrementUVersion(object obj, string strDatabaseUVersion)
		{ 
			if (ObjectHasUVersion(obj) == false)
			{       
				// no U_VERSION, just return and proceed without incrementing the U_VERSION
				return;
			}
            
			// If we get here, it means that the object we are saving has a U_VERSION defined in it,
			// and therefore must participate in U_VERSIONing during the save exercise.  An exception will
			// be thrown if the current U_VERSION is not equal to the U_VERSION 
			// that exists in the database.
			string strObjectUVersion = GetCurrentUVersionValue(obj);

			if ((StringUtils.StringIsNullOrEmpty(strDatabaseUVersion) == true) &&
				strObjectUVersion == null)
			{
				// if we have a U_VERSION defined in the object but null in 
				// the database, we need to attach the new U_VERSION to our object
				// and return                
				setObjectUVersionValue(obj, U_VERSION_INITIAL_VALUE);
				return;
			}

			if (strObjectUVersion == null)
			{
				// We get here when the class has a U_VERSION defined, but it has not 
				// been initialized.  This typically happens when we have a newly created
				// object; in this case, we do not want to bother checking the U_VERSION,
				// as there is nothing in the database anyway.
				// SQL Insert will kick in as normal w/o including the U_VERSION value.
				return;
			}

			// This is a plain string comparison, so a null database value fails here whenever the
			// object holds a value.
			if (strObjectUVersion != strDatabaseUVersion)
			{
				// This record has been changed by another use since the last
				// read, therefore we cannot update it.
				throw new PersistenceException("Cannot update database as this record has been changed by " +
					"another user since the last read.  " +
					"Please reload the record and review the changes before attempting to resubmit any edits. " +
					"Object type is " + obj.GetType().ToString() + ".");
			}

			// If we reach this point, we know the U_VERSION is current, and
			// we need to move forward with the update and re-set the U_VERSION value.
			IncrementUVersionValue(obj, strObjectUVersion);
		}

		// This method will always return the same value as the U_VERSION that is 
		// returned by the database.  Since the U_VERSION is incremented upon Save,
		// it is always appropriate to call this method AFTER a save.
		public static string GetCurrentUVersionValue(object obj)
		{
			return getObjectUVersionValue(obj);
		}

		/// <summary>
		/// Sets "!" only on types that have a U_VERSION field; other objects are left unchanged.
		/// </summary>
		public static void InitializeUVersion(object obj)
		{
			if (ObjectHasUVersion(obj) == true)
			{
				setObjectUVersionValue(obj, U_VERSION_INITIAL_VALUE);
			}
		}
		

		//========================================================================================
		//
		// Internal/U_VERSION Reflection Methods
		//
		//========================================================================================
		private static FieldInfo getUVersionField(object obj)
		{
			Type objType = obj.GetType();

			// Matches public instance fields only; properties, static fields and non-public fields
			// are not found.
			FieldInfo fi = objType.GetField(
				U_VERSION_COLUMNNAME, 
				BindingFlags.Public | BindingFlags.Instance);

			return fi;
		}
		

		/// <summary>
		/// Steps through codes 33..126: e.g. 33 gives 34 and 125 gives 126, while 126, anything
		/// below 33, null or empty gives 33.
		/// </summary>
		private static string getNextUVERSIONValue(string strCurrentVal)
		{
			int i = 0;
			int res = 0;
			if(StringUtils.StringIsNullOrEmpty(strCurrentVal) == true)
			{
				res = 33; //start with ascii code of '!'
			}
			else
			{
				// Convert.ToChar(string) requires exactly one character, which the length check in
				// IncrementUVersionValue supports.
				i = Convert.ToChar(strCurrentVal);
				if (i >= 126 || i < 33)
				{ //Wrap back to '!'
					res = 33;
				}
				else
				{
					res = i + 1;
				}
			}

			return ((char)res).ToString();
			
		}

		private static void setObjectUVersionValue(object obj, string strUVersionValue)
		{
			// Both accessors check first, so a type without the field fails with a
			// PersistenceException before ReflectionUtils is reached.
			if (U_VersionOptimisticLocking.ObjectHasUVersion(obj) == false)
			{                        
				throw new PersistenceException("The specified object does not have a public U_VERSION field or property.");
			}
            
			ReflectionUtils.SetFieldValue(obj, U_VERSION_COLUMNNAME, strUVersionValue);            
		}

		private static string getObjectUVersionValue(object obj)
		{           
			if (U_VersionOptimisticLocking.ObjectHasUVersion(obj) == false)
			{                        
				throw new PersistenceException("The specified object does not have a public U_VERSION field or property.");
			}			
			
			return (string)(ReflectionUtils.GetFieldValue(obj, U_VERSION_COLUMNNAME));
		}
	}
}
