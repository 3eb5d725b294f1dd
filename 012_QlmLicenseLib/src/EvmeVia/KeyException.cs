using System;
using System.Runtime.Serialization;

namespace EvmeVia
{
    /// <summary>
    /// Represents errors that occur during cryptographic key operations.
    /// </summary>
    [Serializable]
    public class KeyException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyException"/> class.
        /// </summary>
        public KeyException() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public KeyException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public KeyException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected KeyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
