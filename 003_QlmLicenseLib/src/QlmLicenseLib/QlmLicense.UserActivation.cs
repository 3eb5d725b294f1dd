/*
 * Activates licenses and requests activation authorization codes through a license web service for
 * the QlmLicense partial class, returning the server's reply text through an out parameter. The
 * ActivateLicenseForUser overloads form a chain in which each one fills in one default and
 * forwards to the next, ending in ActivateLicenseInternal. Every network method clears
 * QlmWebServiceUtils.IsInternalUse and calls SetWebServiceURL first. Each then uses TestUrl to
 * pick either the shared QlmWebService.Instance.webService client or a SOAP client that also takes
 * soapExtension. A System.Net.WebException is turned into a diagnostic result string instead of
 * being rethrown.
 */
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Implementation

        /// <summary>
        /// Forwards with EComputerType.Unknown as the computer type.
        /// </summary>
        public void ActivateLicenseForUser(string webServiceUrl, string activationKey, string email,
            string computerID, string computerName, string qlmVersion, string userData1,
            string affiliateID, out string response)
        {
            ActivateLicenseForUserEx(webServiceUrl, activationKey, email, computerID,
                computerName, qlmVersion, userData1, affiliateID, EComputerType.Unknown, out response);
        }

        /// <summary>
        /// Forwards with privacyConsent set to false.
        /// </summary>
        public void ActivateLicenseForUserEx(string webServiceUrl, string activationKey, string email,
            string computerID, string computerName, string qlmVersion, string userData1,
            string affiliateID, EComputerType computerType, out string response)
        {
            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName,
               qlmVersion, userData1, affiliateID, computerType, false, out response);
        }

        /// <summary>
        /// Forwards with incrementActivationCount set to true, so callers of this overload and the
        /// shorter ones always have the activation count incremented.
        /// </summary>
        public void ActivateLicenseForUserEx2(string webServiceUrl, string activationKey, string email,
            string computerID, string computerName, string qlmVersion, string userData1,
            string affiliateID, EComputerType computerType, bool privacyConsent, out string response)
        {
            ActivateLicenseForUserEx3(webServiceUrl, activationKey, email, computerID, computerName,
                qlmVersion, userData1, affiliateID, computerType, privacyConsent, true, out response);
        }

        /// <summary>
        /// Forwards with an empty enforceProductProperties string.
        /// </summary>
        public void ActivateLicenseForUserEx3(string webServiceUrl, string activationKey, string email,
            string computerID, string computerName, string qlmVersion, string userData1,
            string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, out string response)
        {
            ActivateLicenseForUserEx4(webServiceUrl, activationKey, email, computerID, computerName,
                qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, string.Empty, out response);
        }

        public void ActivateLicenseForUserEx4(string webServiceUrl, string activationKey, string email,
            string computerID, string computerName, string qlmVersion, string userData1,
            string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            ActivateLicenseInternal(webServiceUrl, activationKey, email, computerID, computerName,
                qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount,
                enforceProductProperties, out response);
        }

        /// <summary>
        /// Sends the activation request, then raises OnLicenseActivated if the reply parses as
        /// license info. On the SOAP path it retries with narrower server methods when a call fails
        /// with the error code checked below.
        /// </summary>
        private void ActivateLicenseInternal(string webServiceUrl, string activationKey, string email,
            string computerID, string computerName, string qlmVersion, string userData1,
            string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount,
            string enforceProductProperties, out string response)
        {
            // Assigned first so that every return path, including the early one, leaves the out
            // parameter set.
            response = string.Empty;

            // A key that fails the format check returns a FAILURE_INVALID_ARG result before any
            // shared state is changed or the network is used.
            if (!QlmOrganizationInfo.IsActivationKey(activationKey))
            {
                response = QlmDiagnostics.GetResult(QlmDiagnostics.FAILURE_INVALID_ARG, webServiceUrl);

                return;
            }

            QlmWebServiceUtils.IsInternalUse = false;

            SetWebServiceURL(webServiceUrl);

            try
            {
                // Only the activation key is XML-encoded; the email and the other string arguments
                // are sent as given.
                string encodedActivationKey = QlmUtilities.XmlEncode(activationKey);

                // When TestUrl is false, the shared client on QlmWebService.Instance is configured
                // by SetWebService and called directly. When it is true, a SOAP client is built
                // for this URL.
                if (!QlmWebService.Instance.TestUrl(webServiceUrl))
                {
                    SetWebService(webServiceUrl);

                    // Unlike the SOAP branch below, this branch replaces a null feature list from
                    // GetUnlockedProductFeatures with an empty string.
                    response = QlmWebService.Instance.webService.ActivateLicenseForUserEx5(encodedActivationKey, email,
                        computerID, computerName, DefaultQlmConfiguration.Instance.ConfigAppID, DefaultQlmConfiguration.Instance.ConfigAppExtID,
                        StateSettings.Instance.QlmVersion, qlmVersion, userData1, affiliateID, (int)computerType,
                        privacyConsent, GetUnlockedProductFeatures() ?? string.Empty, incrementActivationCount, enforceProductProperties);
                }
                else
                {
                    var webService = GetWebServiceForSoap(webServiceUrl);

                    try
                    {
                        response = webService.ActivateLicenseForUserEx5(
                            QlmWebServiceUtils.soapExtension, encodedActivationKey, email, computerID, computerName,
                            DefaultQlmConfiguration.Instance.ConfigAppID, DefaultQlmConfiguration.Instance.ConfigAppExtID,
                            StateSettings.Instance.QlmVersion, qlmVersion, userData1, affiliateID, (int)computerType,
                            privacyConsent, GetUnlockedProductFeatures(), incrementActivationCount, enforceProductProperties).response;
                    }
                    catch (AggregateException ex)
                    {
                        // Retry chain: if Ex5 fails with this exact code, Ex4 is tried without
                        // enforceProductProperties. If that fails with the same code,
                        // ActivateLicenseForUser is tried without computer type, privacy consent,
                        // features or the increment flag. An AggregateException with any other
                        // code stops the chain and leaves response empty.
                        if (ExceptionHelper.GetErrorCode(ex) == -2146233088)
                        {
                            try
                            {
                                // GetUnlockedProductFeatures is called again here rather than
                                // reused, so it is evaluated once per attempt.
                                response = webService.ActivateLicenseForUserEx4(
                                    QlmWebServiceUtils.soapExtension, encodedActivationKey, email, computerID, computerName,
                                    DefaultQlmConfiguration.Instance.ConfigAppID, DefaultQlmConfiguration.Instance.ConfigAppExtID,
                                    StateSettings.Instance.QlmVersion, qlmVersion, userData1, affiliateID, (int)computerType,
                                    privacyConsent, GetUnlockedProductFeatures(), incrementActivationCount).response;
                            }
                            catch (AggregateException innerEx)
                            {
                                if (ExceptionHelper.GetErrorCode(innerEx) == -2146233088)
                                {
                                    response = webService.ActivateLicenseForUser(
                                        QlmWebServiceUtils.soapExtension, encodedActivationKey, email, computerID, computerName,
                                        DefaultQlmConfiguration.Instance.ConfigAppID, DefaultQlmConfiguration.Instance.ConfigAppExtID,
                                        StateSettings.Instance.QlmVersion, qlmVersion, userData1, affiliateID).response;
                                }
                            }
                        }
                    }
                }

                // The parsed licenseInfo and message are local and are discarded; the parse only
                // decides whether the activation event is raised.
                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

                string message = string.Empty;

                // Runs even when response is still empty after a swallowed AggregateException.
                // ParseLicenseInfo's result alone decides whether OnLicenseActivated fires.
                if (ParseLicenseInfo(response, ref licenseInfo, ref message))
                {
                    string activationResult = null;

                    // activationResult starts as null and is passed by ref; its value after the
                    // call is not used here.
                    OnLicenseActivated(webServiceUrl, activationKey, computerID, ref activationResult);
                }
            }
            catch (System.Net.WebException ex)
            {
                // Only WebException is converted into a result string; other exception types
                // escape to the caller.
                response = QlmDiagnostics.GetResult(QlmDiagnostics.FAILURE_WEBEXCEPTION_UNHANDLED, ex.Message, webServiceUrl);
            }
        }

        /// <summary>
        /// Activates by a named field and its value instead of an activation key. There is no key
        /// validation, no retry chain and no activation event afterward; the reply is returned as
        /// received.
        /// </summary>
        public void ActivateLicenseByField(string webServiceUrl, string fieldName, string fieldValue,
            string email, string computerID, string computerName, string qlmVersion, string userData1,
            string affiliateID, EComputerType computerType, out string response)
        {
            QlmWebServiceUtils.IsInternalUse = false;

            response = string.Empty;

            try
            {
                // Called inside the try here, so a WebException thrown while setting the URL also
                // becomes a diagnostic result.
                SetWebServiceURL(webServiceUrl);

                // Only the field name is XML-encoded; fieldValue is passed as given.
                string encodedFieldName = QlmUtilities.XmlEncode(fieldName);

                if (!QlmWebService.Instance.TestUrl(webServiceUrl))
                {
                    SetWebService(webServiceUrl);

                    response = QlmWebService.Instance.webService.ActivateLicenseBy(encodedFieldName, fieldValue,
                        email, computerID, computerName, DefaultQlmConfiguration.Instance.ConfigAppID,
                        DefaultQlmConfiguration.Instance.ConfigAppExtID,
                        StateSettings.Instance.QlmVersion, qlmVersion, userData1, affiliateID, (int)computerType);

                    // The early return keeps the SOAP path below from also running.
                    return;
                }

                var webService = GetWebServiceForSoap(webServiceUrl);

                response = webService.ActivateLicenseBy(QlmWebServiceUtils.soapExtension, encodedFieldName, fieldValue,
                    email, computerID, computerName, DefaultQlmConfiguration.Instance.ConfigAppID,
                    DefaultQlmConfiguration.Instance.ConfigAppExtID, StateSettings.Instance.QlmVersion, qlmVersion, userData1, affiliateID, (int)computerType).response;
            }
            catch (System.Net.WebException ex)
            {
                response = QlmDiagnostics.GetResult(QlmDiagnostics.FAILURE_WEBEXCEPTION_UNHANDLED, ex.Message, webServiceUrl);
            }
        }

        /// <summary>
        /// Asks the server to issue an authorization code for the given email and computer. The
        /// reply is returned unparsed, for later use with ActivateLicenseByAuthorizationCode.
        /// </summary>
        public void RequestAuthorizationCodeForActivation(string webServiceUrl, string email,
            string mobile, string computerID, out string response)
        {
            QlmWebServiceUtils.IsInternalUse = false;

            response = string.Empty;

            // Encoded before the try block, so any exception from encoding is not caught below.
            string encodedEmail = QlmUtilities.XmlEncode(email);

            try
            {
                SetWebServiceURL(webServiceUrl);

                if (!QlmWebService.Instance.TestUrl(webServiceUrl))
                {
                    SetWebService(webServiceUrl);

                    // The mobile number is sent only on this path; the SOAP call below takes no
                    // mobile argument.
                    response = QlmWebService.Instance.webService.RequestAuthorizationCodeForActivation(
                        encodedEmail, mobile, computerID, DefaultQlmConfiguration.Instance.ConfigAppID,
                        DefaultQlmConfiguration.Instance.ConfigAppExtID, StateSettings.Instance.QlmVersion);

                    return;
                }

                var webService = GetWebServiceForSoap(webServiceUrl);

                response =
                    webService.RequestAuthorizationCodeForActivation(
                        QlmWebServiceUtils.soapExtension, encodedEmail, computerID,
                        DefaultQlmConfiguration.Instance.ConfigAppID,
                        DefaultQlmConfiguration.Instance.ConfigAppExtID, StateSettings.Instance.QlmVersion).response;
            }
            catch (System.Net.WebException ex)
            {
                response = QlmDiagnostics.GetResult(QlmDiagnostics.FAILURE_WEBEXCEPTION_UNHANDLED, ex.Message, webServiceUrl);
            }
        }

        /// <summary>
        /// Same flow as RequestAuthorizationCodeForActivation, with an identity provider and its
        /// access token added. On this variant both paths send the mobile number.
        /// </summary>
        public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email,
            string mobile, string computerID, EAuthProvider authProvider, string accessToken,
            out string response)
        {
            QlmWebServiceUtils.IsInternalUse = false;

            response = string.Empty;

            string encodedEmail = QlmUtilities.XmlEncode(email);

            try
            {
                SetWebServiceURL(webServiceUrl);

                if (!QlmWebService.Instance.TestUrl(webServiceUrl))
                {
                    SetWebService(webServiceUrl);

                    // authProvider is sent as its integer value, so the enum's numeric values must
                    // match what the server expects.
                    response = QlmWebService.Instance.webService.RequestAuthorizationCodeForActivationEx(encodedEmail, mobile,
                        computerID, DefaultQlmConfiguration.Instance.ConfigAppID,
                        DefaultQlmConfiguration.Instance.ConfigAppExtID, StateSettings.Instance.QlmVersion, (int)authProvider, accessToken);

                    return;
                }

                QlmWebService.QlmService webService = GetWebServiceForSoap(webServiceUrl);

                response = webService.RequestAuthorizationCodeForActivationEx(QlmWebServiceUtils.soapExtension,
                        encodedEmail, mobile, computerID, DefaultQlmConfiguration.Instance.ConfigAppID,
                        DefaultQlmConfiguration.Instance.ConfigAppExtID, StateSettings.Instance.QlmVersion, (int)authProvider, accessToken).response;
            }
            catch (System.Net.WebException ex)
            {
               response = QlmDiagnostics.GetResult(QlmDiagnostics.FAILURE_WEBEXCEPTION_UNHANDLED, ex.Message, webServiceUrl);
            }
        }

        /// <summary>
        /// Forwards with an empty email.
        /// </summary>
        public void ActivateLicenseByAuthorizationCode(string webServiceUrl, string authorizationCode,
            string computerID, string computerName, string qlmVersion, string userData1,
            string affiliateID, out string response)
        {
            ActivateLicenseByAuthorizationCodeEx(webServiceUrl, authorizationCode,
                computerID, computerName, qlmVersion, userData1, affiliateID, string.Empty, out response);
        }

        public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl, string authorizationCode,
            string computerID, string computerName, string qlmVersion, string userData1,
            string affiliateID, string email, out string response)
        {
            // Assigned before forwarding even though Ex2 must also assign the out parameter.
            response = string.Empty;

            // Passes true for Ex2's final boolean parameter, so callers of this overload always
            // get that setting.
            ActivateLicenseByAuthorizationCodeEx2(webServiceUrl, authorizationCode, computerID, computerName,
                qlmVersion, userData1, affiliateID, email, true, out response);
        }

        #endregion
    }
}
