using System;
using System.Linq;
using System.Text;
using MelleVio;
using System.ComponentModel;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    { 
        ///<summary>
        ///The SOAP method CreateActivationKey verifies the specified email address
        ///is valid. If the email address is associated with an open order, the Support
        ///Center software automatically creates a new activation key for the customer
        ///and emails it to the specified email address.
        ///</summary>
        ///<param name="webServiceUrl"> URL of the Support Center web service.</param>     
        ///<param name="email"> The email address must match the email address specified on an open
        ///order in the Support Centre software. </param>     
        ///<param name="features"> The features strings defined in the order.Is used if the key does not exist
        ///in the Support Center database and the Support Center software automatically creates a new     
        ///activation key</param>     
        ///<param name="numSeats">Is used if the key does not exist in the Support Center database and the
        ///Support Center software automatically creates a new activation key</param>     
        ///<param name="useMultipleActivationsKey"> MultiActivation-Key.If true is specified, the activation key is usable multiple times
        ///(based on the specified number of seats or activations)</param>     
        ///<param name="qlmVersion">QLM version</param>     
        ///<param name="vendor">Vendor for the activation key. This is used to generate Qlm license that indicates
        /// who the license was generated for</param>     
        ///<param name="userData1">user data (eg. XML) for the activation key. This can then be accessed from the product by
        ///calling the QLM API function QLM_ReadUserData</param>     
        ///<param name="affiliateID">used to generate a URL to the affiliate's order page, so that they may upgrade the customer.</param>     
        ///<param name="response">If an error occurs the error message is returned in the response string parameter</param>     
        public void CreateActivationKey(
            string webServiceUrl,
            string email,
            int features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            out string response)
        {
            
            // The out parameter is assigned first so it has a value on every path; the service
            // call then overwrites it.
            response = string.Empty;
            // The service takes four feature slots. Only the first carries the caller's features;
            // the other three are always zero. CreateActivationKeyWithExpiryDate and CreateOrder
            // build the array the same way.
            int[] featureFilter = new int[4];
            featureFilter[0] = features;
            featureFilter[1] = 0;
            featureFilter[2] = 0;
            featureFilter[3] = 0;
            QLMWebServices.CreateActivationKey(
                this,
                webServiceUrl,
                email,
                featureFilter,
                numSeats,
                useMultipleActivationsKey,
                qlmVersion,
                vendor,
                userData1,
                affiliateID,
                out response);
        }

        ///<summary>
        ///The SOAP method CreateActivationKey verifies the specified email address
        ///is valid. If the email address is associated with an open order, the Support
        ///Center software automatically creates a new activation key for the customer
        ///and emails it to the specified email address.
        ///</summary>
        ///<param name="webServiceUrl"> URL of the Support Center web service.</param>     
        ///<param name="email"> The email address must match the email address specified on an open
        ///order in the Support Centre software. </param>     
        ///<param name="features"> The features strings defined in the order.Is used if the key does not exist
        ///in the Support Center database and the Support Center software automatically creates a new     
        ///activation key</param>     
        ///<param name="numSeats">Is used if the key does not exist in the Support Center database and the
        ///Support Center software automatically creates a new activation key</param>     
        ///<param name="useMultipleActivationsKey"> MultiActivation-Key.If true is specified, the activation key is usable multiple times
        ///(based on the specified number of seats or activations)</param>     
        ///<param name="qlmVersion">QLM version</param>     
        ///<param name="vendor">Vendor for the activation key. This is used to generate Qlm license that indicates
        /// who the license was generated for</param>     
        ///<param name="userData1">user data (eg. XML) for the activation key. This can then be accessed from the product by
        ///calling the QLM API function QLM_ReadUserData</param>     
        ///<param name="affiliateID">used to generate a URL to the affiliate's order page, so that they may upgrade the customer.</param>     
        ///<param name="expiryDate"> specific expiry date</param>     
        ///<param name="expiryDuration">expiry duration in minutes</param>     
        ///<param name="response">If an error occurs the error message is returned in the response string parameter</param>     
        public void CreateActivationKeyWithExpiryDate(
            string webServiceUrl,
            string email,
            int features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration, 
            out string response)
        {
           
            response = string.Empty;
            int[] featureFilter = new int[4];
            featureFilter[0] = features;
            featureFilter[1] = 0;
            featureFilter[2] = 0;
            featureFilter[3] = 0;
            QLMWebServices.CreateActivationKeyWithExpiryDate(
                this,
                webServiceUrl,
                email,
                featureFilter,
                numSeats,
                useMultipleActivationsKey,
                qlmVersion,
                vendor,
                userData1,
                affiliateID,
                expiryDate,
                expiryDuration,
                out response);
        }

        ///<summary>
        ///This function will try to create a key based on information that is immediately
        ///available as part of the orderNumber.
        ///The email address linked to the order number is also used to create the activation key.
        ///Use this method if you want to generate licenses automatically when orders are generated
        ///on your website.
        ///</summary>
        ///<param name="webServiceUrl">URL of the Support Center web service.</param>     
        ///<param name="email">The email address must match the email address specified on an open
        ///order in the Support Centre software. </param>     
        ///<param name="features">The features strings defined in the order.Is used if the key does not exist
        ///in the Support Center database and the Support Center software automatically creates a new
        ///activation key</param>     
        ///<param name="numSeats">Is used if the key does not exist in the Support Center database and the
        ///Support Center software automatically creates a new activation key</param>     
        ///<param name="useMultipleActivationsKey">MultiActivation-Key.If true is specified, the activation key is usable multiple times
        ///(based on the specified number of seats or activations)</param>     
        ///<param name="qlmVersion">QLM version, this value is optional,if specified this value will be shown in the customer portal</param>     
        ///<param name="vendor">Vendor for the activation key. This is used to generate Qlm license that indicates
        /// who the license was generated for</param>     
        ///<param name="userData1">User data (eg. XML) for the activation key. This can then be accessed from the product by
        ///calling the QLM API function QLM_ReadUserData.</param>      
        ///<param name="affiliateID">Used to generate a URL to the affiliate's order page, so that they may upgrade the customer.</param>     
        ///<param name="expiryDate">The specific expiry date, (only used if expiryDuration is zero).</param>     
        ///<param name="expiryDuration">The expiration duration in minutes. (Only used if expiryDate is zero).</param>     
        ///<param name="orderID">Order ID that originated this request.</param>     
        ///<param name="orderStatus">Status of the order that is created.</param>     
        ///<param name="response">If an error occurs the error message is returned in the response string parameter.</param> 
        public void CreateOrder(
            string webServiceUrl,
            string email,
            int features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            string orderID,
            int orderStatus,
            out string response)
        {
      
            response = string.Empty;
            int[] featureFilter = new int[4];
            featureFilter[0] = features;
            featureFilter[1] = 0;
            featureFilter[2] = 0;
            featureFilter[3] = 0;
            QLMWebServices.CreateOrder(
                this,
                webServiceUrl,
                email,
                featureFilter,
                numSeats,
                useMultipleActivationsKey,
                qlmVersion,
                vendor,
                userData1,
                affiliateID,
                expiryDate,
                expiryDuration,
                orderID,
                orderStatus,
                out response);
        }

        ///<summary>
        ///This function will write a product properties file.
        ///</summary>
        ///<param name="activationKey">
        /// 	This is the QLM activation key that has been activated. The content of the file
        /// 	will be the decrypted product properties.
        /// </param>
        /// 
        ///<param name="licenseFile"> The license file that is to be written. </param>
        ///<param name="errorMessage">the error message is returned in the errorMessage string parameters</param>
        ///<returns>True if successful.</returns>
        public bool WriteProductPropertiesFile(string activationKey, string licenseFile,out string errorMessage)
        {
            bool isSuccess = false;
            errorMessage = string.Empty;
            try
            {
                string productPropertiesXml = string.Empty;
                string decryptedKey = QLMWebServices.DecryptActivationKey(this, string.Empty,
                                                                       activationKey, out productPropertiesXml);
                // An empty decryption result means activation failed. In that case nothing is
                // written to disk.
                if (StringUtils.IsEmpty(decryptedKey))
                {
                    errorMessage = QlmLicenseLibResourceManager.GetUnableToActivate();
                    return false;
                }

                QlmProductProperties productProps = new QlmProductProperties();
                // The decrypted key is written to disk, without a byte order mark, before its
                // signature is checked. A file that fails the check is therefore still left on
                // disk, while the method returns false.
                System.IO.File.WriteAllText(licenseFile, decryptedKey, new UTF8Encoding(false));
                if (QlmProductPropertiesFile.Read(productProps, decryptedKey, PublicKey,
                                                  out errorMessage))
                {
                    isSuccess = true;
                }
                else
                {
                    // The public key, the decrypted content and the verifier's message are logged
                    // before errorMessage is replaced by the generic invalid-signature text.
                    DiagnosticLog.Write(4, 255, StringResources.GetString(69019), string.Format(StringResources.GetString(69004), PublicKey));
                    DiagnosticLog.Write(4, 260, StringResources.GetString(69019), string.Format(StringResources.GetString(68989), decryptedKey));
                    DiagnosticLog.Write(1, 265, StringResources.GetString(69019), string.Format(StringResources.GetString(68958), errorMessage));
                    errorMessage = QlmLicenseLibResourceManager.GetInvalidValidationSignature();
                }
            }
            catch(Exception x)
            {
                errorMessage = x.GetBaseErrorMessage();
            }

            return isSuccess;
        }

        ///<summary>
        ///This function will read a product properties file.
        ///</summary>
        ///<param name="productPropertiesFileName">
        ///	Product properties file name
        ///</param>
        ///
        ///<param name="errorMessage">the error message is returned in the errorMessage string parameters</param>
        ///
        ///<returns>Qlm product properties</returns>
        public IQlmProductProperties ReadProductPropertiesFile(string productPropertiesFileName,out string errorMessage)
        {
            errorMessage = string.Empty;
            IQlmProductProperties qlmProductProperties = new QlmProductProperties();
            try
            {
                if (System.IO.File.Exists(productPropertiesFileName))
                {
                    // The final argument lets a byte order mark in the file override the default
                    // encoding, so files written with or without a BOM both read correctly.
                    using (System.IO.StreamReader streamReader = new System.IO.StreamReader(productPropertiesFileName, QlmUtils.GetDefaultEncoding(), true))
                    {
                        string productPropertiesXml = streamReader.ReadToEnd();
                        qlmProductProperties = ParseProductProperties(productPropertiesXml, out errorMessage);
                    }
                }
                else
                {
                    // When the file is missing, an empty properties object is returned rather than
                    // null, and the cause is reported only through errorMessage.
                    errorMessage = string.Format(QlmLicenseLibResourceManager.GetFileNotFound(), productPropertiesFileName);
                }
            }
            catch (Exception x)
            {
                errorMessage = x.GetBaseErrorMessage();
            }
            return qlmProductProperties;
        }

        ///<summary>
        ///This function parses product properties xml.
        ///</summary>
        ///<param name="productPropertiesXml">valid product properties xml</param>
        ///<param name="errorMessage">the error message is returned in the errorMessage string parameters</param>
        ///<returns>Qlm product properties</returns>
        public IQlmProductProperties ParseProductProperties(string productPropertiesXml,out string errorMessage)
        {
            errorMessage = string.Empty;
            IQlmProductProperties qlmProductProperties =new QlmProductProperties();
            try
            {
                if (QlmProductPropertiesFile.Read(qlmProductProperties, productPropertiesXml,
                    PublicKey, out errorMessage))
                {
                    // The schema check runs only after the signature has been verified.
                    QlmLicenseFile.ProInfoXmlSchemaCheck(qlmProductProperties, productPropertiesXml);
                }
                else
                {
                    // Null is returned only when the signature read fails. An exception still
                    // returns the object that was partly filled in, so callers must check
                    // errorMessage as well as null.
                    return null;
                }
            }
            catch (Exception x)
            {
                errorMessage = x.GetBaseErrorMessage();
            }           
            return qlmProductProperties;
        }

        ///<summary>
        ///This function uses the public key to validate the signature over the XML value.
        ///This function is only required when a product or license file needs to be validated offline.
        ///</summary>     
        ///<param name="xmlValue">XML that will be validated</param>
        ///<param name="publicKey">public key string</param>
        ///<param name="errorMessage">the error message is returned in the errorMessage string parameters</param>
        ///<returns>true if valid.</returns>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            // With an empty key or empty XML, the method returns false and leaves errorMessage
            // empty.
            if (StringUtils.NotEmpty(publicKey) && StringUtils.NotEmpty(xmlValue))
            {
                try
                {
                    // The signer is sized from the key itself, so keys of different sizes can be
                    // checked. Disposing it releases the RSA provider.
                    using (RsaXmlSigner qlmRSA = new RsaXmlSigner(SecurityUtils.GetKeySize(publicKey)))
                    {
                        SecurityUtils.ValidatePublicKey(qlmRSA, publicKey);
                        result = qlmRSA.VerifyXmlValue(xmlValue);
                        if (!result)
                        {
                            errorMessage = QlmLicenseLibResourceManager.GetInvalidValidationSignature();
                        }
                    }
                }
                catch (Exception x)
                {
                    errorMessage = x.GetBaseErrorMessage();
                }
            }
            return result;
        }

        ///<summary>
        ///This function returns true if the license is valid. This function is typically used
        ///on client machines to validate the license file on a user's system.
        ///</summary>
        ///<param name="webServiceUrl">
        /// URL of the Support Center web service.
        ///If the Activation Key needs to be renewed, this web service is used.
        /// Empty can be specified for this argument, if the license file has
        /// already been created.
        ///</param> 
        ///<param name="licenseFileName">The local filename of the license file</param>           
        ///<param name="activationKey">
        /// This is the activation key that was used to create the license file. If the license
        /// was created using a floating activation key, this parameter is required.
        /// Typically this argument will be empty if the license file is validated.
        ///</param> 
        ///<param name="computerID">Is an id of the computer</param>
        ///<param name="licenseBinding">
        /// This argument is used to specify the type of binding method used to generate
        /// the license file.
        ///</param> 
        ///<param name="licenseInfo">
        ///This output value contains information about the license.
        ///</param> 
        ///<returns>True if the license file is valid.</returns>
        public virtual bool ValidateLicenseFile(
             string webServiceUrl,
             string licenseFileName,
             string activationKey,
             string computerID,
             ELicenseBinding licenseBinding,
             out ILicenseInfo licenseInfo)
        {
            licenseInfo = new LicenseInfo();

            // A missing file returns false with status 0 and a file-not-found message. Nothing is
            // read and no server is contacted.
            if (System.IO.File.Exists(licenseFileName))
            {
                // The file is read with the default library encoding, so it decodes the same way
                // as the other readers in this class.
                string licenseFileContent = System.IO.File.ReadAllText(licenseFileName, QlmUtils.GetDefaultEncoding());
                return ValidateLicenseFileContent(webServiceUrl, licenseFileContent, activationKey, computerID, licenseBinding, out licenseInfo);
            }
            else
            {
                licenseInfo.AppendResult(string.Format(QlmLicenseLibResourceManager.GetFileNotFound(), licenseFileName));
                licenseInfo.LicenseStatus = 0;
                return false;
            }
        }

        ///<summary>
        /// This function returns true if the license file content is valid. This function is typically used
        /// on client machines to validate the license file content loaded into memory.
        ///</summary>        
        ///<param name="webServiceUrl">URL of the Support Center web service.
        ///If the Activation Key needs to be renewed, this web service is used.
        /// Empty can be specified for this argument, if the license file has
        /// already been created.
        ///</param>              
        ///<param name="licenseFileContent">License file XML, this parameter cannot be empty</param>          
        ///<param name="activationKey">
        /// This is the activation key that was used to create the license file. If the license
        /// was created using a floating activation key, this parameter is required.
        /// Typically this argument will be empty if the license file is validated.
        ///</param> 
        ///<param name="computerID">Is an id of the computer</param>
        ///<param name="licenseBinding">
        /// This argument is used to specify the type of binding method used to generate
        /// the license file.
        ///</param>  
        ///<param name="licenseInfo">
        ///This output value contains information about the license.
        ///</param> 
        ///<returns>True if the license file is valid.</returns>        
        public virtual bool ValidateLicenseFileContent(
            string webServiceUrl,
            string licenseFileContent,   
            string activationKey,
            string computerID,
            ELicenseBinding licenseBinding,
            out ILicenseInfo licenseInfo)
        {
            bool result = false;
            bool refreshRequired = false;
            bool isRevoked = false;
            bool requiresUpdate = false;
            int licenseStatus = 0;
            string errorMessage = string.Empty;

            licenseInfo = new LicenseInfo();
            // The resource string is removed from the supplied key here, and the same removal is
            // applied to the key read from the file further down. This keeps both keys in the same
            // form before they are compared.
            activationKey = StringUtils.ReplaceString(activationKey, StringResources.GetString(69480), string.Empty);
          
            // An empty computer id is replaced by the one derived from the requested binding, so
            // the checks below always have an id to compare against.
            if (StringUtils.IsEmpty(computerID))
            {
                computerID = this.GetComputerId(licenseBinding);
            }

            if (StringUtils.NotEmpty(licenseFileContent))
            {
                result = QlmLicenseFile.SignatureCheck(this, licenseFileContent, PublicKey,
                  out errorMessage);
                if (!result)
                {
                    // A file whose signature fails can be rebuilt only when automatic recreation
                    // is enabled and an activation key was supplied. The offline activation
                    // rewrites the file, so it is read again and must pass the signature check a
                    // second time before it is trusted.
                    if (this.IsAutomaticallyRecreateTamperedFile())
                    {
                        if (StringUtils.NotEmpty(activationKey))
                        {
                            if (ActivateOfflineLicense(webServiceUrl, activationKey, computerID, out errorMessage))
                            {
                                licenseFileContent = ReadLicenseFile();
                                result = QlmLicenseFile.SignatureCheck(this, licenseFileContent, PublicKey, out errorMessage);

                            }
                        }
                    }
                }

                if (result)
                {
                    licenseInfo.LoadFromLicenseFile(licenseFileContent, computerID);

                    string decryptedActivationKey = StringUtils.ReplaceString(licenseInfo.ActivationKey, StringResources.GetString(69480), string.Empty);

                    if (StringUtils.NotEmpty(activationKey))
                    {

                        // The comparison ignores case. On a mismatch the method returns at once
                        // with only a message. LicenseStatus is left at its default and no server
                        // call is made.
                        if (string.Compare(activationKey, decryptedActivationKey, true) != 0)
                        {
                            licenseInfo.AppendResult(string.Format(QlmLicenseLibResourceManager.GetMismatchBetweenSuppliedKeyVersusActivationKeyInLicenseFile(), activationKey, decryptedActivationKey));
                            return false;
                        }
                    }

                    string computerKey = licenseInfo.ComputerKey;
                    result = ValidateLicenseKeys(decryptedActivationKey, computerKey, ref computerID, licenseBinding,
                        ref isRevoked, ref errorMessage, out requiresUpdate, out licenseStatus);

                    // Server confirmation only happens when local validation passed and automatic
                    // recreation is enabled. A failed local validation goes to the else branch,
                    // which records the status instead.
                    if (result && this.IsAutomaticallyRecreateTamperedFile())
                    {
                        ILicenseInfo licenseInfoLatest = new LicenseInfo();
                        EServerErrorCode serverErrorCode;
                        string serverMessage;

                        if (GetLatestLicenseInfo(
                            string.Empty,
                            decryptedActivationKey,
                            computerKey,
                            computerID,
                            ComputerNameProvider.GetComputerName(),
                            true,
                            out licenseInfoLatest, out serverErrorCode, out serverMessage) == false)
                        {
                            // This branch tests the server error code stored on the license info
                            // loaded from the file, not serverErrorCode returned by the call just
                            // made. Reactivation is tried only for a computer key mismatch. Any
                            // other failure records the server message and code and returns false.
                            if (licenseInfo.ServerErrorCode == EServerErrorCode.License_ComputerKeyMismatch)
                            {
                                if (ReactivateLicense(webServiceUrl, decryptedActivationKey, computerID))
                                {
                                    return true; //success if the license file could be recreated
                                }
                            }
                            licenseInfo.AppendResult(serverMessage);
                            licenseInfo.ServerErrorCode = serverErrorCode;
                            return false;
                        }

                        // A refresh is skipped only when the server returns an expiry date, no
                        // features, and flags other than -1. Every other successful response
                        // forces a refresh.
                        if (serverErrorCode == 0)
                        {
                            if ((licenseInfoLatest.QlmLicenseExpiryDate != DateTime.MinValue)
                                && string.IsNullOrEmpty(licenseInfoLatest.QlmFeatures))
                            {
                                refreshRequired = licenseInfoLatest.QlmLicenseFlags != -1;
                            }
                            else
                            {
                                refreshRequired = true;
                            }
                        }
                    }
                    else
                    {
                        licenseInfo.AppendResult(errorMessage);
                        licenseInfo.LicenseStatus = licenseStatus;
                        if (isRevoked)
                        {
                            // A revoked license overrides the status computed by the validation
                            // with 512.
                            licenseInfo.LicenseStatus = 512;
                        }
                    }

                    // An update asked for by the status bits, or a refresh asked for by the
                    // server, rebuilds the license only when automatic recreation is enabled. The
                    // result of that rebuild replaces the earlier result.
                    if (requiresUpdate || refreshRequired)
                    {
                        if (this.IsAutomaticallyRecreateTamperedFile())
                        {
                            result = ReactivateLicense(webServiceUrl, decryptedActivationKey, computerID);
                        }
                    }
                }
                else
                {
                    licenseInfo.AppendResult(errorMessage);
                }

            }
            else
            {
                licenseInfo.AppendResult(QlmLicenseLibResourceManager.GetLicenseFileContentsCannotBeNullOrEmpty());
            }

            // When the license is revoked and the file carried an activation key, its features,
            // expiry date and user are copied to the network license manager. Any exception there
            // is swallowed, so it cannot change the result.
            if (isRevoked)
            {
                if (StringUtils.NotEmpty(licenseInfo.ActivationKey))
                {
                    try
                    {
                        netLicenseMgr.AddFeature(GetNetLicenseFeatures(licenseInfo.Features));
                        netLicenseMgr.ExpiryDate = licenseInfo.ExpiryDate;
                        netLicenseMgr.Name = licenseInfo.LicenseUser;
                    }
                    catch
                    {
                        //fail silently
                    }
                }
            }

            return result;
        }

        #region Helpers
        private bool ReactivateLicense(string webServiceUrl, string activationKey, string computerID)
        {
            bool result = false;
            string computerKey = string.Empty;
            string response = string.Empty;
            DateTime serverDate;

            // Reactivation gives up before contacting the activation service if the service does
            // not answer a ping.
            if (!Ping(webServiceUrl, out response, out serverDate))
            {
                return false;
            }

            response = string.Empty;
            ActivateLicense(webServiceUrl, activationKey, computerID, out response);

            ILicenseInfo licenseInfo = new LicenseInfo();
            string message = string.Empty;
            // The license is rechecked with UserDefined binding against the given computer id,
            // using the new computer key from the server. The keys are stored only if that check
            // passes, so a bad response never overwrites the stored keys.
            if (ParseResults(response, out licenseInfo, out message))
            {
                computerKey = licenseInfo.ComputerKey;
                bool isRevoked = false;
                string validationMessage = string.Empty;
                bool requiresUpdate;
                int licenseStatus;
                result = ValidateLicenseKeys(activationKey, computerKey, ref computerID, ELicenseBinding.UserDefined,
                    ref isRevoked, ref validationMessage, out requiresUpdate, out licenseStatus);
                if (result)
                {
                    StoreKeys(activationKey, computerKey);
                }
            }

            return result;
        }

        private bool ValidateLicenseKeys(string activationKey, string computerKey, ref string computerID,
            ELicenseBinding licenseBinding, ref bool isRevoked, ref string message,
            out bool requiresUpdate, out int status)
        {
            bool isValid = false;
            isRevoked = false;
            requiresUpdate = false;
            status = 1;

            // The computer key is preferred. The activation key is the fallback when the license
            // file holds no computer key. With both empty, the method returns false and status
            // keeps its starting value of 1.
            string licenseKey = computerKey;
            if (StringUtils.IsEmpty(licenseKey))
            {
                licenseKey = activationKey;
                if (StringUtils.IsEmpty(licenseKey))
                {
                    return false;
                }
            }

            if (licenseBinding == ELicenseBinding.UserDefined)
            {
                message = ValidateLicenseForComputer(licenseKey, computerID);
            }
            else
            {
                message = ValidateLicenseForBinding(licenseKey, licenseBinding, false, false);
                // For binding types other than UserDefined, computerID is replaced with the id
                // derived from that binding. Because it is passed by ref, the caller's value
                // changes as well.
                computerID = this.GetComputerId(licenseBinding);
            }

            // The status is read after the validation call above, so it reflects the key just
            // validated.
            status = (int)GetLicenseStatus();

            // These five status bits block the license outright. If any one of them is set, none
            // of the checks below can mark it valid or ask for an update, whatever other bits are
            // set.
            bool hasBlockingFlag = (status & 8) != 0
                                   || (status & 16) != 0
                                   || (status & 256) != 0
                                   || (status & 1024) != 0
                                   || (status & 128) != 0;
            if (!hasBlockingFlag)
            {
                // Bit 32 is checked before bit 4 and bit 2, so it wins when several are set. It
                // only asks for an update and leaves isValid false.
                if ((status & 32) != 0)
                {
                    requiresUpdate = true;
                }
                else if ((status & 4) != 0)
                {
                    // When bit 4 is set, bit 64 decides between asking for an update and accepting
                    // the license. For example, status 4 is valid, while status 68 (4 + 64) sets
                    // requiresUpdate. Bit 2 is only looked at when bit 4 is clear.
                    if ((status & 64) != 0)
                    {
                        requiresUpdate = true;
                    }
                    else
                    {
                        isValid = true;
                    }
                }
                else if ((status & 2) != 0)
                {
                    isValid = true;
                }
            }

            // The revocation check runs only on a license that already passed the status bits. It
            // turns a valid result into invalid and sets isRevoked, which callers map to status
            // 512.
            if (isValid)
            {
                if (IsLicenseRevoked(GetLicenseType()))
                {
                    isRevoked = true;
                    isValid = false;
                }
            }

            return isValid;
        }
        #endregion

        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            return LaunchProcessEx(exeFilename, args, bWait, elevatedPrivileges, string.Empty);
        }

        public int LaunchProcessEx(string exeFilename, string args, bool bWait, bool elevatedPrivileges, string workingDirectory)
        {
            // -1 is returned only if no path assigns a value. Any failure other than a cancelled
            // elevation, including a Win32 error while not elevating, returns -2. Only non-Win32
            // exceptions are logged.
            int result = -1;
            try
            {
                return StartProcess(exeFilename, args, bWait, elevatedPrivileges, workingDirectory);
            }
            catch (Win32Exception x)
            {
                // Native error 1223 is the Win32 code for an operation the user cancelled, which
                // is what starting an elevated process raises when the elevation prompt is
                // declined. In that case only, the same process is started again without
                // elevation; its return value or exception goes straight to the caller, because
                // this second call is outside the try block.
                if (x.NativeErrorCode == 1223 && elevatedPrivileges)
                {
                    return StartProcess(exeFilename, args, bWait, false, workingDirectory);
                }
                result = -2;
            }
            catch (Exception x)
            {
                ErrorLogger2.Log(x.GetBaseErrorMessage());
                result = -2;
            }
            return result;
        }
    }
}
