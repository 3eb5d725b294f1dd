using System;
using System.Globalization;

namespace IsUtils;

public class IsCommandLineParser
{
    private IsCommandLineParser() {}

    // Parses a -h from "-h 99999" command line
    public static string GetCommandLineArgument(string[] args, string strArg, out int nIndex)
    {
        nIndex = -1;

        if (args != null)
        {
            if (args.Length > 0)
            {
                for (var i = 0; i < args.Length; i++)
                {
                    if (string.Compare(args[i], strArg, true) == 0)
                    {
                        nIndex = i;
                        return args[i];
                    }
                }
            }
        }

        return string.Empty;
    }

    // Parses a filename from "-f \logs\myfilename.txt" command line
    public static string GetCommandLineValue(string[] args, string strArg, out int nIndex)
    {
        nIndex = -1;

        if (args.Length > 0)
        {
            for (var i = 0; i < args.Length; i++)
            {
                if (string.Compare(args[i], strArg, true) == 0)
                {
                    nIndex = i + 1;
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

    // Parses a -h from "-h 99999" command line
    public static int GetIntCommandLineValue(string[] args, string strArg, int defaultVal, out int nIndex)
    {
        int nRetVal = defaultVal;
        var nValIdx = -1;

        var strVal = GetCommandLineValue(args, strArg, out nValIdx);

        if (nValIdx != -1)
        {
            if (!String.IsNullOrEmpty(strVal))
            {
                try
                {
                    nRetVal = Int32.Parse(strVal, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    // Unable to convert.
                }
            }

            nIndex = nValIdx;
        }
        else
        {
            // Not Found
            nIndex = -1;
        }

        return nRetVal;
    }

    // Returns TRUE if the /R or command line value of "true" was set, and FALSE if it was set to false.
    // And returns the default value if no option was passed in command line.
    public static bool GetBoolCommandLineValue(string[] args, string strArg, bool defaultVal, out int nIndex)
    {
        bool bRetVal = defaultVal;
        int nValIdx = -1;

        var strVal = GetCommandLineValue(args, strArg, out nValIdx);

        if (nValIdx != -1)
        {
            if (!String.IsNullOrEmpty(strVal))
            {
                try
                {
                    // Accepts only "true" or "false", ignoring case and surrounding spaces. For
                    // any other text the fallback below decides the result.
                    bRetVal = Boolean.Parse(strVal);

                }
                catch
                {
                    // KLUDGE: To support old value only with out true or false...
                    // If the user has ommitted a value, then they must want the "true" value.
                    // The value is on the next command...
                    if (args.Length > nValIdx)
                    {
                        strVal = args[nValIdx];
                        if (strVal.StartsWith("-", StringComparison.Ordinal) || strVal.StartsWith("/", StringComparison.Ordinal))
                        {
                            // If the next token is another option, no value is present, that means the old switch is what is used, so we'll return true.
                            bRetVal = true;
                        }
                        else
                        {
                            // Otherwise "true" was not found, so we'll return false.
                            bRetVal = false;
                        }
                    }
                    else
                    {
                        // Argument wasn't even there... it's at the very end, so we'll just treat it like
                        // a true activating flag.
                        bRetVal = true;
                    }
                }
            }
            else
            {
                // Switch given without a value, treat it like a true activating flag.
                bRetVal = true;
            }

            nIndex = nValIdx;
        }
        else
        {
            // Not Found
            nIndex = -1;
        }

        return bRetVal;
    }

    // Returns all comand line args in the same format that they were delivered in.
    public static string GetCommandLineArgs(string[] args)
    {
        // Each argument is followed by one space, so "a b" yields "a b ". Quoting of arguments
        // containing spaces is not restored.
        string strCommandLine = String.Empty;

        if (args.Length > 0)
        {
            for (var i = 0; i < args.Length; i++)
            {
                strCommandLine += $"{args[i]} ";
            }
        }

        return strCommandLine;
    }
}
