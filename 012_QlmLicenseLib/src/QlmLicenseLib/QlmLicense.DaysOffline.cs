using System;
using System.Collections.Specialized;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense
    {
        /// <summary>
        /// Gets a list of Web-based email providers. Some of these providers may be banned for licensing purposes.
        /// </summary>
        /// <param name="webServiceUrl">URL of the Licensing WebService.</param>
        /// <returns>A string collection of host names (domain names) of Web-based email providers.</returns>        
        /// VarDesc:::The URL of QLM WebService. Unless you're using a site license, this has been set to ${QLM_DEFAULT_WEBSERVICE_URL}.
        /// VarDesc:::string collection of host names (domain names) of Web based email providers.
        /// ReVar:::GetGenericEmailProviders
        public StringCollection GetGenericEmailProviders(string webServiceUrl)
        {
            string result = string.Empty;
            StringCollection ls = new StringCollection();

            try
            {
                string[] genericEmailProviders = null;

                // A successful connection check uses the direct loader; only when it fails does
                // the SOAP client run.
                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    result = EmailProviderLoader.Load(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), ref genericEmailProviders);
                }
                else
                {
                    var client = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    var request = GenericEmailProvidersRequestBuilder.Build(QlmWebServiceUtils.soapExtension, genericEmailProviders);

                    var response = ResponseUnwrapper.Unwrap(ServiceInvoker.Invoke(client, request));

                    result = response.result;
                    genericEmailProviders = response.genericEmailProviders;
                }

                // A null list, from either a failed call or a service returning nothing, yields an
                // empty collection instead of null.
                if (genericEmailProviders != null)
                    ls.AddRange(genericEmailProviders);
            }
            catch (System.Net.WebException ex)
            {
                // Web errors are reported and swallowed, and the caller gets whatever entries had
                // been added before the failure, usually none.
                result = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
            }

            return ls;
        }

        /// <summary>
        /// Gets a list of Web-based email providers that have been banned for licensing purposes.
        /// </summary>
        /// <param name="webServiceUrl">URL of the Licensing WebService.</param>
        /// <returns>A string collection of host names (domain names) of banned Web-based email providers.</returns>
        /// VarDesc:::The URL of the QLM WebService. Unless you're using a site license, this has been set to ${QLM_DEFAULT_WEBSERVICE_URL}.
        /// VarDesc:::string collection of banned host names (domain names) of Web based email providers.
        /// ReVar:::GetBannedEmailProviders
        public StringCollection GetBannedEmailProviders(string webServiceUrl)
        {
            string result = string.Empty;
            StringCollection ls = new StringCollection();

            try
            {
                string[] bannedEmailProviders = null;

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    result = BannedEmailProviderLoader.Load(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), ref bannedEmailProviders);
                }
                else
                {
                    var client = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    var request = BannedEmailProvidersRequestBuilder.Build(QlmWebServiceUtils.soapExtension, bannedEmailProviders);

                    var response = BannedEmailProvidersResponseUnwrapper.Unwrap(BannedEmailProvidersInvoker.Invoke(client, request));

                    result = response.result;
                    bannedEmailProviders = response.bannedEmailProviders;
                }

                // As with the generic list, null results give an empty collection, and the result
                // text is never passed to the caller.
                if (bannedEmailProviders != null)
                    ls.AddRange(bannedEmailProviders);
            }
            catch (System.Net.WebException ex)
            {
                result = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
            }

            return ls;
        }

        /// <summary>
        /// Gets the number of orders that exist, but haven't been put into a license file. 
        /// </summary>
        /// <param name="webServiceUrl">URL of the Licensing WebService.</param>
        /// <param name="filter">Filter applied to the orders.</param>
        /// <returns>Returns the number of available orders or -1 if an error occurred.</returns>
        /// VarDesc:::The URL of the QLM WebService. Unless you're using a site license, this has been set to ${QLM_DEFAULT_WEBSERVICE_URL}.
        /// VarDesc:::Returns the number of uninstalled orders
        /// ReVar:::GetNonInstalledOrdersCount
        public int GetNonInstalledOrdersCountEx(string webServiceUrl, string filter)
        {
            string result = string.Empty;
            // -1 is kept only when the response cannot be parsed; any error, including a caught
            // WebException, still leads to parsing the error text.
            int count = -1;

            try
            {
                ServiceInitializer.Initialize(this);

                OrganizationEndpointConfigurer.Configure(this, webServiceUrl);

                // The filter is encrypted with the admin key before either transport branch uses
                // it, so both branches send the same ciphertext.
                string encryptedFilter = InstanceHolder381.Encrypt(wsUtils, filter, AdminKeyReader.Read(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    // On this branch the loader may also write count by reference, but a parsed
                    // response then overwrites it.
                    result = NonInstalledOrdersCountExLoader.Load(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedFilter, ref count);
                }
                else
                {
                    var client = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    result = OrdersCountExResponseUnwrapper.Unwrap(OrdersCountExRequestBuilder.Send(client, QlmWebServiceUtils.soapExtension, encryptedFilter)).response;
                }
            }
            catch (System.Net.WebException ex)
            {
                result = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
            }

            ILicenseInfo backupLi = LicenseInfoFactory.Create();

            string data = string.Empty;

            // Parsing runs even after a WebException, because result then holds the reported error
            // text. The count is replaced only if that text parses as a license response.
            bool success = LicenseResponseParser.Parse(this, result, ref backupLi, ref data);

            if (success)
                count = LicenseInfoCounter.Count(backupLi);

            return count;
        }

        /// <summary>
        /// Gets the number of orders that exist but haven't been put into a license file.
        /// </summary>
        /// <param name="webServiceUrl">URL of the Licensing WebService.</param>
        /// VarDesc:::The URL of the QLM WebService. Unless you're using a site license, this has been set to ${QLM_DEFAULT_WEBSERVICE_URL}.
        /// <param name="licenseModel">counts only the orders of the given License_Model.</param>
        /// <param name="minDate">counts only the orders that were entered between minDate and maxDate.</param>
        /// <param name="maxDate">counts only the orders that were entered between minDate and maxDate.</param>
        /// <returns>Returns the number of available orders if an error did not occurr.</returns>
        /// VarDesc:::Returns the number of uninstalled orders
        /// ReVar:::GetNonInstalledOrdersCount
        public int GetNonInstalledOrdersCount(string webServiceUrl, ELicenseModel licenseModel, DateTime minDate,
            DateTime maxDate)
        {
            string result = string.Empty;
            // This overload starts at 0, so a failed call cannot be told apart from having no
            // orders.
            int count = 0;

            try
            {
                ServiceInitializer.Initialize(this);

                OrganizationEndpointConfigurer.Configure(this, webServiceUrl);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    // The license model is sent as its integer value on this branch and as the
                    // service enum on the other, so the two enums must keep matching values.
                    result = NonInstalledOrdersCountLoader.Load(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), (int)licenseModel, minDate, maxDate, ref count);
                }
                else
                {
                    var client = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    result = OrdersCountResponseUnwrapper.Unwrap(OrdersCountRequestBuilder.Send(client, QlmWebServiceUtils.soapExtension, (QlmAspService.ELicenseModel)licenseModel, minDate, maxDate)).response;
                }
            }
            catch (System.Net.WebException ex)
            {
                result = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
            }

            ILicenseInfo backupLi = LicenseInfoFactory.Create();

            string data = string.Empty;

            bool success = LicenseResponseParser.Parse(this, result, ref backupLi, ref data);

            if (success)
                count = LicenseInfoCounter.Count(backupLi);

            return count;
        }


        /// <summary>
        /// Gets the number of days the user was offline
        /// </summary>
        /// <returns>The number of days</returns>
        public int GetDaysOffline()
        {
            bool isSet = false;
            // The flag filled in by the reader is thrown away; only the day count is returned.
            int days = OfflineDaysReader.Read(this, ref isSet);
            return days;
        }

        public bool ReadCookie(string newName, string legacyName, int index, out string data)
        {
            data = string.Empty;

            // The cookie under the new name wins; the legacy name is read only when that read
            // fails, and the same index is used for both.
            bool success = CookieValueReader.Read(this, newName, index, ref data);

            if (!success)
            {
                success = CookieValueReader.Read(this, legacyName, index, ref data);
            }

            return (success);
        }

        /// <summary>
        /// Gets the number of days the user was offline, based on the stored validation values.
        /// </summary>
        /// <param name="updateCookie">Set to true when the stored values should be updated.</param>
        /// <returns>The number of days the user was offline</returns>
        public int GetDaysOffline(out bool updateCookie)
        {
            updateCookie = false;

            int result = 0;
            // Starts as the current time so that, when no stored date can be read, the span
            // further down comes out as zero.
            DateTime storedDate = Clock.Now();
            bool daysMissing = false;

            DateTime lastValidDate;
            // The last access date is read twice, once for the check and once for the value, so
            // the reader must return the same value both times.
            if (DateComparer.AreDifferent(LastAccessReader.Read(this), DateTime.MinValue))
            {
                lastValidDate = LastAccessReader.Read(this);
                storedDate = lastValidDate;
            }
            else
            {
                // With no recorded last access, both dates start as now, so only a stored date
                // read from the cookie can create a gap.
                lastValidDate = storedDate;
            }

            EventLogger.Log(4, 540, MessageKeys.Resolve(182956), StringFormatter.Format(MessageKeys.Resolve(183037), DateFormatter.Format(ref lastValidDate, MessageKeys.Resolve(181511), CultureProvider.GetCulture())));

            string value = string.Empty;
            bool success = CookieReader.Read(this, MessageKeys.Resolve(181611), MessageKeys.Resolve(181612), 0, ref value);
            if (success)
            {
                try
                {
                    // A count that fails to parse is logged and counts as 0, but daysMissing stays
                    // false because the cookie itself was found.
                    result = IntParser.Parse(value);
                }
                catch (Exception ex)
                {
                    EventLogger.Log(1, 541, MessageKeys.Resolve(182956), MessageFormatter2.Format(MessageKeys.Resolve(181592), value, ExceptionFormatter.GetMessage(ex)));
                }
            }
            else
            {
                // A missing count cookie forces the stored values to be rewritten even when less
                // than a day has passed.
                daysMissing = true;
            }

            value = string.Empty;
            bool success2 = CookieReader.Read(this, MessageKeys.Resolve(181611), MessageKeys.Resolve(181612), 1, ref value);
            if (success2)
            {
                try
                {
                    // Two date formats are tried in turn; if both fail, storedDate keeps its
                    // earlier value and the failure is only logged.
                    try
                    {
                        storedDate = DateParser.ParseExact(value, MessageKeys.Resolve(181511), CultureProvider.GetCulture());
                    }
                    catch
                    {
                        storedDate = DateParser.ParseExact(value, MessageKeys.Resolve(181635), CultureProvider.GetCulture());
                    }
                }
                catch (Exception ex)
                {
                    EventLogger.Log(1, 542, MessageKeys.Resolve(182956), MessageFormatter2.Format(MessageKeys.Resolve(181752), value, ExceptionFormatter.GetMessage(ex)));
                }
            }

            EventLogger.Log(4, 545, MessageKeys.Resolve(182956), MessageFormatter2.Format(MessageKeys.Resolve(181311), result, DateFormatter.Format(ref storedDate, MessageKeys.Resolve(181511), CultureProvider.GetCulture())));

            // A negative span means the stored date is later than the last access date, e.g. a
            // clock moved backwards; the elapsed days cannot be trusted then, so the result is
            // replaced rather than added to.
            TimeSpan offlineTime = DateDifferenceCalculator.Subtract(lastValidDate, storedDate);

            if (TimeSpanTicksReader.GetTicks(ref offlineTime) < 0L)
            {
                // We don't know how many days you've been offline, so we'll guess by taking the greatest historical result + 1
                int greatest = ClientDaysCounter.GetDays(this) > ServerDaysCounter.GetDays(this) ? ClientDaysCounter.GetDays(this) : ServerDaysCounter.GetDays(this);
                // Example: if the client counter holds 3 and the server counter holds 5, the
                // result becomes 6, so the count still grows even though the real offline time is
                // unknown.
                result = greatest + 1;
                EventLogger.Log(2, 550, MessageKeys.Resolve(182956), StringFormatter.Format(MessageKeys.Resolve(181375), result));
            }
            else if (daysMissing || !(TimeSpanDaysCalculator.GetDays(ref offlineTime) < 1))
            {
                updateCookie = true;
                // Adds whole elapsed days to the stored count. Example: a stored count of 2 with a
                // gap of 3 days and 5 hours gives 5.
                result += TimeSpanDaysCalculator.GetDays(ref offlineTime);
                EventLogger.Log(4, 555, MessageKeys.Resolve(182956), StringFormatter.Format(MessageKeys.Resolve(181432), result));
            }

            return result;
        }

        /// <summary>
        /// Gets the time elapsed since the last successful server date validation.
        /// </summary>        
        /// <param name="a">Date of the last successful server validation.</param>
        /// <returns>
        /// Time offset since the last successful date validation.
        /// </returns>
        private TimeSpan GetTimeSinceLastServerValidation(out DateTime a)
        {
            TimeSpan result = default;

            // With no server validation recorded, the span is TimeSpan.MaxValue so that any "too
            // long since validation" check treats it as expired.
            if (SelfHolder081.AreEqual(lastSuccessfulServerSideValidation, DateTime.MinValue))
            {
                a = DateTime.MinValue;
                result = TimeSpan.MaxValue;
            }
            else
            {
                a = lastSuccessfulServerSideValidation;
                result = DateDifferenceCalculator.Subtract(Clock.Now(), lastSuccessfulServerSideValidation);
            }

            return result;
        }

        /// <summary>
        /// Gets the time difference between the reference date and the stored validation date.
        /// </summary>
        /// <param name="a">The stored validation date.</param>
        /// <returns>The time difference.</returns>
        private TimeSpan GetServerTimeDifference(out DateTime a)
        {
            DateTime referenceDate = Clock.Now();
            a = DateTime.MinValue;

            // The reference date falls back to now when no last access is stored, and a stays at
            // MinValue unless the cookie below supplies a date.
            if (DateComparer.AreDifferent(LastAccessReader.Read(this), DateTime.MinValue))
            {
                referenceDate = LastAccessReader.Read(this);
                a = referenceDate;
            }

            string value = string.Empty;
            bool success = CookieReader.Read(this, MessageKeys.Resolve(181456), MessageKeys.Resolve(181461), 1, ref value);
            if (success)
            {
                try
                {
                    try
                    {
                        // If both formats fail, a keeps the last access date or MinValue; with
                        // MinValue the returned span covers the whole time back to year 1.
                        a = DateParser.ParseExact(value, MessageKeys.Resolve(181445), CultureProvider.GetCulture());
                    }
                    catch
                    {
                        a = DateParser.ParseExact(value, MessageKeys.Resolve(182057), CultureProvider.GetCulture());
                    }
                }
                catch (Exception ex)
                {
                    EventLogger.Log(1, 544, MessageKeys.Resolve(182031), MessageFormatter2.Format(MessageKeys.Resolve(182137), value, ExceptionFormatter.GetMessage(ex)));
                }
            }

            // Here the stored date is subtracted from the reference date, so the sign is the
            // reverse of the span used in GetDaysOffline.
            return DateDifferenceCalculator.Subtract(referenceDate, a);
        }
    }
}
