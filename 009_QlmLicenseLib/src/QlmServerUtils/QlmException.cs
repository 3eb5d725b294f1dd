/*
 * Carries a server error code and, when given a result object, writes the message and the code as
 * an int into that result while the exception is being constructed.
 */
using System;
using QlmLicenseLib;
using Brilanor;

namespace QlmServerUtils
{
    public class QlmException : Exception
    {
        EServerErrorCode errorCode = EServerErrorCode.UnknownError;

        /// <summary>
        /// With no message argument, Message is the base exception's default text, and that default
        /// text is what gets written.
        /// </summary>
        public QlmException(EServerErrorCode code, IsResult isResult)
        {
            errorCode = code;
            if (isResult != null)
            {
                isResult.WriteError(this.Message, (int)code);
            }
        }
        public QlmException(EServerErrorCode code, IsResult isResult, string message) : base(message)
        {
            errorCode = code;

            if (isResult != null && !string.IsNullOrEmpty(message))
            {
                isResult.WriteError(message, (int)code);
            }
        }
        public QlmException(EServerErrorCode code, IsResult isResult, string message, Exception inner) : base(message, inner)
        {
            errorCode = code;

            if (isResult != null)
            {
                // The inner exception's message is appended with no separator.
                isResult.WriteError(message + inner.Message, (int)code);
            }
        }
        public EServerErrorCode ErrorCode { get { return this.errorCode; } }
    }
}
