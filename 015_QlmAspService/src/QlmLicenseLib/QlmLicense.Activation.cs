/*
 * Activates, reactivates and checks licenses for QlmLicense, and launches external processes.
 * Reactivation encrypts the activation key and sends it either by direct post or through the SOAP
 * service client. When the response parses, the stored license state is refreshed. Stored licenses
 * come from a configured file path when one is set and from a value store otherwise;
 * ReadActivatedLicenseFile and TryValidateStoredLicense branch on that same path. ReadLicenseFile
 * and ReadLicenseXml report failures by setting an Error status and message on the returned
 * ILicenseInfo rather than throwing. Private helpers turn a numeric validation status into a pass,
 * expired or renewed result and gather server and expiry check errors.
 */
using System;
using System.IO;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Principal;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Internal Members

        /// <summary>
        /// Decides whether a key validates to a usable license that is neither expired nor renewed.
        /// wasRenewed, isExpired and valStatus are reset first, so every return path sets them.
        /// </summary>
        private bool ResolveLicenseState(string activationKey, string computerKey, ref string computerID, ELicenseBinding licenseBinding, ref bool wasRenewed, ref string licenseXml, out bool isExpired, out int valStatus)
        {
            var key = string.Empty;
            var success = false;
            wasRenewed = false;
            isExpired = false;
            valStatus = 1;

            // computerKey wins over activationKey. When both are empty the method returns false at
            // once, with valStatus left at 1 and licenseXml and computerID left as passed.
            if (!StringHelper.IsNullOrEmpty(computerKey))
                key = computerKey;
            else if (!StringHelper.IsNullOrEmpty(activationKey))
                key = activationKey;
            else
                return false;

            // With a user-defined binding the caller's computerID is used and kept. For other
            // bindings the ID is recomputed from the binding after validation and written back
            // through the ref parameter.
            if (licenseBinding == ELicenseBinding.UserDefined)
                licenseXml = InstanceHolder303.ValidateUserDefinedKey(this, key, computerID);
            else
            {
                licenseXml = InstanceHolder304.ValidateKey(this, key, licenseBinding, false, false);
                computerID = InstanceHolder286.GetComputerId(this, licenseBinding);
            }

            valStatus = (int)InstanceHolder162.GetStatus(this);

            // Flags 8, 16, 128, 256 and 1024 each fail the check outright and override the rest. A
            // status with both 8 and 32 set returns false with isExpired still false.
            if (InstanceHolder036.HasFlag(valStatus, 8) || InstanceHolder036.HasFlag(valStatus, 16) ||
                InstanceHolder036.HasFlag(valStatus, 256) || InstanceHolder036.HasFlag(valStatus, 1024) || InstanceHolder036.HasFlag(valStatus, 128))
            {
                success = false;
            }
            else
            {
                // Flag 32 is tested before 4 and 2, so a status with 32 and 2 set is reported as
                // expired, not valid. A status with none of 2, 4 or 32 stays false with isExpired
                // false.
                if (InstanceHolder036.HasFlag(valStatus, 32))
                {
                    success = false;
                    isExpired = true;
                }
                else if (InstanceHolder036.HasFlag(valStatus, 4))
                {
                    // Under flag 4, flag 64 decides the result: a status with 4 and 64 set fails
                    // as expired, while one with 4 but not 64 passes.
                    if (InstanceHolder036.HasFlag(valStatus, 64))
                    {
                        success = false;
                        isExpired = true;
                    }
                    else
                        success = true;
                }
                else if (InstanceHolder036.HasFlag(valStatus, 2))
                    success = true;
            }


            // Renewal is checked only after a pass. A renewed license comes back false with
            // wasRenewed true, so callers must read wasRenewed to tell it apart from a failed
            // validation.
            if (success && InstanceHolder166.IsRenewed(this, InstanceHolder165.GetLicenseInfo(this)))
            {
                wasRenewed = true;
                success = false;
            }

            return success;

        }

        /// <summary>
        /// Returns the exit code only when bWait is true, otherwise -1 right after the start. The
        /// Process object is disposed before returning.
        /// </summary>
        private int StartProcessInternal(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
        {
            var si = new ProcessStartInfo();
            si.FileName = PathResolver.Resolve(exeFilename);
            si.Arguments = PathResolver.Resolve(args);
            si.WindowStyle = ProcessWindowStyle.Normal;
            // The working directory is set only when one is given; otherwise the ProcessStartInfo
            // default applies.
            if (!StringHelper.IsNullOrEmpty(workingDirectory))
                InstanceHolder308.SetWorkingDirectory(si, workingDirectory);

            // A Verb only takes effect when the shell starts the process, so UseShellExecute is
            // turned on in the elevated branch. The other branch sets a different verb and leaves
            // UseShellExecute at its default.
            if (elevatedPrivileges)
            {
                si.Verb = StringDecoder.GetMessage(489212);
                si.UseShellExecute = true;
            }
            else
                si.Verb = StringDecoder.GetMessage(489227);

            // Process.Start throws when the process cannot be launched. That exception leaves
            // through the using block, which still disposes p, as it does on the early return of
            // the exit code.
            using (var p = new Process())
            {
                p.StartInfo = si;
                p.Start();
                if (bWait)
                {
                    // WaitForExit has no timeout, so a process that never exits blocks the caller.
                    // ExitCode is read inside the using block because it cannot be read once the
                    // Process is disposed.
                    p.WaitForExit();
                    return p.ExitCode;
                }
            }

            return -1;
        }

        /// <summary>
        /// Runs the server check and the expiry check independently, each only when enabled on this
        /// instance. Each failure appends its message to errors and logs it. errors therefore holds
        /// both messages when both checks fail, and stays empty when neither runs or both pass.
        /// </summary>
        private void CollectValidationErrors(string webServiceUrl, string activationKey, string computerID, out string errors)
        {
            errors = string.Empty;

            if (InstanceHolder309.IsServerCheckEnabled(this))
            {
                string serverError;
                if (!InstanceHolder289.TryServerCheck(this, webServiceUrl, activationKey, computerID, out serverError))
                {
                    errors = MessageBuilder.Append(errors, serverError);
                    SingletonHolder1253.Log(1, 710, StringDecoder.GetMessage(489301), MessageFormatter.Format(StringDecoder.GetMessage(489329), serverError));
                }
            }

            if (InstanceHolder310.IsExpiryCheckEnabled(this))
            {
                string expiryError;
                if (!InstanceHolder311.TryExpiryCheck(this, webServiceUrl, activationKey, out expiryError))
                {
                    errors = MessageBuilder.Append(errors, expiryError);
                    SingletonHolder1253.Log(1, 715, StringDecoder.GetMessage(489301), MessageFormatter.Format(StringDecoder.GetMessage(489405), expiryError));
                }
            }
        }

        /// <summary>
        /// Removes the stored activated license. With no license file path it deletes a value from
        /// the store and reports success without checking the delete. Otherwise it deletes the
        /// resolved file; if that throws, it returns false with a formatted message that is also
        /// logged.
        /// </summary>
        private bool TryValidateStoredLicense(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool success = false;

            if (StringHelper.IsNullOrEmpty(InstanceHolder320.GetLicenseFilePath(this)))
            {
                InstanceHolder327.DeleteStoredValue(this, StringDecoder.GetMessage(487877));
                success = true;
                return success;
            }

            // Resolves the path exactly as ReadActivatedLicenseFile does, so both act on the same
            // file.
            var acFile = InstanceHolder322.ResolveLicensePath(this, InstanceHolder320.GetLicenseFilePath(this), false);
            try
            {
                FileDeleter.Delete(acFile);
                success = true;
            }
            catch (Exception ex)
            {
                errorMessage = MessageFormatter3.Format(StringDecoder.GetMessage(487895), acFile, ExceptionFormatter.GetMessage(ex));
                SingletonHolder1253.Log(1, 740, StringDecoder.GetMessage(487982), errorMessage);
            }
            return success;
        }

        #endregion

        #region IQlmLicense Members

        /// <summary>
        /// Forwards to LaunchProcessEx with an empty working directory.
        /// </summary>
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            return InstanceHolder305.LaunchProcessEx(this, exeFilename, args, bWait, elevatedPrivileges, string.Empty);
        }

        /// <summary>
        /// Returns whatever the start call returns, or -2 when starting throws. A Win32Exception
        /// with native error code 1223 while elevation was requested triggers one retry without
        /// elevation. An exception from that retry is not caught here and reaches the caller.
        /// </summary>
        public int LaunchProcessEx(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
        {
            int rtnVal = -1;
            try { return InstanceHolder306.StartProcess(this, exeFilename, args, bWait, elevatedPrivileges, workingDirectory); }
            catch (Win32Exception ex)
            {
                if (InstanceHolder307.GetNativeErrorCode(ex) == 1223 && elevatedPrivileges)
                    return InstanceHolder306.StartProcess(this, exeFilename, args, bWait, false, workingDirectory);

                // Any other Win32Exception, or code 1223 without elevation, yields -2 without
                // logging.
                rtnVal = -2;

            }
            catch (Exception ex)
            {
                // Other exceptions are logged to the cancellation log before -2 is returned.
                CancellationLogger.Log(ExceptionFormatter.GetMessage(ex));
                rtnVal = -2;
            }
            return rtnVal;
        }

        public void ReactivateLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;

            // Both calls sit before the try, so a WebException they throw propagates instead of
            // being turned into a response.
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);

            try
            {
                // Only the encrypted key goes to the server; the plain key is kept for logging and
                // for the later state update.
                var encryptedActivationKey = LicenseKeyEncryptor.EncryptXml(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                SingletonHolder1253.Log(4, 795, StringDecoder.GetMessage(487494), StringDecoder.GetMessage(487568) + activationKey + StringDecoder.GetMessage(487602) + computerID + StringDecoder.GetMessage(487619) + DefaultServerNameProvider.GetName());

                // In direct-post mode the request goes straight to the resolved endpoint.
                // Otherwise a SOAP client is created with this instance's credentials.
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = InstanceHolder313.ReactivateDirect(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), encryptedActivationKey, computerID, DefaultServerNameProvider.GetName(), InstanceHolder226.GetProductId(this), InstanceHolder227.GetMajorVersion(this), InstanceHolder228.GetMinorVersion(this), InstanceHolder312.GetClientData(this), InstanceHolder261.GetUserData(this));
                }
                else
                {
                    QlmWebService.QlmService ws = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    try
                    {
                        response = InstanceHolder315.GetResult(InstanceHolder314.ReactivateLicenseAsync(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, DefaultServerNameProvider.GetName(), InstanceHolder226.GetProductId(this), InstanceHolder227.GetMajorVersion(this), InstanceHolder228.GetMinorVersion(this), InstanceHolder312.GetClientData(this), InstanceHolder261.GetUserData(this))).response;
                    }
                    catch (AggregateException aggEx)
                    {
                        // An AggregateException with this HRESULT falls back to the legacy call,
                        // which sends no server name and no user data. Any other
                        // AggregateException leaves response empty, and that empty text still goes
                        // on to TryParseResponse.
                        if (ExceptionHelper.GetHResult(aggEx) == -2146233088)
                            response = InstanceHolder317.GetResult(InstanceHolder316.ReactivateLicenseLegacyAsync(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, InstanceHolder226.GetProductId(this), InstanceHolder227.GetMajorVersion(this), InstanceHolder228.GetMinorVersion(this), InstanceHolder312.GetClientData(this))).response;
                    }
                }

                var licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                var licenseXml = string.Empty;

                // UpdateLicenseState runs only when the response parses into license info. Its
                // error message is discarded, so a failed update does not show in response.
                // licenseXml in the closing log stays empty unless TryParseResponse fills it.
                if (LicenseValidator2.TryParseResponse(this, response, ref licenseInfo, ref licenseXml))
                {
                    InstanceHolder318.UpdateLicenseState(this, webServiceUrl, activationKey, computerID, out string errorMessage);
                }

                SingletonHolder1253.Log(4, 796, StringDecoder.GetMessage(487494), StringDecoder.GetMessage(487568) + activationKey + StringDecoder.GetMessage(487602) + computerID + StringDecoder.GetMessage(487639) + licenseXml);
            }
            catch (System.Net.WebException webEx)
            {
                // A WebException from either call path becomes the response text; other exception
                // types are not caught here.
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
            }
        }

        /// <summary>
        /// Follows the same flow as ReactivateLicense but writes no log entries. In the direct-post
        /// path computerName is sent and null client data is replaced by an empty string. The SOAP
        /// path sends the default server name, as ReactivateLicense does.
        /// </summary>
        public void ReactivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, out string response)
        {
            response = string.Empty;
            SessionHelper.EnsureLicenseLoaded(this);
            ServiceAuthenticator.ResetConnection(this, webServiceUrl);

            try
            {
                var encryptedActivationKey = LicenseKeyEncryptor.EncryptXml(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    response = InstanceHolder319.ReactivateDirectEx(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), encryptedActivationKey, computerID, computerName, InstanceHolder226.GetProductId(this), InstanceHolder227.GetMajorVersion(this), InstanceHolder228.GetMinorVersion(this), InstanceHolder312.GetClientData(this) ?? string.Empty);
                }
                else
                {
                    QlmWebService.QlmService ws = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    try
                    {
                        response = InstanceHolder315.GetResult(InstanceHolder314.ReactivateLicenseAsync(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, DefaultServerNameProvider.GetName(), InstanceHolder226.GetProductId(this), InstanceHolder227.GetMajorVersion(this), InstanceHolder228.GetMinorVersion(this), InstanceHolder312.GetClientData(this), InstanceHolder261.GetUserData(this))).response;
                    }
                    catch (AggregateException aggEx)
                    {
                        if (ExceptionHelper.GetHResult(aggEx) == -2146233088)
                            response = InstanceHolder317.GetResult(InstanceHolder316.ReactivateLicenseLegacyAsync(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, InstanceHolder226.GetProductId(this), InstanceHolder227.GetMajorVersion(this), InstanceHolder228.GetMinorVersion(this), InstanceHolder312.GetClientData(this))).response;
                    }
                }

                var licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                var licenseXml = string.Empty;

                if (LicenseValidator2.TryParseResponse(this, response, ref licenseInfo, ref licenseXml))
                {
                    InstanceHolder318.UpdateLicenseState(this, webServiceUrl, activationKey, computerID, out string errorMessage);
                }
            }
            catch (System.Net.WebException webEx)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
            }
        }

        /// <summary>
        /// Returns the activated license text, or an empty string when none is found.
        /// </summary>
        public string ReadActivatedLicenseFile()
        {
            string acXml = string.Empty;
            // With no license file path configured, the text comes from the value store instead of
            // a file.
            if (StringHelper.IsNullOrEmpty(InstanceHolder320.GetLicenseFilePath(this)))
            {
                InstanceHolder321.ReadFromStore(this, StringDecoder.GetMessage(487668), StringDecoder.GetMessage(487671), 0, out acXml);
            }
            else
            {
                var acFile = InstanceHolder322.ResolveLicensePath(this, InstanceHolder320.GetLicenseFilePath(this), false);
                try
                {
                    // A missing file returns an empty string. Read failures are logged and also
                    // return an empty string, so callers see the same result as when no license
                    // exists.
                    if (FileChecker.Exists(acFile))
                        acXml = EncryptedFileReader.ReadAllText(acFile, EncodingProvider.GetEncoding());
                }
                catch (Exception ex)
                {
                    SingletonHolder1253.Log(1, 735, StringDecoder.GetMessage(487683), MessageFormatter3.Format(StringDecoder.GetMessage(487697), acFile, ExceptionFormatter.GetMessage(ex)));
                }
            }
            return acXml;
        }

        /// <summary>
        /// Returns the stored license when it reads cleanly. Otherwise it refreshes the license
        /// state, re-reads the license and checks that its keys match the given ones, returning
        /// null with a message on any mismatch.
        /// </summary>
        public ILicenseInfo VerifyActivatedLicenseFile(string activationKey, string computerKey, string computerID, out string errorMessage)
        {
            ILicenseInfo licenseInfo = null;

            string acFile = string.Empty;

            errorMessage = string.Empty;

            acFile = InstanceHolder290.ReadActivatedLicense(this);
            // An empty stored text skips the status test and goes straight to the refresh path.
            if (!StringHelper.IsNullOrEmpty(acFile))
            {
                licenseInfo = InstanceHolder323.ReadLicense(this, acFile, computerID, out errorMessage);
                // The stored license is discarded when its return status is Error or its status
                // code is 0, 8, 16, 64, 256 or 2048. Codes are matched by equality, so a code such
                // as 24, which combines 8 and 16, keeps the license.
                if (SingletonHolder1993.GetReturnStatus(licenseInfo) == ReturnStatus.Error || InstanceHolder324.GetStatusCode(licenseInfo) == 16 || InstanceHolder324.GetStatusCode(licenseInfo) == 0 || InstanceHolder324.GetStatusCode(licenseInfo) == 8 || InstanceHolder324.GetStatusCode(licenseInfo) == 64 || InstanceHolder324.GetStatusCode(licenseInfo) == 256 || InstanceHolder324.GetStatusCode(licenseInfo) == 2048)
                {
                    licenseInfo = null;
                }
            }

            // Keys are compared only on this refresh path. A stored license that passed the status
            // test is returned without comparing keys.
            if (licenseInfo == null)
            {
                // The refresh is called with an empty web service URL. Its errorMessage is then
                // overwritten by ReadLicense below.
                InstanceHolder318.UpdateLicenseState(this, string.Empty, activationKey, computerID, out errorMessage);

                acFile = InstanceHolder290.ReadActivatedLicense(this);
                licenseInfo = InstanceHolder323.ReadLicense(this, acFile, computerID, out errorMessage);

                // Every occurrence of the same string is removed from both sides before comparing,
                // so keys that differ only by that string still match.
                var licenseActivationKey = StringReplacer.Replace(SingletonHolder048.GetActivationKey(licenseInfo), StringDecoder.GetMessage(487775), "");
                var licenseComputerKey = StringReplacer.Replace(SingletonHolder047.GetComputerKey(licenseInfo), StringDecoder.GetMessage(487775), "");

                var activationKeyTrimed = StringReplacer.Replace(activationKey, StringDecoder.GetMessage(487775), "");
                var computerKeyTrimed = StringReplacer.Replace(computerKey, StringDecoder.GetMessage(487775), "");

                // The activation key is checked before the computer key. On a mismatch the message
                // lists the trimmed caller key first, then the license's key.
                if (ObjectEqualityChecker.AreDifferent(licenseActivationKey, activationKeyTrimed))
                {
                    errorMessage = MessageFormatter3.Format(InstanceHolder292.GetActivationKeyMismatchMessage(), activationKeyTrimed, licenseActivationKey);
                    return null;
                }

                if (ObjectEqualityChecker.AreDifferent(licenseComputerKey, computerKeyTrimed))
                {
                    errorMessage = MessageFormatter3.Format(InstanceHolder325.GetComputerKeyMismatchMessage(), computerKeyTrimed, licenseComputerKey);
                    return null;
                }
            }
            return licenseInfo;
        }

        /// <summary>
        /// Reads the whole file and parses it through the same ReadLicense call used for stored
        /// licenses. The placeholder created here is returned only when the read or parse throws,
        /// marked Error with the exception message.
        /// </summary>
        public ILicenseInfo ReadLicenseFile(string licenseFile, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;

            var licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            InstanceHolder326.SetStatus(licenseInfo, ReturnStatus.NotSet);

            try
            {
                // The final true lets a byte order mark in the file override the configured
                // encoding.
                using (var reader = new StreamReader(licenseFile, EncodingProvider.GetEncoding(), true))
                {
                    string licenseXml = FileTextLoader.ReadToEnd(reader);
                    licenseInfo = InstanceHolder323.ReadLicense(this, licenseXml, computerID, out errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionFormatter.GetMessage(ex);
                InstanceHolder326.SetStatus(licenseInfo, ReturnStatus.Error);
                SingletonHolder2353.SetMessage(licenseInfo, errorMessage);
            }
            return licenseInfo;
        }

        /// <summary>
        /// Verifies the XML against this instance's public key before loading it. Only XML that
        /// passes is loaded, together with computerID; a failed check returns the object marked
        /// Error with the validator's message.
        /// </summary>
        public ILicenseInfo ReadLicenseXml(string licenseXml, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;

            var licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            InstanceHolder326.SetStatus(licenseInfo, ReturnStatus.NotSet);

            try
            {
                if (InstanceHolder287.ValidateLicenseXml(this, licenseXml, InstanceHolder275.GetPublicKey(this), out errorMessage))
                    InstanceHolder291.LoadXml(licenseInfo, licenseXml, computerID);
                else
                {
                    InstanceHolder326.SetStatus(licenseInfo, ReturnStatus.Error);
                    SingletonHolder2353.SetMessage(licenseInfo, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionFormatter.GetMessage(ex);
                InstanceHolder326.SetStatus(licenseInfo, ReturnStatus.Error);
                SingletonHolder2353.SetMessage(licenseInfo, errorMessage);
            }
            return licenseInfo;
        }

        /// <summary>
        /// Activates with an empty affiliate ID. The overloads below add email, computer type,
        /// privacy consent, activation count and product properties, each passing defaults for the
        /// values it does not take.
        /// </summary>
        public void ActivateLicense(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData1, out string response)
        {
            InstanceHolder328.ActivateWithAffiliate(this, webServiceUrl, activationKey, computerID, computerName, qlmVersion, userData1, string.Empty, out response);
        }

        public void ActivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            // Passes an empty email.
            InstanceHolder329.ActivateForUser(this, webServiceUrl, activationKey, string.Empty, computerID, computerName, qlmVersion, userData1, affiliateID, out response);
        }

        public void ActivateLicenseForUser(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            // The computer type comes from this instance rather than from a parameter, and privacy
            // consent is passed as false.
            EComputerType computerType = InstanceHolder330.GetComputerType(this);
            InstanceHolder331.ActivateForUserWithType(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, out response);
        }

        public void ActivateLicenseForUserEx(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            response = string.Empty;
            // Same call as ActivateLicenseForUser, but the caller supplies the computer type.
            InstanceHolder331.ActivateForUserWithType(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, out response);
        }

        public void ActivateLicenseForUserEx2(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, out string response)
        {
            response = string.Empty;
            // Passes the caller's privacy consent followed by a fixed true.
            InstanceHolder332.ActivateForUserWithConsent(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, true, out response);
        }

        public void ActivateLicenseForUserEx3(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            // Passes an empty enforceProductProperties.
            InstanceHolder333.ActivateForUserInternal(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, string.Empty, out response);
        }

        public void ActivateLicenseForUserEx4(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            // Forwards every argument, including enforceProductProperties; response is assigned by
            // the callee.
            InstanceHolder333.ActivateForUserInternal(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, enforceProductProperties, out response);
        }

        #endregion

    }

}
