/*
 * Sends customer-update, privacy-consent, delete-user and license-key queries to a license server.
 * Each call goes either through QlmLicenseWebServiceExtensions, when UseNetCoreServer accepts the
 * URL, or through a SOAP client built by GetWebServiceObj. Public methods share one prologue:
 * DisplayNagDialog, then CheckWebServiceUrl, then encrypting the identifying argument with a
 * wsUtils key, then dispatching and blocking on the SOAP task's Result. A WebException is turned
 * into an error response string by ConstructErrorResponse, which most methods then parse with
 * ParseResults, ParseBooleanResult or ParseIntResult. ConfigBinding and ConfigContractDescription
 * supply the WCF binding and contract that GetWebServiceObj puts on every SOAP client.
 */
using QlmServerUtils;
using System;
using System.Net;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace QlmLicenseLib
{
  public partial class QlmLicense : IQlmLicense, IDisposable
  {
    /// <summary>
    /// Update user with extended customer info
    /// </summary>
    public void UpdateUserEx4(
      string webServiceUrl,
      string previousEmail,
      IQlmCustomerInfo customerInfo,
      out string response)
    {
      // Assigned up front because an AggregateException with a different HResult below leaves
      // response untouched, so the caller then receives an empty string.
      response = string.Empty;
      DisplayNagDialog();
      CheckWebServiceUrl(webServiceUrl);
      try
      {
        // The previous email identifies the server record to update and is encrypted with the
        // communication key; the new field values travel separately in the customer data.
        string encryptedPreviousEmail = wsUtils.Encrypt(previousEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
        // Converted before dispatch, but only the SOAP path uses customerData; the .NET Core path
        // is handed the original customerInfo.
        QlmAspService.QlmCustomerInfo customerData = ConvertToAspCustomerInfo(customerInfo);

        if (UseNetCoreServer(webServiceUrl))
        {
          response = QlmLicenseWebServiceExtensions.UpdateUserEx4(this, GetWebServiceUrl(webServiceUrl),
            encryptedPreviousEmail, customerInfo);
        }
        else
        {
          // Use SOAP web service for classic ASP server
          QlmLicenseLib.QlmWebService.QlmService qlmWebService = GetWebServiceObj(webServiceUrl, GUID, enableSoapExtension);

          try
          {
            // Result blocks until the SOAP call completes, and a faulted task surfaces wrapped in
            // AggregateException rather than as its own exception type.
            response = qlmWebService.UpdateUserEx4Async(QlmWebServiceUtils.soapExtension, encryptedPreviousEmail, customerData).Result.response;
          }
          catch (AggregateException aeExc)
          {
            // Only an AggregateException carrying exactly this HResult triggers the fallback; any
            // other is caught here without being rethrown, and response stays empty.
            if (aeExc.HResult == -2146233088)
            {
              // Falls back to the UpdateUserEx2 operation, which takes every customer field as a
              // separate argument instead of one structured object, keyed by the same encrypted
              // previous email.
              response = qlmWebService.UpdateUserEx2Async
                (QlmWebServiceUtils.soapExtension,
                encryptedPreviousEmail,
                customerInfo.FullName,
                customerInfo.Email,
                customerInfo.Phone,
                customerInfo.Fax,
                customerInfo.Mobile,
                customerInfo.Company,
                customerInfo.Address1,
                customerInfo.Address2,
                customerInfo.City,
                customerInfo.State,
                customerInfo.Zip,
                customerInfo.Country,
                customerInfo.IpAddress,
                customerInfo.Notes,
                customerInfo.IncludeInMailList,
                customerInfo.CreatedByAffiliate,
                customerInfo.PrivacyConsent).Result.response;
            }
          }
        }
      }
      catch (WebException webEx)
      {
        // Because task faults arrive as AggregateException, this handler sees WebExceptions thrown
        // synchronously, such as the one GetWebServiceObj raises when it has no client.
        response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
      }
    }

    /// <summary>
    /// Update privacy consent for a user
    /// </summary>
    public bool UpdatePrivacyConsent(
      string webServiceUrl,
      string email,
      bool consent,
      out string response)
    {
      response = string.Empty;
      DisplayNagDialog();
      CheckWebServiceUrl(webServiceUrl);
      string encryptedEmail;
      try
      {
        // The encrypted email, not the plain one, is what both server paths receive.
        encryptedEmail = wsUtils.Encrypt(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
        if (UseNetCoreServer(webServiceUrl))
        {
          response = QlmLicenseWebServiceExtensions.UpdatePrivacyConsent(this, GetWebServiceUrl(webServiceUrl),
            encryptedEmail, consent);
        }
        else
        {
          // Use SOAP web service for classic ASP server
          QlmLicenseLib.QlmWebService.QlmService qlmWebService = GetWebServiceObj(webServiceUrl, GUID, enableSoapExtension);
          // This SOAP reply exposes its payload as result, whereas the UpdateUserEx4 and key-query
          // replies use response.
          response = qlmWebService.UpdatePrivacyConsentAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, consent).Result.result;
        }
      }
      catch (WebException webEx)
      {
        response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
      }

      // The response, whether server text or ConstructErrorResponse output, is parsed into a
      // throwaway LicenseInfo; only ParseResults' boolean is returned and the parsed error text is
      // dropped.
      ILicenseInfo licInfo = new LicenseInfo();
      string error = string.Empty;

      if (ParseResults(response, ref licInfo, ref error))
        return true;

      return false;
    }

    /// <summary>
    /// Delete a user
    /// </summary>
    public bool DeleteUser(string webServiceUrl, string email, out string response)
    {
      // Passes false for deleteUserAccount; everything else is handled by DeleteUserEx.
      return DeleteUserEx(webServiceUrl, email, false, out response);
    }

    /// <summary>
    /// Delete a user with option to delete user account
    /// </summary>
    public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
    {
      response = string.Empty;
      DisplayNagDialog();
      CheckWebServiceUrl(webServiceUrl);
      string encryptedEmail;
      try
      {
        // Unlike the other calls in this file, the email is encrypted with AdminEncryptionKey
        // rather than the communication key.
        encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
        if (UseNetCoreServer(webServiceUrl))
        {
          response = QlmLicenseWebServiceExtensions.DeleteUserEx(this, GetWebServiceUrl(webServiceUrl),
            encryptedEmail, deleteUserAccount);
        }
        else
        {
          // Use SOAP web service for classic ASP server
          QlmLicenseLib.QlmWebService.QlmService qlmWebService = GetWebServiceObj(webServiceUrl, GUID, enableSoapExtension);
          response = qlmWebService.DeleteUserExAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, deleteUserAccount).Result.result;
        }
      }
      catch (WebException webEx)
      {
        response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
      }

      ILicenseInfo licInfo = new LicenseInfo();
      string error = string.Empty;

      if (ParseResults(response, ref licInfo, ref error))
        return true;

      return false;
    }

    /// <summary>
    /// Returns the raw server text through response without parsing it; IsLicenseKeyRevoked and
    /// GetKeyInformation call this and parse the text themselves.
    /// </summary>
    public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
    {
      response = string.Empty;
      DisplayNagDialog();
      CheckWebServiceUrl(webServiceUrl);
      try
      {
        // A null or empty key is reported through SetResult as a missing-argument error and the
        // server is not contacted, so response is left as the empty string.
        if (string.IsNullOrEmpty(activationKey))
        {
          SetResult(Resources.Res_NoActivationKey, null, webServiceUrl, EServerErrorCode.License_MissingArgument);
          return;
        }

        string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
        if (UseNetCoreServer(webServiceUrl))
        {
          response = QlmLicenseWebServiceExtensions.IsLicenseKeyValid(this, GetWebServiceUrl(webServiceUrl),
            encryptedActivationKey);
        }
        else
        {
          // Use SOAP web service for classic ASP server
          QlmLicenseLib.QlmWebService.QlmService qlmWebService = GetWebServiceObj(webServiceUrl, GUID, enableSoapExtension);
          response = qlmWebService.IsLicenseKeyValidAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey).Result.response;
        }
      }
      catch (WebException webEx)
      {
        // This error response is built without the webServiceUrl argument that the other handlers
        // pass.
        response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx);
      }
    }

    public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
    {
      string response;
      IsLicenseKeyValid(webServiceUrl, activationKey, out response);

      ILicenseInfo licenseInfo = new LicenseInfo();
      string error = string.Empty;

      // Revocation is read as Status equal to Error, and the same test is applied whether or not
      // ParseResults succeeds.
      if (ParseResults(response, ref licenseInfo, ref error))
        return licenseInfo.Status == ReturnStatus.Error;

      return licenseInfo.Status == ReturnStatus.Error;
    }

    /// <summary>
    /// Runs the same key-validity query as IsLicenseKeyRevoked but also hands back the server error
    /// code and the message that ParseResults wrote.
    /// </summary>
    private bool GetKeyInformation(string webServiceUrl, string activationKey, out EServerErrorCode serverStatus, out string errorMessage)
    {
      string response;
      ILicenseInfo licenseInfo = new LicenseInfo();

      errorMessage = string.Empty;

      IsLicenseKeyValid(webServiceUrl, activationKey, out response);

      if (ParseResults(response, ref licenseInfo, ref errorMessage))
      {
        serverStatus = licenseInfo.ServerErrorCode;

        return licenseInfo.Status == ReturnStatus.Error;
      }

      serverStatus = licenseInfo.ServerErrorCode;

      return licenseInfo.Status == ReturnStatus.Error;
    }

    public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string errorMsg)
    {
      DisplayNagDialog();
      CheckWebServiceUrl(webServiceUrl);

      string response = string.Empty;

      try
      {
        if (string.IsNullOrEmpty(activationKey))
        {
          // errorMsg is an out parameter, so it must be set before this early return.
          errorMsg = Resources.Res_NoActivationKey;
          return false;
        }

        string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
        if (UseNetCoreServer(webServiceUrl))
        {
          response = QlmLicenseWebServiceExtensions.IsLicenseKeyActivated(this, GetWebServiceUrl(webServiceUrl),
            encryptedActivationKey, computerID);
        }
        else
        {
          // Use SOAP web service for classic ASP server
          QlmLicenseLib.QlmWebService.QlmService qlmWebService = GetWebServiceObj(webServiceUrl, GUID, enableSoapExtension);
          response = qlmWebService.IsLicenseKeyActivatedAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey,
            computerID).Result.response;
        }
      }
      catch (WebException webEx)
      {
        response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
      }

      // Reads a boolean from the response under the name produced by ik.a(126024), with false as
      // the default and any parse error placed in errorMsg.
      return ParseBooleanResult(response, ik.a(126024), false, out errorMsg);
    }

    public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
    {
      string response = string.Empty;

      DisplayNagDialog();
      CheckWebServiceUrl(webServiceUrl);

      try
      {
        // There is no empty-key check here; the key is encrypted and sent as given.
        string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
        if (UseNetCoreServer(webServiceUrl))
        {
          response = QlmLicenseWebServiceExtensions.GetRemainingActivations(this, GetWebServiceUrl(webServiceUrl),
            encryptedActivationKey);
        }
        else
        {
          // Use SOAP web service for classic ASP server
          QlmLicenseLib.QlmWebService.QlmService qlmWebService = GetWebServiceObj(webServiceUrl, GUID, enableSoapExtension);
          response = qlmWebService.GetRemainingActivationsAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey).Result.response;
        }
      }
      catch (WebException webEx)
      {
        response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
      }

      // Passes -1 as the default, so a caller can tell an unparsed reply apart from a genuine
      // count of zero remaining activations.
      return ParseIntResult(response, ik.a(126166), -1, out errorMsg);
    }


    public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
    {
      string webMethod = string.Empty;

      // The flag only selects which server operation name UpdateLicenseInfo invokes; that method
      // does the actual call and sets response.
      if (revoke)
        webMethod = ik.a(126326);
      else
        webMethod = ik.a(126741);

      return UpdateLicenseInfo(webServiceUrl, activationKey, webMethod, out response);
    }

    public BasicHttpBinding ConfigBinding(bool https)
    {
      BasicHttpBinding binding;

      if (https)
      {
        // Transport mode secures the channel at the HTTP level with TLS and adds no message-level
        // security.
        binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
      }
      else
      {
        binding = new BasicHttpBinding(BasicHttpSecurityMode.None);
      }

      binding.Name = ik.a(120393);
      binding.OpenTimeout = TimeSpan.FromMinutes(1);

      // 1,800,000 ms is a 30-minute floor for both send and receive: a Timeout of 600,000 keeps 30
      // minutes, while a Timeout of 3,600,000 raises both to 60 minutes.
      long ms = 1800000;

      if (Timeout > ms)
        ms = Timeout;

      binding.ReceiveTimeout = TimeSpan.FromMilliseconds(ms);

      binding.CloseTimeout = TimeSpan.FromMinutes(1);
      binding.SendTimeout = TimeSpan.FromMilliseconds(ms);

      binding.UseDefaultWebProxy = true;
      binding.AllowCookies = false;
      // Most size quotas are raised to Int32.MaxValue so large replies are not rejected by WCF's
      // defaults, while MaxDepth 32 and the name-table limit still bound the XML structure.
      binding.ReaderQuotas.MaxBytesPerRead = 4096;
      binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
      binding.MaxBufferPoolSize = Int32.MaxValue;
      binding.ReaderQuotas.MaxNameTableCharCount = 163840;
      binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
      binding.TextEncoding = Encoding.UTF8;
      binding.MaxReceivedMessageSize = Int32.MaxValue;
      binding.ReaderQuotas.MaxDepth = 32;
      binding.BypassProxyOnLocal = false;

      if (https)
      {
        // Repeats the mode set by the constructor and sets the client credential type to None, so
        // no HTTP authentication or client certificate is sent.
        binding.Security.Mode = BasicHttpSecurityMode.Transport;
        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
      }

      return (binding);
    }

    public static ContractDescription ConfigContractDescription()
    {
      // Taken from the QlmAspService.QlmServiceSoap interface; GetWebServiceObj assigns it to the
      // endpoint of every SOAP client it creates.
      return ContractDescription.GetContract(typeof(QlmAspService.QlmServiceSoap));
    }

    internal QlmLicenseLib.QlmWebService.QlmService GetWebServiceObj(string webServiceUrl, string guid)
    {
      // Uses the instance's enableSoapExtension field as the flag.
      return GetWebServiceObj(webServiceUrl, guid, enableSoapExtension);
    }

    internal QlmLicenseLib.QlmWebService.QlmService GetWebServiceObj(string webServiceUrl, string guid,
      bool enableSoapExtension)
    {
      QlmLicenseLib.QlmWebService.QlmService s = null;
      // The URL resolved by GetWebServiceUrl is used both for the endpoint address and for the
      // scheme test that picks the binding.
      string endPointUrl = GetWebServiceUrl(webServiceUrl);

      //Compute endpoint address from endpoint url
      EndpointAddress endpointAddress = new EndpointAddress(endPointUrl);

      //Check if we're dealing with SSL or not in order to configure the binding
      bool sslProtected = endPointUrl.ToLower().StartsWith(ik.a(120516));

      // The lowercased URL is compared with the prefix from ik.a(120516); a match selects the
      // Transport-secured binding, otherwise security mode None is used.
      s = new QlmLicenseLib.QlmWebService.QlmService(ConfigBinding(sslProtected), endpointAddress);
      s.Endpoint.Contract = ConfigContractDescription();

      // Prepares the client with the instance's GUID property and the SOAP extension flag.
      wsUtils.InitializeCommunication(s, GUID, enableSoapExtension);

      // Discarding the client makes the throw below raise a WebException, which callers' catch
      // blocks turn into an error response, so offline behaviour can be exercised without a real
      // network failure.
      if (simulateNoConnectivity == true)
      {
        //force exception
        s = null;
      }

      if (s == null)
        throw new WebException(ik.a(120680));

      return s;
    }
  }
}
