/*
 * An exception whose three constructors each call Debug.Fail with the exception's text, so in
 * DEBUG builds merely creating one shows an assertion failure; other builds drop those calls and
 * it acts like a plain Exception.
 */
using System;

namespace QlmLicenseLib
{
    public class QlmExceptionDebugger : Exception
    {
        //--------------------------------------------------------------------
        #region Constructors
        public QlmExceptionDebugger() : base()
        {
            System.Diagnostics.Debug.Fail(this.ToString());
        }

        public QlmExceptionDebugger(string message)
            : base(message)
        {
            System.Diagnostics.Debug.Fail(this.ToString());
        }

        public QlmExceptionDebugger(string message, Exception inner)
            : base(message, (Exception)inner)
        {
            System.Diagnostics.Debug.Fail(this.ToString());
        }
        #endregion
    }
}
