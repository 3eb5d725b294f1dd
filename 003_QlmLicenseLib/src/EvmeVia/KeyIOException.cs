using System;
using System.Runtime.Serialization;

namespace EvmeVia
{
    /// <summary>
    /// Exception thrown when i/o operations on cryptographic keys fail
    /// </summary>
    [Serializable]
    public class KeyIOException : KeyException
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the KeyIOException class
        /// </summary>
        public KeyIOException() : base() { }

        /// <summary>
        /// Initializes a new instance of the KeyIOException class with a specified error message
        /// </summary>
        public KeyIOException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the KeyIOException class with a specified error message and inner exception
        /// </summary>
        public KeyIOException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Initializes a new instance of the KeyIOException class with serialized data
        /// </summary>
        protected KeyIOException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion
    }
}
