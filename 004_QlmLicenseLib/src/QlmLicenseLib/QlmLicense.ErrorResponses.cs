/*
 * Handles offline checkout against a license server, classifies license types, deletes stored keys
 * across storage locations, publishes install analytics, enforces a per-license instance limit for
 * terminal sessions, and builds Fault XML strings describing errors. CheckOutForOfflineUsage
 * encrypts the activation key and calls one of two server paths. If that call throws a
 * WebException, it puts a Fault document from ConstructErrorResponse in place of the server reply,
 * and ParseResults then reads it like any other response. The key-deletion methods temporarily
 * change the shared StoreKeysLocation property and put it back in a finally block. Analytics keys
 * off a locally stored install ID: when none is found the install is added and the new ID is
 * written back, otherwise the existing install is updated.
 */
namespace QlmLicenseLib
{
    #region using directives
    using System;
    using System.Collections;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Xml;
    using System.Text.Json;
    #endregion using directives


    #region QlmLicense
    /// <summary>
    /// Represents the public Interface IQlmLicense
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the flag from ParseResults, which also fills errorMessage. Only WebException is
        /// caught here, so any other exception from the URL check, encryption or server call
        /// reaches the caller. The first branch reads .Result, which blocks until the async call
        /// completes.
        /// </summary>
        public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID, DateTime offlineExpiryDate, out string errorMessage)
        {
            #region Variables

            string encryptedActivationKey = String.Empty;
            string serializedResults = String.Empty;
            errorMessage = String.Empty;
            bool success = false;

            #endregion


            #region Error Handling

            try
            {
                DisplayNagDialog();

                #region CheckOutForOfflineUsage

                CheckWebServiceUrl(webServiceUrl);
                // Only the activation key is encrypted, with the communication key and the
                // instance's encryptionEncoding. computerID and offlineExpiryDate are sent
                // unchanged.
                encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                // When UseNetCoreServer is false, the generated HTTP client is used with the SOAP
                // extension header. Otherwise the extension method is called with the URL resolved
                // by GetWebServiceUrl.
                if (!UseNetCoreServer(webServiceUrl))
                {
                    serializedResults = CreateHttpCoreClient(webServiceUrl, GUID, enableSoapExtension)
                        .CheckOutForOfflineUsageAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, offlineExpiryDate).Result.response;
                }
                else
                {
                    serializedResults = QlmLicenseWebServiceExtensions.CheckOutForOfflineUsage(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey,
                        computerID, offlineExpiryDate);
                }

                #endregion
            }
            catch (System.Net.WebException ex)
            {
                // The Fault XML built here takes the place of the server's reply, so the parse
                // step below handles a connection failure the same way as a fault returned by the
                // server.
                serializedResults = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            #endregion


            #region Process results

            // convert result to an licenseInfo object
            ILicenseInfo licenseInfo = new LicenseInfo();
            // The parsed licenseInfo is not passed back. Callers receive only the success flag and
            // errorMessage.
            success = ParseResults(serializedResults, ref licenseInfo, ref errorMessage);

            #endregion


            #region Return value

            return success;

            #endregion
        }


        #region check license types

        /// <summary>
        /// Instance wrapper around the static IsAnActivationLicense, so the same answer is
        /// available through the interface.
        /// </summary>
        public bool IsActivationLicense(ELicenseType licenseType)
        {
            return IsAnActivationLicense(licenseType);
        }

        public bool IsGenericLicense(ELicenseType licenseType)
        {
            // Only PermanentGeneric and Trial count as generic. Every activation type, including
            // TrialActivation, returns false.
            switch (licenseType)
            {
                case ELicenseType.PermanentGeneric:
                case ELicenseType.Trial:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns whether a license is an activation license.  ie license that can be used to software activate with
        /// </summary>
        /// <param name="licenseType">Th elicense type to test</param>
        /// <returns>Returns true if the license is an activation license, false otherwise</returns>
        public static bool IsAnActivationLicense(ELicenseType licenseType)
        {
            // Nine types return true: plain, subscription and trial activation, and their floating
            // and cloud variants. Everything else, including PermanentGeneric and Trial, returns
            // false.
            switch (licenseType)
            {
                case ELicenseType.Activation:
                case ELicenseType.SubscriptionActivation:
                case ELicenseType.TrialActivation:
                case ELicenseType.SubscriptionFloatingActivation:
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.SubscriptionCloudActivation:
                case ELicenseType.PermanentCloudActivation:
                case ELicenseType.TrialCloudActivation:
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        #region LicenseNet interface

        public void ClearValidationResults()
        {
            // Forwards to netLicenseMgr, which holds the validation results being cleared.
            netLicenseMgr.ClearValidationResults();
        }

        #endregion

        /// <summary>
        /// Deletes all license keys from all available storage types 
        /// </summary>
        public void DeleteAllKeys()
        {
            // DeleteKeys acts on whatever StoreKeysLocation is current, so the caller's setting is
            // saved here and each location is selected in turn before its delete.
            EStoreKeysTo originalKeysLocation = StoreKeysLocation;

            // The catch wraps all three deletes, so a failure stops the rest. For example, if the
            // registry delete throws, EFileCommonData is never attempted. The exception is
            // swallowed and the finally block still restores the original location.
            try
            {
                StoreKeysLocation = EStoreKeysTo.EFile; DeleteKeys();
                StoreKeysLocation = EStoreKeysTo.ERegistry; DeleteKeys();
                StoreKeysLocation = EStoreKeysTo.EFileCommonData; DeleteKeys();
            }
            catch
            {
            }
            finally
            {
                StoreKeysLocation = originalKeysLocation;
            }
        }

        /// <summary>
        /// Deletes ComputerKeyEx from all available storage types 
        /// </summary>
        public void DeleteComputerKeys()
        {
            EStoreKeysTo originalKeysLocation = StoreKeysLocation;

            try
            {
                // Same location sweep as DeleteAllKeys, but uses DeleteKeysEx with one fixed flag
                // set for every location. The out message from each call is discarded.
                StoreKeysLocation = EStoreKeysTo.EFile; DeleteKeysEx(false, true, false, false, out _);
                StoreKeysLocation = EStoreKeysTo.ERegistry; DeleteKeysEx(false, true, false, false, out _);
                StoreKeysLocation = EStoreKeysTo.EFileCommonData; DeleteKeysEx(false, true, false, false, out _);
            }
            catch
            {
            }
            finally
            {
                StoreKeysLocation = originalKeysLocation;
            }
        }

        public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID, string customData1, string customData2, string customData3)
        {
            // The whole method is skipped when publishAnalytics is false.
            if (publishAnalytics)
            {
                try
                {
                    LogEvent(4, 225, "Analytics", $"activationKey: {activationKey}, computerkey: {computerKey}, computerID: {computerID}");

                    QlmAnalytics analytics = new QlmAnalytics(this);

                    string installID = analytics.ReadInstallID(out string errMessage);

                    // The trial check uses computerKey when it is non-empty and falls back to
                    // activationKey otherwise.
                    bool isTrialLicense = IsLicenseKeyTrialLicense(!string.IsNullOrEmpty(computerKey) ? computerKey : activationKey);

                    LogEvent(4, 230, "Analytics", $"installID: {installID}");

                    // An empty local install ID means this machine has not yet been registered.
                    // AddInstallEx fills installID through its ref parameter, and WriteInstallID
                    // stores it so the next call takes the update branch instead.
                    if (string.IsNullOrEmpty(installID))
                    {
                        //Local Analytics store does not have an ID, let's add it to the InstallInfo DB table
                        LogEvent(4, 475, "Analytics", $"Calling 'AddInstallEx'");

                        if (analytics.AddInstallEx(ApplicationVersion,
                                                    analytics.GetOperatingSystem(),
                                                    Environment.MachineName,
                                                    computerID,
                                                    activationKey,
                                                    computerKey,
                                                    isTrialLicense,
                                                    ProductName,
                                                    MajorVersion,
                                                    MinorVersion,
                                                    customData1,
                                                    customData2,
                                                    customData3,
                                                    ref installID))
                        {
                            LogEvent(4, 485, "Analytics", $"'AddInstallEx' successful: {installID}");
                            // Any error reported by WriteInstallID is discarded, so a failed write
                            // leaves the local ID empty and the next publish will add the install
                            // again.
                            analytics.WriteInstallID(installID, out errMessage);
                        }
                        else
                        {
                            // errMessage still holds whatever ReadInstallID set, because
                            // AddInstallEx is not given it. The logged text therefore does not
                            // come from the add call.
                            LogEvent(1, 490, "Analytics", $"'AddInstallEx' failed:\n{errMessage}");
                        }
                    }
                    else
                    {
                        LogEvent(4, 480, "Analytics", $"Calling 'UpdateInstalllEx' with installID:{installID}");

                        if (analytics.UpdateInstallEx(installID,
                                                    ApplicationVersion,
                                                    analytics.GetOperatingSystem(),
                                                    Environment.MachineName,
                                                    computerID,
                                                    activationKey,
                                                    computerKey,
                                                    isTrialLicense,
                                                    ProductName,
                                                    MajorVersion,
                                                    MinorVersion,
                                                    customData1,
                                                    customData2,
                                                    customData3))
                        {
                            LogEvent(4, 500, "Analytics", $"'UpdateInstallEx' successful: {installID}");
                        }
                        else
                        {
                            LogEvent(1, 505, "Analytics", $"'UpdateInstallEx' failed");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // All exceptions stop here. They are logged and written to the console and
                    // never rethrown.
                    LogEvent(1, 240, "Analytics", $"{ex.Message}");
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Removes the server-side install only when a local install ID exists. This method does
        /// not clear the local ID, and every exception is swallowed.
        /// </summary>
        public void UnpublishAnalyticsFromServer()
        {
            if (publishAnalytics)
            {
                try
                {
                    var analytics = new QlmAnalytics(this);
                    string installID = analytics.ReadInstallID(out string errMessage);

                    if (!string.IsNullOrEmpty(installID))
                    {
                        analytics.RemoveInstall(installID, out errMessage);
                    }
                }
                catch
                { }
            }
        }

        #region Private methods
        /// <summary>
        /// Starts from defaultKey and switches only when the server property returns a non-empty
        /// value. Convert.ToBoolean accepts "True"/"False" in any case: "True" selects
        /// AdminEncryptionKey and "False" selects CommunicationEncryptionKey. A value such as "yes"
        /// throws FormatException, which is caught, leaving defaultKey.
        /// </summary>
        internal string getEncryptionKey(string webServiceUrl, string category, string property, string defaultKey)
        {
            string encKey = defaultKey;

            #region Error Handling
            try
            {
                string errorMessage;
                var resultIsAdmin = GetServerProperty(webServiceUrl, category, property, out errorMessage);

                if (!string.IsNullOrEmpty(resultIsAdmin))
                {
                    if (Convert.ToBoolean(resultIsAdmin))
                    {
                        encKey = wsUtils.AdminEncryptionKey;
                    }
                    else
                    {
                        encKey = wsUtils.CommunicationEncryptionKey;
                    }
                }
            }
            #pragma warning disable CS0168
            catch (Exception ex)
            #pragma warning restore CS0168
            {
            }

#endregion

            return encKey;
        }

        nint CppLicenseMgr
        {
            // Always returns IntPtr.Zero.
            get { return (IntPtr.Zero); }
        }

        void CheckDependencies(bool loadDllFromMemory, bool registrationFreeAssembly, bool favorLoadDllFromMemory, bool disableExtractDllToDisk)
        {
            OperatingSystem.IsWindows();
        }
        #endregion

        /// <summary>
        /// Returns true only when the counted instances exceed NumberOfLicenses. For example, 3
        /// instances with 2 licenses gives true, while 2 with 2 gives false. It does nothing and
        /// returns false when limitTerminalServerInstances is off.
        /// </summary>
        private bool CheckForSessionLimitation(out string errorMessage)
        {
            var otherSessions = false;
            errorMessage = string.Empty;

            if (limitTerminalServerInstances)
            {
                try
                {
                    Hashtable htProcesses;
                    int procCount = IsTerminalServer.GetNumberOfInstances(out htProcesses);

                    if (procCount > NumberOfLicenses)
                    {
                        StringBuilder sb = new StringBuilder();
                        string productName = string.Empty;

                        try
                        {
                            // Each entry's value is cast to ProcessInfo. If the enumeration throws
                            // partway, the message is built from the entries appended so far.
                            foreach (DictionaryEntry de in htProcesses)
                            {
                                var pi = (ProcessInfo)de.Value;
                                // productName is overwritten on each pass, so the message names
                                // the last process enumerated, or is empty if there were none.
                                productName = pi.ProcessName;
                                sb.AppendFormat("[Product: {0}; Account: {1}; PID: {2}; SID: {3}]", productName, pi.Account, pi.Pid, pi.SessionId);
                            }
                        }
                        #pragma warning disable CS0168
                        catch (Exception ex)
                        #pragma warning restore CS0168
                        {
                        }

                        // The message is also logged at level 4 before the method reports the
                        // limitation.
                        errorMessage = string.Format(Resources.Product_Locked_NumberInstances, productName, procCount, NumberOfLicenses, sb.ToString());
                        LogEvent(4, 100, Resources.Config_Constructor, errorMessage);
                        otherSessions = true;
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures in counting instances are logged at level 1, and the method returns
                    // false, so the product is not locked.
                    LogEvent(1, 110, Resources.Config_Constructor, string.Format(Resources.Config_Opening_DebugMode, ex.Message));
                    //eat exception
                }
            }

            return otherSessions;
        }

        /// <summary>
        /// Appends the new element to nodeParent, or to the document itself when nodeParent is
        /// null. It returns null if CreateElement fails, and an unattached element if only the
        /// append fails.
        /// </summary>
        static private XmlNode AddNode(System.Xml.XmlDocument doc, XmlNode nodeParent, string name)
        {
            System.Xml.XmlNode node = null;
            try
            {
                // Create a new element using the name
                node = doc.CreateElement(name);

                if (nodeParent != null)
                {
                    nodeParent.AppendChild(node);
                }
                else
                {
                    doc.AppendChild(node);
                }
            }
            #pragma warning disable CS0168
            catch (Exception ex)
            #pragma warning restore CS0168
            {
            }

            return node;
        }

        /// <summary>
        /// Same as the four-argument overload with includeInnerException false.
        /// </summary>
        protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl)
        {
            return ConstructErrorResponse(message, ex, webServiceUrl, false);
        }

        /// <summary>
        /// Produces a Fault root holding, in order, faultstring, detail and, when ex is non-null,
        /// faultcode. faultstring joins the formatted message, ex.Message, ex.Status, optionally
        /// the inner exception's ToString, and then the URL suffix.
        /// </summary>
        protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl, bool includeInnerException)
        {
            var doc = new System.Xml.XmlDocument();
            System.Xml.XmlNode nodeParent = AddNode(doc, null, "Fault");
            System.Xml.XmlNode node = AddNode(doc, nodeParent, "faultstring");
            string errorMessage = FormatText(message);

            if (ex != null)
            {
                errorMessage = errorMessage + FormatText(ex.Message);
                errorMessage = errorMessage + String.Format("");
                errorMessage = errorMessage + FormatText(ex.Status.ToString());
                errorMessage = errorMessage + String.Format("");

                if (includeInnerException)
                {
                    if (ex.InnerException != null)
                    {
                        // The inner exception text is appended only when both
                        // includeInnerException is true and an inner exception exists.
                        errorMessage = errorMessage + FormatText(ex.InnerException.ToString());
                        errorMessage = errorMessage + String.Format("");
                    }
                }
            }

            errorMessage = errorMessage + String.Format("; Attempting to contact server URL={0}", webServiceUrl);
            node.InnerText = errorMessage;
            var nodeDetail = AddNode(doc, nodeParent, "detail");
            // detail is always the literal 100 here, unlike BuildErrorResponse, which writes an
            // EServerErrorCode name.
            nodeDetail.InnerText = 100.ToString();

            if (ex != null)
            {
                // faultcode holds the WebExceptionStatus name, for example ConnectFailure, and is
                // omitted when ex is null.
                AddNode(doc, nodeParent, "faultcode").InnerText = ex.Status.ToString();
            }

            return doc.OuterXml;
        }

        /// <summary>
        /// Defaults the detail element to ConnectionToServer_Error.
        /// </summary>
        static internal string BuildErrorResponse(string message, System.Exception ex, string webServiceUrl)
        {
            return BuildErrorResponse(message, ex, webServiceUrl, EServerErrorCode.ConnectionToServer_Error);
        }

        /// <summary>
        /// Static and accepts any Exception, not only WebException. It writes no faultcode element.
        /// detail holds serverErrorCode.ToString(), which is the member name for a defined value.
        /// </summary>
        static internal string BuildErrorResponse(string message, System.Exception ex, string webServiceUrl, EServerErrorCode serverErrorCode)
        {
            var doc = new System.Xml.XmlDocument();
            System.Xml.XmlNode nodeParent = AddNode(doc, null, "Fault");
            System.Xml.XmlNode node = AddNode(doc, nodeParent, "faultstring");
            string errorMessage = FormatText(message);

            if (ex != null)
            {
                errorMessage = errorMessage + FormatText(ex.Message);
                errorMessage = errorMessage + String.Format("");
            }

            errorMessage = errorMessage + String.Format("; Attempting to contact server URL={0}", webServiceUrl);
            node.InnerText = errorMessage;
            var nodeDetail = AddNode(doc, nodeParent, "detail");
            nodeDetail.InnerText = serverErrorCode.ToString();

            return doc.OuterXml;
        }

        /// <summary>
        /// Wraps the text in square brackets, with a line break after the formatted message. For
        /// example, message "Load failed" and exception "Denied" give "[Load failed", a newline,
        /// then "Denied]". With a null ex the result is "[Load failed", a newline, then "]".
        /// </summary>
        internal static string BuildExceptionMessage(string message, Exception ex)
        {
            string output;
            StringBuilder sb = new StringBuilder(128);
            sb.Append(String.Format(""));
            sb.Append("[");
            output = FormatText(message);
            sb.AppendLine(output);

            if (ex != null)
            {
                var txt = FormatText(ex.Message);
                sb.Append(txt);
            }

            sb.Append("]");

            return sb.ToString();
        }
    }
    #endregion
}
