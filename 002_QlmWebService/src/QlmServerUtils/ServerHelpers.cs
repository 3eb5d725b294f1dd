// Written for part 002: small string and exception helpers that the server's files (QlmLicenseServer, QlmRestService,
// QlmServerUtils, Brilanor, QlmService2, QlmPaypalIpn) call and no file holds (and the VersionCheckResult enum of
// QlmLicenseServiceRest), written from their calls and names:
// only the members called. In the global namespace, where callers of every namespace find them; IsUtils.IsString
// where its callers name it.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

public static class ExceptionFormatter
{
    /// <summary>The exception with its inner exceptions and stack, for the event log.</summary>
    public static string GetExceptionText(Exception ex) => ex == null ? string.Empty : ex.ToString();
}

public static class LogUtils
{
    public static string GetErrorString(Exception ex) => Utils.GetAllMessages(ex);
}

public static class ExceptionMessageExtensions
{
    /// <summary>The messages of the exception and its inner exceptions.</summary>
    public static string ErrMsg(this Exception ex) => Utils.GetAllMessages(ex);

    /// <summary>The exception with its type, messages and stack trace.</summary>
    public static string ToDetailedString(this Exception ex) => ExceptionFormatter.GetExceptionText(ex);

    /// <summary>The messages of the exception, as the REST responses show them to the caller.</summary>
    public static string ToUserString(this Exception ex) => Utils.GetAllMessages(ex);

    /// <summary>The exception's type and message.</summary>
    public static string ToStringWithType(this Exception ex) => ex == null ? string.Empty : ex.GetType().FullName + ": " + ex.Message;

    /// <summary>The messages of the exception and its inner exceptions, then its stack trace.</summary>
    public static string ToMessageAndCompleteStacktrace(this Exception ex) => ex == null ? string.Empty : Utils.GetAllMessages(ex) + Environment.NewLine + ex.StackTrace;

    /// <summary>The messages of the exception and its inner exceptions.</summary>
    public static string AllMessages(this Exception ex) => Utils.GetAllMessages(ex);

    /// <summary>The exception in words: its type, messages and stack trace.</summary>
    public static string ToWordyString(this Exception ex) => ExceptionFormatter.GetExceptionText(ex);
}

/// <summary>The stored key texts of a product row (QlmLicenseServiceRest.ServerSettings.cs GetEK): the text without the padding the
/// column may keep, as QlmDbUtils reads the same Products columns (Key, PuK, Previous_EncryptionKeys).</summary>
public static class KeyNormalizer
{
    public static string GotDecryptedInput(string value) => value == null ? null : value.Trim();

    /// <summary>A licence key as the tables hold it: trimmed, no dashes, upper case.</summary>
    public static string Normalize(string value) => value == null ? null : value.Trim().Replace("-", "").ToUpperInvariant();
}

/// <summary>Field reads of the REST service's data readers (QlmLicenseServiceRest.FieldReaders.cs): the field as text, "" for DBNull.</summary>
public static class ReaderUtils
{
    public static string GetString(System.Data.Common.DbDataReader reader, string fieldName)
    {
        object value = reader[fieldName];
        return value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}

/// <summary>Column reads of typed rows (QlmLicenseServiceRest.FieldReaders.cs): the column's value, DBNull as stored.</summary>
public static class DataRowUtils
{
    public static object GetValue(System.Data.DataRow row, string fieldName) => row[fieldName];
}

/// <summary>Conversions of the text values the REST service reads from readers and request tables.</summary>
public static class MiscUtils
{
    public static int ToInt32(string value) => int.Parse(value.Trim(), CultureInfo.InvariantCulture);

    /// <summary>"true"/"false" in any case, or a number (non-zero is true), as bit columns read as text give them.</summary>
    public static bool ToBoolean(string value)
    {
        value = value.Trim();
        if (bool.TryParse(value, out bool b))
            return b;
        return int.Parse(value, CultureInfo.InvariantCulture) != 0;
    }
}

public static class StringHelpers
{
    /// <summary>The messages of the exception on one line (line breaks made spaces), for one-line log entries.</summary>
    public static string CrLfRemove(Exception ex) => Utils.GetAllMessages(ex).Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');

    public static bool IsEmptyString(this string value) => string.IsNullOrEmpty(value);

    public static bool IsNull(this System.Collections.Specialized.NameValueCollection values) => values == null;

    /// <summary>Whether a version number given as text equals a stored one.</summary>
    public static bool eq(this string value, object other) =>
        string.Equals((value ?? string.Empty).Trim(), Convert.ToString(other, CultureInfo.InvariantCulture), StringComparison.Ordinal);
}

public static class UtilityHelpers
{
    /// <summary>The server's current date and time.</summary>
    public static DateTime UtilityDateTime() => DateTime.Now;
}

/// <summary>How a key's major/minor version compares with the product's.</summary>
public enum VersionCheckResult
{
    Undefined,
    Newer,
    Older,
}

public static class Utils
{
    /// <summary>The messages of the exception and of each inner exception, one after the other.</summary>
    public static string GetAllMessages(Exception ex)
    {
        var sb = new StringBuilder();
        for (Exception e = ex; e != null; e = e.InnerException)
        {
            if (sb.Length > 0)
                sb.Append(' ');
            sb.Append(e.Message);
        }
        return sb.ToString();
    }

    public static string GetExceptionDetails(Exception ex) => ExceptionFormatter.GetExceptionText(ex);

    /// <summary>A cell or value as text; null and DBNull give "".</summary>
    public static string GetStringValue(object value) => value == null || value == DBNull.Value ? string.Empty : value.ToString();

    public static int GetInteger(object value)
    {
        if (value == null || value == DBNull.Value)
            return 0;
        return value is int i ? i : StrToInt(value.ToString());
    }

    public static int StrToInt(string value) => int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;

    public static int GetStringLength(string value) => value == null ? 0 : value.Length;

    /// <summary>The value trimmed (the other parts' copies trim where 002 calls this; doubling quotes missed names with one).</summary>
    public static string fixString(string value) => value == null ? string.Empty : value.Trim();

    /// <summary>True when the first text (an organisation's name) contains the second (both already lower-cased by the caller).</summary>
    public static bool StringMatch(string a, string b)
    {
        if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
            return false;
        return a.Contains(b);
    }

    /// <summary>Joins two names with a space, leaving out an empty one.</summary>
    public static string ConcatToString(string first, string second)
    {
        if (string.IsNullOrEmpty(first))
            return second ?? string.Empty;
        if (string.IsNullOrEmpty(second))
            return first;
        return first + " " + second;
    }
}

public static class StringUtils
{
    public const string Empty = "";

    public static bool IsNullOrEmpty(string value) => string.IsNullOrEmpty(value);

    public static bool IsNullOrWhiteSpace(string value) => string.IsNullOrWhiteSpace(value);

    public static string Trim(string value) => value == null ? string.Empty : value.Trim();

    /// <summary>A date read as text, taken as UTC when it names no zone.</summary>
    public static DateTime ToUtcDateTime(string value) =>
        DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);

    /// <summary>Ordinal comparison that treats null as "".</summary>
    public static new bool Equals(string a, string b) => string.Equals(a ?? string.Empty, b ?? string.Empty, StringComparison.Ordinal);

    /// <summary>The value with each character a file name cannot hold replaced by '_'.</summary>
    public static string CIMakeSafeForFileSystem(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value ?? string.Empty;
        char[] invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
        var sb = new StringBuilder(value.Length);
        foreach (char c in value)
            sb.Append(Array.IndexOf(invalid, c) >= 0 ? '_' : c);
        return sb.ToString();
    }
}

public static class StringEmptyChecker
{
    public static bool IsNullOrEmpty(string value) => string.IsNullOrEmpty(value);

    public static bool sxf(string value) => string.IsNullOrEmpty(value);
}

public static class MessageFormatter
{
    public static string FormatSingle(string format, object arg) => string.Format(format ?? string.Empty, arg);
}

public static class StringFormatter
{
    public static string FormatTemplate(string format, params object[] args) => string.Format(format ?? string.Empty, args);
}

namespace IsUtils
{
    /// <summary>The exception as the server's logs show it (QlmLicenseServiceRest.ServerSettings.cs): its messages.</summary>
    public static class IsOthers
    {
        public static string DisplayException(Exception ex) => Utils.GetAllMessages(ex);
    }

    public static class IsString
    {
        public static bool IsNotSet(string value) => string.IsNullOrEmpty(value);

        public const string IsConstEmpty = "";

        public static bool IsNullOrEmpty(string value) => string.IsNullOrEmpty(value);

        public static bool StringIsEmptyOrNull(string value) => string.IsNullOrEmpty(value);

        public static string StringTrim(string value) => value == null ? string.Empty : value.Trim();

        public static string ToString(object value) => value == null || value == DBNull.Value ? string.Empty : value.ToString();

        /// <summary>The value without control characters.</summary>
        public static string StripNonPrintable(string value) =>
            value == null ? string.Empty : new string(value.Where(c => !char.IsControl(c)).ToArray());
    }
}
