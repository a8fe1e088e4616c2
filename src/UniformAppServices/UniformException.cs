using System;
using System.Runtime.Serialization;

namespace GALRENO.UniformAppServices
{
	/// <summary>
	/// Base class of the exceptions that GALRENO components throw.
	/// </summary>
	[Serializable]
	public class UniformException : Exception
	{
		public UniformException()
		{
		}

		public UniformException(string message) : base(message)
		{
		}

		public UniformException(string message, Exception inner) : base(message, inner)
		{
		}

		protected UniformException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
