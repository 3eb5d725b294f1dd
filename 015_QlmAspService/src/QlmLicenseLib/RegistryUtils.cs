/*
 * Stores, reads and deletes a license value in the Windows registry, in the per-user hive, the
 * per-machine hive, or both. Every method builds its key path the same way: clsId, or a fixed
 * segment from StringDecoder.GetString when clsId is empty, is joined with subKey and then with a
 * fixed trailing segment. Writes go through SingletonHolder4393.SetValue and
 * SingletonHolder4423.SetValueInView. Reads try the preferred hive first, then helper fallbacks,
 * then the other hive. Deletes pick DeleteTree per registry view or a managed recursive delete,
 * depending on the OS version check. Nearly every failure is caught, logged through LogError, and
 * reported through return values and out parameters rather than exceptions.
 */
using Microsoft.Win32;
using System;
using System.Runtime.Versioning;

namespace QlmLicenseLib
{
    /// <summary>
    /// The SupportedOSPlatform attribute marks the class as Windows-only, so platform analyzers
    /// warn when it is called from cross-platform code; every method depends on Microsoft.Win32
    /// registry access.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal class RegistryLicenseStore
    {
        private const string IS_REGISTRY_STORE = "IsRegistryStore";
        private const string REG_KEY_ROOT = @"Software\Classes\CLSID";
        private const string KEY_ELEVATION = "Elevation";
        /// <summary>
        /// This is the Win32 access-denied error code. PurgeStoreKeys treats only this DeleteTree
        /// result as a failure, so any other nonzero code leaves its success flag unchanged.
        /// </summary>
        private const int ERROR_ACCESS_DENIED = 5;

        /// <summary>
        /// 0x80000002 is the predefined Win32 HKEY_LOCAL_MACHINE handle value, the same as
        /// RegHive.HKEY_LOCAL_MACHINE; PurgeStoreKeys passes it to SingletonHolder4523.DeleteTree.
        /// </summary>
        public static UIntPtr LocalMachineHandle = new UIntPtr(0x80000002u);
        /// <summary>
        /// 0x80000001 is the predefined Win32 HKEY_CURRENT_USER handle value, the same as
        /// RegHive.HKEY_CURRENT_USER; PurgeStoreKeys uses it for the per-user DeleteTree calls.
        /// </summary>
        public static UIntPtr CurrentUserHandle = new UIntPtr(0x80000001u);

        /// <summary>
        /// Write data to the Windows registry. Update if already exists or create a new one.
        /// </summary>
        /// <param name="subKey">Registry key where to write the data</param>
        /// <param name="strValue">Registry value</param>
        /// <param name="storeKeyOption">Store key option</param>
        /// <param name="bWow64Key">If true then we also need to write to the 32-bit registry view</param>
        /// <returns>true if the value was written to at least one hive</returns>
        public static bool WriteStoreKeys(string subKey, string strValue, EStoreKeysOptions storeKeyOption, bool bWow64Key, string clsId, out bool bHKCUSuccess, out bool bHKLMSuccess, out string strError)
        {
            // Nothing in this method changes success, so each `|= success` below simply sets its
            // hive flag to true once any single write in that hive reports success.
            bool success = true;
            // Both hive flags start false, so a hive that was not requested in storeKeyOption is
            // reported as not written.
            bHKCUSuccess = false;

            string keyPath;

            bHKLMSuccess = false;
            // strError starts empty and only collects messages through MessageBuilder.Append, so
            // several failures in one call accumulate in order.
            strError = string.Empty;

            // With clsId "{A}" and subKey "App", keyPath becomes Combine("{A}", "App"); with an
            // empty clsId, the fixed StringDecoder segment takes the place of "{A}".
            if (StringHelper.IsNullOrEmpty(clsId) == true)
            {
                keyPath = PathCombiner.Combine(StringDecoder.GetString(321539), subKey);
            }
            else
            {
                keyPath = PathCombiner.Combine(clsId, subKey);
            }

            // The trailing segment is appended after subKey, and the license text is stored as the
            // unnamed (default) value of that final key, which is why every write below passes ""
            // as the value name.
            keyPath = PathCombiner.Combine(keyPath, StringDecoder.GetString(321619));

            // The options are tested as bit flags, so one call can request both hives; each hive
            // is handled in its own block, and a failure in one does not alter the other's flag.
            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                try
                {
                    // A false return from SetValue is only logged; the call does not throw for it,
                    // and the method goes on to the permission and view steps regardless.
                    if (SingletonHolder4393.SetValue(Registry.CurrentUser, keyPath, "", strValue) == false)
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(299638), keyPath, clsId, 230);
                    }
                    else
                    {
                        bHKCUSuccess |= success;
                    }

                    // Set registry permissions to "Full Control" for the Authenticated Users user role
                    RegistryKeyDeleter.AssignFullControlToAuthenticatedUsers(Registry.CurrentUser, keyPath);

                    // On Windows 8 or higher, an extra write to the 32-bit view happens only when
                    // bWow64Key is true; on older systems the 64-bit view is always written
                    // instead, inside its own try.
                    if (SingletonHolder4413.IsOSWindows8OrHigher() == true)
                    {
                        if (bWow64Key == true)
                        {
                            string strKeyPath;
                            if (StringHelper.IsNullOrEmpty(clsId) == false)
                            {
                                // When a clsId is given, one StringDecoder fragment in the path is
                                // replaced by another before the 32-bit view write; without a
                                // clsId the same keyPath is reused unchanged.
                                strKeyPath = StringReplacer.Replace(keyPath, StringDecoder.GetString(299695), StringDecoder.GetString(299704));
                            }
                            else
                            {
                                strKeyPath = keyPath;
                            }

                            // Also write to the 32-bit registry view
                            if (SingletonHolder4423.SetValueInView(RegHive.HKEY_CURRENT_USER, strKeyPath, RegSAM.WOW64_32Key, "", strValue) == false)
                            {
                                // A failed 32-bit view write is appended to strError as well as
                                // logged, while failures of the 64-bit view write in the other
                                // branch are only logged.
                                strError = MessageBuilder.Append(strError, MessageFormatter3.Format(StringDecoder.GetString(299865), strKeyPath, strValue));
                                SingletonHolder4403.LogError(strError, strKeyPath, clsId, 235);
                            }
                            else
                            {
                                bHKCUSuccess |= success;
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            if (SingletonHolder4423.SetValueInView(RegHive.HKEY_CURRENT_USER, keyPath, RegSAM.WOW64_64Key, "", strValue) == false)
                            {
                                SingletonHolder4403.LogError(StringDecoder.GetString(302509), keyPath, clsId, 240);
                            }
                            else
                            {
                                bHKCUSuccess |= success;
                            }
                        }
                        catch (Exception ex)
                        {
                            // This inner catch keeps a 64-bit view exception from reaching the
                            // outer catch, so a successful first write still leaves bHKCUSuccess
                            // true.
                            SingletonHolder4403.LogError(MessageFormatter.Format(StringDecoder.GetString(303035), ExceptionFormatter.Describe(ex)), keyPath, clsId, 241);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception that escapes the per-user block adds its description to
                    // strError and forces bHKCUSuccess back to false, discarding writes that
                    // already succeeded in this hive.
                    strError = MessageBuilder.Append(strError, MessageFormatter.Format(StringDecoder.GetString(301057), ExceptionFormatter.Describe(e)));
                    SingletonHolder4403.LogError(strError, keyPath, clsId, 245);
                    bHKCUSuccess = false;
                }
            }

            // The per-machine block follows the same sequence as the per-user block, except that
            // no permission assignment is made on the key.
            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                try
                {
                    if (SingletonHolder4393.SetValue(Registry.LocalMachine, keyPath, "", strValue) == false)
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(301117), keyPath, clsId, 250);
                    }
                    else
                    {
                        bHKLMSuccess |= success;
                    }

                    if (SingletonHolder4413.IsOSWindows8OrHigher() == true)
                    {
                        if (bWow64Key == true)
                        {
                            string strKeyPath;
                            if (StringHelper.IsNullOrEmpty(clsId) == false)
                            {
                                // This is the same fragment replacement as in the per-user block,
                                // applied before the 32-bit view write to HKEY_LOCAL_MACHINE.
                                strKeyPath = StringReplacer.Replace(keyPath, StringDecoder.GetString(299695), StringDecoder.GetString(299704));
                            }
                            else
                            {
                                strKeyPath = keyPath;
                            }

                            // Also write to the 32-bit registry view
                            if (SingletonHolder4423.SetValueInView(RegHive.HKEY_LOCAL_MACHINE, strKeyPath, RegSAM.WOW64_32Key, "", strValue) == false)
                            {
                                strError = MessageBuilder.Append(strError, MessageFormatter3.Format(StringDecoder.GetString(301273), keyPath, strValue));
                                SingletonHolder4403.LogError(strError, strKeyPath, clsId, 255);
                            }
                            else
                            {
                                bHKLMSuccess |= success;
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            if (SingletonHolder4423.SetValueInView(RegHive.HKEY_LOCAL_MACHINE, keyPath, RegSAM.WOW64_64Key, "", strValue) == false)
                            {
                                SingletonHolder4403.LogError(StringDecoder.GetString(301389), keyPath, clsId, 260);
                            }
                            else
                            {
                                bHKLMSuccess |= success;
                            }
                        }
                        catch (Exception ex)
                        {
                            SingletonHolder4403.LogError(MessageFormatter.Format(StringDecoder.GetString(301489), ExceptionFormatter.Describe(ex)), keyPath, clsId, 261);
                        }
                    }
                }
                catch (Exception e)
                {
                    strError = MessageBuilder.Append(strError, MessageFormatter.Format(StringDecoder.GetString(301684), ExceptionFormatter.Describe(e)));
                    SingletonHolder4403.LogError(strError, keyPath, clsId, 265);
                    // An exception in the per-machine block clears bHKLMSuccess and leaves
                    // bHKCUSuccess as it was.
                    bHKLMSuccess = false;
                }
            }

            // The non-short-circuit OR returns true if either hive received at least one
            // successful write. For example, if HKCU succeeds and HKLM throws, the method returns
            // true with bHKLMSuccess false and a non-empty strError.
            return (bHKCUSuccess | bHKLMSuccess);
        }

        /// <summary>
        /// Write the value to the requested hives and report whether each write succeeded.
        /// </summary>
        /// <returns>false if any write failed</returns>
        public static bool VerifyStoreKeys(string subKey, string strValue, EStoreKeysOptions storeKeyOption, string clsId, out bool bHKCUSuccess, out bool bHKLMSuccess, out string strError)
        {
            // The flags start true and turn false only when an exception is caught; the boolean
            // results of SetValue and SetValueInView are not examined here.
            bool success = true;
            bHKCUSuccess = true;
            bHKLMSuccess = true;
            strError = string.Empty;

            string keyPath = string.Empty;

            if (StringHelper.IsNullOrEmpty(clsId) == true)
            {
                keyPath = PathCombiner.Combine(StringDecoder.GetString(296583), subKey);
            }
            else
            {
                keyPath = PathCombiner.Combine(clsId, subKey);
            }

            // The path is built with the same clsId-or-segment, subKey and trailing-segment
            // pattern used by WriteStoreKeys.
            keyPath = PathCombiner.Combine(keyPath, StringDecoder.GetString(296765));

            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                try
                {
                    // Each requested hive is written twice, once through the default view and once
                    // explicitly in the 32-bit view, with no OS version or bWow64Key check.
                    SingletonHolder4393.SetValue(Registry.CurrentUser, keyPath, "", strValue);
                    SingletonHolder4423.SetValueInView(RegHive.HKEY_CURRENT_USER, keyPath, RegSAM.WOW64_32Key, "", strValue);
                }
                catch (Exception)
                {
                    // The per-user failure message carries no exception detail, while the
                    // per-machine message below includes the exception description.
                    strError = MessageBuilder.Append(strError, StringFormatter.Format(StringDecoder.GetString(296796)));
                    success = false;
                    bHKCUSuccess = false;
                }
            }

            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                try
                {
                    SingletonHolder4393.SetValue(Registry.LocalMachine, keyPath, "", strValue);
                    SingletonHolder4423.SetValueInView(RegHive.HKEY_LOCAL_MACHINE, keyPath, RegSAM.WOW64_32Key, "", strValue);
                }
                catch (Exception e)
                {
                    strError = MessageBuilder.Append(strError, MessageFormatter.Format(StringDecoder.GetString(296825), ExceptionFormatter.Describe(e)));
                    success = false;
                    bHKLMSuccess = false;
                }
            }

            // Returns false if either requested hive threw. When neither option flag is set,
            // nothing is written and the method returns true with both out flags true.
            return success;
        }

        public static string ReadStoreKey(string subKey, string clsId)
        {
            // Delegates to SingletonHolder4433.ReadLicenseKey with false for the per-machine
            // argument, so the caller cannot choose which hive is tried first.
            return SingletonHolder4433.ReadLicenseKey(subKey, false, clsId);
        }

        /// <summary>
        /// Read the license key, trying the preferred hive first and then the other one.
        /// </summary>
        /// <param name="bPerMachine">If true the local machine hive is tried first</param>
        public static string ReadLicenseKey(string subKey, bool bPerMachine, string clsId)
        {
            // strValue stays empty when every lookup comes back empty; callers test for an empty
            // result rather than null.
            string strValue = string.Empty;

            // The empty catch ends the hive lookups at the first exception, keeping whatever
            // strValue holds at that point, and control then falls through to the final fallback
            // after the try.
            try
            {
                string keyPath = string.Empty;

                if (StringHelper.IsNullOrEmpty(clsId) == true)
                {
                    keyPath = PathCombiner.Combine(StringDecoder.GetString(296934), subKey);
                }
                else
                {
                    keyPath = PathCombiner.Combine(clsId, subKey);
                }

                keyPath = PathCombiner.Combine(keyPath, StringDecoder.GetString(294930));

                // With bPerMachine true the order is: HKLM, a machine-side helper read, HKCU, then
                // a user-side helper read. With false, the two hives swap places. Each step runs
                // only when every earlier step returned an empty value.
                if (bPerMachine == true)
                {
                    strValue = SingletonHolder4443.GetValue(Registry.LocalMachine, keyPath, "");
                    if (StringHelper.IsNullOrEmpty(strValue) == true)
                    {
                        // LogError records both misses and hits, each with its own numeric tag, so
                        // the log shows which step of the chain produced the value.
                        SingletonHolder4403.LogError(StringDecoder.GetString(295871), keyPath, clsId, 5);

                        // UseFallbackStore selects which helper gives the secondary read:
                        // ReadFallbackValue when it returns true, ReadViewValue otherwise. Both
                        // receive the same subKey, hive preference and clsId.
                        if (SingletonHolder4453.UseFallbackStore() == true)
                        {
                            SingletonHolder4403.LogError(StringDecoder.GetString(295934), keyPath, clsId, 10);
                            strValue = SingletonHolder4463.ReadFallbackValue(subKey, true, clsId);
                        }
                        else
                        {
                            SingletonHolder4403.LogError(StringDecoder.GetString(298058), keyPath, clsId, 130);
                            strValue = SingletonHolder4473.ReadViewValue(subKey, true, clsId);
                        }

                        // The other hive is consulted only when both the preferred hive and its
                        // helper read came back empty.
                        if (StringHelper.IsNullOrEmpty(strValue) == true)
                        {
                            strValue = SingletonHolder4443.GetValue(Registry.CurrentUser, keyPath, "");
                            if (StringHelper.IsNullOrEmpty(strValue) == true)
                            {
                                SingletonHolder4403.LogError(StringDecoder.GetString(298152), keyPath, clsId, 15);

                                if (SingletonHolder4453.UseFallbackStore() == true)
                                {
                                    SingletonHolder4403.LogError(StringDecoder.GetString(295934), keyPath, clsId, 20);
                                    strValue = SingletonHolder4463.ReadFallbackValue(subKey, false, clsId);
                                }
                                else
                                {
                                    SingletonHolder4403.LogError(StringDecoder.GetString(298058), keyPath, clsId, 130);
                                    strValue = SingletonHolder4473.ReadViewValue(subKey, false, clsId);
                                }
                            }
                            else
                            {
                                // This branch is reached when HKCU held the value after HKLM and
                                // the machine-side helper both came back empty.
                                SingletonHolder4403.LogError(StringDecoder.GetString(298200), keyPath, clsId, 25);
                            }
                        }
                    }
                    else
                    {
                        // This branch means the value came straight from HKLM, so no fallbacks
                        // were used.
                        SingletonHolder4403.LogError(StringDecoder.GetString(298233), keyPath, clsId, 30);
                    }
                }
                else
                {
                    // The per-user order mirrors the per-machine order above, with
                    // Registry.CurrentUser read first.
                    strValue = SingletonHolder4443.GetValue(Registry.CurrentUser, keyPath, "");
                    if (StringHelper.IsNullOrEmpty(strValue) == true)
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(298152), keyPath, clsId, 35);

                        if (SingletonHolder4453.UseFallbackStore() == true)
                        {
                            SingletonHolder4403.LogError(StringDecoder.GetString(295934), keyPath, clsId, 40);
                            strValue = SingletonHolder4463.ReadFallbackValue(subKey, false, clsId);
                        }
                        else
                        {
                            SingletonHolder4403.LogError(StringDecoder.GetString(298058), keyPath, clsId, 135);
                            strValue = SingletonHolder4473.ReadViewValue(subKey, false, clsId);
                        }

                        // Here both the HKCU read and the user-side helper read came back empty,
                        // so the search moves on to HKLM.
                        if (StringHelper.IsNullOrEmpty(strValue) == true)
                        {
                            strValue = SingletonHolder4443.GetValue(Registry.LocalMachine, keyPath, "");
                            if (StringHelper.IsNullOrEmpty(strValue) == true)
                            {
                                SingletonHolder4403.LogError(StringDecoder.GetString(295871), keyPath, clsId, 45);

                                if (SingletonHolder4453.UseFallbackStore() == true)
                                {
                                    SingletonHolder4403.LogError(StringDecoder.GetString(295934), keyPath, clsId, 50);
                                    strValue = SingletonHolder4463.ReadFallbackValue(subKey, true, clsId);
                                }
                                else
                                {
                                    SingletonHolder4403.LogError(StringDecoder.GetString(298058), keyPath, clsId, 140);
                                    strValue = SingletonHolder4473.ReadViewValue(subKey, true, clsId);
                                }
                            }
                            else
                            {
                                // This branch means the value came from HKLM after every per-user
                                // source came back empty.
                                SingletonHolder4403.LogError(StringDecoder.GetString(298270), keyPath, clsId, 185);
                            }
                        }
                    }
                    else
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(298200), keyPath, clsId, 55);
                    }
                }
            }
            catch
            {
            }

            // This last resort runs only when UseFallbackStore is true and strValue is still
            // empty, including after an exception ended the lookups early. It passes the caller's
            // original bPerMachine to ReadHiveValue.
            if (StringHelper.IsNullOrEmpty(strValue) == true)
            {
                if (SingletonHolder4453.UseFallbackStore() == true)
                {
                    // keyPath is declared inside the try and is out of scope here, so this log
                    // entry carries an empty key.
                    SingletonHolder4403.LogError(StringDecoder.GetString(295934), "", clsId, 66);
                    strValue = SingletonHolder4483.ReadHiveValue(subKey, bPerMachine, clsId);
                }
            }

            // Example: bPerMachine false, HKCU empty, UseFallbackStore false, ReadViewValue empty,
            // HKLM holds "ABC": the entry tagged 185 is logged, the last resort is skipped, and
            // "ABC" is returned.
            return strValue;
        }

        /// <summary>
        /// Reads the same key path through SingletonHolder4493.QueryValue with RegHive handles,
        /// trying the preferred hive and then the other one, with no helper fallbacks; any
        /// exception is swallowed and the value read so far is returned.
        /// </summary>
        public static string ReadHiveLicenseValue(string subKey, bool bPerMachine, string clsId)
        {
            string strValue = string.Empty;

            try
            {
                string keyPath = string.Empty;

                if (StringHelper.IsNullOrEmpty(clsId) == true)
                {
                    keyPath = PathCombiner.Combine(StringDecoder.GetString(298507), subKey);
                }
                else
                {
                    keyPath = PathCombiner.Combine(clsId, subKey);
                }

                keyPath = PathCombiner.Combine(keyPath, StringDecoder.GetString(298519));

                if (bPerMachine == true)
                {
                    // The per-machine order queries HKLM first and HKCU only when that result is
                    // empty; each outcome is logged with its own numeric tag.
                    strValue = SingletonHolder4493.QueryValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
                    if (StringHelper.IsNullOrEmpty(strValue) == true)
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(298585), keyPath, clsId, 65);
                        strValue = SingletonHolder4493.QueryValue(RegHive.HKEY_CURRENT_USER, keyPath, "");
                        if (StringHelper.IsNullOrEmpty(strValue) == true)
                        {
                            SingletonHolder4403.LogError(StringDecoder.GetString(303899), keyPath, clsId, 70);
                        }
                        else
                        {
                            SingletonHolder4403.LogError(StringDecoder.GetString(306821), keyPath, clsId, 75);
                        }
                    }
                    else
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(306990), keyPath, clsId, 80);
                    }
                }
                else
                {
                    // The per-user order queries HKCU first and HKLM only when that result is
                    // empty.
                    strValue = SingletonHolder4493.QueryValue(RegHive.HKEY_CURRENT_USER, keyPath, "");
                    if (StringHelper.IsNullOrEmpty(strValue) == true)
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(307032), keyPath, clsId, 85);
                        strValue = SingletonHolder4493.QueryValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
                        if (StringHelper.IsNullOrEmpty(strValue) == true)
                        {
                            SingletonHolder4403.LogError(StringDecoder.GetString(307158), keyPath, clsId, 90);
                        }
                        else
                        {
                            SingletonHolder4403.LogError(StringDecoder.GetString(306990), keyPath, clsId, 95);
                        }
                    }
                    else
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(305168), keyPath, clsId, 100);
                    }
                }
            }
            catch
            {
            }

            return strValue;
        }

        public static string ReadSecureLicenseValue(string subKey, bool bPerMachine, string clsId)
        {
            // Passes true as bUseQueryValue, so the first read goes through
            // SingletonHolder4493.QueryValue.
            return SingletonHolder4503.ReadStoreValueByView(subKey, bPerMachine, clsId, true);
        }

        public static string ReadPlainLicenseValue(string subKey, bool bPerMachine, string clsId)
        {
            // Passes false as bUseQueryValue, so every read goes through
            // SingletonHolder4513.QueryValueNative.
            return SingletonHolder4503.ReadStoreValueByView(subKey, bPerMachine, clsId, false);
        }

        /// <summary>
        /// Reads one hive only, chosen by bPerMachine, and never falls over to the other hive; the
        /// only retry is on the per-user side.
        /// </summary>
        public static string ReadStoreValueByView(string subKey, bool bPerMachine, string clsId, bool bUseQueryValue)
        {
            string strValue = string.Empty;

            try
            {
                string keyPath = string.Empty;

                if (StringHelper.IsNullOrEmpty(clsId) == true)
                {
                    keyPath = PathCombiner.Combine(StringDecoder.GetString(305295), subKey);
                }
                else
                {
                    keyPath = PathCombiner.Combine(clsId, subKey);
                }

                keyPath = PathCombiner.Combine(keyPath, StringDecoder.GetString(305302));

                // A per-machine read gets exactly one attempt, through whichever query function
                // bUseQueryValue selects.
                if (bPerMachine == true)
                {
                    if (bUseQueryValue == true)
                    {
                        strValue = SingletonHolder4493.QueryValue(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
                    }
                    else
                    {
                        strValue = SingletonHolder4513.QueryValueNative(RegHive.HKEY_LOCAL_MACHINE, keyPath, "");
                    }

                    if (StringHelper.IsNullOrEmpty(strValue) == true)
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(305312), keyPath, clsId, 105);
                    }
                    else
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(305385), keyPath, clsId, 110);
                    }
                }
                else
                {
                    if (bUseQueryValue == true)
                    {
                        strValue = SingletonHolder4493.QueryValue(RegHive.HKEY_CURRENT_USER, keyPath, "");
                    }
                    else
                    {
                        strValue = SingletonHolder4513.QueryValueNative(RegHive.HKEY_CURRENT_USER, keyPath, "");
                    }

                    // On the per-user side, an empty first result is always retried with
                    // QueryValueNative, so ReadSecureLicenseValue can still end up with a native
                    // HKCU read.
                    if (StringHelper.IsNullOrEmpty(strValue) == true)
                    {
                        strValue = SingletonHolder4513.QueryValueNative(RegHive.HKEY_CURRENT_USER, keyPath, "");
                    }

                    if (StringHelper.IsNullOrEmpty(strValue) == true)
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(305532), keyPath, clsId, 115);
                    }
                    else
                    {
                        SingletonHolder4403.LogError(StringDecoder.GetString(306064), keyPath, clsId, 120);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions go to CancellationLogger.Log rather than LogError, and the method
                // returns whatever strValue held when the exception occurred, usually empty.
                CancellationLogger.Log(ExceptionFormatter.Describe(e));
            }

            return strValue;
        }

        /// <summary>
        /// Delete the specified keys
        /// </summary>
        /// <returns>Only true if successful in deleting all requested keys.</returns>
        public static bool PurgeStoreKeys(string subKey, string clsId, EStoreKeysOptions storeKeyOption, out string strResults)
        {
            // success starts true and is cleared by each recorded failure, so it stays true only
            // when no step in a requested hive failed.
            bool success = true;

            string keyPath = string.Empty;
            string strMessage = string.Empty;

            // strResults collects every failure message in order, while strMessage holds the
            // latest one so it can be both appended and logged.
            strResults = string.Empty;

            if (StringHelper.IsNullOrEmpty(clsId) == true)
            {
                keyPath = PathCombiner.Combine(StringDecoder.GetString(349319), subKey);
            }
            else
            {
                keyPath = PathCombiner.Combine(clsId, subKey);
            }

            keyPath = PathCombiner.Combine(keyPath, StringDecoder.GetString(349358));

            // These variables only hold DeleteTree return codes long enough to compare them with
            // ERROR_ACCESS_DENIED and to format them into messages.
            long userResult;
            long legacyUserResult;
            long machineResult;

            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                try
                {
                    // On Windows 8 or higher, the per-user tree is deleted in the 32-bit view and
                    // then in the 64-bit view. Each delete has its own try, so a failure in the
                    // first still lets the second run.
                    if (SingletonHolder4413.IsOSWindows8OrHigher() == true)
                    {
                        userResult = 0L;

                        try
                        {
                            // Only code 5 counts as failure. For example, a return of 2 leaves
                            // success true and adds nothing, while a return of 5 appends a
                            // message, logs it and clears success.
                            if ((userResult = SingletonHolder4523.DeleteTree(CurrentUserHandle, keyPath, RegSAM.WOW64_32Key)) == ERROR_ACCESS_DENIED)
                            {
                                strMessage = MessageFormatter.Format(StringDecoder.GetString(349368), userResult);
                                strResults = MessageBuilder.Append(strResults, strMessage);
                                SingletonHolder4403.LogError(strMessage, keyPath, clsId, 205);
                                success = false;
                            }
                        }
                        catch (Exception e)
                        {
                            strMessage = MessageFormatter.Format(StringDecoder.GetString(349415), ExceptionFormatter.Describe(e));
                            strResults = MessageBuilder.Append(strResults, strMessage);
                            SingletonHolder4403.LogError(strMessage, keyPath, clsId, 145);
                            success = false;
                        }

                        try
                        {
                            if ((userResult = SingletonHolder4523.DeleteTree(CurrentUserHandle, keyPath, RegSAM.WOW64_64Key)) == ERROR_ACCESS_DENIED)
                            {
                                strMessage = MessageFormatter.Format(StringDecoder.GetString(349498), userResult);
                                strResults = MessageBuilder.Append(strResults, strMessage);
                                SingletonHolder4403.LogError(strMessage, keyPath, clsId, 210);
                                success = false;
                            }
                        }
                        catch (Exception e)
                        {
                            strMessage = MessageFormatter.Format(StringDecoder.GetString(349561), ExceptionFormatter.Describe(e));
                            strResults = MessageBuilder.Append(strResults, strMessage);
                            SingletonHolder4403.LogError(strMessage, keyPath, clsId, 150);
                            success = false;
                        }
                    }
                    else
                    {
                        // On older systems, the managed recursive delete on Registry.CurrentUser
                        // runs first, followed by a DeleteTree in the 64-bit view.
                        try
                        {
                            SingletonHolder4533.RecursivelyDeleteSubKeyTree(Registry.CurrentUser, keyPath);
                        }
                        catch (Exception e)
                        {
                            strMessage = MessageFormatter.Format(StringDecoder.GetString(349646), ExceptionFormatter.Describe(e));
                            strResults = MessageBuilder.Append(strResults, strMessage);
                            SingletonHolder4403.LogError(strMessage, keyPath, clsId, 155);
                            success = false;
                        }

                        try
                        {
                            legacyUserResult = 0L;
                            if ((legacyUserResult = SingletonHolder4523.DeleteTree(CurrentUserHandle, keyPath, RegSAM.WOW64_64Key)) == ERROR_ACCESS_DENIED)
                            {
                                strMessage = MessageFormatter.Format(StringDecoder.GetString(349943), legacyUserResult);
                                strResults = MessageBuilder.Append(strResults, strMessage);
                                SingletonHolder4403.LogError(strMessage, keyPath, clsId, 210);
                                success = false;
                            }
                        }
                        catch (Exception e)
                        {
                            strMessage = MessageFormatter.Format(StringDecoder.GetString(350023), ExceptionFormatter.Describe(e));
                            strResults = MessageBuilder.Append(strResults, strMessage);
                            SingletonHolder4403.LogError(strMessage, keyPath, clsId, 190);
                            success = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception escaping the per-user block is recorded in strResults and
                    // logged, but success is left as it was, unlike the per-machine catch below.
                    strMessage = MessageFormatter.Format(StringDecoder.GetString(350111), ExceptionFormatter.Describe(e));
                    strResults = MessageBuilder.Append(strResults, strMessage);
                    SingletonHolder4403.LogError(strMessage, keyPath, clsId, 175);
                }
            }

            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                try
                {
                    // The per-machine branch repeats the per-user sequence using
                    // LocalMachineHandle and Registry.LocalMachine.
                    if (SingletonHolder4413.IsOSWindows8OrHigher() == true)
                    {
                        machineResult = 0L;

                        try
                        {
                            if ((machineResult = SingletonHolder4523.DeleteTree(LocalMachineHandle, keyPath, RegSAM.WOW64_32Key)) == ERROR_ACCESS_DENIED)
                            {
                                strMessage = MessageFormatter.Format(StringDecoder.GetString(350157), machineResult);
                                strResults = MessageBuilder.Append(strResults, strMessage);
                                SingletonHolder4403.LogError(strMessage, keyPath, clsId, 215);
                                success = false;
                            }
                        }
                        catch (Exception e)
                        {
                            strMessage = MessageFormatter.Format(StringDecoder.GetString(348175), ExceptionFormatter.Describe(e));
                            strResults = MessageBuilder.Append(strResults, strMessage);
                            SingletonHolder4403.LogError(strMessage, keyPath, clsId, 160);
                            success = false;
                        }

                        try
                        {
                            if ((machineResult = SingletonHolder4523.DeleteTree(LocalMachineHandle, keyPath, RegSAM.WOW64_64Key)) == ERROR_ACCESS_DENIED)
                            {
                                strMessage = MessageFormatter.Format(StringDecoder.GetString(348229), machineResult);
                                strResults = MessageBuilder.Append(strResults, strMessage);
                                SingletonHolder4403.LogError(strMessage, keyPath, clsId, 220);
                                success = false;
                            }
                        }
                        catch (Exception e)
                        {
                            strMessage = MessageFormatter.Format(StringDecoder.GetString(348295), ExceptionFormatter.Describe(e));
                            strResults = MessageBuilder.Append(strResults, strMessage);
                            SingletonHolder4403.LogError(strMessage, keyPath, clsId, 165);
                            success = false;
                        }
                    }
                    else
                    {
                        try
                        {
                            SingletonHolder4533.RecursivelyDeleteSubKeyTree(Registry.LocalMachine, keyPath);
                        }
                        catch (Exception e)
                        {
                            strMessage = MessageFormatter.Format(StringDecoder.GetString(348381), ExceptionFormatter.Describe(e));
                            strResults = MessageBuilder.Append(strResults, strMessage);
                            SingletonHolder4403.LogError(strMessage, keyPath, clsId, 170);
                            success = false;
                        }

                        try
                        {
                            // In this branch the DeleteTree return code is not compared, so only
                            // an exception marks the 64-bit per-machine delete as failed.
                            SingletonHolder4523.DeleteTree(LocalMachineHandle, keyPath, RegSAM.WOW64_64Key);
                        }
                        catch (Exception e)
                        {
                            strMessage = MessageFormatter.Format(StringDecoder.GetString(348295), ExceptionFormatter.Describe(e));
                            strResults = MessageBuilder.Append(strResults, strMessage);
                            SingletonHolder4403.LogError(strMessage, keyPath, clsId, 195);
                            success = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    strMessage = MessageFormatter.Format(StringDecoder.GetString(348526), ExceptionFormatter.Describe(e));
                    strResults = MessageBuilder.Append(strResults, strMessage);
                    SingletonHolder4403.LogError(strMessage, keyPath, clsId, 180);
                    // An exception escaping the per-machine block clears success as well as
                    // recording the message.
                    success = false;
                }
            }

            // Example: both hives requested, every per-user delete returns 0, and one per-machine
            // delete returns 5. The method returns false, and strResults holds exactly one
            // message.
            return success;
        }

        // Returns whether OS is Windows 7 or lower
        private static bool IsOSWindows7OrLower()
        {
            // A major version of 8 or more returns false, so a value of 7 gives true and a value
            // of 10 gives false.
            if (SingletonHolder4543.MajorOSVersionNumber() >= 8)
            {
                return false;
            }

            return true;
        }

        // Returns whether OS is Windows 8 or higher
        private static bool IsOSWindows8OrHigher()
        {
            // This is the exact complement of IsOSWindows7OrLower: any major version of 8 or more
            // returns true.
            if (SingletonHolder4543.MajorOSVersionNumber() >= 8)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every log entry from this class, success notes included, passes through here with 4 as
        /// the first argument and the caller's numeric tag. Only strMessage and strKey are
        /// formatted into the recorded text.
        /// </summary>
        private static void LogError(string strMessage, string strKey, string strClsId, int line)
        {
            SingletonHolder1253.AddData(4, line, StringDecoder.GetString(348846), MessageFormatter3.Format(StringDecoder.GetString(348889), strMessage, strKey));
        }
    }

    /// <summary>
    /// Holds the predefined Win32 HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER handle values, which the
    /// view-specific SetValueInView and QueryValue calls take in place of RegistryKey objects.
    /// </summary>
    public static class RegHive
    {
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
    }
}
