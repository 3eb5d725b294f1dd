/*
 * Declares the exceptions raised for invalid key material, including bad formats, out-of-range
 * scalars and mismatched pairs, plus a subtype used when generating a key pair fails.
 */
using System;
using System.Runtime.Serialization;

namespace EvmeVia;

[Serializable]
public class KeyException : Exception
{
    public KeyException()
    { }

    public KeyException(string message)
        : base(message)
    { }

    public KeyException(string message, Exception innerException)
        : base(message, innerException)
    { }

    protected KeyException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    { }
}

/// <summary>
/// Thrown during key generation when attempts run out, random generation fails, or encoding fails.
/// </summary>
[Serializable]
public class KeyGenerationException : KeyException
{
    public KeyGenerationException()
    { }

    public KeyGenerationException(string message)
        : base(message)
    { }

    public KeyGenerationException(string message, Exception innerException)
        : base(message, innerException)
    { }

    protected KeyGenerationException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    { }
}
