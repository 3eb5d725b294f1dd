/*
 * Edits portal key lists: strings of entries, each an activation key, '|', a computer key and a
 * closing ';', as PackagePortalKey writes them. GetSpecitivePortalKeys parses a list into a
 * dictionary from activation key to computer key, and RemovePortalKey, MergePortalKeys and
 * CombinePortalKeys rebuild lists from those dictionaries. GetPortalKeys splits one entry, and
 * UpdatePortalComputerKey edits the raw text without the dictionary.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace QlmServerUtils
{
	public class QlmPortalUtils
	{
		public static void GetPortalKeys(string key, out string portalActivationKey, out string portalComputerKey)
		{
			char[] portalDelimiter = new char[] { '|' };
			portalActivationKey = string.Empty;
			portalComputerKey = string.Empty;
			if (!string.IsNullOrWhiteSpace(key))
			{
				if (key != string.Empty)
				{
					// Only the first '|' counts: 'AK1|CK1' gives AK1 and CK1, 'AK1' gives an empty
					// computer key, and a trailing ';' is kept, so 'AK1|CK1;' gives 'CK1;'.
					var temp = key.Split(portalDelimiter);
					if (temp != null)
					{
						portalActivationKey = temp[0];
						if(temp.Length>1)
							portalComputerKey = temp[1];
					}
					return;
				}
			}
			// Reached only for a null, empty or whitespace key, which passes through unchanged as
			// the computer key.
			portalComputerKey = key;
		}

		public static string PackagePortalKey(string ak, string ck)
		{
			// The closing ';' lets entries be appended to one another; an empty computer key gives
			// 'AK|;'.
			return string.Format("{0}|{1};", ak, ck);
		}

		public static string UpdatePortalComputerKey(string keys, string ak, string ck)
		{
			string updatedKeys = string.Empty;

			char[] portalDelimiter = new char[] { '|' };
            char[] delimiters = new char[] { ';' };
            // Splits on ';' only and keeps empty pieces, each written back as '|;': 'A|1;B|2;'
            // with ak B and ck 9 returns 'A|1;B|9;|;'.
            string[] multipleKeys = keys.Split(delimiters);
            foreach (var multipleKey in multipleKeys)
            {
                string tAk = string.Empty;
                string tCk = string.Empty;

                if (multipleKey != string.Empty)
                {
                    var temp = multipleKey.Split(portalDelimiter);

                    if (temp != null)
                    {
                        tAk = temp[0];
                        if (temp.Length > 1)
                            tCk = temp[1];
                    }

                    // Every entry whose activation key matches, ignoring case, gets the new
                    // computer key, duplicates included.
                    if (string.Equals(tAk, ak, StringComparison.OrdinalIgnoreCase))
                    {
                        tCk = ck;
                    }
                }

                updatedKeys += PackagePortalKey(tAk, tCk);
            }

            return updatedKeys;
		}

        /// <summary>
        /// removes the matching activation key from the keys passed in
        /// </summary>
        /// <param name="keys">ak|ck; repeated</param>
        /// <param name="ak">activation key to match to remove</param>
        /// <returns>new keys list with specified activation key removed</returns>
        public static string RemovePortalKey(string keys, string ak)
        {
            string updatedKeys = string.Empty;

            // Going through the dictionary drops blank and repeated activation keys and lets ','
            // separate entries too.
            var items = GetSpecitivePortalKeys(keys);

            foreach (var item in items)
            {
                if (!String.Equals(item.Key, ak, StringComparison.OrdinalIgnoreCase))
                {
                    updatedKeys += PackagePortalKey(item.Key, item.Value);
                }
            }


            return updatedKeys;
        }


        /// <summary>
        /// merges two portal key sets, taking the computer key from the registered set where the first set has none
        /// </summary>
        /// <param name="portalLicenseKeys">ID;ID|CK;ID;ID</param>
        /// <param name="registeredPortalLicenseKeys">ID;ID|CK;ID;ID</param>
        /// <returns>ID|CK;ID;ID</returns>
        public static string MergePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string keys = string.Empty;

            var pLicenseKeys = GetSpecitivePortalKeys(portalLicenseKeys);

            var pRegKeys = GetSpecitivePortalKeys(registeredPortalLicenseKeys);


            foreach (KeyValuePair<string, string> item in pLicenseKeys)
            {
                var value = item.Value;
                // Only a blank computer key is filled, from an exact-match registered entry even
                // if that is blank too; registered-only keys are not added, so 'A;B|X' with
                // 'A|Y;C|Z' gives A|Y and B|X.
                if (string.IsNullOrWhiteSpace(value))
                {
                    if (pRegKeys.ContainsKey(item.Key))
                    {
                        value = pRegKeys[item.Key];
                    }
                }

                keys += PackagePortalKey(item.Key, value);
            }

            return keys;
        }

        /// <summary>
        /// combines the keys adding ones that do not exist on on a key set the the other
        /// </summary>
        /// <param name="portalLicenseKeys">ID;ID|CK;ID;ID</param>
        /// <param name="registeredPortalLicenseKeys">ID;ID|CK;ID;ID</param>
        /// <returns>ID|CK;ID;ID</returns>
        public static string CombinePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string keys = string.Empty;

            var pLicenseKeys = GetSpecitivePortalKeys(portalLicenseKeys);

            var pRegKeys = GetSpecitivePortalKeys(registeredPortalLicenseKeys);

            foreach (KeyValuePair<string, string> item in pLicenseKeys)
            {
                keys += PackagePortalKey(item.Key, item.Value);
            }

            foreach (KeyValuePair<string, string> item in pRegKeys)
            {
                // ContainsKey compares case-sensitively, so 'a' and 'A' from the two sets are both
                // kept.
                if(!pLicenseKeys.ContainsKey(item.Key))
                    keys += PackagePortalKey(item.Key, item.Value);
            }

            return keys;
        }

        private static Dictionary<string, string> GetSpecitivePortalKeys(string portalLicenseKeys)
        {
            Dictionary<string, string> resultSet = new Dictionary<string, string>();

            char[] delimiters = new char[] { ';', ',' };

            char[] portalDelimiter = new char[] { '|' };

            string[] multipleKeys = portalLicenseKeys.Split(delimiters);
            foreach (var multipleKey in multipleKeys)
            {
                string aKey = string.Empty;
                string cKey = string.Empty;
                if (multipleKey != string.Empty)
                {
                    var temp = multipleKey.Split(portalDelimiter);
                    if (temp != null)
                    {
                        aKey = temp[0];
                        if (temp.Length > 1)
                        {
                            cKey = temp[1];
                        }
                    }
                }
                else
                {
                    aKey = multipleKey;
                }

                // Blank activation keys are skipped and the first entry for a key wins; keys are
                // not trimmed, so ' A' and 'A' stay separate.
                if (!string.IsNullOrWhiteSpace(aKey))
                {
                    if (!resultSet.ContainsKey(aKey))
                    {
                        resultSet.Add(aKey, cKey);
                    }
                }
            }
            return resultSet;
        }
	}
}
