/*
 * Reads and rebuilds lists of portal keys, where each entry is an activation key and a computer
 * key joined by '|' and ended by ';'. GetDictionary parses a list into a map from activation key
 * to computer key for the remove, merge and combine methods. UpdatePortalComputerKey and
 * GetPortalKeys parse input on their own. Every rebuilt list is written through PackagePortalKey,
 * so each entry keeps the trailing ';'.
 */
using System;
using System.Collections.Generic;

namespace QlmServerUtils
{
    public class QlmPortalUtils
    {
        /// <summary>
        /// Splits one entry: "AK1|CK1" gives AK1 and CK1, parts after a second '|' are dropped, and
        /// a trailing ';' stays on the computer key. A string without '|', null included, is taken
        /// whole as the computer key with an empty activation key.
        /// </summary>
        public static void GetPortalKeys(string key, out string portalActivationKey, out string portalComputerKey)
        {
            const char lSplit = '|';
            portalActivationKey = string.Empty;
            portalComputerKey = string.Empty;

            if (!string.IsNullOrEmpty(key) && key.Contains("|"))
            {
                string[] keys = key.Split(lSplit);
                if (keys != null)
                {
                    portalActivationKey = keys[0];
                    if (keys.Length > 1)
                    {
                        portalComputerKey = keys[1];
                    }
                }
            }
            else
            {
                portalComputerKey = key;
            }
        }

        /// <summary>
        /// PackagePortalKey("A", "B") gives "A|B;", so packed entries can be joined by plain
        /// concatenation.
        /// </summary>
        public static string PackagePortalKey(string ak, string ck)
        {
            return string.Format("{0}|{1};", ak, ck);
        }

        /// <summary>
        /// Splits on ';' only, unlike GetDictionary, and keeps every piece in order, duplicates
        /// included. The computer key of each entry whose activation key equals ak, ignoring case,
        /// is replaced: "A|1;B|2" with ak "b" and ck "9" gives "A|1;B|9;". A null list throws.
        /// </summary>
        public static string UpdatePortalComputerKey(string keys, string ak, string ck)
        {
            char[] delimStr = { ';' };
            char[] delimStr2 = { '|' };

            string[] canditateKeys = keys.Split(delimStr);
               string res = string.Empty;

            foreach (string canditateKey in canditateKeys)
            {
                string candidateActivationKey = string.Empty;
                string candidateComputerKey = string.Empty;

                if (canditateKey.Contains("|"))
                {
                    string[] parts = canditateKey.Split(delimStr2);
                    if (parts != null)
                    {
                        candidateActivationKey = parts[0];
                        if (parts.Length > 1)
                        {
                            candidateComputerKey = parts[1];
                        }
                    }
                    if (string.Compare(candidateActivationKey, ak, true) == 0)
                    {
                        candidateComputerKey = ck;
                    }
                }
                res += PackagePortalKey(candidateActivationKey, candidateComputerKey);
            }
            return res;
        }

        /// <summary>
        /// Going through GetDictionary drops duplicates and entries with an empty activation key
        /// before the case-insensitive removal.
        /// </summary>
        public static string RemovePortalKey(string keys, string ak)
        {
            string res = string.Empty;

            Dictionary<string, string> keyDict = GetDictionary(keys);

            foreach (var entry in keyDict)
            {
                if (string.Compare(entry.Key, ak, true) !=0)
                {
                    res += PackagePortalKey(entry.Key, entry.Value);
                }
            }
            return res;
        }

        /// <summary>
        /// Keeps only the first list's entries and fills an empty computer key from the second list
        /// when it has the same activation key, matched with exact case. For example, "A|;B|2"
        /// merged with "A|1;C|3" gives entries A|1 and B|2.
        /// </summary>
        public static string MergePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string res = string.Empty;

            Dictionary<string, string> portalLicensesDict = GetDictionary(portalLicenseKeys);
            Dictionary<string, string> registeredPortalLicensesDict = GetDictionary(registeredPortalLicenseKeys);

            foreach (var entry in portalLicensesDict)
            {
                string val = entry.Value;
                if (string.IsNullOrEmpty(val))
                {
                    if (registeredPortalLicensesDict.ContainsKey(entry.Key))
                    {
                        val = registeredPortalLicensesDict[entry.Key];
                    }
                }
                res += PackagePortalKey(entry.Key, val);
            }
            return res;
        }

        /// <summary>
        /// Writes every entry of the first list, then the second list's entries whose activation
        /// keys are new, so the first list wins on shared keys: "A|1" with "A|5;C|3" gives A|1 and
        /// C|3.
        /// </summary>
        public static string CombinePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string res = string.Empty;

            Dictionary<string, string> portalLicensesDict = GetDictionary(portalLicenseKeys);
            Dictionary<string, string> registeredPortalLicensesDict = GetDictionary(registeredPortalLicenseKeys);

            foreach (var entry in portalLicensesDict)
            {
                res += PackagePortalKey(entry.Key, entry.Value);
            }

            foreach (var entry in registeredPortalLicensesDict)
            {
                if (!portalLicensesDict.ContainsKey(entry.Key))
                {
                    res += PackagePortalKey(entry.Key, entry.Value);
                }
            }
            return res;
        }

        /// <summary>
        /// Splits on both ';' and ','. A piece without '|' becomes an activation key with an empty
        /// computer key, and empty pieces are skipped. The first of two equal activation keys wins,
        /// keys compare with exact case, and a null list throws.
        /// </summary>
        private static Dictionary<string, string> GetDictionary(string key)
        {
            Dictionary<string, string> res = new Dictionary<string, string>();

            char[] delimStr = { ';', ',' };
            char[] delimStr2 = { '|' };

            string[] candidateKeys = key.Split(delimStr);
            foreach (string candidateKey in candidateKeys)
            {

                string candidateActivationKey = string.Empty;
                string candidateComputerKey = string.Empty;

                if (candidateKey.Contains("|"))
                {
                    string[] keys = candidateKey.Split(delimStr2);
                    if (keys != null)
                    {
                        candidateActivationKey = keys[0];
                        if (keys.Length > 1)
                        {
                            candidateComputerKey = keys[1];
                        }
                    }
                }
                else
                {
                    candidateActivationKey = candidateKey;
                }

                if (!string.IsNullOrEmpty(candidateActivationKey) &&
                    !res.ContainsKey(candidateActivationKey))
                {
                    res.Add(candidateActivationKey, candidateComputerKey);
                }
            }
            return res;
        }
    }
}
