using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using QlmUtils;
using System;
using System.Collections.Generic;  
using System.Net;
using System;

namespace IsUtils
{
	/// <summary>
	/// Misc methods
	/// </summary>

	public class IsMisc
	{
		#region Private Fields
		//-----------------------------------------------------------------------
		private const string CS_CLASSNAME	= "IsMisc";
		//-----------------------------------------------------------------------
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor for the class
		/// </summary>
		public		IsMisc()
		{
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Returns a flag indicating if a string contains a valid IP address
		/// </summary>
		/// <param name="strIP">String to test</param>
		/// <returns>true if the string is a valid IP address</returns>
		public static bool			IsIPAddress(string strIP)
		{
		// Parse throws on null or unparsable text, and the empty catch turns both into false. IPv6
		// text is accepted too, and so is a bare number such as "1", which parses as 0.0.0.1.
		bool	blnRet = false;

			try
			{
				// Try to parse the address
				IPAddress.Parse(strIP);

				blnRet = true;
			}
			catch	{}

			return blnRet;
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Compare two file versions 
		/// </summary>
		/// 
		/// <param name="ver1">First fiile version</param>
		/// <param name="ver2">Second file version</param>
		/// <param name="sep">Version separator</param>
		/// 
		public static int			CompareFileVersion(string ver1, string ver2, char sep)
		{
		int		n1 = 0;
		int		n2 = 0;
		int		n3 = 0;
		int		n4 = 0;
		int		nBuild1 = 0;
		int		nbuild2 = 0;
		char[]	sepChar;
		string[]	verInfo1;
		string[]	verInfo2;
		int		nInfo1Ver = 0;
		int		nInfo2Ver = 0;

			// Initialize
			sepChar		= new char[1];
			sepChar[0]	= sep;

			// A missing part counts as 0, so "3" and "3.0" compare equal. A part that is not a
			// number makes Convert.ToInt32 throw FormatException to the caller.
			verInfo1	= ver1.Split(sepChar);
			verInfo2	= ver2.Split(sepChar);

			nInfo1Ver	= verInfo1.GetLength(0);
			nInfo2Ver	= verInfo2.GetLength(0);


			//----------------------------------------------------
			// Read the numbers of the first version
			//----------------------------------------------------
			n1 = Convert.ToInt32(verInfo1[0]);


			//----------------------------------------------------
			// Read the numbers of the second version
			//----------------------------------------------------
			if (nInfo2Ver > 0)
				n2 = Convert.ToInt32(verInfo2[0]);


			//----------------------------------------------------
			// Compare the major version
			//----------------------------------------------------
			if (n1 != n2)
				return (n1-n2);


			//----------------------------------------------------
			// Compare the intermediate version
			//----------------------------------------------------
			if (nInfo1Ver > 1)
				n3 = Convert.ToInt32(verInfo1[1]);

			if (nInfo2Ver > 1)
				n4 = Convert.ToInt32(verInfo2[1]);

			// The sign of the result gives the order. For "3.1" against "3.4" it returns 1 - 4 =
			// -3.
			if (n3 != n4)

				return (n3-n4);


			//----------------------------------------------------
			// Compare the minor version
			//----------------------------------------------------
			if (nInfo1Ver > 4)
				nBuild1 = Convert.ToInt32(verInfo1[4]);

			// The last comparison reads the part at index 4. For "1.2.3.4.5" it compares 5, and
			// the parts at indexes 2 and 3 never affect the result.
			if (nInfo2Ver > 4)
				nbuild2 = Convert.ToInt32(verInfo2[4]);

			return (nBuild1-nbuild2);
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Test if a status represent a valid value
		/// value1 AND value2
		/// If one of them is 0, then FALSE is returned
		/// </summary>
		/// 
		/// <param name="nVal1">First value</param>
		/// <param name="nVal2">2nd value</param>
		/// <returns>TRUE if the value is valid</returns>
		public static bool			IsTrue(int nVal1, int nVal2)
		{
			if (nVal1 == 0 || nVal2 == 0)
				return false;

			// True when the set bits of one value all lie inside the other. For 6 and 2, 6 & 2 =
			// 2, so the result is true. For 4 and 2, 4 & 2 = 0, so the result is false.
			if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
				return true;

			return false;
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Store window position in the registry
		/// </summary>
		/// 
		/// <param name="strKey">Key</param>
		/// <param name="strNamePrefix">NAme prefix</param>
		/// <param name="nLeft">Left position</param>
		/// <param name="nTop">Top position</param>
		/// <param name="nWidth">Width</param>
		/// <param name="nHeight">Height</param>
		public static void			StoreWindowPosition(string strKey, string strNamePrefix, int nLeft, int nTop, int nWidth, int nHeight)
		{
			IsRegistryKey.SetValue(Registry.CurrentUser, strKey, strNamePrefix + "Left", nLeft);
			IsRegistryKey.SetValue(Registry.CurrentUser, strKey, strNamePrefix + "Top", nTop);
			IsRegistryKey.SetValue(Registry.CurrentUser, strKey, strNamePrefix + "Width", nWidth);
			IsRegistryKey.SetValue(Registry.CurrentUser, strKey, strNamePrefix + "Height", nHeight);
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Retreive window position from registry
		/// </summary>
		/// 
		/// <param name="topKey">Top key (root key)</param>
		/// <param name="strKey">Key</param>
		/// <param name="strNamePrefix">NAme prefix</param>
		/// <param name="nLeft">Left position</param>
		/// <param name="nTop">Top position</param>
		/// <param name="nWidth">Width</param>
		/// <param name="nHeight">Height</param>
		public static void			LoadWindowPosition(RegistryKey topKey, string strKey, string strNamePrefix, ref int nLeft, ref int nTop, ref int nWidth, ref int nHeight)
		{
			// The values passed in act as defaults when a name is missing. The names must match
			// the prefix + "Left"/"Top"/"Width"/"Height" used by StoreWindowPosition.
			nLeft = IsRegistryKey.GetIntValue(topKey, strKey, strNamePrefix + "Left", nLeft);
			nTop = IsRegistryKey.GetIntValue(topKey, strKey, strNamePrefix + "Top", nTop);
			nWidth = IsRegistryKey.GetIntValue(topKey, strKey, strNamePrefix + "Width", nWidth);
			nHeight = IsRegistryKey.GetIntValue(topKey, strKey, strNamePrefix + "Height", nHeight);
		}
		//-----------------------------------------------------------------------		
		/// <summary>
		/// Set the process working set
		/// Giving the lower range, the system will page out less frequently because it associates a certain amount of physical per process.All SQL Server process on the same machine should be assigned lower (min) and upper (max) values:
		/// Upper value = Amount of physical memory to assign to that application (such as MS SQL Server) by outside processing.Lower value = Amount of physical memory to assign to that application (such as MS SQL Server) by IIS 
		/// After setting the working set pages will be taken out of the process working set and placed on the standby lists, where they will be reconfigured depending on the needs of other processes in the system.
		/// It is certainly the fact that with the release of Microsoft Windows NT 4.0, memory management became more aggressive in trying to balance memory between file cache and process working sets. 
		/// </summary>
		/// 
		/// <param name="lnMinSize">Min size (set to 0 to leave system default)</param>
		/// <param name="lnMaxSize">Max size (set to 0 to leave system default)</param>
		/// 
		public static void			SetWorkingSet(int lnMinSize, int lnMaxSize)
		{
			try
			{
			Process	procApp = Process.GetCurrentProcess();

				// Set Working set
				if (lnMinSize > 0)
				{
					// Sizes are in bytes, and 0 or a negative value leaves the current setting
					// unchanged. The minimum is set before the maximum.
					IsApp.WriteInformation("Current working set: " + procApp.WorkingSet, 5, "");
					procApp.MinWorkingSet = (IntPtr)lnMinSize;
				}
				
				if (lnMaxSize > 0)
					procApp.MaxWorkingSet = (IntPtr)lnMaxSize;
				
				IsApp.WriteInformation("Setting working set: " + procApp.WorkingSet, 5, "");
			}
			catch (System.PlatformNotSupportedException ex1)
			{
				IsApp.WriteException(ex1, 3, "");
			}
			catch (System.NotSupportedException ex2)
			{
				IsApp.WriteException(ex2, 4, "");
			}
			catch (System.InvalidOperationException ex3)
			{
				IsApp.WriteException(ex3, 1, "");
			}
			catch (Exception ex0)
			{
				IsApp.WriteException(ex0, 1, "");
			}
		}

		//-----------------------------------------------------------------------
		/// <summary>
		/// Hide the password from a connection string
		/// </summary>
		/// <param name="connectionString">Connection string</param>
		/// <returns>Connection string with the password masked</returns>
		public static string HideConnectionStringPassword(string connectionString)
		{
		string strToken;
		int nPos;
		int nStart;
		int nLength;


			strToken	= "Pwd=";

			// The match is case-sensitive and finds only the first "Pwd=", so "pwd=" or
			// "Password=" is left as it is.
			nPos = connectionString.IndexOf(strToken);

			if (nPos == -1)
				return connectionString;


			// The password ends at the first ';' after the token, so a password that contains ';'
			// is only partly masked.
			int	nIndex = connectionString.IndexOf(';', nPos);
			if (nIndex == -1)
			{
				// Pwd is the last token
				nStart = nPos + strToken.Length;
				nLength = connectionString.Length - nStart;
			}
			else
			{
				// Pwd is followed by other tokens
				nStart	= nPos + strToken.Length;
				nLength	= nIndex - nStart;
			}

			
			// Build the new connection string
			StringBuilder	sb = new StringBuilder(connectionString);


			// Each character becomes 'x' and the length stays the same. "Server=a;Pwd=abc;"
			// becomes "Server=a;Pwd=xxx;".
			for (int nChar = nStart; nChar < nStart + nLength; nChar += 1)
			{
				sb.Replace(sb[nChar], 'x', nChar, 1);
			}

			return sb.ToString();
		}

		#region Recursive Directory Deletion
		//-----------------------------------------------------------------------
		/// <summary> 
		/// Delete a directory, recursively with subdirectories
		/// </summary>
		/// 
		/// <param name="baseDir">Dir to delete</param>
		/// 
		public static void RecursiveDelete(DirectoryInfo baseDir)
		{
			try
			{
				if (baseDir.Exists == false)
					return;

				// Subdirectories go first so that baseDir is empty by the time Delete is called on
				// it.
				foreach (DirectoryInfo dir in baseDir.EnumerateDirectories() )
				{
					RecursiveDelete(dir);
				}

				FileInfo[] files = baseDir.GetFiles();

				foreach (FileInfo file in files)
				{
					try
					{
						// The read-only flag is cleared first because deleting a read-only file
						// fails.
						file.IsReadOnly = false;
						file.Delete();
					}
					catch {}
				}

				// This throws if any file could not be deleted. The outer catch swallows it, so
				// the method never throws and may leave the folder in place.
				baseDir.Delete();
			}
			catch {}
		}

		#endregion
		//-----------------------------------------------------------------------

		public static string CalculateMd5Hash(string input)
		{
			// step 1, calculate MD5 hash from input
			using MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			// A null input throws here. The hash covers the UTF-8 bytes, not UTF-16.
			byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
			byte[] hash = md5.ComputeHash(inputBytes);

			// step 2, convert byte array to hex string
			StringBuilder sb = new StringBuilder();

			foreach (byte b in hash)
			{
				// Two lowercase hex digits per byte, so the result is always 32 characters long.
				sb.Append(b.ToString("X2").ToLower());
			}

			return sb.ToString();
		}

		//-----------------------------------------------------------------------
		/// <summary>
		/// Test if an antivirus product is installed.
		/// </summary>
		/// 
		/// <param name="filters">Keywords the product name must contain</param>
		/// <returns>true if a matching product was found</returns>
		public static bool IsAntivirusInstalled(List<string> filters)
		{
			var apps = DetectAntivirusApps(filters);

			// Query failures are swallowed by DetectAntivirusApps, so a failed query also gives
			// false.
			return apps.Count > 0;
		}

		//-----------------------------------------------------------------------
		//
		// Detect antivirus apps installed on the machine
		//

		/// <summary>
		/// Sample method to retrieve all installed antivirus products.
		/// </summary>
		public static List<string> DetectAntivirusApps(List<string> filters)
		{
		List<string> listApps = new List<string>();
		string	strQuery;

			// Initialize
			strQuery = @"\\" + Environment.MachineName + @"\root\SecurityCenter";

			// The three queries run in order. A failure in one, such as a missing class or a bad
			// productState, skips the rest of that query only, and the others still run.
			try
			{
				//create object searcher
				using (ManagementObjectSearcher searcher =
						new ManagementObjectSearcher(strQuery, "SELECT * FROM AntivirusProduct"))
				using (ManagementObjectCollection results = searcher.Get())
				foreach (ManagementObject queryObj in results)
				{
					using (queryObj)
						ReadAppInfo(listApps, "Antivirus Product", queryObj, filters);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			try
			{
				//create object searcher
				using (ManagementObjectSearcher searcher =
						new ManagementObjectSearcher(strQuery, "SELECT * FROM AntiSpywareProduct"))
				using (ManagementObjectCollection results = searcher.Get())
				foreach (ManagementObject queryObj in results)
				{
					using (queryObj)
						ReadAppInfo(listApps, "Anti Spyware Product", queryObj, filters);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			try
			{
				//create object searcher
				using (ManagementObjectSearcher searcher =
						new ManagementObjectSearcher(strQuery, "SELECT * FROM FirewallProduct"))
				using (ManagementObjectCollection results = searcher.Get())
				foreach (ManagementObject queryObj in results)
				{
					using (queryObj)
						ReadAppInfo(listApps, "Firewall Product", queryObj, filters);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}

			return listApps;
		}

		//-----------------------------------------------------------------------
		//
		// Read app info line
		//
		private static void ReadAppInfo(List<string> apps,
											string title,
											ManagementObject queryObj,
											List<string> filters)
		{
		string strAppInfo;
		object	res;
		string	strName	= string.Empty;

			res = queryObj["displayName"];

			// A missing displayName is treated as an empty name.
			if (res != null)
				strName = (string)res;

			bool IsInclude = true;

			// With null or empty filters every product is listed. Otherwise a case-insensitive
			// substring match on any keyword includes the product.
			if (filters != null && filters.Count > 0)
			{
				IsInclude = false;

				foreach (string strKeyWord in filters)
				{
					if (strName.ToLower().Contains(strKeyWord.ToLower()))
					{
						IsInclude = true;

						break;
					}
				}
			}

			if (IsInclude == false)
				return;


			// Unboxing to uint throws if productState is missing or of another type. The exception
			// is handled by the caller's catch.
			string		s3	= HexToString((uint)queryObj["productState"]) ;

			strAppInfo = string.Format("{0}: {1}, {2}", title, strName, s3);

			apps.Add(strAppInfo);
		}

		//-----------------------------------------------------------------------
		//
		// Convert the product state to a readable string
		//
		static string HexToString(uint productState)
		{
		string	err = string.Empty;
		#region Hex  String
		uint	toHex;
		string	modNumber = string.Empty;

			toHex = productState;

			// Values of 16 or less, and values not listed here, leave Status and Definition empty.
			// The raw value is always shown as State.
			if (toHex > 16)
			{
				if (toHex == 262144)
				{
					modNumber = "Off";
					err = "Up to date";
				}
				else if (toHex == 266240)
				{
					modNumber = "On";
					err = "Up to date";
				}
				else if (toHex == 393216)
				{
					modNumber = "Off";
					err = "Up to date";
				}
				else if (toHex == 266256)
				{
					modNumber = "On";
					err = "Out of date";
				}
				else if (toHex == 393232)
				{
					modNumber = "Off";
					err = "Out of date";
				}
				else if (toHex == 393488)
				{
					modNumber = "Off";
					err = "Out of date";
				}
				else if (toHex == 397312)
				{
					modNumber = "On";
					err = "Up to date";
				}
				else if (toHex == 397328)
				{
					modNumber = "On";
					err = "Out of date";
				}
				else if (toHex == 397584)
				{
					modNumber = "On";
					err = "Out of date";
				}
			}
			#endregion

			return string.Format("[Status: {0}, Definition:{1}, State: {2}]", modNumber, err, productState);
		}
		#endregion
	}
}
