using System;

namespace EvmeVia
{
	/// <summary>
	/// Base class for all exceptions for encryption and keys.
	/// </summary>
	[Serializable]
	public class KeyException : Exception
	{
		/// <summary>
		/// These constructors follow the standard exception pattern so that callers can catch
		/// KeyException for any key failure.
		/// </summary>
		public KeyException() { }
		public KeyException(string message) : base(message) { }
		public KeyException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// Serialization constructor. It is required for [Serializable] exceptions to round-trip
		/// across boundaries.
		/// </summary>
		protected KeyException(
	  System.Runtime.Serialization.SerializationInfo info,
	  System.Runtime.Serialization.StreamingContext context)
			: base(info, context) { }
	}

	/// <summary>
	/// Exception thrown when a key cannot be generated.
	/// </summary>
	[Serializable]
	public class KeyGenerationException : KeyException
	{
		/// <summary>
		/// Same constructor set as the base class, so this subtype can be thrown and wrapped in the
		/// same ways.
		/// </summary>
		public KeyGenerationException() { }
		public KeyGenerationException(string message) : base(message) { }
		public KeyGenerationException(string message, Exception innerException) : base(message, innerException) { }
		protected KeyGenerationException(
	  System.Runtime.Serialization.SerializationInfo info,
	  System.Runtime.Serialization.StreamingContext context)
			: base(info, context) { }
	}

	/// <summary>
	/// Exception thrown when a key or signature cannot be read or written to a file.
	/// </summary>
	[Serializable]
	public class KeyIOException : KeyException
	{
		/// <summary>
		/// Same constructor set as the base class. Thrown in place of the raw file I/O exception,
		/// which is kept as the inner exception.
		/// </summary>
		public KeyIOException() { }
		public KeyIOException(string message) : base(message) { }
		public KeyIOException(string message, Exception innerException) : base(message, innerException) { }
		protected KeyIOException(
	  System.Runtime.Serialization.SerializationInfo info,
	  System.Runtime.Serialization.StreamingContext context)
			: base(info, context) { }
	}

	/// <summary>
	/// Exception thrown if a key is outside the purview of the algorithm.
	/// </summary>
	[Serializable]
	public class KeyValidationException : KeyException
	{
		/// <summary>
		/// Same constructor set as the base class. Thrown when key bytes fail to decode or fail the
		/// algorithm's checks.
		/// </summary>
		public KeyValidationException() { }
		public KeyValidationException(string message) : base(message) { }
		public KeyValidationException(string message, Exception innerException) : base(message, innerException) { }
		protected KeyValidationException(
	  System.Runtime.Serialization.SerializationInfo info,
	  System.Runtime.Serialization.StreamingContext context)
			: base(info, context) { }
	}
}
