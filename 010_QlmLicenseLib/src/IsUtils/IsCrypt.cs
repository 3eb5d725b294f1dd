/*
 * Encrypts and decrypts byte arrays with AES under a caller-supplied key and IV, and converts
 * between SecureString and plain string. Encrypt and Decrypt each write the whole input through a
 * CryptoStream into a MemoryStream and return its bytes. Decrypt logs a failure through
 * IsApp.m_evtLog when one is set, then rethrows it.
 */
using System;
using QlmLicenseLib;
using System.Security.Cryptography;

namespace IsUtils
{
	public class IsCrypt
	{
		const string THIS = "IsCrypt";

		public IsCrypt()
		{
		}

		public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
		{
			var ms = new System.IO.MemoryStream();
			using var alg = Aes.Create();
			alg.Key = Key;
			alg.IV = IV;
			using var cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
			cs.Write(clearData, 0, clearData.Length);
			// Closing the CryptoStream flushes the final padded block into ms, so ms must only be
			// read after this call.
			cs.Close();
			return ms.ToArray();
		}

		public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
		{
			byte[] decryptedData = null;
			try
			{
				var ms = new System.IO.MemoryStream();
				var alg = Aes.Create();
				alg.Key = Key;
				alg.IV = IV;
				var cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
				cs.Write(cipherData, 0, cipherData.Length);
				cs.Close();
				decryptedData = ms.ToArray();
			}
			catch (Exception ex)
			{
				if (IsApp.m_evtLog != null)
					IsLogger.LogException(IsApp.m_evtLog, ex, 10,
						THIS + ".Decrypt");
				throw ex;
			}
			return decryptedData;
		}

		public static string SecureStringToString(System.Security.SecureString ss)
		{
			string s = string.Empty;
			IntPtr p = IntPtr.Zero;
			try
			{
				p = System.Runtime.InteropServices.
					Marshal.SecureStringToGlobalAllocUnicode(ss);
				s = System.Runtime.InteropServices.
					Marshal.PtrToStringAuto(p);
			}
			catch
			{
				s = "";
			}
			finally
			{
				// The unmanaged copy is zeroed and freed even when the conversion threw; p stays
				// zero if the allocation itself failed.
				if (p != IntPtr.Zero)
					System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(p);
			}
			return s;
		}

		public static System.Security.SecureString StringToSecureString(string s)
		{
			var ss = new System.Security.SecureString();
			char[] initChar = s.ToCharArray();
			for (int x = 0; x < initChar.Length; x++)
				ss.AppendChar(initChar[x]);
			return ss;
		}
	}
}
