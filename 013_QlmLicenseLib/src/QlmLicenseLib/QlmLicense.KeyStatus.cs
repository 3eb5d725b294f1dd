using System;
using System.Net;
using System.Runtime.InteropServices;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    ///     Updates the email address on record for the supplied <paramref name="previousEmail"/>.
    /// </summary>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="previousEmail">The previous email address.</param>
    /// <param name="customerInfo">Customer info to update.</param>
    /// <param name="response">The response from the web service.</param>
    public void UpdateUserEx4(string webServiceUrl, string previousEmail,
                              IQlmCustomerInfo customerInfo, out string response)
    {
        // Setup.
        response = string.Empty;
        // Clearing the last error first keeps the error state from reflecting an earlier call.
        ClearLastError();
        // Must run before any encryption or service creation, since those depend on state prepared
        // for this URL.
        PrepareWebServiceCall(webServiceUrl);

        try
        {
            // Encrypt the email.
            var encryptedPreviousEmail = wsUtils.GetEncryptedValue(previousEmail,
                wsUtils.LicenseKeyUniqueID, encryptionEncoding);

            // Create a new CustomerInfo and populate it.
            var qlmSysteminfo = GetSystemInfo(customerInfo);

            // The IIS path sends the caller's customerInfo directly; only the non-IIS path uses
            // the system info built from it.
            if (IsInIisMode(webServiceUrl))
            {
                // We are running in http mode so create the local IIS web service object.
                var qlmAspService = CreateQlmIisService(webServiceUrl);

                //Make the web service call.
                response = InvokeUpdateUserEx4(qlmAspService, encryptedPreviousEmail, customerInfo);
            }
            else
            {
                // Each call builds its own client from the URL, timeout and SOAP extension flag,
                // so changes to these settings take effect on the next call.
                var qlmService = CreateService(webServiceUrl, GetTimeout(), enableSoapExtension);

                try
                {
                    //Make the web service call.
                    response = qlmService.UpdateUserEx4QlmCustomerInfoAsync(QlmWebServiceUtils.soapExtension,
                        encryptedPreviousEmail, qlmSysteminfo).Result.response;
                }
                catch (AggregateException aggregateException)
                {
                    // The retry depends on the HRESULT of the AggregateException wrapper, since
                    // .Result wraps the server fault; inner exceptions are not inspected here.
                    var hr = Marshal.GetHRForException(aggregateException);

                    // Only this HRESULT triggers the field-by-field retry; any other
                    // AggregateException leaves response empty and is swallowed, because only
                    // WebException is caught outside.
                    var isSoapException = hr == -2146233088;

                    // Retry passing the customer fields one by one.
                    if (isSoapException)
                        response = qlmService.UpdateUserEx4Async(QlmWebServiceUtils.soapExtension,
                            encryptedPreviousEmail, customerInfo.Email, customerInfo.FullName,
                            customerInfo.Address1, customerInfo.Fax, customerInfo.Company, customerInfo.Phone,
                            customerInfo.Address2, customerInfo.City, customerInfo.State, customerInfo.Mobile,
                            customerInfo.Country, customerInfo.Zip, customerInfo.Department,
                            customerInfo.Industry, customerInfo.Affiliate, customerInfo.Notes,
                            customerInfo.PrivacyConsent).Result.response;
                }
            }
        }
        catch (WebException webException)
        {
            // Parse the web exception and retrieve the response from the context object.
            response = LoggingExceptionHelper.WebExceptionHelper(GetType().ToString(), webException,
                webServiceUrl);
        }
    }

    /// <summary>
    ///     Changes the privacy consent value for the supplied <paramref name="email"/>.
    /// </summary>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="email">The email address of the user.</param>
    /// <param name="consent">The value to set.</param>
    /// <param name="response">The response from the web service.</param>
    public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
    {
        //Setup
        response = string.Empty;
        ClearLastError();
        PrepareWebServiceCall(webServiceUrl);

        try
        {
            var encryptedEmail = wsUtils.GetEncryptedValue(email, wsUtils.LicenseKeyUniqueID, encryptionEncoding);

            if (IsInIisMode(webServiceUrl))
            {
                // we are running in http mode so create the local IIS web service object
                var qlmAspService = CreateQlmIisService(webServiceUrl);

                //Make the web service call.
                response = InvokeUpdatePrivacyConsent(qlmAspService, encryptedEmail, consent);
            }
            else
            {
                var qlmService = CreateService(webServiceUrl, GetTimeout(), enableSoapExtension);

                //Make the web service call.
                response = qlmService.UpdatePrivacyConsentAsync(QlmWebServiceUtils.soapExtension, encryptedEmail,
                    consent).Result.result;
            }
        }
        catch (WebException webException)
        {
            //Parse the web exception and retrieve the response from the context object.
            response = LoggingExceptionHelper.WebExceptionHelper(GetType().ToString(), webException, webServiceUrl);
        }

        // The parsed license info is discarded; only the success flag of the parse is returned.
        ILicenseInfo licenseInfo = new LicenseInfo();
        var licenseInfoXml = string.Empty;

        //Parse the response into a valid XML document, which can be parsed.
        var successfullyParsedResponse = ParseResponse(response, ref licenseInfo, ref licenseInfoXml);

        // A WebException still yields a response string, so the result depends on the parse rather
        // than on whether the call threw.
        return successfullyParsedResponse;
    }

    /// <summary>
    ///     Delete the user from the database.
    /// </summary>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="email">The email address of the user.</param>
    /// <param name="response">The response from the web service.</param>
    /// <returns>
    ///     <c>true</c> if the response indicates no errors, <c>false</c> if the user
    ///     does not exists or some other error occurs.
    /// </returns>
    public bool DeleteUser(string webServiceUrl, string email, out string response)
    {
        // Passing false deletes only the licenses and keeps the user account.
        return DeleteUserEx(webServiceUrl, email, false, out response);
    }

    /// <summary>
    ///     Delete the user from the database.
    /// </summary>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="email">The email address of the user.</param>
    /// <param name="deleteUserAccount">if set to <c>false</c> [deletes the license(s) only].</param>
    /// <param name="response">The response from the web service.</param>
    /// <returns>
    ///     <c>true</c> if the response indicates no errors, <c>false</c> if the user
    ///     does not exists or some other error occurs.
    /// </returns>
    /// <remarks>
    ///     If <paramref name="deleteUserAccount"/> is <c>false</c> the user account will not be
    ///     deleted.  If a <c>true</c> value is passed, the user account and all
    ///     license(s) will be deleted.
    /// </remarks>
    public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
    {
        //Setup.
        response = string.Empty;
        ClearLastError();
        PrepareWebServiceCall(webServiceUrl);

        try
        {
            // The email is encrypted with the sales key ID here, whereas the update methods use
            // the license key ID; the server must decrypt with the matching key.
            var encryptedEmail = wsUtils.GetEncryptedValue(email, wsUtils.SalesKeyUniqueID, encryptionEncoding);

            if (IsInIisMode(webServiceUrl))
            {
                // we are running in http mode so create the local IIS web service object
                var qlmAspService = CreateQlmIisService(webServiceUrl);

                //Make the web service call
                response = InvokeDeleteUserEx(qlmAspService, encryptedEmail, deleteUserAccount);
            }
            else
            {
                var qlmService = CreateService(webServiceUrl, GetTimeout(), enableSoapExtension);

                //Make the web service call.
                response = qlmService.DeleteUserExAsync(QlmWebServiceUtils.soapExtension, encryptedEmail,
                    deleteUserAccount).Result.result;
            }
        }
        catch (WebException webException)
        {
            //Parse the web exception and retrieve the response from the context object.
            response = LoggingExceptionHelper.WebExceptionHelper(GetType().ToString(), webException, webServiceUrl);
        }

        // Only the parse result matters; the license info and XML are local scratch values.
        ILicenseInfo licenseInfo = new LicenseInfo();
        var licenseInfoXml = string.Empty;

        //Parse the response into a valid XML document, which can be parsed.
        var successfullyParsedResponse = ParseResponse(response, ref licenseInfo, ref licenseInfoXml);

        return successfullyParsedResponse;
    }

    /// <summary>
    ///     Determines if the supplied activation key is valid.
    /// </summary>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="activationKey">The license key to test.</param>
    /// <param name="response">The response from the web service.</param>
    public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
    {
        //Setup.
        response = string.Empty;
        ClearLastError();
        PrepareWebServiceCall(webServiceUrl);

        try
        {
            // Null and empty keys are rejected before encryption or a network call; response stays
            // empty and the error is only logged.
            if (string.IsNullOrEmpty(activationKey))
            {
                // The error is recorded through the error log with a missing-argument code, not
                // returned, because this method has no return value.
                ErrorCode.LogErrorEntry(QlmLicenseLibResources.GetResourceString("LicKeyEmptyMsg"), null,
                    webServiceUrl, EServerErrorCode.License_MissingArgument);
                return;
            }

            var encryptedActivationKey = wsUtils.GetEncryptedValue(activationKey, wsUtils.LicenseKeyUniqueID,
                encryptionEncoding);

            if (IsInIisMode(webServiceUrl))
            {
                // we are running in http mode so create the local IIS web service object
                var qlmAspService = CreateQlmIisService(webServiceUrl);

                //Make the web service call.
                response = InvokeIsLicenseKeyValid(qlmAspService, encryptedActivationKey);
            }
            else
            {
                var qlmService = CreateService(webServiceUrl, GetTimeout(), enableSoapExtension);

                //Make the web service call.
                response = qlmService.IsLicenseKeyValidAsync(QlmWebServiceUtils.soapExtension,
                    encryptedActivationKey).Result.response;
            }
        }
        catch (WebException webException)
        {
            //Parse the web exception and retrieve the response from the context object.
            response = LoggingExceptionHelper.WebExceptionHelper(GetType().ToString(), webException);
        }
    }

    /// <summary>
    ///     Determines if the supplied activation key is revoked.
    /// </summary>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="activationKey">The license key to test.</param>
    /// <returns>
    ///     <c>true</c> if the license key is revoked, otherwise, <c>false</c>.
    /// </returns>
    public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
    {
        // A missing key yields an empty response, which is parsed like any other.
        string response;
        IsLicenseKeyValid(webServiceUrl, activationKey, out response);

        ILicenseInfo licenseInfo = new LicenseInfo();
        var licenseInfoXml = string.Empty;

        // Parse the response into a valid XML document, which can be parsed.
        ParseResponse(response, ref licenseInfo, ref licenseInfoXml);

        // Any server error, not only revocation, makes this return true, so a network failure or
        // an invalid key also reports revoked.
        return licenseInfo.ReturnStatus == ReturnStatus.Error;
    }

    /// <summary>
    ///     Determines if the supplied activation key is activated on the supplied computer.
    /// </summary>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="activationKey">The license key to test.</param>
    /// <param name="computerID">The computer ID.</param>
    /// <param name="errorMsg">The error message, if any.</param>
    public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID,
                                      out string errorMsg)
    {
        ClearLastError();
        PrepareWebServiceCall(webServiceUrl);

        var response = string.Empty;

        try
        {
            // An empty key returns false with a message and makes no network call; errorMsg is
            // assigned on every return path.
            if (string.IsNullOrEmpty(activationKey))
            {
                // The same resource message as IsLicenseKeyValid, but here it is returned to the
                // caller instead of logged.
                errorMsg = QlmLicenseLibResources.GetResourceString("LicKeyEmptyMsg");
                return false;
            }

            var encryptedActivationKey = wsUtils.GetEncryptedValue(activationKey, wsUtils.LicenseKeyUniqueID,
                encryptionEncoding);

            if (IsInIisMode(webServiceUrl))
            {
                // we are running in http mode so create the local IIS web service object
                var qlmAspService = CreateQlmIisService(webServiceUrl);

                //Make the web service call.
                response = InvokeIsLicenseKeyActivated(qlmAspService, encryptedActivationKey, computerID);
            }
            else
            {
                var qlmService = CreateService(webServiceUrl, GetTimeout(), enableSoapExtension);

                //Make the web service call.
                response = qlmService.IsLicenseKeyActivatedAsync(QlmWebServiceUtils.soapExtension,
                    encryptedActivationKey, computerID).Result.response;
            }
        }
        catch (WebException webException)
        {
            //Parse the web exception and retrieve the response from the context object.
            response = LoggingExceptionHelper.WebExceptionHelper(GetType().ToString(), webException, webServiceUrl);
        }

        // False is the default when the response cannot be read as a boolean, so failures read as
        // "not activated".
        return ParseBoolResponse(response, StringTable.GetString(122164), false, out errorMsg);
    }

    /// <summary>
    ///     Gets the number of activations left for the supplied activation key.
    /// </summary>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="activationKey">The license key to test.</param>
    /// <param name="errorMsg">The error message, if any.</param>
    /// <returns>The remaining activations, or -1 if they could not be read.</returns>
    public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
    {
        //Setup.
        var response = string.Empty;
        ClearLastError();
        PrepareWebServiceCall(webServiceUrl);

        try
        {
            // There is no empty-key check here, unlike IsLicenseKeyValid; the key goes straight to
            // encryption.
            var encryptedActivationKey = wsUtils.GetEncryptedValue(activationKey, wsUtils.LicenseKeyUniqueID,
                encryptionEncoding);

            if (IsInIisMode(webServiceUrl))
            {
                // we are running in http mode so create the local IIS web service object
                var qlmAspService = CreateQlmIisService(webServiceUrl);

                //Make the web service call.
                response = InvokeGetRemainingActivations(qlmAspService, encryptedActivationKey);
            }
            else
            {
                var qlmService = CreateService(webServiceUrl, GetTimeout(), enableSoapExtension);

                //Make the web service call.
                response = qlmService.GetRemainingActivationsAsync(QlmWebServiceUtils.soapExtension,
                    encryptedActivationKey).Result.response;
            }
        }
        catch (WebException webException)
        {
            //Parse the web exception and retrieve the response from the context object.
            response = LoggingExceptionHelper.WebExceptionHelper(GetType().ToString(), webException, webServiceUrl);
        }

        // -1 is returned when the response does not parse as an integer, keeping it apart from a
        // real count of zero.
        return ParseIntResponse(response, StringTable.GetString(121925), -1, out errorMsg);
    }

    #region private methods

    /// <summary>
    ///     Checks the supplied activation key against the server.
    /// </summary>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="activationKey">The license key to test.</param>
    /// <param name="errorCode">The error code returned by the server.</param>
    /// <param name="licenseInfoXml">The parsed response.</param>
    /// <returns><c>true</c> if the server returned an error, otherwise, <c>false</c>.</returns>
    private bool CheckLicenseKey(string webServiceUrl, string activationKey, out EServerErrorCode errorCode,
                                 out string licenseInfoXml)
    {
        // Set before the call so the out value is defined even if parsing leaves it unchanged.
        licenseInfoXml = string.Empty;

        string response;
        // Reuses the validity check, so an empty key yields an empty response rather than an
        // exception.
        IsLicenseKeyValid(webServiceUrl, activationKey, out response);

        ILicenseInfo licenseInfo = new LicenseInfo();

        // Parse the response into a valid XML document, which can be parsed.
        ParseResponse(response, ref licenseInfo, ref licenseInfoXml);

        // The server error code is returned alongside the status so callers can tell error kinds
        // apart.
        errorCode = licenseInfo.ErrorCode;
        // True means the server reported an error, which is the reverse of a success flag.
        return licenseInfo.ReturnStatus == ReturnStatus.Error;
    }

    #endregion
}
