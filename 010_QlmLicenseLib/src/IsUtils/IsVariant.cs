// Written for the build (no file of the repository declares it): the value-to-text conversion that IsRegistry
// calls for a binary (REG_BINARY) value, written from that call (module name, value, value): a byte array as its
// bytes in hexadecimal separated by spaces, any other value as its text; a null value gives the last argument's text.
using System;
using System.Text;

namespace IsUtils
{
    internal static class IsVariant
    {
        public static string VarToString(string module, object value, object defaultValue)
        {
            if (value == null)
                return Convert.ToString(defaultValue);
            if (value is byte[] bytes)
            {
                StringBuilder text = new StringBuilder();
                foreach (byte b in bytes)
                {
                    if (text.Length > 0)
                        text.Append(' ');
                    text.Append(b.ToString("X2"));
                }
                return text.ToString();
            }
            return Convert.ToString(value);
        }
    }
}
