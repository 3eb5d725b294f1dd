/*
 * Defines an exception that carries a server error code and, when given a result object, writes
 * its text and numeric code into that object as it is constructed.
 */
using System;
using Brilanor;
using QlmLicenseLib;

namespace QlmServerUtils
{
	public class QlmException : Exception
	{
		private EServerErrorCode errorCode = EServerErrorCode.UnknownError;

		public QlmException(EServerErrorCode code, IsResult isResult)
		{
			this.errorCode = code;
			// No message is passed to the base here, so the text written is the default Exception
			// message.
			if (isResult != null)
				isResult.WriteError(this.Message, (int)code);
		}

		public QlmException(EServerErrorCode code, IsResult isResult, string message) : base(message)
		{
			this.errorCode = code;
			// Empty messages are not written, unlike in the other two constructors.
			if (isResult != null && !string.IsNullOrEmpty(message))
				isResult.WriteError(message, (int)code);
		}

		public QlmException(EServerErrorCode code, IsResult isResult, string message, Exception inner) : base(message, inner)
		{
			this.errorCode = code;
			if (isResult != null)
				isResult.WriteError(message + inner.Message, (int)code);
		}

		public EServerErrorCode ErrorCode
		{
			get { return errorCode; }
		}
	}
}
