using System;
using System.Runtime.Serialization;

namespace EvmeVia
{
    /// <summary>
    /// Represents errors that occur during key format or content validation.
    /// </summary>
    [Serializable]
    public class KeyValidationException : KeyException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyValidationException"/> class.
        /// </summary>
        public KeyValidationException() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyValidationException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public KeyValidationException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyValidationException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public KeyValidationException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyValidationException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected KeyValidationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
