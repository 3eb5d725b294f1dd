/*
 * Validates, activates and releases keys for the main product and for separate portal, CAL and
 * extension products, and reads fallback keys, the redirector URL and the install ID from the
 * Windows registry. The portal, CAL and extension methods build a fresh QlmLicense, copy proxy
 * settings from qlmLicense through CopyQlmSdkPropsFromLicense, define the product, validate, and
 * interpret the numeric status with CheckStatusCode. A locally valid status may then be confirmed
 * with ValidateLicenseOnServerEx2 and, for extensions, reactivated. Server results land in
 * _eServerErrorCode and _sServerMessage, which AddLicense and AnalyticsUpdateLastAccessedDate read
 * to skip analytics after a server error. Many of these methods catch all exceptions and report
 * failure only through their return value.
 */
using System;
using System.Threading;
using Microsoft.Win32;
using System.Diagnostics;
using System.Collections.Generic;
using QlmLicenseLib;
using LicenseInfo = QlmLicenseLib.LicenseInfo;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
		/// <summary>
        /// Only specific editions of the application can call this function. This function relies on the specialized function below.
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool IsEnterpriseEdition()
        {
            // Feature flags are consulted only after ValidateLicense(ref string) succeeds, so a
            // missing or invalid key reports false even when the flag is set; the validation
            // message is discarded.
            bool ret = false;

            string sss = string.Empty;
            if (ValidateLicense(ref sss))
            {
                ret = IsEnterpriseFeatureEnabled();
            }

            return ret;
        }

        /// <summary>
        /// Only specific editions of the application can call this function. This function relies on the specialized function below.
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool IsDocsEdition()
        {
            // Uses the same gate as IsEnterpriseEdition, but checks flag 4 in feature set 0.
            bool ret = false;

            string sss = string.Empty;
            if (ValidateLicense(ref sss))
            {
                ret = IsDocsFeatureEnabled();
            }

            return ret;
        }

		/// <summary>
		/// Picks one key and validates it against this machine's hardware ID. A cached computer key
		/// takes priority; otherwise the registry is tried through GetCurrentLicenseKey, then the
		/// cached activation key. The chosen key is kept in _licenseKeyUsed, exposed as
		/// ResolvedKey, and appears in logs only in masked form.
		/// </summary>
		public bool ValidateLicense(ref string errorMsg)
		{
			bool ret = false;

			if (string.IsNullOrEmpty(this.computerKey))
			{
				// This overwrites errorMsg with the registry lookup messages, and the lookup can
				// also replace the cached activationKey field as a side effect.
				_licenseKeyUsed = GetCurrentLicenseKey(out errorMsg);
				if (string.IsNullOrEmpty(_licenseKeyUsed))
				{
					_licenseKeyUsed = activationKey;
					if (string.IsNullOrEmpty(_licenseKeyUsed))
						_licenseKeyUsed = computerKey;
				}


				if (string.IsNullOrEmpty(_licenseKeyUsed))
				{
					// When no source yields a key, the method logs and returns false, and errorMsg
					// keeps the registry messages.
					QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Error, 55, CS_EventID, "No license key was found.");
					return false;
				}
			}
			else
			{
				// A cached computer key skips the registry lookup entirely.
				_licenseKeyUsed = this.computerKey;
			}
			// Revoked keys are refused before any library validation runs; the error message
			// contains the full key, unlike the masked log entries below.
			if (IsRevokedKey(_licenseKeyUsed, string.Empty))
			{
				errorMsg = $"The key {_licenseKeyUsed} has been permanently revoked.";
				QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Error, 60, CS_EventID, errorMsg);
				return false;
			}
			else
			{
				// Only the last four characters appear in the log, via MaskKey.
				string strLog = $"Validating the key {MaskKey(_licenseKeyUsed)}.";
				QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 65, CS_EventID, strLog);
				// needsActivation from the inner check is not passed on, so callers of this
				// overload see only true or false.
				ret = ValidateLicense(_licenseKeyUsed, out bool needsActivation, ref errorMsg);

				if (!ret)
				{
					QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Error, 70, CS_EventID, errorMsg);
				}
				else
				{
					strLog = $"The key {MaskKey(_licenseKeyUsed)} is valid.";
					QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 75, CS_EventID, strLog);
				}

				return ret;
			}
		}

        /// <summary>
        /// Function to valid the license key is you are wrapping a 3rd party application.
        /// </summary>
        /// <param name="licenseKey">The hardware key instead</param>
        /// <param name="needsActivation">if true, indicates that this license key requires a call to sera to activate it.</param>
        /// <param name="errorMsg">the returned error message.</param>
        /// <returns></returns>
        public bool ValidateLicense(string licenseKey, out bool needsActivation, ref string errorMsg)
        {
            // Maps the library status bits to a result. Failure bits 8, 16, 32, 256 and 128 are
            // tested first, so they win over any success bit; bit 4 succeeds unless bit 64 is also
            // set; 512 means activation is needed; 2 alone succeeds. For example, status 68 (4 |
            // 64) fails and status 4 succeeds.
            bool ret = false;
            needsActivation = false;

            // Validate the license key 
            errorMsg = qlmLicense.ValidateLicenseEx(licenseKey, GetComputerID());
            // GetStatus reads the status left by the ValidateLicenseEx call just above, so the two
            // calls must stay in this order.
            int status = (int)qlmLicense.GetStatus();

            if (CheckStatusCode(status, 8) || CheckStatusCode(status, 16) || CheckStatusCode(status, 32) || CheckStatusCode(status, 256) ||
                CheckStatusCode(status, 128))
            {
                ret = false;
            }
            else if (CheckStatusCode(status, 4))
            {
                if (CheckStatusCode(status, 64))
                {
                    ret = false;
                }
                else
                {
                    ret = true;
                }
            }
            else if (CheckStatusCode(status, 512))
            {
                needsActivation = true;
                ret = false;
            }
            else if (CheckStatusCode(status, 2))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Only specific editions of the application can call this function
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        internal bool IsCoreFeatureEnabled()
        {
            // Feature set 0, flag 1; the helpers below differ only in the flag (2, 4, 8). No
            // validation happens here; IsEnterpriseEdition and IsDocsEdition validate before
            // calling their helper.
            return qlmLicense.IsFeatureEnabledEx(0, 1);
        }

		internal bool IsEnterpriseFeatureEnabled()
		{
			return qlmLicense.IsFeatureEnabledEx(0, 2);
		}

		internal bool IsDocsFeatureEnabled()
		{
			return qlmLicense.IsFeatureEnabledEx(0, 4);
		}

        internal bool IsAdvancedFeatureEnabled()
        {
            return qlmLicense.IsFeatureEnabledEx(0, 8);
        }

        /// <summary>
        /// Determines the max products the license key supports.
        /// </summary>
        /// <returns></returns>
        public int GetMaxProducts()
		{
			// Flags are tested from lowest upward and the first hit wins: if flags 4 and 16 are
			// both set, the result is 3, not 5. -1 means none of the five flags is set.
			if (qlmLicense.IsFeatureEnabledEx(1, 1))
			{
				return 1;
			}
			else if (qlmLicense.IsFeatureEnabledEx(1, 2))
			{
				return 2;
			}
			else if (qlmLicense.IsFeatureEnabledEx(1, 4))
			{
				return 3;
			}
			else if (qlmLicense.IsFeatureEnabledEx(1, 8))
			{
				return 4;
			}
			else if (qlmLicense.IsFeatureEnabledEx(1, 16))
			{
				return 5;
			}

			return -1;
		}

		internal string ResolvedKey
		{
			get
			{
				// Empty until ValidateLicense(ref string) has chosen a key.
				return _licenseKeyUsed;
			}
		}

        public bool WrongProductVersion
        {
            get
            {
                // Set by ValidateLicense when status bit 32 is present and reset at the start of
                // each validation; the public setter lets callers override it until the next run.
                return wrongProductVersion;
            }
            set
            {
                wrongProductVersion = value;
            }
        }

        private bool CheckStatusCode(int status, int enumVal)
        {
            // True when status contains every bit of enumVal, or when status has no bits outside
            // enumVal. So status 6 matches 4 (6 & 4 = 4), status 4 matches 6 (4 & 6 = 4 = status),
            // and status 0 matches every value.
            bool tf = ((status & enumVal) == status || (status & enumVal) == enumVal);
            if (tf)
            {
                return true;
            }
            return false;
        }

        private static string MaskKey(string key)
        {
            // Keeps only the last four characters for logs: a key ending in 7Q2X becomes ****7Q2X.
            // Keys of four characters or fewer become ****, and null or empty input gives an empty
            // string.
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            if (key.Length <= 4)
            {
                return "****";
            }
            return "****" + key.Substring(key.Length - 4);
        }

        /// <summary>
        /// Gets the license key specified in the previous version of LicenseCheck which did not have a product Guid and supports backward compatibility.
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private string GetLicenseKeyFromHKLM(out string errorMsg)
        {
            // Reads LicenseKey from the legacy product registry path, current user first; the
            // local-machine hive is read only when the user hive gave no non-empty key.
            // ActivationKey values found in either hive overwrite the activationKey field as a
            // side effect.
            string ret = string.Empty;

            errorMsg = string.Empty;
            // Check LocalMachine for Registry Keys
            string strRegistryKey = "Software\\Interactive Studios\\Quick License Manager";
            bool enterLoop = false;

            // Registry access is Windows-only; on other systems the method returns an empty key
            // with no message.
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                RegistryKey regCU = Microsoft.Win32.Registry.CurrentUser;
                RegistryKey regCUKey = regCU.OpenSubKey(strRegistryKey);

                if (regCUKey != null)
                {
                    var regVal = regCUKey.GetValue("LicenseKey");
                    if (regVal != null)
                    {
                        ret = regVal.ToString();
                        enterLoop = !string.IsNullOrEmpty(ret);
                    }
                    else
                    {
                        errorMsg += "License key not found for the current user. ";
                    }
                    // Returns an String of text values found in the registry key.  Useful for Last Accessed dates.
                    regVal = regCUKey.GetValue("ActivationKey");
                    if (regVal != null)
                    {
                        activationKey = regVal.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                errorMsg += string.Format("Error retrieving license key. Exception: {0}. ", ex.Message);
            }

            // enterLoop is true only when the user hive held a non-empty LicenseKey, so an empty
            // string there still falls through to the machine hive.
            if (!enterLoop)
            {
                try
                {
                    RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
                    RegistryKey hklmEx = hklm.OpenSubKey(strRegistryKey);
                    if (hklmEx != null)
                    {
                        var regVal = hklmEx.GetValue("LicenseKey");
                        if (regVal != null)
                        {
                            ret = regVal.ToString();
                        }
                        else
                        {
                            errorMsg += "License key not found for the current machine. ";
                        }
                        // Returns an String of text values found in the registry key.  Useful for Last Accessed dates.
                        regVal = hklmEx.GetValue("ActivationKey");
                        if (regVal != null)
                        {
                            activationKey = regVal.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg += string.Format("Error retrieving license key. Exception: {0}. ", ex.Message);
                }
            }

            return ret;
        }

        private string GetCurrentLicenseKey(out string errorMsg)
        {
            // Performs the same user-then-machine lookup as GetLicenseKeyFromHKLM, but under the
            // current registry path. If both hives give nothing, the legacy path is tried and its
            // messages are dropped, so errorMsg describes only the current path.
            string ret = string.Empty;

            errorMsg = string.Empty;
            // Check LocalMachine for Registry Keys
            string registryKey = "Software\\Bratelor\\Quick License Manager";
            bool enterLoop = false;

            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            try
            {
                RegistryKey regCU = Microsoft.Win32.Registry.CurrentUser;
                RegistryKey regCUKey = regCU.OpenSubKey(registryKey);

                if(regCUKey != null)
                {
                    var regVal = regCUKey.GetValue("LicenseKey");
                    if (regVal != null)
                    {
                        ret = regVal.ToString();
                        enterLoop = !string.IsNullOrEmpty(ret);
                    }
                    else
                    {
                        errorMsg += "License key not found for the current user. ";
                    }
                    // Returns an String of text values found in the registry key.  Useful for Last Accessed dates.
                    regVal = regCUKey.GetValue("ActivationKey");
                    // Any ActivationKey value replaces the cached activationKey field, even when
                    // LicenseKey itself is missing.
                    if (regVal != null)
                    {
                        activationKey = regVal.ToString();
                    }

                    regVal = regCUKey.GetValue("RedirectUrl");
                    if (regVal != null)
                    {
                        activationKey = regVal.ToString();
                    }


                }
            }
            catch (Exception ex)
            {
                errorMsg += string.Format("Error retrieving license key. Exception: {0}. ", ex.Message);
            }

            if (!enterLoop)
            {
                try
                {
                    RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
                    RegistryKey hklmEx = hklm.OpenSubKey(registryKey);
                    if(hklmEx != null)
                    {
                        var regVal = hklmEx.GetValue("LicenseKey");
                        if (regVal != null)
                        {
                            ret = regVal.ToString();
                        }
                        else
                        {
                            errorMsg += "License key not found for the current machine. ";
                        }
                        // Returns an String of text values found in the registry key.  Useful for Last Accessed dates.
                        regVal = hklmEx.GetValue("ActivationKey");
                        if (regVal != null)
                        {
                            activationKey = regVal.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg += string.Format("Error retrieving license key. Exception: {0}. ", ex.Message);
                }
            }

            // Falls back to the other registry path, which GetLicenseKeyFromHKLM reads.
            if (string.IsNullOrEmpty(ret))
            {
                var strErr = string.Empty;
                ret = GetLicenseKeyFromHKLM(out strErr);
            }

            return ret;
        }

        /// <summary>
        /// Returns the Redirector Url from the registry , if any. This is currently used by 3rd party applications that wish to override the default redirector url.
        /// </summary>
        /// <param name="redirector_Url"> the default redirector url</param>
        /// <param name="msg">Contains messages describing what occurred</param>
        /// <returns></returns>
        private static string GetRedirectorUrl(string redirector_Url, out string msg)
        {
            // The result is cached in the static __redirectUrl, so once a non-empty value has been
            // chosen, later calls return it even if a different default is passed. Lookup order is
            // the HKCU RedirectorUrl value, then HKLM, then the redirector_Url argument.
            msg = string.Empty;
            if (!string.IsNullOrEmpty(__redirectUrl))
            {
                return __redirectUrl;
            }

            string ret = string.Empty;

            string registryKey = "Software\\Bratelor\\Quick License Manager";
            // On other platforms the default is returned without being cached, so each call
            // returns whatever default it is given.
            if (!OperatingSystem.IsWindows())
            {
                return redirector_Url;
            }

            try
            {
                RegistryKey regCU = Microsoft.Win32.Registry.CurrentUser;
                RegistryKey regCUKey = regCU.OpenSubKey(registryKey);
                if(regCUKey != null)
                {
                    var regVal = regCUKey.GetValue(@"RedirectorUrl");
                    if (regVal != null)
                    {
                        ret = regVal.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                msg += string.Format("Error retrieving Redirector URL. Exception: {0}. ", ex.Message);
            }

            // HKLM is read only when HKCU gave nothing, and errors from either hive only add to
            // msg.
            if (string.IsNullOrEmpty(ret))
            {
                try
                {
                    RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
                    RegistryKey hklmEx = hklm.OpenSubKey(registryKey);
                    if(hklmEx != null)
                    {
                        var regVal = hklmEx.GetValue(@"RedirectorUrl");
                        if (regVal != null)
                        {
                            ret = regVal.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    msg += string.Format("Error retrieving Redirector URL. Exception: {0}. ", ex.Message);
                }
            }

            // If both the registry value and the default are empty, the cache stays empty and the
            // lookup repeats on the next call.
            if (string.IsNullOrEmpty(ret))
            {
                __redirectUrl = redirector_Url;
            }
            else
            {
                __redirectUrl = ret;
            }

            return __redirectUrl;
        }

        /// <summary>
        /// Checks if the license key has been revoked.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <returns></returns>
        private bool IsRevokedKey(string activationKey, string computerKey)
        {
            // Dashes are removed from both candidates before a case-insensitive comparison, so
            // abc-def matches ABCDEF in the list. Empty candidates are skipped, and any exception,
            // such as one from a null activationKey, makes the method return false.
            try
            {
                activationKey = activationKey.Replace("-", "");
                if(!string.IsNullOrEmpty(computerKey))
                {
                    computerKey = computerKey.Replace("-", "");
                }
                foreach (string revoked_key in RevokedKeys)
                {
                    if (!string.IsNullOrEmpty(activationKey))
                    {
                        if (string.Compare(revoked_key, activationKey, true) == 0)
                        {
                            return true;
                        }
                    }

                    if (!string.IsNullOrEmpty(computerKey))
                    {
                        if (string.Compare(revoked_key, computerKey, true) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        private void CopyQlmSdkPropsFromLicense(QlmLicense target)
        {
            // Copies only proxy settings from qlmLicense; the caller must set everything else on
            // the target (product, keys, encryption, URL). qlmLicense must exist.
            target.ProxyDomain = qlmLicense.ProxyDomain;
            target.ProxyHost = qlmLicense.ProxyHost;
            target.ProxyPassword = qlmLicense.ProxyPassword;
            target.ProxyPort = qlmLicense.ProxyPort;
            target.ProxyUser = qlmLicense.ProxyUser;
            target.UseProxyServer = qlmLicense.UseProxyServer;
            target.UseProxyHost = qlmLicense.UseProxyHost;
        }

        /// <summary>
        /// Validates the Affiliates Portal license is you are wrapping a 3rd party application.
        /// </summary>
        /// <param name="portalLicenseKey">The portal license key</param>
        /// <param name="errorMsg">the returned error message.</param>
        /// <returns></returns>
        public bool ValidateAffiliatesPortalLicense(string portalLicenseKey, out string errorMsg)
        {
            // Validates portalLicenseKey against a separately configured product (ID 10) using
            // this machine's hardware ID. Unlike ValidateLicense, status 512 counts as valid here,
            // and no server check or reactivation follows.
            bool ret = false;
            errorMsg = string.Empty;

            try
            {
                // Created with DefineProductNs: false, unlike qlmLicense, which Build creates with
                // true.
                QlmLicense tmp = new QlmLicense(DefineProductNs: false);
                CopyQlmSdkPropsFromLicense(tmp);
                tmp.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                tmp.Version = __versionNumber;
                tmp.DefineProduct(10, CS_AppName, QLM_SDK_MAJOR_VERSION, QLM_SDK_MINOR_VERSION, string.Empty, "{E0C7AE8C-9443-465B-A1F3-654F0C1ADA66}");

                // RSA Public Key
                tmp.PublicKey = "FFUQvQJ8FTrUFg==";

                // General
                tmp.BackwardCompatible = false; // For compatibility with QLM License Engine v1.xx

                tmp.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;


                // SDK Communication Properties
                tmp.CommunicationEncryptionKey = _cachekey;

                // This is always the built-in web service URL constant, regardless of
                // qlmLicense.DefaultWebServiceUrl, because CopyQlmSdkPropsFromLicense copies only
                // proxy settings.
                tmp.DefaultWebServiceUrl = CS_APSTRING;

                tmp.TryDecryptKeysFirst = true;

                tmp.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;

                // Server-Side Validation
                tmp.PublishAnalytics = false;

                tmp.ApplicationVersion = GetEntryAssemblyExe();


                errorMsg = tmp.ValidateLicenseEx2(portalLicenseKey, GetComputerID(), true, true);
                // GetStatus is read right after ValidateLicenseEx2 on the same temporary object,
                // so the status belongs to portalLicenseKey.
                int status = (int)tmp.GetStatus();



                // Unlike ValidatePortalLicense, bit 32 is a plain failure here.
                if (CheckStatusCode(status, 8) || CheckStatusCode(status, 16) || CheckStatusCode(status, 32) || CheckStatusCode(status, 256) ||
                    CheckStatusCode(status, 128))
                {
                    ret = false;
                }
                else if (CheckStatusCode(status, 4))
                {
                    if (CheckStatusCode(status, 64))
                    {
                        ret = false;
                    }
                    else
                    {
                        ret = true;
                    }
                }
                else if (CheckStatusCode(status, 512))
                {
                    // 512 is accepted as valid here, whereas ValidateLicense(string, ...) reports
                    // it as needing activation and returns false.
                    ret = true;
                }
                else if (CheckStatusCode(status, 2))
                {
                    ret = true;
                }
            }
            catch
            {
            }
            // Any exception, including one raised while configuring the temporary object, yields
            // false.
            return ret;
        }


        /// <summary>
        /// Validates the Portal license with custom PublicKey, ActivationKey and EncryptionKeys
        /// </summary>
        /// <param name="portalActivationKey"></param>
        /// <param name="portalComputerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="allowOlderRelease">Set to true if you wish to also validate a license key against the Affiliates Portal</param>
        /// <param name="requiresActivation"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ValidatePortalLicense(string portalActivationKey, string portalComputerKey, string computerID, bool allowOlderRelease, out bool requiresActivation, out string errorMsg)
        {
            // Tries the current portal product (ID 11) first. Only if that fails and
            // allowOlderRelease is set does it try the older product (ID 10). When the older
            // product succeeds, requiresActivation is reported false and errorMsg empty,
            // discarding what the second call returned.
            bool ret = ValidatePortalLicense(11, "jRznsKU1id8pvQ==", "Quick License Manager Portal", "{3550514e-4d4e-4c49-8c75-000b8387ee3d}", portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg);

            if (!ret)
            {
                if (allowOlderRelease)
                {
                    bool tmp = false;
                    string errmsg = string.Empty;
                    // This call overwrites requiresActivation and errorMsg, so after a failed
                    // fallback they describe the older product, not the first attempt.
                    ret = ValidatePortalLicense(10, "FFUQvQJ8FTrUFg==", "Quick License Manager Affiliates Portal", "{E0C7AE8C-9443-465B-A1F3-654F0C1ADA66}", portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg);
                    if (ret)
                    {
                        requiresActivation = tmp;
                        errorMsg = errmsg;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// To save initial internet connectivity and validation, use this function validate to determine
        /// if you a product property is present or not.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public IQlmProductProperty GetProductProperty(string activationKey, string category, string property)
        {
            // Fetches all product properties of activationKey from the server and returns the one
            // matching category and property. The result is null for an empty key, an empty reply
            // or an exception.
            IQlmProductProperty ret = null;

            if (!string.IsNullOrEmpty(activationKey))
            {
                try
                {
                    // Only proxy settings, version, encryption key and URL are set; no product or
                    // public key is defined before the property list is fetched.
                    QlmLicense tmp = new QlmLicense(DefineProductNs: false);
                    CopyQlmSdkPropsFromLicense(tmp);
                    tmp.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                    tmp.Version = __versionNumber;
                    tmp.CommunicationEncryptionKey = _cachekey;
                    tmp.DefaultWebServiceUrl = CS_APSTRING;
                    string outStr;
                    // An empty URL argument is passed, as in the other server calls in this file,
                    // and the XML is parsed with QlmProductProperties.Deserialize.
                    string xmlString = tmp.GetProductProperties(string.Empty, activationKey, out outStr);
                    if (!string.IsNullOrEmpty(xmlString))
                    {
                        var pp = new QlmProductProperties();
                        pp.Deserialize(xmlString);
                        ret = pp.GetProperty(category, property);
                    }
                }
                catch { }
            }

            return ret;
        }

        public int GetIntProductProperty(string activationKey, string category, string property, int defaultValue)
        {
            // Returns defaultValue when the property is missing or the cast to int throws.
            int ret = defaultValue;
            var pp = GetProductProperty(activationKey, category, property);
            if (pp != null)
            {
                try
                {
                    ret = (int)pp.PropValue;
                }
                catch { }
            }

            return ret;
        }

        /// <summary>
        /// Validates the Portal license with custom PublicKey, ActivationKey and EncryptionKeys
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="publicKey"></param>
        /// <param name="productName"></param>
        /// <param name="guid"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ValidatePortalLicense(int productID, string publicKey, string productName, string guid, string portalActivationKey, string portalComputerKey, string computerID, out bool requiresActivation, out string errorMsg)
        {
            // Validates one portal key with a fresh QlmLicense defined from the given product ID,
            // public key, name and GUID, with server-side validation on. A locally valid result is
            // then re-checked on the server. requiresActivation is set in several cases below,
            // including a recent expiry, a key mismatch on the server, or changes reported by the
            // server.
            bool ret = false;
            errorMsg = string.Empty;
            requiresActivation = false;
            // forceValidate marks results that are valid locally but still need the server
            // re-check.
            bool forceValidate = false;

            try
            {
                QlmLicense tmp = new QlmLicense(DefineProductNs: false);
                CopyQlmSdkPropsFromLicense(tmp);
                tmp.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                tmp.Version = __versionNumber;
                tmp.DefineProduct(productID, productName, QLM_SDK_MAJOR_VERSION, QLM_SDK_MINOR_VERSION, string.Empty, guid);

                // RSA Public Key
                tmp.PublicKey = publicKey;

                // General
                tmp.BackwardCompatible = false; // For compatibility with QLM License Engine v1.xx

                tmp.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;


                // SDK Communication Properties
                tmp.CommunicationEncryptionKey = _cachekey;

                tmp.DefaultWebServiceUrl = CS_APSTRING;

                tmp.TryDecryptKeysFirst = true;

                tmp.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;

                // Server-Side Validation
                tmp.PublishAnalytics = false;
                tmp.ValidateOnServer = true;
                tmp.ApplicationVersion = GetEntryAssemblyExe();

                // Applies SimulatedDateTime to the temporary object when one has been set.
                SetSimulatedDateTimeOnObject(tmp);

                string portalKey;
                // For example, ("AK", "") validates AK and ("AK", "CK") validates CK; the later
                // server check still receives both keys.
                if (string.IsNullOrEmpty(portalComputerKey))
                {
                    portalKey = portalActivationKey;
                }
                else
                {
                    portalKey = portalComputerKey;
                }

                errorMsg = tmp.ValidateLicenseEx2(portalKey, computerID, true, true);
                int status = (int)tmp.GetStatus();

                // Unlike ValidateLicense(string, ...), bit 32 is not in this failure group; it
                // reaches the branch below that sets requiresActivation.
                if (CheckStatusCode(status, 8) || CheckStatusCode(status, 16) || CheckStatusCode(status, 256) ||
                    CheckStatusCode(status, 128))
                {
                    ret = false;
                }
                else if (CheckStatusCode(status, 4))
                {
                    if (CheckStatusCode(status, 64))
                    {
                        // Grace window: an expiry less than 24 hours before UtcNow still counts as
                        // valid. Expired 10 hours ago gives 10 h < 24 h, so the result is true; 30
                        // hours ago gives false. requiresActivation is set either way.
                        if (DateTime.UtcNow - tmp.ExpiryDate < TimeSpan.FromHours(24))
                        {
                            ret = true; // Major hack. Pretend key is valid, then call server to reactivate.
                        }
                        else
                        {
                            ret = false;
                        }
                        requiresActivation = true;
                    }
                    else
                    {
                        ret = true;
                        // Only a fully valid result (bit 4 without 64, or bit 2 alone) triggers
                        // the server re-check below; the expired, 32 and standalone 512 outcomes
                        // skip it.
                        forceValidate = true;
                        // Reactivate sometimes due to license update
                        if (CheckStatusCode(status, 512))
                        {
                            requiresActivation = true;
                        }
                    }
                }
                else if (CheckStatusCode(status, 32))
                {
                    // Bit 32 fails locally but sets requiresActivation so the caller can
                    // reactivate; no server check follows.
                    ret = false;
                    requiresActivation = true;
                }
                else if (CheckStatusCode(status, 512))
                {
                    // 512 without bit 4 is treated as valid with activation requested, and skips
                    // the server check.
                    ret = true;
                    requiresActivation = true;
                }
                else if (CheckStatusCode(status, 2))
                {
                    ret = true;
                    forceValidate = true;
                }

                if (forceValidate)
                {
                    // For Affiliates Portal let's try one last attempt
                    ILicenseInfo tmpLicense = new LicenseInfo();
                    tmp.ValidateOnServer = true;
                    // The server call writes its error code and message into the instance fields,
                    // so AddLicense and AnalyticsUpdateLastAccessedDate see them afterwards. A
                    // refusal makes the result false and replaces errorMsg with the server
                    // message.
                    if (!tmp.ValidateLicenseOnServerEx2(string.Empty, portalActivationKey, portalComputerKey, computerID, System.Environment.MachineName, false, ref tmpLicense, out this._eServerErrorCode, out this._sServerMessage))
                    {
                        if (this._eServerErrorCode == EServerErrorCode.License_ComputerKeyMismatch || this._eServerErrorCode == EServerErrorCode.License_NotActivatedOnServer)
                        {
                            // Reactivate the license key. This happens when the user moves from one license key binding to another. For instance, from MotherboardBiosUuid to MachineName.
                            requiresActivation = true;
                        }
                        errorMsg = this._sServerMessage;
                        ret = false;
                    }

                    // With no server error, requiresActivation becomes true if the server reports
                    // a new expiry date, new features, or a seat count other than -1.
                    if (this._eServerErrorCode == EServerErrorCode.NoError && !requiresActivation)
                    {
                        // License updated from server
                        requiresActivation = (tmpLicense.NewExpiryDate != DateTime.MinValue || !string.IsNullOrEmpty(tmpLicense.NewFeatures) || (tmpLicense.NewFloatingSeats != -1));
                    }
                }
            }
            catch
            {
            }
            return ret;
        }

        public bool ActivatePortalLicense(string portalLicenseKey, string computerID, string computerName, ref ILicenseInfo licenseInfo)
        {
            // Activates portalLicenseKey for product 11 against the given computer ID and name,
            // marking the machine as VM or PC. The result is true only if ParseResults accepts the
            // reply; the parsed data goes into licenseInfo, and an exception yields false.
            bool ret = false;
            try
            {
                QlmLicense tmp = new QlmLicense(DefineProductNs: false);
                CopyQlmSdkPropsFromLicense(tmp);
                tmp.Version = __versionNumber;
                // Logs only the proxy flags and host, not the credentials.
                QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 45, CS_EventID, $"ActivatePortalLicense: Connection Parameters. UseProxy: {tmp.UseProxyServer}, UseProxyHost: {tmp.UseProxyHost}, ProxyHost: {tmp.ProxyHost}");

                tmp.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                tmp.DefineProduct(11, "Quick License Manager Portal", QLM_SDK_MAJOR_VERSION, QLM_SDK_MINOR_VERSION, string.Empty, "{3550514e-4d4e-4c49-8c75-000b8387ee3d}");

                // RSA Public Key
                tmp.PublicKey = "jRznsKU1id8pvQ==";

                // General
                tmp.BackwardCompatible = false; // For compatibility with QLM License Engine v1.xx

                tmp.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;


                // SDK Communication Properties
                tmp.CommunicationEncryptionKey = _cachekey;

                tmp.DefaultWebServiceUrl = CS_APSTRING;

                tmp.TryDecryptKeysFirst = true;

                tmp.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;

                // Server-Side Validation
                tmp.PublishAnalytics = false;

                tmp.ApplicationVersion = GetEntryAssemblyExe();

                SetSimulatedDateTimeOnObject(tmp);

                string licenseData = string.Empty;
                var hw = new QlmHardware();
                // The VM/PC flag is detected on each call with a fresh QlmHardware.
                EComputerType computerType = hw.RunningOnVM() ? EComputerType.VM : EComputerType.PC;
                // tmp.Version, set from __versionNumber above, is sent as the version; the
                // activation reply comes back as XML in licenseData.
                tmp.ActivateLicenseForUserEx3(string.Empty, portalLicenseKey, string.Empty, computerID, computerName, tmp.Version, string.Empty, string.Empty, computerType, true, false, out licenseData);
                string strStatus = string.Empty;
                string strKey = string.Empty;
                string description = string.Empty;

                string useData = string.Empty;
                // The parse message in useData is not returned to the caller.
                if (tmp.ParseResults(licenseData, ref licenseInfo, ref useData))
                {
                    ret = true;
                }
            }
            catch
            {

            }
            return ret;
        }

        public bool ActivateExtensionLicense(string licenseKey, int productID, int majorVersion, int minorVersion, string publicKey, string computerID, string computerName, out string computerKey, out string errorMsg)
        {
            // Follows the same activation flow as ActivatePortalLicense, but for a caller-supplied
            // extension product, and returns only the new computer key. On an exception, both outs
            // stay empty and the result is false.
            bool ret = false;
            errorMsg = string.Empty;
            computerKey = string.Empty;
            try
            {
                QlmLicense tmp = new QlmLicense(DefineProductNs: false);
                CopyQlmSdkPropsFromLicense(tmp);
                tmp.Version = __versionNumber;
                QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 45, CS_EventID, $"ActivatePortalLicense: Connection Parameters. UseProxy: {tmp.UseProxyServer}, UseProxyHost: {tmp.UseProxyHost}, ProxyHost: {tmp.ProxyHost}");

				tmp.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                // No GUID is passed for extension products, whereas the portal products pass a
                // fixed GUID.
                tmp.DefineProduct(productID, "QLM Extension", majorVersion, minorVersion, string.Empty, string.Empty);
                                            
                // RSA Public Key
                tmp.PublicKey = publicKey;

                // General
                tmp.BackwardCompatible = false; // For compatibility with QLM License Engine v1.xx

                tmp.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;

                // SDK Communication Properties
                tmp.CommunicationEncryptionKey = _cachekey;

                tmp.DefaultWebServiceUrl = CS_APSTRING;

                tmp.TryDecryptKeysFirst = true;

                tmp.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;

                // Server-Side Validation
                tmp.PublishAnalytics = false;

                SetSimulatedDateTimeOnObject(tmp);

                string licenseData = string.Empty;
                var hw = new QlmHardware();
                EComputerType computerType = hw.RunningOnVM() ? EComputerType.VM : EComputerType.PC;
                tmp.ActivateLicenseForUserEx3(string.Empty, licenseKey, string.Empty, computerID, computerName, tmp.Version, string.Empty, string.Empty, computerType, true, false, out licenseData);
                ILicenseInfo licenseInfo = new LicenseInfo();
                string strStatus = string.Empty;
                string strKey = string.Empty;
                // errorMsg receives the ParseResults message directly.
                if (tmp.ParseResults(licenseData, ref licenseInfo, ref errorMsg))
                {
                    computerKey = licenseInfo.ComputerKey;
                    ret = true;
                }
            }
            catch
            {

            }
            return ret;
        }

        /// <summary>
        /// Validates a Extension License. 
        /// This API does not display UI messages.
        /// 
        /// Internally, this function will call ValidateOnServer to check for server-side messages.
        /// If it detects that the server license is updated or that the key must be reactivated, it reactivates the license key.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="licenseInfo"></param>
        /// <returns></returns>
        public bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo, out QlmLicense _license)
        {
            // ret starts true, and the bit-4 and bit-2 branches below leave it unchanged, so those
            // outcomes count as valid unless the server check or reactivation says otherwise.
            bool ret = true;
            string errorMsg = string.Empty;
            licenseInfo = new LicenseInfo();
            _license = null;

            // At least one key is required; when both are empty, the error goes into
            // licenseInfo.ErrorMessage and _license stays null.
            if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
            {
                // For example, productID 5 with version 2.1 gives "(5:21)", because major and
                // minor are joined without a separator.
                licenseInfo.ErrorMessage = $"No license key was specified for the QLM Extension ({productID}:{majorVersion}{minorVersion})";
                return false;
            }
            else
            {
                licenseInfo.ActivationKey = activationKey;
                licenseInfo.ComputerKey = computerKey;
            }

            bool forceValidate = false;

            bool reactivate = false;
            try
            {
                // Conenct with Portal to validate the user
                _license = new QlmLicense(DefineProductNs: false);
                // The object is handed back through _license, so the caller keeps a configured
                // instance even when validation fails, as long as construction succeeded.
                _license.Version = __versionNumber;
                CopyQlmSdkPropsFromLicense(_license);
                QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 85, CS_EventID, $"ValidateExtensionLicense: Connection Parameters. UseProxy: {_license.UseProxyServer}, UseProxyHost: {_license.UseProxyHost}, ProxyHost: {_license.ProxyHost}");

                _license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                _license.DefineProduct(productID, "QLM Extension", majorVersion, minorVersion, string.Empty, string.Empty);

                // RSA Public Key
                _license.PublicKey = publicKey;

                // General
                _license.BackwardCompatible = false; // For compatibility with QLM License Engine v1.xx

                _license.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;


                // SDK Communication Properties
                _license.CommunicationEncryptionKey = _cachekey;

                _license.DefaultWebServiceUrl = CS_APSTRING;

                _license.TryDecryptKeysFirst = true;

                _license.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;

                // Server-Side Validation
                _license.PublishAnalytics = false;
                _license.ValidateOnServer = true;
                _license.MaxServerSideValidationFrequency = 720; // Validate with server every 30 days

                string licenseData = string.Empty;
                var hw = new QlmHardware();
                EComputerType computerType = hw.RunningOnVM() ? EComputerType.VM : EComputerType.PC;

                // Use computerKey if available, otherwise use the activation key.
                string useKey = computerKey;
                if (string.IsNullOrEmpty(useKey))
                {
                    useKey = activationKey;
                }
                errorMsg = _license.ValidateLicenseEx2(useKey, computerID, true, true);
                int status = (int)_license.GetStatus();
                // licenseInfo is filled from the first local validation; later server and
                // reactivation steps may overwrite its fields.
                licenseInfo.LicenseStatus = status;
                licenseInfo.ExpiryDate = _license.ExpiryDate;
                licenseInfo.Duration = _license.Duration;
                licenseInfo.ErrorMessage = errorMsg;

                // mt caches whether bit 512 is set; both the bit-4 branch and the standalone 512
                // branch use it.
                bool mt = CheckStatusCode(status, 512);

                // Bit 32 is excluded from this failure group; it is handled below, where it forces
                // both the server check and reactivation.
                if (CheckStatusCode(status, 8) || CheckStatusCode(status, 16) || CheckStatusCode(status, 256) ||
                    CheckStatusCode(status, 128))
                {
                    ret = false;
                }
                else if (CheckStatusCode(status, 4))
                {
                    if (CheckStatusCode(status, 64))
                    {
                        // Grace window: an expiry less than 24 hours ago keeps ret true, while one
                        // 30 hours ago sets it false. Reactivation follows in both cases.
                        if (DateTime.UtcNow - _license.ExpiryDate < TimeSpan.FromHours(24))
                        {
                            ret = true; // Major hack. Pretend key is valid, then call server to reactivate.
                        }
                        else
                        {
                            ret = false;
                        }
                        reactivate = true;
                    }
                    else
                    {
                        // Reactivate sometimes due to license update
                        if (mt)
                        {
                            // A valid key that also carries 512 skips the server check and goes
                            // straight to reactivation.
                            reactivate = true;
                        }
                        else
                        {
                            // Only a clean valid status triggers the server re-check.
                            forceValidate = true;
                        }
                    }
                }
                else if (CheckStatusCode(status, 32))
                {
                    // The final result for bit 32 comes from the reactivation reply.
                    ret = false;
                    forceValidate = true;
                    reactivate = true;
                }
                else if (mt)
                {
                    // 512 without bit 4 counts as invalid until reactivation succeeds, whereas
                    // ValidatePortalLicense returns true for the same status.
                    ret = false;
                    reactivate = true;
                }
                else if (CheckStatusCode(status, 2))
                {
                    // Bit 2 leaves ret at its initial true and asks for the server re-check.
                    forceValidate = true;
                }

                if (forceValidate)
                {
                    // For Extension Portal let's try one last attempt
                    ILicenseInfo tmpLicense = new LicenseInfo();
                    if (!_license.ValidateLicenseOnServerEx2(string.Empty, activationKey, computerKey, computerID, System.Environment.MachineName, false, ref tmpLicense, out this._eServerErrorCode, out this._sServerMessage))
                    {
                        // Only a computer-key mismatch forces reactivation here, whereas
                        // ValidatePortalLicense also reactivates on NotActivatedOnServer.
                        if (this._eServerErrorCode == EServerErrorCode.License_ComputerKeyMismatch)
                        {
                            // Reactivate the license key. This happens when the user moves from one license key binding to another. For instance, from MotherboardBiosUuid to MachineName.
                            reactivate = true;
                        }
                        // The server error code and message are copied into licenseInfo as well as
                        // into the instance fields.
                        licenseInfo.ServerErrorCode = this._eServerErrorCode;
                        licenseInfo.ErrorMessage = this._sServerMessage;
                        errorMsg = this._sServerMessage;
                        ret = false;
                    }

                    // reactivate is OR-ed so earlier reasons are kept; a new expiry, new features
                    // or a seat count from the server add one more reason.
                    if (this._eServerErrorCode == EServerErrorCode.NoError)
                    {
                        // License updated from server
                        reactivate |= (tmpLicense.NewExpiryDate != DateTime.MinValue || !string.IsNullOrEmpty(tmpLicense.NewFeatures) || (tmpLicense.NewFloatingSeats != -1));
                    }
                }

                if (reactivate)
                {
                    string licenseInfoXML;
                    // Reactivation uses activationKey, not computerKey. Its parsed reply replaces
                    // licenseInfo and sets ret, and the parse message is written into
                    // _sServerMessage.
                    _license.ReactivateLicense(string.Empty, activationKey, computerID, out licenseInfoXML);
                    ret = _license.ParseResults(licenseInfoXML, ref licenseInfo, ref this._sServerMessage);
                    // The same 24-hour grace applies to the reactivation reply: License_Expired
                    // less than a day after ExpiryDate still returns true.
                    if (licenseInfo.ServerErrorCode == EServerErrorCode.License_Expired)
                    {
                        if (DateTime.UtcNow - licenseInfo.ExpiryDate < TimeSpan.FromHours(24))
                        {
                            ret = true; // Major hack. Pretend key is valid, then call server to reactivate.
                        }
                        else
                        {
                            ret = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and are not rethrown.
                QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Error, 90, CS_EventID, $"ValidateExtensionLicense failed. Error: {ex.Message}");
            }

            return ret;
        }

        public bool ReleasePortalLicense(string portalLicenseKey, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
        {
            // Releases portalLicenseKey for product 11 on the server. The cached computerKey field
            // is cleared before any server call, so it is empty afterwards even if the release
            // fails. licenseInfo stays null only if an exception occurs before the reply is
            // parsed.
            bool ret = false;
            errorMsg = string.Empty;
            this.computerKey = string.Empty;
            licenseInfo = null;
            try
            {
                QlmLicense tmp = new QlmLicense(DefineProductNs: false);
                CopyQlmSdkPropsFromLicense(tmp);

                tmp.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                tmp.Version = __versionNumber;
                tmp.DefineProduct(11, "Quick License Manager Portal", QLM_SDK_MAJOR_VERSION, QLM_SDK_MINOR_VERSION, string.Empty, "{3550514e-4d4e-4c49-8c75-000b8387ee3d}");

                // RSA Public Key
                tmp.PublicKey = "jRznsKU1id8pvQ==";

                // General
                tmp.BackwardCompatible = false; // For compatibility with QLM License Engine v1.xx

                tmp.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;


                // SDK Communication Properties
                tmp.CommunicationEncryptionKey = _cachekey;

                tmp.DefaultWebServiceUrl = CS_APSTRING;

                tmp.TryDecryptKeysFirst = true;

                tmp.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;

                // Server-Side Validation
                tmp.PublishAnalytics = false;

                tmp.ApplicationVersion = GetEntryAssemblyExe();


                string rtrnData = string.Empty;
                tmp.ReleaseLicense(string.Empty, portalLicenseKey, computerID, out rtrnData);
                licenseInfo = new LicenseInfo();
                string swStatus = string.Empty;
                string swKey = string.Empty;

                if (tmp.ParseResults(rtrnData, ref licenseInfo, ref errorMsg))
                {
                    ret = true;
                }
            }
            catch
            {
            }

            // Exceptions are swallowed, and the result then stays false.
            return ret;
        }

        public bool ReleasePortalCAL(string portalCAL, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
        {
            // Follows the same release flow as ReleasePortalLicense, but for the CAL product (ID
            // 12) with its own GUID and public key; it also clears the cached computerKey first.
            bool ret = false;
            errorMsg = string.Empty;
            this.computerKey = string.Empty;
            licenseInfo = null;
            try
            {
                QlmLicense tmp = new QlmLicense(DefineProductNs: false);
                CopyQlmSdkPropsFromLicense(tmp);

                tmp.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                tmp.Version = __versionNumber;
                tmp.DefineProduct(12, "Quick License Manager Portal CALs", QLM_SDK_MAJOR_VERSION, QLM_SDK_MINOR_VERSION, string.Empty, "{a7b13813-d223-48e8-8985-02b6516180ab}");

                // RSA Public Key
                tmp.PublicKey = "N1GqsVILoVNCBA==";

                // General
                tmp.BackwardCompatible = false; // For compatibility with QLM License Engine v1.xx

                tmp.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;


                // SDK Communication Properties
                tmp.CommunicationEncryptionKey = _cachekey;

                tmp.DefaultWebServiceUrl = CS_APSTRING;

                tmp.TryDecryptKeysFirst = true;

                tmp.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;

                // Server-Side Validation
                tmp.PublishAnalytics = false;

                tmp.ApplicationVersion = GetEntryAssemblyExe();


                string rtrnData = string.Empty;
                tmp.ReleaseLicense(string.Empty, portalCAL, computerID, out rtrnData);
                licenseInfo = new LicenseInfo();
                string swStatus = string.Empty;
                string swKey = string.Empty;

                if (tmp.ParseResults(rtrnData, ref licenseInfo, ref errorMsg))
                {
                    ret = true;
                }
            }
            catch
            {
            }

            return ret;
        }

        private static string TrimKey(string orig)
        {
            // Strips tabs, newlines, spaces, semicolons and commas from both ends only, so " K1;"
            // becomes "K1" while inner separators stay. A null input throws inside the try and is
            // returned unchanged as null.
            string key = orig;
            try
            {
                char[] toTrim = { '\t', '\n', ' ', ';', ',' };
                key = orig.Trim(toTrim);
            }
            catch { }
            return key;
        }

        public static void ExtractPortalLicenses(string portalLicenseKey, out string activationKey, out string computerKey)
        {
            // Splits "PAK|CK" into activation and computer keys. With three parts and an empty
            // middle, "A||C" yields A and C. portalLicenseKey must not be null, because Contains
            // is called on it outside any try.
            activationKey = string.Empty;
            computerKey = TrimKey(portalLicenseKey);

            // If we have a portal activation key AND a computer key
            char[] seps = { '|' };
            // Only the first three parts are read, so "A|B|C|D" ignores D.
            if (portalLicenseKey.Contains("|"))
            {
                string[] valPair = portalLicenseKey.Split(seps);
                if (valPair != null && valPair.Length > 1)
                {
                    activationKey = TrimKey(valPair[0]);
                    computerKey = TrimKey(valPair[1]);

                    // This is for backward compatibility with our existing deployed Portal where PortalLicenseKey was 
                    // PAK:no|CK:CK|PAK:CK
                    // Now it is PAK:no|CK:CK
                    if (valPair.Length > 2 && string.IsNullOrEmpty(computerKey))
                    {
                        computerKey = TrimKey(valPair[2]);
                    }
                }
            }
            else
            {
                // Without a pipe, the single key serves as both activation and computer key, so
                // callers that prefer the computer key still use it.
                activationKey = computerKey;
            }
        }

        /// <summary>
        /// Used when there are multiple portal license keys, each pair separated by a semi-colon and the first part of the pair separated by a comma. Ex.
        /// PAK1|CK1;PAK2|CK2;PAK3|CK3;
        /// OR
        /// PAK1,CK1;PAK2,CK2;PAK3,CK3;
        /// </summary>
        /// <param name="portalLicenseKeys"></param>
        /// <returns></returns>
        public static List<ILicenseInfo> ConvertPortalUserLicensesFromCsvToList(string portalLicenseKeys)
        {
            // "A1|C1;A2|C2;" gives two entries, and RemoveEmptyEntries drops the empty piece after
            // the trailing semicolon. A null string throws.
            List<ILicenseInfo> portalLicenses = new List<ILicenseInfo>();
            char[] csvSeparator = { ',', ';' };
            string[] portalLicenseKeyPairs = portalLicenseKeys.Split(csvSeparator, StringSplitOptions.RemoveEmptyEntries);
            foreach (string keyPair in portalLicenseKeyPairs)
            {
                string pak, ck;
                ExtractPortalLicenses(keyPair, out pak, out ck);
                ILicenseInfo lic = new LicenseInfo();
                lic.ActivationKey = pak;
                lic.ComputerKey = ck;
                portalLicenses.Add(lic);
            }

            return portalLicenses;
        }

        /// <param name="licenseInfoList">a LicenseInfo reference to let us know if we need to update any keys</param>
        /// <returns></returns>
        public static string ConvertPortalUserLicensesFromListToCsv(List<ILicenseInfo> licenseInfoList, bool skipInvalidLicenses)
        {
            // Each entry becomes "AK|CK;" with a trailing semicolon, the format
            // ConvertPortalUserLicensesFromCsvToList and ActivatePortalCALs read back. An empty
            // list gives an empty string.
            string portalLicenses = string.Empty;
            foreach (var li in licenseInfoList)
            {
                // Skipped entries simply vanish from the string; no placeholder is written.
                if (skipInvalidLicenses && li.Status == QlmLicenseLib.ReturnStatus.Error)
                {
                    continue;
                }
                portalLicenses += $"{li.ActivationKey}|{li.ComputerKey};";
            }

            return portalLicenses;
        }

        /// <summary>
        /// Validates the Portal using a CSV list of sea separated activation keys and computer keys:
        /// PAK1|CK1;PAK2|CK2;PAK3|CK3;
        /// OR
        /// PAK1,CK1;PAK2,CK2;PAK3,CK3;
        /// </summary>
        /// <param name="portalLicenseKeys"></param>
        /// <returns></returns>
        public bool ValidatePortalCALs(List<ILicenseInfo> portalLicenseKeys, string computerID, out int numLicenses, out bool requiresActivation, out string keysToReactivate, out string errorMsg)
        {
            // Validates each CAL with one shared QlmLicense for product 12. For a non-empty list,
            // ret is set true before the loop, and any failing key makes it false for good, since
            // the ret &= true lines never change it. numLicenses sums NumberOfLicenses of keys
            // counted as valid, and keysToReactivate collects "AK;" entries.
            bool ret = false;
            requiresActivation = false;
            errorMsg = string.Empty;
            keysToReactivate = string.Empty;
            numLicenses = 0;
            char[] csvSeparator = { ',', ';' };

            bool forceValidate = false;
            // A null or empty list returns false with all outs at their defaults.
            if (portalLicenseKeys == null || portalLicenseKeys.Count == 0)
            {
                return false;
            }

            try
            {
                QlmLicense tmp = new QlmLicense(DefineProductNs: false);
                CopyQlmSdkPropsFromLicense(tmp);
                tmp.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                tmp.Version = __versionNumber;
                // The CAL product definition and public key are shared by ValidatePortalCALs,
                // ActivatePortalCALs and ReleasePortalCAL.
                tmp.DefineProduct(12, "Quick License Manager Portal CALs", QLM_SDK_MAJOR_VERSION, QLM_SDK_MINOR_VERSION, string.Empty, "{a7b13813-d223-48e8-8985-02b6516180ab}");

                // RSA Public Key
                tmp.PublicKey = "N1GqsVILoVNCBA==";

                // General
                tmp.BackwardCompatible = false; // For compatibility with QLM License Engine v1.xx

                tmp.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;


                // SDK Communication Properties
                tmp.CommunicationEncryptionKey = _cachekey;

                tmp.DefaultWebServiceUrl = CS_APSTRING;

                tmp.TryDecryptKeysFirst = true;

                tmp.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;

                // Server-Side Validation
                tmp.PublishAnalytics = false;
                tmp.ValidateOnServer = true;
                tmp.MaxServerSideValidationFrequency = 720; // Validate with server every 30 days

                tmp.ApplicationVersion = GetEntryAssemblyExe();

                SetSimulatedDateTimeOnObject(tmp);

                ret = true;
                foreach (var pak in portalLicenseKeys)
                {
                    string key;
                    // Use computerKey if available, otherwise use the activation key.
                    if (string.IsNullOrEmpty(pak.ComputerKey))
                    {
                        key = pak.ActivationKey;
                    }
                    else
                    {
                        key = pak.ComputerKey;
                    }
                    // forceValidate is reset for each key, so one key's server check does not
                    // carry over to the next.
                    forceValidate = false;

                    // errorMsg is overwritten on every iteration, so after the loop it holds the
                    // message from the last key or the last server refusal.
                    errorMsg = tmp.ValidateLicenseEx2(key, computerID, true, true);
                    int status = (int)tmp.GetStatus();
                    bool mt = CheckStatusCode(status, 512);

                    // Failure bits set ret false for the whole batch, but the loop continues, so
                    // numLicenses and keysToReactivate still reflect the remaining keys.
                    if (CheckStatusCode(status, 8) || CheckStatusCode(status, 16) || CheckStatusCode(status, 256) ||
                        CheckStatusCode(status, 128))
                    {
                        ret = false;
                    }
                    else if (CheckStatusCode(status, 4))
                    {
                        if (CheckStatusCode(status, 64))
                        {
                            // Within the 24-hour grace window, the expired key's licenses still
                            // count toward numLicenses, but the key is also queued for
                            // reactivation.
                            if (DateTime.UtcNow - tmp.ExpiryDate < TimeSpan.FromHours(24))
                            {
                                ret &= true; // Major hack. Pretend key is valid, then call server to reactivate.
                                numLicenses += tmp.NumberOfLicenses;
                            }
                            else
                            {
                                ret = false;
                            }
                            requiresActivation = true;
                            keysToReactivate += $"{pak.ActivationKey};";
                        }
                        else
                        {
                            ret &= true;

                            // Reactivate sometimes due to license update
                            if (mt)
                            {
                                // A key that is valid locally but flagged 512 is queued for
                                // reactivation, and its licenses are not counted.
                                requiresActivation = true;
                                keysToReactivate += $"{pak.ActivationKey};";
                            }
                            else
                            {
                                numLicenses += tmp.NumberOfLicenses;
                                forceValidate = true;
                            }
                        }
                    }
                    else if (CheckStatusCode(status, 32))
                    {
                        // Bit 32 and a standalone 512 both fail the batch and queue the key for
                        // reactivation.
                        ret = false;
                        requiresActivation = true;
                        keysToReactivate += $"{pak.ActivationKey};";
                    }
                    else if (mt)
                    {
                        ret = false;
                        requiresActivation = true;
                        keysToReactivate += $"{pak.ActivationKey};";
                    }
                    else if (CheckStatusCode(status, 2))
                    {
                        // Bit 2 counts the key's licenses and requests the server re-check.
                        ret &= true;
                        forceValidate = true;
                        numLicenses += tmp.NumberOfLicenses;
                    }

                    if (forceValidate)
                    {
                        // For Extension Portal let's try one last attempt
                        ILicenseInfo tmpLicense = new LicenseInfo();
                        // The server check sends the pair as stored, so an empty ComputerKey is
                        // passed as empty rather than replaced by the activation key.
                        if (!tmp.ValidateLicenseOnServerEx2(string.Empty, pak.ActivationKey, pak.ComputerKey, computerID, System.Environment.MachineName, false, ref tmpLicense, out this._eServerErrorCode, out this._sServerMessage))
                        {
                            if (this._eServerErrorCode == EServerErrorCode.License_ComputerKeyMismatch || this._eServerErrorCode == EServerErrorCode.License_NotActivatedOnServer) // Should not happen at this stage, but still check for it
                            {
                                // Reactivate the license key. This happens when the user moves from one license key binding to another. For instance, from MotherboardBiosUuid to MachineName.
                                requiresActivation = true;
                                keysToReactivate += $"{pak.ActivationKey};";
                            }
                            errorMsg = this._sServerMessage;
                            // A server refusal fails the whole batch; numLicenses already includes
                            // this key's licenses, because they were added before the check.
                            ret = false;
                        }

                        if (this._eServerErrorCode == EServerErrorCode.NoError)
                        {
                            // License updated from server
                            requiresActivation |= (tmpLicense.NewExpiryDate != DateTime.MinValue || !string.IsNullOrEmpty(tmpLicense.NewFeatures) || (tmpLicense.NewFloatingSeats != -1));
                            if (requiresActivation)
                            {
                                keysToReactivate += $"{pak.ActivationKey};";
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return ret;
        }

        public static string GetErrorsFromLicenseInfoList(List<ILicenseInfo> licenseInfoList)
        {
            // Concatenates non-empty ErrorMessage values with no separator; a null list gives an
            // empty string.
            if (licenseInfoList == null) return string.Empty;
            var sb = new System.Text.StringBuilder();
            foreach (var lic in licenseInfoList)
            {
                if (!string.IsNullOrEmpty(lic.ErrorMessage))
                {
                    sb.Append(lic.ErrorMessage);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Activate the PORTAL CALs in one single cal
        /// portalCALs is a CSV string of PAK|CK;PAK|CK;PAK|CK;
        /// </summary>
        /// <param name="portalCALs"></param>
        /// <returns></returns>
        public bool ActivatePortalCALs(string portalCALs, string computerID, string computerName, ref List<ILicenseInfo> licenseInfoList)
        {
            // Activates every CAL in a "PAK|CK;" string with one shared QlmLicense for product 12
            // and appends one parsed ILicenseInfo per entry to licenseInfoList, which must be
            // non-null. The result is true if at least one activation parsed successfully.
            bool ret = false;
            char[] seps = { ',', ';' };
            if (string.IsNullOrEmpty(portalCALs))
            {
                // An empty or null CAL string counts as success and leaves the list unchanged.
                return true;
            }

            try
            {

                QlmLicense tmp = new QlmLicense(DefineProductNs: false);
                CopyQlmSdkPropsFromLicense(tmp);
                tmp.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                tmp.Version = __versionNumber;
                tmp.DefineProduct(12, "Quick License Manager Portal CALs", QLM_SDK_MAJOR_VERSION, QLM_SDK_MINOR_VERSION, string.Empty, "{a7b13813-d223-48e8-8985-02b6516180ab}");

                // RSA Public Key
                tmp.PublicKey = "N1GqsVILoVNCBA==";

                // General
                tmp.BackwardCompatible = false; // For compatibility with QLM License Engine v1.xx

                tmp.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;


                // SDK Communication Properties
                tmp.CommunicationEncryptionKey = _cachekey;

                tmp.DefaultWebServiceUrl = CS_APSTRING;

                tmp.TryDecryptKeysFirst = true;

                tmp.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;

                // Server-Side Validation
                tmp.PublishAnalytics = false;

                tmp.ApplicationVersion = GetEntryAssemblyExe();

                SetSimulatedDateTimeOnObject(tmp);

                // Both comma and semicolon separate entries, so "A1|C1;A2|C2;" yields two items
                // and the empty tail is removed.
                string[] csvData = portalCALs.Split(seps, StringSplitOptions.RemoveEmptyEntries);

                ret = false;
                foreach (string nvp in csvData)
                {
                    string pak, ck;
                    ExtractPortalLicenses(nvp, out pak, out ck);
                    // An entry like "|CK" has no activation part, so the computer key is sent
                    // instead.
                    if (string.IsNullOrEmpty(pak))
                    {
                        pak = ck;
                    }
                    // A new QlmHardware is created for each entry to detect VM or PC.
                    QlmHardware hw = new QlmHardware();
                    EComputerType computerType = hw.RunningOnVM() ? EComputerType.VM : EComputerType.PC;
                    string rtrnData = string.Empty;
                    // __versionNumber is sent directly as the version here, where the single-key
                    // activators pass tmp.Version; both hold the same value.
                    tmp.ActivateLicenseForUserEx3(string.Empty, pak, string.Empty, computerID, computerName, __versionNumber, string.Empty, string.Empty, computerType, true, false, out rtrnData);
                    ILicenseInfo li = new LicenseInfo();
                    string sStatus = string.Empty;
                    string sKey = string.Empty;

                    string useData = string.Empty;
                    // ParseResults decides success for each entry; one success is enough for a
                    // true result, and later failures do not reset it.
                    if (tmp.ParseResults(rtrnData, ref li, ref useData))
                    {
                        ret = true;
                    }
                    else
                    {
                    }
                    // Failed entries are appended too, so the list gains one item per entry
                    // processed.
                    licenseInfoList.Add(li);
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Reads all appropriate flags from the registry for logging
        /// BA_EnableDebug = Quick License DLL produces useful Debug Log. Set to 1 to enable (Default is 0).
        /// BA_LoadFromDLL = Quick License Control will load the PDB from the DLL instead of the current directory. Set to 1 to enable (Default is 0).
        /// BA_EnableVirtualRegistry = Will prevent the Manager from recording the virtual registy locations (Default is 0).
        /// BA_EnableVirtualFileSystem = Will prevent the Manager from recording the files in the virtual folders (Default is 1).
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public static void GetLoggingOptions(out bool enableBADebug, out bool loadFromDll, out bool enableVirtualRegistry, out bool enableVirtualFileSystem)
        {
            // These defaults apply when not on Windows or when reading fails; only
            // enableVirtualFileSystem defaults to true. Each flag is then read as a bool from one
            // current-user key through IsRegistryKey.GetBoolValue.
            enableBADebug = false;
            enableVirtualRegistry = false;
            enableVirtualFileSystem = true;
            loadFromDll = false;
            try
            {
                if (!OperatingSystem.IsWindows())
                {
                    return;
                }
                enableBADebug = IsRegistryKey.GetBoolValue(Microsoft.Win32.Registry.CurrentUser, "Software\\Bratelor", "BA_EnableDebug", false);
                loadFromDll = IsRegistryKey.GetBoolValue(Microsoft.Win32.Registry.CurrentUser, "Software\\Bratelor", "BA_LoadFromDLL", false);
                enableVirtualRegistry = IsRegistryKey.GetBoolValue(Microsoft.Win32.Registry.CurrentUser, "Software\\Bratelor", "BA_EnableVirtualRegistry", false);
                enableVirtualFileSystem = IsRegistryKey.GetBoolValue(Microsoft.Win32.Registry.CurrentUser, "Software\\Bratelor", "BA_EnableVirtualFileSystem", true);
            }
            catch
            {
            }
        }

		/// <summary>
        /// Adds license key and license type to QLM Admin if not already there.
        /// Also makes note of computer ID.
        /// </summary>
        /// <param name="customData1">Sets CD1. Single string that gets set in QLM Admin that you can use to your preference.</param>
        /// <param name="customData2">Sets CD2. Single string that gets set in QLM Admin that you can use to your preference.</param>
        /// <param name="customData3">Sets CD3. Single string that gets set in QLM Admin that you can use to your preference.</param>
        /// <returns></returns>
        public bool AddLicense(string customData1, string customData2, string customData3)
        {
            // Records or refreshes this installation in analytics. After any server error stored
            // in ServerErrorCode, it returns true without contacting analytics. With no known
            // install ID, AddInstallEx creates one and WriteInstallID persists it; otherwise
            // UpdateInstallEx refreshes the existing record. The version sent is that of the
            // executing assembly, which is this library.
            bool ret = false;
            if (this.ServerErrorCode != EServerErrorCode.NoError)
            {
                return true;
            }

            QlmAnalytics analytics = new QlmAnalytics(qlmLicense);
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            System.Version _version = assembly.GetName().Version;

            if (string.IsNullOrEmpty(this._installID))
            {
                // _installID acts as a cache, so storage is read only while it is empty.
                this._installID = ReadInstallID(analytics, out _);
            }

            if (string.IsNullOrEmpty(this._installID))
            {
                // The new install ID comes back through ref this._installID.
                ret = analytics.AddInstallEx(_version.ToString(), analytics.GetOperatingSystem(), System.Environment.MachineName, GetComputerID(), this.activationKey, this.computerKey, this.IsEvaluation, CS_AppName, qlmLicense.MajorVersion, qlmLicense.MinorVersion, customData1, customData2, customData3, ref this._installID);
                if (ret)
                    {
                        // A failed write makes the method return false even though the analytics
                        // record was created.
                        ret = WriteInstallID(analytics, out _);
                    }
            }
            else
            {
                // The existing record is refreshed with the same data fields, keyed by the cached
                // install ID.
                ret = analytics.UpdateInstallEx(this._installID, _version.ToString(), analytics.GetOperatingSystem(), System.Environment.MachineName, GetComputerID(), this.activationKey, this.computerKey, this.IsEvaluation, CS_AppName, qlmLicense.MajorVersion, qlmLicense.MinorVersion, customData1, customData2, customData3);
            }

            return ret;
        }

        /// <summary>
        /// EXPIRY_DATE_PLUS_X_HOURS and UNLIMITED licence keys will expire if the lastAccessedDate update hasn't been provided
        /// indicating that the SDK hasn't been loaded for a long time.
        /// </summary>
        public bool AnalyticsUpdateLastAccessedDate()
        {
            // Returns true without any call after a server error, false when no install ID can be
            // found, and otherwise the result of UpdateLastAccessedDate.
            bool ret = false;
            if (this.ServerErrorCode != EServerErrorCode.NoError)
            {
                return true;
            }

            QlmAnalytics analytics = new QlmAnalytics(qlmLicense);
            if (string.IsNullOrEmpty(this._installID))
            {
                this._installID = ReadInstallID(analytics, out _);
            }

            if (!string.IsNullOrEmpty(this._installID))
            {
                ret = analytics.UpdateLastAccessedDate(this._installID);
            }

            return ret;
        }

        private bool WriteInstallID(QlmAnalytics analytics, out string decisionLog)
        {
            decisionLog = string.Empty;
            // Writes the cached _installID, not a parameter, so _installID must be set first.
            bool ret = analytics.WriteInstallID(this._installID, out decisionLog);
            return ret;
        }

        private string ReadInstallID(QlmAnalytics analytics, out string decisionLog)
        {
            decisionLog = string.Empty;
            // The analytics store is read first. A value longer than 64 characters is passed
            // through IsLangResource.SetResource with the analytics license's communication
            // encryption key, and a non-empty result replaces it; if that result is empty or the
            // call throws, the raw value is kept.
            string iid = analytics.ReadInstallID(out decisionLog);

            // Read from encrypted key
            if (!string.IsNullOrEmpty(iid) && iid.Length > 64)
            {
                try
                {
                    string decodedVal = IsLangResource.SetResource(iid, analytics.QlmLicenseObject.CommunicationEncryptionKey, System.Text.Encoding.Unicode);
                    string altDecodedVal = IsLangResource.SetResource(iid, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), System.Text.Encoding.Unicode);
                    if (!string.IsNullOrEmpty(decodedVal))
                    {
                        iid = decodedVal;
                    }
                }
                catch { }
            }

            // Try HKCU
            if (string.IsNullOrEmpty(iid))
            {
                // The registry is tried only when analytics returned nothing, with the user hive
                // read before the machine hive.
                if (!OperatingSystem.IsWindows())
                {
                    // On non-Windows systems, an empty ID is returned without touching the
                    // registry.
                    return string.Empty;
                }

                // Check registry for Registry Keys
                string registryKey = "Software\\Bratelor\\Quick License Manager";

                try
                {
                    RegistryKey regCU = Microsoft.Win32.Registry.CurrentUser;
                    RegistryKey regCUKey = regCU.OpenSubKey(registryKey);

                    if(regCUKey != null)
                    {
                        // Returns an String of text values found in the registry key.  Useful for Last Accessed dates.
                        var regVal = regCUKey.GetValue("InstallID");
                        if (regVal != null)
                        {
                            iid = regVal.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    decisionLog += string.Format("Error getting the installID for user. Exception: {0}. ", ex.Message);
                }

                // Try HKLM
                if (string.IsNullOrEmpty(iid))
                {
                    if (!OperatingSystem.IsWindows())
                    {
                        return string.Empty;
                    }
                    try
                    {
                        RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
                        RegistryKey hklmEx = hklm.OpenSubKey(registryKey);
                        if(hklmEx != null)
                        {
                            var regVal = hklmEx.GetValue("InstallID");
                            if (regVal != null)
                            {
                                iid = regVal.ToString();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        decisionLog += string.Format("Error getting the installID for machine. Exception: {0}. ", ex.Message);
                    }
                }

                // write to encrypted key
                if (!string.IsNullOrEmpty(iid))
                {
                    // A value found in the registry is written back through analytics so the next
                    // read finds it there; the write overwrites decisionLog.
                    analytics.WriteInstallID(iid, out decisionLog);
                }
            }
            return iid;
        }

        internal void DeleteAllStoredKeys()
        {
            // Deletes stored keys from the file, registry and common-data stores in turn by
            // switching StoreKeysLocation. The finally block restores the original location even
            // if a delete throws and skips the remaining stores.
            var location = qlmLicense.StoreKeysLocation;
            try
            {
                qlmLicense.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile;
                qlmLicense.DeleteKeys();
                qlmLicense.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.ERegistry;
                qlmLicense.DeleteKeys();
                qlmLicense.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                qlmLicense.DeleteKeys();
            }
            catch
            {
            }
            finally
            {
                qlmLicense.StoreKeysLocation = location;
            }
        }

        #region Timer Functions

        /// <summary>
        /// Timer Event executed every TimerPeriod milliseconds
        /// </summary>
        /// <param name="stateInfo"></param>
        public void QlmTimerEvent(Object stateInfo)
        {
            // Always add license - uninstall will decrement
            AddLicense(string.Empty, string.Empty, string.Empty);
            // This method is the callback of the timer that Build creates when enableTimer is
            // true; it first fires after 60 seconds and then every TimerPeriod.
            AnalyticsUpdateLastAccessedDate();
            bool needsActivation = false;
            string returnMsg = string.Empty;
            // ValidateLicenseAtStartup resets and refills the cached flags, keys and server error
            // code, so a timer tick changes what IsEvaluation, LicenseExpired and ServerErrorCode
            // report.
            if (!ValidateLicenseAtStartup(GetComputerID(), QlmLicenseLib.ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg))
            {
                // Do nothing for now.
                // Called when 24 hours has passed since the previous validation with the management portal.
            }
        }

        #endregion

        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
		{
			int ret = qlmLicense.LaunchProcess(exeFilename, args, bWait, elevatedPrivileges);
			return ret;
		}


		public DateTime SimulatedDateTime
		{
			get
			{
				return _simulatedDateTime;
			}
			set
			{
				// The value takes effect for temporary objects configured after it is set;
				// DateTime.MinValue means it is not applied.
				_simulatedDateTime = value;
			}
		}

		private void SetSimulatedDateTimeOnObject(QlmLicense l)
		{
			// With DateTime.MinValue, the temporary object's own SimulatedDateTime is left as it
			// is.
			if (_simulatedDateTime != DateTime.MinValue)
			{
				l.SimulatedDateTime = _simulatedDateTime;
			}
		}

		private static string CreateLicenseCollectionItem(string portalLicenseKey, string computerKey)
		{
			// Builds one "PAK|CK;" entry, the same format ConvertPortalUserLicensesFromListToCsv
			// writes.
			string license = $"{portalLicenseKey}|{computerKey};";
			return license;
		}

        public static int QlmMajorVersion
        {
            // Static, so the version is available without constructing a LicenseCheck.
            get { return QLM_TORBEREL_MAJOR_VERSION; }
        }

        public static int QlmMinorVersion
        {
            get { return QLM_TORBEREL_MINOR_VERSION; }
        }

        public string QlmCustomerSiteUrl
        {
            get
            {
                return CS_APSTRING_CUSTOMER_SITE;
            }
        }

        public EServerErrorCode ServerErrorCode
        {
            get
            {
                // Written by the server validation calls in this class. AddLicense and
                // AnalyticsUpdateLastAccessedDate return early whenever it is not NoError, and
                // setting it back to NoError re-enables them.
                return this._eServerErrorCode;
            }
            set
            {
                this._eServerErrorCode = value;
            }
        }

        public bool NoLicenseKeyFound
        {
            get
            {
                // Reset to false at the start of each ValidateLicenseAtStartup run and set true
                // there when no activation key can be found.
                return _bNoLicenseKeyFound;
            }
            set
            {
                _bNoLicenseKeyFound = value;
            }
        }
    }
}
