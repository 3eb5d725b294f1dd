using System;
using System.Text;
using System.Data.SqlClient;
using System.IO;
using System.Runtime;
using System.Collections;
using System.Net;
using QlmLicenseLib;
using System.Data.Common;
using System.Xml;
using System.ComponentModel;

namespace QlmLicenseLib
{
    /// <summary>
    /// QlmLicense License and Registration generator.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Used to determine if the <PARAM name="licenseType" /> is a generic license key type.
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        public bool IsGenericLicense(ELicenseType licenseType)
        {
            return ((licenseType == ELicenseType.Trial) ||
                   (licenseType == ELicenseType.PermanentGeneric));

        }

        /// <summary>
        /// Used to determine if the <PARAM name="licenseType" /> is an activation license key type.
        /// </summary>
        /// <param name="licenseType"></param>
        public static bool IsAnActivationLicense(ELicenseType licenseType)
        {
            return ((licenseType == ELicenseType.TrialActivation) ||
                    (licenseType == ELicenseType.TrialFloatingActivation) ||
                    (licenseType == ELicenseType.TrialCloudActivation) ||
                    (licenseType == ELicenseType.SubscriptionActivation) ||
                    (licenseType == ELicenseType.SubscriptionFloatingActivation) ||
                    (licenseType == ELicenseType.SubscriptionCloudActivation) ||
                    (licenseType == ELicenseType.Activation) ||
                    (licenseType == ELicenseType.PermanentFloatingActivation) ||
                    (licenseType == ELicenseType.PermanentCloudActivation));
        }

        /// <summary>
        /// Clears all validation results.
        /// </summary>
        public void ClearValidationResults()
        {
            netLicenseMgr.ClearValidationResults();
        }

        private nint NullHandle => nint.Zero;

        /// <summary>
        /// Deletes all keys
        /// </summary>
        public void DeleteAllKeys()
        {
            /// Storage locations (File, Registry, File/CommonAppData)
            EStoreKeysTo storeKeysLocation = StoreKeysLocation;
            // Each storage location is selected by setting StoreKeysLocation before DeleteKeys,
            // because DeleteKeys acts on the current location. The order is File, Registry, then
            // CommonAppData, and an exception stops the remaining locations.
            try
            {
                StoreKeysLocation = EStoreKeysTo.EFile;
                DeleteKeys();
                StoreKeysLocation = EStoreKeysTo.ERegistry;
                DeleteKeys();
                StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                DeleteKeys();
            }
            catch
            {
                //avoid crash, all errors have been logged.
            }
            finally
            {
                // Restores the caller's storage location even when a delete throws, so later reads
                // and writes go to the same place as before.
                StoreKeysLocation = storeKeysLocation;
            }

        }

        /// <summary>
        /// Deletes computer-only storage keys
        /// </summary>
        ///        
        public void DeleteComputerKeys()
        {
            /// Storage locations (File, Registry, File/CommonAppData)
            EStoreKeysTo storeKeysLocation = StoreKeysLocation;
            // Same pattern as DeleteAllKeys, but DeleteKeysEx is given flags that limit deletion
            // to the computer keys. Its errorMessage output is overwritten on each call and not
            // examined.
            try
            {
                StoreKeysLocation = EStoreKeysTo.EFile;
                string errorMessage;
                DeleteKeysEx(false, true, false, false, out errorMessage);

                StoreKeysLocation = EStoreKeysTo.ERegistry;
                DeleteKeysEx(false, true, false, false, out errorMessage);

                StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                DeleteKeysEx(false, true, false, false, out errorMessage);

            }
            catch
            {
                //avoid crash, all errors have been logged.
            }

            finally
            {
                // Restores the caller's storage location whether or not a delete threw.
                StoreKeysLocation = storeKeysLocation;
            }
        }


        /// <summary>
        /// Publishes analytics data to the server
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="customData1"></param>
        /// <param name="customData2"></param>
        /// <param name="customData3"></param>
        public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID, string customData1, string customData2, string customData3)
        {
            if (publishAnalytics == false)
                return;

            try
            {
                LogEvent(4, 225, "QlmLicense::PublishAnalyticsToServer", String.Format("computerID={2} activationkey={0} computerKey={1}", activationKey, computerKey, computerID));
                QlmAnalytics analytics = new QlmAnalytics(this);
                string errorMessage;
                string installID = analytics.ReadInstallID(out errorMessage);

                // Trial status is taken from the computer key when there is one, otherwise from
                // the activation key.
                bool isTrial = IsLicenseKeyTrialLicense(String.IsNullOrEmpty(computerKey) ? activationKey : computerKey);
                LogEvent(4, 230, "QlmLicense::PublishAnalyticsToServer", "installID=" + installID);

                // A stored install ID means this install was reported before, so its row is
                // updated instead of a new one being added.
                if (String.IsNullOrEmpty(installID) == false)
                {
                    //update the existing record
                    LogEvent(4, 480, "QlmLicense::PublishAnalyticsToServer", "Update into installs installID=" + installID);
                    if (analytics.UpdateInstallEx(installID, ApplicationVersion, analytics.GetOperatingSystem(),
                        DateTime.Now, computerID, activationKey, computerKey, isTrial, ProductName, MajorVersion, MinorVersion,
                        customData1, customData2, customData3))
                    {
                        LogEvent(4, 500, "QlmLicense::PublishAnalyticsToServer", "installs updated ok=" + installID);
                    }
                    else
                    {
                        LogEvent(1, 505, "QlmLicense::PublishAnalyticsToServer", "failed to update into installs");
                    }
                }
                else
                {
                    LogEvent(4, 475, "QlmLicense::PublishAnalyticsToServer", "add into installs");
                    if (analytics.AddInstallEx(ApplicationVersion, analytics.GetOperatingSystem(),
                        DateTime.Now, computerID, activationKey, computerKey, isTrial, ProductName, MajorVersion, MinorVersion,
                        customData1, customData2, customData3, ref installID))
                    {
                        LogEvent(4, 485, "QlmLicense::PublishAnalyticsToServer", "AddInstall worked =" + installID);
                        // The new ID is saved only after a successful add, so a later call updates
                        // this row instead of adding a duplicate.
                        analytics.WriteInstallID(installID, out errorMessage);
                    }
                    else
                    {
                        // errorMessage here still holds the value from ReadInstallID, not a
                        // failure reason from AddInstallEx.
                        LogEvent(1, 490, "QlmLicense::PublishAnalyticsToServer", "AddInstall failed errorMessage=" + errorMessage);
                        //failed to add into installs. next time, a new row will be added into installs if needed. 

                    }
                }
            }
            catch (Exception ex)
            {
                // All failures are logged and swallowed, so reporting analytics never interrupts
                // licensing.
                LogEvent(1, 240, "QlmLicense::PublishAnalyticsToServer", "Exception=" + ex.ToString());
                Log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Deletes or moves the createinstall entry from the server.
        /// </summary>        
        public void UnpublishAnalyticsFromServer()
        {
            if (publishAnalytics == false)
                return;

            try
            {
                QlmAnalytics analytics = new QlmAnalytics(this);
                string errorMessage;
                string installID = analytics.ReadInstallID(out errorMessage);
                // Nothing is removed when no install ID was ever stored.
                if (String.IsNullOrEmpty(installID) == false)
                {
                    analytics.RemoveInstall(installID, out errorMessage);
                }

            }
            catch
            { } //ignore
        }

        internal string ResolveEncryptionKey(string webServiceUrl, string category, string property, string defaultKey)
        {
            // The default key is returned when the property is missing or empty or the server call
            // throws.
            string key = defaultKey;
            try
            {
                string errorMessage;
                string value = GetServerProperty(webServiceUrl, category, property, out errorMessage);
                if (String.IsNullOrEmpty(value) == false)
                {
                    // VALUE_1 selects the admin key; any other non-empty value selects the
                    // communication key.
                    if (value == QlmNameValueServerProperty.VALUE_1)
                    {
                        key = wsUtils.AdminEncryptionKey;
                    }
                    else
                    {
                        key = wsUtils.CommunicationEncryptionKey;
                    }
                }
            }
            catch
            { }
            return key;
        }

        /// <summary>
        /// Returns true when maximum allowed instances of this license for a specific process pass the limit. Set errorMessage to empty if there is no problem.
        /// </summary>
        /// <param name="errorMessage">empty when licsensed instances has not been exceeded. Non empty otherwise.</param>
        /// <returns></returns>
        private bool CheckTerminalServerInstances(out string errorMessage)
        {
            ProcessInfo pi;
            bool result = false;
            errorMessage = string.Empty;
            // With the limit disabled the method always returns false with an empty message.
            if (limitTerminalServerInstances == true)
            {
                try
                {
                    System.Collections.Hashtable table;
                    int numberInstances = IsTerminalServer.GetNumberOfInstances(out table);
                    // Only a count strictly above NumberOfLicenses is a violation: with 2
                    // licenses, 2 instances pass and 3 fail.
                    if (numberInstances > NumberOfLicenses)
                    {
                        StringBuilder sb = new StringBuilder();
                        string keyName = String.Empty; //process name
                        try
                        {
                            foreach (DictionaryEntry row in table)
                            {
                                pi = (ProcessInfo)row.Value;
                                // keyName ends up as the name of the last process enumerated, and
                                // the message uses it for all entries.
                                keyName = pi.ProcessName;
                                // Each running instance adds an entry such as
                                // "[name:Account:user,PID:1234,SID:2]" to the details.
                                sb.AppendFormat("[{0}:Account:{1},PID:{2},SID:{3}]", pi.ProcessName, pi.Account, pi.Pid, pi.SessionId);
                            }
                        }
                        catch //ignore
                        { }

                        //User is licensed for a maximum of 1 instance of word on a terminal server. You have 2 instances of word on a terminal server.

                        errorMessage = String.Format("User is licensed for a maximum of {2} instance(s) of '{0}' on a terminal server. You have {1} instances of '{0}' on a terminal server. [{3}]",
                            keyName,
                            numberInstances,
                            NumberOfLicenses,
                            sb.ToString());

                        LogEvent(4, 100, "QlmLicense::TerminalServerInstancesExceeded", errorMessage);
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    // An error while counting instances is logged and the method returns false, so
                    // the limit is not enforced in that case.
                    LogEvent(1, 110, "QlmLicense::TerminalServerInstancesExceeded", String.Format("Error={0}", ex.ToString()));
                }
            }
            return result;
        }

        #region Construct Web Service Error Messages for Application-Use
        /// <summary>
        /// Returns null if element creation or appending throws; callers then dereference the
        /// result, so a failure here surfaces as a NullReferenceException in the caller.
        /// </summary>
        private static XmlNode CreateXmlNode(XmlDocument doc, XmlNode nodeParent, string name)
        {
            XmlNode node = null;
            try
            {
                node = doc.CreateElement(name);

                // A null parent makes the node the document element; a document accepts only one,
                // so only the root call passes null.
                if (nodeParent == null)
                {
                    doc.AppendChild(node);
                }
                else
                {
                    nodeParent.AppendChild(node);
                }
            }
            catch (Exception)
            {
            }
            return node;
        }

        /// <summary>
        /// Returns an XML Document that gives more details about the web service error. Do not localize this string, it will be parsed by server code.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        /// <param name="webServiceUrl"></param>
        /// <returns></returns>
        protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl)
        {
            return ConstructErrorResponse(message, ex, webServiceUrl, false);
        }

        /// <summary>
        /// Returns an XML Document that gives more details about the web service error. Do not localize this string, it will be parsed by server code.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="includeInnerException"></param>
        /// <returns></returns>
        protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl, bool includeInnerException)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode nodeRoot = CreateXmlNode(doc, null, "root");
            XmlNode nodeString = CreateXmlNode(doc, nodeRoot, "stringPart");
            // Each piece is passed through StripInvalidXmlChars before being joined, so the text
            // placed in InnerText holds only characters XML allows.
            string sMessage = StripInvalidXmlChars(message);
            if (ex != null)
            {
                // The exception text and its Status are appended straight after the message with
                // no separator before them, each followed by CRLF; the URL always comes last.
                sMessage += StripInvalidXmlChars(ex.ToString());
                sMessage += "\r\n";
                sMessage += StripInvalidXmlChars(ex.Status.ToString());
                sMessage += "\r\n";
                if (includeInnerException)
                {
                    if (ex.InnerException != null)
                    {
                        sMessage += StripInvalidXmlChars(ex.InnerException.ToString());
                        sMessage += "\r\n";
                    }
                }
            }
            sMessage += String.Format("WebServiceUrl={0}", webServiceUrl);
            nodeString.InnerText = sMessage;

            XmlNode nodeNumericCode = CreateXmlNode(doc, nodeRoot, "numericPart");
            // The numeric part is always 100 in this overload, unlike
            // ConstructServerErrorResponse, which writes the caller's EServerErrorCode.
            int numericData = 100;
            nodeNumericCode.InnerText = numericData.ToString();

            if (ex != null)
            {
                // The exception element repeats only the WebException status name and is added
                // only when an exception was given.
                XmlNode nodeValue = CreateXmlNode(doc, nodeRoot, "exception");
                nodeValue.InnerText = ex.Status.ToString();
            }

            // InnerXml returns the document without an XML declaration, e.g.
            // "<root><stringPart>...</stringPart><numericPart>100</numericPart></root>".
            return doc.InnerXml;
        }

        /// <summary>
        /// Returns an XML Document that gives more details about the web service error. Do not localize this string, it will be parsed by server code.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        /// <param name="webServiceUrl"></param>
        /// <returns></returns>
        internal static string ConstructConnectionErrorResponse(string message, Exception ex, string webServiceUrl)
        {
            return ConstructServerErrorResponse(message, ex, webServiceUrl, EServerErrorCode.ConnectionToServer_Error);
        }

        /// <summary>
        /// Returns an XML Document that gives more details about the web service error. Do not localize this string, it will be parsed by server code.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="numericData"></param>
        /// <returns></returns>
        internal static string ConstructServerErrorResponse(string message, Exception ex, string webServiceUrl, EServerErrorCode numericData)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode nodeRoot = CreateXmlNode(doc, null, "root");
            XmlNode nodeString = CreateXmlNode(doc, nodeRoot, "stringPart");
            string sMessage = StripInvalidXmlChars(message);
            if (ex != null)
            {
                sMessage += StripInvalidXmlChars(ex.ToString());
                sMessage += "\r\n";
            }
            sMessage += String.Format("WebServiceUrl={0}", webServiceUrl);
            nodeString.InnerText = sMessage;

            XmlNode nodeNumericCode = CreateXmlNode(doc, nodeRoot, "numericPart");
            // The enum is written by its name, not its integer value, since ToString is used on
            // the enum.
            nodeNumericCode.InnerText = numericData.ToString();

            return doc.InnerXml;
        }

        /// <summary>
        /// Returns an XML document that gros more details about an error that occured during license tracking operations.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        /// <returns></returns>
        internal static string BuildErrorDetails(string message, Exception ex)
        {
            // Builds the XML by plain concatenation: the message and exception text go in as raw
            // text after only stripping invalid XML characters, with no escaping of markup
            // characters, so the result is well-formed only when those strings hold none.
            string sException;

            StringBuilder sb = new StringBuilder(128);
            sb.Append("<root>");
            // The error code is always written as 0 here, whatever the exception.
            sb.Append("<sqlErrorCode>0</sqlErrorCode>");
            sException = StripInvalidXmlChars(message);
            sb.Append(sException);
            if (ex != null)
            {
                sException = StripInvalidXmlChars(ex.ToString());
                sb.Append(sException);
            }
            sb.Append("</root>");
            return sb.ToString();
        }
        #endregion

        private void ConfigureDllLoading(bool loadDllFromMemory, bool registrationFreeAssembly, bool favorLoadDllFromMemory, bool disableExtractDllToDisk)
        {
            Holder168.IsWindowsAuthentication();
        }

    }
}
