/*
 * Sends organization create, update, delete and lookup requests to a license server, along with a
 * customer update and a privacy-consent update, and converts between the library's organization,
 * customer, argument and license objects and the QlmAspService wire types. Each remote method
 * first calls InitializeResponseCallback and RegisterValidateURLCertificateCallback for the URL.
 * It then branches on whether the URL contains "wsapi": that path calls wsUtils against
 * RemoteBaseUrl, and the other path builds a SOAP client with CreateWebService and GetCredentials.
 * A WebException is turned into a readable message in the response string. Where a boolean is
 * returned, it comes from XmlResultError parsing that response string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Security.Cryptography.Xml;
using System.Web;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
  /// <summary>
  /// Generic class to perform various license related functions. 
  /// You can call this class for online activations, floating clients, 
  /// get order responses, update portal users, etc...
  /// </summary>
  public partial class QlmLicense : IQlmLicense, IDisposable
  {
    /// <param name="webServiceUrl">The full URL path to the webservice.
    /// </param>
    /// <param name="orgInfo">The organisation information to add.         
    /// </param>
    /// <param name="response">The response returned from the License Server</param>
    /// <returns>Success or failure indication</returns>
    public bool AddOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
    {
      // Stays false unless the response string parses without an error below, so a caught
      // WebException cannot make this method report success by itself.
      var success = false;

      response = string.Empty;
      // Both setup calls run before any request in this method is built or sent.
      InitializeResponseCallback();
      RegisterValidateURLCertificateCallback(webServiceUrl);

      try
      {
        // Copies the caller's fields into the wire type. The name is still plain text at this
        // point, and it stays plain text on the SOAP branch.
        var qlmOrg = ConvertQlmOrganizationInfo(orgInfo);

        var encName = string.Empty;

        // The lowercase comparison makes the test case-insensitive, so "WsApi" or "WSAPI" anywhere
        // in the URL also selects the wsutils branch.
        if (webServiceUrl.ToLower().Contains("wsapi"))
        {
          // Only this branch sends the organization name encrypted with the keys from
          // RetrieveRemoteKeys and the configured encryptionEncoding.
          encName = wsUtils.Encrypt(orgInfo.Name, wsUtils.RetrieveRemoteKeys(), encryptionEncoding);

          qlmOrg.organizationName = encName;

          // The wire object is converted back to the IQlmOrganizationInfo shape that wsUtils
          // takes, so the request carries the encrypted name together with the caller's other
          // fields.
          var olp = ConvertAspOrganizationInfo(qlmOrg);
          olp.Name = encName;

          response = wsUtils.AddOrganization(RemoteBaseUrl(webServiceUrl), olp);
        }
        else
        {
          var ws = CreateWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

          // The SOAP client returns a result object, and only its response text is kept for the
          // parse below.
          response = ws.AddOrganizationJSON(QlmWebServiceUtils.soapExtension, qlmOrg).response;
        }

      }
      catch (WebException ex)
      {
        // Only WebException is caught here, so any other exception from encryption, conversion or
        // the call itself propagates to the caller.
        response = "An error occured while processing your request. Details:" + ToReportString(ex, webServiceUrl);
      }

      // Runs even after the catch above, so the error text written there is also what
      // XmlResultError parses.
      try
      {
        var sErrMsg = string.Empty;
        ILicenseInfo licenseInfo = new LicenseInfo();

        // XmlResultError returns true when it finds an error. When it finds none, licenseInfo
        // holds the parsed values, including the organization id.
        if (!XmlResultError(response, ref licenseInfo, ref sErrMsg))
        {
          var orgId = licenseInfo.OrganizationId;

          // A value of -1 leaves the caller's id untouched. Any other value, for example 42, is
          // written into orgInfo, so the caller's object gains the new server-side id in place.
          if (orgId != -1)
          {
            orgInfo.OrganizationId = orgId;
          }

          success = true;
        }
      }
      catch (WebException ex)
      {
        response = "An error occured while processing your request. Details:" + ToReportString(ex, webServiceUrl);
      }

      return success;
    }

    /// <summary>
    /// Update Organization information
    /// </summary>
    /// <param name="webServiceUrl">The full URL path to the webservice.
    /// </param>
    /// <param name="orgInfo">The organization information to update.</param>
    /// <param name="response">The response from the License Server.</param>
    /// <returns>Success or failure</returns>
    public bool UpdateOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
    {
      // Same flow as AddOrganization, except the outcome is the only thing taken from the
      // response.
      var success = false;

      response = string.Empty;
      InitializeResponseCallback();
      RegisterValidateURLCertificateCallback(webServiceUrl);

      try
      {
        var qlmOrg = ConvertQlmOrganizationInfo(orgInfo);

        var encName = string.Empty;

        // The same case-insensitive "wsapi" test chooses between wsUtils and the SOAP client.
        if (webServiceUrl.ToLower().Contains("wsapi"))
        {
          encName = wsUtils.Encrypt(orgInfo.Name, wsUtils.RetrieveRemoteKeys(), encryptionEncoding);

          qlmOrg.organizationName = encName;

          var olp = ConvertAspOrganizationInfo(qlmOrg);
          olp.Name = encName;

          response = wsUtils.UpdateOrganization(RemoteBaseUrl(webServiceUrl), olp);
        }
        else
        {
          var ws = CreateWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

          response = ws.UpdateOrganizationJSON(QlmWebServiceUtils.soapExtension, qlmOrg).response;
        }
      }
      catch (WebException ex)
      {
        response = "An error occured while processing your request. Details:" + ToReportString(ex, webServiceUrl);
      }

      try
      {
        var sErrMsg = string.Empty;
        ILicenseInfo licenseInfo = new LicenseInfo();

        if (!XmlResultError(response, ref licenseInfo, ref sErrMsg))
        {
          // Unlike AddOrganization, nothing from the parsed response is copied back into orgInfo.
          success = true;
        }
      }
      catch (WebException ex)
      {
        response = "An error occured while processing your request. Details:" + ToReportString(ex, webServiceUrl);
      }

      return success;
    }

    /// <param name="webServiceUrl"> webServiceUrl</param>
    /// <param name="orgInfo"> orgInfo</param>
    /// <param name="response"> response</param>
    /// <returns>bool</returns>
    public bool DeleteOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
    {
      // Identical in shape to UpdateOrganization. The whole organization object is sent, not just
      // its id.
      var success = false;

      response = string.Empty;
      InitializeResponseCallback();
      RegisterValidateURLCertificateCallback(webServiceUrl);

      try
      {
        var qlmOrg = ConvertQlmOrganizationInfo(orgInfo);

        var encName = string.Empty;

        if (webServiceUrl.ToLower().Contains("wsapi"))
        {
          encName = wsUtils.Encrypt(orgInfo.Name, wsUtils.RetrieveRemoteKeys(), encryptionEncoding);

          qlmOrg.organizationName = encName;

          var olp = ConvertAspOrganizationInfo(qlmOrg);
          olp.Name = encName;

          // The wsapi path sends the organization with its name encrypted, as in add and update.
          response = wsUtils.DeleteOrganization(RemoteBaseUrl(webServiceUrl), olp);
        }
        else
        {
          var ws = CreateWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

          response = ws.DeleteOrganizationJSON(QlmWebServiceUtils.soapExtension, qlmOrg).response;
        }
      }
      catch (WebException ex)
      {
        response = "An error occured while processing your request. Details:" + ToReportString(ex, webServiceUrl);
      }

      try
      {
        var sErrMsg = string.Empty;
        ILicenseInfo licenseInfo = new LicenseInfo();

        if (!XmlResultError(response, ref licenseInfo, ref sErrMsg))
        {
          success = true;
        }
      }
      catch (WebException ex)
      {
        response = "An error occured while processing your request. Details:" + ToReportString(ex, webServiceUrl);
      }

      return success;
    }

    /// <param name="webServiceUrl"> webServiceUrl</param>
    /// <param name="orgID"> orgID</param>
    /// <param name="orgName"> orgName</param>
    /// <returns>IQlmOrganizationInfo</returns>
    public IQlmOrganizationInfo GetOrganization(string webServiceUrl, int orgID, string orgName)
    {
      // Stays null unless the SOAP call completes, so a WebException on that path yields a null
      // return.
      QlmAspService.QlmOrganizationInfo result = null;
      string response = string.Empty;
      InitializeResponseCallback(); RegisterValidateURLCertificateCallback(webServiceUrl);

      try
      {
        IQlmOrganizationInfo info = new QlmOrganizationInfo();

        info.OrganizationId = orgID;
        info.Name = orgName;
        // The name is encrypted before the branch, so unlike add, update and delete, both paths
        // here send it encrypted.
        var encName = wsUtils.Encrypt(info.Name, wsUtils.RetrieveRemoteKeys(), encryptionEncoding);

        if (webServiceUrl.ToLower().Contains("wsapi"))
        {
          // The wsapi result is returned as-is, skipping the null check and the conversion at the
          // end of the method.
          return wsUtils.GetOrganization(RemoteBaseUrl(webServiceUrl), orgID, encName);
        }

        var ws = CreateWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

        var orgRequest = new QlmAspService.GetOrganizationRequest()
        {
          extension = QlmWebServiceUtils.soapExtension,
          organizationId = orgID,
          encryptedOrganizationName = encName
        };

        // The request object bundles the soap extension, the id and the encrypted name into a
        // single argument.
        var res = ws.GetOrganizationJSON(orgRequest);

        result = res.organizationInfo;
        response = res.response;
      }
      catch (WebException ex)
      {
        response = ToReportString(ex, webServiceUrl);
      }

      // Converts the wire type back to the library interface only when the server returned one.
      return result is null ? null : ConvertAspOrganizationInfo(result);
    }

    /// <summary>
    /// A null input returns null. Otherwise a LicenseInfo is always returned, even if only part of
    /// it could be filled.
    /// </summary>
    internal static LicenseInfo ConvertAspLicenseInfo(QlmAspService.LicenseInfo li)
    {
      if (li is null)
        return null;

      var licInfo = new LicenseInfo();

      // All fields are copied inside one try with an empty catch. If ParseExact throws on a date
      // that does not match its format, copying stops at that field, the later fields keep their
      // defaults, and the partly filled object is still returned.
      try
      {
        // Purchase, expiry and generated dates use "dd/MM/yyyy HH:mm:ss" under the invariant
        // culture, so day and month order are fixed regardless of the machine's locale.
        licInfo.PurchaseDate = DateTime.ParseExact(li.purchaseDate, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        licInfo.AccessKey = li.encryptedAccessKey;
        // This is the only format that also expects a "zzz" UTC offset suffix, so a last-accessed
        // string without an offset fails here and stops the copying.
        licInfo.LastAccessedDate = DateTime.ParseExact(li.lastAccessedDate, "dd/MM/yyyy HH:mm:ss zzz", CultureInfo.InvariantCulture);
        licInfo.ActivationKey = li.activationKey;
        licInfo.ComputerKey = li.computerKey;
        licInfo.InstallBasedActivations = li.installBasedActivations;
        licInfo.ConnectionBasedLicenses = li.connectionBasedLicenses;
        licInfo.UserCounterType = li.userCounterType;
        licInfo.MachineCode = li.encryptedMachineCode;
        licInfo.ComputerID = li.computerID;
        licInfo.ExpiryDate = DateTime.ParseExact(li.expiryDate, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        licInfo.MajorVersion = li.majorVersion;
        licInfo.MinorVersion = li.minorVersion;
        licInfo.Product = li.product;
        // The numeric casts to the enums do not check the range, so an unknown server value
        // becomes an undefined enum value rather than an error.
        licInfo.LicenseModel = (ELicenseModel)li.eLicenseModel;
        licInfo.ProductKey = li.encryptedProductKey;
        licInfo.SerialNumber = li.encryptedSerialNumber;
        licInfo.Edition = li.edition;
        licInfo.HasSignedLicense = li.hasSignedLicense;
        licInfo.OutOfWarranty = li.outOfWarranty;
        licInfo.FloatingNumberOfMinutesBeforeReturn = li.floatingNumberOfMinutesBeforeReturn;
        licInfo.UseFloatingServer = li.useFloatingServer;
        licInfo.NumLicenses = li.numLicenses;
        licInfo.AvailableLicenses = li.availableLicenses;
        licInfo.ProductID = li.productID;
        licInfo.ComputerType = (EComputerType)li.computerType;
        licInfo.OrderStatus = (EOrderStatus)li.orderStatus;
        licInfo.OrganizationId = li.organizationID;
        licInfo.Features = li.encryptedFeatures;
        licInfo.FloatingNumberOfMinutesInDisconnectedMode = li.FloatingNumberOfMinutesInDisconnectedMode;
        licInfo.ProductEditionVersionIDs = li.productEditionVersionIDs;
        licInfo.LicensedProductAndVersions = li.licensedProductAndVersions;
        licInfo.GeneratedDate = DateTime.ParseExact(li.generatedDate, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        licInfo.LicensedModules = li.licensedModules;
        licInfo.LicenseKeyUsesJavaFormat = li.licenseKeyUsesJavaFormat;
        licInfo.BackupMachineCode = li.encryptedBackupMachineCode;
        licInfo.BackupMachineCodeRevision = li.backupMachineCodeRevision;
        licInfo.SubmittedMachineCode = li.submittedMachineCode;
        licInfo.TrialMode = li.trialMode;
        licInfo.PortalVersion = li.portalVersion;
      }
      catch
      {
      }

      return licInfo;
    }

    /// <summary>
    /// Field-by-field copy into the wire customer type, with no encryption of the email or
    /// password.
    /// </summary>
    private QlmAspService.QlmCustomerInfo ConvertToAspCustomerInfo(IQlmCustomerInfo customerInformation)
    {
      var eCustomerInf = new QlmAspService.QlmCustomerInfo();
      eCustomerInf.address = customerInformation.Address;
      eCustomerInf.city = customerInformation.City;
      eCustomerInf.state = customerInformation.State;
      eCustomerInf.department = customerInformation.Department;
      eCustomerInf.phone = customerInformation.Phone;
      eCustomerInf.cpfCnpj = customerInformation.CpfCnpj;
      eCustomerInf.receiveUpdates = customerInformation.ReceiveUpdates;
      eCustomerInf.securityQuestion = customerInformation.SecurityQuestion;
      eCustomerInf.lastName = customerInformation.LastName;
      eCustomerInf.password = customerInformation.Password;
      eCustomerInf.firstName = customerInformation.FirstName;
      eCustomerInf.companyNotes = customerInformation.CompanyNotes;
      eCustomerInf.fax = customerInformation.Fax;
      eCustomerInf.emailOptIn = customerInformation.EmailOptIn;
      eCustomerInf.companyName = customerInformation.CompanyName;
      eCustomerInf.customerType = customerInformation.CustomerType;
      eCustomerInf.eLicenseNotes = customerInformation.LicenseNotes;
      // Reads Organization.OrganizationId, so customerInformation.Organization must be non-null or
      // this throws a NullReferenceException.
      eCustomerInf.organizationId = customerInformation.Organization.OrganizationId;
      eCustomerInf.email = customerInformation.Email;
      eCustomerInf.Data = customerInformation.Data;
      eCustomerInf.securityAnswer = customerInformation.SecurityAnswer;
      eCustomerInf.country = customerInformation.Country;
      eCustomerInf.invoiceEmail = customerInformation.InvoiceEmail;
      eCustomerInf.zipCode = customerInformation.ZipCode;
      eCustomerInf.portalIssuerId = customerInformation.PortalIssuerId;
      eCustomerInf.dataProtectionConsent = customerInformation.DataProtectionConsent;
      eCustomerInf.ExRefNoString = customerInformation.ExRefNoString;
      return eCustomerInf;
    }

    /// <summary>
    /// Plain copy in the opposite direction to ConvertAspOrganizationInfo. A null argument throws
    /// on the first property read.
    /// </summary>
    public static QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
    {
      var eOrgInfo = new QlmAspService.QlmOrganizationInfo();

      eOrgInfo.email = oi.Email;
      eOrgInfo.address = oi.Address;
      eOrgInfo.organizationName = oi.Name;
      eOrgInfo.organizationId = oi.OrganizationId;
      eOrgInfo.phone = oi.Phone;
      eOrgInfo.department = oi.Department;
      eOrgInfo.country = oi.Country;
      eOrgInfo.notes = oi.Notes;
      return eOrgInfo;
    }

    /// <summary>
    /// Produces a wire argument list of the same length and order as the input.
    /// </summary>
    public static QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
    {
      var args = new QlmAspService.QlmArguments();

      // The array is sized from Count up front. For example, 3 arguments give a params array of
      // length 3, filled at indexes 0 to 2 by the loop.
      args.@params = new QlmAspService.QlmArgument[qlmArguments.Arguments.Count];

      var j = 0;

      while (j < qlmArguments.Arguments.Count)
      {
        args.@params[j] = new QlmAspService.QlmArgument();
        args.@params[j].name = qlmArguments.Arguments[j].Name;
        args.@params[j].@string = qlmArguments.Arguments[j].String;
        // Convert.ToString turns a null value into an empty string rather than null, and formats
        // other values with the current culture.
        args.@params[j].value = Convert.ToString(qlmArguments.Arguments[j].Value);

        j++;
      }

      return args;
    }

    /// <summary>
    /// Inverse of ConvertQlmOrganizationInfo. The fields map one to one and the name is copied
    /// without decryption.
    /// </summary>
    public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmAspService.QlmOrganizationInfo oi)
    {
      IQlmOrganizationInfo info = new QlmOrganizationInfo();

      info.Email = oi.email;
      info.Address = oi.address;
      info.Name = oi.organizationName;
      info.OrganizationId = oi.organizationId;
      info.Phone = oi.phone;
      info.Department = oi.department;
      info.Country = oi.country;
      info.Notes = oi.notes;

      return info;
    }

    /// <summary>
    /// Returns nothing; the only result is the response text.
    /// </summary>
    public void UpdateUserEx4(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
    {
      response = string.Empty;
      InitializeResponseCallback();
      RegisterValidateURLCertificateCallback(webServiceUrl);

      try
      {
        // the previous email is encrypted with the key retrieved from the remote license server.
        var encOldEmail = wsUtils.Encrypt(previousEmail, wsUtils.RetrieveRemoteKeys(), encryptionEncoding);

        // The converted customer is used only by the SOAP branch. The wsapi branch passes the
        // original customerInfo to wsUtils instead.
        var eCustomerInf = ConvertToAspCustomerInfo(customerInfo);

        if (webServiceUrl.ToLower().Contains("wsapi"))
        {
          response = wsUtils.UpdateUser(RemoteBaseUrl(webServiceUrl), encOldEmail, customerInfo);
        }
        else
        {
          var ws = CreateWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

          try
          {
            // Errors from this call are expected to arrive wrapped in an AggregateException rather
            // than as a WebException.
            response = ws.UpdateUserJSON(QlmWebServiceUtils.soapExtension, encOldEmail, eCustomerInf).response;
          }
          catch (AggregateException ae)
          {
            // an older server may not support the newer parameters,
            // so try again using the deprecated function
            if (ae.HResult == unchecked((int)0x80131500u))
            {
              // The fallback passes the fields one by one and omits those with no matching
              // parameter, such as the security question and answer, the consent flags and the
              // organization id. An AggregateException with any other HResult is swallowed,
              // leaving the response empty.
              response = ws.UpdateUserEx5(QlmWebServiceUtils.soapExtension, encOldEmail, customerInfo.FirstName, customerInfo.LastName, customerInfo.Email, customerInfo.Password, customerInfo.CompanyName, customerInfo.Department, customerInfo.Address, customerInfo.City, customerInfo.State, customerInfo.Country, customerInfo.ZipCode, customerInfo.Phone, customerInfo.Fax, customerInfo.LicenseNotes, customerInfo.CompanyNotes, customerInfo.CpfCnpj, customerInfo.Data).response;
            }
          }
        }
      }
      catch (WebException ex)
      {
        // A WebException from either SOAP call or the wsapi call lands here, and its details
        // replace whatever response had been set.
        response = "An error occured while processing your request. Details:" + ToReportString(ex, webServiceUrl);
      }
    }

    /// <summary>
    /// Returns true only when XmlResultError finds no error in the response string.
    /// </summary>
    public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
    {
      response = string.Empty;
      InitializeResponseCallback();
      RegisterValidateURLCertificateCallback(webServiceUrl);

      var encEmail = string.Empty;

      try
      {
        // The email is encrypted before the branch, so both the wsapi and SOAP paths receive the
        // same encrypted value.
        encEmail = wsUtils.Encrypt(email, wsUtils.RetrieveRemoteKeys(), encryptionEncoding);

        if (webServiceUrl.ToLower().Contains("wsapi"))
        {
          response = wsUtils.UpdatePrivacyConsent(RemoteBaseUrl(webServiceUrl), encEmail, consent);
        }
        else
        {
          var ws = CreateWebService(webServiceUrl, GetCredentials(), enableSoapExtension);

          // This SOAP result is read from its result member, not from response as in the other
          // calls in this class.
          response = ws.UpdatePrivacyConsent(QlmWebServiceUtils.soapExtension, encEmail, consent).result;
        }
      }
      catch (WebException ex)
      {
        response = "An error occured while processing your request. Details:" + ToReportString(ex, webServiceUrl);
      }

      ILicenseInfo licenseInfo = new LicenseInfo();
      var sErrMsg = string.Empty;

      // Runs outside the try, so an exception from XmlResultError reaches the caller. A caught
      // WebException's message is parsed here like any server reply.
      if (!XmlResultError(response, ref licenseInfo, ref sErrMsg))
      {
        return true;
      }

      return false;
    }

    public bool DeleteUser(string webServiceUrl, string email, out string response)
    {
      // Delegates to the overload with false as its third argument, and returns that overload's
      // result and response unchanged.
      return DeleteUser(webServiceUrl, email, false, out response);
    }
  }
}
