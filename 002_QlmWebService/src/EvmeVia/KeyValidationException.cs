using System.Runtime.Serialization;

namespace EvmeVia;

/// <summary>
/// The exception that is thrown when a key validation error occurs.
/// </summary>
[Serializable]
public class KeyValidationException: KeyException
{
    public KeyValidationException()
    { }

    public KeyValidationException(string message): base(message)
    { }

    public KeyValidationException(string message, Exception innerException): base(message, innerException)
    { }

    protected KeyValidationException(SerializationInfo info, StreamingContext context): base(info, context)
    { }
}
