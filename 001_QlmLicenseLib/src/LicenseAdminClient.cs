/*
 * Wraps administrative calls to a license web server in methods that catch failures rather than
 * throw them, reporting through a bool or value result plus an out or ref message. Most methods
 * follow the same order: DisplayNagDialog, then EnsureProfessionalApiAllowed, then encrypt one key
 * argument with wsUtils.AdminEncryptionKey, then a transport choice. When UseNetCoreServer accepts
 * the URL, a static QlmLicenseWebServiceExtensions helper is called; otherwise a SOAP client from
 * CreateConfiguredServiceClient is called and its task is awaited with .Result. The response
 * string then goes to ParseResults. Keys, URL, GUID and product definition all come from the
 * QlmLicense base state, and every method reads them.
 */
using System;
using cr = System.Collections.Generic;
using QlmLicenseLib;
using LicenseInfo = QlmLicenseLib.LicenseInfo;

/// <summary>
/// Administrative client built on QlmLicense: it has no fields of its own beyond the log source
/// name and relies on inherited keys, GUID, wsUtils, encryptionEncoding and enableSoapExtension for
/// every request.
/// </summary>
class LicenseAdminClient : QlmLicense
{
    /// <summary>
    /// Source name passed to every LogEvent call in this class, so all of its log entries can be
    /// filtered together.
    /// </summary>
    const string QlmAdminLicenseStr = "QlmAdminLicense";

    /// <summary>
    /// Leaves keys, default URL and product definition at whatever the base constructor sets;
    /// callers must configure them on the instance before any method here can build an encrypted
    /// request.
    /// </summary>
    public LicenseAdminClient ()
      : base ()
    {
    }

    /// <summary>
    /// Copies connection settings from an existing license object so the admin client talks to the
    /// same server with the same keys. The implicit base constructor runs first, then the two keys
    /// and default URL are copied, and DefineProduct registers the product identity, including the
    /// GUID later handed to CreateConfiguredServiceClient.
    /// </summary>
    public LicenseAdminClient (QlmLicense license)
    {
      CommunicationEncryptionKey = license.CommunicationEncryptionKey;
      AdminEncryptionKey = license.AdminEncryptionKey;
      DefaultWebServiceUrl = license.DefaultWebServiceUrl;
      // DefineProduct takes the source's EncryptionKey and GUID together with the product fields,
      // so the new instance identifies itself exactly as the source does in later requests.
      DefineProduct (license.ProductID, license.ProductName, license.MajorVersion, license.MinorVersion, 
                     license.EncryptionKey, license.GUID);
    }

    /// <summary>
    /// Shorthand for QueryLicenseData with the license-info table; the dataset and result text come
    /// back unchanged from that method.
    /// </summary>
    public bool GetLicenseInfo2 (string webServiceUrl, out string dataset, out string results)
    {
      return QueryLicenseData (webServiceUrl, "qryLicenseInfo", out dataset, out results);
    }

    /// <summary>
    /// Fetches one table as a dataset string chosen by setType. On the NetCore path the name goes
    /// to GetSchemaForTable as it stands; on the SOAP path a switch maps each known name to its own
    /// request type, for example "qryCustomerInfo" builds a GetCustomersSchemaRequest. A name that
    /// matches no case sends nothing, leaving strWSRespose empty before ParseResults runs.
    /// </summary>
    public bool QueryLicenseData (string webServiceUrl, string setType, out string dataset, out string results)
    {
      // Both out values are set before any work so every exit path, including the catch blocks,
      // returns defined strings.
      dataset = string.Empty;
      results = string.Empty;
      bool bRet = false;
      string strWSRespose = string.Empty;

      try
      {
        // These two calls come before any request is built, so a failure in either is reported by
        // the outer handler and no network call is made.
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          // UseNetCoreServer picks the transport; only the NetCore branch resolves the address
          // through GetWebServiceUrl, while the SOAP branch hands the raw webServiceUrl to
          // CreateConfiguredServiceClient.
          if (UseNetCoreServer (webServiceUrl))
            strWSRespose = QlmLicenseWebServiceExtensions.GetSchemaForTable (this, GetWebServiceUrl (webServiceUrl), setType, ref dataset);
          else
          {
            // The client is configured with the inherited GUID and the enableSoapExtension flag;
            // every SOAP request below also carries QlmWebServiceUtils.soapExtension as its first
            // argument.
            QlmLicenseLib.QlmWebService.QlmService qs = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension);
            switch (setType)
            {
              case "qryLicenseInfo":
              // "<Default>" shares the license-info branch, so callers that pass it get the same
              // table as "qryLicenseInfo".
              case "<Default>":
              {
                // The empty dataset is passed into the request and then replaced by the dataset
                // returned in the response.
                QlmAspService.GetLicenseInfoSchemaRequest param = new QlmAspService.GetLicenseInfoSchemaRequest (QlmWebServiceUtils.soapExtension, dataset);
                // .Result blocks the calling thread until the SOAP call completes, keeping this
                // method synchronous.
                QlmAspService.GetLicenseInfoSchemaResponse wsResponse = qs.GetLicenseInfoSchemaAsync (param).Result;
                strWSRespose = wsResponse.result;
                dataset = wsResponse.dataSet;
                break;
              }
              case "qryCustomerInfo":
              {
                QlmAspService.GetCustomersSchemaRequest param = new QlmAspService.GetCustomersSchemaRequest (QlmWebServiceUtils.soapExtension, dataset);
                QlmAspService.GetCustomersSchemaResponse wsResponse = qs.GetCustomersSchemaAsync (param).Result;
                dataset = wsResponse.dataSet;
                strWSRespose = wsResponse.result;
                break;
              }
              case "qryActivationAttempts":
              {
                QlmAspService.GetActivationAttemptsSchemaRequest param = new QlmAspService.GetActivationAttemptsSchemaRequest (QlmWebServiceUtils.soapExtension, dataset);
                QlmAspService.GetActivationAttemptsSchemaResponse wsResponse = qs.GetActivationAttemptsSchemaAsync (param).Result;
                dataset = wsResponse.dataSet;
                strWSRespose = wsResponse.result;
                break;
              }
              case "qryAnalyticsInstalls":
              {
                QlmAspService.GetAnalyticsInstallsSchemaRequest param = new QlmAspService.GetAnalyticsInstallsSchemaRequest (QlmWebServiceUtils.soapExtension, dataset);
                QlmAspService.GetAnalyticsInstallsSchemaResponse wsResponse = qs.GetAnalyticsInstallsSchemaAsync (param).Result;
                dataset = wsResponse.dataSet;
                strWSRespose = wsResponse.result;
                break;
              }
              case "AuditTrail":
              {
                QlmAspService.GetAuditTrailSchemaRequest param = new QlmAspService.GetAuditTrailSchemaRequest (QlmWebServiceUtils.soapExtension, dataset);
                QlmAspService.GetAuditTrailSchemaResponse wsResponse = qs.GetAuditTrailSchemaAsync (param).Result;
                dataset = wsResponse.dataSet;
                strWSRespose = wsResponse.result;
                break;
              }
              case "qryActivationLog":
              {
                QlmAspService.GetActivationLogSchemaRequest param = new QlmAspService.GetActivationLogSchemaRequest (QlmWebServiceUtils.soapExtension, dataset);
                QlmAspService.GetActivationLogSchemaResponse wsResponse = qs.GetActivationLogSchemaAsync (param).Result;
                dataset = wsResponse.dataSet;
                strWSRespose = wsResponse.result;
                break;
              }
              case "qryLicenseHistoryInfo":
              {
                QlmAspService.GetLicenseHistoryInfoSchemaRequest param = new QlmAspService.GetLicenseHistoryInfoSchemaRequest (QlmWebServiceUtils.soapExtension, dataset);
                QlmAspService.GetLicenseHistoryInfoSchemaResponse wsResponse = qs.GetLicenseHistoryInfoSchemaAsync (param).Result;
                dataset = wsResponse.dataSet;
                strWSRespose = wsResponse.result;
                break;
              }
              case "qryIllegalComputers":
              {
                QlmAspService.GetIllegalComputersSchemaRequest param = new QlmAspService.GetIllegalComputersSchemaRequest (QlmWebServiceUtils.soapExtension, dataset);
                QlmAspService.GetIllegalComputersSchemaResponse wsResponse = qs.GetIllegalComputersSchemaAsync (param).Result;
                dataset = wsResponse.dataSet;
                strWSRespose = wsResponse.result;
                break;
              }
            }
          }
          // ParseResults needs an ILicenseInfo by ref; this fresh instance is discarded, and only
          // the bool result and the parsed results text reach the caller.
          ILicenseInfo l = new LicenseInfo ();
          bRet = ParseResults (strWSRespose, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          // Communication failures are turned into a formatted message that includes the URL, and
          // the method returns false.
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 5, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        // Any other failure, including one raised by EnsureProfessionalApiAllowed, is reported
        // through its plain message and the method returns false.
        results = ex.Message;
        LogEvent (1, 10, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Shorthand for QueryLicenseData with the customer table; output matches the "qryCustomerInfo"
    /// case there.
    /// </summary>
    public bool GetCustomerInfo2 (string webServiceUrl, out string dataset, out string results)
    {
      return QueryLicenseData (webServiceUrl, "qryCustomerInfo", out dataset, out results);
    }

    /// <summary>
    /// Fetches the customer table over SOAP only: unlike QueryLicenseData, there is no
    /// UseNetCoreServer check, so this always builds a SOAP client whatever the URL.
    /// </summary>
    public bool GetCustomers (string webServiceUrl, out string dataSet, out string results)
    {
      dataSet = string.Empty;
      results = string.Empty;
      bool bRet = false;

      try
      {
        string respStr = string.Empty;

        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          QlmLicenseLib.QlmWebService.QlmService qs = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension);
          // The request carries the still-empty dataSet, which the response then replaces.
          QlmAspService.GetCustomersSchemaRequest param = new QlmAspService.GetCustomersSchemaRequest (QlmWebServiceUtils.soapExtension, dataSet);
          QlmAspService.GetCustomersSchemaResponse wsResponse = qs.GetCustomersSchemaAsync (param).Result;
          dataSet = wsResponse.dataSet;
          respStr = wsResponse.result;
          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 15, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 20, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Runs a filtered query: whereClause is encrypted with the admin key before it leaves this
    /// process, and the matching rows come back as a dataset string while the server's status text
    /// goes through ParseResults into results.
    /// </summary>
    public bool GetDataSet (string webServiceUrl, string whereClause, out string dataset, out string results)
    {
      dataset = string.Empty;
      results = string.Empty;
      bool bRet = false;
      string strWSRespose = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          // Encryption uses the inherited encryptionEncoding; the same key and encoding are used
          // for all admin-key parameters in this class.
          string encrWhereClause = wsUtils.Encrypt (whereClause, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer (webServiceUrl))
            strWSRespose = QlmLicenseWebServiceExtensions.GetDataSetSchemaBySql (this, GetWebServiceUrl (webServiceUrl), encrWhereClause, ref dataset);
          else
          {
            QlmLicenseLib.QlmWebService.QlmService qs = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension);
            QlmAspService.GetDataSetSchemaRequest param = new QlmAspService.GetDataSetSchemaRequest (QlmWebServiceUtils.soapExtension, encrWhereClause, dataset);
            QlmAspService.GetDataSetSchemaResponse wsResponse = qs.GetDataSetSchemaAsync (param).Result;
            dataset = wsResponse.dataSet;
            strWSRespose = wsResponse.result;
          }

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (strWSRespose, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 182, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 183, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Looks up licenses whose IP_Address equals ipAddress. The clause is built here, the dataset
    /// is fetched through GetDataSetEx2, and only when ParseResults accepts the response is the
    /// dataset turned into a list. devices stays null on any failure, so callers must check it
    /// before use.
    /// </summary>
    public bool GetLicensesByIpAddress (string webServiceUrl, string ipAddress, out cr.List<ILicenseInfo> devices, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      // Null marks "no list"; it is replaced only after a successful parse.
      devices = null;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string dataSet = string.Empty;
          // Single quotes are doubled so the address stays one SQL string literal, e.g. "a'b"
          // becomes " IP_Address='a''b' "; a null address yields an empty literal.
          String whereClause = " IP_Address='" + (ipAddress ?? string.Empty).Replace ("'", "''") + "' ";

          // The numeric and empty-string arguments are passed through as they stand; the server
          // status text arrives in respStr and the rows in dataSet.
          GetDataSetEx2 (webServiceUrl, "qryLicenseInfo", whereClause, 1, string.Empty, string.Empty, ref dataSet, out respStr);

          ILicenseInfo l = new LicenseInfo ();

          // When this parse succeeds, LoadLicenseInfoListFromDataset overwrites results with its
          // own message, so the server text is lost on that path.
          if (ParseResults (respStr, ref l, ref results))
            devices = LicenseInfo.LoadLicenseInfoListFromDataset (dataSet, out results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 175, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 180, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Sends the template bytes to the server. The encrypted parameter is the operation name itself
    /// under the admin key, while the byte array is passed exactly as given.
    /// </summary>
    public bool UploadEmailTemplates (string webServiceUrl, Byte[] emailTemplates, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {                   
          // Encrypting a fixed operation name gives the server a value it can decrypt with the
          // admin key to check that both sides share it.
          string encrParam = wsUtils.Encrypt ("UploadEmailTemplates", wsUtils.AdminEncryptionKey, encryptionEncoding);
        
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.UploadEmailTemplates (this, GetWebServiceUrl (webServiceUrl), encrParam, emailTemplates);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).UploadEmailTemplatesAsync (
                                             QlmWebServiceUtils.soapExtension, encrParam, emailTemplates).Result.result;

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 25, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 30, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Fetches the templates into the caller's array. On the SOAP path the current array is sent in
    /// the request and replaced by the response's array; on the NetCore path the helper receives it
    /// by ref. On failure the array keeps whatever it held before.
    /// </summary>
    public bool DownloadEmailTemplates (string webServiceUrl, ref Byte[] emailTemplates, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          // Same shape as the upload: the operation name encrypted with the admin key stands in
          // for a parameter.
          string encrParam = wsUtils.Encrypt ("DownloadEmailTemplates", wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.DownloadEmailTemplates (this, GetWebServiceUrl (webServiceUrl), encrParam, ref emailTemplates);
          else
          {
            var ws_service = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension);
            var param = new QlmAspService.DownloadEmailTemplatesRequest (QlmWebServiceUtils.soapExtension, encrParam, emailTemplates);
            var resp = ws_service.DownloadEmailTemplatesAsync (param).Result;
            emailTemplates = resp.emailTemplates;
            respStr = resp.result;
          }

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 35, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 40, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Fetches the list of template names as a single string into the caller's ref variable,
    /// following the same request, replace and parse steps as DownloadEmailTemplates.
    /// </summary>
    public bool DownloadEmailTemplatesNames (string webServiceUrl, ref string emailTemplatesNames, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrParam = wsUtils.Encrypt ("DownloadEmailTemplatesNames", wsUtils.AdminEncryptionKey, encryptionEncoding);
          
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.DownloadEmailTemplatesNames (this, GetWebServiceUrl (webServiceUrl), encrParam, ref emailTemplatesNames);
          else
          {
            var ws_service = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension);
            var param = new QlmAspService.DownloadEmailTemplatesNamesRequest (QlmWebServiceUtils.soapExtension, encrParam, emailTemplatesNames);
            var resp = ws_service.DownloadEmailTemplatesNamesAsync (param).Result;
            // The caller's string is overwritten only after the SOAP call returns; a failed call
            // leaves its earlier value.
            emailTemplatesNames = resp.emailTemplatesNames;
            respStr = resp.result;
          }

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 35, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 40, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Asks the server to send an email. Only mailInfoBlockName is encrypted with the admin key;
    /// the address and template name travel as given.
    /// </summary>
    public bool SendMail (string webServiceUrl, string mailInfoBlockName, string emailAddress, string emailTemplate, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrParam = wsUtils.Encrypt (mailInfoBlockName, wsUtils.AdminEncryptionKey, encryptionEncoding);
       
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.SendMail (this, GetWebServiceUrl (webServiceUrl), encrParam, emailAddress, emailTemplate);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).SendMailAsync (QlmWebServiceUtils.soapExtension, encrParam, 
                                                                              emailAddress, emailTemplate).Result.result;

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 35, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 40, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Asks the server to reset mobile app sessions, passing validityPeriod encrypted with the
    /// admin key.
    /// </summary>
    public bool ResetMobileAppSessions (string webServiceUrl, string validityPeriod, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrParam = wsUtils.Encrypt (validityPeriod, wsUtils.AdminEncryptionKey, encryptionEncoding);
          
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.MobileAppResetSessions (this, GetWebServiceUrl (webServiceUrl), encrParam);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).MobileAppResetSessionsAsync (encrParam).Result;

          ILicenseInfo l = new LicenseInfo ();
          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 25, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 30, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Returns a string rather than a bool: empty on success, otherwise error text. The out results
    /// receives the raw server response, while the returned respStr receives the parsed message,
    /// which is cleared when ParseResults succeeds. Example: a response that parses as success
    /// returns "" with results holding the raw text.
    /// </summary>
    public string UpgradeDatabase (string webServiceUrl, string tableName, ERepairOptions repairOptions, out string results)
    {
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          if (UseNetCoreServer (webServiceUrl))
            results = QlmLicenseWebServiceExtensions.UpgradeDatabaseEx (this, GetWebServiceUrl (webServiceUrl), tableName, (int)repairOptions);
          else
          {
            QlmLicenseLib.QlmWebService.QlmService qs = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension);
            try
            {
              // The extended call sends repairOptions as an int; .Result wraps task failures in
              // AggregateException, which is why the fallback below catches that type.
              results = qs.UpgradeDatabaseExAsync (QlmWebServiceUtils.soapExtension, tableName, (int)repairOptions).Result.response;
            }
            catch (AggregateException ae)
            {
              // When the wrapped failure's HRESULT equals this value, the older call without
              // repair options is tried instead; any other AggregateException leaves results empty
              // and the empty string goes to ParseResults.
              if (System.Runtime.InteropServices.Marshal.GetHRForException (ae) == unchecked((int)0x80131500))
                results = qs.UpgradeDatabaseAsync (QlmWebServiceUtils.soapExtension, tableName).Result.response;
            }
          }

          ILicenseInfo l = new LicenseInfo ();
          // ParseResults writes its message into respStr; on success that message is discarded so
          // the empty string signals success to the caller.
          if (ParseResults (results, ref l, ref respStr))
            respStr = string.Empty;
        }
        catch (System.Net.WebException ex)
        {
          // Unlike most methods here, communication errors are returned as the bare exception
          // message, not through ConstructErrorResponse.
          respStr = ex.Message;
          LogEvent (1, 45, QlmAdminLicenseStr, respStr);
        }
      }
      catch (System.Exception ex)
      {
        respStr = ex.Message;
        LogEvent (1, 50, QlmAdminLicenseStr, respStr);
      }

      return respStr;
    }

    /// <summary>
    /// Deletes activation attempts for the named table, sending the table name encrypted with the
    /// admin key; the SOAP response text is read from .response rather than .result.
    /// </summary>
    public bool DeleteActivationAttempts (string webServiceUrl, string dataSetTableName, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrParam = wsUtils.Encrypt (dataSetTableName, wsUtils.AdminEncryptionKey, encryptionEncoding);
          
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.DeleteActivationAttempts (this, GetWebServiceUrl (webServiceUrl), encrParam);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).DeleteActivationAttemptsAsync (
                                             QlmWebServiceUtils.soapExtension, encrParam).Result.response;

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 55, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 60, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Deletes one activation attempt by ID. The int is converted with ToString before encryption,
    /// e.g. 42 is sent as the encrypted text "42".
    /// </summary>
    public bool DeleteActivationAttempt (string webServiceUrl, int activationID, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrParam = wsUtils.Encrypt (activationID.ToString (), wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.DeleteActivationAttempt (this, GetWebServiceUrl (webServiceUrl), encrParam);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).DeleteActivationAttemptAsync (
                                             QlmWebServiceUtils.soapExtension, encrParam).Result.response;

          ILicenseInfo l = new LicenseInfo ();
          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 55, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 60, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Deletes events for the named table, with the same encrypt, send and parse steps as
    /// DeleteActivationAttempts.
    /// </summary>
    public bool DeleteEvents (string webServiceUrl, string dataSetTableName, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrParam = wsUtils.Encrypt (dataSetTableName, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.DeleteEvents (this, GetWebServiceUrl (webServiceUrl), encrParam);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).DeleteEventsAsync (QlmWebServiceUtils.soapExtension,
                                                                        encrParam).Result.response;

          ILicenseInfo l = new LicenseInfo ();
          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 65, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 70, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Deletes audit trail entries for the named table; only the table name is encrypted.
    /// </summary>
    public bool DeleteAuditTrail (string webServiceUrl, string dataSetTableName, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrParam = wsUtils.Encrypt (dataSetTableName, wsUtils.AdminEncryptionKey, encryptionEncoding);
          
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.DeleteAuditTrail (this, GetWebServiceUrl (webServiceUrl), encrParam);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).DeleteAuditTrailAsync (
                                             QlmWebServiceUtils.soapExtension, encrParam).Result.response;

          ILicenseInfo l = new LicenseInfo ();
          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 65, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 70, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Writes one audit entry. Only includeAffectedItems is encrypted with the admin key; userName,
    /// auditMessage and auditType are sent as given.
    /// </summary>
    public bool LogToAuditTrail (string webServiceUrl, string includeAffectedItems, string userName, string auditMessage,
                                 int auditType, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrParam = wsUtils.Encrypt (includeAffectedItems, wsUtils.AdminEncryptionKey, encryptionEncoding);
          
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.LogToAuditTrail (this, GetWebServiceUrl (webServiceUrl), encrParam, 
                                                                   userName, auditMessage, auditType);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).LogToAuditTrailAsync (QlmWebServiceUtils.soapExtension, 
                                              encrParam, userName, auditMessage, auditType).Result.response;

          ILicenseInfo l = new LicenseInfo ();
          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 165, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 170, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Asks the server to check its database connection. No argument is encrypted, so this call
    /// does not depend on the admin key; the server text comes from .results and goes through
    /// ParseResults.
    /// </summary>
    public bool ValidateDbConnection (string webServiceUrl, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string strResults = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {          
          if (UseNetCoreServer (webServiceUrl))
            strResults = QlmLicenseWebServiceExtensions.ValidateDbConnection (this, GetWebServiceUrl (webServiceUrl));
          else
            strResults = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).ValidateDbConnectionAsync (QlmWebServiceUtils.soapExtension).Result.results;

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (strResults, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 75, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 80, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Asks the server to check its library installation, with the same no-argument request and
    /// parse steps as ValidateDbConnection.
    /// </summary>
    public bool ValidateQlmDll (string webServiceUrl, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string strResults = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          if (UseNetCoreServer (webServiceUrl))
            strResults = QlmLicenseWebServiceExtensions.ValidateQlmDll (this, GetWebServiceUrl (webServiceUrl));
          else
            strResults = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).ValidateQlmDllAsync (QlmWebServiceUtils.soapExtension).Result.results;

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (strResults, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 85, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 90, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Asks the server to check its products file, with the same no-argument request and parse
    /// steps as ValidateDbConnection.
    /// </summary>
    public bool ValidateProductsXml (string webServiceUrl, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string strResults = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {                  
          if (UseNetCoreServer (webServiceUrl))
            strResults = QlmLicenseWebServiceExtensions.ValidateProductsXml (this, GetWebServiceUrl (webServiceUrl));
          else
            strResults = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).ValidateProductsXmlAsync (QlmWebServiceUtils.soapExtension).Result.results;
          
          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (strResults, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 95, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 100, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Checks the two supplied keys against the server's. Each key is encrypted under its own value
    /// rather than under the admin key, so this check does not use wsUtils.AdminEncryptionKey.
    /// </summary>
    public bool ValidateEncryption (string webServiceUrl, string communicationEncryptionKey, string encryptionKey, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string strResults = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrCommunicationEncryptionKey = wsUtils.Encrypt (communicationEncryptionKey, communicationEncryptionKey, encryptionEncoding);
          string encrEncryptionKey = wsUtils.Encrypt (encryptionKey, encryptionKey, encryptionEncoding);

          if (UseNetCoreServer (webServiceUrl))
            strResults = QlmLicenseWebServiceExtensions.ValidateEncryption (this, GetWebServiceUrl (webServiceUrl),
                                                       encrCommunicationEncryptionKey, encrEncryptionKey);
          else
            strResults = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).ValidateEncryptionAsync (QlmWebServiceUtils.soapExtension,
                                                                          encrCommunicationEncryptionKey, encrEncryptionKey).Result.results;

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (strResults, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 105, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 110, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Returns the server's count of portal CALs, or -1 when no count was received. The local
    /// machine name is encrypted with the admin key and sent along; results holds the parsed server
    /// text or the error message.
    /// </summary>
    public int GetNumberOfPortalCALs (string webServiceUrl, out string results)
    {
      results = string.Empty;
      string respStr = string.Empty;
      // -1 is the value returned when a failure happens before the server supplies a count.
      int counter = -1;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrAppMachineName = wsUtils.Encrypt (Environment.MachineName, wsUtils.AdminEncryptionKey, encryptionEncoding);
          // On the NetCore path the helper writes the count through ref; on the SOAP path the
          // count is sent in the request and replaced by numberOfPortalCALs.
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.GetNumberOfPortalCALs (this, GetWebServiceUrl (webServiceUrl), encrAppMachineName, ref counter);
          else
          {
            QlmLicenseLib.QlmWebService.QlmService qs = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension);
            QlmAspService.GetNumberOfPortalCALsRequest param = 
              new QlmAspService.GetNumberOfPortalCALsRequest (QlmWebServiceUtils.soapExtension, encrAppMachineName, counter);
            QlmAspService.GetNumberOfPortalCALsResponse wsResponse = qs.GetNumberOfPortalCALsAsync (param).Result;
            counter = wsResponse.numberOfPortalCALs;
            respStr = wsResponse.result;
          }

          ILicenseInfo l = new LicenseInfo ();
          // The bool from ParseResults is not used: the returned count is whatever the server
          // sent, and callers must read results to learn whether the call succeeded.
          ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 115, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 120, QlmAdminLicenseStr, results);
      }

      return counter;
    }

    /// <summary>
    /// Releases a portal license key on the server; the key is encrypted with the admin key and the
    /// server text is parsed into results.
    /// </summary>
    public bool ReleasePortalLicenseKey (string webServiceUrl, string licenseKey, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrLicenseKey = wsUtils.Encrypt (licenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
          
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.ReleasePortalLicenseKey (this, GetWebServiceUrl (webServiceUrl), encrLicenseKey);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).ReleasePortalLicenseKeyAsync (
                                              QlmWebServiceUtils.soapExtension, encrLicenseKey).Result.result;

          ILicenseInfo l = new LicenseInfo ();
          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 125, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 130, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Releases the portal CAL held by machineName; unlike GetNumberOfPortalCALs, the name comes
    /// from the caller, not from the local machine.
    /// </summary>
    public bool ReleasePortalCAL (string webServiceUrl, string machineName, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrMachineName = wsUtils.Encrypt (machineName, wsUtils.AdminEncryptionKey, encryptionEncoding);
          
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.ReleasePortalCAL (this, GetWebServiceUrl (webServiceUrl), encrMachineName);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).ReleasePortalCALAsync (
                                              QlmWebServiceUtils.soapExtension, encrMachineName).Result.result;

          ILicenseInfo l = new LicenseInfo ();
          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 135, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 140, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Activates a portal license key and lets ParseResults fill the caller's licInfo. There is no
    /// message output: the parsed text and any error text stay in locals and reach only the log, so
    /// the bool and licInfo are the caller's whole result.
    /// </summary>
    public bool ActivatePortalLicenseKey (string webServiceUrl, string licenseKey, ref ILicenseInfo licInfo)
    {
      bool bRet = false;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrLicenseKey = wsUtils.Encrypt (licenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.ActivatePortalLicenseKey (this, GetWebServiceUrl (webServiceUrl), encrLicenseKey);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).ActivatePortalLicenseKeyAsync (
                                              QlmWebServiceUtils.soapExtension, encrLicenseKey).Result.result;

          // The parsed message is kept local because this method's signature has no results
          // parameter.
          string results = string.Empty;
          bRet = ParseResults (respStr, ref licInfo, ref results);
        }
        catch (System.Net.WebException ex)
        {
          string results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 145, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        LogEvent (1, 150, QlmAdminLicenseStr, ex.Message);
      }

      return bRet;
    }

    /// <summary>
    /// Activates an extension license for the given product, seat count and trial length. licInfo
    /// is null until a response has arrived, so any failure before parsing returns false with
    /// licInfo still null; error text goes only to the log.
    /// </summary>
    public bool ActivateExtensionLicense (string webServiceUrl, string licenseKey, string productCode, int licensesNum, int trialDays,
                                      int callingModuleId, string appGuid, out ILicenseInfo licInfo)
    {
      bool bRet = false;
      string results = string.Empty;
      string respStr = string.Empty;

      licInfo = null;
      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrLicenseKey = wsUtils.Encrypt (licenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.ActivateExtensionLicense (this, GetWebServiceUrl (webServiceUrl), 
                                                                               encrLicenseKey, productCode, licensesNum, trialDays,
                                                                               callingModuleId, appGuid);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).ActivateExtensionLicenseAsync (
                                                                                QlmWebServiceUtils.soapExtension, encrLicenseKey, productCode,
                                                                                licensesNum, trialDays, callingModuleId, appGuid).Result.result;

          // A new LicenseInfo is created only here, after the server call, so a non-null licInfo
          // means a response was parsed.
          licInfo = new LicenseInfo ();
          bRet = ParseResults (respStr, ref licInfo, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 145, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 150, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Validates an extension license key. licInfo is created before any work so both failure
    /// handlers can record ErrorMessage and ServerErrorCode in it, and the caller always gets a
    /// non-null object.
    /// </summary>
    public bool ValidateExtensionLicense (string webServiceUrl, string extensionLicenseKey, string productCode, int licensesNum, int trialDays, 
                                                 int callingModuleId, string appGuid, out ILicenseInfo licInfo)
    {
      bool bRet = false;
      string results = string.Empty;
      string respStr = string.Empty;

      licInfo = new LicenseInfo ();
      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          // This key is encrypted with CommunicationEncryptionKey, not the admin key used by the
          // activation methods above.
          string encrLicenseKey = wsUtils.Encrypt (extensionLicenseKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.ValidateExtensionLicense (this, GetWebServiceUrl (webServiceUrl), encrLicenseKey, productCode, 
                                                                               licensesNum, trialDays, callingModuleId, appGuid);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).ValidateExtensionLicenseAsync (
                                                                                QlmWebServiceUtils.soapExtension, encrLicenseKey, productCode, 
                                                                                licensesNum, trialDays, callingModuleId, appGuid).Result.result;

          results = string.Empty;
          bRet = ParseResults (respStr, ref licInfo, ref results);
        }
        catch (System.Net.WebException ex)
        {          
          LogEvent (1, 146, QlmAdminLicenseStr, ex.Message);
          licInfo.ErrorMessage = ex.Message;
          // Both failure paths set ConnectionToServer_Error, so callers cannot tell a
          // communication failure from any other exception by the code alone.
          licInfo.ServerErrorCode = EServerErrorCode.ConnectionToServer_Error;
        }
      }
      catch (System.Exception ex)
      {
        licInfo.ErrorMessage = ex.Message;
        licInfo.ServerErrorCode = EServerErrorCode.ConnectionToServer_Error;
        LogEvent (1, 150, QlmAdminLicenseStr, ex.Message);
      }

      return bRet;
    }

    /// <summary>
    /// Activates portal CALs for machineName and fills the caller's licInfo through ParseResults.
    /// Errors are written to licInfo.ErrorMessage, so licInfo must be non-null when passed in.
    /// </summary>
    public bool ActivatePortalCALs (string webServiceUrl, string machineName, ref ILicenseInfo licInfo)
    {
      bool bRet = false;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrMachineName = wsUtils.Encrypt (machineName, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.ActivatePortalCALs (this, GetWebServiceUrl (webServiceUrl), encrMachineName);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).ActivatePortalCALsAsync (
                                              QlmWebServiceUtils.soapExtension, encrMachineName).Result.result;

          string results = string.Empty;
          bRet = ParseResults (respStr, ref licInfo, ref results);
        }
        catch (System.Net.WebException ex)
        {
          // The formatted communication error is stored in licInfo, which is this method's only
          // channel for error text.
          licInfo.ErrorMessage = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 155, QlmAdminLicenseStr, licInfo.ErrorMessage);
        }
      }
      catch (System.Exception ex)
      {
        licInfo.ErrorMessage = ex.Message;
        LogEvent (1, 160, QlmAdminLicenseStr, licInfo.ErrorMessage);
      }

      return bRet;
    }

    /// <summary>
    /// Reads every license settings template from the LicenseSettingsTemplates table. The returned
    /// list is never null: it is empty on any failure and holds one entry per row of the first
    /// table when the response parses.
    /// </summary>
    public cr.List<QlmLicenseSettingsTemplate> GetLicenseSettingsTemplates (string webServiceUrl, out string results)
    {
      results = string.Empty;
      string respStr = string.Empty;
      var templIntfs = new cr.List<QlmLicenseSettingsTemplate> ();

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string dataset = string.Empty;
          // An empty where clause requests the whole table; the rows arrive in dataset and the
          // server status text in respStr.
          GetDataSetEx (webServiceUrl, "LicenseSettingsTemplates", string.Empty, ref dataset, out respStr);

          ILicenseInfo l = new LicenseInfo ();
          if (ParseResults (respStr, ref l, ref results))
          {
            // Each check below stops quietly on empty XML, a failed load, no tables or no rows,
            // returning the empty list with results still holding the successful parse text.
            if (!string.IsNullOrEmpty (dataset))
            {
              // Only the first table of the loaded dataset is read; any further tables are
              // ignored.
              var ds = QlmXmlUtils.LoadDataSetFromXml (dataset);
              if (ds != null)
              {
                if (ds.Tables.Count > 0)
                {
                  var tbl = ds.Tables[0];
                  if (tbl.Rows.Count > 0)
                  {
                    var rows = tbl.Rows;
                    if (rows != null)
                    {
                      foreach (System.Data.DataRow row in rows)
                      {
                        var templIntf = new QlmLicenseSettingsTemplate ();
                        // The cast unboxes the column value, so it must hold an Int32; a DBNull or
                        // other type throws InvalidCastException, which the outer handler reports,
                        // and the list keeps the rows already added.
                        templIntf.TemplateID = (int)row["TemplateID"];
                        templIntf.TemplateName = row["TemplateName"].ToString ();
                        templIntf.TemplateCategory = row["TemplateCategory"].ToString ();
                        templIntf.LicenseInfo = row["LicenseInfo"].ToString ();
                        templIntfs.Add (templIntf);
                      }
                    }
                  }
                }
              }
            }
          }
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 35, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 40, QlmAdminLicenseStr, results);
      }

      return templIntfs;
    }

    /// <summary>
    /// Adds a template. Only TemplateName is encrypted with the admin key; the category and license
    /// info travel as given, and TemplateID is not sent because the server side assigns it.
    /// </summary>
    public bool AddLicenseSettingsTemplate (string webServiceUrl, QlmLicenseSettingsTemplate settTemplate, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrParam = wsUtils.Encrypt (settTemplate.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.AddLicenseSettingsTemplate (this, GetWebServiceUrl (webServiceUrl), 
                                                                                encrParam, settTemplate.TemplateCategory,
                                                                                settTemplate.LicenseInfo);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).AddLicenseSettingsTemplateAsync (
                                          QlmWebServiceUtils.soapExtension, encrParam, settTemplate.TemplateCategory, 
                                          settTemplate.LicenseInfo).Result.response;

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 35, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 40, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Updates a template, sending TemplateID with the encrypted name so the server can find the
    /// row; the category and license info are sent as given.
    /// </summary>
    public bool UpdateLicenseSettingsTemplate (string webServiceUrl, QlmLicenseSettingsTemplate settTemplate, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrParam = wsUtils.Encrypt (settTemplate.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.UpdateLicenseSettingsTemplate (this, GetWebServiceUrl (webServiceUrl),
                                                                                    encrParam, settTemplate.TemplateID,
                                                                                    settTemplate.TemplateCategory,
                                                                                    settTemplate.LicenseInfo);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).UpdateLicenseSettingsTemplateAsync (
                                            QlmWebServiceUtils.soapExtension, encrParam, settTemplate.TemplateID,
                                            settTemplate.TemplateCategory, settTemplate.LicenseInfo).Result.response;

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 35, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 40, QlmAdminLicenseStr, results);
      }

      return bRet;
    }

    /// <summary>
    /// Deletes a template, sending both the encrypted TemplateName and the TemplateID; the category
    /// and license info are not sent.
    /// </summary>
    public bool DeleteLicenseSettingsTemplate (string webServiceUrl, QlmLicenseSettingsTemplate settTemplate, out string results)
    {
      bool bRet = false;
      results = string.Empty;
      string respStr = string.Empty;

      try
      {
        DisplayNagDialog ();

        EnsureProfessionalApiAllowed (webServiceUrl);
        try
        {
          string encrParam = wsUtils.Encrypt (settTemplate.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);
          if (UseNetCoreServer (webServiceUrl))
            respStr = QlmLicenseWebServiceExtensions.DeleteLicenseSettingsTemplate (this, GetWebServiceUrl (webServiceUrl), 
                                                                                    encrParam, settTemplate.TemplateID);
          else
            respStr = CreateConfiguredServiceClient (webServiceUrl, GUID, enableSoapExtension).DeleteLicenseSettingsTemplateAsync (
                                              QlmWebServiceUtils.soapExtension, encrParam, settTemplate.TemplateID).Result.response;

          ILicenseInfo l = new LicenseInfo ();

          bRet = ParseResults (respStr, ref l, ref results);
        }
        catch (System.Net.WebException ex)
        {
          results = ConstructErrorResponse (Resources.ServerCommunicationError_Process, ex, webServiceUrl);
          LogEvent (1, 35, QlmAdminLicenseStr, results);
        }
      }
      catch (System.Exception ex)
      {
        results = ex.Message;
        LogEvent (1, 40, QlmAdminLicenseStr, results);
      }

      return bRet;
    }
}
