/*
 * Defines an exception type with the three usual constructors, each passing its message and inner
 * exception unchanged to Exception, and adds no members of its own.
 */
using System;

namespace QlmLicenseLib
{
    public class QlmExceptionDebugger : Exception
    {
        public QlmExceptionDebugger()
        {
        }

        public QlmExceptionDebugger(string message) : base(message)
        {
        }

        public QlmExceptionDebugger(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
