// Written for the build: the SecureString helpers the proxy dialog (DorleNor.v10.QlmProxySettingsFrm2) calls, and the
// blank-text check of the licence controls (DorleNor.QlmBaseControl).
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace IsUtils
{
    public static class Strings
    {
        public static string fromSecureString(SecureString value)
        {
            if (value == null)
                return string.Empty;
            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(ptr) ?? string.Empty;
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        public static bool IsNullOrWhitespace(string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static SecureString toSecureString(this string value)
        {
            SecureString result = new SecureString();
            foreach (char c in value ?? string.Empty)
                result.AppendChar(c);
            result.MakeReadOnly();
            return result;
        }
    }
}
