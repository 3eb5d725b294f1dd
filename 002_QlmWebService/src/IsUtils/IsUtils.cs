/*
 * Provides shared helpers: a three-state boolean (-1 false, 0 not set, 1 true) with logic
 * operators, AES encryption and decryption of byte arrays, and SecureString conversion. It also
 * supplies UTC/local date conversion, day arithmetic and date formatting, plus license-key
 * grouping and indexed file names. The classes keep no shared mutable state; Decrypt writes
 * failures to IsApp.m_evtLog only when that field is not null.
 */
#region Header
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.Json;
#endregion

namespace IsUtils
{
	#region IsBool
	// IsBool - Three-state Boolean type
	public class IsBool
	{
		
		#region Constructor(s)/Destructor
		public IsBool(int value) 
		{ 
			this.value = value; 
		}
		#endregion

		#region Fields
		/// <summary>
		/// Shared instances, but &amp;, | and ! build new objects, so compare with == or Equals,
		/// which compare the stored value rather than the reference.
		/// </summary>
		public static readonly IsBool IsNotSet = new IsBool(0);
		public static readonly IsBool IsFalse  = new IsBool(-1);
		public static readonly IsBool IsTrue   = new IsBool(1);
		protected int value;
		#endregion

		#region Overload Operators
		public static implicit operator IsBool(bool x) 
		{ 
			return x ? IsTrue : IsFalse; 
		}

		public static explicit operator bool(IsBool x) 
		{    
			// Not-set (0) converts to false just like IsFalse, so the cast loses the third state.
			return x.value != 0 ? x.value > 0 : false; 
		}

		public static explicit operator int(IsBool x) 
		{ 
			return x.value;
		}
		
		// Equal operator
		public static bool operator ==(IsBool x, IsBool y) 
		{ 
			// ReferenceEquals makes two nulls equal, and the null checks make a single null
			// unequal instead of dereferencing it.
			return ReferenceEquals(x, y) || (x is not null && y is not null && x.value == y.value); 
		}

		// Not-Equal operator
		public static bool operator !=(IsBool x, IsBool y) 
		{ 
			return !(x == y); 
		}

		public static IsBool operator !(IsBool x) 
		{ 
			// Negating the value swaps true and false, while not-set stays 0.
			return new IsBool(-x.value); 
		}

		public static IsBool operator &(IsBool x, IsBool y) 
		{ 
			// Taking the minimum gives three-valued AND: IsFalse (-1) wins over everything, and
			// IsTrue & IsNotSet gives 0.
			return new IsBool(x.value < y.value ? x.value : y.value); 
		}

		public static IsBool operator |(IsBool x, IsBool y) 
		{ 
			// The maximum gives OR: IsTrue (1) wins, and IsFalse | IsNotSet gives 0.
			return new IsBool(x.value > y.value ? x.value : y.value); 
		}

		/// <summary>
		/// Together with operator false this enables &amp;&amp; and ||. A not-set operand is
		/// neither true nor false, so both operators go on to evaluate the right side.
		/// </summary>
		public static bool operator true(IsBool x) 
		{ 
			return x.value > 0; 
		}

		public static bool operator false(IsBool x) 
		{ 
			return x.value < 0; 
		}

		public static implicit operator string(IsBool x) 
		{ 
			return x.value > 0 ? "Yes" : x.value < 0 ? "No" : "Not Specified"; 
		}
		#endregion

		#region Overrides
		public override bool Equals(object o) 
		{ 
			try 
			{ 
				// A non-IsBool argument makes the cast throw, which is caught and reported as
				// false. A null argument casts to null, and == then returns false.
				return this == ((IsBool)o); 
			} 
			catch 
			{ 
				return false; 
			} 
		}

		public override int GetHashCode() 
		{ 
			// The hash is the stored value, which stays consistent with == comparing values.
			return value; 
		}

		public override string ToString() 
		{ 
			switch(value) 
			{ 
				case -1: return "No"; 
				case  0: return "Not Specified"; 
				case  1: return "Yes"; 
				// The constructor accepts any int, but only -1, 0 and 1 format here. Other values
				// throw, while the string conversion above classifies them by sign.
				default: throw new System.Exception("Bad Value");
			} 
		}
		#endregion

		#region Static Methods
		public static IsBool ConvertToIsBool(string val) 
		{ 
			// The comparisons ignore case, so "TRUE" gives IsTrue. Any other text, including null,
			// gives IsNotSet.
			return (string.Compare(val, "true", true) == 0 || string.Compare(val, "True", true) == 0) ?
				IsBool.IsTrue : ((string.Compare(val, "false", true) == 0 || string.Compare(val, "False", true) == 0) ? 
					IsBool.IsFalse :
					IsBool.IsNotSet);
		}
		#endregion
	}
	#endregion

	#region IsCrypt
	// Cryptography methods
	public class IsCrypt
	{
		private const string ClassName = "IsCrypt";

		// Parameterless contructor
		public IsCrypt() {}

		// Encrypt()
		public static byte[] Encrypt(byte[] clearData,
                                     byte[] Key,
									 byte[] IV)
		{
			MemoryStream ms = new MemoryStream();
            using SymmetricAlgorithm alg = Aes.Create();

			// Key and IV must have lengths valid for AES (16, 24 or 32 byte key, 16 byte IV), or
			// these setters throw.
			alg.Key = Key;
			alg.IV = IV;
			using CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);

            cs.Write(clearData, 0, clearData.Length);
			// Closing flushes the final padded block. With default PKCS7 padding, 20 input bytes
			// become 32 and 16 bytes also become 32.
			cs.Close();

			return ms.ToArray();
		}

		// Decrypt()
		public static byte[] Decrypt(byte[] cipherData,
                                     byte[] Key,
									 byte[] IV)
		{
			byte[] decryptedBytes = null;

			try 
			{
				MemoryStream ms = new MemoryStream();
                SymmetricAlgorithm alg = Aes.Create();

                alg.Key = Key;
				alg.IV = IV;
				CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

				cs.Write(cipherData, 0, cipherData.Length);
				// Close processes the last block and strips padding, so a wrong key or altered
				// data typically throws here and is logged below.
				cs.Close();

				decryptedBytes = ms.ToArray();
			}
			catch (Exception e)
			{
				if(IsApp.m_evtLog != null)
					IsApp.m_evtLog.WriteException(e, 10, "Error Decrypting");
				// The exception is always rethrown after logging, so callers never receive the
				// null initial value.
				throw e;
			}
			return decryptedBytes;
		}

		// SecureStringToString()
		public static string SecureStringToString(System.Security.SecureString ss)
		{
			string sRet = string.Empty;
			IntPtr bstr = IntPtr.Zero;

			try
			{
				// The secret is copied into an unmanaged BSTR, which the finally block zeroes and
				// frees. Any failure yields an empty string.
				bstr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(ss);
				sRet = System.Runtime.InteropServices.Marshal.PtrToStringAuto(bstr);
			}
			catch 
			{
				sRet = "";
			}
			finally
			{
				if(bstr != IntPtr.Zero)
					System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(bstr);
			}
			return sRet;
		}

		// StringToSecureString()
		public static System.Security.SecureString StringToSecureString(string s)
		{
			// A null argument throws, and the result stays writable, unlike the LicenseUtils
			// version.
			char[] characters = s.ToCharArray();
			System.Security.SecureString result = new System.Security.SecureString();

			foreach(char character in characters)
				result.AppendChar(character);

			return result;
		} 
	}
	#endregion

	#region IsDate
	// IsDate - DateTime and globalization
	public class IsDate
	{
		#region Fields and Constructor
		private static System.DateTime minSqlValue = new System.DateTime(1753,1,1); // MinSqlValue
		private static System.DateTime minComValue = new System.DateTime(1899,12,30); // MinOleValue
		private static System.DateTime minAspValue = new System.DateTime(1901,1,1); // MinAspValue
		#endregion

		#region Static Methods
		public static System.DateTime UtcToLocal(System.DateTime dt)
		{
			string	    fmt = "yyyy-MM-dd HH:mm:ss";
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");

			// The clock value is formatted to whole seconds and reparsed as UTC, so dt's Kind is
			// ignored, fractional seconds are dropped and a local time is returned.
			return System.DateTime.ParseExact(dt.ToString(fmt, culture), 
				fmt, culture.DateTimeFormat, 
				System.Globalization.DateTimeStyles.AssumeUniversal);
			
		}

		public static System.DateTime LocalToUtc(string localDate)
		{
			string	    fmt = "yyyy-MM-dd HH:mm:ss";
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");

			// The text must match the format exactly, or ParseExact throws. It is read as local
			// time and converted to UTC.
			return System.DateTime.ParseExact(localDate, 
				fmt, culture.DateTimeFormat, 
				System.Globalization.DateTimeStyles.AssumeLocal | System.Globalization.DateTimeStyles.AdjustToUniversal);
			
		}

		public static System.DateTime DatePartOnly(System.DateTime dt)
		{
			return new System.DateTime(dt.Year, dt.Month, dt.Day);
		}

		public static double CompareDays(System.DateTime dt1, System.DateTime dt2)
		{
			System.DateTime x = IsDate.DatePartOnly(dt1);

			// Both sides are at midnight, so Days is exact: positive when dt2 falls on a later
			// calendar day, negative when earlier.
			System.TimeSpan ts = IsDate.DatePartOnly(dt2) - x;  

			return (double)ts.Days;
		}

		public static System.DateTime AddDays(System.DateTime dt, int days, int timezoneOffset)
		{
			System.DateTime ret;
			// Shifting by timezoneOffset hours picks the calendar day. The result is that day's
			// 23:59:59 marked as UTC, then moved by days.
			System.DateTime d = dt.AddHours(timezoneOffset);

            ret = new System.DateTime(d.Year, d.Month, d.Day, 23, 59, 59, System.DateTimeKind.Utc);
			ret = ret.AddDays(days);
			
			return ret;
		}

		public static System.DateTime ParseDate(string dtString, string dateFormat)
		{
			System.DateTime ret = MinSqlValue;
			
			try 
			{
				System.Globalization.DateTimeFormatInfo dtfi = new System.Globalization.DateTimeFormatInfo();

				dtfi.DateSeparator = dateFormat;
			
				// The parse uses the invariant culture with dateFormat as the exact pattern. Any
				// failure leaves MinSqlValue as the result.
				ret = System.DateTime.ParseExact(dtString, dateFormat, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat);
			}
			catch 
			{
			}
			return ret;
		}

		public static string GetFormattedDate(DateTime dt, string dateFormat, bool convertToUtc)
		{
			string ret = string.Empty;

			try 
			{
				if(dt == System.DateTime.MinValue)
					dt = MinSqlValue;
	
				System.Globalization.DateTimeFormatInfo dtfi = new System.Globalization.DateTimeFormatInfo();
						
				dtfi.DateSeparator = dateFormat;

				if(convertToUtc) 
					dt = dt.ToUniversalTime();

				// "d" uses the invariant short pattern MM/dd/yyyy with each "/" replaced by
				// DateSeparator. Here dateFormat is a separator: "." gives MM.dd.yyyy. Failures
				// return an empty string.
				ret = dt.ToString("d", dtfi);
			}
			catch 
			{
			}
			return ret;
		}

		public static DateTime MinSqlValue
		{
			get { return minSqlValue; }
		}

		public static DateTime MinCOMValue
		{
			get { return minComValue; }
		}

		public static DateTime MinAspValue
		{
			get { return minAspValue; }
		}
        #endregion
    }
	#endregion

	#region LicenseUtils
	// License utilities
	public class LicenseUtils
	{
		public static string FormatLicenseKey(string strKey, int licenseKeyFormatGroupSize, int licenseKeyFormatMaxGroupSize)
		{
			string sRet   = string.Empty;
			string key    = string.Empty;
			int idx       = -1;
			int remainder = -1;
			int sepPos    = -1;
			int i;

			try
			{
				// Keys that already contain a dash are returned unchanged, and a group size of 0
				// also leaves the key as it is.
				if(strKey.Contains("-"))
				{
					sRet = strKey;
				}
				else
				{
					if(licenseKeyFormatGroupSize == 0)
					{
						strKey = strKey.Replace("-", "");
						sRet = strKey;
					}
					else
					{
						idx     = strKey.Length;
						remainder = idx % licenseKeyFormatGroupSize;

						// A maximum group size above the group size makes the final group absorb
						// one extra group. For length 10, group 4 and max 8, sepPos is 4 and the
						// result is ABCD-EFGHIJ. Otherwise sepPos is 8, giving ABCD-EFGH-IJ.
						if(licenseKeyFormatMaxGroupSize > licenseKeyFormatGroupSize)
							sepPos = idx - licenseKeyFormatGroupSize - remainder;
						else
							sepPos = idx - remainder; 

						for(i = 0; i < idx; i += licenseKeyFormatGroupSize)
						{
							if(i >= sepPos)
							{
								key = strKey.Substring(i);
								// The tail takes the rest of the key, and this extra step pushes i
								// past the end so the loop stops.
								i += licenseKeyFormatGroupSize;
							}
							else
							{
								key = strKey.Substring(i, licenseKeyFormatGroupSize);
								key = key + "-";
							}
							sRet += key;
						}

						// Removes the dash left when the length divides evenly: with length 8 and
						// group 4, the loop produces ABCD-EFGH-.
						sRet = sRet.TrimEnd('-');
					}
				}
			}
			catch 
			{
			}
			return sRet;
		}

		// StringToSecureString()
		public static System.Security.SecureString StringToSecureString(string s)
		{
			char[] characters = s.ToCharArray();
			System.Security.SecureString result = new System.Security.SecureString();

			foreach(char character in characters)
				result.AppendChar(character);

			result.MakeReadOnly();

			return result;
		}

		public static string SecureStringToString(System.Security.SecureString value)
		{
			IntPtr valuePtr = IntPtr.Zero;
			try
			{
				// Unlike the IsCrypt version, exceptions here propagate to the caller, and the
				// unmanaged copy is zeroed in finally.
				valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
				return Marshal.PtrToStringUni(valuePtr);
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
			}
		}

		public static string InsertIndexBeforeExtension(string filePath, int index)
		{
			// Claculate
			var prefix = Path.GetDirectoryName(filePath);
			var extension = Path.GetExtension(filePath);
			var filePathWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
			var indexStr = string.Format("-{0}", index);
			// For "dir/report.txt" with index 3, this yields "report-3.txt", which is then joined
			// back to "dir". A bare file name has an empty directory, so only the new name is
			// returned.
			var indexedFileName = $"{filePathWithoutExtension}{indexStr}{extension}";

			var indexedFilePath = Path.Combine(prefix, indexedFileName);
			
			// output
			return indexedFilePath;
		}
	}
	#endregion
}
