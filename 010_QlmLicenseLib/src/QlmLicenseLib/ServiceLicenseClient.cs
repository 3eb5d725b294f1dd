/*
 * Runs remote license operations on the QlmLicense state that this object inherits, sending each
 * request either to a cloud endpoint or to an ASP web-service client, depending on what two URL
 * checks report. Most public methods follow the same sequence: check the licensing model, validate
 * the URL, build an encrypted payload, call the matching remote operation, and pass the returned
 * provider string to LicenseValidator2.UpdateKeyData, whose result becomes the method's outcome.
 * Two nested catch blocks turn a WebException, or any other exception, into an error message and a
 * DiagnosticLog entry, so failures come back as values and do not propagate. The inherited members
 * wsUtils, encryptionEncoding and enableSoapExtension feed the encryption and client-creation
 * steps.
 */
using System.Collections.Generic;
using System.Data;

namespace QlmLicenseLib
{
    /// <summary>
    /// Derives from QlmLicense, so the unqualified members used below (wsUtils, encryptionEncoding,
    /// enableSoapExtension) come from the base type. Every helper call receives this instance
    /// rather than a separate state object.
    /// </summary>
    internal class ServiceLicenseClient : QlmLicense
    {
        private const string AdminProductId = "QlmAdminLicense";

        /// <summary>
        /// Leaves every inherited field as the base constructor initialises it, so no settings,
        /// session or keys are present until something sets them.
        /// </summary>
        public ServiceLicenseClient()
        {
        }

        /// Copy constructor: creates a copy of a QlmLicense object
        public ServiceLicenseClient(QlmLicense licenseObj)
        {
            // Settings are copied first, then the session, then the key set, and last a group of
            // values taken from the data, flag, count, expiry and key readers. The new client
            // therefore starts with the same license state as licenseObj. Each reader is called on
            // licenseObj directly, so licenseObj must be a fully usable instance at this point.
            LicenseBaseHelper.SetSettings(this, LicenseSettingsCopier.Copy(licenseObj));
            LicenseSessionWriter.SetSession(this, LicenseSessionReader.GetSession(licenseObj));
            LicenseStateWriter.SetKeys(this, LicenseKeyReader3.GetKeys(licenseObj));
            LicenseDataSetter2.SetData(this, LicenseDataReader.GetData(licenseObj), LicenseFlagReader.GetFlag(licenseObj),
                LicenseFlagWriter.GetFlag(licenseObj), LicenseCountReader2.GetCount(licenseObj),
                LicenseExpiryReader.GetExpiry(licenseObj), LicenseKeyReader.GetKey(licenseObj));
        }

        /// <summary>
        /// Delegates entirely to LicenseCallRouter, passing a fixed string resource as the
        /// operation argument. The URL checks, exception handling and out values are therefore
        /// whatever that router produces, not the nested try/catch pattern the other methods in
        /// this class use.
        /// </summary>
        public bool GetActivationStatus(string webLmUrl, out string licenseInfo, out string errorMsg)
        {
            return LicenseCallRouter.Call(this, webLmUrl, StringResources.GetString(973), out licenseInfo, out errorMsg);
        }

        /// <summary>
        /// Chooses one remote call from productCode. On the cloud path the code goes unchanged to
        /// LicenseKeyDispatcher. On the ASP path it must match one of several resource strings
        /// exactly. When nothing matches, providerLicense stays empty and still reaches
        /// UpdateKeyData, so the boolean result then depends only on how that method treats an
        /// empty string. licenseInfo is filled by whichever handler runs.
        /// </summary>
        public bool ActivateLicense3(string webLmUrl, string productCode, out string licenseInfo, out string errorMsg)
        {
            // These defaults are what the caller sees if the model check, the URL validation or
            // the remote call throws before anything is assigned.
            bool success = false;
            licenseInfo = string.Empty;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                // The model check and the URL validation sit in the outer try, so an exception
                // from either is reported by the general handler with log code 10, not by the
                // WebException handler.
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    // The cloud test runs first, so a URL that would pass both checks always takes
                    // the cloud path. A URL that passes neither sends no request at all.
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // ServiceEndpointResolver turns webLmUrl into the endpoint the dispatcher
                        // calls. The dispatcher receives productCode unchanged, including null,
                        // and no length or string check is applied on this path.
                        providerLicense = LicenseKeyDispatcher.Dispatch(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productCode, ref licenseInfo);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        // The client is built with credentials from ServiceCredentialProvider and
                        // the inherited enableSoapExtension flag. The same construction appears in
                        // every ASP branch of this class.
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        // Replacing webLmUrl with the client's own URL means a WebException raised
                        // after this point is reported against the address the client actually
                        // uses, not the one the caller passed in.
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        // A null productCode skips the selection entirely and leaves
                        // providerLicense empty. GetLength is therefore never called with null.
                        if (productCode != null)
                        {
                            // The switch narrows by the number GetLength returns before any full
                            // comparison is made, and each case still needs an exact match with
                            // one resource string. For example, a code for which GetLength yields
                            // 15 runs handler B only if it equals resource 672; any other code of
                            // that length leaves providerLicense empty.
                            switch (LicenseCommandSelector.GetLength(productCode))
                            {
                                case 21:
                                    // Two resource strings share the case of 21, so the character
                                    // GetChar returns for position 3 decides which comparison is
                                    // tried. A 21-long code with any other character there matches
                                    // nothing.
                                    switch (LicenseCommandPrefixReader.GetChar(productCode, 3))
                                    {
                                        case 'A':
                                            // Even when the character at position 3 matches, the
                                            // whole code must still equal resource 536 before
                                            // handler C runs.
                                            if (StringComparer.AreEqual(productCode, StringResources.GetString(536)))
                                                providerLicense = LicenseCommandHandlerC.Execute(QlmServices, ref licenseInfo);
                                            break;
                                        case 'L':
                                            if (StringComparer.AreEqual(productCode, StringResources.GetString(15850)))
                                                providerLicense = LicenseCommandHandlerF.Execute(QlmServices, ref licenseInfo);
                                            break;
                                    }
                                    break;
                                // The cases for 14 and 9 both end in handler A, each behind a
                                // comparison with its own resource string. Either of two accepted
                                // codes therefore leads to the same service call.
                                case 14:
                                    if (StringComparer.AreEqual(productCode, StringResources.GetString(805)))
                                        providerLicense = LicenseCommandHandlerA.Execute(QlmServices, ref licenseInfo);
                                    break;
                                case 9:
                                    if (StringComparer.AreEqual(productCode, StringResources.GetString(706)))
                                        providerLicense = LicenseCommandHandlerA.Execute(QlmServices, ref licenseInfo);
                                    break;
                                case 15:
                                    if (StringComparer.AreEqual(productCode, StringResources.GetString(672)))
                                        providerLicense = LicenseCommandHandlerB.Execute(QlmServices, ref licenseInfo);
                                    break;
                                case 20:
                                    if (StringComparer.AreEqual(productCode, StringResources.GetString(15760)))
                                        providerLicense = LicenseCommandHandlerD.Execute(QlmServices, ref licenseInfo);
                                    break;
                                case 10:
                                    if (StringComparer.AreEqual(productCode, StringResources.GetString(15749)))
                                        providerLicense = LicenseCommandHandlerE.Execute(QlmServices, ref licenseInfo);
                                    break;
                                case 19:
                                    if (StringComparer.AreEqual(productCode, StringResources.GetString(15794)))
                                        providerLicense = LicenseCommandHandlerG.Execute(QlmServices, ref licenseInfo);
                                    break;
                                case 16:
                                    if (StringComparer.AreEqual(productCode, StringResources.GetString(15782)))
                                        providerLicense = LicenseCommandHandlerH.Execute(QlmServices, ref licenseInfo);
                                    break;
                            }
                        }
                    }

                    // Execute WebLM response
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    // A fresh ILicenseInfo is created for each call and passed by ref, but it is
                    // not returned. The caller only learns the boolean result and the errorMsg
                    // that UpdateKeyData may write.
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    // WebExceptionHandler builds the message using the current webLmUrl, which on
                    // the ASP path has already been replaced by the client's URL. success stays
                    // false, and the entry is logged with second argument 5.
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 5, StringResources.GetString(15703), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                // Any other exception, including one from the model check, the URL validation or a
                // handler, is formatted into errorMsg and logged with second argument 10. The two
                // log codes tell the two failure paths apart.
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 10, StringResources.GetString(15703), errorMsg);
            }

            // Returns true only when the whole sequence ran without throwing and UpdateKeyData
            // accepted the provider string.
            return success;
        }

        /// <summary>
        /// Uses the same router as GetActivationStatus and differs from it only in the resource
        /// string passed as the operation argument. The out values come straight from
        /// LicenseCallRouter.Call.
        /// </summary>
        public bool RequestLicense(string webLmUrl, out string licenseInfo, out string errorMsg)
        {
            return LicenseCallRouter.Call(this, webLmUrl, StringResources.GetString(16125), out licenseInfo, out errorMsg);
        }

        /// <summary>
        /// Has only an ASP branch: a URL that AspEndpointDetector rejects sends no request, and
        /// UpdateKeyData then receives an empty providerLicense. Handler B takes no product code
        /// here, unlike its use behind a string match in ActivateLicense3.
        /// </summary>
        public bool RefreshLicense(string webLmUrl, out string licenseInfo, out string errorMsg)
        {
            licenseInfo = string.Empty;
            errorMsg = string.Empty;
            bool success = false;
            try
            {
                string providerLicense = string.Empty;
                // providerLicense is declared inside the outer try here, but it is still
                // initialised to empty before any check can throw.
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        // The client is built the same way as in the other ASP branches, so the
                        // credentials and the SOAP extension setting match across operations.
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        // licenseInfo is filled by ref by the handler. On the non-ASP path it
                        // keeps the empty string set at method entry.
                        providerLicense = LicenseCommandHandlerB.Execute(QlmServices, ref licenseInfo);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    // The log codes for this method are 15 for a web failure and 20 for any other
                    // exception.
                    DiagnosticLog.Write(1, 15, StringResources.GetString(16109), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 20, StringResources.GetString(16109), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Sends an encrypted license key to the service, and licenseInfo is filled by ref with the
        /// reply details. Encryption happens once, before the branch, so the cloud and ASP paths
        /// receive the same ciphertext.
        /// </summary>
        public bool ApplyLicenseKey(string webLmUrl, string licenseKey, out string licenseInfo, out string errorMsg)
        {
            bool success = false;
            licenseInfo = string.Empty;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    // The key argument comes from EncryptionKeyProvider applied to wsUtils, and
                    // the output encoding from the inherited encryptionEncoding. An exception
                    // thrown here is not a WebException, so it reaches the outer handler and is
                    // logged with 183.
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // The cloud call receives the resolved endpoint and the already encrypted
                        // key. licenseInfo is passed by ref so the call can fill it.
                        providerLicense = LicenseServiceCallA.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData, ref licenseInfo);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallB.Invoke(QlmServices, productData, ref licenseInfo);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    // Whichever path ran, or neither, the provider string is checked by
                    // UpdateKeyData, and that result is returned unchanged.
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 182, StringResources.GetString(16017), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 183, StringResources.GetString(16017), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Unlike most methods, this one does not branch between cloud and ASP. A single
        /// LicenseListQuery call returns both the raw list and the provider string, and licenses is
        /// built from the list only after UpdateKeyData accepts that provider string.
        /// </summary>
        public bool LoadLicenseList(string webLmUrl, string filter, out List<ILicenseInfo> licenses, out string errorMsg)
        {
            string providerLicense = string.Empty;
            bool success = false;
            errorMsg = string.Empty;
            // licenses starts as null and stays null on every failure path, so callers must test
            // for null before iterating.
            licenses = null;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string licenseList = string.Empty;
                    // The caller's filter is placed between two fixed resource strings to form the
                    // query text. The filter is not encrypted or escaped here, so its content is
                    // used as given.
                    string query = StringJoiner2.Concat(StringResources.GetString(15920), filter, StringResources.GetString(14808));
                    // The query call fills licenseList and providerLicense by ref. The literal 1
                    // and the two empty strings are fixed arguments of this query.
                    LicenseListQuery.Execute(this, webLmUrl, StringResources.GetString(14767), query, 1, string.Empty, string.Empty, ref licenseList, ref providerLicense);
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    // Parsing happens only when UpdateKeyData returns true, so a rejected provider
                    // string leaves licenses null even if licenseList has content.
                    // LicenseListParser can also report problems through errorMsg.
                    if (LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg))
                        licenses = LicenseListParser.Parse(licenseList, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    // The log codes here are 175 for a web failure and 180 for a general one.
                    DiagnosticLog.Write(1, 175, StringResources.GetString(14664), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 180, StringResources.GetString(14664), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Uploads fileData together with an encrypted fixed payload. The bytes themselves are
        /// passed to the remote call as given and are not encrypted in this method.
        /// </summary>
        public bool UploadLicenseFile(string webLmUrl, byte[] fileData, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    // The encrypted value is a fixed string resource, not caller data, so every
                    // upload sends the same payload text under the current encryption key.
                    string productData = ValueEncryptor.Encrypt(wsUtils, StringResources.GetString(14581), EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // The cloud call receives the endpoint, the encrypted payload and the raw
                        // file bytes.
                        providerLicense = LicenseServiceCallC.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData, fileData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallD.Invoke(QlmServices, productData, fileData);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    // The boolean result depends on the provider string returned by the upload
                    // call, not on any check of fileData.
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 25, StringResources.GetString(14470), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 30, StringResources.GetString(14470), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Downloads file bytes into the caller's array through the ref parameter. If the method
        /// fails before a remote call runs, fileData keeps whatever the caller passed in.
        /// </summary>
        public bool DownloadLicenseFile2(string webLmUrl, ref byte[] fileData, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    // As in the upload method, a fixed resource string is encrypted to form the
                    // request payload, and the caller supplies no request data.
                    string productData = ValueEncryptor.Encrypt(wsUtils, StringResources.GetString(15203), EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // fileData is passed by ref so the cloud call can replace the array. The
                        // ASP path does the same through LicenseServiceCallF.
                        providerLicense = LicenseServiceCallE.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData, ref fileData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallF.Invoke(QlmServices, productData, ref fileData);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    // The log codes 35 and 40 also appear in other methods, so the third argument,
                    // a per-method resource string, is what tells those entries apart.
                    DiagnosticLog.Write(1, 35, StringResources.GetString(12323), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 40, StringResources.GetString(12323), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Retrieves a string into the caller's data through ref, using an encrypted fixed payload
        /// as the request. The boolean result still comes from UpdateKeyData on the provider
        /// string, not from the content of data.
        /// </summary>
        public bool ReadLicenseData(string webLmUrl, ref string data, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    // A different fixed resource string from the upload and download methods is
                    // encrypted here, so each operation sends its own payload text.
                    string productData = ValueEncryptor.Encrypt(wsUtils, StringResources.GetString(10858), EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // data is passed by ref to both the cloud and the ASP calls. On failure
                        // paths it keeps the caller's value.
                        providerLicense = LicenseServiceCallG.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData, ref data);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallH.Invoke(QlmServices, productData, ref data);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 35, StringResources.GetString(9612), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 40, StringResources.GetString(9612), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Sends the encrypted licenseKey together with value1 and value2. The two values are
        /// passed as plain strings, and only the key goes through ValueEncryptor.
        /// </summary>
        public bool ComposeLicense(string webLmUrl, string licenseKey, string value1, string value2, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // The cloud and ASP calls take the same three data arguments in the same
                        // order, so changing one branch's argument order means changing the other
                        // as well.
                        providerLicense = LicenseServiceCallI.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData, value1, value2);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallJ.Invoke(QlmServices, productData, value1, value2);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 35, StringResources.GetString(9578), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 40, StringResources.GetString(9578), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Sends only the encrypted licenseKey and reports the outcome as a boolean. No reply text
        /// is returned to the caller; whatever UpdateKeyData extracts stays in the inherited state
        /// or in the discarded licenseObject.
        /// </summary>
        public bool GetLicenseKeyInfo(string webLmUrl, string licenseKey, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // The cloud call takes the resolved endpoint and the payload; the ASP call
                        // takes the client and the payload.
                        providerLicense = LicenseServiceCallK.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallL.Invoke(QlmServices, productData);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 25, StringResources.GetString(8510), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 30, StringResources.GetString(8510), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Returns an error string rather than a boolean: an empty result means UpdateKeyData
        /// accepted the reply, and a non-empty one carries the failure text. licenseInfo receives
        /// the raw reply, and licenseKey is sent without encryption, with options passed as its
        /// integer value.
        /// </summary>
        public string RepairLicense(string webLmUrl, string licenseKey, ERepairOptions options, out string licenseInfo)
        {
            licenseInfo = string.Empty;
            string errorMsg = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    // Unlike most methods, no payload is encrypted here. licenseKey goes to the
                    // remote call exactly as the caller passed it.
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // The cloud reply is written straight into licenseInfo, and that same
                        // string is what UpdateKeyData checks below.
                        licenseInfo = LicenseServiceCallM.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), licenseKey, (int)options);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        // The inner try limits the SOAP fallback to the ASP repair call itself; a
                        // SoapException from building the client is handled by the outer catch
                        // blocks instead.
                        try
                        {
                            licenseInfo = LicenseServiceCallN.Invoke(QlmServices, licenseKey, (int)options);
                        }
                        catch (System.Web.Services.Protocols.SoapException)
                        {
                            // When the ASP call fails with a SoapException, a second call is made
                            // that takes only the client and licenseKey, so the repair options are
                            // not sent on this path.
                            licenseInfo = LicenseServiceFallback.Invoke(QlmServices, licenseKey);
                        }
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    // UpdateKeyData may write into errorMsg by ref. Clearing it on a true result
                    // is what makes an empty return value mean success.
                    if (LicenseValidator2.UpdateKeyData(this, licenseInfo, ref licenseObject, ref errorMsg))
                        errorMsg = string.Empty;
                }
                catch (System.Net.WebException e)
                {
                    // This WebException path formats the exception directly with
                    // ExceptionFormatter instead of WebExceptionHandler, so the message does not
                    // include the URL-based context the other methods add.
                    errorMsg = ExceptionFormatter.Format(e);
                    DiagnosticLog.Write(1, 45, StringResources.GetString(8196), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 50, StringResources.GetString(8196), errorMsg);
            }
            // On a failed check that throws no exception, the return value is whatever text
            // UpdateKeyData left in errorMsg.
            return errorMsg;
        }

        /// <summary>
        /// Checks a license remotely by sending the encrypted licenseKey. The result is the boolean
        /// from UpdateKeyData, and errorMsg carries any failure text.
        /// </summary>
        public bool CheckLicenseState(string webLmUrl, string licenseKey, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    // The encryption step sits inside the inner try, but an exception it throws is
                    // not a WebException, so the outer handler logs it with 60.
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallO.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallP.Invoke(QlmServices, productData);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 55, StringResources.GetString(9136), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 60, StringResources.GetString(9136), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Asks the service for the license at position index. The index is first turned into text
        /// by IntToText.Convert, which takes it by ref, and that text is then encrypted as the
        /// payload.
        /// </summary>
        public bool GetLicenseByIndex(string webLmUrl, int index, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    // Because the index travels as encrypted text, its range is not checked here;
                    // a negative or out-of-range index is sent as is, and the reply decides the
                    // outcome.
                    string productData = ValueEncryptor.Encrypt(wsUtils, IntToText.Convert(ref index), EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallQ.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallR.Invoke(QlmServices, productData);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 55, StringResources.GetString(24049), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 60, StringResources.GetString(24049), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Sends the encrypted licenseKey to a count operation. Only success or failure reaches the
        /// caller, so any count in the reply is available only through what UpdateKeyData stores.
        /// </summary>
        public bool GetLicenseCount(string webLmUrl, string licenseKey, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallS.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallT.Invoke(QlmServices, productData);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 65, StringResources.GetString(23886), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 70, StringResources.GetString(23886), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Same shape as the count method, using the U and V service calls and its own resource
        /// string in the log.
        /// </summary>
        public bool GetLicenseExpiry(string webLmUrl, string licenseKey, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallU.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallV.Invoke(QlmServices, productData);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 65, StringResources.GetString(23801), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 70, StringResources.GetString(23801), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Sends the encrypted licenseKey with value1, value2 and number as plain arguments. Both
        /// branches pass these five values in the same order.
        /// </summary>
        public bool UpdateLicenseDetails(string webLmUrl, string licenseKey, string value1, string value2, int number, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // number is passed as an int, and its range or meaning is not checked in
                        // this method.
                        providerLicense = LicenseServiceCallW.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData, value1, value2, number);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallX.Invoke(QlmServices, productData, value1, value2, number);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    // The log codes for this method are 165 and 170.
                    DiagnosticLog.Write(1, 165, StringResources.GetString(23735), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 170, StringResources.GetString(23735), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// No payload is built: the cloud call receives only the resolved endpoint and the ASP call
        /// only the client. The request depends solely on this instance's state and the URL.
        /// </summary>
        public bool GetLicenseEdition(string webLmUrl, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallY.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl));
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallZ.Invoke(QlmServices);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 75, StringResources.GetString(24548), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 80, StringResources.GetString(24548), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Has the same parameterless shape as the edition method but uses the Aa and Ab service
        /// calls, with log codes 85 and 90.
        /// </summary>
        public bool GetLicenseType(string webLmUrl, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallAa.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl));
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallAb.Invoke(QlmServices);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 85, StringResources.GetString(22606), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 90, StringResources.GetString(22606), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Also sends no payload, using the Ac and Ad service calls, with log codes 95 and 100.
        /// </summary>
        public bool GetLicenseOwner(string webLmUrl, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallAc.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl));
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallAd.Invoke(QlmServices);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 95, StringResources.GetString(23453), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 100, StringResources.GetString(23453), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Sends an old and a new key to the service, each encrypted separately before the branch.
        /// Both branches receive the two ciphertexts in old-then-new order.
        /// </summary>
        public bool ChangeLicenseKey(string webLmUrl, string oldKey, string newKey, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    // Here each key is passed to Encrypt as both the value and the key argument,
                    // unlike the other methods, which take the key from EncryptionKeyProvider.
                    // oldKeyData and newKeyData are therefore produced under different keys.
                    string oldKeyData = ValueEncryptor.Encrypt(wsUtils, oldKey, oldKey, encryptionEncoding);
                    string newKeyData = ValueEncryptor.Encrypt(wsUtils, newKey, newKey, encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallAe.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), oldKeyData, newKeyData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallAf.Invoke(QlmServices, oldKeyData, newKeyData);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 105, StringResources.GetString(23294), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 110, StringResources.GetString(23294), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Returns an integer status filled by the remote call, not a success flag. It starts at
        /// -1, so any failure before the call, or a URL matching neither branch, returns -1 along
        /// with the message in errorMsg.
        /// </summary>
        public int GetLicenseStatusCode(string webLmUrl, out string errorMsg)
        {
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            int statusCode = -1;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    // The payload is the encrypted name from ComputerNameProvider, so the request
                    // identifies the current machine and not any caller-supplied data.
                    string productData = ValueEncryptor.Encrypt(wsUtils, ComputerNameProvider.GetName(), EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // statusCode is passed by ref and set by the service call itself. Its
                        // value does not depend on the later UpdateKeyData check.
                        providerLicense = LicenseServiceCallAg.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData, ref statusCode);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallAh.Invoke(QlmServices, productData, ref statusCode);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    // The boolean from UpdateKeyData is not used. statusCode is returned even if
                    // the check fails, and in that case only errorMsg shows the problem.
                    LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 115, StringResources.GetString(22007), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 120, StringResources.GetString(22007), errorMsg);
            }
            return statusCode;
        }

        /// <summary>
        /// Sends the encrypted licenseKey to a return operation, with log codes 125 and 130.
        /// </summary>
        public bool ReturnLicense(string webLmUrl, string licenseKey, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallAi.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallAj.Invoke(QlmServices, productData);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 125, StringResources.GetString(21873), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 130, StringResources.GetString(21873), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Has the same shape as the return method but uses the Ak and Al calls and log codes 135
        /// and 140.
        /// </summary>
        public bool TransferLicense(string webLmUrl, string licenseKey, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallAk.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallAl.Invoke(QlmServices, productData);
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 135, StringResources.GetString(22398), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 140, StringResources.GetString(22398), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Fills the caller's licenseObject through UpdateKeyData instead of creating a new one, so
        /// the caller must pass a usable instance. Error text exists only in local variables that
        /// are logged, so failures show only as a false result.
        /// </summary>
        public bool GetLicenseInfoByRef(string webLmUrl, string licenseKey, ref ILicenseInfo licenseObject)
        {
            bool success = false;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallAm.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallAn.Invoke(QlmServices, productData);
                    }
                    // This errorMsg is local to the inner try; UpdateKeyData can write to it, but
                    // its value goes nowhere after the call.
                    string errorMsg = string.Empty;
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    // The message is built and logged but not stored on licenseObject or returned,
                    // so the log is the only record of a web failure here.
                    string errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 145, StringResources.GetString(22091), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 150, StringResources.GetString(22091), ExceptionFormatter.Format(ex));
            }
            return success;
        }

        /// <summary>
        /// Reports failures by writing the message into the caller's licenseObject through
        /// LicenseAddressSetter, then logs the text read back with LicenseErrorTextReader.
        /// licenseObject must therefore be non-null for the error paths to work.
        /// </summary>
        public bool SaveLicenseInfo(string webLmUrl, string licenseKey, ref ILicenseInfo licenseObject)
        {
            bool success = false;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallAo.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallAp.Invoke(QlmServices, productData);
                    }
                    string errorMsg = string.Empty;
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    // The message is stored on licenseObject first and then read back for the log,
                    // so the log entry shows exactly what the caller will find on the object.
                    LicenseAddressSetter.SetValue(licenseObject, WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl));
                    DiagnosticLog.Write(1, 155, StringResources.GetString(20914), LicenseErrorTextReader.GetText(licenseObject));
                }
            }
            catch (System.Exception ex)
            {
                // Any other exception, including one from the model or URL checks, is recorded the
                // same way, with log code 160 instead of 155.
                LicenseAddressSetter.SetValue(licenseObject, ExceptionFormatter.Format(ex));
                DiagnosticLog.Write(1, 160, StringResources.GetString(20914), LicenseErrorTextReader.GetText(licenseObject));
            }
            return success;
        }

        /// <summary>
        /// Creates a license from the encrypted licenseKey and the plain userData, three integers
        /// and extraData. licenseObject is created only after the remote call returns, so it stays
        /// null whenever an exception occurs before that point.
        /// </summary>
        public bool CreateLicense(string webLmUrl, string licenseKey, string userData, int value1, int value2, int value3, string extraData, out ILicenseInfo licenseObject)
        {
            string errorMsg = string.Empty;
            string providerLicense = string.Empty;
            bool success = false;
            // Setting the out parameter to null up front satisfies definite assignment on every
            // exception path and gives callers a null test for failure.
            licenseObject = null;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // The cloud and ASP calls take the same six data arguments, with the three
                        // integers passed through unchecked.
                        providerLicense = LicenseServiceCallAq.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData, userData, value1, value2, value3, extraData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseServiceCallAr.Invoke(QlmServices, productData, userData, value1, value2, value3, extraData);
                    }
                    // The object is created just before UpdateKeyData so that the method's one
                    // returned instance is the one that call fills.
                    licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    // errorMsg is a local here and is only logged; the caller sees failure as
                    // false together with a null or unfilled licenseObject.
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 145, StringResources.GetString(20702), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 150, StringResources.GetString(20702), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Registers a license with the same argument set as CreateLicense, but creates
        /// licenseObject before anything else so every failure path can write an error message and
        /// an EServerErrorCode into it. The payload key comes from ComputerKeyProvider rather than
        /// EncryptionKeyProvider.
        /// </summary>
        public bool RegisterLicense(string webLmUrl, string licenseKey, string userData, int value1, int value2, int value3, string extraData, out ILicenseInfo licenseObject)
        {
            string providerLicense = string.Empty;
            string errorMsg = string.Empty;
            bool success = false;
            // Creating the object first means the caller always receives a non-null licenseObject
            // from the factory, even when the model check throws.
            licenseObject = LicenseInfoFactory.Create();
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    // Encrypting with the ComputerKeyProvider key ties this payload to a different
                    // key source from the other methods, so a change to EncryptionKeyProvider does
                    // not affect registration.
                    string productData = ValueEncryptor.Encrypt(wsUtils, licenseKey, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        providerLicense = LicenseServiceCallAs.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData, userData, value1, value2, value3, extraData);
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        // The inner try catches a SoapException from the ASP call only; the cloud
                        // path has no such handler, so its SOAP-level failures go to the outer
                        // catch blocks.
                        try
                        {
                            providerLicense = LicenseServiceCallAt.Invoke(QlmServices, productData, userData, value1, value2, value3, extraData);
                        }
                        catch (System.Web.Services.Protocols.SoapException soapEx)
                        {
                            // ExceptionReporter builds the message from the SOAP fault and the
                            // client's URL. The message is logged with 145 and copied onto
                            // licenseObject.
                            errorMsg = ExceptionReporter.GetMessage(ErrorContextProvider.GetContext(), soapEx, webLmUrl);
                            DiagnosticLog.Write(1, 145, StringResources.GetString(20540), errorMsg);
                            LicenseAddressSetter.SetValue(licenseObject, errorMsg);
                            // The error code is set before UpdateKeyData runs below, which still
                            // receives the empty providerLicense and this errorMsg by ref.
                            ServerErrorCodeSetter.SetErrorCode(licenseObject, EServerErrorCode.ConnectionToServer_Error);
                        }
                    }
                    // This call runs even after a caught SoapException, so the final result comes
                    // from UpdateKeyData on an empty provider string, with the error fields
                    // already set.
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    // The WebException text is formatted twice, once for the log with code 146 and
                    // once for the object, so both carry the same message.
                    DiagnosticLog.Write(1, 146, StringResources.GetString(20540), ExceptionFormatter.Format(e));
                    LicenseAddressSetter.SetValue(licenseObject, ExceptionFormatter.Format(e));
                    ServerErrorCodeSetter.SetErrorCode(licenseObject, EServerErrorCode.ConnectionToServer_Error);
                }
            }
            catch (System.Exception ex)
            {
                // General failures get the same ConnectionToServer_Error code as network failures,
                // so the code alone does not tell the two apart; the stored message does.
                LicenseAddressSetter.SetValue(licenseObject, ExceptionFormatter.Format(ex));
                ServerErrorCodeSetter.SetErrorCode(licenseObject, EServerErrorCode.ConnectionToServer_Error);
                DiagnosticLog.Write(1, 150, StringResources.GetString(20540), ExceptionFormatter.Format(ex));
            }
            return success;
        }

        /// <summary>
        /// Fetches license templates as XML and turns each row of the first table into a
        /// QlmLicenseSettingsTemplate. The list is created before any check, and it is the object
        /// returned on every path. On failure it holds whatever templates were added before the
        /// exception.
        /// </summary>
        public List<QlmLicenseSettingsTemplate> ListLicenseTemplates(string webLmUrl, out string errorMsg)
        {
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            List<QlmLicenseSettingsTemplate> templates = LicenseTemplateListFactory.Create();
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    string templatesXml = string.Empty;
                    // The loader fills templatesXml and providerLicense by ref. The resource
                    // string and the empty string are fixed arguments of the request.
                    LicenseTemplateLoader.Load(this, webLmUrl, StringResources.GetString(21156), string.Empty, ref templatesXml, ref providerLicense);
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    // Templates are built only when UpdateKeyData accepts the provider string;
                    // otherwise the list is returned empty, with any message in errorMsg.
                    if (LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg))
                    {
                        // An empty XML string skips parsing, which avoids handing DataSetConverter
                        // an empty document.
                        if (!StringEmptyChecker.IsNullOrEmpty(templatesXml))
                        {
                            DataSet dataSet = DataSetConverter.ToDataSet(templatesXml);
                            // Tables and rows are counted before indexing table 0, so an XML reply
                            // with no tables or with an empty first table returns an empty list
                            // instead of throwing.
                            if (dataSet != null
                                && CollectionCounter.Count(DataSetTableCollectionAccessor.GetTables(dataSet)) > 0
                                && CollectionCounter.Count(ColumnAccessor.GetRows(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(dataSet), 0))) > 0)
                            {
                                // The row collection is fetched again, not reused from the count
                                // check, so both lookups must keep pointing at table 0.
                                DataRowCollection rows = ColumnAccessor.GetRows(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(dataSet), 0));
                                if (rows != null)
                                {
                                    // The explicit enumerator with a finally block does what a
                                    // foreach would do: the enumerator is disposed even if
                                    // building a template throws partway through.
                                    System.Collections.IEnumerator enumerator = EnumeratorCreator.GetEnumerator(rows);
                                    try
                                    {
                                        while (EnumeratorAdvancer.MoveNext(enumerator))
                                        {
                                            DataRow row = (DataRow)EnumeratorCurrent2.GetCurrent(enumerator);
                                            QlmLicenseSettingsTemplate template = LicenseTemplateCreator.Create();
                                            // The first column is cast straight to int, so a value
                                            // stored as any other type, including a DBNull, throws
                                            // InvalidCastException. The outer catch then logs it
                                            // with 40, and the list keeps only the rows already
                                            // added.
                                            LicenseTemplateFieldSetterA.Set(template, (int)DataRowReader.GetValue(row, StringResources.GetString(19860)));
                                            // The other three columns go through
                                            // StringConverter.ToText, not a direct cast, so their
                                            // content is used as text whatever the column type.
                                            LicenseTemplateFieldSetterB.Set(template, StringConverter.ToText(DataRowReader.GetValue(row, StringResources.GetString(19909))));
                                            LicenseTemplateFieldSetterC.Set(template, StringConverter.ToText(DataRowReader.GetValue(row, StringResources.GetString(19939))));
                                            LicenseTemplateFieldSetterD.Set(template, StringConverter.ToText(DataRowReader.GetValue(row, StringResources.GetString(19921))));
                                            // Each template is added only after all four fields
                                            // are set, so a failure while reading a row never adds
                                            // a half-filled template.
                                            LicenseTemplateCollector.Add(templates, template);
                                        }
                                    }
                                    finally
                                    {
                                        System.IDisposable disposable = enumerator as System.IDisposable;
                                        if (disposable != null)
                                            DisposableReleaser.Release(disposable);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 35, StringResources.GetString(19855), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 40, StringResources.GetString(19855), errorMsg);
            }
            return templates;
        }

        /// <summary>
        /// Serialises the template, encrypts the result, and sends it together with the template's
        /// name and value to a create operation. The name and value travel as plain arguments
        /// alongside the encrypted form.
        /// </summary>
        public bool CreateLicenseFromTemplate(string webLmUrl, QlmLicenseSettingsTemplate template, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    CallingAssemblyProvider.GetCallingAssembly();
                    LicenseTemplateSerializer.Serialize(template);
                    // The serialised text is encrypted with the usual EncryptionKeyProvider key,
                    // so the template's full content reaches the service only in encrypted form.
                    string productData = ValueEncryptor.Encrypt(wsUtils, LicenseTemplateSerializer.Serialize(template), EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // The cloud call takes the endpoint, the payload and the name and value
                        // read from the template; the ASP call below takes the same data with the
                        // client in place of the endpoint.
                        providerLicense = LicenseTemplateCreateCall.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData,
                            LicenseTemplateNameReader.GetName(template), LicenseTemplateValueReader.GetValue(template));
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseTemplateCreateServiceCall.Invoke(QlmServices, productData,
                            LicenseTemplateNameReader.GetName(template), LicenseTemplateValueReader.GetValue(template));
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 35, StringResources.GetString(30657), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 40, StringResources.GetString(30657), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Works like the create method but also sends the identifier from
        /// LicenseTemplateConverter.GetId, so the service is given which existing template to
        /// update.
        /// </summary>
        public bool UpdateLicenseFromTemplate(string webLmUrl, QlmLicenseSettingsTemplate template, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    CallingAssemblyProvider.GetCallingAssembly();
                    LicenseTemplateSerializer.Serialize(template);
                    // The template is serialised and encrypted the same way as for create, so both
                    // operations send the same payload format.
                    string productData = ValueEncryptor.Encrypt(wsUtils, LicenseTemplateSerializer.Serialize(template), EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // The argument order is id, then name, then value, in both branches;
                        // changing one branch requires changing the other.
                        providerLicense = LicenseTemplateUpdateCall.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData,
                            LicenseTemplateConverter.GetId(template), LicenseTemplateNameReader.GetName(template), LicenseTemplateValueReader.GetValue(template));
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseTemplateUpdateServiceCall.Invoke(QlmServices, productData,
                            LicenseTemplateConverter.GetId(template), LicenseTemplateNameReader.GetName(template), LicenseTemplateValueReader.GetValue(template));
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    DiagnosticLog.Write(1, 35, StringResources.GetString(30483), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 40, StringResources.GetString(30483), errorMsg);
            }
            return success;
        }

        /// <summary>
        /// Sends the encrypted template and its identifier to an apply operation. Name and value
        /// are not sent separately here, unlike the create and update methods.
        /// </summary>
        public bool ApplyLicenseTemplate(string webLmUrl, QlmLicenseSettingsTemplate template, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            string providerLicense = string.Empty;
            try
            {
                LicenseStateGuard.CheckLicensingModel(this);
                ServiceUrlValidator.Validate(this, webLmUrl);
                try
                {
                    CallingAssemblyProvider.GetCallingAssembly();
                    LicenseTemplateSerializer.Serialize(template);
                    string productData = ValueEncryptor.Encrypt(wsUtils, LicenseTemplateSerializer.Serialize(template), EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                    if (ServiceAvailabilityChecker.IsCloudUrl(this, webLmUrl))
                    {
                        // Only the id accompanies the payload, so what gets applied depends on the
                        // identifier and the serialised template content.
                        providerLicense = LicenseTemplateApplyCall.Invoke(this, ServiceEndpointResolver.Resolve(this, webLmUrl), productData, LicenseTemplateConverter.GetId(template));
                    }
                    else if (AspEndpointDetector.IsAspUrl(this, webLmUrl))
                    {
                        QlmAspService.QlmService QlmServices = ServiceClientFactory.Create(this, webLmUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                        webLmUrl = ServiceUrlExtractor.GetUrl(QlmServices);
                        providerLicense = LicenseTemplateApplyServiceCall.Invoke(QlmServices, productData, LicenseTemplateConverter.GetId(template));
                    }
                    ILicenseInfo licenseObject = LicenseInfoFactory.Create();
                    success = LicenseValidator2.UpdateKeyData(this, providerLicense, ref licenseObject, ref errorMsg);
                }
                catch (System.Net.WebException e)
                {
                    errorMsg = WebExceptionHandler.GetMessage(this, ErrorContextProvider.GetContext(), e, webLmUrl);
                    // The three template methods all use log codes 35 and 40, so their entries are
                    // told apart only by the resource string passed as the third argument.
                    DiagnosticLog.Write(1, 35, StringResources.GetString(30461), errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.Format(ex);
                DiagnosticLog.Write(1, 40, StringResources.GetString(30461), errorMsg);
            }
            return success;
        }
    }
}
