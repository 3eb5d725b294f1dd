/*
 * Exception that carries a server error code and, when a result object is supplied, writes its
 * message and the code as an integer into that result while it is being constructed.
 */
using System;
using System.Data.SqlClient;
namespace QlmServerUtils
{
	public class QlmException : Exception
	{
		/// <summary>
		/// Stays UnknownError only until a constructor assigns the code it was given.
		/// </summary>
		private QlmLicenseLib.EServerErrorCode errorCode = QlmLicenseLib.EServerErrorCode.UnknownError;

		public QlmException(QlmLicenseLib.EServerErrorCode code, Brilanor.IsResult isResult)
		{
			errorCode = code;
			if (isResult != null)
			{
				// No message is passed to the base class here, so Message is the default text
				// supplied by Exception.
				isResult.WriteError(Message, (int)code);
			}
		}

		public QlmException(QlmLicenseLib.EServerErrorCode code, Brilanor.IsResult isResult, string message) : base(message)
		{
			errorCode = code;
			if (isResult != null && !string.IsNullOrEmpty(message))
			{
				isResult.WriteError(message, (int)code);
			}
		}

		public QlmException(QlmLicenseLib.EServerErrorCode code, Brilanor.IsResult isResult, string message, Exception inner) : base(message, inner)
		{
			errorCode = code;
			if (isResult != null)
			{
				// The outer and inner messages are joined with no separator between them.
				isResult.WriteError(message + inner.Message, (int)code);
			}
		}

		public QlmLicenseLib.EServerErrorCode ErrorCode
		{
			get { return errorCode; }
		}
	}
}
