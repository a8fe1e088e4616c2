/*
 * Maps one field or property of a domain class to one table column. It records the column's SQL
 * type, size, nullability, read/write flags and an optional primary key definition, all serialized
 * as XML attributes or elements. Length, precision and primary key each pair with an XmlIgnore'd
 * XxxSpecified flag that their setters turn on. XmlSerializer checks that flag when deciding
 * whether to write the value. ReadMemberValue passes MemberName and MemberType to ReflectionUtils
 * to fetch the mapped value from a domain object.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using GALRENO.UniformAppServices;
using System.Reflection;

namespace GALRENO.Persistence.ORMetadata
{
	public class MemberToColumnMap
	{
		private Type m_type;
		private string m_strAssemblyQualifiedTypeName;
		private SqlDataType m_eSqlType;
		private string m_strTableName;
		private string m_strColumnName;
		private string m_strMemberName;
		private MemberTypes m_eMemberType;
		private bool m_bCanWrite;
		private bool m_bCanRead;
		private bool m_bIsNullable;
		private int m_iColumnLength;
		private int m_iPrecision;
		private PrimaryKey m_primaryKey;
		private bool m_bPreserveIllegalXmlCharacters;
		private bool m_bLengthIsSet=false;
		private bool m_bPrecisionIsSet=false;
		private bool m_bIsPrimaryKey=false;

		public MemberToColumnMap()
		{
		}

		/// <summary>
		/// Kept in step with AssemblyQualifiedTypeName: setting either updates the other, and only
		/// the string is serialized. A null Type cannot be set, because its AssemblyQualifiedName
		/// is read at once.
		/// </summary>
		[XmlIgnoreAttribute()]
		public Type Type
		{
			get
			{
				return this.m_type;
			}
			set
			{
				this.m_type = value;
				m_strAssemblyQualifiedTypeName=m_type.AssemblyQualifiedName;
			}
		}

		public string AssemblyQualifiedTypeName
		{
			get
			{
				return this.m_strAssemblyQualifiedTypeName;
			}
			set
			{
				this.m_strAssemblyQualifiedTypeName=value;
				m_type=TypeLoader.GetType(m_strAssemblyQualifiedTypeName);
			}
		}

		public PrimaryKey PrimaryKey
		{
			get
			{
				return this.m_primaryKey;
			}
			set
			{
				this.m_primaryKey = value;
				// Any assignment, including null, marks this map as a primary key.
				// ClassToDbMap.GetPrimaryKeyMemberMaps selects maps by that flag.
				this.PrimaryKeySpecified = true;
			}
		}

		[XmlIgnore]
		public bool PrimaryKeySpecified
		{
			get
			{
				return this.m_bIsPrimaryKey;
			}
			set
			{
				this.m_bIsPrimaryKey = value;
			}
		}

		
		[XmlAttribute]
		public string TableName
		{
			get
			{
				return this.m_strTableName;
			}
			set
			{
				this.m_strTableName = value;
			}
		}



		[XmlAttribute]
		public string MemberName
		{
			get
			{
				return this.m_strMemberName;
			}
			set
			{
				this.m_strMemberName = value;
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

		[XmlAttribute]
		public string ColumnName
		{
			get
			{
				return this.m_strColumnName;
			}
			set
			{
				this.m_strColumnName = value;
			}
		}

		[XmlAttribute]
		public bool CanRead
		{
			get
			{
				return m_bCanRead;
			}
			set
			{
				m_bCanRead=value;
			}
		}

		[XmlAttribute]
		public bool CanWrite
		{
			get
			{
				return m_bCanWrite;
			}
			set
			{
				m_bCanWrite=value;
			}
		}

		[XmlAttribute]
		public bool IsNullable
		{
			get
			{
				return this.m_bIsNullable;
			}
			set
			{
				this.m_bIsNullable = value;
			}
		}
	
		[XmlAttribute]
		public int ColumnLength
		{
			get
			{
				return this.m_iColumnLength;
			}
			set
			{
				this.m_iColumnLength = value;
				// Because the setter raises this flag, a length explicitly set to 0 is still
				// written out, while a length that was never set is omitted.
				this.ColumnLengthSpecified=true;
			}
		}

		[XmlIgnore]
		public bool ColumnLengthSpecified
		{
			get{return this.m_bLengthIsSet;}
			set{this.m_bLengthIsSet = value;}
		}

		[XmlAttribute]
		public int Precision
		{
			get
			{
				return this.m_iPrecision;
			}
			set
			{
				this.m_iPrecision = value;
				// Works like ColumnLength: an explicitly set precision is written even when it is
				// 0.
				this.PrecisionSpecified = true;
			}
		}

		[XmlIgnore]
		public bool PrecisionSpecified
		{
			get{return this.m_bPrecisionIsSet;}
			set{this.m_bPrecisionIsSet = value;}
		}

		[XmlAttribute]
		public SqlDataType SqlDataType
		{
			get
			{
				return this.m_eSqlType;
			}
			set
			{
				this.m_eSqlType = value;
			}
		}

		[XmlAttribute]
		public bool PreserveIllegalXmlCharacters
		{
			get
			{
				return this.m_bPreserveIllegalXmlCharacters;
			}
			set
			{
				this.m_bPreserveIllegalXmlCharacters = value;
			}
		}

		public object ReadMemberValue(object domainObject)
		{
			// A map built by the parameterless constructor has no MemberName until one is set, so
			// reading from it fails with PersistenceException.
			if (MemberName == null)
			{
				throw new PersistenceException("Cannot retrieve value for unnamed Member.  Initialize the object.");
			}

			return ReflectionUtils.GetNamedMemberValue(domainObject, MemberName, MemberType);
		}

	} //end class MemberToColumnMap
} //end namespace
