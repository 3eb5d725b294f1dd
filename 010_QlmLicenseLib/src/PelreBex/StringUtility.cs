// Written for the build (no file of the repository declares it): the number test that IsCommandLineParser1 calls
// before it converts a switch's value: true for a whole number (an optional sign and digits only).
namespace PelreBex
{
    internal static class StringUtility
    {
        public static bool isNumeric(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            int start = (value[0] == '-' || value[0] == '+') ? 1 : 0;
            if (start == value.Length)
                return false;
            for (int i = start; i < value.Length; i++)
            {
                if (!char.IsDigit(value[i]))
                    return false;
            }
            return true;
        }
    }
}
