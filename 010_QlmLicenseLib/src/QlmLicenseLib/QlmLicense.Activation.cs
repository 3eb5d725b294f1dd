/*
 * Activates, reactivates and verifies licenses against a remote web service, and reads licenses
 * back from a stored value, an activated license file, a license file or XML text. Each web call
 * loads settings from the license file and checks the URL, encodes the activation key, and sends
 * the request to a PHP or an ASP.NET service chosen by inspecting the URL. When the server
 * response validates, the activated license file is refreshed from the server. A WebException is
 * turned into a message placed in the response instead of being thrown. The public ActivateLicense
 * overloads form a chain, each supplying defaults for the next, ending in ActivateLicenseCore.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using DevExpress.XtraEditors;

namespace QlmLicenseLib
{
  public partial class QlmLicense : IQlmLicense, IDisposable
  {
    /// <summary>
    /// Starts an external program with environment variables expanded in both file name and
    /// arguments. The exit code is returned only when waitForExit is true; otherwise -1 comes back
    /// at once, so -1 cannot tell "not waited for" apart from a program that exited with -1.
    /// </summary>
    private int RunLicenseToolProcess(string fileName, string arguments, bool waitForExit, bool runAsAdministrator, string workingDirectory)
    {
      System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();

      processStartInfo.FileName = Environment.ExpandEnvironmentVariables(fileName);
      processStartInfo.Arguments = Environment.ExpandEnvironmentVariables(arguments);
      processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;

      if (!string.IsNullOrEmpty(workingDirectory))
      {
        processStartInfo.WorkingDirectory = workingDirectory;
      }
      // A Verb is only honored when the shell starts the process, so UseShellExecute is forced on
      // for the elevated case; the other branch leaves UseShellExecute at the runtime's default.
      if (runAsAdministrator)
      {
        processStartInfo.Verb = StringResources.GetString(67807);
        processStartInfo.UseShellExecute = true;
      }
      else
      {
        processStartInfo.Verb = StringResources.GetString(67787);
      }

      System.Diagnostics.Process process = new System.Diagnostics.Process();
      process.StartInfo = processStartInfo;
      process.Start();

      if (waitForExit)
      {
        // WaitForExit has no timeout here, so the caller blocks for as long as the launched
        // program runs.
        process.WaitForExit();
        return process.ExitCode;
      }
      return -1;
    }

    /// <summary>
    /// Runs up to two format checks, each only when its corresponding requirement flag says so.
    /// Failure messages are appended directly one after another with no separator, so when both
    /// fail errorMessage holds both texts joined. An empty errorMessage means that no check failed
    /// or that no check was required. Each failure is also logged under its own event number (710
    /// or 715).
    /// </summary>
    private void ValidateLicenseInputs(string machineKey, string computerKey, string computerName, out string errorMessage)
    {
      errorMessage = string.Empty;

      if (MachineKeyFormatRequired())
      {
        string msg;
        if (!FormatComputerID(machineKey, computerKey, computerName, out msg))
        {
          errorMessage += msg;
          DiagnosticLog.Write(1, 710, StringResources.GetString(68206), string.Format(StringResources.GetString(66506), msg));
        }
      }
      if (ComputerKeyFormatRequired())
      {
        string msg;
        if (!FormatComputerKey(machineKey, computerKey, out msg))
        {
          errorMessage += msg;
          DiagnosticLog.Write(1, 715, StringResources.GetString(68206), string.Format(StringResources.GetString(66438), msg));
        }
      }
    }

    /// <summary>
    /// Executes a web call to reactivate a license.
    /// </summary>
    public void ReactivateLicense(string webServiceUrl, string activationKey, string computerID, out string response)
    {
      // These two setup calls run outside the try block, so any exception they raise reaches the
      // caller instead of being turned into a response message.
      response = string.Empty;

      Internal_GetSettingsFromLicenseFile();
      ValidateWebServiceURL(webServiceUrl);

      try
      {
        // Only the encoded key is sent to the server; the raw key is still used for logging and
        // for refreshing the activated file.
        string activationKeyEncoded = wsUtils.EncodeString(activationKey, wsUtils.EncryptionKey, encryptionEncoding);

        DiagnosticLog.Write(4, 795, StringResources.GetString(66368), string.Concat(new string[] { StringResources.GetString(66415), activationKey, StringResources.GetString(66325), computerID, StringResources.GetString(66310), Environment.MachineName }));

        // The PHP service is tested first. If the URL matches neither kind, no request is sent,
        // response stays empty, and that empty string is what gets validated.
        if (WebServiceContainsPhpWs(webServiceUrl))
        {
          response = QlmWebServicesSend.ReactivateLicense(this, QLMPhpWebServiceURL(webServiceUrl), activationKeyEncoded, computerID, Environment.MachineName, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, UniqueAppID, LSEngineProviderFieldValue);
        }
        else if (WebServiceContainsAspWs(webServiceUrl))
        {
          QlmAspService.QlmService aspWebServiceProxy = CreateQLMAspWebServiceProxy(webServiceUrl, LicenseRemoteIP, enableSoapExtension);

          // From here on webServiceUrl holds the proxy's actual address, so the refresh call and
          // any WebException message use that address rather than the caller's input.
          webServiceUrl = aspWebServiceProxy.Url;
          try
          {
            response = QlmWebServicesSend.ReactivateLicense(aspWebServiceProxy, activationKeyEncoded, computerID, Environment.MachineName, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, UniqueAppID, LSEngineProviderFieldValue);
          }
          catch (System.Web.Services.Protocols.SoapException)
          {
            // Fallback call with fewer arguments (no machine name and no
            // LSEngineProviderFieldValue). A SoapException thrown by this retry is not caught here
            // and propagates to the caller, since the outer handler only catches WebException.
            response = QlmWebServicesSend.ReactivateLicense(aspWebServiceProxy, activationKeyEncoded, computerID, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, UniqueAppID);
          }
        }

        // The factory instance is immediately replaced through the out parameter; only the boolean
        // validation result decides whether a refresh happens.
        ILicenseInfo li = LicenseInfoFactory.Create();
        string validationError = string.Empty;
        if (QlmWebServicesLib.ValidateResponse(this, response, out li, out validationError))
        {
          string refreshError;
          // The refresh error is discarded. The caller receives the server response, not the
          // outcome of writing the file.
          RefreshActivatedLicenseFile(webServiceUrl, activationKey, computerID, out refreshError);
        }
        // Logged whether or not validation succeeded; validationError is empty on success.
        DiagnosticLog.Write(4, 796, StringResources.GetString(66368), string.Concat(new string[] { StringResources.GetString(66415), activationKey, StringResources.GetString(66325), computerID, StringResources.GetString(66346), validationError }));
      }
      catch (System.Net.WebException e)
      {
        response = QlmWebServicesLib.GetWebExceptionMessage(this, QlmTS.EventIDs.QlmLibrary_ConnectToWebSiteError, e, webServiceUrl);
      }
    }

    /// <summary>
    /// Executes a web call to reactivate a license.
    /// </summary>
    public void ReactivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, out string response)
    {
      // Same flow as ReactivateLicense, but the computer name comes from the caller instead of
      // Environment.MachineName, and nothing is written to the diagnostic log. The PHP branch
      // passes UniqueAppID as empty when it is null and does not send LSEngineProviderFieldValue.
      response = string.Empty;

      Internal_GetSettingsFromLicenseFile();
      ValidateWebServiceURL(webServiceUrl);

      try
      {
        string activationKeyEncoded = wsUtils.EncodeString(activationKey, wsUtils.EncryptionKey, encryptionEncoding);

        if (WebServiceContainsPhpWs(webServiceUrl))
        {
          response = QlmWebServicesSend.ReactivateLicense(this, QLMPhpWebServiceURL(webServiceUrl), activationKeyEncoded, computerID, computerName, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, UniqueAppID ?? string.Empty);
        }
        else if (WebServiceContainsAspWs(webServiceUrl))
        {
          QlmAspService.QlmService aspWebServiceProxy = CreateQLMAspWebServiceProxy(webServiceUrl, LicenseRemoteIP, enableSoapExtension);

          webServiceUrl = aspWebServiceProxy.Url;
          try
          {
            response = QlmWebServicesSend.ReactivateLicense(aspWebServiceProxy, activationKeyEncoded, computerID, computerName, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, UniqueAppID, LSEngineProviderFieldValue);
          }
          catch (System.Web.Services.Protocols.SoapException)
          {
            response = QlmWebServicesSend.ReactivateLicense(aspWebServiceProxy, activationKeyEncoded, computerID, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, UniqueAppID);
          }
        }

        ILicenseInfo li = LicenseInfoFactory.Create();
        string validationError = string.Empty;
        if (QlmWebServicesLib.ValidateResponse(this, response, out li, out validationError))
        {
          string refreshError;
          RefreshActivatedLicenseFile(webServiceUrl, activationKey, computerID, out refreshError);
        }
      }
      catch (System.Net.WebException e)
      {
        response = QlmWebServicesLib.GetWebExceptionMessage(this, QlmTS.EventIDs.QlmLibrary_ConnectToWebSiteError, e, webServiceUrl);
      }
    }

    /// <summary>
    /// Returns the contents of an Activated License File.
    /// </summary>
    public string ReadActivatedLicenseFile()
    {
      // With no LicensePath the license is read from a stored value. Otherwise it is read from the
      // activated file derived from LicensePath. A missing file or a read error both yield an
      // empty string, and a read error is logged rather than thrown.
      string strLicenseXML = string.Empty;

      if (string.IsNullOrEmpty(LicensePath))
      {
        ReadStoredValue(StringResources.GetString(81327), StringResources.GetString(81244), 0, ref strLicenseXML);
      }
      else
      {
        string actFile = ActivatedFilePath(LicensePath, false);

        try
        {
          if (System.IO.File.Exists(actFile))
          {
            strLicenseXML = QlmFileEncryption.LoadFile(actFile, EncodingProvider4.GetEncoding());
          }
        }
        catch (System.Exception ex)
        {
          DiagnosticLog.Write(1, 735, StringResources.GetString(81224), string.Format(StringResources.GetString(81222), actFile, QlmUtils.AddNestedExceptionMessage(ex)));
        }
      }
      return strLicenseXML;
    }


    /// <summary>
    /// Returns license information from an Activated License File.
    /// </summary>
    public ILicenseInfo VerifyActivatedLicenseFile(string activationKey, string computerKey, string computerID, out string errorMessage)
    {
      // Tries the locally stored activated license first. Only if that is absent or unusable does
      // it refresh from the server and check that the keys match.
      ILicenseInfo licenseInfo = null;
      errorMessage = string.Empty;

      string activatedLicense = ReadActivatedLicenseFile();
      if (!string.IsNullOrEmpty(activatedLicense))
      {
        licenseInfo = ReadLicenseString(activatedLicense, computerID, out errorMessage);
        // Any of these results makes the cached license unusable, so it is discarded and the
        // refresh path below runs instead.
        if (licenseInfo.Status == ReturnStatus.Error ||
          licenseInfo.Result == LicenseVerificationResult.Expired || licenseInfo.Result == LicenseVerificationResult.NotSet || licenseInfo.Result == LicenseVerificationResult.Suspended ||
          licenseInfo.Result == LicenseVerificationResult.Blacklisted || licenseInfo.Result == LicenseVerificationResult.Duplicate || licenseInfo.Result == LicenseVerificationResult.Revoked)
        {
          licenseInfo = null;
        }
      }

      // Key matching happens only on this refresh path; a cached license that passes the status
      // check above is returned without comparing its keys to the arguments.
      if (licenseInfo == null)
      {
        // Any refresh error written into errorMessage here is overwritten by the ReadLicenseString
        // call two lines down.
        RefreshActivatedLicenseFile(string.Empty, activationKey, computerID, out errorMessage);

        activatedLicense = ReadActivatedLicenseFile();
        licenseInfo = ReadLicenseString(activatedLicense, computerID, out errorMessage);

        // The same resource string is stripped from all four keys, so a key written with that
        // marker and one without it compare as equal. The comparison after stripping is ordinal
        // and case-sensitive. activationKey and computerKey must not be null here, since Replace
        // is called on them.
        string ackInActivatedFileNoPrefix = licenseInfo.ActivationKey.Replace(StringResources.GetString(81170), "");
        string ckInActivatedFileNoPrefix = licenseInfo.ComputerKey.Replace(StringResources.GetString(81170), "");
        string activationKeyNoPrefix = activationKey.Replace(StringResources.GetString(81170), "");
        string computerKeyNoPrefix = computerKey.Replace(StringResources.GetString(81170), "");

        // The activation key is checked before the computer key, so when both differ only the
        // activation-key mismatch is reported and null is returned.
        if (ackInActivatedFileNoPrefix != activationKeyNoPrefix)
        {
          errorMessage = string.Format(Rm.GetString("QlmLicenseLibrary_Error_1021"), activationKeyNoPrefix, ackInActivatedFileNoPrefix);
          return null;
        }
        if (ckInActivatedFileNoPrefix != computerKeyNoPrefix)
        {
          errorMessage = string.Format(Rm.GetString("QlmLicenseLibrary_Error_1020"), computerKeyNoPrefix, ckInActivatedFileNoPrefix);
          return null;
        }
      }

      return licenseInfo;
    }

    /// <summary>
    /// Returns license information from a Licenses.lic file
    /// </summary>
    public ILicenseInfo ReadLicenseFile(string licenseFile, string computerID, out string errorMessage)
    {
      // li starts as a NotSet instance so that a valid object is still returned if opening or
      // reading the file throws.
      errorMessage = string.Empty;
      ILicenseInfo li = LicenseInfoFactory.Create(); li.Status = ReturnStatus.NotSet;

      try
      {
        // The final true enables byte-order-mark detection, so a BOM in the file overrides the
        // encoding given here.
        System.IO.StreamReader sr = new System.IO.StreamReader(licenseFile, EncodingProvider4.GetEncoding(), true);
        try
        {
          string licenseString = sr.ReadToEnd();
          li = ReadLicenseString(licenseString, computerID, out errorMessage);
        }
        finally
        {
          sr?.Close();
        }
      }
      catch (System.Exception ex)
      {
        // The same exception text goes into both the out parameter and li.ErrorMessage. If
        // ReadLicenseString threw, li is still the preset instance, now marked Error.
        errorMessage = QlmUtils.AddNestedExceptionMessage(ex);
        li.Status = ReturnStatus.Error;
        li.ErrorMessage = errorMessage;
      }
      return li;
    }

    /// <summary>
    ///  Returns license information from a License XML file.
    /// </summary>
    public ILicenseInfo ReadLicenseXml(string licenseXml, string computerID, out string errorMessage)
    {
      errorMessage = string.Empty;
      ILicenseInfo li = LicenseInfoFactory.Create(); li.Status = ReturnStatus.NotSet;

      try
      {
        // LoadXml is only attempted on text that passes the validity check. Invalid XML gives an
        // Error status carrying the validator's message, without any exception.
        if (QlmXml.IsValidXml(this, licenseXml, QlmConvert.Encoding, out errorMessage))
        {
          li.LoadXml(licenseXml, computerID);
        }
        else
        {
          li.Status = ReturnStatus.Error;
          li.ErrorMessage = errorMessage;
        }
      }
      catch (System.Exception ex)
      {
        errorMessage = QlmUtils.AddNestedExceptionMessage(ex);
        li.Status = ReturnStatus.Error;
        li.ErrorMessage = errorMessage;
      }
      return li;
    }

    #region " IQlmLicense Methods "

    /// <summary>
    /// Despite its name, this method deletes the activated license file derived from LicensePath.
    /// With no LicensePath there is nothing on disk, so it only traces a message and reports true.
    /// File.Delete does not throw for a file that does not exist, so a missing file also counts as
    /// deleted. Only a failure such as a locked file or denied access gives false, with the reason
    /// logged and returned.
    /// </summary>
    private bool TryValidateLicenseFile(out string errorMessage)
    {
      errorMessage = string.Empty;
      bool fileDeleted = false;

      if (string.IsNullOrEmpty(LicensePath))
      {
        TraceMessage(StringResources.GetString(80737));
        fileDeleted = true;
        return fileDeleted;
      }

      string filePath = ActivatedFilePath(LicensePath, false);
      try
      {
        System.IO.File.Delete(filePath);
        fileDeleted = true;
      }
      catch (System.Exception ex)
      {
        errorMessage = string.Format(StringResources.GetString(80649), filePath, QlmUtils.AddNestedExceptionMessage(ex));
        DiagnosticLog.Write(1, 740, StringResources.GetString(80591), errorMessage);
      }
      return fileDeleted;
    }

    /// <summary>
    /// This function will call QlmLicense.ActivateLicenseEx method with the provided parameters
    /// </summary>
    public void ActivateLicense(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData1, out string response)
    {
      // Entry point of the activation chain; the affiliate ID defaults to empty.
      ActivateLicenseEx(webServiceUrl, activationKey, computerID, computerName, qlmVersion, userData1, string.Empty, out response);
    }

    /// <summary>
    /// This function will call QlmLicense.ActivateLicenseForUser method with the provided parameters.
    /// The affliate ID can be specified as a parameter of this function
    /// </summary>
    public void ActivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
    {
      // Defaults the email to empty.
      ActivateLicenseForUser(webServiceUrl, activationKey, string.Empty, computerID, computerName, qlmVersion, userData1, affiliateID, out response);
    }

    /// <summary>
    /// This function will call QlmLicense.ActivateLicenseForUserEx2 method with the provided parameters
    /// </summary>
    public void ActivateLicenseForUser(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
    {
      // The computer type is detected locally and privacyConsent defaults to false.
      EComputerType computerType = TheComputerType();

      ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, out response);
    }
    /// <summary>
    /// This function will call QlmLicense.ActivateLicenseForUserEx2 method with the provided parameters
    /// </summary>
    public void ActivateLicenseForUserEx(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
    {
      // Like ActivateLicenseForUser, but the caller supplies the computer type; privacyConsent is
      // still fixed at false.
      response = string.Empty;

      ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, out response);
    }

    /// <summary>
    /// This function will call QlmLicense.ActivateLicenseForUserEx3 method with the provided parameters
    /// </summary>
    public void ActivateLicenseForUserEx2(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, out string response)
    {
      response = string.Empty;

      // Activation count incrementing defaults to on.
      ActivateLicenseForUserEx3(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, true, out response);
    }

    /// <summary>
    /// This function will call QlmLicense.ActivateLicenseForUserEx4 method with the provided parameters
    /// </summary>
    public void ActivateLicenseForUserEx3(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, out string response)
    {
      response = string.Empty;

      // enforceProductProperties defaults to empty.
      ActivateLicenseForUserEx4(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, string.Empty, out response);
    }

    /// <summary>
    /// This function will call the private function that handles all ActivateLicense calls with the provided parameters
    /// </summary>
    public void ActivateLicenseForUserEx4(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
    {
      response = string.Empty;
      ActivateLicenseCore(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, enforceProductProperties, out response);
    }

    /// <summary>
    /// private function to handle all ActivateLicense calls
    /// </summary>
    private void ActivateLicenseCore(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
    {
      response = string.Empty;

      // An empty or null key returns an error message in response before any settings are loaded,
      // the URL is checked, or the network is used.
      if (String.IsNullOrEmpty(activationKey))
      {
        response = QlmWebServicesLib.GetWebExceptionMessage(this, QlmTS.EventIDs.QlmLibrary_EmptyActivationKey, null, webServiceUrl);
        return;
      }

      Internal_GetSettingsFromLicenseFile();
      ValidateWebServiceURL(webServiceUrl);

      try
      {
        string activationKeyEncoded = wsUtils.EncodeString(activationKey, wsUtils.EncryptionKey, encryptionEncoding);

        if (WebServiceContainsPhpWs(webServiceUrl))
        {
          response = QlmWebServicesSend.ActivateLicenseForUserEx(this, QLMPhpWebServiceURL(webServiceUrl), activationKeyEncoded, email, computerID, computerName, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, UniqueAppID ?? string.Empty, incrementActivationCount, enforceProductProperties);
        }
        else if (WebServiceContainsAspWs(webServiceUrl))
        {
          QlmAspService.QlmService aspWebServiceProxy = CreateQLMAspWebServiceProxy(webServiceUrl, LicenseRemoteIP, enableSoapExtension);

          webServiceUrl = aspWebServiceProxy.Url;
          try
          {
            // Three-level fallback on SoapException. First the full call, then one without
            // enforceProductProperties, then one that also drops computer type, privacy consent,
            // UniqueAppID and the increment flag. A SoapException from the last attempt propagates
            // to the caller.
            response = QlmWebServicesSend.ActivateLicenseForUserEx(aspWebServiceProxy, activationKeyEncoded, email, computerID, computerName, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, UniqueAppID, incrementActivationCount, enforceProductProperties);
          }
          catch(System.Web.Services.Protocols.SoapException)
          {
            try
            {
              response = QlmWebServicesSend.ActivateLicenseForUserEx(aspWebServiceProxy, activationKeyEncoded, email, computerID, computerName, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, UniqueAppID, incrementActivationCount);
            }
            catch(System.Web.Services.Protocols.SoapException)
            {
              response = QlmWebServicesSend.ActivateLicenseForUserEx(aspWebServiceProxy, activationKeyEncoded, email, computerID, computerName, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, qlmVersion, userData1, affiliateID);
            }
          }
        }

        ILicenseInfo licInfo = LicenseInfoFactory.Create();
        string validationError = string.Empty;
        // Only a response that validates triggers a refresh of the activated file; the refresh
        // error is ignored, as in the reactivation methods.
        if (QlmWebServicesLib.ValidateResponse(this, response, out licInfo, out validationError))
        {
          string refreshError;
          RefreshActivatedLicenseFile(webServiceUrl, activationKey, computerID, out refreshError);
        }
      }
      catch (System.Net.WebException e)
      {
        response = QlmWebServicesLib.GetWebExceptionMessage(this, QlmTS.EventIDs.QlmLibrary_ConnectToWebSiteError, e, webServiceUrl); 
      }
    }

    /// <summary>
    /// Executes a web call to activate a license identified by the value of a license field.
    /// </summary>
    public void ActivateLicenseByField(string webServiceUrl, string fieldName, string fieldValue, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
    {
      // Only the field name is encoded; the field value is sent as given. Unlike the other
      // activation calls, there is no SOAP fallback, no response validation and no refresh of the
      // activated license file, so the caller must process the response itself.
      QlmAspService.QlmService aspWebServiceProxy;
      response = string.Empty;

      Internal_GetSettingsFromLicenseFile();
      ValidateWebServiceURL(webServiceUrl);

      try
      {
        string fieldNameEncoded = wsUtils.EncodeString(fieldName, wsUtils.EncryptionKey, encryptionEncoding);

        if (WebServiceContainsPhpWs(webServiceUrl))
        {
          response = QlmWebServicesSend.ActivateLicenseByField(this, QLMPhpWebServiceURL(webServiceUrl), fieldNameEncoded, fieldValue, email, computerID, computerName, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, qlmVersion, userData1, affiliateID, (int)computerType);
        }
        else if (WebServiceContainsAspWs(webServiceUrl))
        {
          // As in the other calls, webServiceUrl is replaced with the proxy's address so that a
          // later WebException message reports the address actually used.
          aspWebServiceProxy = CreateQLMAspWebServiceProxy(webServiceUrl, LicenseRemoteIP, enableSoapExtension);

          webServiceUrl = aspWebServiceProxy.Url;
          response = QlmWebServicesSend.ActivateLicenseByField(aspWebServiceProxy, fieldNameEncoded, fieldValue, email, computerID, computerName, RegistrationAppName, RegistrationCompanyName, RegistrationVersion, qlmVersion, userData1, affiliateID, (int)computerType);
        }
      }
      catch (System.Net.WebException e)
      {
        response = QlmWebServicesLib.GetWebExceptionMessage(this, QlmTS.EventIDs.QlmLibrary_ConnectToWebSiteError, e, webServiceUrl);
      }
    }
		#endregion

	}
}
