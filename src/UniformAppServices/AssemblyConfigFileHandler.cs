using System;
using System.Configuration;
using System.Xml;

namespace GALRENO.UniformAppServices
{
	/// <summary>
	/// Reads a section from a .config file other than the application's, as the runtime reads the
	/// application's own.
	/// </summary>
	public class AssemblyConfigFileHandler
	{
		private AssemblyConfigFileHandler(){}

		/// <summary>
		/// Finds the section (a path such as "GALRENO.Uniform/ORMetadataConfiguration"), creates the
		/// handler type that configSections declares for it and returns what the handler creates
		/// from it. Null when the file has no such section.
		/// </summary>
		public static object GetDeserializedConfigObject(string strConfigFilePath, string strSectionName)
		{
			XmlDocument document = new XmlDocument();
			document.Load(strConfigFilePath);

			XmlNode section = document.DocumentElement.SelectSingleNode(strSectionName);
			if (section == null)
			{
				return null;
			}

			// "A/B/C" is declared at configSections/sectionGroup[@name='A']/sectionGroup[@name='B']/section[@name='C'].
			string[] names = strSectionName.Split('/');
			string strDeclarationPath = "configSections";
			for (int i = 0; i < names.Length; i++)
			{
				strDeclarationPath += "/" + (i < names.Length - 1 ? "sectionGroup" : "section") + "[@name='" + names[i] + "']";
			}
			XmlNode declaration = document.DocumentElement.SelectSingleNode(strDeclarationPath);

			Type handlerType = TypeLoader.GetType(declaration.Attributes["type"].Value);
			IConfigurationSectionHandler handler = (IConfigurationSectionHandler)Activator.CreateInstance(handlerType);
			return handler.Create(null, null, section);
		}
	}
}
