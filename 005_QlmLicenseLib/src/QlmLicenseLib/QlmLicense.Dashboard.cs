using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.Net; 
using System.ComponentModel;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
  /// <summary>
  /// The QlmLicense class is a wrapper for the QLM Web Services.
  /// </summary>
  public partial class QlmLicense : IQlmLicense, IDisposable
  {
    #region IQlmLicense implementation
    /// <summary>
    /// Gets dashboard information from the web service using parameters
    /// </summary>
    /// <param name="webServiceUrl">The QLM Service URL.</param>
    /// <param name="recentOrders">The number of recent orders to include.</param>
    /// <param name="upcomingRenewals">The number of upcoming renewals to include.</param>
    /// <param name="filter">An optional SQL-style filter. Enclose string values in single quotes. null to have no filter.</param>
    /// <param name="affiliateID">An optional value for the affiliate. This value is used to filter results. String.Empty or a length of 0 means no filter.</param>
    /// <returns>License information for each license matching the filter.</returns>
    public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl,
                                              int recentOrders,
                                              int upcomingRenewals,
                                              string filter,
                                              string affiliateID)
    {
      string tempStr;
      QlmService QlmService = null;

      CreateService();
      CheckQlmServiceUrl(webServiceUrl);

      var actualResult = string.Empty;
      IDashboardInfo parsedResult;

      try
      {
        // encrypt the filter string to protect sensitive information
        //
        var encryptedFilter = wsUtils.EncryptString(filter, wsUtils.GetDateTimeToString(), encryptionEncoding);

        if (WebServiceUrlIsSecure(webServiceUrl))
        {
          actualResult = WSQlmGetDashboardInfoEx2(GetQlmServiceUrl(webServiceUrl), encryptedFilter, recentOrders, upcomingRenewals, affiliateID);
        }
        else
        {
          QlmService = CreateService(webServiceUrl, soapExtension, enableSoapExtension);

          try
          {
            // A fault thrown by the async call surfaces here wrapped in AggregateException through
            // .Result, so the catch blocks below see the wrapper, not the inner fault.
            actualResult = QlmService.GetDashboardInfoEx2Async(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals, affiliateID).Result.result;

            // When the reply matches this resource string, the call retries the older
            // GetDashboardInfoEx method, which takes no affiliate argument, so affiliateID is
            // dropped on that path.
            if (SingletonHolder024.nab(actualResult, StringResourceLookup.kol(76746)))
            {
              try
              {
                // The filter is re-encrypted from an empty string before the older call, so this
                // fallback returns unfiltered results; any failure keeps the reply from the first
                // call.
                encryptedFilter = wsUtils.EncryptString(string.Empty, wsUtils.GetDateTimeToString(), encryptionEncoding);
                actualResult = QlmService.GetDashboardInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
              }
              catch { }
            }
          }
          catch (AggregateException aex)
          {
            // Only this HResult value triggers the fallback, and it reuses the original encrypted
            // filter. Any other AggregateException is swallowed and leaves actualResult empty.
            if (aex.HResult == -2146233088)
            {
              // This call is not guarded, so an exception here propagates out of the method unless
              // it is a WebException caught below.
              actualResult = QlmService.GetDashboardInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
            }
          }
          catch (System.ServiceModel.FaultException<QlmAspService.GetDashboardInfoExRequest>)
          {
            try
            {
              // A failure here is swallowed, leaving actualResult empty for the parser.
              actualResult = QlmService.GetDashboardInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
            }
            catch { }
          }
        }
      }
      catch (WebException ex)
      {
        // The WebException helper builds the result text, so parsing below still runs and the
        // method returns an object rather than throwing.
        actualResult = WebException(MethodGetInfo(), ex, webServiceUrl);
      }

      // Parsing always runs, even when actualResult is still empty after a swallowed failure.
      parsedResult = new DashboardInfo();
      tempStr = string.Empty;
      parsedResult.ParseResults(actualResult, ref tempStr);
      return parsedResult;
    }

    /// <summary>
    /// Gets a summary of information about the license. Contains information on the computers, assets, and installs for the key.
    /// </summary>
    /// <param name="webServiceUrl">The QLM Service URL.</param>
    /// <param name="activationKey">The activation key to retrieve.</param>
    /// <param name="computerKey">The computer key using the activation key to retrieve. The optional computer key is used to generate the result, a GUID or String.Empty means no computer key.</param>
    /// <param name="computerID">The optional computer identifier used for storing the last access date for the computer. Normally this is the same as the COMPUTERKEY but it doesn't have to be. If this is empty or null then no last access date will be stored but the result will still be returned. This parameter has no affect on the result.</param>
    /// <returns>DashboardLicenseInfo object</returns>
    public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl,
                                                     string activationKey,
                                                     string computerKey,
                                                     string computerID)
    {
      string tempstr = string.Empty;
      DashboardLicenseInfo parsedResult = new DashboardLicenseInfo();
      QlmService QlmService = null;

      CreateService();
      CheckQlmServiceUrl(webServiceUrl);

      string result = string.Empty;

      try
      {
        // encrypt the activation key to protect sensitive information
        //
        string activationKeyEncrypted = wsUtils.EncryptString(activationKey, wsUtils.GetDateTimeToString(), encryptionEncoding);

        if (WebServiceUrlIsSecure(webServiceUrl))
        {
          result = WSQlmGetDashboardLicenseInfo(GetQlmServiceUrl(webServiceUrl), activationKeyEncrypted, computerKey, computerID);
        }
        else
        {
          // QlmService is always null at this point, so a new service is created on each call.
          if (QlmService == null)
            QlmService = CreateService(webServiceUrl, soapExtension, enableSoapExtension);

          result = QlmService.GetDashboardLicenseInfoAsync(QlmWebServiceUtils.soapExtension, activationKeyEncrypted, computerKey, computerID).Result.result;
        }
      }
      catch (System.Net.WebException wex)
      {
        result = WebException(MethodGetInfo(), wex, webServiceUrl);
        // Success is set before parsing, so ParseResults may overwrite it from the result text.
        parsedResult.Success = false;
      }
      catch (Exception)
      {
        parsedResult.Success = false;
      }

      parsedResult.ParseResults(result, ref tempstr);
      return parsedResult;
    }

    /// <summary>
    /// Logs an event to the Event Log using the QLM Event Service.
    /// </summary>
    /// <param name="webServiceUrl">The QLM Service URL.</param>
    /// <param name="source">The source of the event. This will show as the Order of the event log entry.</param>
    /// <param name="eventID">The type of event to generate. This will show as the ID of the event log entry.</param>
    /// <param name="type">Valid QlmEventType e.g. Information, Warning, or Error</param>
    /// <param name="category">Optional category value. This will show as the Series of the event log entry.</param>
    /// <param name="details">Optional details. This will show as the Description of the event log entry.</param>
    /// <returns>True if successful</returns>
    public bool LogEvent(string webServiceUrl, string source, int eventID, QlmEventType type, string category, string details)
    {
      QlmService QlmService = null;
      try
      {
        // encrypt the source string to protect personal/sensitive information
        //
        string encryptedSource = wsUtils.EncryptString(source, wsUtils.GetDateTimeToString(), encryptionEncoding);

        if (WebServiceUrlIsSecure(webServiceUrl))
        {
          // The secure path swallows WebException itself, so it returns true without reaching the
          // outer handler.
          try
          {
              WSQlmRemoteLogEvent(GetQlmServiceUrl(webServiceUrl), encryptedSource, eventID, (int)type, category, details);
          }
          catch (System.Net.WebException) { }
        }
        else
        {
          if (QlmService == null)
            QlmService = CreateService(webServiceUrl, soapExtension, enableSoapExtension);

          // The reply is read only to wait for completion. Exceptions other than WebException,
          // including AggregateException from .Result, propagate to the caller.
          var ret2 = QlmService.RemoteLogEventAsync(QlmWebServiceUtils.soapExtension, encryptedSource, eventID, (QlmAspService.QlmEventType)type, category, details).Result;
        }
      }
      catch (System.Net.WebException) { }

      // This is reached on success and after any caught WebException alike, so a true return does
      // not confirm the event was logged.
      return true;
    }

    /// <summary>
    /// Parses the results returned by VerifyService.
    /// </summary>
    /// <remarks>
    /// This routine can be used as a standard routine. Note that this overloaded version
    /// supports VB6. Details will be set to a blank string if 
    /// successful. The routine returns true if the results are verified 
    /// successfully, or false if something is wrong.
    /// </remarks>
    /// <param name="results">The results returned by VerifyService.</param>
    /// <param name="licenseInfo">The parsed results on output.</param>
    /// <param name="message">The details text on output.</param>
    /// <returns></returns>
    public bool ParseResultsEx(string results,
                               ILicenseInfo licenseInfo,
                               ref string message)
    {
      // The caller's licenseInfo object is passed by ref to ParseResults; a reference the callee
      // assigns is not returned to the caller, since this parameter is not ref.
      return ParseResults(results, ref licenseInfo, ref message);
    }

    /// <summary>
    /// Parses the results returned by VerifyService.
    /// </summary>
    /// <remarks>
    /// This routine can be used as a standard routine. Note that 
    /// this overloaded version supports execution from external 
    /// languages that cannot use the LicenseInfo object as a 
    /// parameter. Details will be set to a blank string if successful. 
    /// This routine returns null if something is wrong.
    /// </remarks>
    /// <param name="results">The results returned by VerifyService.</param>
    /// <param name="message">The details text on output.</param>
    /// <returns></returns>
    public ILicenseInfo ParseResultsEx2(string results,
                                        ref string message)
    {
      // A new LicenseInfo is always created and returned, even when parsing fails.
      ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
      ParseResults(results, ref licenseInfo, ref message);
      return licenseInfo;
    }
    #endregion IQlmLicense
  }
}
