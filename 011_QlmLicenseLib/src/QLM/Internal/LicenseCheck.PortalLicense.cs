/*
 * Validates and activates portal and extension licenses. Each public method builds a fresh
 * QlmLicense, configures it through a fixed series of setter calls, and then does one of three
 * things: validates local keys, fetches product properties, or asks the server at ServerUrl to
 * activate. No license object is shared between calls. The validation path does write the server's
 * error and message into the instance fields LastServerError and LastServerMessage. The short
 * ValidatePortalLicense overload tries product 11 first and falls back to product 10 only when the
 * caller allows it. Exceptions raised during the license work are caught and turned into a false,
 * null or default result.
 */
using System;
using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        #region License Key Validation

        /// <summary>
        /// Tries product ID 11 with its own key set first, and retries as product ID 10 only if
        /// that fails and allowOlderRelease is true. A fallback success clears requiresActivation
        /// and errorMsg, so the caller sees a plain success even if the product-10 check had set
        /// them. When both fail, the out values come from the last attempt made: product 10's if it
        /// retried, otherwise product 11's.
        /// </summary>
        public bool ValidatePortalLicense(string portalActivationKey, string portalComputerKey, string computerID, bool allowOlderRelease,
           out bool requiresActivation, out string errorMsg)
        {
            bool valid = false;
            // The product 11 check goes through the full overload below, which also makes the
            // server round trip when the local status allows it.
            bool portalValid = ValidatePortalLicense(11, StringTable.Lookup(104202), StringTable.Lookup(104412),
                                                     StringTable.Lookup(103977),
                                                 portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg);

            if (portalValid == false)
            {
                if (allowOlderRelease)
                {
                    bool unknown = false;

                    string noError = string.Empty;

                    // Fresh out values are produced here, replacing those from the product 11
                    // attempt.
                    valid = ValidatePortalLicense(10, StringTable.Lookup(103954), StringTable.Lookup(104161),
                                                  StringTable.Lookup(104154),
                                                 portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg);
                    if (valid)
                    {
                        requiresActivation = unknown;

                        errorMsg = noError;

                        return true;
                    }
                }
            }
            else
                return true;

            return false;
        }

        /// <summary>
        /// Returns null in three cases: activationKey is null or empty, the server returns no
        /// property string, or any step throws. Otherwise it parses the returned string and looks
        /// up the requested category and property. The license gets the encryption library, owner,
        /// server URL and storage name, but no product definition or public key, unlike the
        /// validation path.
        /// </summary>
        public IQlmProductProperty GetProductProperty(string activationKey, string category, string property)
        {
            // try to obtain the license information:
            IQlmProductProperty prodProp = null;

            bool prodRegistered = !string.IsNullOrEmpty(activationKey);
            if (prodRegistered)
            {
                try
                {
                    QlmLicense license = StaticHolder121.CreateLicenseObject(false);

                    StaticHolder235.InitializeLicense(this, license);
                    StaticHolder122.SetEncrytionLib(license, ELicenseEngineLibrary.DotNet);

                    LicenseOwnerSetter.Apply(license, ProductId);

                    Holder330.SetWebServiceUrl(license, ServerUrl);

                    Holder335.SetStorageName(license, StringTable.Lookup(162606));

                    string message = null;
                    // message is passed by ref and may be filled, but it is discarded here. Only a
                    // non-empty property string decides whether a lookup happens.
                    string productProperties = StaticHolder238.GetProductProperties(license, string.Empty, activationKey, ref message);
                    bool found = !string.IsNullOrEmpty(productProperties);
                    if (found)
                    {
                        QlmProductProperties props = StaticHolder239.EnumPublicProperties();

                        // The property set must be loaded from the server string before the single
                        // property is read from it.
                        StaticHolder240.SetProperty(props, productProperties);
                        prodProp = StaticHolder241.GetProperty(props, category, property);
                    }
                }
                catch { }
            }
            return prodProp;
        }

        /// <summary>
        /// Wraps GetProductProperty and casts the value to int. defaultValue is returned when the
        /// property is missing or when the cast throws.
        /// </summary>
        public int GetIntProductProperty(string activationKey, string category, string property, int defaultValue)
        {
            int value;
            IQlmProductProperty prop = this.GetProductProperty(activationKey, category, property);
            bool notFound = (prop == null);
            if (notFound)
                value = defaultValue;
            else
            {
                try
                {
                    value = (int)StaticHolder243.GetValue(prop);
                }
                catch
                {
                    value = defaultValue;
                }
            }
            return value;
        }

        /// <summary>
        /// Configures a license for the given product and keys, validates locally, then decides the
        /// result from status bits. Any of bits 8, 16, 256 or 128 makes it invalid outright.
        /// Otherwise bits 4, 32, 512 and 2 are tested in that order, and the first match wins. A
        /// status with none of these bits leaves valid false. Because the catch is empty, an
        /// exception returns whatever valid and the outs held when it was thrown.
        /// </summary>
        public bool ValidatePortalLicense(int productID, string publicKey, string productName, string guid, string portalActivationKey, string portalComputerKey, string computerID,
                                                out bool requiresActivation, out string errorMsg)
        {
            bool valid = false;

            errorMsg = string.Empty;

            requiresActivation = false;

            bool checkOnServer = false;

            try
            {
                QlmLicense license = StaticHolder121.CreateLicenseObject(false);

                StaticHolder235.InitializeLicense(this, license);
                StaticHolder122.SetEncrytionLib(license, ELicenseEngineLibrary.DotNet);

                LicenseOwnerSetter.Apply(license, ProductId);

                StaticHolder124.DefineProduct(license, productID, productName, QLM_TORBEREL_MAJOR_VERSION, 0, "", guid);
                StaticHolder125.SetPublicKey(license, publicKey);

                StaticHolder123.SetEvaluationPerUser(license, false);
                StaticHolder129.SetStoreKeysLocation(license, EStoreKeysTo.EFileCommonData);

                Holder330.SetWebServiceUrl(license, ServerUrl);

                Holder335.SetStorageName(license, StringTable.Lookup(163219));

                StaticHolder140.SetValidateOnServer(license, true);
                StaticHolder132.SetEncryptionAlgorithm(license, QlmEncryptionAlgorigthm.None);
                StaticHolder144.SetCheckRevocation(license, false);
                StaticHolder142.SetServerCommunication(license, true);
                StaticHolder116.SetCommunicationKey(license, StaticHolder150.GetCommunicationKey(this));
                StaticHolder244.ApplySettings(this, license);

                string lock1Name;

                // When a computer key is supplied it is validated in preference to the activation
                // key.
                if (string.IsNullOrEmpty(portalComputerKey))
                    lock1Name = portalActivationKey;
                else
                    lock1Name = portalComputerKey;

                // errorMsg is first set from local validation and may later be replaced by the
                // server's message.
                errorMsg = StaticHolder236.Validate(license, lock1Name, computerID, true, true);

                // status is tested bit by bit through IsStatusSet, so several flags can be present
                // at once.
                int status = (int)StaticHolder170.GetStatus(license);

                bool invalid = StaticHolder210.IsStatusSet(this, status, 8) || StaticHolder210.IsStatusSet(this, status, 16) ||
                               StaticHolder210.IsStatusSet(this, status, 256) || StaticHolder210.IsStatusSet(this, status, 128);

                if (invalid)
                    valid = false;
                else if (StaticHolder210.IsStatusSet(this, status, 4))
                {
                    // Under bit 4, bit 64 allows validity only within a 24-hour window and always
                    // asks for activation. The window is the span DateDifferenceCalculator gives
                    // for now and the license date: 30 hours gives false, 5 hours gives true. This
                    // branch never sets checkOnServer, so no server query follows.
                    if (StaticHolder210.IsStatusSet(this, status, 64))
                    {
                        TimeSpan elapsed = DateDifferenceCalculator.Calculate(Holder094.GetNow(), StaticHolder167.GetLicenseDate(license));

                        valid = Holder548.GetTotalHours(ref elapsed) < 24d;

                        requiresActivation = true;
                    }
                    else
                    {
                        // This branch and the bit 2 branch are the only ones that go on to the
                        // server check.
                        valid = true;

                        checkOnServer = true;

                        // Bit 512 can still require activation inside an otherwise valid bit-4
                        // result.
                        if (StaticHolder210.IsStatusSet(this, status, 512))
                            requiresActivation = true;
                    }
                }
                else if (StaticHolder210.IsStatusSet(this, status, 32))
                {
                    valid = false;

                    requiresActivation = true;
                }
                else if (StaticHolder210.IsStatusSet(this, status, 512))
                {
                    valid = true;

                    requiresActivation = true;
                }
                else if (StaticHolder210.IsStatusSet(this, status, 2))
                {
                    valid = true;

                    checkOnServer = true;
                }

                // The server check can turn a locally valid result invalid, and it recomputes
                // requiresActivation.
                if (checkOnServer)
                {
                    ILicenseInfo licInfo = Holder369.CreateLicenseInfo();

                    // Server communication was already enabled during setup; it is set again right
                    // before the portal query.
                    StaticHolder142.SetServerCommunication(license, true);

                    bool valid2 = StaticHolder192.IsPortalActivationValid(license, string.Empty, portalActivationKey, portalComputerKey, computerID,
                                                                        MachineNameProvider.GetMachineName(), false, ref licInfo,
                                                                        ref this.LastServerError, ref this.LastServerMessage);
                    if (valid2 == false)
                    {
                        // Only these two server errors mark activation as needed; any other
                        // failure just reports the server message and returns invalid.
                        bool isComputerMismatch = (this.LastServerError == EServerErrorCode.License_ComputerKeyMismatch || this.LastServerError == EServerErrorCode.License_NotActivatedOnServer);
                        if (isComputerMismatch)
                            requiresActivation = true;

                        errorMsg = this.LastServerMessage;

                        valid = false;
                    }

                    // The expiry logic runs only when LastServerError is zero and
                    // requiresActivation is still false after the steps above.
                    bool isPortalValid = (this.LastServerError == 0) && (!requiresActivation);
                    if (isPortalValid)
                    {
                        // If CompareDates reports no match against DateTime.MinValue and
                        // GetPeriodicUpgradeTo is empty, requiresActivation becomes true unless
                        // GetAllowPeriodicTrial returns -1. In every other case it is set true.
                        // valid is not changed here.
                        bool expiryMatch = Holder531.CompareDates(StaticHolder193.GetExpiryDate(licInfo), DateTime.MinValue);

                        if (!expiryMatch && string.IsNullOrEmpty(StaticHolder194.GetPeriodicUpgradeTo(licInfo)))
                            requiresActivation = StaticHolder195.GetAllowPeriodicTrial(licInfo) != -1;
                        else
                            requiresActivation = true;
                    }
                }
            }
            catch
            {
            }

            return valid;
        }

        /// <summary>
        /// Requests activation of a portal license key for product 11 on this computer, then reads
        /// the resulting license back using the customer name the server returned. It returns true
        /// only when that read succeeds, and licenseInfo is filled by the read. Any exception gives
        /// false.
        /// </summary>
        public bool ActivatePortalLicense(string portalLicenseKey, string computerID, string computerName, ref ILicenseInfo licenseInfo)
        {
            bool valid = false;
            string errorMsg = string.Empty;
            try
            {
                QlmLicense license = StaticHolder121.CreateLicenseObject(false);

                StaticHolder235.InitializeLicense(this, license);

                LicenseOwnerSetter.Apply(license, ProductId);

                // The log call reads product ID, version and name before DefineProduct runs, so it
                // records what the freshly initialized license holds.
                StaticHolder118.Log(4, 45, StringTable.Lookup(159818),
                                    StringFormatter.Format(StringTable.Lookup(159837), StaticHolder233.GetProductID(license),
                                                           StaticHolder234.GetMajorVersion(license), StaticHolder229.GetProductName(license)));

                StaticHolder122.SetEncrytionLib(license, ELicenseEngineLibrary.DotNet);

                StaticHolder124.DefineProduct(license, 11, StringTable.Lookup(160017), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Lookup(160137));
                StaticHolder125.SetPublicKey(license, StringTable.Lookup(159867));

                StaticHolder123.SetEvaluationPerUser(license, false);
                StaticHolder129.SetStoreKeysLocation(license, EStoreKeysTo.EFileCommonData);

                Holder330.SetWebServiceUrl(license, ServerUrl);

                Holder335.SetStorageName(license, StringTable.Lookup(159998));

                StaticHolder140.SetValidateOnServer(license, true);
                StaticHolder132.SetEncryptionAlgorithm(license, QlmEncryptionAlgorigthm.None);
                StaticHolder144.SetCheckRevocation(license, false);
                StaticHolder116.SetCommunicationKey(license, StaticHolder150.GetCommunicationKey(this));
                StaticHolder244.ApplySettings(this, license);

                string customerName = string.Empty;

                QlmHardware hw = HardwareDetector.CreateQlmHardware();

                EComputerType computerType;

                // The computer type sent with the activation request depends on whether the
                // detected hardware counts as a network computer.
                if (StaticHolder245.IsNetworkComputer(hw))
                    computerType = EComputerType.Network;
                else
                    computerType = EComputerType.Standalone;

                // customerName is filled by this request through ref and is needed for the read
                // that follows.
                StaticHolder246.RequestPortalActivation(license, string.Empty, portalLicenseKey, string.Empty, computerID, computerName,
                                                    ComputerInfoReader.GetComputerInfo(license), string.Empty, string.Empty, computerType, true, false, ref customerName);

                // The stored license is looked up by the customer name returned from activation;
                // an empty name reaches this call unchanged if the request left it untouched.
                bool valid2 = Holder370.GetLicenseFromFile(license, customerName, ref licenseInfo, ref errorMsg);

                if (valid2)
                {
                    valid = true;
                }
            }
            catch
            {
            }
            return valid;
        }

        /// <summary>
        /// Follows the same activation flow as ActivatePortalLicense, but for a caller-supplied
        /// product ID, version and public key. On success it returns the computer key from the
        /// license that was read back. computerKey stays empty and the method returns false when
        /// the read fails or anything throws.
        /// </summary>
        public bool ActivateExtensionLicense(string licenseKey, int productID, int majorVersion, int minorVersion, string publicKey,
                                                 string computerID, string computerName, out string computerKey, out string errorMsg)
        {
            bool valid = false;

            errorMsg = string.Empty;

            computerKey = string.Empty;

            try
            {
                QlmLicense license = StaticHolder121.CreateLicenseObject(false);

                StaticHolder235.InitializeLicense(this, license);

                LicenseOwnerSetter.Apply(license, ProductId);

                StaticHolder118.Log(4, 45, StringTable.Lookup(160694),
                                    StringFormatter.Format(StringTable.Lookup(157728), StaticHolder233.GetProductID(license),
                                                           StaticHolder234.GetMajorVersion(license), StaticHolder229.GetProductName(license)));

                StaticHolder122.SetEncrytionLib(license, ELicenseEngineLibrary.DotNet);

                // The product GUID is passed empty here, while the portal product definitions pass
                // a looked-up value.
                StaticHolder124.DefineProduct(license, productID, StringTable.Lookup(160590), majorVersion, minorVersion, "", "");
                StaticHolder125.SetPublicKey(license, publicKey);

                StaticHolder123.SetEvaluationPerUser(license, false);
                StaticHolder129.SetStoreKeysLocation(license, EStoreKeysTo.EFileCommonData);

                Holder330.SetWebServiceUrl(license, ServerUrl);

                Holder335.SetStorageName(license, StringTable.Lookup(160592));

                StaticHolder140.SetValidateOnServer(license, true);
                StaticHolder132.SetEncryptionAlgorithm(license, QlmEncryptionAlgorigthm.None);
                StaticHolder144.SetCheckRevocation(license, false);
                StaticHolder244.ApplySettings(this, license);

                string customerName = string.Empty;

                EComputerType computerType;

                QlmHardware hw = HardwareDetector.CreateQlmHardware();

                if (StaticHolder245.IsNetworkComputer(hw))
                    computerType = EComputerType.Network;
                else
                    computerType = EComputerType.Standalone;

                StaticHolder246.RequestPortalActivation(license, string.Empty, licenseKey, string.Empty, computerID, computerName,
                                                    ComputerInfoReader.GetComputerInfo(license), string.Empty, string.Empty, computerType, true, false, ref customerName);

                // A new license info object is created locally, because this method returns only
                // the computer key, not the full license info.
                ILicenseInfo licInfo = Holder369.CreateLicenseInfo();
                bool ok = Holder370.GetLicenseFromFile(license, customerName, ref licInfo, ref errorMsg);

                if (ok)
                {
                    // The computer key is taken only after a successful read, so a partial result
                    // never leaves this method.
                    computerKey = StaticHolder203.GetComputerKey(licInfo);
                    valid = true;
                }
            }
            catch
            {
            }
            return valid;
        }
        #endregion

    }
}
