/*
 * Runs administrative operations against a remote license server, one public method per operation,
 * each reporting failure through its return value and error text instead of throwing. Every method
 * takes the same path: DisplayNagDialog and ValidateOnWebService run first, a payload is usually
 * encoded with wsUtils.EncodeRequestData under AdminEncryptionKey, UseNetCoreServer picks a
 * QlmLicenseWebServiceExtensions call or a new SOAP QlmService client, and the reply string goes
 * to ParseResults. WebException failures get text from ConstructErrorResponse, other exceptions
 * their ToString or Message, and both go to LogEvent. Keys, GUID, enableSoapExtension and
 * encryptionEncoding come from inherited QlmLicense state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Net;

using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
  /// <summary>
  /// Adds no fields of its own beyond the log source name. Every operation reads the inherited key,
  /// product and endpoint settings, so those must be in place, either through the copying
  /// constructor or by the caller, before any method is called.
  /// </summary>
  internal class WebServiceLicense : QlmLicense
  {
    /// <summary>
    /// Used as the LogEvent source by FindLicensesByIpAddress, the portal activation methods and
    /// the extension license methods. The other methods pass their own literal names instead.
    /// </summary>
    private const string ClassName = "QlmAdminLicense";

    /// <summary>
    /// Leaves every inherited setting at its default. The encryption keys, GUID and product
    /// definition then have to be set on the instance before the first request is built.
    /// </summary>
    public WebServiceLicense()
    {
    }

    /// <summary>
    /// Copies the communication key, the admin key and the default URL first, then calls
    /// DefineProduct with the source license's product ID, name, version, encryption key and GUID.
    /// The result is a client that encodes requests and identifies itself exactly as the given
    /// license does.
    /// </summary>
    public WebServiceLicense(QlmLicense adminLicense)
    {
      CommunicationEncryptionKey = adminLicense.CommunicationEncryptionKey;
      AdminEncryptionKey = adminLicense.AdminEncryptionKey;
      DefaultWebServiceUrl = adminLicense.DefaultWebServiceUrl;
      DefineProduct(adminLicense.ProductID, adminLicense.ProductName, adminLicense.MajorVersion, adminLicense.MinorVersion, adminLicense.EncryptionKey, adminLicense.GUID);
    }

    /// <summary>
    /// Delegates to QueryDataSet with the table name "qryLicenseInfo"; the returned flag, dataset
    /// text and error text are those of that call.
    /// </summary>
    public bool GetLicenseInfoSchema(string webServiceUrl, out string dataSet, out string errorMessage)
    {
      return QueryDataSet(webServiceUrl, "qryLicenseInfo", out dataSet, out errorMessage);
    }

    /// <summary>
    /// Fetches one table as dataset text. On the .NET Core path the table name goes straight to
    /// GetTableData. On the SOAP path only the names in the switch below send a request; any other
    /// name, including null, leaves results empty, and the outcome then rests on how ParseResults
    /// treats an empty string.
    /// </summary>
    public bool QueryDataSet(string webServiceUrl, string table, out string dataSet, out string errorMessage)
    {
      // Out parameters are set before the try, so callers see empty strings rather than unassigned
      // values when an exception is caught.
      dataSet = string.Empty;
      errorMessage = string.Empty;
      bool succeeded = false;
      string results = string.Empty;

      try
      {
        // Both calls sit outside the inner try, so anything they throw, including a WebException,
        // is handled by the outer catch and logged with code 10 rather than 5.
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          // Chooses the transport from the URL. GetWebServiceUrl gives the address passed to the
          // extension call, while the SOAP client is built from the raw webServiceUrl.
          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.GetTableData(this, GetWebServiceUrl(webServiceUrl), table, ref dataSet);
          }
          else
          {
            // A new SOAP client is created on every call and is not kept on the instance. The GUID
            // and enableSoapExtension flag are the inherited values.
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

            if (table != null)
            {
              // Two names, "qryLIC_LicenseInfo" and "qryLIC_Lics", share the license info schema
              // request. Each other case maps to exactly one schema operation, and every case
              // copies the reply's result and dataSet strings.
              switch (table)
              {
                case "qryLIC_LicenseInfo":
                case "qryLIC_Lics":
                  {
                    // The request carries dataSet, which is still the empty string set at the top.
                    // The response's dataSet then replaces it.
                    QlmAspService.GetLicenseInfoSchemaRequest request = new QlmAspService.GetLicenseInfoSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    // Reading .Result blocks until the SOAP call finishes. A failed call surfaces
                    // as an AggregateException, which the outer catch handles rather than the
                    // WebException catch.
                    QlmAspService.GetLicenseInfoSchemaResponse response = service.GetLicenseInfoSchemaAsync(request).Result;
                    results = response.result;
                    dataSet = response.dataSet;
                    break;
                  }
                case "qrySYS_Customers":
                  {
                    QlmAspService.GetCustomersSchemaRequest request = new QlmAspService.GetCustomersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    QlmAspService.GetCustomersSchemaResponse response = service.GetCustomersSchemaAsync(request).Result;
                    results = response.result;
                    dataSet = response.dataSet;
                    break;
                  }
                case "qryLIC_Acts":
                  {
                    QlmAspService.GetActivationAttemptsSchemaRequest request = new QlmAspService.GetActivationAttemptsSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    QlmAspService.GetActivationAttemptsSchemaResponse response = service.GetActivationAttemptsSchemaAsync(request).Result;
                    dataSet = response.dataSet;
                    results = response.result;
                    break;
                  }
                case "qrySYS_AnalyticsInstalls":
                  {
                    QlmAspService.GetAnalyticsInstallsSchemaRequest request = new QlmAspService.GetAnalyticsInstallsSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    QlmAspService.GetAnalyticsInstallsSchemaResponse response = service.GetAnalyticsInstallsSchemaAsync(request).Result;
                    results = response.result;
                    dataSet = response.dataSet;
                    break;
                  }
                case "qryLIC_AuditTrail":
                  {
                    QlmAspService.GetAuditTrailSchemaRequest request = new QlmAspService.GetAuditTrailSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    QlmAspService.GetAuditTrailSchemaResponse response = service.GetAuditTrailSchemaAsync(request).Result;
                    dataSet = response.dataSet;
                    results = response.result;
                    break;
                  }
                case "qrySYS_LicenseHistoryInfo":
                  {
                    QlmAspService.GetLicenseHistoryInfoSchemaRequest request = new QlmAspService.GetLicenseHistoryInfoSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    QlmAspService.GetLicenseHistoryInfoSchemaResponse response = service.GetLicenseHistoryInfoSchemaAsync(request).Result;
                    dataSet = response.dataSet;
                    results = response.result;
                    break;
                  }
                case "qrySYS_IllegalComputers":
                  {
                    QlmAspService.GetIllegalComputersSchemaRequest request = new QlmAspService.GetIllegalComputersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    QlmAspService.GetIllegalComputersSchemaResponse response = service.GetIllegalComputersSchemaAsync(request).Result;
                    dataSet = response.dataSet;
                    results = response.result;
                    break;
                  }
                case "qrySYSActivationLog":
                  {
                    QlmAspService.GetActivationLogSchemaRequest request = new QlmAspService.GetActivationLogSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    QlmAspService.GetActivationLogSchemaResponse response = service.GetActivationLogSchemaAsync(request).Result;
                    dataSet = response.dataSet;
                    results = response.result;
                    break;
                  }
              }
            }
          }

          // ParseResults needs a LicenseInfo to fill, but only its return flag and the
          // errorMessage it may write are used. The instance is discarded afterwards.
          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          // Builds the user-facing text from the LocalizedString28 resource, the exception and the
          // URL. The raw exception is not returned to the caller.
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 5, "GetDataSet", errorMessage);
        }
      }
      catch (Exception ex)
      {
        // ToString includes the exception type and stack trace, so callers get more detail here
        // than in the WebException branch.
        errorMessage = ex.ToString();
        LogEvent(1, 10, "GetDataSet", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Delegates to QueryDataSet with "qrySYS_Customers". On the SOAP path that name selects the
    /// customers schema request.
    /// </summary>
    public bool QueryLicenseInfo(string webServiceUrl, out string dataSet, out string errorMessage)
    {
      return QueryDataSet(webServiceUrl, "qrySYS_Customers", out dataSet, out errorMessage);
    }

    /// <summary>
    /// Always uses the SOAP client; there is no UseNetCoreServer branch here, unlike QueryDataSet.
    /// </summary>
    public bool QueryCustomersSchema(string webServiceUrl, out string dataSet, out string errorMessage)
    {
      dataSet = string.Empty;
      errorMessage = string.Empty;
      bool succeeded = false;

      try
      {
        string results = string.Empty;
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
          // As in QueryDataSet, the request is sent with an empty dataSet, which the response then
          // replaces.
          QlmAspService.GetCustomersSchemaRequest request = new QlmAspService.GetCustomersSchemaRequest(QlmWebServiceUtils.soapExtension, dataSet);
          QlmAspService.GetCustomersSchemaResponse response = service.GetCustomersSchemaAsync(request).Result;
          dataSet = response.dataSet;
          results = response.result;

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          // The log source text comes from the string table entry 2584 instead of a literal.
          LogEvent(1, 15, StringTable.GetResourceString(2584), errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 20, StringTable.GetResourceString(2584), errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Sends a caller-supplied SQL text and returns the resulting dataset text. The SQL string
    /// itself is the encoded payload, not a separate parameter.
    /// </summary>
    public bool QueryDataSetSchema(string webServiceUrl, string sql, out string dataSet, out string errorMessage)
    {
      dataSet = string.Empty;
      errorMessage = string.Empty;
      bool succeeded = false;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          // The SQL is encoded with the admin key before either transport sees it. Both branches
          // then send only this encoded form.
          string pswd = wsUtils.EncodeRequestData(sql, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.RunSqlQuery(this, GetWebServiceUrl(webServiceUrl), pswd, ref dataSet);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            // dataSet is empty here and comes back filled in the response, as with the schema
            // queries.
            QlmAspService.GetDataSetSchemaRequest getDataSetSchemaRequest = new QlmAspService.GetDataSetSchemaRequest(QlmWebServiceUtils.soapExtension, pswd, dataSet);
            QlmAspService.GetDataSetSchemaResponse getDataSetSchemaResponse = service.GetDataSetSchemaAsync(getDataSetSchemaRequest).Result;
            dataSet = getDataSetSchemaResponse.dataSet;
            results = getDataSetSchemaResponse.result;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 182, "GetDataSet", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 183, "GetDataSet", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Returns the licenses whose IP_Address column equals ipAddress. liList stays null unless both
    /// the query reply and the dataset load succeed.
    /// </summary>
    public bool FindLicensesByIpAddress(string webServiceUrl, string ipAddress, out List<ILicenseInfo> liList, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;
      liList = null;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string dS = string.Empty;
          string sqlCriteria = " IP_Address='" + (ipAddress ?? string.Empty).Replace("'", "''") + "' ";

          // gets a dataset containing all licenses in the license server whose license IP is ipAddress 
          GetDataSetEx2(webServiceUrl, "qryLicenseInfo", sqlCriteria, 1, string.Empty, string.Empty, ref dS, out results);

          ILicenseInfo adminInfo = new LicenseInfo();
          // The list is loaded only when the server reply parses as success. Its own errorMessage
          // then replaces anything ParseResults wrote.
          if (ParseResults(results, ref adminInfo, ref errorMessage))
          {
            // Load all licenses in previous dataset into a list<LicenseInfo>
            liList = LicenseInfo.LoadLicenseInfoListFromDataset(dS, out errorMessage);
            // Success requires a non-null list; an empty list still counts as success.
            succeeded = liList != null;
          }
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 175, ClassName, errorMessage);
        }
      }
      catch (Exception ex)
      {
        // Unlike most methods here, this catch returns only ex.Message without the stack trace.
        errorMessage = ex.Message;
        LogEvent(1, 180, ClassName, errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Sends the template bytes unchanged. The encoded payload is a fixed text,
    /// "LIC_EmailTemplates", not any data from the caller.
    /// </summary>
    public bool UploadEmailTemplates(string webServiceUrl, byte[] emailTemplates, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          // The same fixed text is sent for every upload; only emailTemplates varies between
          // calls.
          string pswd = wsUtils.EncodeRequestData("LIC_EmailTemplates", wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.UploadEmailTemplates(this, GetWebServiceUrl(webServiceUrl), pswd, emailTemplates);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            QlmAspService.UploadEmailTemplatesResponse response = service.UploadEmailTemplatesAsync(QlmWebServiceUtils.soapExtension, pswd, emailTemplates).Result;
            results = response.result;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 25, "UploadEmailTemplates", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 30, "UploadEmailTemplates", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// emailTemplates is ref. The caller's array goes out in the SOAP request and is replaced by
    /// the server's array, so the caller sees the downloaded bytes or, on failure, the array it
    /// passed.
    /// </summary>
    public bool DownloadEmailTemplates(string webServiceUrl, ref byte[] emailTemplates, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          // The fixed payload here is "qryLIC_EmailTemplates", while the upload and name download
          // encode "LIC_EmailTemplates".
          string pswd = wsUtils.EncodeRequestData("qryLIC_EmailTemplates", wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.DownloadEmailTemplates(this, GetWebServiceUrl(webServiceUrl), pswd, ref emailTemplates);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            QlmAspService.DownloadEmailTemplatesRequest request = new QlmAspService.DownloadEmailTemplatesRequest(QlmWebServiceUtils.soapExtension, pswd, emailTemplates);
            QlmAspService.DownloadEmailTemplatesResponse response = service.DownloadEmailTemplatesAsync(request).Result;
            // The array is assigned before ParseResults runs, so it is replaced even when the
            // reply is later parsed as a failure.
            emailTemplates = response.emailTemplates;
            results = response.result;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 35, "DownloadEmailTemplates", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 40, "DownloadEmailTemplates", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Works like DownloadEmailTemplates but fills a ref string of template names. The name string
    /// is overwritten from the response before the reply is parsed.
    /// </summary>
    public bool DownloadEmailTemplatesNames(string webServiceUrl, ref string emailTemplatesNames, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string pswd = wsUtils.EncodeRequestData("LIC_EmailTemplates", wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.DownloadEmailTemplatesNames(this, GetWebServiceUrl(webServiceUrl), pswd, ref emailTemplatesNames);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            QlmAspService.DownloadEmailTemplatesNamesRequest request = new QlmAspService.DownloadEmailTemplatesNamesRequest(QlmWebServiceUtils.soapExtension, pswd, emailTemplatesNames);
            QlmAspService.DownloadEmailTemplatesNamesResponse response = service.DownloadEmailTemplatesNamesAsync(request).Result;
            emailTemplatesNames = response.emailTemplatesNames;
            results = response.result;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 35, "DownloadEmailTemplatesNames", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 40, "DownloadEmailTemplatesNames", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Only the e-mail address is encoded. The template name and activation key are passed to the
    /// server as given.
    /// </summary>
    public bool SendMail(string webServiceUrl, string email, string emailTemplateName, string activationKey, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string pswd = wsUtils.EncodeRequestData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.SendMail(this, GetWebServiceUrl(webServiceUrl), pswd, emailTemplateName, activationKey);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            QlmAspService.SendMailResponse response = service.SendMailAsync(QlmWebServiceUtils.soapExtension, pswd, emailTemplateName, activationKey).Result;
            results = response.result;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 35, "SendMail", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 40, "SendMail", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// The username is the only argument and is sent encoded. On the SOAP path the call returns the
    /// result string directly rather than a response object.
    /// </summary>
    public bool ResetMobileAppSessions(string webServiceUrl, string username, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string pswd = wsUtils.EncodeRequestData(username, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.MobileAppResetSessions(this, GetWebServiceUrl(webServiceUrl), pswd);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.MobileAppResetSessionsAsync(pswd).Result;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 25, "MobileAppResetSessions", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 30, "MobileAppResetSessions", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Returns error text rather than a flag: an empty string means ParseResults accepted the
    /// reply, or that no failure was recorded. The raw server reply is handed back through response
    /// either way.
    /// </summary>
    public string UpgradeDatabase(string webServiceUrl, string version, ERepairOptions optionsSelection, out string response)
    {
      response = string.Empty;
      string errorMessage = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          if (UseNetCoreServer(webServiceUrl))
          {
            // The repair options enum is sent as its integer value on both transports.
            response = QlmLicenseWebServiceExtensions.UpgradeDatabaseEx(this, GetWebServiceUrl(webServiceUrl), version, (int)optionsSelection);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            try
            {
              // Tries the extended call that accepts repair options first.
              response = service.UpgradeDatabaseExAsync(QlmWebServiceUtils.soapExtension, version, (int)optionsSelection).Result.response;
            }
            catch (AggregateException ex)
            {
              // Only an AggregateException whose HResult equals this exact value triggers the
              // fallback. Any other AggregateException is caught here as well, leaving response
              // empty for ParseResults.
              if ((uint)ex.HResult == 0x80131500)
              {
                // The fallback call takes only the version, so optionsSelection is not sent in
                // this case.
                response = service.UpgradeDatabaseAsync(QlmWebServiceUtils.soapExtension, version).Result.response;
              }
            }
          }

          ILicenseInfo adminInfo = new LicenseInfo();

          // On success any text ParseResults wrote is cleared, which keeps the empty return
          // meaning success. On failure its message is returned.
          if (ParseResults(response, ref adminInfo, ref errorMessage))
          {
            errorMessage = string.Empty;
          }
        }
        catch (System.Net.WebException webEx)
        {
          // This branch returns the full exception text instead of a ConstructErrorResponse
          // message, and logs under "RepairDatabase".
          errorMessage = webEx.ToString();
          LogEvent(1, 45, "RepairDatabase", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 50, "RepairDatabase", errorMessage);
      }
      return errorMessage;
    }

    /// <summary>
    /// The filter string is the encoded payload. How the server applies it is decided on its side;
    /// this method only reports whether the reply parsed as success.
    /// </summary>
    public bool DeleteActivationAttempts(string webServiceUrl, string filter, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string pswd = wsUtils.EncodeRequestData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.DeleteActivationAttempts(this, GetWebServiceUrl(webServiceUrl), pswd);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.DeleteActivationAttemptsAsync(QlmWebServiceUtils.soapExtension, pswd).Result.response;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 55, "DeleteActivationAttempts", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 60, "DeleteActivationAttempts", errorMessage);
      }
      return succeeded;
    }

    public bool DeleteActivationAttempt(string webServiceUrl, int ID, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          // The ID is turned into its decimal text before encoding, so 42 is sent as the encoded
          // form of "42".
          string pswd = wsUtils.EncodeRequestData(ID.ToString(), wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.DeleteActivationAttempt(this, GetWebServiceUrl(webServiceUrl), pswd);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.DeleteActivationAttemptAsync(QlmWebServiceUtils.soapExtension, pswd).Result.response;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 55, "DeleteActivationAttempt", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 60, "DeleteActivationAttempt", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Same flow as DeleteActivationAttempts, with the filter encoded and sent to the events
    /// operation.
    /// </summary>
    public bool DeleteEvents(string webServiceUrl, string filter, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string pswd = wsUtils.EncodeRequestData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.DeleteEvents(this, GetWebServiceUrl(webServiceUrl), pswd);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.DeleteEventsAsync(QlmWebServiceUtils.soapExtension, pswd).Result.response;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 65, "DeleteEvents", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 70, "DeleteEvents", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Same flow again, aimed at the audit trail. Its log codes 65 and 70 match those used by
    /// DeleteEvents.
    /// </summary>
    public bool DeleteAuditTrail(string webServiceUrl, string filter, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string pswd = wsUtils.EncodeRequestData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.DeleteAuditTrail(this, GetWebServiceUrl(webServiceUrl), pswd);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.DeleteAuditTrailAsync(QlmWebServiceUtils.soapExtension, pswd).Result.response;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 65, "DeleteAuditTrail", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 70, "DeleteAuditTrail", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Only eventCategory is encoded. Description, owner and ID go out as given on both transports.
    /// </summary>
    public bool LogToAuditTrail(string webServiceUrl, string eventCategory, string eventDescription, string eventOwner, int eventID, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string pswd = wsUtils.EncodeRequestData(eventCategory, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.LogToAuditTrail(this, GetWebServiceUrl(webServiceUrl), pswd, eventDescription, eventOwner, eventID);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.LogToAuditTrailAsync(QlmWebServiceUtils.soapExtension, pswd, eventDescription, eventOwner, eventID).Result.response;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 165, "LogToAuditTrail", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 170, "LogToAuditTrail", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Takes no payload; the server runs its database connection check and the reply is parsed like
    /// every other. The SOAP response field read here is results, not result.
    /// </summary>
    public bool ValidateDbConnection(string webServiceUrl, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.ValidateDbConnection(this, GetWebServiceUrl(webServiceUrl));
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.ValidateDbConnectionAsync(QlmWebServiceUtils.soapExtension).Result.results;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 75, "RunValidationTests", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 80, "RunValidationTests", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Same pattern as ValidateDbConnection, calling the server's QlmDll check instead.
    /// </summary>
    public bool ValidateQlmDll(string webServiceUrl, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.ValidateQlmDll(this, GetWebServiceUrl(webServiceUrl));
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.ValidateQlmDllAsync(QlmWebServiceUtils.soapExtension).Result.results;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 85, "RunValidationTests", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 90, "RunValidationTests", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Same pattern again, calling the server's products XML check.
    /// </summary>
    public bool ValidateProductsXml(string webServiceUrl, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.ValidateProductsXml(this, GetWebServiceUrl(webServiceUrl));
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.ValidateProductsXmlAsync(QlmWebServiceUtils.soapExtension).Result.results;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 95, "RunValidationTests", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 100, "RunValidationTests", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Checks that the server agrees with a pair of encryption keys, cek and aek.
    /// </summary>
    public bool ValidateEncryption(string webServiceUrl, string cek, string aek, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          // Each key is encoded with itself as the key, so neither value is sent as plain text and
          // neither depends on the keys already stored on this instance.
          string cekMessage = wsUtils.EncodeRequestData(cek, cek, encryptionEncoding);
          string aekMessage = wsUtils.EncodeRequestData(aek, aek, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.ValidateEncryption(this, GetWebServiceUrl(webServiceUrl), cekMessage, aekMessage);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.ValidateEncryptionAsync(QlmWebServiceUtils.soapExtension, cekMessage, aekMessage).Result.results;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 105, "RunValidationTests", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 110, "RunValidationTests", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Returns the count reported by the server, or -1 when no reply set it. Failure is signalled
    /// only through errorMessage, because the ParseResults flag is ignored.
    /// </summary>
    public int GetNumberOfPortalCALs(string webServiceUrl, out string errorMessage)
    {
      errorMessage = string.Empty;
      string results = string.Empty;
      // -1 is the value the caller sees when an exception occurs before the count is read. It is
      // also what goes out in the SOAP request.
      int calsAvailable = -1;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          // The payload comes from InstanceHolder191.tty() and is encoded with the admin key.
          string pswd = wsUtils.EncodeRequestData(InstanceHolder191.tty(), wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.GetNumberOfPortalCALs(this, GetWebServiceUrl(webServiceUrl), pswd, ref calsAvailable);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            QlmAspService.GetNumberOfPortalCALsRequest request = new QlmAspService.GetNumberOfPortalCALsRequest(QlmWebServiceUtils.soapExtension, pswd, calsAvailable);
            QlmAspService.GetNumberOfPortalCALsResponse response = service.GetNumberOfPortalCALsAsync(request).Result;
            // The count is taken before the reply is parsed, so a reply that ParseResults rejects
            // can still return the server's number.
            calsAvailable = response.numberOfPortalCALs;
            results = response.result;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 115, "GetNumberOfPortalCALs", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 120, "GetNumberOfPortalCALs", errorMessage);
      }
      return calsAvailable;
    }

    /// <summary>
    /// The portal license key is the encoded payload. Success is the ParseResults verdict on the
    /// server's reply.
    /// </summary>
    public bool ReleasePortalLicenseKey(string webServiceUrl, string portalLicenseKey, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string pswd = wsUtils.EncodeRequestData(portalLicenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.ReleasePortalLicenseKey(this, GetWebServiceUrl(webServiceUrl), pswd);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.ReleasePortalLicenseKeyAsync(QlmWebServiceUtils.soapExtension, pswd).Result.result;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 125, "ReleasePortalLicenseKey", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 130, "ReleasePortalLicenseKey", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Same as ReleasePortalLicenseKey, but for a portal CAL value.
    /// </summary>
    public bool ReleasePortalCAL(string webServiceUrl, string portalCAL, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string pswd = wsUtils.EncodeRequestData(portalCAL, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.ReleasePortalCAL(this, GetWebServiceUrl(webServiceUrl), pswd);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.ReleasePortalCALAsync(QlmWebServiceUtils.soapExtension, pswd).Result.result;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 135, "ReleasePortalCAL", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 140, "ReleasePortalCAL", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Has no error text output. ParseResults writes directly into the caller's licenseInfo, and
    /// any other failure is visible only in the log.
    /// </summary>
    public bool ActivatePortalLicenseKey(string webServiceUrl, string portalLicenseKey, ref ILicenseInfo licenseInfo)
    {
      bool succeeded = false;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string pswd = wsUtils.EncodeRequestData(portalLicenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.ActivatePortalLicenseKey(this, GetWebServiceUrl(webServiceUrl), pswd);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.ActivatePortalLicenseKeyAsync(QlmWebServiceUtils.soapExtension, pswd).Result.result;
          }

          // The parse message is held in a local and dropped, so the caller gets only the flag and
          // whatever ParseResults placed in licenseInfo.
          string errorMessage = string.Empty;
          succeeded = ParseResults(results, ref licenseInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          // The built message is only logged; neither licenseInfo nor the return value carries it.
          string errMsg = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 145, ClassName, errMsg);
        }
      }
      catch (Exception ex)
      {
        LogEvent(1, 150, ClassName, ex.Message);
      }
      return succeeded;
    }

    /// <summary>
    /// Like ActivatePortalLicenseKey, except both catches also write the message into
    /// licenseInfo.ErrorMessage. Callers must therefore pass a non-null licenseInfo, or the catch
    /// itself throws.
    /// </summary>
    public bool ActivatePortalCALs(string webServiceUrl, string portalCAL, ref ILicenseInfo licenseInfo)
    {
      bool succeeded = false;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          string pswd = wsUtils.EncodeRequestData(portalCAL, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.ActivatePortalCALs(this, GetWebServiceUrl(webServiceUrl), pswd);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.ActivatePortalCALsAsync(QlmWebServiceUtils.soapExtension, pswd).Result.result;
          }

          string errorMessage = string.Empty;
          succeeded = ParseResults(results, ref licenseInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          licenseInfo.ErrorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 155, ClassName, licenseInfo.ErrorMessage);
        }
      }
      catch (Exception ex)
      {
        licenseInfo.ErrorMessage = ex.Message;
        LogEvent(1, 160, ClassName, licenseInfo.ErrorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// licenseInfo is null until a reply arrives, so it stays null when an exception occurs before
    /// that point. The error text built here is only logged, never returned.
    /// </summary>
    public bool ActivateExtensionLicenseKey(string webServiceUrl, string licenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo)
    {
      bool succeeded = false;
      string errorMessage = string.Empty;
      string results = string.Empty;
      licenseInfo = null;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          // The license key is encoded with the admin key. The extension name, product, version
          // and public key are sent unencoded.
          string pswd = wsUtils.EncodeRequestData(licenseKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.ActivateExtensionLicense(this, GetWebServiceUrl(webServiceUrl), pswd, extensionName, productID, majorVersion, minorVersion, publicKey);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.ActivateExtensionLicenseAsync(QlmWebServiceUtils.soapExtension, pswd, extensionName, productID, majorVersion, minorVersion, publicKey).Result.result;
          }
          // The result object is created only after the server replies, and ParseResults fills it
          // from that reply.
          licenseInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref licenseInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 145, ClassName, errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.Message;
        LogEvent(1, 150, ClassName, errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Unlike ActivateExtensionLicenseKey, licenseInfo is created up front. That way every failure
    /// path can record an error message and ConnectionToServer_Error on it, and callers always get
    /// a non-null object.
    /// </summary>
    public bool ValidateExtensionLicenseKey(string webServiceUrl, string licenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo)
    {
      bool succeeded = false;
      string errorMessage = string.Empty;
      string results = string.Empty;
      licenseInfo = new LicenseInfo();

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          // This is the only method here that encodes its payload with CommunicationEncryptionKey
          // rather than AdminEncryptionKey.
          string pswd = wsUtils.EncodeRequestData(licenseKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.ValidateExtensionLicense(this, GetWebServiceUrl(webServiceUrl), pswd, extensionName, productID, majorVersion, minorVersion, publicKey);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            results = service.ValidateExtensionLicenseAsync(QlmWebServiceUtils.soapExtension, pswd, extensionName, productID, majorVersion, minorVersion, publicKey).Result.result;
          }

          succeeded = ParseResults(results, ref licenseInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          LogEvent(1, 146, ClassName, webEx.Message);
          licenseInfo.ErrorMessage = webEx.Message;
          // Both network failures and any other exception set the same ConnectionToServer_Error
          // code. Only ErrorMessage tells the two apart.
          licenseInfo.ServerErrorCode = EServerErrorCode.ConnectionToServer_Error;
        }
      }
      catch (Exception ex)
      {
        licenseInfo.ErrorMessage = ex.Message;
        licenseInfo.ServerErrorCode = EServerErrorCode.ConnectionToServer_Error;
        LogEvent(1, 150, ClassName, ex.Message);
      }
      return succeeded;
    }

    /// <summary>
    /// Never returns null. On any failure or an empty result the list is empty, and an exception
    /// part way through the rows returns the templates added before it.
    /// </summary>
    public List<QlmLicenseSettingsTemplate> GetLicenseSettingsTemplates(string webServiceUrl, out string errorMessage)
    {
      errorMessage = string.Empty;
      string results = string.Empty;
      string dataset = string.Empty;
      List<QlmLicenseSettingsTemplate> templates = new List<QlmLicenseSettingsTemplate>();

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          // The T-SQL CONVERT to VARCHAR(8000) turns the stored LicenseInfo into text, capped at
          // 8000 characters, so it fits into a string column of the dataset.
          GetDataSetEx(webServiceUrl, @"SELECT TemplateID, TemplateName, TemplateCategory, CONVERT(VARCHAR(8000), LicenseInfo) AS LicenseInfo FROM LIC_SettingsTemplates", string.Empty, ref dataset, out results);

          ILicenseInfo adminInfo = new LicenseInfo();

          if (ParseResults(results, ref adminInfo, ref errorMessage))
          {
            // An empty dataset string counts as no templates, not as an error, and errorMessage
            // keeps whatever ParseResults set.
            if (string.IsNullOrEmpty(dataset))
              return templates;

            DataSet ds1 = QlmXmlUtils.LoadDataSetFromXml(dataset);
            // A missing dataset, no tables or an empty first table all return the empty list. Only
            // the first table is read.
            if (ds1 == null || ds1.Tables.Count <= 0 || ds1.Tables[0].Rows.Count <= 0)
              return templates;
            // Load result from Dataset into license settings template class types
            DataRowCollection rowCol = ds1.Tables[0].Rows;
            if (rowCol == null)
              return templates;

            foreach (DataRow dr in rowCol)
            {
              QlmLicenseSettingsTemplate t = new QlmLicenseSettingsTemplate();
              
              // The unboxing cast needs the column to hold a boxed Int32. Anything else throws
              // InvalidCastException, which the outer catch turns into errorMessage.
              t.TemplateID = (int)dr["TemplateID"];
              // A DBNull value becomes an empty string through ToString, so null text columns load
              // as "".
              t.TemplateName = dr["TemplateName"].ToString();
              t.TemplateCategory = dr["TemplateCategory"].ToString();
              t.LicenseInfo = dr["LicenseInfo"].ToString();
              
              templates.Add(t);
            }
          }
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 35, "GetLicenseSettingsTemplates", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 40, "GetLicenseSettingsTemplates", errorMessage);
      }
      return templates;
    }

    /// <summary>
    /// The template name is the encoded payload, while category and license settings are sent as
    /// given. The server's reply decides success through ParseResults.
    /// </summary>
    public bool AddLicenseSettingsTemplate(string webServiceUrl, QlmLicenseSettingsTemplate lsTemplate, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          // Called before the payload is encoded, in each of the add, update and delete template
          // methods.
          InstanceHolder506.usi();
          string pswd = wsUtils.EncodeRequestData(lsTemplate.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);

          // Add new template
          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.AddLicenseSettingsTemplate(this, GetWebServiceUrl(webServiceUrl), pswd, lsTemplate.TemplateCategory, lsTemplate.LicenseInfo);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            QlmAspService.AddLicenseSettingsTemplateResponse response = service.AddLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension, pswd, lsTemplate.TemplateCategory, lsTemplate.LicenseInfo).Result;
            results = response.response;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 35, "AddLicenseSettingsTemplate", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 40, "AddLicenseSettingsTemplate", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Like AddLicenseSettingsTemplate, with TemplateID added to pick the row to change. The name
    /// is still sent as the encoded payload.
    /// </summary>
    public bool UpdateLicenseSettingsTemplate(string webServiceUrl, QlmLicenseSettingsTemplate lsTemplate, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          InstanceHolder506.usi();
          string pswd = wsUtils.EncodeRequestData(lsTemplate.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.UpdateLicenseSettingsTemplate(this, GetWebServiceUrl(webServiceUrl), pswd, lsTemplate.TemplateID, lsTemplate.TemplateCategory, lsTemplate.LicenseInfo);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            QlmAspService.UpdateLicenseSettingsTemplateResponse response = service.UpdateLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension, pswd, lsTemplate.TemplateID, lsTemplate.TemplateCategory, lsTemplate.LicenseInfo).Result;
            results = response.response;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 35, "UpdateLicenseSettingsTemplate", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 40, "UpdateLicenseSettingsTemplate", errorMessage);
      }
      return succeeded;
    }

    /// <summary>
    /// Sends the encoded template name together with TemplateID. Category and license settings are
    /// not sent for a delete.
    /// </summary>
    public bool DeleteLicenseSettingsTemplate(string webServiceUrl, QlmLicenseSettingsTemplate lsTemplate, out string errorMessage)
    {
      bool succeeded = false;
      errorMessage = string.Empty;
      string results = string.Empty;

      try
      {
        DisplayNagDialog();
        ValidateOnWebService(webServiceUrl);

        try
        {
          InstanceHolder506.usi();
          string pswd = wsUtils.EncodeRequestData(lsTemplate.TemplateName, wsUtils.AdminEncryptionKey, encryptionEncoding);

          if (UseNetCoreServer(webServiceUrl))
          {
            results = QlmLicenseWebServiceExtensions.DeleteLicenseSettingsTemplate(this, GetWebServiceUrl(webServiceUrl), pswd, lsTemplate.TemplateID);
          }
          else
          {
            QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
            QlmAspService.DeleteLicenseSettingsTemplateResponse response = service.DeleteLicenseSettingsTemplateAsync(QlmWebServiceUtils.soapExtension, pswd, lsTemplate.TemplateID).Result;
            results = response.response;
          }

          ILicenseInfo adminInfo = new LicenseInfo();
          succeeded = ParseResults(results, ref adminInfo, ref errorMessage);
        }
        catch (System.Net.WebException webEx)
        {
          errorMessage = ConstructErrorResponse(Resources.LocalizedString28, webEx, webServiceUrl);
          LogEvent(1, 35, "DeleteLicenseSettingsTemplate", errorMessage);
        }
      }
      catch (Exception ex)
      {
        errorMessage = ex.ToString();
        LogEvent(1, 40, "DeleteLicenseSettingsTemplate", errorMessage);
      }
      return succeeded;
    }
  }
}
