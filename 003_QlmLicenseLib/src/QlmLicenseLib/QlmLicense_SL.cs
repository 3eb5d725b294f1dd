/*
 * Fetches lists and counts from a licensing web service and works out how many days a license has
 * spent offline from stored cookies. Each service call chooses one of two routes: a cut-off server
 * reached through wsCutOff, or a SOAP client from _GetService. Only System.Net.WebException is
 * caught on those calls, and it becomes an error message. The two order-count methods pass the
 * service's response string, or that error text, to DecryptResponse and read the count from the
 * parsed license info. The offline-day methods compare the date from GetCookieDateValue with a
 * date kept at index 1 of the offline-days cookie, while index 0 of that cookie holds the stored
 * day count.
 */
using System.Collections.Specialized;
using System.Globalization;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Net;
using Microsoft.Win32;
using System.Data.SqlClient;
using System.Diagnostics;
using QlmLicenseLib.QlmWebService;
using QlmAspService;
using System.Data.Common;
using System.Management;
using System;
using System.Web;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using System.Data.OleDb;
using System.Data.Odbc;
using System.ComponentModel.Design;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns an empty collection when the service sends no array or a WebException is thrown,
        /// because AddRange only runs after a successful call; errorMessage is filled but not
        /// returned.
        /// </summary>
        public StringCollection GetGenericEmailProviders(string webServiceUrl)
        {
            StringCollection genericEmailProviders = new StringCollection();

            QlmService ws;
            GetGenericEmailProvidersRequest wsReq;
            GetGenericEmailProvidersResponse wsResp;
            string errorMessage = string.Empty;
            string[] result;

            try
            {
                result = null;

                // Cut-off servers take the address from _GetCutOffServerUrl and hand the array
                // back through the out parameter; other URLs go through the SOAP client.
                if (_IsCutOffServer(webServiceUrl))
                {
                    errorMessage = QlmAspService.wsCutOff.GetGenericEmailProviders(this, _GetCutOffServerUrl(webServiceUrl), out result);
                }
                else
                {
                    ws = _GetService(webServiceUrl, GetSoapExtension(), enableSoapExtension);
                    // result is still null here, so the request carries no provider list.
                    wsReq = new GetGenericEmailProvidersRequest(QlmWebServiceUtils.soapExtension, result);
                    wsResp = ws.GetGenericEmailProviders(wsReq);

                    errorMessage = wsResp.result;
                    result = wsResp.genericEmailProviders;
                }

                if (result != null)
                    genericEmailProviders.AddRange(result);
            }
            catch (System.Net.WebException ex)
            {
                errorMessage = _CreateWebErrorMessage(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            return genericEmailProviders;
        }

        /// <summary>
        /// Uses the same two routes and empty-on-failure rule as GetGenericEmailProviders, but
        /// reads the bannedEmailProviders field of the response.
        /// </summary>
        public StringCollection GetBannedEmailProviders(string webServiceUrl)
        {
            StringCollection bannedEmailProviders = new StringCollection();

            QlmService ws;
            GetBannedEmailProvidersRequest wsReq;
            GetBannedEmailProvidersResponse wsResp;
            string errorMessage = string.Empty;
            string[] result;

            try
            {
                result = null;

                if (_IsCutOffServer(webServiceUrl))
                {
                    errorMessage = QlmAspService.wsCutOff.GetBannedEmailProviders(this, _GetCutOffServerUrl(webServiceUrl), out result);
                }
                else
                {
                    ws = _GetService(webServiceUrl, GetSoapExtension(), enableSoapExtension);
                    wsReq = new GetBannedEmailProvidersRequest(QlmWebServiceUtils.soapExtension, result);
                    wsResp = ws.GetBannedEmailProviders(wsReq);

                    errorMessage = wsResp.result;
                    result = wsResp.bannedEmailProviders;
                }

                if (result != null)
                    bannedEmailProviders.AddRange(result);
            }
            catch (System.Net.WebException ex)
            {
                errorMessage = _CreateWebErrorMessage(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            return bannedEmailProviders;
        }

        /// <summary>
        /// Returns -1 unless a value is set. The cut-off route can set one through its out
        /// argument. DecryptResponse can then replace it with the parsed count, whether or not the
        /// call succeeded.
        /// </summary>
        public int GetNonInstalledOrdersCountEx(string webServiceUrl, string filter)
        {
            string xmlResponse;
            string encryptedFilter;
            QlmService ws;

            string errorMessage = string.Empty;
            int result = -1;

            try
            {
                ResetOrganizationInfo();

                _PrepareWebServiceCall(webServiceUrl);

                // The filter is encrypted with wsUtils.SecurityKey before either route sends it;
                // an exception here that is not a WebException leaves the method uncaught.
                encryptedFilter = wsUtils.Encrypt(filter, wsUtils.SecurityKey, encryptionEncoding);

                bool isCutOffServer = _IsCutOffServer(webServiceUrl);
                if (isCutOffServer)
                {
                    errorMessage = QlmAspService.wsCutOff.GetNonInstalledOrdersCountEx(this, _GetCutOffServerUrl(webServiceUrl), encryptedFilter, out result);
                }
                else
                {
                    ws = _GetService(webServiceUrl, GetSoapExtension(), enableSoapExtension);
                    errorMessage = ws.GetNonInstalledOrdersCount(QlmWebServiceUtils.soapExtension, encryptedFilter).response;
                }
            }
            catch (System.Net.WebException ex)
            {
                errorMessage = _CreateWebErrorMessage(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }


            ILicenseInfo license = new LicenseInfo();
            xmlResponse = string.Empty;
            // errorMessage holds either the service reply or the text from _CreateWebErrorMessage;
            // the count is read only when DecryptResponse reports XML license data.
            bool isXMLResponse = DecryptResponse(errorMessage, out license, out xmlResponse);
            if (isXMLResponse)
                result = license.NonInstalledOrdersCount;

            return result;
        }

        /// <summary>
        /// Works like GetNonInstalledOrdersCountEx but filters by license model and date range, and
        /// its default result is 0 instead of -1.
        /// </summary>
        public int GetNonInstalledOrdersCount(string webServiceUrl, ELicenseModel licenseModel, DateTime minDate, DateTime maxDate)
        {
            string xmlResponse;
            QlmService ws;

            string errorMessage = string.Empty;
            int result = 0;

            try
            {
                ResetOrganizationInfo();

                _PrepareWebServiceCall(webServiceUrl);

                bool isCutOffServer = _IsCutOffServer(webServiceUrl);
                if (isCutOffServer)
                {
                    // The license model is sent as its integer value on this route and cast to
                    // QlmAspService.ELicenseModel on the SOAP route; both casts keep the numeric
                    // value, so the two enums must number their members alike.
                    errorMessage = QlmAspService.wsCutOff.GetNonInstalledOrdersCount(this, _GetCutOffServerUrl(webServiceUrl), (int)licenseModel, minDate, maxDate, out result);
                }
                else
                {
                    ws = _GetService(webServiceUrl, GetSoapExtension(), enableSoapExtension);
                    errorMessage = ws.GetNonInstalledOrdersCountEx(QlmWebServiceUtils.soapExtension, (QlmAspService.ELicenseModel)licenseModel, minDate, maxDate).response;
                }
            }
            catch (System.Net.WebException ex)
            {
                errorMessage = _CreateWebErrorMessage(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }


            ILicenseInfo license = new LicenseInfo();
            xmlResponse = string.Empty;
            bool isXMLResponse = DecryptResponse(errorMessage, out license, out xmlResponse);
            if (isXMLResponse)
                result = license.NonInstalledOrdersCount;

            return result;
        }

        /// <summary>
        /// The cookieIsNew flag from _DaysAvailableOffline is discarded; only the day count is
        /// returned.
        /// </summary>
        public int GetDaysOffline()
        {
            bool cookieIsNew;
            int daysOffline;

            daysOffline = _DaysAvailableOffline(out cookieIsNew);

            return daysOffline;
        }


        //Maintained for compatibility purposes
        public bool ReadCookie(string newName, string legacyName, int index, out string data)
        {
            bool success;
            bool newCookieFailed;

            // newCookieFailed is set to the inverse of the first read, so the legacy name is tried
            // only when reading newName fails. For example, a missing new cookie with a readable
            // legacy cookie returns true with the legacy data.
            if (!(newCookieFailed = !QlmUtilities.ReadCookie(this, newName, index, out data)))
                success = true;
            else
                success = QlmUtilities.ReadCookie(this, legacyName, index, out data);

            return success;
        }

        public int GetDaysOffline(out bool updateCookie)
        {
            // The day count comes from cookie index 0. Whole elapsed days are added to it, and
            // updateCookie tells the caller that the stored values should be written back.
            DateTime fileDate;
            DateTime cookieDate;
            int daysOffline;
            bool cookieNotFound;
            bool cookieDateFound;
            bool haveCookie;
            string buffer;

            updateCookie = false;
            daysOffline = 0;
            // When no stored date exists, fileDate and cookieDate both start at the current UTC
            // time, so they differ only if the cookie supplies a date.
            cookieDate = XUtils.ActualUTCTime;
            cookieNotFound = false;

            // GetCookieDateValue returns DateTime.MinValue when no date is stored, and the method
            // is called a second time to read the value.
            cookieDateFound = QlmLicense.GetCookieDateValue(this) != DateTime.MinValue;
            if (cookieDateFound)
            {
                fileDate = QlmLicense.GetCookieDateValue(this);
                cookieDate = fileDate;
            }
            else
                fileDate = cookieDate;
            LogQlmThread(LogLevel.Debug, 540, _GetName(), string.Format("Local Cookie Date: {0}", fileDate.ToString(kQlmFileDateFormat, CultureInfo.InvariantCulture)));

            buffer = string.Empty;
            haveCookie = ReadCookie(kOfflineDaysCookieName, kOfflineDaysLegacyCookieName, 0, out buffer);
            if (haveCookie)
            {
                try
                {
                    // A value that does not parse is logged and leaves daysOffline at 0.
                    // cookieNotFound stays false in that case, so days are added only when at
                    // least one whole day has elapsed.
                    daysOffline = int.Parse(buffer);
                }
                catch (Exception ex) //compatibility for dos wide registry file,called in several places to protect against errors
                {
                    LogQlmThread(LogLevel.Error, 541, _GetName(), string.Format("OfflineDaysCookie: {0}, CRASH at: {1}", buffer, _CrashInfo(ex)));
                }
            }
            else
                cookieNotFound = true;

            buffer = string.Empty;
            haveCookie = ReadCookie(kOfflineDaysCookieName, kOfflineDaysLegacyCookieName, 1, out buffer);
            if (haveCookie)
            {
                try
                {
                    try
                    {
                        // The current date format is tried first, then the legacy format. If both
                        // fail, the error is logged and cookieDate keeps its earlier value.
                        cookieDate = QlmUtilities.GetUTCDateFromString(buffer, kQlmFileDateFormat, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        cookieDate = QlmUtilities.GetUTCDateFromString(buffer, kQlmLegacyFileDateFormat, CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex) //compatibility for dos wide registry file
                {
                    LogQlmThread(LogLevel.Error, 542, _GetName(), string.Format("DateGetUTC: {0}, CRASH at: {1}", buffer, _CrashInfo(ex)));
                }
            }

            LogQlmThread(LogLevel.Debug, 545, _GetName(), string.Format("Offline Days Stored In Cookie: {0}, Date: {1}", daysOffline, cookieDate.ToString(kQlmFileDateFormat, CultureInfo.InvariantCulture)));

            TimeSpan timeElapsedInMinutes = QlmLicense.GetElapsedTime(fileDate, cookieDate);

            if (timeElapsedInMinutes.Ticks < 0)
            {
                //Days offline can not go less when file date does the same. This prevents manual modification of the timestamp.
                int secureTimeDaysOffline = GetMinutesOffline() > GetMinutesWarning() ? GetMinutesOffline() : GetMinutesWarning();

                daysOffline = secureTimeDaysOffline + 1;
                LogQlmThread(LogLevel.Warning, 550, _GetName(), string.Format("Offline Days Stored (Cookie, File Date): {0}", daysOffline));

                return daysOffline;
            }

            // TotalDays is truncated toward zero. With 3 stored days, 2.7 elapsed days gives 5 and
            // sets updateCookie, while 0.9 elapsed days leaves 3 and no update unless the cookie
            // was missing.
            if (cookieNotFound || (int)timeElapsedInMinutes.TotalDays >= 1)
            {
                updateCookie = true;

                daysOffline += (int)timeElapsedInMinutes.TotalDays;

                LogQlmThread(LogLevel.Debug, 555, _GetName(), string.Format("Offline days adjustment(auto): {0}", daysOffline));
            }

            return daysOffline;
        }


        /// <summary>
        /// A lastSuccessfulServerSideValidation of DateTime.MinValue means no validation is
        /// recorded. In that case the out date is MinValue and the span is TimeSpan.MaxValue, which
        /// is greater than any real elapsed time.
        /// </summary>
        private TimeSpan GetElapsedSinceLastValidation(out DateTime lastValidationDateUTC)
        {
            TimeSpan timeServerSideElapsedInMinutes;

            bool timeResetRequested = lastSuccessfulServerSideValidation == DateTime.MinValue;
            if (timeResetRequested)
            {
                lastValidationDateUTC = DateTime.MinValue;
                timeServerSideElapsedInMinutes = TimeSpan.MaxValue;
            }
            else
            {
                lastValidationDateUTC = lastSuccessfulServerSideValidation;
                // Otherwise the span is measured between the current UTC time and the last
                // successful validation.
                timeServerSideElapsedInMinutes = QlmLicense.GetElapsedTime(XUtils.ActualUTCTime, lastSuccessfulServerSideValidation);
            }

            return timeServerSideElapsedInMinutes;
        }

        /// <summary>
        /// The reference date is the stored date, or the current UTC time when none is stored. The
        /// compared date comes from cookie index 1, then the stored date, then MinValue when
        /// neither exists. With no stored date and no cookie, the result spans from MinValue to
        /// now.
        /// </summary>
        private TimeSpan GetCookieDateDifference(out DateTime dateUTC)
        {
            DateTime referenceDateUTC;
            bool cookieDateFound;
            bool haveCookie;
            string buffer;

            referenceDateUTC = XUtils.ActualUTCTime;
            dateUTC = DateTime.MinValue;

            cookieDateFound = QlmLicense.GetCookieDateValue(this) != DateTime.MinValue;
            if (cookieDateFound)
            {
                referenceDateUTC = QlmLicense.GetCookieDateValue(this);
                dateUTC = referenceDateUTC;
            }

            buffer = string.Empty;
            haveCookie = ReadCookie(kOfflineDaysCookieName, kOfflineDaysLegacyCookieName, 1, out buffer);
            if (haveCookie)
            {
                try
                {
                    try
                    {
                        dateUTC = QlmUtilities.GetUTCDateFromString(buffer, kQlmFileDateFormat, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        // If both formats fail, the error is logged and dateUTC keeps the stored
                        // date, or MinValue.
                        dateUTC = QlmUtilities.GetUTCDateFromString(buffer, kQlmLegacyFileDateFormat, CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex) //compatibility for dos wide registry file
                {
                    LogQlmThread(LogLevel.Error, 544, GetTypeName(), string.Format("DateGetUTC: {0}, CRASH at: {1}", buffer, _CrashInfo(ex)));
                }
            }

            return QlmLicense.GetElapsedTime(referenceDateUTC, dateUTC);
        }
    }
}
