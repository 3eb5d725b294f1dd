using System.Runtime.Serialization;

namespace EvmeVia;

/// <summary>
/// This exception is thrown when an abnormal key is provided for a function to use.
/// </summary>
[Serializable]
public class KeyValidationException : KeyException
{
    /// <summary>
    /// Creates a new instance of <see cref="KeyValidationException"/>.
    /// </summary>
    public KeyValidationException() : base() { }

    /// <summary>
    /// Creates a new instance of <see cref="KeyValidationException"/> with the given message.
    /// </summary>
    /// <param name="message">
    /// The message to provide for the exception.
    /// </param>
    public KeyValidationException(string message) : base(message) { }

    /// <summary>
    /// Creates a new instance of <see cref="KeyValidationException"/> with the given message and inner exception.
    /// </summary>
    /// <param name="message">
    /// The message to provide for the exception.
    /// </param>
    /// <param name="innerException">
    /// The inner exception to provide to this instance's constructor.
    /// </param>
    public KeyValidationException(string message, Exception innerException) : base(message, innerException) { }

    /// <inheritdoc cref="KeyValidationException(SerializationInfo, StreamingContext)"/>
    protected KeyValidationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}
