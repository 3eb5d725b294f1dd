// Members of QlmLicense that the built pieces (006, 004, 001) call and that no copy of the class
// declares. Written from their callers and from the other parts' copies of QlmLicense.
using System;

// The tests make a test product's signed settings file with the library's own (internal) signing code.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Qlm.Tests")]

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Releases the timer and the shared log writer once; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (this.qlmTimer != null)
                {
                    this.qlmTimer.Dispose();
                }
                if (qlmLogWriter != null)
                {
                    try
                    {
                        qlmLogWriter.Dispose();
                    }
                    catch
                    {
                    }
                    qlmLogWriter = null;
                }
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A licence object whose product is given by a settings file (LoadSettings) or a later
        /// DefineProduct call; the QlmCli start and QlmProductProperties pass empty strings. When
        /// DefineProductNs is set and a product name is given, the product is defined here with
        /// that name, GUID and encryption key.
        /// </summary>
        public QlmLicense(bool DefineProductNs, string productName = "", string guid = "", string encryptionKey = "", bool validateIntegrity = false)
        {
            this.validateIntegrity = validateIntegrity;
            InitializeLicenseManager();
            if (!string.IsNullOrEmpty(guid))
            {
                this.guid = guid;
            }
            if (!string.IsNullOrEmpty(encryptionKey))
            {
                this.encryptionKey = encryptionKey;
            }
            if (DefineProductNs && !string.IsNullOrEmpty(productName))
            {
                DefineProduct(0, productName, 1, 0, this.encryptionKey, this.guid);
            }
        }

        /// <summary>
        /// A second licence object for the same product, used to decode a key without touching
        /// the state of this one.
        /// </summary>
        public QlmLicense(QlmLicense license) : this(license, license.validateIntegrity)
        {
        }

        public QlmLicense(QlmLicense license, bool validateIntegrity)
        {
            this.validateIntegrity = validateIntegrity;
            InitializeLicenseManager();
            this.licenseEngineLibrary = license.licenseEngineLibrary;
            this.guid = license.guid;
            this.encryptionKey = license.encryptionKey;
            this.computerID = license.computerID;
            DefineProduct(license.ProductID, license.ProductName, license.MajorVersion, license.MinorVersion, license.encryptionKey, license.guid);
            this.Version = license.Version;
            this.PublicKey = license.PublicKey;
            this.PreviousPublicKeys = license.PreviousPublicKeys;
            this.AllowGenericKeys = license.AllowGenericKeys;
            this.BackwardCompatible = license.BackwardCompatible;
            this.DefaultWebServiceUrl = license.DefaultWebServiceUrl;
        }

        /// <summary>Writes the version of the library to the log.</summary>
        internal static void LogVersion()
        {
            LogEvent(System.Diagnostics.TraceLevel.Info, 1, THIS_MODULE, "QlmLicenseLib " + typeof(QlmLicense).Assembly.GetName().Version);
        }

        /// <summary>
        /// The library's own log file, for callers without a licence object (DynamicLoader): the path that
        /// InitializeLicenseManager takes from the LogFile value of the registry (user first, then machine;
        /// Windows only), as "&lt;name&gt;.qlmlicenselib&lt;ext&gt;" beside it. Nothing is set when no value stands.
        /// </summary>
        internal static void InitializeLogFile()
        {
            try
            {
                if (!OperatingSystem.IsWindows())
                {
                    return;
                }
                string logFile = IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.CurrentUser, "Software\\Bratelor", "LogFile");
                if (string.IsNullOrEmpty(logFile))
                {
                    logFile = IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.LocalMachine, "Software\\Bratelor", "LogFile");
                }
                if (!string.IsNullOrEmpty(logFile))
                {
                    string baseName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(logFile), System.IO.Path.GetFileNameWithoutExtension(logFile));
                    QlmLogFile = baseName + ".qlmlicenselib" + System.IO.Path.GetExtension(logFile);
                }
            }
            catch
            {
            }
        }

        // A key decodes unless the engine marked it tampered (MelleVio.ELicenseStatus.EKeyTampered).
        bool LicenseDecodedCorrectly
        {
            get { return (netLicenseMgr.Status & (int)MelleVio.ELicenseStatus.EKeyTampered) == 0; }
        }

        /// <summary>
        /// The computer ID a key is made for: the one given (Base64 when not ASCII, as every copy's
        /// step), else this computer's under the licence binding.
        /// </summary>
        string GetComputerID(string computerID)
        {
            return string.IsNullOrEmpty(computerID) ? GetComputerID(LicenseBinding) : EncodeBase64IfMultibyte(computerID);
        }

        /// <summary>Event types callers log with (cast to int); the values of EventLogEntryType.</summary>
        public enum EEventLogEntryType
        {
            ERROR = 1,
            WARNING = 2,
            INFORMATION = 4,
            SUCCESS = 8,
            FAILURE = 16,
        }

        public static void LogEvent(System.Diagnostics.TraceLevel level, int eventID, string module, string msg)
        {
            VelsaTo.EventLogEntryType type = level == System.Diagnostics.TraceLevel.Error ? VelsaTo.EventLogEntryType.Error
                : level == System.Diagnostics.TraceLevel.Warning ? VelsaTo.EventLogEntryType.Warning : VelsaTo.EventLogEntryType.Information;
            LogEvent((int)type, eventID, module, msg);
        }

        public void LogEvent(System.Diagnostics.Tracing.EventLevel level, int eventID, string module, string msg)
        {
            VelsaTo.EventLogEntryType type = level <= System.Diagnostics.Tracing.EventLevel.Error && level != System.Diagnostics.Tracing.EventLevel.LogAlways ? VelsaTo.EventLogEntryType.Error
                : level == System.Diagnostics.Tracing.EventLevel.Warning ? VelsaTo.EventLogEntryType.Warning : VelsaTo.EventLogEntryType.Information;
            LogEvent((int)type, eventID, module, msg);
        }

        public static void LogEvent(System.Diagnostics.EventLogEntryType type, int eventID, string module, string msg)
        {
            LogEvent((int)type, eventID, module, msg);
        }

        // The status bits of the engine (MelleVio.ELicenseStatus values).
        static bool IsStatusReason(int status, int reason)
        {
            return (status & reason) == reason;
        }

        bool UseDotNetLib
        {
            get { return licenseEngineLibrary != ELicenseEngineLibrary.Native; }
        }

        bool UseDotNetLibOnly
        {
            get { return licenseEngineLibrary == ELicenseEngineLibrary.DotNet; }
        }

        // Written for part 001: the SOAP calls run the client's task-based operations with .Result, which wraps a
        // failed call in an AggregateException; their callers catch the WebException of a failed transport. This
        // hands them the transport failure (the WCF client's CommunicationException other than a server's fault, or
        // its TimeoutException) as that WebException; null for any other exception.
        internal static System.Net.WebException AsWebException(Exception ex)
        {
            Exception inner = ex is AggregateException ? ex.InnerException : ex;
            if (inner is System.Net.WebException webException)
                return webException;
            return inner is (System.ServiceModel.CommunicationException and not System.ServiceModel.FaultException) or TimeoutException
                ? inner.InnerException as System.Net.WebException ?? new System.Net.WebException(inner.Message, inner) : null;
        }
    }
}
