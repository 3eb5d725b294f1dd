/*
 * Fetches email-domain lists and order counts from a license server, and works out how many days
 * the machine has been offline. Each server call uses REST when IsRestApiUrl accepts the URL and
 * the generated SOAP client otherwise. A WebException replaces the raw response with the logger's
 * text. The order counts then run the response through ParseResults and return its ResultCode. The
 * offline logic compares LastOnlineValidationDate with two cookie slots, read by ReadCookie under
 * a new name with "Mocha" as the fallback: index 0 holds the stored day count and index 1 a
 * last-online date.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using QlmLicenseLib.QlmWebService;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        #region ENTITLEMENTS

        /// <summary>
        /// Returns a list of generic email domains.
        /// </summary>
        /// <param name="webServiceUrl">URL the service is posted at.</param>
        public StringCollection GetGenericEmailProviders(string webServiceUrl)
        {
            string response = string.Empty;
            StringCollection emailProviders = new ();

            try
            {
                string[] providers = null;

                // The transport is chosen per call from the URL. The REST helper fills providers
                // through its ref argument, while the SOAP path copies them out of the response
                // object.
                if (IsRestApiUrl(webServiceUrl))
                {
                    response = GetGenericEmailProvidersRest(GetRestApiUrl(webServiceUrl), ref providers);
                }
                else
                {
                    QlmService ws = CreateQlmWebService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    GetGenericEmailProvidersRequest request = new (QlmWebServiceUtils.soapExtension, providers);
                    // .Result blocks the calling thread until the async SOAP call completes, so
                    // the method stays synchronous.
                    GetGenericEmailProvidersResponse gepResponse = ws.GetGenericEmailProvidersAsync(request).Result;
                    response = gepResponse.result;
                    providers = gepResponse.genericEmailProviders;
                }

                // If the server sent no array, providers stays null and an empty collection is
                // returned rather than null.
                if (providers != null)
                {
                    emailProviders.AddRange(providers);
                }
            }
            catch (WebException webEx)
            {
                // AddRange has not run when this catch is reached, so the caller gets an empty
                // collection and the error is only logged.
                response = qLogger.HandleWebException(this, MethodInfo.GetCurrentMethod(), webEx, webServiceUrl);
            }

            return emailProviders;
        }

        /// <summary>
        /// Returns a list of banned email domains.
        /// </summary>
        /// <param name="webServiceUrl">URL the service is posted at.</param>
        public StringCollection GetBannedEmailProviders(string webServiceUrl)
        {
            string response = string.Empty;
            StringCollection emailProviders = new ();

            try
            {
                string[] providers = null;

                // Same flow as GetGenericEmailProviders, but for the banned-domain list.
                if (IsRestApiUrl(webServiceUrl))
                {
                    response = GetBannedEmailProvidersRest(GetRestApiUrl(webServiceUrl), ref providers);
                }
                else
                {
                    QlmService ws = CreateQlmWebService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    GetBannedEmailProvidersRequest request = new (QlmWebServiceUtils.soapExtension, providers);
                    GetBannedEmailProvidersResponse gepResponse = ws.GetBannedEmailProvidersAsync(request).Result;
                    response = gepResponse.result;
                    providers = gepResponse.bannedEmailProviders;
                }

                // A null array from either transport yields an empty collection.
                if (providers != null)
                {
                    emailProviders.AddRange(providers);
                }
            }
            catch (WebException webEx)
            {
                // On a WebException the returned collection is empty.
                response = qLogger.HandleWebException(this, MethodInfo.GetCurrentMethod(), webEx, webServiceUrl);
            }

            return emailProviders;
        }

        #endregion ENTITLEMENTS


        #region ORDER

        /// <summary>
        /// Gets the count for non installed Order records from the activation server.
        /// </summary>
        /// <param name="webServiceUrl">URL the service is posted at.</param>
        /// <param name="filter">Order filter to use as part of query.</param>
        public int GetNonInstalledOrdersCountEx(string webServiceUrl, string filter)
        {
            string response = string.Empty;
            // -1 is returned when the response cannot be parsed and neither transport set a count.
            int nonInstalledOrdersCount = -1;

            try
            {
                // These two run before any request; an exception other than WebException from them
                // is not caught here and reaches the caller.
                PrepareWebServiceCall();
                ValidateAuthenticationUrl(webServiceUrl);

                // The filter is encrypted with the web service password and encoding before either
                // transport sends it, so the server receives only the encrypted text.
                string filterEncrypted = wsUtils.EncryptTextForWebService(filter, wsUtils.WebServicePassword, encryptionEncoding);

                if (IsRestApiUrl(webServiceUrl))
                {
                    // The REST helper may write the count through its ref argument; a successful
                    // parse below overwrites it.
                    response = GetNonInstalledOrdersCountExRest(GetRestApiUrl(webServiceUrl), filterEncrypted, ref nonInstalledOrdersCount);
                }
                else
                {
                    QlmService ws = CreateQlmWebService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    response = ws.GetNonInstalledOrdersCountExAsync(QlmWebServiceUtils.soapExtension, filterEncrypted).Result.response;
                }
            }
            catch (WebException webEx)
            {
                response = qLogger.HandleWebException(this, MethodInfo.GetCurrentMethod(), webEx, webServiceUrl);
            }

            // The count travels as the ResultCode of the parsed response. The logger's string from
            // the catch block is parsed too, and it only changes the count if ParseResults accepts
            // it.
            ILicenseInfo info = QlmLicenseInfo.CreateLicenseInfo();
            string errorMessage = string.Empty;
            if (ParseResults(response, ref info, ref errorMessage))
            {
                nonInstalledOrdersCount = info.ResultCode;
            }

            return nonInstalledOrdersCount;
        }

        /// <summary>
        /// Gets the count for non installed Order records from the activation server.
        /// </summary>
        /// <param name="webServiceUrl">URL the service is posted at.</param>
        /// <param name="licenseModel">Valid <see cref="ELicenseModel"/> value.</param>
        /// <param name="minDate">The minimum order date to include in results; non-specific if null.</param>
        /// <param name="maxDate">The maximum order date to include in results; non-specific if null.</param>
        public int GetNonInstalledOrdersCount(string webServiceUrl, ELicenseModel licenseModel, DateTime minDate, DateTime maxDate)
        {
            string response = string.Empty;
            // Unlike the filtered variant, this one falls back to 0 rather than -1 when parsing
            // fails.
            int nonInstalledOrdersCount = 0;

            try
            {
                PrepareWebServiceCall();
                ValidateAuthenticationUrl(webServiceUrl);

                if (IsRestApiUrl(webServiceUrl))
                {
                    // REST receives the license model as its integer value; the SOAP call casts it
                    // to the service's enum, which depends on both enums sharing numeric values.
                    response = GetNonInstalledOrdersCountRest(GetRestApiUrl(webServiceUrl), (int)licenseModel, minDate, maxDate, ref nonInstalledOrdersCount);
                }
                else
                {
                    QlmService ws = CreateQlmWebService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);

                    response = ws.GetNonInstalledOrdersCountAsync(QlmWebServiceUtils.soapExtension, (QlmAspService.ELicenseModel)licenseModel, minDate, maxDate).Result.response;
                }
            }
            catch (WebException webEx)
            {
                response = qLogger.HandleWebException(this, MethodInfo.GetCurrentMethod(), webEx, webServiceUrl);
            }

            ILicenseInfo info = QlmLicenseInfo.CreateLicenseInfo();
            string errorMessage = string.Empty;
            if (ParseResults(response, ref info, ref errorMessage))
            {
                // When ParseResults succeeds, its ResultCode replaces any value set by the REST
                // helper.
                nonInstalledOrdersCount = info.ResultCode;
            }

            return nonInstalledOrdersCount;
        }

        #endregion ORDER

        #region DAYS

        /// <summary>
        /// Gets the number of days elapsed since the computer was last online.
        /// </summary>
        public int GetDaysOffline()
        {
            // Same calculation; whether the cookie needs rewriting is discarded.
            return GetDaysOffline(out _);
        }

        /// <summary>
        ///  Reads the specified cookie file for the application and returns the decrypted contents.
        /// </summary>
        /// <param name="newName">The new name to search for first.</param>
        /// <param name="legacyName">The legacy name to search for: for backwards compatibility.</param>
        /// <param name="index">The cookie index; use 0.</param>
        /// <param name="data">The data read from the cookie decrypted.</param>
        /// <returns><c>true</c> if either cookie is found otherwise, <c>false</c> </returns>
        public bool ReadCookie(string newName, string legacyName, int index, out string data)
        {
            // The new name is tried first. The legacy name is read only when that fails, and its
            // output replaces data.
            bool is1 = wsUtils.ReadCookie(newName, index, out data);

            if (!is1)
            {
                is1 = wsUtils.ReadCookie(legacyName, index, out data);
            }

            return is1;
        }

        /// <summary>
        /// Gets the number of days elapsed since the computer was last online.
        /// </summary>
        /// <param name="updateCookie"><c>true</c>: indicates whether the offline cookie needs to be updated.</param>
        public int GetDaysOffline(out bool updateCookie)
        {
            updateCookie = false;
            int daysOffline = 0;
            DateTime lastKnownOnlineDate = DateTime.Now;
            bool needsUpdate = false;

            DateTime lastNotifyAttempt;
            // With a recorded validation date, both dates start from it. Otherwise both start at
            // now, so without a readable date cookie the span below is zero.
            if (LastOnlineValidationDate != DateTime.MinValue)
            {
                lastNotifyAttempt = LastOnlineValidationDate;
                lastKnownOnlineDate = lastNotifyAttempt;
            }
            else
            {
                lastNotifyAttempt = lastKnownOnlineDate;
            }

            ComUtils.GetLogger().Logger.LogVerbose(540, "GetDaysOffline", $"Calculated local last notify attempt as {lastNotifyAttempt.ToString("d", System.Globalization.CultureInfo.CurrentUICulture)}", "");

            string daysOfflineStr = string.Empty;

            // Index 0 holds the accumulated day count. If it is missing, needsUpdate forces a
            // rewrite. If it exists but does not parse, the error is logged, daysOffline stays 0
            // and no rewrite is forced.
            if (ReadCookie(CookieString.QlmCookieStr, "Mocha", 0, out daysOfflineStr))
            {
                try
                {
                    daysOffline = Convert.ToInt32(daysOfflineStr);
                }
                catch (Exception exception)
                {
                    ComUtils.GetLogger().Logger.LogError(541, "GetDaysOffline", "Converting daysOffline '" + daysOfflineStr + "' from cookie on hard disk: " + QlmUtils.ErrorMessageStr(exception), "");
                }
            }
            else
            {
                needsUpdate = true;
            }

            string lastNotifyAttemptStr = string.Empty;
            // Index 1 holds the last known online date, parsed in the current culture first and
            // then the invariant culture. If both fail, lastKnownOnlineDate keeps its earlier
            // value.
            if (ReadCookie(CookieString.QlmCookieStr, "Mocha", 1, out lastNotifyAttemptStr))
            {
                try
                {
                    try
                    {
                        lastKnownOnlineDate = Convert.ToDateTime(lastNotifyAttemptStr);
                    }
                    catch
                    {
                        lastKnownOnlineDate = Convert.ToDateTime(lastNotifyAttemptStr, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception exception2)
                {
                    ComUtils.GetLogger().Logger.LogError(542, "GetDaysOffline", "Converting lastNotifyAttempt '" + lastNotifyAttemptStr + "' from cookie on hard disk: " + QlmUtils.ErrorMessageStr(exception2), "");
                }
            }

            ComUtils.GetLogger().Logger.LogVerbose(545, "GetDaysOffline", $"Returning daysOffline as Max( {daysOffline}, LastKnownTime {lastKnownOnlineDate.ToString("d", System.Globalization.CultureInfo.CurrentUICulture)} )", "");

            // The span is negative when the cookie date is later than the validation date, or
            // later than now if there is none. This is treated as the clock being set back.
            TimeSpan span = lastNotifyAttempt - lastKnownOnlineDate;
            bool clockMovedBack = span.TotalDays < 0.0;
            if (clockMovedBack)
            {
                // Returns one more than the larger limit, so it exceeds both. For example, a grace
                // period of 7 and a maximum of 30 gives 31. updateCookie stays false on this path.
                daysOffline = Math.Max(OfflineGracePeriod, MaxDaysOffline) + 1;
                ComUtils.GetLogger().Logger.LogInformation(550, "GetDaysOffline", $"DoS> {daysOffline}");
                return daysOffline;
            }

            // span.Days counts whole days only. With a stored count of 2 and a span of 3 days 5
            // hours, the result is 5 and updateCookie is true. A span under one day adds nothing,
            // and it forces a rewrite only when the count cookie was missing.
            if (needsUpdate || span.Days >= 1)
            {
                updateCookie = true;
                daysOffline += span.Days;
                ComUtils.GetLogger().Logger.LogVerbose(555, "GetDaysOffline", $"DoS> {daysOffline}", "");
            }

            return daysOffline;
        }



        #endregion DAYS

        #region Private Methods

        /// <summary>
        /// TimeSpan.MaxValue marks "never validated", with attemptTime set to DateTime.MinValue.
        /// Otherwise the span runs from the last successful server-side validation to now.
        /// </summary>
        private TimeSpan GetTimeSinceLastValidation(out DateTime attemptTime)
        {
            if (lastSuccessfulServerSideValidation == DateTime.MinValue)
            {
                attemptTime = DateTime.MinValue;
                return TimeSpan.MaxValue;
            }

            attemptTime = lastSuccessfulServerSideValidation;
            return DateTime.Now.Subtract(lastSuccessfulServerSideValidation);
        }

        /// <summary>
        /// The reference time is LastOnlineValidationDate when set, else now. attemptTime is that
        /// same date, replaced by the index 1 cookie date when it parses.
        /// </summary>
        private TimeSpan GetTimeSinceLastServerCheck(out DateTime attemptTime)
        {
            DateTime referenceTime = DateTime.Now;
            attemptTime = DateTime.MinValue;

            if (LastOnlineValidationDate != DateTime.MinValue)
            {
                referenceTime = LastOnlineValidationDate;
                attemptTime = referenceTime;
            }

            string value = string.Empty;
            // The cookie date is parsed in the current culture, then the invariant culture. If
            // both fail, attemptTime keeps its previous value.
            if (ReadCookie(CookieString.QlmCookieStr, "Mocha", 1, out value))
            {
                try
                {
                    try
                    {
                        attemptTime = Convert.ToDateTime(value);
                    }
                    catch
                    {
                        attemptTime = Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception exception)
                {
                    ComUtils.GetLogger().Logger.LogError(544, "CalculateDaysOfflineLegacy", "Converting lastNotifyAttempt '" + value + "' from cookie on hard disk: " + QlmUtils.ErrorMessageStr(exception), "");
                }
            }

            // With a validation date and no cookie, the result is zero. With neither, it is the
            // span from DateTime.MinValue to now. A cookie date later than the reference gives a
            // negative span.
            return referenceTime.Subtract(attemptTime);
        }

        #endregion Private Methods
    }
}
