/*
 * Implements the authorization-code, basic-authentication, user-authentication and license-release
 * calls of QlmLicense against a license web service. Each full entry point clears per-call state
 * with ResetCallState, validates the URL, encrypts the secret argument with wsUtils, then sends
 * the request either through a SOAP client from GetSoapClient or through ModernClient, as chosen
 * by IsModernWebServiceUrl. Both branches run inside CallService, and a System.Net.WebException is
 * turned into the response string by HandleWebException instead of being thrown. Overloads with
 * fewer parameters forward to the fullest variant with fixed defaults. After a release, a response
 * that ParseResults accepts also leads to removing any stored authorization code.
 */
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region API

        public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email, string mobile,
            string computerID, EAuthProvider authProvider, string accessToken, out string response)
        {
            // The out parameter starts empty; only System.Net.WebException is caught below, so any
            // other exception from encryption or the service call propagates to the caller.
            response = string.Empty;
            ResetCallState();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // Only the email is encrypted, with the shared hashing password and
                // encryptionEncoding; mobile, computerID and accessToken are sent as given.
                string encrypted = wsUtils.Encrypt(email, wsUtils.GetPasswordForHashing(), encryptionEncoding);

                // The SOAP branch also sends the soapExtension value and EDateMethod.Current,
                // while the modern branch sends the sanitized URL and authProvider as its integer
                // value.
                if (!IsModernWebServiceUrl(webServiceUrl))
                {
                    QlmService soap = GetSoapClient(webServiceUrl);
                    var result = CallService(() => soap.RequestAuthorizationCodeForActivationEx(
                        QlmWebServiceUtils.soapExtension, 
                        encrypted, mobile, computerID, GetUtcOffset(), GetLocalTimeUtcOffset(), EDateMethod.Current, authProvider, accessToken));
                    // This SOAP reply carries its text in a response member, whereas the
                    // activation and authentication replies below read a result member.
                    response = result.response;
                }
                else
                {
                    response = CallService(() => ModernClient.RequestAuthorizationCodeForActivation(
                        SanitizeServiceUrl(webServiceUrl), 
                        encrypted, mobile, computerID, GetUtcOffset(), GetLocalTimeUtcOffset(), (int)authProvider, accessToken));
                }
            }
            catch (System.Net.WebException e)
            {
                response = HandleWebException(QlmLicenseMethodBase.GetCurrentMethod(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Forwards with an empty email; the Ex overload then passes incrementActivationCount as
        /// true, so this entry point always asks the service to increment the activation count.
        /// </summary>
        public void ActivateLicenseByAuthorizationCode(string webServiceUrl, string authorizationCode, string computerID,
            string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            this.ActivateLicenseByAuthorizationCodeEx(webServiceUrl, authorizationCode,
                    computerID, computerName, qlmVersion, userData1, affiliateID, string.Empty, out response);
        }

        public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl, string authorizationCode, string computerID,
           string computerName, string qlmVersion, string userData1, string affiliateID, string email, out string response)
        {
            this.ActivateLicenseByAuthorizationCodeEx2(webServiceUrl, authorizationCode,
                    computerID, computerName, qlmVersion, userData1, affiliateID, email, true, out response);
        }

        /// <summary>
        /// Full variant of the authorization-code activation that the two shorter overloads above
        /// end in.
        /// </summary>
        public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl, string authorizationCode, string computerID,
            string computerName, string qlmVersion, string userData1, string affiliateID, string email, bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            ResetCallState();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                EComputerType type = GetComputerType();

                // The authorization code is encrypted the same way as the email in the request
                // method above, and GetComputerType is read before either branch is chosen.
                string encryptedLicenseKey = wsUtils.Encrypt(authorizationCode, wsUtils.GetPasswordForHashing(), encryptionEncoding);
                // When privacy consent is disabled for this URL the consent record is null; only
                // the modern branch forwards it, since the SOAP call takes no consent parameter.
                string consentRecordId = !IsPrivacyConsentDisabled(webServiceUrl) ? PrivacyConsent : null;

                if (!IsModernWebServiceUrl(webServiceUrl))
                {
                    QlmService soap = GetSoapClient(webServiceUrl);
                    // The SOAP call sends the computer type, culture name and country along with
                    // the time offsets.
                    var result = CallService(() => soap.ActivateLicenseByAuthorizationCodeWithEmailAddressEx2(
                        QlmWebServiceUtils.soapExtension, 
                        encryptedLicenseKey, computerID, computerName, GetUtcOffset(), GetLocalTimeUtcOffset(), qlmVersion, userData1, affiliateID, type, email, GetCultureName(), GetCountry(), incrementActivationCount));
                    response = result.result;
                }
                else
                {
                    // The modern call passes 0 where the SOAP call passes the computer type, and
                    // sends no country.
                    response = CallService(() => ModernClient.ActivateLicenseByAuthorizationCode(
                        SanitizeServiceUrl(webServiceUrl), 
                        encryptedLicenseKey, computerID, computerName, GetUtcOffset(), GetLocalTimeUtcOffset(), qlmVersion, 
                        userData1, affiliateID, 0, email, GetCultureName(), incrementActivationCount, consentRecordId));
                }
            }
            catch (System.Net.WebException e)
            {
                response = HandleWebException(QlmLicenseMethodBase.GetCurrentMethod(), e, webServiceUrl);
            }
        }

        public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password, string computerID,
             string computerName, string qlmVersion, string userData1, string affiliateID, bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            ResetCallState();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                EComputerType type = GetComputerType();
                // Only the password is encrypted; the username travels in plain form on both
                // branches.
                string encryptedPassword = wsUtils.Encrypt(password, wsUtils.GetPasswordForHashing(), encryptionEncoding);
                string consentRecordId = !IsPrivacyConsentDisabled(webServiceUrl) ? PrivacyConsent : null;

                if (!IsModernWebServiceUrl(webServiceUrl))
                {
                    QlmService soap = GetSoapClient(webServiceUrl);
                    // Unlike the authorization-code activation, this SOAP call sends the country
                    // but no culture name.
                    var result = CallService(() => soap.ActivateLicenseByBasicAuthenticationEx2(
                        QlmWebServiceUtils.soapExtension,
                        username, encryptedPassword, computerID, computerName, GetUtcOffset(), GetLocalTimeUtcOffset(), qlmVersion, userData1, affiliateID, type, GetCountry(), incrementActivationCount));
                    response = result.result;
                }
                else
                {
                    // As in the authorization-code activation, the modern call passes 0 in place
                    // of the computer type and adds the consent record id.
                    response = CallService(() => ModernClient.ActivateLicenseByBasicAuthentication(
                        SanitizeServiceUrl(webServiceUrl),
                        username, encryptedPassword, computerID, computerName, GetUtcOffset(), GetLocalTimeUtcOffset(), qlmVersion, 
                        userData1, affiliateID, 0, incrementActivationCount, consentRecordId));
                }
            }
            catch (System.Net.WebException e)
            {
                response = HandleWebException(QlmLicenseMethodBase.GetCurrentMethod(), e, webServiceUrl);
            }
        }
        

        public void AuthenticateUser(string webServiceUrl, string username, string password, out string response)
        {
            response = string.Empty;
            ResetCallState();
            // Validation here uses ValidateAuthenticationUrl rather than ValidateWebServiceUrl,
            // and the request carries only the username and encrypted password, with no computer
            // or time data.
            ValidateAuthenticationUrl(webServiceUrl);

            try
            {
                string encryptedPassword = wsUtils.Encrypt(password, wsUtils.GetPasswordForHashing(), encryptionEncoding);

                if (!IsModernWebServiceUrl(webServiceUrl))
                {
                    QlmService soap = GetSoapClient(webServiceUrl);
                    var result = CallService(() => soap.AuthenticateUser(
                        QlmWebServiceUtils.soapExtension, 
                        username, encryptedPassword));
                    response = result.result;
                }
                else
                {
                    response = CallService(() => ModernClient.AuthenticateUser(
                        SanitizeServiceUrl(webServiceUrl),
                        username, encryptedPassword));
                }
            }
            catch (System.Net.WebException e)
            {
                response = HandleWebException(QlmLicenseMethodBase.GetCurrentMethod(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// The overload chain adds one default at a time: empty computerKey, logRelease true,
        /// useActivationCount false, then adminMode false.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            this.ReleaseLicense(webServiceUrl, activationKey, computerID, string.Empty, out response);
        }

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, out string response)
        {
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, out response);
        }

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID,
            string computerKey, bool logRelease, out string response)
        {
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, false, out response);
        }

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID,
            string computerKey, bool logRelease, bool useActivationCount, out string response)
        {
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, useActivationCount, false, out response);
        }
        
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID,
            string computerKey, bool logRelease, bool useActivationCount, bool adminMode, out string response)
        {
            response = string.Empty;
            ResetCallState();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // Key selection: adminMode always uses the admin hashing password, even when
                // overrideEncryptionKey is set; otherwise a non-empty overrideEncryptionKey
                // replaces the default hashing password. For example, adminMode false with an
                // empty override keeps GetPasswordForHashing.
                string encryptionKey = wsUtils.GetPasswordForHashing();

                if (adminMode)
                {
                    encryptionKey = wsUtils.GetAdminPasswordForHashing();
                }
                else
                {
                    if (!string.IsNullOrEmpty(overrideEncryptionKey))
                    {
                        encryptionKey = overrideEncryptionKey;
                    }
                }

                // The chosen key encrypts the activation key, so the service must decrypt it with
                // the matching password for the mode used.
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, encryptionKey, encryptionEncoding);

                if (!IsModernWebServiceUrl(webServiceUrl))
                {
                    QlmService soap = GetSoapClient(webServiceUrl);
                    // ReleaseLicense2 is tried first; an AggregateException from it is inspected
                    // here instead of reaching the WebException handler below.
                    try
                    {
                        response = CallService(() => soap.ReleaseLicense2(
                            QlmWebServiceUtils.soapExtension, 
                            string.Empty, encryptedActivationKey, computerID, computerKey, GetUtcOffset(), GetLocalTimeUtcOffset(), logRelease, useActivationCount, adminMode)).result;
                    }
                    catch (AggregateException ex)
                    {
                        // The exception's HRESULT is compared with one fixed value; only on a
                        // match is the shorter ReleaseLicense call made, which sends neither
                        // useActivationCount nor adminMode. Any other HRESULT is absorbed here and
                        // leaves response empty.
                        int result = System.Runtime.InteropServices.Marshal.GetHRForException(ex);
                        bool noContent = result == -2146233088;
                        if (noContent)
                        {
                            response = CallService(() => soap.ReleaseLicense(
                                QlmWebServiceUtils.soapExtension, 
                                string.Empty, encryptedActivationKey, computerID, computerKey, GetUtcOffset(), GetLocalTimeUtcOffset(), logRelease)).result;
                        }
                    }
                }
                else
                {
                    // The modern client takes all three flags in a single call, so it has no
                    // second attempt.
                    response = CallService(() => ModernClient.ReleaseLicense(
                        SanitizeServiceUrl(webServiceUrl),
                        string.Empty, encryptedActivationKey, 
                        computerID, computerKey, logRelease, useActivationCount, adminMode));
                }
            }
            catch (System.Net.WebException e)
            {
                response = HandleWebException(QlmLicenseMethodBase.GetCurrentMethod(), e, webServiceUrl);
            }

            // This runs after every path, including one where HandleWebException produced the
            // response; ParseResults decides from the response text whether the release succeeded,
            // filling a local LicenseInfo and message that are not used afterwards.
            ILicenseInfo licenseInfo = new LicenseInfo();
            string message = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref message))
            {
                // A stored authorization code is removed only when the parse succeeds, so a
                // release the service rejects leaves it in place.
                bool hasAuthorizationCode = HasAuthorizationCode();
                if (hasAuthorizationCode)
                {
                    string errorMessage = null;
                    RemoveAuthorizationCode(ref errorMessage);
                }
            }
        }

        #endregion
    }
}
