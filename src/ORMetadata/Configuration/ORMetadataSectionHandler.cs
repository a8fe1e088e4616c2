/*
 * Configuration section handler that turns the section's XML node into an ORMetadataConfiguration
 * with XmlSerializer. The parent and context arguments are ignored.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;

namespace GALRENO.Persistence.ORMetadata.Configuration
{
	public class ORMetadataSectionHandler : IConfigurationSectionHandler
	{
		public object Create(object parent, object configContext, XmlNode section)
		{
			// This instance is replaced by the deserialized one below.
			ORMetadataConfiguration config=new ORMetadataConfiguration();

			Type configType=typeof(ORMetadataConfiguration);
			XmlSerializer deserializer = new XmlSerializer(configType);
			XmlNodeReader reader=new XmlNodeReader(section);		
			config=(ORMetadataConfiguration)deserializer.Deserialize(reader);

			return config;
		}

	} //end class ORMetadataSectionHandler
		

} //end namespace
