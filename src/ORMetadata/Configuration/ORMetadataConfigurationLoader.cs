/*
 * Singleton that supplies the ORMetadataConfiguration. On the first read of the property, it loads
 * the settings lazily from the application config section; a given file can also be loaded
 * explicitly. A section object of another type raises ORMetadataException. A missing section
 * yields a default configuration whose repository is a DefaultDirectoryRepository chosen as
 * FileSystemRepository.
 */
using System.Xml.Serialization;
using GALRENO.UniformAppServices;
using GALRENO.UniformAppServices.XmlRepository;

namespace GALRENO.Persistence.ORMetadata.Configuration
{
	public class ORMetadataConfigurationLoader
	{
		public static readonly ORMetadataConfigurationLoader Instance = new ORMetadataConfigurationLoader();
		private ORMetadataConfiguration m_ORMetadataSettings;
		/// <summary>
		/// Static, but only the single Instance reads and writes it. It stays false if loading
		/// throws, so the next property read tries again.
		/// </summary>
		private static bool m_IsConfigured=false;
		private const string CONFIG_SECTION="GALRENO.Uniform/ORMetadataConfiguration";

		private ORMetadataConfigurationLoader()
		{
		}

		public ORMetadataConfiguration ORMetadataConfiguration
		{
			get
			{
				if(m_IsConfigured==false)
				{
					LoadORMetadataConfig();
				}
				return m_ORMetadataSettings;
			}
		}

		public void LoadORMetadataConfig()
		{
			object config=System.Configuration.ConfigurationSettings.GetConfig(CONFIG_SECTION);
			loadConfiguration(config);
		}

		/// <summary>
		/// Replaces any settings already loaded, including ones loaded lazily.
		/// </summary>
		public void LoadORMetadataConfig(string strConfigFilePath)
		{
			object config=AssemblyConfigFileHandler.GetDeserializedConfigObject(strConfigFilePath, CONFIG_SECTION);
			loadConfiguration(config);
		}

		private void loadConfiguration(object objConfig)
		{
			if(objConfig!=null)
			{
				m_ORMetadataSettings=objConfig as ORMetadataConfiguration;
				if(m_ORMetadataSettings == null)
				{
					throw new ORMetadataException("Configuration object returned from \"GALRENO.Uniform/ORMetadataConfiguration\" is not an instance of ORMetadataConfiguration.");
				}
			}
			else
			{
				this.m_ORMetadataSettings = new ORMetadataConfiguration();
				this.m_ORMetadataSettings.Repository = new RepositoryType();
				this.m_ORMetadataSettings.Repository.Item = new DefaultDirectoryRepository();
				this.m_ORMetadataSettings.Repository.ItemElementName = RepositoryChoiceType.FileSystemRepository;
			}

			m_IsConfigured=true;
		}
	}
}
