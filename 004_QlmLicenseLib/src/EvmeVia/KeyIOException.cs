namespace EvmeVia;

using System;
using System.Runtime.Serialization;

[Serializable]
public class KeyIOException : KeyException
{
    public KeyIOException()
    {
    }

    public KeyIOException(string message) : base(message)
    {
    }

    public KeyIOException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected KeyIOException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
