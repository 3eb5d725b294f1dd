// Written for part 002: names that QlmServerUtils' product and server-property managers (QlmProductMgr,
// QlmServerPropertyMgr) call and no file holds, written from their calls: only the members called.
using System;
using System.IO;

namespace QlmServerUtils
{
    /// <summary>The event-log categories the managers log under (the category column of the event log).</summary>
    public static class QlmAppCategory
    {
        public const string ServerConfig = "ServerConfig";
        public const string Login = "Login";
    }

    /// <summary>Values the products file is written and read with.</summary>
    public static class Constants
    {
        /// <summary>The date format of the products file's date attributes (written and parsed with it).</summary>
        public const string SQL_DATEVALUEFMT = "yyyy-MM-dd HH:mm:ss";
        /// <summary>The version stamped on the products file (part 013's copy writes "2.0").</summary>
        public const string QLM_VERSION = "2.0";
        /// <summary>Separators of a feature line in the licence details: set, QLM_Pn, feature id, QLM_Pnb, name.</summary>
        public const string QLM_Pn = ":";
        public const string QLM_Pnb = " ";
    }

    /// <summary>A data value (column or object) as text: null and DBNull give an empty string.</summary>
    public static class ValueConverter
    {
        public static string ToText(object value)
        {
            if (value == null || value == DBNull.Value)
                return string.Empty;
            return Convert.ToString(value);
        }
    }

    /// <summary>The products file: its path and its last-write time.</summary>
    public static class FileUtils
    {
        /// <summary>The path with its environment variables expanded (as part 014's copy of the manager does).</summary>
        public static string GetPathWithInternalFileExt(string filename)
        {
            return Environment.ExpandEnvironmentVariables(filename);
        }

        public static DateTime GetFileLastModifiedUtc(string filename)
        {
            return File.GetLastWriteTimeUtc(filename);
        }

        public static void SetFileLastModifiedUtc(string filename, DateTime lastModifiedUtc)
        {
            File.SetLastWriteTimeUtc(filename, lastModifiedUtc);
        }
    }
}
