/*
 * Records this installation with a license analytics service and keeps related license state for
 * the LicenseCheck class. AddLicense and AnalyticsUpdateLastAccessedDate share the deactivationKey
 * field: each first loads it through RegistryKeyLoader when it is empty, then either registers a
 * new record or updates the existing one. Both return true without any further work while
 * lastServerError holds a non-default code. ReadLicenseFromRegistry reads a stored key, tries to
 * decrypt it, and when nothing usable is found falls back to the user and then the machine
 * registry hive. Other members erase stored keys, run the periodic timer work, launch a process,
 * and expose the simulated check time, version values and site URL.
 */
using System;
using System.IO;
using System.Management;
using QlmLicenseLib;
using System.Net.NetworkInformation;
using System.Security.Claims;
using System.Windows.Forms;
using QLM.Internal;
using Microsoft.Win32;
using System.DirectoryServices;
using System.Security.Cryptography.X509Certificates;

namespace QLM.Internal 
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Writes a record for this installation to License Analytics.
        /// </summary>
        /// <returns>Returns true if the record was written or a server error is pending.</returns>
        /// <param name="customData1">
        /// Value for the license analytics custom data 1 field.</param>
        /// <param name="customData2">
        /// Value for the license analytics custom data 2 field.</param>
        /// <param name="customData3">
        /// Value for the license analytics custom data 3 field.</param>
        public bool AddLicense(string customData1, string customData2, string customData3)
        {
            bool iRet = false;

            // A non-default lastServerError ends the call early and reports success, so no
            // analytics object is created and deactivationKey is left unchanged.
            if (lastServerError != default(QlmLicenseLib.EServerErrorCode))
            {
                return true;
            }

            QlmLicenseLib.QlmAnalytics qlmAnalytics = AnalyticsFactory.Create(License);

            var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            // The version is read from the file of the assembly that contains this code, not from
            // the calling application.
            Version productVersion = ModuleInfoReader.GetVersion(AssemblyLocationReader.GetLocation(executingAssembly));

            // The key is loaded only while the field is empty; once set, later calls reuse the
            // cached value.
            if (StringChecks.IsNullOrEmpty(deactivationKey))
            {
                string registryError = null;
                deactivationKey = RegistryKeyLoader.Load(this, qlmAnalytics, ref registryError);
            }

            // A key that is still empty after the load means no record exists yet, so a new one is
            // registered; otherwise the existing record is updated.
            if (StringChecks.IsNullOrEmpty(deactivationKey))
            {
                // Register receives deactivationKey by ref and can fill it, so later calls take
                // the update branch instead.
                iRet = InstallRegistrar.Register(qlmAnalytics, StringBuilderText.ToText(productVersion), AnalyticsIdentityReader.Read(qlmAnalytics), MachineNameProvider.GetMachineName(), ApplicationDataPathProvider.GetPath(), LicenseKey, ActivationCode, IsActivated, StringTable.Get(49212), MajorVersionReader.Read(License), MinorVersionReader.Read(License), customData1, customData2, customData3, ref deactivationKey);

                // Confirmation runs only after a successful registration, and its result replaces
                // iRet; the error text it produces is discarded.
                if (iRet)
                {
                    string submitError = string.Empty;
                    iRet = InstallConfirmer.Confirm(this, qlmAnalytics, ref submitError);
                }
            }
            else
            {
                iRet = InstallUpdater.Update(qlmAnalytics, deactivationKey, StringBuilderText.ToText(productVersion), AnalyticsIdentityReader.Read(qlmAnalytics), MachineNameProvider.GetMachineName(), ApplicationDataPathProvider.GetPath(), LicenseKey, ActivationCode, IsActivated, StringTable.Get(49212), MajorVersionReader.Read(License), MinorVersionReader.Read(License), customData1, customData2, customData3);
            }
            return (iRet);
        }


        /// <summary>
        /// Updates the last accessed date of the installation recorded in License Analytics.
        /// </summary>
        /// <returns>Returns true if the date was updated or a server error is pending.</returns>
        public bool AnalyticsUpdateLastAccessedDate()
        {
            bool iRet = false;

            if (lastServerError != default(QlmLicenseLib.EServerErrorCode))
            {
                return true;
            }

            QlmLicenseLib.QlmAnalytics qlmAnalytics = AnalyticsFactory.Create(License);

            if (StringChecks.IsNullOrEmpty(deactivationKey))
            {
                string registryError = null;
                deactivationKey = RegistryKeyLoader.Load(this, qlmAnalytics, ref registryError);
            }

            // Without a key there is no record to update, so the method returns false.
            bool bHasKey = !StringChecks.IsNullOrEmpty(deactivationKey);

            if (bHasKey)
            {
                iRet = LastAccessUpdater.Update(qlmAnalytics, deactivationKey);
            }

            return (iRet);
        }

        /// <summary>
        /// Sends the analytics record under the cached deactivationKey; errorMessage starts empty
        /// and collects whatever the sender appends.
        /// </summary>
        private bool SubmitAnalytics(QlmLicenseLib.QlmAnalytics qlmAnalytics, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool iRet = AnalyticsSender.Send(qlmAnalytics, deactivationKey, ref errorMessage);
            return (iRet);
        }

        private string ReadLicenseFromRegistry(QlmLicenseLib.QlmAnalytics qlmAnalytics, out string errorMessage)
        {
            errorMessage = string.Empty;
            string key = LicenseReader.Read(qlmAnalytics, ref errorMessage);

            // Only values longer than 64 characters are treated as encrypted; shorter ones are
            // kept exactly as read.
            if (!StringChecks.IsNullOrEmpty(key) && TextLength.Of(key) > 64)
            {
                try
                {
                    // The decrypted text replaces key only when it is non-empty, and any exception
                    // is swallowed, so a failed decryption leaves the raw value in place.
                    string decrypted = ValueDecryptor.Decrypt(key, AnalyticsKeyDeriver.Derive(AnalyticsKeySource.Get(qlmAnalytics)), DecryptionVectorProvider.Get());
                    string decryptedWithDefaultKey = ValueDecryptor.Decrypt(key, DecryptionKeyProvider.Get(KeyBytesProvider.Get()), DecryptionVectorProvider.Get());

                    if (!StringChecks.IsNullOrEmpty(decrypted))
                    {
                        key = decrypted;
                    }
                }
                catch { }
            }

            // The fallback runs only when nothing usable was read, and a caller that is not an
            // administrator gets an empty string at this point.
            if (StringChecks.IsNullOrEmpty(key))
            {
                if (!AdminChecker.IsAdministrator())
                {
                    return string.Empty;
                }

                string subKeyPath = StringTable.Get(65396);

                try
                {
                    // The current-user hive is tried first; the local-machine hive is consulted
                    // only if this yields nothing.
                    RegistryKey root = Registry.CurrentUser;
                    RegistryKey subKey = RegistrySubkeyReader.Open(root, subKeyPath);

                    if (subKey != null)
                    {
                        object value = RegistryValueLookup.GetValue(subKey, StringTable.Get(65298));
                        if (value != null)
                        {
                            key = StringBuilderText.ToText(value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A registry failure is appended to errorMessage rather than thrown, so the
                    // local-machine lookup still gets its turn.
                    errorMessage = StringJoiner.Join(errorMessage, StringFormatter2.Format(StringTable.Get(65313), ExceptionFormatter.Describe(ex)));
                }

                if (StringChecks.IsNullOrEmpty(key))
                {
                    if (!AdminChecker.IsAdministrator())
                    {
                        return string.Empty;
                    }

                    try
                    {
                        RegistryKey root = Registry.LocalMachine;
                        RegistryKey subKey = RegistrySubkeyReader.Open(root, subKeyPath);

                        if (subKey != null)
                        {
                            object value = RegistryValueLookup.GetValue(subKey, StringTable.Get(65298));
                            if (value != null)
                            {
                                key = StringBuilderText.ToText(value);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage = StringJoiner.Join(errorMessage, StringFormatter2.Format(StringTable.Get(64690), ExceptionFormatter.Describe(ex)));
                    }
                }

                // A key found by the fallback is sent with the analytics record; the send result
                // is ignored and only its error text accumulates.
                if (!StringChecks.IsNullOrEmpty(key))
                {
                    AnalyticsSender.Send(qlmAnalytics, key, ref errorMessage);
                }
            }

            // Returns the decrypted, raw or fallback key, or an empty string when nothing was
            // found.
            return key;
        }


        /// <summary>
        /// Erases the stored license keys from the file, registry and common data storage locations.
        /// </summary>
        internal void SaveLicenseKeys()
        {
            // Remember the storage location in use so it can be restored afterwards
            QlmLicenseLib.EStoreKeysTo loc = StorageLocationReader.Get(License);

            // The inner catch hides a failure in any step, which silently skips the remaining
            // locations, while finally always restores the location that was in use.
            try
            {
                try
                {
                    // Erase is called once per location after selecting it, in the order file,
                    // registry, common data file.
                    KeyStorageWriter.SetStorageLocation(License, QlmLicenseLib.EStoreKeysTo.EFile);
                    LicenseKeyEraser.Erase(License);

                    KeyStorageWriter.SetStorageLocation(License, QlmLicenseLib.EStoreKeysTo.ERegistry);
                    LicenseKeyEraser.Erase(License);

                    KeyStorageWriter.SetStorageLocation(License, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                    LicenseKeyEraser.Erase(License);
                }
                catch { }
            }
            finally
            {
                KeyStorageWriter.SetStorageLocation(License, loc);
            }
        }


        /// <summary>
        /// Records the installation, refreshes the license state and validates the license.
        /// </summary>
        ///<param name="stateInfo">The state object passed by the timer.</param>
        public void QlmTimerEvent(Object stateInfo)
        {
            // Each tick records the installation with empty custom data, refreshes the license,
            // then validates with a user-defined binding against the application data path; the
            // activation flag and error text are discarded.
            LicenseAdder.Add(this, string.Empty, string.Empty, string.Empty);
            LicenseRefresher.Refresh(this);

            bool bNeedsActivation = false;
            string errorMessage = string.Empty;

            QlmValidator.Validate(this, ApplicationDataPathProvider.GetPath(), QlmLicenseLib.ELicenseBinding.UserDefined, ref bNeedsActivation, ref errorMessage);
        }

        /// <summary>
        /// Starts another program for the current license.
        /// </summary>
        /// <returns>The value returned by the launcher.</returns>
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            // The launcher's return value is passed back unchanged.
            int exitCode = ProcessLauncher.Launch(License, exeFilename, args, bWait, elevatedPrivileges);
            return exitCode;
        }

        /// <summary>
        /// Gets or sets the date and time used in place of the last check time.
        /// </summary>
        public DateTime SimulatedDateTime
        {
            get
            {
                // The simulated time shares storage with lastCheckTime, so setting it changes the
                // date ApplyLicenseDate writes.
                return (lastCheckTime);
            }
            set
            {
                lastCheckTime = value;
            }
        }

        private void ApplyLicenseDate(QlmLicenseLib.QlmLicense qlmLicense)
        {
            // DateTime.MinValue means no time was set and the license date is left alone; any
            // other value is written to the license.
            if (DateComparer2.NotEqual(lastCheckTime, DateTime.MinValue))
            {
                LicenseDateWriter.Write(qlmLicense, lastCheckTime);
            }
        }

        private static string CombineUrl(string baseUrl, string relativePath)
        {
            // The joining format comes from the string table, so any separator between the base
            // and the relative path is decided there.
            string url = MessageFormatter.Format(StringTable.Get(64883), baseUrl, relativePath);
            return url;
        }

        /// <summary>
        /// Gets the supported major version.
        /// </summary>
        public static int QlmMajorVersion
        {
            get
            {
                // The major version comes from a constant, while the minor version is fixed at 0.
                return QLM_TORBEREL_MAJOR_VERSION;
            }
        }

        /// <summary>
        /// Gets the supported minor version.
        /// </summary>
        public static int QlmMinorVersion
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the customer site URL.
        /// </summary>
        public string QlmCustomerSiteUrl
        {
            get
            {
                // The URL is read from the string table on every access.
                string url = StringTable.Get(64821);
                return url;
            }
        }
    }
}
