/*
 * Asks a license server for a product's features, sends single-feature activation key and order
 * requests, writes and reads signed product-properties XML, and validates license files.
 * Validating a license checks its RSA signature against RsaPublicKey, optionally downloads a fresh
 * copy from the server, matches the activation key, and then turns the license object's status
 * flags into a pass or fail. When ValidateOnServer is set, a second server check can trigger
 * reactivation through ValidateWithServer, which stores the new keys on success. It also includes
 * a process launcher that retries without elevation for one specific Win32 error.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using MelleVio;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the feature string for a product, or an empty string. The product name is
        /// encrypted with the communication key before it is sent, either through the .NET Core
        /// extension or through the SOAP client, depending on UseNetCoreServer. Whichever way the
        /// response arrives, it goes through ParseResults, so server errors surface in errorMessage
        /// rather than as exceptions.
        /// </summary>
        public String GetProductFeatures(string webServiceUrl, string productName, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            string returnVal = string.Empty;

            string response = string.Empty;
            errorMessage = string.Empty;

            DisplayNagDialog();

            // This sits outside the try block, so a failed license check throws straight to the
            // caller.
            this.ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string encryptedProductName = this.wsUtils.EncryptData(productName, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.GetProductFeatures(this, GetWebServiceUrl(webServiceUrl), encryptedProductName, productID, majorVersion, minorVersion);
                else
                    response = CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).GetProductFeaturesAsync(QlmWebServiceUtils.soapExtension, encryptedProductName, productID, majorVersion, minorVersion).Result.result;
            }
            catch (WebException webEx)
            {
                // On a WebException, the response is replaced by a constructed error response. The
                // parse step below then still runs and can report that error through errorMessage.
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            try
            {
                ILicenseInfo licInfo = new LicenseInfo();
                string statusMsg = string.Empty;

                // returnVal is only set when parsing succeeds. Otherwise the method returns an
                // empty string and errorMessage holds whatever ParseResults wrote into it.
                if (ParseResults(response, ref licInfo, ref errorMessage))
                {
                    statusMsg = string.Empty;

                    returnVal = licInfo.Features;
                }

            }
            catch (WebException webEx)
            {
                errorMessage = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            return returnVal;
        }


        /// <summary>
        /// Places the single features value in slot 0 of an eight-slot array and forwards it to
        /// CreateActivationKeyEx. For example, features = 5 becomes {5,0,0,0,0,0,0,0}.
        /// </summary>
        public void CreateActivationKey(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            response = string.Empty;

            // create an array of features.  We only have one feature here.
            int[] featArray = new int[8];
            featArray[0] = features;

            featArray[1] = 0;
            featArray[2] = 0;
            featArray[3] = 0;
            featArray[4] = 0;
            featArray[5] = 0;
            featArray[6] = 0;
            featArray[7] = 0;

            CreateActivationKeyEx(webServiceUrl, email, featArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, out response);
        }

        /// <summary>
        /// Builds the same eight-slot feature array as CreateActivationKey and forwards it,
        /// together with the expiry date and duration, to CreateActivationKeyWithExpiryDateEx.
        /// </summary>
        public void CreateActivationKeyWithExpiryDate(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;

            // create an array of features.  We only have one feature here.
            int[] featArray = new int[8];
            featArray[0] = features;

            featArray[1] = 0;
            featArray[2] = 0;
            featArray[3] = 0;
            featArray[4] = 0;
            featArray[5] = 0;
            featArray[6] = 0;
            featArray[7] = 0;

            CreateActivationKeyWithExpiryDateEx(webServiceUrl, email, featArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, out response);
        }

        /// <summary>
        /// Wraps features into an eight-slot array with only slot 0 set, then passes it with the
        /// order ID and status to CreateOrderEx.
        /// </summary>
        public void CreateOrder(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            response = string.Empty;

            // create an array of features.  We only have one feature here.
            int[] featArray = new int[8];
            featArray[0] = features;

            featArray[1] = 0;
            featArray[2] = 0;
            featArray[3] = 0;
            featArray[4] = 0;
            featArray[5] = 0;
            featArray[6] = 0;
            featArray[7] = 0;

            CreateOrderEx(webServiceUrl, email, featArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, out response);
        }

        /// <summary>
        /// Fetches the signed product-properties XML for the activation key, writes it to
        /// licenseFile, and only then checks the signature. A file with a bad signature therefore
        /// stays on disk, while the method returns false.
        /// </summary>
        public bool WriteProductPropertiesFile(string activationKey, string licenseFile, out string errorMessage)
        {
            bool returnVal = false;
            errorMessage = string.Empty;

            try
            {
                string statusMessage = String.Empty;
                // The empty first argument means the fetch uses no explicit web service URL here.
                string productPropertiesXml = this.GetProductProperties("", activationKey, out statusMessage);
                if (string.IsNullOrEmpty(productPropertiesXml))
                {
                    errorMessage = Resources.Res_NoProductProperties;
                    return false;
                }

                QlmProductProperties productProperties = new QlmProductProperties();

                // UTF8Encoding(false) writes the file without a byte order mark.
                File.WriteAllText(licenseFile, productPropertiesXml, new UTF8Encoding(false));

                if (productProperties.ValidateSignature(productPropertiesXml, this.RsaPublicKey, out errorMessage))
                    returnVal = true;
                else
                {
                    // These log entries record the public key, the XML and the underlying error.
                    // The specific message is then replaced by the generic invalid-signature text
                    // for the caller.
                    LogEvent(BlobArrayReader.GetInt32(8), BlobArrayReader.GetInt32(63), "QlmLicense", $"Public key used to validate signature:\r\n\r\n{this.RsaPublicKey}\r\n\r\nMake sure the public key matches the private key.");
                    LogEvent(BlobArrayReader.GetInt32(8), BlobArrayReader.GetInt32(65), "QlmLicense", string.Format(ResourceStrings.GetString(230463), productPropertiesXml));
                    LogEvent(BlobArrayReader.GetInt32(1), BlobArrayReader.GetInt32(66), "QlmLicense", string.Format("Unable to finish validating the download license file. Please contact us with the following error message - Error Message:{0}\r", errorMessage));
                    errorMessage = Resources.Res_InvalidSignature;
                }
            }
            catch (Exception exc)
            {
                // Any failure, including an I/O error from the write, returns false with the
                // exception's message.
                errorMessage = exc.Message;
            }

            return returnVal;
        }

        /// <summary>
        /// Reads the whole file, detecting its encoding from any byte order mark, and parses it. A
        /// missing file or an exception yields an empty QlmProductProperties, not null. A bad
        /// signature, however, yields null from ParseProductProperties.
        /// </summary>
        public IQlmProductProperties ReadProductPropertiesFile(string productPropertiesFileName, out string errorMessage)
        {
            errorMessage = string.Empty;
            IQlmProductProperties returnVal = new QlmProductProperties();

            try
            {
                if (File.Exists(productPropertiesFileName))
                {
                    using (StreamReader reader = new StreamReader(productPropertiesFileName, Encoding.UTF8, true))
                    {
                        String line = reader.ReadToEnd();
                        returnVal = this.ParseProductProperties(line, out errorMessage);
                    }
                }
                else
                {
                    errorMessage = String.Format(Resources.Res_FileDoesNotExist, productPropertiesFileName);
                }
            }
            catch (Exception exc)
            {
                errorMessage = exc.Message;
            }

            return returnVal;
        }

        /// <summary>
        /// Verifies the XML's signature with RsaPublicKey before deserializing it. On a bad
        /// signature it returns null. On an exception it returns the object created so far, with
        /// errorMessage set.
        /// </summary>
        public IQlmProductProperties ParseProductProperties(String productPropertiesXml, out String errorMessage)
        {
            errorMessage = string.Empty;
            IQlmProductProperties returnVal = new QlmProductProperties();

            try
            {
                if (!returnVal.ValidateSignature(productPropertiesXml, this.RsaPublicKey, out errorMessage))
                {
                    return null;
                }

                returnVal.Deserialize(productPropertiesXml);
            }
            catch (Exception exc)
            {
                errorMessage = exc.Message;
            }
            return returnVal;
        }

        /// <summary>
        /// Returns false with an empty errorMessage when either the public key or the XML is null
        /// or empty. The RSA key size is derived from the public key itself. A verification failure
        /// sets the invalid-signature message, and an exception sets the exception's message.
        /// </summary>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            bool returnVal = false;
            errorMessage = string.Empty;

            if (!string.IsNullOrEmpty(publicKey))
            {
                if (!string.IsNullOrEmpty(xmlValue))
                {
                    try
                    {
                        using (RsaXmlCrypt crypto = new RsaXmlCrypt(RsaXmlCrypt.GetKeySize(publicKey)))
                        {
                            crypto.PublicKey = publicKey;
                            returnVal = crypto.VerifySignature(xmlValue);
                            if (!returnVal)
                            {
                                errorMessage = Resources.Res_InvalidSignature;
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        errorMessage = exc.Message;
                    }
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Reads the file as UTF-8 and delegates to ValidateLicenseFileContent. A missing file
        /// returns false, with LicenseStatus 0 and a file-not-found message.
        /// </summary>
        public virtual bool ValidateLicenseFile(string webServiceUrl, string licenseFileName, string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            licenseInfo = new LicenseInfo();

            // read the license file content
            if (File.Exists(licenseFileName))
            {
                String licenseFileContent = File.ReadAllText(licenseFileName, Encoding.UTF8);
                return this.ValidateLicenseFileContent(webServiceUrl, licenseFileContent, activationKey, computerID, licenseBinding, out licenseInfo);
            }
            else
            {
                licenseInfo.ErrorMessage = string.Format(Resources.Res_FileDoesNotExist, licenseFileName);
                licenseInfo.LicenseStatus = 0;
                return false;
            }
        }

        /// <summary>
        /// Core license check: verify the signature, fall back to a server download, compare
        /// activation keys, evaluate activation, and optionally confirm with the server and
        /// reactivate. It returns false for empty content, a bad signature or a key mismatch.
        /// licenseInfo carries the error message and status.
        /// </summary>
        public virtual bool ValidateLicenseFileContent(string webServiceUrl, string licenseFileContent, string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            bool validated = false;
            bool success = false;
            bool betaLicense = false;
            licenseInfo = new LicenseInfo();

            // get rid of any dashes in the activation key
            activationKey = activationKey.Replace("-", "");

            // The computer ID is derived from the requested binding only when the caller supplied
            // none.
            if (String.IsNullOrEmpty(computerID)) // if we don't haven't been initialized with a computerID value, get it now
            {
                computerID = GetComputerID(licenseBinding);
            }

            if (!String.IsNullOrEmpty(licenseFileContent))
            {
                string errorMessage;

                // make sure the license file we are about to load has a valid signature
                success = ValidateSignature(licenseFileContent, this.RsaPublicKey, out errorMessage);

                // If the signature validation fails, try retrieving the license file from the license server.

                bool neededReload = false;

                // The server fallback only runs when ValidateOnServer is set and a key is
                // available. The downloaded file's content is read back and its signature is
                // checked again.
                if (!success && ValidateOnServer && !String.IsNullOrEmpty(activationKey))
                {
                    if (DownloadLicenseFileFromServer(webServiceUrl, activationKey, computerID, out errorMessage))
                    {
                        licenseFileContent = ReadActivatedLicenseFile();
                        success = ValidateSignature(licenseFileContent, this.RsaPublicKey, out errorMessage);
                    }
                }

                if (success)
                {
                    licenseInfo.LoadLicenseXml(licenseFileContent, computerID);

                    // The key stored in the file is normalized the same way as the caller's key,
                    // so the comparison ignores dashes.
                    string actKey = licenseInfo.ActivationKey.Replace("-", "");

                    // Check the Activation key in the license file against the activation key used to validate the license
                    // so that we don't mix licenses from different activation keys
                    if (!String.IsNullOrEmpty(activationKey) && activationKey != actKey)
                    {
                        licenseInfo.ErrorMessage = String.Format(Resources.Res_LicenseFile_ActivationKeyMismatch, activationKey, actKey);
                        return false;
                    }

                    // An empty computer key makes EvaluateActivation fall back to validating
                    // actKey itself.
                    string computerKey = licenseInfo.ComputerKey;

                    bool needsReactivation;
                    int status = 1;
                    // betaLicense receives EvaluateActivation's needsActivation flag. For
                    // non-standard bindings, computerID may also be replaced.
                    validated = this.EvaluateActivation(actKey, computerKey, ref computerID, licenseBinding, ref betaLicense, ref errorMessage, out needsReactivation, out status);

                    if (validated && ValidateOnServer)
                    {
                        ILicenseInfo newLicenseInfo = new LicenseInfo();
                        EServerErrorCode serverErrorCode;
                        string activationKeyText;
                        // The server check is only attempted after local validation succeeds. On
                        // failure, a computer key mismatch gets one reactivation attempt, which
                        // returns true if it works. Otherwise the server's text and error code are
                        // copied into licenseInfo.
                        if (!ValidateLicenseOnServerEx2(string.Empty, actKey, computerKey, computerID, Environment.MachineName, true, ref newLicenseInfo, out serverErrorCode, out activationKeyText))
                        {
                            // If we have a activation code mismatch error, we want to try and resolve it
                            if (licenseInfo.ServerErrorCode == EServerErrorCode.License_ComputerKeyMismatch && ValidateWithServer(webServiceUrl, actKey, computerID))
                                return true;

                            licenseInfo.ErrorMessage = activationKeyText;
                            licenseInfo.ServerErrorCode = serverErrorCode;
                            return false;
                        }
                        else if (serverErrorCode == EServerErrorCode.OK)
                        {
                            // The server reporting a new expiry date, new features or a floating
                            // seat count other than -1 means the local file is out of date, so a
                            // reactivation is requested below.
                            if (newLicenseInfo.NewExpiryDate != DateTime.MinValue || !String.IsNullOrEmpty(newLicenseInfo.NewFeatures) || newLicenseInfo.NewFloatingSeats != -1)
                                neededReload = true;
                        }
                    }
                    else
                    {
                        // This branch runs when local validation failed or server validation is
                        // off. It copies the evaluation's message and status. The activation-only
                        // case overrides the status with 512.
                        licenseInfo.ErrorMessage = errorMessage;
                        licenseInfo.LicenseStatus = status;
                        if (betaLicense)
                            licenseInfo.LicenseStatus = 512;
                    }

                    // A reactivation result replaces the local verdict, so validated can flip
                    // either way here.
                    if ((needsReactivation || neededReload) && ValidateOnServer)
                        validated = ValidateWithServer(webServiceUrl, actKey, computerID);
                }
                else
                {
                    licenseInfo.ErrorMessage = errorMessage;
                }
            }
            else
            {
                licenseInfo.ErrorMessage = Resources.Res_LicenseFile_Empty;
            }

            // Always update the features and license count for legacy applications, regardless of Validation failure or success
            if (betaLicense && !String.IsNullOrEmpty(licenseInfo.ActivationKey))
            {
                try
                {
                    netLicenseMgr.Features = ConvertFeaturesToArray(licenseInfo.Features);
                    netLicenseMgr.ExpiryDate = licenseInfo.ExpiryDate;
                    netLicenseMgr.NumberOfLicenses = licenseInfo.NumLicenses;
                }
                catch
                {
                    // We are not doing anything here, this section is mainly to update features and license count for legacy applications
                }
            }

            return validated;
        }

        // This method is used to resolve computer key mismatch errors by reactivating the license on the server.
        private bool ValidateWithServer(string webServiceUrl, string activationKey, string computerID)
        {
            bool returnVal = false;
            string computerKey = string.Empty;
            string response = string.Empty;
            DateTime serverDate;

            if (!PingEx(webServiceUrl, out response, out serverDate))
                return false;

            response = string.Empty;
            ReactivateLicense(webServiceUrl, activationKey, computerID, out response);

            ILicenseInfo licInfo = new LicenseInfo();
            string statusMsg = string.Empty;

            if (ParseResults(response, ref licInfo, ref statusMsg))
            {
                computerKey = licInfo.ComputerKey;
                bool needsActivation = false;
                if (String.IsNullOrEmpty(licInfo.ErrorMessage))
                    statusMsg = licInfo.InfoMessage;
                else
                    statusMsg = licInfo.ErrorMessage;

                string returnMsg = string.Empty;
                bool needsReactivation;
                int status = 1;
                // Standard binding is used here whatever binding the original caller requested.
                returnVal = EvaluateActivation(activationKey, computerKey, ref computerID, ELicenseBinding.eLicenseBinding_Standard, ref needsActivation, ref returnMsg, out needsReactivation, out status);

                if (returnVal)
                {
                    StoreKeys(activationKey, computerKey);
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Validates the computer key, or the activation key when there is no computer key, and
        /// then classifies the license object's status flags in a fixed order. The first matching
        /// branch wins, so a status carrying both a failure flag and a success flag fails. If
        /// neither key is present, it returns false with status left at 1. If no flag matches,
        /// success stays false.
        /// </summary>
        private bool EvaluateActivation(string activationKey, string computerKey, ref string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg, out bool needsReactivation, out int status)
        {
            bool success = false;

            needsActivation = false;
            needsReactivation = false;
            status = 1;

            String setKey = computerKey;

            // validate the computer key if there is one else validate the activation key
            if (String.IsNullOrEmpty(setKey))
            {
                setKey = activationKey;

                if (String.IsNullOrEmpty(setKey))
                    return false;
            }

            if (licenseBinding == ELicenseBinding.eLicenseBinding_Standard)
                returnMsg = this.ValidateLicenseEx(setKey, computerID);
            else
            {
                returnMsg = this.ValidateLicenseEx3(setKey, licenseBinding, false, false);
                // For non-standard bindings, the caller's computerID is overwritten through the
                // ref parameter with the binding-derived value.
                computerID = this.GetComputerID(licenseBinding);
            }

            // Check the status code returned from the license object
            status = (int)GetStatus();
            if (HasFlagSet(status, BlobArrayReader.GetInt32(26)) || HasFlagSet(status, BlobArrayReader.GetInt32(705)) || HasFlagSet(status, BlobArrayReader.GetInt32(1119)) ||
                HasFlagSet(status, BlobArrayReader.GetInt32(1120)) || HasFlagSet(status, BlobArrayReader.GetInt32(144)))
            {
                success = false;
            }
            else if (HasFlagSet(status, BlobArrayReader.GetInt32(29)))
            {
                // This flag fails validation but asks the caller to reactivate, unlike the hard
                // failures above.
                success = false;
                needsReactivation = true;
            }
            else if (HasFlagSet(status, BlobArrayReader.GetInt32(8)))
            {
                // A license can carry the success flag and this extra flag together, in which case
                // it is sent to reactivation instead of passing.
                if (HasFlagSet(status, BlobArrayReader.GetInt32(407)))
                {
                    success = false;
                    needsReactivation = true;
                }
                else
                {
                    success = true;
                }
            }
            else if (HasFlagSet(status, BlobArrayReader.GetInt32(4)))
            {
                success = true;
            }

            if (success)
            {
                // A successful check on an activation-type license is turned into needsActivation,
                // and the result becomes false.
                if (IsActivationLicense(LicenseType)) // activation key
                {
                    needsActivation = true;
                    success = false;
                }
            }
            return success;
        }

        #region Process Launcher

        // LaunchProcess and LaunchProcessEx
        // You can call LaunchProcessEx to specify the working directory
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            // Same as LaunchProcessEx, but with no working directory.
            return this.LaunchProcessEx(exeFilename, args, bWait, elevatedPrivileges, string.Empty);
        }

        /// <summary>
        /// Returns RunProcess's result. On the Win32 error code checked below, when elevation was
        /// requested, it retries once without elevation. That retry sits outside the try, so its
        /// exceptions reach the caller. Every other failure returns the same fixed error value.
        /// </summary>
        public int LaunchProcessEx(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
        {
            int returnVal = -1;

            try
            {
                return this.RunProcess(exeFilename, args, bWait, elevatedPrivileges, workingDirectory);
            }
            catch (System.ComponentModel.Win32Exception exc)
            {
                if (exc.NativeErrorCode == BlobArrayReader.GetInt32(1156) & elevatedPrivileges)
                {
                    return RunProcess(exeFilename, args, bWait, false, workingDirectory);
                }
                returnVal = BlobArrayReader.GetInt32(18);
            }
            catch (Exception exc)
            {
                // Non-Win32 failures are only written to the console before the error value is
                // returned.
                Console.WriteLine(exc.Message);
                returnVal = BlobArrayReader.GetInt32(18);
            }

            return returnVal;
        }
        #endregion
    }
}
