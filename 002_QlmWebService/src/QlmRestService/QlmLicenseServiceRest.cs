/*
 * Handles three HTTP license operations (extending a maintenance plan, releasing a license and
 * revoking a license), plus two small helpers. Each handler follows the same path. It logs a start
 * event, checks a server property that enables the operation, and parses the request URL into a
 * Hashtable. It then picks the commerce provider named in the request or the default one, creates
 * an ECommerceProvider, opens its response with WriteStart and authenticates, then performs the
 * action and writes the reply. Errors are caught and logged, and a finally block calls WriteEnd on
 * any provider that was created and logs a closing event. No state is kept between calls;
 * everything flows through the QlmContext and its HttpContext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using QlmServerHelper;
using Constants = QlmServerHelper.Constants;
using QlmServerUtils;
using QlmWebService;
using Brilanor;
using PropConstants = QlmWebService.Constants.PropConstants;
using Properties = QlmWebService.Properties;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Extends the maintenance plan for the activation code in the request. It either stores
        /// the plan date given in the request or computes one as today plus a configured period.
        /// The outcome of SetMaintenancePlan is written back through the commerce provider.
        /// </summary>
        public static void EnableMaintenancePlan(QlmContext qlmContext)
        {
            HttpContext httpContext = QlmContext.GetCurrentContext(qlmContext);

            string maintanencePlanStartDate = string.Empty;
            string commerceProvider = null;

            ECommerceProvider eServices = null;

            string sErrorMessage = string.Empty;

            // The value read here is passed as the date format argument to both ParseUrl and
            // ExtractArguments, falling back to the configured dateFormat setting.
            maintanencePlanStartDate = GetServerProperty(qlmContext, PropConstants.communicationcode_maintanenceplanstartdate, Properties.Settings.Default.dateFormat);

            // This check sits outside the try block. On failure the method returns with nothing
            // written to the response and no log events, because neither the catch nor the finally
            // is entered.
            if (!CheckLicense(null, out sErrorMessage))
            {
                return;
            }

            try
            {
                LogEvent(qlmContext, Constants.fileDesc, 585, QlmEventType.Information, Constants.emptyString, string.Empty, Constants.svcStarted);

                LogContextData(qlmContext);

                // The gate defaults to true when the server property is not set. Throwing here
                // routes the message to the catch block, which writes it directly to the
                // HttpContext.
                Boolean enableMaintenancePlan = GetServerProperty(qlmContext, PropConstants.communicationcode_allowrenewmaintenanceplanhttp, true);
                if (!enableMaintenancePlan)
                    throw new Exception("EnableMaintenancePlan not allowed");

                string value = string.Empty;

                // ParseUrl returns null when the parameters cannot be parsed, and then value
                // carries the text placed in the error. On success, any non-empty value is only
                // logged as information.
                Hashtable ht = QlmProvider.ParseUrl(httpContext, maintanencePlanStartDate, ref value);

                if (ht == null)
                    throw new Exception(string.Format(R.TO9_URLParametersError, value));

                if ( (value?.Length ?? 0) > 0 )
                {
                    LogEvent(qlmContext, Constants.fileDesc, 1020, QlmEventType.Information, Constants.emptyString, string.Empty, value);
                }

                commerceProvider = string.Empty;

                // A commerce code in the request takes precedence. A missing or whitespace-only
                // code falls back to the server's default provider.
                if (ht.ContainsKey(PropConstants.extra_paramkey_commercecode))
                    commerceProvider = (string)ht[PropConstants.extra_paramkey_commercecode];

                if (QlmStringHelper.IsNullOrWhiteSpace(commerceProvider))
                {
                    commerceProvider = GetDefaultCommerceProvider(qlmContext);
                }

                QlmProviderCreator qpc = new QlmProviderCreator();

                eServices = qpc.GetECommerceProvider(qlmContext, httpContext, commerceProvider, Global.RefreshExtensions);

                eServices.HttpApiVersion = GetHttpApiVersion(qlmContext);

                // WriteStart must come before any WriteError or WriteMessage on the provider. The
                // matching WriteEnd is in the finally block, so it also runs after the early
                // return below.
                eServices.WriteStart(ECommerceProvider.EWriteType.RenewMaintenance);

                if (!AuthenticateEcommerceProvider(qlmContext, eServices)) return;

                // HMAC validation runs only when IsMethodListed is true. On failure the error is
                // written through the provider and then thrown, so the catch block also writes the
                // same message directly to the HttpContext.
                if (IsMethodListed(qlmContext, Constants.emptyString))
                {
                    string errorMessage = string.Empty;
                    if ((!ValidateHmacRequest(qlmContext, eServices, out errorMessage)))
                    {
                        eServices.WriteError(errorMessage, (int)QlmLicenseLib.EServerErrorCode.RequestBlocked_AuthenticationError);
                        LogEvent(qlmContext, Constants.fileDesc, 11000, QlmEventType.Error, Constants.emptyString, string.Empty, errorMessage);
                        throw new Exception(errorMessage);
                    }
                }

                string errorMessage2;
                if ((!ValidateQlmExtensionLicenseInHttpMethod(qlmContext, eServices, httpContext, commerceProvider, out errorMessage2)))
                {
                    throw new Exception(errorMessage2);
                }

                int licenseKeyIndex = -1;
                string activationKey = string.Empty;
                int number_of_activations_j = -1;
                int number_of_days_j = -1;
                string qlmVersion = GetServerQlmVersion(qlmContext);
                int[] productVersions_j = null;
                string licenseConfigName = string.Empty;
                bool update_decorators = true;

                // ExtractArguments fills the ref variables from the request using the same date
                // format; number_of_days_j is replaced on the next lines.
                eServices.ExtractArguments(httpContext, maintanencePlanStartDate, ref licenseKeyIndex, ref number_of_activations_j, ref number_of_days_j,
                                  ref commerceProvider, ref qlmVersion, ref productVersions_j, ref activationKey,
                                  ref licenseConfigName, ref update_decorators);

                // The activation code is read from the query string under the key name the
                // provider reports in IpnKeyForActivationKey, so different providers can use
                // different parameter names.
                String activationCode = RequestQueryString(HttpRequestHelper.GetHttpRequest(httpContext), eServices.IpnKeyForActivationKey);

                // The period comes from the server property, or from the
                // maintenancePlanPeriodInDays setting if the property is absent. A request
                // parameter then overrides it. For example, with a server value of 365, a request
                // value of "30" gives 30 and "abc" fails int.Parse and leaves 365.
                number_of_days_j = GetServerProperty(qlmContext, PropConstants.communicationcode_maintenanceplanperiodindays, Properties.Settings.Default.maintenancePlanPeriodInDays);

                if (ht.ContainsKey(PropConstants.extra_paramkey_maintenanceperioddays))
                {
                    try
                    {
                        number_of_days_j = int.Parse((string)ht[PropConstants.extra_paramkey_maintenanceperioddays]);
                    }
                    catch
                    {
                    }
                }

                DateTime date_of_activation = DateTime.MinValue;

                // If the stored value is not a DateTime the cast throws and is swallowed, leaving
                // MinValue, which selects the computed date below.
                if (ht.ContainsKey(PropConstants.extra_paramkey_dateofactivation))
                {
                    try
                    {
                        date_of_activation = (DateTime)ht[PropConstants.extra_paramkey_dateofactivation];
                    }
                    catch
                    {
                    }
                }

                DateTime dateOfactivation;

                // MinValue means no usable date was supplied, so the plan date becomes today plus
                // the period, for example today plus 365 days. A supplied date is used as-is and
                // the period is ignored.
                if (date_of_activation == DateTime.MinValue)
                {
                    dateOfactivation = DateFormatHelper.Date;
                    dateOfactivation = dateOfactivation.AddDays(number_of_days_j);
                }
                else
                    dateOfactivation = date_of_activation;

                string strReply = string.Empty;

                if ((!SetMaintenancePlan(qlmContext, activationCode, dateOfactivation, out strReply)))
                    eServices.WriteMessage(strReply);
                else
                    eServices.WriteMessage(strReply);
            }

            catch (Exception ex)
            {
                // Errors are written raw to the HttpContext rather than through the provider, so
                // they appear even when the provider was never created.
                HttpContextWrite(httpContext, ex.Message);
                LogEvent(qlmContext, Constants.fileDesc, 550, QlmEventType.Error, Constants.emptyString, string.Empty, ex.Message);
            }
            finally
            {
                // eServices is still null when the failure happened before the provider was
                // created, and then there is no response to close.
                if (eServices != null)
                {
                    eServices.WriteEnd();
                }
                LogEvent(qlmContext, Constants.fileDesc, 590, QlmEventType.Information, Constants.emptyString, string.Empty, Constants.svcStatus);
            }
        }

        /// <summary>
        /// Wraps an error message and numeric error code in an element named by
        /// activationKeyElement and returns the serialized text. The release handler uses it to
        /// build its failure replies.
        /// </summary>
        private static string BuildErrorXml(string message, QlmLicenseLib.EServerErrorCode errorCode)
        {
            string strReply = string.Empty;
            Brilanor.IsResult isResult = new Brilanor.IsResult();

            try
            {
                isResult.WriteStartElement(Constants.activationKeyElement);
                isResult.WriteError(message, (int)errorCode);
            }
            catch
            {
            }
            finally
            {
                // Running in finally means the element is closed and the text produced even if
                // WriteStartElement or WriteError threw, so the caller always receives a string.
                isResult.WriteFullEndElement();

                strReply = isResult.ToString();
            }

            return strReply;
        }

        /// <summary>
        /// Release the license for a given key
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="writeResponse"></param>
        /// <returns></returns>
        public static string ReleaseLicenseHttp(QlmContext qlmContext, bool writeResponse)
        {
            // Releases the activation key in the request, optionally requiring provider
            // authentication and an offline deactivation code, and returns the reply. When
            // writeResponse is false, replies are only returned and not written, except in the
            // catch block.
            HttpContext httpContext = qlmContext.HttpContext;
            string reply = string.Empty;
            ECommerceProvider eServices = null;


            try
            {
                LogEvent(qlmContext, Constants.fileDescRelease, 1445, QlmEventType.Information, Constants.emptyString, string.Empty, Constants.svcStartedRelease);

                LogContextData(qlmContext);

                string dateFormat = GetServerProperty(qlmContext, PropConstants.communicationcode_sessiondateformat, Properties.Settings.Default.dateFormat);

                // Unlike the other gates, this one falls back to the enableReleaseKeyHttp setting
                // when the server property is absent.
                if (!GetServerProperty(qlmContext, PropConstants.communicationcode_allowreleasekeyhttp, Properties.Settings.Default.enableReleaseKeyHttp))
                    throw new Exception(R.SVC_8);

                string surlExtra = string.Empty;
                // On a parse failure the formatted error is logged and returned without being
                // written to the response, since no provider exists yet.
                Hashtable htExtra = QlmProvider.ParseUrl(httpContext, dateFormat, ref surlExtra);

                if (htExtra == null)
                {
                    reply = string.Format(R.TO9_URLParametersError, surlExtra);
                    LogEvent(qlmContext, Constants.fileDescRelease, 1450, QlmEventType.Error, Constants.emptyString, string.Empty, reply);
                    return reply;
                }

                string activationKey = string.Empty;

                string enciphered_activationCode = string.Empty;
                string commerceProvider = string.Empty;
                string activation_generated_app_id = string.Empty;

                bool usePing;

                // Each value is taken only when its key is present and non-null. Otherwise
                // activationKey, the computer id and the codes stay empty strings.
                if (htExtra.ContainsKey(PropConstants.extra_paramkey_activationkey))
                {
                    object oActivationKey = htExtra[PropConstants.extra_paramkey_activationkey];
                    if (oActivationKey != null)
                    {
                        activationKey = (string)oActivationKey;
                    }
                }

                if (htExtra.ContainsKey(PropConstants.extra_paramkey_computerid))
                {
                    object o = htExtra[PropConstants.extra_paramkey_computerid];
                    if (o != null)
                    {
                        activation_generated_app_id = (string)o;
                    }
                }

                if (htExtra.ContainsKey(PropConstants.extra_paramkey_commercecode))
                {
                    commerceProvider = (string)htExtra[PropConstants.extra_paramkey_commercecode];
                }

                if (htExtra.ContainsKey(PropConstants.communicationcode_encipheredactivationcode))
                {
                    enciphered_activationCode = (string)htExtra[PropConstants.communicationcode_encipheredactivationcode];
                }

                // usePing defaults to true. A stored value that is not a bool makes the cast
                // throw, and the empty catch keeps true.
                usePing = true;

                if (htExtra.ContainsKey(PropConstants.extra_paramkey_usePing))
                {
                    try
                    {
                        usePing = (bool)htExtra[PropConstants.extra_paramkey_usePing];
                    }
                    catch
                    { }
                }

                if (QlmStringHelper.IsNullOrWhiteSpace(commerceProvider))
                {
                    commerceProvider = GetDefaultCommerceProvider(qlmContext);
                }

                // When this property is false, no provider is created or authenticated. Every
                // later reply then goes straight to the HttpContext, and only if writeResponse is
                // true.
                if ( GetServerProperty(qlmContext, PropConstants.communicationcode_couldremotereleasekey, true) )
                {
                    QlmProviderCreator qpc = new QlmProviderCreator();

                    eServices = qpc.GetECommerceProvider(qlmContext, httpContext, commerceProvider, Global.RefreshExtensions);

                    eServices.HttpApiVersion = GetHttpApiVersion(qlmContext);

                    eServices.WriteResponse = writeResponse;

                    eServices.WriteStart(ECommerceProvider.EWriteType.ReleaseLicense);

                    // A blank provider name, even after the default lookup, or a failed
                    // AuthenticateUser both reject the request. An empty authentication message is
                    // replaced by the SVC_10 resource before being wrapped as an error.
                    if (StringHelper.IsNullOrWhiteSpace(commerceProvider) || !eServices.AuthenticateUser(ref reply))
                    {
                        if (StringHelper.IsNullOrWhiteSpace(reply))
                            reply = GetResource(R.SVC_10);

                        reply = BuildErrorXml(reply, QlmLicenseLib.EServerErrorCode.RequestBlocked_AuthenticationError);

                        if (eServices != null)
                        {
                            eServices.WriteReleaseLicenseResponse(reply);
                        }
                        else
                        {
                            if (writeResponse)
                                HttpContextWrite(httpContext, reply);
                        }

                        LogEvent(qlmContext, Constants.fileDescRelease, 1455, QlmEventType.Error, Constants.emptyString, string.Empty, Constants.reasonInvalidManifestOrBadCredentials);
                        return reply;
                    }
                }

                // When offline release is enabled, the request must carry an enciphered code.
                // VerifyDeactivationCode must accept it for this activation key, computer id and
                // the configured communicationEncryptionKey. An empty code fails without calling
                // VerifyDeactivationCode.
                if ( GetServerProperty(qlmContext, PropConstants.communicationcode_offlinereleasekeyhttp, false) )
                {
                    if (enciphered_activationCode.Length == 0 || (!QlmLicenseLib.QlmMisc.VerifyDeactivationCode(activationKey, activation_generated_app_id, Properties.Settings.Default.communicationEncryptionKey, enciphered_activationCode)))
                    {
                        const QlmLicenseLib.EServerErrorCode errorCode = QlmLicenseLib.EServerErrorCode.License_WrongDeactivationVerificationCode;
                        string strReply = string.Format(R.EXTR_WrongVerificationCode, activationKey, activation_generated_app_id, enciphered_activationCode);

                        LogEvent(qlmContext, Constants.fileDescRelease, 9540, QlmEventType.Error, Constants.emptyString, string.Empty, strReply);

                        // The message is logged in plain form first and only then wrapped by
                        // BuildErrorXml, so the log holds readable text.
                        strReply = BuildErrorXml(strReply, errorCode);

                        if (eServices != null)
                        {
                            eServices.WriteReleaseLicenseResponse(strReply);
                        }
                        else
                        {
                            if (writeResponse)
                                HttpContextWrite(httpContext, strReply);
                        }

                        return strReply;
                    }
                }

                // The activation key is encrypted with the communication key before ReleaseKey is
                // called, and ReleaseKey sets reply through its out parameter.
                string data = QlmApp.EncryptData(activationKey, GetCommunicationEncryptionKey());
                ReleaseKey(qlmContext, PropConstants.communicationcode_releasekey, data, activation_generated_app_id, usePing, out reply);

                // The provider, when present, always receives the reply regardless of
                // writeResponse, because writeResponse was already copied to
                // eServices.WriteResponse.
                if (eServices != null)
                {
                    eServices.WriteReleaseLicenseResponse(reply);
                }
                else
                {
                    if (writeResponse)
                        HttpContextWrite(httpContext, reply);
                }
            }
            catch (Exception ex)
            {
                // The catch writes the exception message even when writeResponse is false. The
                // method then returns whatever reply held when the exception was raised, not the
                // message.
                String strReply = ex.Message;

                HttpContextWrite(httpContext, strReply);

                LogEvent(qlmContext, Constants.fileDescRelease, 1460, QlmEventType.Error, Constants.emptyString, string.Empty, ex.Message);
            }
            finally
            {
                if (eServices != null)
                {
                    eServices.WriteEnd();
                }
                LogEvent(qlmContext, Constants.fileDescRelease, 1465, QlmEventType.Information, Constants.emptyString, string.Empty, Constants.svcStatusRelease);
            }

            return reply;
        }


        /// <summary>
        /// Convenience overload that passes no provider, so one is created from the request's
        /// commerce code.
        /// </summary>
        public static void RevokeLicenseHttp(QlmContext qlmContext)
        {
            RevokeLicenseHttp(qlmContext, null);
        }

        /// <summary>
        /// Convenience overload that passes no extra parameters to merge into the parsed URL
        /// values.
        /// </summary>
        public static void RevokeLicenseHttp(QlmContext qlmContext, ECommerceProvider ep)
        {
            RevokeLicenseHttp(qlmContext, ep, null);
        }
        /// <summary>
        /// Revoke the license for a given key
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="ep"></param>
        /// <param name="nvc"></param>
        public static void RevokeLicenseHttp(QlmContext qlmContext, ECommerceProvider ep, NameValueCollection nvc)
        {
            // Revokes licenses matched by the provider's order and receipt ids and the request's
            // activation key. It sends a revocation notification on success and writes the reply
            // through the provider. A caller may supply both the provider and extra name/value
            // parameters.
            HttpContext httpContext = qlmContext.HttpContext;
            try
            {
                LogEvent(qlmContext, Constants.fileDescRevoke, 1545, QlmEventType.Information, Constants.emptyString, string.Empty, Constants.svcStartedRevoke);

                LogContextData(qlmContext);

                string dateFormat = GetServerProperty( qlmContext, PropConstants.communicationcode_sessiondateformat, Properties.Settings.Default.dateFormat );
                if (!GetServerProperty(qlmContext, PropConstants.communicationcode_allowrevokekeyhttp, true))
                    throw new Exception("RevokeLicenseHttp not allowed");

                // The caller's IP is checked against the trusted-IP list properties before any
                // parsing. A rejection throws, and when no provider was passed in, the catch block
                // only logs, so nothing is written to the response.
                if ((!IsCallerAllowed(qlmContext, GetRemoteIpAddress(qlmContext), Constants.fileDescRevoke,
                                           PropConstants.communicationcode_TrustedIpsForReleaseRevokeListHttp,
                                           PropConstants.communicationcode_StrictTrustedIpsForReleaseRevokeListHttp, out String sErrorMessage)))
                    throw new Exception(sErrorMessage);


                string surlExtra = string.Empty;
                Hashtable htExtra = QlmProvider.ParseUrl(httpContext, dateFormat, ref surlExtra);

                // The extra name/value pairs are merged into the parsed table after ParseUrl, so
                // they are visible to every lookup below.
                if (nvc != null && htExtra != null)
                    QlmProvider.TransferNvcToHashtable(nvc, htExtra);

                // The merge is skipped when the table is null, so this null check is reached.
                if (htExtra == null)
                {
                    LogEvent(qlmContext, Constants.fileDescRevoke, 1550, QlmEventType.Error, Constants.emptyString, string.Empty,
                                  string.Format(R.TO9_URLParametersError, surlExtra));
                    return;
                }

                string activationKey = string.Empty;
                if (htExtra.ContainsKey(PropConstants.extra_paramkey_activationkey))
                {
                    object o = htExtra[PropConstants.extra_paramkey_activationkey];
                    if (o != null)
                    {
                        activationKey = (string)o;
                        // The raw key is passed through ResolveConfigValue before use.
                        activationKey = ResolveConfigValue(activationKey);
                    }
                }

                string commerceProvider = string.Empty;
                if (htExtra.ContainsKey(PropConstants.extra_paramkey_commercecode))
                {
                    commerceProvider = (string)htExtra[PropConstants.extra_paramkey_commercecode];
                }

                if (StringHelper.IsNullOrWhiteSpace(commerceProvider))
                {
                    commerceProvider = GetDefaultCommerceProvider(qlmContext);
                }

                // A provider supplied by the caller is reused as-is. Only when none was given is
                // one created from the resolved commerce code.
                if ((ep == null))
                {
                    QlmProviderCreator qpc = new QlmProviderCreator();

                    ep = qpc.GetECommerceProvider(qlmContext, httpContext, commerceProvider, Global.RefreshExtensions);
                }

                ep.HttpApiVersion = GetHttpApiVersion(qlmContext);

                ep.WriteStart(ECommerceProvider.EWriteType.RevokeLicense);

                string sAuthenticationResult = string.Empty;

                // On failure the authentication text is written directly to the HttpContext, not
                // through the provider, and the method returns. The finally block still calls
                // WriteEnd.
                if (!ep.AuthenticateUser(ref sAuthenticationResult))
                {
                    HttpContextWrite(httpContext, sAuthenticationResult);

                    LogEvent(qlmContext, Constants.fileDescRevoke, 1555, QlmEventType.Error, Constants.emptyString, string.Empty, R.SVC_10);

                    return;
                }

                // HMAC validation applies only when IsMethodListed is true. A failure writes the
                // error through the provider and throws, so the catch block writes the message
                // through the provider again.
                if (IsMethodListed(qlmContext, Constants.emptyString))
                {
                    if (!ValidateHmacRequest(qlmContext, ep, out string strReply))
                    {
                        ep.WriteError(strReply, (int)QlmLicenseLib.EServerErrorCode.RequestBlocked_AuthenticationError);

                        LogEvent(qlmContext, Constants.fileDescRevoke, 11020, QlmEventType.Error, Constants.emptyString, string.Empty, strReply);

                        throw new Exception(strReply);
                    }
                }

                string reply = string.Empty;

                // removeAppInstances is read from a request field and defaults to true when the
                // field is absent; it is passed on to RevokeLicenseByKeys.
                bool removeAppInstances = QlmProvider.RequestGetFieldValue(HttpRequestHelper.GetHttpRequest(httpContext), PropConstants.customerportalcode_removeappinstances, true);
                bool revoked = RevokeLicenseByKeys(qlmContext, ep.OrderID, ep.ReceiptID, activationKey, removeAppInstances, out reply);

                if (revoked)
                {
                    // The notification is sent only when the revocation succeeded, but the reply
                    // is written through the provider in both cases.
                    SendLicenseEventNotification(qlmContext, ELicenseEvent.license_revoked, PropConstants.customerportalcode_revocationrecommended, activationKey, null);
                }

                ep.WriteReleaseLicenseResponse(reply);
                return;
            }
            catch (Exception ex)
            {
                // Any exception is logged, and its message is written through the provider when
                // one exists. Otherwise nothing reaches the response.
                LogEvent(qlmContext, Constants.fileDescRevoke, 1560, QlmEventType.Error, Constants.emptyString, string.Empty, ex.Message);

                if (ep != null)
                {
                    ep.WriteReleaseLicenseResponse(ex.Message);
                }
                return;
            }
            finally
            {
                if (ep != null)
                {
                    ep.WriteEnd();
                }
                LogEvent(qlmContext, Constants.fileDescRevoke, 1565, QlmEventType.Information, Constants.emptyString, string.Empty, Constants.svcStatusRevoke);
            }
        }

        /// <summary>
        /// Finds the activation keys for the provider's purchase. Keys are looked up by receipt id
        /// first, and by order id only when that yields null or an empty list. For example, a blank
        /// receipt id with order id "A1" uses the order lookup. When both ids are blank the result
        /// is null.
        /// </summary>
        private static List<string> GetActivationKeysForProvider( QlmContext qlmContext, ECommerceProvider eServices)
        {
            List<string> activationKeys = null;

            if (QlmStringHelper.IsNotNullOrWhiteSpace(eServices.ReceiptID))
            {
                activationKeys = GetActivationKeysFromReceiptID( qlmContext, eServices.ReceiptID, -1, string.Empty, string.Empty);
            }

            if (activationKeys == null || activationKeys.Count == 0)
            {
                if (QlmStringHelper.IsNotNullOrWhiteSpace(eServices.OrderID))
                {
                    activationKeys = GetActivationKeysFromOrderID(qlmContext, eServices.OrderID);
                }
            }
            return activationKeys;
        }
    }
}
