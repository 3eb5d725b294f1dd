using System;
using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Validates the portal license. A portal is used to activate all other licenses
        /// </summary>
        /// <param name="portalActivationKey">The portal activation key.</param>
        /// <param name="portalComputerKey">The portal computer key stored on your local computer.</param>
        /// <param name="computerID">The hardware computer ID.</param>
        /// <param name="allowOlderRelease">if set of true, Licensing infor stored on older releases (v14 and below) can be used.</param>
        /// <param name="requiresActivation">True if the license attached to the portal activation kay and the portal computer key
        /// requires activation</param>
        /// <param name="errorMsg">Error message, if any</param>
        /// <returns>True if ok, false otherwise</returns>
        public bool ValidatePortalLicense(string portalActivationKey, string portalComputerKey, string computerID,
            bool allowOlderRelease, out bool requiresActivation, out string errorMsg)
        {
            // The current release (product 11) is tried first. If it succeeds, the older release
            // is never consulted.
            if (this.ValidatePortalLicense(11, StringTable.Get(72139), StringTable.Get(72125), StringTable.Get(71914),
                portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
            {
                return true;
            }

            // The fallback to product 10 is used only when the caller allows it and the
            // current-release check failed.
            if (allowOlderRelease)
            {
                bool olderRequiresActivation = false;
                string olderErrorMsg = string.Empty;
                if (this.ValidatePortalLicense(10, StringTable.Get(71859), StringTable.Get(72594), StringTable.Get(72314),
                    portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
                {
                    requiresActivation = olderRequiresActivation;
                    errorMsg = olderErrorMsg;
                    return true;
                }
            }
            // Without the fallback, the out values come from the product 11 attempt.
            return false;
        }

        /// <summary>
        /// Get the value for a given product property. This does not require a portal.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="category">Category of the product property</param>
        /// <param name="property">Product property name</param>
        /// <returns></returns>
        public QlmLicenseLib.IQlmProductProperty GetProductProperty(string activationKey,
            string category, string property)
        {
            // The result is null when the activation key is null or empty, when no properties come
            // back, or when any exception is thrown.
            QlmLicenseLib.IQlmProductProperty ret = null;
            bool hasActivationKey = !string.IsNullOrEmpty(activationKey);
            if (hasActivationKey)
            {
                try
                {
                    // Advanced API access (using the IQlmLicense interface)
                    QlmLicense license = new();
                    license.CommunicationEncryptionKey = productKey;
                    license.ProductName = "Torberel";
                    license.Passcode = ProductEdition;
                    license.LicenseEngine = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
                    ApplyLicenseDefaults(license);

                    string errorMsg = string.Empty;
                    // An empty result is treated the same as a failure, and errorMsg is never
                    // surfaced to the caller.
                    string productProperties = license.GetProductProperties(string.Empty, activationKey, ref errorMsg);

                    if (!string.IsNullOrEmpty(productProperties))
                    {
                        QlmLicenseLib.QlmProductProperties properties = new QlmLicenseLib.QlmProductProperties();
                        properties.Deserialize(productProperties);
                        ret = properties.GetProperty(category, property);
                    }
                }
                catch
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// Get the value for a given product property. This does not require a portal.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="category">Category of the product property</param>
        /// <param name="property">Product property name</param>
        /// <param name="defaultValue">Default value in case the value could not be read</param>
        /// <returns></returns>
        public int GetIntProductProperty(string activationKey,
            string category, string property, int defaultValue)
        {
            // defaultValue is returned when the property is missing or when reading IntValue
            // throws.
            int ret = defaultValue;
            QlmLicenseLib.IQlmProductProperty p = GetProductProperty(activationKey, category, property);
            if (p != null)
            {
                try
                {
                    int iVal = p.IntValue;
                    ret = iVal;
                }
                catch
                {
                    ret = defaultValue;
                }
            }
            return ret;
        }

        public bool ValidatePortalLicense(int productID,
            string publicKey,
            string productName,
            string guid,
            string portalActivationKey, string portalComputerKey, string computerID,
            out bool requiresActivation, out string errorMsg)
        {          
            bool ret = false;
            errorMsg = string.Empty;
            requiresActivation = false;
            bool validateOnServer = false;
            QlmLicense license = null;
            try
            {
                // Advanced API access (using the IQlmLicense interface)
                license = new();

                // Stored licence data is ignored, so the outcome depends only on the keys passed
                // in.
                license.UseStoredLicenseData = false;
                license.ProductName = "Torberel";
                license.AddProductWithoutServerCheck(productID, productName, QLM_TORBEREL_MAJOR_VERSION, 0, "", guid);
                license.ProductPublicKey = publicKey;
                // Portal mode depends only on whether a computer key was supplied. A null or empty
                // key means the activation key is validated.
                bool portalMode = !string.IsNullOrEmpty(portalComputerKey);
                license.CacheLicenseData = true;
                license.MultipleActivationMode = false;
                license.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
                license.StoreKeysTo = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                license.Passcode = ProductEdition;
                license.LicenseServer = LicenseServerUrl;
                license.CommunicationEncryptionKey = productKey;
                license.LicenseEngine = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
                license.UseAccountSID = true;
                ApplyLicenseDefaults(license);
                ApplyLicenseOptions(license);

                // In portal mode the stored computer key is validated instead of the activation
                // key. The returned text becomes errorMsg even when validation succeeds.
                errorMsg = license.ValidateLicenseEx(
                    portalMode ? portalComputerKey : portalActivationKey, 
                    computerID, true, true);

                int flags = (int)license.GetStatus();
                // Any of status bits 8, 16, 128 or 256 rejects the licence, whatever the other
                // bits say. These checks must stay ahead of the branches below.
                if ((flags & 8) != 0 || (flags & 16) != 0
                    || (flags & 256) != 0 || (flags & 128) != 0)
                {
                    ret = false;
                }
                else
                {
                    // Bit 4 takes precedence over bits 32, 512 and 2. The else-if chain tests them
                    // in this order, so reordering would change the outcome for combined flags.
                    if ((flags & 4) != 0)
                    {
                        if ((flags & 64) != 0)
                        {
                            // With bit 64 also set, the licence stays valid only for 24 hours
                            // after the last licence check. For example, a check 23 hours ago
                            // gives true and one 25 hours ago gives false. Either way activation
                            // is reported as required.
                            var diff = DateTime.Now - license.LastLicenseCheckDate;
                            ret = diff.TotalHours < 24;
                            requiresActivation = true;
                        }
                        else
                        {
                            ret = true;
                            // Only bit 4 without bit 64, or bit 2 alone, leads on to the
                            // server-side key parse below.
                            validateOnServer = true;
                            if ((flags & 512) != 0)
                            {
                                requiresActivation = true;
                            }
                        }
                    }
                    else if (((flags & 32) != 0))
                    {
                        ret = false;
                        requiresActivation = true;
                    }
                    else if ((flags & 512) != 0)
                    {
                        ret = true;
                        requiresActivation = true;
                    }
                    else if ((flags & 2) != 0)
                    {
                        ret = true;
                        validateOnServer = true;
                    }                    
                }
                if (validateOnServer)
                {
                    QlmLicenseLib.ILicenseInfo oli = new QlmLicenseLib.LicenseInfo();
                    license.CacheLicenseData = true;
                    // This parse can turn a true result from the status flags into false. It also
                    // fills lastServerError and LastServerErrorMessage, which callers can read
                    // afterwards.
                    if (!QlmLicenseLib.Activation.CompactFormat.ParseActivationKeyEx2(
                        license, string.Empty, portalActivationKey, 
                        portalComputerKey, computerID, QlmLicense.GenerateMachineHash(), false, 
                        out oli, out lastServerError, out LastServerErrorMessage))
                    {
                        // Only a computer-key mismatch or a missing server activation counts as
                        // needing activation. Other server errors just fail.
                        if (lastServerError == QlmLicenseLib.EServerErrorCode.License_ComputerKeyMismatch || 
                            lastServerError == QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer)
                        {
                            requiresActivation = true;
                        }
                        errorMsg = LastServerErrorMessage;
                        ret = false;
                    }

                    // This only runs when the server reported no error and nothing earlier
                    // demanded activation. Activation is then required if there is no first
                    // registration date, if there is a product code, or if the machine count is
                    // anything but -1.
                    if (((int)lastServerError == 0) && !requiresActivation)
                    {
                        requiresActivation = oli.FirstRegistrationDate == DateTime.MinValue
                            || !string.IsNullOrEmpty(oli.ProductCode)
                            || oli.MachineCount != -1;
                    }

                }
            }
            catch
            {
            }
            return ret;
        }



        /// <summary>
        /// Activates the portal license. Note the the "Torberel" portal license
        /// must be activated first.
        /// </summary>
        /// <param name="portalLicenseKey">The portal license key representing the "Torberel" portal license</param>
        /// <param name="computerID">The local hardware computer ID.</param>
        /// <param name="computerName">The name of the computer.</param>
        /// <param name="licenseInfo">The output license info object</param>
        /// <returns>True if activation is a success. </returns>
        public bool ActivatePortalLicense(string portalLicenseKey, string computerID,
            string computerName, ref QlmLicenseLib.ILicenseInfo licenseInfo)
        {
            bool ret = false;
            try
            {
                // Advanced API access (using the IQlmLicense interface)
                QlmLicense license = new ();

                license.ProductName = "FootPrints";
                license.Passcode = ProductEdition;
                license.LicenseEngine = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
                license.MultipleActivationMode = false;
                license.LicenseServer = LicenseServerUrl;
                ApplyLicenseOptions(license);
                license.UseAccountSID = true;                                   // Store the license info using the account SID
                license.StoreKeysTo = QlmLicenseLib.EStoreKeysTo.EFileCommonData;

                QlmHardware hardware = new QlmHardware();
                // Terminal Services and virtual machines are both reported to the server as the
                // AWS computer type, and every other computer as Desktop.
                bool isVmOrTerminal = hardware.ComputerType == QlmLicenseLib.EComputerType.TerminalServices
                    || hardware.ComputerType == QlmLicenseLib.EComputerType.VirtualMachine;

                // The product ID, major version, GUID and public key here must match the product
                // 11 entry used when validating the portal licence.
                license.AddProductWithoutServerCheck(11, "Torberel", QLM_TORBEREL_MAJOR_VERSION, 0, "", 
                    "cf400d8c-1ba7-4f31-b6c5-f3830e880225");
                license.ProductPublicKey = "bd396737-09ea-49c7-b8f3-f24eb1121f9e"; // Your product's public key.
                license.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
                Logger3.Log(4, 45, StringTable.Get(79111), string.Format(StringTable.Get(79314), 
                    (object)license.ProductID, (object)license.MajorVersion, license.ProductName));

                string response = string.Empty;
                license.CommunicationEncryptionKey = productKey;
                ApplyLicenseDefaults(license);
                // This is set after ApplyLicenseDefaults, so it wins over anything that call sets
                // for the same property.
                license.UseStoredLicenseData = false;                           // Disregard any locally stored license info

                QlmLicenseLib.EComputerType computerType = isVmOrTerminal ? 
                    QlmLicenseLib.EComputerType.AWS : QlmLicenseLib.EComputerType.Desktop;

                string errorMsg2 = string.Empty;
                license.ActivateLicenseEx(string.Empty, portalLicenseKey, string.Empty, computerID, computerName,
                    license.Version, string.Empty, string.Empty, computerType, true, false, ref response);

                // Success depends only on ParseResults. The error text it gives is discarded, and
                // licenseInfo is filled by reference.
                if (license.ParseResults(response, ref licenseInfo, ref errorMsg2))
                {
                    ret = true;
                }
            }
            catch
            {
            }
            return ret;
        }


        /// <summary>
        /// Activate a license for an extension product.
        /// </summary>
        /// <param name="licenseKey">The license key.</param>
        /// <param name="productID">The extension product (plugin) ID</param>
        /// <param name="majorVersion">The extension product (plugin) major version</param>
        /// <param name="minorVersion">The extension product (plugin) minor version</param>
        /// <param name="publicKey">The extension product (plugin) public key</param>
        /// <param name="computerID">The portal hardware computer ID.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="computerKey">Outputs the resulting (extension product) computer key.</param>
        /// <param name="errorMsg">Set to an error message if the procedure fails</param>
        /// <returns>True if Ok, false otherwise. </returns>
        public bool ActivateExtensionLicense(string licenseKey, 
            int productID, 
            int majorVersion, int minorVersion,  
            string publicKey, string computerID,
            string computerName, out string computerKey, out string errorMsg)
        {
            errorMsg = string.Empty;
            computerKey = string.Empty;
            bool ret = false;
            try
            {
                // Advanced API access (using the IQlmLicense interface)
                QlmLicense license = new ();

                license.UseAccountSID = true;                                   // Store the license info using the account SID
                license.UseStoredLicenseData = false;                           // Disregard any locally stored license info
                license.MultipleActivationMode = false;

                QlmHardware hardware = new QlmHardware();
                bool isVmOrTerminal = hardware.ComputerType == QlmLicenseLib.EComputerType.TerminalServices
                    || hardware.ComputerType == QlmLicenseLib.EComputerType.VirtualMachine;

                license.CommunicationEncryptionKey = productKey;
                license.Passcode = ProductEdition;
                license.LicenseEngine = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
                // This log line runs before the product is added, so it records the product values
                // as they stand at that point.
                Logger3.Log(4, 45, StringTable.Get(79696), string.Format(StringTable.Get(79664), 
                    (object)license.ProductID, (object)license.MajorVersion, license.ProductName));
                ApplyLicenseOptions(license);

                string response = string.Empty;
                // The product name is set before AddProductWithoutServerCheck, which is passed its
                // own name argument.
                license.ProductName = StringTable.Get(79767);
                license.AddProductWithoutServerCheck(productID, "Torberel", majorVersion, minorVersion, "", ""); // A ProductID created for a plugin.
                license.ProductPublicKey = publicKey; // The public key of your plugin (extension product).

                license.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
                license.StoreKeysTo = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                ApplyLicenseDefaults(license);

                QlmLicenseLib.EComputerType computerType = isVmOrTerminal ?
                    QlmLicenseLib.EComputerType.AWS : QlmLicenseLib.EComputerType.Desktop;

                QlmLicenseLib.ILicenseInfo li = new QlmLicenseLib.LicenseInfo();
                license.ActivateLicenseEx(string.Empty, licenseKey, string.Empty, computerID, computerName,
                    license.Version, string.Empty, string.Empty, computerType, true, false, ref response);

                // computerKey is set only on success. Otherwise it stays empty and errorMsg holds
                // the parse error.
                if (license.ParseResults(response, ref li, ref errorMsg))
                {
                    computerKey = li.ComputerKey;
                    ret = true;
                }
            }
            catch
            {
            }
            // Exceptions are swallowed, so false may come with an empty errorMsg.
            return ret;
        }
    }
}
