/*
 * Holds the state of one e-commerce order or webhook call and writes the reply back over HTTP.
 * Credentials, order and customer values come in through setters, and several getters read the
 * request form or query string again on each access. A typical call runs in this order:
 * InitializeUser reads the caller's credentials, AuthenticateUser compares them with
 * ValidUser/ValidPassword and may run ValidateRequest, and WriteStart resets the order state.
 * WriteKey then collects keys that WriteKeyEnd puts into the IsResult, and WriteEnd sends that
 * result depending on HttpApiVersion and the event source. Most members are virtual and many
 * return empty defaults. Hashing helpers, mask-filtered event logging and an extension licence
 * check round it out.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Web;
using System.Xml;

using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http.Extensions;

using QlmPortalNetCore;
using QlmLicenseLib;
using QlmUtils;
using GardetoUtils;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc;
using CsvHelper.TypeConversion;

namespace Brilanor {
	public class ECommerceProvider {

		/// <summary>
		/// Activation keys collected by WriteKey, joined by CRLF; cleared by Initialize and exposed
		/// through ActivationKey.
		/// </summary>
		protected string m_strKeys = string.Empty;

		/// <summary>
		/// Expected credentials; AuthenticateUser compares them with user/password, which hold what
		/// the caller supplied.
		/// </summary>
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
		/// -1 means no quantity was supplied; GetQuantity uses the same -1 to decide between a
		/// command-line value and this field.
		/// </summary>
		protected int quantity = -1;
		protected string affiliateID = string.Empty;
		protected string expiryDate = string.Empty; // the date when a maintenance expires after a purchase or renewal (yyyy-mm-dd)
		/// <summary>
		/// Default for the parameterless AuthenticateUser: when true, a successful credential match
		/// must also pass ValidateRequest.
		/// </summary>
		bool validatePayload = true;
		/// <summary>
		/// writeResponse gates the direct Write* methods; writeEndResponse is consulted only by
		/// WriteEndResponse when HttpApiVersion is not "v1".
		/// </summary>
		protected bool writeResponse = true;
		protected bool writeEndResponse = true;
		/// <summary>
		/// The exact, case-sensitive value "v1" makes WriteEnd send output only when the result has
		/// errors.
		/// </summary>
		string httpApiVersion = string.Empty;
		StringBuilder sbFullLog = new StringBuilder();
		/// <summary>
		/// Bit mask over EventType. 3 = Error(1) | Warning(2), so Information and Verbose events
		/// are dropped by LogEvent.
		/// </summary>
		int loggingLevel = 3;

		/// <summary>
		/// -1 marks a product id or version that has not been configured.
		/// </summary>
		int qlmProductID = -1;
		int qlmMajorVersion = -1;
		int qlmMinorVersion = -1;
		string qlmPublicKey = string.Empty;

		protected QlmServerHelper.QlmContext qlmContext;
		/// <summary>
		/// Both are created only by the single-argument constructor, which opens the writer on the
		/// stream; the other constructors leave xmlTextWriter null.
		/// </summary>
		XmlTextWriter xmlTextWriter;
		MemoryStream memoryStream = new MemoryStream();
		protected IsResult isResult;    // The object that stores the result of the operation

		protected Microsoft.AspNetCore.Http.HttpContext m_context = null;
		/// <summary>
		/// 0 means no status is known yet; the OrderStatus getter keeps trying the request while it
		/// is 0.
		/// </summary>
		protected int orderStatus = 0;
		protected int floatingSeats = 0;
		protected int maintenancePlan;
		bool privacyConsent; // Used for GDPR compliance.  Signhifes that the use has consented to store the last ip used to connect to the server.

		/// <summary>
		/// When true, RemoveDuplicateXmlDeclaration strips a leading declaration from XML that is
		/// about to be appended.
		/// </summary>
		bool xmlDeclarationWritten;


		/// <summary>
		/// licenseValid caches a successful ValidateExtensionLicense, so ValidateLicense skips
		/// further checks once it has passed.
		/// </summary>
		bool qlmRequiresLicense, licenseValid;
		string name;
		string connectionString;
		string providerUrl, providerApiKey, providerSharedKey;
		string qlmActivationKey, qlmComputerKey;
		bool allowQuantityMismatch;
		ECommerceProvider.EWriteType writeType;

		/// <summary>
		/// Static, so these are shared by every instance in the process.
		/// </summary>
		public static bool refreshServerProperties = true;
		public static CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
		/// <summary>
		/// ECommerceProvider CONSTRUCTOR
		/// </summary>
		public ECommerceProvider(QlmServerHelper.QlmContext qlmContext) {

			// connectionString is copied only when a context is given; otherwise it stays null
			// until the ConnectionString setter is used.
			this.qlmContext = qlmContext;
			if (qlmContext != null) {
				this.connectionString = qlmContext.ConnectionString;
			}

			// UTF8Encoding(false) leaves out the byte-order mark, so the stream starts directly
			// with the XML text.
			Encoding encoding = new UTF8Encoding(false);
			xmlTextWriter = new XmlTextWriter(memoryStream, encoding);
		}

		/// <summary>
		/// No XML writer is created here; all output goes through the supplied IsResult.
		/// </summary>
		public ECommerceProvider(QlmServerHelper.QlmContext qlmContext, IsResult isResult) {
			this.isResult = isResult;
			this.qlmContext = qlmContext;
			if (qlmContext != null) {
				this.connectionString = qlmContext.ConnectionString;
			}
		}


		public ECommerceProvider(QlmServerHelper.QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext context) {
			// isResult stays null here until SetResultWriter is called; until then
			// WriteError(string) does nothing, and WriteKeyStart/WriteKeyEnd and the Exception
			// overloads of WriteError need it set first.
			this.m_context = context;
			this.qlmContext = qlmContext;
			if (qlmContext != null) {
				this.connectionString = qlmContext.ConnectionString;
			}
		}

		//--------------------------------------------------
		public int LoggingLevel {
			set {
				// Use a combination of EventType flags: 15 logs every type, 1 logs errors only.
				this.loggingLevel = value;
			}
		}
		//--------------------------------------------------
		public void SetContext(Microsoft.AspNetCore.Http.HttpContext context) {
			this.m_context = context;
		}


		public Microsoft.AspNetCore.Http.HttpContext GetContext() {
			return this.m_context;
		}
		//--------------------------------------------------
		public string ActivationKey {
			get {
				return this.m_strKeys;
			}
			set {
				this.m_strKeys = value;
			}
		}

		//--------------------------------------------------
		/// <summary>
		/// Method to be overridden to parse a URL containing the webhook input.
		/// </summary>
		public virtual void ParseUrl(Microsoft.AspNetCore.Http.HttpContext context, System.Collections.Hashtable hashArguments , ref string errorMessage) {
			return;
		}

		//--------------------------------------------------
		/// <summary>
		/// Method to be overridden to return a response with the result of pussing through a webhook (i.e. the product key needed to update a license)
		/// </summary>
		public virtual bool SendResponse(string payload, out string errorMessage) {
			errorMessage = string.Empty;
			return true;
		}

		//--------------------------------------------------
		/// <summary>
		/// Method to be overridden to extract webhook URL arguments
		/// </summary>
		public virtual void SetPropertiesFromHashtable(Hashtable hashArguments) {

			// Each conversion is wrapped on its own, so a bad value leaves that property unchanged
			// without affecting the others.
			if (hashArguments != null) {
				try {
					if (hashArguments.Contains(@"ProductID")) {
						try {
							this.QlmProductID = Convert.ToInt32(hashArguments[@"ProductID"].ToString());
						} catch { }
					}
					// The lowercase key wins. The capitalised key is tried only when "quantity" is
					// absent, not when its value fails to parse. Example:
					// {"quantity":"abc","Quantity":"5"} leaves Quantity unchanged.
					if (hashArguments.Contains(@"quantity")) {
						try {
							this.Quantity = Convert.ToInt32(hashArguments[@"quantity"].ToString());
						} catch { }
					} else if (hashArguments.Contains(@"Quantity")) {
						try {
							this.Quantity = Convert.ToInt32(hashArguments[@"Quantity"].ToString());
						} catch { }
					}

					if (hashArguments.Contains("allowQuantityMismatch")) {
						try {
							// Convert.ToBoolean accepts "true"/"false" in any case; values such as
							// "1" throw and are ignored.
							this.AllowQuantityMismatch = Convert.ToBoolean(hashArguments["allowQuantityMismatch"].ToString());
						} catch { }
					}
				} catch {
				}
			}
		}
		//--------------------------------------------------
		/// <summary>
		/// Method to be overridden to extract name value pairs or Xml from request
		/// </summary>
		public virtual bool ParseXmlRequest(Microsoft.AspNetCore.Http.HttpContext context, string xmlRequest, out string errorMessage, out string logMessage) {
			errorMessage = string.Empty;
			logMessage = string.Empty;
			return true;

		}

		//--------------------------------------------------
		/// <summary>
		/// Authenticate the user for checkout and update license calls
		/// </summary>
		public virtual bool AuthenticateUser(ref string strResponse) {
			// Uses the instance setting, which defaults to true.
			return AuthenticateUser(this.ValidatePayload, ref strResponse);
		}

		public virtual bool AuthenticateUser(bool validatePayload, ref string strResponse) {
			// The user name comparison ignores case; the password comparison is case-sensitive.
			if (string.Compare(this.ValidUser, this.User, true) == 0) {
				if (string.Compare(this.ValidPassword, this.Password, false) == 0) {
					if (validatePayload) {
						StringBuilder sbError = new StringBuilder();
						StringBuilder sbLog = new StringBuilder();
						// Validation runs with an empty payload; the base ValidateRequest accepts
						// everything. On failure the error text becomes the response, and sbLog is
						// discarded.
						bool bFlag = ValidateRequest(string.Empty, sbError, sbLog);
						if (!bFlag) {
							strResponse = sbError.ToString();
						}

						return bFlag;
					} else {
						return true;
					}
				}
			}

			try {
				// The message echoes the supplied user name but never the password.
				strResponse = string.Format(@"Authentication Failed: Incorrect user '{0}'  or password.", this.User);
			} catch {
				strResponse = string.Format(@"Authentication Failed: Incorrect user '{0}'  or password.", this.User);
			}

			return false;
		}

		protected virtual string ReadBodyFromRequest(HttpRequest request) {
			try {
				// Allow re-reading of the body
				request.EnableBuffering();
				request.Body.Position = 0;

				// leaveOpen keeps the request body open after the reader is disposed. A null
				// encoding with BOM detection falls back to UTF-8, and -1 selects the default
				// buffer size.
				using (StreamReader reader = new StreamReader(request.Body, encoding: null, detectEncodingFromByteOrderMarks: true, bufferSize: -1, leaveOpen: true)) {
					// Blocks on the async read. Any exception yields an empty string, so callers
					// cannot tell a failed read from an empty body.
					string body = reader.ReadToEndAsync().GetAwaiter().GetResult();
					request.Body.Position = 0;  // reset stream position for later controllers/validation
					return body;
				}
			} catch {
				return string.Empty;
			}
		}

		//-------------------------------------------------------------------------------
		protected virtual bool ValidateWebhookRequest(string payload, StringBuilder sbError, StringBuilder sbLog) {
			// Default accepts every request; returning false with text in sbError rejects it.
			return true;
		}


		/// <summary>
		/// Called by AuthenticateUser when payload validation is on; this default always passes.
		/// </summary>
		protected virtual bool ValidateRequest(string payload, StringBuilder sbError, StringBuilder sbLog) {

			return true;
		}

		public void SetResultWriter(IsResult isResult) {
			this.isResult = isResult;
		}
		public IsResult GetResultWriter() {
			return this.isResult;
		}

		//---------------------------------------------------------------------------------------------
		public virtual void WriteStart(ECommerceProvider.EWriteType writeType) {
			// Initialize runs first, so keys and order fields from an earlier call are cleared
			// before the new write type is recorded.
			this.Initialize();
			this.writeType = writeType;
		}
		//---------------------------------------------------------------------------------------------
		public void HttpContextWrite_v1(string data) {
			if (m_context != null) {
				// Blocks until the UTF-8 text is written; does nothing without an HTTP context.
				m_context.Response.WriteAsync(data, Encoding.UTF8).Wait();
			}
		}
		//---------------------------------------------------------------------------------------------
		public void HttpContextWrite(string data) {
			// Both routes write the text only when an HTTP context is present.
			if (this.HttpApiVersion == "v1") {
				this.HttpContextWrite_v1(data);
				return;
			}

			if (m_context != null) {
				m_context.Response.WriteAsync(data, Encoding.UTF8).Wait();
			}

			return;
		}

		//---------------------------------------------------------------------------------------------
		public virtual void WriteEnd() {
			// Under "v1" only an error result is sent, and only if writeResponse is set and a
			// context exists; successful output is left to the specific Write* methods.
			if (this.HttpApiVersion == "v1") {

				if (this.isResult != null) {
					if (this.isResult.HasErrors) {
						if (m_context != null) {
							if (this.writeResponse) {
								this.HttpContextWrite(this.isResult.GetResult());
							}
						}
					}
				}

				return;
			}

			// Outside "v1" the result is sent whenever WriteEndResponse allows it; writeResponse
			// is not consulted on this path.
			if (this.WriteEndResponse) {
				if (this.isResult != null) {
					this.HttpContextWrite(this.isResult.GetResult());
				}
			}
		}

		/// <summary>
		/// Get/Set to determine if the WriteEnd method should actually write the end response or not.
		/// When false, only the method that expects a response will in fact write its response.
		/// </summary>
		protected virtual bool WriteEndResponse {
			get {
				// Example: "v1" with no errors returns false, so WriteEnd writes nothing.
				if (this.HttpApiVersion == "v1") {
					if (this.isResult != null) {
						if (this.isResult.HasErrors) {
							return true;
						}
					}

					return false;
				}

				// A null qlmContext or an External source suppresses the end response whatever
				// writeEndResponse holds.
				if (qlmContext != null && qlmContext.Source != QlmServerHelper.QlmContext.EventSource.External) {
					return writeEndResponse;
				}

				return false;
			}
			set {
				this.writeEndResponse = value;
			}
		}

		//---------------------------------------------------------------------------------------------
		public virtual string GetLicenseData(CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dt, out string errorMessage) {
			errorMessage = string.Empty;
			return string.Empty;
		}
		//---------------------------------------------------------------------------------------------
		public virtual string ConstructErrorResponse(string title, string status, string errorMessage) {

			return string.Empty;
		}

		//---------------------------------------------------------------------------------------------
		public virtual void WriteOrderInfo() {
		}
		//---------------------------------------------------------------------------------------------
		public virtual void WriteMaintenanceRenewalResponse(string activationKey, string msg) {
		}
		//---------------------------------------------------------------------------------------------
		public virtual void WriteUpgradeLicenseResponse(string activationKey, string msg , bool success) {

			// The whole body is msg; nothing is written without a context or when writeResponse is
			// false.
			if (this.m_context != null) {
				if (this.writeResponse) {
					this.HttpContextWrite(msg);
				}
			}

			return;

		}
		//---------------------------------------------------------------------------------------------
		public virtual void WriteRenewSubscriptionResponse(string activationKey, string msg , bool success) {

			if (this.m_context != null) {
				if (this.writeResponse) {
					// An empty message falls back to sending the activation key itself.
					if ( string.IsNullOrEmpty(msg)) {
						this.HttpContextWrite(activationKey);
					} else {
						this.HttpContextWrite(msg);
					}
				}
			}

			return;

		}
		//---------------------------------------------------------------------------------------------
		public virtual void WriteMessage(string msg) {

			if (this.m_context != null) {
				if (this.writeResponse) {
					this.HttpContextWrite(msg);
				}
			}

			return;

		}
		//---------------------------------------------------------------------------------------------
		public virtual void WriteReleaseLicenseResponse(string msg) {

			if (this.m_context != null) {
				if (this.writeResponse) {
					this.HttpContextWrite(msg);
				}
			}

			return;
		}
		//---------------------------------------------------------------------------------------------
		public virtual void WriteError(string msg) {
			// Silently ignored when no result writer is set.
			if (this.isResult != null) {
				this.isResult.WriteError(msg);
			}
		}
		//---------------------------------------------------------------------------------------------
		public virtual void WriteError(string msg, int errorCode) {
			if (this.isResult != null) {
				this.isResult.WriteError(msg, errorCode);
			}
		}

		//---------------------------------------------------------------------------------------------
		public virtual void WriteError(Exception ex, string msg) {
			// isResult must be set before this is called.
			this.isResult.WriteError(ex, msg);
		}
		//---------------------------------------------------------------------------------------------
		public virtual void WriteError(Exception ex, string msg, int errorCode) {
			// Writes the error first, then attaches the numeric code.
			this.isResult.WriteError(ex, msg);
			this.isResult.WriteErrorCode(errorCode);
		}
		//---------------------------------------------------------------------------------------------
		public virtual void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion) {
			// Opens the ActivationKey element that WriteKeyEnd closes; keys go into m_strKeys in
			// between.
			this.isResult.WriteStartElement("ActivationKey");
		}
		//---------------------------------------------------------------------------------------------
		public virtual void WriteKey(string strKey) {

			// Example: WriteKey("A") then WriteKey("B") gives "A\r\nB". Nothing is cleared here;
			// only Initialize or the ActivationKey setter resets the list.
			if (m_strKeys.Length > 0) {
				m_strKeys += "\r\n" + strKey;
			} else {
				m_strKeys = strKey;
			}
		}
		//---------------------------------------------------------------------------------------------
		public virtual string WriteKeyEnd() {
			// All collected keys go out as the element's text, closed with a full end tag, and the
			// same joined string is returned to the caller.
			this.isResult.WriteString(this.m_strKeys);
			this.isResult.WriteFullEndElement();
			return this.m_strKeys;
		}
		//---------------------------------------------------------------------------------------------

		/// <summary>
		/// GetResult() fetches output string from instance of IsResult.
		/// </summary>
		public virtual string GetResult() {

			// Without a result writer there is nothing to return, so the result is empty.
			if (this.isResult != null) {
				return this.isResult.GetResult();
			}

			return string.Empty;
		}
		//-------------------------------------------------------------------------------------------
		/// <summary>
		/// RequestQueryString() -- Gets a value from QueryString collection
		/// </summary>
		public string RequestQueryString(Microsoft.AspNetCore.Http.HttpRequest request, string strField) {
			string sResult = string.Empty;

			try {
				if (request.HttpContext != null) {
					// Lookup order is HttpContext.Items["MergedQueryParameters"], then the query
					// string, then the form. A non-empty merged value wins, and an empty value
					// there falls through to the next source.
					var mergedQueryParameters = request.HttpContext.Items["MergedQueryParameters"] as System.Collections.Specialized.NameValueCollection;
					if (mergedQueryParameters != null) {
						sResult = mergedQueryParameters[strField];
						if (!string.IsNullOrEmpty(sResult)) {
							return sResult;
						}
					}
				}
			} catch { }

			try {
				// StringValues.ToString joins repeated keys with commas, e.g. ?a=1&a=2 gives
				// "1,2".
				sResult = request.Query[strField].ToString();
			} catch {
			}

			if (sResult == null) {
				sResult = string.Empty;
			}

			if (sResult.Length == 0) {
				// The form fallback means apostrophes are replaced only when the value came from
				// the form, not from the query string.
				sResult = RequestForm(request, strField);
			}

			return sResult;
		}
		//-------------------------------------------------------------------------------------------
		public string RequestForm(Microsoft.AspNetCore.Http.HttpRequest request, string strField) {
			string sResult = string.Empty;

			try {
				// Reading Form throws when the request is not form-encoded; the catch turns that
				// into an empty value.
				sResult = (string)request.Form[strField];
			} catch {
				sResult = string.Empty;
			}

			if (sResult == null) {
				sResult = string.Empty;
			} else {

				// Apostrophes become spaces, e.g. "O'Brien" becomes "O Brien".
				sResult = sResult.Replace("'", " ");
			}

			return sResult;
		}
		//-------------------------------------------------------------------------------------------
		/// <summary>
		/// Initialize() -- resets the order state before a response is written.
		/// </summary>
		public virtual void Initialize() {
			// Only order-level state is reset; customer fields, credentials, expiryDate and
			// floatingSeats keep their values across calls.
			this.m_strKeys = string.Empty;
			this.orderID = string.Empty;
			this.receiptID = string.Empty;
			this.quantity = -1;
			this.orderStatus = 0;
			this.maintenancePlan = 0;
			this.affiliateID = string.Empty;
		}
		//--------------------------------------------------
		/// <summary>
		/// InitializeUser() -- determines valid user by user name and password requested.
		/// </summary>
		public virtual void InitializeUser() {
			if (m_context != null) {
				// Values go straight into the fields, bypassing the User/Password setters, so they
				// are stored untrimmed. Each fallback runs only while the value is still empty.
				user = this.RequestQueryString(this.m_context.Request, "username");
				if (string.IsNullOrEmpty(user)) {
					user = this.RequestQueryString(this.m_context.Request, "UserName");
				}

				if (string.IsNullOrEmpty(user)) {
					user = this.RequestForm(this.m_context.Request, "user_name");
				}


				password = this.RequestQueryString(this.m_context.Request, "password");
				if (string.IsNullOrEmpty(password)) {
					password = this.RequestQueryString(this.m_context.Request, "master_password");
				}                         
				if (string.IsNullOrEmpty(password)) {
					password = this.RequestForm(this.m_context.Request, "master_pass");
				}
				// Comodo passes it on the querystring but it arrives in the context RequestBody and not the form collection
				if (string.IsNullOrEmpty(password)) {
					password = this.GetQueryStringValue(this.m_context, "password");
				}
			}
		}

		private string GetQueryStringValue(Microsoft.AspNetCore.Http.HttpContext context, string key) {
			if (context != null && context.Request != null) {
				try {
					// Rebuilds the full request URL and parses its query with
					// HttpUtility.ParseQueryString, which URL-decodes values. A URL that cannot be
					// parsed yields an empty string.
					var uri = new Uri(context.Request.GetDisplayUrl());
					var q = uri.Query;
					var queryDictionary = System.Web.HttpUtility.ParseQueryString(q);

					// A key present without a value comes back null here and so ends as an empty
					// string.
					if (queryDictionary[key] != null) {
						return queryDictionary[key];
					}
				} catch { }
			} 

			return string.Empty;

		}
		//--------------------------------------------------
		/// <summary>
		/// ExtractArguments() -- Abstract, defined in the vendor specific extender classes.
		/// </summary>

		public virtual void ExtractArguments( Microsoft.AspNetCore.Http.HttpContext context, string dateTimeFormat, 
		ref int productID, 
		ref int majorVersion,
		ref int minorVersion,
		ref string vendor,
		ref string qlmVersion,
		ref int[] features, 
		ref string userData1, 
		ref string affiliateID , 
		ref bool useMultipleActivationsKey ) {
			
			
		}

		//--------------------------------------------------
		/// <summary>
		/// WebHookHandler() -- Abstract, defined in the vendor specific extender classes.
		/// </summary>
		public virtual List<WebHookAction> WebHookHandler(string json, QlmLicenseLib.QlmLicense qlmLicense, out string errorMessage, out string logMessage) {

			// The default returns null, not an empty list, so callers must handle null.
			errorMessage = string.Empty;
			logMessage = string.Empty;
			return null;
		}
		//--------------------------------------------------
		public virtual string CalculateSha256(string input, string secretKey) {

			// Result is the SHA-256 of the UTF-8 input as 64 lowercase hex characters.
			StringBuilder sb = new StringBuilder();
			using SHA256 hasher = SHA256.Create();
			Byte[] bytes = Encoding.UTF8.GetBytes(input);
			bytes = hasher.ComputeHash(bytes);

			for (int i = 0; i < bytes.Length; i++) {
				sb.Append(bytes[i].ToString("x2").ToLower());
			}

			return sb.ToString();
		}

		//--------------------------------------------------
		public virtual string CalculateSha256Base64(string input, string secretKey) {
			var encoding = new System.Text.UTF8Encoding();

			// HMAC-SHA256 keyed with the UTF-8 bytes of secretKey; the Base64 result is always 44
			// characters.
			using (HMACSHA256 hmac = new HMACSHA256(encoding.GetBytes(secretKey))) {
				byte[] bytesToSign = encoding.GetBytes(input);
				string hash = Convert.ToBase64String(hmac.ComputeHash(bytesToSign));
				return hash;
			}

		}
		//--------------------------------------------------
		public virtual string CalculateSha512Base64(string input, string secretKey) {
			var encoding = new System.Text.UTF8Encoding();

			// HMAC-SHA512 with a UTF-8 key; the Base64 result is always 88 characters.
			using (HMACSHA512 hmac = new HMACSHA512(encoding.GetBytes(secretKey))) {
				byte[] bytesToSign = encoding.GetBytes(input);
				string hash = Convert.ToBase64String(hmac.ComputeHash(bytesToSign));
				return hash;
			}

		}
		//---------------------------------------------------
		/// <summary>
		/// Gets the activation for the qlm license by orderID and returns true if there is one already set
		/// </summary>
		protected bool CheckIfDuplicateOrder(QlmLicenseLib.QlmLicense license, string orderID, out string message) {
			message = string.Empty;
			try {
				// Without a license object or web service URL no lookup is possible, and the order
				// is treated as not a duplicate.
				if (license == null || string.IsNullOrEmpty(license.DefaultWebServiceUrl)) {
					return false;
				}

				string result;
				// Asks the license server for any key already issued for this order id.
				license.GetActivationKeyFromOrderID(string.Empty, orderID, out result);

				QlmLicenseLib.ILicenseInfo licenseInfo;
				licenseInfo = new QlmLicenseLib.LicenseInfo();
				// A parsed reply that carries an activation key means the order was already
				// fulfilled. Any exception ends in false, and message keeps whatever was set
				// before the failure.
				bool b = license.ParseResults(result, ref licenseInfo, ref message);
				if (b) {
					return !string.IsNullOrEmpty(licenseInfo.ActivationKey);
				} else {
					message = string.Concat("No key found for order id: ", orderID, ".");
				}
			} catch  {
			
			}

			return false;
		}

		public virtual string ValidUser {
			get {
				return this.validUser;
			}
			set {
				// Trims surrounding whitespace; null is stored as null. The same rule applies to
				// ValidPassword, User and Password.
				if (value != null) {
					this.validUser = value.Trim();
				} else {
					this.validUser = value;
				}
			}
		}

		public virtual string ValidPassword {
			get {
				return this.validPassword;
			}
			set {
				if (value != null) {
					this.validPassword = value.Trim();
				} else {
					this.validPassword = value;
				}
			}
		}
		public virtual string User {
			get {
				return this.user;
			}
			set {
				if (value != null) {
					user = value.Trim();
				} else {
					user = value;
				}
			}
		}

		public virtual string Password {
			get {
				return this.password;
			}
			set {
				if (value != null) {
					this.password = value.Trim();
				} else {
					this.password = value;
				}
			}
		}

		public virtual string OrderID {
			get {
				return orderID;
			}
			set {
				this.orderID = value;
			}
		}

		public virtual int OrderStatus {
			get {
				
				// Read lazily only while the cached status is 0: the form field order_status
				// first, then the query string. Once non-zero it is cached; setting 0 turns the
				// lookup back on.
				if ( this.m_context != null ){
					if (orderStatus == 0) {
						var statusAsString = string.Empty;
						try {
							statusAsString = RequestForm(this.m_context.Request, "order_status");
						} catch {
						}
						try {
							if ( string.IsNullOrEmpty(statusAsString)) {
								statusAsString = RequestQueryString(this.m_context.Request, "order_status");
							}

							if ( string.IsNullOrEmpty(statusAsString)) {
								orderStatus = 0;
							} else {
								// Enum.Parse takes a member name, case-sensitive, or a number. "5"
								// gives 5 even if no member has that value, and an unknown name
								// throws, which resets the status to 0.
								orderStatus = (int)Enum.Parse(typeof(QlmLicenseLib.EOrderStatus), statusAsString);
							}
						} catch {
							orderStatus = 0;
						}
					}
				}

				return orderStatus;
			}
			set {
				this.orderStatus = value;
			}
		}

		public virtual string ReceiptID {
			get {
				return this.receiptID;
			}
			set {
				this.receiptID = value;
			}
		}

		public virtual string CustomerEmail {
			get {
				return this.customerEmail;
			}
			set {
				this.customerEmail = value;
			}
		}

		public virtual string CustomerName {
			get {
				return this.customerName;
			}
			set {
				this.customerName = value;
			}
		}

		public virtual string CustomerCompany {
			get {
				return this.customerCompany;
			}
			set {
				this.customerCompany = value;
			}
		}

		public virtual string CustomerAddress1 {
			get {
				return this.customerAddress1;
			}
			set {
				this.customerAddress1 = value;
			}
		}

		public virtual string CustomerAddress2 {
			get {
				return this.customerAddress2;
			}
			set {
				this.customerAddress2 = value;
			}
		}

		public virtual string CustomerCity {
			get {
				return this.customerCity;
			}
			set {
				this.customerCity = value;
			}
		}

		public virtual string CustomerState {
			get {
				return this.customerState;
			}
			set {
				this.customerState = value;
			}
		}

		public virtual string CustomerZip {
			get {
				return this.customerZip;
			}
			set {
				this.customerZip = value;
			}
		}

		public virtual string CustomerCountry {
			get {
				return this.customerCountry;
			}
			set {
				this.customerCountry = value;
			}
		}

		public virtual string CustomerPhone {
			get {
				return customerPhone;
			}
			set {
				this.customerPhone = value;
			}
		}

		public virtual string CustomerIP {
			get {
				return customerIP;
			}
			set {
				this.customerIP = value;
			}
		}

		public virtual string CustomerNotes {
			get {
				return this.customerNotes;
			}
			set {
				this.customerNotes = value;
			}
		}

		public virtual int Quantity {
			get {
				return this.quantity;
			}
			set {
				this.quantity = value;
			}
		}
		/// <summary>
		/// Same field as Quantity; GetQuantity uses this one, so overriding Quantity does not
		/// change it.
		/// </summary>
		public virtual int RawQuantity {
			get {
				return this.quantity;
			}
			set {
				this.quantity = value;
			}
		}
		public virtual int FloatingSeats {
			get {
				return this.floatingSeats;
			}
			set {
				this.floatingSeats = value;
			}
		}

		public virtual int MaintenancePlan {
			get {
				// With a context, every read re-parses num_cycles and overwrites the field, so a
				// value set through the setter is lost. Example: "3" gives 3; "abc" or a missing
				// field gives 0.
				if (m_context != null) {
					var planAsString = string.Empty;
					try {
						planAsString = this.RequestForm(this.m_context.Request, "num_cycles");
					} catch {
					}
					try {
						if ( string.IsNullOrEmpty(planAsString)) {
							planAsString = this.RequestQueryString(this.m_context.Request, "num_cycles");
						}


						if (string.IsNullOrEmpty(planAsString)) {
							this.maintenancePlan = 0;
						} else {
							this.maintenancePlan = Convert.ToInt32(planAsString);
						}
					} catch {
						this.maintenancePlan = 0;
					}
				}

				return this.maintenancePlan;
			}
			set {
				this.maintenancePlan = value;
			}
		}

		public virtual string IpnKeyForActivationKey {
			get {
				return "ACTIVATIONKEY";
			}
		}
		public virtual string IpnKeyForMaintenancePlan {
			get {
				return "MAINTENANCEPLAN";
			}
		}

		public virtual string AffiliateID {
			get {
				if (m_context != null) {
					// With a context, every read replaces the stored value with the request's
					// affiliateID (form first, then query), so setter values hold only when there
					// is no context.
					this.affiliateID = this.RequestForm(this.m_context.Request, "affiliateID");
					try {
						if (string.IsNullOrEmpty(this.affiliateID)) {
							this.affiliateID = this.RequestQueryString(this.m_context.Request, "affiliateID");
						}
					} catch {
						this.affiliateID = string.Empty;
					}
				}

				return this.affiliateID;
			}
			set {
				this.affiliateID = value;
			}
		}

		public virtual string ExpiryDate {
			get {
				if (m_context != null) {
					// Same rule as AffiliateID: with a context, the request's maintenance_end_date
					// replaces any value set earlier.
					this.expiryDate = this.RequestForm(this.m_context.Request, "maintenance_end_date");
					try {
						if (string.IsNullOrEmpty(this.expiryDate)) {
							this.expiryDate = this.RequestQueryString(this.m_context.Request, "maintenance_end_date");
						}
					} catch {
						this.expiryDate = string.Empty;
					}
				}

				return this.expiryDate;
			}
			set {
				this.expiryDate = value;
			}
		}

		public bool WriteResponse {

			set {
				this.writeResponse = value;
			}
			get {
				return this.writeResponse;
			}
		}

		public bool PrivacyConsent {

			set {
				this.privacyConsent = value;
			}
			get {

				// Unlike the other request-backed getters, the stored value changes only when the
				// request carries "privacy". A value such as "yes" fails Convert.ToBoolean and
				// leaves the previous value.
				if ( this.m_context != null) {
					string consent = this.RequestForm(this.m_context.Request, "privacy");
					try {
						if ( string.IsNullOrEmpty(consent)) {
							consent = this.RequestQueryString(this.m_context.Request, "privacy");
						}

						if (!string.IsNullOrEmpty(consent)) {
							this.privacyConsent = Convert.ToBoolean(consent);
						}
					} catch { }
				}
				return this.privacyConsent;
			}
		}
		//--------------------------------------------------
		public void WriteTheResponse(string txt) {
			if (this.writeResponse) {
				if (this.m_context != null) {
					this.HttpContextWrite(txt);
				}
			}
		}
		//--------------------------------------------------
		public void WriteResponseContentType(string contentType) {
			if (this.writeResponse) {
				if (this.m_context != null) {
					// Call this before any body is written, since headers cannot change once the
					// response has started.
					this.m_context.Response.ContentType = contentType;
				}
			}
		}
		//--------------------------------------------------
		private bool IsXml(string xmlString) {
			try {
				// Parses the whole string; only XmlException is caught, so a null argument still
				// throws.
				var xDoc = System.Xml.Linq.XElement.Parse(xmlString);
				return true;
			} catch (System.Xml.XmlException) {
				return false;
			}
		}
		//--------------------------------------------------
		private bool IsXml2(string xmlString) {
			try {
				// Strings that begin with the literal declaration return true without parsing;
				// malformed XML returns false.
				if (xmlString.StartsWith("<?xml")) {
					return true;
				}

				using (StringReader sreader = new StringReader(xmlString)) {
					using (System.Xml.XmlReader xReader = System.Xml.XmlReader.Create(sreader)) {
						xReader.MoveToContent();
						return xReader.NodeType == XmlNodeType.XmlDeclaration;
					}
				}
			} catch (System.Xml.XmlException) {
				return false;
			}
		}
		//--------------------------------------------------
		protected string RemoveDuplicateXmlDeclaration(string xmlString) {

			try {
				// Acts only after a declaration has already been written. Any load failure returns
				// the input unchanged.
				if (this.xmlDeclarationWritten) {

					XmlDocument xmlDoc = new XmlDocument();
					// A null resolver keeps LoadXml from fetching external DTDs or entities.
					xmlDoc.XmlResolver = null;
					xmlDoc.LoadXml(xmlString);

					if (xmlDoc.FirstChild.NodeType == XmlNodeType.XmlDeclaration) {
						xmlDoc.RemoveChild(xmlDoc.FirstChild);

						using (StringWriter sw = new StringWriter()) {
							// OmitXmlDeclaration stops the writer from adding a new declaration of
							// its own after the old one was removed.
							using (XmlWriter xw = XmlWriter.Create(sw, new XmlWriterSettings() { OmitXmlDeclaration = true })) {
								xmlDoc.Save(xw);
								return sw.ToString();
							}
						}
					}
				}
			} catch {
			}
			return xmlString;
		}
		//--------------------------------------------------

		public string ProviderUrl {
			get {
				return providerUrl;
			}
			set {
				providerUrl = value;
			}
		}

		public string ProviderApiKey {
			get {
				return providerApiKey;
			}
			set {
				providerApiKey = value;
			}
		}

		public string ProviderSharedKey {
			get {
				return providerSharedKey;
			}
			set {
				providerSharedKey = value;
			}
		}

		public string QlmActivationKey {
			get {
				return qlmActivationKey;
			}
			set {
				qlmActivationKey = value;
			}
		}

		public string QlmComputerKey {
			get {
				return qlmComputerKey;
			}
			set {
				qlmComputerKey = value;
			}
		}

		public StringBuilder SbFullLog {
			get {
				return sbFullLog;
			}
			set {
				sbFullLog = value;
			}
		}

		public string ConnectionString {
			get {
				return connectionString;
			}
			set {
				connectionString = value;
			}
		}

		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		public int QlmProductID {
			get {
				return qlmProductID;
			}
			set {
				qlmProductID = value;
			}
		}

		public int QlmMajorVersion {
			get {
				return qlmMajorVersion;
			}
			set {
				qlmMajorVersion = value;
			}
		}

		public int QlmMinorVersion {
			get {
				return qlmMinorVersion;
			}
			set {
				qlmMinorVersion = value;
			}
		}

		public string QlmPublicKey {
			get {
				return qlmPublicKey;
			}
			set {
				qlmPublicKey = value;
			}
		}

		public bool QlmRequiresLicense {
			get {
				return qlmRequiresLicense;
			}
			set {
				this.qlmRequiresLicense = value;
			}
		}

		public bool LicenseValid {
			set {
				this.licenseValid = value;
			}
			get {
				return this.licenseValid;
			}
		}

		public QlmServerHelper.QlmContext QlmContext {
			set {
				qlmContext = value;
			}
			get {
				return this.qlmContext;
			}
		}

		public bool AllowQuantityMismatch {
			set {
				allowQuantityMismatch = value;
			}
			get {
				return this.allowQuantityMismatch;
			}
		}

		protected bool XmlDeclarationWritten {
			set {
				this.xmlDeclarationWritten = value;
			}
			get {
				return this.xmlDeclarationWritten;
			}
		}

		public string HttpApiVersion {
			get {
				return httpApiVersion;
			}
			set {
				httpApiVersion = value;
			}
		}

		public bool ValidatePayload {
			get {
				return validatePayload;
			}
			set {
				this.validatePayload = value;
			}
		}

		public ECommerceProvider.EWriteType WriteType {
			get {
				return this.writeType;
			}
			set {
				this.writeType = value;
			}
		}


		/// <summary>
		/// Powers of two, so LogEvent can test each type against the loggingLevel mask.
		/// </summary>
		public enum EventType : int {
			Error = 1,
			Warning = 2,
			Information = 4,
			Verbose = 8
		}

		/// <summary>
		/// Recorded by WriteStart to say which operation the response belongs to.
		/// </summary>
		public enum EWriteType : int {
			CreateKey = 0,
			RenewMaintenance = 1,
			UpgradeLicense = 2,
			ReleaseLicense = 3,
			RenewSubscription = 4,
			RevokeLicense = 5,
			UpdateLicense = 6,
			UpdateUserInformation = 7
		}

		//-------------------------------------------------------------------------------------------
		// Extensions for helping translate Newtonsoft Json to dynamic objects that can be used to
		// iterate over objects and extract the values into a NameValueCollection
		//
		protected void AddToNvc(NameValueCollection nvc, IDictionary<string, object> dict, string dictKey, string nvcKey) {
			// Missing keys and null values are skipped. NameValueCollection.Add appends, so adding
			// the same nvcKey twice reads back as "a,b".
			try {
				if (dict.ContainsKey(dictKey)) {
					if (dict[dictKey] != null) {
						nvc.Add(nvcKey, dict[dictKey].ToString());
					}
				}
			} catch {
			}
		}

		protected void AddToNvc(NameValueCollection nvc, ExpandoObject eo, string dictKey, string nvcKey) {

			try {
				// ExpandoObject implements IDictionary<string, object>, so its members can be
				// looked up by name through the dictionary overload.
				IDictionary<string, object> dict = eo;
				AddToNvc(nvc, dict, dictKey, nvcKey);
			} catch {
			}
		}

		protected string GetInnerXml(XmlNode node, string tag) {
			// SelectSingleNode returns null for a missing tag, and the resulting exception reaches
			// the caller.
			return node.SelectSingleNode(tag).InnerText;
		}

		protected string AddToNvc(NameValueCollection nvc, System.Xml.XmlNode node, string tag) {
			// Stores under the tag name itself and returns the text even when it was empty and not
			// added.
			string val = GetInnerXml(node, tag);
			if (!string.IsNullOrEmpty(val)) {
				nvc.Add(tag, val);

			}
			return val;
		}

		protected string GetDictValue(ExpandoObject eo, string dictKey) {
			IDictionary<string, object> dict = eo;

			return GetDictValue(dict, dictKey);
		}

		protected string GetDictValue(IDictionary<string, object> dict, string dictKey) {
			try {
				// A missing key returns empty, and so does a null value, because its ToString
				// throws and is caught.
				if (dict.ContainsKey(dictKey)) {
					return dict[dictKey].ToString();
				}
			} catch {
			}

			return string.Empty;

		}

		//-------------------------------------------------------------------------------------------
		// FUNCTION THAT FETCHES A CALLING USERNAME FROM AN HTTPCONTEXT. RETURNS THAT USERNAME
		//
		private string CallingUser(Microsoft.AspNetCore.Http.HttpContext context) {

			string userLogon = string.Empty;

			if (context != null) {
				// Falls back to the remote IP address when the request carries no authenticated
				// name.
				userLogon = context.User.Identity.Name;

				if (String.IsNullOrEmpty(userLogon)) {
					try {
						 var connection = context
   							.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>();
						 userLogon = connection?.RemoteIpAddress.ToString();
					} catch {

					}
				}
			}

			return userLogon;
		}

		//-------------------------------------------------------------------------------------------
		//New LogEvent() Method which takes a 'user' argument
		//
		protected void LogEvent(string source, int eventID, EventType type, string category, string user, string details) {

			CalneLio.EventLogDsTableAdapters.EventLogTableAdapter ta = null;
			try {
				// A new adapter is created per call, pointed at the context's database when there
				// is one. Every failure, including null details, is swallowed so logging never
				// breaks the request.
				ta = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
				if (qlmContext != null) {
					ta.Connection.ConnectionString = qlmContext.ConnectionString;
				}

				// Example: loggingLevel 3 and Information(4) gives 3 & 4 = 0, so it is skipped;
				// Error(1) gives 3 & 1 = 1, so it is written with a UTC timestamp.
				if ((this.loggingLevel & (int)type) == (int)type) {
					ta.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
				}

			} catch {
			}
		}


		//-------------------------------------------------------------------------------------------
		// GET QUANTITY
		//-------------------------------------------------------------------------------------------
		public virtual int GetQuantity(int cmdLineQuantity) {

			// -1 means no command-line value, so the quantity taken from the order is used
			// instead.
			if (cmdLineQuantity == -1) {
				return this.RawQuantity;
			} else {
				return cmdLineQuantity;
			}
		}

		//-------------------------------------------------------------
		// BORROWED HASH CHECKER
		//
		public static string CalcHMACSHA256Hash(string message) {

			// Computes an unkeyed SHA-256 of the UTF-8 message as lowercase hex, the same format
			// CalculateSha256 produces.
			SHA256 mySha256 = SHA256.Create();
			try {
				byte[] bytReturn = mySha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(message));

				return string.Join("", bytReturn.ToList().Select(b => b.ToString("x2")).ToArray());
			} finally {
				if (mySha256 != null) {
					((IDisposable)mySha256).Dispose();
				}
			}
		}

		public static string CalcHMACSHA256Hash(string message, string sharedKey) {

			// The key is encoded as ASCII, so non-ASCII characters become '?'. Result is 64
			// lowercase hex characters.
			byte[] keyBytes = System.Text.Encoding.ASCII.GetBytes(sharedKey);
			using HMACSHA256 hmacsha256 = new HMACSHA256(keyBytes);

			byte[] bytReturn = hmacsha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(message));

			return string.Join("", bytReturn.ToList().Select(b => b.ToString("x2")).ToArray());
		}

		public static string CalcHMACSHA256HashBase64(string message, string sharedKey) {

			// Same keyed hash as the hex overload, returned as 44 Base64 characters. For an ASCII
			// key it matches CalculateSha256Base64.
			byte[] keyBytes = System.Text.Encoding.ASCII.GetBytes(sharedKey);
			using HMACSHA256 hmacsha256 = new HMACSHA256(keyBytes);

			byte[] bytReturn = hmacsha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(message));

			return Convert.ToBase64String(bytReturn);
		}
		//-------------------------------------------------------------
		/// <summary>
		/// FUNCTION TO GENERATE THE MD5 HASH
		/// </summary>
		public string CalcMD5Hash(string input) {
			using MD5CryptoServiceProvider mDAlgorithm = new MD5CryptoServiceProvider();
			// Returns the MD5 of the UTF-8 input as 32 lowercase hex characters.
			Byte[] bytes = Encoding.UTF8.GetBytes(input);
			bytes = mDAlgorithm.ComputeHash(bytes);

			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < bytes.Length; i++) {
				sb.Append(bytes[i].ToString("x2").ToLower());
			}

			return sb.ToString();
		}
		//-------------------------------------------------------------------------------------------
		// READ THE ACTUAL INPUT STREAM
		//-------------------------------------------------------------------------------------------
		public virtual string ReadWebHookInput() {

			if (this.m_context != null) {
				// Rewinds the body after reading, so the same input can be read again by later
				// code.
				return this.ReadBodyFromRequest(this.m_context.Request);
			}

			return string.Empty;
		}

		//---------------------------------------------------------------------------------------------
		/// <summary>
		///  Validates the extension license using the license properties of this provider.
		/// </summary>
		public virtual bool ValidateLicense(string computerID, out ILicenseInfo licenseInfo, out QlmLicense license) {
			licenseInfo = null;
			license = null;

			// A check runs only when a licence is required and none has passed yet; otherwise it
			// returns true and both out values stay null.
			if (QlmRequiresLicense && !this.licenseValid) {
				bool result = ValidateExtensionLicense( QlmActivationKey, QlmComputerKey, computerID, QlmProductID, QlmMajorVersion, QlmMinorVersion, QlmPublicKey , out licenseInfo, out license);
				return result;

			} else {
				// No license is required or the license has already been validated so simply proceed
				return true;
			}

		}


		public virtual bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo, out QlmLicense license) {

			licenseInfo = null;
			license = null;

			var licenseCheck = new QLM.Internal.LicenseCheck(false, false, false);
			// The outcome is cached in licenseValid, so a pass is not repeated and a failure is
			// retried on the next ValidateLicense call.
			this.licenseValid = licenseCheck.ValidateExtensionLicense(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, publicKey, out licenseInfo, out license);
			return this.licenseValid;
		}

	}


}
