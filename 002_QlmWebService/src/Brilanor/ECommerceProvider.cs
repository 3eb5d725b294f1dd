/*
 * Base class for e-commerce integration providers. It takes order notifications, checks the
 * caller's credentials and writes license-key responses. Order, customer and credential values
 * come in through setters, SetPropertiesFromHashtable, or lazy reads of the request's form and
 * query string when an HttpContext is attached. Output goes either to an IsResult writer or
 * straight to the HTTP response. A typical sequence is WriteStart to reset per-order state,
 * WriteKeyStart, WriteKey for each key, WriteKeyEnd, then WriteEnd to flush the result. Most
 * virtual members are no-op or accept-everything defaults for subclasses to override. Hashing,
 * XML, dictionary and logging helpers support those overrides.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;
using QlmServerHelper;
using CalneLio;
using CalneLio.ServerPropertiesDsTableAdapters;
using CalneLio.OrgDsTableAdapters;
using CalneLio.ExtendPropsDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using System.Linq;
using System.Dynamic;
using QlmLicenseLib;
using QlmWebService.SOAP;
using Brilanor.ECommerceNET;
using QlmWebService.REST;
using QlmWebService.API;

namespace Brilanor
{
    public class ECommerceProvider
    {
        /// <summary>
        /// Static fields are shared by every instance and every request in the process, not per
        /// provider.
        /// </summary>
        public static bool refreshServerProperties = true;
        public static ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
        private const string className = "ECommerceProvider";
        private string name;
        protected HttpContext m_context;
        /// <summary>
        /// Holds the keys generated for the current order, joined with " / " by WriteKey.
        /// Initialize clears it, and the ActivationKey property reads and replaces it.
        /// </summary>
        protected string m_strKeys = string.Empty;

        /// <summary>
        /// validUser and validPassword are the expected credentials. user and password are the
        /// received ones. The property setters pass non-null values through AntiXssEncoder, but
        /// InitializeUser assigns the received fields directly, without that encoding.
        /// </summary>
        protected string validUser = String.Empty;
        protected string validPassword = String.Empty;
        protected string user = String.Empty;
        protected string password = String.Empty;
        /// <summary>
        /// A stored value of 0 makes the OrderStatus getter read the status from the request again,
        /// so 0 acts as "not yet known".
        /// </summary>
        protected int orderStatus;
        protected string orderID = String.Empty;
        protected string receiptID = String.Empty;
        protected string customerEmail = String.Empty;
        protected string customerName = String.Empty;
        protected string customerAddress1 = String.Empty;
        protected string customerAddress2 = String.Empty;
        protected string customerCity = String.Empty;
        protected string customerState = String.Empty;
        protected string customerCountry = String.Empty;
        protected string customerPhone = String.Empty;
        protected string customerIP = String.Empty;
        protected string customerNotes = String.Empty;
        protected string customerCompany = String.Empty;
        protected string customerZip = String.Empty;
        /// <summary>
        /// -1 means no quantity was supplied. Initialize restores it and GetQuantity passes it
        /// through.
        /// </summary>
        protected int quantity = -1;
        protected int floatingSeats;
        protected string affiliateID = String.Empty;
        protected string expiryDate = string.Empty;
        protected int maintenancePlan;
        /// <summary>
        /// writeResponse gates the direct response writers and WriteEnd's v1 path. writeEndResponse
        /// only feeds the non-v1 WriteEndResponse check.
        /// </summary>
        protected bool writeResponse = true;
        protected bool writeEndResponse = true;
        private bool privacyConsent;
        /// <summary>
        /// Default for the single-argument AuthenticateUser, so payload validation runs unless it
        /// is switched off.
        /// </summary>
        private bool validatePayload = true;
        private string providerUrl;
        private string providerApiKey;
        private string providerSharedKey;
        private string qlmActivationKey;
        private string qlmComputerKey;
        private StringBuilder sbFullLog = new StringBuilder();
        private string connectionString;
        /// <summary>
        /// Product and version numbers start at -1 until a caller or SetPropertiesFromHashtable
        /// sets them.
        /// </summary>
        private int qlmProductID = -1;
        private int qlmMajorVersion = -1;
        private int qlmMinorVersion = -1;
        private string qlmPublicKey = string.Empty;
        private bool qlmRequiresLicense;
        private bool licenseValid;
        protected QlmContext qlmContext = null;
        private bool allowQuantityMismatch;
        /// <summary>
        /// The writer and its backing stream are created only by the single-argument constructor,
        /// so they stay null for the other two constructors.
        /// </summary>
        private XmlTextWriter writer;
        private MemoryStream stream;
        /// <summary>
        /// When false, RemoveDuplicateXmlDeclaration returns its input untouched. Subclasses set it
        /// through XmlDeclarationWritten.
        /// </summary>
        private bool xmlDeclarationWritten = false;
        protected IsResult isResult = null;
        private string httpApiVersion = string.Empty;
        /// <summary>
        /// Bitmask of EventType values that LogEvent writes. 0x03 covers Error (0x01) and Warning
        /// (0x02), so Information and Verbose events are dropped by default.
        /// </summary>
        private int loggingLevel = 0x03;
        private EWriteType writeType;

        /// <summary>
        /// Kind of operation in progress. WriteStart records it and WriteType exposes it.
        /// </summary>
        public enum EWriteType
        {
            CreateKey,
            RenewMaintenance,
            UpgradeLicense,
            ReleaseLicense,
            RenewSubscription,
            RevokeLicense,
            UpdateLicense,
            UpdateUserInformation
        }

        /// <summary>
        /// Creates an in-memory UTF-8 XML writer without a byte-order mark. No HttpContext or
        /// result writer is set, so response writes are skipped until SetContext or SetResultWriter
        /// is called.
        /// </summary>
        public ECommerceProvider(QlmContext qlmContext)
        {
            stream = new MemoryStream();
            Encoding encoding = new UTF8Encoding(false);
            writer = new XmlTextWriter(stream, encoding);
            this.qlmContext = qlmContext;
            if (qlmContext != null)
                connectionString = qlmContext.ConnectionString;
        }
        /// <summary>
        /// Output goes through the given result writer. With no HttpContext, the methods that check
        /// m_context write nothing directly, and the request-reading getters return stored values
        /// only.
        /// </summary>
        public ECommerceProvider(QlmContext qlmContext, IsResult isResult)
        {
            this.isResult = isResult;
            this.qlmContext = qlmContext;
            if (qlmContext != null)
                connectionString = qlmContext.ConnectionString;
        }
        /// <summary>
        /// Attaches the request, so getters such as OrderStatus and MaintenancePlan can read it.
        /// isResult stays null until SetResultWriter, which makes the exception WriteError
        /// overloads and the key writers unusable before then.
        /// </summary>
        public ECommerceProvider(QlmContext qlmContext, HttpContext context)
        {
            m_context = context;
            this.qlmContext = qlmContext;
            if (qlmContext != null)
                connectionString = qlmContext.ConnectionString;
        }
        /// <summary>
        /// Write-only. LogEvent stores an event only when every bit of its type is set in this
        /// mask, so 0x0F enables all four types.
        /// </summary>
        public int LoggingLevel
        {
            set { loggingLevel = value; }
        }

        /// <summary>
        /// Attaching a context turns on the lazy request lookups in the property getters and the
        /// direct response writes.
        /// </summary>
        public void SetContext(HttpContext context)
        {
            m_context = context;
        }
        public HttpContext GetContext()
        {
            return m_context;
        }
        //
        // Get or set the activation key for use with orderstatus confirmation
        //
        public string ActivationKey
        {
            // Setting this replaces any keys gathered by WriteKey. It must not be set to null
            // before WriteKey is called, because WriteKey reads its Length.
            get { return m_strKeys; }
            set { m_strKeys = value; }
        }
        //
        // Override to parse a key request. In addition to the ProductID,
        //  parse remaining URL arguments into hashtable argument list.
        //
        public virtual void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
        }
        /// <summary>
        /// Default sends nothing and reports success with an empty error.
        /// </summary>
        public virtual bool SendResponse(string payload, out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }
        /// <summary>
        /// Each value is converted in its own try block, so an unconvertible value leaves that
        /// property unchanged and the other keys are still read. The item-quantity key takes
        /// priority: if it is present, the requested-quantity key is not consulted even when the
        /// item value fails to convert. For example, an item value of "abc" with a requested value
        /// of "3" leaves Quantity at its previous value (-1 after Initialize). A present key with a
        /// null value converts to 0 for numbers and false for the boolean.
        /// </summary>
        public virtual void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null)
                return;
            try
            {
                if (hashArguments.ContainsKey(QlmStrings.productIdString))
                {
                    try
                    {
                        QlmProductID = Convert.ToInt32(hashArguments[QlmStrings.productIdString]);
                    }
                    catch
                    {
                    }
                }
                if (hashArguments.ContainsKey(RaisenOrderEventDataArgumentValueString.ITEM_QUANTITY))
                {
                    try
                    {
                        Quantity = Convert.ToInt32(hashArguments[RaisenOrderEventDataArgumentValueString.ITEM_QUANTITY]);
                    }
                    catch { }
                }
                else if (hashArguments.ContainsKey(NameResolverParameters.RequestedQuantity))
                {
                    try
                    {
                        Quantity = Convert.ToInt32(hashArguments[NameResolverParameters.RequestedQuantity]);
                    }
                    catch { }
                }
                if (hashArguments.ContainsKey(NameResolverParameters.AllowQuantityMismatch))
                {
                    try
                    {
                        AllowQuantityMismatch = Convert.ToBoolean(hashArguments[NameResolverParameters.AllowQuantityMismatch]);
                    }
                    catch { }
                }
            }
            catch { }
        }
        //
        // Override to parse a XML API call from an external e-commerce site
        //
        public virtual bool ParseXmlRequest(HttpContext context, string xmlRequest, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;
            return true;
        }
        //
        // Authenticate a received notification
        //
        public virtual bool AuthenticateUser(ref string strResponse)
        {
            // Uses the ValidatePayload property, which is true unless changed.
            return AuthenticateUser(ValidatePayload, ref strResponse);
        }
        /// <summary>
        /// The user name is compared ordinally ignoring case, and the password with a
        /// case-sensitive culture comparison. So with ValidUser "Admin", User "admin" passes, but
        /// "Secret" against "secret" fails. Two nulls compare equal. On success strResponse is left
        /// as it was. A payload-validation failure replaces it with the collected error text.
        /// </summary>
        public virtual bool AuthenticateUser(bool validatePayload, ref string strResponse)
        {
            if (String.Compare(ValidUser, User, StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (String.Compare(ValidPassword, Password, false) == 0)
                {
                    if (validatePayload)
                    {
                        StringBuilder sbError = new StringBuilder();
                        StringBuilder sbLog = new StringBuilder();
                        // The base ValidateRequest ignores the empty payload and returns true.
                        // Overrides decide what is checked and fill sbError on failure.
                        bool success = ValidateRequest(string.Empty, sbError, sbLog);
                        if (success == false)
                            strResponse = sbError.ToString();
                        return success;
                    }
                    return true;
                }
            }
            // Builds a "Failure|" message naming the rejected user. The fallback drops the name if
            // formatting throws.
            try
            {
                strResponse = string.Format("Failure|An invalid user {0} was requested!", User);
            }
            catch
            {
                strResponse = string.Format("Failure|An invalid user was requested!", User);
            }
            return false;
        }

        /// <summary>
        /// EnableBuffering makes the body seekable. It is rewound to 0 before reading and again
        /// afterwards, so later readers and model binding still see the whole body. leaveOpen stops
        /// the reader's disposal from closing the request stream. The async read is waited on
        /// synchronously, which blocks the calling thread. Any exception yields an empty string, so
        /// callers cannot tell a failed read from an empty body.
        /// </summary>
        protected virtual string ReadBodyFromRequest(HttpRequest request)
        {
            try
            {
                request.EnableBuffering();

                request.Body.Position = 0;
                using (var reader = new StreamReader(request.Body, leaveOpen: true))
                {
                    var body = reader.ReadToEndAsync().GetAwaiter().GetResult();

                    request.Body.Position = 0;
                    return body;
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Default accepts every webhook payload. Overrides write reasons to sbError and details to
        /// sbLog.
        /// </summary>
        protected virtual bool ValidateWebhookRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
        {
            return true;
        }

        /// <summary>
        /// Default accepts every request, which makes payload validation in AuthenticateUser a
        /// pass-through.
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
        //
        // Write the start of the done website
        //
        public virtual void WriteStart(EWriteType writeType)
        {
            Initialize();
            this.writeType = writeType;
        }

        /// <summary>
        /// Writes UTF-8 text and blocks until the write task completes. Without a context it does
        /// nothing.
        /// </summary>
        public void HttpContextWrite_v1(string data)
        {
            if (m_context != null)
                m_context.Response.WriteAsync(data, System.Text.Encoding.UTF8, CancellationToken.None).Wait();
        }
        /// <summary>
        /// The version test is a substring match, so any version string containing "v1" takes the
        /// v1 path. An empty HttpApiVersion (the default) takes the general path.
        /// </summary>
        public void HttpContextWrite(string data)
        {
            if (HttpApiVersion.Contains("v1"))
            {
                HttpContextWrite_v1(data);
                return;
            }
            if (m_context != null)
                m_context.Response.WriteAsync(data, System.Text.Encoding.UTF8, CancellationToken.None).Wait();
        }
        //
        // Write the end of the done website
        //
        public virtual void WriteEnd()
        {
            if (HttpApiVersion.Contains("v1"))
            {
                if (isResult != null && isResult.HasErrors && m_context != null)
                {
                    if (writeResponse)
                        HttpContextWrite(isResult.GetResult());
                }
                return;
            }
            if (WriteEndResponse)
            {
                if (isResult != null)
                    HttpContextWrite(isResult.GetResult());
            }
        }

        /// <summary>
        /// On v1 the getter is true only when the result has errors, and the stored flag is
        /// ignored. Otherwise it needs a QlmContext whose source is not HttpMethod_Create and the
        /// stored flag set. For example, version "v2" with source HttpMethod_Create gives false
        /// even after setting true, and a null QlmContext always gives false.
        /// </summary>
        protected virtual bool WriteEndResponse
        {
            get
            {
                {
                    if (HttpApiVersion.Contains("v1"))
                    {
                        if (isResult != null && isResult.HasErrors)
                          return true;
                    return false;
                    }
                    return (qlmContext != null && qlmContext.Source != QlmContext.RequestSource.HttpMethod_Create && writeEndResponse);
                }
            }
            set { writeEndResponse = value; }
        }
        //
        // Get License Data
        //
        public virtual string GetLicenseData(LicenseInfoDs.qryLicenseInfoDataTable dt, out string errorMessage)
        {
            errorMessage = string.Empty;
            return string.Empty;
        }
        //
        //  Construct a simple error response
        //
        public virtual string ConstructErrorResponse(string title, string status, string errorMessage)
        {
            return string.Empty;
        }
        //
        // Write Order Information
        //
        public virtual void WriteOrderInfo()
        {
        }
        //
        // Write the response for renewing the Maintenance Subscription for e-commerce notifications
        //
        public virtual void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
        }
        //
        // Write Upgrade License Response
        //
        public virtual void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            if (m_context != null)
            {
                if (writeResponse)
                    HttpContextWrite(msg);
            }
        }
        //
        // Write the response for renewing the Subscription for e-commerce notifications
        //
        public virtual void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            if (m_context != null)
            {
                if (writeResponse)
                {
                    if (string.IsNullOrEmpty(msg))
                        HttpContextWrite(activationKey);
                    else
                        HttpContextWrite(msg);
                }
            }
        }
        /// <summary>
        /// Like the other direct writers, this needs an attached context and writeResponse set, and
        /// bypasses the result writer.
        /// </summary>
        public virtual void WriteMessage(string msg)
        {
            if (m_context != null)
            {
                if (writeResponse)
                    HttpContextWrite(msg);
            }
        }
        public virtual void WriteReleaseLicenseResponse(string msg)
        {
            if (m_context != null)
            {
                if (writeResponse)
                    HttpContextWrite(msg);
            }
        }
        /// <summary>
        /// Both message-only overloads do nothing when no result writer is set.
        /// </summary>
        public virtual void WriteError(string msg)
        {
            if (isResult != null)
                isResult.WriteError(msg);
        }
        public virtual void WriteError(string msg, int errorCode)
        {
            if (isResult != null)
                isResult.WriteError(msg, errorCode);
        }

        /// <summary>
        /// The exception overloads call the result writer without a null check, so SetResultWriter
        /// or the IsResult constructor must come first. The code overload writes the message and
        /// then the code as a separate call.
        /// </summary>
        public virtual void WriteError(Exception ex, string msg)
        {
            isResult.WriteError(ex, msg);
        }
        public virtual void WriteError(Exception ex, string msg, int errorCode)
        {
            isResult.WriteError(ex, msg);
            isResult.WriteErrorCode(errorCode);
        }

        //
        // Write the start of the key generation request
        //
        public virtual void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            isResult.WriteStartElement(QlmStrings.writeKeyStartString);
        }
        //
        // Write the keys
        //
        public virtual void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
                m_strKeys += " / " + strKey;
            else
                m_strKeys = strKey;
        }
        //
        // Write the end of the key generation request
        //
        public virtual string WriteKeyEnd()
        {
            isResult.WriteString(m_strKeys);
            isResult.WriteFullEndElement();

            return m_strKeys;
        }
        /// <summary>
        /// Returns an empty string rather than null when no result writer is set.
        /// </summary>
        public virtual string GetResult()
        {
            if (isResult != null)
                return isResult.GetResult();
            return string.Empty;
        }
        //
        // Get Query String from request
        // 
        public string RequestQueryString(HttpRequest request, string strField)
        {
            string strValue = string.Empty;
            // Try to get it from the merged parameters (form + query string) first
            try
            {
                if (request.HttpContext != null)
                {
                    var merged = request.HttpContext.Items["MergedQueryParameters"] as NameValueCollection;
                    if (merged != null)
                    {
                        strValue = merged[strField];
                        if (!string.IsNullOrEmpty(strValue))
                            return strValue;
                    }
                }
            }
            catch
            {
            }

            try
            {
                strValue = request.Query[strField].ToString();
            }
            catch
            {
            }
            if (strValue == null)
                strValue = String.Empty;
            if (strValue.Length == 0)
                strValue = RequestForm(request, strField);
            return strValue;
        }
        //
        // GetForm from the Request
        //
        public string RequestForm(HttpRequest request, string strField)
        {
            string strValue = string.Empty;

            try
            {
                strValue = (string)request.Form[strField];
            }
            catch
            {
                strValue = string.Empty;
            }
            if (strValue == null)
                strValue = String.Empty;
            else
                strValue = strValue.Replace("'", " ");
            return strValue;
        }
        /// <summary>
        /// Initializing
        /// </summary>
        public virtual void Initialize()
        {
            m_strKeys = String.Empty;
            orderStatus = (int)QlmAspService.EOrderStatus.ENone; //New = 0x00000000
            maintenancePlan = 0;
            affiliateID = String.Empty;
            orderID = String.Empty;
            receiptID = String.Empty;
            quantity = -1;
        }
        //
        // Initialize the User and Password, if they were not previously initialized
        //
        public virtual void InitializeUser()
        {
            if (m_context != null)
            {
                //First check if the user was sent.
                user = RequestQueryString(m_context.Request, QlmStrings.userStringPurchaseOrder);
                if (user.Length == 0)
                    user = RequestQueryString(m_context.Request, QlmStrings.userStringDone);
                if (user.Length == 0)
                    user = RequestForm(m_context.Request, QlmStrings.userStringReport);
                //Second check if the password is sent
                password = RequestQueryString(m_context.Request, QlmStrings.passwordStringPurchaseOrder);
                if (password.Length == 0)
                    password = RequestQueryString(m_context.Request, QlmStrings.passwordStringDone);
                if (password.Length == 0)
                    password = RequestForm(m_context.Request, QlmStrings.passwordStringReport);
                if (password.Length == 0)
                {
                    password = GetQueryStringValue(m_context, QlmStrings.passwordStringPurchaseOrder);
                }
            }
        }
        /// <summary>
        /// Rebuilds the full URL from GetDisplayUrl and parses its query with
        /// HttpUtility.ParseQueryString, which URL-decodes the values. A missing key or any
        /// exception yields an empty string.
        /// </summary>
        private string GetQueryStringValue(HttpContext context, string key)
        {
            if (context != null && context.Request != null)
            {
                try
                {
                    Uri documentUrl = new Uri(context.Request.GetDisplayUrl());

                    string query = documentUrl.Query;
                    NameValueCollection queryStringComponents = HttpUtility.ParseQueryString(query);

                    if (queryStringComponents[key] != null)
                        return queryStringComponents[key];
                }
                catch
                {
                }
            }
            return string.Empty;
        }
        //
        // Extract arguments from the URL
        //
        public virtual void ExtractArguments(HttpContext context, string dateTimeFormat, ref int productID, 
            ref int majorVersion, ref int minorVersion, ref string vendor, ref string qlmVersion, ref int[] features, 
            ref string userData1, ref string affiliateID, ref bool useMultipleActivationsKey)
        {
        }
        //
        // Get and Validate Webhook request sent via post
        //
        public virtual List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;

            return null;
        }
        /// <summary>
        /// Returns a plain SHA-256 of the UTF-8 input as 64 lowercase hex characters, two per byte,
        /// so byte 0x0A becomes "0a".
        /// </summary>
        public virtual string CalculateSha256(string input, string secretKey)
        {
            using SHA256 sha256 = SHA256.Create();
            byte[] source = Encoding.UTF8.GetBytes(input);
            byte[] target = sha256.ComputeHash(source);

            StringBuilder builder = new StringBuilder();
            foreach (var current in target)
            {
                builder.Append(current.ToString("x2"));
            }

            return builder.ToString();
        }
        /// <summary>
        /// HMAC-SHA256 keyed with the UTF-8 bytes of secretKey. The 32-byte MAC becomes a
        /// 44-character Base64 string.
        /// </summary>
        public virtual string CalculateSha256Base64(string input, string secretKey)
        {
            Encoding ascii = Encoding.UTF8;
            using (var hmac = new HMACSHA256(ascii.GetBytes(secretKey)))
            {
                byte[] inputBytes = ascii.GetBytes(input);
                byte[] hashedMsgBytes = hmac.ComputeHash(inputBytes);

                return Convert.ToBase64String(hashedMsgBytes);
            }
        }
        /// <summary>
        /// HMAC-SHA512 keyed the same way. The 64-byte MAC becomes an 88-character Base64 string.
        /// </summary>
        public virtual string CalculateSha512Base64(string input, string secretKey)
        {
            Encoding ascii = Encoding.UTF8;
            using (var hmac = new HMACSHA512(ascii.GetBytes(secretKey)))
            {
                byte[] inputBytes = ascii.GetBytes(input);
                byte[] hashedMsgBytes = hmac.ComputeHash(inputBytes);

                return Convert.ToBase64String(hashedMsgBytes);
            }
        }
        /// <summary>
        /// Asks the license service for an activation key by order ID and reports a duplicate only
        /// when one comes back. With no license or no default web-service URL it returns false, so
        /// the order is treated as new. A result that fails to parse, or any exception, also gives
        /// false, and only the parse failure sets a message.
        /// </summary>
        protected bool CheckIfDuplicateOrder(QlmLicense license, string orderID, out string message)
        {
            message = string.Empty;
            try
            {
                if (license == null || string.IsNullOrEmpty(license.DefaultWebServiceUrl))
                    return false;
                string strPayload;

                license.GetActivationKeyFromOrderID(string.Empty, orderID, out strPayload);

                ILicenseInfo licenseInfo = new LicenseInfo();
                if (license.ParseResults(strPayload, ref licenseInfo, ref message) == false)
                {
                    message = "Check for duplicate order on order number: " + orderID;
                    return false;
                }
                return (string.IsNullOrEmpty(licenseInfo.ActivationKey) == false);
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// These four setters encode non-null values and store null as is. A raw string with
        /// characters the encoder changes matches in AuthenticateUser only if both sides were
        /// encoded the same way.
        /// </summary>
        public virtual string ValidUser
        {
            get { return validUser; }
            set
            {
                if (value != null)
                    this.validUser = TextUtilities.AntiXssEncoder(value);
                else
                    this.validUser = value;
            }
        }
        public virtual string ValidPassword
        {
            get { return validPassword; }
            set
            {
                if (value != null)
                    this.validPassword = TextUtilities.AntiXssEncoder(value);
                else
                    this.validPassword = value;
            }
        }

        public virtual string User
        {
            get { return user; }
            set
            {
                if (value != null)
                    this.user = TextUtilities.AntiXssEncoder(value);
                else
                    this.user = value;
            }
        }
        public virtual string Password
        {
            get { return password; }
            set
            {
                if (value != null)
                    this.password = TextUtilities.AntiXssEncoder(value);
                else
                    this.password = value;
            }
        }
        public virtual string OrderID
        {
            get { return orderID; }
            set { this.orderID = value; }
        }
        /// <summary>
        /// With a context and a stored value of 0, the status is read from the form and then the
        /// query string. It may be an EOrderStatus member name, matched case-sensitively, or a
        /// number. A missing or unparsable value gives ENone. A non-zero result is kept and the
        /// request is not read again, while setting 0 restores the lookup.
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
                            strStatus = RequestForm(m_context.Request, QlmStrings.orderStatusStringPurchaseOrder);
                        }
                        catch
                        {
                        }
                        try
                        {
                            if (string.IsNullOrEmpty(strStatus))
                                strStatus = RequestQueryString(m_context.Request, QlmStrings.orderStatusStringPurchaseOrder);
                            if (string.IsNullOrEmpty(strStatus))
                                orderStatus = (int)QlmAspService.EOrderStatus.ENone;
                            else
                                orderStatus = (int)Enum.Parse(typeof(QlmAspService.EOrderStatus), strStatus);
                        }
                        catch
                        {
                            orderStatus = (int)QlmAspService.EOrderStatus.ENone;
                        }
                    }
                }
                return orderStatus;
            }
            set { orderStatus = value; }
        }
        public virtual string ReceiptID
        {
            get { return receiptID; }
            set { this.receiptID = value; }
        }
        /// <summary>
        /// The customer properties are plain storage and are never read from the request, unlike
        /// AffiliateID or ExpiryDate.
        /// </summary>
        public virtual string CustomerEmail
        {
            get { return customerEmail; }
            set { this.customerEmail = value; }
        }
        public virtual string CustomerName
        {
            get { return customerName; }
            set { this.customerName = value; }
        }
        public virtual string CustomerCompany
        {
            get { return customerCompany; }
            set { this.customerCompany = value; } }
        public virtual string CustomerAddress1
        {
            get { return customerAddress1; }
            set { this.customerAddress1 = value; }
        }
        public virtual string CustomerAddress2
        {
            get { return customerAddress2; }
            set { this.customerAddress2 = value; }
        }
        public virtual string CustomerCity
        {
            get { return customerCity; }
            set { this.customerCity = value; }
        }
        public virtual string CustomerState
        {
            get { return customerState; }
            set { this.customerState = value; }
        }
        public virtual string CustomerZip
        {
            get { return customerZip; }
            set { this.customerZip = value; }
        }
        public virtual string CustomerCountry
        {
            get { return customerCountry; }
            set { this.customerCountry = value; }
        }
        public virtual string CustomerPhone
        {
            get { return customerPhone; }
            set { this.customerPhone = value; }
        }
        public virtual string CustomerIP
        {
            get { return customerIP; }
            set { this.customerIP = value; }
        }
        public virtual string CustomerNotes
        {
            get { return customerNotes; }
            set { this.customerNotes = value; }
        }
        /// <summary>
        /// Quantity and RawQuantity read and write the same field.
        /// </summary>
        public virtual int Quantity
        {
            get { return quantity; }
            set { this.quantity = value; }
        }
        //Do not use this function, use the GetQuantity function instead
        public virtual int RawQuantity
        {
            get { return quantity; }
            set { this.quantity = value; }
        }
        public virtual int FloatingSeats
        {
            get { return floatingSeats; }
            set { floatingSeats = value; }
        }
        public virtual int MaintenancePlan
        {
            get
            {
                // With a context and no plan set, the value comes from the request. A missing or
                // non-numeric value gives 0.
                if (m_context != null && maintenancePlan == 0)
                {
                    string strMaint = string.Empty;
                    try
                    {
                        strMaint = RequestForm(m_context.Request, QlmStrings.maintenancePlanStringPurchaseOrder);
                    }
                    catch
                    {
                    }
                    // Convert.ToInt32 accepts only whole numbers, so "12" gives 12, while "12.5"
                    // or "abc" throws and the plan falls back to 0.
                    try
                    {
                        if (string.IsNullOrEmpty(strMaint))
                            strMaint = RequestQueryString(m_context.Request, QlmStrings.maintenancePlanStringPurchaseOrder);
                        if (string.IsNullOrEmpty(strMaint))
                            maintenancePlan = 0;
                        else
                            maintenancePlan = Convert.ToInt32(strMaint);
                    }
                    catch
                    {
                        maintenancePlan = 0;
                    }
                }
                return maintenancePlan;
            }
            set { maintenancePlan = value; }
        }
        /// <summary>
        /// These fixed names can be overridden per provider.
        /// </summary>
        public virtual string IpnKeyForActivationKey
        {
            get { return "ActivationKeyGenerated"; }
        }
        public virtual string IpnKeyForMaintenancePlan
        {
            get { return "UpdateMaintenanceCount"; }
        }
        /// <summary>
        /// Once a non-empty value is stored, the request is not consulted again.
        /// </summary>
        public virtual string AffiliateID
        {
            get
            {
                // With a context and no value set, a read takes the form value first and then the
                // query string. A missing value yields an empty string.
                if (m_context != null && string.IsNullOrEmpty(affiliateID))
                {
                    //Not used in the URL, rather as a POST VARIABLE
                    affiliateID = RequestForm(m_context.Request, QlmStrings.affiliateIDStringDone);
                    try
                    {
                        if (string.IsNullOrEmpty(affiliateID))
                            affiliateID = RequestQueryString(m_context.Request, QlmStrings.affiliateIDStringDone);
                    }
                    catch
                    {
                        affiliateID = string.Empty;
                    }
                }
                return affiliateID;
            }
            set { this.affiliateID = value; }
        }
        public virtual string ExpiryDate
        {
            get
            {
                // Same lookup order as AffiliateID: form first, then query string, when no value is
                // set.
                if (m_context != null && string.IsNullOrEmpty(expiryDate))
                {
                    //Not used in the URL, rather as a POST VARIABLE
                    expiryDate = RequestForm(m_context.Request, QlmStrings.expiryDateStringDone);
                    try
                    {
                        if (string.IsNullOrEmpty(expiryDate))
                            expiryDate = RequestQueryString(m_context.Request, QlmStrings.expiryDateStringDone);
                    }
                    catch
                    {
                        expiryDate = string.Empty;
                    }
                }
                return expiryDate;
            }
            set { this.expiryDate = value; }
        }
        public bool WriteResponse
        {
            get { return writeResponse; }
            set { writeResponse = value; }
        }
        /// <summary>
        /// Unlike the cached getters, this reads the request on every call when a context exists,
        /// and a request value overwrites anything set earlier. Convert.ToBoolean accepts "true" or
        /// "false" in any case. Values such as "yes" or "1" throw and leave the previous value.
        /// </summary>
        public bool PrivacyConsent
        {
            get
            {
                if (m_context != null)
                {
                    //Not used in the URL, rather as a POST VARIABLE
                    string strPrivacyConsent = RequestForm(m_context.Request, QlmStrings.privacyConsentStringDone);
                    try
                    {
                        if (string.IsNullOrEmpty(strPrivacyConsent))
                            strPrivacyConsent = RequestQueryString(m_context.Request, QlmStrings.privacyConsentStringDone);
                        if (string.IsNullOrEmpty(strPrivacyConsent) == false)
                            privacyConsent = Convert.ToBoolean(strPrivacyConsent);
                    }
                    catch
                    {
                    }
                }
                return privacyConsent;
            }
            set { privacyConsent = value; }
        }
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
        /// The content type has to be set before any body write, because response headers are sent
        /// when the body starts.
        /// </summary>
        public void WriteResponseContentType(string contentType)
        {
            if (writeResponse)
            {
                if (m_context != null)
                    m_context.Response.ContentType = contentType;
            }
        }

        /// <summary>
        /// Parses only to test well-formedness. A null string raises ArgumentNullException, which
        /// is not caught here.
        /// </summary>
        private bool IsValidXML(string xmlString)
        {
            try
            {
#pragma warning disable CA1806 // Do not ignore method results
                XDocument.Parse(xmlString);
#pragma warning restore CA1806 // Do not ignore method results
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>
        /// Text containing "?&lt;Manager " counts as having a declaration without parsing.
        /// Otherwise only the first node is read. Leading text or whitespace before the
        /// declaration, or a parse error, gives false. The argument must be non-null, because
        /// StringReader is built outside the try.
        /// </summary>
        private bool HasXMLDeclaration(string xmlString)
        {
            using (StringReader reader = new StringReader(xmlString))
            {
                try
                {
                    if (xmlString != null && xmlString.Contains("?<Manager "))
                        return true;
                    using (XmlReader xmlReader = XmlReader.Create(reader))
                    {
                        xmlReader.Read();
                        return xmlReader.NodeType == XmlNodeType.XmlDeclaration;
                    }
#pragma warning disable CA1031 // Do not catch general exception types
                }
                catch (XmlException)
#pragma warning restore CA1031 // Do not catch general exception types
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Strips the leading declaration only after one has been written (xmlDeclarationWritten),
        /// so concatenated output does not repeat it. XmlResolver is null, so external resources
        /// are not resolved while loading. The document loads without PreserveWhitespace and is
        /// written with default settings, so formatting can change: "&lt;?xml
        /// version=\"1.0\"?&gt;&lt;a/&gt;" comes back as "&lt;a /&gt;". A parse failure returns the
        /// input unchanged.
        /// </summary>
        protected string RemoveDuplicateXmlDeclaration(string xmlString)
        {
            try
            {
                if (xmlDeclarationWritten == false)
                    return xmlString;
                var currentDoc = new XmlDocument();
                currentDoc.XmlResolver = null;
                currentDoc.LoadXml(xmlString);

                //
                // Remove the first node if it is the XmlDeclaration
                //
                if (currentDoc.FirstChild.NodeType != XmlNodeType.XmlDeclaration)
                    return xmlString;
                currentDoc.RemoveChild(currentDoc.FirstChild);
                using (StringWriter writerNew = new StringWriter())
                {
                    using (XmlWriter writer = XmlWriter.Create(writerNew, new XmlWriterSettings() { OmitXmlDeclaration = true }))
                    {
                        currentDoc.Save(writer);
                        return writerNew.ToString();
                    }
                }
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
            }
#pragma warning restore CA1031 // Do not catch general exception types
            return xmlString;
        }
        public string ProviderUrl
        {
            get { return providerUrl; }
            set { providerUrl = value; }
        }
        public string ProviderApiKey
        {
            get { return providerApiKey; }
            set { providerApiKey = value; }
        }
        public string ProviderSharedKey
        {
            get { return providerSharedKey; }
            set { providerSharedKey = value; }
        }
        public string QlmActivationKey
        {
            get { return qlmActivationKey; }
            set { qlmActivationKey = value; }
        }
        public string QlmComputerKey
        {
            get { return qlmComputerKey; }
            set { qlmComputerKey = value; }
        }
        /// <summary>
        /// The log buffer is replaceable, so several objects can append to one shared
        /// StringBuilder.
        /// </summary>
        public StringBuilder SbFullLog
        {
            get { return sbFullLog; }
            set { sbFullLog = value; }
        }
        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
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
        /// ValidateExtensionLicense also writes this, and ValidateLicense skips checking once it is
        /// true.
        /// </summary>
        public bool LicenseValid
        {
            get { return licenseValid; }
            set { licenseValid = value; }
        }

        public QlmContext QlmContext
        {
            get { return qlmContext; }
            set { qlmContext = value; }

        }
        public bool AllowQuantityMismatch
        {
            get { return allowQuantityMismatch; }
            set { allowQuantityMismatch = value; }
        }
        protected bool XmlDeclarationWritten
        {
            get { return xmlDeclarationWritten; }
            set { xmlDeclarationWritten = value; }
        }
        /// <summary>
        /// Compared by substring in HttpContextWrite, WriteEnd and WriteEndResponse. Setting it to
        /// null makes those calls throw.
        /// </summary>
        public string HttpApiVersion
        {
            get { return httpApiVersion; }
            set { httpApiVersion = value; }
        }
        public bool ValidatePayload
        {
            get { return validatePayload; }
            set { validatePayload = value; }

        }
        public EWriteType WriteType
        {
            get { return writeType; }
            set { writeType = value; }
        }
        /// <summary>
        /// Counts as empty when the text is blank or unparsable, when no ZenvoTor
        /// element exists at the root or below it, or when that element has neither child elements
        /// nor non-whitespace text.
        /// </summary>
        protected bool IsZenvoTorNodeEmpty(string xmlString)
        {
            if (string.IsNullOrWhiteSpace(xmlString))
                return true;
            try
            {
                XElement root = XElement.Parse(xmlString);
                if (root == null)
                    return true;
                if (root.Name.LocalName != QlmStrings.zenvoTorString)
                {
                    XElement zenvoTor = root.Descendants(QlmStrings.zenvoTorString).FirstOrDefault();
                    if (zenvoTor == null)
                        return true;
                    return ((zenvoTor.HasElements == false) && (string.IsNullOrWhiteSpace(zenvoTor.Value) == true));
                }
                else
                {
                    return ((root.HasElements == false) && (string.IsNullOrWhiteSpace(root.Value) == true));
                }
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Adds only when the key exists and its value is non-null. Convert.ToString uses the
        /// current culture, so a double 1.5 can become "1,5". NameValueCollection.Add appends, so
        /// adding the same nvcKey twice yields a comma-joined value on lookup.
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
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
            }
#pragma warning restore CA1031 // Do not catch general exception types
        }

        /// <summary>
        /// An ExpandoObject is viewed through its IDictionary interface, where key matching is
        /// case-sensitive.
        /// </summary>
        protected void AddToNvc(NameValueCollection nvc, ExpandoObject eo, string dictKey, string nvcKey)
        {
            try
            {
                IDictionary<string, object> dict = eo;
                AddToNvc(nvc, dict, dictKey, nvcKey);
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
            }
#pragma warning restore CA1031 // Do not catch general exception types
        }
        /// <summary>
        /// Returns the element's value after passing it through the enumeration encoder.
        /// </summary>
        protected string GetInnerXml(XmlNode node, string tag)
        {
            return XmlUtilities.EnumerationAntiXssEncoder(XmlUtilities.GetElementValue(node, tag));
        }
        /// <summary>
        /// The tag doubles as the collection key. Empty values are returned but not added.
        /// </summary>
        protected string AddToNvc(NameValueCollection nvc, XmlNode node, string tag)
        {
            string value = GetInnerXml(node, tag);
            if (string.IsNullOrEmpty(value) == false)
                nvc.Add(tag, value);
            return value;
        }

        protected string GetDictValue(ExpandoObject eo, string dictKey)
        {
            IDictionary<string, object> dict = eo;
            return GetDictValue(dict, dictKey);
        }
        /// <summary>
        /// A missing key and a null value both come back as an empty string, because
        /// Convert.ToString of a null object returns empty.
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
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
            }
#pragma warning restore CA1031 // Do not catch general exception types
            return string.Empty;
        }

        /// <summary>
        /// Prefers the authenticated identity name and falls back to the remote IP address. The
        /// result can be null when the identity has no name and no connection feature is available.
        /// A missing address throws inside the try and leaves the identity value in place.
        /// </summary>
        private string CallingUser(HttpContext context)
        {
            string user = string.Empty;

            if (context != null)
            {
                user = context.User.Identity.Name;

                if (string.IsNullOrEmpty(user))
                {
                    try
                    {
                        user = context.Features.Get<IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
                    }
                    catch
                    {
                    }
                }
            }
            return user;

        }
        //LogEvent uses the new verion of the event log table
        protected void LogEvent(string source, int eventID, EventType type, string category, string user, string details)
        {
            try
            {
                int iType = (int)type;
                // A type passes only when all of its bits are in the mask. With the default 0x03,
                // Error (0x01) passes, but Information (0x04 & 0x03 = 0) is skipped.
                if ((loggingLevel & iType) != iType)
                    return;
                // A new table adapter is created for each call. It is pointed at the QlmContext
                // connection string when a context exists, and otherwise keeps its own configured
                // connection. Details pass through AntiXssEncoder before storage.
                EventLogTableAdapter eventTableAdapter = new EventLogTableAdapter();
                if (qlmContext != null)
                    Sql.SetSqlConnectionString(eventTableAdapter.Connection, qlmContext.ConnectionString);
                // Details are trimmed before storage, and the timestamp is the server's local
                // time. Any failure in logging is swallowed so that logging never breaks the
                // request.
                eventTableAdapter.AddEvent(source, eventID, (short)type, DateTime.Now, category, user, details.AntiXssEncoder());
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch
            {
            }
#pragma warning restore CA1031 // Do not catch general exception types
        }
        /// <summary>
        /// The values are distinct powers of two so they can be combined in LoggingLevel.
        /// </summary>
        public enum EventType
        {
            Error = 0x01,
            Warning = 0x02,
            Information = 0x04,
            Verbose = 0x08
        };
        /// <summary>
        /// -1 means no command-line value. GetQuantity(3) returns 3. GetQuantity(-1) with a stored
        /// quantity of 5 returns 5, and with nothing stored it returns -1.
        /// </summary>
        public virtual int GetQuantity(int cmdLineQuantity)
        {
            if (cmdLineQuantity != -1)
                return cmdLineQuantity;
            return RawQuantity;
        }

        /// <summary>
        /// Computes a plain, unkeyed SHA-256 in lowercase hex, giving the same output as
        /// CalculateSha256.
        /// </summary>
        public static string CalcHMACSHA256Hash(string message)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] rawHash = sha256.ComputeHash(Encoding.UTF8.GetBytes(message));
                return string.Join("", rawHash.ToList().Select(b => b.ToString("x2")).ToArray());
            }
        }
        /// <summary>
        /// Keyed HMAC-SHA256 in uppercase hex ("X2"), so it differs in letter case from the
        /// single-argument overload. Comparisons against lowercase signatures must ignore case.
        /// </summary>
        public static string CalcHMACSHA256Hash(string message, string sharedKey)
        {
            byte[] key = Encoding.UTF8.GetBytes(sharedKey);
            using (var hmac = new HMACSHA256(key))
            {
                byte[] rawHash = hmac.ComputeHash(Encoding.UTF8.GetBytes(message));
                return string.Join("", rawHash.ToList().Select(b => b.ToString("X2")).ToArray());
            }
        }
        /// <summary>
        /// Same MAC as CalculateSha256Base64 but static, so it can be used without an instance.
        /// </summary>
        public static string CalcHMACSHA256HashBase64(string message, string sharedKey)
        {
            byte[] key = Encoding.UTF8.GetBytes(sharedKey);
            using var hmac = new HMACSHA256(key);
            return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(message)));
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 input as 32 lowercase hex characters.
        /// </summary>
        public string CalcMD5Hash(string input)
        {
            using var hash = MD5.Create();

            byte[] source = Encoding.UTF8.GetBytes(input);
            var target = hash.ComputeHash(source);

            StringBuilder builder = new StringBuilder();
            foreach (var current in target)
            {
                builder.Append(current.ToString("x2"));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Reads the raw body through ReadBodyFromRequest, so the stream is left rewound. Without a
        /// context it returns an empty string.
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
        /// Checks only when a license is required and none has been validated yet. Once
        /// licenseValid is true, later calls return true with both outputs null. Callers must
        /// therefore not rely on licenseInfo or license being set after a true result.
        /// </summary>
        public virtual bool ValidateLicense(string computerID, out ILicenseInfo licenseInfo, out QlmLicense license)
        {
            licenseInfo = null;
            license = null;

            if (QlmRequiresLicense && licenseValid == false)
            {
                if (ValidateExtensionLicense(QlmActivationKey, QlmComputerKey, computerID, QlmProductID, QlmMajorVersion, QlmMinorVersion, QlmPublicKey, out licenseInfo, out license) == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the check on every call and stores the result in licenseValid, so a failing check
        /// clears any earlier validity that ValidateLicense relied on.
        /// </summary>
        public virtual bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID,
            int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo,
            out QlmLicense license)
        {
            licenseInfo = null;
            license = null;

            QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck(false, false, false);

            licenseValid = licenseCheck.ValidateExtensionLicense(activationKey, computerKey, computerID,
                productID, majorVersion, minorVersion,
                publicKey, out licenseInfo,
                out license);
            return licenseValid;
        }
    }
}
