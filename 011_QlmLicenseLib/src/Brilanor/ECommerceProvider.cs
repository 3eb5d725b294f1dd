/*
 * Base class for payment-provider handlers that turn an incoming order notification into license
 * keys and a reply. A handler is built around a QlmContext, whose connection string is copied at
 * construction, and optionally an HttpContext or an IsResult writer. Order and customer data live
 * in protected fields that subclasses fill by overriding the parse hooks, which here return fixed
 * defaults. A write cycle runs WriteStart to clear per-order fields, then WriteKeyStart, WriteKey
 * and WriteKeyEnd to gather keys joined by "::" into an IsResult attribute, and WriteEnd copies
 * the IsResult text to the HTTP response when HttpApiVersion and the response flags allow it.
 * Several getters re-read the live request on every call, trying the form and then the query
 * string, and hash helpers, a bit-masked event logger and an extension-license check complete the
 * class.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using System.Xml;
using System.IO;
using CalneLio;
using System.Security.Cryptography;
using QlmLicenseLib;
using System.Data.SqlClient;
using QlmServerHelper;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Dynamic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using QLM.Internal;

namespace Brilanor
{
    /// <summary>
    /// Subclasses override the virtual hooks (ParseUrl, ParseXmlRequest, WebHookHandler,
    /// ValidateWebhookRequest and the Write* methods) to speak one provider's format. They rely on
    /// the fields below as the shared state between parsing and writing.
    /// </summary>
    public class ECommerceProvider
    {
        #region Constant
        const string THIS = "ECommerceProvider";
        #endregion

        #region Enumerator

        /// <summary>
        /// Kind of output the current write cycle produces. WriteStart stores it in m_writeType and
        /// WriteType exposes it, so overrides can branch on it when they format the reply.
        /// </summary>
        public enum EWriteType
        {
            CreateKey = 0,
            RenewMaintenance = 1,
            UpgradeLicense = 2,
            ReleaseLicense = 3,
            RenewSubscription = 4,
            RevokeLicense = 5,
            UpdateLicense = 6,
            UpdateUserInformation = 7,
        }

        /// <summary>
        /// Each value is a distinct bit (1, 2, 4, 8), so LogEvent can test each one against the
        /// m_logginglevel mask. The default mask of 3 is 1|2, which logs Error and Warning but
        /// drops Information and Verbose.
        /// </summary>
        public enum EventType
        {
            Error = 1,
            Warning = 2,
            Information = 4,
            Verbose = 8,
        }
        #endregion

        #region Member variables

        private string m_name;
        /// <summary>
        /// Keys produced in the current cycle, joined by "::" in WriteKey. Initialize clears it,
        /// and the ActivationKey property reads or replaces it directly.
        /// </summary>
        protected string m_strKeys = string.Empty;
        private string m_providerUrl;
        private string m_strProviderApiKey;
        private string m_sharedKey;
        private string m_QlmActivationKey;
        private string m_QlmComputerKey;
        /// <summary>
        /// Current HTTP context, or null when the provider runs without a live request. In that
        /// case the request-reading getters return their stored fields and the direct response
        /// writers do nothing.
        /// </summary>
        protected HttpContext m_context = null;
        protected System.Text.StringBuilder m_sbFullLog = new System.Text.StringBuilder();
        /// <summary>
        /// Collects error text and the key attribute. Only the IsResult constructor and
        /// SetResultWriter assign it, so with the other constructors it stays null until
        /// SetResultWriter is called.
        /// </summary>
        protected IsResult isResult;
        private MemoryStream m_memoryStream;
        private XmlTextWriter m_xmlFormatter;
        //Activation Key Attributes
        int m_logginglevel = 3;
        /// <summary>
        /// The value -1 means no product settings have been supplied yet. ValidateLicense passes
        /// these three values unchanged to ValidateExtensionLicense.
        /// </summary>
        int m_qlmProductID = -1;
        int m_qlmMajorVersion = -1;
        int m_qlmMinorVersion = -1;
        string m_qlmPublicKey = string.Empty;
        bool m_qlmRequiresLicense = false;
        /// <summary>
        /// Caches a successful extension-license check. Once true, ValidateLicense skips the check
        /// for the rest of this instance's life.
        /// </summary>
        bool m_licenseValid = false;
        /// <summary>
        /// Gates the direct response writers such as WriteMessage, WriteTheResponse and the tunnel
        /// branch of WriteEnd. Set it to false to leave the HTTP response untouched while still
        /// collecting text in IsResult.
        /// </summary>
        protected bool writeResponse = true;
        /// <summary>
        /// Backing value for the WriteEndResponse setter. The getter only consults it outside
        /// tunnel mode.
        /// </summary>
        protected bool writeEndResponse = true;
        bool m_allowquantitymismatch = false;
        /// <summary>
        /// When true, RemoveDuplicateXmlDeclaration strips the declaration from later XML fragments
        /// so the combined output keeps a single declaration. Subclasses set it through
        /// XmlDeclarationWritten.
        /// </summary>
        private bool m_xmlDeclarationWritten = false;
        /// <summary>
        /// Compared with the literal "HTML Tunnel Web Service" in HttpContextWrite, WriteEnd and
        /// WriteEndResponse. That value switches output from direct HTTP writes to collection in
        /// IsResult.
        /// </summary>
        private string m_apiVersion = string.Empty;
        private string m_connectionString = string.Empty;

        /// <summary>
        /// Expected credentials from configuration, compared with user and password in
        /// AuthenticateUser.
        /// </summary>
        protected string validUser = string.Empty;
        protected string validPassword = string.Empty;

        /// <summary>
        /// Credentials supplied by the caller, filled from the request by InitializeUser or set
        /// through the User and Password properties.
        /// </summary>
        protected string user = string.Empty;
        protected string password = string.Empty;
        /// <summary>
        /// Zero means unknown. The OrderStatus getter then derives the status from the request on
        /// every call until it stores a nonzero value.
        /// </summary>
        protected int orderStatus;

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
        /// The value -1 marks a missing quantity. Initialize restores it, and it is the same marker
        /// GetQuantity checks in its argument.
        /// </summary>
        protected int quantity = -1;
        protected int floatingSeats;
        protected int maintenancePlan;
        protected string affiliateID = string.Empty;
        protected string expiryDate = string.Empty;

        protected QlmServerHelper.QlmContext qlmContext = null;

        /// <summary>
        /// Default for the one-argument AuthenticateUser. When true, a caller whose credentials
        /// match must also pass ValidateWebhookRequest.
        /// </summary>
        bool m_validatePayload = true;

        EWriteType m_writeType;

        /// <summary>
        /// These fields are static, so they are shared by every provider instance in the process
        /// rather than held per request.
        /// </summary>
        public static bool refreshServerProperties = true;
        public static CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Only this constructor creates the memory stream and the UTF-8 XmlTextWriter; passing
        /// false to UTF8Encoding means no byte-order mark. isResult and m_context stay null here,
        /// so output depends on SetResultWriter or SetContext being called first.
        /// </summary>
        public ECommerceProvider(QlmServerHelper.QlmContext qlmContext)
        {
            m_memoryStream = new MemoryStream();
            m_xmlFormatter = new XmlTextWriter(m_memoryStream, new System.Text.UTF8Encoding(false));

            this.qlmContext = qlmContext;

            // A null QlmContext is accepted, and the connection string then stays empty.
            if (qlmContext != null)
            {
                m_connectionString = qlmContext.ConnectionString;
            }
        }

        /// <summary>
        /// Used when output goes to an IsResult writer rather than an HTTP response. m_context
        /// stays null, so every direct HTTP write is skipped.
        /// </summary>
        public ECommerceProvider(QlmServerHelper.QlmContext qlmContext, IsResult isResult)
        {
            this.isResult = isResult;
            this.qlmContext = qlmContext;

            if (qlmContext != null)
                m_connectionString = qlmContext.ConnectionString;
        }

        /// <summary>
        /// isResult stays null here, so WriteEnd writes nothing until SetResultWriter supplies one.
        /// </summary>
        public ECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context)
        {
            m_context = context;
            this.qlmContext = qlmContext;

            if (qlmContext != null)
                m_connectionString = qlmContext.ConnectionString;
        }

        /// <summary>
        /// Write-only bit mask of EventType values that LogEvent tests before inserting a row; 15
        /// enables all four types.
        /// </summary>
        public int LoggingLevel
        {
            set
            {
                m_logginglevel = value;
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

        #endregion

        #region Virtual functions

        /// <summary>
        /// Reads or replaces the accumulated key string as a whole, bypassing the "::" joining done
        /// in WriteKey.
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
        /// Hook for subclasses to read the order from the request into hashArguments. The base does
        /// nothing and leaves errorMessage unchanged.
        /// </summary>
        public virtual void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
             return;
        }

        /// <summary>
        /// The default reports success with an empty error. Subclasses that push a reply to the
        /// provider override it.
        /// </summary>
        public virtual bool SendResponse(string payload, out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Copies optional settings from the argument table. Each value is converted on its own, so
        /// a bad entry skips only that setting and a missing key leaves the current value; a
        /// product id of "12" sets QlmProductID to 12.
        /// </summary>
        public virtual void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null)
                return;

            try
            {
                if (hashArguments.ContainsKey(QlmPaymentProcessor.PRODUCT_ID_FIELD))
                {
                    try
                    {
                        this.QlmProductID = Convert.ToInt32(hashArguments[QlmPaymentProcessor.PRODUCT_ID_FIELD].ToString());
                    }
                    catch { }
                }
                // LOGGING_LEVEL_FIELD takes precedence, and FULL_LOGGING_FIELD is read only when
                // it is absent. Both are parsed as integer masks, so "3" logs errors and warnings.
                if (hashArguments.ContainsKey(QlmPaymentProcessor.LOGGING_LEVEL_FIELD))
                {
                    try
                    {
                        this.LoggingLevel = Convert.ToInt32(hashArguments[QlmPaymentProcessor.LOGGING_LEVEL_FIELD].ToString());
                    }
                    catch { }
                }
                else if (hashArguments.ContainsKey(QlmPaymentProcessor.FULL_LOGGING_FIELD))
                {
                    try
                    {
                        this.LoggingLevel = Convert.ToInt32( hashArguments[QlmPaymentProcessor.FULL_LOGGING_FIELD].ToString());
                    }
                    catch { }
                }
                if (hashArguments.ContainsKey(QlmPaymentProcessor.ALLOW_QUANTITY_MISMATCH_FIELD))
                {
                    try
                    {
                        // Convert.ToBoolean accepts "true" or "false" in any case. Text such as
                        // "1" or "yes" throws, the exception is caught, and the setting keeps its
                        // previous value.
                        this.AllowQuantityMismatch = Convert.ToBoolean(hashArguments[QlmPaymentProcessor.ALLOW_QUANTITY_MISMATCH_FIELD].ToString());
                    }
                    catch { }
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Hook for providers that post XML. The base accepts any input and returns empty error and
        /// log text.
        /// </summary>
        public virtual bool ParseXmlRequest(HttpContext context, string xmlRequest, out string errorMessage, out string logMessage)
        {
             errorMessage = string.Empty;
             logMessage = string.Empty;
            return true;
         }

        /// <summary>
        /// Uses the instance-wide ValidatePayload flag as the choice for the payload check.
        /// </summary>
        public virtual bool AuthenticateUser(ref string strResponse)
        {
            return AuthenticateUser(ValidatePayload, ref strResponse);
        }

        /// <summary>
        /// The user name is compared case-insensitively and the password case-sensitively, so
        /// ValidUser "Admin" matches "admin" but ValidPassword "Pw" does not match "pw". With both
        /// matching, the result is true, or ValidateWebhookRequest's result when validatePayload is
        /// set. Any mismatch writes a fixed failure text to strResponse and returns false.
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
                        // Passes an empty payload, so an override that needs the body has to read
                        // it itself, for example through ReadWebHookInput. Its error text becomes
                        // strResponse only on failure.
                        bool valid = ValidateWebhookRequest(string.Empty, sbError, sbLog);
                        if (!valid)
                        {
                            strResponse = sbError.ToString();
                        }
                        return valid;
                    }
                    else
                        return true;
                }
            }
            try
            {
                strResponse = string.Format("Authentication failed, not authorized. Invalid or missing username/password for external web service.", User);
            }
            catch
            {
                strResponse = string.Format("Authentication failed. Check the configuration of the QLM account in the QLM Admin Wizard.", User);
            }
            return false;
        }

        /// <summary>
        /// Enables buffering and rewinds to position 0 before and after reading, so later readers
        /// still see the whole body. The last StreamReader argument keeps the request stream open
        /// when the reader is disposed. A null encoding with detection on means UTF-8 unless a
        /// byte-order mark says otherwise, and -1 selects the default buffer size; any failure
        /// yields an empty string.
        /// </summary>
        protected virtual string ReadBodyFromRequest(HttpRequest request)
        {

            StreamReader streamReader = null;

            try
            {
                request.EnableBuffering();
                request.Body.Position = 0;
                streamReader = new StreamReader(request.Body, (Encoding)null, true, -1, true);
                // Blocks the calling thread until the asynchronous read finishes.
                string body = streamReader.ReadToEndAsync().GetAwaiter().GetResult();
                request.Body.Position = 0;
                return body;

            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Dispose();
            }
        }


        /// <summary>
        /// Payload check called by AuthenticateUser. The base accepts every payload and writes
        /// nothing to either builder.
        /// </summary>
        protected virtual bool ValidateWebhookRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            return true;
        }

        /// <summary>
        /// Request check hook; the base accepts every payload and leaves both builders empty.
        /// </summary>
        protected virtual bool ValidateRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            return true;
        }

        public void SetResultWriter( IsResult isResult )
        {
            this.isResult = isResult;
        }

        public IsResult GetResultWriter()
        {
            return isResult;
        }

        /// <summary>
        /// Runs Initialize before recording the write type, so keys and order fields from a
        /// previous cycle are not carried into this one.
        /// </summary>
        public virtual void WriteStart(EWriteType writeType)
        {
            Initialize();
            m_writeType = writeType;
        }

        /// <summary>
        /// Writes UTF-8 text straight to the response and blocks until the write completes. Unlike
        /// HttpContextWrite, it ignores tunnel mode and the writeResponse flag, so callers check
        /// the flag themselves.
        /// </summary>
        public void HttpContextWrite_v1(string data)
        {
            if (m_context != null)
            {
                m_context.Response.WriteAsync(data, System.Text.Encoding.UTF8, default(System.Threading.CancellationToken)).Wait();
            }
        }
        

        /// <summary>
        /// In tunnel mode the text goes to IsResult as an error message instead of the response, so
        /// the tunnel caller receives it inside the result document. Otherwise it is written
        /// directly when a context exists.
        /// </summary>
        public void HttpContextWrite(string data)
        {
            if (
                m_apiVersion == "HTML Tunnel Web Service"
                )
            {
                WriteError(data);
            }
            else if (m_context != null)
            {
                m_context.Response.WriteAsync(data, System.Text.Encoding.UTF8, default(System.Threading.CancellationToken)).Wait();
            }
        }

        /// <summary>
        /// Copies the collected IsResult text to the HTTP response. In tunnel mode it writes only
        /// when the result is non-empty, a context exists and writeResponse is true. Otherwise it
        /// writes when WriteEndResponse allows it and a result writer exists, and
        /// HttpContextWrite_v1 itself skips a null context.
        /// </summary>
        public virtual void WriteEnd()
        {
            if (HttpApiVersion == "HTML Tunnel Web Service")
            {
                if (isResult != null)
                {
                    if (!isResult.IsEmpty())
                    {
                        if (m_context != null)
                        {
                            if (writeResponse)
                            {
                                HttpContextWrite_v1(isResult.Get());
                            }
                        }
                    }
                }
            }
            else if ( WriteEndResponse && isResult != null )
            {
                HttpContextWrite_v1(isResult.Get());
            }
        }

        /// <summary>
        /// Outside tunnel mode this returns false when there is no QlmContext or the request type
        /// is HttpMethod_Create, so such a request ends without the IsResult text. The setter only
        /// affects that non-tunnel case; in tunnel mode the getter reports whether IsResult holds
        /// any text.
        /// </summary>
        protected virtual bool WriteEndResponse
        {
            get
            {
                if (m_apiVersion == "HTML Tunnel Web Service")
                {
                    if (isResult != null)
                    {
                        if (!isResult.IsEmpty())
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    return qlmContext != null && qlmContext.RequestType != QlmServerHelper.QlmContext.RequestSource.HttpMethod_Create && writeEndResponse;
                }
            }
            set
            {
                writeEndResponse = value;
            }
        }

        /// <summary>
        /// Hook for formatting license rows for the provider. The base returns empty text and no
        /// error.
        /// </summary>
        public virtual string GetLicenseData(CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dt, out string errorMessage)
        {
            errorMessage = string.Empty;
            return string.Empty;
        }

        /// <summary>
        /// Hook for a provider-specific error body. The base returns an empty string, leaving
        /// callers with no text to send.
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

        /// <summary>
        /// The base writes only msg, ignoring activationKey and success, and only when a context
        /// exists and writeResponse is true.
        /// </summary>
        public virtual void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (m_context != null)
            {
                if (writeResponse)
                    HttpContextWrite_v1(msg);
            }
        }

        /// <summary>
        /// Falls back to the key when msg is blank, so msg "" with key "ABC" writes "ABC". A
        /// non-blank msg is written instead of the key.
        /// </summary>
        public virtual void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            if (m_context != null)
            {
                if (writeResponse)
                {
                    if (string.IsNullOrWhiteSpace(msg))
                        HttpContextWrite_v1(activationKey);
                    else
                        HttpContextWrite_v1(msg);
                }
            }
        }

        /// <summary>
        /// Writes the text only when a context exists and writeResponse is true; otherwise the call
        /// has no effect.
        /// </summary>
        public virtual void WriteMessage(string msg)
        {
            if (m_context != null)
            {
                if (writeResponse)
                    HttpContextWrite_v1(msg);
            }
        }

        public virtual void WriteReleaseLicenseResponse(string msg)
        {
            if (m_context != null)
            {
                if (writeResponse)
                    HttpContextWrite_v1(msg);
            }
        }

        //Implemented by those class using the standard respons when parsing the reply
        public virtual void WriteError(string msg)
        {
            // Without a result writer the message is dropped.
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

        public virtual void WriteError( Exception ex, string msg)
        {
            isResult.WriteError(ex, msg);
        }

        public virtual void WriteError(Exception ex, string msg, int errorCode)
        {
            isResult.WriteError(ex, msg);
            isResult.WriteErrorCode(errorCode);
        }


        //write the starting portion of the XML
        public virtual void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            // Opens the ActivationKey attribute in the result, which WriteKeyEnd later fills and
            // closes. The product and version arguments are not used by the base.
            isResult.WriteAttribute("ActivationKey");
        }

        //write the key to the XML portion
        public virtual void WriteKey(string strKey)
        {
            // Keys are kept in memory until WriteKeyEnd. Writing "A1" and then "B2" gives
            // "A1::B2", and the first key is stored without a separator.
            if (m_strKeys.Length > 0)
            {
                m_strKeys = m_strKeys + "::" + strKey;
            }                
            else 
            {
                m_strKeys= strKey;
            }
        }

        //write the ending portion of the XML
        public virtual string WriteKeyEnd()
        {
            // The whole joined string is written as a single attribute value. It is also returned,
            // so callers can store the keys they just emitted.
            isResult.WriteAttributeValue(m_strKeys);
            isResult.WriteEndAttribute();
            
            return m_strKeys ;
        }

        /// <summary>
        /// Returns the collected result text, or an empty string when no result writer is set.
        /// </summary>
        public virtual string GetResult()
        {
            if (isResult != null)
                return (isResult.Get());

            return String.Empty;
        }

        /// <summary>
        /// Returns the first non-blank value found, in order, in the raw query string parsed by
        /// HttpUtility, in ASP.NET Core's Query collection, and in the form through RequestForm. A
        /// failure at any source is swallowed and the next one is tried, and the result is never
        /// null.
        /// </summary>
        public string RequestQueryString(HttpRequest request, string strField)
        {
            string strTemp = string.Empty;

            try
            {
                if (request.QueryString.Value != null)
                {
                    // QueryString.Value begins with '?', which ParseQueryString skips, so "?a=1"
                    // yields a = "1".
                    NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(request.QueryString.Value) as NameValueCollection;
                    if (nvc != null)
                    {
                        strTemp = nvc[strField];
                        if (!string.IsNullOrWhiteSpace(strTemp))
                            return strTemp;
                    }
                }
            }
            catch
            {
            }

            try
            {
                // A missing key yields an empty StringValues whose text is empty, which sends the
                // lookup on to the form.
                strTemp = request.Query[strField].ToString();
            }
            catch 
            {
            }

            if (strTemp == null)
                strTemp = string.Empty;

            if (strTemp.Length == 0)
            {
                strTemp = RequestForm(request, strField);
            }

            return strTemp;
        }

        /// <summary>
        /// Reading Form throws when the request has no form content, which is caught and treated as
        /// empty, and a missing field also gives an empty string. In a found value every "%%"
        /// becomes "&amp;", so "a%%b" yields "a&amp;b".
        /// </summary>
        public string RequestForm(HttpRequest request, string strField)
        {
            string strTemp = string.Empty;
            try
            {
                strTemp = request.Form[strField];
            }
            catch
            {
                strTemp = string.Empty;
            }
            if (strTemp == null)
                strTemp = string.Empty;
            else
            {
                strTemp = strTemp.Replace("%%", "&");
            }
            return strTemp;
        }

        /// <summary>
        /// Resets only the per-order fields of a write cycle. Customer details, credentials and
        /// product settings keep their values across cycles.
        /// </summary>
        public virtual void Initialize()
        {
            m_strKeys = string.Empty;
            maintenancePlan = 0;
            orderStatus = 0;
            orderID = string.Empty;
            receiptID = string.Empty;
            affiliateID= string.Empty;
            quantity = -1;
        }

        /// <summary>
        /// Tries several field names and keeps the first non-blank value: lower-case and
        /// capitalised names through RequestQueryString, then the upper-case form field. For the
        /// password a final lookup decodes the raw query string first. Without a context the stored
        /// credentials are kept.
        /// </summary>
        public virtual void InitializeUser()
        {
            if (m_context != null)
            {

                user = RequestQueryString(m_context.Request, PMT.username);

                if (string.IsNullOrWhiteSpace(user))
                    user = RequestQueryString(m_context.Request, PMT.Username);

                if (string.IsNullOrWhiteSpace(user))
                    user = RequestForm(m_context.Request, PMT.USERNAME);


                password = RequestQueryString(m_context.Request, PMT.password);

                if (string.IsNullOrWhiteSpace(password))
                    password = RequestQueryString(m_context.Request, PMT.Password);

                if (string.IsNullOrWhiteSpace(password))
                    password = RequestForm(m_context.Request, PMT.PASSWORD);

                if (string.IsNullOrWhiteSpace(password))
                    password = GetResultFromHTTPContext(m_context, PMT.password);
            }
        }

        /// <summary>
        /// Decodes the whole query string before splitting it, so the split runs on the decoded
        /// text. Returns empty when the field is missing, the context or request is null, or
        /// parsing fails.
        /// </summary>
        private string GetResultFromHTTPContext(HttpContext context, string url )
        {
            if (context != null && context.Request != null)
            {
                try
                {
                    string query = HttpUtility.UrlDecode(context.Request.QueryString.ToString());
                    NameValueCollection nvc = HttpUtility.ParseQueryString(query);
                    if (nvc[url] != null)
                        return nvc[url];
                }
                catch
                {
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Hook that fills the ref arguments from the request. The base leaves every argument
        /// unchanged.
        /// </summary>
        public virtual void ExtractArguments(HttpContext context, string dateTimeFormat, ref int productID, ref int majorVersion, ref int minorVersion, ref string vendor, ref string qlmVersion, ref int[] features, ref string userData1, ref string affiliateID, ref bool useMultipleActivationsKey)
        {
        }

        /// <summary>
        /// The base returns null rather than an empty list, with empty error and log text.
        /// </summary>
        public virtual List<WebHookAction> WebHookHandler(string json, QlmLicenseLib.QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            return null;
        }

        /// <summary>
        /// Plain SHA-256 of the UTF-8 input as 64 lowercase hex characters, two per byte through
        /// the "x2" format.
        /// </summary>
        public virtual string CalculateSha256(string input, string secretKey)
        {
            using SHA256 sHA256 = System.Security.Cryptography.SHA256.Create();
            byte[] hash = sHA256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            byte c; int i;
            for (i = 0; i < hash.Length; i++)
            {
                c = hash[i];
                sb.Append(c.ToString("x2"));

            }
            return sb.ToString();
        }

        /// <summary>
        /// HMAC-SHA256 keyed with the UTF-8 bytes of secretKey, returned as Base64. The 32-byte MAC
        /// encodes to 44 characters.
        /// </summary>
        public virtual string CalculateSha256Base64(string input, string secretKey)
        {
            Encoding encoding = System.Text.Encoding.UTF8;
            using (System.Security.Cryptography.HMACSHA256 hmac = new System.Security.Cryptography.HMACSHA256(encoding.GetBytes(secretKey)))
            {
                byte[] message = encoding.GetBytes(input);
                return Convert.ToBase64String(hmac.ComputeHash(message));
            }
        }

        /// <summary>
        /// HMAC-SHA512 keyed with the UTF-8 bytes of secretKey, returned as Base64. The 64-byte MAC
        /// encodes to 88 characters.
        /// </summary>
        public virtual string CalculateSha512Base64(string input, string secretKey)
        {
            Encoding encoding = System.Text.Encoding.UTF8;
            using (System.Security.Cryptography.HMACSHA512 hmac = new System.Security.Cryptography.HMACSHA512(encoding.GetBytes(secretKey)))
            {
                byte[] message = encoding.GetBytes(input);
                return Convert.ToBase64String(hmac.ComputeHash(message));
            }
        }


        /// <summary>
        /// Fetches license data for orderID through license.SendReceiveLicenseData6. It returns
        /// true only when ValidateLicenseAndPackage3 accepts the reply and the reply carries a
        /// non-blank OrderID, which the caller can treat as a duplicate order. A null license, one
        /// with blank LicenseKeysWithIndex, a reply that fails validation, or any exception all
        /// give false.
        /// </summary>
        protected bool CheckIfDuplicateOrder(QlmLicense license, string orderID, out string message)
        {
            string xmlData = string.Empty;
            message = string.Empty;
            try
            {
                if (license == null || string.IsNullOrWhiteSpace(license.LicenseKeysWithIndex))
                    return false;

                license.SendReceiveLicenseData6(string.Empty, orderID, out xmlData);
                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
                if (LicenseCheck.ValidateLicenseAndPackage3(license, xmlData, out licenseInfo, out message))
                {
                    return !string.IsNullOrWhiteSpace(licenseInfo.OrderID);
                }
                message = "The payment notification for order '" + orderID + "' has already been processed on this QLM.";
            }
            catch { }
            return false;
        }
        #endregion

        #region Virtual properties

        /// <summary>
        /// Values are trimmed so stray spaces in configuration do not break the comparison in
        /// AuthenticateUser, and null is stored as is. The same trimming applies to ValidPassword,
        /// User and Password.
        /// </summary>
        public virtual string ValidUser
        {
            get { return validUser; }
            set
            {
                if (value != null)
                    validUser = value.Trim();
                else
                    validUser = value;
            }
        }

        public virtual string ValidPassword
        {
            get { return validPassword; }
            set
            {
                if (value != null)
                    validPassword = value.Trim();
                else
                    validPassword = value;
            }
        }

        public virtual string User
        {
            get { return user; }
            set
            {
                if (value != null)
                    user = value.Trim();
                else
                    user = value;
            }
        }

        public virtual string Password
        {
            get { return password; }
            set
            {
                if (value != null)
                    password = value.Trim();
                else
                    password = value;
            }
        }

        public virtual string OrderID
        {
            get { return orderID; }
            set
            {
                orderID = value;
            }
        }

        /// <summary>
        /// With a context, the status is derived from the request only while the stored value is 0,
        /// and a nonzero result stops further lookups. Without a context the stored value is
        /// returned unchanged.
        /// </summary>
        public virtual int OrderStatus
        {
            get
            {
                if (m_context != null)
                {
                    if (orderStatus == 0)
                    {
                        string strStatus = string.Empty;

                        try
                        {
                            // Looks under four field names, and blank text maps to SALE. Text
                            // matching PMT.refund or PMT.Return in any case maps to REFUND or
                            // RETURN. Any other text must be an exact, case-sensitive EOrderStatus
                            // name or a number for Enum.Parse, else the catch falls back to SALE.
                            strStatus = RequestQueryString(m_context.Request, PMT.status);
                            if (string.IsNullOrWhiteSpace(strStatus))
                                strStatus = RequestQueryString(m_context.Request, PMT.Order_Status);

                            if (string.IsNullOrWhiteSpace(strStatus))
                                strStatus = RequestQueryString(m_context.Request, PMT.STATUS);

                            if (string.IsNullOrWhiteSpace(strStatus))
                                strStatus = RequestQueryString(m_context.Request, PMT.ORDER_STATUS);

                            if (string.IsNullOrWhiteSpace(strStatus) || string.IsNullOrWhiteSpace(strStatus))
                                this.orderStatus = (int)EOrderStatus.SALE;
                            else
                                this.orderStatus = string.Compare(strStatus, PMT.refund, true) == 0 ? (int)EOrderStatus.REFUND : string.Compare(strStatus, PMT.Return, true) == 0 ? (int)EOrderStatus.RETURN : (int)Enum.Parse(typeof(EOrderStatus), strStatus);
                        }
                        catch
                        {
                            this.orderStatus = (int)EOrderStatus.SALE;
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
            get { return receiptID; }
            set
            {
                receiptID = value;
            }
        }

        public virtual string CustomerEmail
        {
            get { return customerEmail; }
            set
            {
                customerEmail = value;
            }
        }
        public virtual string CustomerName
        {
            get { return customerName; }
            set
            {
                customerName = value;
            }
        }

        public virtual string CustomerCompany
        {
            get { return customerCompany; }
            set
            {
                customerCompany = value;
            }
        }

        public virtual string CustomerAddress1
        {
            get { return customerAddress1; }
            set
            {
                customerAddress1 = value;
            }
        }
        public virtual string CustomerAddress2
        {
            get { return customerAddress2; }
            set
            {
                customerAddress2 = value;
            }
        }
        public virtual string CustomerCity
        {
            get { return customerCity; }
            set
            {
                customerCity = value;
            }
        }

        public virtual string CustomerState
        {
            get { return customerState; }
            set
            {
                customerState = value;
            }
        }

        public virtual string CustomerZip
        {
            get { return customerZip; }
            set
            {
                customerZip = value;
            }
        }

        public virtual string CustomerCountry
        {
            get { return customerCountry; }
            set
            {
                customerCountry = value;
            }
        }

        public virtual string CustomerPhone
        {
            get { return customerPhone; }
            set
            {
                customerPhone = value;
            }
        }

        public virtual string CustomerIP
        {
            get { return customerIP; }
            set
            {
                customerIP = value;
            }
        }
        public virtual string CustomerNotes
        {
            get { return customerNotes; }
            set
            {
                customerNotes = value;
            }
        }
        public virtual int Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
            }
        }


        /// <summary>
        /// Reads and writes the same field as Quantity, so the two differ only when a subclass
        /// overrides one of them.
        /// </summary>
        public virtual int RawQuantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
            }
        }

        public virtual int FloatingSeats
        {
            get { return floatingSeats; }
            set
            {
                floatingSeats = value;
            }
        }

        /// <summary>
        /// With a context, the plan is re-read on every get, trying the form and then the query
        /// string, and it overwrites any value set earlier. Blank or non-numeric text yields 0, so
        /// "3" gives 3 and "abc" gives 0. Without a context the stored value is returned.
        /// </summary>
        public virtual int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    string strmaintenancePlan = String.Empty;

                    try
                    {
                        strmaintenancePlan = RequestForm(m_context.Request, PMT.maintenance_plan);
                    }
                    catch
                    {
                    }

                    try
                    {
                        if (string.IsNullOrWhiteSpace(strmaintenancePlan))
                            strmaintenancePlan = RequestQueryString(m_context.Request, PMT.maintenance_plan);

                        if (string.IsNullOrWhiteSpace(strmaintenancePlan))
                            maintenancePlan = 0;
                        else
                            maintenancePlan = Convert.ToInt32(strmaintenancePlan);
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

        /// <summary>
        /// Fixed argument names for the key and maintenance-plan entries. They are virtual, so a
        /// subclass can return different names.
        /// </summary>
        public virtual string IpnKeyForActivationKey
        {
            get { return "ipn_key"; }
        }
        
        public virtual string IpnKeyForMaintenancePlan
        {
            get { return "mplan_ipn_key"; }
        }

        /// <summary>
        /// With a context, the value is re-read on every get, trying the form and then the query
        /// string, so a value assigned through the setter is replaced on the next read. It is
        /// returned as raw text.
        /// </summary>
        public virtual string AffiliateID
        {
            get
            {
                if (m_context != null)
                {
                    affiliateID = RequestForm(m_context.Request, PMT.affiliate_id);
                    try
                    {
                        if (string.IsNullOrWhiteSpace(affiliateID))
                            affiliateID = RequestQueryString(m_context.Request, PMT.affiliate_id);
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
        /// Same lookup order as AffiliateID. The text is returned as received, without any date
        /// parsing or format check.
        /// </summary>
        public virtual string ExpiryDate
        {
            get
            {
                if (m_context != null)
                {
                    expiryDate = RequestForm(m_context.Request, PMT.expiry_date);
                    try
                    {
                        if (string.IsNullOrWhiteSpace(expiryDate))
                            expiryDate = RequestQueryString(m_context.Request, PMT.expiry_date);
                    }
                    catch
                    {
                        expiryDate = string.Empty;
                    }
                }
                return expiryDate;
            }
            set { expiryDate = value; }
        }

        #endregion

        #region Non-Virtual properties
        public bool WriteResponse
        {
            get { return writeResponse; }
            set { writeResponse = value; }
        }

        bool m_privacyConsent = false;
        /// <summary>
        /// Unlike the other request getters, a blank or unparsable request value keeps the
        /// previously stored consent instead of resetting it. Only "true" or "false" in any case
        /// changes it.
        /// </summary>
        public bool PrivacyConsent
        {
            get
            {
                if (m_context != null)
                {
                    string privacyConsent = RequestForm(m_context.Request, PMT.privacy_consent);
                    try
                    {
                        if (string.IsNullOrWhiteSpace(privacyConsent))
                            privacyConsent = RequestQueryString(m_context.Request, PMT.privacy_consent);

                        if (!string.IsNullOrWhiteSpace(privacyConsent))
                            m_privacyConsent = Convert.ToBoolean(privacyConsent);
                    }
                    catch
                    {
                    }
                }
                return m_privacyConsent;
            }
            set { m_privacyConsent = value; }
        }
        

        //This is for legacy template web services to use the modified WriteResponse (no redirect call) used for 
        //external web services as both QlmPaymentProcessors and those using this method are supposed talk back to QLM
        public void WriteTheResponse(string txt)
        {
            if (writeResponse)
            {
                if (m_context != null)
                    HttpContextWrite_v1(txt);
            }
        }

        //This is for legacy template web services to use the modified WriteResponse (no redirect call) used for 
        //external web services as both QlmPaymentProcessors and those using this method are supposed talk back to QLM
        public void WriteResponseContentType(string contentType)
        {
            if (writeResponse)
            {
                if (m_context != null)
                    m_context.Response.ContentType = contentType;
            }
        }

        #endregion

        #region Private functions

        private bool IsValidXml(string xml)
        {
            try
            {
                XmlDocument xmlData = new XmlDocument();
                xmlData.LoadXml(xml);
                return true;
            }
            catch ( XmlException ) 
            {
                return false;
            }
        }
        
        private bool IsXmlTag(string xml)
        {
            StringReader stringReader = null;
            bool success;

            try
            {
                if (string.IsNullOrWhiteSpace(xml))
                    return true;

                stringReader = new StringReader(xml);
                using (XmlReader xmlData = XmlReader.Create(stringReader))
                {
                    xmlData.MoveToContent();
             
                        success = xmlData.NodeType == XmlNodeType.XmlDeclaration;
                }

            }
            catch (XmlException)
            {
                success = false;
            }
            return success;
        }

        //legacy v17/18 only
         protected string RemoveDuplicateXmlDeclaration(string xmlString)
        {
            try
            {
                if (m_xmlDeclarationWritten)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;

                    doc.LoadXml(xmlString);

                    //remove xml declaration
                    if (doc.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
                    {
                        doc.RemoveChild(doc.FirstChild);

                        using (StringWriter sw = new StringWriter())
                        {
                            XmlWriterSettings settings = new XmlWriterSettings();
                            settings.OmitXmlDeclaration = true;

                            using (XmlWriter xtw = XmlWriter.Create(sw, settings))
                            {
                                doc.WriteContentTo(xtw);
                                xtw.Flush();
                                return sw.ToString();
                            }
                        }
                    }
                }
            }
            catch { }


            return xmlString;
        }

        public string ProviderUrl
        {
            get { return m_providerUrl; } 
            set { m_providerUrl = value; }
        }

        public string ProviderApiKey
        {
            get { return m_strProviderApiKey; }
            set { m_strProviderApiKey = value; }
        }


        public string ProviderSharedKey
        {
            get { return m_sharedKey; }
            set { m_sharedKey = value; }
        }

        public string QlmActivationKey
        {
            get { return m_QlmActivationKey; }
            set { m_QlmActivationKey = value; }
        }

        public string QlmComputerKey
        {
            get { return m_QlmComputerKey; }
            set { m_QlmComputerKey = value; }
        }

        public System.Text.StringBuilder SbFullLog
        {
            get { return m_sbFullLog; }
            set { m_sbFullLog = value; }
        }

        public string ConnectionString
        {
            get { return m_connectionString; }
            set { m_connectionString = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int QlmProductID
        {
            get { return m_qlmProductID; }
            set { m_qlmProductID = value; }

        }

        public int QlmMajorVersion
        {
            get { return m_qlmMajorVersion; }
            set { m_qlmMajorVersion = value; }
        }

        public int QlmMinorVersion
        {
            get { return m_qlmMinorVersion; }
            set { m_qlmMinorVersion = value; }
        }

        public string QlmPublicKey
        {
            get { return m_qlmPublicKey; }
            set { m_qlmPublicKey = value; }
        }

        /// <summary>
        /// When true, ValidateLicense checks the extension license on each call until one check
        /// succeeds.
        /// </summary>
        public bool QlmRequiresLicense
        {
            get { return m_qlmRequiresLicense; }
            set { m_qlmRequiresLicense = value; }
        }

        public bool LicenseValid
        {
            get { return m_licenseValid; }
            set { m_licenseValid = value; }
        }

        public QlmServerHelper.QlmContext QlmContext
        {
            get { return qlmContext; }
            set { qlmContext = value; }
        }

        public bool AllowQuantityMismatch
        {
            get { return m_allowquantitymismatch; }
            set { m_allowquantitymismatch = value; }
        }
        #endregion

        protected bool XmlDeclarationWritten
        {
            get { return m_xmlDeclarationWritten; }
            set { m_xmlDeclarationWritten = value; }
        }



        /// <summary>
        /// "HTML Tunnel Web Service" switches output to IsResult. Any other value, including the
        /// empty default, uses direct HTTP writes.
        /// </summary>
        public string HttpApiVersion
        {
            get { return m_apiVersion; }
            set { m_apiVersion = value; }
        }

        public bool ValidatePayload
        {
            get { return m_validatePayload; }
            set { m_validatePayload = value; }
        }

        public EWriteType WriteType
        {
            get { return m_writeType; }
            set { m_writeType = value; }
        }

        /// <summary>
        /// Input that is null, empty or unparsable counts as empty. The node is either the root
        /// itself or a direct child of the root named SFXML.ZENVOTOR.
        /// </summary>
        protected bool IsZenvoTorNodeEmpty(string xmlString)
        {
            if (string.IsNullOrEmpty(xmlString))
                return true;

            try
            {
                System.Xml.Linq.XElement element = System.Xml.Linq.XDocument.Parse(xmlString).Root;

                if (element == null)
                    return true;

                // A node counts as empty when it has no child elements and no text, and only the
                // first matching child of the root is examined. Names are compared without
                // namespaces, so an element in an XML namespace does not match the plain
                // SFXML.ZENVOTOR name.
                if (element.Name.ToString() != SFXML.ZENVOTOR)
                {
                    System.Xml.Linq.XElement qlmNode = element.Elements(SFXML.ZENVOTOR).FirstOrDefault();
                    if (qlmNode == null)
                        return true;

                    return !qlmNode.HasElements && string.IsNullOrEmpty(qlmNode.Value);
                }
                else
                {
                    return !element.HasElements && string.IsNullOrEmpty(element.Value);
                }
            }
            catch
            {
                return true;
            }
        }

        #region Helpers
        /// <summary>
        /// Adds a pair only when the key exists with a non-null value, using its ToString text, and
        /// ignores any failure. NameValueCollection.Add appends, so a repeated nvcKey gathers
        /// comma-joined values: "a" then "b" read back as "a,b".
        /// </summary>
        protected void AddToNvc(NameValueCollection nvc, IDictionary<string, object> dict, string dictKey, string nvcKey)
        {
            try
            {
                if (dict.ContainsKey(dictKey) && dict[dictKey] != null )
                {
                    nvc.Add(nvcKey, dict[dictKey].ToString());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// ExpandoObject implements IDictionary&lt;string, object&gt;, so the cast gives the member
        /// table. A null object ends in an exception inside the inner overload, which is caught.
        /// </summary>
        protected void AddToNvc(NameValueCollection nvc, ExpandoObject eo, string dictKey, string nvcKey )
        {
            try
            {
                IDictionary<string, object> dict = (IDictionary<string, object>)eo;
                AddToNvc(nvc, dict, dictKey, nvcKey);
            }
            catch { }
        }

        /// <summary>
        /// SelectSingleNode treats tag as an XPath expression. When nothing matches, reading
        /// InnerText throws, and the exception reaches the caller.
        /// </summary>
        protected string GetInnerXml(System.Xml.XmlNode node, string tag)
        {
            return node.SelectSingleNode(tag).InnerText;
        }

        /// <summary>
        /// The tag text is used as the key. The found text is returned even when blank and not
        /// added, so callers get the value either way.
        /// </summary>
        protected string AddToNvc(System.Collections.Specialized.NameValueCollection nvc, System.Xml.XmlNode node, string tag)
        {
            string str = this.GetInnerXml(node, tag);
            if (!string.IsNullOrWhiteSpace(str))
            {
                nvc.Add(tag, str);
            }
            return str;
        }

        protected string GetDictValue( ExpandoObject eo, string dictKey)
        {
            IDictionary<string, object> dict = (IDictionary<string, object>)eo;
            return GetDictValue(dict, dictKey);
        }

        /// <summary>
        /// Returns empty for a missing key. A key present with a null value throws on ToString,
        /// which is caught and also yields empty.
        /// </summary>
        protected string GetDictValue(IDictionary<string, object> dict, string dictKey)
        {
            try
            {
                if (dict.ContainsKey(dictKey))
                {
                    return dict[dictKey].ToString();
                }
            }
            catch
            {
            }
            return string.Empty;
        }
        #endregion

        #region Event Log function

        private string GetRemoteAddress(HttpContext context)
        {
            string address = string.Empty;
            if (context != null)
            {
                address = Convert.ToString(context.Connection.RemoteIpAddress);

                if (string.IsNullOrWhiteSpace(address))
                {
                    try
                    {
                        IHttpConnectionFeature connectionFeature = context.Features.Get<IHttpConnectionFeature>();
                        address = connectionFeature == null ? null : connectionFeature.RemoteIpAddress.ToString();
                    }
                    catch
                    {
                    }
                }
            }
            return address;
        }

        /// <summary>
        /// Inserts a row only when every bit of the event type is set in m_logginglevel, stamped
        /// with local server time. Mask 5 (Error|Information) logs Information (5 &amp; 4 = 4) but
        /// not Warning (5 &amp; 2 = 0). A new adapter is built per call with the context's
        /// connection string when one exists, and any failure, including null details, is swallowed
        /// so logging cannot break the order flow.
        /// </summary>
        protected void LogEvent(string source, int eventID, EventType type, string category, string user, string details)
        {           
            try
            {
                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter m_eventLogAdapter;
                m_eventLogAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

                if (qlmContext != null)
                {
                    m_eventLogAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                }

                int logLevel = (int)type;

                if ((m_logginglevel & logLevel) == logLevel)
                {
                    m_eventLogAdapter.Insert(source, eventID, Convert.ToInt16(type), DateTime.Now, category, user, details.Trim());
                }
            }
            catch { }
        }

        /// <summary>
        /// A caller-supplied quantity other than -1 wins. For -1 it defers to
        /// QlmProductValidator.GetQuantity, passing this provider.
        /// </summary>
        public virtual int GetQuantity(int cmdLineQuantity)
        {
            if (cmdLineQuantity != -1)
                return cmdLineQuantity;
            else
                return QlmServerHelper.QlmProductValidator.GetQuantity(this);
        }

        #endregion

        #region Utilities
        /// <summary>
        /// Computes a plain SHA-256 digest with no key, as lowercase hex. It gives the same output
        /// as CalculateSha256 for the same input.
        /// </summary>
        public static string CalcHMACSHA256Hash(string message)
        { 
            SHA256 sha = System.Security.Cryptography.SHA256.Create();
            try
            {
                byte[] h = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(message));
                return String.Join("", h.ToList().Select(b => b.ToString("x2")).ToArray());
            }
            finally
            {
                if (sha != null)
                    sha.Dispose();
            }
        }

        /// <summary>
        /// HMAC-SHA256 keyed with the UTF-8 bytes of sharedKey, as 64 lowercase hex characters. The
        /// Base64 variant below encodes the same MAC in 44 characters.
        /// </summary>
        public static string CalcHMACSHA256Hash(string message, string sharedKey)
        {
            using var hmac = new System.Security.Cryptography.HMACSHA256(System.Text.Encoding.UTF8.GetBytes(sharedKey));
            byte[] hash = hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(message));
            return String.Join("", hash.ToList().Select(b => b.ToString("x2")).ToArray());
        }

        public static string CalcHMACSHA256HashBase64(string message, string sharedKey)
        {
            using var hmac = new System.Security.Cryptography.HMACSHA256(System.Text.Encoding.UTF8.GetBytes(sharedKey));
            return Convert.ToBase64String(hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(message)));
        }

        /// <summary>
        /// MD5 of the UTF-8 input as 32 lowercase hex characters, two per byte.
        /// </summary>
        public string CalcMD5Hash(string input)
        {
            using MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();

            byte[] data = x.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            byte x1; int y;
            for (y = 0; y < data.Length; y++)
            {
                x1 = data[y];
                sb.Append(x1.ToString("x2"));
            }

            return sb.ToString();
        }
        #endregion 

        /// <summary>
        /// Returns empty without a context. ReadBodyFromRequest rewinds the body, so it can be read
        /// again later.
        /// </summary>
        public virtual string ReadWebHookInput()
        {
            if (m_context != null)
                return ReadBodyFromRequest(m_context.Request);

            return string.Empty;
        }

        #region Legacy (v18) Activation Code Service functions
        /// <summary>
        /// Checks the extension license only when QlmRequiresLicense is set and no check has yet
        /// succeeded. Otherwise it returns true with both outputs null. A success cached in
        /// m_licenseValid makes later calls skip the check.
        /// </summary>
        public virtual bool ValidateLicense(string computerID, out ILicenseInfo licenseInfo, out QlmLicense license )
        {
            licenseInfo = null;
            license = null;
            if (this.QlmRequiresLicense && !m_licenseValid)
            {
                return ValidateExtensionLicense(this.QlmActivationKey, this.QlmComputerKey, computerID, this.QlmProductID, this.QlmMajorVersion, this.QlmMinorVersion, this.QlmPublicKey, out licenseInfo, out license);
            }
            return true;
        }


        /// <summary>
        /// Creates a LicenseCheck with three false flags and stores the outcome in LicenseValid,
        /// which is what ValidateLicense uses to remember a success.
        /// </summary>
        public virtual bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo, out QlmLicense license)
        {
            licenseInfo = null;
            license = null;

            LicenseCheck licenseCheck = LicenseCheck.CreateInstance(false, false, false);

            this.LicenseValid = licenseCheck.ValidateLicense(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, publicKey, out licenseInfo, out license);

            return this.LicenseValid;
        }

        #endregion
    }
}
