/*
 * Holds static helpers for a licensing library: it grants and checks Windows ACL entries on the
 * machine key store folder, reads XML attributes with a default, builds a sorted country list from
 * .NET culture data plus extra resource strings, and creates and checks day-bound MD5 deactivation
 * codes. The ACL helpers report failure through a bool and append exception text to a ref string
 * instead of throwing. Deactivation checking recomputes the code for nearby dates and compares it
 * with the supplied one.
 */
using QlmLicenseLib;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.ServiceModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections;
using System.Threading;
using System.Globalization;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Net.Security;
using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using QRCoder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace QlmLicenseLib
{
	public class QlmMisc
	{
		[System.Runtime.Versioning.SupportedOSPlatform("windows")]
		public static void FixRSAPermissions()
		{
			// The folder sits under the all-users application data path; if it is missing, nothing
			// changes and only a log line is written.
			string name = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Microsoft\\Crypto\\RSA\\MachineKeys";
			if (Directory.Exists(name))
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(name);
				// The mask holds no ReadData or Delete right, and InheritanceFlags.None below
				// means the rule covers the folder itself, not the key files inside it.
				FileSystemRights rights = FileSystemRights.CreateFiles | FileSystemRights.ListDirectory | FileSystemRights.AppendData | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.ReadExtendedAttributes | FileSystemRights.ReadPermissions | FileSystemRights.WriteExtendedAttributes;
				string errorMessage = string.Empty;
				// Because errorMessage starts empty, the log line holds only the exception text
				// from AddDirectorySecurity.
				if (!AddDirectorySecurity(directoryInfo, "Everyone", rights, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow, ref errorMessage))
				{
					Logger.Log(errorMessage);
				}
				else
				{
					Logger.Log("MachineKeys are OK");
				}
			}
			else
			{
				Logger.Log("Cannot find " + name);
			}
		}

		[System.Runtime.Versioning.SupportedOSPlatform("windows")]
		public static bool AreRSAPermissionsOk()
		{
			string path = string.Empty;
			bool result = false;
			path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			path += "\\Microsoft\\Crypto\\RSA\\MachineKeys";
			if (Directory.Exists(path))
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(path);
				string errorMessage = string.Empty;
				// Returns true if any rule names Everyone, whatever its rights or allow/deny type,
				// so a rule narrower than the one added by FixRSAPermissions still counts.
				result = CheckDirectorySecurity(directoryInfo, "Everyone", ref errorMessage);
			}
			else
			{
				Logger.Log("Cannot find " + path);
			}
			return result;
		}

		/// <summary>
		/// Returns strDefault when the node is null, the attribute is absent, or any exception
		/// occurs; an attribute that is present but empty yields an empty string, not the default.
		/// </summary>
		public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
		{
			string result = strDefault;
			try
			{
				if (xmlNode != null && xmlNode.Attributes[strAttribute] != null)
				{
					result = xmlNode.Attributes[strAttribute].Value;
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Walks every specific culture and keeps each distinct RegionInfo.DisplayName, which
		/// depends on the current UI culture. If an exception escapes, the entries gathered so far
		/// are returned.
		/// </summary>
		public static List<string> GetCountries()
		{
			int num = 0;
			List<string> countries = new List<string>();
			try
			{
				CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
				while (true)
				{
					if (num < cultures.Length)
					{
						CultureInfo cultureInfo = cultures[num];
						try
						{
							// Cultures whose name cannot build a RegionInfo throw and are skipped
							// by the empty catch.
							RegionInfo regionInfo = new RegionInfo(cultureInfo.Name);
							if (!countries.Contains(regionInfo.DisplayName))
							{
								countries.Add(regionInfo.DisplayName);
							}
						}
						catch
						{
						}
						num++;
						continue;
					}
					// The extra names are appended without the Contains check. The whole list is
					// then sorted with the default comparer and each entry is logged.
					countries.AddRange(additionalCountries);
					countries.Sort();
					foreach (string item in countries)
					{
						Logger.Log(item);
					}
					break;
				}
			}
			catch
			{
			}
			return countries;
		}

		[System.Runtime.Versioning.SupportedOSPlatform("windows")]
		public static bool AddDirectorySecurity(DirectoryInfo dInfo, string account, FileSystemRights rights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType controlType, ref string errorMessage)
		{
			bool result = false;
			try
			{
				// The ACL is read, extended and written back; the added rule only reaches the
				// folder when SetAccessControl succeeds.
				DirectorySecurity directorySecurity = dInfo.GetAccessControl();
				directorySecurity.AddAccessRule(new FileSystemAccessRule(account, rights, inheritanceFlags, propagationFlags, controlType));
				dInfo.SetAccessControl(directorySecurity);
				result = true;
			}
			catch (Exception ex)
			{
				// Appends rather than replaces, so a caller can collect messages from several
				// calls in one string.
				errorMessage = errorMessage + ex.Message;
			}
			return result;
		}

		[System.Runtime.Versioning.SupportedOSPlatform("windows")]
		public static bool CheckDirectorySecurity(DirectoryInfo dInfo, string account, ref string errorMessage)
		{
			bool result = false;
			try
			{
				// Identities are translated to NTAccount names so they can be matched against a
				// plain account name.
				DirectorySecurity directorySecurity = new DirectorySecurity(dInfo.FullName, AccessControlSections.All);
				directorySecurity.GetAccessRules(includeExplicit: true, includeInherited: true, typeof(NTAccount));
				IEnumerator enumerator = directorySecurity.GetAccessRules(includeExplicit: true, includeInherited: true, typeof(NTAccount)).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						// Comparison ignores case; the first match returns true at once, and the
						// finally block still disposes the enumerator.
						if (string.Compare(((FileSystemAccessRule)enumerator.Current).IdentityReference.ToString(), account, true) == 0)
						{
							return true;
						}
					}
				}
				finally
				{
					if (enumerator is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, such as access denied or a missing folder, leaves the result false
				// and appends the message.
				errorMessage = errorMessage + ex.Message;
			}
			return result;
		}

		[System.Runtime.Versioning.SupportedOSPlatform("windows")]
		public static bool AddFileSecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType, ref string errorMessage)
		{
			bool result = false;
			try
			{
				FileInfo fileInfo = new FileInfo(FileName);
				FileSecurity fileSecurity = fileInfo.GetAccessControl();
				// This overload sets no inheritance or propagation flags, so the rule applies to
				// the file alone.
				fileSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
				fileInfo.SetAccessControl(fileSecurity);
				result = true;
			}
			catch (Exception ex)
			{
				errorMessage = errorMessage + ex.Message;
			}
			return result;
		}

		public static string CreateDeactivationCode(string activationKey, string computerID, string ckey, DateTime dt)
		{
			// The hashed text is "MD5:" followed by the activation key with one resource string
			// removed, the computer ID, ckey and the date in the current culture's short pattern.
			// Only the calendar day matters, and a null activation key throws.
			return CalculateMd5Hash($"MD5:{activationKey.Replace(StringTable.GetResourceString(421838), "")}{computerID}{ckey}{dt.ToString("d")}");
		}

		/// <summary>
		/// Accepts a code built for today, yesterday or tomorrow, checked in that order. A code
		/// therefore still passes when the two sides are up to a day apart, and any exception gives
		/// false.
		/// </summary>
		public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode)
		{
			bool result = true;
			try
			{
				result =VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now);
				if (!result)
				{
					result = VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now.AddDays(-1.0));
					if (!result)
					{
						result = VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, DateTime.Now.AddDays(1.0));
					}
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}

		public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode, DateTime dt)
		{
			// A null code is rejected before hashing, since GetBytes would throw on it.
			if (deactivationCode == null)
			{
				return false;
			}
			byte[] expected = Encoding.UTF8.GetBytes(CreateDeactivationCode(activationKey, computerID, ckey, dt));
			byte[] actual = Encoding.UTF8.GetBytes(deactivationCode);
			// FixedTimeEquals returns false at once for different lengths. For equal lengths its
			// time does not depend on where the bytes differ, so the 32-character hash must match
			// exactly, including lowercase.
			return CryptographicOperations.FixedTimeEquals(expected, actual);
		}

		public static string CalculateMd5Hash(string input)
		{
			using MD5 mD = new MD5CryptoServiceProvider();
			// ASCII encoding turns each non-ASCII character into '?', so inputs that differ only
			// in such characters hash the same.
			byte[] bytes = Encoding.ASCII.GetBytes(input);
			bytes = mD.ComputeHash(bytes);
			StringBuilder stringBuilder = new StringBuilder();
			byte[] array = bytes;
			foreach (byte b in array)
			{
				// Each of the 16 digest bytes becomes two lowercase hex digits, for example 0x0A
				// gives "0a", so the result is always 32 characters.
				stringBuilder.Append(b.ToString("x2").ToLower());
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Set once when the type initializes; GetCountries adds these resource strings to the
		/// culture-derived names before sorting.
		/// </summary>
		private static string[] additionalCountries = new string[]
		{
			StringTable.GetResourceString(421809),
			StringTable.GetResourceString(421777),
			StringTable.GetResourceString(421768),
			StringTable.GetResourceString(421492),
			StringTable.GetResourceString(421483),
			StringTable.GetResourceString(421455),
			StringTable.GetResourceString(421424),
			StringTable.GetResourceString(421416),
			StringTable.GetResourceString(421405),
			StringTable.GetResourceString(421620),
			StringTable.GetResourceString(421615),
			StringTable.GetResourceString(421607),
			StringTable.GetResourceString(421600),
			StringTable.GetResourceString(421591),
			StringTable.GetResourceString(421586),
			StringTable.GetResourceString(421580),
			StringTable.GetResourceString(421573),
			StringTable.GetResourceString(421567),
			StringTable.GetResourceString(421540),
			StringTable.GetResourceString(421533),
			StringTable.GetResourceString(421519),
			StringTable.GetResourceString(421512),
			StringTable.GetResourceString(421247),
			StringTable.GetResourceString(421239),
			StringTable.GetResourceString(421231),
			StringTable.GetResourceString(421220),
			StringTable.GetResourceString(421213),
			StringTable.GetResourceString(421196),
			StringTable.GetResourceString(421185),
			StringTable.GetResourceString(421175),
			StringTable.GetResourceString(421164),
			StringTable.GetResourceString(421153),
			StringTable.GetResourceString(421145),
			StringTable.GetResourceString(421139),
			StringTable.GetResourceString(421133),
			StringTable.GetResourceString(421127),
			StringTable.GetResourceString(421366),
			StringTable.GetResourceString(421344),
			StringTable.GetResourceString(421332),
			StringTable.GetResourceString(421299),
			StringTable.GetResourceString(421293),
			StringTable.GetResourceString(421270),
			StringTable.GetResourceString(496273),
			StringTable.GetResourceString(495948),
			StringTable.GetResourceString(495935),
			StringTable.GetResourceString(495919),
			StringTable.GetResourceString(495885),
			StringTable.GetResourceString(496121),
			StringTable.GetResourceString(496111),
			StringTable.GetResourceString(496102),
			StringTable.GetResourceString(496078),
			StringTable.GetResourceString(496071),
			StringTable.GetResourceString(496064),
			StringTable.GetResourceString(496042),
			StringTable.GetResourceString(496029)
		};
	}
}
