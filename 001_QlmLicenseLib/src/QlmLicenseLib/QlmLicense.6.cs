using System;
using System.Data;
using System.Net;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    using QlmAspService;

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        //
        // Summary:
        //     Sets QLM product properties.
        public bool SetProductProperties(string webServiceUrl, string activationKey, string customProperties, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            string response = string.Empty;
            try
            {
                // The admin key is chosen through GetEncryptionKey with wsUtils.AdminEncryptionKey
                // as the default, so the server option can switch the key used for this call.
                string encAdminKey = GetEncryptionKey(webServiceUrl, "options", "setProductPropertiesUseAdminEncryptionKey", wsUtils.AdminEncryptionKey);
                string activationKeyStr = wsUtils.EncryptStringHex(activationKey, encAdminKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SetProductProperties(this, GetWebServiceUrl(webServiceUrl), activationKeyStr, customProperties);
                }
                else
                {
                    // .Result blocks on the async SOAP call. Failures surface as
                    // AggregateException, which the WebException catch below does not handle, so
                    // they propagate to the caller.
                    response = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension).SetProductPropertiesAsync(QlmWebServiceUtils.soapExtension, activationKeyStr, customProperties).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }


            ILicenseInfo results = new LicenseInfo();
            string licenseData = string.Empty;

            // ParseResults decides success from the response text alone. On a WebException,
            // response holds the constructed error, so this returns false.
            if (ParseResults(response, ref results, ref errorMessage))
            {
                return true;
            }

            return false;
        }

        //
        // Summary:
        //     Upgrade QLM product properties.
        public bool UpgradeProductProperties(string webServiceUrl, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            string response = string.Empty;
            try
            {
                // The filter is encrypted with the admin key, while mail-list and lookup calls use
                // the communication key.
                string filterStr = wsUtils.EncryptStringHex(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpgradeProductProperties(this, GetWebServiceUrl(webServiceUrl), filterStr);
                }
                else
                {
                    response = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension).UpgradeProductPropertiesAsync(QlmWebServiceUtils.soapExtension, filterStr).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }


            ILicenseInfo results = new LicenseInfo();
            string licenseData = string.Empty;

            if (ParseResults(response, ref results, ref errorMessage))
            {
                return true;
            }

            return false;
        }

        //
        // Summary:
        //     Returns the latest released version
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   productID:
        //     Product ID. If -1 passed, the value from the .lic file is used
        //
        //   majorVersion:
        //     major version. If -1 passed, the value from the .lic file is used
        //
        //   minorVersion:
        //     minor version. If -1 passed, the value from the .lic file is used
        //
        //   downloadUrl:
        //     this string will be set to the Url from which the latest version can be downloaded
        //
        //   notes:
        //     this string will be set to any notes that the manufacturer has entered for the latest
        //     version
        //
        //   response:
        //     Response from the license server such as key not found, disabled, etc.
        //
        // Returns:
        //     Empty string if the call failed and the exception description can be retrieved using
        //     Response()
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            try
            {
                DisplayNagDialog();
                EnsureProfessionalApiAllowed(webServiceUrl);

                // A value of -1 means the version comes from this instance's properties. Any other
                // value, including 0, is passed to the server unchanged.
                if (productID == -1) productID = ProductID;
                if (majorVersion == -1) majorVersion = MajorVersion;
                if (minorVersion == -1) minorVersion = MinorVersion;


                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.GetLatestVersion(this, GetWebServiceUrl(webServiceUrl), productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        response = (svc.GetLatestVersionAsync(QlmWebServiceUtils.soapExtension, productID, majorVersion, minorVersion).Result).result;
                    }
                }
                catch (WebException ex)
                {
                    response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
                }

                ILicenseInfo results = new LicenseInfo();
                string licenseData = string.Empty;

                if (ParseResults(response, ref results, ref licenseData))
                {
                    latestVersion = results.LatestVersion;
                    downloadUrl = results.LatestVersionUrl;
                    notes = results.LatestVersionNotes;
                }
            }
            catch (Exception exception)
            {
                response = exception.Message;
            }

            return latestVersion;
        }

        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            try
            {
                DisplayNagDialog();
                EnsureProfessionalApiAllowed(webServiceUrl);

                // The -1 defaults are filled from this instance's properties before the call, the
                // same as in GetLatestVersion.
                if (productID == -1) productID = ProductID;
                if (majorVersion == -1) majorVersion = MajorVersion;
                if (minorVersion == -1) minorVersion = MinorVersion;


                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.GetLatestEligibleVersion(this, GetWebServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        response = (svc.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, productID, majorVersion, minorVersion).Result).result;
                    }
                }
                catch (WebException ex)
                {
                    response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
                }

                ILicenseInfo results = new LicenseInfo();
                string licenseData = string.Empty;

                if (ParseResults(response, ref results, ref licenseData))
                {
                    latestVersion = results.LatestVersion;
                    downloadUrl = results.LatestVersionUrl;
                    notes = results.LatestVersionNotes;
                }
            }
            catch (Exception exception)
            {
                response = exception.Message;
            }

            return latestVersion;
        }

        //
        // Summary:
        //     Returns the latest eligible version
        //
        //     Internally this will call GetLatestEligibleVersion and return the latest eligible version determined by QLM.
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   downloadUrl:
        //     this string will be set to the Url from which the latest version can be downloaded
        //
        //   response:
        //     Response from the license server such as key not found, disabled, etc.
        //
        // Returns:
        //     Empty string if the call failed and the exception description can be retrieved using
        //     Response()
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            string eligibleVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            latestVersion = string.Empty;
            response = string.Empty;

            try
            {
                DisplayNagDialog();
                EnsureProfessionalApiAllowed(webServiceUrl);


                try
                {
                    // No -1 substitution is done here. The .NET Core path sends the arguments as
                    // given, while the SOAP path below always sends this instance's ProductID,
                    // MajorVersion and MinorVersion.
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.GetLatestEligibleVersion(this, GetWebServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        response = (svc.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, ProductID, MajorVersion, MinorVersion).Result).result;
                    }
                }
                catch (WebException ex)
                {
                    response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
                }

                ILicenseInfo results = new LicenseInfo();
                string licenseData = string.Empty;

                if (ParseResults(response, ref results, ref licenseData))
                {
                    // eligibleVersion is set only when ParseResults succeeds. Otherwise it stays
                    // empty and the failure text is in response.
                    eligibleVersion = results.EligibleVersion;
                    latestVersion = results.LatestVersion;
                    downloadUrl = results.LatestVersionUrl;
                    notes = results.LatestVersionNotes;
                }
            }
            catch (Exception exception)
            {
                response = exception.Message;
            }

            return eligibleVersion;
        }

        //
        // Summary:
        //     Use this method to subscribe a customer to receive offers from manufacturer
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   customerEmail:
        //     customer email
        //
        //   includeInMailList:
        //
        //   response:
        //     Response from the license server such as key not found, disabled, etc.
        //
        // Returns:
        //     True if suceesful. On False, call Response() to get the error description.
        public bool SubscribeToMailList(string webServiceUrl, string customerEmail, bool includeInMailList,
            out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                // The email is encrypted with the communication key rather than the admin key.
                string customerEmailStr = wsUtils.EncryptStringHex(customerEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SubscribeToMailList(this, GetWebServiceUrl(webServiceUrl), customerEmailStr, includeInMailList);
                }
                else
                {
                    var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = svc.SubscribeToMailListAsync(QlmWebServiceUtils.soapExtension, customerEmailStr, includeInMailList).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }


            ILicenseInfo results = new LicenseInfo();
            string licenseData = string.Empty;

            if (ParseResults(response, ref results, ref licenseData))
            {
                return true;
            }

            return false;
        }

        //
        // Summary:
        //     Use this method to update any information on the license using admin encryption
        //     key. For example, a manufacturer can increase the license count and associate
        //     the response with an invoice ID or update other license information. The license
        //     has to exist on the server otherwise make a call to CreateLicense.
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   activationKey:
        //     Activation key
        //
        //   licenseData:
        //     You can update any license information
        //
        //   response:
        //     Response from the license server such as key not found, disabled, etc.
        //
        // Returns:
        //     True if suceesful. On False, call Response() to get the error description.
        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response)
        {
            return UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, string.Empty, out response);
        }

        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter,
            out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string activationKeyStr = wsUtils.EncryptStringHex(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                // historyTable chooses between LicenseKeysHistory and LicenseKeys. Only the SOAP
                // path uses the table name; the .NET Core path receives the flag.
                string table = historyTable ? "LicenseKeysHistory" : "LicenseKeys";

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx(this, GetWebServiceUrl(webServiceUrl), activationKeyStr, licenseData, historyTable, filter);
                }
                else
                {
                    var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        response = svc.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, activationKeyStr, licenseData, table, filter, Version).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // When UpdateLicenseInfoEx fails with HRESULT 0x80131500
                        // (COR_E_EXCEPTION), the call is retried through UpdateLicenseInfo, which
                        // takes no Version argument. Any other AggregateException is swallowed
                        // here, so response stays empty and ParseResults decides the result.
                        if (Marshal.GetHRForException(ex) == unchecked((int)0x80131500))
                        {
                            response = svc.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, activationKeyStr, licenseData, table, filter).Result.response;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }

            ILicenseInfo results = new LicenseInfo();
            string licenseData2 = string.Empty;

            if (ParseResults(response, ref results, ref licenseData2))
            {
                return true;
            }

            return false;
        }

        //
        // Summary:
        //     Use this method to update any information on the license using admin encryption
        //     key. For example, a manufacturer can increase the license count and associate
        //     the response with an invoice ID or update other license information. The license
        //     has to exist on the server otherwise make a call to CreateLicense.
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   activationKey:
        //     Activation key
        //
        //   licenseData:
        //     You can update any license information
        //
        //   errorMessage:
        //     Description of error returned by server (if success is false)
        //
        // Returns:
        //     A license information object with the detailed license information, including any updates performed
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey, string licenseData,
            bool historyTable, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;

            string dataSet = string.Empty;

            string response = string.Empty;


            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);


            ILicenseInfo results;
            try
            {
                string activationKeyStr = wsUtils.EncryptStringHex(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                string table = historyTable ? "LicenseKeysHistory" : "LicenseKeys";

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx2(this, GetWebServiceUrl(webServiceUrl), activationKeyStr, licenseData, historyTable, filter, out dataSet);
                }
                else
                {
                    var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        var request = new UpdateLicenseInfoEx2Request(QlmWebServiceUtils.soapExtension, activationKeyStr, licenseData, table, filter, Version, dataSet);
                        var r = svc.UpdateLicenseInfoEx2Async(request).Result;

                        response = r.response;
                        dataSet = r.dataSet;
                    }
                    catch (AggregateException ex)
                    {
                        //Older server versions. 
                        if (Marshal.GetHRForException(ex) == unchecked((int)0x80131500))
                        {
                            response = svc.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, activationKeyStr, licenseData, table, filter, Version).Result.response;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }

            results = new LicenseInfo();
            string licenseData2 = string.Empty;

            if (ParseResults(response, ref results, ref errorMessage))
            {
                // On success, the info is rebuilt from the returned dataSet. If that dataSet is
                // empty, null is returned even though the update succeeded.
                results = ConvertDataSetToLicenseInfo(activationKey, response, dataSet, ExtendedLicenseInformation.Basic);
            }
            else
            {
                // null signals failure, and errorMessage holds the reason.
                results = null;
            }

            return results;
        }



        //
        // Summary:
        //     Updates activation log information such as ComputerDisplayName or last activated
        //     date time using the activation key. This function is automatically called by the
        //     Activate method however it can be called independently if the ProductUsage column
        //     needs updating.
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   activationKey:
        //     Activation key
        //
        //   computerID:
        //     Computer ID
        //
        //   computerKey:
        //     Computer Key
        //
        //   computerName:
        //     This shows up on the LM as the display computer name
        //
        //   licenseData:
        //     ProductUsage field XML to be updated.
        //
        //   response:
        //     Response from the license server such as key not found, disabled, etc.
        //
        // Returns:
        //     True if suceesful. On False, call Response() to get the error description.
        public bool UpdateActivationLogInfo(string webServiceUrl, string activationKey, string computerID, string computerKey, string computerName,
            string licenseData, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            string filter = string.Empty;
            try
            {
                // The filter is built from whichever of computerKey, computerID and computerName
                // are non-empty, joined with "and" and with quotes doubled. All three must be
                // non-null, or .Length throws.
                if (computerKey.Length > 0)
                    filter = string.Format(" and ActivationLog.ComputerKey='{0}' ", computerKey.Replace("'", "''"));


                if (computerID.Length > 0)
                    filter += string.Format(" and ActivationLog.ComputerID='{0}' ", computerID.Replace("'", "''"));

                if (computerName.Length > 0)
                    filter += string.Format(" and ActivationLog.ComputerName='{0}' ", computerName.Replace("'", "''"));

                // If all three identifiers are empty, no request is sent and the method returns
                // false while response stays empty.
                if (!string.IsNullOrEmpty(filter))
                {
                    string activationKeyStr = wsUtils.EncryptStringHex(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.UpdateActivationLogInfo(this, GetWebServiceUrl(webServiceUrl), activationKeyStr, computerID, computerKey, computerName, licenseData);
                    }
                    else
                    {
                        var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // The SOAP path updates the ActivationLog table through this filter. The
                        // .NET Core path passes the raw identifiers instead.
                        response = svc.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, activationKeyStr, licenseData, "ActivationLog", filter).Result.response;
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }

            // Parsing is skipped when no filter was built, so an empty response is never treated
            // as a result.
            if (!string.IsNullOrEmpty(filter))
            {
                ILicenseInfo results = new LicenseInfo();
                string licenseData2 = string.Empty;

                if (ParseResults(response, ref results, ref licenseData2))
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        //
        // Summary:
        //     Updates license key using the activation key.
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   currentKey:
        //     Current activation key
        //
        //   newKey:
        //     New activation key
        //
        //   response:
        //     Response from the license server such as key not found, disabled, etc.
        //
        // Returns:
        //     True if suceesful. On False, call Response() to get the error description.
        public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);


            try
            {
                IsXmlArgument arg = new IsXmlArgument();
                arg.AddFullElement("licenseArguments");
                // The new key is written as a quoted SQL-style literal with doubled quotes. A null
                // newKey gives the literal ''.
                arg.AddAttribute("ActivationKey", string.Format("'{0}'", newKey?.Replace("'", "''")));
                arg.EndFullElement();
                string licenseData = arg.GetStringFragment();

                string currentKeyStr = wsUtils.EncryptStringHex(currentKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    string errorMessage;
                    // The .NET Core path reuses UpdateLicenseInfoEx2 against the LicenseKeys
                    // table. The dataSet it outputs is discarded.
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx2(this, GetWebServiceUrl(webServiceUrl), currentKeyStr, licenseData, false, string.Empty, out errorMessage);
                }
                else
                {
                    var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = svc.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, currentKeyStr, licenseData, "LicenseKeys", string.Empty).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }

            ILicenseInfo results = new LicenseInfo();
            string licenseData2 = string.Empty;

            if (ParseResults(response, ref results, ref licenseData2))
            {
                return true;
            }

            return false;
        }


        //
        // Summary:
        //     Use this method to update the logging level on the server
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   loggingLevel:
        //     changes the logging on the qlm web service
        //
        // Returns:
        //     boolean specifying success or failure.
        public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
        {
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            string response = string.Empty;

            try
            {
                // The encrypted product name is computed but not used.
                wsUtils.EncryptStringHex(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateLoggingLevel(this, GetWebServiceUrl(webServiceUrl), loggingLevel);
                }
                else
                {
                    var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = (svc.UpdateLoggingLevelAsync(QlmWebServiceUtils.soapExtension, loggingLevel).Result).result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }

            ILicenseInfo results = new LicenseInfo();
            string licenseData = string.Empty;

            if (ParseResults(response, ref results, ref licenseData))
            {
                return true;
            }

            return false;
        }

        //
        // Summary:
        //     Use this method to update an order's status
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   orderID:
        //     order id
        //
        //   orderStatus:
        //     New order status to set
        //
        // Returns:
        //     True if successful. On False, call Response() to get the error description.
        public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus,
            out string response)
        {
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            response = string.Empty;

            try
            {
                // The order ID is encrypted with the admin key before it is sent.
                string orderStr = wsUtils.EncryptStringHex(orderID, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateOrderStatus(this, GetWebServiceUrl(webServiceUrl), orderStr, orderStatus);
                }
                else
                {
                    var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = (svc.UpdateOrderStatusAsync(QlmWebServiceUtils.soapExtension, orderStr, orderStatus).Result).response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }

            ILicenseInfo results = new LicenseInfo();
            string licenseData = string.Empty;

            if (ParseResults(response, ref results, ref licenseData))
            {
                return true;
            }

            return false;
        }

        //
        // Summary:
        //     Use this method to upgrade a license's attributes. A good use case would be to
        //     upgrade a license's maintenance
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   activationKey:
        //     Activation key
        //
        //   productID:
        //     product id for the new upgrade. Use -1 to use the same product ID as current license
        //
        //   majorVersion:
        //     major version for the new upgrade. Use -1 to use the same version as current license
        //
        //   minorVersion:
        //     minor version for the new upgrade. Use -1 to use the same version as current license
        //
        //   qlmVersion:
        //     new qlm license version. Use -1 as the value to use the same information as the current license
        //
        //   features:
        //     list of features to upgrade
        //
        //   dtExpiry:
        //     expiry to upgrade. if expiry duration is specified, use DateTime.MinValue
        //
        //   expiryDuration:
        //     duration to upgrade
        //
        //   comment:
        //     comment to add
        //
        //   newActivationKey:
        //     If upgraded is true, activation key for the new license. Call Response to get error description if server failed.
        //
        //   response:
        //     Response from the license server such as key not found, disabled, etc.
        //
        // Returns:
        //     True if suceesful. On False, call Response() to get the error description.
        public bool UpgradeLicense(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;
            bool upgraded = false;
            newActivationKey = string.Empty;


            try
            {
                DisplayNagDialog();
                EnsureProfessionalApiAllowed(webServiceUrl);


                try
                {
                    string activationKeyStr = wsUtils.EncryptStringHex(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.UpgradeLicense(this, GetWebServiceUrl(webServiceUrl), activationKeyStr, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        response = (svc.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, activationKeyStr, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment).Result).response;
                    }
                }
                catch (WebException ex)
                {
                    response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
                }

                ILicenseInfo results = new LicenseInfo();
                string licenseData = string.Empty;

                // errorMessage and response share one variable, so a parse failure overwrites the
                // server text with ParseResults' message.
                if (ParseResults(response, ref results, ref response))
                {
                    newActivationKey = results.ActivationKey;
                    upgraded = true;
                }
            }
            catch (Exception exception)
            {
                // Any non-Web exception, including failures from DisplayNagDialog or
                // EnsureProfessionalApiAllowed, is caught here and reported in response. The
                // method then returns false instead of throwing.
                response = string.Format("Exception in upgrading the license {0}. Error: {1}", activationKey, exception.Message);
            }

            return upgraded;
        }

        //
        // Summary:
        //     Use this method to upgrade a license's attributes. A good use case would be to
        //     upgrade a license's maintenance
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   activationKey:
        //     Activation key
        //
        //   productID:
        //     product id for the new upgrade. Use -1 to use the same product ID as current license
        //
        //   majorVersion:
        //     major version for the new upgrade. Use -1 to use the same version as current license
        //
        //   minorVersion:
        //     minor version for the new upgrade. Use -1 to use the same version as current license
        //
        //   qlmVersion:
        //     new qlm license version. Use -1 as the value to use the same information as the current license
        //
        //   features:
        //     list of features to upgrade
        //
        //   dtExpiry:
        //     expiry to upgrade. if expiry duration is specified, use DateTime.MinValue
        //
        //   expiryDuration:
        //     duration to upgrade
        //
        //   comment:
        //     comment to add
        //
        //   newActivationKey:
        //     If upgraded is true, activation key for the new license. Call Response to get error description if server failed.
        //
        //   response:
        //     Response from the license server such as key not found, disabled, etc.
        //
        // Returns:
        //     True if suceesful. On False, call Response() to get the error description.
        public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, string features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;
            bool upgraded = false;
            newActivationKey = string.Empty;


            try
            {
                DisplayNagDialog();
                EnsureProfessionalApiAllowed(webServiceUrl);


                try
                {
                    // The features string is converted to an int array before the request. A
                    // conversion exception falls through to the outer catch.
                    int[] featuresList = ConvertFeaturesToArray(features);
                    string activationKeyStr = wsUtils.EncryptStringHex(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.UpgradeLicenseEx(this, GetWebServiceUrl(webServiceUrl), activationKeyStr, productID, majorVersion, minorVersion, qlmVersion, featuresList, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        response = (svc.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, activationKeyStr, productID, majorVersion, minorVersion, qlmVersion, featuresList, dtExpiry, expiryDuration, comment).Result).response;
                    }
                }
                catch (WebException ex)
                {
                    response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
                }

                ILicenseInfo results = new LicenseInfo();
                string licenseData = string.Empty;

                // As in UpgradeLicense, response doubles as the error-message output of
                // ParseResults.
                if (ParseResults(response, ref results, ref response))
                {
                    newActivationKey = results.ActivationKey;
                    upgraded = true;
                }
            }
            catch (Exception exception)
            {
                response = string.Format("Exception in upgrading the license {0}. Error: {1}", activationKey, exception.Message);
            }

            return upgraded;
        }

        //
        // Summary:
        //     Use this method to cancel maintenance for a license key, based on a filter
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   filter:
        //     filter to use. db will be set internally to LicenseKeys
        //
        // Returns:
        //     True if successful. On False, call Response() to get the error description.
        public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                // The whole filter string is encrypted with the admin key.
                string filterStr = wsUtils.EncryptStringHex(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CancelMaintenancePlanByFilter(this, GetWebServiceUrl(webServiceUrl), filterStr);
                }
                else
                {
                    var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = (svc.CancelMaintenancePlanByFilterAsync(QlmWebServiceUtils.soapExtension, filterStr).Result).result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }


            ILicenseInfo results = new LicenseInfo();
            string licenseData = string.Empty;

            if (ParseResults(response, ref results, ref licenseData))
            {
                return true;
            }

            return false;
        }

        //
        // Summary:
        //     Use this function to query license information stored on the server. This method
        //     does not perform any validation - ie does not check license counts
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   activationKey:
        //     Activation key to check
        //
        //   historyTable:
        //     Query the license key history table
        //
        //   dataSet:
        //     The client can optionally decrypt this xml string using LM.DecryptString. This xml
        //     string contains more details license information, activation log and license key
        //     history for the activation key
        //
        //   response:
        //     Response from the license server such as key not found, disabled, etc.
        //
        // Returns:
        //     An ILicenseInfo object populated with the returned values
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
        {
            return GetLicenseInfoEx(webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, out dataSet, out response);
        }

        //
        // Summary:
        //     Use this function to query license information stored on the server. This method
        //     does not perform any validation - ie does not check license counts
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   activationKey:
        //     Activation key to check
        //
        //   computerID:
        //     Computer ID
        //
        //   dataSet:
        //     The client can optionally decrypt this xml string using LM.DecryptString. This xml
        //     string contains more details license information, activation log and license key
        //     history for the activation key
        //
        //   exLicenseInfo:
        //     An ExtendedLicenseInformation value which can be combined with a bitwise (OR) |
        //     operator to indicate which license information should be returned by the server.
        //     For example -1 will return all information or you can set ExtendedLicenseInformation.All_ActivationLog
        //     | ExtendedLicenseInformation.All_HistoryLicenseKeys to indicate to the server that
        //     you only want activation log and historical copies of this returned
        //
        //   response:
        //     Response from the license server such as key not found, disabled, etc.
        //
        // Returns:
        //     An ILicenseInfo object populated with the returned values
        public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable, ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;


            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string fieldName = "ActivationKey";
                string condition = "=";
                if (string.IsNullOrEmpty(activationKey))
                {
                    // An empty or null key returns null before any request is made, so callers
                    // must check for null as well as reading response.
                    response = ConstructErrorResponse(Resources.ch, null, webServiceUrl);
                    return null;
                }

                // Dashes are removed before both encryption and the filter value, so "AB-CD" and
                // "ABCD" look up the same key.
                activationKey = activationKey.Replace("-", "");
                // Single quotes are doubled so the value can sit inside a quoted filter literal.
                // For example, O'K becomes ' O''K ', with the surrounding spaces included.
                string fieldValue = string.Format(" '{0}' ", activationKey.Replace("'", "''"));

                if (UseNetCoreServer(webServiceUrl))
                {
                    // With historyTable set, the .NET Core path makes no request, so response and
                    // dataSet stay empty and the method returns null.
                    if (historyTable)
                    {
                        string fieldNameStr = wsUtils.EncryptStringHex(fieldName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                    }
                    else
                    {
                        string activationKeyStr = wsUtils.EncryptStringHex(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        response = QlmLicenseWebServiceExtensions.GetLicenseKeyInformationEx(this, GetWebServiceUrl(webServiceUrl), activationKeyStr, computerID, exLicenseInfo, ref dataSet);
                    }
                }
                else
                {
                    var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    if (historyTable)
                    {
                        string fieldNameStr = wsUtils.EncryptStringHex(fieldName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        // The history query sends the plain field name and the quoted value.
                        // fieldNameStr is not used.
                        var request = new GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, fieldName, condition, fieldValue, historyTable, dataSet);
                        var r = svc.GetLicenseInfoAsync(request).Result;
                        response = r.result;
                        dataSet = r.dataSet;
                    }
                    else
                    {
                        try
                        {
                            string activationKeyStr = wsUtils.EncryptStringHex(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                            var request = new GetLicenseKeyInformationExRequest(QlmWebServiceUtils.soapExtension, activationKeyStr, computerID, (int)exLicenseInfo, dataSet);
                            var r = svc.GetLicenseKeyInformationExAsync(request).Result;
                            response = r.result;
                            dataSet = r.dataSet;
                        }
                        //old web service doesnt have GetLicensekeyInformation
                        catch (AggregateException ex)
                        {
                            // Only an HRESULT of 0x80131500 triggers the GetLicenseInfo retry. It
                            // queries by field name, condition and quoted value, so fieldValue
                            // must already have dashes stripped and quotes doubled.
                            if (Marshal.GetHRForException(ex) == unchecked((int)0x80131500))
                            {
                                LogEvent(2, 745, THIS_MODULE, "GetLicenseKeyInformation method not found on server. Trying GetLicenseInfo...");
                                var request = new GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, fieldName, condition, fieldValue, historyTable, dataSet);

                                var r = svc.GetLicenseInfoAsync(request).Result;
                                response = r.result;
                                dataSet = r.dataSet;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogEvent(1, 760, THIS_MODULE, string.Format("Exception in GetLicenseKeyInformation: {0},", ex.Message));
                        }
                    }
                }
            }
            catch (WebException exception)
            {
                response = ConstructErrorResponse(Resources.ag, exception, webServiceUrl);
                LogEvent(1, 750, THIS_MODULE, string.Format("Exception in GetLicenseKeyInformation: {0},", exception.Message));
            }
            catch (Exception exc2)
            {
                LogEvent(1, 755, THIS_MODULE, string.Format("Exception in GetLicenseKeyInformation: {0},", exc2.Message));
                response = ConstructConnectionErrorResponse(Resources.ag, exc2, webServiceUrl);
            }

            // A null result can mean an empty dataSet, zero tables, zero rows or a parse
            // exception. response tells these cases apart only when the server sent one.
            return ConvertDataSetToLicenseInfo(activationKey, response, dataSet, exLicenseInfo);
        }

        /// <summary>
        /// Builds license info from the first row of the first table in the XML dataSet. Extra rows
        /// are ignored.
        /// </summary>
        private ILicenseInfo ConvertDataSetToLicenseInfo(string activationKey, string response, string dataSet, ExtendedLicenseInformation incValue)
        {
            ILicenseInfo results = null;
            if (string.IsNullOrEmpty(dataSet))
            {
                return null;
            }

            try
            {
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if ((ds != null) &&
                    (ds.Tables.Count > 0))
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DataRow row = ds.Tables[0].Rows[0];
                        results = new LicenseInfo();
                        results.Initialize(row);

                        // Bit 1 of incValue asks for RemainingDeactivations to be taken from the
                        // server response, because that value comes from response rather than from
                        // the dataSet row.
                        if (HasFlag(1, (int)incValue))
                        {
                            ILicenseInfo latestLicenseInfo = new LicenseInfo();
                            string errMessage = string.Empty;
                            if (ParseResults(response, ref latestLicenseInfo, ref errMessage))
                            {
                                results.RemainingDeactivations = latestLicenseInfo.RemainingDeactivations;
                            }
                        }
                    }
                    else
                    {
                        LogEvent(4, 775, THIS_MODULE, "No license found for activation key: " + activationKey + ". Dataset: " + dataSet);
                        return null;
                    }
                }
                else
                {
                    LogEvent(4, 770, THIS_MODULE, "No license found for activation key: " + activationKey + ". Dataset: " + dataSet);
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogEvent(1, 765, THIS_MODULE, string.Format("Exception in ConvertDataSetToLicenseInfo: {0},", ex.Message));
            }

            return results;
        }

        public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID, out string dataSet, out string response)
        {
            dataSet = string.Empty;
            response = string.Empty;
            ILicenseInfo results = null;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                // Both the key and computerID are required, and each missing one gets its own
                // error resource.
                if (string.IsNullOrEmpty(activationKey))
                {
                    response = ConstructErrorResponse(Resources.ca, null, webServiceUrl);
                    return null;
                }

                if (string.IsNullOrEmpty(computerID))
                {
                    response = ConstructErrorResponse(Resources.cb, null, webServiceUrl);
                    return null;
                }

                activationKey = activationKey.Replace("-", "");


                string activationKeyStr = wsUtils.EncryptStringHex(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetActivationLogLicenseInfo(this, GetWebServiceUrl(webServiceUrl), activationKeyStr, computerID, ref dataSet);
                }
                else
                {
                    var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    var request = new GetActivationLogLicenseInfoRequest(QlmWebServiceUtils.soapExtension, activationKeyStr, computerID, dataSet);
                    var r = svc.GetActivationLogLicenseInfoAsync(request).Result;
                    response = r.result;
                    dataSet = r.dataSet;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }


            // This runs even after a WebException, when dataSet is still empty. The row check
            // below then leaves results null.
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);

            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                results = new LicenseInfo();
                results.InitializeFromActivationLog(row);
            }

            return results;
        }

        //
        // Summary:
        //     Use this function to query the maintenance plan renewal date associated with an
        //     activation key
        //
        // Parameters:
        //   webServiceUrl:
        //     web service url
        //
        //   activationKey:
        //     Activation key to check
        //
        // Returns:
        //     Maintenance plan renewal date
        public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
        {
            // DateTime.MinValue is returned when the call fails. response is not exposed, so the
            // caller cannot tell the failure reason.
            DateTime renewalDate = DateTime.MinValue;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            string response = string.Empty;
            try
            {
                string activationKeyStr = wsUtils.EncryptStringHex(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetMaintenancePlanRenewalDate(this, GetWebServiceUrl(webServiceUrl), activationKeyStr, ref renewalDate);
                }
                else
                {
                    var svc = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    var request = new GetMaintenancePlanRenewalDateRequest(QlmWebServiceUtils.soapExtension, activationKeyStr);
                    var r = svc.GetMaintenancePlanRenewalDateAsync(request).Result;
                    response = r.response;
                    // The date comes straight from the reply, with no ParseResults check on
                    // response.
                    renewalDate = r.maintenanceRenewalDate;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ag, ex, webServiceUrl);
            }

            return renewalDate;
        }
    }
}
