/*
 * Applies proxy and install-id settings to the License object, releases an activation and clears
 * the stored keys, reads privacy consent for a key, and exposes license state through properties.
 * DeactivateLicense runs the release, the parsing of the response, the key deletion and an
 * optional install removal in turn. It gathers messages in errorMessage and does not stop at the
 * first failure; only an exception cuts it short. Duration and ExpiryDate read License and fall
 * back to fixed values when it is null.
 */
using System;
using QlmLicenseLib;

namespace QLM.Internal;

public partial class LicenseCheck
{
    /// <summary>
    /// Server, domain and password are set only when proxyData is non-null, proxying is enabled and
    /// the server string is non-empty. The stored password bytes are decrypted with encKey before
    /// they are written.
    /// </summary>
    public void SetupProxyServer(QlmProxyData proxyData, string encKey)
    {
        int outVal;
        bool stateCheck;
        if (proxyData != null && InstanceHolder349.IsProxyEnabled(proxyData) && InstanceHolder350.GetProxyServer(proxyData) != null && InstanceHolder350.GetProxyServer(proxyData).Length > 0)
        {
            string proxyServerAddress = InstanceHolder350.GetProxyServer(proxyData);
            LicenseProxyWriter.SetProxyServer(License, proxyServerAddress);

            LicenseProxyDomainSetter.SetProxyDomain(License, InstanceHolder351.GetProxyDomain(proxyData));

            byte[] userNamePwd = InstanceHolder352.GetEncryptedPassword(proxyData);
            LicenseProxyCredentialWriter.SetProxyPassword(License, SelfHolder536.Decrypt(userNamePwd, encKey, SelfHolder535.GetKey()));
        }

        // This block does not depend on the proxy block, so the install id is applied even when
        // proxying is disabled.
        if (proxyData != null && InstanceHolder353.HasInstallId(proxyData))
        {
            if (!string.IsNullOrEmpty(InstanceHolder354.GetInstallId(proxyData)))
            {
                LicenseInstallIdWriter.SetInstallId(License, InstanceHolder354.GetInstallId(proxyData));

                outVal = -1;
                // The failure count is recorded only if its string parses as an int. For example,
                // "3" records 3, while "abc" records nothing.
                stateCheck = IntParser2.TryParse(InstanceHolder355.GetFailureCount(proxyData), ref outVal);
                if (stateCheck)
                {
                    LicenseFailureRecorder.RecordFailure(License, outVal);
                }
            }
        }
    }

    public bool DeactivateLicense(out string errorMessage)
    {
        // This overload uses this machine's computer id and always requests removal of the install
        // id.
        string computerID = InstanceHolder339.GetComputerID();
        return DeactivateLicense(computerID, true, out errorMessage);
    }

    public bool DeactivateLicense(string computerID, bool removeInstallID, out string errorMessage)
    {
        errorMessage = string.Empty;
        bool retVal = true;

        string response = string.Empty;

        try
        {
            // The ref argument fills response with the server reply, which is parsed next.
            InstanceHolder358.ReleaseLicense(License, string.Empty, ActivationKey, computerID, ref response);

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string errStr = string.Empty;

            bool validResult = KeyValidator.ParseResults(License, response, ref licenseInfo, ref errStr);
            if (validResult == false)
            {
                errorMessage = StringJoiner.Append(errorMessage, errStr);
                retVal = false;
            }
            else
            {
                errorMessage = StringJoiner.Append(errorMessage, errStr);
                retVal = true;
            }

            // Key deletion runs whatever the parse result was, and &= keeps an earlier failure. A
            // parse result of false and a deletion result of true still give false.
            retVal &= LicenseDeactivationService.DeleteKeys(License, false, true, false, false, ref errStr);
            errorMessage = StringJoiner.Append(errorMessage, errStr);

            // ComputerKey is cleared once deletion has been attempted, whether or not it
            // succeeded.
            ComputerKey = string.Empty;

            if (removeInstallID == true)
            {
                string removeMessage = string.Empty;
                QlmAnalytics analytics = AnalyticsFactory.Create(License);
                // The deactivationToken field is overwritten with the install id. A failed removal
                // only adds to errorMessage and leaves retVal unchanged.
                deactivationToken = InstanceHolder360.GetInstallId(this, analytics, ref removeMessage);

                bool removeResult = AnalyticsRemover.RemoveInstall(analytics, deactivationToken, ref removeMessage);
                if (removeResult == false)
                {
                    errorMessage = StringJoiner.Append(errorMessage, removeMessage);
                }
            }
        }
        catch (Exception ex)
        {
            // Any steps after the throwing call are skipped, and the method reports false.
            errorMessage = StringJoiner.Append(errorMessage, ExceptionFormatter.Format(ex));
            retVal = false;
        }

        return retVal;
    }

    public bool GetPrivacyPolicyConsent(string activationKey)
    {
        // A null or empty key, or a null customer record, gives false.
        if (!string.IsNullOrEmpty(activationKey))
        {
            IQlmCustomerInfo customerInfo;

            customerInfo = CustomerInfoLoader.Load(License, string.Empty, activationKey);

            if (customerInfo != null)
            {
                return InstanceHolder361.GetPrivacyPolicyConsent(customerInfo);
            }
        }

        return false;
    }

    public string ConfigFile
    {
        get
        {
            return configFile;
        }
    }

    public string ActivationKey
    {
        get
        {
            return activationKey;
        }
        set
        {
            activationKey = value;
        }
    }

    public string ComputerKey
    {
        get
        {
            return computerKey;
        }
        set
        {
            computerKey = value;
        }
    }

    public bool IsEvaluation
    {
        get
        {
            return isEvaluation;
        }
    }

    public bool IsSubscription
    {
        get
        {
            return isSubscription;
        }
    }

    public bool LicenseExpired
    {
        get { return isActivated; }
    }

    public int Duration
    {
        get
        {
            int retVal;
            // The property returns -1 when no License is loaded.
            retVal = -1;
            if (License != null)
            {
                retVal = LicenseDurationReader.GetDuration(License);
            }

            return retVal;
        }
    }

    public DateTime ExpiryDate
    {
        get
        {
            // The property returns DateTime.MinValue when no License is loaded.
            DateTime retVal = DateTime.MinValue;
            if (License != null)
            {
                retVal = LicenseExpiryDateReader.GetExpiryDate(License);
            }

            return retVal;
        }
    }

    public int LicenseRemainingDays
    {
        get
        {
            int retVal = checkCounter;
            return retVal;
        }
    }
}
