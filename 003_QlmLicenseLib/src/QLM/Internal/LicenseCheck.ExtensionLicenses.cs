/*
 * Activates, validates and releases add-on and portal licenses through the QLM license library.
 * Each instance method builds its own QlmLicense, loads this object's settings into it and
 * configures engine, product, key storage and encryption. It then makes one activation, validation
 * or release call and parses the reply into an ILicenseInfo. ValidateExtensionLicense reads status
 * bits from a local validation and uses them to decide whether to ask the server and whether to
 * fetch a fresh record, with an offline grace check against a limit of 24. The static
 * ExtractPortalLicenses only splits a portal key into an activation key and a computer key.
 */
using System;
using System.Windows.Forms;
using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Returns true only when the activation reply parses successfully, and only then is
        /// computerKey filled from the parsed info. Any exception is swallowed and yields false,
        /// with computerKey empty and errorMsg holding whatever Parse wrote, if anything.
        /// </summary>
        public bool ActivateExtensionLicense(string licenseKey, int productID, int majorVersion, int minorVersion, string publicKey, string computerID, string computerName, out string computerKey, out string errorMsg)
        {
            bool bRetOK = false;
            
            string sError;
            QlmLicenseLib.ILicenseInfo liResult;
            
            computerKey = String.Empty;
            errorMsg = String.Empty;

            try
            {
                QlmLicenseLib.QlmLicense _License = LicenseFactory.Create(false);

                // The key, code and state written to the log are read after Load, so they reflect
                // what loading put into the license.
                LicenseLoader.Load(this, _License);
                LicenseVersionSetter.Set(_License, ProductVersion);
                EventLogger.Log(4, 45, StringTable.Get(54369), ErrorMessageFormatter.Format(StringTable.Get(54283), LicenseKeyReader2.Read(_License), LicenseCodeReader2.Read(_License), LicenseStateReader.Read(_License)));

                EngineSetter.Set(_License, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                LicenseConfigurator.DefineProduct(_License, productID, StringTable.Get(54364), majorVersion, minorVersion, "", "");
                LicenseLabelSetter.Set(_License, publicKey);
                LicenseFlagSetter.Set(_License, false);
                KeyStorageWriter.Set(_License, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                LicenseKeySetter.Set(_License, ProductName2);
                LicenseNameSetter.Set(_License, StringTable.Get(54760));
                LicenseSetter.Set(_License, true);
                EncryptionAlgorithmWriter.Set(_License, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
                FlagSetter.Set(_License, false);
                // Registration comes after every setter, so it runs against the fully configured
                // license object.
                LicenseRegistrar.Register(this, _License);

                sError = String.Empty;

                QlmLicenseLib.QlmHardware hardware = HardwareProvider.Create();
                // Activation is told the machine is Virtual when the detector flags the hardware
                // as virtual, and Physical otherwise.
                QlmLicenseLib.EComputerType eComputerType = ComputerTypeDetector.IsVirtual(hardware) ? QlmLicenseLib.EComputerType.Virtual : QlmLicenseLib.EComputerType.Physical;
                // sError receives the raw activation reply by ref; despite its name it is the
                // input that Parse turns into license info below.
                LicenseCreator.Activate(_License, string.Empty, licenseKey, string.Empty, computerID, computerName, HardwareIdReader.Read(_License), string.Empty, string.Empty, eComputerType, true, false, ref sError);

                liResult = LicenseInfoFactory.Create();
                if (LicenseFileStorer.Parse(_License, sError, ref liResult, ref errorMsg))
                {
                    computerKey = LicenseInfoExtractor.GetComputerKey(liResult);
                    bRetOK = true;
                }
            }
            catch
            {
            }
            return bRetOK;
        }

        /// <summary>
        /// licenseInfo is always non-null on return, and _license stays null when both keys are
        /// empty. The returned flag is the final verdict after local bit checks, an optional server
        /// check and an optional cache refresh.
        /// </summary>
        public bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, string publicKey, out QlmLicenseLib.ILicenseInfo licenseInfo, out QlmLicenseLib.QlmLicense _license)
        {
            bool isOK = true;
            String sResult = string.Empty;
            licenseInfo = LicenseInfoFactory.Create();
            _license = null;
            // Validation is skipped only when both keys are null or empty; either key alone is
            // enough to proceed.
            bool bKeyIsNull = StringChecks.IsNullOrEmpty(activationKey) && StringChecks.IsNullOrEmpty(computerKey);
            if (!bKeyIsNull)
            {
                LicenseDataWriter.Write(licenseInfo, activationKey);

                LicenseAuthWriter.Write(licenseInfo, computerKey);

                // bRefreshCache requests a fresh record from the server at the end, and previousOK
                // set to false forces a server validation first.
                bool bRefreshCache = false;
                bool previousOK = true;
                // -----------------------------------
                // VALIDATE LICENSE VALIDATION PROCESS
                // -----------------------------------

                try
                {
                    _license = LicenseFactory.Create(false);

                    LicenseVersionSetter.Set(_license, ProductVersion);
                    LicenseLoader.Load(this, _license);
                    EventLogger.Log(4, 85, StringTable.Get(54120), ErrorMessageFormatter.Format(StringTable.Get(54143), LicenseKeyReader2.Read(_license), LicenseCodeReader2.Read(_license), LicenseStateReader.Read(_license)));

                    EngineSetter.Set(_license, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                    LicenseConfigurator.DefineProduct(_license, productID, StringTable.Get(53465), majorVersion, minorVersion, "", "");
                    LicenseLabelSetter.Set(_license, publicKey);
                    LicenseFlagSetter.Set(_license, false);
                    KeyStorageWriter.Set(_license, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                    LicenseKeySetter.Set(_license, ProductName2);
                    LicenseNameSetter.Set(_license, StringTable.Get(53487));
                    LicenseSetter.Set(_license, true);
                    EncryptionAlgorithmWriter.Set(_license, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
                    FlagSetter.Set(_license, false);
                    BoolFlagWriter.Set(_license, true);
                    LicenseExpirySetter.Set(_license, 720);

                    string computerKeyServer = string.Empty;

                    // computerKey takes precedence, and activationKey is validated locally only
                    // when computerKey is empty.
                    string _TORBEREL_SECRET = StringChecks.IsNullOrEmpty(computerKey) ? activationKey : computerKey;
                    sResult = LicenseErrorFormatter.Validate(_license, _TORBEREL_SECRET, computerID, true, true);

                    // The status is treated as a bit set: each FlagChecker call tests one bit of
                    // this value, and the branches below combine those bits.
                    int payloadLength = (int)LicenseStatusReader.Read(_license);
                    LicenseComputerSetter.Set(licenseInfo, payloadLength);
                    LicenseHardwareSetter.Set(licenseInfo, LicenseDateReader.Read(_license));
                    LicenseDelayWriter.Write(licenseInfo, ComputerKeyReader.Read(_license));
                    LicenseErrorRecorder.Set(licenseInfo, sResult);
                    bool bFlag512 = FlagChecker.IsSet(this, payloadLength, 512);

                    // If any of bits 8, 16, 128 or 256 is set, validation fails at once with no
                    // server call and no refresh. For example, status 136 (128 plus 8) returns
                    // false here.
                    if (FlagChecker.IsSet(this, payloadLength, 8) || FlagChecker.IsSet(this, payloadLength, 16) || FlagChecker.IsSet(this, payloadLength, 256) || FlagChecker.IsSet(this, payloadLength, 128))
                    {
                        isOK = false;
                    }
                    else
                    {
                        // With bit 4 and bit 64 set (status 68, for instance), the outcome depends
                        // on elapsed offline time. With bit 4 alone, bit 512 decides between a
                        // refresh and a server check.
                        if (FlagChecker.IsSet(this, payloadLength, 4))
                        {
                            if (FlagChecker.IsSet(this, payloadLength, 64))
                            {
                                // Elapsed time runs from the date stored in the license to now.
                                // Below 24 the license passes, and at 24 or more it fails; a
                                // refresh is requested either way.
                                TimeSpan offlineTime = DateDifference.Subtract(ClockProvider.Now(), LicenseDateReader.Read(_license));

                                if (DaysElapsedReader.Read(ref offlineTime) < 24d)
                                {
                                    isOK = true;
                                }
                                else
                                {
                                    isOK = false;
                                }
                                bRefreshCache = true;
                            }
                            else
                            {
                                if (bFlag512)
                                {
                                    bRefreshCache = true;
                                }
                                else
                                {
                                    previousOK = false;
                                }
                            }
                        }
                        else
                        {
                            // Without bit 4, bit 32 fails and requests both a server check and a
                            // refresh, and bit 512 fails and requests a refresh. Bit 2 alone
                            // requests a server check. A status of 0 leaves isOK true with no
                            // server call.
                            if (FlagChecker.IsSet(this, payloadLength, 32))
                            {
                                isOK = false;
                                previousOK = false;
                                bRefreshCache = true;
                            }
                            else
                            {
                                if (bFlag512)
                                {
                                    isOK = false;
                                    bRefreshCache = true;
                                }
                                else
                                {
                                    if (FlagChecker.IsSet(this, payloadLength, 2))
                                    {
                                        previousOK = false;
                                    }
                                }
                            }
                        }
                    }

                    if (!previousOK)
                    {
                        ILicenseInfo validateLicenseInfo = LicenseInfoFactory.Create();

                        // A failed server validation fills the lastServerError and
                        // LastServerErrorMessage fields by ref. That message then replaces the
                        // local error text in licenseInfo and sResult.
                        if (!LicenseServerValidator.Validate(_license, string.Empty, activationKey, computerKey, computerID, MachineNameProvider.Get(), false, ref validateLicenseInfo, ref lastServerError, ref LastServerErrorMessage))
                        {
                            // A computer-key mismatch also requests a refresh, so the server
                            // record can still turn this false result into a pass below.
                            if (lastServerError == QlmLicenseLib.EServerErrorCode.License_ComputerKeyMismatch)
                            {
                                bRefreshCache = true;
                            }

                            // SET THE ERROR CODE
                            LicenseErrorSetter.Set(licenseInfo, lastServerError);
                            LicenseErrorRecorder.Set(licenseInfo, LastServerErrorMessage);
                            sResult = LastServerErrorMessage;
                            isOK = false;
                        }

                        // After a clean server answer, a refresh is added when the returned date
                        // is DateTime.MinValue, when a computer key came back, or when the license
                        // code is anything other than -1.
                        if (lastServerError == QlmLicenseLib.EServerErrorCode.NoError)
                        {
                            bRefreshCache = bRefreshCache | (DateComparer2.Equals(LicenseDateGetter.Get(validateLicenseInfo), DateTime.MinValue) || !StringChecks.IsNullOrEmpty(ComputerKeyGetter.Get(validateLicenseInfo)) || LicenseCodeGetter.Get(validateLicenseInfo) != -1);
                        }
                    }

                    if (bRefreshCache)
                    {
                        // GET A NEW SET OF CACHE VALUES
                        LicenseRecordWriter.Write(_license, string.Empty, activationKey, computerID, ref computerKeyServer);

                        // This assignment replaces every earlier verdict. After a refresh, a
                        // result that bits 32 or 512 had marked false can still end up true if the
                        // new record parses.
                        isOK = LicenseFileStorer.Parse(_license, computerKeyServer, ref licenseInfo, ref LastServerErrorMessage);

                        // An expired record still passes while the time since the parsed record's
                        // date is below 24. Here the date comes from licenseInfo, not from the
                        // license object.
                        if (LicenseErrorReader.Read(licenseInfo) == QlmLicenseLib.EServerErrorCode.License_Expired)
                        {
                            // OFFLINE VERIFICATION
                            TimeSpan offlineTime = DateDifference.Subtract(ClockProvider.Now(), LicenseDateReader2.Read(licenseInfo));

                            if (DaysElapsedReader.Read(ref offlineTime) < 24d)
                            {
                                isOK = true;
                            }
                            else
                            {
                                isOK = false;
                            }
                        }
                    }
                }
                catch (Exception excp)
                {
                    // Exceptions are logged and produce false, and _license keeps whatever object
                    // was created before the failure.
                    EventLogger.Log(1, 90, StringTable.Get(54120), StringFormatter2.Concat(StringTable.Get(53410), ExceptionFormatter.Format(excp)));
                    isOK = false;
                }
            }
            else
            {
                // Product ID, major and minor version are joined without separators, so major 2
                // and minor 1 appear as "21" in the message.
                LicenseErrorRecorder.Set(licenseInfo, $"{StringTable.Get(54015)}{productID}{StringTable.Get(54124)}{majorVersion}{minorVersion}{StringTable.Get(54126)}");
                isOK = false;
            }

            return isOK;
        }

        /// <summary>
        /// By default both outputs are the whole key run through PortalPartReader. When the matcher
        /// accepts the key, it is split on '|' instead: part 0 becomes the activation key and part
        /// 1 the computer key. Part 2 is used as the computer key when part 1 reads as empty. For
        /// example, "A|B" gives A and B, and "A||C" gives A and C when the middle part reads as
        /// empty. If the split yields fewer than two parts, activationKey stays empty.
        /// </summary>
        public static void ExtractPortalLicenses(string portalLicenseKey, out string activationKey, out string computerKey)
        {
            activationKey = string.Empty;
            computerKey = PortalPartReader.Read(portalLicenseKey);

            var separator = new char[] { '|' };
            bool bIsCryptSpecial = HostedServerMatcher.Matches(portalLicenseKey, StringTable.Get(51940));
            if (bIsCryptSpecial)
            {
                string[] keyArray = PortalKeyParser.Split(portalLicenseKey, separator);
                if (keyArray != null && keyArray.Length > 1)
                {
                    activationKey = PortalPartReader.Read(keyArray[0]);
                    computerKey = PortalPartReader.Read(keyArray[1]);

                    if (keyArray.Length > 2 && StringChecks.IsNullOrEmpty(computerKey))
                    {
                        computerKey = PortalPartReader.Read(keyArray[2]);
                    }
                }
            }
            else
            {
                activationKey = computerKey;
            }
        }

        /// <summary>
        /// Releases a portal license under fixed product 11 with version
        /// QLM_TORBEREL_MAJOR_VERSION.0, ignoring the caller's product settings. The ActivationCode
        /// field is cleared on entry. licenseInfo remains null if an exception occurs before it is
        /// created, and every exception yields false.
        /// </summary>
        public bool ReleasePortalLicense(string portalLicenseKey, string computerID, out string errorMsg, out QlmLicenseLib.ILicenseInfo licenseInfo)
        {
            bool bRetOK = false;
            String sResult;
            errorMsg = String.Empty;
            ActivationCode = String.Empty;
            licenseInfo = null;
                
            try
            {
                QlmLicenseLib.QlmLicense License = LicenseFactory.Create(false);

                LicenseLoader.Load(this, License);
                EngineSetter.Set(License, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                LicenseVersionSetter.Set(License, ProductVersion);
                
                // QLM VARS
                LicenseConfigurator.DefineProduct(License, 11, StringTable.Get(52997), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Get(53032));
                LicenseLabelSetter.Set(License, StringTable.Get(52417));
                LicenseFlagSetter.Set(License, false);
                KeyStorageWriter.Set(License, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                LicenseKeySetter.Set(License, ProductName2);
                LicenseNameSetter.Set(License, StringTable.Get(52432));
                LicenseSetter.Set(License, true);
                EncryptionAlgorithmWriter.Set(License, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
                FlagSetter.Set(License, false);
                // The owner is set from this instance's component ID before release. Unlike the
                // activation and validation paths, no registration call is made here.
                LicenseOwnerSetter.Set(License, ComponentIdProvider.Get(this));

                sResult = String.Empty;
                // The release reply arrives in sResult by ref and is parsed into licenseInfo. Only
                // a successful parse makes the method return true.
                PortalLicenseRegistrar.Release(License, string.Empty, portalLicenseKey, computerID, ref sResult);

                licenseInfo = LicenseInfoFactory.Create();

                if (LicenseFileStorer.Parse(License, sResult, ref licenseInfo, ref errorMsg))
                {
                    bRetOK = true;
                }
            }
            catch
            {
            }
            return bRetOK;
        }
        
        /// <summary>
        /// Follows the same flow as ReleasePortalLicense but releases a CAL under fixed product 12
        /// with its own strings from the table. It also clears ActivationCode and returns false on
        /// any exception.
        /// </summary>
        public bool ReleasePortalCAL(string portalCAL, string computerID, out string errorMsg, out QlmLicenseLib.ILicenseInfo licenseInfo)
        {
            errorMsg = String.Empty;
            bool bRetOK = false;
            String sResult;
            ActivationCode = String.Empty;
            licenseInfo = null;
                
            try
            {
                QlmLicenseLib.QlmLicense License = LicenseFactory.Create(false);

                LicenseLoader.Load(this, License);
                EngineSetter.Set(License, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                LicenseVersionSetter.Set(License, ProductVersion);
                
                // QLM VARS
                LicenseConfigurator.DefineProduct(License, 12, StringTable.Get(52651), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Get(52549));
                LicenseLabelSetter.Set(License, StringTable.Get(52599));
                LicenseFlagSetter.Set(License, false);
                KeyStorageWriter.Set(License, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                LicenseKeySetter.Set(License, ProductName2);
                LicenseNameSetter.Set(License, StringTable.Get(52674));
                LicenseSetter.Set(License, true);
                EncryptionAlgorithmWriter.Set(License, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
                FlagSetter.Set(License, false);
                LicenseOwnerSetter.Set(License, ComponentIdProvider.Get(this));

                sResult = String.Empty;
                PortalLicenseRegistrar.Release(License, string.Empty, portalCAL, computerID, ref sResult);

                licenseInfo = LicenseInfoFactory.Create();

                if (LicenseFileStorer.Parse(License, sResult, ref licenseInfo, ref errorMsg))
                {
                    bRetOK = true;
                }
            }
            catch
            {
            }
            return bRetOK;
        }
    }
}
