/*
 * Handles strings that pack portal keys as entries of the form activationKey|computerKey, each
 * ended by ';' as PackagePortalKey writes them. GetPortalKeys splits one entry and
 * UpdatePortalComputerKey rewrites entries in place, while RemovePortalKey, MergePortalKeys and
 * CombinePortalKeys first parse whole strings with UnpackKeys and then rebuild a packed string
 * entry by entry.
 */
using System;
using System.Collections.Generic;

namespace QlmServerUtils
{
    public class QlmPortalUtils
    {
        /// <summary>
        /// Splits a single entry on '|': the text before the first bar is the activation key, the
        /// text after it the computer key, and further parts are dropped. When the key fails the
        /// empty check, the activation key stays empty and the computer key takes the key as given.
        /// </summary>
        public static void GetPortalKeys(string key, out string portalActivationKey, out string portalComputerKey)
        {
            portalActivationKey = string.Empty;
            portalComputerKey = string.Empty;
            char[] idDelimiters = new char[] { '|' };
            if (StringUtilities.IsNullOrEmpty(key) == false)
            {
                if (StringUtilities.IsNullOrEmpty(key) == false)
                {
                    string[] keys = key.Split(idDelimiters);
                    if (keys != null)
                    {
		                portalActivationKey = keys[0];
		                if (keys.Length > 1)
		                {
			                portalComputerKey = keys[1];
		              	}
                    }
                    return;
                }
            }
            portalComputerKey = key;
        }
        /// <summary>
        /// Example: ("A1", "C1") gives "A1|C1;", so packed entries can be joined by plain
        /// concatenation.
        /// </summary>
        public static string PackagePortalKey(string ak, string ck)
        {
            return string.Format("{0}|{1};", ak, ck);
        }
        /// <summary>
        /// Splits only on ';', keeps every entry in order, duplicates included, and replaces the
        /// computer key of each entry whose activation key equals ak ignoring case. Example: keys
        /// "A|1;B|2", ak "b", ck "9" gives "A|1;B|9;".
        /// </summary>
        public static string UpdatePortalComputerKey(string keys, string ak, string ck)
        {
            string packedKey = string.Empty;
            string[] idKeys;
            char[] idDelimiters = new char[] { ';' };
            char[] innerDelimiters = new char[] { '|' };
            string[] idDetails;
            string apk;
            string acks = string.Empty;
            idKeys = keys.Split(idDelimiters);
	        for (int i = 0; i < idKeys.Length; i++)
	        {
		        apk = idKeys[i];
		        acks = string.Empty;
				if (StringUtilities.IsNullOrEmpty(apk) == false)
				{
					idDetails = apk.Split(innerDelimiters);
					if (idDetails != null)
					{
						apk = idDetails[0];
		                if (idDetails.Length > 1)
		                {
			                acks = idDetails[1];
		                }
					}
					if (string.Compare(apk, ak, true) == 0)
					{   // this is the one to update
						acks = ck;
					}
				}
		        packedKey = packedKey + PackagePortalKey(apk, acks);
	        }
	        return packedKey;
        }
        /// <summary>
        /// Parses through UnpackKeys, so only the first entry per activation key survives, then
        /// drops each entry whose activation key equals ak ignoring case.
        /// </summary>
        public static string RemovePortalKey(string keys, string ak)
        {
            string packedKey = string.Empty;
            Dictionary<string, string>  dictionary = UnpackKeys(keys);
            foreach (var id in dictionary)
            {
                if (string.Compare(id.Key, ak, true) != 0)
                {
		            packedKey = packedKey + PackagePortalKey(id.Key, id.Value);
	            }
            }
            return packedKey;
        }
        /// <summary>
        /// Keeps just the entries of portalLicenseKeys and fills an empty computer key from the
        /// registered entry with the same activation key, matched case-sensitively. Example:
        /// "A|;B|x" and "A|y;C|z" give "A|y;B|x;", and C is dropped.
        /// </summary>
        public static string MergePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string packedKey = string.Empty;
            string portalKey;
            Dictionary<string, string> portalLicense = UnpackKeys(portalLicenseKeys);
            Dictionary<string, string> registeredPortalLicense = UnpackKeys(registeredPortalLicenseKeys);
            foreach (var portalLicenseId in portalLicense)
            {
                portalKey = portalLicenseId.Value;
                if (StringUtilities.IsNullOrEmpty(portalKey) == true)
                {
                    if (registeredPortalLicense.ContainsKey(portalLicenseId.Key))
                    {
                        portalKey = registeredPortalLicense[portalLicenseId.Key];
                    }
                }
		        packedKey = packedKey + PackagePortalKey(portalLicenseId.Key, portalKey);
            }
            return packedKey;
        }
        /// <summary>
        /// Unions the two sets: every entry of portalLicenseKeys as it stands, then each registered
        /// entry whose activation key it lacks, so the first set wins a clash. The inputs above
        /// give "A|;B|x;C|z;".
        /// </summary>
        public static string CombinePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string packedKey = string.Empty;
            Dictionary<string, string> portalLicense = UnpackKeys(portalLicenseKeys);
            Dictionary<string, string> registeredPortalLicense = UnpackKeys(registeredPortalLicenseKeys);
            foreach (var portalLicenseId in portalLicense)
            {
		        packedKey = packedKey + PackagePortalKey(portalLicenseId.Key, portalLicenseId.Value);
            }
            foreach (var registeredPortalLicenseId in registeredPortalLicense)
            {
                if (portalLicense.ContainsKey(registeredPortalLicenseId.Key) == false)
                {
                    packedKey = packedKey + PackagePortalKey(registeredPortalLicenseId.Key, registeredPortalLicenseId.Value);
                }
            }
            return packedKey;
        }
        /// <summary>
        /// Accepts ';' and ',' as separators, skips entries with no activation key and keeps the
        /// first computer key seen per activation key, compared case-sensitively. Example:
        /// "A|1,A|2;B" gives A→"1" and B→"". portalKeys must be non-null.
        /// </summary>
        private static Dictionary<string, string> UnpackKeys(string portalKeys)
        {
            string[] ids;
            char[] delimiters = new char[] { ';', ',' };
            string[] idDetails;
            char[] idDelimiters = new char[] { '|' };
            string ak = string.Empty;
            string ck = string.Empty;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            ids = portalKeys.Split(delimiters);
            for (int i = 0; i < ids.Length; i++)
            {
                ak = ids[i];
                ck = string.Empty;
                if (StringUtilities.IsNullOrEmpty(ak) == false)
                {
                    idDetails = ak.Split(idDelimiters);
                    if (idDetails != null)
                    {
                        ak = idDetails[0];
                        if (idDetails.Length > 1)
                        {
                            ck = idDetails[1];
                        }
                    }
                }
                if (StringUtilities.IsNullOrEmpty(ak) == false)
                {
                    if (dictionary.ContainsKey(ak) == true)
                    {   // no need to check for same portal with different computers
                        continue;
                    }
                    dictionary.Add(ak, ck);
                }
            }
            return dictionary;

        }
    }
}
