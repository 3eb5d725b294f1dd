/*
 * Exception subclass that adds nothing beyond the standard constructors, which forward any message
 * and inner exception to Exception.
 */
using System;

namespace QlmLicenseLib
{
  public class QlmExceptionDebugger : Exception
  {
    public QlmExceptionDebugger()
    {
    }

    public QlmExceptionDebugger(string message)
      : base(message)
    {
    }

    public QlmExceptionDebugger(string message, Exception inner)
      : base(message, inner)
    {
    }
  }
}
