/*
 * Exception type for the persistence layer, derived from UniformException; each constructor only
 * forwards to the base, and the serialization constructor works with the Serializable attribute so
 * instances can be serialized.
 */
using System;
using System.Runtime.Serialization;

using GALRENO.UniformAppServices;

namespace GALRENO.Persistence
{
	/// <summary>
	/// Focused Exception class for the DataAccessLayer.
	/// </summary>
	[Serializable]
	public class PersistenceException : UniformException
	{
		#region Constructors
		public PersistenceException() 
		{
		}
		public PersistenceException(string message) : base(message) 
		{
		}

		public PersistenceException(string message, Exception inner) : base (message, inner)
		{
		}

		public PersistenceException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{

		}
		#endregion
	}
}
