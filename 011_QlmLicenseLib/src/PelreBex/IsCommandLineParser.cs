/*
 * Looks up switches in a command-line argument array by case-insensitive exact match.
 * GetCommandLineArgument returns the switch itself, and GetCommandLineValue returns the element
 * right after it. The int and bool variants parse that value and fall back to a caller default.
 * Each lookup reports the position it used through nIndex, which is -1 when the switch is absent.
 */
using System;

namespace PelreBex
{
    public class IsCommandLineParser
    {
        private IsCommandLineParser()
        {
        }

        public static string GetCommandLineArgument(string[] args, string strArg, out int nIndex)
        {
            nIndex = -1;
            if (args != null && args.Length > 0)
            {
                int i = 0;
                while (i < args.Length)
                {
                    if (String.Compare(args[i], strArg, true) == 0)
                    {
                        nIndex = i;
                        // Only the first match counts, and nIndex points at the switch itself.
                        return args[i];
                    }
                    i++;
                }
            }
            return String.Empty;
        }
        public static string GetCommandLineValue(string[] args, string strArg, out int nIndex)
        {
            nIndex = -1;
            if (args.Length > 0)
            {
                int i = 0;
                while (i < args.Length)
                {
                    if (String.Compare(args[i], strArg, true) == 0)
                    {
                        // nIndex points at the value slot even when it lies past the end. For
                        // example, searching args {"-port"} for "-port" gives nIndex 1 and an
                        // empty result.
                        nIndex = i + 1;
                        if (nIndex < args.Length)
                            return args[nIndex];
                        else
                            return String.Empty;
                    }
                    i++;
                }
            }
            return String.Empty;
        }

        public static int GetIntCommandLineValue(string[] args, string strArg, int defaultVal, out int nIndex)
        {
            string strVal;
            int val = defaultVal;
            strVal = IsCommandLineParser.GetCommandLineValue(args, strArg, out nIndex);
            if (!String.IsNullOrEmpty(strVal))
            {
                try
                {
                    // A value that doesn't parse, such as "abc" or an overflowing number, leaves
                    // defaultVal in place, while nIndex still holds the position found.
                    val = int.Parse(strVal);
                }
                catch { }
            }
            return val;
        }
        public static bool GetBoolCommandLineValue(string[] args, string strArg, bool defaultVal, out int nIndex)
        {
            string strVal;
            bool val = defaultVal;
            strVal = IsCommandLineParser.GetCommandLineValue(args, strArg, out nIndex);
            if (!String.IsNullOrEmpty(strVal))
            {
                try
                {
                    val = Boolean.Parse(strVal);
                }
                catch { }
            }
            return val;
        }

        public static string GetCommandLineArgs(string[] args)
        {
            string strOut = string.Empty;


            if (args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    // Each argument is followed by a space, so the result ends with a trailing
                    // space, and an empty array gives an empty string.
                    strOut += args[i];
                    strOut += " ";
                }
            }

            return strOut;
        }
    }
}
