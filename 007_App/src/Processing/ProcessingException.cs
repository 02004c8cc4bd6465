/*
 * Serializable exception whose message, message-with-inner and serialization constructors all
 * forward straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Processing
{
	[Serializable]
    internal class ProcessingException : Exception
	{
		/// <summary>
		/// Called when deserializing the exception.
		/// </summary>
		protected ProcessingException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public ProcessingException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public ProcessingException(string message)
			: base(message)
		{
		}
	}
}
