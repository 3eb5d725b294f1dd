/*
 * Stores, reads and deletes a license key string in the Windows registry, at the current-user
 * level, the local-machine level or both, and covers the 32-bit and 64-bit registry views. Every
 * public method builds the same key path: the default prefix or the override root, then the name,
 * then a fixed trailing segment. The data is written as that key's default (empty-named) value.
 * StoreKeys writes through IsRegistryKey for the process's own view and through RegistryWOW6432
 * for the other view. ReadKeys probes hives and views in a set order until it gets a non-empty
 * string. DeleteKeys removes the key from both views, and each step reports through Log with its
 * own event ID.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Versioning;
using Microsoft.Win32;
namespace DorveTo
{
/// <summary>
/// Provides methods to store license key data in the registry.
/// </summary>
[SupportedOSPlatform("windows")]
class IsRegistryStore
{
/// <summary>
/// The Win32 predefined handle values for HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER; DeleteKeys
/// passes them straight to RegDeleteKeyEx.
/// </summary>
static public nuint HKeyLocalMachine = new UIntPtr(0x80000002u);
static public nuint HKeyCurrentUser = new UIntPtr(0x80000001u);
/// <summary>
/// EventSource is the source name that Log attaches to every event entry.
/// </summary>
private const string
EventSource = "IsRegistryStore",
ClsidKeyPath = @"Software\Classes\CLSID",
ElevationKeyName = "Elevation";
/// <summary>
/// Win32 error code 5 is access denied; DeleteKeys compares against the literal 5 rather than this
/// constant.
/// </summary>
private const int
AccessDenied = 5;
/// <summary>
/// Each level's out flag becomes true if at least one write at that level succeeded, and the method
/// returns true when either level did. errorMessage gathers text from every failure in order and
/// starts empty.
/// </summary>
static public bool StoreKeys(string name, string data, EStoreKeysOptions options, bool write32BitEntries, string overrideKeyStoreRegistry,
out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
{
bool
stored = true;
string
keyPath = string.Empty;
userLevelResult = false;
machineLevelResult = false;
errorMessage = string.Empty;
// Example: override "Software\X" and name "App" give "Software\X\App" and then that path plus the
// trailing segment; Path.Combine inserts the backslashes.
if (String.IsNullOrEmpty(overrideKeyStoreRegistry))
{
keyPath = Path.Combine(DorveToConstants.IsRegistryStorePrefix, name);
}
else
keyPath = Path.Combine(overrideKeyStoreRegistry, name);
keyPath = Path.Combine(keyPath, DorveToConstants.IsRegistryStoreRegistryValue);
// The flag test needs every bit of EStoreKeysPerUser, so options can ask for the user level, the
// machine level or both.
if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
{
try
{
// First write goes through the process's own registry view; a false return is only logged and
// leaves userLevelResult false.
if (
IsRegistryKey.SetValue(Registry.CurrentUser, keyPath, "", data)
)
{
userLevelResult |= stored;
}
else
{
Log(DorveToConstants.IsRegistryStoreSetUserLicKeyFailed, keyPath, overrideKeyStoreRegistry, 230);
}
Registry.CurrentUser.OpenSubKey(keyPath);
// A 64-bit process writes the 32-bit view only when write32BitEntries is set. A 32-bit process
// always goes to the else branch and writes the 64-bit view.
if (Is64BitProcess())
{
if (write32BitEntries)
{
string
wowKeyPath;
// With the default prefix, the 32-bit path is made by swapping one constant substring for another.
// An override path is used unchanged in both views.
if (String.IsNullOrEmpty(overrideKeyStoreRegistry))
{
wowKeyPath = keyPath.Replace(DorveToConstants.IsRegistryStoreWow6432Comment, DorveToConstants.IsRegistryStoreWow6432Node);
}
else
wowKeyPath = keyPath;
if (RegistryWOW6432.SetStringValue(RegHive.HKEY_CURRENT_USER, wowKeyPath, RegSAM.WOW64_32Key, "", data))
{
userLevelResult |= stored;
}
else
{
// The second format argument is the literal "***", so the message gets a mask in place of the
// license data.
errorMessage += string.Format(
DorveToConstants.IsRegistryStorePerUserSuffix, wowKeyPath, "***");
Log(errorMessage, wowKeyPath, overrideKeyStoreRegistry, 235);
}
}
}
else
{
// A failure here is logged only; it clears no result and adds nothing to errorMessage.
try
{
if (RegistryWOW6432.SetStringValue(RegHive.HKEY_CURRENT_USER, keyPath, RegSAM.WOW64_64Key, "", data))
{
userLevelResult |= stored;
}
else
{
Log(DorveToConstants.IsRegistryStoreSetUser64istKeyFailed, keyPath, overrideKeyStoreRegistry, 240);
}
}
catch (Exception ex)
{
Log(string.Format(DorveToConstants.IsRegistryStoreSetUser64istKeyFailedWith, ex.Message), keyPath, overrideKeyStoreRegistry, 241);
}
}
}
catch (Exception ex)
{
// This outer catch forces userLevelResult back to false even if an earlier write at this level had
// succeeded.
errorMessage += String.Format(DorveToConstants.IsRegistryStoreSetUserLicKeyFailedWith, ex.Message);
Log(errorMessage, keyPath, overrideKeyStoreRegistry, 245);
userLevelResult = false;
}
}
// The machine level repeats the user-level sequence against HKEY_LOCAL_MACHINE, and its failures
// are logged with a separate set of event IDs.
if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
{
try
{
if (
IsRegistryKey.SetValue(Registry.LocalMachine, keyPath, "", data)
)
{
machineLevelResult |= stored;
}
else
{
Log(DorveToConstants.IsRegistryStoreSetmachineLicKeyFailed, keyPath, overrideKeyStoreRegistry, 250);
}
if (Is64BitProcess())
{
if (write32BitEntries)
{
string
wowKeyPath;
if (String.IsNullOrEmpty(overrideKeyStoreRegistry))
{
wowKeyPath = keyPath.Replace(DorveToConstants.IsRegistryStoreWow6432Comment, DorveToConstants.IsRegistryStoreWow6432Node);
}
else
wowKeyPath = keyPath;
if (RegistryWOW6432.SetStringValue(RegHive.HKEY_LOCAL_MACHINE, wowKeyPath, RegSAM.WOW64_32Key, "", data))
{
machineLevelResult |= stored;
}
else
{
errorMessage += string.Format(
DorveToConstants.IsRegistryStorePerMachineSuffix, keyPath, "***");
Log(errorMessage, wowKeyPath, overrideKeyStoreRegistry, 255);
}
}
}
else
{
try
{
if (RegistryWOW6432.SetStringValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, RegSAM.WOW64_64Key, "", data))
{
machineLevelResult |= stored;
}
else
{
Log(DorveToConstants.IsRegistryStoreSetmachine64LicKeyFailed, keyPath, overrideKeyStoreRegistry, 260);
}
}
catch (Exception ex)
{
Log(string.Format(DorveToConstants.IsRegistryStoreSetMachine64LicKeyFailedWith, ex.Message), keyPath, overrideKeyStoreRegistry, 261);
}
}
}
catch (Exception ex)
{
errorMessage += String.Format(DorveToConstants.IsRegistryStoreSetMachineLicKeyFailedWith, ex.Message);
Log(errorMessage, keyPath, overrideKeyStoreRegistry, 265);
machineLevelResult = false;
}
}
bool
flag = userLevelResult || machineLevelResult;
return flag;
}
/// <summary>
/// This overload writes both the process view and the 32-bit view with no bitness check. It ignores
/// the writes' return values, so only a thrown exception sets a level's out flag (which starts
/// true) or the return value to false.
/// </summary>
static public bool StoreKeys(
string name,
string data,
EStoreKeysOptions options,
string overrideKeyStoreRegistry,
out bool userLevelResult,
out bool machineLevelResult,
out string errorMessage)
{
bool stored = true;
string keyPath = string.Empty;
userLevelResult = true;
machineLevelResult = true;
errorMessage = string.Empty;
if (string.IsNullOrEmpty(overrideKeyStoreRegistry))
keyPath = Path.Combine(DorveToConstants.IsRegistryStorePrefix, name);
else
keyPath = Path.Combine(overrideKeyStoreRegistry, name);
keyPath = Path.Combine(keyPath, DorveToConstants.IsRegistryStoreRegistryValue);
if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
{
try
{
IsRegistryKey.SetValue(Registry.CurrentUser, keyPath, "", data);
RegistryWOW6432.SetStringValue(RegHive.HKEY_CURRENT_USER, keyPath, RegSAM.WOW64_32Key, "", data);
}
catch (Exception)
{
errorMessage += string.Format(DorveToConstants.PerUserLicenseKeyRegistrationFailed);
userLevelResult = false;
stored = false;
}
}
if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
{
try
{
IsRegistryKey.SetValue(Registry.LocalMachine, keyPath, "", data);
RegistryWOW6432.SetStringValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, RegSAM.WOW64_32Key, "", data);
}
catch (Exception ex)
{
errorMessage += string.Format(DorveToConstants.PerMachineLicenseKeyCreationFailedWith, ex.Message);
machineLevelResult = false;
stored = false;
}
}
return stored;
}
/// <summary>
/// Reads with the user level first.
/// </summary>
static public string ReadKeys(
string name,
string overrideKeyStoreRegistry)
{
string text = ReadKeys(name, false, overrideKeyStoreRegistry);
return text;
}
/// <summary>
/// With favorMachineLevelLicenseKey the lookup order is HKLM through IsRegistryKey, then HKLM
/// through the bitness-dependent helper, then HKCU the same two ways; otherwise HKCU comes first. A
/// 32-bit process uses GetUser64License, a 64-bit one uses GetUser32License. The method returns an
/// empty string if nothing is found.
/// </summary>
static public string ReadKeys(
string name,
bool favorMachineLevelLicenseKey,
string overrideKeyStoreRegistry)
{
string licenseKey = string.Empty;
try
{
string keyPath = string.Empty;
if (!String.IsNullOrEmpty(overrideKeyStoreRegistry))
{
keyPath = Path.Combine(overrideKeyStoreRegistry, name);
}
else
keyPath = Path.Combine(DorveToConstants.IsRegistryStorePrefix, name);
keyPath = Path.Combine(keyPath, DorveToConstants.IsRegistryStoreRegistryValue);
// Each later probe runs only while licenseKey is still null or empty, so the first non-empty value
// wins.
if (favorMachineLevelLicenseKey)
{
licenseKey = IsRegistryKey.GetStringValue(Registry.LocalMachine, keyPath, "");
if (String.IsNullOrEmpty(licenseKey))
{
Log(DorveToConstants.TryingIsKeyStore, keyPath, overrideKeyStoreRegistry, 5);
if (Is32BitProcess())
{
Log(DorveToConstants.TryingIsKeyStore64Mod, keyPath, overrideKeyStoreRegistry, 10);
licenseKey = GetUser64License(name, true, overrideKeyStoreRegistry);
}
else
{
Log(DorveToConstants.TryingIsKeyStore32Mod, keyPath, overrideKeyStoreRegistry, 130);
licenseKey = GetUser32License(name, true, overrideKeyStoreRegistry);
}
if (String.IsNullOrEmpty(licenseKey))
{
licenseKey = IsRegistryKey.GetStringValue(Registry.CurrentUser, keyPath, "");
if (String.IsNullOrEmpty(licenseKey))
{
Log(DorveToConstants.LookingUserLicKey, keyPath, overrideKeyStoreRegistry, 15);
if (Is32BitProcess())
{
Log(DorveToConstants.TryingIsKeyStore64Mod, keyPath, overrideKeyStoreRegistry, 20);
licenseKey = GetUser64License(name, false, overrideKeyStoreRegistry);
}
else
{
Log(DorveToConstants.TryingIsKeyStore32Mod, keyPath, overrideKeyStoreRegistry, 130);
licenseKey = GetUser32License(name, false, overrideKeyStoreRegistry);
}
}
else
{
Log(DorveToConstants.NoUserLicenseKeyInRegistry, keyPath, overrideKeyStoreRegistry, 25);
}
}
}
else
{
Log(DorveToConstants.LookingUserLicKey, keyPath, overrideKeyStoreRegistry, 30);
}
}
else
{
licenseKey = IsRegistryKey.GetStringValue(Registry.CurrentUser, keyPath, "");
if (String.IsNullOrEmpty(licenseKey))
{
Log(DorveToConstants.LookingUserLicKey, keyPath, overrideKeyStoreRegistry, 35);
if (Is32BitProcess())
{
Log(DorveToConstants.TryingIsKeyStore64Mod, keyPath, overrideKeyStoreRegistry, 40);
licenseKey = GetUser64License(name, false, overrideKeyStoreRegistry);
}
else
{
Log(DorveToConstants.TryingIsKeyStore32Mod, keyPath, overrideKeyStoreRegistry, 135);
licenseKey = GetUser32License(name, false, overrideKeyStoreRegistry);
}
if (String.IsNullOrEmpty(licenseKey))
{
licenseKey = IsRegistryKey.GetStringValue(Registry.LocalMachine, keyPath, "");
if (String.IsNullOrEmpty(licenseKey))
{
Log(DorveToConstants.TryingIsKeyStore, keyPath, overrideKeyStoreRegistry, 45);
if (Is32BitProcess())
{
Log(DorveToConstants.TryingIsKeyStore64Mod, keyPath, overrideKeyStoreRegistry, 50);
licenseKey = GetUser64License(name, true, overrideKeyStoreRegistry);
}
else
{
Log(DorveToConstants.TryingIsKeyStore32Mod, keyPath, overrideKeyStoreRegistry, 140);
licenseKey = GetUser32License(name, true, overrideKeyStoreRegistry);
}
}
else
{
Log(DorveToConstants.NoMachineLicenseKeyInRegistry, keyPath, overrideKeyStoreRegistry, 185);
}
}
}
else
{
Log(DorveToConstants.NoUserLicenseKeyInRegistry, keyPath, overrideKeyStoreRegistry, 55);
}
}
}
catch
{
}
// The last fallback applies only to 32-bit processes that found nothing.
if (String.IsNullOrEmpty(licenseKey))
{
if (Is32BitProcess())
{
Log(DorveToConstants.TryingIsKeyStore64Mod, "", overrideKeyStoreRegistry, 66);
licenseKey = GetLicenseFromIsKeyStoreUsingRegistryWow6432Api(name, favorMachineLevelLicenseKey, overrideKeyStoreRegistry);
}
}
return licenseKey;
}
#region Methodology for 64 bit process
/// <summary>
/// Probes RegistryWOW6432.GetStringValue on the preferred hive first and then the other hive. It
/// logs which hive matched, swallows all exceptions and returns empty when both reads are empty.
/// </summary>
static public string GetLicenseFromIsKeyStoreUsingRegistryWow6432Api(
string name,
bool favorMachineLevelLicenseKey,
string overrideKeyStoreRegistry)
{
string licenseKey = string.Empty;
try
{
string keyPath = string.Empty;
if (string.IsNullOrEmpty(overrideKeyStoreRegistry))
keyPath = Path.Combine(DorveToConstants.IsRegistryStorePrefix, name);
else
keyPath = Path.Combine(overrideKeyStoreRegistry, name);
keyPath = Path.Combine(keyPath, DorveToConstants.IsRegistryStoreRegistryValue);
if (favorMachineLevelLicenseKey)
{
licenseKey = RegistryWOW6432.GetStringValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
if (string.IsNullOrEmpty(licenseKey))
{
Log(DorveToConstants.NoMachineLicenseKeyInRegistry, keyPath, overrideKeyStoreRegistry, 65);
licenseKey = RegistryWOW6432.GetStringValue(RegHive.HKEY_CURRENT_USER, keyPath, "");
if (string.IsNullOrEmpty(licenseKey))
{
Log(DorveToConstants.NoUserLicenseKeyInRegistry, keyPath, overrideKeyStoreRegistry, 70);
}
else
{
Log(DorveToConstants.IsKeyStoreKeysAvailableInWow64Node, keyPath, overrideKeyStoreRegistry, 75);
}
}
else
{
Log(DorveToConstants.IsKeyStoreMachineFoundInWow64Node, keyPath, overrideKeyStoreRegistry, 80);
}
}
else
{
licenseKey = RegistryWOW6432.GetStringValue(RegHive.HKEY_CURRENT_USER, keyPath, "");
if (string.IsNullOrEmpty(licenseKey))
{
Log(DorveToConstants.NoUserLicenseKeyInRegistry, keyPath, overrideKeyStoreRegistry, 85);
licenseKey = RegistryWOW6432.GetStringValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
if (string.IsNullOrEmpty(licenseKey))
{
Log(DorveToConstants.NoMachineLicenseKeyInRegistry, keyPath, overrideKeyStoreRegistry, 90);
}
else
{
Log(DorveToConstants.IsKeyStoreMachineFoundInWow64Node, keyPath, overrideKeyStoreRegistry, 95);
}
}
else
{
Log(DorveToConstants.IsKeyStoreKeysAvailableInWow64Node, keyPath, overrideKeyStoreRegistry, 100);
}
}
}
catch (Exception)
{
}
return licenseKey;
}
/// <summary>
/// Passes read64 = true, which selects RegistryWOW6432.GetStringValue in RetrieveKeyFromRegistry.
/// </summary>
static public string GetUser64License(string name, bool machineLevelLicenseKey, string overrideKeyStoreRegistry)
{
return RetrieveKeyFromRegistry(name, machineLevelLicenseKey, overrideKeyStoreRegistry, true);
}
/// <summary>
/// Passes read64 = false, which selects RegistryWOW6432.GetString32Value.
/// </summary>
static public string GetUser32License(string name, bool machineLevelLicenseKey, string overrideKeyStoreRegistry)
{
return RetrieveKeyFromRegistry(name, machineLevelLicenseKey, overrideKeyStoreRegistry, false);
}
/// <summary>
/// Reads a single hive chosen by machineLevelLicenseKey, and read64 picks which RegistryWOW6432
/// reader to use. Exceptions are written to the console, and an empty string comes back.
/// </summary>
static public string RetrieveKeyFromRegistry(string name, bool machineLevelLicenseKey, string overrideKeyStoreRegistry, bool read64)
{
string licenseKey = string.Empty;
try
{
string keyPath = string.Empty;
if (string.IsNullOrEmpty(overrideKeyStoreRegistry))
keyPath = Path.Combine(DorveToConstants.IsRegistryStorePrefix, name);
else
keyPath = Path.Combine(overrideKeyStoreRegistry, name);
keyPath = Path.Combine(keyPath, DorveToConstants.IsRegistryStoreRegistryValue);
if (machineLevelLicenseKey)
{
if (read64)
{
licenseKey = RegistryWOW6432.GetStringValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
}
else
{
licenseKey = RegistryWOW6432.GetString32Value(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
}
if (string.IsNullOrEmpty(licenseKey))
{
Log(DorveToConstants.NoMachineKeyInRegistry, keyPath, overrideKeyStoreRegistry, 105);
}
else
{
Log(DorveToConstants.FoundMachineKeyInRegistry, keyPath, overrideKeyStoreRegistry, 110);
}
}
else
{
if (read64)
{
licenseKey = RegistryWOW6432.GetStringValue(RegHive.HKEY_CURRENT_USER, keyPath, "");
}
else
{
licenseKey = RegistryWOW6432.GetString32Value(RegHive.HKEY_CURRENT_USER, keyPath, "");
}
// An empty user-level result is retried through GetString32Value whatever read64 was.
if (string.IsNullOrEmpty(licenseKey))
{
licenseKey = RegistryWOW6432.GetString32Value(RegHive.HKEY_CURRENT_USER, keyPath, "");
}
if (string.IsNullOrEmpty(licenseKey))
{
Log(DorveToConstants.FoundUsr64KeyIn, keyPath, overrideKeyStoreRegistry, 115);
}
else
{
Log(DorveToConstants.FoundUsr32KeyIn, keyPath, overrideKeyStoreRegistry, 120);
}
}
}
catch (Exception ex)
{
Console.WriteLine(ex.Message);
}
return licenseKey;
}
#endregion
/// <summary>
/// A 64-bit process deletes the key from both views through RegDeleteKeyEx. A 32-bit process
/// deletes through IsRegistryKey.DeleteKey and then the 64-bit view. Only a return of exactly 5 or
/// a thrown exception makes the method return false; any other return code, nonzero included,
/// counts as success.
/// </summary>
static public bool DeleteKeys(
string name,
string overrideKeyStoreRegistry,
EStoreKeysOptions options,
out string errorMessage)
{
bool
deleted = true;
string
keyPath = string.Empty,
message = string.Empty;
errorMessage = string.Empty;
if (String.IsNullOrEmpty(overrideKeyStoreRegistry))
{
keyPath = Path.Combine(DorveToConstants.IsRegistryStorePrefix, name);
}
else
keyPath = Path.Combine(overrideKeyStoreRegistry, name);
keyPath = Path.Combine(keyPath, DorveToConstants.IsRegistryStoreRegistryValue);
if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
{
try
{
if (Is64BitProcess())
{
long
result = 0;
try
{
// The assignment inside the condition keeps the code so the message can include it.
if ((result = RegistryWOW6432.RegDeleteKeyEx(HKeyCurrentUser, keyPath, RegSAM.WOW64_32Key)) == 5)
{
message = string.Format(DorveToConstants.ErrorDeletingIsKeyStoreKeyUsr64, result);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 205);
deleted = false;
}
}
catch (Exception ex)
{
message = string.Format(DorveToConstants.ErrorDeletingIsKeyStoreKeyUsr64With, ex.Message);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 145);
deleted = false;
}
try
{
if ((result = RegistryWOW6432.RegDeleteKeyEx(HKeyCurrentUser, keyPath, RegSAM.WOW64_64Key)) == 5)
{
message = string.Format(DorveToConstants.ErrorDeletingIsKeyStoreKeyUsr32, result);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 210);
deleted = false;
}
}
catch (Exception ex)
{
message = string.Format(DorveToConstants.ErrorDeletingIsKeyStoreKeyUsr32With, ex.Message);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 150);
deleted = false;
}
}
else
{
try
{
IsRegistryKey.DeleteKey(Registry.CurrentUser, keyPath);
}
catch (Exception ex)
{
message = string.Format(DorveToConstants.ErrorDeletingIsKeyStoreKeyUsrWith, ex.Message);
deleted = false;
Log(message, keyPath, overrideKeyStoreRegistry, 155);
errorMessage += message;
}
try
{
long
result = 0;
if ((result = RegistryWOW6432.RegDeleteKeyEx(HKeyCurrentUser, keyPath, RegSAM.WOW64_64Key)) == 5)
{
message = string.Format(DorveToConstants.ErrorDeletingRegKeyWith64Mod, result);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 210);
deleted = false;
}
}
catch (Exception ex)
{
message = string.Format(DorveToConstants.ErrorDeletingRegKeyWith32Mod, ex.Message);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 190);
deleted = false;
}
}
}
catch (Exception ex)
{
// This outer catch adds to errorMessage and logs, but it leaves deleted unchanged.
message = string.Format(DorveToConstants.ErrDeletingIsKeyStoreKeyUsrWith, ex.Message);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 175);
}
}
if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
{
try
{
long
result = 0;
if (Is64BitProcess())
{
try
{
if ((result = RegistryWOW6432.RegDeleteKeyEx(HKeyLocalMachine, keyPath, RegSAM.WOW64_32Key)) == 5)
{
message = string.Format(DorveToConstants.ErrorDeletingRegKeyWith32ModMach, result);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 215);
deleted = false;
}
}
catch (Exception ex)
{
message = string.Format(DorveToConstants.ErrorDeletingRegKeyWith32ModMachWith, ex.Message);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 160);
deleted = false;
}
try
{
if ((result = RegistryWOW6432.RegDeleteKeyEx(HKeyLocalMachine, keyPath, RegSAM.WOW64_64Key)) == 5)
{
message = string.Format(DorveToConstants.ErrorDeletingRegKeyWith64ModMach, result);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 220);
deleted = false;
}
}
catch (Exception ex)
{
message = string.Format(DorveToConstants.ErrorDeletingIsKeyStoreKeyMach32With, ex.Message);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 165);
deleted = false;
}
}
else
{
try
{
IsRegistryKey.DeleteKey(Registry.LocalMachine, keyPath);
}
catch (Exception ex)
{
message = string.Format(DorveToConstants.ErrorDeletingRegKeyWith32ModMachWith, ex.Message);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 170);
deleted = false;
}
try
{
// The return code here is not checked, so only an exception marks this delete as failed.
RegistryWOW6432.RegDeleteKeyEx(HKeyLocalMachine, keyPath, RegSAM.WOW64_64Key);
}
catch (Exception ex)
{
message = string.Format(DorveToConstants.ErrorDeletingIsKeyStoreKeyMach32With, ex.Message);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 195);
deleted = false;
}
}
}
catch (Exception ex)
{
message = string.Format(DorveToConstants.ErrorDeletingRegKeyWithMod, ex.Message);
errorMessage += message;
Log(message, keyPath, overrideKeyStoreRegistry, 180);
deleted = false;
}
}
return deleted;
}
#region EventLog features
/// <summary>
/// IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one.
/// </summary>
static private bool Is64BitProcess()
{
if (IntPtr.Size >= 8)
{
return true;
}
return false;
}
/// <summary>
/// Always the opposite of Is64BitProcess.
/// </summary>
static private bool Is32BitProcess()
{
if (IntPtr.Size >= 8)
{
return false;
}
return true;
}
/// <summary>
/// Writes an Information event under EventSource. The entry text is ReadOverrideKeyStoreFrom
/// formatted with msg and the key path, and eventID identifies the calling site.
/// </summary>
static private void Log(string msg, string overrideKeyMsg, string overrideKeyStoreRegistry, int eventID)
{
if (string.IsNullOrEmpty(overrideKeyStoreRegistry))
{
LordenexLicense.LogEvent(EventLogEntryType.Information, eventID, EventSource, String.Format(DorveToConstants.ReadOverrideKeyStoreFrom, msg, overrideKeyMsg));
return;
}
LordenexLicense.LogEvent(EventLogEntryType.Information, eventID, EventSource, String.Format(DorveToConstants.ReadOverrideKeyStoreFrom, msg, overrideKeyMsg));
}
#endregion
}
}
