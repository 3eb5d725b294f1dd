using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;

namespace QlmLicenseLib
{
	public class QlmMisc
	{
		/// <summary>
		/// Gives the NETWORK SERVICE account access to the common application data folder used for licensing.
		/// NETWORK SERVICE needs at least Read permissions on the QLM RSA Crypto Provider
		/// key files (private and public).  NETWORK SERVICE is the windows account that runs Asp.NET core within IIS
		/// To change the permission for the NETWORK SERVICE account:
		/// Windows 7:
		/// Under security permissions of the file, remove "Everyone" and add "NETWORK SERVICE" with READ permissions
		/// Windows 8:
		/// Under Advanced security permissions, remove "NETWORK SERVICE" and add a principal for "Network Service" with list directory and read permissions
		/// </summary>
		[SupportedOSPlatform("windows")]
		public static void FixRSAPermissions()
		{
			string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			appDataFolder = Path.Combine(appDataFolder, "Quick Licence Manager");
			bool flag = Directory.Exists(appDataFolder);
			if (flag)
			{
				System.IO.DirectoryInfo dInfo = new System.IO.DirectoryInfo(appDataFolder);
				System.Security.AccessControl.FileSystemRights fileSystemRights = System.Security.AccessControl.FileSystemRights.ListDirectory | System.Security.AccessControl.FileSystemRights.CreateFiles | System.Security.AccessControl.FileSystemRights.AppendData | System.Security.AccessControl.FileSystemRights.ReadExtendedAttributes | System.Security.AccessControl.FileSystemRights.WriteExtendedAttributes | System.Security.AccessControl.FileSystemRights.ReadAttributes | System.Security.AccessControl.FileSystemRights.WriteAttributes | System.Security.AccessControl.FileSystemRights.ReadPermissions;
				var errorMessage = string.Empty;
				bool flag3 = !AddDirectorySecurity(dInfo,  QlmResources.STR_NetworkService, fileSystemRights,  System.Security.AccessControl.InheritanceFlags.None,  System.Security.AccessControl.PropagationFlags.None,  System.Security.AccessControl.AccessControlType.Allow,  ref errorMessage);
				if (flag3)
				{
					Console.WriteLine(errorMessage);
				}
				else
				{
					Console.WriteLine(StringTable.Lookup(488643));
				}
			}
			else
			{
				Console.WriteLine(string.Format(StringTable.Lookup(488667), appDataFolder));
			}
		}
		/// <summary>
		/// This function checks that the licensing folder has an access rule for NETWORK SERVICE
		/// Refer to FixRSAPermissions for additional information
		/// </summary>
		/// <returns>True if the permissions are correct</returns>
		[SupportedOSPlatform("windows")]
		public static bool AreRSAPermissionsOk()
		{
			bool result = false;
			string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			appDataFolder = Path.Combine(appDataFolder, "Quick Licence Manager");
			bool flag = Directory.Exists(appDataFolder);
			if (flag)
			{
				System.IO.DirectoryInfo dInfo = new System.IO.DirectoryInfo(appDataFolder);
				var errorMessage = string.Empty;
				result =  CheckDirectorySecurity(dInfo,  QlmResources.STR_NetworkService, ref errorMessage);
			}
			else
			{
				Console.WriteLine(string.Format(StringTable.Lookup(489277), appDataFolder));
			}
			return result;
		}

		/// <summary>
		/// Calculates the MD5 hash for the supplied string.  This is designed for use with MD5 Password hashing or any other use where a MD5 hash
		/// for a short string value is required.  This is normally used for Password MD5 hashing, MD5 license keys, or other uses where a MD5 hash is required
		/// </summary>
		/// <param name="input">The input string</param>
		/// <returns>A hashed string which is 32 bytes long for this input string</returns>
		public static string CalculateMd5Hash(string input)
		{
			// step 1, calculate MD5 hash from input
			MD5 md5 = MD5.Create();
			byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
			byte[] hash = md5.ComputeHash(inputBytes);

			// step 2, convert byte array to hex string
			StringBuilder sb = new();
			for (int i = 0; i < hash.Length; i++)
			{
				sb.Append(hash[i].ToString("x2"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Gets the passed in node string attribute and if not found returns the default
		/// </summary>
		/// <param name="xmlNode">The xml node to use</param>
		/// <param name="strAttribute">The attribute to look for</param>
		/// <param name="strDefault">The default value to return</param>
		/// <returns></returns>
		public static string GetStringAttribute(System.Xml.XmlNode xmlNode, string strAttribute, string strDefault)
		{
			string strValue = strDefault;
			try 
			{
				if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
				{
					strValue = xmlNode.Attributes[strAttribute].Value;
				}
			}
			catch
			{
			}
			return strValue;
		}

		/// <summary>
		/// Gets a list of countries that exist as a system region.  All countries, with duplicates removed, are returned
		/// together with a set of additional countries in sorted order
		/// </summary>
		/// <returns>A sorted list of countries</returns>
		public static List<string> GetCountries()
		{
			List<string> countries = [];
			try
			{
				System.Globalization.CultureInfo[] cultures = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures);
				foreach (var culture in cultures)
				{
					System.Globalization.RegionInfo region;
					try
					{
						region = new System.Globalization.RegionInfo(culture.Name);
						string regionName = region.EnglishName;
						bool containsRegion =  countries.Contains(regionName);
						if (!containsRegion)
						{
							// if it doesn't contain the region, add it to the list of countries
							countries.Add(regionName);
						}
					}
					catch
					{
					}
				}

				countries.AddRange(extraCountries);
				countries.Sort();

				foreach (string country in countries)
				{
					Console.WriteLine(country);
				}
			}
			catch
			{
			}
			return countries;
		}

		#region File Security

		/// <summary>
		/// Adds an access control rule to the Directory Security for the account and accesses desired
		/// </summary>
		/// <param name="dInfo">The directory to add security to</param>
		/// <param name="account">The account to add, for example "NETWORK SERVICE"</param>
		/// <param name="rights">The access rights which should be added</param>
		/// <param name="inheritanceFlags">Additional inheritance flags</param>
		/// <param name="propagationFlags">Additional propagation flags</param>
		/// <param name="controlType">Whether to allow permissions to be added or denied</param>
		/// <param name="errorMessage">An error message is appended here if not allowed</param>
		/// <returns>True if the permission was added, else false</returns>
		[SupportedOSPlatform("windows")]
		public static bool AddDirectorySecurity(System.IO.DirectoryInfo dInfo, string account, System.Security.AccessControl.FileSystemRights rights, System.Security.AccessControl.InheritanceFlags inheritanceFlags, System.Security.AccessControl.PropagationFlags propagationFlags, System.Security.AccessControl.AccessControlType controlType, ref string errorMessage)
		{
			bool result = false;
			try
			{
				System.Security.AccessControl.DirectorySecurity dSecurity =  dInfo.GetAccessControl();
				dSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(account, rights, inheritanceFlags, propagationFlags, controlType));
				dInfo.SetAccessControl(dSecurity);
				result = true;
			}
			catch (System.Exception ex)
			{
				errorMessage = string.Concat(errorMessage, ex.Message);
			}
			return result;
		}

		/// <summary>
		/// Checks whether the Directory Security holds an access control rule for the account
		/// </summary>
		/// <param name="dInfo">The directory to check for security</param>
		/// <param name="account">The account to check for, for example "NETWORK SERVICE"</param>
		/// <param name="errorMessage">An error message is appended here if not allowed</param>
		/// <returns>True if a rule for the account exists, else false</returns>
		[SupportedOSPlatform("windows")]
		public static bool CheckDirectorySecurity(System.IO.DirectoryInfo dInfo, string account, ref string errorMessage)
		{
			bool result = false;
			try
			{
				System.Security.AccessControl.DirectorySecurity dSecurity =  dInfo.GetAccessControl();
				System.Security.AccessControl.AuthorizationRuleCollection rules =  dSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
				foreach (System.Security.AccessControl.FileSystemAccessRule rule in rules)
				{
					bool flag6 =  string.Compare(rule.IdentityReference.Value, account, true) == 0;
					if (flag6)
					{
						return true;
					}
				}
			}
			catch (System.Exception ex)
			{
				errorMessage = string.Concat(errorMessage, ex.Message);
			}
			return result;
		}

		/// <summary>
		/// Verifies the file has been set with permissions for account, etc, prior to launching it
		/// </summary>
		/// <param name="FileName">The Name of the file to set security for</param>
		/// <param name="Account">The name of the account that will read the log file</param>
		/// <param name="ControlType">Whether the operation is an "allow" or a "deny"</param>
		/// <param name="Rights">The system rights which can be given with the control type operation</param>
		/// <param name="errorMessage">An error message is appended here if not allowed</param>
		/// <returns>True if the security has been added to the file</returns>
		[SupportedOSPlatform("windows")]
		public static bool AddFileSecurity(string FileName, string Account,  System.Security.AccessControl.FileSystemRights Rights,  System.Security.AccessControl.AccessControlType ControlType, ref string errorMessage)
		{
			bool result = false;
			try
			{
				System.IO.FileInfo fInfo = new System.IO.FileInfo(FileName);
				System.Security.AccessControl.FileSecurity fSecurity = fInfo.GetAccessControl();
				fSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(Account, Rights, ControlType));
				fInfo.SetAccessControl(fSecurity);
				result = true;
			}
			catch (System.Exception ex)
			{
				errorMessage = string.Concat(errorMessage, ex.Message);
			}
			return result;
		}
		#endregion File Security

		#region Deactivation Codes
		/// <summary>
		/// Creates a deactivation code for the supplied activation key, computer ID, server ID, and date.
		/// This deactivation code would be generated by the license key issuer and verified by the client who can send the 
		/// Computer ID and the deactivation server id from our QlmLicenseServer.
		/// </summary>
		/// <param name="activationKey">The key part of the licence, technically this could be any string, for example "10001"</param>
		/// <param name="computerID">The computer ID is the clear text part of QLM licensing or a computer node ID and is provided from our software to the end user</param>
		/// <param name="ckey">The 12-digit server ID which is the same as our activation/deactivation C-key or the 8-digit server ID is the deactivation server ID if allowing deactivation from any server</param>
		/// <param name="dt">The date to use which is current date/time</param>
		/// <returns>A deactivation code which is the MD5 hash of the combined values</returns>
		public static string CreateDeactivationCode(string activationKey, string computerID, string ckey, DateTime dt)
		{
			string deactivationCodeHalfDone = string.Empty;
			string deactivationCode = string.Empty;

			// first combine the activation key, computer ID, server ID and date
			// the combined string is then hashed to give the deactivation code
			{
				deactivationCodeHalfDone = string.Format("{0}|{1}|{2}|{3}", activationKey.Replace(StringTable.Lookup(489057), ""), computerID, ckey, dt.ToString(StringTable.Lookup(489071)));
				deactivationCode = CalculateMd5Hash(deactivationCodeHalfDone);
			}

			return deactivationCode;
		}

		/// <summary>
		/// Verifies that the computer is eligible for deactivation
		/// </summary>
		/// <param name="activationKey">The activation key length which technically is any string</param>
		/// <param name="computerID">The clear text computer ID provided by the user (the clear text part of a user's key).  It is NOT the encrypted version of the key</param>
		/// <param name="ckey">The deactivation C-key (assuming deactivation server ID is 8 digits in length) or the deactivation C-key for deactivating this computer</param>
		/// <param name="deactivationCode">The deactivation code from the QlmLicenseServer including the date/time, or the same code verified using the date/time on the client setup computer</param>
		/// <returns>True if computer has been verified to be able to be deactivated, else false</returns>
		public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode)
		{
			bool result = true;
			try
			{
				// first test to see if the deactivation code was generated for the current day
				if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now))
				{
					// alternatively test to see if the deactivation code was generated for the previous day
					if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now.AddDays(-1)))
					{
						// finally test to see if the deactivation code was generated for the next day
						result = VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now.AddDays(1));
					}
				}

			}
			catch
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Verifies that the computer is eligible for deactivation
		/// </summary>
		/// <param name="activationKey">The activation key part of the license</param>
		/// <param name="computerID">The computer ID, which IS the clear text computer ID given in the setup</param>
		/// <param name="ckey">The 12 digit activation/deactivation server ID which is either listed on the software when it is not registered or the ckey which is provided by the user in the registration unlocking page in our F# sample</param>
		/// <param name="deactivationCode">This is the key provided by the software publisher which is totally separate from QLM</param>
		/// <param name="dt">The date from the license key creation</param>
		/// <returns>True if it passed, else false</returns>
		public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode,  DateTime dt)
		{
			bool result = false;
			#region XC0003_CHK

			// create the actual deactivation code, for the supplied date
			string asXC0003_AC = CreateDeactivationCode(activationKey, computerID, ckey, dt);

			// compare to the supplied deactivation code to see if they are equal
			result = string.CompareOrdinal(asXC0003_AC, deactivationCode) == 0;

			#endregion XC0003_CHK

			return result;
		}
		#endregion Deactivation Codes

		private static string[] extraCountries = new string[]
		{
			StringTable.Lookup(489073), StringTable.Lookup(489081), StringTable.Lookup(489026), StringTable.Lookup(489054), StringTable.Lookup(488997),
			StringTable.Lookup(489007), StringTable.Lookup(489010), StringTable.Lookup(489018), StringTable.Lookup(488975), StringTable.Lookup(489190),
			StringTable.Lookup(489185), StringTable.Lookup(489193), StringTable.Lookup(489202), StringTable.Lookup(489209), StringTable.Lookup(489156),
			StringTable.Lookup(489166), StringTable.Lookup(489175), StringTable.Lookup(489169), StringTable.Lookup(489177), StringTable.Lookup(489122),
			StringTable.Lookup(489140), StringTable.Lookup(489149), StringTable.Lookup(489092), StringTable.Lookup(489100), StringTable.Lookup(489108),
			StringTable.Lookup(489113), StringTable.Lookup(485730), StringTable.Lookup(485745), StringTable.Lookup(485702), StringTable.Lookup(485708),
			StringTable.Lookup(485713), StringTable.Lookup(485670), StringTable.Lookup(485678), StringTable.Lookup(485672), StringTable.Lookup(485682),
			StringTable.Lookup(485692), StringTable.Lookup(485643), StringTable.Lookup(485861), StringTable.Lookup(485865), StringTable.Lookup(484089),
			StringTable.Lookup(484035), StringTable.Lookup(484040), StringTable.Lookup(484002), StringTable.Lookup(484023), StringTable.Lookup(484026),
			StringTable.Lookup(483978), StringTable.Lookup(483988), StringTable.Lookup(483995), StringTable.Lookup(484705), StringTable.Lookup(484712),
			StringTable.Lookup(484723), StringTable.Lookup(484732), StringTable.Lookup(484677), StringTable.Lookup(484685), StringTable.Lookup(484688)
		};
	}
}
