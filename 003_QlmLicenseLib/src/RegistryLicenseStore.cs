/*
 * Looks up, checks and removes one per-CLSID registry key under the current-user and local-machine
 * hives. Each method that builds a path does it the same way: a table root when rootPath is null
 * or empty (otherwise rootPath), then the CLSID, then a fixed table suffix. The check and removal
 * methods read EStoreKeysOptions flags and handle the user hive before the machine hive, each in
 * its own try block, so a failure in one hive does not stop the other. The read methods try one
 * hive and then fall back to others, logging each step through DiagnosticLog with a numeric tag.
 */
using System;
using Microsoft.Win32;
using QlmLicenseLib;

#pragma warning disable
/// <summary>
/// Restricted to Windows because the class works through Microsoft.Win32.Registry and registry view
/// flags.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
class RegistryLicenseStore
{
	private const string IsRegistryStoreName = "IsRegistryStore";
	private const string ClassesClsidPath = "Software\\Classes\\CLSID";
	private const string ElevationKeyName = "Elevation";
	/// <summary>
	/// 5 is the Win32 ERROR_ACCESS_DENIED code; VerifyStoreAccess compares DeleteKey results with
	/// this value to decide failure.
	/// </summary>
	private const int AccessDeniedCode = 5;

	/// <summary>
	/// Raw predefined hive handles passed to RegistryKeyRemover.DeleteKey: 0x80000002 is the Win32
	/// HKEY_LOCAL_MACHINE value and 0x80000001 is HKEY_CURRENT_USER. Both are public static fields,
	/// so assigning a new value changes which hive every DeleteKey call in VerifyStoreAccess
	/// targets.
	/// </summary>
	public static nuint LocalMachineHiveHandle = new UIntPtr(2147483650u);
	public static nuint CurrentUserHiveHandle = new UIntPtr(2147483649u);

	/// <summary>
	/// Reports whether the store key's default value matches expectedValue in the hives chosen by
	/// options, and returns true when either hive matched. Both out flags start false and are only
	/// ever set to true by a match. Because registered is always true, each userRegistered ||
	/// registered simply sets the flag, so one matching view is enough. Messages only collect text
	/// for 32-bit-view misses and caught exceptions.
	/// </summary>
	public static bool RevokeStoreKeys(string clsid, string expectedValue, EStoreKeysOptions options, bool checkWow32View, string rootPath, out bool userRegistered, out bool machineRegistered, out string messages)
	{
		bool registered = true;
		userRegistered = false;
		machineRegistered = false;
		messages = string.Empty;
		string keyPath;
		// For example, root R and clsid C give Combine(Combine(R, C), suffix). Omitting rootPath
		// swaps only R for the table default.
		bool useDefaultRoot = StringChecks.IsNullOrEmpty(rootPath);
		if (useDefaultRoot)
		{
			keyPath = ValueCombiner.Combine(StringTable.Get(1609), clsid);
		}
		else
		{
			keyPath = ValueCombiner.Combine(rootPath, clsid);
		}
		keyPath = ValueCombiner.Combine(keyPath, StringTable.Get(1639));
		// This is a bit test rather than an equality check, so options carrying both the per-user
		// and per-machine bits runs both blocks, user first.
		bool perUser = (options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser;
		if (perUser)
		{
			try
			{
				// The plain hive check runs whatever the bitness. The view-specific checks below
				// only add further chances to set userRegistered.
				bool userValueMissing = !RegistryValueMatcher.Matches(Registry.CurrentUser, keyPath, "", expectedValue);
				if (userValueMissing)
				{
					DiagnosticLog.Write(StringTable.Get(1896), keyPath, rootPath, 230);
				}
				else
				{
					userRegistered = userRegistered || registered;
				}
				RegistryKey userKey = RegistrySubkeyReader.OpenSubKey(Registry.CurrentUser, keyPath);
				bool is64Bit = PlatformInfo.Is64BitOperatingSystem();
				// On 64-bit Windows the 32-bit view is checked only when checkWow32View is set. On
				// a 32-bit system the 64-bit view flag is used instead, inside its own try, so an
				// error there is logged without clearing userRegistered.
				if (is64Bit)
				{
					bool checkWow32 = checkWow32View;
					if (checkWow32)
					{
						// With a custom root, one table substring in the path is replaced by
						// another to form the 32-bit view path. With the default root the same
						// path is reused, and the WOW64_32Key flag alone selects the view.
						bool hasRootPath = !StringChecks.IsNullOrEmpty(rootPath);
						string wowPath;
						if (hasRootPath)
						{
							wowPath = StringReplacer.Replace(keyPath, StringTable.Get(1847), StringTable.Get(1230));
						}
						else
						{
							wowPath = keyPath;
						}
						bool wowValueMissing = !RegistryViewMatcher.Matches(RegHive.HKEY_CURRENT_USER, wowPath, RegSAM.WOW64_32Key, "", expectedValue);
						if (wowValueMissing)
						{
							messages = StringJoiner.Join(messages, MessageFormatter.Format(StringTable.Get(1237), wowPath, expectedValue));
							DiagnosticLog.Write(messages, wowPath, rootPath, 235);
						}
						else
						{
							userRegistered = userRegistered || registered;
						}
					}
				}
				else
				{
					try
					{
						bool nativeValueMissing = !RegistryViewMatcher.Matches(RegHive.HKEY_CURRENT_USER, keyPath, RegSAM.WOW64_64Key, "", expectedValue);
						if (nativeValueMissing)
						{
							DiagnosticLog.Write(StringTable.Get(1181), keyPath, rootPath, 240);
						}
						else
						{
							userRegistered = userRegistered || registered;
						}
					}
					catch (Exception ex)
					{
						DiagnosticLog.Write(StringFormatter2.Format(StringTable.Get(1112), ExceptionFormatter.Describe(ex)), keyPath, rootPath, 241);
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception escaping the checks above clears userRegistered, even if an
				// earlier check had set it, and appends the described exception to messages.
				userRegistered = false;
				messages = StringJoiner.Join(messages, StringFormatter2.Format(StringTable.Get(1041), ExceptionFormatter.Describe(ex)));
				DiagnosticLog.Write(messages, keyPath, rootPath, 245);
			}
		}
		// Mirrors the user block against HKEY_LOCAL_MACHINE. It runs even when the user block
		// failed, because that failure was caught.
		bool perMachine = (options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine;
		if (perMachine)
		{
			try
			{
				bool machineValueMissing = !RegistryValueMatcher.Matches(Registry.LocalMachine, keyPath, "", expectedValue);
				if (machineValueMissing)
				{
					DiagnosticLog.Write(StringTable.Get(1477), keyPath, rootPath, 250);
				}
				else
				{
					machineRegistered = machineRegistered || registered;
				}
				bool is64Bit = PlatformInfo.Is64BitOperatingSystem();
				if (is64Bit)
				{
					bool checkWow32 = checkWow32View;
					if (checkWow32)
					{
						bool hasRootPath = !StringChecks.IsNullOrEmpty(rootPath);
						string wowPath;
						if (hasRootPath)
						{
							wowPath = StringReplacer.Replace(keyPath, StringTable.Get(1847), StringTable.Get(1230));
						}
						else
						{
							wowPath = keyPath;
						}
						bool wowValueMissing = !RegistryViewMatcher.Matches(RegHive.HKEY_LOCAL_MACHINE, wowPath, RegSAM.WOW64_32Key, "", expectedValue);
						if (wowValueMissing)
						{
							messages = StringJoiner.Join(messages, MessageFormatter.Format(StringTable.Get(1521), keyPath, expectedValue));
							DiagnosticLog.Write(messages, wowPath, rootPath, 255);
						}
						else
						{
							machineRegistered = machineRegistered || registered;
						}
					}
				}
				else
				{
					try
					{
						bool nativeValueMissing = !RegistryViewMatcher.Matches(RegHive.HKEY_LOCAL_MACHINE, keyPath, RegSAM.WOW64_64Key, "", expectedValue);
						if (nativeValueMissing)
						{
							DiagnosticLog.Write(StringTable.Get(1347), keyPath, rootPath, 260);
						}
						else
						{
							machineRegistered = machineRegistered || registered;
						}
					}
					catch (Exception ex)
					{
						DiagnosticLog.Write(StringFormatter2.Format(StringTable.Get(1303), ExceptionFormatter.Describe(ex)), keyPath, rootPath, 261);
					}
				}
			}
			catch (Exception ex)
			{
				machineRegistered = false;
				messages = StringJoiner.Join(messages, StringFormatter2.Format(StringTable.Get(692), ExceptionFormatter.Describe(ex)));
				DiagnosticLog.Write(messages, keyPath, rootPath, 265);
			}
		}
		// For example, options with only the per-user bit set and a user match give true, with
		// machineRegistered still false.
		bool anyRegistered = userRegistered || machineRegistered;
		return anyRegistered;
	}

	/// <summary>
	/// Runs the value checks for each selected hive on the plain path and on its 32-bit view,
	/// ignoring what they return; only an exception changes the outcome. userOk and machineOk start
	/// true and turn false for the hive whose block threw. The method returns false if either block
	/// threw. With no option bits set it returns true with empty messages.
	/// </summary>
	public static bool DeleteStoreKeys(string clsid, string expectedValue, EStoreKeysOptions options, string rootPath, out bool userOk, out bool machineOk, out string messages)
	{
		bool result = true;
		userOk = true;
		machineOk = true;
		messages = string.Empty;
		string keyPath = string.Empty;
		bool useDefaultRoot = StringChecks.IsNullOrEmpty(rootPath);
		if (useDefaultRoot)
		{
			keyPath = ValueCombiner.Combine(StringTable.Get(14605), clsid);
		}
		else
		{
			keyPath = ValueCombiner.Combine(rootPath, clsid);
		}
		keyPath = ValueCombiner.Combine(keyPath, StringTable.Get(13938));
		bool perUser = (options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser;
		if (perUser)
		{
			try
			{
				RegistryValueMatcher.Matches(Registry.CurrentUser, keyPath, "", expectedValue);
				RegistryViewMatcher.Matches(RegHive.HKEY_CURRENT_USER, keyPath, RegSAM.WOW64_32Key, "", expectedValue);
			}
			catch (Exception)
			{
				messages = StringJoiner.Join(messages, StringFormatter.Format(StringTable.Get(13854)));
				result = false;
				userOk = false;
			}
		}
		bool perMachine = (options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine;
		if (perMachine)
		{
			try
			{
				RegistryValueMatcher.Matches(Registry.LocalMachine, keyPath, "", expectedValue);
				RegistryViewMatcher.Matches(RegHive.HKEY_LOCAL_MACHINE, keyPath, RegSAM.WOW64_32Key, "", expectedValue);
			}
			catch (Exception ex)
			{
				messages = StringJoiner.Join(messages, StringFormatter2.Format(StringTable.Get(14218), ExceptionFormatter.Describe(ex)));
				result = false;
				machineOk = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Passes clsid and rootPath straight to RegistryKeyRegister with false as the flag argument;
	/// no path is built here.
	/// </summary>
	public static string FindStoredValue(string clsid, string rootPath)
	{
		string value = RegistryKeyReader.ReadValue(clsid, false, rootPath);
		return value;
	}

	/// <summary>
	/// Reads the store key's default value, working through a chain of readers until one returns a
	/// non-empty string. With perMachine set the order is the machine hive, an elevation-aware
	/// reader for machine, the user hive, then that reader for user; without it, user and machine
	/// swap places. At each elevation step ElevationPolicy.IsEnabled chooses between
	/// Wow64ElevationReader and NativeElevationReader.
	/// </summary>
	public static string ReadStoreKeyValue(string clsid, bool perMachine, string rootPath)
	{
		string value = string.Empty;
		try
		{
			string keyPath = string.Empty;
			bool useDefaultRoot = StringChecks.IsNullOrEmpty(rootPath);
			if (useDefaultRoot)
			{
				keyPath = ValueCombiner.Combine(StringTable.Get(13735), clsid);
			}
			else
			{
				keyPath = ValueCombiner.Combine(rootPath, clsid);
			}
			keyPath = ValueCombiner.Combine(keyPath, StringTable.Get(11248));
			if (perMachine)
			{
				value = RegistryReader.ReadValue(Registry.LocalMachine, keyPath, "");
				if (StringChecks.IsNullOrEmpty(value))
				{
					DiagnosticLog.Write(StringTable.Get(11139), keyPath, rootPath, 5);
					if (ElevationPolicy.IsEnabled())
					{
						DiagnosticLog.Write(StringTable.Get(11186), keyPath, rootPath, 10);
						value = Wow64ElevationReader.Read(clsid, true, rootPath);
					}
					else
					{
						DiagnosticLog.Write(StringTable.Get(11019), keyPath, rootPath, 130);
						value = NativeElevationReader.Read(clsid, true, rootPath);
					}
					// The other hive is tried only when both the direct read and the elevation
					// reader came back empty.
					if (StringChecks.IsNullOrEmpty(value))
					{
						value = RegistryReader.ReadValue(Registry.CurrentUser, keyPath, "");
						if (StringChecks.IsNullOrEmpty(value))
						{
							DiagnosticLog.Write(StringTable.Get(10432), keyPath, rootPath, 15);
							if (ElevationPolicy.IsEnabled())
							{
								DiagnosticLog.Write(StringTable.Get(11186), keyPath, rootPath, 20);
								value = Wow64ElevationReader.Read(clsid, false, rootPath);
							}
							else
							{
								DiagnosticLog.Write(StringTable.Get(11019), keyPath, rootPath, 130);
								value = NativeElevationReader.Read(clsid, false, rootPath);
							}
						}
						else
						{
							DiagnosticLog.Write(StringTable.Get(10480), keyPath, rootPath, 25);
						}
					}
				}
				else
				{
					DiagnosticLog.Write(StringTable.Get(10259), keyPath, rootPath, 30);
				}
			}
			else
			{
				value = RegistryReader.ReadValue(Registry.CurrentUser, keyPath, "");
				if (StringChecks.IsNullOrEmpty(value))
				{
					DiagnosticLog.Write(StringTable.Get(10432), keyPath, rootPath, 35);
					if (ElevationPolicy.IsEnabled())
					{
						DiagnosticLog.Write(StringTable.Get(11186), keyPath, rootPath, 40);
						value = Wow64ElevationReader.Read(clsid, false, rootPath);
					}
					else
					{
						DiagnosticLog.Write(StringTable.Get(11019), keyPath, rootPath, 135);
						value = NativeElevationReader.Read(clsid, false, rootPath);
					}
					if (StringChecks.IsNullOrEmpty(value))
					{
						value = RegistryReader.ReadValue(Registry.LocalMachine, keyPath, "");
						if (StringChecks.IsNullOrEmpty(value))
						{
							DiagnosticLog.Write(StringTable.Get(11139), keyPath, rootPath, 45);
							if (ElevationPolicy.IsEnabled())
							{
								DiagnosticLog.Write(StringTable.Get(11186), keyPath, rootPath, 50);
								value = Wow64ElevationReader.Read(clsid, true, rootPath);
							}
							else
							{
								DiagnosticLog.Write(StringTable.Get(11019), keyPath, rootPath, 140);
								value = NativeElevationReader.Read(clsid, true, rootPath);
							}
						}
						else
						{
							DiagnosticLog.Write(StringTable.Get(10701), keyPath, rootPath, 185);
						}
					}
				}
				else
				{
					DiagnosticLog.Write(StringTable.Get(10480), keyPath, rootPath, 55);
				}
			}
		}
		catch
		{
		}
		// The empty catch above swallows any exception and leaves value as the last step set it.
		// If value is still empty and elevation is enabled, ElevationFallbackReader gets a final
		// try using the caller's perMachine flag.
		bool useFallback = StringChecks.IsNullOrEmpty(value) && ElevationPolicy.IsEnabled();
		if (useFallback)
		{
			DiagnosticLog.Write(StringTable.Get(11186), "", rootPath, 66);
			value = ElevationFallbackReader.Read(clsid, perMachine, rootPath);
		}
		return value;
	}

	/// <summary>
	/// Uses the same two-hive fallback as ReadStoreKeyValue, but only through RegistryViewReader
	/// and with no elevation readers. With perMachine set it reads machine then user; otherwise
	/// user then machine. In two branches the found value is written to the diagnostic log after a
	/// table prefix. Exceptions are swallowed, and whatever was read so far is returned.
	/// </summary>
	public static string ReadRegistryValue(string clsid, bool perMachine, string rootPath)
	{
		string value = string.Empty;
		try
		{
			string keyPath = string.Empty;
			bool useDefaultRoot = StringChecks.IsNullOrEmpty(rootPath);
			if (useDefaultRoot)
			{
				keyPath = ValueCombiner.Combine(StringTable.Get(9143), clsid);
			}
			else
			{
				keyPath = ValueCombiner.Combine(rootPath, clsid);
			}
			keyPath = ValueCombiner.Combine(keyPath, StringTable.Get(8405));
			if (perMachine)
			{
				value = RegistryViewReader.ReadValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
				if (StringChecks.IsNullOrEmpty(value))
				{
					DiagnosticLog.Write(StringTable.Get(23878), keyPath, rootPath, 65);
					value = RegistryViewReader.ReadValue(RegHive.HKEY_CURRENT_USER, keyPath, "");
					if (StringChecks.IsNullOrEmpty(value))
					{
						DiagnosticLog.Write(StringTable.Get(23089), keyPath, rootPath, 70);
					}
					else
					{
						DiagnosticLog.Write(StringJoiner.Join(StringTable.Get(23545), value), keyPath, rootPath, 75);
					}
				}
				else
				{
					DiagnosticLog.Write(StringTable.Get(23461), keyPath, rootPath, 80);
				}
			}
			else
			{
				value = RegistryViewReader.ReadValue(RegHive.HKEY_CURRENT_USER, keyPath, "");
				if (StringChecks.IsNullOrEmpty(value))
				{
					DiagnosticLog.Write(StringTable.Get(23391), keyPath, rootPath, 85);
					value = RegistryViewReader.ReadValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
					if (StringChecks.IsNullOrEmpty(value))
					{
						DiagnosticLog.Write(StringTable.Get(22752), keyPath, rootPath, 90);
					}
					else
					{
						DiagnosticLog.Write(StringTable.Get(23461), keyPath, rootPath, 95);
					}
				}
				else
				{
					DiagnosticLog.Write(StringJoiner.Join(StringTable.Get(22489), value), keyPath, rootPath, 100);
				}
			}
		}
		catch
		{
		}
		return value;
	}

	/// <summary>
	/// A thin wrapper over LicenseHiveReader.Read that passes true as the last argument.
	/// ReadLicenseFromUserHive differs only in passing false.
	/// </summary>
	public static string ReadLicenseFromHive(string clsid, bool perMachine, string rootPath)
	{
		string value = LicenseHiveReader.Read(clsid, perMachine, rootPath, true);
		return value;
	}

	/// <summary>
	/// Same call as ReadLicenseFromHive but with false as the final LicenseHiveReader argument.
	/// </summary>
	public static string ReadLicenseFromUserHive(string clsid, bool perMachine, string rootPath)
	{
		string value = LicenseHiveReader.Read(clsid, perMachine, rootPath, false);
		return value;
	}

	/// <summary>
	/// Reads the default value from the single hive chosen by perMachine: through
	/// RegistryViewReader when useRedirectedView is true, otherwise through RegistryNativeReader.
	/// Unlike ReadStoreKeyValue there is no fallback to the other hive. Exceptions go to
	/// ErrorLogger, and the empty or partial value is still returned.
	/// </summary>
	public static string ReadStoreKeyPath(string clsid, bool perMachine, string rootPath, bool useRedirectedView)
	{
		string value = string.Empty;
		try
		{
			string keyPath = string.Empty;
			bool useDefaultRoot = StringChecks.IsNullOrEmpty(rootPath);
			if (useDefaultRoot)
			{
				keyPath = ValueCombiner.Combine(StringTable.Get(21591), clsid);
			}
			else
			{
				keyPath = ValueCombiner.Combine(rootPath, clsid);
			}
			keyPath = ValueCombiner.Combine(keyPath, StringTable.Get(21971));
			if (perMachine)
			{
				if (useRedirectedView)
				{
					value = RegistryViewReader.ReadValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
				}
				else
				{
					value = RegistryNativeReader.ReadValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
				}
				if (StringChecks.IsNullOrEmpty(value))
				{
					DiagnosticLog.Write(StringTable.Get(22006), keyPath, rootPath, 105);
				}
				else
				{
					DiagnosticLog.Write(StringTable.Get(21833), keyPath, rootPath, 110);
				}
			}
			else
			{
				if (useRedirectedView)
				{
					value = RegistryViewReader.ReadValue(RegHive.HKEY_CURRENT_USER, keyPath, "");
				}
				else
				{
					value = RegistryNativeReader.ReadValue(RegHive.HKEY_CURRENT_USER, keyPath, "");
				}
				// Only the user branch retries with RegistryNativeReader after an empty result, so
				// a value visible only to the native reader is still found when useRedirectedView
				// is true.
				if (StringChecks.IsNullOrEmpty(value))
				{
					value = RegistryNativeReader.ReadValue(RegHive.HKEY_CURRENT_USER, keyPath, "");
				}
				if (StringChecks.IsNullOrEmpty(value))
				{
					DiagnosticLog.Write(StringTable.Get(21859), keyPath, rootPath, 115);
				}
				else
				{
					DiagnosticLog.Write(StringJoiner.Join(StringTable.Get(20454), value), keyPath, rootPath, 120);
				}
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log(ExceptionFormatter.Describe(ex));
		}
		return value;
	}

	/// <summary>
	/// Deletes the store key from each hive selected by options and returns false when a deletion
	/// returns 5 or throws. On 64-bit Windows the key is removed with RegistryKeyRemover in the
	/// 32-bit view and then the 64-bit view. On 32-bit Windows RegistryTreeRemover clears the tree
	/// first, and then the 64-bit-view DeleteKey runs. Each attempt has its own try, so later
	/// attempts still run after a failure, and messages gains one line per logged failure.
	/// </summary>
	public static bool VerifyStoreAccess(string clsid, string rootPath, EStoreKeysOptions options, out string messages)
	{
		bool success = true;
		string keyPath = string.Empty;
		string message = string.Empty;
		messages = string.Empty;
		bool useDefaultRoot = StringChecks.IsNullOrEmpty(rootPath);
		if (useDefaultRoot)
		{
			keyPath = ValueCombiner.Combine(StringTable.Get(19872), clsid);
		}
		else
		{
			keyPath = ValueCombiner.Combine(rootPath, clsid);
		}
		keyPath = ValueCombiner.Combine(keyPath, StringTable.Get(17562));
		bool perUser = (options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser;
		if (perUser)
		{
			try
			{
				bool is64Bit = PlatformInfo.Is64BitOperatingSystem();
				if (is64Bit)
				{
					long resultCode = 0L;
					try
					{
						// The assignment inside the comparison keeps resultCode for the message
						// text. Only 5 counts as failure; any other return code leaves success
						// unchanged.
						bool accessDenied = (resultCode = RegistryKeyRemover.DeleteKey(CurrentUserHiveHandle, keyPath, RegSAM.WOW64_32Key)) == (long)((ulong)5u);
						if (accessDenied)
						{
							message = StringFormatter2.Format(StringTable.Get(17589), (object)resultCode);
							messages = StringJoiner.Join(messages, message);
							DiagnosticLog.Write(message, keyPath, rootPath, 205);
							success = false;
						}
					}
					catch (Exception ex)
					{
						message = StringFormatter2.Format(StringTable.Get(17524), ExceptionFormatter.Describe(ex));
						DiagnosticLog.Write(message, keyPath, rootPath, 145);
						messages = StringJoiner.Join(messages, message);
						success = false;
					}
					try
					{
						bool accessDenied = (resultCode = RegistryKeyRemover.DeleteKey(CurrentUserHiveHandle, keyPath, RegSAM.WOW64_64Key)) == (long)((ulong)5u);
						if (accessDenied)
						{
							message = StringFormatter2.Format(StringTable.Get(17457), (object)resultCode);
							messages = StringJoiner.Join(messages, message);
							DiagnosticLog.Write(message, keyPath, rootPath, 210);
							success = false;
						}
					}
					catch (Exception ex)
					{
						message = StringFormatter2.Format(StringTable.Get(17910), ExceptionFormatter.Describe(ex));
						DiagnosticLog.Write(message, keyPath, rootPath, 150);
						messages = StringJoiner.Join(messages, message);
						success = false;
					}
				}
				else
				{
					try
					{
						RegistryTreeRemover.DeleteTree(Registry.CurrentUser, keyPath);
					}
					catch (Exception ex)
					{
						message = StringFormatter2.Format(StringTable.Get(17843), ExceptionFormatter.Describe(ex));
						messages = StringJoiner.Join(messages, message);
						DiagnosticLog.Write(message, keyPath, rootPath, 155);
						success = false;
					}
					try
					{
						long resultCode = 0L;
						bool accessDenied = (resultCode = RegistryKeyRemover.DeleteKey(CurrentUserHiveHandle, keyPath, RegSAM.WOW64_64Key)) == (long)((ulong)5u);
						if (accessDenied)
						{
							message = StringFormatter2.Format(StringTable.Get(17780), (object)resultCode);
							messages = StringJoiner.Join(messages, message);
							DiagnosticLog.Write(message, keyPath, rootPath, 210);
							success = false;
						}
					}
					catch (Exception ex)
					{
						message = StringFormatter2.Format(StringTable.Get(17719), ExceptionFormatter.Describe(ex));
						messages = StringJoiner.Join(messages, message);
						DiagnosticLog.Write(message, keyPath, rootPath, 190);
						success = false;
					}
				}
			}
			catch (Exception ex)
			{
				// This outer catch leaves success as it was, so an exception escaping the user
				// block only adds to messages and the log. The matching machine-block catch does
				// set success to false.
				message = StringFormatter2.Format(StringTable.Get(17039), ExceptionFormatter.Describe(ex));
				messages = StringJoiner.Join(messages, message);
				DiagnosticLog.Write(message, keyPath, rootPath, 175);
			}
		}
		bool perMachine = (options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine;
		// Repeats the user steps with LocalMachineHiveHandle and Registry.LocalMachine, and runs
		// whatever the user block's outcome.
		if (perMachine)
		{
			try
			{
				bool is64Bit = PlatformInfo.Is64BitOperatingSystem();
				if (is64Bit)
				{
					long resultCode = 0L;
					try
					{
						bool accessDenied = (resultCode = RegistryKeyRemover.DeleteKey(LocalMachineHiveHandle, keyPath, RegSAM.WOW64_32Key)) == (long)((ulong)5u);
						if (accessDenied)
						{
							message = StringFormatter2.Format(StringTable.Get(16964), (object)resultCode);
							messages = StringJoiner.Join(messages, message);
							DiagnosticLog.Write(message, keyPath, rootPath, 215);
							success = false;
						}
					}
					catch (Exception ex)
					{
						message = StringFormatter2.Format(StringTable.Get(16953), ExceptionFormatter.Describe(ex));
						messages = StringJoiner.Join(messages, message);
						DiagnosticLog.Write(message, keyPath, rootPath, 160);
						success = false;
					}
					try
					{
						bool accessDenied = (resultCode = RegistryKeyRemover.DeleteKey(LocalMachineHiveHandle, keyPath, RegSAM.WOW64_64Key)) == (long)((ulong)5u);
						if (accessDenied)
						{
							message = StringFormatter2.Format(StringTable.Get(17170), (object)resultCode);
							messages = StringJoiner.Join(messages, message);
							DiagnosticLog.Write(message, keyPath, rootPath, 220);
							success = false;
						}
					}
					catch (Exception ex)
					{
						message = StringFormatter2.Format(StringTable.Get(16620), ExceptionFormatter.Describe(ex));
						messages = StringJoiner.Join(messages, message);
						DiagnosticLog.Write(message, keyPath, rootPath, 165);
						success = false;
					}
				}
				else
				{
					try
					{
						RegistryTreeRemover.DeleteTree(Registry.LocalMachine, keyPath);
					}
					catch (Exception ex)
					{
						message = StringFormatter2.Format(StringTable.Get(16554), ExceptionFormatter.Describe(ex));
						messages = StringJoiner.Join(messages, message);
						DiagnosticLog.Write(message, keyPath, rootPath, 170);
						success = false;
					}
					try
					{
						// In this 32-bit machine branch a return code of 5 or an exception marks failure.
						if (RegistryKeyRemover.DeleteKey(LocalMachineHiveHandle, keyPath, RegSAM.WOW64_64Key) == 5L)
						{
							success = false;
						}
					}
					catch (Exception ex)
					{
						message = StringFormatter2.Format(StringTable.Get(16620), ExceptionFormatter.Describe(ex));
						messages = StringJoiner.Join(messages, message);
						DiagnosticLog.Write(message, keyPath, rootPath, 195);
						success = false;
					}
				}
			}
			catch (Exception ex)
			{
				message = StringFormatter2.Format(StringTable.Get(16421), ExceptionFormatter.Describe(ex));
				messages = StringJoiner.Join(messages, message);
				DiagnosticLog.Write(message, keyPath, rootPath, 180);
				success = false;
			}
		}
		// False if any attempt in either hive returned 5 or threw, except through the user block's
		// outer catch. With no option bits set the result stays true.
		bool result = success;
		return result;
	}
}
#pragma warning restore
