/*
 * Builds a registry key path from a CLSID and an optional base path, then probes, reads or acts on
 * values under that path in the current-user and local-machine hives, often in both the 32-bit and
 * 64-bit registry views. Every public method that builds a path uses the same recipe: a
 * StringTable default or basePath, then clsid, then a StringTable suffix, all joined with
 * PathCombiner.vim. The read methods try one hive first and fall back to the other while
 * StringChecks.vho holds for the result. The probe and delete methods act on each hive chosen by
 * the EStoreKeysOptions flags and fold the result of each step into out flags and an accumulated
 * message. Most steps also pass the path, basePath and a number tied to that call site to
 * HolderNode036.abyh.
 */
using System;
using Microsoft.Win32;
using QlmLicenseLib;

/// <summary>
/// SupportedOSPlatform("windows") makes the platform analyzer flag calls to this class from code
/// that is not guarded for Windows, which fits its use of Microsoft.Win32 registry types.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
class RegistryStoreHelper
{
    private const string RegistryStoreValueName = "IsRegistryStore";
    private const string ClsidKeyPath = "Software\\Classes\\CLSID";
    private const string ElevationKeyName = "Elevation";
    /// <summary>
    /// 5 is the Win32 ERROR_ACCESS_DENIED code, and DeleteStoreKeys compares statuses against the
    /// literal 5L, which equals this value.
    /// </summary>
    private const int AccessDeniedCode = 5;
    /// <summary>
    /// 0x80000002 and 0x80000001 are the Win32 predefined handle values for HKEY_LOCAL_MACHINE and
    /// HKEY_CURRENT_USER. DeleteStoreKeys passes these as raw nuint handles to HolderNode047.abzd
    /// instead of the managed Registry keys.
    /// </summary>
    public static nuint HkeyLocalMachine = 0x80000002u;
    public static nuint HkeyCurrentUser = 0x80000001u;

    /// <summary>
    /// Probes the store value in each hive selected by options and returns true when either
    /// userStoreOk or machineStoreOk ends true. Because results are OR-ed in, one successful probe
    /// marks a hive OK even if a later view check fails. Only an exception that reaches a hive's
    /// outer catch resets that hive's flag to false. message collects text only from 32-bit view
    /// failures and outer exceptions; other failures go only to HolderNode036.abyh.
    /// </summary>
    public static bool RemoveRegistryStoreKeys(string clsid, string valueName, EStoreKeysOptions options, bool checkWow6432, string basePath, out bool userStoreOk, out bool machineStoreOk, out string message)
    {

        // granted is never reassigned, so each "flag |= granted" below simply sets the flag to
        // true.
        bool granted = true;

        userStoreOk = false;
        machineStoreOk = false;
        message = string.Empty;
        string keyPath;
        // When StringChecks.vho(basePath) holds, a StringTable default is used in place of
        // basePath. Either way, clsid and then a suffix are appended, so basePath B and clsid C
        // give vim(vim(B, C), suffix).
        if (StringChecks.vho(basePath))
        {
            keyPath = PathCombiner.vim((StringTable.uza(21381)), clsid);
        }
        else
        {
            keyPath = PathCombiner.vim(basePath, clsid);
        }
        keyPath = PathCombiner.vim(keyPath, StringTable.uza(21040));
        // This is a full flag test: the block runs only when every bit of EStoreKeysPerUser is set
        // in options. The per-machine test below is independent, so both blocks, one block or
        // neither may run.
        if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
        {
            try
            {
                // A false probe is logged with 230 but changes neither userStoreOk nor message.
                // The flag therefore stays false unless a later view check succeeds.
                if (!RegistryKeyProbe.wbe(Registry.CurrentUser, keyPath, "", valueName))
                {
                    HolderNode036.abyh((StringTable.uza(23922)), keyPath, basePath, 230);
                }
                else
                {
                    userStoreOk |= granted;
                }
                // Only the per-user branch calls RegistryKeyOpener2.wgs after the probe. An
                // exception from this call jumps to the outer catch and clears userStoreOk, even
                // if the probe above succeeded.
                RegistryKeyOpener2.wgs(Registry.CurrentUser, keyPath);
                // HolderNode037.abyj decides which view is checked. When it holds, the 32-bit view
                // is checked, and only if checkWow6432 is set; otherwise the 64-bit view is
                // checked unconditionally.
                if (HolderNode037.abyj())
                {
                    if (checkWow6432)
                    {
                        // With a custom basePath, one StringTable substring of keyPath is replaced
                        // by another before the 32-bit view lookup. With the default base, the
                        // path is used unchanged.
                        var wowPath = (!(StringChecks.vho(basePath)) ? StringReplacer.vro(keyPath, StringTable.uza(23900), StringTable.uza(23856)) : keyPath);
                        if (!(HolderNode038.abyl(RegHive.HKEY_CURRENT_USER, wowPath, RegSAM.WOW64_32Key, "", valueName)))
                        {
                            // This failure is appended to message, and the whole accumulated
                            // message, including any earlier text, is what abyh receives.
                            message = StringConcatenator.vms(message, MessageFormatter4.vxo(StringTable.uza(23851), wowPath, valueName));
                            HolderNode036.abyh(message, wowPath, basePath, 235);
                        }
                        else
                        {
                            userStoreOk |= granted;
                        }
                    }
                }
                else
                {
                    // This inner catch stops a 64-bit view exception from reaching the outer
                    // catch, so userStoreOk keeps whatever the first probe set.
                    try
                    {
                        if (!(HolderNode038.abyl(RegHive.HKEY_CURRENT_USER, keyPath, RegSAM.WOW64_64Key, "", valueName)))
                        {
                            HolderNode036.abyh((StringTable.uza(24044)), keyPath, basePath, 240);
                        }
                        else
                        {
                            userStoreOk |= granted;
                        }
                    }
                    catch (Exception ex)
                    {
                        HolderNode036.abyh(MessageFormatter2.viu(StringTable.uza(23972), ExceptionFormatter.viw(ex)), keyPath, basePath, 241);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception that escapes the per-user steps discards earlier successes for
                // this hive and appends the formatted exception to message.
                userStoreOk = false;
                message = StringConcatenator.vms(message, MessageFormatter2.viu(StringTable.uza(24493), ExceptionFormatter.viw(ex)));
                HolderNode036.abyh(message, keyPath, basePath, 245);
            }
        }
        // Mirrors the per-user block against LocalMachine and HKEY_LOCAL_MACHINE, with abyh
        // numbers 250 to 265 and no RegistryKeyOpener2.wgs call.
        if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
        {
            try
            {
                if (!RegistryKeyProbe.wbe(Registry.LocalMachine, keyPath, "", valueName))
                {
                    HolderNode036.abyh((StringTable.uza(24311)), keyPath, basePath, 250);
                }
                else
                {
                    machineStoreOk |= granted;
                }
                if (HolderNode037.abyj())
                {
                    if (checkWow6432)
                    {
                        var wowPath = (!(StringChecks.vho(basePath)) ? StringReplacer.vro(keyPath, StringTable.uza(23900), StringTable.uza(23856)) : keyPath);
                        if (!(HolderNode038.abyl(RegHive.HKEY_LOCAL_MACHINE, wowPath, RegSAM.WOW64_32Key, "", valueName)))
                        {
                            message = StringConcatenator.vms(message, MessageFormatter4.vxo(StringTable.uza(24285), wowPath, valueName));
                            HolderNode036.abyh(message, wowPath, basePath, 255);
                        }
                        else
                        {
                            machineStoreOk |= granted;
                        }
                    }
                }
                else
                {
                    try
                    {
                        if (!(HolderNode038.abyl(RegHive.HKEY_LOCAL_MACHINE, keyPath, RegSAM.WOW64_64Key, "", valueName)))
                        {
                            HolderNode036.abyh((StringTable.uza(24194)), keyPath, basePath, 260);
                        }
                        else
                        {
                            machineStoreOk |= granted;
                        }
                    }
                    catch (Exception ex)
                    {
                        HolderNode036.abyh(MessageFormatter2.viu(StringTable.uza(16729), ExceptionFormatter.viw(ex)), keyPath, basePath, 261);
                    }
                }
            }
            catch (Exception ex)
            {
                machineStoreOk = false;
                message = StringConcatenator.vms(message, MessageFormatter2.viu(StringTable.uza(16641), ExceptionFormatter.viw(ex)));
                HolderNode036.abyh(message, keyPath, basePath, 265);
            }
        }
        // This is a non-short-circuit OR of two bools that are already computed, so it behaves
        // like ||. With neither option flag set, it returns false.
        return userStoreOk | machineStoreOk;
    }

    /// <summary>
    /// Calls the probe on the default view and HolderNode038.abyl on the 32-bit view for each
    /// selected hive, and ignores both return values, so only an exception counts as failure. The
    /// flags start true, so a hive not selected by options reports true. With no flags set, the
    /// method returns true with an empty message.
    /// </summary>
    public static bool TryDeleteStoreKeys(string clsid, string valueName, EStoreKeysOptions options, string basePath, out bool userStoreOk, out bool machineStoreOk, out string message)
    {
        bool result = true;
        userStoreOk = true;
        machineStoreOk = true;
        message = string.Empty;
        string keyPath;
        if (StringChecks.vho(basePath))
        {
            keyPath = PathCombiner.vim((StringTable.uza(18298)), clsid);
        }
        else
        {
            keyPath = PathCombiner.vim(basePath, clsid);
        }
        keyPath = PathCombiner.vim(keyPath, StringTable.uza(18232));
        if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
        {
            try
            {
                // wbe runs before abyl, so if wbe throws, abyl is skipped for this hive.
                RegistryKeyProbe.wbe(Registry.CurrentUser, keyPath, "", valueName);
                HolderNode038.abyl(RegHive.HKEY_CURRENT_USER, keyPath, RegSAM.WOW64_32Key, "", valueName);
            }
            catch (Exception)
            {
                // ReadOnlySpan<object>.Empty supplies no format arguments, so this per-user
                // failure text carries no exception detail, unlike the per-machine catch below.
                message = StringConcatenator.vms(message, MessageFormatter3.vmg(StringTable.uza(19800), ReadOnlySpan<object>.Empty));
                result = false;
                userStoreOk = false;
            }
        }
        if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
        {
            try
            {
                RegistryKeyProbe.wbe(Registry.LocalMachine, keyPath, "", valueName);
                HolderNode038.abyl(RegHive.HKEY_LOCAL_MACHINE, keyPath, RegSAM.WOW64_32Key, "", valueName);
            }
            catch (Exception ex)
            {
                message = StringConcatenator.vms(message, MessageFormatter2.viu(StringTable.uza(19752), ExceptionFormatter.viw(ex)));
                result = false;
                machineStoreOk = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Thin wrapper that passes false as the second argument of HolderNode039.abyn.
    /// </summary>
    public static string ResolveStoreValue(string clsid, string basePath)
    {
        string value = HolderNode039.abyn(clsid, false, basePath);
        return value;
    }

    /// <summary>
    /// Reads the store value from the hive chosen by perMachine and falls back while
    /// StringChecks.vho holds for the result. For perMachine true, the order is: LocalMachine via
    /// RegistryValueReader.was, then HolderNode041.abyr or HolderNode042.abyt (chosen by
    /// HolderNode040.abyp) with true, then CurrentUser via was, then abyr or abyt with false.
    /// perMachine false runs the same steps starting from CurrentUser, and the first result for
    /// which vho does not hold ends the chain.
    /// </summary>
    public static string ReadStoreValue(string clsid, bool perMachine, string basePath)
    {
        string value = string.Empty;
        // The bare catch below swallows every exception, so value keeps whatever the last
        // completed assignment produced, possibly the initial string.Empty.
        try
        {
            string keyPath = string.Empty;
            if (StringChecks.vho(basePath))
            {
                keyPath = PathCombiner.vim(StringTable.uza(20236), clsid);
            }
            else
            {
                keyPath = PathCombiner.vim(basePath, clsid);
            }
            keyPath = PathCombiner.vim(keyPath, StringTable.uza(20434));
            if (perMachine)
            {
                value = RegistryValueReader.was(Registry.LocalMachine, keyPath, "");
                if (StringChecks.vho(value))
                {
                    HolderNode036.abyh((StringTable.uza(29319)), keyPath, basePath, 5);
                    if (HolderNode040.abyp())
                    {
                        HolderNode036.abyh((StringTable.uza(29959)), keyPath, basePath, 10);
                        value = HolderNode041.abyr(clsid, true, basePath);
                    }
                    else
                    {
                        // The number 130 is used both here and at the matching CurrentUser
                        // fallback below, so it does not tell those two calls apart.
                        HolderNode036.abyh((StringTable.uza(30152)), keyPath, basePath, 130);
                        value = HolderNode042.abyt(clsid, true, basePath);
                    }
                    // The other hive is tried only if the alternative reader also left vho
                    // holding.
                    if (StringChecks.vho(value))
                    {
                        value = RegistryValueReader.was(Registry.CurrentUser, keyPath, "");
                        if (StringChecks.vho(value))
                        {
                            HolderNode036.abyh((StringTable.uza(29793)), keyPath, basePath, 15);
                            if (HolderNode040.abyp())
                            {
                                HolderNode036.abyh((StringTable.uza(29959)), keyPath, basePath, 20);
                                value = HolderNode041.abyr(clsid, false, basePath);
                            }
                            else
                            {
                                HolderNode036.abyh((StringTable.uza(30152)), keyPath, basePath, 130);
                                value = HolderNode042.abyt(clsid, false, basePath);
                            }
                        }
                        else
                        {
                            HolderNode036.abyh((StringTable.uza(30286)), keyPath, basePath, 25);
                        }
                    }
                }
                else
                {
                    // Reached when the first LocalMachine read already passes. No fallback runs,
                    // and the final check after the try is skipped because vho no longer holds.
                    HolderNode036.abyh((StringTable.uza(30404)), keyPath, basePath, 30);
                }
            }
            else
            {
                // Mirror of the perMachine branch: CurrentUser first, then the alternative reader
                // with false, then LocalMachine, then the alternative reader with true.
                value = RegistryValueReader.was(Registry.CurrentUser, keyPath, "");
                if (StringChecks.vho(value))
                {
                    HolderNode036.abyh((StringTable.uza(29793)), keyPath, basePath, 35);
                    if (HolderNode040.abyp())
                    {
                        HolderNode036.abyh((StringTable.uza(29959)), keyPath, basePath, 40);
                        value = HolderNode041.abyr(clsid, false, basePath);
                    }
                    else
                    {
                        HolderNode036.abyh((StringTable.uza(30152)), keyPath, basePath, 135);
                        value = HolderNode042.abyt(clsid, false, basePath);
                    }
                    if (StringChecks.vho(value))
                    {
                        value = RegistryValueReader.was(Registry.LocalMachine, keyPath, "");
                        if (StringChecks.vho(value))
                        {
                            HolderNode036.abyh((StringTable.uza(29319)), keyPath, basePath, 45);
                            if (HolderNode040.abyp())
                            {
                                HolderNode036.abyh((StringTable.uza(29959)), keyPath, basePath, 50);
                                value = HolderNode041.abyr(clsid, true, basePath);
                            }
                            else
                            {
                                HolderNode036.abyh((StringTable.uza(30152)), keyPath, basePath, 140);
                                value = HolderNode042.abyt(clsid, true, basePath);
                            }
                        }
                        else
                        {
                            HolderNode036.abyh((StringTable.uza(30366)), keyPath, basePath, 185);
                        }
                    }
                }
                else
                {
                    HolderNode036.abyh((StringTable.uza(30286)), keyPath, basePath, 55);
                }
            }
        }
        catch
        {
        }
        // Runs after the try, even when an exception cut the chain short. If vho still holds and
        // abyp is true, HolderNode043.abyv gets a last attempt with the caller's original
        // perMachine. The log call passes an empty path because keyPath is scoped to the try.
        if (StringChecks.vho(value) && HolderNode040.abyp())
        {
            HolderNode036.abyh((StringTable.uza(29959)), "", basePath, 66);
            value = HolderNode043.abyv(clsid, perMachine, basePath);
        }
        return value;
    }

    /// <summary>
    /// A simpler variant of ReadStoreValue that reads through HolderNode044.abyx with RegHive
    /// values. It tries only the two hives in perMachine order and has no alternative reader or
    /// final step. Exceptions are swallowed and the last assigned value is returned.
    /// </summary>
    public static string ReadStoreValueFallback(string clsid, bool perMachine, string basePath)
    {
        string value = string.Empty;
        try
        {
            string keyPath = string.Empty;
            if (StringChecks.vho(basePath))
            {
                keyPath = PathCombiner.vim(StringTable.uza(32718), clsid);
            }
            else
            {
                keyPath = PathCombiner.vim(basePath, clsid);
            }
            keyPath = PathCombiner.vim(keyPath, StringTable.uza(32670));
            if (perMachine)
            {
                // abyx takes a RegHive enum value and an empty value name, rather than a managed
                // RegistryKey as RegistryValueReader.was does above.
                value = HolderNode044.abyx(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
                if (StringChecks.vho(value))
                {
                    HolderNode036.abyh((StringTable.uza(32299)), keyPath, basePath, 65);
                    value = HolderNode044.abyx(RegHive.HKEY_CURRENT_USER, keyPath, "");
                    if (StringChecks.vho(value))
                    {
                        HolderNode036.abyh((StringTable.uza(32482)), keyPath, basePath, 70);
                    }
                    else
                    {
                        // Here the value found in CurrentUser is appended to the logged text. A
                        // success in LocalMachine on the first read is logged at 349 without the
                        // value.
                        HolderNode036.abyh(StringConcatenator.vms(StringTable.uza(32442), value), keyPath, basePath, 75);
                    }
                }
                else
                {
                    HolderNode036.abyh((StringTable.uza(32398)), keyPath, basePath, 80);
                }
            }
            else
            {
                value = HolderNode044.abyx(RegHive.HKEY_CURRENT_USER, keyPath, "");
                if (StringChecks.vho(value))
                {
                    HolderNode036.abyh((StringTable.uza(24916)), keyPath, basePath, 85);
                    value = HolderNode044.abyx(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
                    if (StringChecks.vho(value))
                    {
                        HolderNode036.abyh((StringTable.uza(24851)), keyPath, basePath, 90);
                    }
                    else
                    {
                        // Reuses the StringTable text of the per-machine first-read success at
                        // 349, so the log does not show whether LocalMachine answered first or as
                        // the fallback.
                        HolderNode036.abyh((StringTable.uza(32398)), keyPath, basePath, 95);
                    }
                }
                else
                {
                    HolderNode036.abyh(StringConcatenator.vms(StringTable.uza(25065), value), keyPath, basePath, 100);
                }
            }
        }
        catch
        {
        }

        return value;
    }

    /// <summary>
    /// GetElevatedStorePath and GetStorePath differ only in the final bool passed to
    /// HolderNode045.abyz: true here and false in GetStorePath.
    /// </summary>
    public static string GetElevatedStorePath(string clsid, bool perMachine, string basePath)
    {
        string path = HolderNode045.abyz(clsid, perMachine, basePath, true);
        return path;
    }

    public static string GetStorePath(string clsid, bool perMachine, string basePath)
    {
        string path = HolderNode045.abyz(clsid, perMachine, basePath, false);
        return path;
    }

    /// <summary>
    /// Reads the store value using HolderNode044.abyx when elevated is true and HolderNode046.abzb
    /// otherwise. Unlike the read methods above, it never falls back to the other hive. Exceptions
    /// are passed to ErrorLogger2.vic, and the last assigned value is returned.
    /// </summary>
    public static string OpenStoreKey(string clsid, bool perMachine, string basePath, bool elevated)
    {
        string value = string.Empty;
        try
        {
            string keyPath = string.Empty;
            if (StringChecks.vho(basePath))
            {
                keyPath = PathCombiner.vim(StringTable.uza(24709), clsid);
            }
            else
            {
                keyPath = PathCombiner.vim(basePath, clsid);
            }
            keyPath = PathCombiner.vim(keyPath, StringTable.uza(25417));
            if (perMachine)
            {
                if (elevated)
                {
                    value = HolderNode044.abyx(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
                }
                else
                {
                    value = HolderNode046.abzb(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
                }
                if (StringChecks.vho(value))
                {
                    HolderNode036.abyh((StringTable.uza(25535)), keyPath, basePath, 105);
                }
                else
                {
                    HolderNode036.abyh((StringTable.uza(26840)), keyPath, basePath, 110);
                }
            }
            else
            {
                if (elevated)
                {
                    value = HolderNode044.abyx(RegHive.HKEY_CURRENT_USER, keyPath, "");
                }
                else
                {
                    value = HolderNode046.abzb(RegHive.HKEY_CURRENT_USER, keyPath, "");
                }
                // Per-user only: a result for which vho holds is retried with abzb, even when
                // elevated is false and abzb has just run. The per-machine branch has no retry.
                if (StringChecks.vho(value))
                {
                    value = HolderNode046.abzb(RegHive.HKEY_CURRENT_USER, keyPath, "");
                }
                // This test sees the retried value, so the logged outcome reflects the retry and
                // not the first read.
                if (StringChecks.vho(value))
                {
                    HolderNode036.abyh((StringTable.uza(26763)), keyPath, basePath, 115);
                }
                else
                {
                    HolderNode036.abyh(StringConcatenator.vms(StringTable.uza(27451), value), keyPath, basePath, 120);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLogger2.vic(ExceptionFormatter.viw(ex));
        }
        return value;
    }

    /// <summary>
    /// For each hive selected by options, calls HolderNode047.abzd on keyPath through a raw HKEY
    /// handle, and returns true only if no step failed. A step fails when abzd returns 5 or when a
    /// call throws; any other status, including other nonzero values, counts as success. Every
    /// failure is formatted into entry, appended to message in the order it occurred, and passed to
    /// abyh.
    /// </summary>
    public static bool DeleteStoreKeys(string clsid, string basePath, EStoreKeysOptions options, out string message)
    {
        bool success = true;
        string keyPath = string.Empty;
        string entry = string.Empty;
        message = string.Empty;
        if (StringChecks.vho(basePath))
        {
            keyPath = PathCombiner.vim((StringTable.uza(28289)), clsid);
        }
        else
        {
            keyPath = PathCombiner.vim(basePath, clsid);
        }
        keyPath = PathCombiner.vim(keyPath, StringTable.uza(38888));
        if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
        {
            try
            {
                // When abyj holds, abzd is called for the 32-bit and then the 64-bit view.
                // Otherwise, HolderNode048.abzf on the managed key replaces the 32-bit call.
                if (HolderNode037.abyj())
                {
                    long status = 0L;
                    try
                    {
                        // The assignment inside the condition keeps status for the message
                        // formatter. Each view has its own try, so a 32-bit failure does not skip
                        // the 64-bit attempt.
                        if ((status = HolderNode047.abzd(HkeyCurrentUser, keyPath, RegSAM.WOW64_32Key)) == 5L)
                        {
                            entry = MessageFormatter2.viu(StringTable.uza(38872), status);
                            message = StringConcatenator.vms(message, entry);
                            HolderNode036.abyh(entry, keyPath, basePath, 205);
                            success = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        entry = MessageFormatter2.viu(StringTable.uza(38798), ExceptionFormatter.viw(ex));
                        message = StringConcatenator.vms(message, entry);
                        HolderNode036.abyh(entry, keyPath, basePath, 145);
                        success = false;
                    }
                    try
                    {
                        if ((status = HolderNode047.abzd(HkeyCurrentUser, keyPath, RegSAM.WOW64_64Key)) == 5L)
                        {
                            entry = MessageFormatter2.viu(StringTable.uza(38451), status);
                            message = StringConcatenator.vms(message, entry);
                            HolderNode036.abyh(entry, keyPath, basePath, 210);
                            success = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        entry = MessageFormatter2.viu(StringTable.uza(38412), ExceptionFormatter.viw(ex));
                        message = StringConcatenator.vms(message, entry);
                        HolderNode036.abyh(entry, keyPath, basePath, 150);
                        success = false;
                    }
                }
                else
                {
                    try
                    {
                        // Failure here is recorded, but the abzd call below still runs because it
                        // has its own try.
                        HolderNode048.abzf(Registry.CurrentUser, keyPath);
                    }
                    catch (Exception ex)
                    {
                        entry = MessageFormatter2.viu(StringTable.uza(38543), ExceptionFormatter.viw(ex));
                        message = StringConcatenator.vms(message, entry);
                        HolderNode036.abyh(entry, keyPath, basePath, 155);
                        success = false;
                    }
                    try
                    {
                        long status = 0L;
                        if ((status = HolderNode047.abzd(HkeyCurrentUser, keyPath, RegSAM.WOW64_64Key)) == 5L)
                        {
                            entry = MessageFormatter2.viu(StringTable.uza(39325), status);
                            message = StringConcatenator.vms(message, entry);
                            HolderNode036.abyh(entry, keyPath, basePath, 210);
                            success = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        entry = MessageFormatter2.viu(StringTable.uza(39004), ExceptionFormatter.viw(ex));
                        message = StringConcatenator.vms(message, entry);
                        HolderNode036.abyh(entry, keyPath, basePath, 190);
                        success = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the per-machine outer catch, this one appends to message but leaves
                // success unchanged.
                entry = MessageFormatter2.viu(StringTable.uza(38916), ExceptionFormatter.viw(ex));
                message = StringConcatenator.vms(message, entry);
                HolderNode036.abyh(entry, keyPath, basePath, 175);
            }
        }
        if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
        {
            try
            {
                if (HolderNode037.abyj())
                {
                    long status = 0L;
                    try
                    {
                        // Same two-view sequence as the per-user block, against the
                        // HkeyLocalMachine handle and Registry.LocalMachine.
                        if ((status = HolderNode047.abzd(HkeyLocalMachine, keyPath, RegSAM.WOW64_32Key)) == 5L)
                        {
                            entry = MessageFormatter2.viu(StringTable.uza(39126), status);
                            message = StringConcatenator.vms(message, entry);
                            HolderNode036.abyh(entry, keyPath, basePath, 215);
                            success = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        entry = MessageFormatter2.viu(StringTable.uza(39060), ExceptionFormatter.viw(ex));
                        message = StringConcatenator.vms(message, entry);
                        HolderNode036.abyh(entry, keyPath, basePath, 160);
                        success = false;
                    }
                    try
                    {
                        if ((status = HolderNode047.abzd(HkeyLocalMachine, keyPath, RegSAM.WOW64_64Key)) == 5L)
                        {
                            entry = MessageFormatter2.viu(StringTable.uza(39774), status);
                            message = StringConcatenator.vms(message, entry);
                            HolderNode036.abyh(entry, keyPath, basePath, 220);
                            success = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        entry = MessageFormatter2.viu(StringTable.uza(39687), ExceptionFormatter.viw(ex));
                        message = StringConcatenator.vms(message, entry);
                        HolderNode036.abyh(entry, keyPath, basePath, 165);
                        success = false;
                    }
                }
                else
                {
                    try
                    {
                        HolderNode048.abzf(Registry.LocalMachine, keyPath);
                    }
                    catch (Exception ex)
                    {
                        entry = MessageFormatter2.viu(StringTable.uza(40686), ExceptionFormatter.viw(ex));
                        message = StringConcatenator.vms(message, entry);
                        HolderNode036.abyh(entry, keyPath, basePath, 170);
                        success = false;
                    }
                    try
                    {
                        // A status of 5 or an exception marks this step as failed.
                        long status = 0L;
                        if ((status = HolderNode047.abzd(HkeyLocalMachine, keyPath, RegSAM.WOW64_64Key)) == 5L)
                        {
                            // Reuses the StringTable text and number 220 of the abyj branch's
                            // 64-bit step, so a status of 5 is reported the same way on both
                            // paths. Only the exception numbers differ: 195 here versus 165 there.
                            entry = MessageFormatter2.viu(StringTable.uza(39774), status);
                            message = StringConcatenator.vms(message, entry);
                            HolderNode036.abyh(entry, keyPath, basePath, 220);
                            success = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        entry = MessageFormatter2.viu(StringTable.uza(39687), ExceptionFormatter.viw(ex));
                        message = StringConcatenator.vms(message, entry);
                        HolderNode036.abyh(entry, keyPath, basePath, 195);
                        success = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception that escapes the per-machine block sets success to false, as well
                // as being recorded.
                entry = MessageFormatter2.viu((StringTable.uza(40607)), ExceptionFormatter.viw(ex));
                message = StringConcatenator.vms(message, entry);
                HolderNode036.abyh(entry, keyPath, basePath, 180);
                success = false;
            }
        }
        // success starts true, so with neither option set, the method returns true with an empty
        // message.
        return success;
    }
}
