using Microsoft.Win32;
using QlmLicenseLib;
using System;

namespace QLM.Internal
{
    /// <summary>
    /// License check helper methods.
    /// </summary>
    public partial class LicenseCheck
    {
        #region Properties

        internal string LicenseKey2 { get { return hga; } }
        public bool WrongProductVersion { get => hgj; set => hgj = value; }

        #endregion


        #region Methods

        /// <summary>
        /// Returns 1 to 5 for the first enabled feature of feature set 1, or -1 when none is enabled.
        /// </summary>
        public int GetMaxProducts()
        {
            // Feature values tested are single bits 1, 2, 4, 8, 16 of feature set 1. The first
            // enabled bit wins, so a license with bits 2 and 8 both enabled returns 2, not 4.
            int maxProducts;
            if (FeatureChecker.IsFeatureEnabled(License, 1, 1))
            {
                maxProducts = 1;
            }
            else if (FeatureChecker.IsFeatureEnabled(License, 1, 2))
            {
                maxProducts = 2;
            }
            else if (FeatureChecker.IsFeatureEnabled(License, 1, 4))
            {
                maxProducts = 3;
            }
            else if (FeatureChecker.IsFeatureEnabled(License, 1, 8))
            {
                maxProducts = 4;
            }
            else if (FeatureChecker.IsFeatureEnabled(License, 1, 16))
            {
                maxProducts = 5;
            }
            else
            {
                // Callers must treat -1 as "no level" rather than as a count; it is the only
                // non-positive result.
                maxProducts = -1;
            }
            return maxProducts;
        }

        /// <summary>
        /// Tests if the supplied product GUIDs match the GUIDs in the license.
        /// </summary>
        /// <param name="productGuid1">Supplied product GUID 1</param>
        /// <param name="productGuid2">Supplied product GUID 2</param>
        /// <returns>True if the GUIDs match one of those in the license</returns>
        private bool MatchesSerialKeyIdentifyingGUID(int productGuid1, int productGuid2)
        {
            // Check for a match
            if (((productGuid1 & productGuid2) == productGuid1) ||
                ((productGuid1 & productGuid2) == productGuid2))
            {
                // True when one value's set bits are a subset of the other's. For example, 5 and 7
                // match because 5 & 7 is 5. Zero matches anything, because 0 & x is 0.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the license value from the registry, first from CurrentUser and then from LocalMachine.
        /// </summary>
        /// <param name="strMessage">Messages collected while reading</param>
        /// <returns>The value read, or an empty string</returns>
        private string WrongProductVersionCheck(out string strMessage)
        {
            string result = string.Empty;
            strMessage = string.Empty;
            // The value and the messages come from the string table, so the registry path and
            // value names are not visible here.
            string keyName = StringTable.Get(47827);
            bool valueFound = false;

            // Only read the registry when running as administrator.
            if (!AdminChecker.IsAdmin())
            {
                // Without administrator rights neither hive is read and the message stays empty,
                // so an empty result does not mean the value was missing.
                return string.Empty;
            }

            try
            {
                // Each hive read has its own try block, so a failure in CurrentUser is recorded in
                // the message and the LocalMachine read still runs.
                RegistryKey key = Microsoft.Win32.Registry.CurrentUser; //HKCU
                RegistryKey ruKey = RegistrySubkeyReader.OpenSubKey(key, keyName);
                if (ruKey != null)
                {
                    // Read the registry key
                    object regValue = RegistryValueLookup.GetValue(ruKey, StringTable.Get(47772));
                    if (regValue != null)
                    {
                        result = StringBuilderText.ToText(regValue);
                        // An existing value holding an empty string counts as not found, so
                        // LocalMachine is still consulted.
                        valueFound = !StringChecks.IsNullOrEmpty(result);
                    }
                    else
                    {
                        strMessage = StringJoiner.Concat(strMessage, StringTable.Get(47761));
                    }
                    regValue = RegistryValueLookup.GetValue(ruKey, StringTable.Get(47684));
                    if (regValue != null)
                    {
                        // hgc is set even when the main value is missing. A later LocalMachine
                        // read overwrites it, so the last hive read wins.
                        hgc = StringBuilderText.ToText(regValue);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Messages are appended, never replaced, so failures from both hives can appear
                // together in one string.
                strMessage = StringJoiner.Concat(strMessage, StringFormatter2.Concat(StringTable.Get(47715), ExceptionFormatter.Describe(e)));
            }

            // Check the HKLM key as well
            if (!valueFound)
            {
                try
                {
                    RegistryKey lmKey = Microsoft.Win32.Registry.LocalMachine;
                    RegistryKey ruKey = RegistrySubkeyReader.OpenSubKey(lmKey, keyName);
                    if (ruKey != null)
                    {
                        // Read the registry key
                        object regValue = RegistryValueLookup.GetValue(ruKey, StringTable.Get(47772));
                        if (regValue != null)
                        {
                            // Here an empty value is accepted as is. Unlike the CurrentUser branch
                            // there is no non-empty check, and no further fallback follows.
                            result = StringBuilderText.ToText(regValue);
                        }
                        else
                        {
                            strMessage = StringJoiner.Concat(strMessage, StringTable.Get(48003));
                        }
                        regValue = RegistryValueLookup.GetValue(ruKey, StringTable.Get(47684));
                        if (regValue != null)
                        {
                            hgc = StringBuilderText.ToText(regValue);
                        }
                    }
                }
                catch (Exception exception)
                {
                    strMessage = StringJoiner.Concat(strMessage, StringFormatter2.Concat(StringTable.Get(47715), ExceptionFormatter.Describe(exception)));
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the license type value from the registry, first from CurrentUser and then from LocalMachine,
        /// and falls back to the license lookup when nothing is found.
        /// </summary>
        /// <param name="strMessage">Messages collected while reading</param>
        /// <returns>The value read, or an empty string</returns>
        private string LicenseTypeCheck(out string strMessage)
        {
            string result = string.Empty;
            bool valueFound = false;
            strMessage = string.Empty;
            // The key and value names differ from WrongProductVersionCheck, but the
            // CurrentUser-then-LocalMachine order is the same.
            string keyName = StringTable.Get(47346);

            // Only read the registry when running as administrator.
            if (!AdminChecker.IsAdmin())
            {
                return string.Empty;
            }

            try
            {
                RegistryKey key = Microsoft.Win32.Registry.CurrentUser; //HKCU
                RegistryKey ruKey = RegistrySubkeyReader.OpenSubKey(key, keyName);
                if (ruKey != null)
                {
                    // Read the registry key
                    object regValue = RegistryValueLookup.GetValue(ruKey, StringTable.Get(47272));
                    if (regValue != null)
                    {
                        result = StringBuilderText.ToText(regValue);
                        valueFound = !StringChecks.IsNullOrEmpty(result);
                    }
                    else
                    {
                        strMessage = StringJoiner.Concat(strMessage, StringTable.Get(47282));
                    }
                    regValue = RegistryValueLookup.GetValue(ruKey, StringTable.Get(47601));
                    if (regValue != null)
                    {
                        hgc = StringBuilderText.ToText(regValue);
                    }
                    // This is a second value that also writes hgc. When both values exist, this
                    // one overrides the value read just above.
                    regValue = RegistryValueLookup.GetValue(ruKey, StringTable.Get(47512));
                    if (regValue != null)
                    {
                        hgc = StringBuilderText.ToText(regValue);
                    }
                }
            }
            catch (System.Exception e)
            {
                strMessage = StringJoiner.Concat(strMessage, StringFormatter2.Concat(StringTable.Get(47534), ExceptionFormatter.Describe(e)));
            }

            if (!valueFound)
            {
                try
                {
                    RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
                    RegistryKey ruKey = RegistrySubkeyReader.OpenSubKey(key, keyName);
                    if (ruKey != null)
                    {
                        // Read the registry key
                        object regValue2 = RegistryValueLookup.GetValue(ruKey, StringTable.Get(47272));
                        if (regValue2 != null)
                        {
                            result = StringBuilderText.ToText(regValue2);
                        }
                        else
                        {
                            strMessage = StringJoiner.Concat(strMessage, StringTable.Get(47455));
                        }
                        // The LocalMachine branch reads only the first of the two hgc values.
                        regValue2 = RegistryValueLookup.GetValue(ruKey, StringTable.Get(47601));
                        if (regValue2 != null)
                        {
                            hgc = StringBuilderText.ToText(regValue2);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    strMessage = StringJoiner.Concat(strMessage, StringFormatter2.Concat(StringTable.Get(47534), ExceptionFormatter.Describe(e)));
                }
            }

            // The lookup fallback runs whenever the result is still empty, including when both
            // hive reads failed. Its own message is discarded and does not reach strMessage.
            if (StringChecks.IsNullOrEmpty(result))
            {
                string lookupMessage = string.Empty;
                result = LicenseLookup.ReadLicenseKey(this, ref lookupMessage);
            }

            return result;
        }

        /// <summary>
        /// Reads an incompatible identifying guid from registry
        /// </summary>
        /// <param name="defaultValue">Value used when the registry holds none.</param>
        /// <param name="strMessage">Messages collected while reading.</param>
        private static string ReadIncompatableGuidFromRegistry(string defaultValue, out string strMessage)
        {
            strMessage = string.Empty;

            // The cache is static, so the first non-empty result is shared by all instances until
            // the process exits. A later registry change is not seen.
            if (!StringChecks.IsNullOrEmpty(hgn))
            {
                // Return the cached value for performance sake.
                return hgn;
            }

            string result = string.Empty;
            string keyName = StringTable.Get(46853);

            // Only read the registry when running as administrator.
            if (!AdminChecker.IsAdmin())
            {
                // The default is returned without being cached, so a later call made with
                // administrator rights still reads the registry.
                return defaultValue;
            }

            try
            {
                RegistryKey key = Microsoft.Win32.Registry.CurrentUser; //HKCU
                RegistryKey ruKey = RegistrySubkeyReader.OpenSubKey(key, keyName);
                if (ruKey != null)
                {
                    // Read the registry key
                    object objKeyValue = RegistryValueLookup.GetValue(ruKey, StringTable.Get(46273));
                    if (objKeyValue != null)
                    {
                        result = StringBuilderText.ToText(objKeyValue);
                    }
                }
            }
            catch (System.Exception e)
            {
                strMessage = StringJoiner.Concat(strMessage, StringFormatter2.Concat(StringTable.Get(46289), ExceptionFormatter.Describe(e)));
            }

            if (StringChecks.IsNullOrEmpty(result))
            {
                try
                {
                    RegistryKey lmKey = Microsoft.Win32.Registry.LocalMachine;
                    RegistryKey ruKey2 = RegistrySubkeyReader.OpenSubKey(lmKey, keyName);
                    if (ruKey2 != null)
                    {
                        object objKeyValue = RegistryValueLookup.GetValue(ruKey2, StringTable.Get(46273));
                        if (objKeyValue != null)
                        {
                            result = StringBuilderText.ToText(objKeyValue);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    strMessage = StringJoiner.Concat(strMessage, StringFormatter2.Concat(StringTable.Get(46289), ExceptionFormatter.Describe(e)));
                }
            }

            // Cache the result for performance sake.
            if (StringChecks.IsNullOrEmpty(result))
            {
                // The default is cached when neither hive holds a value. Later calls then return
                // this first default, even if they pass a different one.
                hgn = defaultValue;
            }
            else
            {
                hgn = result;
            }
            return hgn;
        }

        /// <summary>
        /// Determines if one of the values matches an identifying GUID of the license.
        /// </summary>
        /// <param name="strValue1"></param>
        /// <param name="strValue2"></param>
        /// <returns>True if a value matches one of the identifying GUIDs</returns>
        private bool CheckIncompatibleIdentifyingGuids(string strValue1, string strValue2)
        {
            try
            {
                // The string-table text is stripped from both values before comparing. strValue1
                // is passed to the replace call without a prior empty check, and any exception
                // ends in false.
                strValue1 = StringReplacer.Replace(strValue1, StringTable.Get(46416), "");
                if (!StringChecks.IsNullOrEmpty(strValue2))
                {
                    strValue2 = StringReplacer.Replace(strValue2, StringTable.Get(46416), "");
                }

                // Loop through all identifiying guids, testing against both values
                string[] identifyingGuids = hgo;
                // The loop stops at the first identifying GUID that equals either value, ignoring
                // case. Empty values are skipped rather than compared.
                for (int n = 0; n < identifyingGuids.Length; n++)
                {
                    string identifyingGuid = identifyingGuids[n];

                    if (!StringChecks.IsNullOrEmpty(strValue1) && CaseInsensitiveMatcher.Compare(identifyingGuid, strValue1, true) == 0)
                    {
                        return true;
                    }

                    if (!StringChecks.IsNullOrEmpty(strValue2) && CaseInsensitiveMatcher.Compare(identifyingGuid, strValue2, true) == 0)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                // Ignore exceptions.
            }
            // False covers three cases: no match, both values empty, and an exception during the
            // check.
            return false;
        }

        #endregion


    }
}
