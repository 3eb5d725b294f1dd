/*
 * Checks whether a computer is flagged as illegal, fetches dashboard and per-license summaries,
 * logs events against a license web service, and parses its responses. Each call follows the same
 * path: `EnsureLicenseLoaded`, then `ResetConnection` for the URL, then encryption of one key
 * argument with the shared encryption key and `encryptionEncoding`. `UsesDirectPost` then picks
 * either a plain POST to the resolved endpoint or a SOAP client from `CreateService`. A
 * `WebException` becomes an error response via `HandleWebException`, so the parse step always gets
 * a string to work on.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Net;
using System.ServiceModel;
using System.Windows.Forms;
using QlmLicenseLib.QlmWebService;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;
using System.Security.Cryptography.Xml;
using Microsoft.Win32;
using System.Net.Mail;
using System.Net.Security;

namespace QlmLicenseLib
{
    [Serializable]
    [ToolboxItem(false)]
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755")]
    [ProgId("Bratelor.QlmLicense")]
    [ComVisible(true)]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Reports whether the server treats this computer as illegal for the activation key. It
        /// also returns true whenever the response cannot be parsed, so a failed or garbled call
        /// counts as illegal.
        /// </summary>
        public bool IsIllegalComputerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID,
            string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, out string response)
        {
            // Set only on the SOAP branch; the POST branch never creates a client.
            QlmService webservice = null;
            response = string.Empty;
            // The license and connection state must be set up before the key is encrypted and the
            // endpoint chosen.
            EnsureLicenseLoaded();
            ResetConnection(webServiceUrl);
            try
            {
                // Only the activation key is encrypted; computer key, ID and name are sent as
                // given.
                string encryptedKey = wsUtils.EncryptXml(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);
                
                if (UsesDirectPost(webServiceUrl))
                {
                    response = InvokePostV2(ResolveEndpoint(webServiceUrl), encryptedKey, computerKey, computerID,
                        computerName, qlmVersion, autoActivate, computerType );
                }
                else
                {
                    //use SOAP
                    webservice = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    // Blocks on `.Result`, so SOAP failures arrive wrapped in an
                    // `AggregateException`, which the `WebException` handler below does not catch.
                    response = webservice.IsIllegalComputerV2Async(QlmWebServiceUtils.soapExtension, encryptedKey, computerKey, computerID,
                        computerName, qlmVersion, autoActivate, (int)computerType).Result.results;
                }
            }
            catch (WebException ex)
            {
                // The text from `HandleWebException` replaces the server reply and goes through
                // the same parse below.
                response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            string message = string.Empty;
            // A parsed reply is illegal only when its status is `Error`; any other status means
            // the computer is allowed.
            if (TryParseResponse(response, ref licenseInfo, ref message))
            {
                return licenseInfo.Result == ReturnStatus.Error;
            }
            return true;
        }

        /// <summary>
        /// Same flow as `IsIllegalComputerEx2`, with an application version added and the computer
        /// type filled in when the caller leaves it unset.
        /// </summary>
        public bool IsIllegalComputerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID,
            string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, string _applicationVersion, out string response)
        {
            QlmService webservice = null;
            response = string.Empty;
            EnsureLicenseLoaded();
            ResetConnection(webServiceUrl);
            try
            {
                string encryptedKey = wsUtils.EncryptXml(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);
                // A null, empty or whitespace argument falls back to the instance's
                // `applicationVersion`; for example, " " sends the stored version.
                string appVersion = string.IsNullOrWhiteSpace(_applicationVersion) ? this.applicationVersion : _applicationVersion;
                // `EComputerType.None` is replaced with the detected Windows edition before the
                // value is cast to int for either transport.
                if ( computerType == EComputerType.None)
                    computerType = GetWindowsEditionEx();

                if (UsesDirectPost(webServiceUrl))
                {
                    response = InvokePostV3(ResolveEndpoint(webServiceUrl), encryptedKey, computerKey, computerID,
                        computerName, qlmVersion, autoActivate, (int)computerType, appVersion);
                }
                else
                {
                    //use SOAP
                    webservice = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    response = webservice.IsIllegalComputerV3Async(QlmWebServiceUtils.soapExtension, encryptedKey, computerKey, computerID,
                        computerName, qlmVersion, autoActivate, (int)computerType, appVersion).Result.results;
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            string message = string.Empty;
            if (TryParseResponse(response, ref licenseInfo, ref message))
            {
                return licenseInfo.Result == ReturnStatus.Error;
            }
            return true;
        }

        /// <summary>
        /// Passes an empty filter and empty affiliate ID down through `GetDashboardInfoEx` to
        /// `GetDashboardInfoEx2`, which does all the work.
        /// </summary>
        public IDashboardInfo GetDashboardInfo(string webServiceUrl, int recentOrders, int upcomingRenewals)
        {
            return this.GetDashboardInfoEx(webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
        }

        public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter)
        {
            return this.GetDashboardInfoEx2(webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
        }

        /// <summary>
        /// Gets dashboard data, trying the V2 SOAP call first and dropping back to the V1 call in
        /// three cases. These are a decryption-failure reply, an `AggregateException` with one
        /// particular HResult, and a typed fault.
        /// </summary>
        public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            EnsureLicenseLoaded();
            ResetConnection(webServiceUrl);

            var result = string.Empty;
            try
            {
                // Here the filter, not an activation key, is the encrypted value.
                string encryptedKey = wsUtils.EncryptXml(filter, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (UsesDirectPost(webServiceUrl))
                {
                    result = InvokePostV2DashboardInfo(ResolveEndpoint(webServiceUrl), encryptedKey, recentOrders, upcomingRenewals, affiliateID);
                }
                else
                {
                    var webservice = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    try
                    {
                        // The V2 call carries the affiliate ID; the V1 fallbacks below cannot send
                        // it.
                        result = webservice.GetDashboardInfoV2Async(QlmWebServiceUtils.soapExtension, encryptedKey, recentOrders, upcomingRenewals, affiliateID).Result.result;

                        //backward compatibility
                        if (string.Equals(result, QlmResult.FailedDecryptionParameters.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            // A decryption-failure reply to V2 triggers a retry through V1 with an
                            // empty filter re-encrypted. Any exception in the retry is discarded,
                            // leaving the failure text as the result.
                            try
                            {
                                //try again with an empty filter
                                encryptedKey = wsUtils.EncryptXml(string.Empty, wsUtils.GetEncryptionKey(), encryptionEncoding);
                                // The filter is dropped here, so the fallback returns unfiltered
                                // data.
                                result = webservice.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedKey, recentOrders, upcomingRenewals).Result.result;
                            }
                            catch
                            {
                                //ignore
                            }
                        }
                    }
                    catch (AggregateException e)
                    {
                        //V2 is not supported, fallback on V1
                        if (e.HResult == -2146233088)
                        {
                            // Only an `AggregateException` with exactly this HResult leads to the
                            // V1 call. Any other HResult leaves `result` empty, and the encrypted
                            // filter, not an empty one, is sent.
                            result = webservice.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedKey, recentOrders, upcomingRenewals).Result.result;
                        }
                    }
                    catch (FaultException<QlmAspService.GetDashboardInfoExRequest>)
                    {
                        //V2 is not supported, fallback on V1
                        try
                        {
                            // Errors from this fallback are swallowed, so `result` stays as it was
                            // before the fault.
                            result = webservice.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedKey, recentOrders, upcomingRenewals).Result.result;
                        }
                        catch
                        {
                            //ignore
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                result = HandleWebException(GetErrorContext(), ex, webServiceUrl);
            }
            // Parsing runs even when `result` is empty, so callers always get a `DashboardInfo`
            // object and never null.
            var dashboardInfo = new DashboardInfo();
            string message = string.Empty;
            ParseResultsDashboardInfo(dashboardInfo, result, ref message);
            return dashboardInfo;
        }

        /// <summary>
        /// Returns summary data for one activation key and computer. `Success` is set to false on
        /// any exception, and parsing still runs on whatever response text exists.
        /// </summary>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            DashboardLicenseInfo objDashboardLicenseInfo = new DashboardLicenseInfo();
            EnsureLicenseLoaded();
            ResetConnection(webServiceUrl);

            string response = string.Empty;
            try
            {
                string encryptedKey = wsUtils.EncryptXml(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (UsesDirectPost(webServiceUrl))
                {
                    response = InvokePostLicenseInfo(ResolveEndpoint(webServiceUrl), encryptedKey, computerKey, computerID);
                }
                else
                {
                    response = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension).GetLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedKey, computerKey, computerID).Result.result;
                }
            }
            catch (WebException exception)
            {
                // A `WebException` produces both an error response string and a false `Success`;
                // other exceptions leave `response` empty.
                response = HandleWebException(GetErrorContext(), exception, webServiceUrl);
                objDashboardLicenseInfo.Success = false;
            }
            catch (Exception)
            {
                objDashboardLicenseInfo.Success = false;
            }
            string message = string.Empty;
            // This may set `Success` again, so the false values above are not guaranteed to
            // survive parsing.
            ParseResultsDashboardLicenseInfo(objDashboardLicenseInfo, response, ref message);
            return objDashboardLicenseInfo;
        }

        /// <summary>
        /// Always returns true: a `WebException` is swallowed, and only `source` is encrypted,
        /// while event ID, type, category and details go as given.
        /// </summary>
        public bool LogEvent(string webServiceUrl, string source, int eventID, QlmEventType type, string category, string details)
        {
            try
            {
                // Unlike the other calls, this one does not call `EnsureLicenseLoaded` or
                // `ResetConnection` first.
                string encryptedData = wsUtils.EncryptXml(source, wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (UsesDirectPost(webServiceUrl))
                {
                    //use simple POST
                    InvokePostLogEvent(ResolveEndpoint(webServiceUrl), encryptedData, eventID, (int)type, category, details);
                }
                else
                {
                    //use SOAP
                    CreateService(webServiceUrl, GetCredentials(), enableSoapExtension).LogEventAsync(
                        QlmWebServiceUtils.soapExtension, encryptedData, eventID, (QlmAspService.QlmEventType) type, category, details).Wait();
                    
                }
            }
            catch (WebException)
            {
            }
            return true;
        }

        #endregion

        #region IQlmLicense Members


        /// <summary>
        /// Public wrapper over `TryParseResponse`. Because `licenseInfo` is passed by ref locally,
        /// a replacement object made during parsing is not seen by the caller.
        /// </summary>
        public bool ParseResultsEx(string results, ILicenseInfo licenseInfo, ref string message)
        {
            return TryParseResponse(results, ref licenseInfo, ref message);
        }

        /// <summary>
        /// Always returns a `LicenseInfo`, even when parsing fails; failure can be seen only
        /// through `message`.
        /// </summary>
        public ILicenseInfo ParseResultsEx2(string results, ref string message)
        {
            ILicenseInfo licenseInfo = new LicenseInfo();
            TryParseResponse(results, ref licenseInfo, ref message);
            return licenseInfo;
        }

        #endregion
    }
}
