/*
 * Base behaviour for an order-processing provider: it reads order, customer and login fields from
 * an HTTP request's query string or form, checks the caller against a configured user and
 * password, and writes activation keys, messages and errors back to the caller. Subclasses
 * override the many virtual hooks (URL and XML parsing, request and webhook validation, license
 * data, error responses), which here return empty or success defaults. A typical flow calls
 * WriteStart, which resets the per-order fields through Initialize, then WriteKeyStart, WriteKey
 * for each key and WriteKeyEnd, and finally WriteEnd to send the result. Output goes through an
 * IsResult writer and the shared m_context, and a non-empty HttpApiVersion sends it to
 * AddOrGetHttpApiMessages instead of the HTTP response. Hashing helpers, a duplicate-order lookup,
 * event logging and an extension-license check complete the class.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections.Specialized;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Cryptography;
using System.Data;
using System.Dynamic;
using System.Xml.Linq;
using System.Linq;

using Microsoft.AspNetCore.Http;

namespace Brilanor
{
    public partial class ECommerceProvider
    {
        private const string m_providerName = "ECommerceProvider";
        /// <summary>
        /// Kind of output started by WriteStart and kept in writeType. Only the first two members
        /// have explicit values, so the rest continue the numbering: UpgradeLicense is 2 and
        /// UpdateUserInformation is 7.
        /// </summary>
        public enum EWriteType
        {
            CreateKey = 0,
            RenewMaintenance = 1,
            UpgradeLicense,
            ReleaseLicense,
            RenewSubscription,
            RevokeLicense,
            UpdateLicense,
            UpdateUserInformation,
        }
        /// <summary>
        /// HTTP context for the current request. When it is null, the response writers do nothing,
        /// and the OrderStatus, MaintenancePlan, AffiliateID, ExpiryDate and PrivacyConsent getters
        /// return their stored fields without reading any request.
        /// </summary>
        protected Microsoft.AspNetCore.Http.HttpContext m_context;
        /// <summary>
        /// Zero means no status has been read yet, and the OrderStatus getter then looks for one in
        /// the request.
        /// </summary>
        protected int orderStatus;
        protected int floatingSeats;
        protected int maintenancePlan;
        private string m_strProviderName;
        /// <summary>
        /// Values are distinct powers of two, so several can be OR-ed into loggingLevel and tested
        /// one at a time with a bitwise AND in LogEvent.
        /// </summary>
        public enum EventType
        {
            Error = 1,
            Warning = 2,
            Information = 4,
            Verbose = 8
        };
        /// <summary>
        /// Comma-separated list of the keys added by WriteKey. It is also exposed as ActivationKey
        /// and is cleared by Initialize.
        /// </summary>
        protected string m_strKeys = string.Empty;
        private bool m_validatePrivacyConsent;
        private bool m_fConfigured;
        /// <summary>
        /// Result of the last ValidateExtensionLicense call. Once it is true, ValidateLicense skips
        /// the check for this instance.
        /// </summary>
        private bool m_fValidLicense;
        private string m_strProviderUrl;
        private string m_strApiKey;
        private string m_strSharedKey;
        private string m_strActivationKey;
        private string m_strComputerKey;
        private string m_strConnectionString;
        protected QlmServerHelper.QlmContext qlmContext;
        private XmlTextWriter xw;
        private MemoryStream m_stream;
        /// <summary>
        /// Result writer that collects keys, errors and the final result text. It stays null unless
        /// it is passed to a constructor or to SetResultWriter, and the WriteError overloads and
        /// GetResult then do nothing or return empty.
        /// </summary>
        protected IsResult isResult;
        protected string validUser = string.Empty;
        protected string validPassword = string.Empty;
        protected string user = string.Empty;
        protected string password = string.Empty;
        protected string orderID = string.Empty;
        protected string receiptID = string.Empty;
        protected string customerEmail = string.Empty;
        protected string customerName = string.Empty;
        protected string customerAddress1 = string.Empty;
        protected string customerAddress2 = string.Empty;
        protected string customerCity = string.Empty;
        protected string customerState = string.Empty;
        protected string customerCountry = string.Empty;
        protected string customerPhone = string.Empty;
        protected string customerIP = string.Empty;
        protected string customerNotes = string.Empty;
        protected string customerCompany = string.Empty;
        protected string customerZip = string.Empty;
        /// <summary>
        /// -1 means no quantity was given. GetQuantity uses the same sentinel for its argument.
        /// </summary>
        protected int quantity = -1;
        protected string affiliateID = string.Empty;
        protected string expiryDate = string.Empty;
        /// <summary>
        /// Default for the one-argument AuthenticateUser, which runs ValidateRequest after a
        /// successful login unless this is cleared.
        /// </summary>
        private bool m_validatePayload = true;
        /// <summary>
        /// Gate checked by the response writers before they send anything to the HTTP response.
        /// </summary>
        protected bool writeResponse = true;
        /// <summary>
        /// Flag behind the WriteEndResponse setter. It only matters when HttpApiVersion is empty.
        /// </summary>
        protected bool writeEndResponse = true;
        /// <summary>
        /// A non-empty value makes HttpContextWrite hand data to AddOrGetHttpApiMessages instead of
        /// the response, and it changes how WriteEnd decides whether to send anything.
        /// </summary>
        private string httpApiVersion = string.Empty;
        private StringBuilder sbFullLog = new StringBuilder();
        /// <summary>
        /// Bitmask of EventType values that LogEvent stores. The default 1|2 = 3 keeps errors and
        /// warnings and drops Information (4) and Verbose (8).
        /// </summary>
        private int loggingLevel = (int)EventType.Error | (int)EventType.Warning;
        /// <summary>
        /// -1 marks the product ID as unset. The major and minor versions below use the same
        /// sentinel.
        /// </summary>
        private int m_QlmProductID = -1;
        private int m_QlmMajorVersion = -1;
        private int m_QlmMinorVersion = -1;
        private string m_QlmPublicKey = string.Empty;
        private bool m_QlmRequiresLicense;
        private bool m_AllowQuantityMismatch;
        private EWriteType writeType;

        /// <summary>
        /// Only this constructor creates the memory stream and the XML writer. It leaves isResult
        /// null, so keys cannot be written until SetResultWriter is called.
        /// </summary>
        public ECommerceProvider(QlmServerHelper.QlmContext qlmContext)
        {
            m_stream = new MemoryStream();
            xw = new XmlTextWriter(m_stream, new UTF8Encoding(false));
            this.qlmContext = qlmContext;
            if (qlmContext != null)
            {
                // The connection string is taken from the server properties for this context.
                // Without a context, it stays null until the ConnectionString setter is used.
                m_strConnectionString = CalneLio.ServerPropertiesUtils.ConnectionString(qlmContext);
            }
        }
        /// <summary>
        /// Builds a provider with a result writer but no HTTP context, so only the isResult-based
        /// writers produce output.
        /// </summary>
        public ECommerceProvider(QlmServerHelper.QlmContext qlmContext, IsResult isResult)
        {
            this.isResult = isResult;
            this.qlmContext = qlmContext;
            if (qlmContext != null)
            {
                m_strConnectionString = CalneLio.ServerPropertiesUtils.ConnectionString(qlmContext);
            }
        }
        /// <summary>
        /// Builds a provider bound to a live request. Response writes go to this context until
        /// SetContext replaces it.
        /// </summary>
        public ECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context)
        {
            m_context = context;
            this.qlmContext = qlmContext;
            if (qlmContext != null)
            {
                m_strConnectionString = CalneLio.ServerPropertiesUtils.ConnectionString(qlmContext);
            }
        }
        /// <summary>
        /// Static, so these two values are shared by every provider instance in the process.
        /// </summary>
        public static bool refreshServerProperties = true;
        public static CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
        
        /// <summary>
        /// Write-only. It takes an OR of EventType values, for example 1|4 to log errors and
        /// information but not warnings.
        /// </summary>
        public int LoggingLevel
        {
            set
            {
                loggingLevel = value;
            }
        }

        public void SetContext(HttpContext context)
        {
            m_context = context;
        }

        public HttpContext GetContext()
        {
            return m_context;
        }

        /// <summary>
        /// Reads and writes the same comma-separated list that WriteKey builds.
        /// </summary>
        public string ActivationKey
        {
            get
            {
                return m_strKeys;
            }
            set
            {
                m_strKeys = value;
            }
        }

        /// <summary>
        /// Hook for subclasses to parse the incoming URL. The base version leaves hashArguments and
        /// errorMessage untouched.
        /// </summary>
        public virtual void ParseUrl(HttpContext context, System.Collections.Hashtable hashArguments, ref string errorMessage)
        {
        }

        /// <summary>
        /// The base version sends nothing and reports success with an empty error.
        /// </summary>
        public virtual bool SendResponse(string payload, out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Copies quantity, maintenance plan and privacy consent from parsed arguments, with the
        /// QMT maintenance key taking precedence over the plain one. When an HTTP context is set,
        /// the MaintenancePlan getter re-reads the request and can replace the value stored here.
        /// The PrivacyConsent getter also re-reads the request, but replaces the stored value only
        /// when it finds one.
        /// </summary>
        public virtual void SetPropertiesFromHashtable(System.Collections.Hashtable hashArguments)
        {
            if (hashArguments == null)
            {
                return;
            }

            try
            {
                if (hashArguments.ContainsKey(QlmLicenseLib.ConstQlm.QUANTITY))
                {
                    try
                    {
                        // A non-numeric value such as "abc" makes int.Parse throw, and the catch
                        // leaves Quantity unchanged. The same applies to the plan and consent
                        // values below.
                        Quantity = int.Parse(Convert.ToString(hashArguments[QlmLicenseLib.ConstQlm.QUANTITY]));
                    }
                    catch
                    {
                    }
                }
                if (hashArguments.ContainsKey(QlmLicenseLib.ConstQlm.QMTMAINTENANCEPLAN))
                {
                    try
                    {
                        MaintenancePlan = int.Parse(Convert.ToString(hashArguments[QlmLicenseLib.ConstQlm.QMTMAINTENANCEPLAN]));
                    }
                    catch
                    {
                    }
                }
                else if (hashArguments.ContainsKey(QlmLicenseLib.ConstQlm.MAINTENANCEPLAN))
                {
                    try
                    {
                        MaintenancePlan = int.Parse(Convert.ToString(hashArguments[QlmLicenseLib.ConstQlm.MAINTENANCEPLAN]));
                    }
                    catch
                    {
                    }
                }

                if (hashArguments.ContainsKey(QlmLicenseLib.ConstQlm.QLMPRIVACYCONSENT))
                {
                    try
                    {
                        // bool.Parse accepts "true" or "False" in any case. Values such as "1" or
                        // "yes" throw and are ignored.
                        PrivacyConsent = bool.Parse(Convert.ToString(hashArguments[QlmLicenseLib.ConstQlm.QLMPRIVACYCONSENT]));
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        public virtual bool ParseXmlRequest(HttpContext context, string xmlRequest, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            return true;
        }

        public virtual bool AuthenticateUser(ref string strResponse)
        {
            // Uses the ValidatePayload property, so whether the payload is validated depends on
            // that instance setting.
            return AuthenticateUser(this.ValidatePayload, ref strResponse);
        }

        /// <summary>
        /// The user name is compared without regard to case and the password with case. Both sides
        /// have passed through EmailSanitizer in their setters when they were set through the
        /// properties. On a match, the payload check can still fail, and its error text becomes
        /// strResponse. On a mismatch, strResponse gets the localized failure message with the user
        /// name.
        /// </summary>
        public virtual bool AuthenticateUser(bool validatePayload, ref string strResponse)
        {
            if (string.Compare(ValidUser, User, true) == 0)
            {
                if (string.Compare(ValidPassword, Password, false) == 0)
                {
                    if (validatePayload)
                    {
                        StringBuilder sbError = new StringBuilder();
                        StringBuilder sbLog = new StringBuilder();
                        // An empty payload is passed, so a subclass override of ValidateRequest
                        // must work without the request body here.
                        bool isSuccess = ValidateRequest(string.Empty, sbError, sbLog);
                        if (!isSuccess)
                        {
                            strResponse = sbError.ToString();
                        }
                        return isSuccess;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            try
            {
                strResponse = string.Format(QlmLicenseLib.QlmRM.GetString("ECPAuthFailed"), User);
            }
            catch
            {
                strResponse = string.Format(QlmLicenseLib.QlmRM.GetString("ECPAuthFailed"), User);
            }
            return false;
        }

        /// <summary>
        /// Returns the whole request body as text, or an empty string if anything fails, for
        /// example when the body stream cannot seek. The body is rewound before reading and again
        /// afterwards, so later readers also see it from the start. leaveOpen keeps the request
        /// stream usable after the reader is disposed.
        /// </summary>
        protected virtual string ReadBodyFromRequest(HttpRequest request)
        {
            try
            {
                MiscUtils.GetAllowSynchronousIO(request);

                request.Body.Seek(0, SeekOrigin.Begin);
                var bodyReader = new StreamReader(request.Body,
                            encoding: null,
                            detectEncodingFromByteOrderMarks: true,
                            bufferSize: -1,
                            leaveOpen: true);
                try
                {
                    // Blocks on the asynchronous read, which is why synchronous I/O is prepared on
                    // the request first.
                    var readBodyFromRequest = bodyReader.ReadToEndAsync().Result;
                    request.Body.Seek(0, SeekOrigin.Begin);
                    return readBodyFromRequest;
                }
                finally
                {
                    if (bodyReader != null)
                    {
                        bodyReader.Dispose();
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Hook for checking a webhook payload. The base version accepts everything and writes
        /// nothing to either builder.
        /// </summary>
        protected virtual bool ValidateWebhookRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            return true;
        }

        /// <summary>
        /// Hook used by AuthenticateUser. The base version accepts every payload.
        /// </summary>
        protected virtual bool ValidateRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            return true;
        }


        public void SetResultWriter(IsResult isResult)
        {
            this.isResult = isResult;
        }
        
        public IsResult GetResultWriter()
        {
            return isResult;
        }
        
        /// <summary>
        /// Must start each order's output. It clears keys, order ID, status, quantity, plan and
        /// receipt before recording the write type.
        /// </summary>
        public virtual void WriteStart(EWriteType writeType)
        {
            Initialize();
            this.writeType = writeType;
        }

        /// <summary>
        /// Always writes straight to the response and ignores HttpApiVersion, unlike
        /// HttpContextWrite.
        /// </summary>
        public void HttpContextWrite_v1(string data)
        {
            if (m_context != null)
            {
                m_context.Response.WriteAsync(data).Wait();
            }
        }
        /// <summary>
        /// Blocks until the asynchronous response write completes. With no API version and no
        /// context, the data is dropped.
        /// </summary>
        public void HttpContextWrite(string data)
        {
            if (!string.IsNullOrEmpty(httpApiVersion))
            {
                AddOrGetHttpApiMessages(data);
            }
            else if (m_context != null)
            {
                m_context.Response.WriteAsync(data).Wait();
            }
        }

        /// <summary>
        /// Sends the collected result. In API mode it sends only when the result writer exists and
        /// reports IsEmpty, and only with a context and writeResponse set. Otherwise it sends
        /// whenever WriteEndResponse is true and a result writer exists.
        /// </summary>
        public virtual void WriteEnd()
        {
            if (!string.IsNullOrEmpty(HttpApiVersion))
            {
                if (GetResultWriter() != null)
                {
                    if (GetResultWriter().IsEmpty())
                    {
                        if (m_context != null)
                        {
                            if (writeResponse)
                            {
                                HttpContextWrite(GetResultWriter().GetResult());
                            }
                        }
                    }
                }
            }
            else
            {
                if (WriteEndResponse)
                {
                    if (GetResultWriter() != null)
                    {
                        HttpContextWrite(GetResultWriter().GetResult());
                    }
                }
            }
        }
        /// <summary>
        /// In API mode the answer depends only on the result writer being present and empty, and
        /// the setter has no effect. Otherwise it needs a QLM context, a request source other than
        /// HttpMethod_Create, and the stored flag.
        /// </summary>
        protected virtual bool WriteEndResponse
        {
            get
            {
                if (!string.IsNullOrEmpty(HttpApiVersion))
                {
                    if (GetResultWriter() != null)
                    {
                        if (GetResultWriter().IsEmpty())
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    return (qlmContext != null && qlmContext.RequestSrc != QlmServerHelper.QlmContext.RequestSource.HttpMethod_Create && writeEndResponse);
                }
            }
            set
            {
                writeEndResponse = value;
            }
        }

        /// <summary>
        /// Hook for formatting license rows. The base version returns empty text and no error.
        /// </summary>
        public virtual string GetLicenseData(CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dt, out string errorMessage)
        {
            errorMessage = string.Empty;
            return string.Empty;
        }

        /// <summary>
        /// Hook for a provider-specific error body. The base version returns an empty string.
        /// </summary>
        public virtual string ConstructErrorResponse(string title, string status, string errorMessage)
        {
            return string.Empty;
        }

        public virtual void WriteOrderInfo()
        {
        }
        
        public virtual void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
        }

        public virtual void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (m_context != null)
            {
                if (writeResponse)
                {
                    HttpContextWrite(msg);
                }
            }
        }
        /// <summary>
        /// Sends the message, or the activation key itself when the message is null or empty.
        /// </summary>
        public virtual void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            if (m_context != null)
            {
                if (writeResponse)
                {
                    if (string.IsNullOrEmpty(msg))
                    {
                        HttpContextWrite(activationKey);
                    }
                    else
                    {
                        HttpContextWrite(msg);
                    }
                }
            }
        }

        public virtual void WriteMessage(string msg)
        {
            if (m_context != null)
            {
                if (writeResponse)
                {
                    HttpContextWrite(msg);
                }
            }
        }

        public virtual void WriteReleaseLicenseResponse(string msg)
        {
            if (m_context != null)
            {
                if (writeResponse)
                {
                    HttpContextWrite(msg);
                }
            }
        }

        /// <summary>
        /// The error overloads all do nothing when no result writer is set.
        /// </summary>
        public virtual void WriteError(string msg)
        {
            if (isResult != null)
            {
                isResult.WriteError(msg);
            }
        }
        public virtual void WriteError(string msg, int errorCode)
        {
            if (isResult != null)
            {
                isResult.WriteError(msg, errorCode);
            }
        }

        public virtual void WriteError(Exception ex, string msg)
        {
            if (isResult != null)
            {
                isResult.WriteError(ex, msg);
            }
        }

        /// <summary>
        /// The exception with its message and the numeric code are passed to the result writer in
        /// two separate calls.
        /// </summary>
        public virtual void WriteError(Exception ex, string msg, int errorCode)
        {
            if (isResult != null)
            {
                isResult.WriteError(ex, msg);
                isResult.WriteError(errorCode);
            }
        }

        /// <summary>
        /// Opens the keyfile node on the result writer. WriteKey then adds keys and WriteKeyEnd
        /// writes them and closes the node. isResult must be set before this is called.
        /// </summary>
        public virtual void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            isResult.WriteNode("keyfile");
        }

        /// <summary>
        /// Appends with a comma separator. For example, starting empty, "A" gives "A" and then "B"
        /// gives "A,B".
        /// </summary>
        public virtual void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
            {
                m_strKeys = string.Format("{0},{1}", m_strKeys, strKey);
            }
            else
            {
                m_strKeys = strKey;
            }
        }

        /// <summary>
        /// Writes the whole comma list as one key value and closes the node opened by
        /// WriteKeyStart. The list is kept until Initialize runs.
        /// </summary>
        public virtual string WriteKeyEnd()
        {
            isResult.WriteKey(m_strKeys);
            isResult.WriteEndNode();
            return m_strKeys;
        }


        public virtual string GetResult()
        {
            if (isResult != null)
            {
                return isResult.GetResult();
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks a field up in three places, stopping at the first non-empty value: a
        /// NameValueCollection stored in HttpContext.Items under "Query", then the request query
        /// string, then the form through RequestForm. The result is never null.
        /// </summary>
        public string RequestQueryString(HttpRequest request, string strField)
        {
            string strValue = string.Empty;
            try
            {
                if (request.HttpContext != null)
                {
                    NameValueCollection qscoll = request.HttpContext.Items["Query"] as NameValueCollection;
                    if (qscoll != null)
                    {
                        strValue = qscoll[strField];
                        if (!String.IsNullOrEmpty(strValue))
                        {
                            return strValue;
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {

                // A missing key gives an empty StringValues, which converts to an empty string.
                // Repeated keys come back comma-joined.
                strValue = request.Query[strField].ToString();
            }
            catch
            {
            }

            if (strValue == null)
            {
                strValue = string.Empty;
            }

            if (string.IsNullOrEmpty(strValue))
            {
                strValue = RequestForm(request, strField);
            }
            return strValue;
        }
        public string RequestForm(HttpRequest request, string strField)
        {
            string strValue = string.Empty;
            try
            {
                // Reading Form throws when the request does not have a form content type, and the
                // catch turns that into an empty string.
                strValue = request.Form[strField];
            }
            catch
            {
                strValue = string.Empty;
            }

            if (strValue == null)
            {
                strValue = string.Empty;
            }
            else
            {
                // An HTML-escaped ampersand in a form value is turned back into a plain '&'. For
                // example, "A&amp;B" becomes "A&B".
                strValue = strValue.Replace("&amp;", "&");
            }

            return strValue;
        }

        /// <summary>
        /// Resets only the per-order fields. Customer details, credentials and context are kept
        /// across orders. Setting orderStatus back to 0 lets the OrderStatus getter read the
        /// request again.
        /// </summary>
        public virtual void Initialize()
        {
            m_strKeys = string.Empty;
            affiliateID = string.Empty;
            orderID = string.Empty;
            orderStatus = 0;
            quantity = -1;
            maintenancePlan = 0;
            receiptID = string.Empty;
        }

        /// <summary>
        /// Fills user and password from the current request. The user comes from the QMTEMAIL or
        /// QMTUSER query field or the USER form field. The password comes from the QMTPASSWORD or
        /// QMTPWD query field, then the PASSWORD form field, and finally a re-parse of the raw
        /// query string.
        /// </summary>
        public virtual void InitializeUser()
        {
            if (m_context != null)
            {
                user = RequestQueryString(m_context.Request, QlmLicenseLib.ConstQlm.QMTEMAIL);
                if (string.IsNullOrEmpty(user))
                {
                    user = RequestQueryString(m_context.Request, QlmLicenseLib.ConstQlm.QMTUSER);
                }
                if (string.IsNullOrEmpty(user))
                {
                    user = RequestForm(m_context.Request, QlmLicenseLib.ConstQlm.USER);
                }
                password = RequestQueryString(m_context.Request, QlmLicenseLib.ConstQlm.QMTPASSWORD);
                if (string.IsNullOrEmpty(password))
                {
                    password = RequestQueryString(m_context.Request, QlmLicenseLib.ConstQlm.QMTPWD);
                }
                if (string.IsNullOrEmpty(password))
                {
                    password = RequestForm(m_context.Request, QlmLicenseLib.ConstQlm.PASSWORD);
                }
                if (string.IsNullOrEmpty(password))
                {
                    password = GetRawQueryValue(m_context, QlmLicenseLib.ConstQlm.QMTPASSWORD);
                }
            }
        }

        /// <summary>
        /// The whole query string is URL-decoded before it is split, and ParseQueryString then
        /// decodes each value again. For example, "?pwd=a%2Bb" becomes "?pwd=a+b" and then yields
        /// "a b". Errors and a missing key give an empty string.
        /// </summary>
        private string GetRawQueryValue(HttpContext context, string s)
        {
            if (context != null)
            {
                if (context.Request != null)
                {
                    try
                    {
                        string rawQueryData = System.Web.HttpUtility.UrlDecode(context.Request.QueryString.ToString());
                        NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(rawQueryData);
                        if (nvc[s] != null)
                        {
                            return nvc[s];
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Hook for pulling license arguments from a request. The base version leaves every ref
        /// argument unchanged.
        /// </summary>
        public virtual void ExtractArguments(HttpContext context, string dateTimeFormat, ref int productID, ref int majorVersion, ref int minorVersion, ref string vendor,
                        ref string qlmVersion, ref int[] features, ref string userData1, ref string affiliateID, ref bool useMultipleActivationsKey)
        {
            return;
        }



        /// <summary>
        /// The base version returns null rather than an empty list, so callers must check for null.
        /// </summary>
        public virtual List<WebHookAction> WebHookHandler(string json, QlmLicenseLib.QlmLicense qlmLicense,
                                                    out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            return null;
        }

        /// <summary>
        /// Returns the SHA-256 of the UTF-8 input as 64 lowercase hex characters.
        /// </summary>
        public virtual string CalculateSha256(string input, string secretKey)
        {
            StringBuilder Sb = new StringBuilder();
            using var sha256 = SHA256.Create();
            var inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            var hash = sha256.ComputeHash(inputBytes);
            foreach (byte b in hash)
                Sb.Append(b.ToString("x2"));
            return Sb.ToString();
        }

        /// <summary>
        /// Keyed HMAC-SHA256 with the UTF-8 bytes of secretKey, returned as 44 Base64 characters. A
        /// null key throws from GetBytes before the try block.
        /// </summary>
        public virtual string CalculateSha256Base64(string input, string secretKey)
        {
            System.Text.Encoding enc = System.Text.Encoding.UTF8;
            var hmac = new System.Security.Cryptography.HMACSHA256(enc.GetBytes(secretKey));
            try
            {
                var inputBytes = enc.GetBytes(input);
                return Convert.ToBase64String(hmac.ComputeHash(inputBytes));
            }
            finally
            {
                if (hmac != null)
                {
                    hmac.Dispose();
                }
            }
        }

        /// <summary>
        /// Same scheme with HMAC-SHA512, giving a 64-byte hash and 88 Base64 characters.
        /// </summary>
        public virtual string CalculateSha512Base64(string input, string secretKey)
        {
            System.Text.Encoding enc = System.Text.Encoding.UTF8;
            var hmac = new System.Security.Cryptography.HMACSHA512(enc.GetBytes(secretKey));
            try
            {
                var inputBytes = enc.GetBytes(input);
                return Convert.ToBase64String(hmac.ComputeHash(inputBytes));
            }
            finally
            {
                if (hmac != null)
                {
                    hmac.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns true only when a license lookup by this order ID succeeds and finds a non-empty
        /// activation key. A null license, a license without an activation key, a failed lookup or
        /// an exception all return false. A failed lookup also sets message.
        /// </summary>
        protected bool CheckIfDuplicateOrder(QlmLicenseLib.QlmLicense license, string orderID, out string message)
        {
            string commaSeparatedUserData = string.Empty;
            message = string.Empty;
            try
            {
                if (license == null || string.IsNullOrEmpty(license.ActivationKey))
                {
                    return false;
                }
                // Builds the user-data string that encodes the order ID for the lookup.
                license.SetDDKeyUserDataFields(string.Empty, orderID, ref commaSeparatedUserData);
                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
                if (license.GetLicenseInfoFromActivationKey(commaSeparatedUserData, ref licenseInfo, ref message))
                {
                    // Order ID already exists
                    return !string.IsNullOrEmpty(licenseInfo.ActivationKey);
                }
                else
                {
                    // The localized message embeds both the order ID and the lookup's own error
                    // text.
                    message = string.Format(QlmLicenseLib.QlmRM.GetString("DuplicateOrderParse"), orderID, message);
                }
            }
            catch
            {
            }

            return false;
        }
        /// <summary>
        /// Non-null values are passed through EmailSanitizer before they are stored, and null is
        /// stored as is. ValidPassword, User and Password below follow the same rule.
        /// </summary>
        public virtual string ValidUser
        {
            get
            {
                return validUser;
            }
            set
            {
                if (value != null)
                {
                    validUser = EmailSanitizer.Sanitize(value);
                }
                else
                {
                    validUser = value;
                }
            }
        }

        public virtual string ValidPassword
        {
            get
            {
                return validPassword;
            }
            set
            {
                if (value != null)
                {
                    validPassword = EmailSanitizer.Sanitize(value);
                }
                else
                {
                    validPassword = value;
                }
            }
        }

        public virtual string User
        {
            get 
            {
                return user;
            }
            set
            {
                if (value != null)
                {
                    user = EmailSanitizer.Sanitize(value);
                }
                else
                {
                    user = value;
                }
            }
        }

        public virtual string Password
        {
            get 
            {
                return password;
            }
            set
            {
                if (value != null)
                {
                    password = EmailSanitizer.Sanitize(value);
                }
                else
                {
                    password = value;
                }
            }
        }

        public virtual string OrderID
        {
            get
            {
                return orderID;
            }
            set
            {
                orderID = value;
            }
        }

        /// <summary>
        /// Reads the status lazily. Only with a context and a stored 0 does it check the form and
        /// then the query string. A member name or a number is converted with Enum.Parse, and any
        /// other text gives 0. Because 0 means unread, a status whose value is 0 is looked up again
        /// on every read.
        /// </summary>
        public virtual int OrderStatus
        {
            get
            {
                if (m_context != null)
                {
                    if (orderStatus == 0)
                    {
                        string strValue = string.Empty;
                        try
                        {
                            strValue = RequestForm(m_context.Request, QlmLicenseLib.ConstQlm.QMTORDERSTATUS);
                        }
                        catch
                        {
                        }
                        
                        try
                        {
                            if (string.IsNullOrEmpty(strValue))
                            {
                                strValue = RequestQueryString(m_context.Request, QlmLicenseLib.ConstQlm.QMTORDERSTATUS);
                            }
                        
                            if (string.IsNullOrEmpty(strValue))
                            {
                                orderStatus = 0;
                            }
                            else
                            {
                                orderStatus = (int)Enum.Parse(typeof(QlmLicenseLib.EOrderStatus), strValue);
                            }
                        }
                        catch
                        {
                            orderStatus = 0;
                        }
                    }
                }

                return orderStatus;
            }
            set
            {
                orderStatus = value;
            }
        }

        public virtual string ReceiptID
        {
            get 
            {
                return receiptID;
            }
            set
            {
                receiptID = value;
            }
        }
        public virtual string CustomerEmail
        {
            get
            {
                return customerEmail;
            }
            set
            {
                customerEmail = value;
            }
        }

        public virtual string CustomerName
        {
            get
            {
                return customerName;
            }
            set
            {
                customerName = value;
            }
        }

        public virtual string CustomerCompany
        {
            get
            {
                return customerCompany;
            }
            set
            {
                customerCompany = value;
            }
        }

        public virtual string CustomerAddress1
        {
            get
            {
                return customerAddress1;
            }
            set
            {
                customerAddress1 = value;
            }
        }

        public virtual string CustomerAddress2
        {
            get
            {
                return customerAddress2;
            }
            set
            {
                customerAddress2 = value;
            }
        }

        public virtual string CustomerCity
        {
            get
            {
                return customerCity;
            }
            set
            {
                customerCity = value;
            }
        }

        public virtual string CustomerState
        {
            get
            {
                return customerState;
            }
            set
            {
                customerState = value;
            }
        }

        public virtual string CustomerZip
        {
            get
            {
                return customerZip;
            }
            set
            {
                customerZip = value;
            }
        }

        public virtual string CustomerCountry
        {
            get
            {
                return customerCountry;
            }
            set
            {
                customerCountry = value;
            }
        }

        public virtual string CustomerPhone
        {
            get
            {
                return customerPhone;
            }
            set
            {
                customerPhone = value;
            }
        }

        public virtual string CustomerIP
        {
            get
            {
                return customerIP;
            }
            set
            {
                customerIP = value;
            }
        }

        public virtual string CustomerNotes
        {
            get
            {
                return customerNotes;
            }
            set
            {
                customerNotes = value;
            }
        }

        public virtual int Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
            }
        }
        
        /// <summary>
        /// Same backing field as Quantity, so both return the same value unless a subclass
        /// overrides one of them.
        /// </summary>
        public virtual int RawQuantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
            }
        }

        public virtual int FloatingSeats
        {
            get
            {
                return floatingSeats;
            }
            set
            {
                floatingSeats = value;
            }
        }
        
        /// <summary>
        /// With a context, every read parses the request again and overwrites the field. A missing
        /// or non-numeric value gives 0, so a plan of 12 set through the setter or
        /// SetPropertiesFromHashtable reads back as 0 if the request has no plan field.
        /// </summary>
        public virtual int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    string strValue = string.Empty;
                    try
                    {
                        strValue = RequestForm(m_context.Request, QlmLicenseLib.ConstQlm.QMTMAINTENANCEPLAN);
                    }
                    catch
                    {
                    }
                    
                    try
                    {
                        if (string.IsNullOrEmpty(strValue))
                        {
                            strValue = RequestQueryString(m_context.Request, QlmLicenseLib.ConstQlm.QMTMAINTENANCEPLAN);
                        }

                        if (string.IsNullOrEmpty(strValue))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = int.Parse(strValue);
                        }
                    }
                    catch
                    {
                        maintenancePlan = 0;
                    }
                }

                return maintenancePlan;
            }
            set
            {
                maintenancePlan = value;
            }
        }
        public virtual string IpnKeyForActivationKey
        {
            get
            {
                return "qlm_qlmktmt";
            }
        }

        public virtual string IpnKeyForMaintenancePlan
        {
            get
            {
                return "qlm_qlmmt";
            }
        }
        
        /// <summary>
        /// With a context, each read replaces the stored ID with the form value, falling back to
        /// the query value. The result may be empty even after the setter was used.
        /// </summary>
        public virtual string AffiliateID
        {
            get
            {
                if (m_context != null)
                {
                    affiliateID = RequestForm(m_context.Request, QlmLicenseLib.ConstQlm.QMTAFFILIATEID);
                    try
                    {
                        if (string.IsNullOrEmpty(affiliateID))
                        {
                            affiliateID = RequestQueryString(m_context.Request, QlmLicenseLib.ConstQlm.QMTAFFILIATEID);
                        }
                    }
                    catch
                    {
                        affiliateID = string.Empty;
                    }
                }
                return affiliateID;
            }
            set
            {
                affiliateID = value;
            }
        }
        
        /// <summary>
        /// Same lookup as AffiliateID: form first, then query. With a context, the stored date is
        /// overwritten on every read.
        /// </summary>
        public virtual string ExpiryDate
        {
            get
            {
                if (m_context != null)
                {
                    expiryDate = RequestForm(m_context.Request, QlmLicenseLib.ConstQlm.QMTEXPIRYDATE);
                    try
                    {
                        if (string.IsNullOrEmpty(expiryDate))
                        {
                            expiryDate = RequestQueryString(m_context.Request, QlmLicenseLib.ConstQlm.QMTEXPIRYDATE);
                        }
                    }
                    catch
                    {
                        expiryDate = string.Empty;
                    }
                }
                return expiryDate;
            }
            set
            {
                expiryDate = value;
            }
        }
        
        public bool WriteResponse
        {
            get
            {
                return writeResponse;
            }
            set
            {
                writeResponse = value;
            }
        }

        /// <summary>
        /// Unlike the other request-backed getters, it changes the stored value only when the
        /// request has a parseable value. Text such as "yes" throws and keeps the previous consent.
        /// </summary>
        public bool PrivacyConsent
        {
            get
            {
                if (m_context != null)
                {
                    string strValue = RequestForm(m_context.Request, QlmLicenseLib.ConstQlm.QLMPRIVACYCONSENT);
                    try
                    {
                        if (string.IsNullOrEmpty(strValue))
                        {
                            strValue = RequestQueryString(m_context.Request, QlmLicenseLib.ConstQlm.QLMPRIVACYCONSENT);
                        }

                        if (!String.IsNullOrEmpty(strValue))
                        {
                            m_validatePrivacyConsent = bool.Parse(strValue);
                        }
                    }
                    catch
                    {
                    }
                }
                return m_validatePrivacyConsent;
            }
            set
            {
                m_validatePrivacyConsent = value;
            }
        }
        
        /// <summary>
        /// Goes through HttpContextWrite, so in API mode the text is handed to
        /// AddOrGetHttpApiMessages instead of the response.
        /// </summary>
        public void WriteTheResponse(string txt)
        {
            if (writeResponse)
            {
                if (m_context != null)
                {
                    HttpContextWrite(txt);
                }
            }
        }

        /// <summary>
        /// Sets the response content type only when responses are enabled and a context exists.
        /// </summary>
        public void WriteResponseContentType(string contentType)
        {
            if (writeResponse)
            {
                if (m_context != null)
                {
                    HttpResponse response = m_context.Response;
                    response.ContentType = contentType;
                }
            }
        }

        /// <summary>
        /// Runs only when XmlDeclarationWritten is set. The XML is parsed with no resolver, and if
        /// its first node is a declaration, the document is saved again without one. Input that
        /// does not parse, or has no declaration, comes back unchanged.
        /// </summary>
        protected string RemoveDuplicateXmlDeclaration(string xmlString)
        {
            try
            {
                if (XmlDeclarationWritten)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlString);
                    // Purge dups
                    if (doc.FirstChild.NodeType == System.Xml.XmlNodeType.XmlDeclaration)
                    {
                        doc.RemoveChild(doc.FirstChild);
                        using (StringWriter sw = new StringWriter())
                        {
                            XmlWriterSettings settings = new XmlWriterSettings();
                            settings.OmitXmlDeclaration = true;
                            using (XmlWriter writer = XmlWriter.Create(sw, settings))
                            {
                                doc.Save(writer);
                                return sw.ToString();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return xmlString;
        }

        public string ProviderUrl
        {
            get
            {
                return m_strProviderUrl;
            }
            set
            {
                m_strProviderUrl = value;
            }
        }

        public string ProviderApiKey
        {
            get
            {
                return m_strApiKey;
            }
            set
            {
                m_strApiKey = value;
            }
        }

        public string ProviderSharedKey
        {
            get
            {
                return m_strSharedKey;
            }
            set
            {
                m_strSharedKey = value;
            }
        }
        public string QlmActivationKey
        {
            get
            {
                return m_strActivationKey;
            }
            set
            {
                m_strActivationKey = value;
            }
        }

        public string QlmComputerKey
        {
            get
            {
                return m_strComputerKey;
            }
            set
            {
                m_strComputerKey = value;
            }
        }
        public StringBuilder SbFullLog
        {
            get
            {
                return sbFullLog;
            }
            set
            {
                sbFullLog = value;
            }
        }

        public string ConnectionString
        {
            get
            {
                return m_strConnectionString;
            }
            set
            {
                m_strConnectionString = value;
            }
        }

        public string Name
        {
            get
            {
                return m_strProviderName;
            }
            set
            {
                m_strProviderName = value;
            }
        }

        public int QlmProductID
        {
            get
            {
                return m_QlmProductID;
            }
            set
            {
                m_QlmProductID = value;
            }
        }

        public int QlmMajorVersion
        {
            get
            {
                return m_QlmMajorVersion;
            }
            set
            {
                m_QlmMajorVersion = value;
            }
        }

        public int QlmMinorVersion
        {
            get
            {
                return m_QlmMinorVersion;
            }
            set
            {
                m_QlmMinorVersion = value;
            }
        }
        public string QlmPublicKey
        {
            get
            {
                return m_QlmPublicKey;
            }
            set
            {
                m_QlmPublicKey = value;
            }
        }

        public bool QlmRequiresLicense
        {
            get
            {
                return m_QlmRequiresLicense;
            }
            set
            {
                m_QlmRequiresLicense = value;
            }
        }

        public bool LicenseValid
        {
            get
            {
                return m_fValidLicense;
            }
            set
            {
                m_fValidLicense = value;
            }
        }

        public QlmServerHelper.QlmContext QlmContext
        {
            get
            {
                return qlmContext;
            }
            set
            {
                qlmContext = value;
            }
        }

        public bool AllowQuantityMismatch
        {
            get
            {
                return m_AllowQuantityMismatch;
            }
            set
            {
                m_AllowQuantityMismatch = value;
            }
        }
        /// <summary>
        /// Reports whether the ZenvoTor element has no child elements and no text. Null, empty or
        /// unparsable input, or a document without the element, also count as empty. For example,
        /// "&lt;ZenvoTor/&gt;" gives true and
        /// "&lt;a&gt;&lt;ZenvoTor&gt;x&lt;/ZenvoTor&gt;&lt;/a&gt;" gives false.
        /// </summary>
        protected bool IsZenvoTorNodeEmpty(string xmlString)
        {
            if (string.IsNullOrEmpty(xmlString))
            {
                return true;
            }

            try
            {
                XElement xElement = XDocument.Parse(xmlString).Root;
                if (xElement == null)
                {
                    return true;
                }
                // If the root is not ZenvoTor, only the first such element among its
                // descendants is checked. If there is none, the input counts as empty.
                if (xElement.Name.LocalName == "ZenvoTor")
                {
                    return (!xElement.HasElements)
                            && string.IsNullOrEmpty(xElement.Value);
                }
                else
                {
                    XElement xe1 = (from el in xElement.Descendants("ZenvoTor")
                                select el).FirstOrDefault();
                    if (xe1 == null)
                    {
                        return true;
                    }
                    return (!xe1.HasElements)
                            && string.IsNullOrEmpty(xe1.Value);
                }

            }
            catch
            {
                return true;
            }            
        }

        /// <summary>
        /// Backed by m_fConfigured and read by RemoveDuplicateXmlDeclaration to decide whether to
        /// strip a declaration.
        /// </summary>
        protected bool XmlDeclarationWritten
        {
            get
            {
                return m_fConfigured;
            }
            set
            {
                m_fConfigured = value;
            }
        }

        /// <summary>
        /// A non-empty value switches the response writers and WriteEnd to API mode.
        /// </summary>
        public string HttpApiVersion
        {
            get
            {
                return httpApiVersion;
            }
            set
            {
                httpApiVersion = value;
            }
        }

        public bool ValidatePayload
        {
            get
            {
                return m_validatePayload;
            }
            set
            {
                m_validatePayload = value;
            }
        }

        public EWriteType WriteType
        {
            get
            {
                return writeType;
            }
            set
            {
                writeType = value;
            }
        }

        /// <summary>
        /// Copies a value only when the key exists and is not null, converting it with
        /// Convert.ToString. NameValueCollection.Add appends, so adding a key twice yields a
        /// comma-joined value. Errors are ignored.
        /// </summary>
        protected void AddToNvc(NameValueCollection nvc, IDictionary<string, object> dict, string dictKey, string nvcKey)
        {
            try
            {
                if (dict.ContainsKey(dictKey))
                {
                    if (dict[dictKey] != null)
                    {
                        nvc.Add(nvcKey, Convert.ToString(dict[dictKey]));
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// ExpandoObject implements IDictionary&lt;string, object&gt;, so its members are read
        /// through the dictionary overload.
        /// </summary>
        protected void AddToNvc(NameValueCollection nvc, ExpandoObject eo, string dictKey, string nvcKey)
        {
            try
            {
                IDictionary<string, object> dict = eo;
                AddToNvc(nvc, dict, dictKey, nvcKey);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Looks only at the first direct child element with this name. InnerXml keeps markup and
        /// escaping, so "A&amp;amp;B" stays escaped.
        /// </summary>
        protected string GetInnerXml(XmlNode node, string tag)
        {
            XmlNode nd = node[tag];
            if (nd != null)
            {
                return nd.InnerXml;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Adds the value under the tag name only when it is non-empty, but returns it either way.
        /// </summary>
        protected string AddToNvc(NameValueCollection nvc, XmlNode node, string tag)
        {
            string strValue = GetInnerXml(node, tag);
            if (!string.IsNullOrEmpty(strValue))
            {
                nvc.Add(tag, strValue);
            }

            return strValue;
        }

        protected string GetDictValue(ExpandoObject eo, string dictKey)
        {
            IDictionary<string, object> dict = eo;
            return GetDictValue(dict, dictKey);
        }

        /// <summary>
        /// A missing key gives an empty string, and so does a null value, because Convert.ToString
        /// of a null object returns empty.
        /// </summary>
        protected string GetDictValue(IDictionary<string, object> dict, string dictKey)
        {
            try
            {
                if (dict.ContainsKey(dictKey))
                {
                    return Convert.ToString(dict[dictKey]);
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Stores the event only when its type bit is in loggingLevel. With the default 3, a
        /// Warning passes (3 &amp; 2 == 2) and Information is skipped (3 &amp; 4 == 0). Details are
        /// sanitized, the time is local, and any database error is swallowed.
        /// </summary>
        protected void LogEvent(string source, int eventID, EventType type, string category, string user, string details)
        {
            try
            {
                int nIntType = (int)type;
                if ((loggingLevel & nIntType) == nIntType)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter v = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    if (qlmContext != null)
                    {
                        // Without a QLM context, the table adapter keeps its own default
                        // connection string.
                        v.Connection.ConnectionString = CalneLio.ServerPropertiesUtils.ConnectionString(qlmContext);
                    }

                    v.Insert(source, eventID, (short)type, DateTime.Now, category, user, EmailSanitizer.Sanitize(details));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// An argument other than -1 wins. For example, 5 returns 5, and -1 falls back to the
        /// Quantity property.
        /// </summary>
        public virtual int GetQuantity(int cmdLineQuantity)
        {
            if (cmdLineQuantity != -1)
            {
                return cmdLineQuantity;
            }
            return Quantity;
        }


        /// <summary>
        /// Calculates the SHA256 hash of a message.
        /// </summary>
        /// <param name="message">The text message to hash.</param>
        /// <returns>The text version of the hash.</returns>
        public static string CalcHMACSHA256Hash(string message)
        {
            using (var sha256 = SHA256.Create())
            {
                var helloWorldBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(message));
                // Each byte becomes two lowercase hex digits, giving a 64-character string.
                return String.Join("", (from h in helloWorldBytes select String.Format("{0:x02}", h)).ToArray());
            }
        }
        /// <summary>
        /// The key is taken as ASCII bytes, so characters outside ASCII become '?'. A key such as
        /// "é" therefore gives a different result here than in CalculateSha256Base64, which uses
        /// UTF-8.
        /// </summary>
        public static string CalcHMACSHA256Hash(string message, string sharedKey)
        {
            var hmac = new System.Security.Cryptography.HMACSHA256(Encoding.ASCII.GetBytes(sharedKey));
            var helloWorldBytes = hmac.ComputeHash(Encoding.UTF8.GetBytes(message));
            return String.Join("", (from h in helloWorldBytes select String.Format("{0:x02}", h)).ToArray());
        }
        /// <summary>
        /// Same ASCII-keyed HMAC-SHA256 as above, returned as Base64 instead of hex.
        /// </summary>
        public static string CalcHMACSHA256HashBase64(string message, string sharedKey)
        {
            var hmac = new System.Security.Cryptography.HMACSHA256(Encoding.ASCII.GetBytes(sharedKey));
            return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(message)));
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 input as 32 lowercase hex characters.
        /// </summary>
        public string CalcMD5Hash(string input)
        {
            StringBuilder Sb = new StringBuilder();
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                byte[] inputBytes = Encoding.UTF8.GetBytes(input);
                byte[] hash = md5.ComputeHash(inputBytes);

                foreach (byte b in hash)
                {
                    Sb.Append(b.ToString("x2"));
                }
            }
            return Sb.ToString();
        }

        /// <summary>
        /// Returns the raw request body, or an empty string when there is no context.
        /// </summary>
        public virtual string ReadWebHookInput()
        {
            if (m_context != null)
            {
                return ReadBodyFromRequest(m_context.Request);
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks the extension license only when one is required and no earlier check has passed.
        /// In every other case it returns true, with both out values null.
        /// </summary>
        public virtual bool ValidateLicense(string computerID, out QlmLicenseLib.ILicenseInfo licenseInfo, out QlmLicenseLib.QlmLicense license)
        {
            licenseInfo = null;
            license = null;

            if (QlmRequiresLicense)
            {
                if (!m_fValidLicense)
                {

                    return ValidateExtensionLicense(QlmActivationKey, QlmComputerKey, computerID, 
                        QlmProductID, QlmMajorVersion, QlmMinorVersion, QlmPublicKey, out licenseInfo, out license);
                }
            }
            return true;
        }
        
        /// <summary>
        /// The result is kept in m_fValidLicense, so one success makes later ValidateLicense calls
        /// skip the check.
        /// </summary>
        public virtual bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, 
            int minorVersion, string publicKey, out QlmLicenseLib.ILicenseInfo licenseInfo, out QlmLicenseLib.QlmLicense license)
        {
            QLM.Internal.LicenseCheck lc = new QLM.Internal.LicenseCheck(false, false, false);

            licenseInfo = null;
            license = null;
            m_fValidLicense = lc.VerifyLicenseEx(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, publicKey, out licenseInfo, out license);

            return m_fValidLicense;
        }
    }
}
