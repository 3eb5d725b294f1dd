/*
 * Asks a license web service for lists of email providers and for counts of orders not yet
 * installed, and works out how many days a license has gone without server validation. Each
 * service query uses a REST call when IsRestApiUrl accepts the URL, and otherwise makes a SOAP
 * call that blocks on the task's Result. Results from either transport, or text from
 * SoapExceptionHandler, are then read the same way. The offline-day logic reads two cookie slots
 * through ReadCookie: a stored day count at index 0 and a stored server date at index 1. It
 * compares them with LastSuccessfulServerSideValidation.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;

using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
#pragma warning disable CS0618 // Type or member is obsolete

  public partial class QlmLicense : IQlmLicense, IDisposable
  {

    /// <summary>
    /// Gets a string collection of generic/free Email Providers.
    /// </summary>
    public StringCollection GetGenericEmailProviders(string webServiceUrl)
    {
      QlmService qService = null;
      QlmAspService.GetGenericEmailProvidersRequest request = null;
      QlmAspService.GetGenericEmailProvidersResponse response = null;
      string messageText = string.Empty;
      StringCollection returnValue = new StringCollection();
      string[] genericEmailProviders;
      try
      {
        // Setting the array to null first means the REST call's ref argument is definitely
        // assigned. It also lets the single null check below cover both transports.
        genericEmailProviders = null;

        if (IsRestApiUrl(webServiceUrl))
        {
          messageText = GetGenericEmailProvidersRest(GetRestApiUrl(webServiceUrl), ref genericEmailProviders);
        }
        else
        {
          qService = GetQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
          // The request carries the still-null array; the filled list comes back in the response.
          request = new QlmAspService.GetGenericEmailProvidersRequest(QlmWebServiceUtils.soapExtension, genericEmailProviders);
          response = qService.GetGenericEmailProvidersAsync(request).Result;
          messageText = response.result;
          genericEmailProviders = response.genericEmailProviders;
        }

        // When neither transport filled the array, or the call threw, an empty collection is
        // returned rather than null.
        if (genericEmailProviders != null)
        {
          returnValue.AddRange(genericEmailProviders);
        }
      }
      catch (System.Net.WebException ex)
      {
        // The handler's text goes only into messageText, which is not returned, so callers see a
        // failure as an empty list.
        messageText = SoapExceptionHandler(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
      }

      return returnValue;
    }

    /// <summary>
    /// Gets a string collection of banned/blocked Email Providers.
    /// </summary>
    public StringCollection GetBannedEmailProviders(string webServiceUrl)
    {
      QlmService qService = null;
      QlmAspService.GetBannedEmailProvidersRequest request = null;
      QlmAspService.GetBannedEmailProvidersResponse response = null;
      string messageText = string.Empty;
      StringCollection returnValue = new StringCollection();
      string[] bannedEmailProviders;
      try
      {
        // As in GetGenericEmailProviders, null keeps the ref argument assigned and lets one check
        // serve both paths.
        bannedEmailProviders = null;
        if (IsRestApiUrl(webServiceUrl))
        {
          messageText = GetBannedEmailProvidersRest(GetRestApiUrl(webServiceUrl), ref bannedEmailProviders);
        }
        else
        {
          qService = GetQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
          request = new QlmAspService.GetBannedEmailProvidersRequest(QlmWebServiceUtils.soapExtension, bannedEmailProviders);

          response = qService.GetBannedEmailProvidersAsync(request).Result;
          messageText = response.result;
          bannedEmailProviders = response.bannedEmailProviders;
        }

        if (bannedEmailProviders != null)
        {
          returnValue.AddRange(bannedEmailProviders);
        }
      }
      catch (System.Net.WebException ex)
      {
        messageText = SoapExceptionHandler(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
      }

      return returnValue;
    }

    /// <summary>
    /// Gets the number of orders whose licenses have not been installed or activated.
    /// The filter is sent encrypted to the server.
    /// </summary>
    public int GetNonInstalledOrdersCountEx(string webServiceUrl, string filter)
    {
      string messageText = string.Empty;
      // -1 stays as the result when GetLicenseInfo cannot parse the reply and the REST call wrote
      // nothing through ref.
      int returnValue = -1;
      ILicenseInfo li;
      try
      {
        LogStackTrace();
        // This runs inside the try, but only WebException is caught, so any other exception thrown
        // here reaches the caller.
        CheckWebServiceUrl(webServiceUrl);

        // The filter is encrypted once with wsUtils' key and encryptionEncoding, so both
        // transports send the same encrypted text.
        filter = wsUtils.GetEncryptedValue(filter, wsUtils.EncryptionKey, encryptionEncoding);
        if (IsRestApiUrl(webServiceUrl))
        {
          messageText = GetNonInstalledOrdersCountExRest(GetRestApiUrl(webServiceUrl), filter, ref returnValue);
        }
        else
        {
          QlmService qService = GetQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
          var xResponse = qService.GetNonInstalledOrdersCountExAsync(QlmWebServiceUtils.soapExtension, filter).Result;
          messageText = xResponse.response;
        }
      }
      catch (System.Net.WebException ex)
      {
        messageText = SoapExceptionHandler(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
      }

      li = new LicenseInfo();
      string errorMsg = string.Empty;
      // The reply, or the error handler's text, is parsed as license info. On success NumLicenses
      // replaces any value the REST call stored through ref.
      if (GetLicenseInfo(messageText, out li, out errorMsg))
      {
        returnValue = li.NumLicenses;
      }

      return returnValue;
    }

    /// <summary>
    /// Gets the number of orders of the given license model, within the given date range,
    /// whose licenses have not been installed or activated.
    /// </summary>
    public int GetNonInstalledOrdersCount(string webServiceUrl, ELicenseModel licenseModel, DateTime minDate, DateTime maxDate)
    {
      string messageText = string.Empty;
      // Unlike GetNonInstalledOrdersCountEx, this method starts at 0, so a reply that cannot be
      // parsed yields 0 rather than -1.
      int returnValue = 0;
      ILicenseInfo li;
      try
      {

        LogStackTrace();
        CheckWebServiceUrl(webServiceUrl);
        if (IsRestApiUrl(webServiceUrl))
        {
          // REST receives the model's integer value, while SOAP casts it to the service's own
          // enum. Both depend on the numeric values lining up.
          messageText = GetNonInstalledOrdersCountRest(GetRestApiUrl(webServiceUrl), (int)licenseModel, minDate, maxDate, ref returnValue);
        }
        else
        {
          QlmService qService = GetQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
          var response = qService.GetNonInstalledOrdersCountAsync(QlmWebServiceUtils.soapExtension, (QlmAspService.ELicenseModel)licenseModel, minDate, maxDate).Result;
          messageText = response.response;
        }
      }
      catch (System.Net.WebException ex)
      {
        messageText = SoapExceptionHandler(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
      }

      li = new LicenseInfo();
      string errorMsg = string.Empty;
      if (GetLicenseInfo(messageText, out li, out errorMsg))
      {
        returnValue = li.NumLicenses;
      }

      return returnValue;

    }

    /// <summary>
    /// Returns the number of days the license has been used offline.
    /// </summary>
    public int GetDaysOffline()
    {
      bool updateCookie;
      // The updateCookie flag is thrown away; only the day count is returned.
      return GetDaysOffline(out updateCookie);
    }

    /// <summary>
    /// Reads either the current cookie value, or if missing, the legacy cookie value.
    /// </summary>
    /// <param name="newName">Current cookie name</param>
    /// <param name="legacyName">Legacy cookie name</param>
    /// <param name="index">Index within the cookie</param>
    /// <param name="data">Output value</param>
    /// <returns>True if value was found</returns>
    public bool ReadCookie(string newName, string legacyName, int index, out string data)
    {
      bool result = false;
      data = string.Empty;

      // Try modern cookie first
      result = IncrementCookie(newName, index, out data);
      // The legacy name is tried only when the current name gives false. Its data then replaces
      // whatever the first call set.
      if (result == false)
      {
        // Fallback to legacy cookie
        result = IncrementCookie(legacyName, index, out data);
      }

      return result;
    }

    /// <summary>
    /// Returns the stored day count plus the whole days between the base date and the stored server
    /// date. The base date is LastSuccessfulServerSideValidation, or now when that is unset.
    /// updateCookie is set only when days were added or no cookie existed under either name.
    /// </summary>
    public int GetDaysOffline(out bool updateCookie)
    {
      int returnValue;
      DateTime BaseDate;
      DateTime lastSuccessfulServerSideDate;
      bool firstStart;

      updateCookie = false;
      returnValue = 0;
      // lastSuccessfulServerSideDate starts equal to the base date, so a missing or unparsable
      // stored date gives a zero period.
      lastSuccessfulServerSideDate = DateTime.Now;
      firstStart = false;

      // DateTime.MinValue marks a license that has never been validated by the server.
      if (LastSuccessfulServerSideValidation != DateTime.MinValue)
      {
        BaseDate = LastSuccessfulServerSideValidation;
        lastSuccessfulServerSideDate = BaseDate;
      }
      else
      {
        BaseDate = lastSuccessfulServerSideDate;
      }

      Log.LogMessage(EVerb, 540, StringTable.Lookup(410884), string.Format(StringTable.Lookup(411114), BaseDate.ToString(StringTable.Lookup(411012), CultureInfo.InvariantCulture)));

      string daysOfflineString = string.Empty;
      // Index 0 holds the day count. When neither cookie name yields it, firstStart forces
      // updateCookie below even if the period is zero.
      if (ReadCookie(StringTable.Lookup(410722), StringTable.Lookup(410747), 0, out daysOfflineString))
      {
        try
        {
          // int.Parse uses the current culture. On failure the error is logged and the count stays
          // 0.
          returnValue = int.Parse(daysOfflineString);
        }
        catch (Exception ex)
        {
          Log.LogMessage(EError, 541, StringTable.Lookup(410884), string.Format(StringTable.Lookup(404148), daysOfflineString, ex.ToString()));
        }
      }
      else
      {
        // Cache the first known start date
        firstStart = true;
      }

      // Try Reading from Cookie
      string lastSuccessfulServerSideDateString = string.Empty;
      if (ReadCookie(StringTable.Lookup(410722), StringTable.Lookup(410747), 1, out lastSuccessfulServerSideDateString))
      {
        try
        {
          try
          {
            // Two formats are tried in turn. If both fail, the outer catch logs the error and the
            // date keeps its default, so the period is zero.
            lastSuccessfulServerSideDate = DateTime.ParseExact(lastSuccessfulServerSideDateString, StringTable.Lookup(411012), CultureInfo.InvariantCulture);
          }
          catch
          {
            lastSuccessfulServerSideDate = DateTime.ParseExact(lastSuccessfulServerSideDateString, StringTable.Lookup(404859), CultureInfo.InvariantCulture);
          }
        }
        catch (Exception ex)
        {
          Log.LogMessage(EError, 542, StringTable.Lookup(410884), string.Format(StringTable.Lookup(404817), lastSuccessfulServerSideDateString, ex.ToString()));
        }
      }
      Log.LogMessage(EVerb, 545, StringTable.Lookup(410884), string.Format(StringTable.Lookup(404764), returnValue, lastSuccessfulServerSideDate.ToString(StringTable.Lookup(411012), CultureInfo.InvariantCulture)));

      // Worked example: stored count 2, stored date 3 days 5 hours before the base date.
      // TPeriod.Days is then 3, so 5 is returned.
      TimeSpan TPeriod = BaseDate - lastSuccessfulServerSideDate;
      // A stored date later than the base date skips the count. It returns one more than the
      // larger lockdown interval: intervals of 5 and 7 give 8. updateCookie stays false on this
      // path.
      if (TPeriod.Ticks < 0)
      {
        returnValue = Math.Max(GetLockDownIntervalMinutes(), GetExplicitLockDownIntervalMinutes()) + 1;
        Log.LogMessage(EWarn, 550, StringTable.Lookup(410884), string.Format(StringTable.Lookup(404956), returnValue));
        return returnValue;
      }

      // TPeriod.Days drops partial days, so a gap under 24 hours adds nothing and sets no update
      // unless this is a first start.
      if (firstStart || TPeriod.Days >= 1)
      {
        updateCookie = true;
        returnValue += TPeriod.Days;
        Log.LogMessage(EVerb, 555, StringTable.Lookup(410884), string.Format(StringTable.Lookup(404588), returnValue));
      }

      return returnValue;
    }

    /// <summary>
    /// Calculate the timespan since the last successful server side validation.
    /// </summary>
    /// <param name="BaseDate">Date of the last successful server side validation</param>
    private TimeSpan GetTimeSinceLastValidation(out DateTime BaseDate)
    {
      // Never-validated gives TimeSpan.MaxValue, larger than any real span, with BaseDate set to
      // MinValue.
      if (DateTime.Equals(this.lastSuccessfulServerSideValidation, DateTime.MinValue))
      {
        BaseDate = DateTime.MinValue;
        return TimeSpan.MaxValue;
      }
      else
      {
        BaseDate = lastSuccessfulServerSideValidation;
        // The span runs from the last server validation to the current local time.
        return DateTime.Now - lastSuccessfulServerSideValidation;
      }
    }

    /// <summary>
    /// Calculate the timespan between the last successful server side validation and the locally stored date.
    /// </summary>
    /// <param name="BaseDate">Locally stored date</param>
    private TimeSpan GetTimeSinceStoredValidation(out DateTime BaseDate)
    {
      // The end point is now, or the last server validation when one exists.
      DateTime currentDate = DateTime.Now;
      BaseDate = DateTime.MinValue;

      if (LastSuccessfulServerSideValidation != DateTime.MinValue)
      {
        currentDate = LastSuccessfulServerSideValidation;
        BaseDate = currentDate;
      }

      string lastSuccessfulServerSideDateLocalString = string.Empty;
      // This reads index 1 of a second cookie pair, separate from the one used by GetDaysOffline.
      if (ReadCookie(StringTable.Lookup(405248), StringTable.Lookup(405489), 1, out lastSuccessfulServerSideDateLocalString))
      {
        try
        {
          try
          {
            BaseDate = DateTime.ParseExact(lastSuccessfulServerSideDateLocalString, StringTable.Lookup(405445), CultureInfo.InvariantCulture);
          }
          catch
          {
            BaseDate = DateTime.ParseExact(lastSuccessfulServerSideDateLocalString, StringTable.Lookup(405457), CultureInfo.InvariantCulture);
          }
        }
        catch (Exception ex)
        {
          Log.LogMessage(EError, 544, StringTable.Lookup(405414), string.Format(StringTable.Lookup(405416), lastSuccessfulServerSideDateLocalString, ex.ToString()));
        }
      }

      // Suppose the cookie is missing or unparsable. With a validation date set, BaseDate equals
      // currentDate, so the result is zero. With no validation date, BaseDate is MinValue and the
      // span runs from MinValue to now.
      return currentDate - BaseDate;
    }
  }
}
