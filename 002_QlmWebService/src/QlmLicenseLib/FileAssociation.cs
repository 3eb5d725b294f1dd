/*
 * Finds the executable that Windows associates with a file's extension through the Shell
 * AssocQueryString API. GetProcessPath is the entry point: it rejects one extension from the
 * string table outright, and for another asks for a specific verb and splits the returned command
 * line with LineTest. It sends every other extension to GetExecFileAssociatedToExtension. That
 * method asks for the Executable string first, falls back to the Command string and strips a
 * leading quoted path from it. AssocQueryStringByKey makes the two native calls needed to size and
 * then fill the buffer.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace QlmLicenseLib
{
    public static class FileAssociation
    {
        /// <summary>
        /// Values match the native ASSOCF flags; Init_ByExeName and Open_ByExeName share 0x2.
        /// </summary>
        [Flags]
        public enum AssocF
        {
            Init_NoRemapCLSID = 0x1,
            Init_ByExeName = 0x2,
            Open_ByExeName = 0x2,
            Init_DefaultToStar = 0x4,
            Init_DefaultToFolder = 0x8,
            NoUserSettings = 0x10,
            NoTruncate = 0x20,
            Verify = 0x40,
            RemapRunDll = 0x80,
            NoFixUps = 0x100,
            IgnoreBaseClass = 0x200
        }

        /// <summary>
        /// Values match the native ASSOCSTR enumeration, which starts at 1.
        /// </summary>
        public enum AssocStr
        {
            Command = 1,
            Executable,
            FriendlyDocName,
            FriendlyAppName,
            NoOpen,
            ShellNewValue,
            DDECommand,
            DDEIfExec,
            DDEApplication,
            DDETopic
        }

        /// <summary>
        /// The returned HRESULT is ignored by the callers, so failure shows up only as an empty or
        /// zero-length result.
        /// </summary>
        [DllImport("Shlwapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern uint AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, string pszExtra, [Out] StringBuilder pszOut, [In][Out] ref uint pcchOut);

        /// <summary>
        /// Returns empty for a null or empty file name, and sets args before every return.
        /// </summary>
        public static string GetProcessPath(string file, out string args)
        {
            string fileExt;
            string fileClass;
            var result = string.Empty;
            if (string.IsNullOrEmpty(file))
            {
                args = string.Empty;
                return string.Empty;
            }
            args = string.Empty;
            fileExt = Path.GetExtension(file);
            // The lowercased copy is used only for comparisons, and fileExt keeps its original
            // case for the lookups.
            fileClass = fileExt.ToLower();
            if (fileClass == StringTable.GetResourceString(14310))
            {
                return string.Empty;
            }

            if (fileClass == StringTable.GetResourceString(8764))
            {
                // A null result becomes an empty string before LineTest, whose Split would
                // otherwise throw; the args that LineTest produces are then replaced by a fixed
                // string-table value.
                result = LineTest(GetExecFileAssociatedToExtension(fileExt, StringTable.GetResourceString(10808)) ?? string.Empty, out args);
                args = StringTable.GetResourceString(10788);
                return result;
            }

            result = GetExecFileAssociatedToExtension(fileExt, null);
            // A result equal to this string-table entry counts as no association.
            if (result == StringTable.GetResourceString(10780))
                result = string.Empty;
            return result;
        }

        /// <summary>
        /// Adds a leading dot when missing, so "txt" becomes ".txt" before the lookup.
        /// </summary>
        public static string GetExecFileAssociatedToExtension(string ext, string verb = null)
        {
            if (string.IsNullOrEmpty(ext))
            {
                return string.Empty;
            }
            if (ext[0] != '.')
            {
                ext = "." + ext;
            }
            var aid = AssocQueryStringByKey(AssocStr.Executable, ext, verb);
            if (string.IsNullOrEmpty(aid))
            {
                // The Command string is a full command line such as "\"C:\\App\\app.exe\" \"%1\"";
                // splitting on the opening quote puts the path at index 1, while an unquoted
                // command line is kept whole.
                aid = AssocQueryStringByKey(AssocStr.Command, ext, verb);

                if (!string.IsNullOrEmpty(aid) && aid.Length > 1)
                {
                    if (aid[0] == '"')
                        aid = aid.Split('"')[1];
                    else
                    {
                        if (aid[0] == '\'')
                            aid = aid.Split('\'')[1];
                    }
                }
            }

            // An existing file that does not end in the first string-table suffix but ends in the
            // second yields null, so callers must handle null as well as empty; in every other
            // case aid is returned as is, even when no such file exists.
            if (!string.IsNullOrEmpty(aid))
            {
                if (File.Exists(aid))
                {
                    if (!aid.ToLower().EndsWith(StringTable.GetResourceString(10559)))
                    {
                        if (aid.ToLower().EndsWith(StringTable.GetResourceString(21540)))
                            return null;
                        return aid;
                    }
                }
            }

            return aid;
        }
        /// <summary>
        /// The first call passes no buffer so the API writes the required length in characters into
        /// pcchOut; zero means nothing was found and gives "". The second call fills a buffer of
        /// that size.
        /// </summary>
        static string AssocQueryStringByKey(AssocStr a, string doctype, string verb)
        {
            uint pcchOut = 0;
            AssocQueryString(AssocF.Verify, a, doctype, verb, null, ref pcchOut);
            if (pcchOut == 0)
            {
                return "";
            }
            StringBuilder pszOut = new StringBuilder((int)pcchOut);
            AssocQueryString(AssocF.Verify, a, doctype, verb, pszOut, ref pcchOut);
            return pszOut.ToString();
        }
        /// <summary>
        /// Takes the first non-empty segment between double quotes as the path and sets args to
        /// value from an offset equal to that segment's length; an empty value gives an empty path
        /// and empty args.
        /// </summary>
        static string LineTest(string value, out string args)
        {
            string resultType;
            char[] splitter = { '"' };
            String[] inSplit;
            args = string.Empty;
            resultType = value;
            inSplit = value.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
            if (inSplit.Length > 0)
                resultType = inSplit[0];
            args = value.Substring(resultType.Length);
            return resultType;
        }
    }
}
