/*
 * Converts between ordinary strings and SecureString instances through two static helpers; the
 * instance constructor does nothing.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using QlmService2;
using QlmWebService.Extensions;

namespace QlmAuthentication
{
    public class QlmAuthentication : IAuthentication
    {
        public QlmAuthentication()
        {
        }

		/// <summary>
		/// Copies s one character at a time and seals the result read-only, so later AppendChar
		/// calls on it throw; a null s throws NullReferenceException at ToCharArray.
		/// </summary>
		public static SecureString StringToSecureString(string s)
		{
			SecureString ss = new System.Security.SecureString();

			char[] encrChars = s.ToCharArray();
			for (int i = 0; i < encrChars.Length; i++)
			{
				char tmp = encrChars[i];
				ss.AppendChar(tmp);
			}
			ss.MakeReadOnly();
			return ss;
		}

		public static string SecureStringToString(SecureString value)
		{
			IntPtr p = IntPtr.Zero;
			try
			{
				p = Marshal.SecureStringToGlobalAllocUnicode(value);
				return Marshal.PtrToStringUni(p);
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(p);
			}
		}
	}
}
