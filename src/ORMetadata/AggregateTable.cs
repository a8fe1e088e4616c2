/*
 * Describes one database table that stores part of a mapped class, for reading from and writing to
 * XML with XmlSerializer. It records the table's name, whether it is the root table, its cascade
 * flags and the Join that links it to other tables. CascadeRules is a plain set of four flags,
 * each serialized as an XML attribute.
 */
using System;
using System.Xml.Serialization;
using GALRENO.UniformAppServices;

namespace GALRENO.Persistence.ORMetadata
{

	public class AggregateTable  
	{
		
		private string m_strTableName;
		private bool m_bIsRootTable;
		private CascadeRules m_cascadeRules;
		private Join m_join;

		/// <summary>
		/// Parameterless constructor for XmlSerializer; it leaves TableName null until the
		/// TableName attribute is assigned.
		/// </summary>
		public AggregateTable()
		{
		}


		public AggregateTable(string strTableName)
		{
			this.TableName = strTableName;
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
				// Null or empty names are rejected with ArgumentException. ClassToDbMap calls
				// ToLower on this name when it indexes the table.
				if(StringUtils.StringIsNullOrEmpty(value))
				{
					throw new ArgumentException("TableName cannot be a null or empty string.", "value");
				}
				this.m_strTableName = value;
			}
		}

		/// <summary>
		/// When this is true, ClassToDbMap.AddAggregateTableToMap copies this table's name into its
		/// RootTableName.
		/// </summary>
		[XmlAttribute]
		public bool IsRootTable
		{
			get
			{
				return this.m_bIsRootTable;
			}
			set
			{
				this.m_bIsRootTable = value;
			}
		}

		public CascadeRules CascadeRules
		{
			get{return this.m_cascadeRules;}
			set{this.m_cascadeRules = value;}
		}

		public Join Join
		{
			get
			{
				return m_join;
			}
			set
			{
				this.m_join = value;
			}
		}


	} //end class AggregateTable



	public class CascadeRules
	{

		private bool m_bCascadeDeletes;
		private bool m_bCascadeInserts;
		private bool m_bCascadeUpdates;
		private bool m_bUpdateOnRootInsert;


		[XmlAttribute]
		public bool CascadeDeletes
		{
			get
			{
				return this.m_bCascadeDeletes;
			}
			set
			{
				this.m_bCascadeDeletes = value;
			}
		}//end CascadeDeletes

		
		[XmlAttribute]
		public bool CascadeInserts
		{
			get
			{
				return this.m_bCascadeInserts;
			}
			set
			{
				this.m_bCascadeInserts = value;
			}
		}//end CascadeInserts


		[XmlAttribute]
		public bool CascadeUpdates
		{
			get
			{
				return this.m_bCascadeUpdates;
			}
			set
			{
				this.m_bCascadeUpdates = value;
			}
		}//end CascadeUpdates


		[XmlAttribute]
		public bool UpdateOnRootInsert
		{
			get
			{
				return this.m_bUpdateOnRootInsert;
			}
			set
			{
				this.m_bUpdateOnRootInsert = value;
			}
		}//end UpdateOnRootInsert

	} //end class CascadeRules
} //end namespace
