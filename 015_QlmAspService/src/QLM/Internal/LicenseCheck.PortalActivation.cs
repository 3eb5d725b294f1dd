namespace QLM.Internal
{
    using System;
    using QlmLicenseLib;
    using QlmCommonLib;
    using QlmLicenseDatabaseLib;
    using QlmUtilitiesLib;
    using QLM.Internal.ValidateLicProcess;

    /// <summary>
    /// The License check class to validate and activate portal and extension licenses.
    /// </summary>
    public partial class LicenseCheck
    {
        /// <summary>
        /// Get Product Specific Property
        /// </summary>
        /// <param name="activationKey">Activation Key for which the category is to be fetched</param>
        /// <param name="category">Category whose property is to be found</param>
        /// <param name="property">Name of the property to be found</param>
        /// <returns>Returns the object of the property belonging to the category or NULL</returns>
        public IQlmProductProperty GetProductProperty(string activationKey, string category, string property)
        {
            // This method returns null for an empty key, for a key that cannot be decoded, and for
            // any exception. Callers cannot tell these cases apart from a missing property.
            string response = string.Empty;
            if (!string.IsNullOrEmpty(activationKey))
            {
                try
                {
                    QlmLicense qlmLicenseObj = QlmLicenseAPIs.GetInitializedQlmLicenseObjForPortal(false);
                    ConfigureLicense(qlmLicenseObj);
                    qlmLicenseObj.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                    qlmLicenseObj.CommunicationEncryptionKey = ComputerKey2;
                    qlmLicenseObj.AdminEncryptionKey = ProductKey;
                    qlmLicenseObj.DefaultWebServiceUrl = ResourceStrings.GetMessage(366161);
                    // An empty result means the key could not be decoded into license properties.
                    string quickValidateCode = qlmLicenseObj.DecryptGetQlmLicenseProperties(string.Empty, activationKey, ref response);
                    var flag2 = !string.IsNullOrEmpty(quickValidateCode);
                    if (flag2)
                    {
                        var qlmLicenseProperties = new QlmProductProperties();
                        qlmLicenseProperties.AddQlmLicense(quickValidateCode);
                        return qlmLicenseProperties.GetCategoryProperty(category, property);
                    }
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Get Product Specific Integer Property
        /// </summary>
        /// <param name="activationKey">Activation Key for which the category is to be fetched</param>
        /// <param name="category">Category whose property is to be found</param>
        /// <param name="property">Name of the property to be found</param>
        /// <param name="defaultValue">Value returned when the property is missing or is not an integer</param>
        /// <returns>Returns the integer value of the property belonging to the category or the default value</returns>
        public int GetIntProductProperty(string activationKey, string category, string property, int defaultValue)
        {
            var intValue = defaultValue;
            var prop = GetProductProperty(activationKey, category, property);
            if (prop != null)
            {
                try
                {
                    // The value is only unboxed here, not converted. A value stored as any type
                    // other than int (for example a long or a string) throws, and the default
                    // value is returned instead.
                    return (int)prop.PropertyValue;
                }
                catch
                {
                }
            }
            return intValue;
        }

        /// <summary>
        /// Validates the portal license using the Computer Key, or the Activation Key when no Computer Key is given.
        /// LastServerError and LastErrorMessage are set when the license information cannot be retrieved.
        /// </summary>
        /// <param name="productID">Current Product's Unique ProductID</param>
        /// <param name="publicKey">Public key Generated at the time of license Creation</param>
        /// <param name="productName">Name of the currently Executing Product</param>
        /// <param name="guid">The product guid</param>
        /// <param name="portalActivationKey">Portal Activation Key</param>
        /// <param name="portalComputerKey">Portal Computer Key</param>
        /// <param name="computerID">Computer ID of the Computer to check Server functions against</param>
        /// <param name="requiresActivation">Return the status of whether license requires activation or not</param>
        /// <param name="errorMsg">Output error (if any) while validating the license</param>
        /// <returns>True if the license is valid</returns>
        public bool ValidatePortalLicense(int productID, string publicKey, string productName, string guid, string portalActivationKey, string portalComputerKey, string computerID, out bool requiresActivation, out string errorMsg)
        {
            // Every exception below is swallowed, and the method then returns whatever success
            // held at that point. errorMsg and requiresActivation may already have been set before
            // the exception.
            bool success = false;
            errorMsg = string.Empty;
            requiresActivation = false;
            bool isValid = false;

            try
            {
                QlmLicense qlmLicenseObj = QlmLicenseAPIs.GetInitializedQlmLicenseObjForPortal(false);
                ConfigureLicense(qlmLicenseObj);
                qlmLicenseObj.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                qlmLicenseObj.CommunicationEncryptionKey = ComputerKey2;
                qlmLicenseObj.DefineProduct(productID, productName, QLM_TORBEREL_MAJOR_VERSION, 0, string.Empty, guid);
                qlmLicenseObj.PublicKey = publicKey;
                qlmLicenseObj.LogOffline = false;
                qlmLicenseObj.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                qlmLicenseObj.AdminEncryptionKey = ProductKey;
                qlmLicenseObj.DefaultWebServiceUrl = ResourceStrings.GetMessage(366359);
                qlmLicenseObj.EnableMultibyte = true;
                qlmLicenseObj.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                qlmLicenseObj.EnableSubscription = false;
                qlmLicenseObj.ValidateOnServer = true;
                qlmLicenseObj.UserName = GetUserName();
                // The computer key is preferred because it is issued after activation. The
                // activation key is only used when no computer key is given.
                string activationKey = (!string.IsNullOrEmpty(portalComputerKey) ? portalComputerKey : portalActivationKey); // Computer key is preferred
                // The returned message is kept in errorMsg even when the validity flags below lead
                // to success.
                errorMsg = QlmLicenseAPIs.DecryptGetFullCustomerInfo(qlmLicenseObj, activationKey, computerID, true, true);
                int intEnum = QlmLicenseAPIs.GetLicenseValidityFlags(qlmLicenseObj);
                // Being tampered, revoked, missing the product or missing the computer rules the
                // license out before any other flag is read. When any of these is set, success
                // stays false and requiresActivation stays false.
                var flag2 = !IsFlagSet(intEnum, LicenseFlags.LicenseTampered) && !IsFlagSet(intEnum, LicenseFlags.LicenseRevoked) && !IsFlagSet(intEnum, LicenseFlags.ProductNotPresent) && !IsFlagSet(intEnum, LicenseFlags.ComputerNotPresent);
                if (!flag2)
                {
                    success = false;
                }
                else if (IsFlagSet(intEnum, LicenseFlags.LicenseActivationRequired))
                {
                    if (IsFlagSet(intEnum, LicenseFlags.LicenseExpired))
                    {
                        // Only reached when activation is required and the license is flagged
                        // expired. The grace period is measured from the license creation time to
                        // the server clock, not the local clock. For example, a license created 23
                        // hours before the server time still passes; at 24 hours or more it fails.
                        // In both cases requiresActivation is set.
                        TimeSpan timeSpan = DateTimeAPIs.GetServerTime().Subtract(qlmLicenseObj.LicenseHeaderInfo.LicenseCreationDateTimeLocal);
                        if (timeSpan.TotalHours < 24.0d)
                        {
                            success = true;
                        }
                        else
                        {
                            success = false;
                        }
                        requiresActivation = true;
                    }
                    else
                    {
                        success = true;
                        isValid = true;
                        // The license is valid, but the computer is registered to another portal,
                        // so activation is still requested.
                        if (IsFlagSet(intEnum, LicenseFlags.ComputerAlreadyExistsInAnotherPortal))
                        {
                            requiresActivation = true;
                        }
                    }
                }
                else
                {
                    var flag5 = IsFlagSet(intEnum, LicenseFlags.LicenseNotActivatedOnServer);
                    if (flag5)
                    {
                        success = false;
                        requiresActivation = true;
                    }
                    else
                    {
                        // When the computer already exists in another portal, the license is
                        // accepted but activation is still requested. isValid stays false, so the
                        // server lookup below is skipped.
                        var flag7 = IsFlagSet(intEnum, LicenseFlags.ComputerAlreadyExistsInAnotherPortal);
                        if (flag7)
                        {
                            success = true;
                            requiresActivation = true;
                        }
                        else
                        {
                            // If none of the flags checked so far is set and Valid is not set
                            // either, success stays false with no error message of its own.
                            if (IsFlagSet(intEnum, LicenseFlags.Valid))
                            {
                                success = true;
                                isValid = true;
                            }
                        }
                    }
                }
                ILicenseInfo licProperties;
                var flag9 = isValid;
                // The second lookup on the server runs only for licenses judged valid above.
                // Grace-period and already-in-another-portal results return without it, so
                // LastServerError keeps its earlier value for those.
                if (flag9)
                {
                    licProperties = new LicenseInfo();
                    qlmLicenseObj.ValidateOnServer = true;
                    var flag10 = QlmLicenseAPIs.GetLicenseInfo(qlmLicenseObj, string.Empty, portalActivationKey, portalComputerKey, computerID, QlmLicenseAPIs.GetHardcodedPassPhrase(), false, ref licProperties, ref this.LastServerError, ref this.LastErrorMessage);
                    var flag11 = !flag10;
                    if (flag11)
                    {
                        // A computer key mismatch or a license not activated on the server asks
                        // the caller to activate instead of simply failing. Both of these still
                        // set success to false.
                        var flag12 = ((this.LastServerError == EServerErrorCode.License_ComputerKeyMismatch) || (this.LastServerError == EServerErrorCode.License_NotActivatedOnServer));
                        if (flag12)
                        {
                            requiresActivation = true;
                        }
                        errorMsg = this.LastErrorMessage;
                        success = false;
                    }
                    // This check also runs after a failed lookup. A lookup can return false with
                    // LastServerError still equal to NoError, and then the activation rule below
                    // is still applied.
                    var flag14 = this.LastServerError == EServerErrorCode.NoError;
                    if (flag14)
                    {
                        var flag15 = !requiresActivation;
                        if (flag15)
                        {
                            // When the server lookup reports no error, a license with an expiry
                            // date, a license type, or a concurrent-user limit other than -1 is
                            // treated as needing activation. A license with none of these limits
                            // keeps requiresActivation false.
                            requiresActivation = ((licProperties.LicenseValidTillDateTimeUtc.CompareTo(DateTime.MinValue) != 0) || !string.IsNullOrEmpty(licProperties.LicenseType) || (licProperties.LicensedConcurrentUsers != -1));
                        }
                    }
                }
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Activates the Portal License
        /// </summary> 
        /// <param name="portalLicenseKey">Customers Portal License Key</param>
        /// <param name="computerID">ComputerID of the Computer to check Server functions against</param>
        /// <param name="computerName">Name of the Computer</param> 
        /// <param name="licenseInfo">Populated License Info returned to Calling Function</param>
        /// <returns>Status of Operation</returns> 
        public bool ActivatePortalLicense(string portalLicenseKey, string computerID, string computerName, ref ILicenseInfo licenseInfo)
        {
            string computerKey = string.Empty;
            string errorMessage = string.Empty;
            bool success = false;

            try
            {
                QlmLicense qlmLicenseObj = QlmLicenseAPIs.GetInitializedQlmLicenseObjForPortal(false);
                ConfigureLicense(qlmLicenseObj);
                qlmLicenseObj.CommunicationEncryptionKey = ComputerKey2;
                // The same is true for the storage location and the URL: the log records the
                // values as they were before they are overwritten below.
                QlmLogger.Log(4, 45, ResourceStrings.GetMessage(360572), string.Format(ResourceStrings.GetMessage(360585), (object)qlmLicenseObj.LicenseEngineLibrary, (object)qlmLicenseObj.StoreKeysLocation, qlmLicenseObj.DefaultWebServiceUrl));
                // The engine library is set only after logging, so the log line records the values
                // that ConfigureLicense left in place.
                qlmLicenseObj.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                qlmLicenseObj.DefineProduct(11, "QLICENSEMANAGER", QLM_TORBEREL_MAJOR_VERSION, 0, string.Empty, "DA9D94AD-3532-415a-95F7-9982C4135372");
                qlmLicenseObj.PublicKey = ResourceStrings.GetMessage(367482);
                qlmLicenseObj.LogOffline = false;
                qlmLicenseObj.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                qlmLicenseObj.AdminEncryptionKey = ProductKey;
                qlmLicenseObj.DefaultWebServiceUrl = ResourceStrings.GetMessage(367495);
                qlmLicenseObj.EnableMultibyte = true;
                qlmLicenseObj.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                qlmLicenseObj.EnableSubscription = false;
                qlmLicenseObj.UserName = GetUserName();
                // A portal configured as a client is registered with a different computer type.
                // The server can then tell client portals apart from primary portals.
                EComputerType computerType = PortalConfigUtils.IsCurrentPortalConfiguredAsClient() ? EComputerType.QlmPortalClientType : EComputerType.QlmPortalType;

                // The result of the activation call is not checked here. Success is decided only
                // by whether the returned computer key can be read back into license info.
                QlmLicenseAPIs.ActivateOffline(qlmLicenseObj, string.Empty, portalLicenseKey, string.Empty, computerID, computerName, QlmLicenseAPIs.GetComputerOsType(qlmLicenseObj), string.Empty, string.Empty, computerType, true, false, ref computerKey);
                // licenseInfo is passed by reference and may be filled even when reading fails.
                // The caller should trust it only when true is returned.
                var flag2 = !QlmLicenseAPIs.ReadLicenseInfo(qlmLicenseObj, computerKey, ref licenseInfo, ref errorMessage);
                if (flag2)
                {
                    return success;
                }
                success = true;
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Activates the Extension License
        /// </summary> 
        /// <param name="licenseKey">ExtensionLicenseKey</param>
        /// <param name="productID">Product ID of the client product</param>
        /// <param name="majorVersion">Major version of the client Product</param>
        /// <param name="minorVersion">Minor version of the Client product</param>
        /// <param name="publicKey">Public Key generated by Client Product</param>
        /// <param name="computerID">ComputerID of the Computer to check Server functions against</param>
        /// <param name="computerName">Name of the Computer</param> 
        /// <param name="computerKey">Returns the ComputerKey generated</param>
        /// <param name="errorMsg">Returns the error message generated if any</param>
        /// <returns>Success Status</returns> 
        public bool ActivateExtensionLicense(string licenseKey, int productID, int majorVersion, int minorVersion, string publicKey, string computerID, string computerName, out string computerKey, out string errorMsg)
        {
            string activatedComputerKey = string.Empty;
            ILicenseInfo licenseInfo = null;
            bool success = false;
            // Both out values start empty, so callers still get strings, not nulls, when
            // activation fails or throws.
            computerKey = errorMsg = string.Empty;

            try
            {
                QlmLicense qlmLicenseObj = QlmLicenseAPIs.GetInitializedQlmLicenseObjForPortal(false);
                ConfigureLicense(qlmLicenseObj);
                qlmLicenseObj.CommunicationEncryptionKey = ComputerKey2;
                QlmLogger.Log(4, 45, ResourceStrings.GetMessage(363082), string.Format(ResourceStrings.GetMessage(363100), (object)qlmLicenseObj.LicenseEngineLibrary, (object)qlmLicenseObj.StoreKeysLocation, qlmLicenseObj.DefaultWebServiceUrl));
                qlmLicenseObj.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                // The product GUID is passed here in the product-name slot, and the GUID slot is
                // left empty. This is unlike the portal activation above.
                qlmLicenseObj.DefineProduct(productID, "DA9D94AD-3532-415a-95F7-9982C4135372", majorVersion, minorVersion, string.Empty, string.Empty);
                qlmLicenseObj.PublicKey = publicKey;
                qlmLicenseObj.LogOffline = false;
                qlmLicenseObj.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                qlmLicenseObj.AdminEncryptionKey = ProductKey;
                qlmLicenseObj.DefaultWebServiceUrl = ResourceStrings.GetMessage(363210);
                qlmLicenseObj.EnableMultibyte = true;
                qlmLicenseObj.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                qlmLicenseObj.EnableSubscription = false;
                EComputerType computerType = PortalConfigUtils.IsCurrentPortalConfiguredAsClient() ? EComputerType.QlmPortalClientType : EComputerType.QlmPortalType;

                // Activate
                QlmLicenseAPIs.ActivateOffline(qlmLicenseObj, string.Empty, licenseKey, string.Empty, computerID, computerName, QlmLicenseAPIs.GetComputerOsType(qlmLicenseObj), string.Empty, string.Empty, computerType, true, false, ref activatedComputerKey);
                // A new instance replaces the null so ReadLicenseInfo has an object to fill.
                licenseInfo = new LicenseInfo();
                if (!QlmLicenseAPIs.ReadLicenseInfo(qlmLicenseObj, activatedComputerKey, ref licenseInfo, ref errorMsg))
                {
                    return success;
                }
                // The computer key handed back to the caller is the one read from the license
                // info, not the raw key returned by activation.
                computerKey = licenseInfo.ComputerKey;
                success = true;
            }
            catch
            {
            }
            return success;
        }
    }
}
