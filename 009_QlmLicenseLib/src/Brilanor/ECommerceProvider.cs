/*
 * Serves as a base for e-commerce request handlers that turn an incoming HTTP request into order,
 * customer and license data and write a reply. Request values are looked up in a merged parameter
 * collection, then the query string, then the form. Several getters read the request lazily and
 * cache what they find. Replies go either straight to the HTTP response or into an IsResult
 * writer, which WriteEnd later flushes; the "1.0" value of HttpApiVersion changes which path is
 * taken. Around this sit user and password checks, SHA/HMAC/MD5 helpers, event logging filtered by
 * a bitmask, and an extension license check that caches its outcome. Most virtual hooks return
 * neutral defaults so that subclasses supply the provider-specific parsing and formatting.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Collections.Specialized;
using System.Collections;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using System.Security.Cryptography;
using System.Linq;
using Microsoft.AspNetCore.Http.Features;
using QlmServerHelper;
using QlmLicenseLib;
using System.Dynamic;
using System.Collections.Generic;
//   Class name: ECommerceProvider
//
//  Description: This class handles the services provided by QLM to the eCommerce providers

namespace Brilanor
{
    /// <summary>
    /// Holds per-request state in mutable instance fields, so one instance is meant for one request
    /// or write sequence at a time; only refreshServerProperties and serverPropertiesDataTable are
    /// static and shared.
    /// </summary>
    public class ECommerceProvider
    {
        #region "Constants"

        private const string _cEventSource = "ECommerceProvider";
        #endregion

        #region "Members"
        private string name;

        /// <summary>
        /// HTTP context that all direct writes and the lazy request-backed getters use; when it is
        /// null those getters just return their stored field and direct writes are skipped.
        /// </summary>
        protected Microsoft.AspNetCore.Http.HttpContext     m_context = null;
        /// <summary>
        /// Activation keys joined by ';' as WriteKey adds them; Initialize clears it and
        /// ActivationKey reads or replaces it.
        /// </summary>
        protected string            m_strKeys = string.Empty;
        /// <summary>
        /// EOrderStatus.None doubles as "not read yet": while the field holds None and a context
        /// exists, the OrderStatus getter reads the request again.
        /// </summary>
        protected int               orderStatus = (int)EOrderStatus.None;
        protected int               floatingSeats = 0;
        /// <summary>
        /// Like orderStatus, EMaintenancePlan.None marks the value as unread, so MaintenancePlan
        /// reads the request while it stays None.
        /// </summary>
        protected int               maintenancePlan = (int)EMaintenancePlan.None;

        protected string validUser          = string.Empty;
        protected string validPassword      = string.Empty;
        protected string user               = string.Empty;
        protected string password           = string.Empty;
        protected string orderID            = string.Empty;
        protected string receiptID          = string.Empty;
        protected string customerEmail      = string.Empty;
        protected string customerName       = string.Empty;
        protected string customerAddress1   = string.Empty;
        protected string customerAddress2   = string.Empty;
        protected string customerCity       = string.Empty;
        protected string customerState      = string.Empty;
        protected string customerCountry    = string.Empty;
        protected string customerPhone      = string.Empty;
        protected string customerIP         = string.Empty;
        protected string customerNotes      = string.Empty;
        protected string customerCompany    = string.Empty;
        protected string customerZip        = string.Empty;
        private bool privacyConsent         = false;
        /// <summary>
        /// -1 means no quantity was given; GetQuantity and Initialize rely on this value.
        /// </summary>
        protected int  quantity             = -1;
        protected string affiliateID        = string.Empty;
        protected string expiryDate = string.Empty;
        private bool licenseValid = false;
        /// <summary>
        /// True by default, so the one-argument AuthenticateUser also runs ValidateRequest unless a
        /// caller turns this off through ValidatePayload.
        /// </summary>
        private bool validatePayload = true;
        /// <summary>
        /// Gates every direct write in this class (WriteMessage, WriteTheResponse,
        /// WriteResponseContentType and the rest); setting it false suppresses them even when a
        /// context exists.
        /// </summary>
        protected bool writeResponse        = true;
        /// <summary>
        /// Stored by the WriteEndResponse setter; it only matters when HttpApiVersion is not "1.0".
        /// </summary>
        protected bool writeEndResponse     = true;
        /// <summary>
        /// RemoveDuplicateXmlDeclaration strips a leading declaration from XML only while this is
        /// true.
        /// </summary>
        private bool xmlDeclarationWritten = false;
        /// <summary>
        /// Compared with "1.0" in HttpContextWrite, WriteEnd and WriteEndResponse to choose how and
        /// when results are written.
        /// </summary>
        private string httpApiVersion = string.Empty;
        private string providerUrl;
        private string providerApiKey;
        private string providerSharedKey;
        private string qlmActivationKey;
        private string qlmComputerKey;
        private string connectionString;
        private StringBuilder sbFullLog       = new StringBuilder();
        protected QlmContext qlmContext;
        private XmlTextWriter xmlWriter = null;
        private MemoryStream memoryStream = null;

        /// <summary>
        /// Bitmask of EventType values; the default is Error|Warning = 1|2 = 3, so LogEvent records
        /// errors and warnings but drops Information (4) and Verbose (8).
        /// </summary>
        private int nLoggingLevel = (int)EventType.Error | (int)EventType.Warning;
        protected IsResult isResult = null;

        /// <summary>
        /// -1 marks the product and version values as unset until SetPropertiesFromHashtable or a
        /// caller assigns them.
        /// </summary>
        private int qlmProductID = -1;
        private int qlmMajorVersion = -1;
        private int qlmMinorVersion = -1;

        private string qlmPublicKey = string.Empty;
        private bool qlmRequiresLicense = false;
        private bool allowQuantityMismatch = false;
        private EWriteType writeType = EWriteType.CreateKey;
        #endregion

        #region ECommerceProvider constructor
        public ECommerceProvider(QlmContext qlmContext)
        {
          // The XML writer wraps this memory stream; a UTF8Encoding built with false emits no byte
          // order mark.
          memoryStream = new MemoryStream();
          UTF8Encoding encoding = new UTF8Encoding(false);
          xmlWriter = new XmlTextWriter(memoryStream, encoding);
          this.qlmContext = qlmContext;
          // The connection string is copied once here; replacing QlmContext later does not update
          // ConnectionString, though LogEvent reads the context's string directly.
          if (qlmContext != null) this.connectionString = qlmContext.ConnectionString;
        }

        /// <summary>
        /// Builds a provider bound to an existing result writer and no HTTP context, so direct HTTP
        /// writes are skipped until SetContext supplies one.
        /// </summary>
        public ECommerceProvider(QlmContext qlmContext, IsResult isResult)
        {
          this.isResult = isResult;
          this.qlmContext = qlmContext;
          if (qlmContext != null) this.connectionString = qlmContext.ConnectionString;
        }

        /// <summary>
        /// Builds a provider bound to an HTTP context; isResult stays null until SetResultWriter is
        /// called, so the null-checked error and result methods do nothing until then.
        /// </summary>
        public ECommerceProvider(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext context)
        {
            this.m_context = context;
            this.qlmContext = qlmContext;
            if (qlmContext != null) this.connectionString = qlmContext.ConnectionString;
        }

        #endregion "ECommerceProvider constructor"

        #region Properties

        /// <summary>
        /// Write-only; pass a combination of EventType bits, e.g. 1|2|4 = 7 to also log Information
        /// events.
        /// </summary>
        public int LoggingLevel
        {
          set
          {
            nLoggingLevel = value;
          }
        }

        public void SetContext(Microsoft.AspNetCore.Http.HttpContext context)
        {
            m_context = context;
        }

        public Microsoft.AspNetCore.Http.HttpContext GetContext()
        {
            return m_context;
        }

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
        #endregion

        #region Methods in Client Code

        /// <summary>
        /// Base hook that does nothing and leaves hashArguments and errorMessage unchanged.
        /// </summary>
        public virtual void ParseUrl(Microsoft.AspNetCore.Http.HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            // Override this method in derived classes.
        }

        public virtual bool SendResponse(string payload, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Override this method in derived classes.
            return true;
        }

        /// <summary>
        /// Copies product ID, quantity and the quantity-mismatch flag from the hashtable. Each
        /// conversion has its own try, so a bad value leaves only that property unchanged and the
        /// others are still applied; a null table does nothing.
        /// </summary>
        public virtual void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null)
                return;
            try
            {
                if (hashArguments.Contains("is_productid"))
                {
                    try
                    {
                        this.QlmProductID = Convert.ToInt32(hashArguments["is_productid"].ToString());
                    }
                    catch { }
                }
                // "quantity" is read only when the "is_quantity" key is absent. For
                // {is_quantity:"abc", quantity:"5"} the conversion of "abc" fails and Quantity
                // keeps its previous value, with no fallback to 5.
                if (hashArguments.Contains("is_quantity"))
                {
                    try
                    {
                        this.Quantity = Convert.ToInt32(hashArguments["is_quantity"].ToString());
                    }
                    catch { }
                } else if (hashArguments.Contains("quantity"))
                {
                    try
                    {
                        this.Quantity = Convert.ToInt32(hashArguments["quantity"].ToString());
                    }
                    catch { }
                }

                if (hashArguments.Contains("is_allow_quantity_mismatch"))
                {
                    try
                    {
                        // Convert.ToBoolean accepts "true"/"false" in any case; a value such as
                        // "1" throws and the flag keeps its previous value.
                        this.AllowQuantityMismatch = Convert.ToBoolean(hashArguments["is_allow_quantity_mismatch"].ToString());
                    }
                    catch { }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Base hook that accepts any XML: it clears both outputs and returns true.
        /// </summary>
        public virtual bool ParseXmlRequest(Microsoft.AspNetCore.Http.HttpContext context, string xmlRequest, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            // Override this method in derived classes
            return true;
        }

        /// <summary>
        /// Authenticate the user against the valid user and password.
        /// </summary>
        /// <param name="strResponse">If authentictaion fails, this parameter contains 
        /// the response. The caller can send this message back in the HTTP response.</param>
        /// <returns>True if successful.</returns>
        public virtual bool AuthenticateUser(ref string strResponse)
        {
            // Delegates with the instance's ValidatePayload setting.
            return AuthenticateUser(ValidatePayload, ref strResponse); 
        }

        /// <summary>
        /// Authenticate the user against the valid user and password.
        /// </summary>
        /// <param name="validatePayload">Option to validate the payload.</param>
        /// <param name="strResponse">If authentictaion fails, this parameter contains 
        /// the response. The caller can send this message back in the HTTP response.</param>
        /// <returns>True if successful.</returns>
        public virtual bool AuthenticateUser(bool validatePayload, ref string strResponse)
        {
            // User names compare case-insensitively and passwords case-sensitively; values
            // assigned through the property setters are trimmed before they get here.
            if (string.Compare(this.ValidUser, this.User, true) == 0
            && string.Compare(this.ValidPassword, this.Password, false) == 0)
            {
                if(validatePayload)
                {
                    StringBuilder sbError = new StringBuilder();
                    StringBuilder sbLog = new StringBuilder();
                    // The payload check runs only after the credentials match; the base
                    // ValidateRequest always succeeds, so the result depends on the override.
                    bool result = this.ValidateRequest(string.Empty, sbError, sbLog);
                    // On failure the caller receives whatever the validator put into sbError; the
                    // log builder is discarded.
                    if (!result) strResponse = sbError.ToString();
                    return result;
                }
                return true;
            }
            try
            {
                // The reply names the user but masks the password.
                strResponse = string.Format("Authentication failure. User: {0}, Pwd: ***", this.User);
            }
            catch
            {
                strResponse = string.Format("Exception in authentication. User: {0}, Pwd: ***", this.User);
            }
            return false;
        }

        /// <summary>
        /// Reads the whole request body as a string and leaves the stream rewound so later readers
        /// see it again; any failure yields an empty string.
        /// </summary>
        protected virtual string ReadBodyFromRequest(Microsoft.AspNetCore.Http.HttpRequest request)
        {
            try
            {
                // Buffering makes the body seekable; without it, setting Position would throw and
                // the body could be read only once.
                request.EnableBuffering();

                // Important: reset position to 0 to read from beginning
                request.Body.Position = 0;

                // Read the request body
                using (var reader = new StreamReader(request.Body, encoding: null, detectEncodingFromByteOrderMarks: true, bufferSize: -1, leaveOpen: true))
                {
                    // Blocks on the async read, so this call ties up the thread until the body has
                    // been read.
                    var body = reader.ReadToEndAsync().GetAwaiter().GetResult();
                    // Reset the stream position so middleware or downstream handlers can read the body.
                    request.Body.Position = 0;
                    return body;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Base hook that accepts every payload; subclasses fill sbError and return false to reject
        /// one.
        /// </summary>
        protected virtual bool ValidateWebhookRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            // using this to validate requests that are not sent through QLM http handler.
            return true;
        }

        /// <summary>
        /// Base hook that accepts every payload; AuthenticateUser calls it with an empty payload
        /// once the credentials match.
        /// </summary>
        protected virtual bool ValidateRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            // using this to validate requests that are sent through QLM http handler.
            return true;
        }

        /// <summary>
        /// This method is needed if ECommerceProvider is used outside the QLM http handler.
        /// </summary>
        /// <param name="isResult">xml string object where results are writtem.</param>
        public void SetResultWriter(IsResult isResult)
        {
            this.isResult = isResult;
        }

        public IsResult GetResultWriter()
        {
            return this.isResult;
        }


        /// <summary>
        /// This method is needed if ECommerceProvider is used outside the QLM http handler.
        /// </summary>
        /// <param name="writeType">Type of the response being written.</param>
        public virtual void WriteStart(EWriteType writeType)
        {
            // Initialize clears the per-order fields first, so values left from an earlier write
            // sequence do not leak into this one.
            Initialize();
            this.WriteType = writeType;
        }

        /// <summary>
        /// Writes the text as UTF-8 and blocks until the asynchronous write finishes; without a
        /// context it does nothing.
        /// </summary>
        public void HttpContextWrite_v1(string data)
        {
            if (m_context != null)
            {
                m_context.Response.WriteAsync(data, System.Text.Encoding.UTF8).Wait();
            }
        }

        public void HttpContextWrite(string data)
        {
            // For API version "1.0" the write goes through HttpContextWrite_v1; other versions
            // write directly below.
            if (this.HttpApiVersion == "1.0")
            {
                HttpContextWrite_v1(data);
                return;
            }

            if (m_context != null)
            {
                m_context.Response.WriteAsync(data, System.Text.Encoding.UTF8).Wait();
            }
        }


        /// <summary>
        /// Call this method at the end of a WriteXXX call to write 
        /// the accumulated result to the response.
        /// </summary>
        public virtual void WriteEnd()
        {
            if (this.HttpApiVersion == "1.0")
            {
                // Both conditions must hold; a successful "1.0" result is never written by this
                // method.
                if (isResult != null && isResult.HasErrors) 
                    if (this.m_context != null && this.writeResponse) HttpContextWrite_v1(isResult.GetResult());
            }
            // in create key mode, the end xml tag is already written, and it is automatically flushed 
            // into the response after the aeProcessRequest call.
            // in all other modes, the task of writing the end xml tag is left to the derived class.
            else if (WriteEndResponse)
            {
                if (isResult != null)
                    HttpContextWrite(isResult.GetResult());
            }
        }

       
        /// <summary>
        /// In "1.0" mode this is true only when the result holds errors. Otherwise it needs a
        /// non-null QlmContext whose Source is not HttpMethod_Create, plus the stored flag; a
        /// missing context always gives false.
        /// </summary>
        protected virtual bool WriteEndResponse
        {
            get
            {
                if (this.HttpApiVersion == "1.0")
                {
                    if (isResult != null && isResult.HasErrors) return true;
                    return false;
                }
                else
                    return (this.qlmContext != null && this.qlmContext.Source != QlmContext.RequestSource.HttpMethod_Create && this.writeEndResponse);
            }
            // Stores the flag only; in "1.0" mode the getter ignores it.
            set
            {
                this.writeEndResponse = value;
            }
        }

        #region QLM License Data
        #region License Data
        /// <summary>
        /// Base hook: returns an empty string and no error message.
        /// </summary>
        public virtual string GetLicenseData(CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dt, out string errorMessage)
        {
            errorMessage = string.Empty;
            // return sales information associated with an activation key. 
            return string.Empty;
        }

        /// <summary>
        /// Base hook: returns an empty string whatever the arguments.
        /// </summary>
        public virtual string ConstructErrorResponse(string title, string status, string errorMessage)
        {
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Base hook that writes nothing.
        /// </summary>
        public virtual void WriteOrderInfo()
        {
            // Write out order information from this provider.
        }

        /// <summary>
        /// Base hook that writes nothing.
        /// </summary>
        public virtual void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // write out response for maintenance renew request in the specific format
        }
        /// <summary>
        /// Writes msg as given when a context exists and writeResponse is set.
        /// </summary>
        public virtual void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (this.m_context != null && this.writeResponse)
            {
                HttpContextWrite(msg);
            }
        }

        /// <summary>
        /// Writes msg when a context exists and writeResponse is set; if msg is null or empty the
        /// activation key is written instead.
        /// </summary>
        public virtual void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            if (this.m_context != null && this.writeResponse)
            {
                if (string.IsNullOrEmpty(msg)) HttpContextWrite(activationKey);
                else HttpContextWrite(msg);
            }
        }

        /// <summary>
        /// Writes msg as given when a context exists and writeResponse is set.
        /// </summary>
        public virtual void WriteMessage(string msg)
        {
            if (this.m_context != null && this.writeResponse)
            {
                HttpContextWrite(msg);
            }
        }

        /// <summary>
        /// Writes msg as given when a context exists and writeResponse is set.
        /// </summary>
        public virtual void WriteReleaseLicenseResponse(string msg)
        {
            if (this.m_context != null && this.writeResponse)
            {
                HttpContextWrite(msg);
            }
        }

        /// <summary>
        /// Adds the message to the result writer, which WriteEnd flushes later; without a writer
        /// the call does nothing.
        /// </summary>
        public virtual void WriteError(string msg)
        {
            // write out response for error.
            if (this.isResult != null)
            {
                this.isResult.WriteError(msg);
            }
        }

        /// <summary>
        /// Same as the one-argument form, with an error code passed to the writer; without a writer
        /// it does nothing.
        /// </summary>
        public virtual void WriteError(string msg, int errorCode)
        {
            if (this.isResult != null)
            {
                this.isResult.WriteError(msg, errorCode);
            }
        }

        /// <summary>
        /// Requires a result writer to have been supplied through the constructor or
        /// SetResultWriter first.
        /// </summary>
        public virtual void WriteError(Exception ex, string msg)
        {
            this.isResult.WriteError(ex, msg);
        }

        /// <summary>
        /// The message and the code are written as two separate calls on the result writer, message
        /// first.
        /// </summary>
        public virtual void WriteError(Exception ex, string msg, int errorCode)
        {
            this.isResult.WriteError(ex, msg);
            this.isResult.WriteErrorCode(errorCode);
        }

        /// <summary>
        /// Opens a "keys" element in the result writer; the calls are expected in the order
        /// WriteKeyStart, WriteKey for each key, then WriteKeyEnd.
        /// </summary>
        public virtual void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            isResult.WriteStartElement("keys");
        }
        /// <summary>
        /// Only accumulates the key; nothing reaches the writer until WriteKeyEnd. Adding "A" then
        /// "B" leaves "A;B".
        /// </summary>
        public virtual void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
            {
                m_strKeys = m_strKeys + ";" + strKey;
            }
            else
            {
                m_strKeys = strKey;
            }

        }
        /// <summary>
        /// Writes the joined keys as the text of the open element, closes it, and returns the same
        /// string; an empty list writes empty text.
        /// </summary>
        public virtual string WriteKeyEnd()
        {
            isResult.WriteString(m_strKeys);
            isResult.WriteFullEndElement();
            return m_strKeys;
        }
        /// <summary>
        /// Returns the writer's accumulated result, or an empty string when no writer is attached.
        /// </summary>
        public virtual string GetResult()
        {
            if (isResult != null)
                return isResult.GetResult();
            return string.Empty;
        }

        #endregion
        #endregion

        #region Helper methods
        /// <summary>
        /// Looks the field up in three places in order: the NameValueCollection stored in
        /// HttpContext.Items under "MergedQueryParameters", then the query string, then the form.
        /// The first non-empty value wins.
        /// </summary>
        public string RequestQueryString(Microsoft.AspNetCore.Http.HttpRequest request, string strField)
        {
            string strResult = string.Empty;
            try
            {
                if (request.HttpContext != null)
                {
                    NameValueCollection mergedQuery = request.HttpContext.Items["MergedQueryParameters"] as NameValueCollection;
                    if (mergedQuery != null)
                    {
                        // An empty value here does not stop the search; the lookup continues with
                        // the query string.
                        strResult = mergedQuery[strField];
                        if (!string.IsNullOrEmpty(strResult))
                            return strResult;
                    }
                }
            }
            catch { }
                
            try
            {
                // A missing key gives an empty string, and repeated keys come back comma-joined:
                // "?a=1&a=2" gives "1,2".
                strResult = request.Query[strField].ToString();
            }
            catch {}

            if (strResult == null) strResult = string.Empty;

            if (strResult.Length == 0 )
            {
                // Only this form fallback replaces apostrophes; values from the merged collection
                // or the query string are returned unchanged.
                strResult = RequestForm(request, strField);
            }
            
            return strResult;
        }

        /// <summary>
        /// Reads a form field and replaces each apostrophe with a space, e.g. "O'Brien" becomes "O
        /// Brien". A missing field, or a request without a form body (reading Form throws), gives
        /// an empty string.
        /// </summary>
        public string RequestForm(Microsoft.AspNetCore.Http.HttpRequest request, string strField)
        {
            string strResult = string.Empty;

            try
            {
                strResult = (string)request.Form[strField];
            }
            catch
            {
                strResult = string.Empty;
            }

            if (strResult == null)
            {
                strResult = string.Empty;
            }
            else
            {
                strResult = strResult.Replace("'", " ");
            }
            return strResult;
        }

        #endregion

        protected bool XmlDeclarationWritten
        {
            get
            {
                return xmlDeclarationWritten;
            }
            set
            {
                xmlDeclarationWritten = value;
            }
        }

        #region Virtual properties
        /// <summary>
        /// Resets only the order-related fields; customer fields, expiryDate, floatingSeats and the
        /// credentials keep their values.
        /// </summary>
        public virtual void Initialize()
        {
            m_strKeys = string.Empty;
            this.orderID = string.Empty;
            this.orderStatus = (int)EOrderStatus.None;
            this.receiptID = string.Empty;
            this.quantity = -1;
            this.maintenancePlan = (int)EMaintenancePlan.None;
            this.affiliateID = string.Empty;
        }

        /// <summary>
        /// Fills user and password from the request, trying several parameter names in turn;
        /// without a context nothing changes. The fields are assigned directly, so these values are
        /// not trimmed the way the property setters would trim them.
        /// </summary>
        public virtual void InitializeUser()
        {
            if (this.m_context != null)
            {
                // Each RequestQueryString call already falls back to the form, so "is_user" is
                // also looked for as a form field before "ur" is tried.
                this.user = this.RequestQueryString(m_context.Request, "is_user");
                if(string.IsNullOrEmpty(this.user))
                {
                    this.user = this.RequestQueryString(m_context.Request, "ur");
                }
                if (string.IsNullOrEmpty(this.user))
                {
                    this.user = this.RequestForm(m_context.Request, "User");
                }

                this.password = this.RequestQueryString(m_context.Request, "is_pwd");
                if (string.IsNullOrEmpty(this.password))
                {
                    this.password = this.RequestQueryString(m_context.Request, "pw");
                }
                if (string.IsNullOrEmpty(this.password))
                {
                    this.password = this.RequestForm(m_context.Request, "Password");
                }
                if (string.IsNullOrEmpty(this.password))
                {
                    // As a last resort, the query is parsed again from the full display URL.
                    this.password = GetRequestParam(m_context, "is_pwd");
                }
            }
        }

        /// <summary>
        /// Parses the query of the request's display URL with HttpUtility.ParseQueryString, which
        /// URL-decodes the values; a missing parameter or any parse failure gives an empty string.
        /// </summary>
        string GetRequestParam(Microsoft.AspNetCore.Http.HttpContext context, string paramName)
        {
            if(context != null && context.Request != null)
            {
                try
                {
                    var uri = new Uri(context.Request.GetDisplayUrl());
                    string query = uri.Query;
                    var coll = System.Web.HttpUtility.ParseQueryString(query);
                    if(coll[paramName] != null) return coll[paramName];
                }
                catch { }
            }
            return string.Empty;
        }

        /// <summary>
        /// Base hook that leaves every ref argument unchanged.
        /// </summary>
        public virtual void ExtractArguments(Microsoft.AspNetCore.Http.HttpContext context, string dateTimeFormat,
            ref int productID, ref int majorVersion, ref int minorVersion, ref string vendor, ref string qlmVersion, ref int[] features,
            ref string userData1, ref string affiliateID, ref bool useMultipleActivationsKey)
        {
        }

        /// <summary>
        /// Base hook that returns null rather than an empty list, so callers must handle null.
        /// </summary>
        public virtual List<WebHookAction> WebHookHandler(string json, QlmLicenseLib.QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            return null;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of input with SHA-256 and returns 64 lowercase hex characters;
        /// for the same input the output equals the one-argument CalcHMACSHA256Hash.
        /// </summary>
        public virtual string CalculateSha256(string input, string secretKey)
        {
            using var sha256 = SHA256.Create();
            byte[] bHash = Encoding.UTF8.GetBytes(input);
            bHash = sha256.ComputeHash(bHash);
            var sb = new StringBuilder();
            foreach (var hashByte in bHash)
            {
                sb.Append(hashByte.ToString("x2").ToLower());
            }
            return sb.ToString();
        }

        /// <summary>
        /// HMAC-SHA256 keyed with the UTF-8 bytes of secretKey, returned as Base64 (44 characters
        /// for the 32-byte digest); a null key throws.
        /// </summary>
        public virtual string CalculateSha256Base64(string input, string secretKey)
        {
            var encoding = new System.Text.UTF8Encoding();
            using (var hmac = new HMACSHA256(encoding.GetBytes(secretKey)))
            {
                var bHash = encoding.GetBytes(input);
                return Convert.ToBase64String(hmac.ComputeHash(bHash));
            }
        }

        /// <summary>
        /// HMAC-SHA512 keyed with the UTF-8 bytes of secretKey, returned as Base64 (88 characters
        /// for the 64-byte digest).
        /// </summary>
        public virtual string CalculateSha512Base64(string input, string secretKey)
        {
            var encoding = new System.Text.UTF8Encoding();
            using (var hmac = new HMACSHA512(encoding.GetBytes(secretKey)))
            {
                var bHash = encoding.GetBytes(input);
                return Convert.ToBase64String(hmac.ComputeHash(bHash));
            }
        }

        /// <summary>
        /// Returns true only when a lookup by order ID parses and yields a non-empty activation
        /// key. It returns false when the license object or its web service URL is missing, when
        /// parsing fails (message then says the order does not exist), or when an exception occurs.
        /// </summary>
        protected bool CheckIfDuplicateOrder(QlmLicenseLib.QlmLicense license, string orderID, out string message)
        {
            message = string.Empty;
            try
            {
                // this check is done only if the GetActivationKeyFromOrderID is implemented in licensing API.
                if (license == null || string.IsNullOrEmpty(license.DefaultWebServiceUrl))
                    return false;
                string strRequest;
                license.GetActivationKeyFromOrderID(string.Empty, orderID, out strRequest);
                QlmLicenseLib.ILicenseInfo licInfo = new QlmLicenseLib.LicenseInfo();
                // ParseResults may also set message on success; a parsed result with an empty key
                // still counts as "not a duplicate".
                if (license.ParseResults(strRequest, ref licInfo, ref message))
                {
                    return string.IsNullOrEmpty(licInfo.ActivationKey) == false;
                }
                else
                {
                    message = "Order " + orderID + " does not exist.";
                }
            }
            catch { }
            return false;
        }
        #endregion

        #region Virtual Properties
        /// <summary>
        /// Like User, Password and ValidPassword, this setter trims non-null values and stores null
        /// unchanged, so " admin " matches "admin".
        /// </summary>
        public virtual string ValidUser
        {
            get
            {
                return validUser;
            }
            set
            {
                if(value !=null)
                    validUser = value.Trim();
                else
                    validUser = value;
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
                    validPassword = value.Trim();
                else
                    validPassword = value;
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
                    user = value.Trim();
                else
                    user = value;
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
                    password = value.Trim();
                else
                    password = value;
            }
        }

        public virtual string OrderID
        {
            get
            {
                return this.orderID;
            }
            set
            {
                this.orderID = value;
            }
        }

        /// <summary>
        /// While the stored status is None and a context exists, reads "is_orderstatus" from the
        /// form and then the query. Enum.Parse accepts a member name (case-sensitive) or a number;
        /// an unparsable value falls back to None. A status that really is None is therefore read
        /// again on every get.
        /// </summary>
        public virtual int OrderStatus
        {
            get
            {
                if (this.m_context != null && this.orderStatus == (int)EOrderStatus.None)
                {
                    string strOrderStatus = string.Empty;
                    try
                    {
                        strOrderStatus = this.RequestForm(this.m_context.Request, "is_orderstatus");
                    }
                    catch { }
                    try
                    {
                        if (string.IsNullOrEmpty(strOrderStatus))
                        {
                            strOrderStatus = this.RequestQueryString(this.m_context.Request, "is_orderstatus");
                        }
                        if (string.IsNullOrEmpty(strOrderStatus))
                        {
                            this.orderStatus = (int)QlmLicenseLib.EOrderStatus.None;
                        }
                        else
                        {
                            this.orderStatus = (int)Enum.Parse(typeof(QlmLicenseLib.EOrderStatus), strOrderStatus);
                        }
                    }
                    catch
                    {
                        this.orderStatus = (int)QlmLicenseLib.EOrderStatus.None;
                    }
                }
                return this.orderStatus;
            }
            set
            {
                this.orderStatus = value;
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
        /// Shares the quantity field with Quantity; GetQuantity reads this one so that an override
        /// of Quantity does not change its fallback.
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
        /// While the plan is None and a context exists, reads "is_maintenance_plan" from the form
        /// and then the query; only numeric text converts, and anything else falls back to None.
        /// </summary>
        public virtual int MaintenancePlan
        {
            get
            {
                if (this.m_context != null && this.maintenancePlan == (int)EMaintenancePlan.None)
                {
                    string strRes = string.Empty;
                    try
                    {
                        strRes = this.RequestForm(this.m_context.Request, "is_maintenance_plan");
                    }
                    catch { }

                    try
                    {
                        if (string.IsNullOrEmpty(strRes))
                        {
                            strRes = this.RequestQueryString(this.m_context.Request, "is_maintenance_plan");
                        }
                        if (string.IsNullOrEmpty(strRes))
                        {
                            this.maintenancePlan = (int)EMaintenancePlan.None;
                        }
                        else
                        {
                            this.maintenancePlan = Convert.ToInt32(strRes);
                        }
                    }
                    catch
                    {
                        this.maintenancePlan = (int)EMaintenancePlan.None;
                    }
                }

                return this.maintenancePlan;
            }
            set
            {
                this.maintenancePlan = value;
            }
        }

        /// <summary>
        /// Parameter name for the activation key in notification requests; subclasses can return
        /// their provider's name.
        /// </summary>
        public virtual string IpnKeyForActivationKey
        {
            get
            {
                return "is_avkey";
            }
        }

        public virtual string IpnKeyForMaintenancePlan
        {
            get
            {
                return "is_maintplan";
            }
        }

        /// <summary>
        /// While the value is empty and a context exists, reads "is_affiliateid" from the form and
        /// then the query; an empty result is read again on the next get.
        /// </summary>
        public virtual string AffiliateID
        {
            get 
            {
                if (this.m_context != null && string.IsNullOrEmpty(this.affiliateID))
                {
                    this.affiliateID = this.RequestForm(this.m_context.Request, "is_affiliateid");

                    try
                    {
                        if (string.IsNullOrEmpty(this.affiliateID))
                        {
                            this.affiliateID = this.RequestQueryString(this.m_context.Request, "is_affiliateid");
                        }
                    }
                    catch
                    {
                        this.affiliateID = string.Empty;
                    }
                }
                return this.affiliateID;
            }
            set
            {
                this.affiliateID = value;
            }
        }

        /// <summary>
        /// Lazily reads "is_expdate" from the form and then the query, like AffiliateID; the text
        /// is stored as is, with no date parsing.
        /// </summary>
        public virtual string ExpiryDate
        {
            get
            {
                if (this.m_context != null && string.IsNullOrEmpty(this.expiryDate))
                {
                    this.expiryDate = this.RequestForm(this.m_context.Request, "is_expdate");

                    try
                    {
                        if (string.IsNullOrEmpty(this.expiryDate))
                        {
                            this.expiryDate = this.RequestQueryString(this.m_context.Request, "is_expdate");
                        }
                    }
                    catch
                    {
                        this.expiryDate = string.Empty;
                    }
                }
                return this.expiryDate;
            }
            set
            {
                this.expiryDate = value;
            }
        }

        public bool WriteResponse
        {
            get
            {
                return this.writeResponse;
            }
            set
            {
                this.writeResponse = value;
            }
        }

        /// <summary>
        /// Unlike the other lazy getters, this one reads the request on every get. A parsable
        /// "is_privacyconsent" value overwrites the stored flag, so a value set through the setter
        /// survives only when the request lacks the field, holds an unparsable value, or no context
        /// exists.
        /// </summary>
        public bool PrivacyConsent
        {
            get
            {
                if (this.m_context != null)
                {
                    string strRes = this.RequestForm(this.m_context.Request, "is_privacyconsent");

                    try
                    {
                        if (string.IsNullOrEmpty(strRes))
                        {
                            strRes = this.RequestQueryString(this.m_context.Request, "is_privacyconsent");
                        }
                        if (!string.IsNullOrEmpty(strRes))
                        {
                            this.privacyConsent = Convert.ToBoolean(strRes);
                        }
                    }
                    catch
                    {
                    }
                }

                return this.privacyConsent;
            }
            set
            {
                this.privacyConsent = value;
            }
        }

        #endregion

        /// <summary>
        /// Write the response text to the Http response stream.
        /// </summary>
        /// <param name="txt">text to be written to the Http response stream.</param>
        public void WriteTheResponse(string txt)
        {
            // Skipped when writeResponse is false or no context is set.
            if (this.writeResponse && this.m_context != null)
            {
                HttpContextWrite(txt);
            }
        }

        /// <summary>
        /// Sets the response content type under the same conditions as WriteTheResponse.
        /// </summary>
        public void WriteResponseContentType(string contentType)
        {
            if (this.writeResponse && this.m_context != null)
            {
                this.m_context.Response.ContentType = contentType;
            }
        }

        /// <summary>
        /// Succeeds only for a well-formed document with one root element; malformed text returns
        /// false.
        /// </summary>
        private bool IsValidXml(string a)
        {
            try
            {
                XElement.Parse(a);
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        private bool HasXmlDeclaration(string a)
        {
            try
            {
                // This literal prefix check fires only when the declaration starts at the first
                // character; leading whitespace defeats it.
                if (a.StartsWith("<?xml version=")) return true;
                using (StringReader s = new StringReader(a))
                using (XmlReader xr = XmlReader.Create(s))
                {
                    xr.MoveToContent();
                    if (xr.NodeType == XmlNodeType.XmlDeclaration)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>
        /// While XmlDeclarationWritten is set, removes a leading XML declaration so a second one is
        /// not appended to the output. A string without a declaration, or one that fails to parse,
        /// is returned unchanged.
        /// </summary>
        protected string RemoveDuplicateXmlDeclaration(string xmlString)
        {
            try
            {
                if (XmlDeclarationWritten)
                {
                    XmlDocument xDoc = new XmlDocument();
                    // A null resolver keeps LoadXml from fetching any external resources the
                    // document refers to.
                    xDoc.XmlResolver = null;
                    xDoc.LoadXml(xmlString);
                    if (xDoc.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
                    {
                        // Remove the XML declaration node.
                        xDoc.RemoveChild(xDoc.FirstChild);

                        // Serialize the XML document without the XML declaration.
                        using (StringWriter stringWriter = new StringWriter())
                        using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, new XmlWriterSettings() { OmitXmlDeclaration = true }))
                        {
                            // The document is saved again rather than edited as text, so
                            // insignificant whitespace dropped while loading is missing from the
                            // output.
                            xDoc.Save(xmlWriter);
                            return stringWriter.ToString();
                        }
                    }
                }
            }
            catch { }
            return xmlString;
        }

        #region Props
        public string ProviderUrl { get => providerUrl; set => providerUrl = value; }
        public string ProviderApiKey { get => providerApiKey; set => providerApiKey = value; }
        public string ProviderSharedKey { get => providerSharedKey; set => providerSharedKey = value; }
        public string QlmActivationKey { get => qlmActivationKey; set => qlmActivationKey = value; }
        public string QlmComputerKey { get => qlmComputerKey; set => qlmComputerKey = value; }
        /// <summary>
        /// Shared log buffer that callers can read or replace; nothing in this class writes to it.
        /// </summary>
        public StringBuilder SbFullLog { get => sbFullLog; set => sbFullLog = value; }
        public string ConnectionString { get => connectionString; set => connectionString = value; }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        #region Qlm properties

        public int QlmProductID
        {
            get { return qlmProductID; }
            set { qlmProductID = value; }
        }

        public int QlmMajorVersion
        {
            get { return qlmMajorVersion; }
            set { qlmMajorVersion = value; }
        }

        public int QlmMinorVersion
        {
            get { return qlmMinorVersion; }
            set { qlmMinorVersion = value; }
        }

        public string QlmPublicKey
        {
            get { return qlmPublicKey; }
            set { qlmPublicKey = value; }
        }

        public bool QlmRequiresLicense
        {
            get { return qlmRequiresLicense; }
            set { qlmRequiresLicense = value; }
        }

        /// <summary>
        /// Caches the last ValidateExtensionLicense outcome; once true, ValidateLicense returns at
        /// once without checking again.
        /// </summary>
        public bool LicenseValid
        {
            get { return licenseValid; }
            set { licenseValid = value; }
        }

        #endregion

        #endregion
        #region ECommerceProvider Members

        public QlmContext QlmContext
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
            get { return allowQuantityMismatch; }
            set { allowQuantityMismatch = value; }
        }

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
                return validatePayload;
            }
            set
            {
                validatePayload = value;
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
        /// Returns true for blank or unparsable input, for input without a "ZenvoTor" element, and
        /// for such an element with no child elements and only whitespace text.
        /// "&lt;r&gt;&lt;ZenvoTor&gt; &lt;/ZenvoTor&gt;&lt;/r&gt;" gives true;
        /// "&lt;r&gt;&lt;ZenvoTor&gt;x&lt;/ZenvoTor&gt;&lt;/r&gt;" gives false.
        /// </summary>
        protected bool IsZenvoTorNodeEmpty(string xmlString)
        {
            if (string.IsNullOrWhiteSpace(xmlString))
                return true;

            try
            {
                XElement root = XDocument.Parse(xmlString).Root;
                if (root == null)
                    return true;

                // The root itself is checked first, because Descendants does not include the
                // element it is called on.
                if (root.Name.LocalName == "ZenvoTor")
                    return !(root.HasElements) && string.IsNullOrWhiteSpace(root.Value);

                // Only the first match in document order counts, and the name matches only
                // elements without a namespace.
                var node = root.Descendants("ZenvoTor").FirstOrDefault();
                if (node == null)
                    return true;

                return !(node.HasElements) && string.IsNullOrWhiteSpace(node.Value);
            }
            catch { return true; }
        }

        /// <summary>
        /// Adds the value only when the key exists and its value is not null.
        /// NameValueCollection.Add appends, so adding the same nvcKey twice makes the indexer
        /// return both values comma-joined; a null dictionary is ignored.
        /// </summary>
        protected void AddToNvc(NameValueCollection nvc, IDictionary<string, object> dict, string dictKey, string nvcKey)
        {
            try
            {
                if (dict.ContainsKey(dictKey) && dict[dictKey] != null)
                {
                    nvc.Add(nvcKey, dict[dictKey].ToString());
                }
            }
            catch { }
        }

        protected void AddToNvc(NameValueCollection nvc, ExpandoObject eo, string dictKey, string nvcKey)
        {
            try
            {
                // ExpandoObject implements IDictionary<string, object>, so its members can be read
                // by key through the dictionary overload.
                IDictionary<string, object> dict = eo as IDictionary<string, object>;
                AddToNvc(nvc, dict, dictKey, nvcKey);
            }
            catch { }
        }

        protected string GetInnerXml(XmlNode node, string tag)
        {
            // The tag is an XPath relative to node; a missing node gives an empty string, and
            // InnerText joins the text of all descendants.
            return node.SelectSingleNode(tag)?.InnerText ?? string.Empty;
        }

        protected string AddToNvc(NameValueCollection nvc, XmlNode node, string tag)
        {
            string val = GetInnerXml(node, tag);
            // Adds the value only when it is non-empty, but always returns it, so callers get an
            // empty string for a missing tag.
            if (!string.IsNullOrEmpty(val)) nvc.Add(tag, val);
            return val;
        }

        protected string GetDictValue(ExpandoObject eo, string dictKey)
        {
            IDictionary<string, object> dict = eo as IDictionary<string, object>;
            return GetDictValue(dict, dictKey);
        }

        /// <summary>
        /// Returns the value as text; a missing key, a null value (whose ToString throws) or a null
        /// dictionary gives an empty string.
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
            catch { }
            return string.Empty;
        }
        /// <summary>
        /// Uses the authenticated identity name and falls back to the remote IP address when the
        /// name is empty.
        /// </summary>
        string GetUserName(Microsoft.AspNetCore.Http.HttpContext a)
        {
            string result = string.Empty;
            if (a != null)
            {
                result = a.User.Identity.Name;
                if (string.IsNullOrEmpty(result))
                {
                    try
                    {
                        result = a.Features.Get<IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
                    }
                    catch { }
                }
            }
            return result;
        }

        // EventIDs defined in the QLM Server.
        protected void LogEvent(string source, int eventID, EventType type, string category, string user, string details)
        {
            try
            {
                int eventType = (int)type;
                // A type is recorded only if its bit is in the mask: with the default 3, Warning
                // (2 & 3 = 2) passes, while Information gives 4 & 3 = 0 and returns here.
                if ((this.nLoggingLevel & eventType) != eventType) return;
                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adApp = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                // Points the adapter at the context's database; without a context the adapter
                // keeps its own default connection.
                if (this.qlmContext != null)
                    adApp.Connection.ConnectionString = this.qlmContext.ConnectionString;
                // The time is stored in UTC and the type is narrowed to short; any failure,
                // including null details, is swallowed so logging never interrupts the caller.
                adApp.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
            }
            catch { }
        }

        /// <summary>
        /// -1 means "not supplied": GetQuantity(3) returns 3, while GetQuantity(-1) returns
        /// RawQuantity.
        /// </summary>
        public virtual int GetQuantity(int cmdLineQuantity)
        {
            if (cmdLineQuantity != -1) return cmdLineQuantity;
            return this.RawQuantity;
        }
        #region refreshServerProperties
        /// <summary>
        /// Static, so this flag and the table below are shared by every instance and every request.
        /// </summary>
        public static bool refreshServerProperties = true;
        public static CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
        #endregion

        /// <summary>
        /// Computes a plain SHA-256 digest (no key) of the UTF-8 message as lowercase hex, e.g. 64
        /// characters.
        /// </summary>
        public static string CalcHMACSHA256Hash(string message)
        {
            using (var hmac = SHA256.Create())
            {
                // Compute the hash of the input file.
                var hashValue = hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(message));
                return String.Join("", hashValue.ToList().Select(b => b.ToString("x2")).ToArray());
            }
        }

        public static string CalcHMACSHA256Hash(string message, string sharedKey)
        {
            // The key is encoded as ASCII, which turns each non-ASCII character into '?'; for
            // ASCII-only keys the digest matches an HMAC keyed with the UTF-8 bytes. The result is
            // lowercase hex.
            using var hasher = new HMACSHA256(System.Text.Encoding.ASCII.GetBytes(sharedKey));
            var hashValue = hasher.ComputeHash(System.Text.Encoding.UTF8.GetBytes(message));
            return String.Join("", hashValue.ToList().Select(b => b.ToString("x2")).ToArray());
        }

        public static string CalcHMACSHA256HashBase64(string message, string sharedKey)
        {
            // Same keyed digest as the hex overload, returned as Base64; for ASCII-only keys it
            // equals CalculateSha256Base64.
            using var hasher = new HMACSHA256(System.Text.Encoding.ASCII.GetBytes(sharedKey));
            return Convert.ToBase64String(hasher.ComputeHash(System.Text.Encoding.UTF8.GetBytes(message)));
        }

        /// <summary>
        /// Returns the MD5 digest of the UTF-8 input as 32 lowercase hex characters.
        /// </summary>
        public string CalcMD5Hash(string input)
        {
            // step 1, calculate MD5 hash from input
            using MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();
            foreach (var hashByte in hash)
            {
                // step 2, convert byte array to hex string
                sb.Append(hashByte.ToString("x2").ToLower());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the raw request body, or an empty string when no context is set.
        /// </summary>
        public virtual string ReadWebHookInput()
        {
            if (this.m_context != null) return this.ReadBodyFromRequest(this.m_context.Request);
            return string.Empty;
        }

        /// <summary>
        /// Returns true at once when no license is required or an earlier check succeeded; in both
        /// cases licenseInfo and license stay null. Otherwise it validates with the stored
        /// activation key, computer key, product, versions and public key.
        /// </summary>
        public virtual bool ValidateLicense(string computerID, out ILicenseInfo licenseInfo, out QlmLicense license)
        {
            licenseInfo = null;
            license = null;
            if (!this.QlmRequiresLicense) return true;
            if (this.licenseValid) return true;
            return this.ValidateExtensionLicense(this.QlmActivationKey, this.QlmComputerKey, computerID, this.QlmProductID, this.QlmMajorVersion,
                 this.QlmMinorVersion, this.QlmPublicKey, out licenseInfo, out license);
        }

        public virtual bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, 
            string publicKey, out ILicenseInfo licenseInfo, out QlmLicense license)
        {
            licenseInfo = null;
            license = null;
            QLM.Internal.LicenseCheck check = new QLM.Internal.LicenseCheck(false, false, false);
            // The outcome is stored in licenseValid, so a failed check also clears an earlier
            // success.
            this.licenseValid = check.ValidateExtensionLicense(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, publicKey, out licenseInfo, out license);
            return this.licenseValid;
        }

        #endregion

        /// <summary>
        /// Kind of write sequence passed to WriteStart; CreateKey is the default.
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
        /// Values are distinct powers of two so they can be combined into the LoggingLevel bitmask.
        /// </summary>
        public enum EventType
        {
            Error = 1,
            Warning = 2,
            Information = 4,
            Verbose = 8,
        }
    }
}
