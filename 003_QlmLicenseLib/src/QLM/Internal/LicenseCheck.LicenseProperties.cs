/*
 * Exposes license state through aliases over members held elsewhere in the class, and runs three
 * operations on the shared License object: copying proxy settings into it, deactivating the
 * license, and reading a customer's privacy consent. Duration and ExpiryDate read from License
 * only when it is set, and otherwise return -1 and DateTime.MinValue. Deactivation registers with
 * the portal to get an install ID, stores the license file with that ID, removes local license
 * data, clears the activation key and, if asked, builds and validates a deactivation key. Every
 * message along the way is joined into one error string.
 */
using System;
using System.Data;
using System.IO;
using Microsoft.Win32;
using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        public string ConfigFile { get { return cachedConfigFile; } }
        /// <summary>
        /// ActivationKey and ComputerKey read and write straight through to LicenseKey and
        /// ActivationCode; the three bool properties below return the other members' values
        /// unchanged.
        /// </summary>
        public string ActivationKey { get { return LicenseKey; } set { LicenseKey = value; } }
        public string ComputerKey { get { return ActivationCode; } set { ActivationCode = value; } }
        public bool IsEvaluation { get { return IsActivated; } }
        public bool IsSubscription { get { return IsRegistered; } }
        public bool LicenseExpired { get { return IsValidated; } }

        public int Duration
        {
            get
            {
                int duration = -1;
                if (License != null)
                {
                    duration = ComputerKeyReader.Read(License);
                }

                return duration;
            }
        }

        public DateTime ExpiryDate
        {
            get
            {
                DateTime result = DateTime.MinValue;
                if (License != null)
                {
                    result = LicenseDateReader.Read(License);
                }

                return result;
            }
        }

        public int LicenseRemainingDays
        {
            get
            {
                // Returns StatusCode as it is, with no day calculation here.
                return StatusCode;
            }
        }

        /// <summary>
        /// Credentials and the address are handled separately: user, domain and password are
        /// written only when proxyData is set and its user string is non-empty, while the address
        /// and port depend on the flag value alone.
        /// </summary>
        public void SetupProxyServer(QlmProxyData proxyData, string encKey)
        {
            if (proxyData != null && ProxyValueChecker.IsSet(proxyData)
                && ProxyStringConverter.GetValue(proxyData) != null
                && TextLength.Get(ProxyStringConverter.GetValue(proxyData)) > 0)
            {
                ProxyUserWriter.Write(License, ProxyStringConverter.GetValue(proxyData));
                ProxyDomainWriter.Write(License, ProxyDomainConverter.GetValue(proxyData));
                // The stored password is decrypted with encKey and a context from ContxtGen before
                // it is written to License.
                ProxyPasswordWriter.Write(License, ValueDecryptor.Decrypt(ProxyPasswordConverter.GetValue(proxyData), encKey, ContxtGen.GetContext()));
            }

            if (ProxyFlagConverter.GetValue(proxyData))
            {
                if (!StringChecks.IsNullOrEmpty(ProxyAddressConverter.GetValue(proxyData)))
                {
                    ProxyAddressWriter.Write(License, ProxyAddressConverter.GetValue(proxyData));

                    int port = -1;
                    // The port is written only if parsing succeeds, so "8080" writes 8080 while
                    // "abc" skips the port write.
                    if (IntParser.TryParse(ProxyPortConverter.GetValue(proxyData), ref port))
                    {
                        ProxyPortWriter.Write(License, port);
                    }
                }
            }
        }

        public bool DeactivateLicense(out string errorMessage)
        {
            // Uses the value from ApplicationDataPathProvider as the computer ID and always asks
            // for the install ID to be removed.
            return DeactivateLicense(ApplicationDataPathProvider.GetValue(), true, out errorMessage);
        }

        public bool DeactivateLicense(string computerID, bool removeInstallID, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retValue = true;

            string installID = string.Empty;
            try
            {
                // installID is filled by this registration and then passed to LicenseFileStorer,
                // so these two calls must stay in this order.
                PortalLicenseRegistrar.Register(License, string.Empty, LicenseKeyAccessor.GetKey(this), computerID, ref installID);
                ILicenseInfo lockInfo = LicenseInfoFactory.Create();
                string lockMessage = string.Empty;
                bool lockRes = LicenseFileStorer.Store(License, installID, ref lockInfo, ref lockMessage);
                // Both branches append lockMessage; only the result flag differs.
                if (!lockRes)
                {
                    errorMessage = StringJoiner.Join(errorMessage, lockMessage);
                    retValue = false;
                }
                else
                {
                    errorMessage = StringJoiner.Join(errorMessage, lockMessage);
                    retValue = true;
                }

                // The &= keeps a storage failure as false even if removal succeeds, and a failed
                // removal turns an earlier success into false.
                retValue &= LicenseCleaner.Remove(License, false, true, false, false, ref lockMessage);
                errorMessage = StringJoiner.Join(errorMessage, lockMessage);
                ActivationKeyWriter.Write(this, string.Empty);

                if (removeInstallID)
                {
                    string status = string.Empty;
                    QlmAnalytics traceInfo = AnalyticsFactory.Create(License);
                    deactivationKey = DeactivationKeyProvider.Create(this, traceInfo, ref status);
                    // A failed validation only appends status to the message and leaves retValue
                    // unchanged.
                    bool statusOk = LicenseValidator.Validate(traceInfo, deactivationKey, ref status);
                    if (!statusOk)
                    {
                        errorMessage = StringJoiner.Join(errorMessage, status);
                    }
                }
            }
            catch (System.Exception err)
            {
                // The exception is not rethrown: its text is appended and retValue keeps the value
                // it had reached, which can still be true.
                errorMessage = StringJoiner.Join(errorMessage, ExceptionFormatter.Format(err));
            }

            return retValue;
        }

        public bool GetPrivacyPolicyConsent(string activationKey)
        {
            // Returns false for a null or empty key or when no customer info is found; otherwise
            // it returns the consent taken from that info.
            if (!StringChecks.IsNullOrEmpty(activationKey))
            {
                IQlmCustomerInfo custInfo = CustomerInfoReader.Read(License, string.Empty, activationKey);
                if (custInfo != null)
                {
                    return CustomerInfoEncoder.GetConsent(custInfo);
                }
            }

            return false;
        }
    }
}
