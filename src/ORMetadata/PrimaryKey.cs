/*
 * Defines how a mapped column's primary key gets its value. PrimaryKey wraps one
 * PrimaryKeyProperties subclass, and its XmlElement attributes let XmlSerializer pick the subclass
 * from the element name, so a new key kind needs both a subclass and an entry there.
 * NonAutogenPrimaryKey answers false to AutoGenerateValue and every other subclass here answers
 * true. Each subclass carries the settings its kind needs, such as a sequence name, a count column
 * or a parent join.
 */
using System.Reflection;
using System.Xml.Serialization;

namespace GALRENO.Persistence.ORMetadata
{
	public abstract class PrimaryKeyProperties
	{
		/// <summary>
		/// Tells the Persistence engine whether or not a value is to be auto-generated.
		/// </summary>
		public abstract bool AutoGenerateValue{get;}

	} //end class PrimaryKeyProperties
	public class NonAutogenPrimaryKey : PrimaryKeyProperties
	{
		public override bool AutoGenerateValue
		{
			get
			{
				return false;
			}
		}
	}

	public class OracleSequencePrimaryKey : PrimaryKeyProperties
	{
		private string m_strSequenceName;

		public OracleSequencePrimaryKey()
		{
		}

		public OracleSequencePrimaryKey(string strSequenceName)
		{
			m_strSequenceName=strSequenceName;
		}

		[XmlAttribute]
		public string SequenceName
		{
			get
			{
				return m_strSequenceName;
			}
			set
			{
				m_strSequenceName = value;
			}
		}

		public override bool AutoGenerateValue
		{
			get
			{
				return true;
			}
		}
	} //end class OracleSequencePrimaryKey

	public class ParentCountColumnPrimaryKey : PrimaryKeyProperties
	{
		private string m_strParentCountColumnName;
		private string m_strParentTable;
		/// <summary>
		/// Created along with the object, so AppendKeyMappingToParent works without a Join being
		/// assigned first.
		/// </summary>
		private Join m_join=new Join();

		public ParentCountColumnPrimaryKey()
		{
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

		public string ParentCountColumnName
		{
			get
			{
				return this.m_strParentCountColumnName;
			}
			set
			{
				this.m_strParentCountColumnName = value;
			}
		}

		public string ParentTable
		{
			get
			{
				return this.m_strParentTable;
			}
			set
			{
				this.m_strParentTable = value;
			}
		}

		public void AppendKeyMappingToParent(string strParentPrimaryKeyColumn, string strMyForeignKeyColumn)
		{
			// ParentTable is copied into the new KeyMapping at this call, so set it before
			// appending; later changes do not affect mappings already added.
			m_join.AddKeyMapping(strParentPrimaryKeyColumn, strMyForeignKeyColumn, this.ParentTable);
		}

		public override bool AutoGenerateValue
		{
			get
			{
				return true;
			}
		}
	} //end class ParentCountColumnPrimaryKey

	public class PrimaryKey
	{
		[XmlAttribute]						public bool IsCandidateKey;
		/// <summary>
		/// Each element name maps to one subclass, and XmlSerializer reads whichever appears into
		/// this single field; a subclass not listed here cannot be serialized through it.
		/// </summary>
		[XmlElement("SiblingCountPrimaryKey", typeof(SiblingCountPrimaryKey)), 
		 XmlElement("UniformKeyValPrimaryKey", typeof(UniformKeyValPrimaryKey)), 
		 XmlElement("OracleSequencePrimaryKey", typeof(OracleSequencePrimaryKey)),
		 XmlElement("UniformReferenceValuePrimaryKey", typeof(UniformReferenceValuePrimaryKey)), 
		 XmlElement("ParentCountColumnPrimaryKey", typeof(ParentCountColumnPrimaryKey)),
		 XmlElement("NonAutogenPrimaryKey", typeof(NonAutogenPrimaryKey)) ]	public PrimaryKeyProperties PrimaryKeyProperties;

		public PrimaryKey()
		{
		}

		public PrimaryKey(PrimaryKeyProperties props)
		{
			this.PrimaryKeyProperties = props;
		}		


	} //end class PrimaryKey

	public class SiblingCountPrimaryKey : PrimaryKeyProperties
	{
		private string m_strCountColumnName;

		public string CountColumnName
		{
			get
			{
				return this.m_strCountColumnName;
			}
			set {this.m_strCountColumnName = value;}
		}

		public SiblingCountPrimaryKey()
		{
		}

		public override bool AutoGenerateValue
		{
			get
			{
				return true;
			}
		}
	} //end class SiblingCountPrimaryKey

	public class UniformKeyValPrimaryKey : PrimaryKeyProperties
	{ 
		public UniformKeyValPrimaryKey()
		{
		}

		public override bool AutoGenerateValue
		{
			get
			{
				return true;
			}
		}
	} //end class UniformKeyValPrimaryKey

	public class UniformReferenceValuePrimaryKey : PrimaryKeyProperties
	{
		[XmlAttribute]						public string ModuleCode;
		[XmlAttribute]						public string CaseTypeMemberName;
		/// <summary>
		/// Uses the same MemberTypes enum that MemberToColumnMap pairs with MemberName.
		/// </summary>
		[XmlAttribute]						public MemberTypes CaseTypeMemberType;

		public UniformReferenceValuePrimaryKey()
		{
		}

		/// <summary>
		/// XmlIgnore keeps this read-only property out of serialization, so only the three public
		/// fields are serialized.
		/// </summary>
		[XmlIgnore]
		public override bool AutoGenerateValue
		{
			get
			{
				return true;
			}
		}
	}
}
