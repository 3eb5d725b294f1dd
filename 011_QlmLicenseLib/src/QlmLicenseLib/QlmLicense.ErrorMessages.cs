/*
 * Turns server and runtime failures into messages, mostly as small XML error documents, and
 * supports licensing tasks such as limiting terminal-server instances, resolving a value from a
 * server reply, and withdrawing published analytics. ConstructErrorResponse and
 * BuildDetailedErrorMessage both build a root error element with message and error-code children
 * through AppendXmlElement. BuildErrorMessage is a shortcut that passes a fixed connection error
 * code. Most methods catch exceptions themselves and return a default, an empty message or false,
 * so failures do not reach the caller.
 */
using System.Text;

namespace QlmLicenseLib
{

    public partial class QlmLicense : IQlmLicense, System.IDisposable
    {
        /// <summary>
        /// Does nothing unless publishAnalytics is set; any exception from the analytics calls is
        /// swallowed.
        /// </summary>
        public void UnpublishAnalyticsFromServer()
        {
            try
            {
                if (publishAnalytics)
                {
                    string xmlAnalytics;
                    QlmAnalytics analytics = new QlmAnalytics(this);
                    bool bOk = false;
                    // A publish is attempted first, and only a non-empty string from it leads to
                    // the unpublish call, which receives that string and the XML written to
                    // xmlAnalytics.
                    string errorResponse = analytics.PublishToDatabase(out xmlAnalytics);
                    if (!IsUtils.IsEmptyString(errorResponse))
                    {
                        bOk = analytics.UnpublishFromDatabase(errorResponse, xmlAnalytics);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns defaultValue when the server reply is empty or when sending or parsing throws;
        /// otherwise the reply is read as a boolean that picks which of two providers supplies the
        /// result.
        /// </summary>
        internal string ResolveLicenseValue(string productCode, string templateCode, string ver, string defaultValue)
        {
            string details = string.Empty;
            string result = defaultValue;

            try
            {
                string response = ServerRequestSender.Send(this, productCode, templateCode, ver, ref details);
                if (!IsUtils.IsEmptyString(response))
                {
                    bool enabled = BoolParser.Parse(response);
                    if (enabled)
                    {
                        result = EncryptionKeyProvider.GetKey(wsUtils);
                    }
                    else
                    {
                        result = StaticHolder187.GetValue(wsUtils);
                    }
                }
            }
            catch
            { }

            return result;
        }

        /// <summary>
        /// Reports true with a filled message only when limitTerminalServerInstances is set and the
        /// session count is strictly above the limit, e.g. limit 2 with 3 sessions gives true,
        /// while 2 sessions gives false and an empty message.
        /// </summary>
        private bool TryCollectProcessInfo(out string message)
        {
            message = string.Empty;

            if (limitTerminalServerInstances)
            {
                try
                {
                    System.Collections.Hashtable sessions = null;
                    int sessionCount = SessionCounter.Count(ref sessions);
                    if (sessionCount > InstanceCounter.GetLimit(this))
                    {
                        StringBuilder details = new StringBuilder();
                        string processName = string.Empty;

                        // The inner catch keeps whatever rows were appended before a failure, so
                        // the summary message is still built and logged.
                        try
                        {
                            foreach (System.Collections.DictionaryEntry entry in sessions)
                            {
                                ProcessInfo processInfo = (ProcessInfo)entry.Value;
                                // processName is overwritten on each pass, so the summary message
                                // names the process from the last entry enumerated.
                                processName = StaticHolder505.GetName(processInfo);
                                details.AppendFormat(StringTable.Lookup(457783),
                                    processName,
                                    StaticHolder506.GetUser(processInfo),
                                    StaticHolder518.GetProcessId(processInfo),
                                    StaticHolder507.GetSessionId(processInfo));
                            }
                        }
                        catch
                        { }

                        message = string.Format(StringTable.Lookup(457931), processName, sessionCount, InstanceCounter.GetLimit(this), details.ToString());
                        StaticHolder118.Log(4, 100, StringTable.Lookup(458531), message);

                        return true;
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures in counting or limit lookup are logged here and the method falls
                    // through to return false.
                    StaticHolder118.Log(1, 110, StringTable.Lookup(458531), string.Format(StringTable.Lookup(458549), ex.Message));
                }
            }

            return false;
        }

        /// <summary>
        /// With a null parent the element is appended to the document itself as its root. If
        /// CreateElement throws, null is returned; if only the append throws, the created but
        /// unattached element is returned.
        /// </summary>
        private static System.Xml.XmlNode AppendXmlElement(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode parent, string name)
        {
            System.Xml.XmlNode node = null;

            try
            {
                node = xmlDoc.CreateElement(name);
                if (parent == null)
                {
                    xmlDoc.AppendChild(node);
                }
                else
                {
                    parent.AppendChild(node);
                }
            }
            catch (System.Exception)
            { }

            return node;
        }

        /// <summary>
        /// Creates an error response
        /// </summary>
        protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl)
        {
            return ConstructErrorResponse(message, ex, webServiceUrl, false);
        }

        /// <summary>
        /// The message text is built in order: encoded message, exception message, a blank line,
        /// the WebExceptionStatus, another blank line, the inner exception when
        /// includeInnerException is true and one exists, then "URL: " and the address.
        /// </summary>
        protected string ConstructErrorResponse(string message, System.Net.WebException ex, string webServiceUrl, bool includeInnerException)
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            System.Xml.XmlNode root = AppendXmlElement(xmlDoc, null, QlmActivation.DocumentErrorResponse);
            System.Xml.XmlNode messageNode = AppendXmlElement(xmlDoc, root, QlmActivation.ElementErrorResponseMessage);
            string exAsString = StringFunctions.EncodeXml(message);

            bool bWebException = ex != null;
            if (bWebException)
            {
                exAsString = StringFunctions.AddString(exAsString, StringFunctions.EncodeXml(ex.Message));
                exAsString = StringFunctions.AddString(exAsString, "\r\n\r\n");

                string webExceptionStatus = StringFunctions.EncodeXml(ex.Status.ToString());

                exAsString = StringFunctions.AddString(exAsString, webExceptionStatus);
                exAsString = StringFunctions.AddString(exAsString, "\r\n\r\n");

                if (includeInnerException && ex.InnerException != null)
                {
                    exAsString = StringFunctions.AddString(exAsString, StringFunctions.EncodeXml(ex.InnerException.ToString()));
                    exAsString = StringFunctions.AddString(exAsString, "\r\n\r\n");
                }
            }

            exAsString = StringFunctions.AddString(exAsString, StringFunctions.AddString("URL: ", webServiceUrl));

            XmlValueSetter.SetText(messageNode, exAsString);

            System.Xml.XmlNode node = AppendXmlElement(xmlDoc, root, QlmActivation.ElementErrorCode);
            // The error code written here is always 100, whatever the exception or status.
            int enumError = 100;
            XmlValueSetter.SetText(node, enumError.ToString());

            // The extra exception element holds only the status name, e.g. "Timeout", and is added
            // only when an exception was passed.
            if (bWebException)
            {
                node = AppendXmlElement(xmlDoc, root, QlmActivation.ElementException);
                System.Net.WebExceptionStatus webExceptionStatus = ex.Status;
                XmlValueSetter.SetText(node, webExceptionStatus.ToString());
            }

            return StringFunctions.Outerxml(xmlDoc);
        }

        /// <summary>
        /// Fixes the code to EServerErrorCode.ConnectionToServer_Error so callers only supply the
        /// message, exception and URL.
        /// </summary>
        internal static string BuildErrorMessage(string message, System.Exception ex, string targetUrl)
        {
            string xmlDoc = BuildDetailedErrorMessage(message, ex, targetUrl, EServerErrorCode.ConnectionToServer_Error);

            return xmlDoc;
        }

        /// <summary>
        /// Unlike ConstructErrorResponse, this puts a single line break after the exception
        /// message, adds no status, and writes the error code as the enum member's name rather than
        /// a number.
        /// </summary>
        internal static string BuildDetailedErrorMessage(string message, System.Exception ex, string targetUrl, EServerErrorCode errorCode)
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            System.Xml.XmlNode root = AppendXmlElement(xmlDoc, null, QlmActivation.DocumentErrorResponse);
            System.Xml.XmlNode messageNode = AppendXmlElement(xmlDoc, root, QlmActivation.ElementErrorResponseMessage);
            string exAsString = StringFunctions.EncodeXml(message);

            bool isEx = ex != null;

            if (isEx)
            {
                exAsString = StringFunctions.AddString(exAsString, StringFunctions.EncodeXml(ex.Message));
                exAsString = StringFunctions.AddString(exAsString, "\r\n");
            }

            exAsString = StringFunctions.AddString(exAsString, StringFunctions.AddString("URL: ", targetUrl));

            XmlValueSetter.SetText(messageNode, exAsString);

            System.Xml.XmlNode node = AppendXmlElement(xmlDoc, root, QlmActivation.ElementErrorCode);
            XmlValueSetter.SetText(node, errorCode.ToString());

            return StringFunctions.Outerxml(xmlDoc);
        }

        /// <summary>
        /// Produces a plain string, not an XmlDocument: two table strings open it, then the encoded
        /// message goes through ErrorAppender, the encoded exception message is appended directly
        /// when ex is not null, and a closing table string ends it.
        /// </summary>
        internal static string FormatExceptionDetails(string message, System.Exception ex)
        {
            StringBuilder details = new StringBuilder(128);
            details.Append(StringTable.Lookup(447064));
            details.Append(StringTable.Lookup(446977));

            string encodedMessage = StringFunctions.EncodeXml(message);
            ErrorAppender.Append(details, encodedMessage);

            if (ex != null)
            {
                string exceptionMessage = StringFunctions.EncodeXml(ex.Message);
                details.Append(exceptionMessage);
            }

            details.Append(StringTable.Lookup(447874));

            return details.ToString();
        }

        /// <summary>
        /// Always returns IntPtr.Zero.
        /// </summary>
        private nint EmptyHandle
        {
            get
            {
                nint success = System.IntPtr.Zero;

                return success;
            }
        }

        /// <summary>
        /// None of the four flags is read; the method's only effect is the IsAdministrator call,
        /// whose result is not used.
        /// </summary>
        private void ValidateRuntimeState(bool first, bool second, bool third, bool fourth)
        {
            AdminCheck.IsAdministrator();
        }

    }
}
