using System;
using System.Runtime.Serialization;

namespace EvmeVia
{
    /// <summary>
    /// Exception thrown when key generation fails
    /// </summary>
    [Serializable]
    public class KeyGenerationException : KeyException
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the KeyGenerationException class
        /// </summary>
        public KeyGenerationException() : base() { }

        /// <summary>
        /// Initializes a new instance of the KeyGenerationException class with a specified error message
        /// </summary>
        public KeyGenerationException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the KeyGenerationException class with a specified error message and inner exception
        /// </summary>
        public KeyGenerationException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Initializes a new instance of the KeyGenerationException class with serialized data
        /// </summary>
        protected KeyGenerationException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion
    }
}
