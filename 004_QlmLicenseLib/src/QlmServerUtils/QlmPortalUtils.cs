/*
 * Reads, edits and merges strings that hold pairs of an activation key and a computer key.
 * PackagePortalKey writes these as "AK||CK;" entries laid end to end. Each operation parses its
 * input, changes or joins the pairs, and writes a fresh string through PackagePortalKey, so every
 * entry it emits ends in ';'. RemovePortalKey, MergePortalKeys and CombinePortalKeys share
 * ParseKeysIntoDictionary, which keeps one value per activation key, while UpdatePortalComputerKey
 * walks the entries directly.
 */
using System.Collections.Generic;

namespace QlmServerUtils
{
    public class QlmPortalUtils
    {
        /// <summary>
        /// Null or empty input gives two empty strings. A value with no "||" is taken whole as the
        /// computer key, so "XYZ" yields an empty activation key and the computer key "XYZ".
        /// </summary>
        public static void GetPortalKeys(string key, out string portalActivationKey, out string portalComputerKey)
        {
            if (!string.IsNullOrEmpty(key))
            {
                if (key.Contains("||"))
                {
                    string[] keys = key.Split('|');
                    if (keys != null)
                    {
                        portalActivationKey = keys[0];
                        if (keys.Length > 1)
                        {
                            portalComputerKey = keys[1];
                        }
                        else
                        {
                            portalComputerKey = string.Empty;
                        }
                    }
                    else
                    {
                        portalActivationKey = string.Empty;
                        portalComputerKey = string.Empty;
                    }
                }
                else
                {
                    portalActivationKey = string.Empty;
                    portalComputerKey = key;
                }
            }
            else
            {
                portalActivationKey = string.Empty;
                portalComputerKey = string.Empty;
            }
        }

        /// <summary>
        /// For example, ("A1", "C1") gives "A1||C1;". The trailing ';' lets results be appended one
        /// after another into a list.
        /// </summary>
        public static string PackagePortalKey(string ak, string ck)
        {
            return string.Format("{0}||{1};", ak, ck);
        }

        /// <summary>
        /// Splits only on ';' and rebuilds the list entry by entry. An entry whose activation key
        /// equals ak, ignoring case, gets ck as its computer key.
        /// </summary>
        public static string UpdatePortalComputerKey(string keys, string ak, string ck)
        {
            string updated = string.Empty;
            char[] badiff = [';'];
            string[] multipleKeys = keys.Split(badiff);
            foreach (string key in multipleKeys)
            {
                string setAK = string.Empty;
                string setCK = string.Empty;
                if (key.Contains("||"))
                {
                    string[] parts = key.Split('|');
                    if (parts != null)
                    {
                        setAK = parts[0];
                        if (parts.Length > 1)
                        {
                            setCK = parts[1];
                        }
                    }
                    if (string.Compare(setAK, ak, true) == 0)
                    {
                        setCK = ck;
                    }
                }
                updated += PackagePortalKey(setAK, setCK);
            }
            return updated;
        }

        /// <summary>
        /// Drops each pair whose activation key equals ak, ignoring case, and repackages the
        /// remaining pairs.
        /// </summary>
        public static string RemovePortalKey(string keys, string ak)
        {
            string newKeys = string.Empty;
            Dictionary<string, string> keypairList = ParseKeysIntoDictionary(keys);
            foreach (KeyValuePair<string, string> setKeys in keypairList)
            {
                if (string.Compare(setKeys.Key, ak, true) == 0)
                {
                    // key was removed, so dont include it
                }
                else
                {
                    newKeys += PackagePortalKey(setKeys.Key, setKeys.Value);
                }
            }
            return newKeys;
        }

        /// <summary>
        /// Keeps only the activation keys found in portalLicenseKeys. A pair with an empty computer
        /// key takes the registered value for the same activation key when there is one. Keys found
        /// only in the registered list are left out.
        /// </summary>
        public static string MergePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string mergedKeys = string.Empty;
            Dictionary<string, string> portalkeypairList = ParseKeysIntoDictionary(portalLicenseKeys);
            Dictionary<string, string> regPortalkeypairList = ParseKeysIntoDictionary(registeredPortalLicenseKeys);
            foreach (KeyValuePair<string, string> setKeys in portalkeypairList)
            {
                string updatedKey = setKeys.Value;
                if (string.IsNullOrEmpty(updatedKey))
                {
                    // This lookup uses the dictionary's default comparer, so activation keys must
                    // match exactly, case included, unlike the case-insensitive test in
                    // RemovePortalKey.
                    if (regPortalkeypairList.ContainsKey(setKeys.Key))
                    {
                        updatedKey = regPortalkeypairList[setKeys.Key];
                    }
                }
                mergedKeys += PackagePortalKey(setKeys.Key, updatedKey);
            }
            return mergedKeys;
        }

        /// <summary>
        /// Produces the union of both lists: each portal pair with its own value, then each
        /// registered pair whose activation key the portal list lacks. The portal value wins for a
        /// key that is in both.
        /// </summary>
        public static string CombinePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string combinedKeys = string.Empty;
            Dictionary<string, string> portalkeypairList = ParseKeysIntoDictionary(portalLicenseKeys);
            Dictionary<string, string> regPortalkeypairList = ParseKeysIntoDictionary(registeredPortalLicenseKeys);

            foreach (KeyValuePair<string, string> setKeys in portalkeypairList)
            {
                combinedKeys += PackagePortalKey(setKeys.Key, setKeys.Value);
            }

            foreach (KeyValuePair<string, string> setKeys in regPortalkeypairList)
            {
                // if the key is in the portal key pair we'll assume it was already added!
                if (!portalkeypairList.ContainsKey(setKeys.Key))
                {
                    combinedKeys += PackagePortalKey(setKeys.Key, setKeys.Value);
                }
            }
            return combinedKeys;
        }

        /// <summary>
        /// Splits on both ';' and ',' and keeps the first value seen for each activation key,
        /// ignoring later duplicates. Empty segments, such as the one after a trailing ';', have no
        /// key and are skipped. A null string throws at the Split call.
        /// </summary>
        private static Dictionary<string, string> ParseKeysIntoDictionary(string portalLicenseKeys)
        {
            // set the AK,CK from the keys...
            Dictionary<string, string> foundKeypairs = new Dictionary<string, string>();
            char[] badiff = [';', ','];
            string[] multipleKeys = portalLicenseKeys.Split(badiff);
            foreach (string key in multipleKeys)
            {
                string ak = string.Empty;
                string ck = string.Empty;
                if (key.Contains(":"))
                {
                    string[] parts = key.Split('|');
                    if (parts != null)
                    {
                        ak = parts[0];
                        if (parts.Length > 1)
                        {
                            ck = parts[1];
                        }
                    }
                }
                else
                {
                    ak = key;
                }
                if (!string.IsNullOrEmpty(ak))
                {
                    if (!foundKeypairs.ContainsKey(ak))
                    {
                        foundKeypairs.Add(ak, ck);
                    }
                }
            }
            return foundKeypairs;
        }
    }
}
