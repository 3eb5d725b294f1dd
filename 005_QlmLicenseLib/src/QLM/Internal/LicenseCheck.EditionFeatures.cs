/*
 * Implements license release, edition checks, key validation and feature lookups for the partial
 * LicenseCheck class. The key text comes from ActivationCode or from storage and is cached in
 * CachedLicenseText, which ActiveLicenseKey exposes. The status bit set read after loading a key
 * decides whether the key validates. Feature checks test bits in two numbered feature groups of
 * License.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Returns true only when the deactivation call succeeds. A failed analytics cleanup adds
        /// text to errorMsg without changing the result. If an exception is thrown after a
        /// successful deactivation, the method still returns true, but errorMsg holds the formatted
        /// exception.
        /// </summary>
        public bool ReleaseLicense(string url, out string errorMsg)
        {
            bool bStandalone;
            errorMsg = string.Empty;
            bool retval = false;

            try
            {
                string url2 = string.Empty;

                // The returned key is not used here, though the call can set errorMsg, which the
                // else branch keeps.
                StoredKeyReader.ReadKey(this, ref errorMsg);

                // The release path runs only when CustomerEmail is non-empty.
                bStandalone = !StringChecks.IsNullOrEmpty(CustomerEmail);

                if (bStandalone)
                {
                    ReleaseUrlBuilder.Build(License, url, CustomerEmail, MachineIdProvider.GetMachineId(), ref url2);

                    QlmLicenseLib.ILicenseInfo licInfo = LicenseInfoFactory.Create();

                    bool ret = KeyDeactivator.Deactivate(License, url2, ref licInfo, ref errorMsg);

                    if (ret == true)
                        retval = true;

                    string activationKey = string.Empty;

                    QlmLicenseLib.QlmAnalytics oQlmAnalytics = AnalyticsSessionFactory.Create(License);

                    ActivationMessage = AnalyticsMessageReader.Read(this, oQlmAnalytics, ref activationKey);

                    // On failure, activationKey carries the text that gets appended to errorMsg.
                    bool Status1 = AnalyticsInstallRemover.Remove(oQlmAnalytics, ActivationMessage, ref activationKey);

                    if (Status1 == false)
                    {
                        errorMsg = StringConcatenator.Concat(errorMsg, activationKey);
                    }
                }
                else
                {

                    // A stock message is written only if reading the key left no error text.
                    if (StringChecks.IsNullOrEmpty(errorMsg) == true)
                        errorMsg = ResourceStrings.Get(49692);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
            }

            return retval;
        }

        public bool IsEnterpriseEdition()
        {
            bool retVal = false;
            string productName = string.Empty;

            // The product name must be read successfully before the edition test runs; the name
            // itself is discarded.
            if (ProductNameReader.TryGetProductName(this, ref productName) == true)
                retVal = EnterpriseEditionChecker.IsEnterprise(this);

            return (retVal);
        }

        public bool IsDocsEdition()
        {
            bool retVal = false;
            string productName = string.Empty;

            if (ProductNameReader.TryGetProductName(this, ref productName) == true)
                retVal = DocsEditionChecker.IsDocs(this);

            return (retVal);
        }

        /// <summary>
        /// Uses ActivationCode when it is set. Otherwise it uses the stored key, then falls back to
        /// CustomerEmail. If no text is found, it logs event 55 and returns false before any
        /// validation. Failures are logged at level 1 and progress at level 4. The needsActivation
        /// result is discarded.
        /// </summary>
        public bool ValidateLicense(ref string errorMsg)
        {
            string testingStr = string.Empty;
            bool valid_key = false;
            bool needsActivation = false;

            if (StringChecks.IsNullOrEmpty(ActivationCode) == true)
            {
                CachedLicenseText = StoredKeyReader.ReadKey(this, ref errorMsg);

                if (StringChecks.IsNullOrEmpty(CachedLicenseText) == true)
                {
                    CachedLicenseText = CustomerEmail;

                    if (StringChecks.IsNullOrEmpty(CachedLicenseText) == true)
                        CachedLicenseText = ActivationCode;

                    if (StringChecks.IsNullOrEmpty(CachedLicenseText) == true)
                    {
                        EventLogger3.Log(1, 55, ResourceStrings.Get(56556), ResourceStrings.Get(56506));
                        return false;
                    }
                }
            }
            else
            {
                CachedLicenseText = ActivationCode;
            }

            // Rejected input logs event 60 and stops before the validator runs.
            if (InputValidator.IsInvalid(this, CachedLicenseText, string.Empty) == true)
            {
                errorMsg = MessageFormatter2.Format(ResourceStrings.Get(43643), CachedLicenseText);
                EventLogger3.Log(1, 60, ResourceStrings.Get(56556), errorMsg);
                return false;
            }

            testingStr = MessageFormatter2.Format(ResourceStrings.Get(42462), CachedLicenseText);
            EventLogger3.Log(4, 65, ResourceStrings.Get(56556), testingStr);

            valid_key = LicenseKeyValidator.Validate(this, CachedLicenseText, ref needsActivation, ref errorMsg);

            if (valid_key == false)
            {
                EventLogger3.Log(1, 70, ResourceStrings.Get(56556), errorMsg);
            }
            else
            {
                testingStr = MessageFormatter2.Format(ResourceStrings.Get(42486), CachedLicenseText);
                EventLogger3.Log(4, 75, ResourceStrings.Get(56556), testingStr);
            }

            return valid_key;
        }

        /// <summary>
        /// errorMsg is replaced by whatever the key loader returns, even when validation later
        /// succeeds.
        /// </summary>
        public bool ValidateLicense(string licenseKey, out bool needsActivation, ref string errorMsg)
        {
            bool retVal = false;
            needsActivation = false;
            errorMsg = ComputerKeyLoader.Load(License, licenseKey, MachineIdProvider.GetMachineId());
            int icode = (int)LicenseStatusReader.GetStatus(License);

            // Despite the name, setting any of bits 8, 16, 32, 128 or 256 makes the method return
            // false at once.
            bool valid = BindingFlagChecker.HasFlag(this, icode, 8) || BindingFlagChecker.HasFlag(this, icode, 16) || (BindingFlagChecker.HasFlag(this, icode, 32) || BindingFlagChecker.HasFlag(this, icode, 256) || BindingFlagChecker.HasFlag(this, icode, 128));

            if (valid == true)
                return false;

            // Bit 4 wins over bits 512 and 2. For example, icode 4 returns true, while icode 68 (4
            // plus 64) returns false.
            if (BindingFlagChecker.HasFlag(this, icode, 4) == true)
            {
                if (BindingFlagChecker.HasFlag(this, icode, 64) == true)
                    retVal = false;
                else
                    retVal = true;
            }
            else if (BindingFlagChecker.HasFlag(this, icode, 512) == true)
            {
                retVal = false;
                needsActivation = true;
            }
            else if (BindingFlagChecker.HasFlag(this, icode, 2) == true)
            {
                retVal = true;
            }

            // Any status without bits 4, 512 or 2 returns false.
            return retVal;
        }

        /// <summary>
        /// These four methods each test one bit (1, 2, 4 or 8) in feature group 0.
        /// </summary>
        internal bool HasOfflineActivation()
        {
            return LicenseFeatureChecker.IsEnabled(License, 0, 1);
        }

        internal bool HasReportingFeature()
        {
            return LicenseFeatureChecker.IsEnabled(License, 0, 2);
        }

        internal bool HasExportFeature()
        {
            return LicenseFeatureChecker.IsEnabled(License, 0, 4);
        }

        internal bool HasSyncFeature()
        {
            return LicenseFeatureChecker.IsEnabled(License, 0, 8);
        }

        /// <summary>
        /// Maps the lowest set bit among 1, 2, 4, 8 and 16 in feature group 1 to a value from 1 to
        /// 5. For example, if bits 2 and 8 are both set, the result is 2. If none of these bits is
        /// set, the result is -1.
        /// </summary>
        public int GetMaxProducts()
        {
            int res = -1;

            if (LicenseFeatureChecker.IsEnabled(License, 1, 1) == true)
                res = 1;
            else if (LicenseFeatureChecker.IsEnabled(License, 1, 2) == true)
                res = 2;
            else if (LicenseFeatureChecker.IsEnabled(License, 1, 4) == true)
                res = 3;
            else if (LicenseFeatureChecker.IsEnabled(License, 1, 8) == true)
                res = 4;
            else if (LicenseFeatureChecker.IsEnabled(License, 1, 16) == true)
                res = 5;

            return res;
        }

        /// <summary>
        /// Reflects only what the last ValidateLicense(ref string) call stored.
        /// </summary>
        internal string ActiveLicenseKey
        {
            get
            {
                return CachedLicenseText;
            }
        }

        /// <summary>
        /// Reads and writes IsOfflineAllowed directly.
        /// </summary>
        public bool WrongProductVersion
        {
            get { return IsOfflineAllowed; }
            set { IsOfflineAllowed = value; }
        }
    }
}
