/*
 * Calls a licensing web service for dashboard summaries, per-key license details and event
 * logging, and parses licensing result strings into info objects. Each service method encrypts one
 * argument. If ServiceAvailabilityChecker reports the service available, it takes a direct path
 * through the resolved endpoint; otherwise it builds a SOAP client and blocks on the async call
 * with .Result. The dashboard and license-info methods first reset session state and configure the
 * URL through helpers that take this instance. A caught WebException becomes handler text, which
 * is parsed the same way as a service reply.
 */
using System;
using System.ServiceModel;
using QlmAspService;
using QlmLicenseLib.QlmWebService;
using System.Net;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
	{
        #region WEBSERVICES

        /// <summary>
        /// Fetches dashboard data through the newer Ex operation. On SOAP faults, some
        /// AggregateExceptions, or a reply matched as a hosted-server answer, it falls back to the
        /// older GetDashboardInfo operation, which takes no affiliate ID.
        /// </summary>
        public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl, int recentOrders, 
            int upcomingRenewals, string filter, string affiliateID)
        {
            string results;
            QlmService service;
            IDashboardInfo dashboardInfo;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            string message = string.Empty;
            try
            {
                // The filter is encrypted with EncryptionKeyProvider2, whereas
                // GetDashboardLicenseInfo encrypts its key with EncryptionKeyProvider.
                var encryptedFilter = ValueEncryptor.Encrypt(wsUtils, filter, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    message = GetDashboardInfoExDirect(ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedFilter,
                        recentOrders, upcomingRenewals, affiliateID);
                }
                else
                {
                    service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    GetDashboardInfoExResponse response;

                    try
                    {
                        response = service.GetDashboardInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedFilter,
                            recentOrders, upcomingRenewals, affiliateID).Result;

                        message = response.result;

                        // When the reply matches string-table entry 72193, the request is repeated
                        // through the older operation. If that retry throws, the Ex reply stays as
                        // the message.
                        if (HostedServerMatcher.Matches(message, StringTable.GetString(72193)))
                        {
                            try
                            {
                                // For this retry the filter becomes an empty string, re-encrypted
                                // under the first key provider.
                                encryptedFilter = ValueEncryptor.Encrypt(wsUtils, string.Empty, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                                message = service.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter,
                                    recentOrders, upcomingRenewals).Result.result;
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch (AggregateException e)
                    {
                        //attempt service call using original method, call could have been made to an older QLM backend that doesnt have the new service published as well
                        bool timeout = ExceptionHelper.GetHResult(e) == -2146233088;
                        // A wrapped fault or an AggregateException with this HResult triggers the older call;
                        // any other error's text becomes the message. An exception from the HResult retry
                        // is not caught here.
                        if (e.InnerException is FaultException<GetDashboardInfoExRequest>)
                        {
                            // This retry reuses the filter encrypted for the Ex call. If it fails,
                            // message stays empty and an empty string is parsed.
                            try
                            {
                                message = service.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter,
                                    recentOrders, upcomingRenewals).Result.result;
                            }
                            catch
                            {
                            }
                        }
                        else if (timeout)
                        {
                            message = service.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter,
                                recentOrders, upcomingRenewals).Result.result;
                        }
                        else
                        {
                            // The innermost exception's text becomes the message and goes to
                            // ParseResults as if it were a reply.
                            message = e.GetBaseException().Message;
                        }
                        
                    }
                    catch (FaultException<GetDashboardInfoExRequest>)
                    {
                        // A fault thrown unwrapped gets the same older-operation retry as a
                        // wrapped one.
                        try
                        {
                            message = service.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter,
                                recentOrders, upcomingRenewals).Result.result;
                        }
                        catch
                        {
                            // just swallow the exception
                        }
                    }
                }

            }
            catch (WebException we)
            {
                // This catches a WebException raised by encryption, the availability check or the
                // direct call.
                message = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), we, webServiceUrl);
            }

            dashboardInfo = new DashboardInfo();
            results = string.Empty;
            // Whatever ParseResults writes into results is discarded; only the populated
            // dashboardInfo is returned.
            dashboardInfo.ParseResults(message, ref results);

            return dashboardInfo;
        }

        /// <summary>
        /// Only the activation key is encrypted; computerKey and computerID are sent unchanged.
        /// This method has a single Ex call and no fallback to an older operation.
        /// </summary>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey,
          string computerID)
        {

            DashboardLicenseInfo dashboardLicenseInfo = new DashboardLicenseInfo();
            string results;
            QlmService service;
            IDashboardLicenseInfo result;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            string message = string.Empty;
            try
            {
                var encryptedActivationKeys = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    message = GetDashboardLicenseInfoExDirect(ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedActivationKeys,
                        computerKey, computerID);
                }
                else
                {
                    service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    message = service.GetDashboardLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKeys,
                        computerKey, computerID).Result.result;

                }

            }
            catch (WebException we)
            {
                message = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), we, webServiceUrl);
                // RetrievedFromFile is cleared on any failure, and the parser then receives the
                // handler text.
                dashboardLicenseInfo.RetrievedFromFile = false;
            }
            catch (Exception)
            {
                // For non-web exceptions the message stays empty, so ParseResults gets an empty
                // string.
                dashboardLicenseInfo.RetrievedFromFile = false;
            }

            results = string.Empty;
            dashboardLicenseInfo.ParseResults(message, ref results);

            result = dashboardLicenseInfo;
            return result;
        }
        /// <summary>
        /// Only the source is encrypted. The event type is converted by numeric value, to int for
        /// the direct path and to the service's enum for SOAP.
        /// </summary>
        public bool LogEvent(string webServiceUrl, string source, int eventID, QlmEventType type, string category, string details)
        {
            QlmService service = null;
            var result = false;

            try
            {
                var encryptedSource = ValueEncryptor.Encrypt(wsUtils, source, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    RemoteLogEventDirect(ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedSource, eventID, (int)type, category, details);
                }
                else
                {
                    // A WebException is swallowed below, but any other exception, including an
                    // AggregateException from .Result, propagates to the caller.
                    service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    var response = service.RemoteLogEventAsync(QlmWebServiceUtils.soapExtension, encryptedSource, eventID,
                        (QlmAspService.QlmEventType)type, category, details).Result;
                }
            }
            catch (WebException)
            {

            }

            // The result is true whenever the method returns, even after a swallowed WebException.
            result = true;
            return result;
        }


        public bool ParseResultsEx(string results, ILicenseInfo licenseInfo, ref string message)
        {
            // Changes the parser makes to the object reach the caller. A reassignment of the
            // reference does not, because only the local parameter is passed by ref.
            return LicenseInfoParser.Parse(this, results, ref licenseInfo, ref message);
        }

        public ILicenseInfo ParseResultsEx2(string results, ref string message)
        {
            // The parser's bool result is ignored here; the caller gets the info object as the
            // parser left it, reassigned or not.
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            LicenseInfoParser.Parse(this, results, ref licenseInfo, ref message);
            return licenseInfo;
        }

        #endregion
    }
}
