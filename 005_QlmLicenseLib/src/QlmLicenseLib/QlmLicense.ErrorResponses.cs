using System;
using System.Collections;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Public API

        /// <summary>
        /// Allows the server to stop tracking usage analytics data for the application.
        /// This method allows applications that have collected QLM usage analytics data to signal
        /// to the QLM Web Service that no further analytics data should be tracked. Use this feature if
        /// you want to give the ability to your users to opt out of data collection.
        /// </summary>
        public void UnpublishAnalyticsFromServer()
        {
            string emailAddress = null, uidPassKey = null;
            bool settingsExist;

            // Nothing is sent to the server unless analytics publishing is enabled for this
            // instance; otherwise the call returns at once.
            if (publishAnalytics)
            {
                // Any failure while building the session or unpublishing is swallowed, so opting
                // out never throws to the caller.
                try
                {
                    QlmAnalytics analytics = AnalyticsSessionFactory.Create(this);

                    uidPassKey = ComputerKeyResolver.Resolve(analytics, ref emailAddress);
                    // An empty or null key means no stored analytics settings were found, so there
                    // is nothing to withdraw and the unpublish call is skipped.
                    settingsExist = !string.IsNullOrEmpty(uidPassKey);

                    if (settingsExist)
                    {
                        AnalyticsProfileService.Unpublish(analytics, uidPassKey, ref emailAddress);
                    }
                }
                catch { }
            }
        }

        #endregion

        #region Internal methods

        internal string QueryLicenseServer(string compositeFormat, string separator, string initialSegment, string customInfo)
        {
            string descriptor, encryptKey = null;
            bool hasValue;

            // customInfo is the fallback result. It is returned unchanged when the descriptor is
            // null or empty, or when any step throws.
            string returnValue = customInfo;
            try
            {
                descriptor = MachineDescriptorBuilder.Build(this, compositeFormat, separator, initialSegment, ref encryptKey);

                if (!string.IsNullOrEmpty(descriptor))
                {
                    // The descriptor decides which provider produces the key; both read from
                    // wsUtils.
                    hasValue = SingletonHolder443.Matches(descriptor);
                    if (hasValue)
                    {
                        returnValue = KeyEncodingProvider.GetKey(wsUtils);
                    }
                    else
                    {
                        returnValue = ComputerKeyProvider.GetKey(wsUtils);
                    }
                }
            }
            catch { }

            return returnValue;
        }

        #endregion

        #region Private methods

        private bool TryCollectTerminalSessions(out string lastErrorResponse)
        {
            bool countExceeded = false;
            Hashtable dictionary = null;
            ProcessInfo info;

            // The out value is empty whenever the limit is not exceeded, so callers can rely on it
            // being non-null.
            lastErrorResponse = string.Empty;

            if (limitTerminalServerInstances)
            {
                try
                {
                    int processCount = QlmUtils.GetInstanceCount(ref dictionary);

                    // The comparison is strict: a count equal to MaxTerminalServerInstances is
                    // still allowed.
                    if (processCount > QlmLicenseOptions.MaxTerminalServerInstances)
                    {
                        StringBuilder sb = new StringBuilder();
                        string extraInfo = string.Empty;

                        //build list of processes
                        try
                        {
                            IDictionaryEnumerator enumerator2 = dictionary.GetEnumerator();
                            while (enumerator2.MoveNext())
                            {
                                DictionaryEntry entry = (DictionaryEntry)enumerator2.Current;
                                info = (ProcessInfo)entry.Value;
                                extraInfo = info.ExtraInfo;
                                // Each process adds one line, for example ExtraInfo "*", name
                                // "App", user "bob" and session 2 give "*App bob, 2".
                                sb.AppendFormat("{0}{1} {2}, {3}" + Environment.NewLine, extraInfo, info.DisplayName, info.UserName, info.SessionId);
                            }
                        }
                        catch { }

                        // "Current Process" holds the ExtraInfo of the last entry enumerated, not
                        // of a specific process. The process list is still written even if
                        // enumeration failed part way, with whatever lines were built.
                        lastErrorResponse = string.Format("<settings><QlmOperationStatus>not activated</QlmOperationStatus><QlmLicenseError>NmbrTermSrvcInst</QlmLicenseError><QlmLicenseErrorDetails>Current Process:{0}, Instance Count:{1}, Instance limit:{2}, Process List:{3}</QlmLicenseErrorDetails></settings>",
                                                        extraInfo, processCount, QlmLicenseOptions.MaxTerminalServerInstances, sb.ToString());
                        DiagnosticLogger.LogEvent(EventLogEntryType.Information, 100, Constants.cClassName + "CheckTerminalServerInstanceCount", lastErrorResponse);

                        // True is returned only when the count is over the limit and the reply was
                        // built and logged without throwing.
                        countExceeded = true;
                    }
                }
                catch (Exception ex)
                {
                    // An exception is logged and the method then reports the limit as not
                    // exceeded.
                    DiagnosticLogger.LogEvent(EventLogEntryType.Error, 110, Constants.cClassName + "CheckTerminalServerInstanceCount", string.Format("Exception = {0}", ExceptionMessageFormatter.GetMessage(ex)));
                }
            }

            return countExceeded;
        }

        private static XmlNode GetOrCreateXmlNode(XmlDocument xmlDoc, XmlNode parent, string XmlPath)
        {
            XmlNode node = null;

            try
            {
                // The node is returned even if appending it throws; null comes back only when
                // creating the node fails.
                node = SingletonHolder085.CreateNode(xmlDoc, XmlPath);
                // A null parent makes the node a direct child of the document.
                if (parent == null)
                {
                    xmlDoc.AppendChild(node);
                }
                else
                {
                    parent.AppendChild(node);
                }
            }
            catch (Exception) { }

            return node;
        }

        /// <summary>
        /// Creates a valid XML response formatted using the standard construct for QLM License API
        /// error responses.
        /// </summary>
        /// <param name="message">Error message that will be returned in the XML response.</param>
        /// <param name="ex">WebException instance that will be used to embed exception information in the returned XML response.</param>
        /// <param name="webServiceUrl">URI for the HTTP server that will be embedded into the XML response.</param>
        /// <returns>A valid XML response that can be consumed by client API code.</returns>
        protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl)
        {
            // Inner exception details are left out by default.
            return ConstructErrorResponse(message, ex, webServiceUrl, false);
        }

        /// <summary>
        /// Creates a valid XML response formatted using the standard construct for QLM License API
        /// error responses.
        /// </summary>
        /// <param name="message">Error message that will be returned in the XML response.</param>
        /// <param name="ex">WebException instance that will be used to embed exception information in the returned XML response.</param>
        /// <param name="webServiceUrl">URI for the HTTP server that will be embedded into the XML response.</param>
        /// <param name="includeInnerException">Boolean value indicating whether inner exception details should be included in the error response.</param>
        /// <returns>A valid XML response that can be consumed by client API code.</returns>
        protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl, bool includeInnerException)
        {
            XmlDocument doc;
            XmlNode parent, added = null, node1 = null;
            string xmlText = string.Empty;
            int errCode;
            bool extendedInfo;

            doc = XmlDocumentFactory.Create();

            parent = GetOrCreateXmlNode(doc, null, QlmConstants.RootXml);

            //Append a <QlmErrorResponse> child node
            added = GetOrCreateXmlNode(doc, parent, QlmConstants.ErrorResponseXmlPath);

            // The caller's message is encoded first, and each exception part is encoded separately
            // as it is appended.
            message = EncodeText(message);

            if (ex != null)
            {
                message += EncodeText(ExceptionMessageFormatter.GetMessage(ex));
                message += QlmUtils.NL;
                message += EncodeText(ex.Status.ToString());
                message += QlmUtils.NL;

                // Inner exception text is added only when requested and present, so the default
                // reply stays short.
                extendedInfo = includeInnerException && ex.InnerException != null;
                if (extendedInfo)
                {
                    message += EncodeText(ex.InnerException.ToString());
                    message += QlmUtils.NL;
                }
            }

            // The service URL always closes the message, after a line break, even when there is no
            // exception.
            message += string.Format(QlmUtils.NL + "Web Service : {0}", webServiceUrl);

            SingletonHolder047.SetText(added, message);

            //Assign Error Code
            errCode = 100;
            node1 = GetOrCreateXmlNode(doc, parent, QlmConstants.ErrorCodesXmlPath);
            SingletonHolder047.SetText(node1, errCode.ToString());

            // The WebException status appears twice: inside the message text and in its own node,
            // so clients can read it without parsing the message.
            if (ex != null)
            {
                //Append a <QlmWebProxyExceptionType> child node
                added = GetOrCreateXmlNode(doc, parent, QlmConstants.QlmWebProxyExceptionType);
                SingletonHolder047.SetText(added, ex.Status.ToString());
            }

            xmlText = NodeValueReader.GetOuterXml(doc);

            return xmlText;
        }

        internal static string BuildConnectionErrorMessage(string message, System.Exception ex, string webServiceUrl)
        {
            // Connection failures always carry ConnectionToServer_Error as their server code.
            return BuildServerErrorXml(message, ex, webServiceUrl, EServerErrorCode.ConnectionToServer_Error);
        }

        internal static string BuildServerErrorXml(string message, System.Exception ex, string webServiceUrl, EServerErrorCode serverErrCode)
        {
            XmlDocument doc;
            XmlNode root, errNode, node1;
            string errorText;
            string xmlText;

            doc = XmlDocumentFactory.Create();

            //Append an <QlmErrorResponse> node
            root = GetOrCreateXmlNode(doc, null, "QlmErrorResponse");
            // This reply has QlmErrorResponse as the document root, unlike ConstructErrorResponse,
            // which nests it under RootXml.
            errNode = GetOrCreateXmlNode(doc, root, "QlmErrorMessage");

            errorText = EncodeText(message);

            if (ex != null)
            {
                errorText += EncodeText(ExceptionMessageFormatter.GetMessage(ex));
                errorText += QlmUtils.NL;
            }

            errorText += string.Format(QlmUtils.NL + "Web Service : {0}", webServiceUrl);

            SingletonHolder047.SetText(errNode, errorText);

            //Assign Error Code
            node1 = GetOrCreateXmlNode(doc, root, "QlmServerErrorCode");
            // The enum name, not its number, is written, for example "ConnectionToServer_Error".
            SingletonHolder047.SetText(node1, serverErrCode.ToString());

            xmlText = NodeValueReader.GetOuterXml(doc);

            return xmlText;
        }

        internal static string BuildExceptionDetails(string message, System.Exception ex)
        {
            StringBuilder sb = new StringBuilder(128);
            string text;
            bool hasException;

            // The result has the form "Error details: " + message + exception message + ".", with
            // no separator between the two texts. If encoding leaves the text as it is, "Timeout"
            // with no exception gives "Error details: Timeout.".
            sb.Append("Error details");
            sb.Append(": ");

            text = EncodeText(message);
            sb.Append(text);

            hasException = ex != null;
            if (hasException)
            {
                string exceptionText = EncodeText(ExceptionMessageFormatter.GetMessage(ex));
                sb.Append(exceptionText);
            }

            sb.Append(".");

            return sb.ToString();
        }

        private IntPtr EmptyHandle
        {
            get
            {
                IntPtr returnValue = IntPtr.Zero;
                return returnValue;
            }
        }

        private void CheckLicenseFlags(bool interactive,
            bool forceSecure,
            bool disableBackgroundMode,
            bool disableAsyncMode)
        {
            if (!ElevationCheck.IsElevated())
            {
                return;
            }
        }

        #endregion
    }
}
