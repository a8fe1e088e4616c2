/*
 * Base for statements restricted to one domain object's row. It loads that object's class map
 * lazily and turns the object's primary key member values into a WHERE clause for a given table.
 */
namespace GALRENO.Persistence.QueryObjects
{
	public abstract class PrimaryKeyQualifiedStatement
	{
		protected object m_domainObject;

		private bool m_bClassMapLoaded = false;
		private ORMetadata.ClassToDbMap m_classToDbMap;

		protected ORMetadata.ClassToDbMap ClassToDbMap
		{
			get
			{
				// Loaded once, on first access, from the runtime type of the domain object; later
				// accesses reuse it.
				if(!m_bClassMapLoaded)
				{
					m_classToDbMap = ORMetadata.ORMetadataServer.GetClassToDbMap(m_domainObject.GetType());
					m_bClassMapLoaded = true;
				}
				return m_classToDbMap;
			}
			// Setting the map, even to null, marks it as loaded, so no lookup happens afterwards.
			set
			{
				m_classToDbMap = value;
				m_bClassMapLoaded = true;
			}
		}

		protected object DomainObject
		{
			get
			{
				return m_domainObject;
			}
			set
			{
				m_domainObject = value;
			}
		}

		public PrimaryKeyQualifiedStatement(object domainObject, ORMetadata.ClassToDbMap classMap)
		{
			DomainObject = domainObject;
			ClassToDbMap = classMap;
		}

		public PrimaryKeyQualifiedStatement(object domainObject)
		{
			m_domainObject = domainObject;
		}

		
		/// <summary>
		/// Example: key members ID holding 5 and CODE holding 'A' give WHERE ID=5 AND CODE='A'. A
		/// member whose formatted value is the text NULL is left out if it is a candidate key and
		/// throws otherwise. The call also throws when the table has no key maps or when no
		/// included member holds a value.
		/// </summary>
		protected string GetPrimaryKeyWhereClauseForTable(string strTableName)
		{
			ORMetadata.MemberToColumnMap[] aPrimaryKeyMemberMaps = this.ClassToDbMap.GetPrimaryKeyMemberMaps(strTableName);
	
			string strWhereClause = "WHERE ";

			bool bFirstOne = true;
	
			string strValue = null;
	
			bool bAnyHasValue = false;
			if(aPrimaryKeyMemberMaps.Length == 0)
			{
				throw new ORMetadata.ORMetadataException("No primary key membermaps exist for table " + strTableName + ".");	
			}
			string strLimitToColumn = string.Empty;
			// When this is set, only the key member with that member name is used. If it names no
			// key member of this table, nothing is included and the no-value exception follows.
			if (ClassToDbMap.LimitPrimaryKeyReadTo != null && ClassToDbMap.LimitPrimaryKeyReadTo != string.Empty)
			{
				strLimitToColumn = ClassToDbMap.LimitPrimaryKeyReadTo;
			}

			foreach(ORMetadata.MemberToColumnMap i_memberMap in aPrimaryKeyMemberMaps)
			{
				if(strLimitToColumn == string.Empty ||
					(strLimitToColumn != string.Empty && strLimitToColumn == i_memberMap.MemberName))
				{
					strValue = ValueMapper.ObjectValueToSqlFormattedString(m_domainObject, i_memberMap);
					if(strValue != "NULL")
					{
						bAnyHasValue = true;
						if(!bFirstOne)
						{
							strWhereClause += " AND ";
						}
						else
						{
							bFirstOne = false;
						}
						strWhereClause += i_memberMap.ColumnName + "=" + strValue;
					}
					else
					{
						if(!i_memberMap.PrimaryKey.IsCandidateKey)
						{
							throw new ORMetadata.ORMetadataException("Primary key member map \"" + i_memberMap.MemberName + "\" has no value and is not flagged as a candidate key.  A primary key qualified sql statement can not be generated.");
						}
					}
				}
			}
            
			if(!bAnyHasValue)
			{
				throw new ORMetadata.ORMetadataException("A primary key qualified sql statement could not be generated as none of the primary key members hold a value.");
			}

			return strWhereClause;
		}
	}
}
