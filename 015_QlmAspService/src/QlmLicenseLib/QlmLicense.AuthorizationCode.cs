/*
 * Sends license activation, authorization-code, user authentication, release and deletion requests
 * to a license web service, and hands the service's reply back through an out string. Most methods
 * follow one sequence: call SessionHelper.EnsureLicenseLoaded and reset the connection for the
 * URL, encrypt one sensitive argument with LicenseKeyEncryptor.EncryptXml, then ask
 * ServiceConfigChecker.UsesDirectPost whether to post to the endpoint from
 * ServiceUrlBuilder.ResolveEndpoint or to call a SOAP client built by ServiceClientFactory. Values
 * read from InstanceHolder226, 227 and 228 go with most requests. A WebException becomes response
 * text through ErrorResponseBuilder.HandleWebException instead of reaching the caller. Several
 * methods then pass that text to LicenseValidator2.TryParseResponse to decide whether the call
 * succeeded.
 */
using System;
using System.Net;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense
    {
        /// <summary>
        /// Sends an activation request for activationKey and returns the reply in response. When
        /// the reply parses as a success, it calls InstanceHolder318 with the URL, key, computer ID
        /// and storedLicense by reference. The SOAP path can try up to three request forms, each
        /// shorter than the one before.
        /// </summary>
        private void SendActivationRequest(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool allowMultipleActivations, bool updateLicense, string userData2, out string response)
        {
            // Starting from an empty string means every exit leaves response non-null, including a
            // retry error that is caught and dropped below.
            response = string.Empty;
            // A null or empty key is rejected before any setup or network work. HandleWebException
            // builds the error text from a null exception and the context from
            // SingletonHolder1873, and no request is sent.
            if (StringHelper.IsNullOrEmpty(activationKey))
            {
                response = ErrorResponseBuilder.HandleWebException(this, SingletonHolder1873.GetErrorContext(), null, webServiceUrl);
                return;
            }
            // These two calls sit before the try block, so a WebException thrown by either one
            // reaches the caller instead of being turned into response text.
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);
            // storedLicense is filled only through the ref call after a successful parse and is
            // not read again in this method.
            string storedLicense = default(string);
            try
            {
                // Only the activation key is encrypted. computerKey, computerID, computerName and
                // the other arguments are sent as given.
                string lsValueName = LicenseKeyEncryptor.EncryptXml(this.wsUtils, activationKey, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
                // Direct-post path: the three flag values and the license data are read from this
                // instance just before the post.
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    string endpoint = ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl);
                    int flag1 = InstanceHolder226.GetValue(this);
                    int flag2 = InstanceHolder227.GetValue(this);
                    int flag3 = InstanceHolder228.GetValue(this);
                    string licenseData = InstanceHolder312.GetValue(this);
                    // A null license value becomes an empty string before it is posted. The SOAP
                    // branch passes the value exactly as InstanceHolder312 returns it.
                    if (licenseData == null)
                    {
                        licenseData = string.Empty;
                    }
                    // computerType is sent as its integer value. Both booleans and userData2
                    // follow the license data.
                    response = InstanceHolder334.Invoke(this, endpoint, lsValueName, computerKey, computerID, computerName, flag1, flag2, flag3, qlmVersion, userData1, affiliateID, (int)computerType, allowMultipleActivations, licenseData, updateLicense, userData2);
                }
                else
                {
                    // One client is built with the credentials from ProxyFactoryHelper and the
                    // enableSoapExtension setting, and both fallback attempts below reuse it.
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
                    try
                    {
                        // First attempt, with the full argument set. InstanceHolder336 takes the
                        // reply object produced by InstanceHolder335, and its response field
                        // becomes the output.
                        response = InstanceHolder336.Invoke(InstanceHolder335.Invoke(qlmService, QlmWebServiceUtils.soapExtension, lsValueName, computerKey, computerID, computerName, InstanceHolder226.GetValue(this), InstanceHolder227.GetValue(this), InstanceHolder228.GetValue(this), qlmVersion, userData1, affiliateID, (int)computerType, allowMultipleActivations, InstanceHolder312.GetValue(this), updateLicense, userData2)).response;
                    }
                    catch (AggregateException ex)
                    {
                        // A retry happens only when the AggregateException carries exactly this
                        // error code. Any other code is caught and dropped, so response stays
                        // empty and the parse step below sees an empty string.
                        if (ExceptionHelper.GetErrorCode(ex) == -2146233088)
                        {
                            try
                            {
                                // Second attempt: the same call without userData2.
                                response = InstanceHolder338.Invoke(InstanceHolder337.Invoke(qlmService, QlmWebServiceUtils.soapExtension, lsValueName, computerKey, computerID, computerName, InstanceHolder226.GetValue(this), InstanceHolder227.GetValue(this), InstanceHolder228.GetValue(this), qlmVersion, userData1, affiliateID, (int)computerType, allowMultipleActivations, InstanceHolder312.GetValue(this), updateLicense)).response;
                            }
                            catch (AggregateException ex2)
                            {
                                // The same error code check decides whether the third, shortest
                                // form is tried. Otherwise response stays empty.
                                if (ExceptionHelper.GetErrorCode(ex2) == -2146233088)
                                {
                                    // Third attempt: the arguments stop after affiliateID, so
                                    // computerType, allowMultipleActivations, the license data,
                                    // updateLicense and userData2 are all dropped. A service that
                                    // rejects the first two forms with that code is still reached
                                    // with this one.
                                    response = InstanceHolder340.Invoke(InstanceHolder339.Invoke(qlmService, QlmWebServiceUtils.soapExtension, lsValueName, computerKey, computerID, computerName, InstanceHolder226.GetValue(this), InstanceHolder227.GetValue(this), InstanceHolder228.GetValue(this), qlmVersion, userData1, affiliateID)).response;
                                }
                            }
                        }
                    }
                }
                // Reached from both paths and after a dropped retry error. The parsed ILicenseInfo
                // and errorMessage are used only to decide whether the follow-up call runs.
                ILicenseInfo iLicenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                string errorMessage = string.Empty;
                if (LicenseValidator2.TryParseResponse(this, response, ref iLicenseInfo, ref errorMessage))
                {
                    // Runs only when TryParseResponse returns true.
                    InstanceHolder318.Invoke(this, webServiceUrl, activationKey, computerID, ref storedLicense);
                }
            }
            catch (WebException ex)
            {
                // The parse step sits inside the try, so after a WebException it is skipped and
                // InstanceHolder318 is not called. response holds the built error text instead.
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }
        /// <summary>
        /// Activates by a named field and its value instead of an activation key. No parsing or
        /// follow-up call happens here, so the caller must read response to tell success from error
        /// text.
        /// </summary>
        public void ActivateLicenseByField(string webServiceUrl, string fieldName, string fieldValue, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            response = string.Empty;
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);
            try
            {
                // The field name is the encrypted argument. fieldValue and email are sent in plain
                // form.
                string lsValueName = LicenseKeyEncryptor.EncryptXml(this.wsUtils, fieldName, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    // The direct post and the SOAP call below send the same arguments in the same
                    // order, with computerType as an integer.
                    response = InstanceHolder341.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), lsValueName, fieldValue, email, computerID, computerName, InstanceHolder226.GetValue(this), InstanceHolder227.GetValue(this), InstanceHolder228.GetValue(this), qlmVersion, userData1, affiliateID, (int)computerType);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
                    response = InstanceHolder343.Invoke(InstanceHolder342.Invoke(qlmService, QlmWebServiceUtils.soapExtension, lsValueName, fieldValue, email, computerID, computerName, InstanceHolder226.GetValue(this), InstanceHolder227.GetValue(this), InstanceHolder228.GetValue(this), qlmVersion, userData1, affiliateID, (int)computerType)).response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }
        /// <summary>
        /// Asks the service to issue an authorization code for the given email and computer. The
        /// reply is returned without parsing.
        /// </summary>
        public void RequestAuthorizationCodeForActivation(string webServiceUrl, string email, string mobile, string computerID, out string response)
        {
            response = string.Empty;
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);
            try
            {
                // The email is the encrypted argument.
                string lsValueName = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    // The direct post sends the encrypted email, mobile, computerID and the three
                    // flag values.
                    response = InstanceHolder344.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), lsValueName, mobile, computerID, InstanceHolder226.GetValue(this), InstanceHolder227.GetValue(this), InstanceHolder228.GetValue(this));
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
                    response = InstanceHolder346.Invoke(InstanceHolder345.Invoke(qlmService, QlmWebServiceUtils.soapExtension, lsValueName, computerID, InstanceHolder226.GetValue(this), InstanceHolder227.GetValue(this), InstanceHolder228.GetValue(this))).response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }
        /// <summary>
        /// Like RequestAuthorizationCodeForActivation, but both request forms also carry
        /// authProvider as an integer and the accessToken.
        /// </summary>
        public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email, string mobile, string computerID, EAuthProvider authProvider, string accessToken, out string response)
        {
            response = string.Empty;
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);
            try
            {
                string lsValueName = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = InstanceHolder347.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), lsValueName, mobile, computerID, InstanceHolder226.GetValue(this), InstanceHolder227.GetValue(this), InstanceHolder228.GetValue(this), (int)authProvider, accessToken);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
                    response = InstanceHolder349.Invoke(InstanceHolder348.Invoke(qlmService, QlmWebServiceUtils.soapExtension, lsValueName, mobile, computerID, InstanceHolder226.GetValue(this), InstanceHolder227.GetValue(this), InstanceHolder228.GetValue(this), (int)authProvider, accessToken)).response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }
        /// <summary>
        /// Delegates the whole activation to InstanceHolder350, passing string.Empty where the Ex
        /// overload passes email and sending response by reference so the callee can fill it.
        /// </summary>
        public void ActivateLicenseByAuthorizationCode(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            response = string.Empty;
            InstanceHolder350.Invoke(this, webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, string.Empty, ref response);
        }
        /// <summary>
        /// Delegates to InstanceHolder351 with the caller's email and a literal true after it.
        /// </summary>
        public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, out string response)
        {
            response = string.Empty;
            InstanceHolder351.Invoke(this, webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, email, true, ref response);
        }
        /// <summary>
        /// Activates with an authorization code, which is the encrypted argument.
        /// incrementActivationCount is forwarded on both paths. Like the other direct activations
        /// in this file except SendActivationRequest, it returns the reply without parsing it.
        /// </summary>
        public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);
            try
            {
                // The computer type comes from InstanceHolder330, not from a parameter. It is read
                // inside the try, so a WebException raised by reading it is also turned into
                // response text.
                EComputerType computerType = InstanceHolder330.GetValue(this);
                string lsValueName = LicenseKeyEncryptor.EncryptXml(this.wsUtils, authorizationCode, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    string endpoint = ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl);
                    int flag1 = InstanceHolder226.GetValue(this);
                    int flag2 = InstanceHolder227.GetValue(this);
                    int flag3 = InstanceHolder228.GetValue(this);
                    // The license data is normalized from null to empty only on the direct-post
                    // path, as in SendActivationRequest.
                    string licenseData = InstanceHolder312.GetValue(this);
                    if (licenseData == null)
                    {
                        licenseData = string.Empty;
                    }
                    response = InstanceHolder352.Invoke(this, endpoint, lsValueName, computerID, computerName, flag1, flag2, flag3, qlmVersion, userData1, affiliateID, 0, email, licenseData, incrementActivationCount);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
                    response = InstanceHolder354.Invoke(InstanceHolder353.Invoke(qlmService, QlmWebServiceUtils.soapExtension, lsValueName, computerID, computerName, InstanceHolder226.GetValue(this), InstanceHolder227.GetValue(this), InstanceHolder228.GetValue(this), InstanceHolder261.GetValue(this), userData1, affiliateID, (int)computerType, email, InstanceHolder312.GetValue(this), incrementActivationCount)).response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }
        /// <summary>
        /// Activates with a username and password. Only the password is encrypted, the username is
        /// sent in plain form, and the reply is returned unparsed.
        /// </summary>
        public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);
            try
            {
                EComputerType computerType = InstanceHolder330.GetValue(this);
                string lsValueName = LicenseKeyEncryptor.EncryptXml(this.wsUtils, password, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    string endpoint = ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl);
                    int flag1 = InstanceHolder226.GetValue(this);
                    int flag2 = InstanceHolder227.GetValue(this);
                    int flag3 = InstanceHolder228.GetValue(this);
                    // The same null-to-empty normalization as the other direct-post activations.
                    string licenseData = InstanceHolder312.GetValue(this);
                    if (licenseData == null)
                    {
                        licenseData = string.Empty;
                    }
                    response = InstanceHolder355.Invoke(this, endpoint, username, lsValueName, computerID, computerName, flag1, flag2, flag3, qlmVersion, userData1, affiliateID, 0, licenseData, incrementActivationCount);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
                    response = InstanceHolder357.Invoke(InstanceHolder356.Invoke(qlmService, QlmWebServiceUtils.soapExtension, username, lsValueName, computerID, computerName, InstanceHolder226.GetValue(this), InstanceHolder227.GetValue(this), InstanceHolder228.GetValue(this), InstanceHolder261.GetValue(this), userData1, affiliateID, (int)computerType, InstanceHolder312.GetValue(this), incrementActivationCount)).response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }
        /// <summary>
        /// Sends a username and an encrypted password for checking and returns the service's reply
        /// unparsed. This method resets the connection through InstanceHolder224 rather than
        /// ServiceAuthenticator.
        /// </summary>
        public void AuthenticateUser(string webServiceUrl, string username, string password, out string response)
        {
            response = string.Empty;
            SessionHelper.EnsureLicenseLoaded(this);
            InstanceHolder224.ResetConnection(this, webServiceUrl);
            try
            {
                string lsValueName = LicenseKeyEncryptor.EncryptXml(this.wsUtils, password, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    // The direct post carries only the endpoint, the username and the encrypted
                    // password. It sends no flag values or computer data.
                    response = InstanceHolder358.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), username, lsValueName);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
                    response = InstanceHolder360.Invoke(InstanceHolder359.Invoke(qlmService, QlmWebServiceUtils.soapExtension, username, lsValueName)).response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }
        /// <summary>
        /// Shortest release overload: it clears response and delegates to InstanceHolder361 with
        /// string.Empty after computerID.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;
            InstanceHolder361.Invoke(this, webServiceUrl, activationKey, computerID, string.Empty, ref response);
        }
        /// <summary>
        /// Delegates to InstanceHolder362 with logRelease fixed at true and a trailing false.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, out string response)
        {
            response = string.Empty;
            InstanceHolder362.Invoke(this, webServiceUrl, activationKey, computerID, computerKey, true, false, ref response);
        }
        /// <summary>
        /// Same as the previous overload, but the caller's logRelease is passed through.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, out string response)
        {
            response = string.Empty;
            InstanceHolder362.Invoke(this, webServiceUrl, activationKey, computerID, computerKey, logRelease, false, ref response);
        }
        /// <summary>
        /// Delegates to InstanceHolder363 with the caller's two flags and a trailing false for the
        /// last flag.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, out string response)
        {
            response = string.Empty;
            InstanceHolder363.Invoke(this, webServiceUrl, activationKey, computerID, computerKey, logRelease, useActivationCount, false, ref response);
        }
        /// <summary>
        /// Full release: it chooses an encryption key, sends the request, then parses the reply and
        /// may call InstanceHolder369. Unlike the delete methods, it returns nothing beyond
        /// response.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode, out string response)
        {
            // licenseData starts as null and is only passed by reference to InstanceHolder369
            // after a successful parse.
            string licenseData = default(string);
            response = string.Empty;
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);
            try
            {
                // The key is chosen in order: adminMode first, then a non-empty
                // overrideEncryptionKey, then the default. For example, with adminMode false and
                // an override set, the override is used. With adminMode true,
                // EncryptionKeyProvider2's key is used even when an override is set.
                string encryptionKey = EncryptionKeyProvider.GetEncryptionKey(this.wsUtils);
                if (adminMode)
                {
                    encryptionKey = EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils);
                }
                else if (!StringHelper.IsNullOrEmpty(this.overrideEncryptionKey))
                {
                    encryptionKey = this.overrideEncryptionKey;
                }
                string text = LicenseKeyEncryptor.EncryptXml(this.wsUtils, activationKey, encryptionKey, this.encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    // The direct post sends a decoded fixed string first, then the encrypted key,
                    // computerID, computerKey and all three booleans.
                    response = InstanceHolder364.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), StringDecoder.GetMessage(488035), text, computerID, computerKey, logRelease, useActivationCount, adminMode);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
                    try
                    {
                        // This reply exposes its text through result, not response as in the
                        // activation calls.
                        response = InstanceHolder366.Invoke(InstanceHolder365.Invoke(qlmService, QlmWebServiceUtils.soapExtension, StringDecoder.GetMessage(488035), text, computerID, computerKey, logRelease, useActivationCount, adminMode)).result;
                    }
                    catch (AggregateException ex)
                    {
                        // With that error code, the call is retried in a form without
                        // useActivationCount and adminMode. Any other code is dropped and leaves
                        // response empty.
                        if (ExceptionHelper.GetErrorCode(ex) == -2146233088)
                        {
                            response = InstanceHolder368.Invoke(InstanceHolder367.Invoke(qlmService, QlmWebServiceUtils.soapExtension, StringDecoder.GetMessage(488035), text, computerID, computerKey, logRelease)).result;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
            // Parsing runs outside the try, so it also sees the error text built after a
            // WebException.
            ILicenseInfo iLicenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            string text2 = string.Empty;
            if (LicenseValidator2.TryParseResponse(this, response, ref iLicenseInfo, ref text2))
            {
                // InstanceHolder369 runs only when the parse succeeds and InstanceHolder309
                // reports enabled.
                if (InstanceHolder309.IsEnabled(this))
                {
                    InstanceHolder369.Invoke(this, ref licenseData);
                }
            }
        }
        /// <summary>
        /// Deletes a license record and returns true only when the reply parses as a success.
        /// Unlike activation, the key is encrypted with EncryptionKeyProvider2's key.
        /// </summary>
        public bool DeleteLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool multipleActivationsKey, bool historyTable, out string response)
        {
            bool result = false;
            response = string.Empty;
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);
            try
            {
                // Every occurrence of a decoded substring is removed from the key before it is
                // encrypted.
                activationKey = StringReplacer.Replace(activationKey, StringDecoder.GetMessage(488271), "");
                string text = LicenseKeyEncryptor.EncryptXml(this.wsUtils, activationKey, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
                string prefix = StringDecoder.GetMessage(488284);
                // historyTable takes priority over multipleActivationsKey, so at most one of the
                // two flags is true below. For example, if both are passed as true, the flag is
                // cleared and the history-table branch runs, sending only the encrypted key and
                // computerID.
                if (historyTable)
                {
                    multipleActivationsKey = false;
                }
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    if (multipleActivationsKey)
                    {
                        // Reached only when historyTable is false, so the historyTable argument
                        // sent here is always false.
                        response = InstanceHolder370.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), StringDecoder.GetMessage(488284), text, computerID, computerKey, historyTable);
                    }
                    else if (historyTable)
                    {
                        response = InstanceHolder371.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), text, computerID);
                    }
                    else
                    {
                        // Reached only when both flags are false, so the record is deleted by
                        // prefix and key alone, with historyTable sent as false.
                        response = InstanceHolder372.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), StringDecoder.GetMessage(488284), text, historyTable);
                    }
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
                    if (multipleActivationsKey)
                    {
                        // This check exists only on the SOAP path. An empty computerID returns
                        // false right away, with a decoded message as response, and skips both the
                        // request and the parse.
                        if (StringHelper.IsNullOrEmpty(computerID))
                        {
                            response = StringDecoder.GetMessage(488298);
                            return false;
                        }
                        // prefix holds the same decoded string that the direct-post branch decodes
                        // again inline.
                        response = InstanceHolder374.Invoke(InstanceHolder373.Invoke(qlmService, QlmWebServiceUtils.soapExtension, prefix, text, computerID, computerKey, historyTable)).result;
                    }
                    else if (historyTable)
                    {
                        response = InstanceHolder376.Invoke(InstanceHolder375.Invoke(qlmService, QlmWebServiceUtils.soapExtension, text, computerID)).result;
                    }
                    else
                    {
                        // The plain-delete SOAP call also receives historyTable, which is always
                        // false here.
                        response = InstanceHolder378.Invoke(InstanceHolder377.Invoke(qlmService, QlmWebServiceUtils.soapExtension, prefix, text, historyTable)).result;
                    }
                }
            }
            catch (WebException ex)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
            // Parsing also runs on error text from a WebException, and result stays false unless
            // TryParseResponse returns true.
            ILicenseInfo iLicenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            string text2 = string.Empty;
            if (LicenseValidator2.TryParseResponse(this, response, ref iLicenseInfo, ref text2))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Deletes a key's history entry for one computer. It sends the same request as
        /// DeleteLicense's history branch, without the flag logic, and returns true only on a
        /// successful parse.
        /// </summary>
        public bool DeleteLicenseFromHistory(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            bool result = false;
            response = string.Empty;
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);
            try
            {
                // A decoded substring is removed from the key before it is encrypted, as in
                // DeleteLicense.
                activationKey = StringReplacer.Replace(activationKey, StringDecoder.GetMessage(490520), "");
                string text = LicenseKeyEncryptor.EncryptXml(this.wsUtils, activationKey, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    // Uses the same direct-post helper as DeleteLicense's history branch.
                    response = InstanceHolder371.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), text, computerID);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
                    response = InstanceHolder376.Invoke(InstanceHolder375.Invoke(qlmService, QlmWebServiceUtils.soapExtension, text, computerID)).result;
                }
            }
            catch (WebException ex)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
            ILicenseInfo iLicenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            string text2 = string.Empty;
            // A WebException's error text is parsed too, so result stays false unless the reply
            // parses as a success.
            if (LicenseValidator2.TryParseResponse(this, response, ref iLicenseInfo, ref text2))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Same as DeleteLicenseFromHistory, but both request forms also carry licenseID, sent
        /// through InstanceHolder379 or the SOAP pair InstanceHolder380 and InstanceHolder381.
        /// </summary>
        public bool DeleteLicenseFromHistoryEx(string webServiceUrl, string activationKey, string computerID, int licenseID, out string response)
        {
            bool result = false;
            response = string.Empty;
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);
            try
            {
                // A decoded substring is removed from the key before it is encrypted with
                // EncryptionKeyProvider2's key.
                activationKey = StringReplacer.Replace(activationKey, StringDecoder.GetMessage(490531), "");
                string text = LicenseKeyEncryptor.EncryptXml(this.wsUtils, activationKey, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = InstanceHolder379.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), text, computerID, licenseID);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
                    response = InstanceHolder381.Invoke(InstanceHolder380.Invoke(qlmService, QlmWebServiceUtils.soapExtension, text, computerID, licenseID)).result;
                }
            }
            catch (WebException ex)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }
            ILicenseInfo iLicenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            string text2 = string.Empty;
            // result becomes true only when the reply, or the WebException text, parses as a
            // success.
            if (LicenseValidator2.TryParseResponse(this, response, ref iLicenseInfo, ref text2))
            {
                result = true;
            }
            return result;
        }
    }
}
