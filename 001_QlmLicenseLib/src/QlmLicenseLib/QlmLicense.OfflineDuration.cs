using System;
using System.Diagnostics;
using System.Net;
using System.Security.Cryptography;
using System.IO;
using System.IO.IsolatedStorage;
using System.Globalization;
using System.Security;
using System.Web;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Management;
using QlmLicenseLib.QlmWebService;
using QlmAspService;
using System.ServiceModel;
using Microsoft.Win32;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public bool ValidateLicenseOnServerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, ref ILicenseInfo li, out EServerErrorCode errorCode, out string returnMsg)
        {
            bool result = true;
            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;

            if (li == null)
            {
                li = new LicenseInfo();
            }

            var originalDefaultWebServiceUrl = string.Empty;

            try
            {
                LogEvent(4,170, THIS_MODULE, string.Format("ValidateLicenseOnServer ({0}, {1}, {2}, {3})", webServiceUrl, activationKey, computerKey, computerID));

                if (ValidateOnServer == false)
                {
                    returnMsg = ConstructErrorResponse("ValidateOnServer is not enabled [Client Error].", null, webServiceUrl);
                    LogEvent(4, 175, THIS_MODULE, $"ValidateLicenseOnServer - skipping validation.");
                    return true;
                }

                if (string.IsNullOrEmpty(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }

                if (IsBratelorHostedServer(webServiceUrl) && maxServerSideValidationFrequency < maxServerSideValidationFrequencyHostedServers)
                    MaxServerSideValidationFrequency = maxServerSideValidationFrequencyHostedServers;

                if (enforceServerSideValidationFrequency && maxServerSideValidationFrequency != -1)
                {
                    var span = GetTimeSinceServerValidation(out var lastCheckedDate);
                    if (span.TotalMinutes < maxServerSideValidationFrequency)
                    {
                        returnMsg = ConstructErrorResponse("ValidateOnServer call was skipped because of the maxServerSideValidationFrequency condition. [Client Error].", null, webServiceUrl);
                        LogEvent(4, 177, THIS_MODULE, $"ValidateLicenseOnServer - skipping validation because of the maxServerSideValidationFrequency condition.");
                        return true;
                    }
                }

                if (string.IsNullOrEmpty(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }
                else
                {
                    originalDefaultWebServiceUrl = DefaultWebServiceUrl;
                    DefaultWebServiceUrl = webServiceUrl;
                }

                ELicenseType licenseType = LicenseType;

                if (!string.IsNullOrEmpty(activationKey))
                {
                    var lf = new QlmLicense(this, false)
                    {
                        validateOnServer = false,
                        LicenseEngineLibrary = ELicenseEngineLibrary.DotNet
                    };

                    LogEvent(4, 180, THIS_MODULE, string.Format("ValidateLicenseOnServer - Validating activation key {0}", activationKey));
                    returnMsg = lf.ValidateLicenseEx4(activationKey, string.Empty, ELicenseBinding.None, true, true, true);

                    var status = (int)lf.GetStatus();

                    if (HasFlag(status, (int)EStatus.StatusSubscriptionExpired)
                        || HasFlag(status, (int)EStatus.StatusLicenseExpired)
                        || HasFlag(status, (int)EStatus.StatusInvalidProduct)
                        || HasFlag(status, (int)EStatus.StatusInvalidTrialLicense))
                    {
                        returnMsg = string.Format(QlmLicenseLib.Resources.License_0_NotValid, activationKey);
                        errorCode = EServerErrorCode.License_NotValid;
                        LogEvent(1, 184, THIS_MODULE, $"ValidateLicenseOnServer - Validate activation key {activationKey} failed. Status: {status}, Error: {returnMsg}. [Client Error]");
                        return false;
                    }

                    licenseType = lf.LicenseType;

                    LogEvent(4, 185, THIS_MODULE, $"ValidateLicenseOnServer - Validated activation key: {activationKey}. Type: {licenseType.ToString()}. Result: {returnMsg}");
                }

                if (string.IsNullOrEmpty(webServiceUrl))
                {
                    returnMsg = QlmLicenseLib.Resources.License_CannotValidateOnServer_WebServiceUrlNotProvided;
                    errorCode = EServerErrorCode.ConnectionToServer_Error;
                    LogEvent(1, 190, THIS_MODULE, $"ValidateLicenseOnServer - Validated web service url. Result: {returnMsg}. [Client Error]");
                    return false;
                }

                if (string.IsNullOrEmpty(activationKey))
                {
                    returnMsg = QlmLicenseLib.Resources.License_CannotValidateOnServer_ActivationKeyNotProvided;
                    LogEvent(4, 195, THIS_MODULE, $"ValidateLicenseOnServer - Validated activation key. Result: {returnMsg}. [Client Error]");
                    return false;
                }

                if (IsGenericLicense(licenseType))
                {
                    returnMsg = "ValidateOnServer skipped because the license type is generic.";
                    LogEvent(4, 176, THIS_MODULE, $"ValidateLicenseOnServer - {returnMsg}. [Client Error]");
                    return true;
                }

                if (!IsActivationLicense(licenseType))
                {
                    returnMsg = $"Invalid activation type for license key {activationKey}, License Type: {licenseType.ToString()}. [Client Error]";
                    LogEvent(4, 195, THIS_MODULE, $"ValidateLicenseOnServer - Validated activation key. Result: {returnMsg}");
                    return false;
                }

                if (!InlineArrayHelper(webServiceUrl, activationKey, computerKey, out returnMsg, out errorCode))
                {
                    return false;
                }

                if (errorCode != EServerErrorCode.NoError)
                {
                    return true;
                }

                if (PublishAnalytics)
                {
                    PublishAnalyticsToServer(activationKey, computerKey, computerID, string.Empty, string.Empty, string.Empty);
                }

                if (string.IsNullOrEmpty(computerName))
                {
                    computerName = System.Environment.MachineName;
                }

                LogEvent(4, 780, THIS_MODULE, "ValidateLicenseOnServer: Calling server method: IsIllegalComputerEx");
                result = !(IsIllegalComputerEx3(webServiceUrl, activationKey, computerKey, computerID, computerName, Version, autoReactivate, EComputerType.None, ApplicationVersion, out string results));
                LogEvent(4, 785, THIS_MODULE, "ValidateLicenseOnServer: Response from IsIllegalComputerEx: " + results);

                ParseResults(results, ref li, ref returnMsg);

                if (result == false)
                {
                    errorCode = li.ServerErrorCode;

                    if (errorCode == EServerErrorCode.Exception
                        || errorCode == EServerErrorCode.ConnectionToServer_Error
                        || errorCode == EServerErrorCode.ConnectionToServer_Failed)
                    {
                        if (!PingEx(webServiceUrl, out var response, out var lastDateTimeOnline))
                        {
                            result = InlineArrayHelper(webServiceUrl, activationKey, computerKey, out returnMsg, out errorCode);
                        }
                    }
                    else if (li.ServerErrorCode == EServerErrorCode.License_Illegal
                        || li.ServerErrorCode == EServerErrorCode.License_Revoked
                        || li.ServerErrorCode == EServerErrorCode.RequestBlocked_ComputerIDRestriction
                        || li.ServerErrorCode == EServerErrorCode.RequestBlocked_IpRestriction
                        || li.ServerErrorCode == EServerErrorCode.RequestBlocked_OperationDisabled
                        || li.ServerErrorCode == EServerErrorCode.RequestBlocked_CountryRestriction
                        || li.ServerErrorCode == EServerErrorCode.License_NotFound
                        || li.ServerErrorCode == EServerErrorCode.License_NoProduct)
                    {
                        LogEvent(1, 210, THIS_MODULE, $"ValidateLicenseOnServer - Deleting keys because license status is illegal. Error: {returnMsg}. ServerErrorCode: {li.ServerErrorCode}");
                        DeleteAllKeys();
                    }
                    else if (li.ServerErrorCode == EServerErrorCode.License_Expired)
                    {
                        DeleteComputerKeys();
                    }

                    LogEvent(1, 215, THIS_MODULE, $"ValidateLicenseOnServer - Error: {returnMsg}.");
                }
                else
                {
                    returnMsg = QlmLicenseLib.Resources.License_CannotValidateOnServer_RequestBlockedConnectionOk;
                    LogEvent(4, 220, THIS_MODULE, $"ValidateLicenseOnServer - Success. Error Code: {li.ServerErrorCode}");

                    if (li.ServerErrorCode == EServerErrorCode.NoError)
                    {
                        try
                        {
                            StringBuilder sb = new StringBuilder();

                            if (li.NewExpiryDate != DateTime.MinValue)
                                sb.AppendFormat("Server has new expiry date for {0} : {1}", activationKey, li.NewExpiryDate.ToString("G"));

                            if (!string.IsNullOrEmpty(li.NewFeatures))
                                sb.AppendFormat("Server has new features for {0}: {1}", activationKey, li.NewFeatures);

                            if (li.NewFloatingSeats != -1)
                                sb.AppendFormat("Server has new floating seats for {0}: {1}", activationKey, li.NewFloatingSeats);

                            if (sb.Length > 0)
                                LogEvent(4, 221, THIS_MODULE, sb.ToString());
                            else
                                lastSuccessfulServerSideValidation = DateTime.Now;
                        }
                        catch (Exception ex)
                        {
                            LogEvent(1, 790, THIS_MODULE, "ValidateLicenseOnServer - Error: " + ex.Message + ". [Client Error]");
                        }
                    }
                }
            }
            catch (QlmExceptionDebugger ex)
            {
                errorCode = EServerErrorCode.Qlm_License_Error;
                returnMsg = ex.Message;
                result = false;
                LogEvent(1, 460, THIS_MODULE, "ValidateLicenseOnServer - Error: " + ex.Message + ".");
            }
            catch (Exception ex)
            {
                errorCode = EServerErrorCode.Exception;
                returnMsg = ex.Message;
                result = false;
                LogEvent(1, 461, THIS_MODULE, "ValidateLicenseOnServer - Error: " + ex.Message + ". Stack Trace: " + ex.StackTrace);
            }
            finally
            {
                if (!string.IsNullOrEmpty(originalDefaultWebServiceUrl))
                {
                    DefaultWebServiceUrl = originalDefaultWebServiceUrl;
                }
            }

            return result;
        }


        private bool InlineArrayHelper(string webServiceUrl, string activationKey, string computerKey, out string returnMsg, out EServerErrorCode errorCode)
        {
            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;

            var maxDaysOfflineAllowed = GetMaxDaysOfflineAllowed(activationKey, computerKey);

            bool result = PingEx(webServiceUrl, out var errorMessage, out var dateTimeOnServer);

            if (!result)
            {
                returnMsg = QlmLicenseLib.Resources.License_CannotValidateOnServer_RequestBlockedConnectionFailed + errorMessage;
                LogEvent(1, 200, THIS_MODULE, $"ValidateServerConnection - Ping failed: {errorMessage}.");

                if (maxDaysOfflineAllowed != -1)
                {
                    var offlineDuration = GetDaysOffline(out bool updateCookie);
                    if (updateCookie)
                        StoreDaysOffline(offlineDuration);

                    if (maxDaysOfflineAllowed == 0 || offlineDuration > maxDaysOfflineAllowed)
                    {
                        errorCode = EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded;
                        returnMsg = string.Format(Resources.License_AppExceededOfflineDuration, productName) + Environment.NewLine + returnMsg;

                        return false;
                    }

                    errorCode = EServerErrorCode.ConnectionToServer_Failed;
                }
                else
                {
                    errorCode = EServerErrorCode.ConnectionToServer_Failed;
                }
            }
            else
            {
                TimeSpan span = dateTimeOnServer - DateTime.Now;
                if (span.TotalHours > 24)
                {
                    returnMsg = string.Format(Resources.License_TimeDifferenceExceedsThreshold, span.TotalHours);
                    LogEvent(1, 205, THIS_MODULE, $"ValidateLicenseOnServer - Error: {returnMsg}.");
                    errorCode = EServerErrorCode.ConnectionToServer_TimeDifferenceExceedsThreshold;
                    return false;
                }

                if (maxDaysOfflineAllowed != -1)
                {
                    StoreDaysOffline(0);
                }

                LogEvent(4, 455, THIS_MODULE, $"Ping succeeded. Stored last date/time online.");
            }

            return true;
        }

        public void ArchiveLicenses(string webServiceUrl, string activationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedActivationKeys = wsUtils.Encrypt(activationKeys, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ArchiveLicenses(GetWebServiceUrl(webServiceUrl), encryptedActivationKeys, revoked, expiredTrials, expiredDays, from, to, simulate);
                }
                else
                {
                    QlmWebService.QlmService p = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    response = p.ArchiveLicensesAsync(QlmWebServiceUtils.soapExtension,
                                              encryptedActivationKeys, revoked, expiredTrials, expiredDays, from, to, simulate).Result.result;
                }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.ConnectionToSeverError, we, webServiceUrl);
            }
        }

        public void UnarchiveLicenses(string webServiceUrl, string activationKeys, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedActivationKeys = wsUtils.Encrypt(activationKeys, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UnarchiveLicenses(GetWebServiceUrl(webServiceUrl), encryptedActivationKeys);
                }
                else
                {
                    QlmWebService.QlmService p = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    response = p.UnacrhiveLicensesAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKeys).Result.result;
                }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.ConnectionToSeverError, we, webServiceUrl);
            }
        }

        public StringCollection GetGenericEmailProviders(string webServiceUrl)
        {
            string returnMsg = string.Empty;
            StringCollection genericProviders = new StringCollection();

            try
            {
                string[] stringArray = null;

                if (UseNetCoreServer(webServiceUrl))
                {
                    this.GetGenericEmailProviders(GetWebServiceUrl(webServiceUrl), ref stringArray);
                }
                else
                {
                    QlmWebService.QlmService p = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    var reqq = new GetGenericEmailProvidersRequest(QlmWebServiceUtils.soapExtension, stringArray);

                    var response = p.GetGenericEmailProvidersAsync(reqq).Result;
                    returnMsg = response.result;
                    stringArray = response.genericEmailProviders;
                }

                if (stringArray != null)
                {
                    genericProviders.AddRange(stringArray);
                }
            }
            catch (WebException we)
            {
                ConstructErrorResponse(Resources.ConnectionToSeverError, we, webServiceUrl);
            }

            return genericProviders;
        }

        public StringCollection GetBannedEmailProviders(string webServiceUrl)
        {
            string returnMsg = string.Empty;
            StringCollection bannedProviders = new StringCollection();

            try
            {
                string[] stringArray = null;

                if (UseNetCoreServer(webServiceUrl))
                {
                    this.GetBannedEmailProviders(GetWebServiceUrl(webServiceUrl), ref stringArray);
                }
                else
                {
                    QlmWebService.QlmService p = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    var reqq = new GetBannedEmailProvidersRequest(QlmWebServiceUtils.soapExtension, stringArray);

                    var response = p.GetBannedEmailProvidersAsync(reqq).Result;
                    returnMsg = response.result;
                    stringArray = response.bannedEmailProviders;
                }

                if (stringArray != null)
                {
                    bannedProviders.AddRange(stringArray);
                }
            }
            catch (WebException we)
            {

                ConstructErrorResponse(Resources.ConnectionToSeverError, we, webServiceUrl);
            }

            return bannedProviders;
        }

        public int GetNonInstalledOrdersCountEx(string webServiceUrl, string filter)
        {
            string response = string.Empty;
            int returnValue = -1;

            try
            {
                DisplayNagDialog();

                EnsureEnterpriseApiAllowed(webServiceUrl);

                string encryptedActivationKeys = wsUtils.Encrypt(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetNonInstalledOrdersCountEx(GetWebServiceUrl(webServiceUrl), encryptedActivationKeys, ref returnValue);
                }
                else
                {
                    QlmWebService.QlmService p = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    response = p.GetNonInstalledOrdersCountExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKeys).Result.response;
                }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.ConnectionToSeverError, we, webServiceUrl);
            }

            ILicenseInfo li = new LicenseInfo();
            string returnMsg = string.Empty;
            if (ParseResults(response, ref li, ref returnMsg))
            {
                returnValue = li.NonInstalledOrdersCount;
            }

            return returnValue;
        }

        public int GetNonInstalledOrdersCount(string webServiceUrl, ELicenseModel licenseModel, DateTime minDate, DateTime maxDate)
        {
            string response = string.Empty;
            int returnValue = 0;

            try
            {
                DisplayNagDialog();

                EnsureEnterpriseApiAllowed(webServiceUrl);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetNonInstalledOrdersCount(GetWebServiceUrl(webServiceUrl), (int)licenseModel, minDate, maxDate, ref returnValue);
                }
                else
                {
                    QlmWebService.QlmService p = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    response = p.GetNonInstalledOrdersCountAsync(QlmWebServiceUtils.soapExtension, (QlmAspService.ELicenseModel)licenseModel, minDate, maxDate).Result.response;
                }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.ConnectionToSeverError, we, webServiceUrl);
            }

            ILicenseInfo li = new LicenseInfo();
            string returnMsg = string.Empty;
            if (ParseResults(response, ref li, ref returnMsg))
            {
                returnValue = li.NonInstalledOrdersCount;
            }

            return returnValue;
        }

        public int GetDaysOffline()
        {
            bool dummyUpdateCookie;
            return GetDaysOffline(out dummyUpdateCookie);
        }

        public bool ReadCookie(string newName, string legacyName, int index, out string data)
        {
            bool dataRead = false;
            data = string.Empty;

            dataRead = ReadCookie(newName, index, out data);

            if (!dataRead)
            {
                dataRead = ReadCookie(legacyName, index, out data);
            }

            return dataRead;
        }

        public int GetDaysOffline(out bool updateCookie)
        {
            updateCookie = false;

            int daysOffline = 0;
            DateTime currentDateTime = DateTime.Now;
            bool daysOfflineNotExists = false;

            DateTime simulatedDateTime;

            if (SimulatedDateTime != DateTime.MinValue)
            {
                simulatedDateTime = currentDateTime = SimulatedDateTime;
            }
            else
            {
                simulatedDateTime = currentDateTime;
            }

            LogEvent(4, 540, THIS_MODULE, string.Format("GetDaysOffline - Getting DaysOffline using currrent date: {0}", simulatedDateTime.ToString(DATE_FORMAT, CultureInfo.InvariantCulture)));

            string data = string.Empty;

            if (ReadCookie("DO", "daysOffline", 0, out data))
            {
                try
                {
                    daysOffline = Convert.ToInt32(data);
                }
                catch (Exception ex)
                {
                    LogEvent(1, 541, THIS_MODULE, string.Format("GetDaysOffline - Error processing days offline: {0}. Error: {1}", data, ex.Message));
                }
            }
            else
            {
                daysOfflineNotExists = true;
            }

            data = string.Empty;

            if (ReadCookie("DO", "daysOffline", 1, out data))
            {
                try
                {
                    try
                    {
                        currentDateTime = DateTime.ParseExact(data, DATE_FORMAT, CultureInfo.InvariantCulture);
                    }
                    catch { currentDateTime = DateTime.ParseExact(data, DATE_ONLY_FORMAT, CultureInfo.InvariantCulture); }
                }
                catch (Exception ex)
                {
                    LogEvent(1, 542, THIS_MODULE, string.Format("GetDaysOffline - Error parsing days offline: {0}. Error: {1}", data, ex.Message));
                }
            }

            LogEvent(4, 545, THIS_MODULE, string.Format("GetDaysOffline - Retrieved DaysOffline: {0}, DateLastCheck: {1}", daysOffline, currentDateTime.ToString(DATE_FORMAT, CultureInfo.InvariantCulture)));

            TimeSpan timeSpan = simulatedDateTime - currentDateTime;
            if (timeSpan.Ticks < 0)
            {
                daysOffline = (((MaxDaysOffline > MaxDaysOfflineDuringTrial) ? MaxDaysOffline : MaxDaysOfflineDuringTrial) + 1);
                LogEvent(2, 550, THIS_MODULE, string.Format("GetDaysOffline - Detected date tampering. New DaysOffline: {0}", daysOffline));
            }
            else if (daysOfflineNotExists || timeSpan.Days >= 1)
            {
                updateCookie = true;
                daysOffline = daysOffline + timeSpan.Days;
                LogEvent(4, 555, THIS_MODULE, string.Format("GetDaysOffline - Calculated days offline: {0}", daysOffline));
            }

            return daysOffline;
        }

        private TimeSpan GetTimeSinceServerValidation(out DateTime lastCheckedDate)
        {
            if (lastSuccessfulServerSideValidation == DateTime.MinValue)
            {
                lastCheckedDate = DateTime.MinValue;
                return TimeSpan.MaxValue;
            }

            lastCheckedDate = lastSuccessfulServerSideValidation;
            return DateTime.Now - lastSuccessfulServerSideValidation;
        }

        private TimeSpan GetServerSideValidationLastCheckDate(out DateTime lastCheckedDate)
        {
            DateTime currentDateTime = DateTime.Now;

            lastCheckedDate = DateTime.MinValue;

            if (SimulatedDateTime != DateTime.MinValue)
            {
                currentDateTime = SimulatedDateTime;
                lastCheckedDate = currentDateTime;
            }

            string data = string.Empty;

            if (ReadCookie("DO", "daysOffline", 1, out data))
            {
                try
                {
                    try
                    {
                        lastCheckedDate = DateTime.ParseExact(data, DATE_FORMAT, CultureInfo.InvariantCulture);
                    }
                    catch { lastCheckedDate = DateTime.ParseExact(data, DATE_ONLY_FORMAT, CultureInfo.InvariantCulture); }
                }
                catch (Exception ex)
                {
                    LogEvent(1, 544, THIS_MODULE, string.Format("GetServerSideValidationLastCheckDate - Error parsing days offline: {0}. Error: {1}", data, ex.Message));
                }
            }

            return currentDateTime - lastCheckedDate;
        }

        public bool ExceededOfflineDuration(ref string returnMsg)
        {
            if (maxDaysOffline == -1)
            {
                return false;
            }

            if (maxDaysOffline == 0)
            {
                return true;
            }

            if (GetDaysOffline() > maxDaysOffline)
            {
                returnMsg = string.Format(Resources.License_AppExceededOfflineDuration, productName);
                return true;
            }

            return false;
        }

        private int GetMaxDaysOfflineAllowed(string activationKey, string computerKey)
        {
            int returnValue = maxDaysOffline;

            if (IsEngineVersion6OrHigher(Version))
            {
                bool isTrialLicense = false;
                if (!string.IsNullOrEmpty(computerKey))
                {
                    isTrialLicense = IsLicenseKeyATrialLicense(computerKey);
                }
                else
                {
                    isTrialLicense = IsLicenseKeyATrialLicense(activationKey);
                }

                if (isTrialLicense && MaxDaysOfflineDuringTrial != -1)
                {
                    returnValue = MaxDaysOfflineDuringTrial;
                }
            }

            return returnValue;
        }

        public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
        {
            var maxDaysOffline = this.GetMaxDaysOfflineAllowed(activationKey, computerKey);

            if (maxDaysOffline == -1)
            {
                return false;
            }

            if (maxDaysOffline == 0)
            {
                return true;
            }

            if (GetDaysOffline() > maxDaysOffline)
            {
                returnMsg = string.Format(Resources.License_AppExceededOfflineDuration, productName);
                return true;
            }

            return false;
        }

            #if NETCOREAPP
            #endif

    }
}
