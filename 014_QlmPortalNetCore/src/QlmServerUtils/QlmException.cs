/*
 * Carries an EServerErrorCode alongside an ordinary exception and, when an IsResult is given,
 * writes the error text and numeric code to it during construction, so building the exception also
 * reports it. A null IsResult skips that write.
 */
using System;
using Brilanor;
using QlmLicenseLib;

namespace QlmServerUtils
{
    public class QlmException : Exception
    {
        EServerErrorCode errorCode = EServerErrorCode.UnknownError;

        /// <summary>
        /// No message reaches the base constructor, so Message here is the default Exception text.
        /// </summary>
        public QlmException(EServerErrorCode code, IsResult isResult)
        {
            errorCode = code;
            if (isResult != null)
            {
                isResult.WriteError(Message, (int)code);
            }
        }

        public QlmException(EServerErrorCode code, IsResult isResult, string message)
            : base(message)
        {
            errorCode = code;
            if (isResult != null)
            {
                // An empty or null message leaves isResult untouched.
                if ((!String.IsNullOrEmpty(message)))
                {
                    isResult.WriteError(message, (int)code);
                }
            }
        }

        public QlmException(EServerErrorCode code, IsResult isResult, string message, Exception inner)
            : base(message, inner)
        {
            errorCode = code;
            if (isResult != null)
            {
                // Outer and inner messages are joined with no separator.
                isResult.WriteError(message + inner.Message, (int)code);
            }
        }

        public EServerErrorCode ErrorCode
        {
            get { return errorCode; }
        }
    }
}
