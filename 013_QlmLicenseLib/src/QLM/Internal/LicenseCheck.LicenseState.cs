/*
 * Reads and changes the license state held by LicenseCheck. SetupProxyServer copies proxy settings
 * from a QlmProxyData onto License. DeactivateLicense fetches a config string, passes it through
 * ActivationGate.aayp and KeyComputerResolver.aaxh, clears the activation, and can publish
 * analytics for the new LicenseKey. The properties expose backing fields, or values read from
 * License with fallbacks when License is null.
 */
using System;
using QlmLicenseLib;


namespace QLM.Internal;

public partial class LicenseCheck
{
    public void SetupProxyServer(QlmProxyData proxyData, string encKey)
    {
        // This block runs only when the address from aaxn is non-null with a length above zero;
        // the password is decrypted with encKey before being written.
        if (proxyData != null && ProxyDataValidator.aaxl(proxyData) && ProxyAddressReader.aaxn(proxyData) != null && StringLengthGetter.vmk(ProxyAddressReader.aaxn(proxyData)) > 0)
        {
             LicenseNameWriter.aaxp(this.License, ProxyAddressReader.aaxn(proxyData));
             LicenseCompanyWriter.aaxt(this.License, ProxyCredentialReader.aaxr(proxyData));
             LicenseCountWriter.aaxx(this.License, Decryptor2.aavl(ProxyPasswordReader.aaxv(proxyData), encKey, EncodingProvider.xjz()));
        }

        // This block does not depend on the first condition, so it can run even when the first was
        // skipped.
        if (ProxyEnabledChecker.aaxz(proxyData) && !StringChecks.vho(ProxyAddressReader2.aayb(proxyData)))
        {
             LicenseExpiryWriter.aayd(this.License, ProxyAddressReader2.aayb(proxyData));
             // The port keeps -1 unless parsing succeeds, and in that case nothing is written to
             // License.
             int port = -1;
             if (IntParser.yhc(ProxyPortReader.aayf(proxyData), ref port))
             {
                 LicenseTypeWriter.aayh(this.License, port);
             }
        }
    }


    public bool DeactivateLicense(out string errorMessage)
    {
        // The convenience overload always asks for the install ID to be removed.
        string computerID = LicenseTimestampProvider.aaup();
        bool retVal = this.DeactivateLicense(computerID, true, out errorMessage);
        return retVal;
    }


    public bool DeactivateLicense(string computerID, bool removeInstallID, out string errorMessage)
    {
        errorMessage = string.Empty;
        bool retVal = true;
        string configString = string.Empty;
        try
        {
            LicenseInfoRequester.aayn(this.License, string.Empty, LicenseIdentityReader.aayl(this), computerID, ref configString);
            ILicenseInfo licenseInfo = LicenseInfoFactory.aatp();
            string installID = string.Empty;
            // Both branches append installID to errorMessage, so the gate's text is kept whether
            // it passed or failed.
            if (ActivationGate.aayp(this.License, configString, ref licenseInfo, ref installID))
            {
                errorMessage = StringConcatenator.vms(errorMessage, installID);
                retVal = true;
            }
            else
            {
                errorMessage = StringConcatenator.vms(errorMessage, installID);
                retVal = false;
            }

            // The &= makes a single failure stick: gate false and resolver true still gives false.
            // installID is reused as the resolver's message output.
            retVal &= KeyComputerResolver.aaxh(this.License, false, true, false, false, ref installID);
            errorMessage = StringConcatenator.vms(errorMessage, installID);
            LicenseActivationSetter.aayr(this, string.Empty);

            if (removeInstallID)
            {
                string analyticsError = string.Empty;
                QlmAnalytics analytics = AnalyticsFactory.aayt(this.License);
                this.LicenseKey = LicenseTokenReader.aayv(this, analytics, ref analyticsError);
                // A publishing failure only appends analyticsError; it does not change retVal.
                if (!AnalyticsPublisher.aayx(analytics, this.LicenseKey, ref analyticsError))
                {
                    errorMessage = StringConcatenator.vms(errorMessage, analyticsError);
                }
            }
        }
        catch (System.Exception exception1)
        {
             // retVal keeps whatever value it had when the exception was thrown, so an exception
             // before any step fails still returns true.
             errorMessage = StringConcatenator.vms(errorMessage, ExceptionFormatter.viw(exception1));
        }
        bool flag1 = retVal;
        return flag1;
    }

    public bool GetPrivacyPolicyConsent(string activationKey)
    {
        // A customer lookup happens only when StringChecks.vho is false; otherwise, or when the
        // lookup returns null, consent is false.
        if (!StringChecks.vho(activationKey))
        {
            IQlmCustomerInfo customerInfo = LicenseActivator2.aayz(this.License, string.Empty, activationKey);
            bool retVal = customerInfo != null;
            if (retVal)
            {
                return ConsentChecker.aazb(customerInfo);
            }
        }
        return false;
    }

	public string ConfigFile
	{
		get
		{
            return this.configFile;
        }
	}

	public string ActivationKey
	{
		get
		{
            return this.activationKey;
        }
		
		set
		{
            this.activationKey = value;
        }
	}

	public string ComputerKey
	{
		get
		{
            return this.computerKey;
        }
		
		set
		{
            this.computerKey = value;
        }
	}

	public bool IsEvaluation
	{
		get
		{
            return this.IsEvaluation2;
        }
	}

	public bool IsSubscription
	{
		get
	    {
            // Returns the isRegistered field.
            return this.isRegistered;
        }
	}

	public bool LicenseExpired
	{
		get
	    {
            // Returns the isBlocked field.
            return this.isBlocked;
        }
	}

	public int Duration
	{
		get
	    {
            if (this.License != null)
            {
                return DemoDurationReader.aazd(this.License);
            }
            // -1 marks that no License is loaded.
            return -1;
        }
	}

	public DateTime ExpiryDate
	{
		get
	    {
            if (this.License != null)
            {
                return ExpiryDateReader.aazf(this.License);
            }
            // DateTime.MinValue marks that no License is loaded.
            return DateTime.MinValue;
        }
	}

	public int LicenseRemainingDays
	{
		get
	    {
            return this.CheckResult;
        }
	}

}
