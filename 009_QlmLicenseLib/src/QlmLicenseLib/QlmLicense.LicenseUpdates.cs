/*
 * Sends license-maintenance requests (product properties, license data, activation log, order
 * status, logging level, upgrades) and version or license lookups from QlmLicense to a license
 * server. Most public methods follow one order: DisplayNagDialog, CheckProfessionalApi, encrypt
 * key arguments with wsUtils.ProtectArgument, then call either the .NET Core endpoint when
 * UseNetCoreServer accepts the URL or the SOAP proxy from CreateService, blocking on .Result. A
 * WebException becomes an error response through ConstructErrorResponse, and ParseResults on that
 * response decides success and fills an ILicenseInfo. Lookups that return dataset XML turn its
 * first row into an ILicenseInfo through ConvertDataSetToLicenseInfo.
 */
using System;
using System.Data;
using System.Net;
using System.Diagnostics;
using System.Security;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Sends custom product properties for an activation key and returns whether the server
        /// response parses as success. The caller's errorMessage is handed straight to ParseResults
        /// by ref, so a failed parse reports its reason there.
        /// </summary>
        public bool SetProductProperties(String webServiceUrl, String activationKey, string customProperties, out string errorMessage)
        {
            errorMessage = String.Empty;

            // The nag dialog and the professional API check run before any argument is encrypted
            // or any request is built. They sit outside the try block, so an exception from either
            // one leaves this method.
            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            String response = String.Empty;
            try
            {
                // SelectEncryptionKey picks the key for the activation key from an options entry
                // named setProductPropertiesUseAdminEncryptionKey, with wsUtils.AdminEncryptionKey
                // as the fallback it is given. The other methods here use a fixed key instead.
                String adminEncryptionKey = SelectEncryptionKey(webServiceUrl, "options", "setProductPropertiesUseAdminEncryptionKey", wsUtils.AdminEncryptionKey);
                String encryptedActivationKey = wsUtils.ProtectArgument(activationKey, adminEncryptionKey, encryptionEncoding);

                // UseNetCoreServer decides per URL which transport is used. The .NET Core branch
                // passes the URL through GetWebServiceUrl and calls the three-argument overload,
                // while the SOAP branch hands the raw URL to CreateService together with GUID and
                // enableSoapExtension.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.SetProductProperties(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, customProperties);
                }
                else
                {
                    // .Result blocks the calling thread until the SOAP call finishes. Because
                    // Task.Result wraps a failure in AggregateException, the WebException catch
                    // below does not see a fault raised this way.
                    response = CreateService(webServiceUrl, GUID, enableSoapExtension).SetProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, customProperties).Result.response;
                }
            }
            catch (WebException webException)
            {
                // A transport failure is turned into an error response string, so the same
                // ParseResults step below reports it and the exception does not escape.
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            String localErrorMessage = String.Empty;
            // The method's result is simply ParseResults' verdict on the response. The LicenseInfo
            // it fills is not read afterwards.
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the server to upgrade product properties for the licenses matched by filter. The
        /// filter is encrypted with the admin key, and success is judged by ParseResults, which
        /// also receives errorMessage by ref.
        /// </summary>
        public bool UpgradeProductProperties(String webServiceUrl, String filter, out string errorMessage)
        {
            errorMessage = String.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            String response = String.Empty;
            try
            {
                // Unlike SetProductProperties, the admin key is used directly here with no options
                // lookup.
                String encryptedFilter = wsUtils.ProtectArgument(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UpgradeProductProperties(GetWebServiceUrl(webServiceUrl), encryptedFilter);
                }
                else
                {
                    response = CreateService(webServiceUrl, GUID, enableSoapExtension).UpgradeProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedFilter).Result.response;
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            String localErrorMessage = String.Empty;
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks up the newest version for a product and returns it as a string, with the download
        /// URL, release notes and raw server response as out values. Any failure leaves the return
        /// value empty and puts a message into response instead of throwing.
        /// </summary>
        public String GetLatestVersion(String webServiceUrl, Int32 productID, Int32 majorVersion, Int32 minorVersion, out string downloadUrl, out string notes, out string response)
        {
            String latestVersion = String.Empty;

            downloadUrl = String.Empty;
            notes = String.Empty;
            response = String.Empty;
            try
            {
                DisplayNagDialog();

                CheckProfessionalApi(webServiceUrl);

                // A value of -1 in any of the three numeric arguments means this instance's own
                // value is used. For example, productID -1 with ProductID 12 sends 12, while an
                // argument of 0 is sent as 0.
                if (productID == -1)
                {
                    productID = this.ProductID;
                }

                if (majorVersion == -1)
                {
                    majorVersion = this.MajorVersion;
                }

                if (minorVersion == -1)
                {
                    minorVersion = this.MinorVersion;
                }

                try
                {
                    // On the .NET Core path the extension also fills latestVersion, downloadUrl
                    // and notes by ref. The SOAP path returns only the response text, so its
                    // outputs come solely from the ParseResults step below.
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.GetLatestVersion(this, GetWebServiceUrl(webServiceUrl),
                            productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                        response = svc.GetLatestVersionAsync(QlmWebServiceUtils.soapExtension, productID, majorVersion, minorVersion).Result.result;
                    }
                }
                catch (WebException webException)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
                }

                ILicenseInfo licenseInfo = new LicenseInfo();
                String localErrorMessage = String.Empty;
                // When the response parses, LatestVersion, LatestVersionUrl and LatestVersionNotes
                // overwrite whatever the .NET Core call already set. When it does not parse, the
                // SOAP path leaves all three empty.
                if (ParseResults(response, ref licenseInfo, ref localErrorMessage))
                {
                    latestVersion = licenseInfo.LatestVersion;
                    downloadUrl = licenseInfo.LatestVersionUrl;
                    notes = licenseInfo.LatestVersionNotes;
                }
            }
            catch (Exception local_error)
            {
                // The nag dialog and API check run inside this try block. Any exception they
                // raise, like any other non-web exception, is reduced to its message in response.
                response = local_error.Message;
            }

            return latestVersion;
        }

        /// <summary>
        /// Follows the same flow as GetLatestVersion, but the server also receives the activation
        /// key and computer key. Both keys are passed as given, without ProtectArgument.
        /// </summary>
        public String GetLatestEligibleVersion(String webServiceUrl, String activationKey, String computerKey, Int32 productID, Int32 majorVersion, Int32 minorVersion, out string downloadUrl, out string notes, out string response)
        {
            String eligibleVersion = String.Empty;
            downloadUrl = String.Empty;
            notes = String.Empty;
            response = String.Empty;
            try
            {
                DisplayNagDialog();

                CheckProfessionalApi(webServiceUrl);

                // The same -1 defaulting to ProductID, MajorVersion and MinorVersion happens
                // before either transport is chosen.
                if (productID == -1)
                {
                    productID = this.ProductID;
                }

                if (majorVersion == -1)
                {
                    majorVersion = this.MajorVersion;
                }

                if (minorVersion == -1)
                {
                    minorVersion = this.MinorVersion;
                }

                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.GetLatestEligibleVersion(this, GetWebServiceUrl(webServiceUrl),
                            activationKey, computerKey, productID, majorVersion, minorVersion, ref eligibleVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {

                        QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                        response = svc.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, productID, majorVersion, minorVersion).Result.result;
                    }
                }
                catch (WebException webException)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
                }

                ILicenseInfo licenseInfo = new LicenseInfo();
                String localErrorMessage = String.Empty;
                // Here too the returned version is read from the LatestVersion field of the parsed
                // response.
                if (ParseResults(response, ref licenseInfo, ref localErrorMessage))
                {
                    eligibleVersion = licenseInfo.LatestVersion;
                    downloadUrl = licenseInfo.LatestVersionUrl;
                    notes = licenseInfo.LatestVersionNotes;
                }
            }
            catch (Exception local_error)
            {
                response = local_error.Message;
            }

            return eligibleVersion;
        }

        /// <summary>
        /// Returns the EligibleVersion field of the parsed response, plus its LatestVersion, URL
        /// and notes as separate out values. Unlike the two methods above, it does no -1
        /// defaulting, so the numeric arguments are sent exactly as given.
        /// </summary>
        public String GetEligibleVersion(String webServiceUrl, String activationKey, String computerKey, Int32 productID, Int32 majorVersion, Int32 minorVersion, out string latestVersion, out string downloadUrl,
            out string notes, out string response)
        {
            String eligibleVersion = String.Empty;
            downloadUrl = String.Empty;
            notes = String.Empty;
            latestVersion = String.Empty;
            response = String.Empty;
            try
            {
                DisplayNagDialog();

                CheckProfessionalApi(webServiceUrl);

                try
                {
                    // The .NET Core branch calls the same GetLatestEligibleVersion extension and
                    // lets it fill latestVersion, downloadUrl and notes by ref before parsing.
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.GetLatestEligibleVersion(this, GetWebServiceUrl(webServiceUrl),
                            activationKey, computerKey, productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);

                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                        // This SOAP branch sends the instance's ProductID, MajorVersion and
                        // MinorVersion properties rather than the productID, majorVersion and
                        // minorVersion arguments.
                        response = svc.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, ProductID, MajorVersion, MinorVersion).Result.result;
                    }
                }
                catch (WebException webException)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
                }

                ILicenseInfo licenseInfo = new LicenseInfo();
                String localErrorMessage = String.Empty;
                // On a parsed response, all four outputs are taken from licenseInfo, replacing
                // anything the .NET Core call set. On an unparsed one, eligibleVersion stays
                // empty.
                if (ParseResults(response, ref licenseInfo, ref localErrorMessage))
                {
                    eligibleVersion = licenseInfo.EligibleVersion;
                    latestVersion = licenseInfo.LatestVersion;
                    downloadUrl = licenseInfo.LatestVersionUrl;
                    notes = licenseInfo.LatestVersionNotes;
                }
            }
            catch (Exception local_error)
            {
                response = local_error.Message;
            }

            return eligibleVersion;
        }


        /// <summary>
        /// Sends a customer email and the includeInMailList flag to the server. The email is
        /// encrypted with the communication key rather than the admin key, and the return value is
        /// ParseResults' verdict on the response, which is also left in the out value.
        /// </summary>
        public bool SubscribeToMailList(string webServiceUrl, string customerEmail, bool includeInMailList, out string response)
        {
            response = String.Empty;
            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                String encryptedCustomerEmail = wsUtils.ProtectArgument(customerEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.SubscribeToMailList(GetWebServiceUrl(webServiceUrl), encryptedCustomerEmail, includeInMailList);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = svc.SubscribeToMailListAsync(QlmWebServiceUtils.soapExtension, encryptedCustomerEmail, includeInMailList).Result.response;
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            String localErrorMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref localErrorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shorthand that targets the LicenseKeys table (historyTable false) with an empty filter.
        /// </summary>
        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response)
        {
            return UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, String.Empty, out response);
        }

        /// <summary>
        /// Sends licenseData for the record of activationKey in either LicenseKeys or, when
        /// historyTable is true, LicenseKeysHistory, optionally narrowed by filter. Returns true
        /// when ParseResults accepts the response, which stays in the out value.
        /// </summary>
        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData, bool historyTable, String filter, out string response)
        {
            response = String.Empty;
            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                String encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                // The table name is used only by the SOAP path; the .NET Core path receives the
                // historyTable flag itself. The filter travels unencrypted on both paths.
                String tableName = historyTable ? "LicenseKeysHistory" : "LicenseKeys";

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UpdateLicenseInfoEx(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, licenseData, historyTable, filter);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // This call also sends this.Version. If it fails with an
                        // AggregateException whose HRESULT equals the value checked below, the
                        // older UpdateLicenseInfoAsync operation, which takes no version, is sent
                        // instead.
                        response = svc.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, tableName, filter, this.Version).Result.response;
                    }
                    catch (AggregateException aggregateException)
                    {
                        // An AggregateException with any other HRESULT is caught here without a
                        // retry, leaving response empty for ParseResults below.
                        if (Marshal.GetHRForException(aggregateException) == -2146233088)
                        {
                            response = svc.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, tableName, filter).Result.response;
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            String localErrorMessage = String.Empty;
            if (ParseResults(response, ref licenseInfo, ref localErrorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the same update as UpdateLicenseInfoEx, but the server also returns dataset XML,
        /// which is turned into an ILicenseInfo. Returns null when ParseResults rejects the
        /// response, with its reason written into errorMessage.
        /// </summary>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey, string licenseData, bool historyTable, String filter, out string errorMessage)
        {
            errorMessage = String.Empty;
            // dataSet starts empty and is also placed in the SOAP request object. Only the value
            // that comes back in the response or through the .NET Core out argument is used.
            String dataSet = string.Empty, response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                String encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                String tableName = historyTable ? "LicenseKeysHistory" : "LicenseKeys";

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx2(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, licenseData, historyTable, filter, out dataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        QlmAspService.UpdateLicenseInfoEx2Request request = new QlmAspService.UpdateLicenseInfoEx2Request(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, tableName, filter, Version, dataSet);
                        // The typed response supplies both the result text and the dataset XML.
                        // The request carries the key, data, table name, filter and Version.
                        QlmAspService.UpdateLicenseInfoEx2Response responseObject = svc.UpdateLicenseInfoEx2Async(request).Result;
                        response = responseObject.response;
                        dataSet = responseObject.dataSet;
                    }
                    catch (AggregateException aggregateException)
                    {
                        if (Marshal.GetHRForException(aggregateException) == -2146233088)
                        {
                            // The fallback UpdateLicenseInfoExAsync returns no dataset. dataSet
                            // therefore stays empty, and ConvertDataSetToLicenseInfo below yields
                            // null even when ParseResults accepts the response.
                            response = svc.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, tableName, filter, Version).Result.response;
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            String localErrorMessage = String.Empty;
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
            {
                // The unencrypted activationKey goes to ConvertDataSetToLicenseInfo, which uses it
                // only in its log messages. Basic is the extended-information level passed there.
                licenseInfo = ConvertDataSetToLicenseInfo(activationKey, response, dataSet, ExtendedLicenseInformation.Basic);
            }
            else
            {
                licenseInfo = null;
            }

            return licenseInfo;
        }

        /// <summary>
        /// Sends licenseData for the ActivationLog entries of activationKey that match the given
        /// computer key, computer ID and computer name. Returns false without contacting the server
        /// when all three are empty.
        /// </summary>
        public bool UpdateActivationLogInfo(string webServiceUrl, string activationKey, string computerID, string computerKey, string computerName, string licenseData, out string response)
        {
            response = String.Empty;
            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            // filter is built as a chain of " and ..." clauses with single quotes doubled. For
            // example, computerKey K1, an empty computerID and computerName PC'1 give " and
            // ActivationLog.ComputerKey='K1'  and ActivationLog.ComputerName='PC''1' ".
            string filter = string.Empty;
            try
            {
                // computerKey, computerID and computerName are read through .Length, so none may
                // be null. A NullReferenceException is not among the exceptions caught here, so it
                // leaves the method.
                if (computerKey.Length > 0)
                {
                    filter = String.Format(" and ActivationLog.ComputerKey='{0}' ", computerKey.Replace("'", "''"));
                }
                if (computerID.Length > 0)
                {
                    filter += String.Format(" and ActivationLog.ComputerID='{0}' ", computerID.Replace("'", "''"));
                }
                if (computerName.Length > 0)
                {
                    filter += String.Format(" and ActivationLog.ComputerName='{0}' ", computerName.Replace("'", "''"));
                }
                if (!String.IsNullOrEmpty(filter))
                {
                    String encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    // The .NET Core path sends the three raw fields, while the SOAP path sends the
                    // prebuilt filter against the ActivationLog table through the older
                    // UpdateLicenseInfoAsync operation.
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.UpdateActivationLogInfo(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, computerKey, computerName, licenseData);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                        response = svc.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, "ActivationLog", filter).Result.response;
                    }
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }
            // The empty-filter test is repeated so that the case where no request was made returns
            // false without parsing the still-empty response.
            if (!String.IsNullOrEmpty(filter))
            {
                ILicenseInfo licenseInfo = new LicenseInfo();
                String localErrorMessage = String.Empty;
                if (ParseResults(response, ref licenseInfo, ref localErrorMessage))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends newKey as the ActivationKey value of a licenseArguments XML fragment, applied to
        /// the LicenseKeys record identified by the admin-encrypted currentKey. Success is
        /// ParseResults' verdict on the response.
        /// </summary>
        public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
        {
            response = String.Empty;
            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                IsXmlArgument xmlArg = new IsXmlArgument();
                xmlArg.AddFullElement("licenseArguments");
                // The value is wrapped in single quotes with inner quotes doubled, and a null
                // newKey becomes ''. For example, ab'c becomes 'ab''c'.
                xmlArg.AddAttribute("ActivationKey", String.Format("'{0}'", (newKey ?? String.Empty).Replace("'", "''")));
                xmlArg.EndFullElement();
                String licenseData = xmlArg.GetStringFragment();

                String encryptedCurrentKey = wsUtils.ProtectArgument(currentKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    String errorMessage = string.Empty;
                    // The .NET Core branch goes through the UpdateLicenseInfoEx2 extension with
                    // historyTable false and an empty filter. This matches the SOAP call's
                    // LicenseKeys table and empty filter.
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx2(this, GetWebServiceUrl(webServiceUrl), encryptedCurrentKey, licenseData, false, string.Empty, out errorMessage);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = svc.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedCurrentKey, licenseData, "LicenseKeys", String.Empty).Result.response;
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            String localErrorMessage = String.Empty;
            if (ParseResults(response, ref licenseInfo, ref localErrorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends a new logging level number to the server and returns whether the response parses
        /// as success. The level travels as a plain integer, and this method gives the caller no
        /// response text.
        /// </summary>
        public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
        {
            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            String response = String.Empty;
            try
            {
                String encryptedProductName = wsUtils.ProtectArgument(this.productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateLoggingLevel(this, GetWebServiceUrl(webServiceUrl), loggingLevel);
                }
                else
                {
                    response = CreateService(webServiceUrl, GUID, enableSoapExtension).UpdateLoggingLevelAsync(QlmWebServiceUtils.soapExtension, loggingLevel).Result.result;
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            String localErrorMessage = String.Empty;
            if (ParseResults(response, ref licenseInfo, ref localErrorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends a status number for the order identified by orderID. orderID is encrypted with the
        /// admin key, while the status goes as a plain integer.
        /// </summary>
        public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
        {
            response = String.Empty;
            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                String encryptedOrderID = wsUtils.ProtectArgument(orderID, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateOrderStatus(this, GetWebServiceUrl(webServiceUrl), encryptedOrderID, orderStatus);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = svc.UpdateOrderStatusAsync(QlmWebServiceUtils.soapExtension, encryptedOrderID, orderStatus).Result.response;
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            String localErrorMessage = String.Empty;
            if (ParseResults(response, ref licenseInfo, ref localErrorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the server to upgrade the license of activationKey to the given product, version,
        /// features and expiry, and returns the new activation key from the parsed response. The
        /// SOAP path uses the UpgradeLicenseEx operation with features as an integer array.
        /// </summary>
        public bool UpgradeLicense(string webServiceUrl, string activationKey, Int32 productID, Int32 majorVersion, Int32 minorVersion, String qlmVersion, Int32[] features, DateTime dtExpiry, Int32 expiryDuration,
            string comment, out string newActivationKey, out string response)
        {
            response = String.Empty;
            bool result = false;
            newActivationKey = String.Empty;
            try
            {
                DisplayNagDialog();

                CheckProfessionalApi(webServiceUrl);

                try
                {
                    String encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = this.UpgradeLicense(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration,
                            comment);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                        response = svc.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration,
                            comment).Result.response;
                    }
                }
                catch (WebException webException)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
                }

                ILicenseInfo licenseInfo = new LicenseInfo();
                String localErrorMessage = String.Empty;
                // response is passed as ParseResults' error argument, so after a failed parse it
                // may hold ParseResults' message instead of the raw server text.
                if (ParseResults(response, ref licenseInfo, ref response))
                {
                    // Success is reported only when the response parses. newActivationKey then
                    // comes from the ActivationKey the server sent back.
                    newActivationKey = licenseInfo.ActivationKey;
                    result = true;
                }
            }
            catch (Exception local_error)
            {
                // Any other exception, including one from the nag dialog or the API check, yields
                // false with a message that names the original activation key.
                response = String.Format("Exception in upgrading the license {0}. Error: {1}", activationKey, local_error.Message);
            }

            return result;
        }

        /// <summary>
        /// Works like UpgradeLicense, except features arrive as a string and are converted by
        /// ConvertFeaturesToArray before either path is called. An exception during conversion is
        /// not a WebException, so it falls to the outer catch and is reported through response.
        /// </summary>
        public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, Int32 productID, Int32 majorVersion, Int32 minorVersion, String qlmVersion, String features, DateTime dtExpiry, Int32 expiryDuration,
            string comment, out string newActivationKey, out string response)
        {
            response = String.Empty;
            bool result = false;
            newActivationKey = String.Empty;
            try
            {
                DisplayNagDialog();

                CheckProfessionalApi(webServiceUrl);

                try
                {
                    Int32[] newFeatures = ConvertFeaturesToArray(features);
                    String encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = this.UpgradeLicenseEx(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, newFeatures, dtExpiry, expiryDuration,
                            comment);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                        response = svc.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, newFeatures, dtExpiry, expiryDuration,
                            comment).Result.response;
                    }
                }
                catch (WebException webException)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
                }

                ILicenseInfo licenseInfo = new LicenseInfo();
                String localErrorMessage = String.Empty;
                if (ParseResults(response, ref licenseInfo, ref response))
                {
                    newActivationKey = licenseInfo.ActivationKey;
                    result = true;
                }
            }
            catch (Exception local_error)
            {
                response = String.Format("Exception in upgrading the license {0}. Error: {1}", activationKey, local_error.Message);
            }

            return result;
        }

        /// <summary>
        /// Sends an admin-encrypted filter to the maintenance-plan cancel operation. Returns true
        /// when ParseResults accepts the response, which also stays in the out value.
        /// </summary>
        public bool CancelMaintenancePlanByFilter(string webServiceUrl, String filter, out string response)
        {
            response = String.Empty;
            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                String encryptedFilter = wsUtils.ProtectArgument(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CancelMaintenancePlanByFilter(this, GetWebServiceUrl(webServiceUrl), encryptedFilter);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = svc.CancelMaintenancePlanByFilterAsync(QlmWebServiceUtils.soapExtension, encryptedFilter).Result.result;
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            String localErrorMessage = String.Empty;
            if (ParseResults(response, ref licenseInfo, ref localErrorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shorthand for GetLicenseInfoEx with no computer ID and Basic extended information.
        /// </summary>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
        {
            return GetLicenseInfoEx(webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, out dataSet, out response);
        }

        /// <summary>
        /// Fetches the license record for activationKey as dataset XML and converts its first row
        /// into an ILicenseInfo. Returns null when the key is empty or no row comes back, leaving
        /// the server or error text in response.
        /// </summary>
        public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, String computerID, bool historyTable, ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
        {
            response = String.Empty;
            dataSet = String.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                String columnName = "ActivationKey";
                String op = "=";

                // A null or empty key returns null at once, with an error response and an empty
                // dataSet, before any request is sent.
                if (string.IsNullOrEmpty(activationKey))
                {
                    response = ConstructErrorResponse(Resources.ResValidateOnServerNoActivationKey, null, webServiceUrl);
                    return null;
                }

                // Dashes are removed before the key is used, so ABCD-EFGH becomes ABCDEFGH.
                // columnValue then wraps it as " 'ABCDEFGH' " with any single quote doubled, for
                // the column/operator/value form of GetLicenseInfo.
                activationKey = activationKey.Replace("-", "");
                String columnValue = String.Format(" '{0}' ", activationKey.Replace("'", "''"));

                response = String.Empty;
                if (UseNetCoreServer(webServiceUrl))
                {
                    if (historyTable)
                    {
                        String encryptedColumnName = wsUtils.ProtectArgument(columnName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                    }
                    else
                    {
                        String encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                        // For the current table on .NET Core, the GetLicenseKeyInformationEx
                        // extension is sent the communication-encrypted key and fills dataSet by
                        // ref.
                        response = QlmLicenseWebServiceExtensions.GetLicenseKeyInformationEx(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, exLicenseInfo, ref dataSet);
                    }
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    // For the history table, the SOAP GetLicenseInfo operation is queried with the
                    // plain column name, the = operator and the quoted key. The response's dataset
                    // replaces the empty one sent in the request.
                    if (historyTable)
                    {
                        String encryptedColumnName = wsUtils.ProtectArgument(columnName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                        QlmAspService.GetLicenseInfoRequest request = new QlmAspService.GetLicenseInfoRequest(
                         QlmWebServiceUtils.soapExtension,
                         columnName,
                         op,
                         columnValue,
                         historyTable,
                         dataSet);
                        QlmAspService.GetLicenseInfoResponse responseObject = svc.GetLicenseInfoAsync(request).Result;
                        response = responseObject.result;
                        dataSet = responseObject.dataSet;
                    }
                    else
                    {
                        try
                        {
                            String encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                            // The current-table lookup sends the encrypted key, the computer ID
                            // and exLicenseInfo cast to an integer.
                            QlmAspService.GetLicenseKeyInformationExRequest request = new QlmAspService.GetLicenseKeyInformationExRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, (int)exLicenseInfo, dataSet);
                            QlmAspService.GetLicenseKeyInformationExResponse responseObject = svc.GetLicenseKeyInformationExAsync(request).Result;
                            response = responseObject.result;
                            dataSet = responseObject.dataSet;
                        }
                        catch (AggregateException aggregateException)
                        {
                            // If this fails with an AggregateException whose HRESULT equals the
                            // checked value, a warning is logged and the column-based
                            // GetLicenseInfo query is sent with the same arguments as the history
                            // branch. Any other AggregateException leaves response and dataSet as
                            // they were.
                            if (Marshal.GetHRForException(aggregateException) == -2146233088)
                            {
                                LogEvent((int)EventLogEntryType.Warning, (int)QlmLicenseLibEventLogIDs.InfoConvertPatchFileInternal, THIS_MODULE, "GetLicenseKeyInformation method not found on server. Trying GetLicenseInfo...");

                                //cannot find the method. Try the old method.
                                QlmAspService.GetLicenseInfoRequest request = new QlmAspService.GetLicenseInfoRequest(
                                    QlmWebServiceUtils.soapExtension,
                                    columnName,
                                    op,
                                    columnValue,
                                    historyTable,
                                    dataSet);

                                QlmAspService.GetLicenseInfoResponse responseObject = svc.GetLicenseInfoAsync(request).Result;
                                response = responseObject.result;
                                dataSet = responseObject.dataSet;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other exception from the current-table lookup is only logged.
                            // response and dataSet keep their earlier values, and the conversion
                            // at the end still runs.
                            LogEvent((int)EventLogEntryType.Error, (int)QlmLicenseLibEventLogIDs.ErrorGetLicenseInfoException, THIS_MODULE, String.Format("Exception in GetLicenseKeyInformation: {0},", ex.Message));
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                // A WebException from any branch becomes an error response and is logged. dataSet
                // keeps whatever it held before the failure.
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
                LogEvent((int)EventLogEntryType.Error, (int)QlmLicenseLibEventLogIDs.ErrorGetLicenseInfoWebException, THIS_MODULE, String.Format("Exception in GetLicenseKeyInformation: {0},", webException.Message));
            }
            catch (Exception existingException)
            {
                // Any other exception escaping the branches above is logged and turned into error
                // XML through BuildErrorXml rather than ConstructErrorResponse.
                LogEvent((int)EventLogEntryType.Error, (int)QlmLicenseLibEventLogIDs.ErrorGetLicenseInfoException, THIS_MODULE, String.Format("Exception in GetLicenseKeyInformation: {0},", existingException.Message));
                response = BuildErrorXml(Resources.ResExceptionContactingLicenseServer, existingException, webServiceUrl);
            }

            // The conversion runs even after an error, and it returns null when dataSet is empty.
            // It receives the key without dashes.
            return ConvertDataSetToLicenseInfo(activationKey, response, dataSet, exLicenseInfo);
        }

        /// <summary>
        /// Converts the specified dataset in xml format to a ILicenseInfo object
        /// </summary>
        private ILicenseInfo ConvertDataSetToLicenseInfo(string activationKey, String response, String dataSetXml, ExtendedLicenseInformation exLicenseInfo)
        {
            ILicenseInfo licenseInfo = null;
            // A null or empty dataset string returns null without logging anything.
            if (string.IsNullOrEmpty(dataSetXml))
                return null;

            try
            {
                // Only the first row of the first table is used; any further rows are ignored.
                DataSet dataSet = QlmXmlUtils.LoadDataSetFromXml(dataSetXml);
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        DataRow dataRow = dataSet.Tables[0].Rows[0];
                        licenseInfo = new LicenseInfo();
                        licenseInfo.Initialize(dataRow);

                        // When HasFlag(1, exLicenseInfo) holds, the response is parsed as well,
                        // and only its RemainingDeactivations is copied onto the record built from
                        // the dataset. A failed parse leaves that field as Initialize set it.
                        if (HasFlag(1, (int)exLicenseInfo))
                        {

                            ILicenseInfo result = new LicenseInfo();
                            string errorMessage = string.Empty;
                            if (ParseResults(response, ref result, ref errorMessage))
                            {
                                licenseInfo.RemainingDeactivations = result.RemainingDeactivations;

                            }

                        }
                    }
                    else
                    {
                        // An empty first table and a dataset with no tables are both logged at
                        // Information level together with the raw XML, and licenseInfo stays null.
                        LogEvent((int)EventLogEntryType.Information, (int)QlmLicenseLibEventLogIDs.WarningNoLicenseKey, THIS_MODULE, "No license found for activation key: " + activationKey + ". Dataset: " + dataSetXml);
                        // that activation key is not in our database.
                    }
                }
                else
                {
                    LogEvent((int)EventLogEntryType.Information, (int)QlmLicenseLibEventLogIDs.WarningInvalidLicenseResult3, THIS_MODULE, "No license found for activation key: " + activationKey + ". Dataset: " + dataSetXml);
                }
            }
            catch (Exception local_error)
            {
                // Exceptions are logged, not rethrown. If one occurs after licenseInfo was
                // created, for example inside Initialize, that partly filled object is still
                // returned.
                LogEvent((int)EventLogEntryType.Error, (int)QlmLicenseLibEventLogIDs.ErrorConvertingDataSetToLicenseInfo, THIS_MODULE, String.Format("Exception in ConvertDataSetToLicenseInfo: {0},", local_error.Message));
            }
            return licenseInfo;
        }

        /// <summary>
        /// Fetches the activation log entry for an activation key on one computer and builds an
        /// ILicenseInfo from its first row with InitializeFromActivationLog. Returns null when
        /// either input is empty or no row comes back.
        /// </summary>
        public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, String computerID, out string dataSet, out string response)
        {
            response = String.Empty;
            dataSet = String.Empty;
            ILicenseInfo licenseInfo = null;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {

                if (string.IsNullOrEmpty(activationKey))
                {
                    response = ConstructErrorResponse(Resources.ResNoActivationKey, null, webServiceUrl);
                    return null;
                }

                // Both checks happen before any request, each with its own error resource, and
                // dataSet stays empty.
                if (string.IsNullOrEmpty(computerID))
                {
                    response = ConstructErrorResponse(Resources.ResNoComputerId, null, webServiceUrl);
                    return null;
                }

                // Dashes are removed before encryption with the communication key; computerID is
                // sent as given.
                activationKey = activationKey.Replace("-", "");

                String encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetActivationLogLicenseInfo(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, ref dataSet);
                }

                else
                {
                    QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    QlmAspService.GetActivationLogLicenseInfoRequest request = new QlmAspService.GetActivationLogLicenseInfoRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, dataSet);
                    QlmAspService.GetActivationLogLicenseInfoResponse responseObject = svc.GetActivationLogLicenseInfoAsync(request).Result;
                    response = responseObject.result;
                    dataSet = responseObject.dataSet;
                }
            }
            catch (WebException webException)
            {
                // A WebException yields an error response, and the dataset parse below still runs
                // on whatever dataSet holds.
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }

            // This parse is outside the try block, so any exception from LoadDataSetFromXml or
            // InitializeFromActivationLog goes to the caller.
            DataSet dset = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (dset != null && dset.Tables.Count > 0 && dset.Tables[0].Rows.Count > 0)
            {
                DataRow dataRow = dset.Tables[0].Rows[0];
                licenseInfo = new LicenseInfo();
                licenseInfo.InitializeFromActivationLog(dataRow);
            }
            return licenseInfo;
        }

        /// <summary>
        /// Returns the maintenance renewal date the server reports for activationKey, or
        /// DateTime.MinValue when none is obtained. No response text is exposed, so MinValue is the
        /// only failure signal the caller sees.
        /// </summary>
        public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, String activationKey)
        {
            DateTime dtNextMaintenanceCheck = DateTime.MinValue;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            String response = string.Empty;
            try
            {
                String encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core extension writes the date straight into dtNextMaintenanceCheck
                    // by ref.
                    QlmLicenseWebServiceExtensions.GetMaintenancePlanRenewalDate(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, ref dtNextMaintenanceCheck);

                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService svc = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    QlmAspService.GetMaintenancePlanRenewalDateRequest request = new QlmAspService.GetMaintenancePlanRenewalDateRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey);
                    QlmAspService.GetMaintenancePlanRenewalDateResponse responseObject = svc.GetMaintenancePlanRenewalDateAsync(request).Result;
                    response = responseObject.response;
                    // The SOAP response's maintenanceRenewalDate replaces the MinValue default.
                    dtNextMaintenanceCheck = responseObject.maintenanceRenewalDate;
                }
            }
            catch (WebException webException)
            {
                // On a WebException the error response is built but not returned, so the caller
                // sees DateTime.MinValue.
                ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webException, webServiceUrl);
            }
            return dtNextMaintenanceCheck;
        }
    }
}
