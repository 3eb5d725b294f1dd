/*
 * Packs, parses and merges portal key strings in which entries are separated by '|', and an entry
 * containing QlmPortalUtils.microsoftAccountName is split at ':' into an activation key and a
 * computer key. ConvertKeysStringToDictionary is the shared parser behind RemovePortalKey,
 * MergePortalKeys and CombinePortalKeys. Each of these builds its result by appending
 * PackagePortalKey output, while GetPortalKeys and UpdatePortalComputerKey split entries
 * themselves.
 */
using System.Collections.Generic;
using CalneLio;
using System;

namespace QlmServerUtils
{
    public partial class QlmPortalUtils
    {
        /// <summary>
        /// Input that contains the account name is split at ':', giving the activation key from the
        /// first part and the computer key from the second part if there is one; any further parts
        /// are ignored. Other input leaves the activation key empty and becomes the computer key as
        /// it is, so a null key comes back as a null computer key.
        /// </summary>
        public static void GetPortalKeys(string key, out string portalActivationKey, out string portalComputerKey)
        {
            char[] delimiters = new char[] { ':' };

            portalActivationKey = string.Empty;
            portalComputerKey = string.Empty;
            if (!string.IsNullOrEmpty(key) && key.Contains(QlmPortalUtils.microsoftAccountName))
            {
                string[] complexKey = key.Split(delimiters);
                if (complexKey != null)
                {
                    portalActivationKey = complexKey[0];
                    if (complexKey.Length > 1)
                    {
                        portalComputerKey = complexKey[1];
                    }
                    return;
                }
            }
            
            portalComputerKey = key; // assume only computer key
        }

        /// <summary>
        /// Joins the two parts with '|', so ("A", "B") gives "A|B".
        /// </summary>
        public static string PackagePortalKey(string ak, string ck)
        {
            return string.Format("{0}|{1}", ak, ck);
        }
        /// <summary>
        /// Only entries containing the account name are parsed, and when their activation part
        /// equals ak, ignoring case, their computer key is replaced by ck. Other entries keep both
        /// parts empty and are packed as a lone '|'.
        /// </summary>
        public static string UpdatePortalComputerKey(string keys, string ak, string ck)
        {
            char[] delimiters = new char[] {'|'};
            char[] userDelimiter = new char[] { ':' };
          
            string newKeys = string.Empty;

            string[] split = keys.Split(delimiters);

            foreach (string userKeyString in split)
            {
                string userActivationKey = string.Empty;
                string userComputerKey = string.Empty;

                if (userKeyString.Contains(QlmPortalUtils.microsoftAccountName))
                {
                    string[] userSplit = userKeyString.Split(userDelimiter);
                    if (userSplit != null)
                    {
                        userActivationKey = userSplit[0];
                        if (userSplit.Length > 1)
                        {
                            userComputerKey = userSplit[1];
                        }
                    }

                    if (string.Compare(userActivationKey, ak, true) == 0)
                        userComputerKey = ck;
                }

                newKeys += PackagePortalKey(userActivationKey, userComputerKey);
            }
            return newKeys;
        }
        /// <summary>
        /// Parses keys into a dictionary and repacks every entry whose activation key differs from
        /// ak, compared ignoring case.
        /// </summary>
        public static string RemovePortalKey(string keys, string ak)
        {
            string newKeys = string.Empty;
            Dictionary<string, string> KeysLikeDicitonary = ConvertKeysStringToDictionary(keys);

            foreach(var key in KeysLikeDicitonary)
            {
                if (string.Compare(key.Key, ak, true) != 0)
                    newKeys += PackagePortalKey(key.Key, key.Value);
            }
            return newKeys;
        }
        /// <summary>
        /// Keeps every available key with its own computer key, except that an empty computer key
        /// is filled from the registered string. Keys found only in the registered string are
        /// dropped, and the lookup is case-sensitive.
        /// </summary>
        public static string MergePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string computerKeysToSave = string.Empty;
            Dictionary<string, string> availablePortalKeys = ConvertKeysStringToDictionary(portalLicenseKeys);  
            Dictionary<string, string> usedPortalKeys = ConvertKeysStringToDictionary(registeredPortalLicenseKeys);  
            foreach (var portalKey in availablePortalKeys)
            {
                string computerKey = portalKey.Value;
                if (string.IsNullOrEmpty(computerKey)
                    && usedPortalKeys.ContainsKey(portalKey.Key))
                    computerKey = usedPortalKeys[portalKey.Key]; // keep the registered computer key

                computerKeysToSave += PackagePortalKey(portalKey.Key, computerKey);
            }
            return computerKeysToSave;
        }
        /// <summary>
        /// Available entries come first with their own values; registered entries are appended only
        /// for activation keys not already present (case-sensitive), so a registered computer key
        /// never replaces an available one.
        /// </summary>
        public static string CombinePortalKeys(string portalLicenseKeys, string registeredPortalLicenseKeys)
        {
            string availablePortalKeysString = string.Empty;
            Dictionary<string, string> availablePortalKeys = ConvertKeysStringToDictionary(portalLicenseKeys);

            Dictionary<string, string> usedPortalKeys = ConvertKeysStringToDictionary(registeredPortalLicenseKeys);
            foreach(var portalKey in availablePortalKeys)
                availablePortalKeysString += PackagePortalKey(portalKey.Key, portalKey.Value);

            foreach(var portalKey in usedPortalKeys)
            {
                if (!availablePortalKeys.ContainsKey(portalKey.Key))
                    availablePortalKeysString += PackagePortalKey(portalKey.Key, portalKey.Value);
            }
            return availablePortalKeysString;
        }

        /// <summary>
        /// Entries without the account name become activation keys with an empty computer key.
        /// Empty activation keys are skipped, and for duplicate activation keys the first entry
        /// wins; a null input throws at Split.
        /// </summary>
        static Dictionary<string, string> ConvertKeysStringToDictionary(string portalLicenseKeys)
        {
            char[] delimiters = new char[] {'|'};
            char[] userDelimiter = new char[] { ':' };

            Dictionary<string, string> keysLikeDictionary = new Dictionary<string, string>();
            string[] keysArray = portalLicenseKeys.Split(delimiters);

            foreach (string key in keysArray)
            {
                string activationKey = string.Empty;
                string computerKey = string.Empty;
                if (key.Contains(QlmPortalUtils.microsoftAccountName))
                {
                    string[] complexKey = key.Split(userDelimiter);
                    if (complexKey != null)
                    {
                        activationKey = complexKey[0];
                        if (complexKey.Length > 1)
                        { 
                            computerKey = complexKey[1];
                        }
                    }
                }
                else
                    activationKey = key;
                   
                if (!string.IsNullOrEmpty(activationKey))
                {
                    if (!keysLikeDictionary.ContainsKey(activationKey))
                        keysLikeDictionary.Add(activationKey, computerKey);
                }
            }
            return keysLikeDictionary;
        }
    }
}
