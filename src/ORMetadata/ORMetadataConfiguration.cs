/*
 * Root object of the configuration section; it holds only the repository choice that the loader
 * fills or defaults.
 */
using System.Xml.Serialization;
using GALRENO.UniformAppServices;
using GALRENO.UniformAppServices.XmlRepository;

namespace GALRENO.Persistence.ORMetadata
{
	public class ORMetadataConfiguration
	{
		public RepositoryType Repository;

	} //end class
} //end namespace
