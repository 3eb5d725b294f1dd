namespace QlmLicenseLib
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Reflection;
    using System.Text;
    using System.Management;
    using QlmXmlParser;
    using Microsoft.Win32;
    using System.Security.Cryptography;
    using System.Linq;
    using StringTokenizer = QlmLicenseLib.ZSplit;
    using System.Diagnostics.Eventing.Reader;
    using System.Security.Principal;
    using System.Security.AccessControl;
    using Microsoft.Identity.Client;
    using System.Net.Mail;
    using System.Net.Mime;
    using System.IO;
    using System.Text.Json.Serialization;
    using MimeKit;

    #region QlmLicense Class

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// ExceededOfflineDuration is used to check if the product has exceeded the maximum time it is allowed to remain offline. The need of this check is based on why it was configured. 
        /// By default, QLM licenses are allowed to be offline for a virtually unlimited time, hence, this function will always return false. If the product had been configured to remain offline for a maximum 
        /// time, this function will return true when this duration has been exceeded. This is a defensive measure against software hackers who will attempt and subvert the QLM licensing engine.
        /// </summary>
        /// <param name="returnMsg">If the function returns true, returnMsg contains additional details about the error.</param> 
        /// <returns>
        /// <para>False if product is allowed to remain offline for a virtually unlimited time.</para>
        /// <para>False if product has not exceeded the maximum time it is allowed to remain offline.</para>
        /// <para>True if product has exceeded the maximum time it is allowed to remain offline.</para> 
        /// </returns> 
        /// <seealso cref="ExceededOfflineDurationEx" />

        public bool ExceededOfflineDuration(ref string returnMsg)
        {
            bool bExceededOfflineDuration = false;
            int nOfflineDuration = 0;

            // -1 means no limit and returns false without consulting the last web service contact.
            if (maxDaysOffline == -1) // offline for virtually unlimited time
            {
                bExceededOfflineDuration = false;
                return bExceededOfflineDuration;
            }
            else if (maxDaysOffline == 0) // product must be connected to the web service
            {
                bExceededOfflineDuration = true;
                return bExceededOfflineDuration;
            }

            nOfflineDuration = GetWebServiceOfflineDuration();

            // The comparison is strict: being offline for exactly maxDaysOffline days is still
            // allowed. With a limit of 7, 7 days passes and 8 fails.
            if (nOfflineDuration > maxDaysOffline)
            {
                returnMsg = MessageFormatter.Format(OfflineDurationMessages.GetExceededMessage(), productName);
                bExceededOfflineDuration = true;
            }
            else
            {
                bExceededOfflineDuration = false;
            }

            return bExceededOfflineDuration;
        }

        private int GetMaxOfflineDays(string activationKey, string computerKey)
        {
            int nMaxDaysOffline = maxDaysOffline;
            // Without product properties the instance-wide maxDaysOffline is used as is.
            bool bHasProductProperties = PropertyValueCheck.IsSet(ProductPropertyProvider.GetProperties(this));

            if (bHasProductProperties)
            {
                bool bValidKey = false;

                // The computer key takes precedence; the activation key is validated only when no
                // computer key is given.
                if (!VersionStringChecker.IsNullOrEmpty(computerKey))
                {
                    bValidKey = LicenseKeyValidator.Validate(this, computerKey);
                }
                else
                {
                    bValidKey = LicenseKeyValidator.Validate(this, activationKey);
                }

                // A per-key limit replaces the default only when the key validates and the limit
                // is not -1, so a per-key -1 cannot lift a finite default.
                if (bValidKey && LastCheckCalculator.GetMaxDaysOffline(this) != -1)
                {
                    nMaxDaysOffline = LastCheckCalculator.GetMaxDaysOffline(this);
                }
            }

            return nMaxDaysOffline;
        }

        /// <summary>
        /// ExceededOfflineDurationEx is used to check if the product has exceeded the maximum time it is allowed to remain offline. The need of this check is based on why it was configured. 
        /// By default, QLM licenses are allowed to be offline for a virtually unlimited time, hence, this function will always return false. If the product had been configured to remain offline for a maximum 
        /// time, this function will return true when this duration has been exceeded. This is a defensive measure against software hackers who will attempt and subvert the QLM licensing engine.
        /// </summary>
        /// <param name="activationKey">Activation key owned by an entity that is intended to be operated on.</param>
        /// <param name="computerKey">Security key generated from computerID and an activation key.</param>
        /// <param name="returnMsg">Additional details about the outcome of verification.</param>
        /// <returns>
        /// <para>False if product is allowed to remain offline for a virtually unlimited time.</para>
        /// <para>False if product has not exceeded the maximum time it is allowed to remain offline.</para>
        /// <para>True if product has exceeded the maximum time it is allowed to remain offline.</para> 
        /// </returns> 
        /// <seealso cref="ExceededOfflineDuration" />

        public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
        {
            // Unlike ExceededOfflineDuration, the limit may come from the key properties rather
            // than the configured default.
            int nMaxDaysOffline = GetMaxOfflineDays(activationKey, computerKey);
            bool bValue = false;

            if (nMaxDaysOffline == -1) // offline for virtually unlimited time
            {
                bValue = false;
                return bValue;
            }
            else if (nMaxDaysOffline == 0) // product must be connected to the web service
            {
                bValue = true;
                return bValue;
            }

            int nOfflineDuration = GetWebServiceOfflineDuration();

            if (nOfflineDuration > nMaxDaysOffline)
            {
                returnMsg = MessageFormatter.Format(OfflineDurationMessages.GetExceededMessage(), productName);
                bValue = true;
            }
            else
            {
                bValue = false;
            }
            return bValue;
        }

        /// <summary>
        /// Use StoreCookie to persist license information in the configured key store.
        /// </summary>
        /// <param name="data">Data to save</param>
        /// <param name="cookieName">Data label to associate as a key</param>
        /// <param name="index">If index is -1, the stored information is replaced by data. Otherwise the record identified by index is updated, or data is appended when index is beyond the stored records.</param>
        /// <param name="userLevelResult">If function returns true, and license files created on a per user basis. Run as a user to use this data.</param>
        /// <param name="machineLevelResult">If function returns true, and license files created on a per machine basis. Run as Administrator to use this data.</param>
        /// <param name="errorMessage">If function fails, errorMessage contains the error details otherwise it is empty.</param>
        /// <returns>True if function is able to persist license information, and false otherwise.</returns>
        public bool StoreCookie(string data, string cookieName, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool bValue = true;
            string savedData = String.Empty;
            List<string> recordList = null;
            string currentValue = string.Empty;
            bool bFlag = false;

            errorMessage = string.Empty;
            userLevelResult = machineLevelResult = false;

            // step 1: get the existing data from the store
            if (index != -1)
            {
                // A full read (index -1) is needed so the other records survive when one slot is
                // rewritten; currentValue is reused below when appending past the end.
                ReadCookie(cookieName, -1, out currentValue); // read into currentValue variable
                if (!(true == VersionStringChecker.IsNullOrEmpty(currentValue)))
                {
                    string[] arrRecord = currentValue.Split('|');
                    recordList = new List<string>(arrRecord);
                }
                else
                {
                    recordList = new List<string>();
                }

                // Pads with empty records so the slot at index exists. With 2 stored records and
                // index 4, slots 2, 3 and 4 are added as empty strings, giving 5 records.
                bFlag = recordList.Count < index;
                if (true == bFlag)
                {
                    for (int i = 0; i <= index; i++)
                    {
                        // Only positions not yet present are filled, so existing records are never
                        // shifted by the Insert.
                        bool cFlag = recordList.Count < i + 1;

                        if (true == cFlag)
                        {
                            recordList.Insert(i, "");
                        }
                    }
                }
            }

            DiagnosticLogger.Write(4, 160, StringResourceLookup.GetString(71077), string.Format(StringResourceLookup.GetString(71091)));
            // recordList stays null only when index is -1, in which case data replaces everything
            // stored under cookieName.
            bFlag = recordList != null;

            if (true == bFlag)
            {
                int i = 0;
                while (i < recordList.Count)
                {
                    // The record at index is replaced by data; every other record is copied
                    // through unchanged, keeping its position.
                    bool nFlag = i == index;

                    if (true == nFlag)
                    {
                        savedData = StringConcatenator.Concat(savedData, data);
                    }
                    else
                    {
                        savedData = StringConcatenator.Concat(savedData, recordList[i]);
                    }

                    // The separator goes between records only, never after the last, so a later
                    // Split('|') yields exactly recordList.Count entries.
                    bool bFlag1 = !(i == recordList.Count - 1);

                    if (true == bFlag1)
                    {
                        savedData = StringConcatenator.Concat(savedData, StringResourceLookup.GetString(70985));
                    }

                    i++;
                }

                // Only reached when index is not smaller than the record count. For example, with
                // an empty store and index 0, the padding gives one slot, so the loop above
                // already placed data and this branch is skipped.
                bool sFlag = index >= recordList.Count;
                if (true == sFlag)  // index is beyond recordList list
                {
                    // When appending past the end, the result is built from the unmodified
                    // currentValue, discarding what the loop produced, so records are joined as
                    // currentValue, separator, data.
                    bool bFlag1 = !(true == VersionStringChecker.IsNullOrEmpty(currentValue));

                    if (true == bFlag1)
                    {
                        savedData = StringConcatenator.Concat(currentValue, StringResourceLookup.GetString(70985));
                    }

                    savedData = StringConcatenator.Concat(savedData, data);
                }
            }
            else
            {
                savedData = data;
            }

            // Encryption is applied to the whole joined string, not to each record, so ReadCookie
            // must decrypt before splitting on '|'.
            bool pFlag = ClientEncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes;

            if (true == pFlag)
            {
                data = ActivationKeyEncryptor.Encrypt(wsUtils, savedData, LicenseServerID, encryptionEncoding);
            }
            else
            {
                data = savedData;
            }

            bool execUserLevel = true;
            // The registry branch below runs only when this check passes; file and common-data
            // stores do not depend on it.
            execUserLevel = HashComputer.Verify(AssemblyFinder.Find());

            bool @bool = storeKeysTo == EStoreKeysTo.EFile;

            if (true == @bool)
            {
                string szPath1 = global::MessageFormatter.Concat(ServiceConfigProvider.GetKeyStoreRoot(this), StringResourceLookup.GetString(70987), cookieName);

                // The path is logged with the data masked as "***", so secrets do not reach the
                // diagnostic log.
                bValue = FileCookieStore.Store(szPath1, data, KeyStoreIdentifier.Get(this), ref userLevelResult, ref machineLevelResult, ref errorMessage);

                DiagnosticLogger.Write(4, 150, StringResourceLookup.GetString(71077), MessageFormatter.Format(StringResourceLookup.GetString(70989), "***"));
            }

            // Non-short-circuit & is used, but both operands are plain booleans already computed,
            // so the result equals &&.
            bool bool1 = storeKeysTo == EStoreKeysTo.ERegistry & execUserLevel;

            if (true == bool1)
            {
                string szPath = global::MessageFormatter.Concat(ServiceConfigProvider.GetKeyStoreRoot(this), StringResourceLookup.GetString(71013), cookieName);

                bValue = RegistryCookieStore.Store(szPath, data, KeyStoreIdentifier.Get(this), RegistryHiveSelector.Get(this), RegistryViewSelector.Get(this), ref userLevelResult, ref machineLevelResult, ref errorMessage);

                DiagnosticLogger.Write(4, 155, StringResourceLookup.GetString(71077), MessageFormatter.Format(StringResourceLookup.GetString(71015), "***"));
            }

            bool bool2 = storeKeysTo == EStoreKeysTo.EFileCommonData;

            if (true == bool2)
            {
                string applicationDataPath = ActivationKeyProvider.GetApplicationDataPath(this);
                string filename = CookieFileNameBuilder.Build(this, cookieName);

                // Common application data has a single location, so the one result is reported as
                // both machine-level and user-level.
                machineLevelResult = bValue = RegistryStringWriter.Write(applicationDataPath, filename, data, ref errorMessage);
                userLevelResult = bValue;
            }

            // Only the branch for the configured store runs, so bValue reflects that store; for an
            // unrecognised storeKeysTo it stays true and nothing is written.
            return bValue;
        }

        /// <summary>
        /// ReadCookie is used to retrieve license information that had been persisted by using the StoreCookie API.
        /// </summary>
        /// <param name="cookieName">Data label to associate as a key</param>
        /// <param name="index">If index == -1, we read all the information stored. If index >= 0, we read the license information identified by index.</param>
        /// <param name="data">Contains license information value if function is successful, and is empty if function fails.</param>
        /// <returns>True if license information was found, and false otherwise.</returns>
        public bool ReadCookie(string cookieName, int index, out string data)
        {
            data = string.Empty;

            bool @bool = storeKeysTo == EStoreKeysTo.EFile;

            string unprotectedData = string.Empty;
            string entropy = string.Empty;

            if (true == @bool)
            {
                string szPath = global::MessageFormatter.Concat(ServiceConfigProvider.GetKeyStoreRoot(this), StringResourceLookup.GetString(70915), cookieName);

                DiagnosticLogger.Write(4, 125, StringResourceLookup.GetString(70917), MessageFormatter.Format(StringResourceLookup.GetString(70931), szPath));

                data = FileKeyStore.Read(szPath, KeyStoreReadOptions.Get(this), FileKeyStoreOptions.Get(this));
            }

            bool bool1 = storeKeysTo == EStoreKeysTo.ERegistry;
            if (true == bool1)
            {
                // On platforms without registry support the method returns false at once instead
                // of trying a registry read.
                bool _isWin = ElevationCheck.IsSupported();

                bool bFlag = false;

                if (false == _isWin)
                {
                    bFlag = true;
                }

                if (false == bFlag)
                {
                    string szPath = global::MessageFormatter.Concat(ServiceConfigProvider.GetKeyStoreRoot(this), StringResourceLookup.GetString(70959), cookieName);

                    DiagnosticLogger.Write(4, 130, StringResourceLookup.GetString(70917), MessageFormatter.Format(StringResourceLookup.GetString(70961), szPath));

                    data = RegistryKeyStore.Read(szPath, KeyStoreReadOptions.Get(this), RegistryKeyStoreOptions.Get(this));
                }
                else
                {
                    return false;
                }
            }

            bool bool2 = storeKeysTo == EStoreKeysTo.EFileCommonData;

            if (true == bool2)
            {
                string applicationDataPath = ActivationKeyProvider.GetApplicationDataPath(this);
                string filename = CookieFileNameBuilder.Build(this, cookieName);

                data = KeyCombiner.ReadFile(applicationDataPath, filename);
            }

            // Decryption must come before the split on '|' because StoreCookie encrypted the
            // joined records as one string.
            bool bool3 = ClientEncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes;

            if (true == bool3)
            {
                DiagnosticLogger.Write(4, 135, StringResourceLookup.GetString(70917), MessageFormatterEx.Format(StringResourceLookup.GetString(70865), cookieName, data));

                // On failure data is cleared, so a record that cannot be decrypted reads as
                // missing and the method returns false.
                bool b = WebServiceCaller.TryDecrypt(wsUtils, data, LicenseServerID, encryptionEncoding, ref unprotectedData, ref entropy);
                if (b)
                {
                    data = unprotectedData;
                    DiagnosticLogger.Write(4, 140, StringResourceLookup.GetString(70917), MessageFormatterEx.Format(StringResourceLookup.GetString(70903), cookieName, "***"));
                }
                else
                {
                    DiagnosticLogger.Write(1, 145, StringResourceLookup.GetString(70917), MessageFormatter.Format(StringResourceLookup.GetString(70815), cookieName));
                    data = string.Empty;
                }
            }

            if (!(true == VersionStringChecker.IsNullOrEmpty(data)))
            {
                // An index of -1 returns the whole stored string; any other index selects one '|'
                // separated record.
                if (!(index == -1))
                {
                    char[] recordSeparator = new char[] { '|' };
                    string[] arr = data.Split(recordSeparator);
                    // An index beyond the stored records yields empty data and a false result,
                    // matching the empty slots StoreCookie pads with.
                    bool vFlag = index < arr.Length;

                    if ((true == vFlag))
                    {
                        data = StringConverter.Convert(arr[index]);
                    }
                    else
                    {
                        data = string.Empty;
                    }
                }
            }

            // An empty record is indistinguishable from an absent one: both return false.
            bool ret = (StringLengthHelper.GetLength(data) > 0 ? true : false);
            return ret;
        }

        /// <summary>
        /// DeleteCookie removes license information previously saved by the StoreCookie API.
        /// </summary>
        /// <param name="cookieName">Data label to identify data to delete</param>
        public virtual void DeleteCookie(string cookieName)
        {
            // didDelete is passed to the removers by reference but never inspected here, so the
            // outcome of a deletion is not reported to the caller.
            string didDelete = null;

            bool @bool = storeKeysTo == EStoreKeysTo.EFile;

            if (true == @bool)
            {
                string szPath = global::MessageFormatter.Concat(ServiceConfigProvider.GetKeyStoreRoot(this), StringResourceLookup.GetString(70724), cookieName);
                FileCookieRemover.Delete(szPath, KeyStoreIdentifier.Get(this), ref didDelete);
            }

            bool bool1 = storeKeysTo == EStoreKeysTo.ERegistry;

            if (true == bool1)
            {
                // As in ReadCookie, registry deletion is skipped silently where the registry is
                // not supported.
                bool _isWin = ElevationCheck.IsSupported();

                bool bFlag = false;

                if (false == _isWin)
                {
                    bFlag = true;
                }

                if (false == bFlag)
                {
                    string szPath = global::MessageFormatter.Concat(ServiceConfigProvider.GetKeyStoreRoot(this), StringResourceLookup.GetString(70726), cookieName);
                    // Unlike the file branch, the registry remover also receives
                    // overrideKeyStoreRegistry.
                    RegistryCookieRemover.Delete(szPath, overrideKeyStoreRegistry, KeyStoreIdentifier.Get(this), ref didDelete);
                }
            }

            bool bool2 = storeKeysTo == EStoreKeysTo.EFileCommonData;

            if (true == bool2)
            {
                string applicationDataPath = ActivationKeyProvider.GetApplicationDataPath(this);
                string filename = CookieFileNameBuilder.Build(this, cookieName);

                CommonDataCookieRemover.Delete(applicationDataPath, filename, ref didDelete);
            }
        }

        /// <summary>
        /// CreateDeactivationCode is used to generate a code that is used to deactivate a license key.
        /// </summary>
        /// <param name="activationKey">Activation key owned by an entity that is intended to be operated on.</param>
        /// <param name="computerID">Computer identifier.</param>
        /// <param name="licenseBinding">Explicitly binds an activation to a device or a user.</param>
        /// <returns>Return deactivation key.</returns>
        public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
        {
            // An empty computerID is replaced by one resolved from licenseBinding, so callers may
            // pass null or empty to use the current device or user.
            if (true == VersionStringChecker.IsNullOrEmpty(computerID))
            {
                computerID = ComputerIdResolver.Resolve(this, licenseBinding);
            }
            // The current time is part of the hash input, so two calls with the same key and
            // computer can produce different codes.
            string ret = ActivationKeyHashFactory.Create(activationKey, computerID, LicenseServerID, ClockProvider2.GetCurrentTime());
            return ret;
        }

        /// <summary>
        /// GetNumberOfRunningInstances is used to determine the number of instances of an application currently running.
        /// </summary>
        /// <returns>Return number of instances.</returns>
        public virtual int GetNumberOfRunningInstances()
        {
            int instances = RunningInstanceCounter.Count(this, false);
            return instances;
        }
    }

    #endregion
}
