using System;
using System.Net;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
#region QlmLicense class
public partial class QlmLicense : IQlmLicense, IDisposable
{
#region Interface methods

  #region Methods

  #region AuthenticateUser
  /// <summary>
  /// Authenticates the user on the license server. The password is encrypted before it is sent and the
  /// server's reply is returned in response.
  /// </summary>
  public void AuthenticateUser(string webServiceUrl, string username, string password, out string response)
  {
    response = string.Empty;
    DisplayNagDialog();
    // Authentication checks the server license, while the other calls in this file check the
    // client license through ValidateLicenseOrThrow.
    ValidateServerLicenseOrThrow(webServiceUrl);

    try
    {
      // The password goes out encrypted with the communication key, never the admin key, on both
      // server paths.
      string encryptedPassword = wsUtils.EncryptData(password, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
      if (UseNetCoreServer(webServiceUrl))
      {
        response = QlmLicenseWebServiceExtensions.AuthenticateUser(this, GetWebServiceUrl(webServiceUrl), username, encryptedPassword);
      }
      else
      {
        QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
        // Result blocks until the SOAP call finishes, so this method stays synchronous for
        // callers.
        response = ws.AuthenticateUserAsync(QlmWebServiceUtils.soapExtension, username, encryptedPassword).GetAwaiter().GetResult().response;
      }
    }
    catch (System.Net.WebException we)
    {
      response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
    }
  }
  #endregion

  #region ReleaseLicense
  /// <summary>
  /// This method is a wrapper to ReleaseLicenseEx4.
  /// </summary>
  public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, out string response)
  {
    response = string.Empty;
    ReleaseLicense(webServiceUrl, activationKey, computerID, string.Empty, out response);
  }

  /// <summary>
  /// This method is a wrapper to ReleaseLicenseEx4.
  /// </summary>
  public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, out string response)
  {
    response = string.Empty;
    // Defaults: the release is logged on the server and the activation count is not used.
    ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, false, out response);
  }

  /// <summary>
  /// This method is a wrapper to ReleaseLicenseEx4.
  /// </summary>
  public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, out string response)
  {
    response = string.Empty;
    // useActivationCount defaults to false.
    ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, false, out response);
  }

  /// <summary>
  /// This method is a wrapper to ReleaseLicenseEx4.
  /// </summary>
  public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, out string response)
  {
    response = string.Empty;
    // adminMode defaults to false, so the communication key or overrideEncryptionKey encrypts the
    // activation key.
    ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, useActivationCount, false, out response);
  }

  /// <summary>
  /// Release the license so it is no longer in use by this end user. Giving you the ability to use the license
  /// on another machine.
  /// Parameters:
  /// webServiceUrl - URL to the Qlm license web service.
  /// activationKey - the activation key that has previously been activated and needs to be released so that it can be
  /// used on another machine.
  /// computerID - contains a very unique string which either you create or the DLL creates for you.
  /// computerKey - if you override the default Computer ID method you should use this key to help ID a computer.
  /// logRelease - controls whether or not the release will be logged on the server.
  /// adminMode - when true allows the administrator to release a license
  /// response - any information about the service interacting is returned to you in this string.
  /// </summary>
  public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode, out string response)
  {
    response = string.Empty;
    DisplayNagDialog();
    ValidateLicenseOrThrow(webServiceUrl);

    try
    {
      string encryptionKey = wsUtils.CommunicationEncryptionKey;
      // Admin mode takes precedence over overrideEncryptionKey; the override applies only to
      // non-admin releases, and the communication key is used when neither is set.
      if (adminMode)
        encryptionKey = wsUtils.AdminEncryptionKey;
      else if (!string.IsNullOrEmpty(overrideEncryptionKey))
        encryptionKey = overrideEncryptionKey;
      string adminActivationKey = wsUtils.EncryptData(activationKey, encryptionKey, encryptionEncoding);
      // The newer web API and the SOAP service take the same release arguments; only the transport
      // differs.
      if (UseNetCoreServer(webServiceUrl))
      {
        response = QlmLicenseWebServiceExtensions.ReleaseKeyEx4(this, GetWebServiceUrl(webServiceUrl), wsUtils.NAProductName, adminActivationKey, computerID, computerKey, logRelease, useActivationCount, adminMode);
      }
      else
      {
        QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
        try
        {
          response = ws.ReleaseKeyEx4Async(QlmWebServiceUtils.soapExtension, wsUtils.NAProductName, adminActivationKey, computerID, computerKey, logRelease, useActivationCount, adminMode).Result.result;
        }
        catch (AggregateException e)
        {
          // When the failure's HRESULT matches the looked-up code, the release is retried through
          // ReleaseKeyEx2, which sends neither useActivationCount nor adminMode. Any other
          // AggregateException leaves response empty.
          if (Marshal.GetHRForException(e) == ValueLookup.GetInt32(1144))
            response = ws.ReleaseKeyEx2Async(QlmWebServiceUtils.soapExtension, wsUtils.NAProductName, adminActivationKey, computerID, computerKey, logRelease).Result.result;
        }
      }
    }
    catch (System.Net.WebException we)
    {
      response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
    }

    // Look at the results returned and see if we want to download the license file
    ILicenseInfo licenseInfo = new LicenseInfo();
    string downloadedLicenseFile;
    string results = string.Empty;
    // The local license file is deleted only when the server reply parses as a success and
    // DownloadLicenseFile is set; the path it reports is not used here.
    if (ParseResults(response, ref licenseInfo, ref results))
    {
      if (DownloadLicenseFile)
      {
        DeleteLicenseFile(out downloadedLicenseFile);
      }
    }
  }
  #endregion

  #region DeleteLicense
  /// <summary>This method is a wrapper to a more full featured delete call.
  /// When historyTable is true the license is removed from the history table and multipleActivationsKey is ignored.
  /// </summary>
  public bool DeleteLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool multipleActivationsKey, bool historyTable, out string response)
  {
    bool deleteLicenseResult = false;
    response = string.Empty;
    DisplayNagDialog();
    ValidateLicenseOrThrow(webServiceUrl);

    try
    {
      // Dashes are stripped before encryption, so "AB-CD" is encrypted as "ABCD". Deletes always
      // use the admin key, whatever overrideEncryptionKey holds.
      activationKey = activationKey.Replace("-", "");
      string adminActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
      // A history-table delete overrides multipleActivationsKey, so the history branch below is
      // chosen even when the caller passes both flags as true.
      if (historyTable)
        multipleActivationsKey = false;
      if (UseNetCoreServer(webServiceUrl))
      {
        if (multipleActivationsKey)
          response = QlmLicenseWebServiceExtensions.DeleteMultipleActivationsKeyLicenseEx(this, GetWebServiceUrl(webServiceUrl), wsUtils.NAProductName, adminActivationKey, computerID, computerKey, historyTable);
        else if (historyTable)
          response = QlmLicenseWebServiceExtensions.DeleteLicenseFromHistoryTable(this, GetWebServiceUrl(webServiceUrl), adminActivationKey, computerID);
        else
          response = QlmLicenseWebServiceExtensions.DeleteLicense(this, GetWebServiceUrl(webServiceUrl), wsUtils.NAProductName, adminActivationKey, historyTable);
      }
      else
      {
        QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
        if (multipleActivationsKey)
        {
          if (string.IsNullOrEmpty(computerID))
          {
            // On the SOAP path a multiple-activations delete needs a computer ID, so an empty one
            // returns this fixed error text and false without contacting the server.
            response = "ServerError-Applies-Too-Few-Activations-(Use-1.17.1-And-Later-Tools)";
            return false;
          }
          response = ws.DeleteMultipleActivationsKeyLicenseExAsync(QlmWebServiceUtils.soapExtension, wsUtils.NAProductName, adminActivationKey, computerID, computerKey, historyTable).Result.result;
        }
        else if (historyTable)
          response = ws.DeleteLicenseFromHistoryTableAsync(QlmWebServiceUtils.soapExtension, adminActivationKey, computerID).Result.result;
        else
          response = ws.DeleteLicenseAsync(QlmWebServiceUtils.soapExtension, wsUtils.NAProductName, adminActivationKey, historyTable).Result.result;
      }
    }
    catch (System.Net.WebException we)
    {
      response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
    }

    // Look at the results returned 
    ILicenseInfo licenseInfo = new LicenseInfo();
    string results = string.Empty;
    // The return value follows the parsed reply, not whether the call completed, so a reply
    // received from the server can still yield false.
    if (ParseResults(response, ref licenseInfo, ref results))
    {
      deleteLicenseResult = true;
    }
    return deleteLicenseResult;
  }

  /// <summary>
  /// This method is a wrapper on DeleteLicenseFromHistoryTable
  /// </summary>
  public bool DeleteLicenseFromHistory(string webServiceUrl, string activationKey, string computerID, out string response)
  {
    bool result = false;
    response = string.Empty;
    DisplayNagDialog();
    ValidateLicenseOrThrow(webServiceUrl);

    try
    {
      // Dashes are stripped so the encrypted key matches the form used by DeleteLicense.
      activationKey = activationKey.Replace("-", "");
      string adminActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
      if (UseNetCoreServer(webServiceUrl))
      {
        response = QlmLicenseWebServiceExtensions.DeleteLicenseFromHistoryTable(this, GetWebServiceUrl(webServiceUrl), adminActivationKey, computerID);
      }
      else
      {
        QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
        response = ws.DeleteLicenseFromHistoryTableAsync(QlmWebServiceUtils.soapExtension, adminActivationKey, computerID).Result.result;
      }
    }
    catch (System.Net.WebException we)
    {
      response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
    }
    // Look at the results returned 
    ILicenseInfo licenseInfo = new LicenseInfo();
    string results = string.Empty;
    // True only when the server reply parses as a success.
    if (ParseResults(response, ref licenseInfo, ref results))
    {
      result = true;
    }
    return result;
  }

  /// <summary>
  /// This method is used to remove Recently Deleted license records from the database once you are sure you want
  /// them deleted.
  /// </summary>
  public bool DeleteLicenseFromHistoryEx(string webServiceUrl, string activationKey, string computerID, int licenseID, out string response)
  {
    bool result = false;
    response = string.Empty;
    DisplayNagDialog();
    ValidateLicenseOrThrow(webServiceUrl);

    try
    {
      // Dashes are stripped before the key is encrypted with the admin key, as in the other delete
      // calls.
      activationKey = activationKey.Replace("-", ""); 
      string adminActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
      if (UseNetCoreServer(webServiceUrl))
      {
        // licenseID selects the single history record to remove for this key and computer.
        response = QlmLicenseWebServiceExtensions.DeleteLicenseFromHistoryTableEx(this, GetWebServiceUrl(webServiceUrl), adminActivationKey, computerID, licenseID);
      }
      else
      {
        QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
        response = ws.DeleteLicenseFromHistoryTableExAsync(QlmWebServiceUtils.soapExtension, adminActivationKey, computerID, licenseID).Result.result;
      }
    }
    catch (WebException we)
    {
      response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
    }
    // Look at the results returned 
    ILicenseInfo licenseInfo = new LicenseInfo();
    string results = string.Empty;
    if (ParseResults(response, ref licenseInfo, ref results))
    {
      result = true;
    }
    return result;
  }
  #endregion

  #region ValidateAndActivateLicenseOnServer
  /// <summary>
  /// Validates the activation key on the server and activates it for this computer. The server's reply is returned in response.
  /// </summary>
  public bool ValidateAndActivateLicenseOnServer(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
  {
    bool result = false;
    response = string.Empty;
    DisplayNagDialog();
    ValidateLicenseOrThrow(webServiceUrl);

    try
    {
      wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
      if (UseNetCoreServer(webServiceUrl))
      {
        response = QlmLicenseWebServiceExtensions.ValidateLicenseKeyEx(this, GetWebServiceUrl(webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, ProductID, MajorVersion, MinorVersion, true, true);
        // True means only that a reply arrived; the caller must inspect response to learn whether
        // the key was valid and activated.
        result = true;
      }
      else
      {
        QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
        response = ws.ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, ProductID, MajorVersion, MinorVersion, true, true).Result;
        result = true;
      }
    }
    catch (WebException we)
    {
      response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
    }
    // False only when a WebException was caught; response then holds the error text built for the
    // server URL.
    return result;
  }

  /// <summary>
  /// Same as ValidateAndActivateLicenseOnServer but also sends aLogUserData1 to the server.
  /// </summary>
  public bool ValidateAndActivateLicenseOnServerEx(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, EComputerType computerType, out string response)
  {
    bool result = false;
    response = string.Empty;
    DisplayNagDialog();
    ValidateLicenseOrThrow(webServiceUrl);

    try
    {
      wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
      if (UseNetCoreServer(webServiceUrl))
      {
        // Identical to ValidateLicenseKeyEx except that aLogUserData1 is passed on to the server.
        response = QlmLicenseWebServiceExtensions.ValidateLicenseKeyEx2(this, GetWebServiceUrl(webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, ProductID, MajorVersion, MinorVersion, true, true);
        result = true;
      }
      else
      {
        QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
        response = ws.ValidateLicenseKeyEx2Async(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, ProductID, MajorVersion, MinorVersion, true, true).Result;
        result = true;
      }
    }
    catch (WebException we)
    {
      response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
    }
    return result;
  }
  #endregion

  #region GetLicenseFile
  /// <summary>
  /// Retrieves the license file for the activation key from the server. The server's reply is returned in response.
  /// </summary>
  public bool GetLicenseFile(string webServiceUrl, string activationKey, string computerKey, string computerID, out string response)
  {
    bool result = false;
    response = string.Empty;
    DisplayNagDialog();
    ValidateLicenseOrThrow(webServiceUrl);

    try
    {
      wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
      if (UseNetCoreServer(webServiceUrl))
      {
        // The product ID and version sent here come from this instance, not from the caller's
        // arguments.
        response = QlmLicenseWebServiceExtensions.GetLicenseFile(this, GetWebServiceUrl(webServiceUrl), activationKey, computerKey, computerID, ProductID, MajorVersion, MinorVersion, true, true);
        result = true;
      }
      else
      {
        QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
        response = ws.GetLicenseFileAsync(activationKey, computerKey, computerID, ProductID, MajorVersion, MinorVersion, true, true).Result;
        result = true;
      }
    }
    catch (System.Net.WebException we)
    {
      // A WebException leaves result false and puts the formatted error text in response.
      response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
    }
    return result;
  }
  #endregion
  #endregion
#endregion
}
#endregion
}
