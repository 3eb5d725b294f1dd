/*
 * Looks up switches in a command-line argument array by exact, case-insensitive match, and reads
 * the element after a switch as its value. The int and bool readers call GetCommandLineValue,
 * convert the string it returns, and fall back to the caller's default when the value is absent or
 * cannot be converted. Each lookup reports a position through nIndex, which is -1 when the switch
 * is not found.
 */
using System;

namespace PelreBex
{
    public class IsCommandLineParser1
    {
        /// <summary>
        /// The private constructor stops the class from being instantiated, since every member is
        /// static.
        /// </summary>
        private IsCommandLineParser1()
        {
        }

        public static string GetCommandLineArgument(string[] args, string strArg, out int nIndex)
        {
            nIndex = -1;
            if ((args != null) && (args.Length > 0))
            {
                for (int i = 0; i < args.Length; i++)
                {
                    // Only the first match counts, and the ordinal comparison ignores case, so
                    // "-KEY" matches "-key".
                    if (string.Equals(args[i], strArg, StringComparison.OrdinalIgnoreCase))
                    {
                        nIndex = i;
                        return args[i];
                    }
                }
            }
            return string.Empty;
        }

        public static string GetCommandLineValue(string[] args, string strArg, out int nIndex)
        {
            nIndex = -1;
            if (args.Length > 0)
            {
                for (int index = 0; index < args.Length; index++)
                {
                    if (string.Equals(args[index], strArg, StringComparison.OrdinalIgnoreCase))
                    {
                        // nIndex points at the value slot, so a switch in last position leaves
                        // nIndex equal to args.Length and returns an empty string.
                        nIndex = index + 1;
                        if (nIndex < args.Length)
                        {
                            return args[nIndex];
                        }
                        return string.Empty;
                    }
                }
            }
            return string.Empty;
        }

        public static int GetIntCommandLineValue(string[] args, string strArg, int defaultVal, out int nIndex)
        {
            int val = defaultVal;
            nIndex = -1;
            try
            {
                string strVal = IsCommandLineParser1.GetCommandLineValue(args, strArg, out nIndex);
                // For args {"-n","42"} and "-N" this returns 42 with nIndex 1. Text that overflows
                // makes Convert.ToInt32 throw, and the catch keeps defaultVal while nIndex keeps
                // the found position.
                if (StringUtility.isNumeric(strVal))
                    val = Convert.ToInt32(strVal);
            }
            catch
            {
            }
            return val;
        }

        public static bool GetBoolCommandLineValue(string[] args, string strArg, bool defaultVal, out int nIndex)
        {
            bool val = defaultVal;
            nIndex = -1;
            try
            {
                string strVal = IsCommandLineParser1.GetCommandLineValue(args, strArg, out nIndex);
                // Convert.ToBoolean accepts only true or false text, ignoring case, and any other
                // text throws, so the catch returns defaultVal.
                if (!string.IsNullOrEmpty(strVal))
                    val = Convert.ToBoolean(strVal);
            }
            catch
            {
            }
            return val;
        }

        public static string GetCommandLineArgs(string[] args)
        {
            string str1 = string.Empty;

            if (args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    str1 = str1 + args[i];
                    // The comma goes only between elements, so {"a","b","c"} gives "a,b,c" and an
                    // empty array gives an empty string.
                    if (i != (args.Length - 1))
                    {
                        str1 = str1 + ",";
                    }
                }
            }
            return str1;
        }
    }
}
