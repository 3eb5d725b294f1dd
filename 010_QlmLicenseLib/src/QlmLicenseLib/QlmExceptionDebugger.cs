/*
 * Adds an Exception subclass with no members of its own; its three constructors pass their message
 * and inner exception unchanged to System.Exception.
 */
using System;

namespace QlmLicenseLib
{
    public class QlmExceptionDebugger : Exception
    {
        public QlmExceptionDebugger()
        {
        }

        public QlmExceptionDebugger(string message)
            : base(message)
        {
        }

        public QlmExceptionDebugger(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
