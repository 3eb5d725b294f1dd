/*
 * Parses, edits and rebuilds strings holding lists of portal license keys, where each entry pairs
 * an activation key with a computer key separated by |. GetKeys turns a list into a dictionary
 * keyed by activation key, and RemovePortalKey, MergePortalKeys and CombinePortalKeys work on
 * those dictionaries, while UpdatePortalComputerKey splits the list itself. All four rebuild their
 * output by appending PackagePortalKey results, and GetPortalKeys reads a single entry.
 */
using System;
using System.Collections.Generic;

namespace QlmServerUtils
{
    public class QlmPortalUtils
    {

        /// <summary>
        /// A key containing the QlmPortalUtilsKeys.ak marker is split on |: the first part becomes
        /// the activation key and the second, if present, the computer key. Any other key,
        /// including null or empty, is passed through whole as the computer key with an empty
        /// activation key, so a null key yields a null computer key.
        /// </summary>
        public static void GetPortalKeys(string key, out string portalActivationKey, out string portalComputerKey)
        {
            char[] delimiters = new char[] { '|' };

            portalActivationKey = string.Empty;
            portalComputerKey = string.Empty;

            if (!string.IsNullOrEmpty(key))
            {
                if (key.Contains(QlmPortalUtilsKeys.ak))
                {
                    string[] keys = key.Split(delimiters);

                    if (keys != null)
                    {
                        portalActivationKey = keys[0];

                        if (keys.Length > 1)
                            portalComputerKey = keys[1];
                    }

                    return;
                }
            }

            portalComputerKey = key;
        }

        /// <summary>
        /// Formats one activation/computer key pair with the QlmPortalUtilsKeys.al format string.
        /// Every other method here builds its result by appending these.
        /// </summary>
        public static string PackagePortalKey(string ak, string ck)
        {
            return string.Format(QlmPortalUtilsKeys.al, ak, ck);
        }

        /// <summary>
        /// Splits on ; only and repackages every entry in order, replacing the computer key of any
        /// entry whose activation key equals ak, ignoring case. An entry without the string-table
        /// marker, such as an empty piece after a trailing ;, is repackaged with both parts empty.
        /// </summary>
        public static string UpdatePortalComputerKey(string keys, string ak, string ck)
        {
            string[] keyset = keys.Split(new char[] { ';' });
            char[] delimiters = new char[] { '|' };
            string ns = string.Empty;
            String activationKey;
            String computerKey;
            String[] keyval;
            int x = 0;

            while (x < keyset.Length)
            {
                activationKey = string.Empty;
                computerKey = string.Empty;

                if (keyset[x].Contains(StringTable.uza(57248)))
                {
                    keyval = keyset[x].Split(delimiters);

                    if (keyval != null)
                    {
                        activationKey = keyval[0];

                        if (keyval.Length > 1)
                            computerKey = keyval[1];
                    }

                    if (string.Compare(activationKey, ak, true) == 0)
                        computerKey = ck;
                }

                ns += PackagePortalKey(activationKey, computerKey);

                x += 1;
            }

            return ns;
        }

        /// <summary>
        /// Drops every parsed entry whose activation key equals ak, ignoring case, and repackages
        /// the rest.
        /// </summary>
        public static string RemovePortalKey(string keys, string ak)
        {
            string ns = string.Empty;

            foreach (KeyValuePair<string, string> item in QlmPortalUtils.GetKeys(keys))
            {
                if (string.Compare(item.Key, ak, true) != 0)
                    ns += PackagePortalKey(item.Key, item.Value);
            }

            return ns;
        }

        /// <summary>
        /// Keeps only the entries of the first argument, filling a blank computer key from the
        /// second argument's entry with the same activation key. If the first has activation key A
        /// without a computer key and the second has A with C1, the result holds the pair A, C1.
        /// </summary>
        public static string MergePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string ns = string.Empty;
            Dictionary<string, string> registeredPortalLicenseKeysDictionary = GetKeys(portalLicenseKeys);
            Dictionary<string, string> portalLicenseKeysDictionary = GetKeys(registeredPortalLicenseKeys);

            foreach (KeyValuePair<string, string> item in registeredPortalLicenseKeysDictionary)
            {
                String ck = item.Value;

                if (String.IsNullOrEmpty(ck))
                {
                    if (portalLicenseKeysDictionary.ContainsKey(item.Key))
                    {
                        ck = portalLicenseKeysDictionary[item.Key];
                    }
                }

                ns += PackagePortalKey(item.Key, ck);
            }

            return ns;
        }

        /// <summary>
        /// Writes all entries of the first argument, then those of the second whose activation key
        /// is absent from the first, so the first argument wins on a duplicate.
        /// </summary>
        public static string CombinePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            Dictionary<string, string> registeredPortalLicenseKeysDictionary = GetKeys(registeredPortalLicenseKeys);
            Dictionary<string, string> portalLicenseKeysDictionary = GetKeys(portalLicenseKeys);
            string ns = string.Empty;

            foreach (KeyValuePair<string, string> item in portalLicenseKeysDictionary)
            {
                ns += PackagePortalKey(item.Key, item.Value);
            }

            foreach (KeyValuePair<string, string> item in registeredPortalLicenseKeysDictionary)
            {
                if (!portalLicenseKeysDictionary.ContainsKey(item.Key))
                    ns += PackagePortalKey(item.Key, item.Value);
            }

            return ns;
        }

        /// <summary>
        /// Splits on ; and , and then splits marked entries on |, while an unmarked entry becomes
        /// an activation key with an empty computer key. Empty activation keys are skipped, and the
        /// first occurrence of a key wins, compared case-sensitively. A null input throws.
        /// </summary>
        private static Dictionary<String, String> GetKeys(String keys)
        {
            char[] delimiters = new char[] { ';', ',' };
            char[] keyDelimiters = new char[] { '|' };
            Dictionary<String, String> dictionary = new Dictionary<string, string>();

            String[] keyset = keys.Split(delimiters);
            String[] keyval;
            String ak;
            String ck;

            foreach (var item in keyset)
            {
                ak = string.Empty;
                ck = string.Empty;

                if (item.Contains(StringTable.uza(56885)))
                {
                    keyval = item.Split(keyDelimiters);

                    if (keyval != null)
                    {
                        ak = keyval[0];
                        if (keyval.Length > 1)
                            ck = keyval[1];
                    }
                }
                else
                {
                    ak = item;
                }

                if (!String.IsNullOrEmpty(ak))
                {
                    if (!dictionary.ContainsKey(ak))
                        dictionary.Add(ak, ck);
                }
            }

            return dictionary;
        }
    }
}
