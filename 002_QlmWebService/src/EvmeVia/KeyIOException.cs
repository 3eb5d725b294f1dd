using System.Runtime.Serialization;

namespace EvmeVia;

/// <summary>
/// The exception that is thrown when a file I/O error occurs while loading or storing a key.
/// </summary>
[Serializable]
public class KeyIOException: KeyException
{
    public KeyIOException()
    { }

    public KeyIOException(string message): base(message)
    { }

    public KeyIOException(string message, Exception innerException): base(message, innerException)
    { }  

    protected KeyIOException(SerializationInfo info, StreamingContext context): base(info, context)
    { }
}
