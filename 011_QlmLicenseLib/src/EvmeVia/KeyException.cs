/*
 * A serializable exception type whose constructors forward the message, inner exception or
 * serialization data unchanged to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace EvmeVia
{
    [Serializable]
    public class KeyException : Exception
    {
		public KeyException()
		{
		}

		public KeyException(string message)
			: base(message)
		{
		}

		public KeyException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Used when deserializing an instance; state is restored by the base Exception
		/// constructor.
		/// </summary>
		protected KeyException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
    }
}
