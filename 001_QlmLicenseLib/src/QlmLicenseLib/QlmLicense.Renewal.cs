/*
 * Wraps license-server calls for maintenance renewal dates, subscription renewal, illegal-computer
 * checks, dashboard queries and remote event logging. Most public methods first call
 * DisplayNagDialog and then EnsureProfessionalApiAllowed. They then encrypt the key or filter they
 * send with wsUtils and choose a transport. If UseNetCoreServer says so, the call goes to a static
 * QlmLicenseWebServiceExtensions helper given the GetWebServiceUrl result; otherwise a SOAP client
 * from CreateConfiguredServiceClient is called and blocked on with .Result. The raw reply string
 * then goes to ParseResults, or to the DashboardInfo and DashboardLicenseInfo parsers, to build
 * the return value. In most methods a WebException is turned into an error response by
 * ConstructErrorResponse, so the parse step still runs on it.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the maintenance renewal date recorded for a computer key. If a WebException is
        /// raised, it returns DateTime.MinValue, because renewalDate keeps its initial value.
        /// </summary>
        public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
        {
            DateTime renewalDate = DateTime.MinValue;

            // These two calls come before any encryption or request, in the same order in every
            // method here that uses them.
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                // The computer key is encrypted with the communication key, as in the
                // illegal-computer and license-info lookups; the set, renew, dashboard and log
                // calls use the admin key instead.
                string encryptedComputerKey = wsUtils.Encrypt(computerKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // On the .NET Core path the date comes back through an out argument rather
                    // than a response string, so neither path parses anything.
                    QlmLicenseWebServiceExtensions.GetMaintenancePlanRenewalDateByComputerKey(this, GetWebServiceUrl(webServiceUrl), encryptedComputerKey, out renewalDate);
                }
                else
                {
                    var qlmWebService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    var getMaintenancePlanRenewalDateByComputerKeyRequest1 = new QlmLicenseLib.QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest(QlmWebServiceUtils.soapExtension, encryptedComputerKey);
                    // .Result blocks until the SOAP call finishes; a failure inside the task
                    // surfaces wrapped in an AggregateException rather than as a bare
                    // WebException.
                    var getMaintenancePlanRenewalDateByComputerKeyResponse1 = qlmWebService.GetMaintenancePlanRenewalDateByComputerKeyAsync(getMaintenancePlanRenewalDateByComputerKeyRequest1).Result;
                    _ = getMaintenancePlanRenewalDateByComputerKeyResponse1.response;
                    // Only the date field of the SOAP reply is used; the response text is read and
                    // discarded.
                    renewalDate = getMaintenancePlanRenewalDateByComputerKeyResponse1.maintenanceRenewalDate;
                }
            }
            catch (WebException e)
            {
                // The constructed error text is not kept, so the caller sees failure only as
                // DateTime.MinValue.
                ConstructErrorResponse(Resources.QlmLicense_011, e, webServiceUrl);
            }

            return renewalDate;
        }

        /// <summary>
        /// Sets a new maintenance renewal date for an activation key. It returns whatever
        /// ParseResults reports for the server reply, with errorMessage filled by that parse.
        /// </summary>
        public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey, DateTime maintenancePlanRenewalDate, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            string response = string.Empty;

            try
            {
                // Changing dates goes out under the admin encryption key, not the communication
                // key used by the lookups.
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SetMaintenancePlanRenewalDate(this, GetWebServiceUrl(webServiceUrl),
                        encryptedActivationKey, maintenancePlanRenewalDate);
                }
                else
                {
                    response = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension).SetMaintenancePlanRenewalDateAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey,
                        maintenancePlanRenewalDate).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.QlmLicense_011, e, webServiceUrl);
            }

            // The parsed license info only serves as an out target; the bool and errorMessage are
            // the only results passed on.
            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(response, out licenseInfo, out errorMessage))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Shorthand for RenewSubscriptionEx with quantity -1, floating false and empty product
        /// properties.
        /// </summary>
        public bool RenewSubscription(string webServiceUrl, string activationKey, DateTime expiryDate, out string errorMessage)
        {
            return RenewSubscriptionEx(webServiceUrl, activationKey, expiryDate, -1, false, string.Empty, out errorMessage);
        }

        /// <summary>
        /// Renews a subscription to a new expiry date, optionally changing quantity, floating mode
        /// and product properties. Success is decided by ParseResults on the server reply.
        /// </summary>
        public bool RenewSubscriptionEx(string webServiceUrl, string activationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, out string errorMessage)
        {
            errorMessage = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            string response = string.Empty;

            try
            {
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Version is sent along so the server can handle the newer
                    // RenewSubscriptionEx2 operation.
                    response = QlmLicenseWebServiceExtensions.RenewSubscriptionEx2(this, GetWebServiceUrl(webServiceUrl),
                         encryptedActivationKey, expiryDate, quantity, floating, productProperties, Version);
                }
                else
                {
                    var qlmWebService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        response = qlmWebService.RenewSubscriptionEx2Async(QlmWebServiceUtils.soapExtension, encryptedActivationKey,
                                         expiryDate, quantity, floating, productProperties, Version).Result.response;
                    }
                    catch (AggregateException ae)
                    {
                        // Only an AggregateException with exactly this HRESULT triggers the retry
                        // through RenewSubscriptionExAsync without Version. Any other
                        // AggregateException is swallowed, response stays empty, and ParseResults
                        // decides the outcome from that empty string.
                        if (Marshal.GetHRForException(ae) == -2146233088) // fall back to the older call without a version
                        {
                            response = qlmWebService.RenewSubscriptionExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey,
                            expiryDate, quantity, floating, productProperties).Result.response;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.QlmLicense_011, e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(response, out licenseInfo, out errorMessage))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the other renewal calls, this skips DisplayNagDialog and
        /// EnsureProfessionalApiAllowed and catches every exception. Failure therefore reaches the
        /// caller only as false plus errorMessage.
        /// </summary>
        public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey, DateTime renewalDate, out string errorMessage)
        {
            errorMessage = string.Empty;

            bool result = false;
            string response = string.Empty;
            try
            {
                // The URL is resolved once up front, so UseNetCoreServer, the extension call and
                // the SOAP client all receive the resolved form.
                webServiceUrl = GetWebServiceUrl(webServiceUrl);
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.RenewMaintenancePlanEx(this, webServiceUrl, encryptedActivationKey, renewalDate);
                }
                else
                {
                    // Uses CreateServiceClient with the guid field rather than
                    // CreateConfiguredServiceClient, so enableSoapExtension is not passed on this
                    // path.
                    response = CreateServiceClient(webServiceUrl, guid).RenewMaintenancePlanExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, renewalDate).Result.response;
                }

                ILicenseInfo licenseInfo = null;
                // result becomes true only when the call completes and ParseResults succeeds;
                // neither exception handler below sets it.
                result = ParseResults(response, out licenseInfo, out errorMessage);
            }
            catch (WebException e)
            {
                errorMessage = ConstructErrorResponse("RenewMaintenancePlanEx", e, webServiceUrl);
            }
            catch (Exception e)
            {
                // Any other exception, including an AggregateException from .Result, lands here
                // and is reported as a connection error.
                errorMessage = ConstructConnectionErrorResponse("RenewMaintenancePlanEx", e, webServiceUrl);
            }

            return result;
        }

        /// <summary>
        /// Returns true when the computer is to be treated as illegal. That is the case when
        /// ParseResults fails on the reply or the parsed status is ReturnStatus.Error. The raw
        /// reply is passed back in response.
        /// </summary>
        public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                ObtainComputerType();
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputer(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID, computerName, qlmVersion);
                }
                else
                {
                    var qlmWebService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmWebService.IsIllegalComputerAsync(QlmWebServiceUtils.soapExtension,
                        encryptedActivationKey, computerKey, computerID, computerName, qlmVersion).Result.results;
                }
            }
            catch (WebException e)
            {
                // The constructed error response replaces response and is then parsed like a
                // server reply, so the verdict depends on how ParseResults reads it.
                response = ConstructErrorResponse(Resources.QlmLicense_011, e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            if (ParseResults(response, out licenseInfo, out errorMessage))
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // A reply that cannot be parsed counts as illegal rather than legal.
                return true;
            }
        }

        /// <summary>
        /// Same verdict rules as IsIllegalComputer, with autoActivate passed through to the server.
        /// </summary>
        public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate);
                }
                else
                {
                    var qlmWebService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmWebService.IsIllegalComputerExAsync(QlmWebServiceUtils.soapExtension,
                           encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate).Result.results;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.QlmLicense_011, e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            if (ParseResults(response, out licenseInfo, out errorMessage))
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same verdict rules, adding the computer type, which the SOAP call sends as its integer
        /// value.
        /// </summary>
        public bool IsIllegalComputerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx2(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, computerType);
                }
                else
                {
                    var qlmWebService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmWebService.IsIllegalComputerEx2Async(QlmWebServiceUtils.soapExtension,
                           encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType).Result.results;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.QlmLicense_011, e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            if (ParseResults(response, out licenseInfo, out errorMessage))
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Extends IsIllegalComputerEx2 with an application version. Both the version and the
        /// computer type get defaults when the caller leaves them unset.
        /// </summary>
        public bool IsIllegalComputerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID,
            string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, string _applicationVersion, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // Example: passing null or an empty string sends the instance's applicationVersion
                // field; passing "2.1" sends "2.1" unchanged.
                string versionToSend = string.IsNullOrEmpty(_applicationVersion) ? applicationVersion : _applicationVersion;

                // NotSpecified is replaced by whatever ObtainComputerType returns before either
                // transport is used; any other value is sent as given.
                if (computerType == EComputerType.NotSpecified)
                {
                    computerType = ObtainComputerType();
                }

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx3(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey,
                        computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, versionToSend);
                }
                else
                {
                    var qlmWebService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmWebService.IsIllegalComputerEx3Async(QlmWebServiceUtils.soapExtension,
                           encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, versionToSend).Result.results;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.QlmLicense_011, e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            if (ParseResults(response, out licenseInfo, out errorMessage))
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Shorthand for GetDashboardInfoEx with an empty filter, which in turn passes an empty
        /// affiliate ID.
        /// </summary>
        public IDashboardInfo GetDashboardInfo(string webServiceUrl, int recentOrders, int upcomingRenewals)
        {
            return GetDashboardInfoEx(webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
        }

        public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter)
        {
            return GetDashboardInfoEx2(webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
        }

        /// <summary>
        /// Fetches dashboard data limited to the given numbers of recent orders and upcoming
        /// renewals, plus an optional filter and affiliate ID. It always returns a new
        /// DashboardInfo, filled by parsing the reply, which may be empty or an error response.
        /// </summary>
        public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            string response = string.Empty;

            try
            {
                // This first attempt encrypts the filter with the admin key; the fallbacks below
                // differ in the key and arguments they use.
                string encryptedFilter = wsUtils.Encrypt(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetDashboardInfoEx(this, GetWebServiceUrl(webServiceUrl),
                        encryptedFilter, recentOrders, upcomingRenewals, affiliateID);
                }
                else
                {
                    var qlmWebService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        response = qlmWebService.GetDashboardInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals, affiliateID).Result.result;
                        // If the reply contains this text, the older GetDashboardInfo is retried
                        // with an empty filter under the communication key, dropping the filter
                        // and affiliate ID. If that retry throws, the first reply is kept.
                        if (response.Contains("Failed to decrypt data"))
                        {
                            try
                            {
                                encryptedFilter = wsUtils.Encrypt(string.Empty, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                                response = qlmWebService.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
                            }
                            catch
                            {
                            }
                        }

                    }
                    catch (AggregateException ae)
                    {
                        // On this HRESULT the older call is retried with the admin-encrypted
                        // filter and no affiliate ID. For any other AggregateException, response
                        // stays empty.
                        if (Marshal.GetHRForException(ae) == -2146233088) // fall back to the call without an affiliate
                        {
                            response = qlmWebService.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
                        }
                    }
                    catch (System.ServiceModel.FaultException<QlmAspService.GetDashboardInfoExRequest>)
                    {
                        try
                        {
                            // A fault typed on GetDashboardInfoExRequest also falls back to the
                            // older call; if that fallback throws, the failure is ignored and
                            // response stays empty.
                            response = qlmWebService.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
                        }
                        catch
                        {
                        }

                    }

                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.QlmLicense_011, e, webServiceUrl);
            }

            IDashboardInfo result = new DashboardInfo();
            string errorMessage = string.Empty;
            // The parse error message is dropped, so callers judge the outcome from the
            // DashboardInfo contents alone.
            result.ParseResults(response, out errorMessage);

            return result;
        }

        /// <summary>
        /// Looks up dashboard details for one activation key and computer. Any exception sets
        /// InternetConnection to false; for non-web exceptions response stays empty.
        /// ParseLicenseInfo runs on the result in every case.
        /// </summary>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            DashboardLicenseInfo dashboardLicenseInfo = new DashboardLicenseInfo();

            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            string response = string.Empty;

            try
            {
                string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetDashboardLicenseInfo(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID);
                }
                else
                {
                    var qlmWebService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmWebService.GetDashboardLicenseInfoAsync(QlmWebServiceUtils.soapExtension,
                        encryptedActivationKey, computerKey, computerID).Result.result;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.QlmLicense_011, e, webServiceUrl);
                dashboardLicenseInfo.InternetConnection = false;
            }
            catch (Exception)
            {
                dashboardLicenseInfo.InternetConnection = false;
            }

            string errorMessage = string.Empty;
            dashboardLicenseInfo.ParseLicenseInfo(response, out errorMessage);

            return dashboardLicenseInfo;
        }

        /// <summary>
        /// Sends an event to the server's remote log, without the DisplayNagDialog and
        /// EnsureProfessionalApiAllowed calls. It returns true even when a WebException was
        /// swallowed.
        /// </summary>
        public bool LogEvent(string webServiceUrl, string source, int eventID, QlmEventType type, string category, string details)
        {
            try
            {
                // The source string is what gets encrypted, with the admin key, and it travels in
                // the activation-key slot of the request.
                string encryptedActivationKey = wsUtils.Encrypt(source, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmLicenseWebServiceExtensions.RemoteLogEvent(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey,
                        eventID, (int)type, category, details);
                }
                else
                {
                    var qlmWebService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The event type is converted by casting, so the library and service
                    // QlmEventType enums are matched by numeric value; the Core path sends the
                    // same number as an int.
                    _ = qlmWebService.RemoteLogEventAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, eventID,
                        (QlmAspService.QlmEventType)type, category, details).Result;
                }
            }
            catch (WebException)
            {

            }

            return true;
        }

        /// <summary>
        /// licenseInfo is a by-value parameter, so the out argument only rebinds the local copy.
        /// The caller's reference is left as it was; only the bool and message come back.
        /// </summary>
        public bool ParseResultsEx(string results, ILicenseInfo licenseInfo, ref string message)
        {
            return ParseResults(results, out licenseInfo, out message);
        }

        /// <summary>
        /// The LicenseInfo created first is replaced by the one ParseResults produces, and that one
        /// is returned even when parsing fails. The caller learns the parse outcome only through
        /// message.
        /// </summary>
        public ILicenseInfo ParseResultsEx2(string results, ref string message)
        {
            ILicenseInfo licenseInfo = new LicenseInfo();
            ParseResults(results, out licenseInfo, out message);
            return licenseInfo;
        }
    }
}
