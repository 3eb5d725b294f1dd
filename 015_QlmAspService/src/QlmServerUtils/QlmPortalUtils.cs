/*
 * Parses and rebuilds portal key strings, where each entry is an activation key and a computer key
 * joined by '|'. The public GetPortalKeys splits a single entry into out parameters. The private
 * overload turns a list of entries separated by ';' or ',' into a dictionary from activation key
 * to computer key. RemovePortalKey, MergePortalKeys and CombinePortalKeys parse their input with
 * that private overload, edit the dictionaries and write them back with PackagePortalKey.
 * UpdatePortalComputerKey splits its input on ';' itself.
 */
using QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QlmServerUtils
{
    public class QlmPortalUtils
    {
        public static void GetPortalKeys(string key, out string portalActivationKey, out string portalComputerKey)
        {
            char[] charSeparators = new char[] { '|' };
            portalActivationKey = string.Empty;
            portalComputerKey = string.Empty;
            // Null, empty or whitespace input leaves both outputs empty. With a '|', the first
            // part is the activation key and the second the computer key, so AK|CK gives AK and
            // CK, and anything after a second '|' is ignored. With no '|', the whole string is
            // taken as the computer key.
            if (string.IsNullOrWhiteSpace(key) == false)
            {
                if (key.Contains("|") == true)
                {
                    string[] subKeys = key.Split(charSeparators);
                    if (subKeys != null)
                    {
                        portalActivationKey = subKeys[0];
                        if (subKeys.Length > 1)
                        {
                            portalComputerKey = subKeys[1];
                        }
                    }
                }
                else
                {
                    portalComputerKey = key;
                }
            }
        }

        public static string PackagePortalKey(string ak, string ck)
        {
            // A null ak or ck is written as an empty string by string.Format.
            return string.Format("{0}|{1}", ak, ck);
        }
        
        public static string UpdatePortalComputerKey(string keys, string ak, string ck)
        {
            // Entries are split on ';' only, unlike the private GetPortalKeys, which also accepts
            // ','. A null keys string throws.
            string[] allKeys = keys.Split(";".ToCharArray());
            string newKeys = string.Empty;
            char[] charSeparators = new char[] { '|' };
            foreach (string e in allKeys)
            {
                string key = e;
                string subKey = string.Empty;
                string subCk = string.Empty;
                // Only entries containing this ResourceStrings text are parsed; any other entry is
                // written back with both parts empty.
                if (key.Contains(ResourceStrings.GetMessage(14599)))
                {
                    string[] subKeys = key.Split(charSeparators);
                    if (subKeys != null)
                    {
                        subKey = subKeys[0];
                        if (subKeys.Length > 1)
                        {
                            subCk = subKeys[1];
                        }
                    }
                    // Activation keys are matched ignoring case, and a match takes the new
                    // computer key ck.
                    if (string.Compare(subKey, ak, true) == 0)
                    {
                        subCk = ck;
                    }
                }
                newKeys = newKeys + PackagePortalKey(subKey, subCk);
            }
            return newKeys;
        }

        public static string RemovePortalKey(string keys, string ak)
        {
            string newKeys = string.Empty;
            Dictionary<string, string> allKeys;
            // Parsing drops entries with no activation key and keeps only the first of any
            // repeated activation key.
            allKeys = GetPortalKeys(keys);
            foreach (KeyValuePair<string, string> kvp in allKeys)
            {
                // Entries whose activation key equals ak, ignoring case, are left out. An ak that
                // matches nothing returns the parsed entries with the same content.
                if (string.Compare(kvp.Key, ak, true) != 0)
                {
                    newKeys = newKeys + PackagePortalKey(kvp.Key, kvp.Value);
                }
            }
            return newKeys;
        }
        
        public static string MergePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string newKeys = string.Empty;
            Dictionary<string, string> portalLicenseKeysD;
            Dictionary<string, string> registeredPortalLicenseKeysD;
            portalLicenseKeysD = GetPortalKeys(portalLicenseKeys);
            registeredPortalLicenseKeysD = GetPortalKeys(registeredPortalLicenseKeys);

            foreach (KeyValuePair<string, string> kvp in portalLicenseKeysD)
            {
                string key = kvp.Value;
                // Only a missing computer key is filled from the registered list; a non-empty one
                // is kept. Lookup uses the dictionary's case-sensitive match, and registered
                // entries that are absent from portalLicenseKeys are not carried over.
                if (string.IsNullOrEmpty(key) == true)
                {
                    if (registeredPortalLicenseKeysD.ContainsKey(kvp.Key))
                    {
                        key = registeredPortalLicenseKeysD[kvp.Key];
                    }
                }
                newKeys = newKeys + PackagePortalKey(kvp.Key, key);
            }

            return newKeys;
        }

        public static string CombinePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            Dictionary<string, string> portalLicenseKeysD;
            Dictionary<string, string> registeredPortalLicenseKeysD;
            string newKeys = string.Empty;

            portalLicenseKeysD = GetPortalKeys(portalLicenseKeys);
            registeredPortalLicenseKeysD = GetPortalKeys(registeredPortalLicenseKeys);

            // Builds the union of both lists with portal entries first. A registered entry is
            // added only when its activation key is not already present (case-sensitive), so
            // portal values win on conflicts.
            foreach (KeyValuePair<string, string> kvp in portalLicenseKeysD)
            {
                newKeys = newKeys + PackagePortalKey(kvp.Key, kvp.Value);
            }
            foreach(KeyValuePair<string, string> kvp in registeredPortalLicenseKeysD)
            {
                if (!portalLicenseKeysD.ContainsKey(kvp.Key))
                {
                    newKeys = newKeys + PackagePortalKey(kvp.Key, kvp.Value);
                }
            }

            return newKeys;
        }


        private static Dictionary<string, string> GetPortalKeys(string a_PortalLicenseKeys)
        {
            Dictionary<string, string> portalKeys = new Dictionary<string, string>();
            // Splits entries on ';' or ','. For A|1;A|2;B the result is A→1 and B→empty: the
            // second A is ignored because the first occurrence wins. B has no '|', so it becomes
            // an activation key with no computer key, the opposite of the public overload, which
            // treats a bare string as a computer key.
            char[] charSeparators = new char[] { ';', ',' };
            string portalKeya;
            string portalKeyc;
            char[] charSeparatorsd = new char[] { '|' };
            if (string.IsNullOrEmpty(a_PortalLicenseKeys) == false)
            {
                string[] keyPairs = a_PortalLicenseKeys.Split(charSeparators);
                foreach (string keyPair in keyPairs)
                {
                    string key = keyPair;
                    portalKeya = string.Empty;
                    portalKeyc = string.Empty;
                    if (key.Contains("|") == true)
                    {
                        string[] subKeys = key.Split(charSeparatorsd);
                        if (subKeys != null)
                        {
                            portalKeya = subKeys[0];
                            if (subKeys.Length > 1)
                            {
                                portalKeyc = subKeys[1];
                            }
                        }
                    }
                    else
                    {
                        portalKeya = key;
                    }
                    // Entries with an empty activation key are skipped, such as |CK or the empty
                    // piece left by a trailing ';'.
                    if (string.IsNullOrEmpty(portalKeya) == false)
                    {
                        if (portalKeys.ContainsKey(portalKeya) == false)
                        {
                            portalKeys[portalKeya] = portalKeyc;
                        }
                    }
                }
            }
            return portalKeys;
        }
    }
}
