/*
 * Wraps calls to a license server behind one partial class. Most public methods first call
 * DisplayNagDialog and CheckLicenseFromDebugger, then encrypt the identifying argument with
 * wsUtils.BuildEncryptedArgs. Write operations use the admin key and reads use the communication
 * key. UseNetCoreServer then picks, per URL, between the .NET Core extension methods on this
 * (given GetWebServiceUrl) and a legacy SOAP client from CreateConfiguredService, blocked on with
 * .Result. The server's response string goes through ParseResults into a throwaway LicenseInfo to
 * decide success. Lookups also receive a DataSet XML string, and its first row becomes the
 * returned LicenseInfo.
 */
using Microsoft.AspNetCore.Http.Features;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.AspNetCore.Http;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Returns the eligible version reported by the server, or an empty string when the
        /// response does not parse. All four out parameters are set to empty first, so every exit
        /// leaves them assigned. Everything runs inside an outer catch-all, so any exception ends
        /// with its message in response and an empty return value. On the legacy path this includes
        /// the AggregateException that .Result wraps around a failed call.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            // Stays empty unless step 3 runs, which makes an empty string the failure signal for
            // callers.
            string eligibleVersion = string.Empty;

            downloadUrl = string.Empty;
            notes = string.Empty;
            latestVersion = string.Empty;
            response = string.Empty;

            try
            {
                // Both checks run before any server traffic. Because they sit inside the outer
                // try, an exception from either ends up as the response text rather than
                // propagating.
                DisplayNagDialog();
                CheckLicenseFromDebugger(webServiceUrl);

                // 1. Use QlmWebService to query the license server
                try
                {
                    // The transport is chosen per call from the URL, so the same instance can talk
                    // to either server type.
                    bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                    if (useNetCoreServer)
                    {
                        // The .NET Core path receives the version, URL and notes by ref. Step 3
                        // overwrites them from the parsed response whenever parsing succeeds.
                        response = this.GetLatestEligibleVersion(GetWebServiceUrl(webServiceUrl), activationKey,
                                                                 computerKey, productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        // The legacy path passes the values the caller supplied, as the .NET Core
                        // path does.
                        var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                        // The legacy call yields only the result string; latest version, download
                        // URL and notes are recovered later by parsing that string.
                        response =
                            service.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey,
                                                                  computerKey, productID, majorVersion, minorVersion).Result.@result;
                    }
                }

                catch (System.Net.WebException e)
                {
                    // Turning the WebException into a response string lets the parse step below
                    // run on it like on any server reply, rather than skipping it.
                    response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
                }


                // 2. Convert the result into a ILicenseInfo object
                ILicenseInfo result = new LicenseInfo();
                string errorMessage = string.Empty;
                // ParseResults reports whether the response string converted into a license
                // object, filling result through ref. Its error text stays in a local that is not
                // returned.
                bool isConverted = ParseResults(response, ref result, ref errorMessage);



                // 3. Extract the eligible version from the license
                if (isConverted)
                {
                    // The four values come from the parsed LicenseInfo, not from the transport
                    // call, so both server paths produce them the same way.
                    eligibleVersion = result.EligibleVersion;
                    latestVersion = result.LatestVersion;
                    downloadUrl = result.LatestVersionUrl;
                    notes = result.LatestVersionNotes;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is kept; eligibleVersion is still empty here, so the
                // caller sees "" plus the message.
                response = ex.Message;
            }

            return eligibleVersion;
        }


        /// <summary>
        /// Success means only that the server response parsed; the parsed license object is
        /// discarded. Unlike GetEligibleVersion there is no outer catch-all. Exceptions other than
        /// WebException, including the AggregateException from a failed .Result, reach the caller.
        /// </summary>
        public bool SubscribeToMailList(string webServiceUrl, string customerEmail, bool includeInMailList, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                // The email is encrypted with the communication key rather than the admin key that
                // the update methods use.
                string encCustomerEmail = wsUtils.BuildEncryptedArgs(customerEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    // The .NET Core extension receives the encrypted email and the flag. The
                    // legacy branch sends the same two values plus the SOAP extension header.
                    response = this.SubscribeToMailList(GetWebServiceUrl(webServiceUrl), encCustomerEmail, includeInMailList);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.SubscribeToMailListAsync(QlmWebServiceUtils.soapExtension, encCustomerEmail,
                                                                includeInMailList).Result.@response;
                }
            }
            catch (System.Net.WebException e)
            {
                // The error is turned into response text so the parse below still decides the
                // return value.
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }


            ILicenseInfo result = new LicenseInfo();
            string errorMessage = string.Empty;
            // Only the boolean matters here; result and errorMessage are discarded after the call.
            bool isConverted = ParseResults(response, ref result, ref errorMessage);

            if (isConverted)
                return true;
            return false;
        }



        /// <summary>
        /// Convenience overload: updates the current LicenseKeys table with no extra filter by
        /// delegating to UpdateLicenseInfoEx.
        /// </summary>
        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response)
        {
            bool result = UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, string.Empty, out response);
            return result;
        }
        /// <summary>
        /// Sends licenseData as an update for the license identified by activationKey. On the
        /// legacy path, a failed UpdateLicenseInfoEx call with a specific HRESULT is retried
        /// through the older UpdateLicenseInfo method. The bool result again only reflects whether
        /// ParseResults accepted the response.
        /// </summary>
        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                // Updates are authorised by encrypting the key with the admin key; lookups
                // elsewhere use the communication key.
                string encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                // Example: historyTable true selects "LicenseKeysHistory", false selects
                // "LicenseKeys". Only the legacy path uses this name; the .NET Core path receives
                // the bool itself.
                string qlmTable = historyTable ? "LicenseKeysHistory" : "LicenseKeys";

                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    response = this.UpdateLicenseInfoEx(GetWebServiceUrl(webServiceUrl), encActivationKey, licenseData,
                                                        historyTable, filter);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // The Ex variant also sends the library Version. The fallback below has no
                        // Version parameter.
                        response = service.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encActivationKey,
                                                                    licenseData, qlmTable, filter, Version).Result.@response;
                    }
                    catch (AggregateException ex)
                    {
                        // Task.Result throws AggregateException, so the HRESULT is taken from that
                        // wrapper exception itself.
                        var innerException = Marshal.GetHRForException(ex);

                        // Only this exact HRESULT triggers the retry through
                        // UpdateLicenseInfoAsync with the same key, data, table and filter. Any
                        // other AggregateException is swallowed here, response stays empty, and
                        // the outcome then depends on ParseResults.
                        bool updateLicenseInfoEXxNotFound = innerException == -2146233088;
                        if (updateLicenseInfoEXxNotFound)
                        {
                            response = service.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encActivationKey,
                                                                      licenseData, qlmTable, filter).Result.@response;
                        }
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }


            ILicenseInfo result = new LicenseInfo();
            string errorMessage = string.Empty;
            // The LicenseInfo built here is discarded; it exists only so ParseResults has a
            // target.
            bool isConverted = ParseResults(response, ref result, ref errorMessage);

            if (isConverted)
                return true;
            return false;
        }


        /// <summary>
        /// Like UpdateLicenseInfoEx but returns the updated license built from the DataSet the
        /// server returns. It returns null when the response does not parse, or when no DataSet
        /// came back. The errorMessage out parameter receives whatever ParseResults writes.
        /// </summary>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey,
                                                 string licenseData, bool historyTable, string filter,
                                                 out string errorMessage)
        {
            errorMessage = string.Empty;
            // Passed into the legacy request as an input field and replaced by the server's
            // DataSet from the response.
            string dataSet = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                string encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                string qlmTable = historyTable ? "LicenseKeysHistory" : "LicenseKeys";

                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    // Invoked as a static call because the instance method of the same name is the
                    // one being defined. The extension fills dataSet through its out parameter.
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx2(this, GetWebServiceUrl(webServiceUrl), encActivationKey, licenseData,
                                                         historyTable, filter, out dataSet);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        var request = new QlmAspService.UpdateLicenseInfoEx2Request(QlmWebServiceUtils.soapExtension,
                                                                                    encActivationKey, licenseData,
                                                                                    qlmTable, filter, Version, dataSet);
                        // The response object carries both the status text and the DataSet XML, so
                        // both are read from the same result.
                        var asyncResponse = service.UpdateLicenseInfoEx2Async(request).Result;
                        response = asyncResponse.response;
                        dataSet = asyncResponse.dataSet;
                    }
                    catch (AggregateException ex)
                    {
                        var innerException = Marshal.GetHRForException(ex);

                        var updateLicenseInfoEXxNotFound = innerException == -2146233088;
                        // The fallback method returns no DataSet, so dataSet stays empty.
                        // BuildLicenseInfo below then returns null even when the update itself
                        // succeeded.
                        if (updateLicenseInfoEXxNotFound)
                        {
                            //try the UpdateLicenseInfoEx (without dataset output)
                            response = service.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension,
                                                                        encActivationKey, licenseData, qlmTable,
                                                                        filter, Version).Result.@response;
                        }
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }


            ILicenseInfo result = new LicenseInfo();
            string errorMessage2 = string.Empty;
            // The caller's out errorMessage is passed directly, so parse errors reach the caller.
            bool isConverted = ParseResults(response, ref result, ref errorMessage);

            // Built with the plain activationKey, which BuildLicenseInfo uses only in its log
            // messages. Basic level means the parsed response is not consulted for extra fields.
            if (isConverted)
                result = BuildLicenseInfo(activationKey, response, dataSet, ExtendedLicenseInformation.Basic);
            else
                result = null;
            return result;
        }

        /// <summary>
        /// Updates activation-log rows for one license, narrowed to a computer by key, ID and/or
        /// name. computerKey, computerID and computerName must be non-null, since .Length is read
        /// on each and the resulting NullReferenceException is not caught here. When all three are
        /// empty no request is sent and false is returned.
        /// </summary>
        public bool UpdateActivationLogInfo(string webServiceUrl, string activationKey, string computerID, string computerKey, string computerName, string licenseData, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);

            // Declared outside the try because the check after the catch reuses it to decide
            // whether a result should be parsed at all.
            string filterComputerInfo = string.Empty;
            try
            {
                // Example: computerKey "A'B" with the other two empty gives " and
                // ActivationLog.ComputerKey='A''B' ". Quotes are doubled and each clause begins
                // with " and " so it can be appended to a server-side condition.
                if (computerKey.Length > 0)
                {
                    filterComputerInfo = string.Format(" and ActivationLog.ComputerKey='{0}' ", computerKey.Replace("'", "''"));
                }
                if (computerID.Length > 0)
                {
                    // Uses += so the clauses accumulate. With both key and ID set, the filter
                    // holds two " and ..." clauses in key, ID, name order.
                    filterComputerInfo += string.Format(" and ActivationLog.ComputerID='{0}' ", computerID.Replace("'", "''"));
                }
                if (computerName.Length > 0)
                {
                    filterComputerInfo += string.Format(" and ActivationLog.ComputerName='{0}' ", computerName.Replace("'", "''"));
                }

                //make sure we don't update the activation log without proper computer information like ld and key.
                if (!String.IsNullOrEmpty(filterComputerInfo))
                {
                    string encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                    if (useNetCoreServer)
                    {
                        // The .NET Core server receives the raw computer fields and builds its own
                        // filter. The string above is used only by the legacy branch.
                        response = this.UpdateActivationLogInfo(GetWebServiceUrl(webServiceUrl), encActivationKey, computerID, computerKey, computerName, licenseData);
                    }
                    else
                    {
                        var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);

                        // The legacy path reuses the generic UpdateLicenseInfo method, pointed at
                        // the "ActivationLog" table with the built filter.
                        response = service.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encActivationKey, licenseData, "ActivationLog", filterComputerInfo).Result.@response;
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }

            // Repeats the emptiness test so that a call skipped for missing computer data returns
            // false without parsing an empty response.
            if (!String.IsNullOrEmpty(filterComputerInfo))
            {
                ILicenseInfo result = new LicenseInfo();
                string errorMessage = string.Empty;
                bool isConverted = ParseResults(response, ref result, ref errorMessage);

                if (isConverted)
                    return true;
                return false;
            }
            return false;
        }


        /// <summary>
        /// Changes a license's activation key from currentKey to newKey by sending an update whose
        /// data is a small XML fragment setting the ActivationKey column. currentKey identifies the
        /// row and is encrypted with the admin key. newKey travels inside the fragment as a quoted
        /// literal.
        /// </summary>
        public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                IsXmlArgument xmlKeys = new IsXmlArgument();
                xmlKeys.AddFullElement("licenseArguments");
                // The value is wrapped in single quotes with inner quotes doubled; e.g. newKey
                // "AB'C" becomes "'AB''C'". A null newKey yields "''" through the null-conditional
                // and Format.
                xmlKeys.AddAttribute("ActivationKey", String.Format("'{0}'", newKey?.Replace("'", "''")));
                xmlKeys.EndFullElement();

                // GetStringFragment turns the element built above into the licenseData string
                // expected by the update calls.
                string sLicenseData = xmlKeys.GetStringFragment();
                string encCurrentKey = wsUtils.BuildEncryptedArgs(currentKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    string dataSet = string.Empty;
                    // The .NET Core path reuses the UpdateLicenseInfoEx2 extension against the
                    // current table with no filter. The DataSet it returns is ignored.
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx2(this, GetWebServiceUrl(webServiceUrl), encCurrentKey, sLicenseData, false, string.Empty, out dataSet);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    // The legacy path uses the basic UpdateLicenseInfo method on "LicenseKeys"
                    // with an empty filter, so the row is located by the encrypted current key
                    // alone.
                    response =
                        service.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encCurrentKey, sLicenseData,
                                                       "LicenseKeys", string.Empty).Result.@response;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }


            ILicenseInfo result = new LicenseInfo();
            string errorMessage = string.Empty;
            bool isConverted = ParseResults(response, ref result, ref errorMessage);

            if (isConverted)
                return true;
            return false;
        }

        /// <summary>
        /// Sends a new logging level to the server. The boolean reports only whether the response
        /// parsed, and the response text itself is not exposed to the caller.
        /// </summary>
        public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
        {
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);

            string response = string.Empty;

            try
            {
                string encProductName = wsUtils.BuildEncryptedArgs(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    // Only the URL and level are sent on the .NET Core path.
                    response = QlmLicenseWebServiceExtensions.UpdateLoggingLevel(this, GetWebServiceUrl(webServiceUrl), loggingLevel);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    // The legacy result is read from the "result" member of the SOAP response,
                    // unlike the update methods that read "response".
                    response =
                        service.UpdateLoggingLevelAsync(QlmWebServiceUtils.soapExtension, loggingLevel).Result.@result;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }


            ILicenseInfo result = new LicenseInfo();
            string errorMessage = string.Empty;
            bool isConverted = ParseResults(response, ref result, ref errorMessage);

            if (isConverted)
                return true;
            return false;
        }



        /// <summary>
        /// Sets the status of an order on the server. The order ID is encrypted with the admin key,
        /// and success again means only that the response parsed.
        /// </summary>
        public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                string encOrderID = wsUtils.BuildEncryptedArgs(orderID, wsUtils.AdminEncryptionKey, encryptionEncoding);
                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    // The .NET Core extension takes the same encrypted ID and the raw integer
                    // status.
                    response = this.UpdateOrderStatus(GetWebServiceUrl(webServiceUrl), encOrderID, orderStatus);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response =
                        service.UpdateOrderStatusAsync(QlmWebServiceUtils.soapExtension, encOrderID, orderStatus).Result
                            .@response;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }


            ILicenseInfo result = new LicenseInfo();
            string errorMessage = string.Empty;
            bool isConverted = ParseResults(response, ref result, ref errorMessage);

            if (isConverted)
                return true;
            return false;
        }



        /// <summary>
        /// Asks the server to upgrade a license to another product version, features and expiry,
        /// and returns the new key through newActivationKey. Features arrive as an int array and
        /// are passed unchanged on both paths. Any exception in the outer try ends with false and a
        /// message that names the original key.
        /// </summary>
        public bool UpgradeLicense(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion,
            int[] features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;

            var result = false;

            newActivationKey = string.Empty;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(webServiceUrl);

                // 1. Use QlmWebService to query the license server
                try
                {
                    // Only the activation key is encrypted; product, version, features, expiry and
                    // comment are sent as given.
                    string encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                    if (useNetCoreServer)
                    {
                        response = this.UpgradeLicense(GetWebServiceUrl(webServiceUrl), encActivationKey, productID, majorVersion,
                                                       minorVersion, qlmVersion, features, dtExpiry, expiryDuration,
                                                       comment);
                    }
                    else
                    {
                        var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                        // The legacy path calls UpgradeLicenseExAsync, the same server method
                        // UpgradeLicenseEx uses.
                        response = service.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, encActivationKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry,
                                                                 expiryDuration, comment).Result.@response;
                    }
                }

                catch (System.Net.WebException e)
                {
                    response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
                }


                // 2. Convert the result into a ILicenseInfo object
                ILicenseInfo licInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                // response is both the input and the ref error-message slot, so on return the out
                // response holds whatever ParseResults leaves there.
                bool isConverted = ParseResults(response, ref licInfo, ref response);



                // 3. Extract the new activation key from the license
                if (isConverted)
                {
                    // The new key comes from the parsed response. On failure newActivationKey
                    // keeps its initial empty value and result stays false.
                    newActivationKey = licInfo.ActivationKey;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // The plain activation key, not the encrypted form, appears in the message.
                response = string.Format("Exception in upgrading the license {0}. Error: {1}", activationKey, ex.Message);
            }
            return result;
        }


        /// <summary>
        /// Same as UpgradeLicense but takes features as a string. The string is converted with
        /// ConvertFeaturesToArray inside the try, so a conversion failure is caught by the outer
        /// catch-all and returns false with a message.
        /// </summary>
        public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion,
                                     string features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;

            var result = false;

            newActivationKey = string.Empty;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(webServiceUrl);

                // 1. Use QlmWebService to query the license server
                try
                {
                    // Converted before encryption and transport so both server paths receive the
                    // same int array.
                    int[] iFeature = ConvertFeaturesToArray(features);
                    string encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                    if (useNetCoreServer)
                    {
                        // The .NET Core path calls the UpgradeLicenseEx extension, while
                        // UpgradeLicense calls the UpgradeLicense extension with the same argument
                        // list.
                        response = this.UpgradeLicenseEx(GetWebServiceUrl(webServiceUrl), encActivationKey, productID, majorVersion, minorVersion, qlmVersion, iFeature, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                        response = service.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, encActivationKey, productID, majorVersion, minorVersion, qlmVersion, iFeature, dtExpiry,
                                                                 expiryDuration, comment).Result.@response;
                    }
                }

                catch (System.Net.WebException e)
                {
                    response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
                }


                // 2. Convert the result into a ILicenseInfo object
                ILicenseInfo licInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                bool isConverted = ParseResults(response, ref licInfo, ref response);



                // 3. Extract the new activation key from the license
                if (isConverted)
                {
                    newActivationKey = licInfo.ActivationKey;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                response = string.Format("Exception in upgrading the license {0}. Error: {1}", activationKey, ex.Message);
            }
            return result;
        }


        /// <summary>
        /// Cancels maintenance plans matching a filter expression evaluated by the server. The
        /// whole filter string is encrypted with the admin key, so it is opaque in transit.
        /// </summary>
        public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                string encFilter = wsUtils.BuildEncryptedArgs(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    response = this.CancelMaintenancePlanByFilter(GetWebServiceUrl(webServiceUrl), encFilter);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    // The outcome is read from the SOAP "result" member and then judged by
                    // ParseResults like the other calls.
                    response =
                        service.CancelMaintenancePlanByFilterAsync(QlmWebServiceUtils.soapExtension, encFilter).Result
                            .@result;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }


            ILicenseInfo result = new LicenseInfo();
            string errorMessage = string.Empty;
            bool isConverted = ParseResults(response, ref result, ref errorMessage);

            if (isConverted)
                return true;
            return false;
        }


        /// <summary>
        /// Shortcut to GetLicenseInfoEx with no computer ID and the Basic information level.
        /// </summary>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
        {
            ILicenseInfo result = GetLicenseInfoEx(webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, out dataSet, out response);
            return result;
        }

        /// <summary>
        /// Looks up a license by activation key and builds it from the returned DataSet. Null or
        /// empty keys return null with an error response before any request. Dashes are stripped,
        /// so "AB-CD-EF" is queried as "ABCDEF". Network and other failures are logged with
        /// distinct event IDs and leave dataSet empty. BuildLicenseInfo then runs on whatever came
        /// back and returns null when dataSet is empty.
        /// </summary>
        public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable, ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;

            ILicenseInfo result = null;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);

            // Declared outside the try so the legacy fallback inside the nested catch can reuse
            // them.
            string column;
            string eq;
            try
            {
                column = "ActivationKey";
                eq = "=";
                if (string.IsNullOrEmpty(activationKey))
                {
                    // The error-response helper is called with a null exception; only the resource
                    // message and URL describe the problem.
                    response = ConstructErrorResponse(Resources.ActivationKeyRequired, null, webServiceUrl);
                    return null;
                }
                activationKey = activationKey.Replace("-", "");
                // Builds the value part of the column/operator/value triple used by the
                // GetLicenseInfo request. Example: "ABCDEF" becomes " 'ABCDEF' ", and a quote
                // inside the key is doubled.
                string scriptActivationKey = string.Format(" '{0}' ", activationKey.Replace("'", "''"));

                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    if (historyTable)
                    {
                        var encColumn = wsUtils.BuildEncryptedArgs(column, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                    }
                    else
                    {
                        // For the current table, the .NET Core path fills dataSet by ref through
                        // GetLicenseKeyInformationEx with the requested information level.
                        var encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        response = this.GetLicenseKeyInformationEx(GetWebServiceUrl(webServiceUrl), encActivationKey,
                                                                   computerID, exLicenseInfo, ref dataSet);
                    }
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    if (historyTable)
                    {
                        var encColumn = wsUtils.BuildEncryptedArgs(column, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        // History lookups on the legacy server go through GetLicenseInfo with
                        // column "ActivationKey", "=", and the quoted key, which is sent
                        // unencrypted.
                        var request = new QlmAspService.GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, column,
                                                                              eq, scriptActivationKey, historyTable,
                                                                              dataSet);

                        QlmAspService.GetLicenseInfoResponse result1 = service.GetLicenseInfoAsync(request).Result;
                        response = result1.@result;
                        dataSet = result1.dataSet;
                    }
                    else
                    {
                        try
                        {
                            var encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                            // The information level is sent as its integer value; dataSet is an
                            // input slot that the response replaces.
                            var request = new QlmAspService.GetLicenseKeyInformationExRequest(
                                QlmWebServiceUtils.soapExtension, encActivationKey, computerID, (int)exLicenseInfo,
                                dataSet);

                            var result1 = service.GetLicenseKeyInformationExAsync(request).Result;
                            response = result1.@result;
                            dataSet = result1.dataSet;
                        }
                        catch (AggregateException ex)
                        {
                            // As in the update methods, the HRESULT of the AggregateException
                            // wrapper decides whether to fall back.
                            var innerException = Marshal.GetHRForException(ex);

                            bool methodNotFound = innerException == -2146233088;
                            if (methodNotFound)
                            {
                                // Event 745 is logged as a warning before retrying with the
                                // generic GetLicenseInfo query on the same key.
                                LogEvent((int)EventLogEntryType.Warning, 745,
                                            THIS_MODULE, "GetLicenseKeyInformation method not found on server. Trying GetLicenseInfo...");
                                var request = new QlmAspService.GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, column,
                                                                                      eq, scriptActivationKey, historyTable,
                                                                                      dataSet);

                                QlmAspService.GetLicenseInfoResponse result1 = service.GetLicenseInfoAsync(request).Result;
                                response = result1.@result;
                                dataSet = result1.dataSet;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other failure here is logged as event 760 and then swallowed.
                            // response and dataSet stay empty, so the method returns null without
                            // an error response.
                            LogEvent((int)EventLogEntryType.Error, 760,
                                     THIS_MODULE, string.Format("Exception in GetLicenseKeyInformation: {0},", ex.Message));
                        }
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                // WebExceptions get both a readable error response and event 750 in the log.
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
                LogEvent((int)EventLogEntryType.Error, 750,
                         THIS_MODULE, string.Format("Exception in GetLicenseKeyInformation: {0},", e.Message));
            }
            catch (Exception ex)
            {
                // Event 755 covers the remaining exceptions, for example the AggregateException
                // from the history branch's .Result. It uses the connection-error builder instead
                // of ConstructErrorResponse.
                LogEvent((int)EventLogEntryType.Error, 755,
                         THIS_MODULE, string.Format("Exception in GetLicenseKeyInformation: {0},", ex.Message));
                response = CreateConnectionErrorResponse(Resources.GetLicenseInfoErrorMessage, ex, webServiceUrl);
            }
            // Runs on every path that reaches here, including after errors. An empty dataSet makes
            // it return null, so callers must check for null.
            result = BuildLicenseInfo(activationKey, response, dataSet, exLicenseInfo);
            return result;
        }

        /// <summary>
        /// Turns DataSet XML into a LicenseInfo from the first row of the first table; extra rows
        /// are ignored. It returns null for empty input, a missing table or an empty table, logging
        /// events 770 and 775 for the last two. If Initialize throws after the object is created,
        /// event 765 is logged and that partly filled object is still returned.
        /// </summary>
        private ILicenseInfo BuildLicenseInfo(string activationKey, string response, string dataSet, ExtendedLicenseInformation extendedLicenseInfo)
        {
            ILicenseInfo result = null;
            if (string.IsNullOrEmpty(dataSet))
                return null;

            try
            {
                // A null DataSet and one with zero tables both fall to the else branch, which logs
                // event 770.
                System.Data.DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if (ds != null && ds.Tables.Count > 0)
                {
                    int count = ds.Tables[0].Rows.Count;

                    if (count > 0)
                    {
                        System.Data.DataRow row = ds.Tables[0].Rows[0];
                        result = new LicenseInfo();
                        result.Initialize(row);

                        // When HasFlag(1, level) is true, RemainingDeactivations is replaced with
                        // the value parsed from the response string. This is the only place the
                        // response affects the result.
                        if (HasFlag(1, (int)extendedLicenseInfo))
                        {
                            ILicenseInfo licInfo = new LicenseInfo();
                            string errorMessage = string.Empty;
                            bool isConverted = ParseResults(response, ref licInfo, ref errorMessage);

                            // A response that does not parse leaves the row's
                            // RemainingDeactivations unchanged rather than failing the build.
                            if (isConverted)
                                result.RemainingDeactivations = licInfo.RemainingDeactivations;
                        }
                    }
                    else
                    {
                        // The log text includes the plain activation key and the full DataSet XML.
                        LogEvent((int)EventLogEntryType.Information, 775,
                                 THIS_MODULE, "No license found for activation key: " + activationKey + ". Dataset: " + dataSet);
                    }
                }
                else
                {
                    LogEvent((int)EventLogEntryType.Information, 770,
                             THIS_MODULE, "No license found for activation key: " + activationKey + ". Dataset: " + dataSet);
                }
            }
            catch (Exception ex)
            {
                LogEvent((int)EventLogEntryType.Error, 765,
                         THIS_MODULE, string.Format("Exception in ConvertDataSetToLicenseInfo: {0},", ex.Message));
            }
            return result;
        }

        /// <summary>
        /// Reads the activation-log entry for one license on one computer. Both activationKey and
        /// computerID must be non-empty; otherwise an error response is set and null returned
        /// before any request. The key is stripped of dashes and encrypted; computerID is sent as
        /// given. A WebException is caught, but the DataSet is still loaded afterwards outside the
        /// try.
        /// </summary>
        public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID, out string dataSet, out string response)
        {
            response = string.Empty;

            dataSet = string.Empty;

            ILicenseInfo result = null;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try
            {
                if (string.IsNullOrEmpty(activationKey))
                {
                    response = ConstructErrorResponse(Resources.ActivationKeyEmpty, null, webServiceUrl);
                    return null;
                }

                if (string.IsNullOrEmpty(computerID))
                {
                    response = ConstructErrorResponse(Resources.ComputerIDEmpty, null, webServiceUrl);
                    return null;
                }

                activationKey = activationKey.Replace("-", "");
                var encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    // The .NET Core extension fills dataSet by ref, and the legacy branch reads it
                    // from the response object.
                    response = this.GetActivationLogLicenseInfo(GetWebServiceUrl(webServiceUrl), encActivationKey,
                                                                computerID,
                                                                ref dataSet);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    var request = new QlmAspService.GetActivationLogLicenseInfoRequest(
                        QlmWebServiceUtils.soapExtension, encActivationKey, computerID, dataSet);

                    var responseData = service.GetActivationLogLicenseInfoAsync(request).Result;

                    response = responseData.@result;
                    dataSet = responseData.dataSet;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }

            // Loaded outside the try, so exceptions from QlmXmlUtils here reach the caller.
            var ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (ds != null && ds.Tables.Count > 0)
            {
                int count = ds.Tables[0].Rows.Count;

                if (count > 0)
                {
                    var row = ds.Tables[0].Rows[0];
                    result = new LicenseInfo();
                    // Activation-log rows have their own initializer, so this result is not built
                    // through BuildLicenseInfo.
                    result.InitializeFromActivationLog(row);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the maintenance renewal date for a license, or DateTime.MinValue when no date is
        /// obtained. That includes a WebException, which is caught, leaving the date at its initial
        /// value. The key is encrypted with the communication key because this is a read.
        /// </summary>
        public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
        {
            var maintenancePlanRenewalDate = DateTime.MinValue;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            var response = string.Empty;
            try
            {
                string encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    // The .NET Core extension writes the date straight into the local by ref; its
                    // return value is not used.
                    this.GetMaintenancePlanRenewalDate(GetWebServiceUrl(webServiceUrl), encActivationKey,
                                                       ref maintenancePlanRenewalDate);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    var request =
                            new QlmAspService.GetMaintenancePlanRenewalDateRequest(QlmWebServiceUtils.soapExtension,
                                                                                   encActivationKey);

                    QlmAspService.GetMaintenancePlanRenewalDateResponse responseData =
                        service.GetMaintenancePlanRenewalDateAsync(request).Result;

                    response = responseData.@response;
                    // The legacy response carries the date in maintenanceRenewalDate next to the
                    // status text, and only the date is returned.
                    maintenancePlanRenewalDate = responseData.maintenanceRenewalDate;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }

            return maintenancePlanRenewalDate;
        }

        /// <summary>
        /// Same as GetMaintenancePlanRenewalDate but keyed by computer key, which is encrypted with
        /// the communication key. DateTime.MinValue again signals that no date was obtained.
        /// </summary>
        public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
        {
            var maintenancePlanRenewalDate = DateTime.MinValue;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            var response = string.Empty;
            try
            {
                string encComputerKey = wsUtils.BuildEncryptedArgs(computerKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    // The date is written by ref, exactly as in the activation-key variant.
                    this.GetMaintenancePlanRenewalDateByComputerKey(GetWebServiceUrl(webServiceUrl), encComputerKey,
                                                       ref maintenancePlanRenewalDate);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    var request =
                            new QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest(QlmWebServiceUtils.soapExtension,
                                                                                   encComputerKey);

                    QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyResponse responseData =
                        service.GetMaintenancePlanRenewalDateByComputerKeyAsync(request).Result;

                    response = responseData.@response;
                    // Only the date is returned; the status text in response does not affect the
                    // result.
                    maintenancePlanRenewalDate = responseData.maintenanceRenewalDate;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }

            return maintenancePlanRenewalDate;
        }


        /// <summary>
        /// Writes a new maintenance renewal date for a license. The key is encrypted with the admin
        /// key because this changes data. Success means the response parsed, and the caller's
        /// errorMessage is filled directly by ParseResults.
        /// </summary>
        public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey, DateTime maintenancePlanRenewalDate, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);

            string response = string.Empty;
            try
            {
                string encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                {
                    // The DateTime is passed as given on both paths; no time-zone conversion
                    // happens here.
                    response = this.SetMaintenancePlanRenewalDate(GetWebServiceUrl(webServiceUrl), encActivationKey,
                                                                  maintenancePlanRenewalDate);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response =
                    service.SetMaintenancePlanRenewalDateAsync(QlmWebServiceUtils.soapExtension, encActivationKey,
                                                               maintenancePlanRenewalDate).Result.@response;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.GetLicenseInfoErrorMessage, e, webServiceUrl);
            }


            ILicenseInfo result = new LicenseInfo();
            // errorMessage is the caller's out parameter, so ParseResults' message reaches the
            // caller without a local copy.
            bool isConverted = ParseResults(response, ref result, ref errorMessage);

            if (isConverted)
                return true;
            return false;
        }
        #endregion
    }
}
