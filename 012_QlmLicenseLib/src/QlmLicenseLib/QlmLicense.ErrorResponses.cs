/*
 * Builds XML and plain-text error payloads that describe failed web-service calls, and wraps a few
 * license-server chores in guarded helpers. ConstructErrorResponse and BuildServerErrorDetails
 * each create a small XmlDocument through GetOrCreateXmlNode. They fill an error-text node from
 * the message, the exception and the service URL, add an error-code node, and return the
 * serialized XML. TryPublishAnalytics compares the count of terminal-server processes with the
 * licensed count and writes an event-log entry listing the processes when the limit is exceeded.
 * FetchServerResponse and UnpublishAnalyticsFromServer catch every exception, so their callers get
 * a fallback value or no effect instead of an error.
 */
using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
#pragma warning disable 1591

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region analytics

        /// <summary>
        /// Does nothing unless publishAnalytics is set. It reads the analytics XML for this
        /// instance and calls the remover only when that read returned non-empty text. Exceptions
        /// from creating, reading or removing are caught and dropped, so the method never throws.
        /// </summary>
        public void UnpublishAnalyticsFromServer() {
            try {
                if (this.publishAnalytics == true) {
                    QlmAnalytics analytics = AnalyticsFactory.Create(this);
                    string message = null;
                    // The same message variable is passed by ref to both the read and the remove
                    // call, but its value is not inspected here.
                    string analyticsXml = AnalyticsReader.Read(analytics, ref message);
                    if (!string.IsNullOrEmpty(analyticsXml)) {
                        AnalyticsRemover.Remove(analytics, analyticsXml, ref message);
                    }
                }
            } catch {
            }
        }
        
        #endregion
    
        #region Protected members

        /// <summary>
        /// Returns lastUrl unchanged when the connection check throws or returns null or empty
        /// text. Otherwise the result is one of two values read from wsUtils, chosen by how the
        /// response converts to bool. The serverMessage out value is not used.
        /// </summary>
        internal string FetchServerResponse(string tnxUsername, string tnxPassword, string webServiceUrl, string lastUrl) {
            string serverMessage;
            string url = lastUrl;
            try {
                string response = CheckInternetConnection(tnxUsername, tnxPassword, webServiceUrl, out serverMessage);

                if (!(string.IsNullOrEmpty(response))) {
                    // A response that converts to true selects AdminKeyReader.Read(wsUtils). Any
                    // other non-empty response selects InstanceHolder380.GetEncoding(wsUtils).
                    url = (SelfHolder538.ToBool(response) == true) ? AdminKeyReader.Read(wsUtils) : InstanceHolder380.GetEncoding(wsUtils);
                }
            } catch {
            }

            return url;
        }

        /// <summary>
        /// Returns true only when terminal-server limiting is on and the counted processes exceed
        /// the licensed count, and in that case logParam holds the logged text. For example, 5
        /// processes against a licence count of 3 logs and returns true, while 3 against 3 returns
        /// false. Every other path, including a caught exception, returns false with logParam
        /// empty.
        /// </summary>
        private bool TryPublishAnalytics(out string logParam) {
            logParam = string.Empty;
            if (limitTerminalServerInstances) {
                try {
                    Hashtable terminalServerProcessIds;
                    int terminalServerCount = GetTerminalServerProcessCount(out terminalServerProcessIds);

                    if (terminalServerCount > GetTerminalServerLicenseCount()) {
                        StringBuilder outputValue = new StringBuilder();
                        string key = string.Empty;

                        try {
                            var enumerator = terminalServerProcessIds.GetEnumerator();
                            try {
                                // Each entry appends one formatted line whose first argument is
                                // the previous entry's user name, so key lags one step behind.
                                // After the loop, key holds the last process's user name, and the
                                // summary below uses it.
                                while (enumerator.MoveNext()) {
                                    DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                                    ProcessInfo processInfo = (ProcessInfo)entry.Value;
                                    outputValue.AppendFormat(StringTable.Resolve(187382), key, processInfo.processName, processInfo.processId, processInfo.sessionId);
                                    key = processInfo.userName;
                                }
                            } finally {
                                // Disposes the enumerator if it implements IDisposable, as a
                                // foreach loop would.
                                IDisposable disposable = enumerator as IDisposable;
                                if (disposable != null) {
                                    disposable.Dispose();
                                }
                            }
                        } catch {
                        }

                        // GetTerminalServerLicenseCount is called again here, so the logged limit
                        // comes from a fresh call rather than from the comparison above.
                        logParam = string.Format(StringTable.Resolve(186922), key, terminalServerCount, GetTerminalServerLicenseCount(), outputValue.ToString());

                        EventLogger.Log(4, 100, StringTable.Resolve(187046), logParam);

                        return true;
                    }
                } catch (Exception ex) {
                    // Failures are logged with arguments 1 and 110, unlike the over-limit entry,
                    // which uses 4 and 100.
                    EventLogger.Log(1, 110, StringTable.Resolve(187046), MessageFormatter.Combine(StringTable.Resolve(187024), ExceptionFormatter.GetMessage(ex)));
                }
            }

            return false;
        }

        /// <summary>
        /// Always creates a new element, whatever the name suggests. The element is appended to the
        /// document itself when the parent is null, or to the given parent otherwise. If creation
        /// throws, the method returns null. If only the append throws, the element is returned
        /// unattached.
        /// </summary>
        private static XmlNode GetOrCreateXmlNode(XmlDocument xmlDoc, XmlNode xmlParentNode, string xml_TagName) {
            XmlNode xmlNode = null;
            try {
                xmlNode = xmlDoc.CreateElement(xml_TagName);
                
                // An XmlDocument accepts a single root element, so this branch succeeds only once
                // per document.
                if (xmlParentNode == null) {
                    xmlDoc.AppendChild(xmlNode);
                } else {
                    xmlParentNode.AppendChild(xmlNode);
                }
            } catch (Exception) {
            }
            return xmlNode;
        }

        protected string ConstructErrorResponse(string message, WebException ex, string webServiceUrl) {
            return this.ConstructErrorResponse(message, ex, webServiceUrl, false);
        }

        /// <summary>
        /// The error text is built in this order: message, exception message, separator,
        /// WebException status, separator, then optionally the inner exception and a separator, and
        /// finally the URL part. A Status node is added only when an exception is given.
        /// </summary>
        protected string ConstructErrorResponse(string message, WebException ex, string webServiceUrl, bool includeInnerException) {
            XmlDocument xmlDoc = null;
            XmlNode xmlRootNode = null, xmlNode_Errors = null, xmlNode_ErrorCode = null, xmlNode_Status = null;
            string s_ResponseValue = string.Empty;
            int err_Counter = 100;
            bool err_HasValue = false;
            
            xmlDoc = new XmlDocument();
            xmlRootNode = GetOrCreateXmlNode(xmlDoc, null, StringTable.Resolve(185779));
            xmlNode_Errors = GetOrCreateXmlNode(xmlDoc, xmlRootNode, StringTable.Resolve(185758));
            s_ResponseValue = TextNormalizer.Normalize(message);

            err_HasValue = (ex != null);
            if (err_HasValue == true) {
                s_ResponseValue = string.Concat(s_ResponseValue, TextNormalizer.Normalize(ExceptionFormatter.GetMessage(ex)));
                s_ResponseValue = string.Concat(s_ResponseValue, StringTable.Resolve(185744));
                s_ResponseValue = string.Concat(s_ResponseValue, TextNormalizer.Normalize(ex.Status.ToString()));
                s_ResponseValue = string.Concat(s_ResponseValue, StringTable.Resolve(185744));

                if (includeInnerException && ex.InnerException != null) {
                    s_ResponseValue = string.Concat(s_ResponseValue, TextNormalizer.Normalize(ex.InnerException.ToString()));
                    s_ResponseValue = string.Concat(s_ResponseValue, StringTable.Resolve(185744));
                }
            }

            s_ResponseValue = string.Concat(s_ResponseValue, MessageFormatter.Combine(StringTable.Resolve(185844), webServiceUrl));

            xmlNode_Errors.InnerText = s_ResponseValue;
            xmlNode_ErrorCode = GetOrCreateXmlNode(xmlDoc, xmlRootNode, StringTable.Resolve(185827));
            // The error code is fixed, so this node always contains "100", whatever the exception.
            err_Counter = 100;
            xmlNode_ErrorCode.InnerText = err_Counter.ToString();

            err_HasValue = (ex != null);
            if (err_HasValue == true) {
                xmlNode_Status = GetOrCreateXmlNode(xmlDoc, xmlRootNode, StringTable.Resolve(185821));
                xmlNode_Status.InnerText = ex.Status.ToString();
            }

            return xmlDoc.OuterXml;
        }

        internal static string BuildErrorMessage(string message, Exception ex, string webServiceUrl) {
            return BuildServerErrorDetails(message, ex, webServiceUrl, EServerErrorCode.ConnectionToServer_Error);
        }

        /// <summary>
        /// Works like ConstructErrorResponse but accepts any Exception and adds no status node. The
        /// error-code node holds the enum member's name from ToString, for example
        /// ConnectionToServer_Error when called through BuildErrorMessage.
        /// </summary>
        internal static string BuildServerErrorDetails(string message, Exception ex, string webServiceUrl, EServerErrorCode k_ErrorCode) {
            XmlDocument ecm_Doc;
            XmlNode ecm_RootNode = null, ecm_ErrorsNode = null, ecm_ErrorCode = null;
            string ecm_Message, ecm_OuterXml;
            bool ecm_HasErrors = false;
            ecm_Doc = new XmlDocument();
            ecm_RootNode = GetOrCreateXmlNode(ecm_Doc, null, StringTable.Resolve(185353));
            ecm_ErrorsNode = GetOrCreateXmlNode(ecm_Doc, ecm_RootNode, StringTable.Resolve(185367));
            ecm_Message = TextNormalizer.Normalize(message);
            ecm_HasErrors = (ex != null);
            if (ecm_HasErrors) {
                ecm_Message = string.Concat(ecm_Message, TextNormalizer.Normalize(ExceptionFormatter.GetMessage(ex)));
                ecm_Message = string.Concat(ecm_Message, StringTable.Resolve(185469));
            }
            ecm_Message = string.Concat(ecm_Message, MessageFormatter.Combine(StringTable.Resolve(185457), webServiceUrl));
            ecm_ErrorsNode.InnerText = ecm_Message;
            ecm_ErrorCode = GetOrCreateXmlNode(ecm_Doc, ecm_RootNode, StringTable.Resolve(185452));
            ecm_ErrorCode.InnerText = k_ErrorCode.ToString();
            ecm_OuterXml = ecm_Doc.OuterXml;
            return ecm_OuterXml;
        }

        /// <summary>
        /// Produces a plain string rather than XML: two fixed prefixes, the normalized message
        /// added through TextAppender, the exception message appended directly when present, and a
        /// fixed suffix. The 128-character capacity is only an initial size, and the builder grows
        /// beyond it as needed.
        /// </summary>
        internal static string BuildExceptionMessage(string message, Exception ex) {
            StringBuilder builder = new StringBuilder(128);
            builder.Append(StringTable.Resolve(185474));
            builder.Append(StringTable.Resolve(185563));
            string messageText = TextNormalizer.Normalize(message);
            TextAppender.AppendText(builder, messageText);

            if (ex != null) {
                string exceptionText = TextNormalizer.Normalize(ExceptionFormatter.GetMessage(ex));
                builder.Append(exceptionText);
            }

            builder.Append(StringTable.Resolve(186169));
            return builder.ToString();
        }

        /// <summary>
        /// Every read yields IntPtr.Zero.
        /// </summary>
        private IntPtr NativeHandle
        {
            get
            {
                IntPtr result = IntPtr.Zero;
                return result;
            }
        }

        private void EvaluateLicenseFlags(bool isLegacyComObject, bool HasBlaBla, bool MayBeTrue, bool ifYouSayItIsSoThenItIs) {
            InstanceHolder410.IsActive();
        }

        #endregion
    }
#pragma warning restore 1591
}
