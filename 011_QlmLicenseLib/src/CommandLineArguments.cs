/*
 * Reads options and positional values from the process command line. Each call re-scans
 * Environment.GetCommandLineArgs and skips element 0, the program path. Named options start with
 * "/" or "-" and their names compare case-insensitively. Value options expect one separator
 * character between the name and the value, and the last matching argument wins. The static
 * constructor fills HelpRequested before any member is used.
 */
using System;
using System.Linq;

class CommandLineArguments
{
    /// <summary>
    /// Set to true by the static constructor when any of the three flags looked up in
    /// ParseHelpFlags appears on the command line.
    /// </summary>
    internal static bool HelpRequested = false;

    static CommandLineArguments()
    {
        ParseHelpFlags();
    }

    internal static string GetStringOption(string aArgName, string aDefaultValue)
    {
        String results = aDefaultValue;
        String[] args = Environment.GetCommandLineArgs();
        for (int i = 1; i < args.Length; i++)
        {
            checkArg(args[i], aArgName, ref results);
        }

        return results;
    }

    /// <summary>
    /// The index is zero-based and counts only arguments that do not start with "/" or "-"; for "a
    /// -x b", index 1 returns "b" and index 2 returns aDefaultValue.
    /// </summary>
    internal static string GetPositionalArgument(int aIndex, string aDefaultValue)
    {
        String result = aDefaultValue;
        String[] args = Environment.GetCommandLineArgs();
        int count = 0;
        for (int i = 1; i < args.Length; i++)
        {
            if (checkArg(args[i], ref result))
            {
                if (count == aIndex)
                {
                    return result;
                }
                // Resetting here means an index past the last positional argument returns
                // aDefaultValue rather than the last positional seen.
                result = aDefaultValue;
                count++;
            }
        }

        return result;
    }

    internal static bool GetBoolOption(string aArgName, bool aDefaultValue)
    {
        bool result = aDefaultValue;
        String[] args = Environment.GetCommandLineArgs();
        for (int i = 1; i < args.Length; i++)
        {
            checkArg(args[i], aArgName, ref result);
        }

        return result;
    }

    internal static int GetIntOption(string aArgName, Int32 aDefaultValue)
    {
        Int32 result = aDefaultValue;
        String[] args = Environment.GetCommandLineArgs();
        for (int i = 1; i < args.Length; i++)
        {
            checkArg(args[i], aArgName, ref result);
        }

        return result;
    }

    private static void checkArg(string arg, string aName, ref bool match)
    {
        // Only the first aName.Length characters after the prefix are compared, so a longer word
        // that starts with the name also matches.
        if (arg.Length < aName.Length + 1)
            return;
        if (arg.Substring(0, 1) != "/" && arg.Substring(0, 1) != "-")
            return;
        if (arg.Substring(1, aName.Length).ToLower() == aName.ToLower())
            match = true;
    }

    private static void checkArg(string arg, string aName, ref Int32 match)
    {
        // The argument needs a prefix, the name, a separator and at least one value character;
        // "-port:80" yields 80, and the character after the name is skipped without being checked.
        if (arg.Length < aName.Length + 3)
            return;
        if (arg.Substring(0, 1) != "/" && arg.Substring(0, 1) != "-")
            return;
        if (arg.Substring(1, aName.Length).ToLower() == aName.ToLower())
        {
            try
            {
                // If Convert.ToInt32 rejects or overflows the text, the exception is swallowed and
                // the earlier value or the default is kept.
                match = Convert.ToInt32(arg.Substring(aName.Length + 2, arg.Length - aName.Length - 2));
            }
            catch { }
        }
    }

    private static bool checkArg(string arg, ref string value)
    {
        // Empty arguments count as positional values.
        if (arg.Length > 0 && (arg.Substring(0, 1) == "/" || arg.Substring(0, 1) == "-"))
        {
            return false;
        }
        value = arg;
        return true;
    }

    private static void checkArg(string arg, string aName, ref string value)
    {
        if (arg.Length < aName.Length + 3)
            return;
        if (arg.Substring(0, 1) != "/" && arg.Substring(0, 1) != "-")
            return;
        if (arg.Substring(1, aName.Length).ToLower() == aName.ToLower())
        {
            value = arg.Substring(aName.Length + 2, arg.Length - aName.Length - 2);
        }
    }

    private static void ParseHelpFlags()
    {
        String[] args = Environment.GetCommandLineArgs();
        for (int i = 1; i < args.Length; i++)
        {
            checkArg(args[i], StringTable.Lookup(20965), ref HelpRequested);
            checkArg(args[i], StringTable.Lookup(20943), ref HelpRequested);
            checkArg(args[i], StringTable.Lookup(18934), ref HelpRequested);
        }
    }
}
