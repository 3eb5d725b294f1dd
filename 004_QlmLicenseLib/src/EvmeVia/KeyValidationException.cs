namespace EvmeVia;

using System;
using System.Runtime.Serialization;

[Serializable]
public class KeyValidationException : KeyException
{
    public KeyValidationException()
    {
    }

    public KeyValidationException(string message) : base(message)
    {
    }

    public KeyValidationException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected KeyValidationException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
