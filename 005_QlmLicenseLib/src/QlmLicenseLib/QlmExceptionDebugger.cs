using System;

namespace QlmLicenseLib
{
	/// <summary>
	/// Adds no state of its own; the three constructors pass message and inner exception straight
	/// to System.Exception, so it can be caught separately from other exceptions.
	/// </summary>
	public class QlmExceptionDebugger : System.Exception
	{
		#region Constructor
		/// <summary>
		/// Creates a new <see cref="T:QlmExceptionDebugger"/> instance.
		/// </summary>
		public QlmExceptionDebugger()
		{
		}
		#endregion
		
		#region Constructor
		/// <summary>
		/// Creates a new <see cref="T:QlmExceptionDebugger"/> instance.
		/// </summary>
		/// <param name="message">Message.</param>
		public QlmExceptionDebugger(String message) : base(message)
		{
		}
		#endregion
		
		#region Constructor
		/// <summary>
		/// Creates a new <see cref="T:QlmExceptionDebugger"/> instance.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="inner">Inner.</param>
		public QlmExceptionDebugger(String message, System.Exception inner)
			: base(message, inner)
		{
		}
		#endregion
	}	
}
