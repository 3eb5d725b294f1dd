using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// More detailled exception.
    /// </summary>
    public class QlmExceptionDebugger : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public QlmExceptionDebugger()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public QlmExceptionDebugger(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="inner">Inner exception.</param>
        public QlmExceptionDebugger(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
