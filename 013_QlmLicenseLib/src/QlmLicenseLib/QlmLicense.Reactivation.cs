using System;
using System.Management;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using QlmLicenseLib.QlmWebService;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ServiceModel.Description;

#if !NETWITHCOM
#else
#endif // !NETWITHCOM

using Service = QlmLicenseLib.QlmWebService.QlmService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Reactivates a license or versioned license which has already been registered.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the Bratelor License Server which handles license activation requests.</param>
        /// <param name="activationKey">The license key or versioned license key to register.</param>
        /// <param name="computerID">The unique computer ID representing this computer.</param>
        /// <param name="response">SErialized LicenseInfo object containing the activation information.</param>
        public void ReactivateLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = String.Empty;

            HolderNode148.Initialize(this);

            HolderNode149.SetWebserviceSecurity(this, webServiceUrl);

            try
            {
                string encryptedActivationKey = PayloadEncryptor.EncryptActivationKey(wsUtils, activationKey, EncryptionKeyProvider.GetCipherKey(wsUtils), encryptionEncoding);

                Logger3.TraceEvent(4, 795, StringTable.Get(114341), $"{StringTable.Get(114335)}{MaskActivationKey(activationKey)}{StringTable.Get(107068)}{computerID}{StringTable.Get(107038)}{MachineIdProvider2.GetVersion()}");

                if (HolderNode150.IsBeingDebugged(this, webServiceUrl))
                {
                    response = ActivationHeaderBuilder.ReactivateLicense(this, HolderNode151.ResolveServiceUrl(this, webServiceUrl), encryptedActivationKey, computerID, MachineIdProvider2.GetVersion(), ActivationCountSource.GetCount(this), ClientVersionProvider.GetVersion(this), ClientPlatformProvider.GetPlatform(this), ComputerKeySource.GetComputerKey(this), ClientIdProvider.GetClientId(this));
                }
                else
                {
                    QlmService ws = HolderNode154.GetProxyWebService(this, webServiceUrl, HolderNode153.GetProxySettings(this), enableSoapExtension);

                    try
                    {
                        response = SoapResponseReader2.GetResult(SoapRequestFactory2.ReactivateLicenseEx2(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, MachineIdProvider2.GetVersion(), ActivationCountSource.GetCount(this), ClientVersionProvider.GetVersion(this), ClientPlatformProvider.GetPlatform(this), ComputerKeySource.GetComputerKey(this), ClientIdProvider.GetClientId(this))).response;
                    }
                    catch (AggregateException ex)
                    {
                        int valueHResult = ex.HResult;
                        bool isHRESULT = valueHResult == -2146233088;

                        if (isHRESULT)
                        {
                            response = FallbackRequestSender.GetResult(FallbackRequestFactory.ReactivateLicenseEx1(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, ActivationCountSource.GetCount(this), ClientVersionProvider.GetVersion(this), ClientPlatformProvider.GetPlatform(this), ComputerKeySource.GetComputerKey(this))).response;
                        }
                    }
                }

                ILicenseInfo licenseInfo = LicenseInfoFactory.NewLicenseInfo();
                string errorMessage = String.Empty;

                bool success = HolderNode180.EnsureSoapResponseSucceeded(this, response, ref licenseInfo, ref errorMessage);

                if (success)
                {
                    string savedResponse = null;

                    ActivationFileWriter.SaveLicenseFile(this, webServiceUrl, activationKey, computerID, ref savedResponse);
                }

                Logger3.TraceEvent(4, 796, StringTable.Get(114341), $"{StringTable.Get(114335)}{MaskActivationKey(activationKey)}{StringTable.Get(107068)}{computerID}{StringTable.Get(107250)}{errorMessage}");
            }
            catch (WebException ex)
            {
                response = HolderNode182.FormatWebException(this, HolderNode181.CreateWebExceptionDetails(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Reactivates a license or versioned license which has already been registered.
        /// </summary>
        public void ReactivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, out string response)
        {
            response = String.Empty;

            HolderNode148.Initialize(this);

            HolderNode149.SetWebserviceSecurity(this, webServiceUrl);

            try
            {
                string encryptedActivationKey = PayloadEncryptor.EncryptActivationKey(wsUtils, activationKey, EncryptionKeyProvider.GetCipherKey(wsUtils), encryptionEncoding);

                if (HolderNode150.IsBeingDebugged(this, webServiceUrl))
                {
                    response = ServiceRequestSender.ReactivateLicense(this, HolderNode151.ResolveServiceUrl(this, webServiceUrl), encryptedActivationKey, computerID, computerName, ActivationCountSource.GetCount(this), ClientVersionProvider.GetVersion(this), ClientPlatformProvider.GetPlatform(this), ComputerKeySource.GetComputerKey(this) ?? String.Empty);
                }
                else
                {
                    QlmService ws = HolderNode154.GetProxyWebService(this, webServiceUrl, HolderNode153.GetProxySettings(this), enableSoapExtension);

                    try
                    {
                        response = SoapResponseReader2.GetResult(SoapRequestFactory2.ReactivateLicenseEx2(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, MachineIdProvider2.GetVersion(), ActivationCountSource.GetCount(this), ClientVersionProvider.GetVersion(this), ClientPlatformProvider.GetPlatform(this), ComputerKeySource.GetComputerKey(this), ClientIdProvider.GetClientId(this))).response;
                    }
                    catch (AggregateException ex)
                    {
                        int valueHResult = ex.HResult;
                        bool isHRESULT = valueHResult == -2146233088;

                        if (isHRESULT)
                        {
                            response = FallbackRequestSender.GetResult(FallbackRequestFactory.ReactivateLicenseEx1(ws, QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, ActivationCountSource.GetCount(this), ClientVersionProvider.GetVersion(this), ClientPlatformProvider.GetPlatform(this), ComputerKeySource.GetComputerKey(this))).response;
                        }

                    }
                }

                ILicenseInfo licenseInfo = LicenseInfoFactory.NewLicenseInfo();
                string errorMessage = String.Empty;

                bool success = HolderNode180.EnsureSoapResponseSucceeded(this, response, ref licenseInfo, ref errorMessage);

                if (success)
                {
                    string savedResponse = null;

                    ActivationFileWriter.SaveLicenseFile(this, webServiceUrl, activationKey, computerID, ref savedResponse);
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.FormatWebException(this, HolderNode181.CreateWebExceptionDetails(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Reads the activated license file. If the file does not exist or could not be read
        /// an empty string is returned.
        /// </summary>
        public string ReadActivatedLicenseFile()
        {
            string licenceFileContent = string.Empty;

            if (StringChecks.IsNullOrEmpty(LicenseFilePathProvider.GetLicenseLocation(this)))
            {
                LicenseFileDeleter.ReadActivationFile(this, StringTable.Get(108542), StringTable.Get(109303), 0, ref licenceFileContent);

                return licenceFileContent;
            }

            string locationToRead = LicenseFileLocator.GetApplicationDataLocation(this, LicenseFilePathProvider.GetLicenseLocation(this), false);

            try
            {
                if (FileExistenceChecker.FileExists(locationToRead))
                {
                    licenceFileContent = FileCipher.ReadFile(locationToRead, EncodingCatalog.GetDefault());
                }
            }
            catch (Exception ex)
            {
                Logger3.TraceEvent(1, 735, StringTable.Get(109226), MessageFormatter4.Format(StringTable.Get(109893), locationToRead, ExceptionFormatter.FormatException(ex)));
            }

            return licenceFileContent;
        }

        /// <summary>
        /// Verifies the activated license file in the default location for activated files.
        /// </summary>
        public ILicenseInfo VerifyActivatedLicenseFile(string activationKey, string computerKey, string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            ILicenseInfo licenseInfo = null;

            string licenceXml;
            licenceXml = StoredKeyProvider.ReadActivatedLicenseFile(this);

            bool isEmpty = StringChecks.IsNullOrEmpty(licenceXml);

            if (!isEmpty)
            {
                licenseInfo = LicenseVerifier.ReadLicenseXml(this, licenceXml, computerID, ref errorMessage);

                bool isErrorCode = LicenseStatusReader.GetErrorCode(licenseInfo) == ReturnStatus.Error;

                if (isErrorCode)
                {
                    licenseInfo = null;
                }
                else if (SignedStatusReader.GetSignedReturnStatus(licenseInfo) == 0x10
                    || SignedStatusReader.GetSignedReturnStatus(licenseInfo) == 0
                    || SignedStatusReader.GetSignedReturnStatus(licenseInfo) == 0x08
                    || SignedStatusReader.GetSignedReturnStatus(licenseInfo) == 0x40
                    || SignedStatusReader.GetSignedReturnStatus(licenseInfo) == 0x100
                    || SignedStatusReader.GetSignedReturnStatus(licenseInfo) == 0x800)
                {
                    licenseInfo = null;
                }
            }

            bool isActivationData = licenseInfo != null;

            if (!isActivationData)
            {
                ActivationFileWriter.SaveLicenseFile(this, String.Empty, activationKey, computerID, ref errorMessage);

                licenceXml = StoredKeyProvider.ReadActivatedLicenseFile(this);

                licenseInfo = LicenseVerifier.ReadLicenseXml(this, licenceXml, computerID, ref errorMessage);

                string licenseActivationKey = StringReplacer.Replace(ActivationKeyNormalizer.GetActivationKey(licenseInfo), StringTable.Get(109609), "");
                string licenseComputerID = StringReplacer.Replace(LicenseIdNormalizer.GetComputerID(licenseInfo), StringTable.Get(109609), "");
                string expectedActivationKey = StringReplacer.Replace(activationKey, StringTable.Get(109609), "");
                string expectedComputerKey = StringReplacer.Replace(computerKey, StringTable.Get(109609), "");

                if (StringEqualityChecker3.Check(licenseActivationKey, expectedActivationKey))
                {
                    errorMessage = MessageFormatter4.Format(VerificationMessageProvider.GetMessage(), expectedActivationKey, licenseActivationKey);

                    return null;
                }

                if (StringEqualityChecker3.Check(licenseComputerID, expectedComputerKey))
                {
                    errorMessage = MessageFormatter4.Format(LicenseMessageProvider.GetMessage(), expectedComputerKey, licenseComputerID);

                    return null;
                }
            }

            return licenseInfo;
        }

        /// <summary>
        /// Reads an encrypted license file which must exist on the hard drive in xml format.
        /// </summary>
        /// <param name="licenseFile">Full path and file name of license file.</param>
        /// <param name="computerID">If the computerID is specified the computerKey is verified as the license is decrypted. The returned ILicenseInfo contains the reason the license file could not be read.</param>
        /// <param name="errorMessage">Returned when license could not be read.  This message contains the reason the license file could not be read.</param>
        public ILicenseInfo ReadLicenseFile(string licenseFile, string computerID, out string errorMessage)
        {
            ILicenseInfo licenseInfo = LicenseInfoFactory.NewLicenseInfo();

            errorMessage = String.Empty;

            LicenseStatusSetter2.SetErrorCode(licenseInfo, ReturnStatus.NotSet);

            try
            {
                using (StreamReader sr = new StreamReader(licenseFile, Encoding.Default))
                {
                    string license = sr.ReadToEnd();

                    licenseInfo = LicenseVerifier.ReadLicenseXml(this, license, computerID, ref errorMessage);
                }
            }
            catch (Exception ex)
            {
                LicenseStatusSetter2.SetErrorCode(licenseInfo, ReturnStatus.Error);
                errorMessage = ExceptionFormatter.FormatException(ex);
                LicenseErrorRecorder.SetErrorMessage(licenseInfo, errorMessage);
            }

            return licenseInfo;
        }

        /// <summary>
        /// Reads an encrypted license XML string returning a ILicenseInfo object.
        /// </summary>
        /// <param name="licenseXml">XML string containing the encrypted license file information.</param>
        /// <param name="computerID">If the computerID is specified the decrypted license contains at attribute called LicenseType which indicates if the computer key was a match(valid=true).</param>
        /// <param name="errorMessage">Returned when license could not be read.  This message contains the reason the license could not be read.</param>
        public ILicenseInfo ReadLicenseXml(string licenseXml, string computerID, out string errorMessage)
        {
            ILicenseInfo licenseInfo = LicenseInfoFactory.NewLicenseInfo();

            errorMessage = String.Empty;

            LicenseStatusSetter2.SetErrorCode(licenseInfo, ReturnStatus.NotSet);

            try
            {
                bool success = LicenseXmlValidator.GetLicenseObject(this, licenseXml, LicenseXmlOptionsProvider.GetKeyPair(this), ref errorMessage);

                if (!success)
                {
                    LicenseStatusSetter2.SetErrorCode(licenseInfo, ReturnStatus.Error);
                    LicenseErrorRecorder.SetErrorMessage(licenseInfo, errorMessage);

                    return licenseInfo;
                }

                LicenseXmlStorer.SetLicenseFields(licenseInfo, licenseXml, computerID);
            }
            catch (Exception ex)
            {
                LicenseStatusSetter2.SetErrorCode(licenseInfo, ReturnStatus.Error);
                errorMessage = ExceptionFormatter.FormatException(ex);
                LicenseErrorRecorder.SetErrorMessage(licenseInfo, errorMessage);
            }
            return licenseInfo;
        }

        /// <summary>
        /// Deletes the activated license file from the default location for activated files.
        /// </summary>
        /// <param name="errorMessage">Contains the reason the file could not be deleted.</param>
        private bool DeleteActivatedLicenseFile(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool deleted = false;

            if (StringChecks.IsNullOrEmpty(LicenseFilePathProvider.GetLicenseLocation(this)))
            {
                LicenseFileLogger.DeleteActivationFile(this, StringTable.Get(110427));

                deleted = true;

                return deleted;
            }

            string locationToDelete = LicenseFileLocator.GetApplicationDataLocation(this, LicenseFilePathProvider.GetLicenseLocation(this), false);

            try
            {
                FileDeleter.DeleteFile(locationToDelete);
                deleted = true;
            }
            catch (Exception ex)
            {
                errorMessage = MessageFormatter4.Format(StringTable.Get(110375), locationToDelete, ExceptionFormatter.FormatException(ex));
                Logger3.TraceEvent(1, 740, StringTable.Get(110549), errorMessage);
            }

            return deleted;
        }

        /// <summary>
        /// Activates a license for this computer.
        /// </summary>
        public void ActivateLicense(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData1, out string response)
        {
            response = null;

            ActivationRequestSender.ActivateLicense(this, webServiceUrl, activationKey, computerID, computerName, qlmVersion, userData1, string.Empty, ref response);
        }

        /// <summary>
        /// Activates a license for this computer, including the affiliate ID.
        /// </summary>
        public void ActivateLicenseEx(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            response = null;

            ExtendedActivationRequestSender.ActivateLicenseEx(this, webServiceUrl, activationKey, string.Empty, computerID, computerName, qlmVersion, userData1, affiliateID, ref response);
        }

        private static string MaskActivationKey(string activationKey)
        {
            return String.IsNullOrEmpty(activationKey) ? activationKey : "****";
        }
    }
}
