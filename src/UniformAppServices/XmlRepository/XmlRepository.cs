using System;
using System.IO;
using System.Xml.Serialization;

namespace GALRENO.UniformAppServices.XmlRepository
{
	/// <summary>
	/// A store of XML-serialized objects in a folder of the file system. A relative Path is taken
	/// from the application's base folder.
	/// </summary>
	public class XmlRepository
	{
		[XmlAttribute] public string Path;

		/// <summary>
		/// Deserializes the file at strSubPath below the folder into an object of the given type;
		/// null when there is no such file.
		/// </summary>
		public object DeserializeObjectFromRepository(string strSubPath, Type type)
		{
			string strFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path, strSubPath);
			if (!File.Exists(strFilePath))
			{
				return null;
			}

			using (FileStream stream = File.OpenRead(strFilePath))
			{
				return new XmlSerializer(type).Deserialize(stream);
			}
		}
	}

	/// <summary>
	/// The repository used when none is configured: the application's base folder.
	/// </summary>
	public class DefaultDirectoryRepository : XmlRepository
	{
		public DefaultDirectoryRepository()
		{
			Path = AppDomain.CurrentDomain.BaseDirectory;
		}
	}

	/// <summary>
	/// The repository chosen in configuration; the element name says which kind it is.
	/// </summary>
	public class RepositoryType
	{
		[XmlElement("FileSystemRepository", typeof(XmlRepository))]
		[XmlChoiceIdentifier("ItemElementName")]
		public XmlRepository Item;

		[XmlIgnore]
		public RepositoryChoiceType ItemElementName;
	}

	public enum RepositoryChoiceType
	{
		FileSystemRepository
	}
}
