/*
 * Signals a private or public key that cannot be decoded, fails validation or does not match its
 * pair; the protected constructor supports serialization.
 */
using System;
using System.Runtime.Serialization;

namespace EvmeVia
{
    [Serializable]
    public class KeyException : Exception
    {
        public KeyException()
        {
        }

        public KeyException(String message)
            : base(message)
        {
        }

        public KeyException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
        protected KeyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
