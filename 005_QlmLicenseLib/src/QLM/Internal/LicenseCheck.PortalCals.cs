/*
 * Validates and activates portal client access licenses against a licensing web service, and
 * reports analytics usage sessions for the partial LicenseCheck class. ValidatePortalCALs and
 * ActivatePortalCALs each build a fresh QlmLicense through ConfigureLicense, fixed settings and
 * ApplyLicenseOptions, then loop over keys. Validation sums CAL counts read from locally stored
 * properties and collects comma-terminated keys needing reactivation, while activation appends one
 * parsed ILicenseInfo per key to the caller's list, which GetErrorsFromLicenseInfoList can turn
 * into text. Validation writes LastServerError, and the two analytics methods return true without
 * any service call once it is nonzero; they share ActivationMessage as the install ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using Microsoft.Win32;

using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// This function can be used to test the Portal CALs
        /// </summary>
        /// <returns>Returns true if the QLM Product License was found AND validated</returns>
        public bool ValidatePortalCALs(List<ILicenseInfo> portalLicenseKeys, string computerID, out int numLicenses, out bool requiresActivation, out string keysToReactivate, out string errorMsg)
        {
            // bRet stays false for a null or empty list; it becomes true once the license object
            // is configured, and any key in a failing state clears it for the whole call.
            bool bRet = false;
            int authCode = 0;
            // Reset for each key; true means the key looked usable locally and must also pass the
            // server check further down.
            bool bReadFromCache = false;

            // Every out parameter gets a default first, so all are assigned even when the list is
            // empty or an exception is swallowed.
            requiresActivation = false;
            keysToReactivate = "";
            errorMsg = "";
            numLicenses = 0;

            if(portalLicenseKeys != null && portalLicenseKeys.Count > 0)
            {
                try
                {
                    var license = QlmLicense.New(false);
                    ConfigureLicense(license);

                    license.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
                    license.EnableRoamingKeySystem = true;
                    license.WebServiceUrl = this.WebServiceURL;
                    license.StoreProductLicenseTo = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                    license.UsePrivateNetwork = false;
                    license.LicenseEngine = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
                    license.DatabaseGUID = "";
                    license.ShowActivationMessages = false;
                    license.ValidateOnServer = true;
                    license.WebServiceTimeoutSeconds = 720;
                    license.AdditionalRegistryPath = "QlmPortalFingerprint";
                    license.PortalAccessKey = PortalAccessKey;
                    license.CommunicationEncryptionKey = EncryptionKey;
                    license.AddLicenseInfo(12, "pAuthorizationKey", QLM_TORBEREL_MAJOR_VERSION, 0, "Activate CAL for NonProduction", "r:8FCE8F12-B036-4A01-9B92-A7A3B5FABBF6");
                    // Called only after the fixed settings above, so whatever it assigns is
                    // applied last.
                    ApplyLicenseOptions(license);

                    bRet = true;

                    foreach(ILicenseInfo kli in portalLicenseKeys)
                    {
                        // Prefers the activation key and falls back to the license key when the
                        // activation key is null or empty.
                        var licenseKey = (string.IsNullOrEmpty(kli.ActivationKey) ? kli.LicenseKey : kli.ActivationKey);

                        bReadFromCache = false;

                        // errorMsg is overwritten for every key, so after the loop it holds only
                        // the last key's message or a later server message.
                        errorMsg = ProdLicenseProperties.GetLocalStringProperty(license, licenseKey, computerID, true, true);
                        // Read right after the string property on the same license object and cast
                        // to int as the authorization code tested below.
                        authCode = (int)ProdLicenseProperties.GetLocalIntProperty(license);

                        // Mask 512 is read once here because two separate branches below depend on
                        // it.
                        bool simulateNoPortalAccessEdition = CheckBit(authCode, 512);

                        // Branches are tested in order, so any of masks 8, 16, 256 or 128 fails
                        // the call even if 4 or 2 is also set: a code of 12 fails, while 6 takes
                        // the mask-4 branch and never the mask-2 one. These failures do not add
                        // the key to keysToReactivate, and a code matching no branch, such as 0,
                        // leaves every result unchanged.
                        if (CheckBit(authCode, 8) ||
                            CheckBit(authCode, 16) ||
                            CheckBit(authCode, 256) ||
                            CheckBit(authCode, 128))
                        {
                            bRet = false;
                        }
                        else if (CheckBit(authCode, 4))
                        {
                            if (CheckBit(authCode, 64))
                            {
                                // Age of the locally stored date: stored 10 hours ago, its CALs
                                // are counted; stored 30 hours ago, the call fails and nothing is
                                // counted. In both cases the key is listed for reactivation.
                                TimeSpan t = DateTime.Now - ProdLicenseProperties.GetLocalDateTimeProperty(license);
                                if (t.TotalHours < 24)
                                {
                                    numLicenses = numLicenses + ProdLicenseProperties.GetLocalNumberCALs(license);
                                }
                                else
                                    bRet = false;

                                requiresActivation = true;
                                keysToReactivate += kli.LicenseKey + ",";
                            }
                            else
                            {
                                // With mask 4 but not 64, mask 512 lists the key without counting
                                // CALs or contacting the server, and unlike the later mask-512
                                // branch it leaves bRet unchanged.
                                if(simulateNoPortalAccessEdition)
                                {
                                    requiresActivation = true;
                                    keysToReactivate += kli.LicenseKey + ",";
                                }
                                else
                                {
                                    numLicenses = numLicenses + ProdLicenseProperties.GetLocalNumberCALs(license);

                                    bReadFromCache = true;
                                }
                            }
                        }
                        else if(CheckBit(authCode, 32))
                        {
                            // Mask 32 without mask 4 fails the call and lists the key.
                            bRet = false;
                            requiresActivation = true;
                            keysToReactivate += kli.LicenseKey + ",";
                        }
                        else if (simulateNoPortalAccessEdition)
                        {
                            bRet = false;
                            requiresActivation = true;
                            keysToReactivate += kli.LicenseKey + ",";
                        }
                        else if (CheckBit(authCode, 2))
                        {
                            // Mask 2 alone counts the key's CALs and sends it to the server check.
                            bReadFromCache = true;
                            numLicenses = numLicenses + ProdLicenseProperties.GetLocalNumberCALs(license);
                        }

                        if (bReadFromCache)
                        {
                            ILicenseInfo result = LicenseInfo.New();

                            // Uses the key's original LicenseKey and ActivationKey rather than the
                            // chosen licenseKey, and writes the LastServerError and
                            // LastServerMessage fields that the analytics methods later test.
                            if(!license.ValidateProductLicense(string.Empty, kli.LicenseKey, kli.ActivationKey, computerID, Environment.MachineName, false, out result, out LastServerError, out LastServerMessage))
                            {
                                // Only these two error codes list the key for reactivation; any
                                // other server error fails the call without listing it.
                                if (LastServerError == EServerErrorCode.License_ComputerKeyMismatch || 
                                    LastServerError == EServerErrorCode.License_NotActivatedOnServer)
                                {
                                    requiresActivation = true;
                                    keysToReactivate += kli.LicenseKey + ",";
                                }

                                errorMsg = LastServerMessage;
                                bRet = false;
                            }

                            // Tested independently of the return value above, reading the
                            // LastServerError the call just set.
                            if(LastServerError == EServerErrorCode.NoError)
                            {
                                // OR-ed into requiresActivation: a CAL never released (time is
                                // DateTime.MinValue), a recorded computer for the last release, or
                                // a release count other than -1 each set it. Once it is true from
                                // any key, every later key reaching this point is appended as
                                // well.
                                requiresActivation |= ((result.PortalCALS.TimeOfLastCALRelease == DateTime.MinValue) ||
                                                        !string.IsNullOrEmpty(result.PortalCALS.ComputerIdentifierForLastCALRelease) ||
                                                        result.PortalCALS.CALReleaseCount != -1);

                                if (requiresActivation)
                                    keysToReactivate += kli.LicenseKey + ",";
                            }
                        }
                    }
                }
                catch { }
            }
            // An exception inside the loop is swallowed, so the result reflects only the keys
            // processed before it.
            return bRet;
        }

        /// <summary>
        /// This function returns all license status errors, by concatenating them
        /// </summary>
        /// <returns>Returns a concatenated string of all license errors</returns>
        public static string GetErrorsFromLicenseInfoList(List<ILicenseInfo> licenseInfoList)
        {
            // A null list yields an empty string.
            string sErrors = "";

            if (licenseInfoList != null)
            {
                StringBuilder sb = new StringBuilder();

                foreach(ILicenseInfo licInfo in licenseInfoList)
                {
                    // Each non-empty status gets its own line with a line terminator, so any
                    // non-empty result ends with a newline.
                    if (!string.IsNullOrEmpty(licInfo.Status))
                        sb.AppendLine(licInfo.Status);
                }

                sErrors = sb.ToString();
            }

            return sErrors;
        }

        /// <summary>
        /// This function can be used to activate the Portal CALs
        /// </summary>
        /// <returns>Returns true if a Portal CAL was activated or there was nothing to activate</returns>
        public bool ActivatePortalCALs(string portalCALs, string computerID, string computerName, ref List<ILicenseInfo> licenseInfoList)
        {
            // bRet turns true when at least one key's activation result parses; a null or empty
            // portalCALs returns true at once.
            bool bRet = false;

            char[] delimiters = new char[] {',',';'};
            if(!string.IsNullOrEmpty(portalCALs))
            {
                // Splits on commas or semicolons and drops empty entries: "A,,B;C" gives A, B and
                // C.
                string[] portalCALKeys = portalCALs.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                try
                {
                    var license = QlmLicense.New(false);
                    ConfigureLicense(license);
                    license.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
                    license.AdditionalRegistryPath = "QlmPortalFingerprint";
                    license.EnableRoamingKeySystem = true;
                    license.WebServiceUrl = this.WebServiceURL;
                    license.StoreProductLicenseTo = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                    license.UsePrivateNetwork = false;
                    license.LicenseEngine = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
                    license.ShowActivationMessages = false;
                    license.PortalAccessKey = PortalAccessKey;
                    license.CommunicationEncryptionKey = EncryptionKey;
                    license.AddLicenseInfo(12, "", QLM_TORBEREL_MAJOR_VERSION, 0, "", "r:B9FFBD47-307F-4C8B-91E0-9F27BA6D6044");
                    license.DatabaseGUID = "";
                    ApplyLicenseOptions(license);

                    string licenseKey = null, activationKey = null;

                    foreach (string portalCALKey in portalCALKeys)
                    {
                        // SplitLicenseKey fills both parts by ref; when the license part is empty
                        // the activation part is used as the license key.
                        SplitLicenseKey(portalCALKey, ref licenseKey, ref activationKey);

                        if (string.IsNullOrEmpty(licenseKey))
                            licenseKey = activationKey;

                        QlmHardware hardware = QlmHardware.New();
                        // The physical or virtual type is decided per key and passed to the
                        // activation call.
                        EComputerType computerType = hardware.IsVirtualMachine() ? EComputerType.Virtual : EComputerType.Physical;

                        string activationMessage = string.Empty;
                        // Sends only licenseKey with an empty activation key; the server's answer
                        // comes back as activationMessage for parsing.
                        license.ActivateProductLicense(string.Empty, licenseKey, string.Empty, computerID, computerName, PortalAccessKey, string.Empty, string.Empty, computerType, true, false, out activationMessage);

                        ILicenseInfo licInfo = LicenseInfo.New();
                        string errorMessage = string.Empty;

                        if (license.ParseActivationResults(activationMessage, ref licInfo, ref errorMessage))
                        {
                            bRet = true;
                        }
                        // Added even when parsing fails, so the list gains one entry per processed
                        // key; a null list makes Add throw, and the catch swallows it.
                        licenseInfoList.Add(licInfo);
                    }
                }
                catch { }
            }
            else
                bRet = true;
            return bRet;
        }

        /// <summary>
        /// Starts from fixed defaults, with the virtual file system on and the rest off; on
        /// non-Windows systems they are returned unchanged, otherwise each is replaced by a value
        /// from the current user's registry.
        /// </summary>
        public static void GetLoggingOptions(out bool enableBADebug, out bool loadFromDll, out bool enableVirtualRegistry, out bool enableVirtualFileSystem)
        {
            enableBADebug = false;
            loadFromDll = false;
            enableVirtualRegistry = false;
            enableVirtualFileSystem = true;

            try
            {
                if (!OSTools.IsWindows)
                    return;

                enableBADebug = GetRegistryDataEx(Registry.CurrentUser, "Software\\BasicAppData\\Options", "EnableDebugBAD", false);
                enableVirtualFileSystem = GetRegistryDataEx(Registry.CurrentUser, "Software\\BasicAppData\\Options", "EnableVirtualFileSystem", true);
                loadFromDll = GetRegistryDataEx(Registry.CurrentUser, "Software\\BasicAppData\\Options", "LoadFromDLL", false);
                enableVirtualRegistry = GetRegistryDataEx(Registry.CurrentUser, "Software\\BasicAppData\\Options", "VirtualRegistry", false);
            }
            catch { }
        }

        /// <summary>
        /// Creates a usage session when no install ID is known and otherwise updates the existing
        /// one, passing the three custom values either way.
        /// </summary>
        public bool AddLicense(string customData1, string customData2, string customData3)
        {
            bool bRet = false;

            // A nonzero LastServerError, such as one left by a failed server validation in
            // ValidatePortalCALs, makes this return true without contacting the service.
            if (this.LastServerError != 0)
                return true;

            QlmAnalytics license = License.Analytics;
            // The reported version is that of the assembly containing this code.
            Assembly a = Assembly.GetExecutingAssembly();
            Version v = a.GetName().Version;
            string errorMessage;

            // Tries the stored install ID before deciding between creating and updating a session.
            if (string.IsNullOrEmpty(this.ActivationMessage))
                this.ActivationMessage = ReadInstallID(license, out errorMessage);

            if (string.IsNullOrEmpty(this.ActivationMessage))
            {
                // Fills ActivationMessage by ref with the new session's install ID.
                bRet = license.CreateUsageSessionWebService(v.ToString()
                                                            ,license.GetOperatingSystem()
                                                            ,Environment.MachineName
                                                            ,DeviceTools.GetDeviceKey()
                                                            ,CustomerEmail
                                                            ,ActivationCode
                                                            ,IsActivated
                                                            ,"QlmFingerPrint"
                                                            ,License.ProductName
                                                            ,License.ProductEdition
                                                            ,customData1, customData2, customData3
                                                            ,ref this.ActivationMessage);
                if (bRet)
                {
                    string storeMessage;
                    // The result is true only if the session was created and its ID then stored.
                    bRet = StoreInstallID(license, out storeMessage);
                }
            }
            else
            {
                bRet = license.UpdateUsageSessionWebService(this.ActivationMessage
                                                            ,v.ToString()
                                                            ,license.GetOperatingSystem()
                                                            ,Environment.MachineName
                                                            ,DeviceTools.GetDeviceKey()
                                                            ,CustomerEmail
                                                            ,ActivationCode
                                                            ,IsActivated
                                                            ,"QlmFingerPrint"
                                                            ,License.ProductName
                                                            ,License.ProductEdition
                                                            ,customData1, customData2, customData3);
            }
            return bRet;
        }

        /// <summary>
        /// Needs an install ID, held in ActivationMessage or read from storage; with none it
        /// returns false, because no session is created here.
        /// </summary>
        public bool AnalyticsUpdateLastAccessedDate()
        {
            bool bRet = false;
            string errorMessage;

            // As in AddLicense, a nonzero LastServerError returns true with no service call.
            if (this.LastServerError != 0)
                return true;

            QlmAnalytics license = License.Analytics;
            if(string.IsNullOrEmpty(this.ActivationMessage))
                this.ActivationMessage = ReadInstallID(license, out errorMessage);

            if (!string.IsNullOrEmpty(this.ActivationMessage))
                bRet = license.UpdateLastAccessedDate(this.ActivationMessage);

            return bRet;
        }
    }
}
