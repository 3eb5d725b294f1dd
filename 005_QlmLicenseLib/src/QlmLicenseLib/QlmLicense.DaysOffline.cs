/*
 * Fetches email provider lists and counts of non-installed orders from the license web service,
 * and measures how long the program has gone without validation from values kept in two slots of a
 * stored cookie. Each web call goes one of two ways: through an encrypted-response helper when
 * IsEncryptionEnabled holds for the URL, or through a SOAP client made by CreateWebService. The
 * order-count methods then pass the reply through DecryptString to read the count. The
 * offline-time methods share ReadCookie, where slot 0 holds a day count and slot 1 holds the date
 * of the last recorded run, both compared against LastValidationDate when it is set.
 */
using System;
using System.Collections.Specialized;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public StringCollection GetGenericEmailProviders(string webServiceUrl)
        {
            // The response string is only assigned, never read; the method's result is the
            // collection alone.
            string response = string.Empty;
            StringCollection genericEmailProviders = new StringCollection();
            // Holds the provider names from either path; it stays null when nothing comes back, so
            // the collection is returned empty.
            string[]? encryptedResponse;

            try
            {
                encryptedResponse = null;

                // With encryption on, the helper fills the array through the ref parameter;
                // otherwise the SOAP request goes out with a null array, and the reply's array is
                // taken.
                if (IsEncryptionEnabled(webServiceUrl))
                {
                    response = GetGenericEmailProvidersWithEncryptedResponse(GetWebServiceUrl(webServiceUrl), ref encryptedResponse);
                }
                else
                {
                    QlmWebService.QlmService service = CreateWebService(webServiceUrl, GetBrowserAppId(), enableSoapExtension);
                    QlmAspService.GetGenericEmailProvidersRequest soapRequest = new(QlmWebServiceUtils.soapExtension, encryptedResponse);
                    // Blocks on the async call with .Result, so this method stays synchronous for
                    // callers.
                    QlmAspService.GetGenericEmailProvidersResponse soapResponse = service.GetGenericEmailProvidersAsync(soapRequest).Result;
                    response = soapResponse.result;
                    encryptedResponse = soapResponse.genericEmailProviders;
                }

                if (encryptedResponse is not null)
                {
                    genericEmailProviders.AddRange(encryptedResponse);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WriteEventLogWebServiceExceptionMessage(new TryCatchCallStackDebug(), ex, webServiceUrl);
            }

            return genericEmailProviders;
        }

        public StringCollection GetBannedEmailProviders(string webServiceUrl)
        {
            string response = string.Empty;
            StringCollection bannedEmailProviders = new StringCollection();
            string[]? encryptedResponse;

            try
            {
                encryptedResponse = null;

                // Same two-way call as GetGenericEmailProviders, reading bannedEmailProviders from
                // the SOAP reply instead.
                if (IsEncryptionEnabled(webServiceUrl))
                {
                    response = GetBannedEmailProvidersWithEncryptedResponse(GetWebServiceUrl(webServiceUrl), ref encryptedResponse);
                }
                else
                {
                    QlmWebService.QlmService service = CreateWebService(webServiceUrl, GetBrowserAppId(), enableSoapExtension);
                    QlmAspService.GetBannedEmailProvidersRequest soapRequest = new(QlmWebServiceUtils.soapExtension, encryptedResponse);
                    QlmAspService.GetBannedEmailProvidersResponse soapResponse = service.GetBannedEmailProvidersAsync(soapRequest).Result;
                    response = soapResponse.result;
                    encryptedResponse = soapResponse.bannedEmailProviders;
                }

                if (encryptedResponse is not null)
                {
                    bannedEmailProviders.AddRange(encryptedResponse);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WriteEventLogWebServiceExceptionMessage(new TryCatchCallStackDebug(), ex, webServiceUrl);
            }

            return bannedEmailProviders;
        }

        public int GetNonInstalledOrdersCountEx(string webServiceUrl, string filter)
        {
            string response = string.Empty;
            // -1 is returned when the reply can't be decrypted and the encrypted path has not set
            // the count by reference.
            int count = -1;

            string encryptedFilter;
            try
            {
                // Session and web service configuration come first, because the filter is
                // encrypted with wsUtils.EncryptionKey before being sent.
                EnsureSessionStarted();
                ConfigureWebService(webServiceUrl);

                encryptedFilter = wsUtils.Encrypt(filter, wsUtils.EncryptionKey, encryptionEncoding);

                if (IsEncryptionEnabled(webServiceUrl))
                {
                    response = WebServiceCallWithEncryptedResponseEx(GetWebServiceUrl(webServiceUrl), encryptedFilter, ref count);
                }
                else
                {
                    QlmWebService.QlmService service = CreateWebService(webServiceUrl, GetBrowserAppId(), enableSoapExtension);
                    response = service.GetNonInstalledOrdersCountExAsync(QlmWebServiceUtils.soapExtension, encryptedFilter).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WriteEventLogWebServiceExceptionMessage(new TryCatchCallStackDebug(), ex, webServiceUrl);
            }

            // The count is carried in the LicensedQuantity field of the decrypted reply. On
            // success it overwrites any value the encrypted path wrote through ref count.
            ILicenseInfo initialResult = new LicenseInfo();
            string message = string.Empty;

            bool decryptResult = DecryptString(response, ref initialResult, ref message);
            if (decryptResult)
            {
                count = initialResult.LicensedQuantity;
            }

            return count;
        }

        public int GetNonInstalledOrdersCount(string webServiceUrl, ELicenseModel licenseModel, DateTime minDate, DateTime maxDate)
        {
            string response = string.Empty;
            // Unlike GetNonInstalledOrdersCountEx, this starts at 0, so a failed decrypt yields 0
            // rather than -1.
            int count = 0;

            try
            {
                EnsureSessionStarted();
                ConfigureWebService(webServiceUrl);

                if (IsEncryptionEnabled(webServiceUrl))
                {
                    response = WebServiceCallWithEncryptedResponseEx(GetWebServiceUrl(webServiceUrl), (int)licenseModel, minDate, maxDate, ref count);
                }
                else
                {
                    QlmWebService.QlmService service = CreateWebService(webServiceUrl, GetBrowserAppId(), enableSoapExtension);
                    // The library's ELicenseModel is cast to the service's enum by numeric value,
                    // so both enums must keep matching values.
                    response = service.GetNonInstalledOrdersCountAsync(QlmWebServiceUtils.soapExtension, (QlmAspService.ELicenseModel)licenseModel, minDate, maxDate).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WriteEventLogWebServiceExceptionMessage(new TryCatchCallStackDebug(), ex, webServiceUrl);
            }

            ILicenseInfo initialResult = new LicenseInfo();
            string message = string.Empty;

            bool decryptResult = DecryptString(response, ref initialResult, ref message);
            if (decryptResult)
            {
                count = initialResult.LicensedQuantity;
            }

            return count;
        }

        public int GetDaysOffline()
        {
            bool updateCookie;
            // Convenience overload that discards whether the caller should rewrite the stored
            // cookie.
            int daysOffline = GetDaysOffline(out updateCookie);
            return daysOffline;
        }

        public bool ReadCookie(string newName, string legacyName, int index, out string data)
        {
            bool result = false;
            data = String.Empty;

            // The current name is tried first and the legacy name only when that read fails; data
            // comes from whichever read ran last.
            result = ReadRegistryHelper(newName, index, out data);

            if (result == false)
            {
                result = ReadRegistryHelper(legacyName, index, out data);
            }

            return result;
        }

        /// <summary>
        /// Gets the number of days that the program has been running. You will need to call this method regularly
        /// (at least daily) in order for the QLM to accurately determine that the program has gone offline. You should
        /// call this method at least daily to ensure that the user does not gain full access to the program when they
        /// should be in the trial mode.
        /// </summary>
        /// <returns>The number of days that the program has been offline. For example if the program has run for
        /// four days without being turned off or closed the return value is 4.</returns>
        public int GetDaysOffline(out bool updateCookie)
        {
            int daysOffline = 0;

            updateCookie = false;

            // Used both as the call time and as the fallback last-run date, so a missing or
            // unparsable slot 1 gives a zero duration.
            DateTime daysOfflineLastRunDate = DateTime.Now;
            bool neverRecorded = false;
            DateTime callTime;

            // A known LastValidationDate replaces the clock as the reference point for the
            // elapsed-time calculation.
            if (LastValidationDate != DateTime.MinValue)
            {
                callTime = LastValidationDate;
                daysOfflineLastRunDate = callTime;
            }
            else
            {
                callTime = daysOfflineLastRunDate;
            }

            Program.logf(4, 540, "QlmLicense", "GetDaysOffline: PropertySet(QlmLicense.DaysOfflineLastRun, " + callTime + ")");

            string daysOfflineLastRun = String.Empty;
            bool daysOfflineKeyFound = ReadCookie("QlmLicense.DaysOfflineLastRun", "QlmLicense.DaysOfflineLastRunDate", 0, out daysOfflineLastRun);

            if (daysOfflineKeyFound == true)
            {
                try
                {
                    // Slot 0 holds the days already counted offline; if it fails to parse,
                    // counting restarts from 0 and the error is logged.
                    daysOffline = Int32.Parse(daysOfflineLastRun);
                }
                catch (Exception ex)
                {
                    Program.logf(1, 541, "QlmLicense", "GetDaysOffline: off with error, couldn't parse QlmLicense.DaysOfflineLastRun" + "=" + daysOfflineLastRun + ": " + ex);
                }
            }
            else
            {
                // Marks that no count was ever stored, so the stored value is flagged for update
                // below even if less than a day has passed.
                neverRecorded = true;
            }

            daysOfflineLastRun = String.Empty;

            bool daysOfflineLastRunDateKeyFound = ReadCookie("QlmLicense.DaysOfflineLastRun", "QlmLicense.DaysOfflineLastRunDate", 1, out daysOfflineLastRun);

            if (daysOfflineLastRunDateKeyFound == true)
            {
                try
                {
                    try
                    {
                        // Tries invariant culture first, then the current culture; if both fail,
                        // the last-run date stays at callTime.
                        daysOfflineLastRunDate = DateTime.Parse(daysOfflineLastRun, (IFormatProvider)(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    catch
                    {
                        daysOfflineLastRunDate = DateTime.Parse(daysOfflineLastRun, System.Globalization.CultureInfo.CurrentCulture);
                    }
                }
                catch (Exception ex)
                {
                    Program.logf(1, 542, "QlmLicense", "GetDaysOffline: off with error, couldn't parse QlmLicense.DaysOfflineLastRunDate" + "=" + daysOfflineLastRun + ": " + ex);
                }
            }

            Program.logf(4, 545, "QlmLicense", "off: QlmLicense.DaysOfflineLastRun = " + daysOffline + ", QlmLicense.DaysOfflineLastRunDate = " + daysOfflineLastRunDate);

            // Example: a stored count of 3 and a stored date 2.5 days before callTime give Days =
            // 2, so the result is 5.
            TimeSpan offlineDuration = callTime.Subtract(daysOfflineLastRunDate);

            // A negative span means the stored date lies after the call time, such as when the
            // clock moves backwards. The stored count is then ignored: the larger of OfflineDays
            // and LastCheckDays plus one is used, and updateCookie stays false.
            if (offlineDuration.Ticks < 0)
            {
                int offlineDays = (OfflineDays > LastCheckDays) ? OfflineDays : LastCheckDays;

                // The offline day is at least one day more than the number of days recorded as offline
                daysOffline = offlineDays + 1;

                Program.logf(2, 550, "QlmLicense", "GetDaysOffline: set daysOffline to " + daysOffline);
            }
            else if ((neverRecorded == true) || (offlineDuration.Days >= 1))
            {
                updateCookie = true;
                daysOffline = daysOffline + offlineDuration.Days;

                Program.logf(4, 555, "QlmLicense", "GetDaysOffline: set daysOffline to " + daysOffline);
            }

            return daysOffline;
        }

        private TimeSpan GetTimeSinceLastValidation(out DateTime lastDate)
        {
            TimeSpan ts;
            // With no successful server validation recorded, lastDate is MinValue and the span is
            // Int64.MaxValue ticks, so any elapsed-time limit compared against it counts as
            // exceeded.
            if (lastSuccessfulServerSideValidation.CompareTo(DateTime.MinValue) == 0)
            {
                lastDate = DateTime.MinValue;
                ts = new TimeSpan(Int64.MaxValue); // standin for "belongs in the far past"
            }
            else
            {
                lastDate = lastSuccessfulServerSideValidation;
                // Measured against the current clock, not against LastValidationDate.
                ts = DateTime.Now.Subtract(lastSuccessfulServerSideValidation);
            }
            return ts;
        }

        /// <summary>
        /// Calculate how long it has been since the last recorded run date
        /// </summary>
        /// <param name="lastDate">set to the last recorded run date</param>
        /// <returns>the time that has elapsed since the last recorded run date</returns>
        private TimeSpan GetRemainingOfflineTime(out DateTime lastDate)
        {
            TimeSpan ts;

            DateTime now = DateTime.Now;
            lastDate = DateTime.MinValue;

            // When LastValidationDate is set it is both the reference time and the default last
            // date, so with no cookie the result is zero.
            if (LastValidationDate != DateTime.MinValue)
            {
                now = LastValidationDate;
                lastDate = now;
            }

            string lastValidationDateStr = string.Empty;
            // Reads the same slot 1 date that GetDaysOffline compares against, with the same
            // invariant-then-current-culture parse order.
            if (ReadCookie("QlmLicense.DaysOfflineLastRun", "QlmLicense.DaysOfflineLastRunDate", 1, out lastValidationDateStr))
            {
                try
                {
                    try
                    {
                        lastDate = DateTime.Parse(lastValidationDateStr, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    }
                    catch
                    {
                        lastDate = DateTime.Parse(lastValidationDateStr, System.Globalization.CultureInfo.CurrentCulture);
                    }
                }
                catch (Exception ex)
                {
                    Program.logf(1, 544, "QlmLicense", "off: couldn't parse saved QlmLicense.DaysOfflineLastRunDate=" + lastValidationDateStr + ": " + ex);
                }
            }

            // With no LastValidationDate and no readable cookie, lastDate stays MinValue and the
            // span runs from MinValue to now.
            ts = now.Subtract(lastDate);
            return ts;
        }
    }
}
