using System.Text;
using System.Xml;

namespace GALRENO.UniformAppServices
{
	public class XmlUtils
	{
		private XmlUtils(){}

		/// <summary>
		/// Drops the characters that XML 1.0 forbids; a surrogate pair stays when it is whole.
		/// </summary>
		public static string RemoveInvalidXmlChars(string str)
		{
			StringBuilder builder = new StringBuilder(str.Length);
			for (int i = 0; i < str.Length; i++)
			{
				if (XmlConvert.IsXmlChar(str[i]))
				{
					builder.Append(str[i]);
				}
				else if (i + 1 < str.Length && XmlConvert.IsXmlSurrogatePair(str[i + 1], str[i]))
				{
					builder.Append(str, i, 2);
					i++;
				}
			}
			return builder.ToString();
		}
	}
}
