/*
 * An exception subtype with no members of its own, whose three constructors pass the message and
 * inner exception straight to Exception.
 */
using System;

namespace QlmLicenseLib;

public class QlmExceptionDebugger : Exception
{
   public QlmExceptionDebugger() : base()
   {
   }

   public QlmExceptionDebugger(string message) : base(message)
   {
   }

   public QlmExceptionDebugger(string message, Exception inner) : base(message, inner)
   {
   }
}
