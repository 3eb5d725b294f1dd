/*
 * Configures proxy settings on the shared License object, deactivates a license and removes its
 * install record, reads a customer's privacy-policy consent, and exposes license state through
 * properties that forward to other members of this partial class. DeactivateLicense gathers each
 * step's message into one errorMessage through StringConcatenator.MergeErrorMessage. It returns
 * false when activation info can't be read, when the CheckLicense call fails or when an exception
 * is thrown. Most members use License without checking it, so it must be set first; only Duration
 * and ExpiryDate handle it being null.
 */
using System;
using System.IO;
using QlmLicenseLib;
using Microsoft.Win32;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        public void SetupProxyServer(QlmProxyData proxyData, string encKey)
        {
            // Null proxy data leaves every proxy setting unchanged. The host, port and password
            // are set only when UseProxy is on and HostName is non-empty, while authentication is
            // applied independently of that check.
            if (proxyData != null)
            {
                if (proxyData.UseProxy && !string.IsNullOrEmpty(proxyData.HostName))
                {
                    License.SetProxyServer(proxyData.HostName);
                    License.ProxyServerPort = proxyData.PortNr;
                    License.ProxyServerPassword = Decryptor.Decrypt(proxyData.Password, encKey, KeyProvider.GetKey());
                }
                if (proxyData.UseAuthentication)
                {
                    if (!string.IsNullOrEmpty(proxyData.UserName))
                    {
                        License.ProxyServerUserName = proxyData.UserName;
                        int myLen = 0;
                        // MyP is parsed as the password length; if it is not a valid integer the
                        // existing length stays, but the user name is still set.
                        bool res = int.TryParse(proxyData.MyP, out myLen);
                        if (res)
                        {
                            License.ProxyServerPasswordLength = myLen;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses this machine's instance ID and always asks for the install record to be removed as
        /// well.
        /// </summary>
        public bool DeactivateLicense(out string errorMessage)
        {
            string ins_id = MachineIdProvider.GetInstanceID();
            bool result = DeactivateLicense(ins_id, true, out errorMessage);
            return result;
        }

        public bool DeactivateLicense(string computerID, bool removeInstallID, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool functionReturnValue = true;
            string s1 = "";
            try
            {
                // The deactivation response in s1 is parsed next; its message is merged whether or
                // not parsing succeeds, and only the returned flag differs.
                License.DeactivateCAL(string.Empty, ClientIdProvider.GetDemoCustomerID(this), computerID, out s1);
                ILicenseInfo infoActivation = LicenseInfoFactory.Create();
                string s = string.Empty;
                bool ok = License.GetActivationInfos(s1, out infoActivation, out s);
                if (!ok)
                {
                    errorMessage = StringConcatenator.MergeErrorMessage(errorMessage, s);
                    functionReturnValue = false;
                }
                else
                {
                    errorMessage = StringConcatenator.MergeErrorMessage(errorMessage, s);
                    functionReturnValue = true;
                }

                // The &= keeps an earlier failure, so the result is true only when both parsing
                // and this check succeed. ComputerKey is then cleared whatever the outcome.
                functionReturnValue &= ComputerKeyEraser.CheckLicense(License, false, true, false, false, out s);
                errorMessage = StringConcatenator.MergeErrorMessage(errorMessage, s);
                ComputerKey = string.Empty;

                if (removeInstallID)
                {
                    string analyticsError = string.Empty;
                    QlmAnalytics analytics = AnalyticsSessionFactory.Create(License);
                    // The install ID is also stored in ActivationMessage; a failed removal adds to
                    // errorMessage but does not change the returned result.
                    ActivationMessage = GetInstallID(analytics, out analyticsError);
                    bool removed = analytics.RemoveInstall(ActivationMessage, out analyticsError);
                    if (!removed)
                    {
                        errorMessage = StringConcatenator.MergeErrorMessage(errorMessage, analyticsError);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception skips all remaining steps, so ComputerKey and ActivationMessage may
                // keep their old values.
                errorMessage = StringConcatenator.MergeErrorMessage(errorMessage, ex.Message);
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        public bool GetPrivacyPolicyConsent(string activationKey)
        {
            // Returns false for a null or empty key and when no customer info is found.
            if (!string.IsNullOrEmpty(activationKey))
            {
                IQlmCustomerInfo ci = License.GetCustomerInfo(string.Empty, activationKey);
                if (ci != null)
                {
                    bool privacyPolicyOk = CustomerInfoSerializer.GetPrivacyPolicy(ci);
                    return privacyPolicyOk;
                }
            }
            return false;
        }


        /// <summary>
        /// These properties forward to differently named members: ActivationKey reads and writes
        /// CustomerEmail, and IsEvaluation returns IsActivated unchanged.
        /// </summary>
        public string ConfigFile
        {
            get { return this.CustomerName; }
        }

        public string ActivationKey
        {
            get { return this.CustomerEmail; }
            set { this.CustomerEmail = value; }
        }

        public string ComputerKey
        {
            get { return this.ActivationCode; }
            set { this.ActivationCode = value; }
        }

        public bool IsEvaluation
        {
            get { return this.IsActivated; }
        }

        public bool IsSubscription
        {
            get { return this.IsExpired; }
        }

        public bool LicenseExpired
        {
            get { return this.IsInGracePeriod; }
        }

        public int Duration
        {
            get
            {
                // With no License object, -1 is returned, and ExpiryDate below falls back to
                // DateTime.MinValue.
                if (License != null)
                {
                    return License.Duration;
                }
                return -1;
            }
        }

        public DateTime ExpiryDate
        {
            get
            {
                if (License != null)
                {
                    return License.ExpiryDate;
                }
                return DateTime.MinValue;
            }
        }

        public int LicenseRemainingDays
        {
            // Returns ValidationCode as it is, with no date arithmetic.
            get { return this.ValidationCode; }
        }
    }
}
