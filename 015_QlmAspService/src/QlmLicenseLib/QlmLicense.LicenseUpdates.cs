/*
 * Client-side calls that send license-update requests to a license web service and report whether
 * the server accepted them. Most public methods follow one path: checkLicense and setWebServiceUrl
 * run first, and identifying values are usually encrypted with the service public key. The request
 * then goes either to a non-SOAP overload, when isNonSoapWebServiceUrl says so, or to the SOAP
 * proxy from GetQlmWebService, whose task is waited on through Result. A WebException becomes a
 * response string through HandleWebException, and that string is parsed by isValidResponseEx into
 * a fresh license info object from objectBridge, which decides success. Most methods return a
 * bool; the version and license-info lookups return data read from the parsed object.
 */
using System;
using System.Net;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Returns the log text read from the parsed response, not a version. The latest version,
        /// download URL and notes come back through out parameters and are filled from the parsed
        /// reply only when it validates.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl,
            string activationKey, string computerKey,
            int productID, int majorVersion, int minorVersion,
            out string latestVersion, out string downloadUrl, out string notes,
            out string response)
        {
            string msg = string.Empty;

            // All out parameters are set before anything can throw, so callers see empty strings
            // on every failure path.
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            // Unlike most methods here, the license check and URL setup sit inside the outer try,
            // so any exception they raise ends up as exception XML in response instead of reaching
            // the caller.
            try
            {
                checkLicense();
                setWebServiceUrl(webServiceUrl);

                try
                {
                    // The non-SOAP overload fills the out parameters itself, but they are
                    // overwritten below with values from the parsed response when it validates.
                    if (isNonSoapWebServiceUrl(webServiceUrl))
                    {
                        response = GetEligibleVersion(getWebServiceNonSoap(webServiceUrl),
                                                        activationKey,
                                                        computerKey,
                                                                    productID, majorVersion, minorVersion,
                                                        out latestVersion,
                                                        out downloadUrl,
                                                        out notes);
                    }
                    else
                    {
                        var ws = GetQlmWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

                        response = ws.ActivateLicense(QlmWebServiceUtils.soapExtension,
                                                            activationKey,
                                                            computerKey,
                                                            wsUtils.encodeString(computerID),
                                                            wsUtils.encodeString(Environment.MachineName),
                                                            wsUtils.encodeString(productName)).Result.result;
                    }
                }
                catch (WebException ex)
                {
                    // The web error text takes the place of the server reply and still goes
                    // through the validation below, which decides whether the outputs are filled.
                    response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
                }

                // A new info object receives whatever isValidResponseEx parses from the response;
                // the error text it reports is kept in a local and not returned.
                ILicenseInfo licenseInfo = objectBridge.CreateLicenseInfoObject();
                string errorMsg = string.Empty;
                if (isValidResponseEx(response, ref licenseInfo, ref errorMsg))
                {
                    msg = objectBridge.GetLogs(licenseInfo);

                    latestVersion = objectBridge.GetLatestVersion(licenseInfo);
                    downloadUrl = objectBridge.GetDownloadUrl(licenseInfo);
                    notes = objectBridge.GetNotes(licenseInfo);
                }
            }
            catch (Exception ex)
            {
                // Any other failure overwrites response with exception XML; msg is still empty, so
                // the method returns an empty string.
                response = QlmExceptionHandler.createExceptionXml(ex);
            }

            return msg;
        }

        /// <summary>
        /// Returns true only when the service reply validates; the customer email is encrypted
        /// before it is sent on either path.
        /// </summary>
        public bool SubscribeToMailList(string webServiceUrl,
            string customerEmail, bool includeInMailList,
            out string response)
        {
            QlmWebService.QlmService ws = null;

            response = string.Empty;

            // These calls sit outside the try, so an exception from them, like any exception other
            // than WebException in the block below, reaches the caller.
            checkLicense();
            setWebServiceUrl(webServiceUrl);

            try
            {
                string cust_email = wsUtils.encryptString(customerEmail, wsUtils.getPublicKey(), encryptionEncoding);

                if (isNonSoapWebServiceUrl(webServiceUrl))
                {
                    response = SubscribeToMailList(getWebServiceNonSoap(webServiceUrl),
                                                        cust_email, includeInMailList);
                }
                else
                {
                    ws = GetQlmWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

                    // Result blocks until the SOAP call finishes, and the reply text is read from
                    // its response field.
                    response = ws.SubscribeToMailList(QlmWebServiceUtils.soapExtension,
                                                    cust_email, includeInMailList).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
            }

            // Success is judged only by whether the reply parses as valid; the parsed data and
            // error text are not passed back.
            ILicenseInfo licenseInfo = objectBridge.CreateLicenseInfoObject();
            string errorMsg = string.Empty;
            if (isValidResponseEx(response, ref licenseInfo, ref errorMsg))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Shorthand for UpdateLicenseInfoEx aimed at the main license table with no filter.
        /// </summary>
        public bool UpdateLicenseInfo(string webServiceUrl,
            string activationKey, string licenseData,
            out string response)
        {
            return UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, string.Empty, out response);
        }

        /// <summary>
        /// historyTable picks the message name sent to the service, so the same call updates either
        /// the license record or its history; filter is passed through unchanged.
        /// </summary>
        public bool UpdateLicenseInfoEx(string webServiceUrl,
            string activationKey, string licenseData, bool historyTable, string filter,
            out string response)
        {
            QlmWebService.QlmService ws = null;
            string messageName = string.Empty;
            response = string.Empty;

            checkLicense();
            setWebServiceUrl(webServiceUrl);

            try
            {
                // Only the activation key is encrypted; licenseData and filter are sent as given.
                string enc_activationKey = wsUtils.encryptString(activationKey, wsUtils.getPublicKey(), encryptionEncoding);

                // false gives UPDATE_LICENSE_INFO and true gives UPDATE_LICENSE_HISTORY_INFO; the
                // message name is used only on the SOAP path.
                messageName = (historyTable == false) ? QlmWebServiceMessages.UPDATE_LICENSE_INFO
                                                            : QlmWebServiceMessages.UPDATE_LICENSE_HISTORY_INFO;

                if (isNonSoapWebServiceUrl(webServiceUrl))
                {
                    // The non-SOAP overload receives historyTable itself instead of the chosen
                    // message name.
                    response = UpdateLicenseInfoEx(getWebServiceNonSoap(webServiceUrl),
                                                        enc_activationKey, licenseData, historyTable, filter);
                }
                else
                {
                    ws = GetQlmWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

                    try
                    {
#pragma warning disable CS0618 // Type or member is obsolete
                        response = ws.UpdateActivationLogInfoEx(QlmWebServiceUtils.soapExtension, enc_activationKey, licenseData, messageName, filter,
                                                        encodeExtendedProperties()).Result.response;
#pragma warning restore CS0618 // Type or member is obsolete
                    }
                    catch (AggregateException ex)
                    {
                        // When reading Result fails with an AggregateException whose HResult
                        // matches this value, the request is sent again through the proxy's
                        // UpdateLicenseInfoEx, which has no extended properties. For any other
                        // HResult the exception is caught here, response keeps its empty value,
                        // and that empty string is what gets validated.
                        if (ex.HResult == unchecked((int)0x80131500))
                        {
                            response = ws.UpdateLicenseInfoEx(QlmWebServiceUtils.soapExtension, enc_activationKey, licenseData, messageName, filter).Result.response;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = objectBridge.CreateLicenseInfoObject();
            string errorMsg = string.Empty;
            if (isValidResponseEx(response, ref licenseInfo, ref errorMsg))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Variant that also gets the data set the service returns. On success it builds a license
        /// info object from the key, the reply and the data set through setLicenseInfo; null means
        /// the reply did not validate, and the reason is in errorMessage.
        /// </summary>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl,
            string activationKey, string licenseData, bool historyTable, string filter,
            out string errorMessage)
        {
            QlmWebService.QlmService ws = null;
            string messageName = string.Empty;
            string response = string.Empty;
            errorMessage = string.Empty;
            // dataSet starts empty and is sent with the SOAP request; it changes only when the
            // newest SOAP call or the non-SOAP path returns one.
            string dataSet = string.Empty;

            checkLicense();
            setWebServiceUrl(webServiceUrl);

            try
            {
                string enc_activationKey = wsUtils.encryptString(activationKey, wsUtils.getPublicKey(), encryptionEncoding);

                messageName = (historyTable == false) ? QlmWebServiceMessages.UPDATE_LICENSE_INFO
                                                            : QlmWebServiceMessages.UPDATE_LICENSE_HISTORY_INFO;

                if (isNonSoapWebServiceUrl(webServiceUrl))
                {
                    response = UpdateLicenseInfoEx2(getWebServiceNonSoap(webServiceUrl),
                                                        enc_activationKey, licenseData, historyTable, filter, out dataSet);
                }
                else
                {
                    ws = GetQlmWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

                    try
                    {
                        var request = new QlmAspService.UpdateLicenseInfoEx2Request(QlmWebServiceUtils.soapExtension, enc_activationKey, licenseData, messageName, filter,
                                                encodeExtendedProperties(), dataSet);
                        // The reply text and the data set are both read from the same awaited
                        // result.
                        QlmAspService.UpdateLicenseInfoEx2Response tmp = ws.UpdateActivationLogInfoEx2(request).Result;
                        response = tmp.response;
                        dataSet = tmp.dataSet;
                    }
                    catch (AggregateException ex)
                    {
                        // Same HResult check as in UpdateLicenseInfoEx, but the fallback here is
                        // the proxy's UpdateActivationLogInfoEx; its reply carries no data set, so
                        // dataSet stays empty when passed to setLicenseInfo.
                        if (ex.HResult == unchecked((int)0x80131500))
                        {
#pragma warning disable CS0618 // Type or member is obsolete
                            response = ws.UpdateActivationLogInfoEx(QlmWebServiceUtils.soapExtension, enc_activationKey, licenseData, messageName, filter,
                                                            encodeExtendedProperties()).Result.response;
#pragma warning restore CS0618 // Type or member is obsolete
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = objectBridge.CreateLicenseInfoObject();
            // Validation writes straight into errorMessage, which is how callers learn why null
            // was returned.
            if (isValidResponseEx(response, ref licenseInfo, ref errorMessage))
            {
                // setLicenseInfo gets the plain activation key, not the encrypted one, along with
                // the Basic detail level.
                return setLicenseInfo(activationKey, response, dataSet, ExtendedLicenseInformation.Basic);
            }

            return null;
        }

        /// <summary>
        /// Records computer identity details against an activation. The request is sent only when
        /// at least one of computerKey, computerID or computerName is non-empty; otherwise no call
        /// is made and the method returns false.
        /// </summary>
        public bool UpdateActivationLogInfo(string webServiceUrl,
            string activationKey, string computerID, string computerKey,
            string computerName, string licenseData,
            out string response)
        {
            response = string.Empty;
            string extendedProperties = string.Empty;

            checkLicense();
            setWebServiceUrl(webServiceUrl);

            try
            {               
                //First create the extended properties
                if (string.IsNullOrEmpty(computerKey) == false)
                {
                    // Each non-empty value becomes a property=value pair, and JoinWith adds later
                    // pairs onto what is already built, so the order is serial, then ID, then
                    // name.
                    extendedProperties = string.Format("{0}={1}", KnownProperty.ComputerSerial, computerKey);
                }

                if (string.IsNullOrEmpty(computerID) == false)
                {
                    extendedProperties = extendedProperties.JoinWith(string.Format("{0}={1}", KnownProperty.ComputerIDExtended, computerID));
                }

                if (string.IsNullOrEmpty(computerName) == false)
                {
                    extendedProperties = extendedProperties.JoinWith(string.Format("{0}={1}", KnownProperty.ComputerName, computerName));
                }

                // With no pairs built, the whole request, including encryption of the key, is
                // skipped.
                if (string.IsNullOrWhiteSpace(extendedProperties) == false)
                {
                    string cust_activationKey = wsUtils.encryptString(activationKey, wsUtils.getPublicKey(), encryptionEncoding);

                    if (isNonSoapWebServiceUrl(webServiceUrl))
                    {
                        // The non-SOAP overload takes the raw computer fields and licenseData; the
                        // extendedProperties string is used only on the SOAP path.
                        response = UpdateActivationLogInfo(getWebServiceNonSoap(webServiceUrl),
                                                            cust_activationKey, computerID,
                                                            computerKey, computerName, licenseData);
                    }
                    else
                    {
                        var ws = GetQlmWebService(webServiceUrl, GetCredentials(), enableSoapExtension);
                        // The SOAP path uses the proxy's UpdateLicenseInfoEx with the
                        // activation-log message name, passing the property pairs in the slot
                        // other callers use for a filter.
                        response = ws.UpdateLicenseInfoEx(QlmWebServiceUtils.soapExtension, cust_activationKey, licenseData,
                                                              QlmWebServiceMessages.UPDATE_ACTIVATION_LOG_INFO, extendedProperties).Result.response;
                    }
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
            }

            // Same condition as the send guard, so when nothing was sent the method skips
            // validation and returns false.
            if (string.IsNullOrWhiteSpace(extendedProperties) == false)
            {
                ILicenseInfo licenseInfo = objectBridge.CreateLicenseInfoObject();
                string errorMsg = string.Empty;
                if (isValidResponseEx(response, ref licenseInfo, ref errorMsg))
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Asks the service to replace currentKey with newKey on a license record; returns true
        /// when the reply validates.
        /// </summary>
        public bool UpdateLicenseKey(string webServiceUrl,
            string currentKey, string newKey,
            out string response)
        {
            QlmWebService.QlmService ws = null;

            response = string.Empty;

            checkLicense();
            setWebServiceUrl(webServiceUrl);

            try
            {
                //Construct a parameters xml
                IsXmlArgument xmlParam = objectBridge.CreateXmlArgsObject();
                // The parameters XML has a LicenseInfo root and one node whose text is
                // NewActivationKey= followed by the new key; the string is read only after
                // SetXmlArgsFinish has run.
                objectBridge.SetXmlArgsRoot(xmlParam, "LicenseInfo");
                objectBridge.SetXmlArgsNewNode(xmlParam, "NewNode", string.Format("{0}={1}", "NewActivationKey", newKey));
#pragma warning disable CSE0003
                objectBridge.SetXmlArgsFinish(xmlParam);
#pragma warning restore CSE0003
                string parameters = objectBridge.GetXmlArgsString(xmlParam);

                // Only the current key goes through encryptString; the new key travels inside the
                // parameters XML.
                string cust_currentKey = wsUtils.encryptString(currentKey, wsUtils.getPublicKey(), encryptionEncoding);

                if (isNonSoapWebServiceUrl(webServiceUrl))
                {
                    string dataSet = string.Empty;
                    // The non-SOAP path goes through UpdateLicenseInfoEx2 against the main table
                    // with no filter; the data set it returns is not used.
                    response = UpdateLicenseInfoEx2(getWebServiceNonSoap(webServiceUrl),
                                                    cust_currentKey, parameters, false, string.Empty,
                                                    out dataSet);
                }
                else
                {
                    ws = GetQlmWebService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    
                    // The SOAP path sends the same parameters with the UPDATE_LICENSE_INFO message
                    // and an empty filter.
                    response = ws.UpdateLicenseInfoEx(QlmWebServiceUtils.soapExtension, cust_currentKey, parameters,
                                                          QlmWebServiceMessages.UPDATE_LICENSE_INFO, string.Empty).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = objectBridge.CreateLicenseInfoObject();
            string errorMsg = string.Empty;
            if (isValidResponseEx(response, ref licenseInfo, ref errorMsg))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Sends a new logging level to the service; loggingLevel is passed on as an integer with
        /// no range check in this method. Returns true when the result validates.
        /// </summary>
        public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
        {
            checkLicense();
            setWebServiceUrl(webServiceUrl);

            string result = string.Empty;

            try
            {
                string tmp = wsUtils.encryptString(productName, wsUtils.getPublicKey(), encryptionEncoding);

                if (isNonSoapWebServiceUrl(webServiceUrl))
                {
                    // The non-SOAP overload receives only the level.
                    result = UpdateLoggingLevelSOAPFull(getWebServiceNonSoap(webServiceUrl),
                                                           loggingLevel);
                }
                else
                {
                    var ws = GetQlmWebService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    result = ws.UpdateLoggingLevel(QlmWebServiceUtils.soapExtension, loggingLevel).Result.result;
                }
            }
            catch (WebException ex)
            {
                result = HandleWebException(GetErrorContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = objectBridge.CreateLicenseInfoObject();
            string msg = string.Empty;
            if (isValidResponseEx(result, ref licenseInfo, ref msg))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the status code of an order; orderID is encrypted, while orderStatus is sent as the
        /// raw integer. Returns true when the reply validates.
        /// </summary>
        public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
        {
            QlmWebService.QlmService ws = null;

            response = string.Empty;

            checkLicense();
            setWebServiceUrl(webServiceUrl);

            try
            {
                string cust_orderID = wsUtils.encryptString(orderID, wsUtils.getPublicKey(), encryptionEncoding);

                if (isNonSoapWebServiceUrl(webServiceUrl))
                {
                    response = UpdateOrderStatus(getWebServiceNonSoap(webServiceUrl),
                                                    cust_orderID, orderStatus);
                }
                else
                {
                    ws = GetQlmWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

                    response = ws.UpdateOrderStatus(QlmWebServiceUtils.soapExtension,
                                                        cust_orderID, orderStatus).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = objectBridge.CreateLicenseInfoObject();
            string errorMsg = string.Empty;
            if (isValidResponseEx(response, ref licenseInfo, ref errorMsg))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Upgrades an activation key to the given product version, features and expiry, and
        /// returns the new key through newActivationKey on success. Every exception is caught, so
        /// failure is reported only through false and response.
        /// </summary>
        public bool UpgradeLicense(string webServiceUrl,
            string activationKey,
            int productID, int majorVersion, int minorVersion,
            string qlmVersion, int[] features,
            DateTime dtExpiry, int expiryDuration, string comment,
            out string newActivationKey, out string response)
        {
            response = string.Empty;
            bool ret = false;
            newActivationKey = string.Empty;

            try
            {
                // Inside the outer try, so a failed license check becomes a false return with an
                // explanatory response.
                checkLicense();
                setWebServiceUrl(webServiceUrl);

                try
                {
                    string cust_activationKey = wsUtils.encryptString(activationKey, wsUtils.getPublicKey(), encryptionEncoding);

                    if (isNonSoapWebServiceUrl(webServiceUrl))
                    {
                        response = UpgradeLicense(getWebServiceNonSoap(webServiceUrl),
                                                    cust_activationKey, productID, majorVersion, minorVersion,
                                                    qlmVersion, features, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        var ws = GetQlmWebService(webServiceUrl, GetCredentials(), enableSoapExtension);
                        // The SOAP path calls the proxy's UpgradeLicenseEx, the same proxy method
                        // used by UpgradeLicenseEx below.
                        response = ws.UpgradeLicenseEx(QlmWebServiceUtils.soapExtension, cust_activationKey, productID, majorVersion, minorVersion,
                            qlmVersion, features, dtExpiry, expiryDuration, comment).Result.response;
                    }
                }
                catch (WebException ex)
                {
                    response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
                }

                ILicenseInfo licenseInfo = objectBridge.CreateLicenseInfoObject();
                // response is also passed as the error-message ref, so after this call it may hold
                // validation error text instead of the server reply.
                if (isValidResponseEx(response, ref licenseInfo, ref response))
                {
                    // The new key is read from the parsed reply; it stays empty whenever
                    // validation fails.
                    newActivationKey = objectBridge.GetActivationKey(licenseInfo);
                    ret = true;
                }

            }
            catch (Exception ex)
            {
                // The message names the original key and carries the exception XML, for example:
                // Problem in UpgradeLicense for "ABC" : followed by the XML.
                response = $"Problem in UpgradeLicense for \"{activationKey}\" : {QlmExceptionHandler.createExceptionXml(ex)}";
            }

            return ret;
        }

        /// <summary>
        /// Same as UpgradeLicense, except the features arrive as a string and are converted with
        /// string2IntArray before sending.
        /// </summary>
        public bool UpgradeLicenseEx(string webServiceUrl,
            string activationKey,
            int productID, int majorVersion, int minorVersion,
            string qlmVersion, string features,
            DateTime dtExpiry, int expiryDuration, string comment,
            out string newActivationKey, out string response)
        {
            response = string.Empty;
            bool ret = false;
            newActivationKey = string.Empty;

            try
            {
                checkLicense();
                setWebServiceUrl(webServiceUrl);

                try
                {
                    // The conversion runs inside the try blocks, so if it throws on a bad features
                    // string, the outer handler catches it and reports the error in response.
                    int[] features_int = string2IntArray(features);
                    string cust_activationKey = wsUtils.encryptString(activationKey, wsUtils.getPublicKey(), encryptionEncoding);

                    if (isNonSoapWebServiceUrl(webServiceUrl))
                    {
                        response = UpgradeLicenseEx(getWebServiceNonSoap(webServiceUrl),
                                                    cust_activationKey, productID, majorVersion, minorVersion,
                                                    qlmVersion, features_int, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        var ws = GetQlmWebService(webServiceUrl, GetCredentials(), enableSoapExtension);
                        response = ws.UpgradeLicenseEx(QlmWebServiceUtils.soapExtension, cust_activationKey, productID, majorVersion, minorVersion,
                            qlmVersion, features_int, dtExpiry, expiryDuration, comment).Result.response;
                    }
                }
                catch (WebException ex)
                {
                    response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
                }

                ILicenseInfo licenseInfo = objectBridge.CreateLicenseInfoObject();
                if (isValidResponseEx(response, ref licenseInfo, ref response))
                {
                    newActivationKey = objectBridge.GetActivationKey(licenseInfo);
                    ret = true;
                }

            }
            catch (Exception ex)
            {
                response = $"Problem in UpgradeLicenseEx for \"{activationKey}\" : {QlmExceptionHandler.createExceptionXml(ex)}";
            }

            return ret;
        }

        /// <summary>
        /// Cancels maintenance plans for the records the filter selects; the filter text is
        /// encrypted before sending, and true means the service reply validated.
        /// </summary>
        public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
        {
            QlmWebService.QlmService ws = null;

            response = string.Empty;

            checkLicense();
            setWebServiceUrl(webServiceUrl);

            try
            {
                string cust_filter = wsUtils.encryptString(filter, wsUtils.getPublicKey(), encryptionEncoding);

                if (isNonSoapWebServiceUrl(webServiceUrl))
                {
                    response = CancelMaintenancePlanByFilter(getWebServiceNonSoap(webServiceUrl),
                        cust_filter);
                }
                else
                {
                    ws = GetQlmWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

                    // This SOAP reply is read from the result field rather than response.
                    response = ws.CancelMaintenancePlanByFilter(QlmWebServiceUtils.soapExtension, cust_filter).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = objectBridge.CreateLicenseInfoObject();
            string errorMsg = string.Empty;
            if (isValidResponseEx(response, ref licenseInfo, ref errorMsg))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Wrapper over GetLicenseInfoEx with an empty third argument and Basic detail; dataSet and
        /// response come straight from that call.
        /// </summary>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl,
            string activationKey, bool historyTable,
            out string dataSet, out string response)
        {
            return GetLicenseInfoEx(webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, out dataSet, out response);
        }
    }
}
