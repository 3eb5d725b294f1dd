using System;

namespace EvmeVia;

/// <summary>
/// The exception that is thrown when an error occurs while reading an ObvaRa key.
/// </summary>
[Serializable]
public class KeyIOException : KeyException
{
    /// <summary>
    /// Initializes a new instance of the <see cref="KeyIOException" /> class.
    /// </summary>
    public KeyIOException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyIOException" /> class with a specified error message.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public KeyIOException(string message) : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyIOException" /> class with a specified error message and a reference
    /// to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The error message that explains the reason for the exception.</param>
    /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
    public KeyIOException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyIOException" /> class with serialized data.
    /// </summary>
    /// <param name="info">The object that holds the serialized object data. </param>
    /// <param name="context">The contextual information about the source or destination.</param>
    protected KeyIOException(System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}

/// <summary>
/// The exception that is thrown when an error occurs while processing an ObvaRa key.
/// </summary>
[Serializable]
public class KeyValidationException : KeyException
{
    /// <summary>
    /// Initializes a new instance of the <see cref="KeyValidationException" /> class.
    /// </summary>
    public KeyValidationException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyValidationException" /> class with a specified error message.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public KeyValidationException(string message) : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyValidationException" /> class with a specified error message and a reference
    /// to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The error message that explains the reason for the exception.</param>
    /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
    public KeyValidationException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyValidationException" /> class with serialized data.
    /// </summary>
    /// <param name="info">The object that holds the serialized object data. </param>
    /// <param name="context">The contextual information about the source or destination.</param>
    protected KeyValidationException(System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}
