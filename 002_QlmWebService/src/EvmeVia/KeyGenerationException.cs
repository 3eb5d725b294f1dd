using System.Runtime.Serialization;

namespace EvmeVia;

/// <summary>
/// The exception that is thrown when a key generation error occurs.
/// </summary>
[Serializable]
public class KeyGenerationException: KeyException
{
    public KeyGenerationException()
    { }

    public KeyGenerationException(string message): base(message)
    { }

    public KeyGenerationException(string message, Exception innerException): base(message, innerException)
    { }  

    protected KeyGenerationException(SerializationInfo info, StreamingContext context): base(info, context)
    { }
}
