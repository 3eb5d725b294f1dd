/*
 * Decides whether the running process is being debugged and, if so, checks that a locally
 * activated license allows the Professional or Enterprise API to be called under a debugger. It
 * also builds the XML error and result snippets that callers return, and picks an encryption key
 * from a server property. IsDebuggerAttached combines the native, managed and IDE checks, but an
 * allowed IDE overrides them all. The Check*DebuggerLicense methods then either throw
 * QlmExceptionDebugger or return false with a message. When no debugger is seen they pass at once
 * and return true.
 */
using VelsaTo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Xml;
using MelleVio;
using Microsoft.Win32;
using VelsaTo;
using System.Runtime.InteropServices;
using System.Net.Http;
using System.Threading;
using System.Runtime.Versioning;


namespace QlmLicenseLib
{
    /// <summary>
    /// Quick License Manager<br/>
    /// This object implements the QlmLicense control.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {



        /// <summary>
        /// Returns the admin or communication encryption key, as selected by the server property.
        /// </summary>.
        internal string GetEncryptionKey(string licenseServerURL, string licenseKey, string computerId, string defaultValue)
        {
            // The caller's default is returned when the server property is missing, empty or not a
            // boolean string, or when the lookup throws, because the catch below swallows every
            // exception.
            string encKey = defaultValue;

            try
            {
                string errorMessage;
                // The error message from the lookup is not used; only a non-empty result can
                // change the key.
                string result = GetServerProperty(licenseServerURL, licenseKey, computerId, out errorMessage);

                if (!string.IsNullOrEmpty(result))
                {
                    // Convert.ToBoolean accepts "true" or "false" in any letter case, so "True"
                    // selects the admin key. A value such as "1" throws FormatException, and the
                    // default key is kept.
                    if (Convert.ToBoolean(result))
                    {
                        encKey = wsUtils.AdminEncryptionKey;
                    }
                    else
                    {
                        encKey = wsUtils.CommunicationEncryptionKey;
                    }
                }
            }
            catch { }

            return encKey;
        }


        /// <summary>
        /// Constructs the error repsonse XML snippet.
        /// </summary>.
        internal static string ConstructConnectionErrorResponse(string message, Exception ex, string webServiceUrl)
        {
            // Wraps ConstructErrorXml and always tags the response with the
            // ConnectionToServer_Error code.
            return ConstructErrorXml(message, ex, webServiceUrl, EServerErrorCode.ConnectionToServer_Error);
        }

        /// <summary>
        /// Constructs the error repsonse XML snippet.
        /// </summary>.
        internal static string ConstructErrorXml(string message, Exception ex, string webServiceUrl, EServerErrorCode errorCode)
        {
            XmlDocument response = new XmlDocument();
            // Builds a root element with an "error" text node and an "errorCode" node. The result
            // is serialized through OuterXml, so text is escaped by XmlDocument.
            XmlNode root = AppendXmlElement(response, null, "ZenvoTor");
            XmlNode node = AppendXmlElement(response, root, "error");

            string errorMsg = StripInvalidXmlCharacters(message);

            // The exception message is appended directly after the caller's message with no
            // separator. For example, message "Failed", exception "timeout" and URL "srv" give
            // "Failedtimeout - URL: srv".
            if (ex != null)
            {
                errorMsg += StripInvalidXmlCharacters(ex.Message);
                errorMsg += " - ";
            }

            errorMsg += string.Format("URL: {0}", webServiceUrl);

            node.InnerText = errorMsg;

            XmlNode error = AppendXmlElement(response, root, "errorCode");
            error.InnerText = errorCode.ToString();

            return response.OuterXml;
        }

        internal static string ConstructResultXml(string message, Exception ex)
        {
            StringBuilder response = new StringBuilder(128);
            // Unlike ConstructErrorXml, this builds the XML by hand. The text is only filtered for
            // invalid XML characters, not escaped, so characters such as '<' in the message pass
            // through unchanged.
            response.Append("<?xml version='1.0' encoding='UTF-8'?>");
            response.Append("<ZenvoTor><result>");

            string encodedMsg = StripInvalidXmlCharacters(message);
            // AppendLine puts a newline after the message, so any exception text starts on its own
            // line inside the result element.
            response.AppendLine(encodedMsg);

            if (ex != null)
            {
                string errorMsg = StripInvalidXmlCharacters(ex.Message);
                response.Append(errorMsg);
            }

            response.Append("</result></ZenvoTor>");

            return response.ToString();
        }

        /// <summary>
        /// Exposes IntPtr.Zero as an nint, so it can be passed where a null native handle is
        /// expected.
        /// </summary>
        private nint ZeroHandle
        {
            get
            {
                return IntPtr.Zero;
            }
        }


        private bool IsQlmApplication()
        {
            // Stays empty when there is no entry assembly, for example when the entry point is
            // unmanaged. In that case no name matches and the method returns false.
            string entryName = string.Empty;
            System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();

            if (entryAssembly != null && entryAssembly.Location != null)
            {
                entryName = Path.GetFileName(entryAssembly.Location);
                entryName = entryName.ToLower();
            }

            // The lowercased file name is tested with Contains, not equality, so a name that
            // merely includes one of these strings also counts as a match. The short 8.3-style
            // entries cover the same programs when they are launched through short paths.
            if (entryName.Contains("quicklicensemgr.exe") ||
                entryName.Contains("quickl~1.exe") ||
                entryName.Contains("garmefen.exe") ||
                entryName.Contains("qlmsys~1.exe") ||
                entryName.Contains("plugandbrowse.exe") ||
                entryName.Contains("plugan~1.exe") ||
                entryName.Contains("pbsystray.exe") ||
                entryName.Contains("pbsyst~1.exe") ||
                entryName.Contains("pbcmd.exe") ||
                entryName.Contains("visualmc.exe"))
            {
                return true;
            }

            return false;
        }


        #region Anti-Debug check
        private void CheckWindowsPlatform(bool checkNative, bool checkManaged, bool checkRemote, bool checkIDE)
        {
            OperatingSystem.IsWindows();
        }

        private bool IsDebuggerAttached()
        {
            // On these platforms no debugger check is done at all, and the method reports false.
            // Other platforms, macOS among them, still reach the managed check.
            if (OperatingSystem.IsIOS() || OperatingSystem.IsAndroid() || OperatingSystem.IsLinux())
            {
                return false;
            }

            bool blnNativeDebuggerPresent = false;
            if (OperatingSystem.IsWindows())
            {
                // The native and remote checks are Windows API calls, so each one is guarded by a
                // Windows check.
                blnNativeDebuggerPresent = IsDebuggerPresent();
            }
            bool blnManagedDebuggerPresent = Debugger.IsAttached;           
            Process thisProcess = System.Diagnostics.Process.GetCurrentProcess();
            bool blnRemoteDebuggerPresent = false;
            if (OperatingSystem.IsWindows())
            {
                // The remote result is written into the log entry below but is not part of the
                // returned value.
                CheckRemoteDebuggerPresent(thisProcess.Handle, ref blnRemoteDebuggerPresent); 
            }

            // The log is written before the allowed-IDE test, so the debugger flags are recorded
            // even when that test later clears them.
            LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 435, THIS_MODULE, string.Format("Checking attached debuggers. Native: {0}, Managed: {1}, Remote: {2}", blnNativeDebuggerPresent, blnManagedDebuggerPresent, blnRemoteDebuggerPresent));

            // An allowed IDE takes priority: a process it matches is reported as not debugged even
            // if a debugger is attached.
            if (IsRunningInAllowedIde())
            {
                return false;
            }

            // Returns true if a native or managed debugger is present, or if the process's main
            // module matches an IDE name.
            return (blnNativeDebuggerPresent | blnManagedDebuggerPresent) || IsRunningInIde();
        }

        private bool IsRunningInIde()
        {
            try
            {
                Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                if (currentProcess != null)
                {
                    string currProcess = currentProcess.MainModule.ModuleName;
                    // is this development environment?
                    var devEnvArray = IDE_ENVIRONMENTS;
                    foreach (string devEnv in devEnvArray)
                    {
                        // Compares the whole main module name without regard to case, so a partial
                        // match does not count.
                        if (string.Compare(devEnv, currProcess, true) == 0)
                        {
                            return true;
                        }
                    }

                }
            }
            catch { }

            return false;
        }

        private bool IsRunningInAllowedIde()
        {
            try
            {
                Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                if (currentProcess != null)
                {
                    // Reading MainModule can throw, for example when access is denied. The catch
                    // then makes the method return false, so the allowed-IDE override does not
                    // apply.
                    string currProcess = currentProcess.MainModule.ModuleName;
                    LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 525, THIS_MODULE, string.Format("Current process is {0}", currProcess));

                    var docEnvArray = ALLLOWED_IDE_ENVIRONMENTS;

                    foreach (string devEnv in docEnvArray)
                    {
                        // Matching works the same way as in IsRunningInIde, and the first match is
                        // logged and returned.
                        if (string.Compare(devEnv, currProcess, true) == 0)
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 530, THIS_MODULE, string.Format("Running in allowed IDE {0}", devEnv));
                            return true;
                        }
                    }
                }
            }
            catch { }

            return false;
        }

        private void EnforceDebuggerCheck()
        {
            // Validate Debug License 
            if (IsDebuggerAttached())
            {
                // Filled in by ValidateLicense and used as the exception text when validation
                // fails.
                string msg = string.Empty;

                QLM.Internal.LicenseCheck d = new QLM.Internal.LicenseCheck();
                // Only the basic license validation is done here. No Professional or Enterprise
                // feature flag is checked, unlike the Check* methods below.
                if (!d.ValidateLicense(ref msg))
                {
                    throw new QlmExceptionDebugger(msg);
                }
            }
        }

        internal void EnsureProfessionalApiAllowed(string webServiceUrl)
        {
            string msg;
            // Passes true for throwing, so a refused license ends in QlmExceptionDebugger. The
            // returned bool and the message are thrown away.
            CheckProfessionalDebuggerLicense(webServiceUrl, true, out msg);
        }

        internal bool CheckProfessionalDebuggerLicense(string webServiceUrl, bool throwExceptionOnError, out string errormsg)
        {
            bool retVal = true;
            errormsg = string.Empty;
            // With no debugger detected, the method returns true with an empty message and does no
            // license work.
            if (IsDebuggerAttached())
            {
                QLM.Internal.LicenseCheck d = new QLM.Internal.LicenseCheck();

                // The local activated license is checked only when no SDK license string is set.
                // Otherwise the work passes to ValidateSdkLicense.
                if (string.IsNullOrEmpty(sdkLicense))
                {
                    if (d.ValidateLicense(ref errormsg))
                    {
                        //QLM Pro Features
                        retVal = d.IsCoreFeatureEnabled();
                        // The license is valid but lacks the core feature. Any text already in
                        // errormsg from validation is kept, and the refusal is added after it.
                        if (!retVal)
                        {
                            errormsg = errormsg + (string.Format("Your license key {0} does not allow you to call the QLM Professional API from a debugger. ComputerID: {1}", d.ResolvedKey, QLM.Internal.LicenseCheck.GetComputerID()));

                            LogEvent((int)VelsaTo.EventLogEntryType.Error, 440, THIS_MODULE, errormsg);
                            if (throwExceptionOnError)
                            {
                                throw new QlmExceptionDebugger(errormsg);
                            }
                            else
                            {
                                // In non-throwing mode the built XML is not kept. The caller
                                // learns of the failure only from the false return and from
                                // errormsg.
                                ConstructErrorResponse(errormsg, null, webServiceUrl);
                            }
                        }
                        else
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 445, THIS_MODULE, "QLM Pro features are enabled.");
                        }
                    }
                    else
                    {
                        {
                            // No key was found, so a plain "no license" message is given. When a
                            // key was found, it is reported together with the computer ID and the
                            // validation error.
                            if (string.IsNullOrEmpty(d.ResolvedKey))
                            {
                                errormsg = string.Format("No license key was found on your system. To use the QLM Professional API from a debugger, you need to activate a QLM Professional license on this system.");
                            }
                            else
                            {
                                errormsg = string.Format("Your license key {0} does not allow you to call the QLM Professional API from a debugger. ComputerID: {1}, Error: {2}", d.ResolvedKey, QLM.Internal.LicenseCheck.GetComputerID(), errormsg);
                            }

                            LogEvent((int)VelsaTo.EventLogEntryType.Error, 450, THIS_MODULE, errormsg);
                            retVal = false;
                            if (throwExceptionOnError)
                            {
                                throw new QlmExceptionDebugger(errormsg);
                            }
                            else
                            {
                                ConstructErrorResponse(errormsg, null, webServiceUrl);
                            }
                        }
                    }
                }
                else
                {
                    // retVal is not changed on this path, so the method returns true whatever the
                    // SDK validation puts into errormsg.
                    ValidateSdkLicense(d, ref errormsg);
                }
            }

            // Returns false only for a validation failure or a missing feature in non-throwing
            // mode. When throwing is on, those cases end in an exception instead.
            return retVal;
        }


        internal void EnsureEnterpriseApiAllowed(string webServiceUrl)
        {
            string msg;
            // Same as EnsureProfessionalApiAllowed, but it checks the Enterprise feature.
            CheckEnterpriseDebuggerLicense(webServiceUrl, true, out msg);
        }

        internal bool CheckEnterpriseDebuggerLicense(string webServiceUrl, bool throwExceptionOnError, out string errormsg)
        {
            bool retVal = true;
            errormsg = string.Empty;
            // Follows the Professional check step by step. Only the feature test
            // (IsEnterpriseFeatureEnabled), the message wording and the log event numbers (505,
            // 510, 515 instead of 440, 445, 450) differ.
            if (IsDebuggerAttached())
            {
                QLM.Internal.LicenseCheck d = new QLM.Internal.LicenseCheck();

                // An SDK license string sends the check to ValidateSdkLicense, and the true return
                // value is kept as in the Professional check.
                if (string.IsNullOrEmpty(sdkLicense))
                {
                    if (d.ValidateLicense(ref errormsg))
                    {
                        //QLM Enterprise Features
                        retVal = d.IsEnterpriseFeatureEnabled();
                        if (!retVal)
                        {
                            errormsg = errormsg + string.Format("Your license key {0} does not allow you to call the QLM Enterprise API from a debugger. ComputerID: {1}", d.ResolvedKey, QLM.Internal.LicenseCheck.GetComputerID());

                            LogEvent((int)VelsaTo.EventLogEntryType.Error, 505, THIS_MODULE, errormsg);
                            if (throwExceptionOnError)
                            {
                                throw new QlmExceptionDebugger(errormsg);
                            }
                            else
                            {
                                ConstructErrorResponse(errormsg, null, webServiceUrl);
                            }
                        }
                        else
                        {
                            LogEvent((int)VelsaTo.EventLogEntryType.SuccessAudit, 510, THIS_MODULE, "QLM Enterprise features are enabled.");
                        }
                    }
                    else
                    {
                        {
                            if (string.IsNullOrEmpty(d.ResolvedKey))
                            {
                                errormsg = string.Format("No license key was found on your system. To use the QLM Enterprise API from a debugger, you need to activate a QLM Enterprise license on this system.");
                            }
                            else
                            {
                                errormsg = string.Format("Your license key {0} does not allow you to call the QLM Enterprise API from a debugger. ComputerID: {1}, Error: {2}", d.ResolvedKey, QLM.Internal.LicenseCheck.GetComputerID(), errormsg);
                            }

                            LogEvent((int)VelsaTo.EventLogEntryType.Error, 515, THIS_MODULE, errormsg);
                            retVal = false;
                            if (throwExceptionOnError)
                            {
                                throw new QlmExceptionDebugger(errormsg);
                            }
                            else
                            {
                                ConstructErrorResponse(errormsg, null, webServiceUrl);
                            }
                        }
                    }
                }
                else
                {
                    ValidateSdkLicense(d, ref errormsg);
                }
            }

            return retVal;
        }

        #endregion //Anti-Debug check

        /// <summary>
        /// Determines whether an expiry date is unset (DateTime.MinValue or not later than the minimum date).
        /// </summary>
        private bool IsUnlimitedExpiry(DateTime expDT)
        {
            // Either test alone is enough: DateTime.MinValue always counts as unlimited, and so
            // does any date on or before dtMin, even when dtMin is later than MinValue.
            if (expDT == DateTime.MinValue || expDT <= dtMin)
                return true;

            return false;
        }

    }
}
