/*
 * Signals a failure while creating a key pair. Because it derives from KeyException, callers that
 * catch KeyException also catch it, and the cause is kept as the inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace EvmeVia
{
    [Serializable]
    public class KeyGenerationException : KeyException
    {
        public KeyGenerationException()
        {
        }

        public KeyGenerationException(String message)
            : base(message)
        {
        }

        public KeyGenerationException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
        protected KeyGenerationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
