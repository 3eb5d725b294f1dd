/*
 * Gates license validation behind a debugger check and validates portal, client-portal and SDK
 * license keys. DetectDebugger combines native Windows checks, the managed debugger flag and a
 * case-insensitive match of the process's main module name against allowed and disallowed IDE
 * lists. The validation methods run their license checks only when it returns true, and otherwise
 * report success. Failures are logged, then either thrown as QlmExceptionDebugger or turned into
 * an error response, depending on the caller's throwException flag. FetchServerInfo fetches the
 * server license key over one of two transports and caches a passed check in serverLicenseValid;
 * smaller helpers cover Windows file-trust checks, URL fallback, feature strings and event
 * logging.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;


namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true when a debugger or a disallowed IDE is seen, which is what triggers license
        /// validation in the methods below. An allowed IDE overrides everything and yields false
        /// even with a debugger attached. macOS is not in the early-return list, so there only
        /// Debugger.IsAttached and the module-name lists decide.
        /// </summary>
        private bool DetectDebugger()
        {
            var localDebuggerPresent = false;
            var remoteDebuggerPresent = false;
            // Mobile and Linux platforms are never treated as debugged, so callers skip their
            // license checks there.
            if (OperatingSystem.IsIOS() || OperatingSystem.IsAndroid() || OperatingSystem.IsLinux())
            {
                return false;
            }
            if (OperatingSystem.IsWindows())
            {
                localDebuggerPresent = IsDebuggerPresent();
            }

            bool debugging = Debugger.IsAttached;

            Process proc = Process.GetCurrentProcess();
            if (OperatingSystem.IsWindows())
            {
                // The remote-debugger flag feeds the log entry below but not the returned result.
                CheckRemoteDebuggerPresent(proc.Handle, ref remoteDebuggerPresent);
            }

            QlmLicense.LogEvent(8, 89, "QlmLicense", string.Format("localDebuggerPresent:{0} isDebuggerPresent:{1} checkRemoteDebugger:{2}", localDebuggerPresent, debugging, remoteDebuggerPresent));
            // Checked after logging so the three flags are recorded even when an allowed IDE
            // suppresses detection.
            if (IsAllowedIdeRunning())
                return false;

            // Without a native or managed debugger the result falls back to the disallowed-IDE
            // name match; with either one present, true is returned.
            if ((localDebuggerPresent | debugging) == false)
                return IsDisallowedIdeRunning();

            return true;
        }

        /// <summary>
        /// Checks whether the current process is one of the disallowed IDE environments.
        /// </summary>
        /// <returns>True if the current module is a disallowed IDE environment.</returns>
		private bool IsDisallowedIdeRunning()
		{
			// Any exception, such as access to MainModule being refused, is swallowed and counts
			// as no match.
			try
			{
				Process p = Process.GetCurrentProcess();
				if (p == null)
					return false;
                string fileName = p.MainModule.ModuleName;

				string[] modules = IDE_ENVIRONMENTS;
				int i = 0;
				while (i < modules.Length)
				{
					// Whole-name comparison ignoring case; a partial name or a full path does not
					// match.
					if (String.Compare(modules[i], fileName, true) == 0)
					{
						return true;
					}
					i += 1;
				}
			}
			catch
			{
			}
			return false;
		}

        /// <summary>
        /// Mirrors IsDisallowedIdeRunning against the allowed list, logging the checked module name
        /// and any match; errors yield false so detection carries on.
        /// </summary>
        private bool IsAllowedIdeRunning()
		{
            try
            {
                Process p = Process.GetCurrentProcess();
                if (p == null)
                    return false;
                string fileName = p.MainModule.ModuleName;

                LogEvent(8, 108, AssemblyInfo.EventLogSource, string.Format("Checking allowed IDE environments for module {0}", fileName));
                foreach (string moduleName in ALLLOWED_IDE_ENVIRONMENTS)
                {
                    if (string.Compare(moduleName, fileName, true) == 0)
                    {
                        LogEvent(8, 651, AssemblyInfo.EventLogSource, "ApplicationDebuggingAllowed disabled because module matches " + moduleName);
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
		}

        /// <summary>
        /// Runs the default license check only when DetectDebugger reports a debugger, throwing
        /// QlmExceptionDebugger with the check's error text on failure; otherwise it does nothing.
        /// </summary>
        private void CheckLicenseOrThrow()
        {
            if (DetectDebugger())
            {
                string errMsg = string.Empty;
                QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck();
                if (licenseCheck.ValidateLicense(ref errMsg) == false)
                    throw new QlmExceptionDebugger(errMsg);
            }
        }

        /// <summary>
        /// The bool result is discarded, so failure reaches the caller only as the exception raised
        /// because throwException is true.
        /// </summary>
        internal void ValidateLicenseOrThrow(string webServiceUrl)
        {
            string errorMessage;
            ValidateLicense2(webServiceUrl, true, out errorMessage);   
        }

        /// <summary>
        /// Returns true without any license check when no debugger is detected. With no SDK
        /// license, the machine's portal license must validate and have its basic feature enabled.
        /// With an SDK license, ValidateSdkLicense decides and throws on failure regardless of
        /// throwException, leaving the result true when it passes.
        /// </summary>
        internal bool ValidateLicense2(string webServiceUrl, bool throwException, out string errorMessage)
        {
            bool serverValid = true;
            errorMessage = string.Empty;
            if (DetectDebugger())
            {
                QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck();
                if (string.IsNullOrEmpty(this.sdkLicense))
                {
                    if (licenseCheck.ValidateLicense(ref errorMessage))
                    { 
                        serverValid = licenseCheck.IsBasicFeatureEnabled();
                        if (serverValid == false)
                        {
                            LogEvent(1, 90, AssemblyInfo.EventLogSource, errorMessage);
                            // The license check's own message comes first, followed by the
                            // formatted key and computer ID.
                            errorMessage = errorMessage + string.Format(Resources.Res_PortalLicenseNotValidAgainstLicenseServerLicenseKey_LicenseKey_ComputerID_ComputerID, licenseCheck.LicenseKey, QLM.Internal.LicenseCheck.GetComputerID());
                            if (throwException)
                                throw new QlmExceptionDebugger(errorMessage);
                            else
                            {
                                // Build a response so in client code you can check error status
                                ConstructErrorResponse(errorMessage, null, webServiceUrl);
                            }
                        }
                        else
                        {
                            LogEvent(8, 91, AssemblyInfo.EventLogSource, "Portal license validated against the license server.");
                        }
                    }
                    else
                    {
                        // The message is rebuilt here; the check's own text survives only when a
                        // key exists, appended after the key and computer ID.
                        if (string.IsNullOrEmpty(licenseCheck.LicenseKey))
                            errorMessage = string.Format("The portal license key is not set.");
                        else
                            errorMessage = string.Format("The portal license key {0} is not valid for computer {1}. {2}", licenseCheck.LicenseKey, QLM.Internal.LicenseCheck.GetComputerID(), errorMessage);

                        LogEvent(1, 92, AssemblyInfo.EventLogSource, errorMessage);
                        serverValid = false;
                        if (throwException)
                            throw new QlmExceptionDebugger(errorMessage);

                        // Build a response so in client code you can check error status
                        ConstructErrorResponse(errorMessage, null, webServiceUrl);
                    }
                }
                else
                {
                    ValidateSdkLicense(licenseCheck, ref errorMessage);
                }
            }
            return serverValid;
        }

        /// <summary>
        /// Treats the SDK key as verified when validation succeeds or reports forced, then also
        /// requires the advanced feature. Any failure throws; the logged message names the SDK key
        /// while the thrown one does not, and both get the validator's text appended when it is
        /// non-empty.
        /// </summary>
        private void ValidateSdkLicense(QLM.Internal.LicenseCheck licenseCheck, ref string errorMsg)
		{
            string logDescription = null;
            string errorMessage = null;
			bool ok = false;
            bool forced;
            bool sdkLicenseVerified = licenseCheck.ValidateLicense(this.sdkLicense, out forced, ref errorMsg) | forced;

            if (sdkLicenseVerified == true)
            {
                ok = licenseCheck.IsAdvancedFeatureEnabled();
            }

            if (ok == false)
			{
                errorMessage = string.Format(Resources.Res_PortalLicenseNotValidAgainstLicenseServerLicenseKey_LicenseKey, this.sdkLicense);
                logDescription = string.Format(Resources.Res_InvalidPortalLicenseKey);
                if (string.IsNullOrEmpty(errorMsg) == false)
                {
                    logDescription += errorMsg;
                    errorMessage += errorMsg;
                }

                LogEvent(1, 51, AssemblyInfo.EventLogSource, errorMessage);

                throw new QlmExceptionDebugger(logDescription);
			}
		}

        /// <summary>
        /// Same pattern as ValidateLicenseOrThrow, but for the client portal, whose check requires
        /// the enterprise feature.
        /// </summary>
        internal void ValidateServerLicenseOrThrow(string webServiceUrl)
        {
            string errorMessage;
            ValidateServerLicense(webServiceUrl, true, out errorMessage);
        }

        /// <summary>
        /// Same flow as ValidateLicense2, except that the enterprise feature is required and
        /// messages and event IDs refer to the client portal.
        /// </summary>
        internal bool ValidateServerLicense(string webServiceUrl, bool throwException, out string errorMessage)
        {
            bool serverValid = true;
            errorMessage = string.Empty;
            if (DetectDebugger())
            {
                QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck();
                if (string.IsNullOrEmpty(this.sdkLicense))
                {
                    if (licenseCheck.ValidateLicense(ref errorMessage))
                    {
                        serverValid = licenseCheck.IsEnterpriseFeatureEnabled();
                        if (serverValid == false)
                        {
                            LogEvent(1, 104, AssemblyInfo.EventLogSource, errorMessage);

                            errorMessage = errorMessage + string.Format(Resources.Res_ClientPortalLicenseNotValidAgainstLicenseServerLicenseKey_LicenseKey_ComputerID_ComputerID, licenseCheck.LicenseKey, QLM.Internal.LicenseCheck.GetComputerID());
                            if (throwException)
                                throw new QlmExceptionDebugger(errorMessage);
                            else
                            {
                                // Build a response so in client code you can check error status
                                ConstructErrorResponse(errorMessage, null, webServiceUrl);
                            }
                        }
                        else
                        {
                            LogEvent(8, 105, AssemblyInfo.EventLogSource, "Client portal license validated against the license server.");
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(licenseCheck.LicenseKey))
                            errorMessage = string.Format("The client portal license key is not set.");
                        else
                            errorMessage = string.Format("The client portal license key {0} is not valid for computer {1}. {2}", licenseCheck.LicenseKey, QLM.Internal.LicenseCheck.GetComputerID(), errorMessage);

                        LogEvent(1, 106, AssemblyInfo.EventLogSource, errorMessage);
                        serverValid = false;
                        if (throwException)
                            throw new QlmExceptionDebugger(errorMessage);

                        // Build a response so in client code you can check error status
                        ConstructErrorResponse(errorMessage, null, webServiceUrl);
                    }
                }
                else
                {
                    ValidateSdkLicense(licenseCheck, ref errorMessage);
                }
            }
            return serverValid;
        }

        public bool ValidateIntegrity(ref string errorMsg)
        {
            return ValidateFile(ref errorMsg);
        }

        /// <summary>
        /// Verifies the executing assembly's file trust only on Windows with verifyTrust set. Every
        /// other path, including an assembly with no file location, logs and returns true, so false
        /// can only come from the verifier.
        /// </summary>
        public bool ValidateFile(ref string errorMsg)
        {
            bool allow = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            if (verifyTrust & allow)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                if (assembly != null)
                {
                    // Location is empty for assemblies loaded from bytes or bundled into a single
                    // file, leaving no file to verify.
                    if (string.IsNullOrEmpty(assembly.Location) == false)
                    {
                        QlmLicense.LogEvent(8, 1052, AssemblyInfo.EventLogSource, $"{AssemblyInfo.Default} ValidateFile='{assembly.Location}'");
                        return Security.WinTrust.WinTrustVerifier.VerifyFile(assembly.Location, verifyTrust, ref errorMsg);
                    }
                }
                QlmLicense.LogEvent(8, 1051, AssemblyInfo.EventLogSource, $"{AssemblyInfo.Default}");
            }

            else
            {
                QlmLicense.LogEvent(8, 1043, AssemblyInfo.EventLogSource, $"{AssemblyInfo.Default}");
            }
            return true;
        }

        public uint ValidateFile(string file, string password)
        {
            return 0;
        }

        /// <summary>
        /// Returns true when the set bits of either value are all contained in the other. Example:
        /// 4 and 6 give 4 &amp; 6 = 4, equal to nVal1, so true; 3 and 4 give 0, matching neither,
        /// so false. A zero on either side always returns true because the AND is then zero.
        /// </summary>
        internal static bool HasFlagSet(int nVal1, int nVal2)
		{
			if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
				return true;
            return false;
		}
	
		/// <summary>
		/// The default date and anything on or before dtMin both count as out of range.
		/// </summary>
		private bool IsDateOutOfRange(DateTime dt)
		{
			if (dt == DateTime.MinValue || dt <= dtMin)
				return true;
            return false;
		}

        /// <summary>
        /// Falls back to DefaultWebServiceUrl for a null or empty argument. When
        /// simulateNoConnectivity is set it throws WebException instead, so callers take the same
        /// path as a real connection failure.
        /// </summary>
        protected string GetWebServiceUrl(string webServiceUrl)
        {
            string url = DefaultWebServiceUrl;
            if (string.IsNullOrEmpty(webServiceUrl) == false)
                url = webServiceUrl;
            if (simulateNoConnectivity)
                throw new WebException(Resources.Res_SimulateNoConnectivityForDebug);
            return url;
        }
        /// <summary>
        /// Helper function to construct a feature string usable with CheckLicenseFeature/CheckLicenseFeatureEx
        /// </summary>
        public static string BuildFeatureString(string featureSet, string featureID)
        {
            // Example: an empty featureSet and featureID "5" yield <feature id="5" />; a non-empty
            // featureSet is kept unchanged in front, so repeated calls build up a list of
            // elements.
            return featureSet + "<feature id=\"" + featureID + "\" />";
        }

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="eType">Event type (EventLogEntryType)</param>
        /// <param name="eventID">The event ID.</param>
        /// <param name="module">Module name.</param>
        /// <param name="msg">Message to log.</param>
        public static void LogEvent(int eType, int eventID, string module, string msg)
        {
            // The int is cast straight to the logger's entry-type enum, so callers pass that
            // enum's numeric values.
            VelsaTo.QlmLogEvent.LogEvent((VelsaTo.EventLogEntryType)eType, eventID, module, msg);
        }

        /// <summary>
        /// Retrieves the server information from the license server and validates the server license key
        /// </summary>
        /// <param name="webServiceUrl">License server Url</param>
        /// <param name="response">Results of the call</param>
        internal void FetchServerInfo(string webServiceUrl, ref string response)  
        {
            // A passed check or an accepted portal change from an earlier call is cached, so later
            // calls skip the server round trip.
            if (serverLicenseValid)
                return;

            string dbVersion = string.Empty;
            string productVersion = string.Empty;
            DateTime dateLastDataUpdate = DateTime.MinValue;
            DateTime dateLastPatchUpdate = DateTime.MinValue;
            string serverLicenseKey = string.Empty;
            string portalLicenseKey = string.Empty;
            string webServiceVersion = string.Empty;
            try
            {
                response = string.Empty;
                
                // Both transports return the same fields. The .NET Core endpoint fills the locals
                // by ref, while the SOAP path blocks on the async call and copies them from its
                // response.
                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmLicenseWebServiceExtensions.GetServerInfoEx2(this, GetWebServiceUrl(webServiceUrl), string.Empty,
                      ref dbVersion, ref productVersion, ref dateLastDataUpdate, ref dateLastPatchUpdate,
                      ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetServerInfoEx2Request request = new QlmAspService.GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, string.Empty,
                       dbVersion, productVersion, dateLastDataUpdate, dateLastPatchUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion);
                    var resp = ws.GetServerInfoEx2Async(request).Result;
                    dbVersion = resp.dbVersion;
                    productVersion = resp.productVersion;
                    dateLastDataUpdate = resp.dateLastProductUpdate;
                    dateLastPatchUpdate = resp.dateLastAffiliatesUpdate;
                    serverLicenseKey = resp.serverLicenseKey;
                    portalLicenseKey = resp.portalLicenseKey;
                    webServiceVersion = resp.webServiceVersion;
                }
            }
            catch (System.Net.WebException ex)
            {
                // On a connection failure the error response is stored, but serverLicenseKey stays
                // empty, so the check just below then throws the empty-key exception.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
            if (string.IsNullOrEmpty(serverLicenseKey))
                throw new Exception(Resources.Res_EmptyLicenseKey);
            QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck();
            bool portalChange = false;
            string errorMsg = string.Empty;
            // The key is validated with ServerKey binding. When it fails but a portal change is
            // reported, the key is still accepted and marked valid; any other failure throws with
            // the text the check wrote into response.
            if (licenseCheck.ValidateLicense(serverLicenseKey, string.Empty, ref errorMsg, ELicenseBinding.ServerKey, ref portalChange, ref response) == false)
            {
                if (portalChange == false)
                    throw new Exception(string.Format(Resources.Res_PortalLicenseIsNoLongerValid_0_PleaseCheckWithTheLicenseServerAdministrator, response));
                
                serverLicenseValid = true;
                return;
            }
            serverLicenseValid = true;                   
        }
    }
}
