using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Represents exceptions that are passed to the debugger.
    /// </summary>
    public class QlmExceptionDebugger : Exception
    {
        /// <summary>
        /// Initializes a new instance of the QlmExceptionDebugger class.
        /// </summary>
        public QlmExceptionDebugger()
        {
        }

        /// <summary>
        /// Initializes a new instance of the QlmExceptionDebugger class with a specified error message.
        /// </summary>
        /// <param name="message"></param>
        public QlmExceptionDebugger(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the QlmExceptionDebugger class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public QlmExceptionDebugger(string message, Exception inner): base(message, inner)
        {
        }
    }
}
