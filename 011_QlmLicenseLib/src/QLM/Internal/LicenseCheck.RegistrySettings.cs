/*
 * Reads license-related strings from the registry, looking in the current-user hive first and
 * falling back to the local-machine hive, caches one of them in a static field, matches strings
 * against a list, copies settings onto a license object, and validates a portal license key by
 * configuring a fresh license and classifying its status bits. The three registry readers share
 * one pattern. Each is gated by AdminCheck.Check, reads the current-user hive, reads the
 * local-machine hive only when the first read gave nothing usable, and appends error text to
 * errorMsg instead of throwing. Two of them also write ActivationKey2 as a side effect, so the
 * later read wins when both hives hold that value.
 */
namespace QLM.Internal
{
    using Microsoft.Win32;
    using QlmLicenseLib;

    public partial class LicenseCheck
    {
        /// <summary>
        /// Returns true when one argument's bits are a subset of the other's, that is when (a &amp;
        /// b) equals a or equals b. Example: 68 and 4 give 68 &amp; 4 = 4, which equals the second
        /// argument, so the result is true. Example: 8 and 4 give 0, which equals neither, so the
        /// result is false. A zero on either side always satisfies one test, so it returns true for
        /// any other value.
        /// </summary>
        private bool MatchesFlags(int SecurityZones, int PortalPermissions)
        {
            bool flag;
            // The ternary maps a true condition to 0 and the comparison with 0 turns it back into
            // true, so flag equals the subset test.
            if (((((SecurityZones & PortalPermissions) == SecurityZones) || ((SecurityZones & PortalPermissions) == PortalPermissions)) ? 0 : 1) == 0)
                flag = true;
            else
                flag = false;
            
            return flag;
        }

        /// <summary>
        /// Returns the value read under keyName, trying the current-user hive first and the
        /// local-machine hive only when that read gave no non-empty string. When AdminCheck.Check
        /// fails it returns an empty string without touching the registry. errorMsg collects a note
        /// for each hive that lacks the value, plus the message of any exception.
        /// </summary>
        private string ReadRegistryPath(out string errorMsg)
        {
            string value = string.Empty;
            errorMsg = string.Empty;
            string keyName = StringTable.Lookup(108096);
            bool found = false;
            if (!AdminCheck.Check())
                return string.Empty;

            try
            {
                RegistryKey currentUser = Registry.CurrentUser;
                RegistryKey key = RegistryKeyOpener.OpenSubKey(currentUser, keyName);
                // A missing key is not reported in errorMsg; only a missing value under an
                // existing key is.
                if (key != null)
                {
                    object obj = RegistryValueReader.GetValue(key, StringTable.Lookup(108093));
                    if (obj != null)
                    {
                        value = ValueConverter3.ConvertToString(obj);
                        found = !StringChecks.IsNullOrEmpty(value);
                    }
                    else
                        errorMsg = Holder242.Concat(errorMsg, StringTable.Lookup(108034));

                    // This second value is read independently of the first, so ActivationKey2 can
                    // be set even when the main value is absent.
                    obj = RegistryValueReader.GetValue(key, StringTable.Lookup(108277));
                    if (obj != null)
                        ActivationKey2 = ValueConverter3.ConvertToString(obj);
                }
            }
            catch (System.Exception exception1)
            {
                errorMsg = Holder242.Concat(errorMsg, MessageFormatter2.Format(StringTable.Lookup(108193), Holder108.GetMessage(exception1)));
            }

            // found stays false when the key or value was missing, the value was empty, or the
            // read threw, and each of these sends control to the local-machine hive.
            if (!found)
            {
                try
                {
                    RegistryKey localMachine = Registry.LocalMachine;
                    RegistryKey key = RegistryKeyOpener.OpenSubKey(localMachine, keyName);
                    if (key != null)
                    {
                        object obj = RegistryValueReader.GetValue(key, StringTable.Lookup(108093));
                        // Unlike the current-user branch, an empty string read here is kept and
                        // returned, since no further fallback follows.
                        if (obj != null)
                            value = ValueConverter3.ConvertToString(obj);
                        else
                            errorMsg = Holder242.Concat(errorMsg, StringTable.Lookup(104817));

                        obj = RegistryValueReader.GetValue(key, StringTable.Lookup(108277));
                        // This overwrites any ActivationKey2 already set from the current-user
                        // hive.
                        if (obj != null)
                            ActivationKey2 = ValueConverter3.ConvertToString(obj);
                    }
                }
                catch (System.Exception exception2)
                {
                    errorMsg = Holder242.Concat(errorMsg, MessageFormatter2.Format(StringTable.Lookup(108193), Holder108.GetMessage(exception2)));
                }
            }

            return value;
        }

        /// <summary>
        /// Follows the same two-hive order as ReadRegistryPath with its own key and value names,
        /// then adds a last fallback: when both hives leave value empty,
        /// StaticHolder227.ResolveValue supplies it. The early AdminCheck return skips that
        /// fallback too.
        /// </summary>
        private string ResolveRegistryPath(out string errorMsg)
        {
            string value = string.Empty;
            errorMsg = string.Empty;
            string keyName = StringTable.Lookup(106379);
            bool found = false;
            if (!AdminCheck.Check())
                return string.Empty;

            try
            {
                RegistryKey currentUser = Registry.CurrentUser;
                RegistryKey key = RegistryKeyOpener.OpenSubKey(currentUser, keyName);
                if (key != null)
                {
                    object obj = RegistryValueReader.GetValue(key, StringTable.Lookup(106096));
                    if (obj != null)
                    {
                        value = ValueConverter3.ConvertToString(obj);
                        found = !StringChecks.IsNullOrEmpty(value);
                    }
                    else
                        errorMsg = Holder242.Concat(errorMsg, StringTable.Lookup(106053));

                    // Two different value names both feed ActivationKey2 here; when both are
                    // present, the one read second is kept.
                    obj = RegistryValueReader.GetValue(key, StringTable.Lookup(106230));
                    if (obj != null)
                        ActivationKey2 = ValueConverter3.ConvertToString(obj);

                    obj = RegistryValueReader.GetValue(key, StringTable.Lookup(106153));
                    if (obj != null)
                        ActivationKey2 = ValueConverter3.ConvertToString(obj);
                }
            }
            catch (System.Exception exception1)
            {
                errorMsg = Holder242.Concat(errorMsg, MessageFormatter2.Format(StringTable.Lookup(106129), Holder108.GetMessage(exception1)));
            }

            if (!found)
            {
                try
                {
                    // The local-machine branch reads only the first of those two names into
                    // ActivationKey2.
                    RegistryKey localMachine = Registry.LocalMachine;
                    RegistryKey key = RegistryKeyOpener.OpenSubKey(localMachine, keyName);
                    if (key != null)
                    {
                        object obj = RegistryValueReader.GetValue(key, StringTable.Lookup(106096));
                        if (obj != null)
                            value = ValueConverter3.ConvertToString(obj);
                        else
                            errorMsg = Holder242.Concat(errorMsg, StringTable.Lookup(102717));

                        obj = RegistryValueReader.GetValue(key, StringTable.Lookup(106230));
                        if (obj != null)
                            ActivationKey2 = ValueConverter3.ConvertToString(obj);
                    }
                }
                catch (System.Exception exception2)
                {
                    errorMsg = Holder242.Concat(errorMsg, MessageFormatter2.Format(StringTable.Lookup(106129), Holder108.GetMessage(exception2)));
                }
            }

            // This is reached even when both hive reads threw. The fallback's error text goes into
            // a local that is then dropped, so it never reaches errorMsg.
            if (StringChecks.IsNullOrEmpty(value))
            {
                string errors = string.Empty;
                value = StaticHolder227.ResolveValue(this, ref errors);
            }

            return value;
        }

        /// <summary>
        /// Returns the process-wide cachedRegistryValue once it is non-empty. Otherwise it reads
        /// the value from the current-user and then the local-machine hive and stores the result,
        /// using defaultValue when neither hive gives a non-empty string.
        /// </summary>
        private static string LoadCachedRegistryValue(string defaultValue, out string errorMsg)
        {
            errorMsg = string.Empty;
            // On a cache hit errorMsg stays empty and the registry is not read.
            if (!StringChecks.IsNullOrEmpty(cachedRegistryValue))
                return cachedRegistryValue;

            string value = string.Empty;
            string keyName = StringTable.Lookup(103397);
            // This early return hands back defaultValue without storing it, so a later call checks
            // again.
            if (!AdminCheck.Check())
                return defaultValue;

            try
            {
                RegistryKey currentUser = Registry.CurrentUser;
                RegistryKey key = RegistryKeyOpener.OpenSubKey(currentUser, keyName);
                if (key != null)
                {
                    object obj = RegistryValueReader.GetValue(key, StringTable.Lookup(103350));
                    if (obj != null)
                        value = ValueConverter3.ConvertToString(obj);
                }
            }
            catch (System.Exception exception1)
            {
                errorMsg = Holder242.Concat(errorMsg, MessageFormatter2.Format(StringTable.Lookup(103302), Holder108.GetMessage(exception1)));
            }

            if (StringChecks.IsNullOrEmpty(value))
            {
                try
                {
                    RegistryKey localMachine = Registry.LocalMachine;
                    RegistryKey key = RegistryKeyOpener.OpenSubKey(localMachine, keyName);
                    if (key != null)
                    {
                        object obj = RegistryValueReader.GetValue(key, StringTable.Lookup(103350));
                        if (obj != null)
                            value = ValueConverter3.ConvertToString(obj);
                    }
                }
                catch (System.Exception exception2)
                {
                    errorMsg = Holder242.Concat(errorMsg, MessageFormatter2.Format(StringTable.Lookup(103302), Holder108.GetMessage(exception2)));
                }
            }

            // When defaultValue is itself empty the cache stays empty, and every later call
            // repeats the registry reads.
            if (StringChecks.IsNullOrEmpty(value))
                cachedRegistryValue = defaultValue;
            else
                cachedRegistryValue = value;

            return cachedRegistryValue;
        }

        /// <summary>
        /// Returns true when either input, after the substring from StringTable.Lookup(103115) is
        /// replaced with nothing, gives 0 from StringComparer.Compare against some entry in
        /// LookupStrings. Empty inputs are skipped, and any exception yields false.
        /// </summary>
        private bool MatchesLicenseEntry(string first, string second)
        {
            try
            {
                first = StringReplacer.Replace(first, StringTable.Lookup(103115), "");
                // second is left untouched when null or empty, while first is cleaned without that
                // check.
                if (!StringChecks.IsNullOrEmpty(second))
                    second = StringReplacer.Replace(second, StringTable.Lookup(103115), "");

                // The loop returns on the first match, so the order of LookupStrings changes only
                // how soon it stops, not the result.
                foreach (string entry in LookupStrings)
                {
                    if (!StringChecks.IsNullOrEmpty(first) && StringComparer.Compare(entry, first, true) == 0)
                        return true;

                    if (!StringChecks.IsNullOrEmpty(second) && StringComparer.Compare(entry, second, true) == 0)
                        return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Copies seven values from the License member onto the given license, each read through
        /// one holder and written through another, in a fixed order.
        /// </summary>
        private void ApplyLicenseSettings(QlmLicense license)
        {
            LicensePropertySetter1.SetValue(license, StaticHolder228.GetValue(License));
            LicensePropertySetter2.SetValue(license, StaticHolder229.GetValue(License));
            LicensePropertySetter3.SetValue(license, StaticHolder230.GetValue(License));
            LicensePropertySetter4.SetValue(license, StaticHolder231.GetValue(License));
            LicensePropertySetter5.SetValue(license, StaticHolder232.GetValue(License));
            StaticHolder175.SetValue(license, StaticHolder233.GetValue(License));
            StaticHolder176.SetValue(license, StaticHolder234.GetValue(License));
        }

        /// <summary>
        /// Builds and configures a fresh license object, validates portalLicenseKey against it with
        /// the id from ComputerIdProvider3, then reads its status as an int and classifies it. Any
        /// exception leaves isValid false. errorMsg then keeps whatever was assigned before the
        /// failure, which is empty if validation was not reached.
        /// </summary>
        public bool ValidateAffiliatesPortalLicense(string portalLicenseKey, out string errorMsg)
        {
            int status = 0;
            bool isValid = false;
            errorMsg = string.Empty;
            try
            {
                // Every setting below is applied to this object before ValidateLicense runs on it.
                QlmLicense license = StaticHolder121.CreateLicense(false);
                StaticHolder235.ApplySettings(this, license);
                StaticHolder122.SetLicenseEngine(license, ELicenseEngineLibrary.DotNet);
                LicenseOwnerSetter.SetValue(license, ProductId);
                StaticHolder124.DefineProduct(license, 10, StringTable.Lookup(103504), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Lookup(103466));
                StaticHolder125.SetKey(license, StringTable.Lookup(103655));
                StaticHolder123.SetFlag(license, false);
                StaticHolder129.SetStoreKeysTo(license, EStoreKeysTo.EFileCommonData);
                Holder330.SetUrl(license, ServerUrl);
                Holder335.SetValue(license, StringTable.Lookup(103821));
                StaticHolder140.SetFlag(license, true);
                StaticHolder132.SetEncryptionAlgorithm(license, QlmEncryptionAlgorigthm.None);
                StaticHolder144.SetFlag(license, false);
                StaticHolder116.SetValue(license, StaticHolder150.GetValue(this));
                // The returned text becomes errorMsg even when the status later marks the key
                // valid.
                errorMsg = StaticHolder236.ValidateLicense(license, portalLicenseKey, ComputerIdProvider3.GetComputerId(), true, true);
                status = (int)StaticHolder170.GetStatus(license);

                // These five masks are tested first and override every other outcome, so a status
                // matching any of them is invalid even if it also matches 4, 512 or 2.
                bool isRejected = StaticHolder210.MatchesFlags(this, status, 8)
                    || StaticHolder210.MatchesFlags(this, status, 16)
                    || StaticHolder210.MatchesFlags(this, status, 32)
                    || StaticHolder210.MatchesFlags(this, status, 256)
                    || StaticHolder210.MatchesFlags(this, status, 128);

                if (isRejected)
                {
                    isValid = false;
                }
                else if (StaticHolder210.MatchesFlags(this, status, 4))
                {
                    // Under mask 4 the key is valid only when mask 64 does not also match.
                    isValid = !StaticHolder210.MatchesFlags(this, status, 64);
                }
                else if (StaticHolder210.MatchesFlags(this, status, 512))
                {
                    // Masks 512 and 2 each make the key valid on their own; a status matching none
                    // of the tested masks leaves isValid false.
                    isValid = true;
                }
                else if (StaticHolder210.MatchesFlags(this, status, 2))
                {
                    isValid = true;
                }
            }
            catch
            {
            }

            return isValid;
        }
    }
}
