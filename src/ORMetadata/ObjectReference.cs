/*
 * Abstract description of a parent object's reference to child objects: the member holding them,
 * the child type, how the reference is loaded, and the Join that ties parent key columns to child
 * columns. Subclasses only report whether the relationship is one-to-one or one-to-many.
 * BuildChildObjectWhereClause turns the Join and the parent's current key values into a SQL
 * condition. DoKeyMappingsHaveNullParentKey reports whether any of those parent values is empty or
 * NULL.
 */
using System;
using System.Xml.Serialization;
using GALRENO.UniformAppServices;
using System.Reflection;

namespace GALRENO.Persistence.ORMetadata
{
	/// <summary>
	/// Represents a reference to a child object 
	/// </summary>
	public abstract class ObjectReference
	{
		private Type m_type;
		private string m_strAssemblyQualifiedTypeName;
		private string m_strMemberName;
		private MemberTypes m_eMemberType;
		private ObjectReferenceAutoLoadingBehaviour m_eLoadingBehaviour;
		protected Join m_join;
		/// <summary>
		/// Public field serialized as an XML attribute; it is separate from the CascadeRules flags
		/// on an AggregateTable.
		/// </summary>
		[XmlAttribute] public bool CascadeDeletes;
		

		public ObjectReference()
		{
		}

		/// <summary>
		/// Assigning through the property also resolves Type through TypeLoader.
		/// </summary>
		public ObjectReference(string strAssemblyQualifiedTypeName, Join join)
		{
			this.AssemblyQualifiedTypeName = strAssemblyQualifiedTypeName;
			this.Join = join;
		}

		[XmlAttribute] 
		public string MemberName
		{
			get
			{
				return m_strMemberName;
			}
			set
			{
				m_strMemberName = value;
			}
		}

		[XmlAttribute] 
		public MemberTypes MemberType
		{
			get
			{
				return m_eMemberType;
			}
			set
			{
				m_eMemberType = value;
			}
		}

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

		[XmlAttribute] 
		public string AssemblyQualifiedTypeName
		{
			get
			{
				return m_strAssemblyQualifiedTypeName;
			}
			set
			{
				m_strAssemblyQualifiedTypeName = value;
				m_type=TypeLoader.GetType(m_strAssemblyQualifiedTypeName);
			}
		}

		[XmlAttribute]
		public ObjectReferenceAutoLoadingBehaviour AutoLoadingBehaviour
		{
			get {return m_eLoadingBehaviour;}
			set {m_eLoadingBehaviour = value;}
		}

		public abstract ObjectRelationshipType ObjectRelationshipType
		{
			get;
		}

		public Join Join
		{
			get
			{
				return this.m_join;
			}
			set
			{
				this.m_join = value;
			}
		}

		public string BuildChildObjectWhereClause(object parentDomainObject, ClassToDbMap parentClassMap, ClassToDbMap childClassMap)
		{
			// Each key mapping adds "Child=value ", and every mapping after the first is prefixed
			// with "AND ". Mappings A->X and B->Y give "X=<a> AND Y=<b> ", ending in a space. With
			// no mappings the result is null.
			int i=0;			
			string strKeyMappingWhereClause=null;
			string strParentKeyValue=null;

			foreach(KeyMapping keyMapping in m_join.KeyMappings)
			{
				if(i>0)
				{
					strKeyMappingWhereClause = strKeyMappingWhereClause + "AND ";
				}

				strKeyMappingWhereClause = strKeyMappingWhereClause + keyMapping.ChildKeyColumn + "=";

				MemberToColumnMap parentClassMemberMap=parentClassMap.GetMemberMapByColumnName(keyMapping.ParentKeyColumn,keyMapping.ParentKeyTableName);
				// The child column is looked up in the child map's ReadTableName, while the parent
				// column uses the table named in the key mapping.
				MemberToColumnMap childClassMemberMap=childClassMap.GetMemberMapByColumnName(keyMapping.ChildKeyColumn,childClassMap.ReadTableName);

				if(parentClassMemberMap==null)
				{
					throw new ORMetadataException("A child object where clause could not be generated as a member map for the parent key column \"" + keyMapping.ParentKeyColumn + "\" does not exist.");					
				}

				if(childClassMemberMap==null)
				{
					throw new ORMetadataException("A child object where clause could not be generated as a member map for the child key column \"" + keyMapping.ChildKeyColumn + "\" does not exist.");
				}

				// The parent value is formatted with the child column's SqlDataType, so it matches
				// the type of the column it is compared with.
				strParentKeyValue=ValueMapper.ObjectValueToSqlFormattedString(parentDomainObject,parentClassMemberMap,childClassMemberMap.SqlDataType);


				strKeyMappingWhereClause = strKeyMappingWhereClause + strParentKeyValue + " ";

				i++;
			}

			return strKeyMappingWhereClause;
		} //end BuildChildObjectWhereClause

		public bool DoKeyMappingsHaveNullParentKey(object parentDomainObject, ClassToDbMap parentClassMap)
		{
			bool bHasNullKey=false;
			string strParentKeyValue=null;

			// Stops at the first parent key whose formatted value is null, empty or the literal
			// "NULL"; with no mappings the result is false.
			foreach(KeyMapping keyMapping in m_join.KeyMappings)
			{
				MemberToColumnMap parentClassMemberMap=parentClassMap.GetMemberMapByColumnName(keyMapping.ParentKeyColumn,keyMapping.ParentKeyTableName);

				if(parentClassMemberMap==null)
				{
					throw new ORMetadataException("A child object where clause could not be generated as a member map for the parent key column \"" + keyMapping.ParentKeyColumn + "\" does not exist.");					
				}

				strParentKeyValue=ValueMapper.ObjectValueToSqlFormattedString(parentDomainObject,parentClassMemberMap);
				
				if(StringUtils.StringIsNullOrEmpty(strParentKeyValue) || strParentKeyValue == "NULL")
				{
					bHasNullKey=true;
					break;
				}
			}

			return bHasNullKey;
		} //end DoKeyMappingsHaveNullParentKey

	} //end class ObjectReference
} //end namespace
