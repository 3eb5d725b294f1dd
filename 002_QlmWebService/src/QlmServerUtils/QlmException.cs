/*
 * An exception that carries a server error code and, when given an IsResult, writes its message
 * and the code as an int into it while being built, so constructing it also records the error.
 */
using QlmLicenseLib;
using Brilanor;
using System;

namespace QlmServerUtils
{
    public class QlmException : Exception
    {
        private EServerErrorCode errorCode = EServerErrorCode.UnknownError;
        /// <summary>
        /// No message is passed to the base, so the text written is the default message of
        /// Exception.
        /// </summary>
        public QlmException(EServerErrorCode code, IsResult isResult)
        {
            errorCode = code;
            if (isResult != null)
                isResult.WriteError(Message, (int)code);
        }
        public QlmException(EServerErrorCode code, IsResult isResult, string message) : base(message)
        {
            errorCode = code;
            // An empty or null message is not written, though the code is still kept.
            if (isResult != null && !string.IsNullOrEmpty(message))
                isResult.WriteError(message, (int)code);
        }
        public QlmException(EServerErrorCode code, IsResult isResult, string message, Exception inner) : base(message, inner)
        {
            errorCode = code;
            // The written text is the message followed directly by the inner exception's message,
            // with no separator.
            if (isResult != null)
                isResult.WriteError(message + inner.Message, (int)code);
        }

        public EServerErrorCode ErrorCode
        {
            get { return errorCode; }
        }
    }

}
