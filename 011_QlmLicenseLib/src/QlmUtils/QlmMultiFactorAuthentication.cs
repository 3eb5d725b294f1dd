/*
 * Sends a one-time authorization code to a customer and records it in the AuthTempCodes table.
 * SendAuthorizationCode first strips the activation-key text from the customer identifier. It then
 * creates or refreshes the customer's code row with an expiry read from server properties, and
 * optionally checks that an access token belongs to the given email. Finally it delivers the code
 * by SMS with email as a fallback, or by email alone. SendCodeBySMS and SendCodeByEmail read their
 * settings through the shared QlmServerPropertyMgr and report into the caller's IsResult.
 */
using System;
using System.Data;
using System.Net.Mail;
using System.Security.Cryptography;
using IsUtils;
using QlmServerUtils;
using QlmServerHelper;
using QlmLicenseLib;
using QlmAuthentication;
using Brilanor;
using QlmTwilio;
using CalneLio;
using CalneLio.AuthTempCodeDsTableAdapters;
using System.Linq;

namespace QlmUtils
{
       /// <summary>
       /// Keeps only the settings passed to its constructor and uses them for every database,
       /// property and mail call; nothing about a customer is kept between calls.
       /// </summary>
       public class QlmMultiFactorAuthentication
    {
        QlmServerPropertyMgr _serverPropertyMgr;
        string _communicationEncryptionKey;
        string _connectionString;
        int _logingLevel;
        QlmContext _qlmContext;

        /// <summary>
        /// Stores the arguments as given without checking them; an empty connectionString leaves
        /// the table adapter's own connection string in place.
        /// </summary>
        public QlmMultiFactorAuthentication(
            QlmContext qlmContext, 
            QlmServerPropertyMgr serverPropertyMgr,
            string communicationEncryptionKey,
            string connectionString,
            int loggingLevel)
        {
            _serverPropertyMgr = serverPropertyMgr;
            _communicationEncryptionKey = communicationEncryptionKey;
            _connectionString = connectionString;
            _logingLevel = loggingLevel;
            _qlmContext = qlmContext;
        }

        /// <summary>
        /// Returns true only when the code or QR image reached the customer by SMS or email, and
        /// sentBySms is true only on the SMS path. Every message goes into isResult, which is
        /// completed in the finally block, also after an exception.
        /// </summary>
        public bool SendAuthorizationCode(
               string uniqueCustomerIdentifier, 
               string customerMobile,
               string email,
               string emailTemplate, 
               string accessToken, 
               EAuthProvider authProvider, 
               IsResult isResult, 
               out bool sentBySms,
               string QRCodeimage, 
               string encryptedKey )
        {
            int tempCodeTTl;
            string smsMessage;
            EServerErrorCode smsError;
            bool isResultOK = false;
            sentBySms = false;
            bool tempCodeSaved = false;
            try
            {
                isResult.ThrowIfNull("isResult");

                // An empty identifier stores and sends nothing, and the caller gets
                // ERRC__9999_VERIFY_LOG_FILES instead.
                if (!uniqueCustomerIdentifier.IsEmpty())
                {
                    // Removes every occurrence of QlmMessages.AUTH__ACTIVATION_KEY, so the row is
                    // keyed by the rest of the identifier; for example, that text followed by 1234
                    // becomes 1234.
                    uniqueCustomerIdentifier = uniqueCustomerIdentifier.Replace(QlmMessages.AUTH__ACTIVATION_KEY, "");

                    string tempCode = string.Empty;
                    // With a QR code image the code stays empty, because that path delivers the
                    // image rather than a numeric code.
                    if (QRCodeimage.IsEmpty())
                        tempCode = GenerateTempCode();

                    var da = new AuthTempCodesTableAdapter();

                    if (!_connectionString.IsEmpty())
                        da.Connection.ConnectionString = _connectionString;

                    bool tempCodeFound = false;

                    // Takes the first row returned for the customer whose TempCodeType equals the
                    // value from DevelopmentHelper.Reflection; GetByCustomerKeyAfter decides which
                    // rows are candidates.
                    var drTempCode = da.GetByCustomerKeyAfter(uniqueCustomerIdentifier).AsEnumerable().FirstOrDefault(d => d.Field<string>("TempCodeType") == DevelopmentHelper
.Reflection("N35ULY0xC446QD78"));
                    string existingTempCode = string.Empty;
                    if (drTempCode is not null)
                    {
                        tempCodeFound = true;
                        // The stored code is decrypted only to learn whether it is empty, which
                        // chooses the update call further down.
                        existingTempCode = AppilcationHelper.Decrypt(drTempCode.Field<string>("TempCode"));
                    }

                    if (tempCodeFound)
                    {
                        // Update Date/time
                        if (QRCodeimage.IsEmpty())
                        {
                            // For a code-based request on an existing row, this first blanks the
                            // stored code and stamps the current local time; the new code and
                            // expiry are written below.
                            var uTime = DateTime.Now;
                            da.UpdateTempCodeDateTime(
                                string.Empty,
                                uTime,
                                uniqueCustomerIdentifier,
                                DevelopmentHelper.Reflection("N35ULY0xC446QD77"));
                        }
                    }

                    string authEmail = string.Empty;
                    AuthMethod authMethod;

                    // Code lifetime in minutes, read from the server parameters with a default of
                    // 10, so with the default a code saved now expires ten minutes after
                    // GetCurrentTimexx.
                    tempCodeTTl = Convert.ToInt32(_serverPropertyMgr.GetValue(
                        authEmail,
                        DevelopmentHelper.Reflection("N35ULY0xC446QD85"),
                        QlmMessages.AUTH__SERVER_PARAMS_KEYS, 10));

                    // A QR image selects Microsoft_Authenticator even when a mobile number is
                    // given; otherwise an empty mobile selects Email and a non-empty one SMS. The
                    // choice is stored in the row as an int.
                    if (QRCodeimage.NotEmpty())
                        authMethod = AuthMethod.Microsoft_Authenticator;
                    else if (customerMobile.IsEmpty())
                        authMethod = AuthMethod.Email;
                    else
                        authMethod = AuthMethod.SMS;

                    //Save the Temp. code
                    if (!tempCodeFound)
                        da.Insert(uniqueCustomerIdentifier, tempCode, CalCulationHelper.GetCurrentTimexx().AddMinutes(
tempCodeTTl), 0, DevelopmentHelper.Reflection("N35ULY0xC446QD77"), (int)authMethod, encryptedKey);
                    else
                    {
                        // An existing row with an empty code gets UpdateAuthSubType, which also
                        // writes the method and key, but only when an encryptedKey is supplied;
                        // every other existing row only has its code and expiry replaced.
                        if (drTempCode is not null && existingTempCode.IsEmpty() && !encryptedKey.IsEmpty())
                            da.UpdateAuthSubType(tempCode, CalCulationHelper.GetCurrentTimexx().AddMinutes(tempCodeTTl), ((int)authMethod),
encryptedKey, uniqueCustomerIdentifier, DevelopmentHelper.Reflection("N35ULY0xC446QD77"));
                        else
                            da.UpdateTempCodeDateTime(tempCode, CalCulationHelper.GetCurrentTimexx().AddMinutes(tempCodeTTl), uniqueCustomerIdentifier,
DevelopmentHelper.Reflection("N35ULY0xC446QD77"));
                    }

                    // Set once the row is written, so the clearing step below runs even when
                    // sending fails.
                    tempCodeSaved = true;

                    bool accessTokenValid = true;
                    // With an access token, the email that Get365UserEMail returns must equal
                    // email ignoring case; otherwise ERRC__10037 is added and nothing is sent,
                    // while the saved code stays in the table.
                    if (!accessToken.IsEmpty())
                    {
                        string returnedEmail = CRMUtils.Work365().Get365UserEMail(accessToken, authProvider).Result;
                        if (string.Compare(returnedEmail, email, true) != 0)
                        {
                            isResult.AddErrorInfo(QlmMessages.ERRC__10037);
                            accessTokenValid = false;
                        }
                    }

                    if (accessTokenValid)
                    {
                        // SMS is tried first and email second. The SMS error is added only when
                        // both fail, next to the error that SendCodeByEmail has already recorded.
                        if (!customerMobile.IsEmpty() && authMethod != AuthMethod.Microsoft_Authenticator)
                        {
                            if (SendCodeBySMS(customerMobile, uniqueCustomerIdentifier, tempCode, out smsMessage, out smsError))
                            {
                                isResult.AddInformationInfo(QlmMessages.RESULT__AUTH_CODE_SENT_BY_SMS.F(customerMobile));
                                sentBySms = true;
                                isResultOK = true;
                            }
                            else if (SendCodeByEmail(email, emailTemplate, uniqueCustomerIdentifier, tempCode, isResult, QRCodeimage).result)
                            {
                                isResultOK = true;
                            }
                            else
                            {
                                isResult.AddErrorInfo(smsMessage, (int)smsError);
                            }
                        }
                        else
                        {
                            // The email path also serves the authenticator method, where tempCode
                            // is empty and the QR image goes into the template.
                            isResultOK = SendCodeByEmail(email, emailTemplate, uniqueCustomerIdentifier, tempCode, isResult, QRCodeimage).result;
                        }
                    }

                    // After an authenticator request the row's code is blanked and its time set to
                    // now, whether or not the email went out.
                    if (tempCodeSaved && QRCodeimage.NotEmpty())
                    {
                        var clearTime = DateTime.Now;
                        da.UpdateTempCodeDateTime(string.Empty, clearTime, uniqueCustomerIdentifier, DevelopmentHelper.Reflection("N35ULY0xC446QD77"));
                    }
                }
                else
                {
                    isResult.AddErrorInfo(QlmMessages.ERRC__9999_VERIFY_LOG_FILES);
                }
            }
            catch (Exception ex)
            {
                // Any exception, for example from the database or the token lookup, becomes an
                // error entry, and the method returns false unless a send had already succeeded.
                isResult?.AddErrorInfo(ex.ErrorFormatMessage());
            }
            finally
            {
                isResult.Complete();
            }

            return isResultOK;
        }

        /// <summary>
        /// Draws a number from RandomNumberGenerator, at least 1000 and below 999999, and formats
        /// it with the format string returned by DevelopmentHelper.Reflection.
        /// </summary>
        static string GenerateTempCode()
        {
            int maxRandom = RandomNumberGenerator.GetInt32(1000, 999999);
            return maxRandom.ToString(DevelopmentHelper.Reflection("N35ULY0xC446QD34"));
        }

        /// <summary>
        /// Sends the code or QR image as a template email and reports the outcome to isResult,
        /// using code 2100 for failures. The returned result stays false when an exception occurs
        /// before SendTemplateMail returns.
        /// </summary>
        SoSendMailResult SendCodeByEmail(string targetEmail, string emailTemplate, string uniqueCustomerIdentifier,
            string tempCode, Brilanor.IsResult isResult, string QRCodeimage)
        {
            SoSendMailResult smr = new SoSendMailResult();
            smr.result = false;
            try
            {
                // The SMTP method comes from server properties, falling back to a default supplied
                // by DevelopmentHelper.Reflection.
                string smtpMethod = _serverPropertyMgr.GetValue(string.Empty, @DevelopmentHelper.Reflection("N35ULY0xC446QD91"),
                    DevelopmentHelper.Reflection("N35ULY0xC446QD100"), DevelopmentHelper.Reflection("N35ULY0xC446QD87"));
                // The mail manager gets its own QlmServerPropertyMgr on the same connection
                // string, and its _connectionString field is set before sending.
                var eml = new QlmEmailTemplatesMgr(new QlmServerPropertyMgr(_connectionString), _communicationEncryptionKey, smtpMethod);

                eml._connectionString = _connectionString;
                smr = eml.SendTemplateMail(emailTemplate, targetEmail, uniqueCustomerIdentifier, tempCode, _logingLevel, QRCodeimage);

                if (smr.result)
                    isResult.AddInformationInfo(QlmMessages.RESULT__AUTH_CODE_SENT_BY_EMAIL.F(targetEmail));
                else
                    isResult.AddErrorInfo(smr.errorMessage, 2100);
            }
            catch (Exception ex)
            {
                string msg = QlmMessages.RESULT__ERROR_EMAIL_SENDING.F(targetEmail, ex.ErrorFormatMessage());
                isResult.AddErrorInfo(msg, 2100);
            }

            return smr;
        }

        /// <summary>
        /// Function to Send Sms.
        /// </summary>
        /// <param name="customerMobile"> MobileNumber</param>
        /// <param name="tempCode"> Verification Code</param>
        /// <param name="errorMessage"> Error Message</param>
        /// <param name="errorCode"> Error Code</param>
        bool SendCodeBySMS(
            string customerMobile,
            string uniqueCustomerIdentifier,
            string tempCode,
            out string errorMessage,
            out EServerErrorCode errorCode)
        {
            // Returns true only when SendSms reports success. On failure, errorCode tells whether
            // the service was not configured or the send failed, and errorMessage carries the
            // detail.
            bool result = false;
            errorMessage = string.Empty;
            errorCode = EServerErrorCode.NoError;
            try
            {
                // The account id, sender number and auth token are read from the same property
                // section, each defaulting to an empty string.
                string accountSid = _serverPropertyMgr.GetValue(
                    string.Empty,
                    DevelopmentHelper.Reflection("N35ULY0xC446QD93"),
                    DevelopmentHelper.Reflection("N35ULY0xC446QD92"),
                    "");

                string fromNumber = _serverPropertyMgr.GetValue(
                    string.Empty,
                    DevelopmentHelper.Reflection("N35ULY0xC446QD93"),
                    DevelopmentHelper.Reflection("N35ULY0xC446QD83"),
                    "");

                string authToken = _serverPropertyMgr.GetValue(
                    string.Empty,
                    DevelopmentHelper.Reflection("N35ULY0xC446QD93"),
                    QlmMessages.AUTH__TWILIO_AUTH_TOKEN,
                    "");

                // If any of the three is empty, no message is attempted and the caller falls back
                // to email.
                if (accountSid.IsEmpty() || authToken.IsEmpty() || fromNumber.IsEmpty())
                {
                    errorMessage = QlmMessages.ERRC__SMS_NOT_CONFIGURED;
                    errorCode = EServerErrorCode.Sms_Error_NotConfigured;
                    return false;
                }

                QlmSms qlmSms = new QlmSms(accountSid, authToken);
                qlmSms.SetFromNumber(fromNumber);

                string smsInfo;
                // The message text is RESULT__AUTH_CODE_SMS filled with the code; SendSms fills
                // errorMessage when it fails.
                if (qlmSms.SendSms(customerMobile,
                    QlmMessages.RESULT__AUTH_CODE_SMS.F(tempCode), out smsInfo, out errorMessage))
                {
                    result = true;
                }
                else
                {
                    errorCode = EServerErrorCode.Sms_Error_Sending;
                }
            }
            catch (Exception ex)
            {
                // An exception is reported like a failed send, so the caller still tries email.
                errorCode = EServerErrorCode.Sms_Error_Sending;
                errorMessage = ex.ErrorFormatMessage();
            }

            return result;
        }
    }
}
