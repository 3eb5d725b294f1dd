/*
 * Tracks how many days a client has gone without reaching the license server and decides whether
 * that offline span is still allowed; it also holds admin calls to archive or unarchive licenses,
 * fetch email provider lists and count non-installed orders. StoreDaysOffline writes two cookie
 * slots under one key: index 1 holds a timestamp and index 0 the accumulated day count.
 * GetDaysOffline reads them back, trying the legacy key too, and adds the whole days elapsed.
 * ValidateOnServer2 pings the server; on failure it compares that count with
 * GetMaxDaysOfflineForKey, and on success it checks clock drift and resets the count to 0. Each
 * remote call goes either through the .NET Core overload or a SOAP client, and a WebException
 * becomes an error response.
 */
#region Using Directives

using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.Net;
using System.Diagnostics;
using QlmLicenseLib.Properties;
using QlmLicenseLib.QlmWebService;

#endregion Using Directives

namespace QlmLicenseLib
{
    #region class QlmLicense
    /// <summary>
    /// Provides client interface to QLM via web service calls.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Methods

        #region StoreDaysOffline
        /// <summary>
        /// Stores current date and days offline.
        /// </summary>
        /// <param name="daysOffline">Days offline</param>
        public void StoreDaysOffline(int daysOffline)
        {
            // Every exception is caught and only logged, so a failed cookie write never reaches
            // callers such as ValidateOnServer2.
            try
            {
                DateTime now;
                // DateTime.MinValue means no simulated time is set; any other value replaces the
                // clock, so offline periods can be exercised by moving this value forward.
                if (this.SimulatedDateTime == DateTime.MinValue)
                {
                    now = DateTime.Now;
                }
                else
                {
                    now = this.SimulatedDateTime;
                }

                // The log uses the invariant culture so entries read the same on every machine.
                LogEvent(EventLogEntryType.Information, "StoreDaysOffline", "SimulatedDateTime", String.Format("Using current date/time {0} to store daysOffline.", now.ToString(Utils.SortableDateTimePattern, System.Globalization.CultureInfo.InvariantCulture)));

                // Index 1 gets the timestamp and index 0 the day count; GetDaysOffline reads the
                // same two indices and parses the date with the sortable pattern, falling back to
                // dd/MM/yyyy HH:mm:ss.
                StoreCookie(now.ToString(Utils.SortableDateTimePattern), Res_DaysOfflineKey, 1, out _, out _, out _);
                StoreCookie(daysOffline.ToString(), Res_DaysOfflineKey, 0, out _, out _, out _);
                LogEvent(EventLogEntryType.Information, "StoreDaysOffline", "SimulatedDateTime", String.Format("DaysOfflineCookie({0}) with date {1} stored.", daysOffline, now.ToString(Utils.SortableDateTimePattern, System.Globalization.CultureInfo.InvariantCulture)));
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the stack trace is not recorded.
                LogEvent(EventLogEntryType.Error, "StoreDaysOffline", "SimulatedDateTime", String.Format("Exception:\n{0}", ex.Message));
            }

        }
        #endregion StoreDaysOffline

        #region ValidateOnServer2
        /// <summary>
        /// Returns true when the server answers and the clocks agree, or when it does not answer
        /// but the offline allowance still holds. On the ping-failed path returnMsg keeps the
        /// ping-failure text even when true is returned.
        /// </summary>
        private bool ValidateOnServer2(string webServiceUrl, string activationKey, string computerKey, out string returnMsg, out EServerErrorCode result)
        {
            string histogram = string.Empty;
            int maxDaysOfflineFromServer = -1;
            int daysOffline;
            returnMsg = string.Empty;
            result = EServerErrorCode.EServerErrorCode_Success;
            // The limit is resolved before pinging: -1 lets any offline span pass, 0 rejects every
            // offline span, and a positive value is the number of days allowed.
            maxDaysOfflineFromServer = GetMaxDaysOfflineForKey(activationKey, computerKey);
            if (PingEx(webServiceUrl, out histogram, out DateTime serverTime) == false)
            {
                returnMsg = Resources.Res_ValidateOnServer_PingFailed + histogram;
                {
                    // updateCookie comes back true when the count cookie was missing or at least
                    // one whole day has passed, meaning the new total must be saved.
                    daysOffline = GetDaysOffline(out bool updateCookie);
                    LogEvent(EventLogEntryType.Error, Res_ValidateLicenseOnServer, SOURCE_HEADER_DEBUG, string.Format("Ping failed: {0}", histogram));

                    // With no limit the method returns before the cookie is touched, so the
                    // offline count does not advance.
                    if (maxDaysOfflineFromServer == -1)
                    {
                        result = EServerErrorCode.EServerErrorCode_Success;
                        return true;
                    }

                    // Saving the total with the current time makes the next call measure from now.
                    // Example: 2 days stored on Monday, unreachable again on Thursday, gives 2 + 3
                    // = 5 saved with Thursday's timestamp.
                    if (updateCookie)
                    {
                        StoreDaysOffline(daysOffline);
                    }

                    // With a limit of 7, a count of 7 passes and 8 fails; a limit of 0 always
                    // falls to the failure branch.
                    if (maxDaysOfflineFromServer != 0 && daysOffline <= maxDaysOfflineFromServer)
                    {
                        result = EServerErrorCode.EServerErrorCode_Success;
                        return true;
                    }

                    else
                    {
                        result = EServerErrorCode.EServerErrorCode_WebServiceError;
                        // The exceeded-days message is placed in front of the ping-failure text so
                        // both reach the caller.
                        returnMsg = string.Format(Resources.Res_ExceededMaxDaysOffline, productName) + Environment.NewLine + returnMsg;
                        return false;
                    }
                }
            }
            else
            {
                // Positive when the server clock is ahead of the local one. Only that direction is
                // compared with the allowed drift; a local clock ahead of the server gives a
                // negative value and passes. The real clock is used here, not SimulatedDateTime.
                TimeSpan timeDiff = serverTime - DateTime.Now;
                if (timeDiff.TotalHours > CONST_INT_ALLOWED_HOURS_DRIFT_FROM_SERVER_TIME)
                {
                    returnMsg = string.Format(Resources.Res_ValidateOnServer_TimeNotInSync, timeDiff.TotalHours);
                    LogEvent(EventLogEntryType.Error, Res_ValidateLicenseOnServer, SOURCE_HEADER_DEBUG, returnMsg);
                    result = EServerErrorCode.EServerErrorCode_InvalidLicense;
                    return false;
                }
                else
                {
                    // A successful contact resets the offline count to 0 with a fresh timestamp,
                    // but only when some limit applies to this key.
                    if (maxDaysOfflineFromServer != -1)
                    {
                        StoreDaysOffline(0);
                    }

                    // On this path returnMsg stays empty and result stays Success.
                    LogEvent(EventLogEntryType.Information, Res_ValidateLicenseOnServer, SOURCE_HEADER_DEBUG, string.Format(CONST_STR_SRV_TIME_IN_SYNC));

                    return true;
                }
            }
        }
        #endregion ValidateOnServer2

        #region ArchiveLicenses
        /// <summary>
        /// Shows the nag dialog and validates this client's license first; that validation throws,
        /// so nothing is sent when it fails. Only a WebException is turned into response text;
        /// other exceptions propagate.
        /// </summary>
        public void ArchiveLicenses(string webServiceUrl, string activationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                // The key list is encrypted with the admin key before either transport sees it.
                string ak = wsUtils.EncryptData(activationKeys, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core overload receives the resolved service URL and the encrypted
                    // keys.
                    response = this.ArchiveLicenses(GetWebServiceUrl(webServiceUrl), ak, revoked, expiredTrials, expiredDays, from, to, simulate);
                }
                else
                {
                    var qlmServices = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The SOAP call is blocked on with Result, so this method stays synchronous.
                    response = qlmServices.ArchiveLicensesAsync(QlmWebServiceUtils.soapExtension, ak, revoked, expiredTrials, expiredDays, from, to, simulate).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }
        #endregion ArchiveLicenses

        #region UnarchiveLicenses

        /// <summary>
        /// Same flow as ArchiveLicenses: nag dialog, license check, encrypted keys, then the .NET
        /// Core or SOAP path.
        /// </summary>
        public void UnarchiveLicenses(string webServiceUrl, string activationKeys, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string ak = wsUtils.EncryptData(activationKeys, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UnarchiveLicenses(GetWebServiceUrl(webServiceUrl), ak);
                }
                else
                {
                    var qlmServices = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmServices.UnacrhiveLicensesAsync(QlmWebServiceUtils.soapExtension, ak).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }
        #endregion UnarchiveLicenses

        #region GetGenericEmailProviders

        /// <summary>
        /// Returns the provider names as a collection, empty when the server returns none or a
        /// WebException occurs. The error response is built but not handed back, so callers see
        /// only the empty collection.
        /// </summary>
        public StringCollection GetGenericEmailProviders(string webServiceUrl)
        {
            string response = String.Empty;
            StringCollection genericEmailProviders = new StringCollection();

            try
            {
                string[] genericEmailProvidersArr = null;
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The overload fills the array through the ref parameter and may leave it
                    // null.
                    this.GetGenericEmailProviders(GetWebServiceUrl(webServiceUrl), ref genericEmailProvidersArr);
                }
                else
                {
                    var qlmServices = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    // The SOAP request carries the still-null array as its input; the filled array
                    // is read from the response.
                    var request = new QlmAspService.GetGenericEmailProvidersRequest(QlmWebServiceUtils.soapExtension, genericEmailProvidersArr);
                    var resp = qlmServices.GetGenericEmailProvidersAsync(request).Result;
                    response = resp.result;
                    genericEmailProvidersArr = resp.genericEmailProviders;
                }
                // The null check keeps AddRange from being called with nothing to add.
                if (genericEmailProvidersArr != null)
                {
                    genericEmailProviders.AddRange(genericEmailProvidersArr);
                }
            }
            catch (WebException ex)
            {
                ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return genericEmailProviders;
        }

        #endregion GetGenericEmailProviders

        #region GetBannedEmailProviders

        /// <summary>
        /// Same flow as GetGenericEmailProviders, for the banned list; a failure gives an empty
        /// collection.
        /// </summary>
        public StringCollection GetBannedEmailProviders(string webServiceUrl)
        {
            string response = String.Empty;
            StringCollection bannedEmailProviders = new StringCollection();

            try
            {
                string[] bannedEmailProvidersArr = null;
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The array is filled through the ref parameter and may stay null.
                    this.GetBannedEmailProviders(GetWebServiceUrl(webServiceUrl), ref bannedEmailProvidersArr);
                }
                else
                {
                    var qlmServices = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    var request = new QlmAspService.GetBannedEmailProvidersRequest(QlmWebServiceUtils.soapExtension, bannedEmailProvidersArr);
                    var resp = qlmServices.GetBannedEmailProvidersAsync(request).Result;
                    response = resp.result;
                    bannedEmailProvidersArr = resp.bannedEmailProviders;
                }
                // Only a non-null array is copied into the returned collection.
                if (bannedEmailProvidersArr != null)
                {
                    bannedEmailProviders.AddRange(bannedEmailProvidersArr);
                }
            }
            catch (WebException ex)
            {
                ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return bannedEmailProviders;
        }

        #endregion GetBannedEmailProviders

        #region GetNonInstalledOrdersCountEx

        /// <summary>
        /// Returns -1 when the response cannot be parsed, including when it is an error response
        /// built from a WebException.
        /// </summary>
        public int GetNonInstalledOrdersCountEx(string webServiceUrl, string filter)
        {
            string response = string.Empty;
            int orderCount = -1;
            try
            {
                DisplayNagDialog();
                // The filter is encrypted with the admin key before the server license is
                // validated, and the encrypted form is what both transports send.
                filter = wsUtils.EncryptData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                this.ValidateServerLicenseOrThrow(webServiceUrl);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // orderCount is passed by ref, but whenever parsing succeeds the value from
                    // ParseResults replaces it below.
                    response = this.GetNonInstalledOrdersCountEx(GetWebServiceUrl(webServiceUrl), filter, ref orderCount);
                }
                else
                {
                    response = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).GetNonInstalledOrdersCountExAsync(QlmWebServiceUtils.soapExtension, filter).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // ParseResults reads the response into LicInfo; if it fails, orderCount keeps its
            // earlier value.
            ILicenseInfo LicInfo = new LicenseInfo();
            string errMsg = string.Empty;

            if (ParseResults(response, ref LicInfo, ref errMsg))
            {
                orderCount = LicInfo.NonInstalledOrdersCount;
            }

            return orderCount;
        }

        #endregion GetNonInstalledOrdersCountEx

        /// <summary>
        /// Same flow as GetNonInstalledOrdersCountEx except the default is 0 rather than -1, so a
        /// failure cannot be told apart from zero orders.
        /// </summary>
        public int GetNonInstalledOrdersCount(string webServiceUrl, ELicenseModel licenseModel, DateTime minDate, DateTime maxDate)
        {
            string response = string.Empty;
            int orderCount = 0;
            try
            {
                DisplayNagDialog();
                this.ValidateServerLicenseOrThrow(webServiceUrl);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetNonInstalledOrdersCount(GetWebServiceUrl(webServiceUrl), (int)licenseModel, minDate, maxDate, ref orderCount);
                }
                else
                {
                    // Both enums are cast through their numeric values, which links the library
                    // enum to the SOAP proxy enum.
                    response = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).GetNonInstalledOrdersCountAsync(QlmWebServiceUtils.soapExtension, (QlmAspService.ELicenseModel)licenseModel, minDate, maxDate).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            ILicenseInfo LicInfo = new LicenseInfo();
            string errMsg = string.Empty;
            
            if (ParseResults(response, ref LicInfo, ref errMsg))
            {
                orderCount = LicInfo.NonInstalledOrdersCount;
            }

            return orderCount;
        }

        #region Get/Set maximim days allowed offline

        /// <summary>
        /// The update flag is discarded, so this overload only reports the count and never saves
        /// it.
        /// </summary>
        public int GetDaysOffline()
        {
            return GetDaysOffline(out bool updateCookie);
        }

        /// <summary>
        /// Tries the current cookie name first and the legacy name only if that read fails; data
        /// comes from whichever read succeeded, and false means neither did.
        /// </summary>
        public bool ReadCookie(string newName, string legacyName, int index, out string data)
        {
            bool b = false;
            
            data = string.Empty;
            if (!(b = ReadCookie(newName, index, out data)))
            {
                b = ReadCookie(legacyName, index, out data);
            }

            return b;
        }

        /// <summary>
        /// Determines the number of days that have passed since last check was made.
        /// This method is invoked if ValidateOnServer can not make a connection to 
        /// the back office server.
        /// </summary>
        /// <param name="updateCookie">Updates the days offline cookie.</param>
        /// <returns>Days passed since last check.</returns>
        public int GetDaysOffline(out bool updateCookie)
        {
            int daysOffline = default;
            DateTime lastCheckedDate = default;
            bool cookieDidntExist = false;
            updateCookie = false;

            DateTime actualDate;
            if (SimulatedDateTime == DateTime.MinValue)
            {
                actualDate = DateTime.Now;
                // Setting the last-checked date to now means a missing or unparseable date cookie
                // gives a zero difference.
                lastCheckedDate = actualDate;
            }
            else
            {
                actualDate = SimulatedDateTime;
                lastCheckedDate = actualDate;
            }

            LogEvent(EventLogEntryType.Information, "GetDaysOffline", "SimulatedDateTime", String.Format("Using time {0}.", actualDate.ToString(Utils.SortableDateTimePattern, System.Globalization.CultureInfo.InvariantCulture)));

            string value = string.Empty;
            // Index 0 holds the accumulated day count written by StoreDaysOffline.
            if (ReadCookie(Res_DaysOfflineKey, Res_DaysOfflineKeyLegacy, 0, out value))
            {
                try
                {
                    // A value that is not an integer is logged and the count stays 0.
                    daysOffline = Convert.ToInt32(value);
                }
                catch (Exception ex)
                {
                    LogEvent(EventLogEntryType.Error, "GetDaysOffline", "SimulatedDateTime", String.Format("Unable to convert cookie to int: '{0}', Exception: '{1}'", value, ex.Message));
                }
            }
            else
            {
                // A missing count cookie later forces updateCookie to true even when no time has
                // passed, so the cookie gets created.
                cookieDidntExist = true;
            }

            string dateValue = string.Empty;
            if (ReadCookie(Res_DaysOfflineKey, Res_DaysOfflineKeyLegacy, 1, out dateValue))
            {
                try
                {
                    // Second layout tried when the date does not match the sortable pattern; if
                    // both fail, the date stays as now.
                    string sortableLoose = "dd/MM/yyyy HH:mm:ss";
                    try
                    {
                        lastCheckedDate = DateTime.ParseExact(dateValue, Utils.SortableDateTimePattern, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        lastCheckedDate = DateTime.ParseExact(dateValue, sortableLoose, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(EventLogEntryType.Error, "GetDaysOffline", "SimulatedDateTime", String.Format("Unable to convert cookie to int: '{0}', Exception: '{1}'", dateValue, ex.Message));
                }
            }

            LogEvent(EventLogEntryType.Information, "GetDaysOffline", "SimulatedDateTime", String.Format("daysOffline:'{0}', date:'{1}'.", daysOffline, lastCheckedDate.ToString(Utils.SortableDateTimePattern, System.Globalization.CultureInfo.InvariantCulture)));


            // A negative difference means the stored date is later than the current one, for
            // example after the clock was moved back.
            TimeSpan diff = actualDate - lastCheckedDate;
            if (diff.Ticks < 0)
            {
                int maxDays;
                if (MaxDaysOffline > MaxDaysOfflineDuringTrial)
                {
                    maxDays = MaxDaysOffline;
                }
                else
                {
                    maxDays = MaxDaysOfflineDuringTrial;
                }
                // The count is pushed one past the larger of the two limits so the caller treats
                // it as exceeded. Example: MaxDaysOffline 7 and trial limit 3 give 8.
                daysOffline = maxDays + 1;
                LogEvent(EventLogEntryType.Information, "GetDaysOffline", "SimulatedDateTime", String.Format("daysOffline cookie not found / reset, diff.Days:'{0}'.", daysOffline));
            }
            else
            {
                // diff.Days counts whole days only: 1 day 23 hours adds 1. Once the caller stores
                // the new timestamp, the leftover hours are not carried over.
                if (cookieDidntExist || diff.Days >= 1)
                {
                    updateCookie = true;
                    daysOffline += diff.Days;
                    LogEvent(EventLogEntryType.Information, "GetDaysOffline", "SimulatedDateTime", String.Format("daysOffline x, diff.Days:'{0}'.", daysOffline));
                }
            }

            return daysOffline;
        }

        /// <summary>
        /// Returns TimeSpan.MaxValue and DateTime.MinValue when no successful server validation has
        /// been recorded; otherwise it measures from that moment using the real clock.
        /// </summary>
        private TimeSpan TimeSinceLastServerValidation(out DateTime dateOfLastCheck)
        {
            if (lastSuccessfulServerSideValidation == DateTime.MinValue)
            {
                dateOfLastCheck = DateTime.MinValue;
                return TimeSpan.MaxValue;
            }
            else
            {
                dateOfLastCheck = lastSuccessfulServerSideValidation;
                return DateTime.Now - lastSuccessfulServerSideValidation;
            }
        }

        /// <summary>
        /// Determines the difference, in time, of last successful check.
        /// </summary>
        /// <returns>Time since last check was made.</returns>
        private TimeSpan TimeSinceLastCheck(out DateTime dateOfLastCheck)
        {
            // Without a simulated time and without a readable cookie, lastCheckedDate stays
            // DateTime.MinValue, so the result spans from year 1 to now. With a simulated time, a
            // missing cookie gives zero.
            DateTime dateNow = DateTime.Now;
            DateTime lastCheckedDate = DateTime.MinValue;
            if (SimulatedDateTime == DateTime.MinValue)
            {
                dateNow = DateTime.Now;
            }
            else
            {
                dateNow = SimulatedDateTime;
                lastCheckedDate = dateNow;
            }

            string dateValue = string.Empty;
            // Reads index 1 of the last-checked cookie, trying the legacy name as well.
            if (ReadCookie(Res_LastCheckedDateKey, Res_LastCheckedDateKeyLegacy, 1, out dateValue))
            {
                try
                {
                    string sortableLoose = "dd/MM/yyyy HH:mm:ss";
                    try
                    {
                        lastCheckedDate = DateTime.ParseExact(dateValue, Utils.SortableDateTimePattern, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        lastCheckedDate = DateTime.ParseExact(dateValue, sortableLoose, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(EventLogEntryType.Error, "GetDaysOfflineEx", "SimulatedDateTime", String.Format("Unable to convert cookie to int: '{0}', Exception: '{1}'", dateValue, ex.Message));
                }
            }

            // The date used for the difference is also passed out to the caller.
            dateOfLastCheck = lastCheckedDate;
            return dateNow - lastCheckedDate;
        }

        /// <summary>
        /// Checks if the max days offline has been exceeded.
        /// </summary>
        /// <param name="returnMsg">Formatted messaged indicating the exceeded days offline period.</param>
        /// <returns>True if max days offline has been exceeded.</returns>
        public bool ExceededOfflineDuration(ref string returnMsg)
        {
            // Uses the plain maxDaysOffline field without the trial override: -1 is never
            // exceeded, 0 is always exceeded, and any other value is compared with the unsaved
            // count from GetDaysOffline.
            if (this.maxDaysOffline == -1)
            {
                return false;
            }
            else if (this.maxDaysOffline != 0)
            {
                if (GetDaysOffline() > this.maxDaysOffline)
                {
                    returnMsg = String.Format(Resources.Res_ExceededMaxDaysOffline, productName);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Starts from maxDaysOffline and switches to the trial limit only when the engine version
        /// is 6 or higher, the key is a trial key, and the trial limit is not -1. A non-empty
        /// computer key is checked instead of the activation key.
        /// </summary>
        private int GetMaxDaysOfflineForKey(string activationKey, string computerKey)
        {
            int daysOffline = maxDaysOffline;

            if (IsEngineVersion6OrHigher(Version))
            {
                bool trialLicense = false;
                if (!String.IsNullOrEmpty(computerKey))
                {
                    trialLicense = IsLicenseKeyATrialLicense(computerKey);
                }
                else
                {
                    //This only checks the primary activation key
                    trialLicense = IsLicenseKeyATrialLicense(activationKey);
                }
                if (trialLicense)
                {
                    if (MaxDaysOfflineDuringTrial != -1)
                    {
                        daysOffline = MaxDaysOfflineDuringTrial;
                    }
                }
            }

            return daysOffline;
        }

        /// <summary>
        /// Same decision as ExceededOfflineDuration, but with the per-key limit from
        /// GetMaxDaysOfflineForKey: -1 never exceeds, 0 always exceeds, and a positive limit is
        /// compared with the current day count.
        /// </summary>
        public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
        {
            int daysOffline = GetMaxDaysOfflineForKey(activationKey, computerKey);

            if (daysOffline == -1)
            {
                return false;
            }
            else if (daysOffline != 0)
            {
                if (GetDaysOffline() > daysOffline)
                {
                    returnMsg = String.Format(Resources.Res_ExceededMaxDaysOffline, productName);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        #endregion Get/Set maximim days allowed offline

        #endregion Methods
    }
    #endregion class QlmLicense
}
