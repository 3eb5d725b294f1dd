using System;

namespace QlmLicenseLib
{
	/// <summary>
	/// Summary description for QlmExceptionDebugger.
	/// </summary>
	public class QlmExceptionDebugger : Exception
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="QlmExceptionDebugger"/> class.
		/// </summary>
		public QlmExceptionDebugger()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="QlmExceptionDebugger"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public QlmExceptionDebugger(string message) : base (message) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="QlmExceptionDebugger"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="inner">The inner exception.</param>
		public QlmExceptionDebugger(string message, Exception inner) : base (message, inner) {}
	}
}
