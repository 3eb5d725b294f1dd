/*
 * Queries and updates license records held by a license web service. Each public method checks
 * disposal and passes the URL to ProcessWebServiceUrl. It then picks one of two transports: a
 * static WebServiceHttpActivation call when WebServiceSupportsHttpActivation is true, otherwise a
 * SOAP client from GetQlmService whose async call is waited on by reading Result. A caught
 * WebException becomes an error response through CreateErrorResponseWithHelpInfo, and the XML
 * response is then parsed by HandleResponse into a LicenseInfo, whose success decides what the
 * method returns. Activation keys are encrypted with the admin key before sending, while the
 * mail-list email uses the encryption password.
 */
using System;
using QlmLicenseLib.QlmWebService;
using System.Net;
using Microsoft.Win32;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members


        /// <summary>
        /// Returns the latest version string the service reports for the key and computer, or an
        /// empty string when the call fails or HandleResponse rejects the reply; the raw reply or
        /// error text comes back in response.
        /// </summary>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string latestVersion = String.Empty;
            // Out parameters start empty so that every failure path hands the caller empty strings
            // rather than partial values.
            downloadUrl = String.Empty;
            notes = String.Empty;
            response = String.Empty;

            try
            {
                CheckDisposed();
                ProcessWebServiceUrl(webServiceUrl);

                // A value of -1 means use this instance's own setting, so productID -1 with
                // majorVersion 5 and minorVersion 2 asks about ProductID at version 5.2.
                if (productID == -1)
                    productID = ProductID;

                if (majorVersion == -1)
                    majorVersion = MajorVersion;

                if (minorVersion == -1)
                    minorVersion = MinorVersion;

                try
                {
                    // Both branches fill response with the XML reply; only the HTTP branch also
                    // fills the out values directly, and these are overwritten below when parsing
                    // succeeds.
                    if (WebServiceSupportsHttpActivation(webServiceUrl))
                        response = WebServiceHttpActivation.GetLatestEligibleVersion(this, GetServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes);
                    else
                    {
                        var ws = GetQlmService(webServiceUrl, GetWebServiceTimeout(), enableSoapExtension);
                        response = ws.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, productID, majorVersion, minorVersion).Result.result;
                    }
                }
                catch (WebException ex)
                {
                    // Converting the WebException into a response keeps the flow going, so
                    // HandleResponse below sees an error reply and the out values stay empty.
                    response = CreateErrorResponseWithHelpInfo(null, ex, webServiceUrl);
                }

                ILicenseInfo li = new LicenseInfo();
                string error = String.Empty;

                // HandleResponse fills li from the XML and reports success; only then are the
                // download URL, version and notes copied out.
                if (HandleResponse(response, ref li, ref error))
                {
                    downloadUrl = li.DownloadUrl;
                    latestVersion = li.VersionNumber;
                    notes = li.Notes;
                }
            }
            catch (Exception ex)
            {
                // Any other exception, including one raised by CheckDisposed or by reading Result,
                // is turned into an exception response, and the method still returns the empty
                // version.
                response = CreateExceptionResponse(ex);
            }
            return latestVersion;
        }

        /// <summary>
        /// Same lookup as GetLatestEligibleVersion, but the version goes to an out parameter and
        /// the return value is the error message parsed from the reply. No -1 substitution is done
        /// here.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            string errorMessage = String.Empty;
            downloadUrl = String.Empty;
            latestVersion = String.Empty;
            notes = String.Empty;
            response = String.Empty;

            try
            {
                CheckDisposed();
                ProcessWebServiceUrl(webServiceUrl);


                try
                {
                    if (WebServiceSupportsHttpActivation(webServiceUrl))
                        response = WebServiceHttpActivation.GetLatestEligibleVersion(this, GetServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes);
                    else
                    {
                        var ws = GetQlmService(webServiceUrl, GetWebServiceTimeout(), enableSoapExtension);
                        response = ws.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, ProductID, MajorVersion, MinorVersion).Result.result;
                    }
                }
                catch (WebException ex)
                {
                    response = CreateErrorResponseWithHelpInfo(null, ex, webServiceUrl);
                }

                ILicenseInfo li = new LicenseInfo();
                string error = String.Empty;

                if (HandleResponse(response, ref li, ref error))
                {
                    latestVersion = li.VersionNumber;
                    downloadUrl = li.DownloadUrl;
                    // The returned message comes from the parsed license info, not from the error
                    // text HandleResponse writes into error.
                    errorMessage = li.ErrorMessage;
                    notes = li.Notes;
                }
            }
            catch (Exception ex)
            {
                response = CreateExceptionResponse(ex);
            }
            // Empty both when the service reports no error and when the call or parsing fails, so
            // only response tells those cases apart.
            return errorMessage;
        }


        public bool SubscribeToMailList(string webServiceUrl, string customerEmail, bool includeInMailList, out string response)
        {
            string encryptedCustomerEmail = string.Empty;

            response = string.Empty;

            // Unlike the version lookups, CheckDisposed and ProcessWebServiceUrl run outside the
            // try, so their exceptions reach the caller; only WebException is caught below.
            CheckDisposed();
            ProcessWebServiceUrl(webServiceUrl);

            try
            {
                // The email is encrypted with the general encryption password, not with the admin
                // key used for activation keys in the update methods.
                encryptedCustomerEmail = wsUtils.EncryptString(customerEmail, wsUtils.GetEncryptionPassword(), encryptionEncoding);

                if (WebServiceSupportsHttpActivation(webServiceUrl))
                    response = WebServiceHttpActivation.SubscribeToMailList(this, GetServiceUrl(webServiceUrl), encryptedCustomerEmail, includeInMailList);
                else
                {
                    var ws = GetQlmService(webServiceUrl, GetWebServiceTimeout(), enableSoapExtension);
                    response = ws.SubscribeToMailListAsync(QlmWebServiceUtils.soapExtension, encryptedCustomerEmail, includeInMailList).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = CreateErrorResponseWithHelpInfo(null, ex, webServiceUrl);
            }


            ILicenseInfo li = new LicenseInfo();

            string error = string.Empty;

            // True only when HandleResponse accepts the reply; the parsed info and error text are
            // discarded.
            if (HandleResponse(response, ref li, ref error))
                return (true);

            return (false);
        }

        /// <summary>
        /// Updates the license information (used to store additional data against the
        /// license in the database)
        /// </summary>
        /// <param name="webServiceUrl">The web service URL, for example "http://www.example.com/qlmwebservice/1/service.asmx"</param>
        /// <param name="activationKey">the activation key</param>
        /// <param name="licenseData">application specific license data to store with the license</param>
        /// <param name="response">the XML response</param>
        /// <returns>true or false (false indicates an error occurred)</returns>
        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response)
        {
            // Passing false and an empty filter targets the main license table with no extra
            // filter.
            return UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, string.Empty, out response);
        }

        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string response)
        {

            response = string.Empty;

            CheckDisposed();
            ProcessWebServiceUrl(webServiceUrl);

            try
            {
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.GetAdminEncryptionKey(), encryptionEncoding);
                // The table name is sent only on the SOAP branch; the HTTP branch passes the
                // historyTable flag itself.
                string queryTable = historyTable ? QlmLicenseLibResStrings.QlmLicenseHistory : QlmLicenseLibResStrings.QlmLicense;


                if (WebServiceSupportsHttpActivation(webServiceUrl))
                    response = WebServiceHttpActivation.UpdateLicenseInformation(this, GetServiceUrl(webServiceUrl), encryptedActivationKey, licenseData, historyTable, filter);
                else
                {
                    var ws = GetQlmService(webServiceUrl, GetWebServiceTimeout(), enableSoapExtension);

                    try
                    {
                        // The session-aware call is tried first.
                        var tr = ws.AclUpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, queryTable, filter, EnvUtils.GetSessionId());
                        response = tr.Result.response;
                    }
                    catch (System.AggregateException ex)
                    {
                        // Only an AggregateException with exactly this HResult triggers the retry
                        // through UpdateLicenseInfoExAsync, which takes no session id. For any
                        // other AggregateException response stays empty and HandleResponse decides
                        // the result, and an exception thrown by the retry itself is not caught
                        // here.
                        if (ex.HResult == -2146233088)
                        {
                            response = ws.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, queryTable, filter).Result.response;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = CreateErrorResponseWithHelpInfo(null, ex, webServiceUrl);
            }

            ILicenseInfo li = new LicenseInfo();

            string error = string.Empty;

            if (HandleResponse(response, ref li, ref error))
                return (true);

            return (false);
        }

        /// <summary>
        /// Returns a LicenseInfo built from the reply and its data set, or null on failure, with
        /// errorMessage receiving the error text from HandleResponse.
        /// </summary>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            string dataSet = string.Empty;
            string response = string.Empty;

            CheckDisposed();
            ProcessWebServiceUrl(webServiceUrl);

            try
            {
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.GetAdminEncryptionKey(), encryptionEncoding);
                string queryTable = historyTable ? QlmLicenseLibResStrings.QlmLicenseHistory : QlmLicenseLibResStrings.QlmLicense;


                if (WebServiceSupportsHttpActivation(webServiceUrl))
                    response = WebServiceHttpActivation.UpdateLicenseInformation(this, GetServiceUrl(webServiceUrl), encryptedActivationKey, licenseData, historyTable, filter, out dataSet);
                else
                {
                    var ws = GetQlmService(webServiceUrl, GetWebServiceTimeout(), enableSoapExtension);

                    QlmAspService.UpdateLicenseInfoEx2Response resp;
                    try
                    {
                        // dataSet is still empty when sent; the reply's dataSet replaces it on
                        // success.
                        var args = new QlmAspService.UpdateLicenseInfoEx2Request(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, queryTable, filter, EnvUtils.GetSessionId(), dataSet);
                        resp = ws.UpdateLicenseInfoEx2Async(args).Result;
                        response = resp.response;
                        dataSet = resp.dataSet;
                    }
                    catch (System.AggregateException ex)
                    {
                        // Under this HResult the fallback goes to the session-aware call, which
                        // returns no data set, so dataSet stays empty and the result is built from
                        // the reply alone.
                        if (ex.HResult == -2146233088)
                        {
                            response = ws.AclUpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, queryTable, filter, EnvUtils.GetSessionId()).Result.response;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = CreateErrorResponseWithHelpInfo(null, ex, webServiceUrl);
            }

            ILicenseInfo li = new LicenseInfo();

            // errorMessage is passed by ref here, so the caller's out parameter receives whatever
            // HandleResponse reports.
            if (HandleResponse(response, ref li, ref errorMessage))
            {
                // A fresh LicenseInfo is built from the activation key, reply and data set at the
                // Basic level, rather than returning the li used for parsing.
                return new LicenseInfo(this, activationKey, response, dataSet, ExtendedLicenseInformation.Basic);
            }
            return null;
        }

        /// <summary>
        /// Records data against one activation log entry, picked by any mix of computer key,
        /// computer ID and computer name.
        /// </summary>
        public bool UpdateActivationLogInfo(string webServiceUrl, string activationKey, string computerID, string computerKey, string computerName, string licenseData, out string response)
        {
            response = string.Empty;

            CheckDisposed();
            ProcessWebServiceUrl(webServiceUrl);

            string properties = string.Empty;

            try
            {
                string encryptedActivationKey = string.Empty;

                // computerKey, computerID and computerName must not be null, since Length is read.
                // Each non-empty value appends its formatted fragment, so with only computerKey
                // "K" and computerName "PC" the filter is FilterData1 with "K" followed by
                // FilterData3 with "PC".
                if (computerKey.Length > 0)
                    properties = string.Format(QlmLicenseLibResStrings.FilterData1, computerKey);

                if (computerID.Length > 0)
                    properties = string.Concat(properties, string.Format(QlmLicenseLibResStrings.FilterData2, computerID));

                if (computerName.Length > 0)
                    properties = string.Concat(properties, string.Format(QlmLicenseLibResStrings.FilterData3, computerName));


                // With all three identifiers empty no request is sent, and the method falls
                // through to return false.
                if (!string.IsNullOrEmpty(properties))
                {
                    encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.GetAdminEncryptionKey(), encryptionEncoding);

                    if (WebServiceSupportsHttpActivation(webServiceUrl))
                        response = WebServiceHttpActivation.UpdateActivationLogInformation(this, GetServiceUrl(webServiceUrl), encryptedActivationKey, computerID, computerKey, computerName, licenseData);
                    else
                    {
                        var ws = GetQlmService(webServiceUrl, GetWebServiceTimeout(), enableSoapExtension);
                        // The SOAP branch writes to the activation log table through the generic
                        // update call, using the built fragments as its filter, while the HTTP
                        // branch passes the raw identifiers.
                        response = ws.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, QlmLicenseLibResStrings.ActivationLog, properties).Result.response;
                    }
                }
            }
            catch (WebException ex)
            {
                response = CreateErrorResponseWithHelpInfo(null, ex, webServiceUrl);
            }

            // The same test skips parsing when nothing was sent, so an empty reply is never handed
            // to HandleResponse.
            if (!string.IsNullOrEmpty(properties))
            {
                ILicenseInfo li = new LicenseInfo();

                string errorMessage = String.Empty;

                if (HandleResponse(response, ref li, ref errorMessage))
                    return (true);
            }

            return (false);
        }
        #endregion
    }
}
