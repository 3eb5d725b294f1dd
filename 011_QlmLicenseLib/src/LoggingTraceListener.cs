/*
 * Every Write and WriteLine overload goes to TraceMessage as "(category)message". Writes without a
 * category produce "()message", and WriteLine appends Environment.NewLine first.
 */
using System;
using System.Diagnostics;

partial class LoggingTraceListener : TraceListener
{
    override public void Write(string message)
    {
        Write(message, "");
    }

    override public void Write(string message, string aCategory)
    {
        TraceMessage("(" + aCategory + ")" + message);
    }

    override public void WriteLine(string message)
    {
        Write(message + Environment.NewLine);
    }

    override public void WriteLine(string message, string category)
    {
        Write(message + Environment.NewLine, category);
    }

}
