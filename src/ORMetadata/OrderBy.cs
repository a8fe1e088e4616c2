/*
 * One ORDER BY entry: a column and its direction, both stored as XML attributes.
 */
using System.Xml.Serialization;

namespace GALRENO.Persistence.ORMetadata
{
	public class OrderBy
	{

		[XmlAttribute] public OrderByDirection OrderByDirection;
		[XmlAttribute] public string OrderByColumn;
	}
}
