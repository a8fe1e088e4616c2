/*
 * Exception for mapping metadata errors, such as a missing member map or a configuration section
 * of the wrong type. The serialization constructor lets it be rebuilt from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;
using GALRENO.UniformAppServices;

namespace GALRENO.Persistence.ORMetadata
{
	[Serializable()]
	public class ORMetadataException : UniformException, ISerializable
	{

		public ORMetadataException() : base()
		{
		}

		public ORMetadataException(string message) : base(message)
		{
		}

		public ORMetadataException(string message, Exception inner) : base(message, inner)
		{
		}

		public ORMetadataException( SerializationInfo info, StreamingContext context ) : base (info,context)
		{	
		}

	}
}
