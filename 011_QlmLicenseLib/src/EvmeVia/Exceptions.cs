/*
 * Declares three exception types derived from KeyException; each passes its parameterless,
 * message, inner-exception and serialization constructors straight to the base, so callers can
 * catch each type alone or all of them through KeyException.
 */
using System;

namespace EvmeVia;

[Serializable]
public class KeyGenerationException : KeyException
{
	public KeyGenerationException()
		: base()
	{
	}

	public KeyGenerationException(string message)
		: base(message)
	{
	}

	public KeyGenerationException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	/// <summary>
	/// Used when an instance is rebuilt from serialized data; the class adds no fields, so the base
	/// restores all state.
	/// </summary>
	protected KeyGenerationException(
		System.Runtime.Serialization.SerializationInfo info,
		System.Runtime.Serialization.StreamingContext context)
		: base(info, context)
	{
	}
}

/// <summary>
/// ObvaRa throws this when a key string or key file content is not valid Base64, keeping the
/// FormatException as the inner exception.
/// </summary>
[Serializable]
public class KeyIOException : KeyException
{
	public KeyIOException()
		: base()
	{
	}

	public KeyIOException(string message)
		: base(message)
	{
	}

	public KeyIOException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	protected KeyIOException(
		System.Runtime.Serialization.SerializationInfo info,
		System.Runtime.Serialization.StreamingContext context)
		: base(info, context)
	{
	}
}

[Serializable]
public class KeyValidationException : KeyException
{
	public KeyValidationException()
		: base()
	{
	}

	public KeyValidationException(string message)
		: base(message)
	{
	}

	public KeyValidationException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	protected KeyValidationException(
		System.Runtime.Serialization.SerializationInfo info,
		System.Runtime.Serialization.StreamingContext context)
		: base(info, context)
	{
	}
}
