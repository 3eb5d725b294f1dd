/*
 * Part of the QlmLicense class that turns failed web calls into XML error responses, plus three
 * unrelated helpers: one removes this install's analytics record from the server, one picks a URL
 * from a boolean service response, and one detects too many terminal services sessions. Both XML
 * error builders create their elements through GetOrCreateXmlNode, which hangs each new element
 * under a parent or under the document itself. FormatExceptionDetails builds a plain string
 * instead of an XML document. The analytics and URL helpers swallow every exception, while the
 * session check logs its failures and returns false.
 */
using System;
using System.Collections;
using System.Xml;
using System.Net;
using System.Text;
using QlmUserDetailEx;
using QlmLicenseLib.Util;
using System.Windows.Forms;

using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.DirectoryServices;
using System.Data;
using System.Data.SqlClient;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public void UnpublishAnalyticsFromServer()
        {
            // Runs only when analytics publishing is enabled; otherwise the method does nothing.
            if (publishAnalytics == true)
            {
                try
                {
                    // Any exception from reading the key or deleting the record is swallowed, so
                    // unpublishing never throws to the caller.
                    QlmAnalytics qlmAnalytics = new QlmAnalytics(this);

                    string errorResponse = null;
                    // The install key identifies the server record to delete; errorResponse is
                    // passed by ref so either call can fill it, but this method never reads it.
                    string installKey = LicenseReader.ReadInstallKey(qlmAnalytics, ref errorResponse);
                    // With no stored key there is nothing on the server to remove, so the delete
                    // call is skipped.
                    if (!String.IsNullOrEmpty(installKey))
                    {
                        LicenseValidator.DeleteAnalyticsInstallsSchemaRecord(qlmAnalytics, installKey, ref errorResponse);
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Returns defaultUrl unless the endpoint call yields a non-empty response that parses as a
        /// boolean.
        /// </summary>
        internal string FetchLicenseInfo(string results, string keyCode, string orgId, string defaultUrl)
        {
            string errorResponse = null;
            string result = defaultUrl;
            try
            {
                string response = GetBindingForEndpoint(results, keyCode, orgId, ref errorResponse);
                if (!String.IsNullOrEmpty(response))
                {
                    // A response of "true" (any case) selects the basic SKU page URL and "false"
                    // selects the pro web service URL; any other text makes bool.Parse throw, the
                    // empty catch absorbs it, and defaultUrl is kept.
                    if (bool.Parse(response) != false)
                    {
                        result = EncryptionKeyProvider2.GetBasicSKUWebpageurl(wsUtils);
                    }
                    else
                    {
                        result = EncryptionKeyProvider.GetProWebServiceUrl(wsUtils);
                    }
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        ///  This method returns true if more terminal services sessions are detected than are allowed per install.
        /// </summary>
        private bool TryCollectInstallDetails(out string computerNamesThatAreTsSessions)
        {
            // Set first so callers get a defined value on every path that returns false, including
            // when the limit check is disabled.
            computerNamesThatAreTsSessions = String.Empty;
            if (limitTerminalServerInstances != false)
            {
                try
                {
                    Hashtable computerNamesPerIPAddress = null;
                    // Fills the hashtable by ref; its values are cast to ProcessInfo below.
                    int numSessions = InstallCounter.GetTerminalServicesSessionInfo(ref computerNamesPerIPAddress);
                    // Strictly greater than the limit: with a maximum of 2, three sessions return
                    // true and two return false.
                    if (numSessions > PrivateGetMaxTerminalServicesInstances())
                    {
                        StringBuilder res = new StringBuilder();
                        string computerName = string.Empty;
                        // This inner catch lets a failed cast or a null table end the listing
                        // without losing the over-limit result.
                        try
                        {
                            foreach (DictionaryEntry ipAndName in computerNamesPerIPAddress)
                            {
                                ProcessInfo info = (ProcessInfo)ipAndName.Value;
                                computerName = info.ComputerName;
                                res.AppendFormat("{0}/{1}/{2}/{3}/", computerName, info.UserName, info.ProcessId, info.SessionId);
                            }
                        }
                        catch
                        {
                        }
                        computerNamesThatAreTsSessions = String.Format("{0} ts/sessions detected.  Max allowed per install={1}: ({2}).", computerName, numSessions, PrivateGetMaxTerminalServicesInstances(), res.ToString());
                        // Logged before returning true so the over-limit case is recorded even if
                        // the caller ignores the message.
                        ErrorReporter.LogEvent(4, 100, "IsTerminalService", computerNamesThatAreTsSessions);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and then fall through to false, so a failing check never
                    // reports too many sessions.
                    ErrorReporter.LogEvent(1, 110, "IsTerminalService", "Error checking detection of terminal services session: " + ExceptionDescriber.ToDetailedString(ex));
                }
            }
            return false;
        }

        /// <summary>
        /// Always creates a new element and appends it to the document when parentNode is null,
        /// otherwise to parentNode; returns null if creation or appending throws, e.g. a second
        /// root element appended to a document that already has one.
        /// </summary>
        private static XmlNode GetOrCreateXmlNode(XmlDocument xmlDoc, XmlNode parentNode, string nodeName)
        {
            XmlNode node = null;
            try
            {
                node = xmlDoc.CreateElement(nodeName);
                if (parentNode == null)
                {
                    xmlDoc.AppendChild(node);
                }
                else
                {
                    parentNode.AppendChild(node);
                }
            }
            catch (Exception)
            {
            }
            return node;
        }
    
        /// <summary>
        /// Same as the four-argument overload, but without the inner exception text.
        /// </summary>
        protected string ConstructErrorResponse(string message, WebException ex, string webServiceUrl)
        {
            return ConstructErrorResponse(message, ex, webServiceUrl, false);
        }
    
        /// <summary>
        ///  This method is used for creating an error object that can be displayed to the user from an exception thrown
        ///  from a web request.
        /// </summary>
        protected string ConstructErrorResponse(string message, WebException ex, string webServiceUrl, bool includeInnerException)
        {
            // Produces ErrorResponse containing ErrorMessage, an ErrorCode of 100 and, only when
            // ex is given, an Exception element holding the WebException status.
            XmlDocument errorResponse = new XmlDocument();
            XmlNode errorResponseNode = GetOrCreateXmlNode(errorResponse, null, "ErrorResponse");
            XmlNode errorMessageNode = GetOrCreateXmlNode(errorResponse, errorResponseNode, "ErrorMessage");
            // Each message part goes through SafeXML; after each exception-derived part the same
            // resource string 77782 is appended.
            string messageToDisplay = TextEncoder.SafeXML(message);
            if (ex != null)
            {
                messageToDisplay += TextEncoder.SafeXML(ExceptionDescriber.ToDetailedString(ex));
                messageToDisplay += ResourceStringLookup.GetString(77782);
                messageToDisplay += TextEncoder.SafeXML(ex.Status.ToString());
                messageToDisplay += ResourceStringLookup.GetString(77782);
                // Inner exception text is added only when the caller asks for it and one exists.
                if (includeInnerException != false && ex.InnerException != null)
                {
                    messageToDisplay += TextEncoder.SafeXML(ex.InnerException.ToString());
                    messageToDisplay += ResourceStringLookup.GetString(77782);
                }
            }
            // The URL is appended without SafeXML; setting InnerText escapes markup characters
            // when the document is serialised.
            messageToDisplay += "\r\nCaller_webServiceUrl=" + webServiceUrl;
            errorMessageNode.InnerText = messageToDisplay;
            XmlNode errorCodeNode = GetOrCreateXmlNode(errorResponse, errorResponseNode, "ErrorCode");
            // This overload always reports 100, unlike BuildDetailedErrorMessage, which writes the
            // code the caller passes.
            int errorCode = 100;
            errorCodeNode.InnerText = errorCode.ToString();
            if (ex != null)
            {
                XmlNode exceptionResponseNode = GetOrCreateXmlNode(errorResponse, errorResponseNode, "Exception");
                exceptionResponseNode.InnerText = ex.Status.ToString();
            }
            return errorResponse.OuterXml;
        }
    
        /// <summary>
        /// Same builder with the code fixed to ConnectionToServer_Error.
        /// </summary>
        internal static string BuildExceptionMessage(string message, Exception ex, string webServiceUrl)
        {
            return BuildDetailedErrorMessage(message, ex, webServiceUrl, EServerErrorCode.ConnectionToServer_Error);
        }
    
        internal static string BuildDetailedErrorMessage(string message, Exception ex, string webServiceUrl, EServerErrorCode errorCode)
        {
            XmlDocument errorResponse = new XmlDocument();
            XmlNode errorResponseNode = GetOrCreateXmlNode(errorResponse, null, "ErrorResponse");
            XmlNode errorMessageNode = GetOrCreateXmlNode(errorResponse, errorResponseNode, "ErrorMessage");
            string messageToDisplay = TextEncoder.SafeXML(message);
            if (ex != null)
            {
                messageToDisplay += TextEncoder.SafeXML(ExceptionDescriber.ToDetailedString(ex));
                // Unlike ConstructErrorResponse, only the detailed exception text is added here,
                // followed by resource string 77722; no status and no Exception element.
                messageToDisplay += ResourceStringLookup.GetString(77722);
            }
            messageToDisplay += "\r\nCaller_webServiceUrl=" + webServiceUrl;
            errorMessageNode.InnerText = messageToDisplay;
            XmlNode errorCodeNode = GetOrCreateXmlNode(errorResponse, errorResponseNode, "ErrorCode");
            // Enum ToString writes the member name, e.g. "ConnectionToServer_Error", not its
            // numeric value.
            errorCodeNode.InnerText = errorCode.ToString();
            return errorResponse.OuterXml;
        }
    
        /// <summary>
        /// Returns a plain string, not an XML document: resource strings 77731 and 77656, then the
        /// escaped message and exception text, then resource string 77694.
        /// </summary>
        internal static string FormatExceptionDetails(string message, Exception ex)
        {
            StringBuilder details = new StringBuilder(128);
            details.Append(ResourceStringLookup.GetString(77731));
            details.Append(ResourceStringLookup.GetString(77656));
            string messageToDisplay = TextEncoder.SafeXML(message);
            details.Append(messageToDisplay);
            if (ex != null)
            {
                string exceptionText = TextEncoder.SafeXML(ExceptionDescriber.ToDetailedString(ex));
                details.Append(exceptionText);
            }
            details.Append(ResourceStringLookup.GetString(77694));
            return details.ToString();
        }
    
        private IntPtr NullHandle
        {
            get
            {
                return IntPtr.Zero;
            }
        }
    
        private void ApplyLicenseFlags(bool freshInstall, bool allowOnCount, bool allowOffCount, bool demoAndTrialLimitsCountFeatures)
        {
            AdminChecker.IsAdministrator();
        }
    }
}
