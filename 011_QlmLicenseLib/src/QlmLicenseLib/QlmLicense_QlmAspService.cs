/*
 * Calls a remote licensing web service to update or delete users, record privacy consent and check
 * license keys. Each method encrypts its identifying argument with the activation key. It then
 * sends that argument either through a fallback service, when UseEncryptionFallback chooses it for
 * the URL, or through a SOAP QlmService built with the site ID. A null SOAP service gives the
 * encryption-invalid response instead of a call, and a WebException is turned into a response
 * string rather than propagated. The bool-returning methods parse that response text with
 * _internalParseJsonResponse or RetrieveLicense to get their outcome.
 */
using System;
using System.Net;
using System.Security;
using QlmLicenseLib.QlmWebService;
using QlmLicenseLib.QlmAspService;
using QlmLicenseLib.Exceptions;
using QlmLicenseLib.DataClasses;
using System.Text.Json;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Copies the eight organization fields one by one from the generated service type into the
        /// library's own type; oi is read directly, so it must not be null.
        /// </summary>
        public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmAspService.QlmOrganizationInfo oi)
        {
            IQlmOrganizationInfo oii = new IQlmOrganizationInfo();
            oii.OrganizationIdentifier = oi.OrganizationIdentifier;
            oii.OrganizationNameFirst = oi.OrganizationNameFirst;
            oii.OrganizationNameLast = oi.OrganizationNameLast;
            oii.OrganizationEmailFirst = oi.OrganizationEmailFirst;
            oii.OrganizationEmailLast = oi.OrganizationEmailLast;
            oii.OrganizationEmailCc = oi.OrganizationEmailCc;
            oii.OrganizationCompany = oi.OrganizationCompany;
            oii.OrganizationPhone = oi.OrganizationPhone;

            return oii;
        }

        public void UpdateUserEx4(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
        {
            // Gives the out parameter a value before any call that can throw, so each early return
            // below only has to overwrite it.
            response = string.Empty;

            try
            {
                // Encrypted before the path is chosen, so the fallback and SOAP services both
                // receive the same encrypted email.
                string encryptedPreviousEmail = wsUtils.Encrypt(previousEmail, wsUtils.GetActivationKey(), encryptionEncoding);

                // The fallback service returns the response string directly, and the return skips
                // the SOAP path entirely.
                if (UseEncryptionFallback(webServiceUrl))
                {
                    response = CreateFallbackService(webServiceUrl).UpdateUserEx4(encryptedPreviousEmail, CreateAspCustomerInfo(customerInfo));
                    return;
                }

                QlmService qlmService = CreateService(webServiceUrl, GetSiteId(), enableSoapExtension);
                // Conversion runs before the null check, so its result is discarded when the
                // service could not be created.
                QlmCustomerInfo aspCustomerInfo = CreateAspCustomerInfo(customerInfo);
                if (qlmService == null)
                {
                    response = EncryptionInvalidResponse();
                    return;
                }

                // Only the response field of the SOAP result is kept; the shared soapExtension
                // value is passed on every SOAP call in this file.
                response = qlmService.UpdateUserEx4(QlmWebServiceUtils.soapExtension, encryptedPreviousEmail, aspCustomerInfo).response;
            }
            catch (WebException webException)
            {
                // Network failures become a response string built from the URL and exception, so
                // the caller reads them the same way as a server reply.
                response = CreateWebExceptionResult(webServiceUrl, webException, null);
            }
        }

        public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
        {
            response = string.Empty;

            try
            {
                string encryptedEmail = wsUtils.Encrypt(email, wsUtils.GetActivationKey(), encryptionEncoding);

                if (UseEncryptionFallback(webServiceUrl))
                {
                    response = CreateFallbackService(webServiceUrl).UpdatePrivacyConsent(encryptedEmail, consent);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GetSiteId(), enableSoapExtension);
                    if (qlmService == null)
                    {
                        response = EncryptionInvalidResponse();
                        return false;
                    }

                    response = qlmService.UpdatePrivacyConsent(QlmWebServiceUtils.soapExtension, encryptedEmail, consent).result;
                }
            }
            catch (WebException webException)
            {
                response = CreateWebExceptionResult(webServiceUrl, webException, null);
            }

            // Parses whatever text the branches above produced, including text built from a
            // WebException; the parsed info and error message are dropped, and only the parser's
            // bool is returned.
            ILicenseInfo sr = new ILicenseInfo();
            string errorMsg = string.Empty;
            bool blResult = _internalParseJsonResponse(response, ref sr, out errorMsg);
            return blResult;
        }

        public bool DeleteUser(string webServiceUrl, string email, out string response)
        {
            // Same as DeleteUserEx with deleteUserAccount false.
            return DeleteUserEx(webServiceUrl, email, false, out response);
        }

        public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
        {
            response = string.Empty;

            try
            {
                // The key here comes from QlmStatic.GetActivationKey, while the other methods in
                // this file use wsUtils.GetActivationKey.
                string encryptedEmail = wsUtils.Encrypt(email, QlmStatic.GetActivationKey(), encryptionEncoding);

                if (UseEncryptionFallback(webServiceUrl))
                {
                    response = CreateFallbackService(webServiceUrl).DeleteUserEx(encryptedEmail, deleteUserAccount);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GetSiteId(), enableSoapExtension);
                    if (qlmService == null)
                    {
                        response = EncryptionInvalidResponse();
                        return false;
                    }

                    // This SOAP method reports through its result field rather than a response
                    // field.
                    response = qlmService.DeleteUserEx(QlmWebServiceUtils.soapExtension, encryptedEmail, deleteUserAccount).result;
                }
            }
            catch (WebException webException)
            {
                response = CreateWebExceptionResult(webServiceUrl, webException, null);
            }

            ILicenseInfo sr = new ILicenseInfo();
            string errorMsg = string.Empty;
            bool blResult = _internalParseJsonResponse(response, ref sr, out errorMsg);
            return blResult;
        }

        public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;

            try
            {
                QlmService service;

                // A null or empty key never reaches the server; the else branch answers locally.
                if (!string.IsNullOrEmpty(activationKey))
                {
                    string encryptedActivationkey = wsUtils.Encrypt(activationKey, wsUtils.GetActivationKey(), encryptionEncoding);

                    if (UseEncryptionFallback(webServiceUrl))
                    {
                        response = CreateFallbackService(webServiceUrl).IsLicenseKeyValid(encryptedActivationkey);
                        return;
                    }

                    service = CreateService(webServiceUrl, GetSiteId(), enableSoapExtension);

                    if (service == null)
                    {
                        response = EncryptionInvalidResponse();
                        return;
                    }

                    response = service.IsLicenseKeyValid(QlmWebServiceUtils.soapExtension, encryptedActivationkey).response;
                }
                else
                {
                    // Records the missing-argument error against this URL, then returns its
                    // description text as the response.
                    QlmException.SetLastExceptionLogServerCall(webServiceUrl, EServerErrorCode.License_MissingArgument);
                    response = TortabexLayerStatusInfo.EServerErrorCodeDescription(EServerErrorCode.License_MissingArgument);
                    return;
                }
            }
            catch (WebException webException)
            {
                response = CreateWebExceptionResult(webServiceUrl, webException, null);
            }
        }

        public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
        {
            string l_result;

            // The raw response is parsed, and only its ReturnStatus decides the result: true
            // whenever it is Error, while the parser's return value and message are ignored.
            IsLicenseKeyValid(webServiceUrl, activationKey, out l_result);

            ILicenseInfo sr = new ILicenseInfo();
            string errorMsg2 = string.Empty;
            _internalParseJsonResponse(l_result, ref sr, out errorMsg2);

            return sr.ReturnStatus == ReturnStatus.Error;
        }

        /// <summary>
        /// Uses the same call and parse as IsLicenseKeyRevoked, but also hands back the parsed
        /// ErrorCode and the parser's message; it returns true when the parsed status is Error.
        /// </summary>
        private bool TryValidateLicense(string webServiceUrl, string activationKey, out EServerErrorCode errorCode, out string errorMsg)
        {
            string response;

            IsLicenseKeyValid(webServiceUrl, activationKey, out response);

            ILicenseInfo licenseInfo = new ILicenseInfo();
            _internalParseJsonResponse(response, ref licenseInfo, out errorMsg);

            errorCode = licenseInfo.ErrorCode;
            return licenseInfo.ReturnStatus == ReturnStatus.Error;
        }

        public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string errorMsg)
        {
            string response = string.Empty;

            try
            {
                QlmService qlmService;

                // A missing key returns false with the missing-argument description; unlike
                // IsLicenseKeyValid, nothing is recorded through SetLastExceptionLogServerCall.
                if (string.IsNullOrEmpty(activationKey))
                {
                    errorMsg = TortabexLayerStatusInfo.EServerErrorCodeDescription(EServerErrorCode.License_MissingArgument);
                    return false;
                }

                string encryptedActivationkey = wsUtils.Encrypt(activationKey, wsUtils.GetActivationKey(), encryptionEncoding);

                if (UseEncryptionFallback(webServiceUrl))
                {
                    response = CreateFallbackService(webServiceUrl).IsLicenseKeyActivated(encryptedActivationkey, computerID);
                }
                else
                {
                    qlmService = CreateService(webServiceUrl, GetSiteId(), enableSoapExtension);

                    if (qlmService == null)
                    {
                        // The encryption-invalid text goes into errorMsg here, because this method
                        // has no response out parameter.
                        errorMsg = EncryptionInvalidResponse();
                        return false;
                    }

                    var webMethodResponse = qlmService.IsLicenseKeyActivated(QlmWebServiceUtils.soapExtension, encryptedActivationkey, computerID);
                    // Only the response field is kept for the final decision below.
                    response = webMethodResponse.response;
                }
            }
            catch (WebException webException)
            {
                response = CreateWebExceptionResult(webServiceUrl, webException, null);
            }

            // Both service paths and the WebException path end here, so RetrieveLicense makes the
            // final decision and sets errorMsg from the response text.
            return RetrieveLicense(response, default, false, out errorMsg);
        }
    }
}
