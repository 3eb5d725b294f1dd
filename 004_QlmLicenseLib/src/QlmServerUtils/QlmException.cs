/*
 * Carries an EServerErrorCode with a server-side failure and, when an IsResult is supplied, writes
 * the error text and numeric code into it during construction, so throwing also records the error
 * for the caller.
 */
using Brilanor;
using QlmLicenseLib;
using System;

namespace QlmServerUtils
{
    public class QlmException : Exception
    {
        private EServerErrorCode errorCode = EServerErrorCode.UnknownError;
        public QlmException(EServerErrorCode code,IsResult isResult)
        {
            errorCode = code;
            if(isResult != null)
                isResult.WriteError(Message, (int)code);
        }

        public QlmException(EServerErrorCode code,IsResult isResult, string message) : base(message)
        {
            errorCode = code;
            // Only this constructor skips the write for an empty or null message; the first
            // constructor writes the framework's default Message, and the third writes message and
            // inner.Message joined with no separator.
            if(isResult != null && string.IsNullOrEmpty(message) == false)
                isResult.WriteError(message, (int)code);
        }

        public QlmException(EServerErrorCode code, IsResult isResult, string message, Exception inner) : base(message, inner)
        {
            errorCode = code;
            if(isResult != null)
                isResult.WriteError(message + inner.Message, (int)code);
        }
        public EServerErrorCode ErrorCode { get { return errorCode; } }
    }
}
