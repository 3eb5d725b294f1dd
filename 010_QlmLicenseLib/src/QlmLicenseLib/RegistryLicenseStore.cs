/*
 * Writes, removes, reads and access-checks a string value stored under a registry key built from
 * an optional caller root, a key name and a resource suffix. The per-user and per-machine scopes
 * are handled separately. Writes and removals go through both the managed `Registry` roots and the
 * `UIntPtr` hive handles with an explicit 32- or 64-bit view. Reads try the preferred hive first
 * and then fall back to the other hive or to further helpers, depending on the method. Most
 * failures are turned into messages passed to `bhm.ynx` with a numeric code, and into an `errors`
 * string or a boolean result, instead of being thrown.
 */
using Microsoft.Win32;
using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Every member is static, so there is no per-instance state. The only shared state is the two
    /// public hive fields and the `RegHive` fields.
    /// </summary>
    internal class RegistryLicenseStore
    {
        private const string StoreName = "IsRegistryStore";

        private const string ClassesClsidKey = "Software\\Classes\\CLSID";

        /// <summary>
        /// Same value as `RegHive.HKEY_LOCAL_MACHINE`, but a separate field. Only
        /// `CheckStoreKeyAccess` reads it, so changing one field does not change the other.
        /// </summary>
        public static UIntPtr LocalMachineHive = new UIntPtr(2147483650L);
        /// <summary>
        /// Per-user counterpart of `LocalMachineHive`; it is also read only by
        /// `CheckStoreKeyAccess`.
        /// </summary>
        public static UIntPtr CurrentUserHive = new UIntPtr(2147483649L);
        private const string ElevationValueName = "Elevation";

        /// <summary>
        /// Holds 5, the value `CheckStoreKeyAccess` compares `bhy.yov` results against, though that
        /// method writes the literal `5L` inline rather than using this constant.
        /// </summary>
        private const int AccessDeniedCode = 5;

        /// <summary>
        /// Writes `value` under the built key for each scope selected in `options`. It returns true
        /// when at least one write in either scope succeeded. `userStored` and `machineStored`
        /// report each scope, and `errors` collects only the messages from the 32-bit view failures
        /// and from exceptions caught by a scope's outer `try`.
        /// </summary>
        public static bool ProbeStoreKeys(string keyName, string value, EStoreKeysOptions options, bool write32BitView, string rootKey, out bool userStored, out bool machineStored, out string errors)
        {
            // Never reassigned, so `x = x | stored` simply sets a flag to true after a successful
            // write.
            bool stored = true;
            string text = string.Empty;
            string text2 = "";
            string text3 = "";
            userStored = false;
            machineStored = false;
            errors = string.Empty;
            // The base of the key path is the caller's `rootKey` when
            // `StringEmptyChecker.uyw(rootKey)` is false; otherwise it is a resource string. The
            // same rule and two-step build recur in every method below.
            if ((!StringEmptyChecker.uyw(rootKey) ? 1 : 0) != 0)
            {
                text = PathCombiner2.vbq(rootKey, keyName);
            }
            else
            {
                text = PathCombiner2.vbq(StringResources.GetString(1834), keyName);
            }
            // The resource suffix is appended after the key name, giving the pattern base, then
            // `keyName`, then suffix. Every method builds its path this way, but each reads its
            // strings from different resource ids.
            text = PathCombiner2.vbq(text, StringResources.GetString(386));
            // The options are tested bitwise, so a value carrying both flags writes to both
            // scopes, and a value carrying neither writes nothing and returns false.
            if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                try
                {
                    // A false return from `bhl.ynv` counts as a failed write. It is reported
                    // through `bhm.ynx` with code 230 but is not added to `errors`.
                    if (!bhl.ynv(Registry.CurrentUser, text, "", value))
                    {
                        bhm.ynx(StringResources.GetString(444), text, rootKey, 230);
                    }
                    else
                    {
                        userStored = userStored | stored;
                    }
                    // This call on `Registry.CurrentUser` runs whether or not the write above
                    // succeeded. The per-machine block has no matching call.
                    aum.xnz(Registry.CurrentUser, text);
                    // `bhn.ynz()` picks between two paths. When true, an optional extra write goes
                    // to the 32-bit view. When false, a write always goes to the 64-bit view.
                    if (bhn.ynz())
                    {
                        if (write32BitView)
                        {
                            // When a caller root was given, the 32-bit path is derived from `text`
                            // by replacing one resource string with another through
                            // `StringReplacer.vzw`. Without a root, the path is used unchanged.
                            if ((!StringEmptyChecker.uyw(rootKey) ? 1 : 0) != 0)
                            {
                                text2 = StringReplacer.vzw(text, StringResources.GetString(341), StringResources.GetString(334));
                            }
                            else
                            {
                                text2 = text;
                            }
                            // A failure here is the only non-exception per-user failure that is
                            // also appended to `errors`, formatted with the path and the value.
                            if (!bho.yob(RegHive.HKEY_CURRENT_USER, text2, RegSAM.WOW64_32Key, "", value))
                            {
                                errors = MessageJoiner.vku(errors, ErrorMessageFormatter.wam(StringResources.GetString(371), text2, value));
                                bhm.ynx(errors, text2, rootKey, 235);
                            }
                            else
                            {
                                userStored = userStored | stored;
                            }
                        }
                    }
                    else
                    {
                        // This inner `try` keeps an exception in the 64-bit write from reaching
                        // the outer catch. Such an exception is reported with code 241, is not
                        // added to `errors`, and does not clear `userStored`.
                        try
                        {
                            if (!bho.yob(RegHive.HKEY_CURRENT_USER, text, RegSAM.WOW64_64Key, "", value))
                            {
                                bhm.ynx(StringResources.GetString(5), text, rootKey, 240);
                            }
                            else
                            {
                                userStored = userStored | stored;
                            }
                        }
                        catch (Exception ex64)
                        {
                            bhm.ynx(StringFormatter.wcg(StringResources.GetString(1020), ExceptionFormatter.vbw(ex64)), text, rootKey, 241);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception that reaches here is appended to `errors` and reported with
                    // code 245.
                    errors = MessageJoiner.vku(errors, StringFormatter.wcg(StringResources.GetString(947), ExceptionFormatter.vbw(ex)));
                    bhm.ynx(errors, text, rootKey, 245);
                    // This clears `userStored` even if an earlier per-user write had already set
                    // it.
                    userStored = false;
                }
            }
            // The per-machine block mirrors the per-user one: it uses `Registry.LocalMachine` and
            // `RegHive.HKEY_LOCAL_MACHINE`, and codes 250 to 265.
            if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                try
                {
                    if (!bhl.ynv(Registry.LocalMachine, text, "", value))
                    {
                        bhm.ynx(StringResources.GetString(847), text, rootKey, 250);
                    }
                    else
                    {
                        machineStored = machineStored | stored;
                    }
                    // On this path no extra `aum.xnz` step runs before the view-specific write.
                    if (bhn.ynz())
                    {
                        if (write32BitView)
                        {
                            if ((!StringEmptyChecker.uyw(rootKey) ? 1 : 0) != 0)
                            {
                                text3 = StringReplacer.vzw(text, StringResources.GetString(341), StringResources.GetString(334));
                            }
                            else
                            {
                                text3 = text;
                            }
                            if (!bho.yob(RegHive.HKEY_LOCAL_MACHINE, text3, RegSAM.WOW64_32Key, "", value))
                            {
                                // The message appended to `errors` is formatted from `text` and
                                // `value`, while the report below uses the derived `text3`.
                                errors = MessageJoiner.vku(errors, ErrorMessageFormatter.wam(StringResources.GetString(592), text, value));
                                bhm.ynx(errors, text3, rootKey, 255);
                            }
                            else
                            {
                                machineStored = machineStored | stored;
                            }
                        }
                    }
                    else
                    {
                        // As in the per-user block, an exception in the 64-bit write is caught
                        // here with code 261, so it neither reaches `errors` nor clears
                        // `machineStored`.
                        try
                        {
                            if (!bho.yob(RegHive.HKEY_LOCAL_MACHINE, text, RegSAM.WOW64_64Key, "", value))
                            {
                                bhm.ynx(StringResources.GetString(526), text, rootKey, 260);
                            }
                            else
                            {
                                machineStored = machineStored | stored;
                            }
                        }
                        catch (Exception ex64)
                        {
                            bhm.ynx(StringFormatter.wcg(StringResources.GetString(15687), ExceptionFormatter.vbw(ex64)), text, rootKey, 261);
                        }
                    }
                }
                catch (Exception ex2)
                {
                    errors = MessageJoiner.vku(errors, StringFormatter.wcg(StringResources.GetString(15657), ExceptionFormatter.vbw(ex2)));
                    bhm.ynx(errors, text, rootKey, 265);
                    // This resets `machineStored` after an exception, regardless of earlier
                    // successful writes.
                    machineStored = false;
                }
            }
            // For example, a failed user write with a successful machine write returns true, with
            // `userStored` false and `machineStored` true.
            return userStored | machineStored;
        }

        /// <summary>
        /// For each selected scope, this calls `bhl.ynv` on the managed root and then `bho.yob`
        /// with the 32-bit view, passing the same path and `value`. Only a thrown exception counts
        /// as failure, and the method returns false if either selected scope threw.
        /// </summary>
        public static bool RemoveStoreKeys(string keyName, string value, EStoreKeysOptions options, string rootKey, out bool userSucceeded, out bool machineSucceeded, out string errors)
        {
            bool result = true;
            string text = string.Empty;
            // Both flags start true, so a scope not selected in `options` is reported as
            // succeeded.
            userSucceeded = true;
            machineSucceeded = true;
            errors = string.Empty;
            if ((!StringEmptyChecker.uyw(rootKey) ? 1 : 0) != 0)
            {
                text = PathCombiner2.vbq(rootKey, keyName);
            }
            else
            {
                text = PathCombiner2.vbq(StringResources.GetString(14776), keyName);
            }
            text = PathCombiner2.vbq(text, StringResources.GetString(14686));
            if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                try
                {
                    // The boolean results of both calls are discarded. If the first call throws,
                    // the 32-bit call is skipped for that scope.
                    bhl.ynv(Registry.CurrentUser, text, "", value);
                    bho.yob(RegHive.HKEY_CURRENT_USER, text, RegSAM.WOW64_32Key, "", value);
                }
                catch (Exception)
                {
                    // The per-user message has no exception text, whereas the per-machine message
                    // below includes it.
                    errors = MessageJoiner.vku(errors, MessageFormatter.way(StringResources.GetString(14715), Array.Empty<object>()));
                    result = false;
                    userSucceeded = false;
                }
            }
            // This block runs independently of the per-user outcome, so a per-user exception does
            // not stop the per-machine calls.
            if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                try
                {
                    bhl.ynv(Registry.LocalMachine, text, "", value);
                    bho.yob(RegHive.HKEY_LOCAL_MACHINE, text, RegSAM.WOW64_32Key, "", value);
                }
                catch (Exception ex2)
                {
                    errors = MessageJoiner.vku(errors, StringFormatter.wcg(StringResources.GetString(14616), ExceptionFormatter.vbw(ex2)));
                    result = false;
                    machineSucceeded = false;
                }
            }
            // The result is false when either selected scope threw, matching the `&&` of the two
            // out flags for the selected scopes.
            return result;
        }

        /// <summary>
        /// Delegates to `RegistryCookieReader.yod` with `false` as the second argument, passing no
        /// `perMachine` choice of its own.
        /// </summary>
        public static string GetStoreValue(string keyName, string rootKey)
        {
            return RegistryCookieReader.yod(keyName, false, rootKey);
        }

        /// <summary>
        /// Returns the first non-empty value found along a fallback chain that starts in the hive
        /// named by `perMachine`, then tries the other hive. Every exception is swallowed, and the
        /// method returns an empty string if nothing is found.
        /// </summary>
        public static string ResolveStoreValue(string keyName, bool perMachine, string rootKey)
        {
            string result = string.Empty;
            try
            {
                string index = string.Empty;
                if ((!StringEmptyChecker.uyw(rootKey) ? 1 : 0) != 0)
                {
                    index = PathCombiner2.vbq(rootKey, keyName);
                }
                else
                {
                    index = PathCombiner2.vbq(StringResources.GetString(14495), keyName);
                }
                index = PathCombiner2.vbq(index, StringResources.GetString(14518));
                // The two branches mirror each other. Each reads the preferred hive through
                // `bhq.yof` on a managed root, then fills an empty result from `bhs.yoj` or
                // `bht.yol` for that same scope, and only then moves to the other hive.
                if (perMachine)
                {
                    // `bhq.yof` is given the managed `Registry` root and the built path. Its
                    // result decides whether any fallback runs.
                    result = bhq.yof(Registry.LocalMachine, index, "");
                    // An empty machine value triggers the fallbacks for the machine scope (`true`)
                    // before the per-user hive is consulted.
                    if (StringEmptyChecker.uyw(result))
                    {
                        bhm.ynx(StringResources.GetString(14496), index, rootKey, 5);
                        // `bhr.yoh()` picks which helper supplies the fallback: `bhs.yoj` when
                        // true, `bht.yol` otherwise. Both receive the raw `keyName` and `rootKey`,
                        // not the built path.
                        if (bhr.yoh())
                        {
                            bhm.ynx(StringResources.GetString(14449), index, rootKey, 10);
                            result = bhs.yoj(keyName, true, rootKey);
                        }
                        else
                        {
                            bhm.ynx(StringResources.GetString(15322), index, rootKey, 130);
                            result = bht.yol(keyName, true, rootKey);
                        }
                        // The per-user hive is read only if the machine-scope fallbacks also came
                        // back empty.
                        if (StringEmptyChecker.uyw(result))
                        {
                            // Trace: the machine read is empty, `bhs.yoj`/`bht.yol(…, true, …)` is
                            // empty, and this user read returns a value, so that value is returned
                            // and only code 25 is reported after the misses.
                            result = bhq.yof(Registry.CurrentUser, index, "");
                            if (StringEmptyChecker.uyw(result))
                            {
                                bhm.ynx(StringResources.GetString(15247), index, rootKey, 15);
                                if (bhr.yoh())
                                {
                                    bhm.ynx(StringResources.GetString(14449), index, rootKey, 20);
                                    result = bhs.yoj(keyName, false, rootKey);
                                }
                                else
                                {
                                    bhm.ynx(StringResources.GetString(15322), index, rootKey, 130);
                                    result = bht.yol(keyName, false, rootKey);
                                }
                            }
                            else
                            {
                                bhm.ynx(StringResources.GetString(15170), index, rootKey, 25);
                            }
                        }
                    }
                    else
                    {
                        bhm.ynx(StringResources.GetString(12524), index, rootKey, 30);
                    }
                }
                else
                {
                    // With `perMachine` false the order is reversed: the user hive and its
                    // fallbacks first, then the machine hive and its fallbacks.
                    result = bhq.yof(Registry.CurrentUser, index, "");
                    if (StringEmptyChecker.uyw(result))
                    {
                        bhm.ynx(StringResources.GetString(15247), index, rootKey, 35);
                        if (bhr.yoh())
                        {
                            bhm.ynx(StringResources.GetString(14449), index, rootKey, 40);
                            result = bhs.yoj(keyName, false, rootKey);
                        }
                        else
                        {
                            bhm.ynx(StringResources.GetString(15322), index, rootKey, 135);
                            result = bht.yol(keyName, false, rootKey);
                        }
                        // The machine hive is reached only after the user hive and both user-scope
                        // fallbacks produced nothing.
                        if (StringEmptyChecker.uyw(result))
                        {
                            result = bhq.yof(Registry.LocalMachine, index, "");
                            if (StringEmptyChecker.uyw(result))
                            {
                                bhm.ynx(StringResources.GetString(14496), index, rootKey, 45);
                                if (bhr.yoh())
                                {
                                    bhm.ynx(StringResources.GetString(14449), index, rootKey, 50);
                                    result = bhs.yoj(keyName, true, rootKey);
                                }
                                else
                                {
                                    bhm.ynx(StringResources.GetString(15322), index, rootKey, 140);
                                    result = bht.yol(keyName, true, rootKey);
                                }
                            }
                            else
                            {
                                bhm.ynx(StringResources.GetString(12372), index, rootKey, 185);
                            }
                        }
                    }
                    else
                    {
                        bhm.ynx(StringResources.GetString(15170), index, rootKey, 55);
                    }
                }
            }
            catch
            {
            }
            // This runs after the `try`, so it also covers a chain cut short by a swallowed
            // exception. In that case `result` holds whatever was assigned before the throw.
            if (StringEmptyChecker.uyw(result))
            {
                // The last resort, `bhu.yon`, is tried only when `bhr.yoh()` is true. It gets the
                // original `perMachine`, not the scope of the last lookup.
                if (bhr.yoh())
                {
                    bhm.ynx(StringResources.GetString(14449), "", rootKey, 66);
                    result = bhu.yon(keyName, perMachine, rootKey);
                }
            }
            return result;
        }

        /// <summary>
        /// Like `ResolveStoreValue`, but it reads only through `bhv.yop` with the `RegHive`
        /// handles. It tries the preferred hive and then the other one, with no helper fallbacks.
        /// Exceptions are swallowed.
        /// </summary>
        public static string LoadStoreValue(string keyName, bool perMachine, string rootKey)
        {
            string result = string.Empty;
            try
            {
                string index = string.Empty;
                if ((!StringEmptyChecker.uyw(rootKey) ? 1 : 0) != 0)
                {
                    index = PathCombiner2.vbq(rootKey, keyName);
                }
                else
                {
                    index = PathCombiner2.vbq(StringResources.GetString(11347), keyName);
                }
                index = PathCombiner2.vbq(index, StringResources.GetString(11383));
                // The preferred hive is read first; the other hive is read only when that result
                // is empty.
                if (perMachine)
                {
                    result = bhv.yop(RegHive.HKEY_LOCAL_MACHINE, index, "");
                    if (StringEmptyChecker.uyw(result))
                    {
                        bhm.ynx(StringResources.GetString(11274), index, rootKey, 65);
                        // If both hives are empty, the method returns an empty string after
                        // reporting code 70.
                        result = bhv.yop(RegHive.HKEY_CURRENT_USER, index, "");
                        if (StringEmptyChecker.uyw(result))
                        {
                            bhm.ynx(StringResources.GetString(12243), index, rootKey, 70);
                        }
                        else
                        {
                            // On a per-user hit, the found value is appended to the report
                            // message.
                            bhm.ynx(MessageJoiner.vku(StringResources.GetString(12068), result), index, rootKey, 75);
                        }
                    }
                    else
                    {
                        bhm.ynx(StringResources.GetString(11924), index, rootKey, 80);
                    }
                }
                else
                {
                    // The per-user-first order reports codes 85 to 100. Note that a machine hit
                    // here uses the same message resource as a direct machine hit.
                    result = bhv.yop(RegHive.HKEY_CURRENT_USER, index, "");
                    if (StringEmptyChecker.uyw(result))
                    {
                        bhm.ynx(StringResources.GetString(9311), index, rootKey, 85);
                        result = bhv.yop(RegHive.HKEY_LOCAL_MACHINE, index, "");
                        if (StringEmptyChecker.uyw(result))
                        {
                            bhm.ynx(StringResources.GetString(9246), index, rootKey, 90);
                        }
                        else
                        {
                            bhm.ynx(StringResources.GetString(11924), index, rootKey, 95);
                        }
                    }
                    else
                    {
                        bhm.ynx(MessageJoiner.vku(StringResources.GetString(24132), result), index, rootKey, 100);
                    }
                }
            }
            catch
            {
            }
            // This is empty when both reads missed or when an exception was thrown before any
            // assignment.
            return result;
        }

        /// <summary>
        /// Passes `true` as the fourth argument to `bhw.yor`; `ReadStoreValueLoose` is identical
        /// except that it passes `false`.
        /// </summary>
        public static string ReadStoreValueStrict(string keyName, bool perMachine, string rootKey)
        {
            return bhw.yor(keyName, perMachine, rootKey, true);
        }

        /// <summary>
        /// Same as `ReadStoreValueStrict` but with the final flag `false`.
        /// </summary>
        public static string ReadStoreValueLoose(string keyName, bool perMachine, string rootKey)
        {
            return bhw.yor(keyName, perMachine, rootKey, false);
        }

        /// <summary>
        /// Reads one hive chosen by `perMachine`, with no cross-hive fallback. `useDefaultView`
        /// chooses between `bhv.yop` (true) and `bhx.yot` (false). Exceptions are logged through
        /// `ErrorLogger2.vdk` rather than rethrown.
        /// </summary>
        public static string ReadStoreValueForView(string keyName, bool perMachine, string rootKey, bool useDefaultView)
        {
            string result = string.Empty;
            try
            {
                string text = string.Empty;
                if ((!StringEmptyChecker.uyw(rootKey) ? 1 : 0) != 0)
                {
                    text = PathCombiner2.vbq(rootKey, keyName);
                }
                else
                {
                    text = PathCombiner2.vbq(StringResources.GetString(22804), keyName);
                }
                text = PathCombiner2.vbq(text, StringResources.GetString(22749));
                if (perMachine)
                {
                    // The per-machine read is attempted once. An empty result is only reported
                    // (code 105) and is not retried.
                    result = (useDefaultView ? bhv.yop(RegHive.HKEY_LOCAL_MACHINE, text, "") : bhx.yot(RegHive.HKEY_LOCAL_MACHINE, text, ""));
                    if (StringEmptyChecker.uyw(result))
                    {
                        bhm.ynx(StringResources.GetString(22743), text, rootKey, 105);
                    }
                    else
                    {
                        bhm.ynx(StringResources.GetString(22672), text, rootKey, 110);
                    }
                }
                else
                {
                    // The per-user read follows the same view choice as the machine read.
                    result = (useDefaultView ? bhv.yop(RegHive.HKEY_CURRENT_USER, text, "") : bhx.yot(RegHive.HKEY_CURRENT_USER, text, ""));
                    // An empty per-user result is retried through `bhx.yot`, whichever reader ran
                    // first. With `useDefaultView` false, this means `bhx.yot` is called twice.
                    if ((StringEmptyChecker.uyw(result) ? 1 : 0) != 0)
                    {
                        result = bhx.yot(RegHive.HKEY_CURRENT_USER, text, "");
                    }
                    if (StringEmptyChecker.uyw(result))
                    {
                        bhm.ynx(StringResources.GetString(22497), text, rootKey, 115);
                    }
                    else
                    {
                        bhm.ynx(MessageJoiner.vku(StringResources.GetString(22442), result), text, rootKey, 120);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception text is logged, and the method still returns whatever
                // `result` held when the exception occurred.
                ErrorLogger2.vdk(ExceptionFormatter.vbw(ex));
            }
            return result;
        }

        /// <summary>
        /// Probes the built key in the selected scopes and returns false if any probe returned 5 or
        /// threw. Failures add a message to `errors` and a `bhm.ynx` report, except where noted.
        /// Return values other than 5 from `bhy.yov` are treated as success.
        /// </summary>
        public static bool CheckStoreKeyAccess(string keyName, string rootKey, EStoreKeysOptions options, out string errors)
        {
            // Starts true and is only ever cleared, so one failed probe decides the result no
            // matter how many others pass.
            bool flag = true;
            string text = string.Empty;
            string text2 = string.Empty;
            errors = string.Empty;
            if ((!StringEmptyChecker.uyw(rootKey) ? 1 : 0) != 0)
            {
                text = PathCombiner2.vbq(rootKey, keyName);
            }
            else
            {
                text = PathCombiner2.vbq(StringResources.GetString(22302), keyName);
            }
            text = PathCombiner2.vbq(text, StringResources.GetString(22279));
            long num2;
            long num3;
            long num;
            // On the `bhn.ynz()` true path, the per-user scope probes both the 32- and 64-bit
            // views with `bhy.yov`. On the false path, it calls `bhz.yox` on
            // `Registry.CurrentUser` and then probes only the 64-bit view.
            if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                try
                {
                    if (bhn.ynz())
                    {
                        num2 = 0L;
                        try
                        {
                            // The result is kept in `num2` so the failing code can be formatted
                            // into the message (codes 205 and 210 in this scope).
                            if ((num2 = bhy.yov(CurrentUserHive, text, RegSAM.WOW64_32Key)) == 5L)
                            {
                                text2 = StringFormatter.wcg(StringResources.GetString(22217), num2);
                                errors = MessageJoiner.vku(errors, text2);
                                bhm.ynx(text2, text, rootKey, 205);
                                flag = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            text2 = StringFormatter.wcg(StringResources.GetString(22152), ExceptionFormatter.vbw(ex));
                            errors = MessageJoiner.vku(errors, text2);
                            bhm.ynx(text2, text, rootKey, 145);
                            flag = false;
                        }
                        try
                        {
                            // This probe is in its own `try`, so it runs even if the 32-bit probe
                            // above threw.
                            if ((num2 = bhy.yov(CurrentUserHive, text, RegSAM.WOW64_64Key)) == 5L)
                            {
                                text2 = StringFormatter.wcg(StringResources.GetString(22139), num2);
                                errors = MessageJoiner.vku(errors, text2);
                                bhm.ynx(text2, text, rootKey, 210);
                                flag = false;
                            }
                        }
                        catch (Exception ex2)
                        {
                            text2 = StringFormatter.wcg(StringResources.GetString(22074), ExceptionFormatter.vbw(ex2));
                            errors = MessageJoiner.vku(errors, text2);
                            bhm.ynx(text2, text, rootKey, 150);
                            flag = false;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Only an exception from `bhz.yox` counts as failure here; any return
                            // value is ignored.
                            bhz.yox(Registry.CurrentUser, text);
                        }
                        catch (Exception ex3)
                        {
                            text2 = StringFormatter.wcg(StringResources.GetString(20983), ExceptionFormatter.vbw(ex3));
                            errors = MessageJoiner.vku(errors, text2);
                            bhm.ynx(text2, text, rootKey, 155);
                            flag = false;
                        }
                        try
                        {
                            num3 = 0L;
                            // Same 64-bit per-user probe as on the other path, also reported with
                            // code 210.
                            if ((num3 = bhy.yov(CurrentUserHive, text, RegSAM.WOW64_64Key)) == 5L)
                            {
                                text2 = StringFormatter.wcg(StringResources.GetString(20765), num3);
                                errors = MessageJoiner.vku(errors, text2);
                                bhm.ynx(text2, text, rootKey, 210);
                                flag = false;
                            }
                        }
                        catch (Exception ex4)
                        {
                            text2 = StringFormatter.wcg(StringResources.GetString(20524), ExceptionFormatter.vbw(ex4));
                            errors = MessageJoiner.vku(errors, text2);
                            bhm.ynx(text2, text, rootKey, 190);
                            flag = false;
                        }
                    }
                }
                catch (Exception ex5)
                {
                    // An exception that escapes to this catch is recorded in `errors` and reported
                    // with code 175. Unlike the per-machine block, it leaves `flag` unchanged.
                    text2 = StringFormatter.wcg(StringResources.GetString(21432), ExceptionFormatter.vbw(ex5));
                    errors = MessageJoiner.vku(errors, text2);
                    bhm.ynx(text2, text, rootKey, 175);
                }
            }
            // The per-machine scope mirrors the per-user logic using `LocalMachineHive` and
            // `Registry.LocalMachine`, with codes 160 to 220.
            if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                try
                {
                    if (bhn.ynz())
                    {
                        num = 0L;
                        try
                        {
                            if ((num = bhy.yov(LocalMachineHive, text, RegSAM.WOW64_32Key)) == 5L)
                            {
                                text2 = StringFormatter.wcg(StringResources.GetString(21317), num);
                                errors = MessageJoiner.vku(errors, text2);
                                bhm.ynx(text2, text, rootKey, 215);
                                flag = false;
                            }
                        }
                        catch (Exception ex6)
                        {
                            text2 = StringFormatter.wcg(StringResources.GetString(19607), ExceptionFormatter.vbw(ex6));
                            errors = MessageJoiner.vku(errors, text2);
                            bhm.ynx(text2, text, rootKey, 160);
                            flag = false;
                        }
                        try
                        {
                            if ((num = bhy.yov(LocalMachineHive, text, RegSAM.WOW64_64Key)) == 5L)
                            {
                                text2 = StringFormatter.wcg(StringResources.GetString(17623), num);
                                errors = MessageJoiner.vku(errors, text2);
                                bhm.ynx(text2, text, rootKey, 220);
                                flag = false;
                            }
                        }
                        catch (Exception ex7)
                        {
                            text2 = StringFormatter.wcg(StringResources.GetString(17545), ExceptionFormatter.vbw(ex7));
                            errors = MessageJoiner.vku(errors, text2);
                            bhm.ynx(text2, text, rootKey, 165);
                            flag = false;
                        }
                    }
                    else
                    {
                        try
                        {
                            bhz.yox(Registry.LocalMachine, text);
                        }
                        catch (Exception ex8)
                        {
                            text2 = StringFormatter.wcg(StringResources.GetString(17487), ExceptionFormatter.vbw(ex8));
                            errors = MessageJoiner.vku(errors, text2);
                            bhm.ynx(text2, text, rootKey, 170);
                            flag = false;
                        }
                        try
                        {
                            // A return code of 5 or an exception fails the 64-bit per-machine check.
                            if (bhy.yov(LocalMachineHive, text, RegSAM.WOW64_64Key) == 5L)
                            {
                                // In this one case, `flag` is cleared without adding anything to
                                // `errors` and without a `bhm.ynx` report.
                                flag = false;
                            }
                        }
                        catch (Exception ex9)
                        {
                            text2 = StringFormatter.wcg(StringResources.GetString(17545), ExceptionFormatter.vbw(ex9));
                            errors = MessageJoiner.vku(errors, text2);
                            bhm.ynx(text2, text, rootKey, 195);
                            flag = false;
                        }
                    }
                }
                catch (Exception ex10)
                {
                    // Unlike the per-user outer catch, this one also clears `flag`.
                    text2 = StringFormatter.wcg(StringResources.GetString(18395), ExceptionFormatter.vbw(ex10));
                    errors = MessageJoiner.vku(errors, text2);
                    bhm.ynx(text2, text, rootKey, 180);
                    flag = false;
                }
            }
            // For example, if the only selected scope is per-machine and its 32-bit probe returns
            // 5 while the 64-bit probe returns 0, the method returns false, and `errors` holds one
            // message.
            return flag;
        }

        /// <summary>
        /// True exactly when `bia.yoz()` is below 8; it is the negation of `IsLevel8OrAbove`.
        /// </summary>
        private static bool IsBelowLevel8()
        {
            if (bia.yoz() >= 8)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when `bia.yoz()` returns 8 or more.
        /// </summary>
        private static bool IsLevel8OrAbove()
        {
            if (bia.yoz() >= 8)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Formats `message` and `reason` into one resource template and passes it to
        /// `DiagnosticLog.xea`, together with 4, the caller's `code` and a resource title.
        /// </summary>
        private static void Report(string message, string reason, string rootKey, int code)
        {
            if ((StringEmptyChecker.uyw(rootKey) ? 1 : 0) == 0)
            {
                // The same call is made when `rootKey` is empty, so `rootKey` does not change what
                // is logged.
                DiagnosticLog.xea(4, code, StringResources.GetString(16718), ErrorMessageFormatter.wam(StringResources.GetString(16602), message, reason));
            }
            else
            {
                DiagnosticLog.xea(4, code, StringResources.GetString(16718), ErrorMessageFormatter.wam(StringResources.GetString(16602), message, reason));
            }
        }
    }
}
