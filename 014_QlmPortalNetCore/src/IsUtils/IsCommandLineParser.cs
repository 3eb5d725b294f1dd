/*
 * Searches an argv-style array for a switch by exact, case-insensitive match.
 * GetCommandLineArgument returns the matched element. GetCommandLineValue returns the element
 * after the first match. The int and bool variants parse that value with Convert and keep the
 * default when it is empty or unparsable. Each lookup reports a position through nIndex, which is
 * -1 when nothing was found. GetCommandLineArgs joins every element into one string.
 */
using System;

namespace IsUtils
{
    public class IsCommandLineParser
    {
        private IsCommandLineParser()
        {
        }

        // checks if a command line argument exists
        public static string GetCommandLineArgument(string[] args, string strArg, out int nIndex)
        {
            nIndex = -1;
            if (args != null)
                if (args.Length > 0)
                    for (int i = 0; i < args.Length; i++)
                    {
                        // The ignoreCase flag makes "-Port" match "-port", and the first match
                        // wins.
                        if (string.Compare(args[i], strArg, true) == 0)
                        {
                            nIndex = i;
                            return (args[i]);
                        }
                    }

            return string.Empty;
        }
        
        public static string GetCommandLineValue(string[] args, string strArg, out int nIndex)
        {
            nIndex = -1;
            // Unlike GetCommandLineArgument, a null array is not checked here.
            if (args.Length > 0)
                for (int i = 0; i < args.Length; i++)
                {
                    if (string.Compare(args[i], strArg, true) == 0)
                    {
                        // nIndex may point past the end: for {"-p"} it becomes 1 and an empty
                        // string is returned.
                        nIndex = i + 1;
                        if (nIndex < (int)args.Length)
                            return args[nIndex];
                        else
                            return string.Empty;
                    }
                }

            return string.Empty;
        }

        public static int GetIntCommandLineValue(string[] args, string strArg, int defaultVal, out int nIndex)
        {
            string InVal = string.Empty;
            int nRet = defaultVal;

            InVal = GetCommandLineValue(args, strArg, out nIndex);
            // An empty value, from a missing switch or a trailing one, resets nIndex to -1.
            if (!string.IsNullOrEmpty(InVal))
            {
                try
                {
                    // A value like "abc" throws, is caught, and leaves the default with nIndex
                    // still at the value's position.
                    nRet = Convert.ToInt32(InVal);
                }
                catch
                {
                }
            }
            else
                nIndex = -1;

            return nRet;
        }

        public static bool GetBoolCommandLineValue(string[] args, string strArg, bool defaultVal, out int nIndex)
        {
            string InVal = string.Empty;
            bool bRet = defaultVal;

            InVal = GetCommandLineValue(args, strArg, out nIndex);
            if (!string.IsNullOrEmpty(InVal))
            {
                try
                {
                    // "True" or "false" parse in any letter case, but "1" or "yes" throw, so the
                    // default stays.
                    bRet = Convert.ToBoolean(InVal);
                }
                catch
                {
                }
            }
            else
                nIndex = -1;

            return bRet;
        }

        public static string GetCommandLineArgs(string[] args)
        {
            string strCmdLine = string.Empty;
            if (args.Length > 0)
                for (int i = 0; i < args.Length; i++)
                {
                    // Each element is followed by a space, so {"a","b"} gives "a b " with a
                    // trailing space.
                    strCmdLine += args[i];
                    strCmdLine += " ";
                }

            return strCmdLine;
        }
    }
}
