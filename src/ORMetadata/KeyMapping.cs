/*
 * One join condition: the parent table and column whose value must equal the child column, each
 * stored as an XML attribute.
 */
using System.Xml.Serialization;

namespace GALRENO.Persistence.ORMetadata
{
	public class KeyMapping
	{
		[XmlAttribute]
		public string ParentKeyTableName;

		[XmlAttribute] 
		public string ParentKeyColumn;

		[XmlAttribute]
		public string ChildKeyColumn;
		
	} //end class KeyMapping


} //end namespace
