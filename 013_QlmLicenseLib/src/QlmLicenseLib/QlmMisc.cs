/*
 * Helpers for a licensing library. On Windows they grant or check a fixed set of file-system
 * rights for an account on a folder under the common application data folder, and add rules to
 * files. They also read XML attributes with a fallback, build a country list from .NET specific
 * cultures plus a fixed extra list, and compute MD5 digests. Deactivation codes are made by
 * formatting an activation key, computer ID, a key and a date into one string and passing it to
 * DeactivationCodeGenerator; a code is verified by regenerating it for nearby dates and comparing.
 */
namespace QlmLicenseLib;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Xml;

public class QlmMisc
{
	/// <summary>
	/// Appended in full to the culture-derived names in GetCountries before the list goes through
	/// CultureListCleaner.aiwh.
	/// </summary>
	private static string[] extraCountries = new string[]
	{
		StringTable.uza(28313), StringTable.uza(37242), StringTable.uza(37219), StringTable.uza(37207), StringTable.uza(37214),
		StringTable.uza(37184), StringTable.uza(37342), StringTable.uza(37318), StringTable.uza(37299), StringTable.uza(37292),
		StringTable.uza(36955), StringTable.uza(36915), StringTable.uza(37667), StringTable.uza(39708), StringTable.uza(39881),
		StringTable.uza(39859), StringTable.uza(39860), StringTable.uza(39870), StringTable.uza(39846), StringTable.uza(39855),
		StringTable.uza(39833), StringTable.uza(39810), StringTable.uza(39817), StringTable.uza(39537), StringTable.uza(39545),
		StringTable.uza(39526), StringTable.uza(39425), StringTable.uza(39656), StringTable.uza(39637), StringTable.uza(39619),
		StringTable.uza(39624), StringTable.uza(39605), StringTable.uza(39613), StringTable.uza(39570), StringTable.uza(40293),
		StringTable.uza(40303), StringTable.uza(40204), StringTable.uza(33658), StringTable.uza(33621), StringTable.uza(33352),
		StringTable.uza(33324), StringTable.uza(33289), StringTable.uza(33479), StringTable.uza(33468), StringTable.uza(33425),
		StringTable.uza(34337), StringTable.uza(34348), StringTable.uza(34318), StringTable.uza(35135), StringTable.uza(45620),
		StringTable.uza(45816), StringTable.uza(45793), StringTable.uza(45802), StringTable.uza(45778), StringTable.uza(45789)
	};

	[SupportedOSPlatform("windows")]
	public static void FixRSAPermissions()
	{
		string accDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
		// The folder name comes from the string table; the folder is never created here, so a
		// missing folder only leads to the log message in the else branch.
		accDir = Path.Combine(accDir, StringTable.uza(24965));
		bool exists = Directory.Exists(accDir);
		if (exists)
		{
			DirectoryInfo dir = new DirectoryInfo(accDir);
			// This is the same set of rights that CheckDirectorySecurity treats as needed, so a
			// successful add for the account it checks satisfies the allow side of that check,
			// unless a deny rule covers any of these bits.
			FileSystemRights rights = FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.ReadPermissions;
			string text = string.Empty;
			// InheritanceFlags.None and PropagationFlags.None make the rule apply to the folder
			// itself, not to the files or subfolders inside it; text collects the exception text
			// on failure and is logged.
			bool failed = !AddDirectorySecurity(dir, StringTable.uza(24686), rights, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow, ref text);
			if (failed)
			{
				ErrorLogger2.vic(text);
			}
			else
			{
				ErrorLogger2.vic(StringTable.uza(24661));
			}
		}
		else
		{
			ErrorLogger2.vic(MessageFormatter2.viu(StringTable.uza(24653), accDir));
		}
	}

	[SupportedOSPlatform("windows")]
	public static bool AreRSAPermissionsOk()
	{
		// Stays false when the folder does not exist; any error text from CheckDirectorySecurity
		// is discarded and only the boolean is returned.
		bool result = false;
		string accDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
		accDir = Path.Combine(accDir, StringTable.uza(25450));
		bool exists = Directory.Exists(accDir);
		if (exists)
		{
			DirectoryInfo dir = new DirectoryInfo(accDir);
			string errorMessage = string.Empty;
			result = CheckDirectorySecurity(dir, StringTable.uza(25358), ref errorMessage);
			return result;
		}
		ErrorLogger2.vic(MessageFormatter2.viu(StringTable.uza(25558), accDir));
		return result;
	}

	public static string GetStringAttribute(XmlNode xmlNode, string strAttribute, string strDefault)
	{
		string result = strDefault;
		try
		{
			// A null node or a missing attribute leaves the default; a node whose Attributes is
			// null throws, and the empty catch also returns the default.
			bool hasAttribute = xmlNode != null && xmlNode.Attributes[strAttribute] != null;
			if (hasAttribute)
			{
				result = xmlNode.Attributes[strAttribute].Value;
			}
		}
		catch
		{
		}
		return result;
	}

	public static List<string> GetCountries()
	{
		List<string> list = new List<string>();
		try
		{
			CultureInfo[] array = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
			for (int i = 0; i < array.Length; i++)
			{
				CultureInfo cultureInfo = array[i];
				try
				{
					// Some culture names cannot produce a RegionInfo; the inner catch skips just
					// that culture so the loop continues.
					RegionInfo regionInfo = new RegionInfo(cultureInfo.Name);
					// The Contains check keeps one entry per formatted region name, so many
					// cultures that share a region, for example several languages in one country,
					// add it only once.
					if (!list.Contains(RegionNameFormatter.aiwb(regionInfo)))
					{
						list.Add(RegionNameFormatter.aiwb(regionInfo));
					}
				}
				catch
				{
				}
			}
			list.AddRange(extraCountries);
			CultureListCleaner.aiwh(list);
			// Every entry of the final list is written to the log.
			foreach (string value in list)
			{
				ErrorLogger2.vic(value);
			}
		}
		catch
		{
		}
		// If GetCultures or a later step throws, the names collected up to that point are
		// returned, possibly an empty list.
		return list;
	}

	[SupportedOSPlatform("windows")]
	public static bool AddDirectorySecurity(DirectoryInfo dInfo, string account, FileSystemRights rights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType controlType, ref string errorMessage)
	{
		bool flag = false;
		try
		{
			// Read-modify-write of the ACL: the rule is added to a copy and only takes effect when
			// SetAccessControl writes it back, which needs rights to change permissions.
			// errorMessage is appended to rather than replaced, so a caller can gather several
			// failures.
			DirectorySecurity directorySecurity = dInfo.GetAccessControl();
			directorySecurity.AddAccessRule(new FileSystemAccessRule(account, rights, inheritanceFlags, propagationFlags, controlType));
			dInfo.SetAccessControl(directorySecurity);
			flag = true;
		}
		catch (Exception ex)
		{
			errorMessage = string.Concat(errorMessage, ExceptionFormatter.viw(ex));
		}
		return flag;
	}

	[SupportedOSPlatform("windows")]
	public static bool CheckDirectorySecurity(DirectoryInfo dInfo, string account, ref string errorMessage)
	{
		bool result = false;
		try
		{
			DirectorySecurity directorySecurity = dInfo.GetAccessControl();
			// Explicit and inherited rules are both read and translated to NTAccount names, so the
			// account is matched by name, ignoring case.
			AuthorizationRuleCollection rules = directorySecurity.GetAccessRules(true, true, typeof(NTAccount));
			FileSystemRights needed = FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.ReadPermissions;
			FileSystemRights allowed = 0;
			FileSystemRights denied = 0;
			foreach (FileSystemAccessRule rule in rules)
			{
				bool flag = string.Compare(rule.IdentityReference.Value, account, true) == 0;
				if (flag)
				{
					// Allow and deny rights for the account are gathered, whether inherited or not.
					if (rule.AccessControlType == AccessControlType.Deny)
					{
						denied |= rule.FileSystemRights;
					}
					else
					{
						allowed |= rule.FileSystemRights;
					}
				}
			}
			// Deny wins: if every needed bit is allowed but one deny rule covers ReadPermissions,
			// (denied & needed) is nonzero and the result is false. Extra allowed rights beyond
			// the needed set do not matter.
			result = (allowed & needed) == needed && (denied & needed) == 0;
		}
		catch (Exception ex)
		{
			errorMessage = string.Concat(errorMessage, ExceptionFormatter.viw(ex));
		}
		return result;
	}

	[SupportedOSPlatform("windows")]
	public static bool AddFileSecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType, ref string errorMessage)
	{
		bool flag = false;
		try
		{
			FileInfo fileInfo = new FileInfo(FileName);
			FileSecurity fileSecurity = fileInfo.GetAccessControl();
			// This constructor sets no inheritance flags, as a file has no children to pass rules
			// to.
			fileSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
			fileInfo.SetAccessControl(fileSecurity);
			flag = true;
		}
		catch (Exception ex)
		{
			errorMessage = string.Concat(errorMessage, ExceptionFormatter.viw(ex));
		}
		return flag;
	}

	public static string CreateDeactivationCode(string activationKey, string computerID, string ckey, DateTime dt)
	{
		string format = StringTable.uza(25131);
		// Every occurrence of a string-table substring is removed from the key before formatting,
		// and dt is written with a string-table format, so only the parts of dt that this format
		// prints affect the resulting code.
		string text = string.Format(format, activationKey.Replace(StringTable.uza(25326), ""), computerID, ckey, dt.ToString(StringTable.uza(27616)));
		string result = DeactivationCodeGenerator.aiwv(text);
		return result;
	}

	public static bool VerifyDeactivationCode(string activationKey, string computerID, string ckey, string deactivationCode)
	{
		// Starts true, so a match for today or for yesterday leaves it true; only when both fail
		// does the result of the tomorrow check decide. Any exception, such as a null
		// activationKey, gives false.
		bool result = true;
		try
		{
			if (!VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, Clock.abgb()))
			{
				bool failedYesterday = !VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, Clock.abgb().AddDays(-1d));
				if (failedYesterday)
				{
					result = VerifyDeactivationCode(activationKey, computerID, ckey, deactivationCode, Clock.abgb().AddDays(1d));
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
		string text = CreateDeactivationCode(activationKey, computerID, ckey, dt);
		// StringEqualityChecker2.xvc returning 0 is treated as a match with the regenerated code.
		bool result = StringEqualityChecker2.xvc(text, deactivationCode) == 0;
		return result;
	}

	public static string CalculateMd5Hash(string input)
	{
		using MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
		// Bytes come from the encoding returned by EncodingCatalog.vki, so the same input under
		// another encoding gives another hash.
		byte[] array = EncodingCatalog.vki().GetBytes(input);
		array = mD5CryptoServiceProvider.ComputeHash(array);
		StringBuilder stringBuilder = new StringBuilder();
		byte[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			byte b = array2[i];
			// MD5 yields 16 bytes; each is formatted with a string-table format and passed through
			// FilterNormalizer.wde, and the pieces are joined in byte order.
			stringBuilder.Append(FilterNormalizer.wde(b.ToString(StringTable.uza(28338))));
		}
		return stringBuilder.ToString();
	}
}
