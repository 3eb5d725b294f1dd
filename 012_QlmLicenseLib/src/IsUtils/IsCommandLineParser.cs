/*
 * Looks up switches in a command-line array by case-insensitive match and returns either the
 * switch itself or the argument after it. The typed getters call GetCommandLineValue and fall back
 * to the caller's default when the switch is missing or its value does not parse. Each lookup
 * reports the position it found through nIndex.
 */
using System;

namespace IsUtils
{
    public class IsCommandLineParser
    {
        private IsCommandLineParser()
        {

        }

        public static string GetCommandLineArgument(string[] args, string strArg, out int nIndex)
        {
            int i;

            // When nothing matches, nIndex is -1 and the result is empty; the first match wins, so
            // {"/A","x"} searched for "/a" returns "/A" with index 0.
            nIndex = -1;
            if (args != null && args.Length > 0)
            {
                for (i = 0; i < args.Length; i++)
                {
                    if (String.Compare(args[i], strArg, true) == 0)
                    {
                        nIndex = i;
                        return args[i];
                    }
                }
            }

            return String.Empty;
        }

        public static string GetCommandLineValue(string[] args, string strArg, out int nIndex)
        {
            int i;

            nIndex = -1;
            if (args.Length > 0)
            {
                for (i = 0; i < args.Length; i++)
                {
                    if (String.Compare(args[i], strArg, true) == 0)
                    {
                        // nIndex points at the value slot even when the switch is the last
                        // argument, so it can equal args.Length while the result is empty.
                        nIndex = i + 1;
                        if (nIndex < args.Length)
                            return args[nIndex];
                        else
                            return string.Empty;
                    }
                }
            }

            return String.Empty;
        }

        public static int GetIntCommandLineValue(string[] args, string strArg, int defaultVal, out int nIndex)
        {
            string strVal;
            int nValue = defaultVal;

            strVal = GetCommandLineValue(args, strArg, out nIndex);
            if (IsDataTypeFunctions.IsInteger(strVal) == true)
            {
                // A value that IsInteger accepts but Convert.ToInt32 rejects, such as one outside
                // Int32 range, keeps the default; {"-n","5"} searched for "-n" gives 5 and index
                // 1.
                try
                {
                    nValue = Convert.ToInt32(strVal);
                }
                catch
                {

                }
            }

            return nValue;
        }

        public static bool GetBoolCommandLineValue(string[] args, string strArg, bool defaultVal, out int nIndex)
        {
            string strVal;
            bool nValue = defaultVal;

            strVal = GetCommandLineValue(args, strArg, out nIndex);
            if (IsDataTypeFunctions.IsBool(strVal) == true)
            {
                try
                {
                    nValue = Convert.ToBoolean(strVal);
                }
                catch
                {

                }
            }

            return nValue;
        }

        public static string GetCommandLineArgs(string[] args)
        {
            string str = string.Empty;
            int i;

            if (args.Length > 0)
            {
                for (i = 0; i < args.Length; i++)
                {
                    // Every argument, the last one included, is followed by the resource
                    // separator.
                    str += args[i] + CyreRen.Properties.Resources.kNetworkTester_22427;
                }
            }

            return str;
        }
    }
}
