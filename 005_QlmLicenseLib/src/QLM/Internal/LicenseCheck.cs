/*
 * Creates and configures a license object for the host application and reads saved user
 * credentials back into it. Each constructor forwards its three flags, together with the instance
 * itself, to LicenseInitializer.qmv. ConfigureLicense takes the same flags. It creates License,
 * applies a long series of settings to it, derives EncryptionKey, and may start a periodic timer.
 * As its last step it loads CustomerEmail and ActivationCode through LicenseFileStore.qqf.
 * GetComputerID builds a machine identifier once and caches it in the static ComputerIdentifier,
 * which ConfigureLicense also assigns.
 */
using System;
using System.Reflection;
using System.Threading;

namespace QLM.Internal

{
    public partial class LicenseCheck
    {
        const string LicenseCheckLabel = "LicenseCheck";
        const string ProductName = "Quick License Manager";
        string CachedLicenseText;
        int ValidationCode;

        /// <summary>
        /// Public version numbers; ConfigureLicense passes the major value to cdl.qnr.
        /// </summary>
        public const int QLM_TORBEREL_MAJOR_VERSION = 20;
        public const int QLM_TORBEREL_MINOR_VERSION = 0;
        const int ServerMajorVersion = 20;
        const int ServerMinorVersion = 0;
        const int ClientMajorVersion = 20;
        const int ClientMinorVersion = 0;
        const string LicenseServerUrl = "https://licensing.example/vendor/LicenseServerNetCore/api/v1/LicenseApi";
        const string CustomerSiteUrl = "https://licensing.example/vendor/CustomerSiteNetCore";
        /// <summary>
        /// Holds the periodic timer only when ConfigureLicense runs with enableTimer true;
        /// otherwise it stays null.
        /// </summary>
        Timer checkTimer;
        /// <summary>
        /// Derived inside ConfigureLicense and then handed to License through ceb.qox, so it is
        /// empty until that setup has run.
        /// </summary>
        string EncryptionKey;

        /// <summary>
        /// Distinct powers of two, so flags combine with bitwise OR without overlap, for example
        /// FeatureBitOne | FeatureBitFour = 5.
        /// </summary>
        internal const int FeatureBitOne = 1;
        internal const int FeatureBitTwo = 2;
        internal const int FeatureBitFour = 4;
        internal const int FeatureBitEight = 8;
        internal const int FeatureBitSixteen = 16;

        internal const int StoreBitOne = 1;
        internal const int StoreBitTwo = 2;
        internal const int StoreBitFour = 4;
        internal const int StoreBitEight = 8;
        internal const int StoreBitSixteen = 16;

        /// <summary>
        /// Null until ConfigureLicense assigns it; every method here that configures or reads the
        /// license passes this object on.
        /// </summary>
        internal QlmLicenseLib.QlmLicense License = null;
        string CustomerName = string.Empty;
        string CustomerEmail = string.Empty;
        string ActivationCode = string.Empty;
        string ActivationMessage = string.Empty;
        bool IsActivated = false;
        bool IsExpired = false;
        bool IsInGracePeriod = false;
        bool IsOfflineAllowed = false;
        /// <summary>
        /// Starts true, but ConfigureLicense overwrites it with the storeKeys argument.
        /// </summary>
        bool IsPendingSync = true;
        bool IsRevoked = false;
        /// <summary>
        /// Indexed 0 to 11 as the inline markers show; entries 0 and 1 carry the same text.
        /// </summary>
        string[] MessageTexts = {
            "License is selected and OK", /* 0 */
            "License is selected and OK", /* 1 */
            "License Key could not be confirmed due to a System Error (possibly offline for a long time).", /* 2 */
            "License Key could not be validated.\r\n\r\nApplication will to into Trial Mode.", /* 3 */
            "License Key could not be validated after an update.\r\n\r\nLimited License will now be used.", /* 4 */
            "No License to be selected",  /* 5 */
            "The license that is selected has been explicitly disabled", /* 6 */
            "The license that is selected has been hidden from the list", /* 7 */
            "The license that is selected has expired\r\n\r\nApplication will to into Trial Mode.", /* 8 */
            "The license offline period has expired.\r\n\r\nApplication will to into Trial Mode.", /* 9 */
            "Your application is limited to 1 or a few Terminal Server instances\r\n\r\nApplication will to into Trial Mode.", /* 10 */
            "There is an App Version mismatch for the license that is selected.", /* 11 */
        };
        /// <summary>
        /// Passed to License through cdk.qnp during configuration.
        /// </summary>
        string PortalAccessKey = ResourceStrings.kol(2138);
        /// <summary>
        /// 86,400,000 ms is 24 hours; it is the last argument to TimerFactory.qpd, following the
        /// 60000 ms value.
        /// </summary>
        int checkIntervalMs = 86400000;
        QlmLicenseLib.EServerErrorCode LastServerError = QlmLicenseLib.EServerErrorCode.NoError;
        string LastServerMessage = string.Empty;
        QlmLicenseLib.ILicenseInfo LicenseInfo = LicenseInfoFactory.qmt();
        /// <summary>
        /// DateTime.MinValue is earlier than any real time, so any comparison treats it as older
        /// than every actual check.
        /// </summary>
        DateTime lastCheckTime = DateTime.MinValue;

        /// <summary>
        /// License Check with default settings
        /// </summary>
        public LicenseCheck()
        {
            // Turns on the Terminal Server limit and key storage but leaves the timer off.
            LicenseInitializer.qmv(this, true, true, false);
        }

        /// <summary>
        /// License Check (with automatic timers disabled)
        /// </summary>
        /// <param name="limitTerminalServerInstances"> If true, license use will be limited to enhance TS protection </param>
        /// <param name="storeKeys"> Whether license keys are stored </param>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys)
        {
            // The timer flag is fixed to false here, so no periodic check is scheduled.
            LicenseInitializer.qmv(this, limitTerminalServerInstances, storeKeys, false);
        }

        /// <summary>
        /// License Check with Timer services enabled
        /// </summary>
        /// <param name="limitTerminalServerInstances"> If true, license use will be limited to enhance TS protection. </param>
        /// <param name="storeKeys"> Whether license keys are stored. </param>
        /// <param name="enableTimer"> If true, the license is checked periodically by a timer. </param>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            LicenseInitializer.qmv(this, limitTerminalServerInstances, storeKeys, enableTimer);
        }

        /// <summary>
        /// Sets the application version.
        /// </summary>
        /// <param name="val" type="string">Application Software Version</param>
        public void SetApplicationVersion(string val)
        {
            // ConfigureLicense calls the same writer with a value from ceo.qpx(this), so calling
            // this later passes the new value through that same path.
            LicenseWriter.qmx(License, val);
        }

        /// <summary>
        /// Tries three sources in turn: AssemblyAccessor.lyg, then the calling assembly, then the
        /// executing assembly. It logs which one succeeded with event ids 95, 100 or 105 and
        /// returns the assembly's name, or an empty string if none is found or anything throws.
        /// </summary>
        string GetAssemblyName()
        {
            try
            {
                Assembly assembly = AssemblyAccessor.lyg();
                if (AssemblyComparer.mqw(assembly, null))
                {
                    // GetCallingAssembly returns the assembly of the code that called
                    // GetAssemblyName; inlining by the JIT can change which assembly that is.
                    assembly = Assembly.GetCallingAssembly();
                    if (AssemblyComparer.mqw(assembly, null))
                    {
                        assembly = Assembly.GetExecutingAssembly();
                        // The executing assembly is logged only when present; if it is missing,
                        // the check below fails and the method returns an empty string.
                        if (AssemblyChecker.lyi(assembly, null))
                            EventLogger3.qnb(4, 105, ResourceStrings.kol(5453), MessageFormatter2.kxh(ResourceStrings.kol(5405), AssemblyPathProvider.qmz(assembly)));
                    }
                    else
                    {
                        EventLogger3.qnb(4, 100, ResourceStrings.kol(5453), MessageFormatter2.kxh(ResourceStrings.kol(5350), AssemblyPathProvider.qmz(assembly)));
                    }
                }
                else
                {
                    EventLogger3.qnb(4, 95, ResourceStrings.kol(5453), MessageFormatter2.kxh(ResourceStrings.kol(5246), AssemblyPathProvider.qmz(assembly)));
                }

                if (AssemblyChecker.lyi(assembly, null))
                {
                    AssemblyName assemblyName = AssemblyNameReader.lyo(assembly);
                    // The name is converted twice, once for the log entry and once for the return
                    // value.
                    EventLogger3.qnb(4, 110, ResourceStrings.kol(5453), MessageFormatter2.kxh(ResourceStrings.kol(5975), StringConverter.lal(AssemblyNameConverter.lys(assemblyName))));
                    return StringConverter.lal(AssemblyNameConverter.lys(assemblyName));
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Get the Native Hardware ID for the computer
        /// </summary>
        /// <returns> Native hardware ID </returns>
        public static string GetComputerID()
        {
            // The identifier is computed only while ComputerIdentifier is empty; after that the
            // cached value is returned unchanged.
            if (StringChecks.lny(ComputerIdentifier))
            {
                string computerData = null;
                string bindingData = null;
                QlmLicenseLib.QlmHardware hardware = HardwareProvider.qnd();
                string computerKey = LicenseBindingProvider.qnf(hardware, ref computerData);
                QlmLicenseLib.ECombinedLicenseBinding binding = (QlmLicenseLib.ECombinedLicenseBinding)1021;
                string bindingKey = BindingResolver.qnh(hardware, binding, ref bindingData);
                EventLogger3.qnb(4, 115, ResourceStrings.kol(60624), MessageFormatter2.kxh(ResourceStrings.kol(60485), bindingData));
                // The binding key and the computer key are joined with a resource separator
                // between them.
                ComputerIdentifier = MessageFormatter.mro(bindingKey, ResourceStrings.kol(5704), computerKey);
                // Identifiers longer than 254 characters are cut from index 0, so a 300-character
                // value keeps its first 254.
                if (StringLengthHelper.kwz(ComputerIdentifier) > 254)
                    ComputerIdentifier = StringSlicer.mcm(ComputerIdentifier, 0, 254);
            }
            return ComputerIdentifier;
        }

        /// <summary>
        /// Internal License Check Initialization
        /// </summary>
        void ConfigureLicense(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            // The empty catch swallows any failure. Settings after the failing step are never
            // applied, and the caller sees no exception.
            try
            {
                License = LicenseLoader.qnj(true);
                cdi.qnl(License, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                cdj.qnn(License, false);
                cdk.qnp(License, PortalAccessKey);
                cdl.qnr(License, 3, ResourceStrings.kol(59847), QLM_TORBEREL_MAJOR_VERSION, 0, ResourceStrings.kol(60164), ResourceStrings.kol(58696));
                QlmLicenseLib.QlmHardware hardware = HardwareProvider.qnd();
                string computerData = null;
                LicenseBindingProvider.qnf(hardware, ref computerData);
                // Setting ComputerIdentifier here means a later GetComputerID returns this value
                // instead of building its own, provided it is non-empty.
                ComputerIdentifier = MachineIdProvider.qnt();
                LicenseStorage.qnv(License, ResourceStrings.kol(60949));
                cdo.qnx(License, ResourceStrings.kol(61266));
                cdp.qnz(License, false);
                cdq.qob(License, limitTerminalServerInstances);
                // ReadStoredCredentials relies on this location to decide when to fall back to the
                // registry.
                cdr.qod(License, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                cds.qof(License, ResourceStrings.kol(58577));
                cdt.qoh(License, ResourceStrings.kol(58670));
                cdu.qoj(License, QlmLicenseLib.QlmEncryptionAlgorigthm.Aes);
                // The key combines a resource string, a cipher key built from machine information,
                // and KeyProvider.myd(). It must be ready before ceb.qox receives it below.
                EncryptionKey = Decryptor.qop(ResourceStrings.kol(61395), CipherKeyFactory.qon(MachineInfoProvider.qol()), KeyProvider.myd());
                cdy.qor(License, true);
                string configurationData = null;
                // Only the return value of cdz.qot goes to License; configurationData is filled by
                // reference as a side output.
                cea.qov(License, cdz.qot(ResourceStrings.kol(61002), ref configurationData));
                ceb.qox(License, EncryptionKey);
                cec.qoz(License, true);
                ced.qpb(License, true);

                // With the timer on, QlmTimerEvent runs with this instance as its state; with it
                // off, cef.qpf receives -1 instead.
                if (enableTimer)
                    checkTimer = TimerFactory.qpd(new TimerCallback(QlmTimerEvent), this, 60000, checkIntervalMs);
                else
                    cef.qpf(License, -1);

                ceg.qph(License, true);
                ceh.qpj(License, 720);
                cei.qpl(License, false);
                cej.qpn(License, -1);
                cek.qpp(License, 0);
                cel.qpr(License, QlmLicenseLib.EOfflinePeriodExceededAction.ExitApp);
                cem.qpt(License, ResourceStrings.kol(58442));
                cen.qpv(License, ResourceStrings.kol(57612));
                LicenseWriter.qmx(License, ceo.qpx(this));
                cep.qpz(License, true);
                ceq.qqb(License, ResourceStrings.kol(58604));
                cer.qqd(License, ResourceStrings.kol(57665));
                // Stored here, after all License settings have been applied.
                IsPendingSync = storeKeys;
                // Runs last because it reads through the fully configured License and fills the
                // two credential fields by reference.
                LicenseFileStore.qqf(this, ref CustomerEmail, ref ActivationCode);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the saved email and key. When both are empty and the store is the common data
        /// file, it retries from the registry. If anything is found there, it erases, restores the
        /// original location and writes the values back through LicenseWriter2.qqn.
        /// </summary>
        void ReadStoredCredentials(ref string storedEmail, ref string storedKey)
        {
            string eraseResult = null;
            // The original store location is captured before any switch so that the finally block
            // can restore it.
            QlmLicenseLib.EStoreKeysTo storeKeysTo = cet.qqh(License);
            try
            {
                try
                {
                    CredentialsTryGetter.qqj(License, ref storedEmail, ref storedKey);
                    if (StringChecks.lny(storedEmail) && StringChecks.lny(storedKey))
                    {
                        if (cet.qqh(License) == QlmLicenseLib.EStoreKeysTo.EFileCommonData)
                        {
                            cdr.qod(License, QlmLicenseLib.EStoreKeysTo.ERegistry);
                            CredentialsTryGetter.qqj(License, ref storedEmail, ref storedKey);
                            // Either value being non-empty is enough to copy the pair back to the
                            // original store.
                            if (!StringChecks.lny(storedEmail) || !StringChecks.lny(storedKey))
                            {
                                ComputerKeyEraser.qql(License, true, true, false, false, ref eraseResult);
                                cdr.qod(License, storeKeysTo);
                                LicenseWriter2.qqn(License, storedEmail, storedKey);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Exceptions are logged, not rethrown, so the ref arguments keep whatever was
                    // read before the failure.
                    EventLogger3.qnb(1, 80, ResourceStrings.kol(57913), MessageFormatter2.kxh(ResourceStrings.kol(64392), ExceptionFormatter.mdm(exception)));
                }
            }
            finally
            {
                // Restores the location on every path, including when an exception interrupts the
                // registry retry.
                cdr.qod(License, storeKeysTo);
            }
        }
    }
}
