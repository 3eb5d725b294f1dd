using System;
using System.ComponentModel;
using System.Security;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides a number of methods to create license keys and to validate license keys.
    /// </summary>
    /// <example>
    /// [C#]
    /// <code>
    /// QlmLicense licenseManager = new QlmLicense();
    /// 
    /// licenseManager.PublicKey = "YOUR_PUBLIC_KEY";
    /// 
    /// // Define the product
    /// licenseManager.DefineProduct(Product.PRODUCT_ID, Product.PRODUCT_NAME, Product.MAJOR_VERSION, Product.MINOR_VERSION, Product.ENCRYPTION_KEY, Product.PERSISTENCE_KEY);
    /// 
    /// // Validate the license key
    /// licenseManager.ValidateLicense(licenseKey);
    /// </code>
    /// </example>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Defines product
        /// </summary>
        /// <param name="productID">Application specified product Id</param>
        /// <param name="productName">Application specified product name</param>
        /// <param name="majorVersion">Application product version (major)</param>
        /// <param name="minorVersion">Application product version (minor)</param>
        /// <param name="encryptionKey">Application specified encryption key</param>
        /// <param name="persistenceKey">Application specified persistence key</param>
        /// <returns>
        /// False if the product is already defined or if there are invalid parameters.
        /// </returns>
        /// <remarks>
        /// The product should be defined before attempting to validate or create keys. The product can
        /// only be defined once. Use <see cref="ValidateLicense"/> or <see cref="CreateLicenseKey"/>
        /// to validate a key or to create a key respectively.
        /// </remarks>
        /// <example>
        /// [C#]
        /// <code>
        /// QlmLicense licenseManager = new QlmLicense();
        /// 
        /// licenseManager.PublicKey = "YOUR_PUBLIC_KEY";
        /// 
        /// // Define the product
        /// licenseManager.DefineProduct(Product.PRODUCT_ID, Product.PRODUCT_NAME, Product.MAJOR_VERSION, Product.MINOR_VERSION, Product.ENCRYPTION_KEY, Product.PERSISTENCE_KEY);
        /// </code>
        /// </example>
        [SecuritySafeCritical]
        public bool DefineProduct(Int32 productID, string productName, Int32 majorVersion, Int32 minorVersion, string encryptionKey, string persistenceKey)
        {
            guid = persistenceKey;
            this.encryptionKey = encryptionKey;
            this.productDefinedWithDotNetLib = true;
            this.productName = productName;
            return netLicenseMgr.DefineProduct(productID, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);
        }

        [SecuritySafeCritical]
        public string ValidateLicense(string licenseKey)
        {
            // An empty key sets status 8 and returns the message without checking integrity.
            if (string.IsNullOrEmpty(licenseKey))
            {
                netLicenseMgr.Status = 8;
                return Resources.Res_LicenseKeyEmpty;
            }
            string errMsg = string.Empty;
            if (validateIntegrity)
                if (!ValidateIntegrity(ref errMsg))
                    return errMsg;
            if (UseDotNetLib)
            {
                string detailsReturned;
                if (!netLicenseMgr.ValidateLicense(licenseKey, out detailsReturned))
                {
                    if (backwardCompatible)
                    {
                        // An undecodable key in backward compatible mode returns an empty string
                        // instead of the details.
                        if (!LicenseDecodedCorrectly && !UseDotNetLibOnly)
                            return string.Empty;
                    }
                }
                return detailsReturned;
            }
            // Without UseDotNetLib no validation happens and the result is empty.
            return string.Empty;
        }

        [SecuritySafeCritical]
        public ELicenseStatus GetStatus()
        {
            string errMsg;
            // The instance limit takes precedence over whatever status the last validation left.
            if (CheckTerminalServerInstances(out errMsg))
                return ELicenseStatus.EKeyExceededAllowedInstances;
            return (ELicenseStatus)netLicenseMgr.GetStatus();
        }

        /// <summary>
        /// Creates a new license key.
        /// </summary>
        /// <param name="expiryDate">
        /// The expiry date (local time) for the license. The time is clipped to midnight to prevent
        /// the key validating before the expiry date. If the expiry date is zero (null), then the key will never expire.
        /// </param>
        /// <param name="expiryDuration">
        /// The number of days the license key is valid for after it has been validated for the first time. Set the parameter to zero for a normal key.
        /// </param>
        /// <returns>
        /// A license key matching the parameters if successful, empty string otherwise.
        /// </returns>
        [SecuritySafeCritical]
        public string CreateLicenseKey(DateTime expiryDate, Int32 ExpiryDuration)
        {
            return netLicenseMgr.CreateLicenseKey(expiryDate, ExpiryDuration);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx(ELicenseType licenseType, string computerID)
        {
            // The ELicenseType value is cast by number to the validator's enum, so both enums must
            // keep the same values.
            computerID = GetComputerID(computerID);
            return netLicenseMgr.CreateLicenseKeyEx((MelleVio.ELicenseType)licenseType, computerID);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx2(DateTime expiryDate, Int32 expiryDuration, Int32 numberOfLicenses, ELicenseType licenseType, string computerID)
        {
            computerID = GetComputerID(computerID);
            return netLicenseMgr.CreateLicenseKeyEx2(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx3(DateTime expiryDate, Int32 expiryDuration, Int32 numberOfLicenses, ELicenseType licenseType, string computerID, Int32 features)
        {
            computerID = GetComputerID(computerID);
            return netLicenseMgr.CreateLicenseKeyEx3(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx4(DateTime expiryDate, Int32 expiryDuration, Int32 numberOfLicenses, ELicenseType licenseType, string computerID, Int32[] features)
        {
            computerID = GetComputerID(computerID);
            return netLicenseMgr.CreateLicenseKeyEx4(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx5(DateTime expiryDate, Int32 expiryDuration, Int32 numberOfLicenses, ELicenseType licenseType, string computerID, string features)
        {
            computerID = GetComputerID(computerID);
            return netLicenseMgr.CreateLicenseKeyEx5(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        [SecuritySafeCritical]
        public bool IsEvaluation()
        {
            return netLicenseMgr.IsEvaluation;
        }

        [SecuritySafeCritical]
        public bool IsValid()
        {
            return netLicenseMgr.IsValid();
        }

        [SecuritySafeCritical]
        public string ValidateLicenseEx(string licenseKey, string computerID)
        {
            return ValidateLicenseEx2(licenseKey, computerID, false, false);
        }

        [SecuritySafeCritical]
        public string ValidateLicenseEx3(string licenseKey, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation)
        {
            string computerID = string.Empty;
            return ValidateLicenseEx4(licenseKey, computerID, licenseBinding, skipWrites, skipExpiryValidation, false);
        }

        [SecuritySafeCritical]
        public string ValidateLicenseEx4(string licenseKey, string computerID, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation, bool usePreviousEncryptionKeys)
        {
            string errMsg = string.Empty;
            // An empty computerID means "derive it from the binding"; for PerFeature this
            // validates the key once more on a copy of this instance to pick the binding.
            if (string.IsNullOrEmpty(computerID))
                computerID = GetComputerIDEx1(licenseBinding, licenseKey);
            errMsg = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
            int nStatus = (int)GetStatus();
            try
            {
                if (licenseBinding == ELicenseBinding.MacAddress)
                {
                    // Status bits 256 and 8 both count as a MAC mismatch here, so the retry loop
                    // runs when either is set.
                    if (IsStatusReasonMACAddress(nStatus))
                    {
                        // The list is semicolon separated; empty entries are dropped, so an empty
                        // list leaves errMsg and the status from the first attempt unchanged.
                        string macAddresses = qlmHardware.GetMACAddresses(true);
                        char[] ca = { ';' };
                        string[] computersIDs = macAddresses.Split(ca, StringSplitOptions.RemoveEmptyEntries);
                        string cID = string.Empty;
                        // Stops at the first address whose status has neither bit 256 nor bit 8
                        // set; later addresses are not tried.
                        for (var n = 0; IsStatusReasonMACAddress(nStatus) && (n < computersIDs.Length); ++n)
                        {
                            cID = computersIDs[n];
                            errMsg = ValidateLicenseEx2(licenseKey, cID, skipWrites, skipExpiryValidation);
                            nStatus = (int)GetStatus();
                        }
                        // The matching address is kept as computerID only for non-activation
                        // licenses, so the public key retries below use it; otherwise they keep
                        // the original identifier.
                        if ((!IsStatusReasonMACAddress(nStatus)) && !IsActivationLicense(this.LicenseType))
                        {
                            computerID = cID;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while reading MAC addresses or retrying leaves the message of the
                // exception as the result, but the status from the last completed validation stays
                // in place.
                errMsg = ex.Message;
            }
            if (usePreviousEncryptionKeys)
            {
                // Earlier public keys are tried only when bit 8 is set in the status, whether or
                // not the MAC retry ran.
                if (IsStatusReason(nStatus, 8))
                {
                    if (!string.IsNullOrEmpty(PreviousPublicKeys))
                    {
                        // With keys "A;;B" the loop tries A then B; empty entries are skipped.
                        var eachKey = PreviousPublicKeys.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        // PublicKey is swapped for each attempt and always put back afterwards,
                        // including when an attempt throws, so the caller's key setting survives.
                        var originalPublicKey = PublicKey;
                        try
                        {
                            foreach (string foundKey in eachKey)
                            {
                                PublicKey = foundKey;
                                errMsg = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
                                nStatus = (int)GetStatus();
                                // A key is accepted only when none of bits 8, 16, 256 and 128 are
                                // set; the status is then forced to 32 and the remaining keys are
                                // skipped.
                                if (!IsStatusReason(nStatus, 8))
                                    if (!IsStatusReason(nStatus, 16))
                                        if (!IsStatusReason(nStatus, 256))
                                            if (!IsStatusReason(nStatus, 128))
                                            {
                                                netLicenseMgr.Status = 32;
                                                break;
                                            }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // Restored even after success, so a later validation without
                        // usePreviousEncryptionKeys uses the current key again.
                        PublicKey = originalPublicKey;
                    }
                }
            }
            return errMsg;
        }

        bool IsStatusReasonMACAddress(Int32 nStatus)
        {
            return IsStatusReason(nStatus, 256) || IsStatusReason(nStatus, 8);
        }

        /// <summary>
        /// Reads licenseBindingPerFeature as "featureSet:enumValue:BindingName" entries separated
        /// by semicolons, e.g. "0:4:MacAddress;-1:-1:ComputerName".
        /// </summary>
        public ELicenseBinding GetBindingFromFeature(string licenseKey)
        {
            ELicenseBinding tmpLicenseBinding = ELicenseBinding.None;
            // ComputerName is the result when the key is empty, no mapping is set, or no entry
            // matches.
            ELicenseBinding licenseBinding = ELicenseBinding.ComputerName;
            if (!string.IsNullOrEmpty(licenseKey))
            {
                if (!string.IsNullOrEmpty(licenseBindingPerFeature))
                {
                    // A copy validates the key with writes and expiry checks skipped, so this
                    // instance's state and status are not changed by the feature lookup.
                    QlmLicense license = new QlmLicense(this);
                    license.ValidateLicenseEx2(licenseKey, string.Empty, true, true);
                    char[] splitChr = { ';' };
                    string[] splitChrArray = licenseBindingPerFeature.Split(splitChr, StringSplitOptions.RemoveEmptyEntries);
                    // The first entry whose feature is enabled wins and ends the scan.
                    for (Int32 n = 0; n < splitChrArray.Length; ++n)
                    {
                        string keyValue = splitChrArray[n];
                        if (!string.IsNullOrEmpty(keyValue))
                        {
                            // A malformed entry, a number outside Int16 or an unknown binding name
                            // is ignored and the scan goes on.
                            try
                            {
                                string[] keyValueArray = keyValue.Split(':');
                                Int16 featureSet = Convert.ToInt16(keyValueArray[0]);
                                Int16 enumVal = Convert.ToInt16(keyValueArray[1]);
                                string enumStr = keyValueArray[2];
                                // An entry of "-1:-1:Name" sets the fallback binding rather than
                                // testing a feature; a later fallback entry replaces an earlier
                                // one.
                                if ((featureSet != -1) || (enumVal != -1))
                                {
                                    if (license.IsFeatureEnabledEx(featureSet, enumVal))
                                    {
                                        tmpLicenseBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), enumStr);
                                        break;
                                    }
                                }
                                else
                                {
                                    licenseBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), enumStr);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            // None marks "no feature entry matched", so a mapping entry naming None also falls
            // back.
            if (tmpLicenseBinding == ELicenseBinding.None)
                tmpLicenseBinding = licenseBinding;
            return tmpLicenseBinding;
        }

        public string GetComputerID(ELicenseBinding licenseBinding)
        {
            return GetComputerIDEx1(licenseBinding, string.Empty);
        }

        public string GetComputerIDEx1(ELicenseBinding licenseBinding, string licenseKey)
        {
            string computerName = string.Empty;

            // None gives an empty identifier without touching hardware.
            if (licenseBinding != ELicenseBinding.None)
            {
                ELicenseBinding licenseBindingApplied = licenseBinding;
                // PerFeature is resolved first; with an empty licenseKey it resolves to
                // ComputerName.
                if (licenseBinding == ELicenseBinding.PerFeature)
                {
                    licenseBindingApplied = GetBindingFromFeature(licenseKey);
                }
                switch (licenseBindingApplied)
                {
                    case ELicenseBinding.UserDefined:
                        // Uses the stored computerID field, not a parameter; it may be empty.
                        computerName = computerID;
                        break;
                    case ELicenseBinding.MacAddress:
                        // A stored computerID takes precedence over the first MAC address of the
                        // machine.
                        if (!string.IsNullOrEmpty(computerID))
                            computerName = computerID;
                        else
                            computerName = qlmHardware.GetFirstMACAddress(true);
                        break;
                    case ELicenseBinding.VolumeSerialNumber:
                        // Only the volume of drive C is read.
                        computerName = qlmHardware.GetVolumeSerialNumber("C");
                        break;
                    case ELicenseBinding.SystemManagementBiosUuid:
                        computerName = qlmHardware.GetSMBiosUUID();
                        break;
                    case ELicenseBinding.MotherBoardSerialNumber:
                        computerName = qlmHardware.GetMotherBoardSerialNumber();
                        break;
                    case ELicenseBinding.QlmUniqueSystemIdentifier1:
                        computerName = qlmHardware.GetUniqueSystemIdentifier1();
                        break;
                    case ELicenseBinding.QlmUniqueSystemIdentifier2:
                        string uid;
                        computerName = qlmHardware.GetUniqueSystemIdentifierEx2(out uid);
                        // A non-empty uid is logged as an informational event; the identifier is
                        // still returned.
                        if (!string.IsNullOrEmpty(uid))
                            LogEvent(4, 685, "GetCustomProcessorBindedValue", uid);
                        break;
                    case ELicenseBinding.ActiveDirectoryComputerDomain:
                        string error;
                        computerName = qlmHardware.GetActiveDirectoryComputerDomain(out error);
                        // An empty result is logged together with the reported error and returned
                        // as is, so validation proceeds with an empty identifier.
                        if (string.IsNullOrEmpty(computerName))
                            LogEvent(2, 425, "GetActiveDirectoryComputerDomain", error);
                        break;
                    case ELicenseBinding.ActiveDirectoryAppDomain:
                        computerName = qlmHardware.GetActiveDirectoryAppDomain(out error);
                        if (string.IsNullOrEmpty(computerName))
                            LogEvent(2, 430, "GetActiveDirectoryAppDomain", error);
                        break;
                    case ELicenseBinding.LoggedInUser:
                        computerName = qlmHardware.GetLoggedInUser(out error);
                        if (string.IsNullOrEmpty(computerName))
                            LogEvent(2, 620, "GetLoggedInUser", error);
                        break;
                    case ELicenseBinding.USBKey:
                        computerName = qlmHardware.GetUSBSerialNumber();
                        if (string.IsNullOrEmpty(computerName))
                            LogEvent(2, 625, "GetUSBSerialNumber", "Ensure Smart USB device is attached.");
                        break;
                    case ELicenseBinding.DockerContainer:
                        computerName = qlmHardware.GetMachineName();
                        if (string.IsNullOrEmpty(computerName))
                            LogEvent(2, 675, "GetUSBSerialNumber", "Unable to access Container Host Name");
                        break;
                    case ELicenseBinding.None:
                        computerName = string.Empty;
                        break;
                    default:
                        // Any binding not listed, including ComputerName, uses the machine name.
                        computerName = Environment.MachineName;
                        break;
                }
            }
            return computerName;
        }

        [SecuritySafeCritical]
        public string GetLicenseDetails(string licenseKey, string computerID)
        {
            return ValidateLicenseEx2(licenseKey, computerID, true, true);
        }

        [SecuritySafeCritical]
        public string ValidateLicenseEx2(string licenseKey, string computerID, bool skipWrites, bool skipExpiryValidation)
        {
            string details = string.Empty;
            string additionalStatusInformation;
            string errMsg = string.Empty;
            // Runs before every check, including for empty keys and failed integrity checks.
            DisplayNagDialog();
            if (validateIntegrity)
                if (!ValidateIntegrity(ref errMsg))
                {
                    // A failed integrity check sets status 8, the same value used for an empty
                    // key.
                    netLicenseMgr.Status = 8;
                    return errMsg;
                }
            // Stored before the empty key check, so it is updated even when validation is
            // rejected.
            ComputerIdentifier = computerID;
            if (string.IsNullOrEmpty(licenseKey))
            {
                netLicenseMgr.Status = 8;
                return Resources.Res_LicenseKeyEmpty;
            }
            if (UseDotNetLib)
            {
                // The computerID given here is passed to GetComputerID before it reaches the
                // validator.
                string pcID = GetComputerID(computerID);
                if (!netLicenseMgr.ValidateLicenseEx(licenseKey, pcID, skipWrites, skipExpiryValidation, out details))
                {
                    if (backwardCompatible)
                    {
                        // In backward compatible mode an undecodable key returns its details at
                        // once, skipping the instance limit message.
                        if (!LicenseDecodedCorrectly && !UseDotNetLibOnly)
                            return details;
                    }
                }
                // The instance limit message is appended to the details; it does not alter the
                // status here, though GetStatus reports it.
                if (CheckTerminalServerInstances(out additionalStatusInformation))
                    details = details + additionalStatusInformation;
                return details;
            }
            return details;
        }

        /// <summary>
        /// Returns the number of days the license key is valid for. Call after a successful validation.
        /// </summary>
        /// <returns>
        /// The total number of days the license key is valid for.
        /// </returns>
        public int Duration
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.Duration; }
        }

        /// <summary>
        /// Returns the value of the specified features. Call after a successful validation.
        /// </summary>
        /// <returns>
        /// The value of the features if available, zero otherwise. Bit 1 is set if the first feature is set etc.
        /// </returns>
        /// <remarks>
        /// Call QlmLicense.DefineProduct before calling this method
        /// </remarks>
        /// <example>
        /// [C#]
        /// <code>
        /// QlmLicense licenseManager = new QlmLicense();
        /// 
        /// licenseManager.PublicKey = "YOUR_PUBLIC_KEY";
        /// 
        /// // Define the product
        /// licenseManager.DefineProduct(Product.PRODUCT_ID, Product.PRODUCT_NAME, Product.MAJOR_VERSION, Product.MINOR_VERSION, Product.ENCRYPTION_KEY, Product.PERSISTENCE_KEY);
        /// 
        /// // Validate the license key
        /// licenseManager.ValidateLicense(licenseKey);
        /// 
        /// // Get the features
        /// int features = licenseManager.Features;
        /// </code>
        /// </example>
        public int Features
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.Features[0]; }
        }

        /// <summary>
        /// Returns the value of the features for the specified featureset. Call after a successful validation.
        /// A featureset is a group of 32 features. Use this method to retrieve beyond the 32 features limit.
        /// </summary>
        /// <param name="featureSet">Zero based feature index.</param>
        /// <returns>
        /// The value of the features if available, zero otherwise. Bit 1 is set if the first feature is set etc.
        /// </returns>
        /// <remarks>
        /// Call QlmLicense.DefineProduct before calling this method. Use this method to retrieve features beyond the 32 features.
        /// </remarks>
        /// <example>
        /// [C#]
        /// <code>
        /// QlmLicense licenseManager = new QlmLicense();
        /// 
        /// licenseManager.PublicKey = "YOUR_PUBLIC_KEY";
        /// 
        /// // Define the product
        /// licenseManager.DefineProduct(Product.PRODUCT_ID, Product.PRODUCT_NAME, Product.MAJOR_VERSION, Product.MINOR_VERSION, Product.ENCRYPTION_KEY, Product.PERSISTENCE_KEY);
        /// 
        /// // Validate the license key
        /// licenseManager.ValidateLicense(licenseKey);
        /// 
        /// // Get the features
        /// licenseManager.GetFeatures(0);
        /// </code>
        /// </example>
        [SecuritySafeCritical]
        public int GetFeatures(Int32 featureSet)
        {
            // featureSet is used directly as an array index, so a value beyond the sets held
            // throws.
            return netLicenseMgr.Features[featureSet];
        }

        [SecuritySafeCritical]
        public int[] GetFeatures()
        {
            // Returns the validator's array itself, so changes by the caller reach it.
            return netLicenseMgr.Features;
        }
    }
}
