// Written for part 002: small helpers that the server's core managers (QlmServerPropertyMgr, QlmKeysManager) call and
// no file holds, written from their calls and from what the other parts' copies of those managers do in the same
// places (Convert.ToBoolean/ToInt32, the node's attributes, UTF-8, the stack trace): only the members called.
using System;
using System.Text;
using System.Xml;

internal static class InstanceHolder025
{
    /// <summary>The encoding of encrypted server properties.</summary>
    public static Encoding thc() => Encoding.UTF8;
}

/// <summary>The encoding LicenseKeyCache builds the server's licence key in (its neighbours' SetResourceEncoding calls
/// pass Encoding.Unicode).</summary>
internal static class InstanceHolder114
{
    public static Encoding tnz() => Encoding.Unicode;
}

internal static class NodeAttributesGetter
{
    public static XmlAttributeCollection GetAttributes(XmlNode node) => node.Attributes;
}

internal static class BooleanConversion
{
    public static bool ToBoolean(object value) => Convert.ToBoolean(value);
}

internal static class IntegerConversion
{
    public static int ToInt32Invariant(object value) => Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
    public static int ToInt32(string value) => int.TryParse(value, out int v) ? v : 0;
}

internal static class ExceptionTypeGetter
{
    public static string GetStackTrace(Exception ex) => ex.StackTrace;
}

namespace QlmServerUtils
{
    /// <summary>The trace of a server property being changed.</summary>
    internal static class Logger
    {
        public static void LogPropertyUpdate(string property) => System.Diagnostics.Trace.WriteLine("Server property updated: " + property);
    }
}

namespace IsUtils
{
    public static class IsDateTime
    {
        /// <summary>The form of the key-rotation dates in saved key sets (as part 004's copy writes them).</summary>
        public const string SerializationFormat = "yyyy-MM-ddTHH:mm:ss.fffffffZ";
    }
}
