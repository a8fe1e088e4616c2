/*
 * Holds the object-relational mapping for one domain class: its type, the tables that store it,
 * its member-to-column maps and its references to child objects. Aggregate tables and member maps
 * are each kept twice: in an ArrayList in insertion order, and in a Hashtable from a lowercased
 * key to the list index. Adds must go through AddAggregateTableToMap and AddMemberMap so the two
 * stay aligned. Lookups through the hashtables ignore case, while the scans by table name compare
 * strings exactly. GroupBy is a separate serializable pair of a column name and a HAVING fragment.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using GALRENO.UniformAppServices;

namespace GALRENO.Persistence.ORMetadata
{
	public class ClassToDbMap
	{
		private Type m_type;
		private string m_strRootTableName;
		private string m_strReadTableName;
		private string m_strAssemblyQualifiedTypeName;
		private int m_iDomainClassTypeCode;
		private string m_strDomainClassFriendlyName;
		/// <summary>
		/// Each value in m_htAggregateTableIndexes is an index into this list.
		/// </summary>
		private ArrayList m_lstAggregateTables = new ArrayList();
		private Hashtable m_htAggregateTableIndexes = new Hashtable();
		private ArrayList m_lstMemberMaps = new ArrayList();
		/// <summary>
		/// The key is "table.column" in lower case, built by makeMemberMapsHashtableKey; the value
		/// is the index into m_lstMemberMaps.
		/// </summary>
		private Hashtable m_htMemberMapsByColumnName = new Hashtable();
		private ArrayList m_lstObjectReferences = new ArrayList();
		string limitPrimaryKeyReadTo = null;

		public ClassToDbMap()
		{
		}
		

		/// <summary>
		/// Not serialized; the type travels in XML as AssemblyQualifiedTypeName, and setting either
		/// property refreshes the other. A null value cannot be set, because its
		/// AssemblyQualifiedName is read at once.
		/// </summary>
		[XmlIgnore()]
		public Type Type
		{
			
			get
			{
				return this.m_type;
			}
			set
			{
				m_type = value;
				m_strAssemblyQualifiedTypeName=m_type.AssemblyQualifiedName;
			}
		}

		public string AssemblyQualifiedTypeName
		{
			get
			{
				return m_strAssemblyQualifiedTypeName;
			}
			set
			{
				m_strAssemblyQualifiedTypeName = value;
				// XmlSerializer calls this setter when reading, so Type is resolved through
				// TypeLoader.GetType as soon as the mapping loads.
				m_type=TypeLoader.GetType(m_strAssemblyQualifiedTypeName);
			}
		}

		public int DomainClassTypeCode
		{
			get
			{
				return m_iDomainClassTypeCode;
			}
			set
			{
				m_iDomainClassTypeCode = value;
			}
		}

		public string DomainClassFriendlyName
		{
			get
			{
				return m_strDomainClassFriendlyName;
			}
			set
			{
				m_strDomainClassFriendlyName = value;
			}
		}

		public string RootTableName
		{
			get
			{
				return m_strRootTableName;
			}
			set
			{
				m_strRootTableName = value;
			}
		}

		public string ReadTableName
		{
			get
			{
				return m_strReadTableName;
			}
			set
			{
				m_strReadTableName = value;
			}
		}

		public string LimitPrimaryKeyReadTo
		{
			get
			{
				return this.limitPrimaryKeyReadTo;
			}
			set
			{
				this.limitPrimaryKeyReadTo = value;
			}
		}

		public AggregateTable[] AggregateTables
		{
			get
			{
				// ToArray builds a new array on every call, so editing the returned array does not
				// change the map, although the AggregateTable objects in it are shared.
				return (AggregateTable[])m_lstAggregateTables.ToArray(typeof(AggregateTable));
			}
			set
			{
				// Both collections are cleared before the tables are re-added, so the stored
				// indexes match list positions; a null array throws at value.Length.
				this.m_lstAggregateTables.Clear();
				this.m_htAggregateTableIndexes.Clear();

				for(int i=0; i<value.Length; i++)
				{
					this.AddAggregateTableToMap(value[i]);
				}
			}

		} //end AggregateTables

		/// <summary>
		/// These item attributes let XmlSerializer read and write the abstract ObjectReference
		/// array, choosing the concrete subclass from the element name.
		/// </summary>
		[XmlArrayItemAttribute(typeof(OneToManyObjectReference)), XmlArrayItemAttribute(typeof(OneToOneObjectReference))]
		public ObjectReference[] ObjectReferences
		{
			get
			{
				return (ObjectReference[])m_lstObjectReferences.ToArray(typeof(ObjectReference));
			}
			set
			{
				ArrayHelper.CopyArrayToArrayList(value,m_lstObjectReferences,true);
			}
		} //end ObjectReferences

		public MemberToColumnMap[] MemberToColumnMaps
		{
			get
			{
				return (MemberToColumnMap[])m_lstMemberMaps.ToArray(typeof(MemberToColumnMap));
			}
			set
			{				
				// Same rebuild as AggregateTables: both the list and the column index start empty,
				// then every map goes through AddMemberMap.
				this.m_lstMemberMaps.Clear();
				this.m_htMemberMapsByColumnName.Clear();

				for(int i=0; i<value.Length; i++)
				{
					this.AddMemberMap(value[i]);
				}
			}
		}//end MemberToColumnMaps

		/// <summary>
		/// Computed from RootTableName, so it is null until a table with IsRootTable true has been
		/// added, or until RootTableName names a table in the map.
		/// </summary>
		[XmlIgnoreAttribute()]
		public AggregateTable RootTable//use this often
		{
			get
			{
				return this.GetAggregateTableByName(m_strRootTableName);
			}
		}

		public void AddAggregateTableToMap(AggregateTable aggregateTable)
		{
			// The list add comes first because the position it returns is the value stored in the
			// index. Names must be unique ignoring case: a duplicate makes Hashtable.Add throw
			// ArgumentException.
			int i=m_lstAggregateTables.Add(aggregateTable);
			m_htAggregateTableIndexes.Add(aggregateTable.TableName.ToLower(), i);

			// If several tables are flagged as root, the last one added becomes RootTableName.
			if(aggregateTable.IsRootTable == true)
			{
				m_strRootTableName = aggregateTable.TableName;
			}
		}

		public AggregateTable GetAggregateTableByName(string strTableName)
		{
			// Returns null for a null, empty or unknown name. Matching ignores case, so "ORDERS"
			// finds a table added as "Orders".
			if(StringUtils.StringIsNullOrEmpty(strTableName)==false && m_htAggregateTableIndexes.ContainsKey(strTableName.ToLower()))
			{
				return (AggregateTable)m_lstAggregateTables[(int)m_htAggregateTableIndexes[strTableName.ToLower()]];
			}
			else
			{
				return null;
			}
		}

		public void AddMemberMap(MemberToColumnMap memberMap)
		{
			int i=m_lstMemberMaps.Add(memberMap);
			// For example, TableName "Orders" with ColumnName "OrderID" gives the key
			// "orders.orderid". A second map for the same table and column makes Hashtable.Add
			// throw.
			string strHashtableKey=this.makeMemberMapsHashtableKey(memberMap);
			m_htMemberMapsByColumnName.Add(strHashtableKey, i); 
		}

		public MemberToColumnMap[] GetMemberMapsByMemberName(string strMemberName)
		{
			if (strMemberName == null)
			{
				throw new ArgumentNullException("strMemberName", "Member Name must be specified.");
			}

			// A linear scan with an exact, case-sensitive match. A member mapped to several
			// columns yields several maps, and no match gives an empty array.
			ArrayList foundMemberMaps=new ArrayList();

			foreach(MemberToColumnMap map in m_lstMemberMaps)
			{
				if(map.MemberName == strMemberName)
				{
					foundMemberMaps.Add(map);
				}
			}

			return (MemberToColumnMap[])foundMemberMaps.ToArray(typeof(MemberToColumnMap));
		}

		public bool MemberMapExists(string strColumnName, string strTableName)
		{
			if (strColumnName == null)
			{
				throw new ArgumentNullException("strColumnName", "Column Name must be specified.");
			}
			if (strTableName == null)
			{
				throw new ArgumentNullException("strTableName", "Table Name must be specified.");
			}

			// Uses the same lowercased key as AddMemberMap, so the check ignores case in both
			// names.
			string strKey=this.makeMemberMapsHashtableKey(strColumnName,strTableName);

			return m_htMemberMapsByColumnName.ContainsKey(strKey);
		}

		public MemberToColumnMap GetMemberMapByColumnName(string strColumnName, string strTableName)
		{
			if (strColumnName == null)
			{
				throw new ArgumentNullException("strColumnName", "Column Name must be specified.");
			}
			if (strTableName == null)
			{
				throw new ArgumentNullException("strTableName", "Table Name must be specified.");
			}

			string strKey=this.makeMemberMapsHashtableKey(strColumnName,strTableName);

			if(m_htMemberMapsByColumnName.ContainsKey(strKey))
			{
				return (MemberToColumnMap)m_lstMemberMaps[(int)m_htMemberMapsByColumnName[strKey]];
			}
			else
			{
				return null;
			}
		}

		public MemberToColumnMap[] GetMemberMapsByTableName(string strTableName)
		{
			if (strTableName == null)
			{
				throw new ArgumentNullException("strTableName", "Table Name must be specified.");
			}

			ArrayList foundMemberMaps=new ArrayList();

			foreach(MemberToColumnMap map in m_lstMemberMaps)
			{
				// Unlike GetMemberMapByColumnName, this compares table names with exact case.
				if(map.TableName == strTableName)
				{
					foundMemberMaps.Add(map);
				}
			}

			return (MemberToColumnMap[])foundMemberMaps.ToArray(typeof(MemberToColumnMap));
		}

		public MemberToColumnMap[] GetPrimaryKeyMemberMaps(string strTableName)
		{
			// A null table name falls back to the root table; the parameterless overload relies on
			// this.
			if (strTableName == null)
			{
				strTableName = m_strRootTableName;
			}

			ArrayList foundPrimaryKeyMemberMaps=new ArrayList();

			foreach(MemberToColumnMap map in m_lstMemberMaps)
			{
				// PrimaryKeySpecified turns true whenever a PrimaryKey is assigned to the member
				// map.
				if((map.PrimaryKeySpecified==true) && (map.TableName == strTableName))
				{
					foundPrimaryKeyMemberMaps.Add(map);
				}
			}

			return (MemberToColumnMap[])foundPrimaryKeyMemberMaps.ToArray(typeof(MemberToColumnMap));
		}

		public MemberToColumnMap[] GetPrimaryKeyMemberMaps()
		{
			return GetPrimaryKeyMemberMaps(null);
		}

		public MemberToColumnMap[] GetReadTableMemberMaps()
		{
			ArrayList foundMemberMaps=new ArrayList();

			foreach(MemberToColumnMap map in m_lstMemberMaps)
			{
				// Exact-case comparison with ReadTableName. If ReadTableName is null, only maps
				// whose TableName is also null match.
				if(map.TableName == m_strReadTableName)
				{
					foundMemberMaps.Add(map);
				}
			}

			return (MemberToColumnMap[])foundMemberMaps.ToArray(typeof(MemberToColumnMap));
		}

		public void AddObjectReference(ObjectReference objRef)
		{
			this.m_lstObjectReferences.Add(objRef);
		}

		public override string ToString()
		{
			return "ClassToDbMapDomainClassTypeCode" + this.DomainClassTypeCode 
			    + "\nAssemblyQualifiedTypeName: " + this.AssemblyQualifiedTypeName
				+ "\nFriendlyName: " + this.DomainClassFriendlyName
				+ "\nRootTable: " + this.RootTableName + ".";
		}

		private string makeMemberMapsHashtableKey(MemberToColumnMap memMap)
		{
			return makeMemberMapsHashtableKey(memMap.ColumnName, memMap.TableName);
		}

		/// <summary>
		/// Table comes before column, joined by a dot; a null name throws here through ToLower.
		/// </summary>
		private string makeMemberMapsHashtableKey(string strColumnName, string strTableName)
		{
			return strTableName.ToLower() + "." + strColumnName.ToLower();
		}

	} //end class ClassToDbMap

	/// <summary>
	/// Neither setter accepts a null or empty string, so once a value is set it can be replaced but
	/// not cleared.
	/// </summary>
	public class GroupBy
	{
		private string m_strGroupBy;
		private string m_strHavingSql;
		
		public GroupBy()
		{
		}


		/// <summary>
		/// Routes the name through the ColumnName setter, so the same null-or-empty check applies.
		/// </summary>
		public GroupBy(string strColumnName)
		{
			this.ColumnName = strColumnName;
		}


		[XmlAttribute]
		public string ColumnName
		{
			get
			{
				return this.m_strGroupBy;
			}
			set
			{
				if(StringUtils.StringIsNullOrEmpty(value))
				{
					throw new ArgumentException("ColumnName cannot be a null or empty string.", "value");
				}
				this.m_strGroupBy = value;
			}
		}


		[XmlAttribute]
		public string HavingSql
		{
			get
			{
				return this.m_strHavingSql;
			}
			set
			{
				if(StringUtils.StringIsNullOrEmpty(value))
				{
					throw new ArgumentException("HavingSql cannot be a null or empty string.", "value");
				}
				this.m_strHavingSql = value;
			}
		}


	} //end class GroupBy
} //end namespace
