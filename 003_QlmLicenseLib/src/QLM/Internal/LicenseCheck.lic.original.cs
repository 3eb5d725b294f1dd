/*
 * Checks and activates portal licenses by building a new QlmLicense manager on each call,
 * configuring it with a product identity, public key, key storage location and owner, and then
 * turning the manager's status into booleans and out-parameters. The nine-parameter
 * ValidatePortalLicense does the core work: it validates locally, reads a numeric status, and for
 * some statuses also validates against the server, which writes the lastServerError and
 * LastServerErrorMessage fields on the instance. The six-parameter overload calls it for product
 * 11 and can retry with product 10. GetIntProductProperty builds on GetProductProperty, which
 * validates an activation key at startup and looks a property up in the features the validation
 * returns. Every public method swallows exceptions and falls back to false, null or the caller's
 * default.
 */
using System;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Copies seven proxy settings from this.License onto the given manager: domain, address,
        /// password, port, user, the use-proxy flag and the bypass flag. After it runs, the manager
        /// carries the same proxy configuration as this.License.
        /// </summary>
        private void PopulateLicenseDetails(QlmLicenseLib.QlmLicense licenseManager)
        {
            ProxyDomainWriter.SetProxyDomain(licenseManager, ProxyDomainReader.GetProxyDomain(this.License));
            ProxyAddressWriter.SetProxyAddress(licenseManager, LicenseStateReader.GetProxyAddress(this.License));
            ProxyPasswordWriter.SetProxyPassword(licenseManager, ProxyPasswordReader.GetProxyPassword(this.License));
            ProxyPortWriter.SetProxyPort(licenseManager, ProxyPortReader.GetProxyPort(this.License));
            ProxyUserWriter.SetProxyUser(licenseManager, ProxyUserReader.GetProxyUser(this.License));
            ProxyUseWriter.SetUseProxy(licenseManager, LicenseKeyReader2.GetUseProxy(this.License));
            ProxyBypassWriter.SetBypassProxy(licenseManager, LicenseCodeReader2.GetBypassProxy(this.License));
        }

        /// <summary>
        /// Validates an affiliates-portal key as product 10 and returns true only for the status
        /// combinations accepted below. Unlike the nine-parameter overload, it never calls the
        /// server, never reports requiresActivation, and passes the application data path in the
        /// position that the other overload uses for computerID.
        /// </summary>
        public bool ValidateAffiliatesPortalLicense(string portalLicenseKey, out string errorMsg)
        {
            bool flag = false;
            errorMsg = string.Empty;
            try
            {
                // A new manager is created on each call, so configuration from one call never
                // carries over to another.
                QlmLicenseLib.QlmLicense licenseManager = LicenseFactory.Create(false);
                LicenseLoader.Load(this, licenseManager);
                EngineSetter.SetLibraryEngine(licenseManager, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                LicenseVersionSetter.SetVersion(licenseManager, this.ProductVersion);
                LicenseConfigurator.DefineProduct(licenseManager, 10, StringTable.HexConvert(45672), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.HexConvert(45580));
                LicenseLabelSetter.SetPublicKey(licenseManager, StringTable.HexConvert(45605));
                LicenseFlagSetter.SetFlag(licenseManager, false);
                KeyStorageWriter.SetStoreKeysTo(licenseManager, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                LicenseKeySetter.SetKey(licenseManager, this.ProductName2);
                LicenseNameSetter.SetName(licenseManager, StringTable.HexConvert(45620));
                LicenseSetter.Set(licenseManager, true);
                EncryptionAlgorithmWriter.SetEncryptionAlgorithm(licenseManager, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
                FlagSetter.SetFlag(licenseManager, false);
                LicenseOwnerSetter.SetOwner(licenseManager, ComponentIdProvider.GetComponentId(this));
                // errorMsg keeps the validation text even when the result is false, because
                // nothing below clears it.
                errorMsg = LicenseErrorFormatter.Validate(licenseManager, portalLicenseKey, ApplicationDataPathProvider.GetPath(), true, true);
                int features = (int)LicenseStatusReader.GetStatus(licenseManager);
                // The rejecting values are tested first, so a status that CheckFlag matches on
                // both 4 and 8 returns false before the 4 branch is reached. If the status matches
                // none of the listed values, flag stays false.
                if (FlagChecker.CheckFlag(this, features, 8) || FlagChecker.CheckFlag(this, features, 16) || FlagChecker.CheckFlag(this, features, 32) || FlagChecker.CheckFlag(this, features, 256) || FlagChecker.CheckFlag(this, features, 128))
                {
                    flag = false;
                }
                else if (FlagChecker.CheckFlag(this, features, 4))
                {
                    // Here 64 alongside 4 means immediate rejection. The nine-parameter overload
                    // instead allows a time-limited acceptance for the same case.
                    if (FlagChecker.CheckFlag(this, features, 64))
                    {
                        flag = false;
                    }
                    else
                    {
                        flag = true;
                    }
                }
                else if (FlagChecker.CheckFlag(this, features, 512))
                {
                    flag = true;
                }
                else if (FlagChecker.CheckFlag(this, features, 2))
                {
                    flag = true;
                }
            }
            catch
            {
            }
            return flag;
        }

        /// <summary>
        /// Validates against product 11 first. Only if that fails and allowOlderRelease is true
        /// does it retry with product 10 and that product's own name, key and guid. Without the
        /// retry, the first call's requiresActivation and errorMsg are returned as they are.
        /// </summary>
        public bool ValidatePortalLicense(string portalActivationKey, string portalComputerKey, string computerID, bool allowOlderRelease, out bool requiresActivation, out string errorMsg)
        {
            bool flag = false;
            // flag1 is true when the product 11 validation failed.
            bool flag1 = !this.ValidatePortalLicense(11, StringTable.HexConvert(45186), StringTable.HexConvert(43056), StringTable.HexConvert(43503), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg);
            if (flag1)
            {
                if (allowOlderRelease)
                {
                    bool flag2 = false;
                    string empty = string.Empty;
                    // This call overwrites requiresActivation and errorMsg, so a failed fallback
                    // returns the product 10 outputs, not the product 11 outputs.
                    bool flag3 = this.ValidatePortalLicense(10, StringTable.HexConvert(41729), StringTable.HexConvert(41761), StringTable.HexConvert(41197), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg);
                    if (flag3)
                    {
                        // flag2 is always false and empty is always empty, so a success through
                        // the older release reports no activation needed and no error text.
                        requiresActivation = flag2;
                        errorMsg = empty;
                        flag = true;
                    }
                }
            }
            else
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Returns null for a null or empty activationKey, when startup validation yields an empty
        /// string, or when anything throws. Unlike the validate methods, it calls neither
        /// DefineProduct nor SetPublicKey before validating.
        /// </summary>
        public QlmLicenseLib.IQlmProductProperty GetProductProperty(string activationKey, string category, string property)
        {
            QlmLicenseLib.IQlmProductProperty qlmProductProperty = null;
            bool flag = !StringChecks.IsNullOrEmpty(activationKey);
            if (flag)
            {
                try
                {
                    QlmLicenseLib.QlmLicense licenseManager = LicenseFactory.Create(false);
                    LicenseLoader.Load(this, licenseManager);
                    EngineSetter.SetLibraryEngine(licenseManager, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                    LicenseVersionSetter.SetVersion(licenseManager, this.ProductVersion);
                    LicenseKeySetter.SetKey(licenseManager, this.ProductName2);
                    LicenseNameSetter.SetName(licenseManager, StringTable.HexConvert(40965));
                    string empty = string.Empty;
                    // The ref output is discarded. A non-empty return string serves as the feature
                    // data that populates the product properties below.
                    string str = StartupLicenseValidator.ValidateLicenseAtStartup(licenseManager, string.Empty, activationKey, ref empty);
                    bool flag2 = !StringChecks.IsNullOrEmpty(str);
                    if (flag2)
                    {
                        QlmLicenseLib.QlmProductProperties qlmProductProperty1 = ProductPropertiesFactory.CreateProductProperties();
                        ProductFeaturesInitializer.InitFeatures(qlmProductProperty1, str);
                        qlmProductProperty = ProductPropertyFinder.GetProductProperty(qlmProductProperty1, category, property);
                    }
                }
                catch
                {
                }
            }
            return qlmProductProperty;
        }

        /// <summary>
        /// Returns defaultValue when no property is found or when reading or casting its value
        /// throws. For example, a missing category returns defaultValue unchanged.
        /// </summary>
        public int GetIntProductProperty(string activationKey, string category, string property, int defaultValue)
        {
            int num = defaultValue;
            QlmLicenseLib.IQlmProductProperty productProperty = this.GetProductProperty(activationKey, category, property);
            bool flag = productProperty != null;
            if (flag)
            {
                try
                {
                    num = (int)ProductPropertyValueReader.GetValue(productProperty);
                }
                catch
                {
                    num = defaultValue;
                }
            }
            return num;
        }

        /// <summary>
        /// Configures the manager with the caller's product ID, name, guid and public key,
        /// registers it, validates locally, and maps the status to a result. For the 4-without-64
        /// and 2 cases it then also checks with the server. requiresActivation and errorMsg start
        /// at false and empty, so every early exit reports those values.
        /// </summary>
        public bool ValidatePortalLicense(int productID, string publicKey, string productName, string guid, string portalActivationKey, string portalComputerKey, string computerID, out bool requiresActivation, out string errorMsg)
        {
            QlmLicenseLib.ILicenseInfo licenseInfo = null;
            bool flag = false;
            errorMsg = string.Empty;
            requiresActivation = false;
            bool flag1 = false;
            try
            {
                QlmLicenseLib.QlmLicense licenseManager = LicenseFactory.Create(false);
                LicenseLoader.Load(this, licenseManager);
                EngineSetter.SetLibraryEngine(licenseManager, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                LicenseVersionSetter.SetVersion(licenseManager, this.ProductVersion);
                LicenseConfigurator.DefineProduct(licenseManager, productID, productName, QLM_TORBEREL_MAJOR_VERSION, 0, "", guid);
                LicenseLabelSetter.SetPublicKey(licenseManager, publicKey);
                LicenseFlagSetter.SetFlag(licenseManager, false);
                KeyStorageWriter.SetStoreKeysTo(licenseManager, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                LicenseKeySetter.SetKey(licenseManager, this.ProductName2);
                LicenseNameSetter.SetName(licenseManager, StringTable.HexConvert(57051));
                LicenseSetter.Set(licenseManager, true);
                EncryptionAlgorithmWriter.SetEncryptionAlgorithm(licenseManager, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
                FlagSetter.SetFlag(licenseManager, false);
                LicenseOwnerSetter.SetOwner(licenseManager, ComponentIdProvider.GetComponentId(this));
                BoolFlagWriter.SetFlag(licenseManager, true);
                LicenseRegistrar.Register(this, licenseManager);
                // When portalComputerKey is non-empty it is validated instead of
                // portalActivationKey. When it is empty, the activation key is validated.
                bool flag2 = StringChecks.IsNullOrEmpty(portalComputerKey);
                errorMsg = LicenseErrorFormatter.Validate(licenseManager, (flag2 ? portalActivationKey : portalComputerKey), computerID, true, true);
                int features = (int)LicenseStatusReader.GetStatus(licenseManager);
                // Unlike the affiliates check, 32 is absent from this rejection set. It is handled
                // later as a failure that requires activation, but only when 4 does not match.
                if (FlagChecker.CheckFlag(this, features, 8) || FlagChecker.CheckFlag(this, features, 16) || FlagChecker.CheckFlag(this, features, 256) || FlagChecker.CheckFlag(this, features, 128))
                {
                    flag = false;
                }
                else if (FlagChecker.CheckFlag(this, features, 4))
                {
                    if (FlagChecker.CheckFlag(this, features, 64))
                    {
                        // This path always sets requiresActivation and accepts only while
                        // DaysElapsedReader gives less than 24 for the difference between now and
                        // the license's local time. A reading of 10 returns true; a reading of 30
                        // returns false.
                        TimeSpan timeSpan = DateDifference.Compute(ClockProvider.GetNow(), LicenseDateReader.GetLocalTime(licenseManager));
                        flag = DaysElapsedReader.Read(ref timeSpan) < 24d;
                        requiresActivation = true;
                    }
                    else
                    {
                        flag = true;
                        // flag1 marks that the server validation below will run.
                        flag1 = true;
                        // 512 together with 4 keeps the result true but also asks for activation.
                        if (FlagChecker.CheckFlag(this, features, 512))
                        {
                            requiresActivation = true;
                        }
                    }
                }
                else if (FlagChecker.CheckFlag(this, features, 32))
                {
                    flag = false;
                    requiresActivation = true;
                }
                else if (FlagChecker.CheckFlag(this, features, 512))
                {
                    // 512 without 4 is accepted and asks for activation, but flag1 stays false, so
                    // no server call follows.
                    flag = true;
                    requiresActivation = true;
                }
                else if (FlagChecker.CheckFlag(this, features, 2))
                {
                    // 2 alone is accepted and, like the 4-without-64 case, is checked against the
                    // server.
                    flag = true;
                    flag1 = true;
                }
                // Runs only after the branches that set flag1. A status that matches none of the
                // listed values returns false without any server call.
                if (flag1)
                {
                    licenseInfo = LicenseInfoFactory.Create();
                    BoolFlagWriter.SetFlag(licenseManager, true);
                    // Passes both portal keys, the computer ID and the machine name. It writes
                    // lastServerError and LastServerErrorMessage on the instance, and those values
                    // remain readable after this method returns.
                    bool flag3 = !LicenseServerValidator.Validate(licenseManager, string.Empty, portalActivationKey, portalComputerKey, computerID, MachineNameProvider.GetMachineName(), false, ref licenseInfo, ref this.lastServerError, ref this.LastServerErrorMessage);
                    if (flag3)
                    {
                        // Only these two server error codes turn a server failure into
                        // requiresActivation. Any other code just fails.
                        bool flag4 = this.lastServerError == QlmLicenseLib.EServerErrorCode.License_ComputerKeyMismatch || this.lastServerError == QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer;
                        if (flag4)
                        {
                            requiresActivation = true;
                        }
                        // The server's message replaces the local validation text.
                        errorMsg = this.LastServerErrorMessage;
                        flag = false;
                    }
                    // Evaluated whether or not the server call succeeded. It applies only when
                    // lastServerError equals the enum's default and activation has not already
                    // been requested.
                    bool flag5 = this.lastServerError == default(QlmLicenseLib.EServerErrorCode) && !requiresActivation;
                    if (flag5)
                    {
                        // Any one of three checks on licenseInfo sets requiresActivation: the
                        // DateComparer2 comparison of its date with DateTime.MinValue, a non-empty
                        // computer key, or a code other than -1.
                        requiresActivation = DateComparer2.Compare(LicenseDateGetter.GetDate(licenseInfo), DateTime.MinValue) || !StringChecks.IsNullOrEmpty(ComputerKeyGetter.GetComputerKey(licenseInfo)) || LicenseCodeGetter.GetCode(licenseInfo) != -1;
                    }
                }
            }
            catch
            {
            }
            // Because exceptions are swallowed, the result is whatever flag held when the
            // exception occurred.
            return flag;
        }

        /// <summary>
        /// Configures the manager as product 11, activates portalLicenseKey for the given computer,
        /// and stores the result. It returns true only when LicenseFileStorer.Store reports
        /// success, and licenseInfo is filled through the ref parameter.
        /// </summary>
        public bool ActivatePortalLicense(string portalLicenseKey, string computerID, string computerName, ref QlmLicenseLib.ILicenseInfo licenseInfo)
        {
            bool flag = false;
            try
            {
                QlmLicenseLib.QlmLicense licenseManager = LicenseFactory.Create(false);
                LicenseLoader.Load(this, licenseManager);
                LicenseVersionSetter.SetVersion(licenseManager, this.ProductVersion);
                // Logs the use-proxy flag, the bypass flag and the proxy address as they stand
                // after LicenseLoader.Load, before the product is defined.
                EventLogger.Log(4, 45, StringTable.HexConvert(54840), ErrorMessageFormatter.Format(StringTable.HexConvert(55241), LicenseKeyReader2.GetUseProxy(licenseManager), LicenseCodeReader2.GetBypassProxy(licenseManager), LicenseStateReader.GetProxyAddress(licenseManager)));
                EngineSetter.SetLibraryEngine(licenseManager, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                LicenseConfigurator.DefineProduct(licenseManager, 11, StringTable.HexConvert(55055), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.HexConvert(55073));
                LicenseLabelSetter.SetPublicKey(licenseManager, StringTable.HexConvert(54511));
                LicenseFlagSetter.SetFlag(licenseManager, false);
                KeyStorageWriter.SetStoreKeysTo(licenseManager, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                LicenseKeySetter.SetKey(licenseManager, this.ProductName2);
                LicenseNameSetter.SetName(licenseManager, StringTable.HexConvert(55228));
                LicenseSetter.Set(licenseManager, true);
                EncryptionAlgorithmWriter.SetEncryptionAlgorithm(licenseManager, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
                FlagSetter.SetFlag(licenseManager, false);
                LicenseOwnerSetter.SetOwner(licenseManager, ComponentIdProvider.GetComponentId(this));
                LicenseRegistrar.Register(this, licenseManager);
                string activationKey = string.Empty;
                QlmLicenseLib.QlmHardware hardware = HardwareProvider.GetHardware();
                // The computer type becomes 2 when ComputerTypeDetector.Check returns true for the
                // hardware, and 1 otherwise.
                QlmLicenseLib.EComputerType eComputerType = (QlmLicenseLib.EComputerType)(ComputerTypeDetector.Check(hardware) ? 2 : 1);
                // activationKey is filled through ref and passed straight to Store, which is
                // called even if activation leaves the key empty.
                LicenseCreator.Activate(licenseManager, string.Empty, portalLicenseKey, string.Empty, computerID, computerName, HardwareIdReader.Read(licenseManager), string.Empty, string.Empty, eComputerType, true, false, ref activationKey);
                string str = string.Empty;
                // The ref str output is discarded. Only Store's return value decides the result.
                bool flag1 = LicenseFileStorer.Store(licenseManager, activationKey, ref licenseInfo, ref str);
                if (flag1)
                {
                    flag = true;
                }
            }
            catch
            {
            }
            return flag;
        }
    }
}
