using System;
using System.Runtime.Serialization;

namespace EvmeVia
{
    /// <summary>
    /// Exception thrown when validation of cryptographic keys fails
    /// </summary>
    [Serializable]
    public class KeyValidationException : KeyException
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the KeyValidationException class
        /// </summary>
        public KeyValidationException() : base() { }

        /// <summary>
        /// Initializes a new instance of the KeyValidationException class with a specified error message
        /// </summary>
        public KeyValidationException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the KeyValidationException class with a specified error message and inner exception
        /// </summary>
        public KeyValidationException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Initializes a new instance of the KeyValidationException class with serialized data
        /// </summary>
        protected KeyValidationException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion
    }
}
