/*
 * Defines an exception type that adds nothing to Exception beyond its three standard constructors.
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
