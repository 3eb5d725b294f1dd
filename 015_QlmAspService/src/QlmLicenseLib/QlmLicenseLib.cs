/*
 * Checks the locally stored license state, verifies the running assembly's own signature, resolves
 * the web service URL and makes the server calls for the server license refresh, login and mobile
 * sessions. Each server call asks ServiceConfigChecker.UsesDirectPost whether to post straight to
 * a resolved endpoint or to go through a SOAP client from ServiceClientFactory. A WebException is
 * turned into an error response string by ErrorResponseBuilder, and the login and mobile calls
 * then parse it with LicenseValidator2.TryParseResponse. Events are logged through LogEvent with
 * numeric types and IDs. RefreshServerInfo caches a full success in serverLicenseValid, so later
 * calls return at once.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using System.ComponentModel;
using System.Net;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Linq;
using QlmLicenseLib.QlmWebService;

using QLM;
using QLM.Internal;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region LM Library Implementation

        /// <summary>
        /// Returns true unless online activation applies and either the stored key fails evaluation
        /// or AllowedParameters rejects it; msg collects the reason. On failure the reason is
        /// logged, then thrown as QlmLicenseException when throwEx is set, or else passed to
        /// ErrorResponseBuilder.HandleWebException with invokedBy before false is returned.
        /// </summary>
        internal bool CheckLicenseState(string invokedBy, bool throwEx, out string msg)
        {
            bool functionReturnValue = true;
            msg = "";

            // When online activation is not in use the whole check is skipped, and the method
            // returns true with msg empty.
            if (wsUtils.ValidateUsingOnlineActivation())
            {
                LicenseCheck lc = ActivationHelper.GetLicenseInfo();
                // An empty sdkLicense member selects local key evaluation. A non-empty one skips
                // it and only updates the license info, and the result stays true.
                if (String.IsNullOrEmpty(sdkLicense))
                {
                    if (ActivationHelper.TryEvaluateLicenseKey(lc, out msg))
                    {
                        // The key was accepted, so the outcome now rests only on
                        // AllowedParameters; false here is the only way this branch fails.
                        functionReturnValue = AllowedParameters.Evaluate(lc);

                        if (!functionReturnValue)
                        {
                            // Appended with +=, so any text TryEvaluateLicenseKey left in msg
                            // comes before this sentence.
                            msg += string.Format("The license key has expired too many times. You will need to obtain a new license key.", lc.Data, ApplicationIdProvider.GetApplicationId());
                            LogEvent(1, 505, "LM", msg);
                            if (throwEx)
                            {
                                throw new QlmLicenseException(msg);
                            }
                            // The return value is not used; the call only reports the failure, and
                            // the method still returns false.
                            ErrorResponseBuilder.HandleWebException(this, msg, null, invokedBy);
                        }
                        else
                        {
                            LogEvent(4, 510, "LM", "Evaluation Period Expired.");
                        }
                    }
                    else
                    {
                        // Empty key data means nothing is stored on this machine, so it gets a
                        // different message from a stored key that failed.
                        if (string.IsNullOrEmpty(lc.Data))
                        {
                            msg = string.Format(GetString("str_NoLicenseFoundOnMachine"));
                        }
                        else
                        {
                            // The msg from TryEvaluateLicenseKey is passed in as the third format
                            // argument and is then replaced by the composed text.
                            msg = string.Format(GetString("str_LicenseValidationFailed"), lc.Data, ApplicationIdProvider.GetApplicationId(), msg);
                        }
                        LogEvent(1, 515, "LM", msg);
                        functionReturnValue = false;
                        if (throwEx)
                        {
                            throw new QlmLicenseException(msg);
                        }
                        ErrorResponseBuilder.HandleWebException(this, msg, null, invokedBy);
                    }
                }
                else
                {
                    // msg is passed by ref, so the callee can set the message the caller sees even
                    // though the return value stays true.
                    UpdateLicenseInfoIfUnauthorized(lc, ref msg);
                }
            }

            return functionReturnValue;
        }
        #endregion

        #region ILicense Implementation

        /// <summary>  
        /// Verify the integrity of an offline license file. 
        /// </summary> 
        /// <param name="errorMsg">If offline license file integrity validation is not successful the validation error message is returned in errorMsg.</param> 
        /// <returns>True if offline license integrity is verified successfully. False otherwise.</returns> 
        public bool ValidateIntegrity(ref string errorMsg)
        {   
            // All the work is done in SingletonHolder2024; this instance is passed so it can read
            // this license's state, and errorMsg comes back through the same ref.
            return SingletonHolder2024.ValidateIntegrity(this, ref errorMsg);
        }


        /// <summary> 
        /// Validates that the 'ValidateFile' method has not been tampered with / patched and that the method is correctly digitally signed. 
        /// <para/> 
        /// By patching or attempting to alter the binary the signature check on the file will fail and the license will not be considered valid. 
        /// <para/> 
        /// This method can be called from client code to ensure that the binary has not been altered at runtime. 
        /// </summary> 
        public bool ValidateFile(ref string errorMsg)
        {
            // Signatures are checked only when verifyTrust is set and TrustManager rates the
            // current trust level as third party. If either is false, event 645 is logged and the
            // method returns true.
            bool needsSigVerify = TrustManager.IsThirdPartyAssembly(TrustManager.GetAssemblyTrustLevel());
            if (verifyTrust && needsSigVerify)
            {
                Assembly selfAssembly = Assembly.GetExecutingAssembly();

                if (selfAssembly != null)
                {
                    // Location is an empty string for an assembly loaded from a byte array, and
                    // then there is no file whose signature can be checked.
                    if (!String.IsNullOrEmpty(selfAssembly.Location))
                    {
                        LogEvent(4, 655, "LM", "Verify file signature: " + selfAssembly.Location);
                        // This is the only path that can return false or write errorMsg; the
                        // result of VerifyAssemblySignature is returned unchanged.
                        return TrustManager.VerifyAssemblySignature(selfAssembly.Location, verifyTrust, out errorMsg);
                    }
                }
                

                // Reached when the assembly or its path is not available; control then falls
                // through to the final return of true, with errorMsg left as passed in.
                LogEvent(4, 650, "LM", "Verify file signature: Unable to get a reference to the current assembly.");
                
            }
            else
            {
                LogEvent(4, 645, "LM", "Verify file signature: Verification is disabled.");
            }
            return true;
        }

        /// <summary> 
        /// Checks the specified offline license file. 
        /// </summary> 
        /// <param name="file">The full path to your offline license file.</param> 
        /// <param name="password">The password if the file has been encrypted, null otherwise.</param> 
        /// <returns>Always 0.</returns>
        public uint ValidateFile(string file, string password)
        {
            QlmUtil.NotInPlace();
            return 0;
        }

        #endregion

        #region Internal

        /// <summary>
        /// True when every bit of flags is in bit, or every bit of bit is in flags. For example
        /// flags 6 with bit 2 gives 6&amp;2=2, equal to bit, so true; flags 2 with bit 6 gives 2,
        /// equal to flags, so true; flags 5 with bit 2 gives 0, so false.
        /// </summary>
        internal static bool HasFlags(int flags, int bit)
        {
            if ((flags & bit) == flags || (flags & bit) == bit)
                return true;
            return false;
        }

        /// <summary>
        /// The comparison with dtMin is strict, so a date equal to dtMin counts as invalid.
        /// </summary>
        private bool IsDateValid(DateTime dt)
        {
            if (dt != DateTime.MinValue && dt > dtMin)
                return true;
            return false;
        }
        #endregion

        #region Protected methods

        protected string GetWebServiceUrl(string webServiceUrl)
        {
            // The configured URL is the fallback. A non-empty argument overrides it, so passing
            // null or an empty string keeps the configured value.
            string url = Compatibility.GetWebServiceUrl(this);
            if (!string.IsNullOrEmpty(webServiceUrl))
                url = webServiceUrl;

            // The flag is checked after the URL is resolved, so while it is set every caller gets
            // this exception, whatever URL it passed.
            if (simulateNoConnectivity)
                throw new Exception("No Connectivity: you need to ensure that WebProtect.exe and QlmLicense.dll are located in the same directory.");

            return url;
        }

        #endregion

        #region Other Methods


        /// <summary> 
        /// This function produces a string which is usable with either the ActivateLicenseForFeature, ... 
        /// methods.  You can think of it like a packet for delivering a QlmLicense.dll a feature set 
        /// string and a feature ID string in a single string for transport across COM boundaries. 
        /// </summary> 
        /// <param name="featureSet">Set string.</param> 
        /// <param name="featureID">Feature identifier.</param> 
        public static String BuildFeatureString(String featureSet, String featureID)
        {
            // Joins the two strings with one colon, so "A" and "F1" give "A:F1". A null part adds
            // nothing, so null and "F1" give ":F1".
            return featureSet + ":" + featureID;
        }

        /// <summary>
        /// Writes an event to the QLM log.
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="eventID"></param>
        /// <param name="module"></param>
        /// <param name="msg"></param>
        public static void LogEvent(int eType, int eventID, string module, string msg)
           => VelsaTo.LogEvent((VelsaTo.EventLogEntryType)eType, eventID, module, msg);

        /// <summary>
        /// Writes to qlmLogFile through a static writer that is opened on first use with AutoFlush
        /// set, so each line reaches the file at once. Every exception is swallowed, including one
        /// from a failed write, and the message is then lost.
        /// </summary>
        public static void LogEvent_Old(VelsaTo.EventLogEntryType eType, int eventID, string module, string msg)
        {
            try
            {
                if (!String.IsNullOrEmpty(qlmLogFile))
                {
                    if (qlmLogWriter == null)
                    {
                        // The name parts are taken from the original path before the loop, so each
                        // fallback name is built from it and not from the previous fallback.
                        string curExt = Path.GetExtension(qlmLogFile);
                        string curName = Path.GetFileNameWithoutExtension(qlmLogFile);
                        string curPath = Path.GetDirectoryName(qlmLogFile);

                        int fileNumber = 0;
                        // If log.txt cannot be opened, qlmLogFile becomes log_0.txt and that is
                        // tried next, then log_1.txt, for up to 100 attempts. The renamed path
                        // stays in the static field for later calls.
                        while (fileNumber < 100)
                        {
                            try
                            {
                                qlmLogWriter = File.AppendText(qlmLogFile);
                                qlmLogWriter.AutoFlush = true;
                                break;
                            }
                            catch { qlmLogFile = Path.Combine(curPath, string.Format("{0}_{1}{2}", curName, fileNumber, curExt)); }
                            fileNumber++;
                        }
                    }
                    // The local time is written in the "u" pattern, followed by the event type
                    // name, the ID, the module and the message, joined by " - " and ended with
                    // CRLF.
                    string logMsg = string.Format("{0} - {1} - {2} - {3} - {4}\r\n", DateTime.Now.ToString("u"), eType.ToString(), eventID.ToString(), module, msg);
                    // If every open attempt failed, the writer is still null, this call throws,
                    // and the outer catch drops the message.
                    qlmLogWriter.Write(logMsg);
                }
            }
            catch (Exception) 
            { }
        }

        #endregion

        #region LicenseManager Library Utilities & Members

        /// <summary> 
        /// Retrieves the server information and validates the server license key. 
        /// </summary> 
        internal void RefreshServerInfo(string webServiceUrl, ref string strKey)
        {
            // serverLicenseValid is set only when a run reaches the end, so a failure leaves it
            // false and the next call contacts the server again.
            if (serverLicenseValid)
                return;

            string serverLicenseKey = string.Empty;
            try
            {
                // strKey is cleared first so that no value from the caller survives; it is later
                // reused for error text.
                strKey = string.Empty;

                string dbVersion = string.Empty;
                string productVersion = string.Empty;
                DateTime dateLatestProductUpdate = DateTime.MinValue;
                DateTime dateLatestAffiliatesUpdate = DateTime.MinValue;
                string portalLicenseKey = string.Empty;
                string wsVersion = string.Empty;

                // On the direct-post path the locals are filled through ref arguments. On the SOAP
                // path a GetServerInfoEx2 request is built from their starting values and the
                // parsed response fields are copied back.
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl)) 
                {
                    WebServiceHelper.GetServerInfo(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), string.Empty, ref dbVersion, ref productVersion, ref dateLatestProductUpdate, ref dateLatestAffiliatesUpdate, ref serverLicenseKey, ref portalLicenseKey, ref wsVersion);
                }
                else
                {                
                    // The SOAP client gets its credentials from ProxyFactoryHelper and takes the
                    // instance's enableSoapExtension setting.
                    QlmService ws = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);

                    QlmAspService.GetServerInfoEx2Request req = WebServiceHelper.BuildGetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, string.Empty, dbVersion, productVersion, dateLatestProductUpdate, dateLatestAffiliatesUpdate, serverLicenseKey, portalLicenseKey, wsVersion);
                    QlmAspService.GetServerInfoEx2Response res = ResponseParser.ParseGetServerInfoEx2Response(WebServiceHelper.GetServerInfo(ws, req));
                    dbVersion = res.dbVersion;
                    productVersion = res.productVersion;
                    dateLatestProductUpdate = res.dateLastProductUpdate;
                    dateLatestAffiliatesUpdate = res.dateLastAffiliatesUpdate;
                    serverLicenseKey = res.serverLicenseKey;
                    portalLicenseKey = res.portalLicenseKey;
                    wsVersion = res.webServiceVersion;                        
                }
            }
            catch (WebException e)
            {
                // A WebException does not end the method: strKey gets the error text,
                // serverLicenseKey stays empty, and the check below then throws. Other exceptions
                // reach the caller.
                strKey = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            // This throws both when the server sent no key and after a WebException; in the second
            // case strKey already holds the error text.
            if (string.IsNullOrEmpty(serverLicenseKey))
            {
                throw new Exception("No license key found on the server (serverLicenseKey).");
            }

            LicenseCheck license = ActivationHelper.GetLicenseInfo();
            bool useSdkActivation;
            string sdkLicense;
            // The out sdkLicense is a local with the same name as the member read by
            // CheckLicenseState, so this call does not change that member.
            if (!ActivationHelper.TryParseCheckLicenseKey(license, serverLicenseKey, string.Empty, out sdkLicense, ELicenseBinding.UserDefined, out useSdkActivation, out strKey))
            {
                // A rejected key is accepted when the SDK reports that SDK activation is in use,
                // and the flag below is then still set.
                if (!useSdkActivation)
                {
                    throw new Exception("License key rejected by the qlm license manager sdk: " + strKey);
                }
            }
            serverLicenseValid = true;
        }

        /// <summary> 
        /// Login. 
        /// </summary>
        public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
        {
            errorMessage = string.Empty;

            string response = string.Empty;
            try
            {
                // The password is encrypted with the key from EncryptionKeyProvider before either
                // transport sees it.
                String ePWD = LicenseKeyEncryptor.EncryptXml(wsUtils, pwd, EncryptionKeyProvider.GetPasswordEncryptionKey(wsUtils), encryptionEncoding);

                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                    response = WebServiceHelper.Login(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), user, ePWD);
                else
                    response = ResponseParser.ParseLoginResponse(WebServiceHelper.Login(ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension), user, ePWD));
            }
            catch (WebException e)
            {
                // The error text built from the WebException replaces the response and is parsed
                // below like a server reply, so errorMessage reports it.
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            // TryParseResponse fills li, but only the boolean result and errorMessage leave this
            // method.
            ILicenseInfo li = LicenseInfoFactory.CreateLicenseInfo();
            if (LicenseValidator2.TryParseResponse(this, response, ref li, ref errorMessage))
            {
                return true;
            }

            return false;
        }

        /// <summary> 
        /// MobileAppLogin - for Mobile Apps. 
        /// </summary> 
        public bool MobileAppLogin(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, bool forceLogin, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            errorCode = EServerErrorCode.NoError;
            sessionToken = string.Empty;
            string response = string.Empty;
            try
            {
                string ePWD = LicenseKeyEncryptor.EncryptXml(wsUtils, pwd, EncryptionKeyProvider.GetPasswordEncryptionKey(wsUtils), encryptionEncoding);

                // The direct-post path also sets sessionToken through out, but a successful parse
                // below replaces it with the value read from the response.
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                    response = WebServiceHelper.MobileAppLogin(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), user, ePWD, deviceId, deviceName, forceLogin, out sessionToken);   
                else
                        response = ResponseParser.ParseLoginResponse(WebServiceHelper.MobileAppLogin(ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension), user, ePWD, deviceId, deviceName, forceLogin));
                

            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            // Only this method treats an empty response as UnknownError without parsing it; the
            // other calls pass an empty response to the parser.
            if (string.IsNullOrEmpty(response))
            {
                errorCode = EServerErrorCode.UnknownError;
                return false;
            }

            ILicenseInfo li = LicenseInfoFactory.CreateLicenseInfo();
            if (LicenseValidator2.TryParseResponse(this, response, ref li, ref errorMessage))
            {
                sessionToken = ParseServerMessage(response);
                return true;
            }

            // After a failed parse the error code is derived from the license info that the parser
            // filled.
            errorCode = ActivationHelper.ConvertToServerErrorCode(li);
            return false;
        }

        /// <summary>
        /// MobileAppVerifySession - for Mobile Apps. 
        /// </summary> 
        public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string response = string.Empty;
            try
            {
                string ePWD = LicenseKeyEncryptor.EncryptXml(wsUtils, pwd, EncryptionKeyProvider.GetPasswordEncryptionKey(wsUtils), encryptionEncoding);

                // Works like MobileAppLogin without forceLogin; on success, too, the token comes
                // from ParseServerMessage and not from the transport's out value.
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                    response = WebServiceHelper.MobileAppVerifySession(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), user, ePWD, deviceId, deviceName, out sessionToken);
                else
                    response = ResponseParser.ParseLoginResponse(WebServiceHelper.MobileAppVerifySession(ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension), user, ePWD, deviceId, deviceName));
                        

            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo li = LicenseInfoFactory.CreateLicenseInfo();
            if (LicenseValidator2.TryParseResponse(this, response, ref li, ref errorMessage))
            {
                sessionToken = ParseServerMessage(response);
                return true;
            }

            errorCode = ActivationHelper.ConvertToServerErrorCode(li);
            return false;
        }

        /// <summary>
        /// Returns the session key from a response such as "OK&lt;Response&gt;&lt;ActivationResult
        /// SessionKey=\"abc\"/&gt;&lt;/Response&gt;", which gives "abc" once the "OK" prefix is
        /// dropped. It returns null when no key is found or the XML does not parse.
        /// </summary>
        private static string ParseServerMessage(string xmlResponse)
        {
            if (string.IsNullOrEmpty(xmlResponse))
                return null;

            // Text before the first '<' is dropped. With no '<' at all the string is left as it
            // is, XDocument.Parse throws XmlException, and the result is null.
            int xmlIndex = xmlResponse.IndexOf('<');
            if (xmlIndex > 0)
                xmlResponse = xmlResponse.Substring(xmlIndex);

            try
            {
                XDocument xDoc = XDocument.Parse(xmlResponse);
                XElement xReqResult = xDoc.Root.Element("ActivationResult");
                string sessionKey = xReqResult == null ? null : (xReqResult.Attribute("SessionKey") == null ? null : xReqResult.Attribute("SessionKey").Value);

                // Falls back to the RE attribute on the root when ActivationResult or its
                // SessionKey attribute is missing or empty.
                if (string.IsNullOrEmpty(sessionKey))
                    sessionKey = xDoc.Root == null ? null : (xDoc.Root.Attribute("RE") == null ? null : Convert.ToString(xDoc.Root.Attribute("RE").Value));

                return string.IsNullOrEmpty(sessionKey) ? null : sessionKey;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        /// <summary>
        /// MobileAppLogout - for Mobile Apps. 
        /// </summary> 
        public bool MobileAppLogout(string webServiceUrl, string user, string deviceId, string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string response = string.Empty;
            try
            {
                // The user name, encrypted with the password key, is sent in the credential
                // position; logout takes no password.
                String ePWD = LicenseKeyEncryptor.EncryptXml(wsUtils, user, EncryptionKeyProvider.GetPasswordEncryptionKey(wsUtils), encryptionEncoding);
                
                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                    response = WebServiceHelper.MobileAppLogout(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), ePWD, deviceId, sessionToken);
                else
                    response = ResponseParser.ParseLoginResponse(WebServiceHelper.MobileAppLogout(ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension), ePWD, deviceId, sessionToken));                        
                        
            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo li = LicenseInfoFactory.CreateLicenseInfo();
            if (LicenseValidator2.TryParseResponse(this, response, ref li, ref errorMessage))
            {
                return true;
            }

            errorCode = ActivationHelper.ConvertToServerErrorCode(li);
            return false;
        }


        /// <summary> 
        /// ParseBooleanResult. 
        /// </summary> 
        protected bool ParseBooleanResult(string results, string tag, bool defaultValue, out string errorMsg)
        {
            // Convert.ToBoolean accepts only "True" or "False" in any letter case, with
            // surrounding whitespace allowed. "1" throws, the inner catch keeps defaultValue, and
            // errmsg has still been read.
            bool functionReturnValue = defaultValue;
            errorMsg = string.Empty;

            try
            {
                if (!String.IsNullOrEmpty(results))
                {
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(results);
                    // Envelope and Body are matched by local name, whatever their namespace; any
                    // exception from LoadXml falls to the outer catch, so malformed input
                    // yields defaultValue with errorMsg left empty.
                    XmlNode head = xmlDoc.SelectSingleNode("*[local-name()='Envelope']/*[local-name()='Body']");
                    if (head != null)
                    {
                        // errmsg and tag are looked up only as direct children of Body, so a
                        // deeper element is not found and defaultValue stands.
                        XmlNode errorNode = head.SelectSingleNode("errmsg");
                        if (errorNode != null)
                            errorMsg = errorNode.InnerText;

                        XmlNode booleanNode = head.SelectSingleNode(tag);
                        if (booleanNode != null)
                        {
                            try
                            {
                                functionReturnValue = Convert.ToBoolean(booleanNode.InnerText);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }

            return functionReturnValue;
        }


        protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg)
        {
            // Follows the same steps as ParseBooleanResult, differing only in the conversion to
            // Int32.
            int functionReturnValue = defaultValue;
            errorMsg = string.Empty;

            try
            {
                if (!String.IsNullOrEmpty(results))
                {
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(results);
                    // Envelope and Body are matched by local name, whatever their namespace; any
                    // exception from LoadXml falls to the outer catch, so malformed input
                    // yields defaultValue with errorMsg left empty.
                    XmlNode head = xmlDoc.SelectSingleNode("*[local-name()='Envelope']/*[local-name()='Body']");
                    if (head != null)
                    {
                        XmlNode errorNode = head.SelectSingleNode("errmsg");
                        if (errorNode != null)
                            errorMsg = errorNode.InnerText;

                        XmlNode booleanNode = head.SelectSingleNode(tag);
                        if (booleanNode != null)
                        {
                            try
                            {
                                // For example "42" gives 42, while "4.2", empty text or a value
                                // beyond the Int32 range throws and leaves defaultValue.
                                functionReturnValue = Convert.ToInt32(booleanNode.InnerText);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }

            return functionReturnValue;
        }


        #endregion
    }
}
