/*
 * Partial LicenseCheck members that manage where license keys are kept and how the computer key is
 * recovered. SaveLicenseKeys switches the license's key-storage target through the file, registry
 * and common-data stores, runs KeyStoreCleaner on each, then restores the original target.
 * ResolveLicenseKey reads the stored computer key and tries to decrypt long values with an
 * analytics-derived key. When nothing is found, it falls back to a registry value under the
 * current user and then the local machine, and saves any value found back through
 * ComputerKeyStore. The other members are thin accessors over fields such as lastCheckTime, which
 * SimulatedDateTime exposes and SyncLicenseDate copies into a license.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.Net.Mail;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using QlmLicenseLib;
using System.Xml.XPath;
using System.Management;
using System.Security.AccessControl;

using System.Security.Principal;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// KeyStoreCleaner.Clean is called once per storage target, each time right after
        /// SetStoreKeysTo selects that target, so the order of the pairs matters.
        /// </summary>
        internal void SaveLicenseKeys()
        {
            // The caller's storage target is remembered so the finally block can put it back even
            // if a Clean call throws.
            EStoreKeysTo eStoreKeysTo = LicenseStorageGetter.GetStoreKeysTo(this.License);
            try
            {
                LicenseStorageSetter.SetStoreKeysTo(this.License, EStoreKeysTo.EFile);
                KeyStoreCleaner.Clean(this.License);
                LicenseStorageSetter.SetStoreKeysTo(this.License, EStoreKeysTo.ERegistry);
                KeyStoreCleaner.Clean(this.License);
                LicenseStorageSetter.SetStoreKeysTo(this.License, EStoreKeysTo.EFileCommonData);
                KeyStoreCleaner.Clean(this.License);
            }
            catch { }
            finally
            {
                // This runs whether or not cleaning failed; the empty catch swallows errors, so
                // the caller gets no failure signal.
                LicenseStorageSetter.SetStoreKeysTo(this.License, eStoreKeysTo);
            }
        }

        /// <summary>
        /// stateInfo is ignored. The callback blanks the license info, resets state, then
        /// revalidates with the current timestamp and user-defined binding, and discards the
        /// activation flag and version text that validation returns.
        /// </summary>
        public void QlmTimerEvent(Object stateInfo)
        {
            bool isActivated;
            string verInfo;

            LicenseInfoWriter.Write(this, string.Empty, string.Empty, string.Empty);
            LicenseStateResetter.Reset(this);
            isActivated = false;
            verInfo = string.Empty;
            LicenseValidator.Validate(this, LicenseTimestampProvider.GetTimestamp(), QlmLicenseLib.ELicenseBinding.UserDefined, ref isActivated, ref verInfo);
        }

        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            int exitCode = ProcessLauncher.Launch(this.License, exeFilename, args, bWait, elevatedPrivileges);
            return exitCode;
        }
        /// <summary>
        /// This is backed by lastCheckTime, so setting a simulated date also changes the date that
        /// SyncLicenseDate writes into a license.
        /// </summary>
        public DateTime SimulatedDateTime
        {
            get
            {
                DateTime date = lastCheckTime;
                return date;
            }
            set { lastCheckTime = value; }
        }
        void SyncLicenseDate(QlmLicense l)
        {
            // DateTime.MinValue marks an unset check time, so only a real value is pushed into the
            // license.
            if (DateChecks.AreDifferent(lastCheckTime, DateTime.MinValue))
            {
                LicenseDateWriter.SetDate(l, lastCheckTime);
            }
        }
        static string UnusedStringOne = string.Empty, UnusedStringTwo = string.Empty;
        /// <summary>
        /// This stores LicenseKey through ComputerKeyStore.Save and returns that result. Value
        /// starts empty and receives whatever text the store writes back.
        /// </summary>
        bool ValidateLicenseKey(QlmAnalytics analytics, out string Value)
        {
            Value = string.Empty;
            return ComputerKeyStore.Save(analytics, LicenseKey, ref Value);
        }
        string ResolveLicenseKey(QlmAnalytics analytics, out string strExtraLogging)
        {
            strExtraLogging = string.Empty;
            string sIdentifier = ComputerKeyReader.Read(analytics, ref strExtraLogging);
            // Only values longer than 64 characters are treated as encrypted; a 64-character value
            // is used exactly as read.
            if (!StringChecks.IsNullOrEmpty(sIdentifier) && (StringLengthGetter.GetLength(sIdentifier) > 64))
            {
                try
                {
                    // The stored value is replaced only when decryption with the analytics-derived
                    // key succeeds and yields non-empty text; if it throws, the raw value is kept.
                    string sIdentifier2 = Decryptor2.Decrypt(sIdentifier, AnalyticsKeyProvider.GetKey(AnalyticsConverter.Convert(analytics)), EncodingProvider.GetEncoding());
                    Decryptor2.Decrypt(sIdentifier, CipherKeyProvider.GetKey(KeyMaterialProvider.GetKeyMaterial()), EncodingProvider.GetEncoding());
                    if (!StringChecks.IsNullOrEmpty(sIdentifier2))
                    {
                        sIdentifier = sIdentifier2;
                    }
                }
                catch { }
            }
            // Fallback to the registry
            if (StringChecks.IsNullOrEmpty(sIdentifier))
            {
                // When this check returns false, the method returns an empty string and skips both
                // registry reads.
                if (!DebuggerAttachChecker.Check())
                {
                    return string.Empty;
                }
                // The same key path and value name are read from both the current-user and
                // local-machine hives.
                string strKeyPath = StringTable.Get(88199);
                try
                {
                    RegistryKey key = RegistryKeyOpener2.OpenSubKey(Registry.CurrentUser, strKeyPath);

                    if (key != null)
                    {
                        object o = RegistryValueReader2.GetValue(key, StringTable.Get(88909));
                        if (o != null)
                        {
                            sIdentifier = ObjectFormatter.Format(o);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Registry errors are appended to the log text instead of being thrown, so the
                    // machine-wide lookup can still run.
                    strExtraLogging = StringConcatenator.Concat(strExtraLogging, MessageFormatter2.Format(StringTable.Get(82236), ExceptionFormatter.Format(ex)));
                }
                // The local-machine hive is consulted only when the current-user hive gave
                // nothing.
                if (StringChecks.IsNullOrEmpty(sIdentifier))
                {
                    if (!DebuggerAttachChecker.Check())
                    {
                        return string.Empty;
                    }
                    try
                    {
                        RegistryKey key = RegistryKeyOpener2.OpenSubKey(Registry.LocalMachine, strKeyPath);

                        if (key != null)
                        {
                            object o = RegistryValueReader2.GetValue(key, StringTable.Get(88909));
                            if (o != null)
                            {
                                sIdentifier = ObjectFormatter.Format(o);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        strExtraLogging = StringConcatenator.Concat(strExtraLogging, MessageFormatter2.Format(StringTable.Get(82421), ExceptionFormatter.Format(ex)));
                    }
                }
                // A value recovered from the registry is written back so that later calls can find
                // it in the computer key store.
                if (!StringChecks.IsNullOrEmpty(sIdentifier))
                {
                    // Update settings
                    ComputerKeyStore.Save(analytics, sIdentifier, ref strExtraLogging);
                }
            }
            return sIdentifier;
        }
        /// <summary>
        /// Joins the two strings with a format pattern taken from the string table.
        /// </summary>
        static string CombineValues(string first, string second)
        {
            return MessageFormatter4.Format(StringTable.Get(82846), first, second);
        }
        public EServerErrorCode ServerErrorCode
        {
            get { return lastServerError; }
            set { lastServerError = value; }
        }
        public static int QlmMajorVersion
        {
            get
            {
                return QLM_TORBEREL_MAJOR_VERSION;
            }
        }
        public static int QlmMinorVersion
        {
            get
            {
                return 0;
            }
        }
        public string QlmCustomerSiteUrl
        {
            get { return StringTable.Get(82509); }
        }
        public bool NoLicenseKeyFound
        {
            get { return isLicenseValid; }
            set { isLicenseValid = value; }
        }
    }
}
