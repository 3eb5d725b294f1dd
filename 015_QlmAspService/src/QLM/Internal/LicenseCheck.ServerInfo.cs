/*
 * Wraps the License object with server-facing helpers: version and eligibility lookups, license
 * and dashboard info queries, and server info. When License is null, and for the version calls
 * also when the URL is empty, these return empty, null or false outputs and make no call.
 * Write-only proxy and key properties push settings into License or License.RegSettings.
 * ValidateQlmLicense runs ValidateLicenseAtStartup; when the stored key is reported invalid, it
 * rereads the keys with the encryption settings blanked, deactivates, reactivates, and moves
 * leftover files through Move. ValidateLicenseAtStartup reads stored keys into shared fields,
 * validates locally and optionally on the server, and may reactivate or check out a floating
 * license.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using IsUtils.FileFolder;
using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        #region Methods that call WebService methods

        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            // Every out parameter must be assigned on both paths; downloadUrl is set here, the
            // early return sets the other two, and the delegated call reassigns all three.
            downloadUrl = string.Empty;

            // No call is made without a License or a URL; the return value and every output then
            // come back empty.
            if ((License == null) | (string.IsNullOrEmpty(webServiceUrl)))

            {
                notes = string.Empty;
                response = string.Empty;
                return string.Empty;
            }

            return License.GetLatestVersion(webServiceUrl, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);
        }

        /// <summary>
        /// Same shape as GetLatestVersion, but it also sends the activation and computer keys to
        /// the server call.
        /// </summary>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion,
                                               int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;

            if ((License == null) | (string.IsNullOrEmpty(webServiceUrl)))
            {
                notes = string.Empty;
                response = string.Empty;
                return string.Empty;
            }

            return License.GetLatestEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion,
                               out downloadUrl, out notes, out response);
        }

        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion,
                                         int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;

            if ((License == null) || (string.IsNullOrEmpty(webServiceUrl)))
            {
                latestVersion = string.Empty;
                downloadUrl = string.Empty;
                notes = string.Empty;
                response = string.Empty;
                return string.Empty;
            }

            // The library call's own return value is discarded; the method returns the
            // latestVersion output, so the return value and that out parameter hold the same
            // string.
            License.GetEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes, out response);
            return latestVersion;
        }

        /// <summary>
        ///     Calls the ETLMServer webservice to get license information
        /// </summary>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, out string response)
        {
            ILicenseInfo result = null;

            response = string.Empty;

            // Without a License, result stays null and response stays empty. The false argument
            // and the discarded out value are fixed here, so callers cannot set or read them.
            if (License != null)
                result = License.GetLicenseInfo(webServiceUrl, activationKey, false, out _, out response);

            return result;
        }

        #endregion

        #region General settings

        /// <summary>
        /// Applies one QlmProxyData in two independent parts. Credentials are stored only when
        /// useProxy is set and user is non-empty; otherwise domain, user and password are all
        /// cleared.
        /// </summary>
        public QlmProxyData ProxyData
        {
            set
            {
                License.RegSettings.UseProxy = value.useProxy;

                if (value.useProxy && !string.IsNullOrEmpty(value.user))
                {
                    License.RegSettings.ProxyDomain = value.domain;
                    License.RegSettings.ProxyPassword = value.password;
                    License.RegSettings.ProxyUser = value.user;
                }
                else   // No proxy credentials; clear values
                {
                    License.RegSettings.ProxyDomain = string.Empty;
                    License.RegSettings.ProxyUser = string.Empty;
                    License.RegSettings.ProxyPassword = string.Empty;
                }

                License.RegSettings.UseProxyHost = value.useProxyHost;

                // The host is stored only when useProxyHost is set and proxyHost is non-empty;
                // otherwise ProxyHost is cleared and ProxyPort is left as it was.
                if (value.useProxyHost && !string.IsNullOrEmpty(value.proxyHost))
                {
                    License.RegSettings.ProxyHost = value.proxyHost;

                    // The port is written only if the string parses as an int; for example "8080"
                    // stores 8080, while "" or "abc" keeps the previous ProxyPort.
                    int port = -1;
                    if (int.TryParse(value.port, out port))
                        License.RegSettings.ProxyPort = port;
                }
                else
                    License.RegSettings.ProxyHost = string.Empty;
            }
        }

        /// <summary>
        /// These write-only setters forward single values; most of them skip the write when License
        /// is null.
        /// </summary>
        public string ProxyUser { set { if (License != null) License.RegSettings.ProxyUser = value; } }
        public string ProxyPassword { set { if (License != null) License.RegSettings.ProxyPassword = value; } }
        public string ProxyDomain { set { License.RegSettings.ProxyDomain = value; } }

        public bool UseProxy { set { if (License != null) License.RegSettings.UseProxy = value; } }

        public bool UseProxyHost 
        { 
            set 
            {
                if (License != null) 
                    License.RegSettings.UseProxyHost = value; 
            } 
        }

        public string ProxyHost { set { if (License != null) License.RegSettings.ProxyHost = value; } }
        public int ProxyPort { set { if (License != null) License.RegSettings.ProxyPort = value; } }

        public string AdminEncryptionKey { set { if (License != null) License.AdminEncryptionKey = value; } }
        /// <summary>
        /// Reads back as empty when License is null, and writes are dropped in that case.
        /// </summary>
        public string DefaultWebServiceUrl { get { return (License != null) ? License.WebServiceUrl : string.Empty; } set { if (License != null) License.WebServiceUrl = value; } }

        /// <summary>
        /// Returns null without a License; otherwise it returns whatever
        /// License.GetDashboardLicenseInfo gives.
        /// </summary>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            IDashboardLicenseInfo result = null;
            if (License != null)
                result = License.GetDashboardLicenseInfo(webServiceUrl, activationKey, computerKey, computerID);

            return result;
        }

        /// <summary>
        /// Returns false, with empty strings and DateTime.MinValue dates, when there is no License.
        /// Otherwise the result and all outputs come from License.GetServerInfo, which is called
        /// even with an empty URL.
        /// </summary>
        public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate,
                               out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
        {
            qlmVersion = string.Empty;
            if (License == null)
            {
                productVersion = string.Empty;
                productLastUpdate = DateTime.MinValue;
                affiliatesLastUpdate = DateTime.MinValue;
                serverLicenseKey = string.Empty;
                portalLicenseKey = string.Empty;
                webServiceVersion = string.Empty;
                portalLicenseKeys = string.Empty;
                return false;
            }

            return License.GetServerInfo(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, 
								  out portalLicenseKey, out webServiceVersion, out portalLicenseKeys);
        }

        #endregion
        
        #region QLM

        public bool ValidateQlmLicense(ref bool needsActivation, ref string strMsg)
        {
            bool result = default;
            needsActivation = false;
            strMsg = string.Empty;

            // ValidateLicenseAtStartup fills needsActivation and strMsg, using the computer name
            // and a user-defined binding.
            result = ValidateLicenseAtStartup(QlmUtils.GetComputerName(), ELicenseBinding.UserDefined, ref needsActivation, ref strMsg);

            // Recovery runs only when startup validation failed and the library reports
            // EKeyInvalid; any other failure is returned unchanged.
            if (result == false && License.LicenseStatus == ELicenseStatus.EKeyInvalid)
            {
                string activationKey;
                string computerKey;
                string message = string.Empty;
                bool   validateOnServer;

                // These four settings are saved so they can be blanked while keys are read from
                // storage and then restored in both branches; otherwise later activation would run
                // with server validation off and empty keys.
                validateOnServer = License.ValidateOnServer;
                string encryptionKey = License.EncryptionKey;
                string productEncryptionKey = License.ProductEncryptionKey;
                QlmEncryptionAlgorigthm tamperedProducEncryptionAlgorithm = License.ProductEncryptionAlgorithm;

                License.ValidateOnServer = false;
                License.EncryptionKey = string.Empty;
                License.ProductEncryptionKey = string.Empty;
                License.ProductEncryptionAlgorithm = QlmEncryptionAlgorigthm.None;

                activationKey = string.Empty;
                computerKey = string.Empty;
                License.GetLicenseKeysFromStorage(out activationKey, out computerKey);

                if (!string.IsNullOrEmpty(activationKey))
                {
                    // The stored key is set before deactivating for Environment.MachineName.
                    // Stored keys are deleted only if deactivation succeeds, and activation is
                    // attempted either way.
                    SetActivationKey(activationKey);

                    if (DeactivateLicense(Environment.MachineName, false, ref message))
                        License.DeleteKeys();

                    // Settings are restored before activation so it runs with the original server
                    // validation and encryption.
                    License.ValidateOnServer = validateOnServer;
                    License.EncryptionKey = encryptionKey;
                    License.ProductEncryptionKey = productEncryptionKey;
                    License.ProductEncryptionAlgorithm = tamperedProducEncryptionAlgorithm;

                    // The outcome of reactivation becomes the method's result, with its message in
                    // strMsg.
                    result = ActivateLicense(QlmUtils.GetComputerName(), ref strMsg);

                    if (result)
                    {
                        // After a successful activation, six files are moved from a company-named
                        // folder under common application data into a subfolder of the
                        // product-named folder, each target name prefixed with the product name;
                        // only the first two are encrypted.
                        string licDir   = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        string licPath1 = Path.Combine(licDir, License.CompanyName);
                        string licPath2 = Path.Combine(licDir, License.ProductName);

                        licPath2 = Path.Combine(licPath2, LicenseFolders.SubfolderName());

                        Move(licPath1, licPath2, ResourceStrings.GetMessage(337740), License.ProductName + ResourceStrings.GetMessage(337746), true);
                        Move(licPath1, licPath2, ResourceStrings.GetMessage(337769), License.ProductName + ResourceStrings.GetMessage(337797), true);
                        Move(licPath1, licPath2, ResourceStrings.GetMessage(337618), License.ProductName + ResourceStrings.GetMessage(337648), false);
                        Move(licPath1, licPath2, ResourceStrings.GetMessage(337594), License.ProductName + ResourceStrings.GetMessage(337630), false);
                        Move(licPath1, licPath2, ResourceStrings.GetMessage(337652), License.ProductName + ResourceStrings.GetMessage(337686), false);
                        Move(licPath1, licPath2, ResourceStrings.GetMessage(337706), License.ProductName + ResourceStrings.GetMessage(337736), false);
                    }
                }
                else
                {
                    // No stored activation key: the settings are restored and result stays false.
                    License.ValidateOnServer = validateOnServer;
                    License.EncryptionKey = encryptionKey;
                    License.ProductEncryptionKey = productEncryptionKey;
                    License.ProductEncryptionAlgorithm = tamperedProducEncryptionAlgorithm;
                }
            }

            return result;
        }

        /// <summary>
        /// Moves one file if it exists and can rewrite it as encrypted UTF-8 XML with the
        /// RegSettings key. Any exception, such as an existing target file or a missing target
        /// folder, is swallowed, so the caller never sees a failure.
        /// </summary>
        void Move(string sourceFolder, string targetFolder, string sourceFileName, string targetFileName, bool encrypt)
        {
            string targetPath = Path.Combine(targetFolder, targetFileName);
            string sourcePath = Path.Combine(sourceFolder, sourceFileName);

            try
            {
                if (File.Exists(sourcePath))
                {
                    File.Move(sourcePath, targetPath);

                    // Encryption runs after the move, so if it fails the file stays at the target
                    // in plain form.
                    if (encrypt)
                    {
                        string fileContents = File.ReadAllText(targetPath);
                        string str = License.RegSettings.EncryptXml(fileContents, License.RegSettings.EncryptionKey, Encoding.UTF8);
                        File.WriteAllText(targetPath, str);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shared status fields are reset at the start of every run so flags from an earlier call
        /// do not carry over.
        /// </summary>
        public bool ValidateLicenseAtStartup(string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            string activationKey = string.Empty;
            string computerKey = string.Empty;
            bool licenseChanged = false;
            bool result;

            returnMsg = string.Empty;
            needsActivation = false;
            aeti = false;
            IsTimeLimited = false;
            IsEvaluation2 = false;
            IsRestricted = false;
            aeto = false;
            DaysLeft = -1;

            ReadLicenseKeys(out activationKey, out computerKey);
            // Keys are logged only in masked form through MaskKey.
            LicenseLog.Write(4, 30, ResourceStrings.GetMessage(335943), string.Format(ResourceStrings.GetMessage(335956), MaskKey(activationKey), MaskKey(computerKey)));

            // Stored keys overwrite aete and FallbackKey only when non-empty, so an empty stored
            // value keeps whatever those fields already held.
            if (!string.IsNullOrEmpty(activationKey))
                aete = activationKey;

            if (!string.IsNullOrEmpty(computerKey))
                FallbackKey = computerKey;

            if (string.IsNullOrEmpty(aete) && string.IsNullOrEmpty(FallbackKey))
                aete = "";

            // Without an activation key, LicenseMissing is set and the no-license message is
            // returned; a computer key alone is not enough.
            if (string.IsNullOrEmpty(aete))
            {
                returnMsg = GetNoLicenseMessage();
                LicenseMissing = true;
                return false;
            }

            LicenseLog.Write(4, 35, ResourceStrings.GetMessage(335943), string.Format(ResourceStrings.GetMessage(336012), MaskKey(aete), MaskKey(FallbackKey)));

            // computerID is passed by ref, so ValidateLicense may change the ID used by the server
            // check and by activation below.
            result = ValidateLicense(aete, FallbackKey, ref computerID, licenseBinding, ref needsActivation, ref returnMsg);

            if (result && License.ValidateOnServer)
            {
                LicenseInfo = LicenseInfoFactory.CreateLicenseInfo();

                // A fresh LicenseInfo is filled by the server call, and the error code and message
                // are kept in fields.
                if (!License.ValidateLicenseOnServer(string.Empty, aete, FallbackKey, computerID, Environment.MachineName, false,
                                                     ref LicenseInfo, out LastServerError, out LastErrorMessage))
                {
                    // A computer key mismatch is repaired by reactivating. Success returns true at
                    // once, which skips the floating-license checkout below.
                    if (LastServerError == EServerErrorCode.License_ComputerKeyMismatch && ActivateLicense(computerID, ref returnMsg))
                        return true;

                    returnMsg = LastErrorMessage;
                    return false;
                }

                // With no server error, the license counts as changed except in one case. For
                // example, an expiry date with empty Features and ExpiryDuration 30 gives true,
                // but ExpiryDuration -1 gives false.
                if (LastServerError == default(EServerErrorCode))
                {
                    bool changed = true;

                    if (LicenseInfo.ExpiryDate != DateTime.MinValue && string.IsNullOrEmpty(LicenseInfo.Features))
                        changed = LicenseInfo.ExpiryDuration != -1;

                    licenseChanged = changed;
                }
            }

            // A change from the restricted flag, IsLicenseChanged or the server leads to
            // reactivation. If there is no computer key and the activation key needs activation,
            // the result becomes false and needsActivation is set instead.
            if ((IsRestricted || IsLicenseChanged()) | licenseChanged)
            {
                if (string.IsNullOrEmpty(FallbackKey) && License.IsActivationRequired(aete))
                {
                    result = false;
                    needsActivation = true;
                }
                else if (License.ValidateOnServer)
                    result = ActivateLicense(computerID, ref returnMsg);
            }

            // A floating license is checked out only once validation has succeeded, and a failed
            // checkout fails the whole call.
            if (result && License.UsesFloatingLicense)
                result = CheckOutFloatingLicense(computerID, ref returnMsg);

            return result;
        }

        /// <summary>
        /// Null or empty keys are returned as they are; keys of up to four characters are fully
        /// masked. For example "ABCDEFGH" gives "****EFGH" and "ABC" gives "****".
        /// </summary>
        static string MaskKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return key;

            return key.Length <= 4 ? "****" : "****" + key.Substring(key.Length - 4);
        }

        #endregion

    }
}
