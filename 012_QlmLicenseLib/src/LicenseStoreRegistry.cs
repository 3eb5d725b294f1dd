/*
 * Writes, deletes, checks and reads a value under a per-CLSID registry key in the current-user and
 * local-machine hives. Every method builds the key path the same way: a base joined with the clsid
 * through SelfHolder145.xhj, then a fixed suffix. The base is rootPath, or a string-table default
 * when tcg(rootPath) holds. Write, delete and verify handle the per-user scope first and the
 * per-machine scope second, each gated by an EStoreKeysOptions flag, and fold failures into an out
 * message and a bool result. Reads try one hive and fall back to the other, or to helper
 * resolvers, when a read counts as a miss.
 */
using System;
using Microsoft.Win32;
using QlmLicenseLib;

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
class LicenseStoreRegistry
{
private const string StoreFlagValueName = "IsRegistryStore";
/// <summary>
/// These match the Win32 predefined handle values for HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER.
/// VerifyStoreKeys passes them to RegistryStatusReader.aerz, which takes raw handles rather than
/// RegistryKey objects.
/// </summary>
public static UIntPtr LocalMachineHandle = new UIntPtr(0x80000002);
public static UIntPtr CurrentUserHandle = new UIntPtr(0x80000001);

private const string ClassesKeyPath = "Software\\Classes\\CLSID";
private const string ElevationKeyName = "Elevation";
/// <summary>
/// Matches Win32 ERROR_ACCESS_DENIED. In VerifyStoreKeys only this status returned by aerz counts
/// as a failure; any other status passes.
/// </summary>
private const int AccessDeniedStatus = 5;

/// <summary>
/// Returns true when at least one requested scope was found or written. Per scope, the default
/// value is first handled through RegistryKeyChecker.aeqz and then through
/// RegistryValueChecker.aerf on a view chosen by PrivilegeChecker.aerd. A scope whose flag is
/// absent in options leaves its out flag false.
/// </summary>
public static bool WriteStoreKeys(string clsid, string value, EStoreKeysOptions options, bool checkElevation, string rootPath, out bool foundPerUser, out bool foundPerMachine, out string message)
{
// found is never changed, so each `flag || found` below simply sets that flag to true.
bool found = true;
foundPerUser = false;
foundPerMachine = false;
message = String.Empty;

string keyPath;
if ((StringHelper.tcg(rootPath)))
{
keyPath = (SelfHolder145.xhj(StringTable.Resolve(54416), clsid));
}
else
{
keyPath = (SelfHolder145.xhj(rootPath, clsid));
}
// With rootPath R and clsid C the path becomes xhj(xhj(R, C), suffix); the default base replaces R
// when tcg(rootPath) holds.
keyPath = (SelfHolder145.xhj(keyPath, StringTable.Resolve(54521)));
if (((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser))
{
try
{
if (!(RegistryKeyChecker.aeqz(Microsoft.Win32.Registry.CurrentUser, keyPath, "", value)))
{
DiagnosticLogger.aerb(StringTable.Resolve(55090), keyPath, rootPath, 230);
}
else
{
foundPerUser = (foundPerUser || found);
}

// Runs whether or not the aeqz call succeeded, and only in the per-user scope; the per-machine
// scope has no matching call.
InstanceHolder411.adwn(Microsoft.Win32.Registry.CurrentUser, keyPath);
// When aerd is true, the 32-bit view is checked only if checkElevation is set. When it is false,
// the 64-bit view at keyPath is checked unconditionally.
if ((PrivilegeChecker.aerd()))
{
if ((checkElevation))
{
string elevationPath;
// With a rootPath, SelfHolder0252.tlk derives the elevation path from keyPath and two string-table
// strings; otherwise keyPath is used unchanged.
if ((!(StringHelper.tcg(rootPath))))
{
elevationPath = (SelfHolder0252.tlk(keyPath, StringTable.Resolve(55049), StringTable.Resolve(55163)));
}
else
{
elevationPath = (keyPath);
}
if (!(RegistryValueChecker.aerf(RegHive.HKEY_CURRENT_USER, elevationPath, RegSAM.WOW64_32Key, "", value)))
{
message = (StringJoiner.szx(message, MessageFormatter2.tad(StringTable.Resolve(54836), elevationPath, value)));
DiagnosticLogger.aerb(message, elevationPath, rootPath, 235);
}
else
{
foundPerUser = (foundPerUser || found);
}
}
}
else
{
// An exception caught here is only logged and leaves foundPerUser as it was, unlike the outer
// catch below.
try
{
if (!(RegistryValueChecker.aerf(RegHive.HKEY_CURRENT_USER, keyPath, RegSAM.WOW64_64Key, "", value)))
{
DiagnosticLogger.aerb(StringTable.Resolve(54874), keyPath, rootPath, 240);
}
else
{
foundPerUser = (foundPerUser || found);
}
}
catch (Exception ex)
{
DiagnosticLogger.aerb(MessageFormatter.szv(StringTable.Resolve(54939), ExceptionFormatter.taw(ex)), keyPath, rootPath, 241);
}
}
}
catch (Exception ex)
{
message = (StringJoiner.szx(message, MessageFormatter.szv(StringTable.Resolve(55004), ExceptionFormatter.taw(ex))));
DiagnosticLogger.aerb(message, keyPath, rootPath, 245);
// Clears the flag even if the aeqz step had already set it, so any escaped exception makes this
// scope count as not found.
foundPerUser = false;
}
}
// Mirrors the per-user block against LocalMachine and HKEY_LOCAL_MACHINE.
if (((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine))
{
try
{
if (!(RegistryKeyChecker.aeqz(Microsoft.Win32.Registry.LocalMachine, keyPath, "", value)))
{
DiagnosticLogger.aerb(StringTable.Resolve(53544), keyPath, rootPath, 250);
}
else
{
foundPerMachine = (foundPerMachine || found);
}

if ((PrivilegeChecker.aerd()))
{
if ((checkElevation))
{
string elevationPath;
if ((!(StringHelper.tcg(rootPath))))
{
elevationPath = (SelfHolder0252.tlk(keyPath, StringTable.Resolve(55049), StringTable.Resolve(55163)));
}
else
{
elevationPath = (keyPath);
}
if (!(RegistryValueChecker.aerf(RegHive.HKEY_LOCAL_MACHINE, elevationPath, RegSAM.WOW64_32Key, "", value)))
{
message = (StringJoiner.szx(message, MessageFormatter2.tad(StringTable.Resolve(53510), keyPath, value)));
DiagnosticLogger.aerb(message, elevationPath, rootPath, 255);
}
else
{
foundPerMachine = (foundPerMachine || found);
}
}
}
else
{
try
{
if (!(RegistryValueChecker.aerf(RegHive.HKEY_LOCAL_MACHINE, keyPath, RegSAM.WOW64_64Key, "", value)))
{
DiagnosticLogger.aerb(StringTable.Resolve(53582), keyPath, rootPath, 260);
}
else
{
foundPerMachine = (foundPerMachine || found);
}
}
catch (Exception ex)
{
DiagnosticLogger.aerb(MessageFormatter.szv(StringTable.Resolve(53743), ExceptionFormatter.taw(ex)), keyPath, rootPath, 261);
}
}
}
catch (Exception ex)
{
message = (StringJoiner.szx(message, MessageFormatter.szv(StringTable.Resolve(53252), ExceptionFormatter.taw(ex))));
DiagnosticLogger.aerb(message, keyPath, rootPath, 265);
foundPerMachine = false;
}
}
// For example, per-user succeeds and the per-machine block throws: foundPerUser is true,
// foundPerMachine is false, message holds the exception text, and the method returns true.
return foundPerUser || foundPerMachine;
}

/// <summary>
/// Both per-scope flags start true, so a scope not requested in options reports true. The return
/// values of aeqz and aerf are discarded; only an exception marks a scope, and the overall result,
/// as failed.
/// </summary>
public static bool DeleteStoreKeys(string clsid, string value, EStoreKeysOptions options, string rootPath, out bool perUserOk, out bool perMachineOk, out string message)
{
bool succeeded = true;
perUserOk = true;
perMachineOk = true;
message = String.Empty;
string keyPath = String.Empty;
if ((StringHelper.tcg(rootPath)))
{
keyPath = (SelfHolder145.xhj(StringTable.Resolve(60567), clsid));
}
else
{
keyPath = (SelfHolder145.xhj(rootPath, clsid));
}
keyPath = (SelfHolder145.xhj(keyPath, StringTable.Resolve(61080)));
if (((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser))
{
try
{
RegistryKeyChecker.aeqz(Microsoft.Win32.Registry.CurrentUser, keyPath, "", value);
RegistryValueChecker.aerf(RegHive.HKEY_CURRENT_USER, keyPath, RegSAM.WOW64_32Key, "", value);
}
catch (Exception)
{
// The per-user message carries no exception text because the exception is not captured, whereas
// the per-machine catch below appends it.
message = (StringJoiner.szx(message, SelfHolder0432.tmv(StringTable.Resolve(59869), default(ReadOnlySpan<object>))));
succeeded = false;
perUserOk = false;
}
}
if (((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine))
{
try
{
RegistryKeyChecker.aeqz(Microsoft.Win32.Registry.LocalMachine, keyPath, "", value);
RegistryValueChecker.aerf(RegHive.HKEY_LOCAL_MACHINE, keyPath, RegSAM.WOW64_32Key, "", value);
}
catch (Exception ex)
{
message = (StringJoiner.szx(message, MessageFormatter.szv(StringTable.Resolve(58882), ExceptionFormatter.taw(ex))));
succeeded = false;
perMachineOk = false;
}
}
return succeeded;
}

/// <summary>
/// Delegates to StoreKeyLoader.aerh, passing false as its second argument.
/// </summary>
public static string ReadKeyValue(string clsid, string rootPath)
{
string value = null;
value = (StoreKeyLoader.aerh(clsid, false, rootPath));
return value;
}

/// <summary>
/// Returns the first non-miss result from a chain of attempts. The requested hive is read first; on
/// a miss the path goes through aern when RegistryWriteChecker.aerl is true and aerp otherwise.
/// Then the other hive is read and handled the same way, and finally fje.aerr is called.
/// </summary>
public static string ResolveStoreKey(string clsid, bool perMachine, string rootPath)
{
string result = string.Empty;
try
{
string keyPath = string.Empty;
if ((StringHelper.tcg(rootPath)))
{
keyPath = (SelfHolder145.xhj(StringTable.Resolve(62601), clsid));
}
else
{
keyPath = (SelfHolder145.xhj(rootPath, clsid));
}
keyPath = (SelfHolder145.xhj(keyPath, StringTable.Resolve(62706)));

if ((perMachine))
{
// Reads the default value of the key. A result for which tcg holds is treated as a miss and starts
// the fallback chain.
result = (RegistryReader.aerj(Microsoft.Win32.Registry.LocalMachine, keyPath, ""));
if ((StringHelper.tcg(result)))
{
DiagnosticLogger.aerb(StringTable.Resolve(63272), keyPath, rootPath, 5);
// aerl picks between building (aern) and resolving (aerp) the value for the local-machine scope;
// the same choice repeats for each later fallback step.
if ((RegistryWriteChecker.aerl()))
{
DiagnosticLogger.aerb(StringTable.Resolve(3740), keyPath, rootPath, 10);
result = (KeyPathBuilder.aern(clsid, true, rootPath));
}
else
{
DiagnosticLogger.aerb(StringTable.Resolve(2325), keyPath, rootPath, 130);
result = (KeyPathResolver.aerp(clsid, true, rootPath));
}

// Only if the local-machine fallback also misses does the current-user hive get read.
if ((StringHelper.tcg(result)))
{
result = (RegistryReader.aerj(Microsoft.Win32.Registry.CurrentUser, keyPath, ""));
if ((StringHelper.tcg(result)))
{
DiagnosticLogger.aerb(StringTable.Resolve(2382), keyPath, rootPath, 15);
if ((RegistryWriteChecker.aerl()))
{
DiagnosticLogger.aerb(StringTable.Resolve(3740), keyPath, rootPath, 20);
result = (KeyPathBuilder.aern(clsid, false, rootPath));
}
else
{
DiagnosticLogger.aerb(StringTable.Resolve(2325), keyPath, rootPath, 130);
result = (KeyPathResolver.aerp(clsid, false, rootPath));
}
}
else
{
DiagnosticLogger.aerb(StringTable.Resolve(2453), keyPath, rootPath, 25);
}
}
}
else
{
// A direct hit in the local-machine hive is only logged; result is returned as read.
DiagnosticLogger.aerb(StringTable.Resolve(2524), keyPath, rootPath, 30);
}
}
else
{
// Same chain as the per-machine branch with the hive order reversed: current user first, local
// machine second.
result = (RegistryReader.aerj(Microsoft.Win32.Registry.CurrentUser, keyPath, ""));
if ((StringHelper.tcg(result)))
{
DiagnosticLogger.aerb(StringTable.Resolve(2382), keyPath, rootPath, 35);
if ((RegistryWriteChecker.aerl()))
{
DiagnosticLogger.aerb(StringTable.Resolve(3740), keyPath, rootPath, 40);
result = (KeyPathBuilder.aern(clsid, false, rootPath));
}
else
{
DiagnosticLogger.aerb(StringTable.Resolve(2325), keyPath, rootPath, 135);
result = (KeyPathResolver.aerp(clsid, false, rootPath));
}

if ((StringHelper.tcg(result)))
{
result = (RegistryReader.aerj(Microsoft.Win32.Registry.LocalMachine, keyPath, ""));
if ((StringHelper.tcg(result)))
{
DiagnosticLogger.aerb(StringTable.Resolve(63272), keyPath, rootPath, 45);
if ((RegistryWriteChecker.aerl()))
{
DiagnosticLogger.aerb(StringTable.Resolve(3740), keyPath, rootPath, 50);
result = (KeyPathBuilder.aern(clsid, true, rootPath));
}
else
{
DiagnosticLogger.aerb(StringTable.Resolve(2325), keyPath, rootPath, 140);
result = (KeyPathResolver.aerp(clsid, true, rootPath));
}
}
else
{
DiagnosticLogger.aerb(StringTable.Resolve(2051), keyPath, rootPath, 185);
}
}
}
else
{
DiagnosticLogger.aerb(StringTable.Resolve(2453), keyPath, rootPath, 55);
}
}
}
catch { }

// Runs after the try as well, so it also covers a result left as a miss by an exception swallowed
// above; it applies only when aerl is true.
if ((StringHelper.tcg(result)) && (RegistryWriteChecker.aerl()))
{
DiagnosticLogger.aerb(StringTable.Resolve(3740), "", rootPath, 66);
result = (fje.aerr(clsid, perMachine, rootPath));
}
return result;
}

/// <summary>
/// Reads the default value through RegistryStringReader.aert, trying the requested hive first and
/// the other hive on a miss, with no resolver fallback. Exceptions are swallowed, and result keeps
/// whatever was last assigned.
/// </summary>
public static string ReadRegistryValue(string clsid, bool perMachine, string rootPath)
{
string result = string.Empty;
try
{
string keyPath = string.Empty;
if ((StringHelper.tcg(rootPath)))
{
keyPath = (SelfHolder145.xhj(StringTable.Resolve(1286), clsid));
}
else
{
keyPath = (SelfHolder145.xhj(rootPath, clsid));
}
keyPath = (SelfHolder145.xhj(keyPath, StringTable.Resolve(7490)));

if ((perMachine))
{
result = (RegistryStringReader.aert(RegHive.HKEY_LOCAL_MACHINE, keyPath, ""));
if ((StringHelper.tcg(result)))
{
DiagnosticLogger.aerb(StringTable.Resolve(7286), keyPath, rootPath, 65);
// The other hive's result replaces the miss even if it is a miss too; only the log message
// differs.
result = (RegistryStringReader.aert(RegHive.HKEY_CURRENT_USER, keyPath, ""));
if ((StringHelper.tcg(result)))
{
DiagnosticLogger.aerb(StringTable.Resolve(5585), keyPath, rootPath, 70);
}
else
{
DiagnosticLogger.aerb(StringJoiner.szx(StringTable.Resolve(5123), result), keyPath, rootPath, 75);
}
}
else
{
DiagnosticLogger.aerb(StringTable.Resolve(5195), keyPath, rootPath, 80);
}
}
else
{
result = (RegistryStringReader.aert(RegHive.HKEY_CURRENT_USER, keyPath, ""));
if ((StringHelper.tcg(result)))
{
DiagnosticLogger.aerb(StringTable.Resolve(5947), keyPath, rootPath, 85);
result = (RegistryStringReader.aert(RegHive.HKEY_LOCAL_MACHINE, keyPath, ""));
if ((StringHelper.tcg(result)))
{
DiagnosticLogger.aerb(StringTable.Resolve(6052), keyPath, rootPath, 90);
}
else
{
DiagnosticLogger.aerb(StringTable.Resolve(5195), keyPath, rootPath, 95);
}
}
else
{
DiagnosticLogger.aerb(StringJoiner.szx(StringTable.Resolve(4537), result), keyPath, rootPath, 100);
}
}
}
catch { }

return result;
}

/// <summary>
/// Identical to LookupStoredPath except that aerv receives true as its last argument.
/// </summary>
public static string LookupStoredValue(string clsid, bool perMachine, string rootPath)
{
string storedPath = null;
storedPath = (StoreValueLoader.aerv(clsid, perMachine, rootPath, true));
return storedPath;
}

/// <summary>
/// Passes false as aerv's last argument; otherwise the same as LookupStoredValue.
/// </summary>
public static string LookupStoredPath(string clsid, bool perMachine, string rootPath)
{
string storedVersion = null;
storedVersion = (StoreValueLoader.aerv(clsid, perMachine, rootPath, false));
return storedVersion;
}

/// <summary>
/// Reads the default value from one hive only. readAsString chooses RegistryStringReader.aert over
/// RegistryKeyReader.aerx. The per-machine branch has no retry; the per-user branch retries once
/// with aerx.
/// </summary>
public static string ReadStoredKey(string clsid, bool perMachine, string rootPath, bool readAsString)
{
string result = String.Empty;
try
{
string keyPath = string.Empty;
if ((StringHelper.tcg(rootPath)))
{
keyPath = (SelfHolder145.xhj(StringTable.Resolve(4296), clsid));
}
else
{
keyPath = (SelfHolder145.xhj(rootPath, clsid));
}
keyPath = (SelfHolder145.xhj(keyPath, StringTable.Resolve(4891)));

if ((perMachine))
{
if ((readAsString))
{
result = (RegistryStringReader.aert(RegHive.HKEY_LOCAL_MACHINE, keyPath, ""));
}
else
{
result = (RegistryKeyReader.aerx(RegHive.HKEY_LOCAL_MACHINE, keyPath, ""));
}
if ((StringHelper.tcg(result)))
{
DiagnosticLogger.aerb(StringTable.Resolve(4881), keyPath, rootPath, 105);
}
else
{
DiagnosticLogger.aerb(StringTable.Resolve(4952), keyPath, rootPath, 110);
}
}
else
{
if ((readAsString))
{
result = (RegistryStringReader.aert(RegHive.HKEY_CURRENT_USER, keyPath, ""));
}
else
{
result = (RegistryKeyReader.aerx(RegHive.HKEY_CURRENT_USER, keyPath, ""));
}
// On a per-user miss, aerx is tried. When readAsString is false, this repeats the same call.
if ((StringHelper.tcg(result)))
{
result = (RegistryKeyReader.aerx(RegHive.HKEY_CURRENT_USER, keyPath, ""));
}
if ((StringHelper.tcg(result)))
{
DiagnosticLogger.aerb(StringTable.Resolve(10624), keyPath, rootPath, 115);
}
else
{
DiagnosticLogger.aerb(StringJoiner.szx(StringTable.Resolve(10281), result), keyPath, rootPath, 120);
}
}
}
catch (Exception ex)
{
// The exception text goes to SelfHolder0332.tma instead of being thrown, and result keeps its last
// assigned value.
SelfHolder0332.tma(ExceptionFormatter.taw(ex));
}

return result;
}

/// <summary>
/// Returns false when any step in a requested scope fails. With aerd true, it queries the key's
/// status through both the 32-bit and 64-bit views. Otherwise it calls aesb on the key and then
/// queries only the 64-bit view. Each failure appends an entry to message.
/// </summary>
public static bool VerifyStoreKeys(string clsid, string rootPath, EStoreKeysOptions options, out string message)
{
bool succeeded = true;
string keyPath = string.Empty;
string entry = string.Empty;
message = string.Empty;

if ((StringHelper.tcg(rootPath)))
{
keyPath = (SelfHolder145.xhj(StringTable.Resolve(9980), clsid));
}
else
{
keyPath = (SelfHolder145.xhj(rootPath, clsid));
}
keyPath = (SelfHolder145.xhj(keyPath, StringTable.Resolve(9938)));
if (((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser))
{
try
{
// The same status variable is reused for both views; each try assigns it before comparing.
if ((PrivilegeChecker.aerd()))
{
long status = 0;
try
{
// Only AccessDeniedStatus fails here; any other status returned by aerz is accepted silently.
if ((status = RegistryStatusReader.aerz(CurrentUserHandle, keyPath, RegSAM.WOW64_32Key)) == AccessDeniedStatus)
{
entry = (MessageFormatter.szv(StringTable.Resolve(16224), (object)status));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 205);
succeeded = false;
}
}
catch (Exception ex)
{
entry = (MessageFormatter.szv(StringTable.Resolve(16289), ExceptionFormatter.taw(ex)));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 145);
succeeded = false;
}

try
{
if ((status = RegistryStatusReader.aerz(CurrentUserHandle, keyPath, RegSAM.WOW64_64Key)) == AccessDeniedStatus)
{
entry = (MessageFormatter.szv(StringTable.Resolve(16320), (object)status));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 210);
succeeded = false;
}
}
catch (Exception ex)
{
entry = (MessageFormatter.szv(StringTable.Resolve(15873), ExceptionFormatter.taw(ex)));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 150);
succeeded = false;
}
}
else
{
try
{
// An exception from aesb is recorded, but the 64-bit status check below still runs.
RegistryKeyDeleter.aesb(Microsoft.Win32.Registry.CurrentUser, keyPath);
}
catch (Exception ex)
{
entry = (MessageFormatter.szv(StringTable.Resolve(16070), ExceptionFormatter.taw(ex)));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 155);
succeeded = false;
}
try
{
long status = 0;
if ((status = RegistryStatusReader.aerz(CurrentUserHandle, keyPath, RegSAM.WOW64_64Key)) == AccessDeniedStatus)
{
entry = (MessageFormatter.szv(StringTable.Resolve(14700), (object)status));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 210);
succeeded = false;
}
}
catch (Exception ex)
{
entry = (MessageFormatter.szv(StringTable.Resolve(14488), ExceptionFormatter.taw(ex)));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 190);
succeeded = false;
}
}
}
catch (Exception ex)
{
entry = (MessageFormatter.szv(StringTable.Resolve(15139), ExceptionFormatter.taw(ex)));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 175);
}
}

// Repeats the per-user checks against LocalMachineHandle and LocalMachine. Here the outer catch
// also sets succeeded to false.
if (((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine))
{
try
{
if ((PrivilegeChecker.aerd()))
{
long status = 0;
try
{
if ((status = RegistryStatusReader.aerz(LocalMachineHandle, keyPath, RegSAM.WOW64_32Key)) == AccessDeniedStatus)
{
entry = (MessageFormatter.szv(StringTable.Resolve(15335), (object)status));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 215);
succeeded = false;
}
}
catch (Exception ex)
{
entry = (MessageFormatter.szv(StringTable.Resolve(14863), ExceptionFormatter.taw(ex)));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 160);
succeeded = false;
}
try
{
if ((status = RegistryStatusReader.aerz(LocalMachineHandle, keyPath, RegSAM.WOW64_64Key)) == AccessDeniedStatus)
{
entry = (MessageFormatter.szv(StringTable.Resolve(13725), (object)status));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 220);
succeeded = false;
}
}
catch (Exception ex)
{
entry = (MessageFormatter.szv(StringTable.Resolve(13771), ExceptionFormatter.taw(ex)));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 165);
succeeded = false;
}
}
else
{
try
{
// As in the per-user branch, a failure here does not stop the following status check.
RegistryKeyDeleter.aesb(Microsoft.Win32.Registry.LocalMachine, keyPath);
}
catch (Exception ex)
{
entry = (MessageFormatter.szv(StringTable.Resolve(13325), ExceptionFormatter.taw(ex)));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 170);
succeeded = false;
}

try
{
// An access-denied status or an exception marks this step as failed.
if (RegistryStatusReader.aerz(LocalMachineHandle, keyPath, RegSAM.WOW64_64Key) == AccessDeniedStatus)
{
succeeded = false;
}
}
catch (Exception ex)
{
entry = (MessageFormatter.szv(StringTable.Resolve(13771), ExceptionFormatter.taw(ex)));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 195);
succeeded = false;
}
}
}
catch (Exception ex)
{
// Catches anything escaping the inner blocks, such as an exception from aerd, and fails the whole
// call.
entry = (MessageFormatter.szv(StringTable.Resolve(19589), ExceptionFormatter.taw(ex)));
message = (StringJoiner.szx(message, entry));
DiagnosticLogger.aerb(entry, keyPath, rootPath, 180);
succeeded = false;
}
}

return succeeded;
}
}
