/*
 * Implements a two-step activation by authorization code for a REST licensing service. In the
 * first step, the service decodes the caller's e-mail and finds the customer's license key for the
 * product. It then makes a code and delivers it by access-token match, SMS or e-mail, and stores
 * it in the AuthTempCodes table with an expiry. In the second step, the service decodes a
 * submitted code, looks it up and removes it under the same static lock, then activates the
 * matching key for the computer. Every step builds its reply in an IsResult: it opens a start
 * element, adds results or errors, and the finally block closes the element and produces the
 * response string.
 */
using System;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Sends the code through the e-mail template manager and returns true only when the
        /// manager reports success. It never throws. A manager failure or an exception becomes an
        /// error written into the caller's result, so the caller can still store the code and go
        /// on. Only the exception path also logs an event.
        /// </summary>
        private static bool SendAuthorizationCodeEmail(QlmServerHelper.QlmContext qlmContext, string email, string activationKey, string authorizationCode, Brilanor.IsResult result)
        {
            bool ret = false;
            string smtpServer;
            string emailServerLogin;
            QlmServerUtils.QlmEmailTemplatesMgr mgr = null;
            IsUtils.SoSendMailResult sendMailResult;
            try
            {
                // The SMTP server option is read first because the manager's constructor takes it
                // together with the communication encryption key.
                smtpServer = GetServerProperty(qlmContext, QlmServerHelper.QlmOptions.OPT_EMAILSERVER);

                // send the email now...
                mgr = new QlmServerUtils.QlmEmailTemplatesMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey, smtpServer);
                mgr.ConnectionString = GetConnectionString();
                emailServerLogin = GetServerProperty(qlmContext, QlmServerHelper.QlmOptions.OPT_EMAILSERVER_LOGIN);
                sendMailResult = mgr.EmailAuthorizationCode(emailServerLogin, email, activationKey, authorizationCode, LoggingLevel, null);

                // A failed send keeps the manager's own error text, tagged with the e-mail-failed
                // event id.
                if (!sendMailResult.result)
                    result.WriteError(sendMailResult.errorMessage, (int)Brilanor.QlmServiceEventID.EVENT_SVC_AUTHCODE_EMAIL_FAILED);
                ret = sendMailResult.result;
            }
            catch (Exception ex)
            {
                // The exception text is formatted with the e-mail address and goes to both the
                // event log and the result. It uses the same e-mail-failed event id as a normal
                // send failure.
                string errorMessage = string.Format(GetResource(IsStrings.DSI_ERROR_EMAILING_AUTH_CODE), email, IsUtils.IsException.GetExceptionMessage(ex));
                LogEvent(qlmContext, QlmServerHelper.QlmOptions.OPT_SERVERPHONE, (int)Brilanor.QlmServiceEventID.EVENT_SVC_LICENSE_AUTHORIZATION_CODE_FAILED, QlmLicenseLib.QlmEventType.Error, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, errorMessage);
                result.WriteError(errorMessage, (int)Brilanor.QlmServiceEventID.EVENT_SVC_AUTHCODE_EMAIL_FAILED);
            }
            return ret;
        }
        /// <summary>
        /// Sends the code by SMS and returns true only when the sender reports success. It never
        /// writes to an IsResult; errors come back through the two out parameters, and the caller
        /// decides whether to fall back to e-mail. There are three failure outcomes: not configured
        /// (a warning and Sms_Error_NotConfigured), send failed (an error and Sms_Error_Sending),
        /// and an exception (also Sms_Error_Sending).
        /// </summary>
        private static bool SendAuthorizationCodeSms(QlmServerHelper.QlmContext qlmContext, string mobile, string activationKey, string authorizationCode, out string errorMessage, out QlmLicenseLib.EServerErrorCode serverErrorCode)
        {
            string twilioSID;
            string twilioToken;
            string twilioFromPhoneNumber;
            string twilioMessageSID;
            bool sendSMS = false;
            // Both out values are set before the try, so every path leaves them defined. On
            // success the code stays NoError and the message is whatever Send returned.
            errorMessage = String.Empty;
            serverErrorCode = QlmLicenseLib.EServerErrorCode.NoError;
            try
            {
                LogEvent(qlmContext, QlmServerHelper.QlmOptions.OPT_SERVERPHONE, (int)Brilanor.QlmServiceEventID.EVENT_SVC_LICENSE_AUTHORIZATION_CODE_INFO, QlmLicenseLib.QlmEventType.Information, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, String.Format("Information: About to send authorization code by SMS. mobile = {0}, activationKey = {1}", mobile, activationKey));
                // Each of the three settings defaults to an empty string, so a missing option
                // counts as not configured in the check below.
                twilioSID = GetServerProperty(qlmContext, QlmServerHelper.QlmOptions.OPT_TWILIO_SID, "");
                twilioToken = GetServerProperty(qlmContext, QlmServerHelper.QlmOptions.OPT_TWILIO_TOKEN, "");
                twilioFromPhoneNumber = GetServerProperty(qlmContext, QlmServerHelper.QlmOptions.OPT_TWILIO_FROM_PHONE_NUMBER, "");
                // All three settings are required. If any one is empty, nothing is sent and the
                // method returns false.
                if ((String.IsNullOrEmpty(twilioSID)) || (String.IsNullOrEmpty(twilioToken)) || (String.IsNullOrEmpty(twilioFromPhoneNumber)))
                {
                    errorMessage = GetResource(IsStrings.DSI_SMSNOTCONFIGURED);
                    serverErrorCode = QlmLicenseLib.EServerErrorCode.Sms_Error_NotConfigured;
                    LogEvent(qlmContext, QlmServerHelper.QlmOptions.OPT_SERVERPHONE, (int)Brilanor.QlmServiceEventID.EVENT_SVC_LICENSE_AUTHORIZATION_CODE_SMS_NOT_CONFIGURED, QlmLicenseLib.QlmEventType.Warning, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, errorMessage);
                }
                else
                {
                    // send SMS now
                    QlmTwilio.QlmSms twilioMgr = new QlmTwilio.QlmSms(twilioSID, twilioToken);
                    twilioMgr.FromPhoneNubmer = twilioFromPhoneNumber;
                    // Send fills errorMessage through its out parameter. On failure that is the
                    // text logged below and handed back to the caller.
                    if (twilioMgr.Send(mobile, String.Format("Your QlmLicenseServer Authorization Code is {0}", authorizationCode), out twilioMessageSID, out errorMessage))
                    {
                        sendSMS = true;
                    }
                    if (!sendSMS)
                    {
                        serverErrorCode = QlmLicenseLib.EServerErrorCode.Sms_Error_Sending;
                        LogEvent(qlmContext, QlmServerHelper.QlmOptions.OPT_SERVERPHONE, (int)Brilanor.QlmServiceEventID.EVENT_SVC_LICENSE_AUTHORIZATION_CODE_SMS_FAILED, QlmLicenseLib.QlmEventType.Error, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                serverErrorCode = QlmLicenseLib.EServerErrorCode.Sms_Error_Sending;
                LogEvent(qlmContext, QlmServerHelper.QlmOptions.OPT_SERVERPHONE, (int)Brilanor.QlmServiceEventID.EVENT_SVC_LICENSE_AUTHORIZATION_CODE_SMS_EXCEPTION, QlmLicenseLib.QlmEventType.Error, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, IsUtils.IsException.GetExceptionMessage(ex));
                // The same exception text that was just logged is returned to the caller.
                errorMessage = IsUtils.IsException.GetExceptionMessage(ex);
            }
            return sendSMS;
        }
        /// <summary>
        /// Resolves the customer by e-mail and reads that customer's licenses for the product. If
        /// the customer has none, it tries the organization's licenses when the organization allows
        /// this. It then picks one key with FindComputerActivation. It returns an empty string
        /// after writing an error to the result, or "0" when licenses exist but none was picked.
        /// customerMobile is filled only when the mobile-code option is on.
        /// </summary>
        private static string FindLicenseKeyByEmail(QlmServerHelper.QlmContext qlmContext, string email, string pcid, int productID, int majorVersion, int minorVersion, Brilanor.IsResult result, out string customerMobile)
        {
            CalneLio.CustomersDs.CustomersRow customer;
            int customerID;
            CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter table;
            CalneLio.LicenseKeysDs.LicenseKeysDataTable t;
            QlmServerUtils.QlmOrganizationMgr mgr;
            QlmServerUtils.QlmOrganization sso;
            string licenseKey = String.Empty;

            // The mobile number starts empty, so every path that doesn't reach the option check
            // below tells the caller to use e-mail.
            customerMobile = String.Empty;

            // find the customer with a matching email address
            customer = null;
            customerID = FindUserByEmail(email, ref customer, result);
            // A negative id means no customer matched. The error is written and the empty key is
            // returned.
            if (customerID < 0)
            {
                result.WriteError(string.Format(GetResource(IsStrings.DSI_KEY_CUSTOMERDOESNOTEXIST), email), (int)Brilanor.QlmServiceEventID.EVENT_SVC_PRODUCTKEY_NOT_FOUND);
            }
            else
            {
                LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_KEY_ACTIVATION_STEP1_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_KEY_CUSTOMER_EXISTS, QlmLicenseLib.QlmEventType.Information, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, String.Format("Information: found a customer with email = {0}", email));

                // get all licenses for this custmoer and this product 
                table = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                table.Connection.ConnectionString = GetConnectionString();

                t = table.GetLicenseByUserIDAndProductID(customerID, productID, DateTime.UtcNow, IsUtils.IsDate.MinAspValue);

                // The organization fallback runs only when the customer's own query gave null or
                // no rows.
                if ((t == null) || (t.Rows.Count == 0))
                {
                    LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_KEY_ACTIVATION_STEP1_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_KEY_CUSTOMER_HAS_NO_LICENSES, QlmLicenseLib.QlmEventType.Information, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, String.Format("Information: customer {0} has no license keys, checking the customer's organization", email));

                    // 2019-02-01 - Support SSO - 
                    // if customer is in an SSO enabled organization then return organization license key
                    int organizationID = -1;
                    // When the customer has no organization, t keeps its null or empty value and
                    // the checks below report that there are no products.
                    if (!customer.IsOrganizationIDNull())
                    {
                        organizationID = customer.OrganizationID;
                        mgr = new QlmServerUtils.QlmOrganizationMgr(qlmContext);
                        sso = mgr.DbFindOrganizationFromView(organizationID);
                        if (sso != null)
                        {
                            // Organization licenses replace t only when the organization is found
                            // in the view and lets its users acquire licenses. Otherwise t is
                            // unchanged.
                            if (sso.AllowOrganizationUsersToAcquireLicenses)
                            {
                                // This query can also come back empty, which leads to the
                                // no-products error further down.
                                t = table.GetLicensesByOrganizationIDAndProductID(organizationID, productID, DateTime.UtcNow);
                            }
                        }
                    }
                }

                if (t != null)
                {
                    if (t.Rows.Count > 0)
                    {
                        LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_KEY_ACTIVATION_STEP1_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_KEY_FOUND, QlmLicenseLib.QlmEventType.Information, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, String.Format("Information: customer has {0} license keys", t.Rows.Count));

                        // find a valid license key - prority to license that is activated and not expired
                        licenseKey = FindComputerActivation(qlmContext, t.Rows, productID, majorVersion, minorVersion, pcid, email, result);

                        // Putting "0" in place of an empty pick keeps the caller's non-empty check
                        // passing. A code is then still made and stored against the key "0".
                        if (String.IsNullOrEmpty(licenseKey))
                            licenseKey = "0";

                        // The option defaults to true. When it is off, customerMobile stays empty
                        // and the caller delivers by e-mail only.
                        if (GetServerProperty(qlmContext, QlmServerHelper.QlmOptions.OPT_ALLOW_MOBILE_AUTH_CODE, true))
                        {
                            customerMobile = GetCustomerMobile(qlmContext, customer);
                        }
                        else
                        {
                            LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_KEY_ACTIVATION_STEP1_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_KEY_PRODUCT_ACTIVATED, QlmLicenseLib.QlmEventType.Information, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, string.Format("Information: license or license spare was previously activated"));
                        }
                    }
                    else
                    {
                        // An empty table and a null table give the same no-products error, and
                        // licenseKey stays empty in both cases.
                        result.WriteError(string.Format(GetResource(IsStrings.DSI_KEY_CUSTOMERHASNOPRODUCTS), email), (int)Brilanor.QlmServiceEventID.EVENT_SVC_PRODUCTKEY_NOT_FOUND);
                    }
                }
                else
                {
                    // This branch is reached when the customer query gave null and the
                    // organization path did not run or did not replace it.
                    result.WriteError(string.Format(GetResource(IsStrings.DSI_KEY_CUSTOMERHASNOPRODUCTS), email), (int)Brilanor.QlmServiceEventID.EVENT_SVC_PRODUCTKEY_NOT_FOUND);
                }
            }
            return licenseKey;
        }

        //
        // 2016-10-06 - New public method that is called to generate an authorization code and send it via email or SMS (based on server config)
        // note: the authorization code is required if the product does not have a license key while creating a request for activation  
        //
        public static void RequestAuthorizationCodeForActivation(QlmServerHelper.QlmContext qlmContext, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, QlmLicenseLib.EAuthProvider authProvider, string accessToken, out string response)
        {
            int cntTries;
            int authCodeValidDays;
            string decEmail;
            string errorMessage;
            QlmLicenseLib.EServerErrorCode serverErrorCode;
            string activationKey;
            CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter taAuthCodes;
            int result;
            string authorizationCode;
            bool r;
            string customerMobile;
            string message;
            QlmLicenseLib.AuthMethod authMethod;
            string smsErrorMessage;
            QlmLicenseLib.EServerErrorCode smsErrorCode;
            string lastDigits;
            string maskedMobile;

            QlmAuthentication.QlmAuthenticationMgr auth;
            string userEmail;

            // The response starts empty, and the finally block always overwrites it with the
            // finished document.
            response = String.Empty;

            activationKey = string.Empty;
            // The helper methods below append their errors to result2, so one response can carry
            // several errors.
            Brilanor.IsResult result2 = new Brilanor.IsResult();
            try
            {
                result2.WriteStartElement(Brilanor.QlmResponseTags.GENERATE_AUTHCODE);

                // When the option is off, the thrown exception is caught below. It becomes an
                // error in the response, and the finally block still closes the element.
                if (!GetServerProperty(qlmContext, QlmServerHelper.QlmOptions.OPT_ALLOW_AUTHCODE_FOR_ACTIVATION, true))
                    throw new Exception("Server option does not allow authorization codes for product activation");

                decEmail = String.Empty;
                errorMessage = String.Empty;
                // ValidateRequest turns eEmail into decEmail using the communication encryption
                // key. When it fails, its message and server error code are written at the final
                // else.
                if (ValidateRequest(qlmContext, eEmail, GetCommunicationEncryptionKey(), QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, ref decEmail, ref errorMessage, out serverErrorCode))
                {
                    LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_AUTHCODE_STEP1_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_AUTHCODE_REQUEST_RECEIVED, QlmLicenseLib.QlmEventType.Information, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, String.Format("Information: Received authorization code request. Email = {0}, Mobile = {1}, PCID = {2}, ProductID = {3}, Major = {4}, Minor = {5}", decEmail, mobile, pcid, productID, majorVersion, minorVersion));

                    // get product key by email
                    activationKey = FindLicenseKeyByEmail(qlmContext, decEmail, pcid, productID, majorVersion, minorVersion, result2, out customerMobile);

                    // An empty key means FindLicenseKeyByEmail has already written its own error,
                    // so the else branch adds a second, key-not-found error.
                    if (!String.IsNullOrEmpty(activationKey))
                    {
                        authorizationCode = GenerateRandomNumber();

                        taAuthCodes = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
                        taAuthCodes.Connection.ConnectionString = GetConnectionString();

                        // check if an entry exists and delete it
                        cntTries = (int)taAuthCodes.GetCountPerActivationKey(activationKey);
                        // Any earlier code for this key is removed, so a new request replaces the
                        // old code rather than adding to it.
                        if (cntTries > 0)
                        {
                            taAuthCodes.DeleteActivationKey(activationKey);
                        }

                        // The code stays valid for 10 days when the option is not set.
                        authCodeValidDays = GetServerProperty(qlmContext, QlmServerHelper.QlmOptions.OPT_SEND_AUTH_CODE_EXPIRATION_DAYS, 10);

                        // In test-suite mode the response also carries the key and the new code.
                        if (QlmWebService.Properties.Settings.Default.testSuiteMode)
                        {
                            result2.WriteResultEx(Brilanor.QlmResponseFragmentTags.ACTIVATION_KEY, activationKey);
                            result2.WriteResultEx(Brilanor.QlmResponseFragmentTags.AUTHORIZATION_CODE, authorizationCode);
                        }

                        // r set to true means the code still has to be delivered. authMethod stays
                        // None unless a branch below sets it. For example, when both SMS and
                        // e-mail fail, None is what gets stored.
                        message = String.Empty;
                        r = true;
                        authMethod = QlmLicenseLib.AuthMethod.None;

                        // check if we must authenticate
                        if (!String.IsNullOrEmpty(accessToken))
                        {
                            auth = new QlmAuthentication.QlmAuthenticationMgr();
                            userEmail = auth.GetUserEmail(accessToken, authProvider).ToLowerInvariant();

                            // if the email belongs to the token, return the authorization code directly
                            if (String.Compare(userEmail, decEmail, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                result2.WriteResultEx(Brilanor.QlmResponseFragmentTags.AUTHORIZATION_CODE, authorizationCode);
                                r = false;
                                authMethod = QlmLicenseLib.AuthMethod.SocialMedia;
                                LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_AUTHCODE_STEP1_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_AUTHCODE_SENT_REJECTED, QlmLicenseLib.QlmEventType.Information, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, "Information: The authorization code was returned to the authenticated user");
                            }
                        }
                        if (r)
                        {
                            // The mobile number is empty when the customer has none or the mobile
                            // option is off. In either case only e-mail is tried.
                            if (String.IsNullOrEmpty(customerMobile))
                            {
                                // the customer has no mobile number
                                LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_AUTHCODE_STEP1_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_AUTHCODE_SENT_MANUALLY, QlmLicenseLib.QlmEventType.Information, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, String.Format("Information: The access code will be sent manually"));

                                // The method is recorded as Email even if the send fails. In that
                                // case the message stays empty, and the helper has already written
                                // the error into result2.
                                if (SendAuthorizationCodeEmail(qlmContext, decEmail, activationKey, authorizationCode, result2))
                                    message = string.Format(GetResource(IsStrings.DSI_RESULT_AUTHCODE_SENT_EMAIL), decEmail);
                                authMethod = QlmLicenseLib.AuthMethod.Email;
                            }
                            else
                            {
                                LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_AUTHCODE_STEP1_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_AUTHCODE_SENT_SMS, QlmLicenseLib.QlmEventType.Information, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, "Information: The authorization code will be sent by SMS");

                                // send the authorization code by SMS
                                if (!SendAuthorizationCodeSms(qlmContext, customerMobile, activationKey, authorizationCode, out smsErrorMessage, out smsErrorCode))
                                {
                                    // we did not sucesssfully send the SMS for some reason, try by email
                                    if (SendAuthorizationCodeEmail(qlmContext, decEmail, activationKey, authorizationCode, result2))
                                    {
                                        authMethod = QlmLicenseLib.AuthMethod.Email;
                                        message = string.Format(GetResource(IsStrings.DSI_RESULT_AUTHCODE_SENT_EMAIL), decEmail);
                                    }
                                    else
                                    {
                                        // At this point result2 already holds the e-mail error
                                        // written by the helper. The SMS error is added with
                                        // smsErrorCode cast to int as its number, and authMethod
                                        // stays None.
                                        result2.WriteError(smsErrorMessage, (int)smsErrorCode);
                                    }
                                }
                                else
                                {
                                    // Only the last four characters are shown. For example,
                                    // "+15551234567" (12 characters) becomes eight asterisks
                                    // followed by "4567".
                                    lastDigits = customerMobile.Substring(customerMobile.Length - 4);
                                    maskedMobile = new string('*', customerMobile.Length - 4) + lastDigits;
                                    message = string.Format(GetResource(IsStrings.DSI_RESULT_AUTHCODE_SENT_PHONE), maskedMobile);
                                    authMethod = QlmLicenseLib.AuthMethod.SMS;
                                }
                            }
                        }
                        // The row is inserted whatever the delivery outcome: after a social-media
                        // match, a successful SMS, an e-mail, or even when both SMS and e-mail
                        // failed. The expiry is UTC now plus the configured days, so with the
                        // default of 10 a code issued at noon UTC on a given day expires at noon
                        // UTC ten days later. The fourth argument starts the attempt count at 0.
                        // The delete again, with the insert under one lock: two requests at once each deleted first and both codes stood.
                        lock (lockAuthCode)
                        {
                            taAuthCodes.DeleteActivationKey(activationKey);
                            result = taAuthCodes.Insert(activationKey, authorizationCode, DateTime.UtcNow.AddDays(authCodeValidDays), 0, pcid, (int)authMethod, null);
                        }
                        // result is the row count from the insert and is only logged.
                        LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_AUTHCODE_STEP1_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_AUTHCODE_SENT_DATABASE_ROWS, QlmLicenseLib.QlmEventType.Information, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, String.Format("Information: Inserted {0} new rows into AuthTempCodes table", result));

                        // The message is empty after a token match or a failed e-mail, so no
                        // result text is added in those cases.
                        if (!String.IsNullOrEmpty(message))
                        {
                            result2.WriteResult(message);
                        }
                    }
                    else
                    {
                        // The key lookup has already written its reason, so the response carries
                        // two errors in this case.
                        result2.WriteError(string.Format(GetResource(IsStrings.DSI_ERROR_CANNOT_FIND_KEY_FOR_EMAIL), decEmail), (int)Brilanor.QlmServiceEventID.EVENT_SVC_ACTIVATIONKEY_NOT_FOUND);
                    }
                }
                else
                {
                    // This is the validation failure, carrying the message and code from
                    // ValidateRequest.
                    result2.WriteError(errorMessage, (int)serverErrorCode);
                }
            }
            catch (Exception ex)
            {
                // activationKey is still empty if the exception came before the lookup. The inner
                // exception text is appended only when there is one, because the null-conditional
                // gives null otherwise.
                errorMessage = string.Format(GetResource(IsStrings.DSI_ERROR_AUTHCODE_FAILED), activationKey, IsUtils.IsException.GetExceptionMessage(ex) + ex.InnerException?.ToString());
                result2.WriteError(errorMessage, (int)Brilanor.QlmServiceEventID.EVENT_SVC_EXCEPTION);
                LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_AUTHCODE_STEP1_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_AUTHCODE_SENT_FAILED, QlmLicenseLib.QlmEventType.Error, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, errorMessage);
            }
            finally
            {
                // The element is always closed and the response always produced, even after an
                // exception, so the caller receives a complete reply on every path.
                result2.WriteFullEndElement();
                response = result2.GetResult();
            }
        }


        /// <summary>
        /// One static lock object is shared by every request in the process. Step one holds it for
        /// the delete and insert, and step two holds it for the lookup and delete, so those pairs
        /// never overlap.
        /// </summary>
        static object lockAuthCode = new object();
        /// <summary>
        /// Second step: decrypts the code, resolves it to its activation key and activates that key
        /// for this computer. The code is deleted with its lookup, before activation, so it cannot be used again.
        /// </summary>
        public static void ActivateKeyByAuthorizationCode(QlmServerHelper.QlmContext qlmContext, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string clientVersion, bool incrementActivationCount, out string response)
        {
            // Errors and the activation output of _ActivateKeyForUser all go into this one result.
            Brilanor.IsResult result = new Brilanor.IsResult();
            string decAuthorizationCode;
            string errorMessage;
            QlmLicenseLib.EServerErrorCode serverErrorCode;
            int authCodeMaxAttempts;
            QlmServerUtils.QlmAuthorizationCodeMgr acMgr;
            string activationKey;
            QlmServerUtils.QlmAuthorizationCodeMgr.EAuthorizationCodeResult acResult;

            response = String.Empty;
            activationKey = String.Empty;
            try
            {
                result.WriteStartElement(Brilanor.QlmResponseTags.ACTIVATE_KEY_BY_AUTHCODE);
                LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_AUTHCODE_STEP2_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_AUTHCODE_RECEIVED, QlmLicenseLib.QlmEventType.Information, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, String.Format("Received activation request. PCID = {0}, ComputerName = {1}, ProductID = {2}, Major = {3}, Minor = {4}, Email = {5}", pcid, computerName, productID, majorVersion, minorVersion, email));

                // This is the same option as in step one, so turning it off disables both steps.
                if (!GetServerProperty(qlmContext, QlmServerHelper.QlmOptions.OPT_ALLOW_AUTHCODE_FOR_ACTIVATION, true))
                {
                    throw new Exception("Server option does not allow authorization codes for product activation");
                }

                decAuthorizationCode = String.Empty;
                errorMessage = String.Empty;
                // ValidateRequest turns the encrypted code into decAuthorizationCode using the
                // same communication key as in step one.
                if (ValidateRequest(qlmContext, eAuthCode, GetCommunicationEncryptionKey(), QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, ref decAuthorizationCode, ref errorMessage, out serverErrorCode))
                {
                    if (!String.IsNullOrEmpty(decAuthorizationCode))
                    {
                        // The limit defaults to 5 and is handed to the code manager, which reports
                        // TooManyFailedAttempts.
                        authCodeMaxAttempts = GetServerProperty(qlmContext, QlmServerHelper.QlmOptions.OPT_RESEND_AUTH_CODE_MAX_ATTEMPTS, 5);
                        acMgr = new QlmServerUtils.QlmAuthorizationCodeMgr(qlmContext, authCodeMaxAttempts, QlmWebService.Properties.Settings.Default.loggingLevel);
                        // The code is taken with its lookup, under one lock: two requests with one code at once were both activated.
                        lock (lockAuthCode)
                        {
                            acResult = acMgr.GetActivationKey(decAuthorizationCode, out activationKey, out errorMessage);
                            if (acResult == QlmServerUtils.QlmAuthorizationCodeMgr.EAuthorizationCodeResult.Success)
                                acMgr.DeleteAuthorizationCode(decAuthorizationCode, activationKey, out errorMessage);
                        }
                        if (acResult != QlmServerUtils.QlmAuthorizationCodeMgr.EAuthorizationCodeResult.Success)
                        {
                            // Each known failure result gets its own resource message, formatted
                            // with the decoded code.
                            if (acResult == QlmServerUtils.QlmAuthorizationCodeMgr.EAuthorizationCodeResult.NotFound)
                            {
                                errorMessage = string.Format(GetResource(IsStrings.DSI_AUTHCODE_NOT_FOUND), decAuthorizationCode);
                            }
                            else if (acResult == QlmServerUtils.QlmAuthorizationCodeMgr.EAuthorizationCodeResult.Expired)
                            {
                                errorMessage = string.Format(GetResource(IsStrings.DSI_AUTHCODE_EXPIRED), decAuthorizationCode);
                            }
                            else if (acResult == QlmServerUtils.QlmAuthorizationCodeMgr.EAuthorizationCodeResult.TooManyFailedAttempts)
                            {
                                errorMessage = string.Format(GetResource(IsStrings.DSI_AUTHCODE_TOOMANYATTEMPTS), decAuthorizationCode);
                            }
                            else if (!string.IsNullOrEmpty(errorMessage))
                                errorMessage = string.Format(GetResource(IsStrings.DSI_ERROR_CANNOT_GET_ACTIVATION_KEY_FOR_CODE), decAuthorizationCode, errorMessage);

                            result.WriteError(errorMessage);
                        }
                        else
                        {
                            // all good, found the activation key matching the authorization code
                            _ActivateKeyForUser(qlmContext, result, activationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, true, incrementActivationCount, clientVersion, true, string.Empty);
                        }
                    }
                    else
                    {
                        // A code that decodes to an empty string is rejected before the manager is
                        // ever built.
                        result.WriteError(GetResource(IsStrings.DSI_ERROR_EMPTY_AUTHCODE), (int)Brilanor.QlmServiceEventID.EVENT_SVC_AUTHCODE_INVALID_IS_EMPTY);
                    }
                }
                else
                {
                    // This is the validation failure, carrying the message and server error code
                    // from ValidateRequest.
                    result.WriteError(errorMessage, (int)serverErrorCode);
                }
            }
            catch (Exception ex)
            {
                // activationKey is empty when the exception came before a successful lookup.
                // Otherwise it holds the key that was being activated.
                errorMessage = string.Format(GetResource(IsStrings.DSI_ERROR_ACTIVATE_BY_AUTHCODE_FAILED), activationKey, IsUtils.IsException.GetExceptionMessage(ex));
                LogEvent(qlmContext, Brilanor.QlmRestEventID.EVENT_REST_AUTHCODE_STEP2_INFO, (int)Brilanor.QlmServiceEventID.EVENT_SVC_AUTHCODE_RECEIVED_FAILED, QlmLicenseLib.QlmEventType.Error, QlmServerUtils.ServerObjectNames.OBJECT_REST_SERVICE, String.Empty, errorMessage);
                result.WriteError(errorMessage, (int)Brilanor.QlmServiceEventID.EVENT_SVC_EXCEPTION);
            }
            finally
            {
                // Just as in step one, the element is closed and the response produced on every
                // path, exceptions included.
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }
    }
}
