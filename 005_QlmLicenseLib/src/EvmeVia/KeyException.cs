using System;

namespace EvmeVia;

/// <summary>
/// The <see cref="KeyException">KeyException</see> class that represents a general key exception.
/// </summary>
[Serializable]
public class KeyException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="KeyException">KeyException</see> class with no message or inner exception.
    /// </summary>
    public KeyException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyException">KeyException</see> class with a specified error message.
    /// </summary>
    /// <param name="message">The message.</param>
    public KeyException(string? message)
        : base(message) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyException">KeyException</see> class wit the specified error message and the exception inner.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public KeyException(string? message, Exception? innerException)
        : base(message, innerException) { }

    /// <summary>
    /// Specifies a constructor that is declared public to work with the SerializableAttribute.
    /// </summary>
    /// <param name="info">Describes a serialized object that includes the data needed ot serialize the target object.</param>
    /// <param name="context">Describes the source and destination of a given serialized stream, and provides an additional caller-defined context.</param>
    protected KeyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
}
