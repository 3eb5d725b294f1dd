/*
 * Public license-activation and authorization-code calls, each of which first sets its out
 * response to empty and either hands off to a static helper or runs the request itself. The calls
 * that run it themselves share one order: initialize through HolderNode148 and HolderNode149,
 * encrypt one input with the key from this.wsUtils and this.encryptionEncoding, then send either
 * through a client picked when HolderNode150.UseRestService returns true or through a QlmService
 * proxy built with this.enableSoapExtension. A WebException anywhere in that sequence replaces
 * response with a translated message that includes the exception and the URL.
 */
using QlmLicenseLib.QlmWebService;
using System;
using System.Net;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Resolves the computer type from this instance through ComputerTypeResolver rather than
        /// taking it from the caller, then delegates to LicenseActivationHelper with false as its
        /// flag.
        /// </summary>
        public void ActivateLicenseForUser(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            // An out parameter must be definitely assigned before it can be passed by ref, so this
            // line is required; it also gives the helper an empty starting value.
            response = string.Empty;
            EComputerType computerType = ComputerTypeResolver.Resolve(this);
            LicenseActivationHelper.Activate(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, ref response);
        }

        /// <summary>
        /// Same as ActivateLicenseForUser, except that the caller supplies the computer type.
        /// </summary>
        public void ActivateLicenseForUserEx(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            response = string.Empty;
            LicenseActivationHelper.Activate(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, ref response);
        }

        public void ActivateLicenseForUserEx2(
          string webServiceUrl,
          string activationKey,
          string email,
          string computerID,
          string computerName,
          string qlmVersion,
          string userData1,
          string affiliateID,
          EComputerType computerType,
          bool privacyConsent,
          out string response)
        {
            response = string.Empty;
            // Routes through ConsentActivationHelper, passing the caller's privacyConsent followed
            // by a fixed true.
            ConsentActivationHelper.Activate(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, true, ref response);
        }

        public void ActivateLicenseForUserEx3(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            // Identical to ActivateLicenseForUserEx4 with enforceProductProperties set to an empty
            // string.
            ActivationCountHelper.Activate(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, string.Empty, ref response);
        }

        public void ActivateLicenseForUserEx4(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            response = string.Empty;
            ActivationCountHelper.Activate(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, enforceProductProperties, ref response);
        }

        /// <summary>
        /// Activates with up to three SOAP request shapes, each with fewer fields than the one
        /// before, or with one REST-style request. The result is parsed, and an activation file is
        /// written only when parsing succeeds.
        /// </summary>
        private void ActivateLicenseCore(
          string webServiceUrl,
          string activationKey,
          string email,
          string computerID,
          string computerName,
          string qlmVersion,
          string userData1,
          string affiliateID,
          EComputerType computerType,
          bool privacyConsent,
          bool incrementActivationCount,
          string enforceProductProperties,
          out string response)
        {
            // Compared with the code that ExceptionCodeReader extracts from an AggregateException;
            // a match is what moves the SOAP branch on to the next, smaller request.
            const int genericExceptionCode = -2146233088;
            // Passed by ref to ActivationFileWriter; its value is not read afterwards in this
            // method.
            string licenseFile = null;

            response = string.Empty;
            // An empty key stops the call before initialization and before any network traffic;
            // the translated message is built with a null exception.
            if (StringChecks.IsEmpty(activationKey))
            {
                response = HolderNode182.GetTranslatedResponse(this, ComputerNameProvider.GetMessage(), null, webServiceUrl);
                return;
            }

            // Both initializers run before encryption, and outside the try, so a WebException they
            // raise reaches the caller instead of becoming a translated response.
            HolderNode148.Initialize(this);
            HolderNode149.Initialize(this, webServiceUrl);
            try
            {
                // Only the activation key is encrypted; email, computer ID and the other fields go
                // out as given.
                string encryptedKey = PayloadEncryptor.Encrypt(this.wsUtils, activationKey, EncryptionKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
                if (HolderNode150.UseRestService(this, webServiceUrl))
                {
                    string encodingName = HolderNode151.GetEncodingName(this, webServiceUrl);
                    int sequenceDigit1 = ActivationCountSource.Get(this);
                    int sequenceDigit2 = ClientVersionProvider.Get(this);
                    int sequenceDigit3 = ClientPlatformProvider.Get(this);
                    string computerKey = ComputerKeySource.Get(this);
                    // The REST call always receives a non-null computer key; the SOAP requests
                    // below pass ComputerKeySource.Get unchanged.
                    if (computerKey == null)
                        computerKey = string.Empty;
                    response = LocalActivationHelper.ActivateLicenseForUser(this, encodingName, encryptedKey, email, computerID, computerName, sequenceDigit1, sequenceDigit2, sequenceDigit3, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, computerKey, incrementActivationCount, enforceProductProperties);
                }
                else
                {
                    // One service object is built from the URL and the HolderNode153 configuration
                    // and reused by every fallback attempt below.
                    QlmService serviceSoap = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetConfiguration(this), this.enableSoapExtension);
                    try
                    {
                        // The first attempt carries every field, including
                        // incrementActivationCount and enforceProductProperties; the three
                        // counters are read again for each attempt.
                        response = SoapActivationClient.Send(SoapRequestFactory3.Create(serviceSoap, QlmWebServiceUtils.soapExtension, encryptedKey, email, computerID, computerName, ActivationCountSource.Get(this), ClientVersionProvider.Get(this), ClientPlatformProvider.Get(this), qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ComputerKeySource.Get(this), incrementActivationCount, enforceProductProperties)).response;
                    }
                    catch (AggregateException ex)
                    {
                        // Trace: if the first send throws an AggregateException whose code equals
                        // genericExceptionCode, the second request runs; any other code ends the
                        // catch, and response keeps its empty value for parsing.
                        if (ExceptionCodeReader.GetCode(ex) == genericExceptionCode)
                        {
                            try
                            {
                                // The second request omits enforceProductProperties but keeps
                                // computer type, consent, computer key and the increment flag.
                                response = SoapActivationClient2.Send(SoapRequestFactory2.Create(serviceSoap, QlmWebServiceUtils.soapExtension, encryptedKey, email, computerID, computerName, ActivationCountSource.Get(this), ClientVersionProvider.Get(this), ClientPlatformProvider.Get(this), qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ComputerKeySource.Get(this), incrementActivationCount)).response;
                            }
                            catch (AggregateException innerEx)
                            {
                                if (ExceptionCodeReader.GetCode(innerEx) == genericExceptionCode)
                                {
                                    // The last request also drops computerType, privacyConsent,
                                    // computer key and incrementActivationCount. An
                                    // AggregateException from it, or one with a non-matching code
                                    // from the second attempt, is not caught here, because the
                                    // outer catch only handles WebException.
                                    response = SoapActivationClient1.Send(SoapAuthorizationRequestFactory.Create(serviceSoap, QlmWebServiceUtils.soapExtension, encryptedKey, email, computerID, computerName, ActivationCountSource.Get(this), ClientVersionProvider.Get(this), ClientPlatformProvider.Get(this), qlmVersion, userData1, affiliateID)).response;
                                }
                            }
                        }
                    }
                }

                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                string errorMessage = string.Empty;
                // Responses from both branches are parsed the same way; licenseInfo and
                // errorMessage are filled here but not used further in this method.
                if (HolderNode180.ParseResponse(this, response, ref licenseInfo, ref errorMessage))
                {
                    ActivationFileWriter.Write(this, webServiceUrl, activationKey, computerID, ref licenseFile);
                }
            }
            catch (WebException ex)
            {
                // Any WebException inside the try, including one from parsing or file writing,
                // overwrites whatever response the service had already returned.
                response = HolderNode182.GetTranslatedResponse(this, HolderNode181.GetMessage(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Activates by matching a named field to a value. Unlike ActivateLicenseCore, it makes a
        /// single attempt per branch and does no response parsing or file writing.
        /// </summary>
        public void ActivateLicenseByField(string webServiceUrl, string fieldName, string fieldValue, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            response = string.Empty;
            HolderNode148.Initialize(this);
            HolderNode149.Initialize(this, webServiceUrl);
            try
            {
                // Only the field name is encrypted; fieldValue is sent as given.
                string encryptedField = PayloadEncryptor.Encrypt(this.wsUtils, fieldName, EncryptionKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
                if (HolderNode150.UseRestService(this, webServiceUrl))
                {
                    response = RestFieldActivationClient.ActivateLicenseByField(this, HolderNode151.GetEncodingName(this, webServiceUrl), encryptedField, fieldValue, email, computerID, computerName, ActivationCountSource.Get(this), ClientVersionProvider.Get(this), ClientPlatformProvider.Get(this), qlmVersion, userData1, affiliateID, (int)computerType);
                }
                else
                {
                    QlmService serviceSoap = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetConfiguration(this), this.enableSoapExtension);
                    // There is no fallback here: an AggregateException from this send is not
                    // caught, since only WebException is handled below.
                    response = SoapFieldActivationClient.Send(SoapAuthorizationClient.Create(serviceSoap, QlmWebServiceUtils.soapExtension, encryptedField, fieldValue, email, computerID, computerName, ActivationCountSource.Get(this), ClientVersionProvider.Get(this), ClientPlatformProvider.Get(this), qlmVersion, userData1, affiliateID, (int)computerType)).response;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.GetTranslatedResponse(this, HolderNode181.GetMessage(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Requests an authorization code for the given email, which is encrypted before sending.
        /// </summary>
        public void RequestAuthorizationCodeForActivation(string webServiceUrl, string email, string mobile, string computerID, out string response)
        {
            response = string.Empty;
            HolderNode148.Initialize(this);
            HolderNode149.Initialize(this, webServiceUrl);
            try
            {
                string encryptedEmail = PayloadEncryptor.Encrypt(this.wsUtils, email, EncryptionKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
                if (HolderNode150.UseRestService(this, webServiceUrl))
                {
                    // The client selected when UseRestService is true receives the mobile number.
                    response = SoapMobileAuthorizationClient.RequestAuthorizationCode(this, HolderNode151.GetEncodingName(this, webServiceUrl), encryptedEmail, mobile, computerID, ActivationCountSource.Get(this), ClientVersionProvider.Get(this), ClientPlatformProvider.Get(this));
                }
                else
                {
                    QlmService serviceSoap = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetConfiguration(this), this.enableSoapExtension);
                    // The QlmService request is built without the mobile number, so on this branch
                    // that parameter has no effect.
                    response = SoapAuthorizationCodeClient.Send(SoapAuthorizationCodeRequestFactory.Create(serviceSoap, QlmWebServiceUtils.soapExtension, encryptedEmail, computerID, ActivationCountSource.Get(this), ClientVersionProvider.Get(this), ClientPlatformProvider.Get(this))).response;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.GetTranslatedResponse(this, HolderNode181.GetMessage(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Extends RequestAuthorizationCodeForActivation with an auth provider, sent as its int
        /// value, and an access token; both branches include mobile, provider and token.
        /// </summary>
        public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email, string mobile, string computerID, EAuthProvider authProvider, string accessToken, out string response)
        {
            response = string.Empty;
            HolderNode148.Initialize(this);
            HolderNode149.Initialize(this, webServiceUrl);
            try
            {
                string encryptedEmail = PayloadEncryptor.Encrypt(this.wsUtils, email, EncryptionKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
                if (HolderNode150.UseRestService(this, webServiceUrl))
                {
                    response = RestAuthorizationCodeClient.RequestAuthorizationCode(this, HolderNode151.GetEncodingName(this, webServiceUrl), encryptedEmail, mobile, computerID, ActivationCountSource.Get(this), ClientVersionProvider.Get(this), ClientPlatformProvider.Get(this), (int)authProvider, accessToken);
                }
                else
                {
                    QlmService serviceSoap = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetConfiguration(this), this.enableSoapExtension);
                    response = SoapAuthorizationCodeExClient.Send(SoapAuthorizationCodeExRequestFactory.Create(serviceSoap, QlmWebServiceUtils.soapExtension, encryptedEmail, mobile, computerID, ActivationCountSource.Get(this), ClientVersionProvider.Get(this), ClientPlatformProvider.Get(this), (int)authProvider, accessToken)).response;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.GetTranslatedResponse(this, HolderNode181.GetMessage(), ex, webServiceUrl);
            }
        }

        public void ActivateLicenseByAuthorizationCode(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            response = string.Empty;
            // The empty string is passed in the email position of the helper.
            AuthorizationCodeActivationHelper.Activate(this, webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, string.Empty, ref response);
        }

        public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, out string response)
        {
            response = string.Empty;
            // Passes the caller's email and a fixed true to AuthorizationCodeConsentHelper.
            AuthorizationCodeConsentHelper.Activate(this, webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, email, true, ref response);
        }
    }
}
