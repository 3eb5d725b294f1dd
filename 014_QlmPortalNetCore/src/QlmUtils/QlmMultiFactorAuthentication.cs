/*
 * Issues a multi-factor authorization code for a customer identifier. It generates a four-digit
 * code, or none when a QR image is supplied, and records it with an expiry and delivery method in
 * the temporary-code table. It then delivers the code by SMS through Twilio or by templated
 * e-mail, or returns it in the result when the caller's access token belongs to the given e-mail.
 * SendAuthorizationCode drives the flow and calls the two private senders, falling back from SMS
 * to e-mail. Every outcome is written into the supplied result writer inside one
 * MfaSendAuthorizationCode element.
 */
using System;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Security.Cryptography;

namespace QlmUtils {
    public class QlmMultiFactorAuthentication {
        /// <summary>
        /// Source of server settings: code lifetime, license server name and Twilio credentials are
        /// all read through it at send time.
        /// </summary>
        QlmServerUtils.QlmServerPropertyMgr mServerPropertyMgr;


        string mCommunicationEncryptionKey;
        string mConnectionString;
        int mLoggingLevel;
        QlmServerHelper.QlmContext qlmContext;
        /// <summary>
        /// Static, so one lock is shared by every instance and every customer identifier, not only
        /// by concurrent requests for the same one.
        /// </summary>
        static readonly object codeLock = new object();

        public QlmMultiFactorAuthentication(QlmServerHelper.QlmContext qlmContext, QlmServerUtils.QlmServerPropertyMgr serverPropertyMgr, string communicationEncryptionKey, string connectionString, int loggingLevel) {
            mServerPropertyMgr = serverPropertyMgr;

            this.qlmContext = qlmContext;
            mCommunicationEncryptionKey = communicationEncryptionKey;
            mConnectionString = connectionString;
            mLoggingLevel = loggingLevel;
        }


        /// <summary>
        /// Returns true only when the code was delivered by SMS or e-mail, and sentBySms is true
        /// only when the SMS send succeeded. It stays false when the code is returned through the
        /// access-token path, when the identifier is empty, or on any exception, whose message
        /// becomes the result error.
        /// </summary>
        public bool SendAuthorizationCode(string uniqueCustomerIdentifier, string customerMobile, string email, string emailTemplate, string accessToken, QlmLicenseLib.EAuthProvider authProvider, Brilanor.IsResult isResult, out bool sentBySms, string QRCodeimage, string encryptedKey) {
            bool result = false;
            sentBySms = false;
            try {
                isResult.WriteStartElement("MfaSendAuthorizationCode");
                if (!String.IsNullOrEmpty(uniqueCustomerIdentifier))
                {
                    // Dashes are stripped before lookup and storage, so "AB-12" and "AB12" address
                    // the same row.
                    uniqueCustomerIdentifier = uniqueCustomerIdentifier.Replace("-", ""); // remove dashes

                    var authorizationCode = string.Empty;
                    if (string.IsNullOrEmpty(QRCodeimage)) // it means that is for SMS or Email OTP, so we have to calculate the Auth code
                    {
                        authorizationCode = GenerateRandomCode();
                    }

                    CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter dbAdapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
                    if (!string.IsNullOrEmpty(mConnectionString))
                    {
                        dbAdapter.Connection.ConnectionString = mConnectionString;
                    }


                    var exist = false;

                    // The e-mail's code is looked up and stored under one lock: two sends at once for one e-mail each stored a code.
                    System.Threading.Monitor.Enter(codeLock);
                    // Only a row whose TempCode column is empty counts as existing; without one, a
                    // new row is inserted below.
                    var row = dbAdapter.GetDataByActivationKey(uniqueCustomerIdentifier).AsEnumerable().FirstOrDefault(r => r.Field<string>("TempCode") == "");
                    var tempCode = string.Empty;
                    if (row != null) {
                        exist = true;
                        // tempCode receives the stored AuthorizationCode as it was before the
                        // clearing update below, so it still reflects the earlier code.
                        tempCode = row["AuthorizationCode"].ToString();
                    }

                    if (exist) {
                        if (string.IsNullOrEmpty(QRCodeimage)) {
                            DateTime defaultValue;
                            defaultValue = IsUtils.IsDate.MinSqlValue;
                            // For an SMS or e-mail code, the previous code is first blanked and
                            // its expiry set to the minimum SQL date, before the new code is
                            // written below.
                            dbAdapter.UpdateAuthCodeField("", defaultValue, uniqueCustomerIdentifier, "AuthTempCodeId");
                        }
                    }

                    string newAuthCodeTimestampStr = string.Empty;
                    // Lifetime in minutes, 180 when the property is unset; the expiry is UTC now
                    // plus this, so a send at 10:00 UTC expires at 13:00 UTC by default.
                    int authCodeDurationMinutes = mServerPropertyMgr.GetServerProperty(newAuthCodeTimestampStr, "ServerPropertyName", "MfaAuthCodeActiveTime", 180);
                    QlmLicenseLib.AuthMethod authMethod;
                    bool useAccountSetting = false;
                    // Method precedence: a QR image wins over a mobile number, and e-mail applies
                    // only when there is neither.
                    if (!string.IsNullOrEmpty(QRCodeimage)) // it means an email with a QR code image
                    {
                        authMethod = QlmLicenseLib.AuthMethod.QRCode;
                    } else if (string.IsNullOrEmpty(customerMobile)) // no SMS, email authorization code is to be sent
                    {
                        authMethod = QlmLicenseLib.AuthMethod.Email;
                    } else {
                        authMethod = QlmLicenseLib.AuthMethod.Sms;
                    }


                    if (!exist) {
                        dbAdapter.Insert(uniqueCustomerIdentifier, authorizationCode, DateTime.UtcNow.AddMinutes(authCodeDurationMinutes), 0, "AuthTempCodeId", (int)authMethod, encryptedKey);
                        useAccountSetting = true;
                    } else {
                        // The extended update also rewrites the method and encryptedKey, and is
                        // used only when the stored code was empty and a key is supplied;
                        // otherwise only the code and expiry change.
                        if (row != null && string.IsNullOrEmpty(tempCode) && !string.IsNullOrEmpty(encryptedKey)) {
                            dbAdapter.UpdateAuthCodeFieldEx(authorizationCode, DateTime.UtcNow.AddMinutes(authCodeDurationMinutes), (int)authMethod, encryptedKey, uniqueCustomerIdentifier, "AuthTempCodeId");
                        } else {
                            dbAdapter.UpdateAuthCodeField(authorizationCode, DateTime.UtcNow.AddMinutes(authCodeDurationMinutes), uniqueCustomerIdentifier, "AuthTempCodeId");
                        }
                        useAccountSetting = true;
                    }
                    // Released before any network send, so slow SMS or mail delivery does not
                    // block other requests; the finally block covers exceptions thrown while the
                    // lock is held.
                    System.Threading.Monitor.Exit(codeLock);

                    bool sendEmail = true;
                    if (!string.IsNullOrEmpty(accessToken)) {
                        // verify requesting the activation key is the same user as the logged-in user
                        if (string.Compare(new QlmAuthentication.QlmAuthenticationMgr().GetUserEmail(accessToken, authProvider), email, true) == 0) {
                            isResult.WriteResultEx("MfaChallengeEmail", authorizationCode);
                            sendEmail = false;
                        }
                    }


                    if (sendEmail) {
                        // The SMS branch needs a mobile number and a non-QR method. If SMS fails,
                        // e-mail is tried, and only when both fail is the SMS error reported. The
                        // e-mail sender writes its own success or error into isResult as well.
                        if (!string.IsNullOrEmpty(customerMobile) && !IsUtils.IsMiscPT.CompareFlag((int)authMethod, (int)QlmLicenseLib.AuthMethod.QRCode)) {
                            if (!SendAuthorizationCodeByMobile(customerMobile, uniqueCustomerIdentifier, authorizationCode, out string errorMessage, out QlmLicenseLib.EServerErrorCode errorCode)) {
                                if (!SendAuthorizationCodeByEmail(email, emailTemplate, uniqueCustomerIdentifier, authorizationCode, isResult, QRCodeimage).result) {
                                    isResult.WriteError(errorMessage, (int)errorCode);
                                } else {
                                    result = true;
                                }
                            } else {
                                isResult.WriteResult(string.Format(QlmUtils.Res_AuthorizationCodeTexted, customerMobile));
                                sentBySms = true;
                                result = true;
                            }
                        } else {
                            result = SendAuthorizationCodeByEmail(email, emailTemplate, uniqueCustomerIdentifier, authorizationCode, isResult, QRCodeimage).result;
                        }
                    }
                    if (useAccountSetting)
                    {
                        if (!string.IsNullOrEmpty(QRCodeimage)) // it means an email with a QR code image
                        {
                            // A QR-code entry is blanked after this request whether or not the
                            // e-mail succeeded, and even when the inline token path skipped
                            // sending.
                            dbAdapter.UpdateAuthCodeField("", IsUtils.IsDate.MinSqlValue, uniqueCustomerIdentifier, "AuthTempCodeId");
                        }
                    }
                }
                else {
                    isResult.WriteError("Missing activationKey, cannot send the authorization code.");
                }
            } catch (Exception ex) {
                isResult.WriteError(ex.Message);
            } finally {
                // IsEntered guards the release, so the lock is freed after an exception between
                // Enter and Exit but is not released twice on the normal path.
                if (System.Threading.Monitor.IsEntered(codeLock)) System.Threading.Monitor.Exit(codeLock);
                isResult.WriteFullEndElement();
            }

            return result;
        }


        private static string GenerateRandomCode() {
            // The upper bound is exclusive, so codes range from 1000 to 9998; the invariant
            // culture keeps plain digits.
            return RandomNumberGenerator.GetInt32(1000, 9999).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the template manager's result. If that call throws, the error is written and the
        /// returned object keeps result false.
        /// </summary>
        private IsUtils.SoSendMailResult SendAuthorizationCodeByEmail(string email, string emailTemplate, string activationKey, string authorizationCode, Brilanor.IsResult isResult, string QRCodeImage) {
            IsUtils.SoSendMailResult ret = new IsUtils.SoSendMailResult();
            ret.result = false;

            try {
                // The license server name defaults to this machine's name when the property is
                // unset.
                string licenseserverdb = mServerPropertyMgr.GetServerProperty(string.Empty, "ServerPropertyName", "SwitchboardLicenseServer", System.Environment.MachineName);
                ret = new QlmServerUtils.QlmEmailTemplatesMgr(new QlmServerHelper.QlmContext(mConnectionString), mCommunicationEncryptionKey, licenseserverdb) { ConnectionString= mConnectionString}.EmailAuthorizationCode(emailTemplate, email, activationKey, authorizationCode, mLoggingLevel, QRCodeImage);
                if (ret.result) {
                    isResult.WriteResult(string.Format(QlmUtils.Res_AuthorizationCodeEmailed, email));
                } else {
                    isResult.WriteError(ret.errorMessage, (int)QlmLicenseLib.QlmErrorConsts.ServerErrorCode.FailedToSendEmail);
                }
            } catch (Exception ex) {
                string errormessage = string.Format(QlmUtils.Res_FailedToSendEmail, email, ex.Message);
                isResult.WriteError(errormessage, (int)QlmLicenseLib.QlmErrorConsts.ServerErrorCode.FailedToSendEmail);
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when Twilio accepts the message; otherwise errorMessage and errorCode
        /// say why, and errorCode stays Success only on the true path.
        /// </summary>
        private bool SendAuthorizationCodeByMobile(string mobile, string activationKey, string authorizationCode, out string errorMessage, out QlmLicenseLib.EServerErrorCode errorCode) {
            string twilioSID;
            string twilioAT;
            string twilioPhone;
            bool retValue = false;
            errorMessage = string.Empty;
            errorCode = QlmLicenseLib.EServerErrorCode.Success;

            try {
                twilioSID = mServerPropertyMgr.GetServerProperty(string.Empty, "ServerPropertyName", "Twilio_AccountSID", "");
                twilioAT = mServerPropertyMgr.GetServerProperty(string.Empty, "ServerPropertyName", "Twilio_AccountAuthToken", "");
                twilioPhone = mServerPropertyMgr.GetServerProperty(string.Empty, "ServerPropertyName", "Twilio_Phone", "");

                // All three settings must be non-empty; a missing one fails with
                // MFATwilioServerPropertiesMissing before any network call.
                if (string.IsNullOrEmpty(twilioSID) || string.IsNullOrEmpty(twilioAT) || string.IsNullOrEmpty(twilioPhone)) {
                    errorMessage = QlmUtils.Res_SMS_MissingConfiguration;
                    errorCode = QlmLicenseLib.EServerErrorCode.MFATwilioServerPropertiesMissing;
                } else {
                    var twilioSms = new QlmTwilio.QlmSms(twilioSID, twilioAT) { FromPhoneNubmer = twilioPhone };
                    string message;
                    // Send's own error text goes straight into errorMessage, which the caller
                    // reports only if the e-mail fallback also fails.
                    if (twilioSms.Send(mobile, String.Format("Your authorization code is: {0}", authorizationCode), out message, out errorMessage)) {
                        retValue = true;
                    } else {
                        errorCode = QlmLicenseLib.EServerErrorCode.MFATwilioFailedToSendMessage;
                    }
                }
            } catch (Exception ex) {
                errorCode = QlmLicenseLib.EServerErrorCode.MFATwilioFailedToSendMessage;
                errorMessage = ex.Message;
            }
            return retValue;
        }
    }
}
