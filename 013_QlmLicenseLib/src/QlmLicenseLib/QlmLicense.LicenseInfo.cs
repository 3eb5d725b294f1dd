/*
 * Calls a license web service to look up eligible product versions, subscribe an e-mail address to
 * a mail list, update license data and log activation details. Each public call validates the web
 * service URL, picks REST or SOAP with isRestService, sends the request and parses the returned
 * text with createLicenseInfoOutput. The version lookups copy the parsed fields into out
 * parameters, the mail list and update calls report the parse result as a bool, and
 * UpdateLicenseInfoEx2 returns a full ILicenseInfo or null. Activation keys and e-mail addresses
 * are encrypted with wsUtils.encryptDataGCM before they are sent. A WebException is turned into a
 * message in the response text rather than thrown, so callers read response to see why a call
 * returned an empty or false result.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.IO.Compression;
using QlmLicenseLib.QlmWebService;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Principal;
using System.Security.AccessControl;
using System.ServiceModel;


namespace QlmLicenseLib {
    public partial class QlmLicense : IQlmLicense {

        #region Keys subscriptions

        /// <summary>
        /// Returns the newest version the server reports for the key, or an empty string when
        /// parsing fails. Any exception, including one from URL validation, is caught and its
        /// message placed in response.
        /// </summary>
        public string GetLatestEligibleVersion(string webServiceUrl,
                                               string activationKey,
                                               string computerKey,
                                               int productID,
                                               int majorVersion,
                                               int minorVersion,
                                               out string downloadUrl,
                                               out string notes,
                                               out string response)
        {
            string errorMessage = string.Empty;
            bool answer = false;
            ILicenseInfo licenseInfo;

            string latestVersion = string.Empty;
            // The out parameters are assigned first so that every exit path, including the outer
            // catch, leaves them set.
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            try {
                webServiceValidationTests();
                validateWebServiceUrl(webServiceUrl);

                // A value of -1 for the product, major or minor version means the instance's own
                // value is used. For example, passing (-1, 3, -1) sends getProductID(), 3 and
                // getMinorVersion().
                if (productID == -1) {
                    productID = getProductID();
                }

                if (majorVersion == -1) {
                    majorVersion = getMajorVersion();
                }

                if (minorVersion == -1) {
                    minorVersion = getMinorVersion();
                }

                // The URL decides the transport. REST calls get the URL rewritten by
                // getRestServiceUrl, while SOAP calls use it as given.
                bool useRest = isRestService(webServiceUrl);
                switch (useRest) {
                    case true:
                        try {
                            // The REST helper may write latestVersion, downloadUrl and notes
                            // through ref. After a successful parse below, the parsed values
                            // overwrite them.
                            response = getLatestEligibleVersionRest(getRestServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                        }
                        catch (WebException e) {
                            // The error text is built from both getWebServiceUrl() and the URL
                            // passed in, so the caller gets a readable reason instead of an
                            // exception.
                            response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                        }
                        break;

                    default:

                        try {
                            QlmWebService.QlmService client = getSoapQlmService(webServiceUrl, getTimeout(), enableSoapExtension);

                            // .Result blocks the calling thread until the SOAP call completes.
                            var result = client.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, productID, majorVersion, minorVersion).Result;
                            response = result.result;
                        }
                        catch (WebException e) {
                            response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                        }

                        break;
                }

                licenseInfo = new LicenseInfo();
                // response holds either the server reply or an error message from a catch above.
                // When createLicenseInfoOutput returns false, the outputs keep their earlier
                // values.
                answer = createLicenseInfoOutput(response, out licenseInfo, out errorMessage);
                if (answer) {
                    downloadUrl = licenseInfo.DownloadUrl;
                    latestVersion = licenseInfo.LatestVersion;
                    notes = licenseInfo.Notes;
                }
            }

            catch (Exception e) {
                // Also catches exceptions that are not WebException, such as an AggregateException
                // raised by .Result. The method then returns latestVersion as it stands.
                response = e.Message;
            }

            return latestVersion;
        }


        /// <summary>
        /// Works like GetLatestEligibleVersion but returns EligibleVersion, with the latest version
        /// as an out value. Here -1 arguments are passed through unchanged.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl,
                                         string activationKey,
                                         string computerKey,
                                         int productID,
                                         int majorVersion,
                                         int minorVersion,
                                         out string latestVersion,
                                         out string downloadUrl,
                                         out string notes,
                                         out string response)
        {
            string errorMessage = string.Empty;
            bool answer = false;
            ILicenseInfo licenseInfo;

            string eligibleVersion = string.Empty;
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            try {
                webServiceValidationTests();
                validateWebServiceUrl(webServiceUrl);

                bool useRest = isRestService(webServiceUrl);
                switch (useRest) {
                    case true:
                        try {
                            // The REST branch sends the productID, majorVersion and minorVersion
                            // arguments as given.
                            response = getLatestEligibleVersionRest(getRestServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                        }
                        catch (WebException e) {
                            response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                        }
                        break;

                    default:

                        try {
                            QlmWebService.QlmService client = getSoapQlmService(webServiceUrl, getTimeout(), enableSoapExtension);

                            // The SOAP request takes the product and version numbers from
                            // getProductID(), getMajorVersion() and getMinorVersion() rather than
                            // from the arguments.
                            var result = client.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, getProductID(), getMajorVersion(), getMinorVersion()).Result;
                            response = result.result;
                        }
                        catch (WebException e) {
                            response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                        }
                        break;
                }

                licenseInfo = new LicenseInfo();
                answer = createLicenseInfoOutput(response, out licenseInfo, out errorMessage);
                if (answer) {
                    downloadUrl = licenseInfo.DownloadUrl;
                    // eligibleVersion stays empty unless parsing succeeded, so an empty return
                    // tells the caller to read response for the reason.
                    eligibleVersion = licenseInfo.EligibleVersion;
                    latestVersion = licenseInfo.LatestVersion;
                    notes = licenseInfo.Notes;
                }
            }

            catch (Exception e) {
                response = e.Message;
            }

            return eligibleVersion;
        }
        #endregion
        #region Mail list

        /// <summary>
        /// Returns true only when the server reply parses successfully. The two validation calls
        /// sit outside any try, so their exceptions reach the caller.
        /// </summary>
        public bool SubscribeToMailList(string webServiceUrl, string customerEmail, bool includeInMailList, out string response)
        {
            string errorMessage = string.Empty;
            ILicenseInfo licenseInfo;
            bool answer = false;

            response = string.Empty;

            webServiceValidationTests();
            validateWebServiceUrl(webServiceUrl);

            // The address is encrypted with wsUtils.getKey(), not with the license key that the
            // license calls below use.
            string encryptedEmail = wsUtils.encryptDataGCM(customerEmail, wsUtils.getKey(), encryptionEncoding);

            bool useRest = isRestService(webServiceUrl);
            switch (useRest) {
                case true:
                    try {
                        response = subscribeToMailListRest(getRestServiceUrl(webServiceUrl), encryptedEmail, includeInMailList);
                    }
                    catch (WebException e) {
                        response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                    }
                    break;

                default:

                    try {
                        QlmWebService.QlmService client = getSoapQlmService(webServiceUrl, getTimeout(), enableSoapExtension);

                        var result = client.SubscribeToMailListAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, includeInMailList).Result;
                        response = result.response;
                    }
                    catch (WebException e) {
                        response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                    }
                    break;
            }

            licenseInfo = new LicenseInfo();
            answer = createLicenseInfoOutput(response, out licenseInfo, out errorMessage);

            return answer;
        }
        #endregion

        #region License management

        /// <summary>
        /// Shorthand for UpdateLicenseInfoEx with historyTable false and an empty filter, so the
        /// SOAP request type becomes "activation".
        /// </summary>
        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response)
        {
            return UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, string.Empty, out response);
        }


        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string response)
        {
            string errorMessage = string.Empty;
            ILicenseInfo licenseInfo;
            bool answer = false;

            response = string.Empty;

            webServiceValidationTests();
            validateWebServiceUrl(webServiceUrl);

            // The activation key is sent encrypted with wsUtils.getLicenseKey() on both
            // transports.
            string encryptedKey = wsUtils.encryptDataGCM(activationKey, wsUtils.getLicenseKey(), encryptionEncoding);

            bool useRest = isRestService(webServiceUrl);
            switch (useRest) {
                case true:
                    try {
                        response = updateLicenseInfoExRest(getRestServiceUrl(webServiceUrl), encryptedKey, licenseData, historyTable, filter);
                    }
                    catch (WebException e) {
                        response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                    }
                    break;

                default:

                    try {
                        // The bool becomes the SOAP type string: true selects "history" and false
                        // selects "activation".
                        string type = historyTable ? "history" : "activation";

                        QlmWebService.QlmService client = getSoapQlmService(webServiceUrl, getTimeout(), enableSoapExtension);

                        try {
                            // This operation also sends getComputerID(), which the
                            // UpdateLicenseInfoAsync fallback below does not.
                            var result = client.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedKey, licenseData, type, filter, getComputerID()).Result;
                            response = result.response;
                        }
                        catch (AggregateException aex) {
                            int HResult = aex.HResult;

                            // Only an AggregateException whose HResult equals this constant
                            // triggers the fallback. With any other AggregateException, response
                            // stays empty and is parsed as it is.
                            bool kdf1Unsupported = HResult == unchecked((int)0x80131500);

                            if (kdf1Unsupported) {
                                // Retries with the operation that has no computer ID argument,
                                // using the same encrypted key, data, type and filter.
                                response = client.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedKey, licenseData, type, filter).Result.response;
                            }
                        }
                    }
                    catch (WebException e) {
                        response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                    }
                    break;
            }

            // The bool result depends only on whether createLicenseInfoOutput can parse the
            // response. An error message produced by a catch above is parsed the same way.
            licenseInfo = new LicenseInfo();
            answer = createLicenseInfoOutput(response, out licenseInfo, out errorMessage);

            return answer;
        }


        /// <summary>
        /// Returns the extended license info on success and null on failure, with the reason left
        /// in errorMessage. Exceptions from the two validation calls are not caught.
        /// </summary>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string errorMessage)
        {
            string response = string.Empty;
            errorMessage = string.Empty;
            // encKeyString carries the extra data returned with the response. The REST helper
            // fills it through ref, SOAP fills it from result.dataSet, and it is then passed on to
            // createExtendedLicenseInfo.
            string encKeyString = string.Empty;

            ILicenseInfo licenseInfo;
            bool answer = false;

            webServiceValidationTests();
            validateWebServiceUrl(webServiceUrl);

            string encryptedKey = wsUtils.encryptDataGCM(activationKey, wsUtils.getLicenseKey(), encryptionEncoding);

            string type = historyTable ? "history" : "activation";

            bool useRest = isRestService(webServiceUrl);
            switch (useRest) {
                case true:
                    try {
                        response = updateLicenseInfoEx2Rest(getRestServiceUrl(webServiceUrl), encryptedKey, licenseData, historyTable, filter, ref encKeyString);
                    }
                    catch (WebException e) {
                        response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                    }
                    break;

                default:

                    try {
                        QlmWebService.QlmService client = getSoapQlmService(webServiceUrl, getTimeout(), enableSoapExtension);

                        try {
                            // encKeyString is still empty when this request is built, because it
                            // is only filled from the reply.
                            var req = new QlmAspService.UpdateLicenseInfoEx2Request(QlmWebServiceUtils.soapExtension, encryptedKey, licenseData, type, filter, getComputerID(), encKeyString);
                            QlmAspService.UpdateLicenseInfoEx2Response result = client.UpdateLicenseInfoEx2Async(req).Result;
                            encKeyString = result.dataSet;
                            response = result.response;
                        }
                        catch (AggregateException aex) {
                            int HResult = aex.HResult;

                            bool kdf1Unsupported = HResult == unchecked((int)0x80131500);

                            if (kdf1Unsupported) {
                                // The fallback uses UpdateLicenseInfoExAsync, which returns no
                                // dataSet, so encKeyString stays empty on this path.
                                response = client.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedKey, licenseData, type, filter, getComputerID()).Result.response;
                            }
                        }
                    }
                    catch (WebException e) {
                        response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                    }
                    break;
            }

            licenseInfo = new LicenseInfo();
            answer = createLicenseInfoOutput(response, out licenseInfo, out errorMessage);

            if (answer) {
                // The plain parse result is replaced by one built at the Basic level from the
                // unencrypted activationKey, the response and encKeyString.
                licenseInfo = createExtendedLicenseInfo(activationKey, response, encKeyString, ExtendedLicenseInformation.Basic);
            }
            else {
                licenseInfo = null;
            }

            return licenseInfo;
        }
        #endregion

        #region Admin

        /// <summary>
        /// Sends a computer's details for an activation to the server log. Null arguments throw
        /// NullReferenceException at the Length checks before any request is made.
        /// </summary>
        public bool UpdateActivationLogInfo(string webServiceUrl, string activationKey, string computerID, string computerKey, string computerName, string licenseData, out string response)
        {
            string actLogInfo = string.Empty;
            string errorMessage = string.Empty;
            response = string.Empty;
            ILicenseInfo licenseInfo;
            bool answer = false;

            webServiceValidationTests();
            validateWebServiceUrl(webServiceUrl);

            if (computerKey.Length > 0) {
                // Non-empty fields are joined as XML elements in key, ID, name order. For example,
                // computerKey "K1", an empty computerID and computerName "PC" give
                // "<computerKey>K1</computerKey><computerName>PC</computerName>".
                actLogInfo = string.Format("<computerKey>{0}</computerKey>", computerKey);
            }

            if (computerID.Length > 0) {
                actLogInfo += string.Format("<computerID>{0}</computerID>", computerID);
            }

            if (computerName.Length > 0) {
                actLogInfo += string.Format("<computerName>{0}</computerName>", computerName);
            }

            // When all three fields are empty, no request is made and the method returns false.
            if (actLogInfo.Length > 0) {
                string encryptedKey = wsUtils.encryptDataGCM(activationKey, wsUtils.getLicenseKey(), encryptionEncoding);

                bool useRest = isRestService(webServiceUrl);
                switch (useRest) {
                    case true:
                        try {
                            // The REST helper takes the fields separately, so actLogInfo is only
                            // sent on the SOAP path.
                            response = updateActivationLogInfoRest(getRestServiceUrl(webServiceUrl), encryptedKey, computerID, computerKey, computerName, licenseData);
                        }
                        catch (WebException e) {
                            response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                        }
                        break;

                    default:

                        try {
                            QlmWebService.QlmService client = getSoapQlmService(webServiceUrl, getTimeout(), enableSoapExtension);

                            // The "logging" type reuses UpdateLicenseInfoAsync and carries the XML
                            // fragment in the filter argument.
                            var result = client.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedKey, licenseData, "logging", actLogInfo).Result;
                            response = result.response;
                        }
                        catch (WebException e) {
                            response = getWebExceptionMessage(getWebServiceUrl(), e, webServiceUrl);
                        }
                        break;
                }

                licenseInfo = new LicenseInfo();
                // answer is only set inside this block, so it stays false whenever no request was
                // sent.
                answer = createLicenseInfoOutput(response, out licenseInfo, out errorMessage);
            }

            return answer;
        }
        #endregion
    }
}
