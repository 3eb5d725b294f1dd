/*
 * Client-side calls for subscription and maintenance renewals, illegal-computer checks, dashboard
 * queries and remote event logging against a license web service. Each call encrypts its key
 * argument with wsUtils.BuildEncryptedArgs. UseNetCoreServer then picks either a static
 * QlmLicenseWebServiceExtensions call or a SOAP client whose async method is blocked on with
 * .Result. The raw reply string goes to ParseResults, DashboardInfo.ParseResults or
 * DashboardLicenseInfo.ParseLicenseInfo, which produce the return value. Most service calls first
 * run DisplayNagDialog and CheckLicenseFromDebugger, and turn a WebException into an error
 * response string via ConstructErrorResponse so that the parse step still runs.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Net;
using QlmLicenseLib.QlmWebService;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, System.IDisposable
    {
        /// <summary>
        /// Delegates with quantity -1, floating false and empty product properties; the bool and
        /// errorMessage come straight from RenewSubscriptionEx.
        /// </summary>
        public bool RenewSubscription(string webServiceUrl, string activationKey, System.DateTime expiryDate, out string errorMessage)
        {
            return RenewSubscriptionEx(webServiceUrl, activationKey, expiryDate, -1, false, string.Empty, out errorMessage);
        }

        /// <summary>
        /// Returns true only when ParseResults accepts the server reply, with any parse message
        /// written to errorMessage. A WebException is turned into an error response and parsed like
        /// any reply. Exceptions other than WebException, and other than the AggregateException
        /// handled around the SOAP call, reach the caller.
        /// </summary>
        public bool RenewSubscriptionEx(string webServiceUrl, string activationKey, System.DateTime expiryDate, int quantity, bool floating, string productProperties, out string errorMessage)
        {
            errorMessage = string.Empty;
            this.DisplayNagDialog();
            this.CheckLicenseFromDebugger(webServiceUrl);
            var response = string.Empty;
            try
            {
                // Renewal uses the admin encryption key, while the illegal-computer checks and
                // GetDashboardLicenseInfo use the communication key.
                var ikey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                // UseNetCoreServer sees the raw URL, while the NetCore call receives the URL
                // resolved by GetWebServiceUrl.
                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    response = QlmLicenseWebServiceExtensions.RenewSubscriptionEx2(this, GetWebServiceUrl(webServiceUrl), ikey, expiryDate, quantity, floating, productProperties, Version);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    try
                    {
                        // Blocking on .Result wraps server or transport failures in an
                        // AggregateException, which is why the catch below is keyed on that type.
                        response = service.RenewSubscriptionEx2Async(QlmWebServiceUtils.soapExtension, ikey, expiryDate, quantity, floating, productProperties, Version).Result.response;
                    }
                    catch (System.AggregateException ex)
                    {
                        var hr = Marshal.GetHRForException(ex);
                        // When the HRESULT matches, the request is repeated through
                        // RenewSubscriptionExAsync, which takes no Version argument. Any other
                        // AggregateException is swallowed and leaves response empty for the parse
                        // step.
                        if (hr == -2146233088)//This is for .NET 4.8.1. May change in the future
                        {//Try the old method. We need to support this somehow
                            response = service.RenewSubscriptionExAsync(QlmWebServiceUtils.soapExtension, ikey, expiryDate, quantity, floating, productProperties).Result.response;
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.getLkSubMessage, ex, webServiceUrl);
            }

            // The parsed license details are discarded; only the success flag and the message in
            // errorMessage reach the caller.
            var licenseInfo = (ILicenseInfo)new LicenseInfo();
            var errMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the other service calls here, this skips DisplayNagDialog and
        /// CheckLicenseFromDebugger and catches every exception. It returns false with errorMessage
        /// set on any failure, and true only when ParseResults accepts the reply.
        /// </summary>
        public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey, System.DateTime renewalDate, out string errorMessage)
        {

            errorMessage = string.Empty;
            var result = false;
            var response = string.Empty;
            try
            {
                // The URL is resolved once up front, so UseNetCoreServer, both transports and the
                // error messages in the catch blocks all see the resolved value.
                webServiceUrl = GetWebServiceUrl(webServiceUrl);
                var ikey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    response = QlmLicenseWebServiceExtensions.RenewMaintenancePlanEx(this, webServiceUrl, ikey, renewalDate);
                }
                else
                {
                    // This path uses CreateService with the guid field rather than
                    // CreateConfiguredService, so no enableSoapExtension flag is passed.
                    var service = CreateService(webServiceUrl, this.guid);
                    response = service.RenewMaintenancePlanExAsync(QlmWebServiceUtils.soapExtension, ikey, renewalDate).Result.response;
                }

                // A null info object is passed because only the success flag and message are read.
                ILicenseInfo licenseInfo = null;
                result = ParseResults(response, ref licenseInfo, ref errorMessage);
            }
            catch (System.Net.WebException ex)
            {
                errorMessage = ConstructErrorResponse("RenewMaintenancePlanEx", ex, webServiceUrl);
            }
            catch (System.Exception ex)
            {
                // Non-network failures, including an AggregateException raised by .Result, are
                // reported through CreateConnectionErrorResponse instead of
                // ConstructErrorResponse.
                errorMessage = CreateConnectionErrorResponse("RenewMaintenancePlanEx", ex, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// True means the computer is treated as illegal: either ParseResults rejects the reply, or
        /// it accepts it with Status Error. False is returned only for a parsed reply with any
        /// other status. For example, an empty response after a swallowed failure that ParseResults
        /// rejects yields true. The out response carries the raw reply or the constructed error
        /// text.
        /// </summary>
        public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, out string response)
        {
            response = string.Empty;
            this.DisplayNagDialog();
            this.CheckLicenseFromDebugger(webServiceUrl);
            try
            {
                // The activation key is encrypted with the communication key before any transport
                // is chosen.
                var ikey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                var computerType = DetermineComputerType();
                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputer(this, GetWebServiceUrl(webServiceUrl), ikey, computerKey, computerID, computerName, qlmVersion);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = service.IsIllegalComputerAsync(QlmWebServiceUtils.soapExtension, ikey, computerKey, computerID, computerName, qlmVersion).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.getLkSubMessage, ex, webServiceUrl);
            }

            // This three-way outcome (parse failed, Error status, other status) is repeated
            // unchanged in the Ex, Ex2 and Ex3 variants below.
            var licenseInfo = (ILicenseInfo)new LicenseInfo();
            var errMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref errMessage))
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same flow and return rule as IsIllegalComputer, with autoActivate forwarded to the
        /// server.
        /// </summary>
        public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, out string response)
        {
            response = string.Empty;
            this.DisplayNagDialog();
            this.CheckLicenseFromDebugger(webServiceUrl);
            try
            {
                var ikey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx(this, GetWebServiceUrl(webServiceUrl), ikey, computerKey, computerID, computerName, qlmVersion, autoActivate);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = service.IsIllegalComputerExAsync(QlmWebServiceUtils.soapExtension, ikey, computerKey, computerID, computerName, qlmVersion, autoActivate).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.getLkSubMessage, ex, webServiceUrl);
            }
            var licenseInfo = (ILicenseInfo)new LicenseInfo();
            var errMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref errMessage))
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// The computer type travels as the enum on the NetCore path and as its int value on the
        /// SOAP path; the return rule matches IsIllegalComputer.
        /// </summary>
        public bool IsIllegalComputerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, out string response)
        {
            response = string.Empty;
            this.DisplayNagDialog();
            this.CheckLicenseFromDebugger(webServiceUrl);
            try
            {
                var ikey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx2(this, GetWebServiceUrl(webServiceUrl), ikey, computerKey, computerID, computerName, qlmVersion, autoActivate, computerType);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = service.IsIllegalComputerEx2Async(QlmWebServiceUtils.soapExtension, ikey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.getLkSubMessage, ex, webServiceUrl);
            }
            var licenseInfo = (ILicenseInfo)new LicenseInfo();
            var errMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref errMessage))
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills in missing arguments before calling the server. An empty or null
        /// _applicationVersion falls back to the instance's applicationVersion, and
        /// EComputerType.None is replaced by DetermineComputerType. Passing null and None therefore
        /// sends the instance version and the detected type.
        /// </summary>
        public bool IsIllegalComputerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, string _applicationVersion, out string response)
        {
            response = string.Empty;
            this.DisplayNagDialog();
            this.CheckLicenseFromDebugger(webServiceUrl);
            try
            {
                var ikey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // Despite its name, key holds the application version string sent as the last
                // service argument.
                var key = string.IsNullOrEmpty(_applicationVersion) ? this.applicationVersion : _applicationVersion;
                if (computerType == EComputerType.None)
                {
                    computerType = DetermineComputerType();
                }

                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx3(this, GetWebServiceUrl(webServiceUrl), ikey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, key);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = service.IsIllegalComputerEx3Async(QlmWebServiceUtils.soapExtension, ikey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, key).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.getLkSubMessage, ex, webServiceUrl);
            }
            var licenseInfo = (ILicenseInfo)new LicenseInfo();
            var errMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref errMessage))
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delegates with an empty filter, which GetDashboardInfoEx then passes on with an empty
        /// affiliate ID.
        /// </summary>
        public IDashboardInfo GetDashboardInfo(string webServiceUrl, int recentOrders, int upcomingRenewals)
        {
            return GetDashboardInfoEx(webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
        }

        /// <summary>
        /// Delegates with an empty affiliate ID, so every GetDashboardInfo overload ends in
        /// GetDashboardInfoEx2.
        /// </summary>
        public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter)
        {
            return GetDashboardInfoEx2(webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
        }

        /// <summary>
        /// Always returns a DashboardInfo built by parsing whatever text was obtained: the server
        /// reply, an error response, or an empty string when a fallback failed silently. On the
        /// SOAP path it tries GetDashboardInfoEx first and falls back to the older GetDashboardInfo
        /// call in three situations, described at each branch.
        /// </summary>
        public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            this.DisplayNagDialog();
            this.CheckLicenseFromDebugger(webServiceUrl);
            var result = string.Empty;
            try
            {
                // The filter is encrypted with the admin key; an empty filter is still encrypted
                // and sent.
                var filterEnc = wsUtils.BuildEncryptedArgs(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    result = QlmLicenseWebServiceExtensions.GetDashboardInfoEx(this, GetWebServiceUrl(webServiceUrl), filterEnc, recentOrders, upcomingRenewals, affiliateID);
                }
                else
                {
                    var ws = CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    try
                    {
                        var response = ws.GetDashboardInfoExAsync(QlmWebServiceUtils.soapExtension, filterEnc, recentOrders, upcomingRenewals, affiliateID).Result;
                        result = response.result;
                        // A reply containing this text triggers a retry through the older call.
                        // That retry uses an empty filter encrypted with the communication key and
                        // drops both filter and affiliateID. If the retry throws, the original Ex
                        // reply is kept.
                        if (result.Contains("Failed to decrypt data"))
                        {
                            try
                            {
                                filterEnc = wsUtils.BuildEncryptedArgs(string.Empty, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                                result = ws.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, filterEnc, recentOrders, upcomingRenewals).Result.result;
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch (System.AggregateException ex)
                    {
                        var hr = Marshal.GetHRForException(ex);
                        // On a matching HRESULT the older call is made with the admin-encrypted
                        // filter. Any other AggregateException leaves result empty.
                        if (hr == -2146233088)//This is for .NET 4.8.1. May change in the future
                        {//Try the old method. We need to support this somehow
                            result = ws.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, filterEnc, recentOrders, upcomingRenewals).Result.result;
                        }
                    }
                    catch (System.ServiceModel.FaultException<QlmAspService.GetDashboardInfoExRequest>)
                    {
                        // A typed SOAP fault from the Ex request also falls back to the older
                        // call; failures of that retry are ignored and leave result empty.
                        try
                        {
                            result = ws.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, filterEnc, recentOrders, upcomingRenewals).Result.result;

                        }
                        catch
                        {
                        }
                    }

                }
            }
            catch (System.Net.WebException ex)
            {
                result = ConstructErrorResponse(QlmLicenseLib.Resources.getLkSubMessage, ex, webServiceUrl);
            }
            // The message from DashboardInfo.ParseResults is discarded, so callers see only the
            // populated object.
            var dashboardInfo = (IDashboardInfo)new DashboardInfo();
            var message = string.Empty;
            dashboardInfo.ParseResults(result, ref message);
            return dashboardInfo;
        }

        /// <summary>
        /// Returns a DashboardLicenseInfo in every case. InternetConnection is set to false when
        /// any exception occurs during the call, and the reply, the error text or an empty string
        /// is still parsed into the object.
        /// </summary>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            var dashboardLicenseInfo = new DashboardLicenseInfo();
            this.DisplayNagDialog();
            this.CheckLicenseFromDebugger(webServiceUrl);
            var result = string.Empty;
            try
            {
                var ikey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    result = QlmLicenseWebServiceExtensions.GetDashboardLicenseInfo(this, GetWebServiceUrl(webServiceUrl), ikey, computerKey, computerID);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    result = service.GetDashboardLicenseInfoAsync(QlmWebServiceUtils.soapExtension, ikey, computerKey, computerID).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                result = ConstructErrorResponse(QlmLicenseLib.Resources.getLkSubMessage, ex, webServiceUrl);
                dashboardLicenseInfo.InternetConnection = false;
            }
            catch (System.Exception)
            {
                // Non-network exceptions leave result empty, so ParseLicenseInfo runs on an empty
                // string.
                dashboardLicenseInfo.InternetConnection = false;
            }
            var message = string.Empty;
            dashboardLicenseInfo.ParseLicenseInfo(result, ref message);
            return dashboardLicenseInfo;
        }

        /// <summary>
        /// The source string is encrypted with the admin key and sent as the key argument. The
        /// method returns true whenever it returns normally: a WebException is swallowed, while
        /// other exceptions reach the caller.
        /// </summary>
        public bool LogEvent(string webServiceUrl, string source, Int32 eventID, QlmEventType type, string category, string details)
        {
            try
            {
                var ikey = wsUtils.BuildEncryptedArgs(source, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    QlmLicenseWebServiceExtensions.RemoteLogEvent(this, GetWebServiceUrl(webServiceUrl), ikey, eventID, (int)type, category, details);
                }
                else
                {
                    var ws = CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    // The library's event type is converted to the service enum by member name
                    // through ToString and Enum.Parse. A name missing from
                    // QlmAspService.QlmEventType would throw an ArgumentException here. The
                    // results value is unused; .Result only waits for completion.
                    var results = ws.RemoteLogEventAsync(QlmWebServiceUtils.soapExtension, ikey, eventID, (QlmAspService.QlmEventType)Enum.Parse(typeof(QlmAspService.QlmEventType), type.ToString()), category, details).Result;
                }
            }
            catch (System.Net.WebException)
            {
            }
            return true;
        }

        /// <summary>
        /// The caller's object is passed into ParseResults by value. If ParseResults replaces the
        /// reference, the caller keeps its original object and sees only changes made to that
        /// object.
        /// </summary>
        public bool ParseResultsEx(string results, ILicenseInfo licenseInfo, ref string message)
        {
            return ParseResults(results, ref licenseInfo, ref message);
        }

        /// <summary>
        /// Returns a fresh LicenseInfo whether or not parsing succeeded; success can only be judged
        /// from message and the object's contents.
        /// </summary>
        public ILicenseInfo ParseResultsEx2(string results, ref string message)
        {
            var licenseInfo = (ILicenseInfo)new LicenseInfo();
            ParseResults(results, ref licenseInfo, ref message);
            return licenseInfo;
        }
    }
}
