/*
 * Holds the state of one e-commerce order request and gives provider subclasses shared plumbing
 * for reading it and answering it. The parsing and validation hooks (ParseUrl, ParseXmlRequest,
 * ValidateRequest, WebHookHandler, ExtractArguments) do nothing or accept everything here and are
 * meant to be overridden. The base class looks up request fields from merged parameters, the query
 * string and the form, checks credentials, writes responses, hashes payloads, logs events and
 * validates an extension license. Responses either go straight to the HttpContext through
 * HttpContextWrite or build up in the IsResult writer, which WriteEnd flushes depending on
 * HttpApiVersion and WriteEndResponse. WriteStart calls Initialize, which resets the per-order
 * fields, but customer fields and credentials carry over between orders.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Dynamic;
using System.Xml;
using System.Xml.Linq;
using System.Web;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;
using QlmServerUtils;
using CalneLio;
using CalneLio.EventLogDsTableAdapters;
using QlmLicenseLib;
using QLM.Internal;

namespace Brilanor
{
	#region Public classes

	/// <summary>
	/// Base class for e-commerce providers: reads order requests and writes the responses of the web service.
	/// </summary>
	public class ECommerceProvider
	{
		#region Private/Protected variables

		private const string CLASS_NAME = "ECommerceProvider";
		private string m_name;
		protected HttpContext m_context;
		protected int orderStatus;
		protected int floatingSeats;
		protected int maintenancePlan;
		private bool bPrivacyConsent;
		private bool bLicenseValid;
		private bool bXmlDeclarationWritten;
		private string providerUrl;
		private string providerApiKey;
		private string providerSharedKey;
		private string qlmActivationKey;
		private string qlmComputerKey;
		private string m_connectionString;
		protected QlmServerHelper.QlmContext qlmContext;
		private XmlTextWriter xmlWriter;
		private MemoryStream memoryStream;
		protected IsResult isResult;
		private bool bRequiresLicense;
		private bool _allowQuantityMismatch;
		private EWriteType writeType;
		/// <summary>
		/// Holds the activation keys built up by WriteKey and emitted by WriteKeyEnd; Initialize
		/// clears it.
		/// </summary>
		protected string m_strKeys = string.Empty;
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
		/// -1 means no quantity was supplied; GetQuantity and Initialize rely on this value.
		/// </summary>
		protected int quantity = -1;
		protected string affiliateID = string.Empty;
		protected string expiryDate = string.Empty;
		/// <summary>
		/// Used by the one-argument AuthenticateUser to decide whether ValidateRequest runs after
		/// the credentials match.
		/// </summary>
		private bool validatePayload = true;
		protected bool writeResponse = true;
		protected bool writeEndResponse = true;
		private string _httpApiVersion = string.Empty;
		private StringBuilder sbFullLog = new StringBuilder();
		/// <summary>
		/// Bit mask tested in LogEvent against EventType values; 3 is Error(1)|Warning(2), so
		/// Information and Verbose events are not logged unless LoggingLevel is raised.
		/// </summary>
		private int nLoggingLevel = 3;
		/// <summary>
		/// -1 until set by a caller or by SetPropertiesFromHashtable; passed unchanged into
		/// ValidateExtensionLicense.
		/// </summary>
		private int nProductID = -1;
		private int nMajorVersion = -1;
		private int nMinorVersion = -1;
		private string strPublicKey = string.Empty;

		#endregion

		#region Constructors

		/// <summary>
		/// Only this constructor creates the memory stream and the XML writer, using UTF-8 without
		/// a byte-order mark; the other two leave them null.
		/// </summary>
		public ECommerceProvider(QlmServerHelper.QlmContext qlmContext)
		{
			memoryStream = new MemoryStream();
			Encoding encoding = new UTF8Encoding(false);
			xmlWriter = new XmlTextWriter(memoryStream, encoding);
			this.qlmContext = qlmContext;
			if(qlmContext != null)
			{
				m_connectionString = qlmContext.ConnectionString;
			}
		}

		/// <summary>
		/// Use when the caller already owns an IsResult writer; all error and key writing goes
		/// through it.
		/// </summary>
		public ECommerceProvider(QlmServerHelper.QlmContext qlmContext, IsResult isResult)
		{
			this.isResult = isResult;
			this.qlmContext = qlmContext;
			if(qlmContext != null)
			{
				m_connectionString = qlmContext.ConnectionString;
			}
		}

		/// <summary>
		/// Binds the provider to a live request, so the getters that read the request (OrderStatus,
		/// MaintenancePlan, AffiliateID, ExpiryDate, PrivacyConsent) and the response writers
		/// become active.
		/// </summary>
		public ECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context)
		{
			m_context = context;
			this.qlmContext = qlmContext;
			if(qlmContext != null)
			{
				m_connectionString = qlmContext.ConnectionString;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Write-only; replaces the whole mask, so to log Information as well use 7 (1|2|4).
		/// </summary>
		public int LoggingLevel
		{
			set
			{
				nLoggingLevel = value;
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
		/// No-op hook; a subclass fills hashArguments from the request and reports problems through
		/// errorMessage.
		/// </summary>
		public virtual void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
		{
		}

		/// <summary>
		/// Default reports success without sending anything.
		/// </summary>
		public virtual bool SendResponse(string payload, out string errorMessage)
		{
			errorMessage = string.Empty;
			return true;
		}

		/// <summary>
		/// A null table is ignored. Each value is converted inside its own try, so a value that
		/// fails to convert leaves that property unchanged and the others are still applied.
		/// </summary>
		public virtual void SetPropertiesFromHashtable(Hashtable hashArguments)
		{
			if(hashArguments == null)
				return;

			try
			{
				if(hashArguments.Contains(ik.a(27006)))
				{
					try
					{
						QlmProductID = Convert.ToInt32(hashArguments[ik.a(27006)].ToString());
					}
					catch
					{
					}
				}

				// The second quantity key is read only when the first is absent; if the first is
				// present but not an integer, Quantity stays as it was and the second key is not
				// tried.
				if(hashArguments.Contains(ik.a(27024)))
				{
					try
					{
						Quantity = Convert.ToInt32(hashArguments[ik.a(27024)].ToString());
					}
					catch
					{
					}
				}
				else if(hashArguments.Contains(ik.a(22408)))
				{
					try
					{
						Quantity = Convert.ToInt32(hashArguments[ik.a(22408)].ToString());
					}
					catch
					{
					}
				}

				if(hashArguments.Contains(ik.a(22417)))
				{
					try
					{
						// Convert.ToBoolean accepts "true" or "false" in any case; anything else
						// throws and is ignored.
						AllowQuantityMismatch = Convert.ToBoolean(hashArguments[ik.a(22417)].ToString());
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
			// Uses the ValidatePayload property so callers can switch payload checking off for the
			// whole provider.
			return AuthenticateUser(ValidatePayload, ref strResponse);
		}

		/// <summary>
		/// The user name is compared case-insensitively and the password case-sensitively. Only
		/// after both match, and only if validatePayload is set, does ValidateRequest run with an
		/// empty payload; its error text then becomes strResponse. InitializeUser assigns the user
		/// and password fields directly, so values it reads are compared without trimming.
		/// </summary>
		public virtual bool AuthenticateUser(bool validatePayload, ref string strResponse)
		{
			if(string.Compare(ValidUser, User, true) == 0)
			{
				if(string.Compare(ValidPassword, Password, false) == 0)
				{
					if(validatePayload)
					{
						StringBuilder sbError = new StringBuilder();
						StringBuilder sbLog = new StringBuilder();
						bool isValid = ValidateRequest(string.Empty, sbError, sbLog);
						if(!isValid)
						{
							strResponse = sbError.ToString();
						}
						return isValid;
					}
					return true;
				}
			}

			try
			{
				// If the first message format fails, the second one is used, so strResponse always
				// gets a message on the failure path.
				strResponse = string.Format(ik.a(22527), User);
			}
			catch
			{
				strResponse = string.Format(ik.a(20512), User);
			}
			return false;
		}

		/// <summary>
		/// EnableBuffering makes the body seekable, so it can be rewound before and after reading
		/// and later readers still see the whole body. The reader is created with leaveOpen true so
		/// disposing it does not close the request stream. The read blocks synchronously, and any
		/// failure gives an empty string.
		/// </summary>
		protected virtual string ReadBodyFromRequest(HttpRequest request)
		{
			try
			{
				request.EnableBuffering();
				request.Body.Position = 0L;
				using(StreamReader reader = new StreamReader(request.Body, null, true, -1, true))
				{
					string body = reader.ReadToEndAsync().GetAwaiter().GetResult();
					request.Body.Position = 0L;
					return body;
				}
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Default accepts every webhook payload; subclasses check signatures here and report
		/// through sbError and sbLog.
		/// </summary>
		protected virtual bool ValidateWebhookRequest(string payload, StringBuilder sbError, StringBuilder sbLog)
		{
			return true;
		}

		/// <summary>
		/// Default accepts; AuthenticateUser uses the result and copies sbError into its response
		/// on failure.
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
		/// Calls Initialize first so keys and order fields from a previous order are cleared before
		/// the new write type is recorded.
		/// </summary>
		public virtual void WriteStart(EWriteType writeType)
		{
			Initialize();
			this.writeType = writeType;
		}

		/// <summary>
		/// Blocks on the async write; nothing is written when no context is bound.
		/// </summary>
		public void HttpContextWrite_v1(string data)
		{
			if(m_context != null)
			{
				m_context.Response.WriteAsync(data, Encoding.UTF8, default).Wait();
			}
		}

		/// <summary>
		/// When HttpApiVersion matches the checked value the write goes through
		/// HttpContextWrite_v1; otherwise it is written directly with the same call.
		/// </summary>
		public void HttpContextWrite(string data)
		{
			if(_httpApiVersion == ik.a(23912))
			{
				HttpContextWrite_v1(data);
				return;
			}

			if(m_context != null)
			{
				m_context.Response.WriteAsync(data, Encoding.UTF8, default).Wait();
			}
		}

		/// <summary>
		/// Under one API version only an errored result is flushed, and only if writeResponse is
		/// set. Otherwise the result is flushed whenever WriteEndResponse allows it and a result
		/// writer exists.
		/// </summary>
		public virtual void WriteEnd()
		{
			if(HttpApiVersion == ik.a(23928))
			{
				if(isResult != null && isResult.HasErrors)
				{
					if(m_context != null && writeResponse)
					{
						HttpContextWrite(isResult.GetResult());
					}
				}
			}
			else
			{
				if(WriteEndResponse && isResult != null)
				{
					HttpContextWrite(isResult.GetResult());
				}
			}
		}

		/// <summary>
		/// For one API version this is true only when the result has errors, and the stored flag is
		/// ignored. Otherwise it needs a QlmContext whose source is not HttpMethod_Create, plus the
		/// flag. With a null QlmContext it is false, so WriteEnd writes nothing.
		/// </summary>
		protected virtual bool WriteEndResponse
		{
			get
			{
				if(_httpApiVersion == ik.a(24113))
				{
					return isResult != null && isResult.HasErrors;
				}

				return qlmContext != null
					&& qlmContext.Source != QlmServerHelper.QlmContext.RequestSource.HttpMethod_Create
					&& writeEndResponse;
			}
			// Stores only the flag; the getter may still return false because of the context or
			// version checks above.
			set
			{
				writeEndResponse = value;
			}
		}

		/// <summary>
		/// Default produces no license data and no error.
		/// </summary>
		public virtual string GetLicenseData(LicenseInfoDs.qryLicenseInfoDataTable dt, out string errorMessage)
		{
			errorMessage = string.Empty;
			return string.Empty;
		}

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
		/// Writes only msg to the response, and only when a context is bound and writeResponse is
		/// set.
		/// </summary>
		public virtual void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
		{
			if(m_context != null)
			{
				if(writeResponse)
				{
					HttpContextWrite(msg);
				}
			}
		}

		/// <summary>
		/// An empty msg makes the activation key itself the response body.
		/// </summary>
		public virtual void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
		{
			if(m_context != null)
			{
				if(writeResponse)
				{
					if(string.IsNullOrEmpty(msg))
					{
						HttpContextWrite(activationKey);
						return;
					}
					HttpContextWrite(msg);
				}
			}
		}

		public virtual void WriteMessage(string msg)
		{
			if(m_context != null)
			{
				if(writeResponse)
				{
					HttpContextWrite(msg);
				}
			}
		}

		public virtual void WriteReleaseLicenseResponse(string msg)
		{
			if(m_context != null)
			{
				if(writeResponse)
				{
					HttpContextWrite(msg);
				}
			}
		}

		/// <summary>
		/// Silently does nothing when no result writer is set.
		/// </summary>
		public virtual void WriteError(string msg)
		{
			if(isResult != null)
			{
				isResult.WriteError(msg);
			}
		}

		public virtual void WriteError(string msg, int errorCode)
		{
			if(isResult != null)
			{
				isResult.WriteError(msg, errorCode);
			}
		}

		public virtual void WriteError(Exception ex, string msg)
		{
			isResult.WriteError(ex, msg);
		}

		public virtual void WriteError(Exception ex, string msg, int errorCode)
		{
			isResult.WriteError(ex, msg);
			isResult.WriteErrorCode(errorCode);
		}

		/// <summary>
		/// Opens the element that WriteKeyEnd closes; WriteKey calls in between only add to
		/// m_strKeys.
		/// </summary>
		public virtual void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
		{
			isResult.WriteStartElement(ik.a(24364));
		}

		/// <summary>
		/// The first key is stored as is and later keys are appended after the separator, so the
		/// list never starts with one; for example, "A" then "B" gives "A", separator, "B".
		/// </summary>
		public virtual void WriteKey(string strKey)
		{
			if(m_strKeys.Length > 0)
			{
				m_strKeys = m_strKeys + ik.a(24374) + strKey;
				return;
			}
			m_strKeys = strKey;
		}

		/// <summary>
		/// Writes all collected keys as the text of the element opened by WriteKeyStart, closes it
		/// and returns the same string.
		/// </summary>
		public virtual string WriteKeyEnd()
		{
			isResult.WriteString(m_strKeys);
			isResult.WriteFullEndElement();
			return m_strKeys;
		}

		public virtual string GetResult()
		{
			if(isResult != null)
			{
				return isResult.GetResult();
			}
			return string.Empty;
		}

		/// <summary>
		/// Looks for the field in three places in turn: the NameValueCollection stored under
		/// "MergedQueryParameters" in HttpContext.Items, the query string, then the form through
		/// RequestForm. An empty value at one place falls through to the next, and errors at any
		/// place are ignored.
		/// </summary>
		public string RequestQueryString(HttpRequest request, string strField)
		{
			string sValue = string.Empty;
			try
			{
				if(request.HttpContext != null)
				{
					NameValueCollection mergedParameters = request.HttpContext.Items["MergedQueryParameters"] as NameValueCollection;
					if(mergedParameters != null)
					{
						sValue = mergedParameters[strField];
						if(!string.IsNullOrEmpty(sValue))
						{
							return sValue;
						}
					}
				}
			}
			catch
			{
			}

			try
			{
				// A missing query key gives empty StringValues, whose ToString is an empty string,
				// so the form fallback below is reached.
				sValue = request.Query[strField].ToString();
			}
			catch
			{
			}

			if(sValue == null)
			{
				sValue = string.Empty;
			}

			if(sValue.Length == 0)
			{
				sValue = RequestForm(request, strField);
			}
			return sValue;
		}

		/// <summary>
		/// Reading Form throws when the request has no form content type; that is caught and gives
		/// an empty string. Single quotes are replaced with spaces, so "O'Neil" comes back as "O
		/// Neil".
		/// </summary>
		public string RequestForm(HttpRequest request, string strField)
		{
			string sValue = string.Empty;
			try
			{
				sValue = request.Form[strField];
			}
			catch
			{
				sValue = string.Empty;
			}

			if(sValue == null)
			{
				sValue = string.Empty;
			}
			else
			{
				sValue = sValue.Replace("'", " ");
			}
			return sValue;
		}

		/// <summary>
		/// Resets only the per-order fields; customer details, credentials and license settings
		/// keep their values.
		/// </summary>
		public virtual void Initialize()
		{
			m_strKeys = string.Empty;
			orderID = string.Empty;
			orderStatus = 0;
			receiptID = string.Empty;
			quantity = -1;
			maintenancePlan = 0;
			affiliateID = string.Empty;
		}

		/// <summary>
		/// The user name is tried under two query names and then one form name. The password is
		/// tried the same way and finally parsed from the full display URL. Each later source is
		/// read only when the earlier ones gave nothing.
		/// </summary>
		public virtual void InitializeUser()
		{
			if(m_context != null)
			{
				user = RequestQueryString(m_context.Request, ik.a(24369));
				if(string.IsNullOrEmpty(user))
				{
					user = RequestQueryString(m_context.Request, ik.a(24393));
				}
				if(string.IsNullOrEmpty(user))
				{
					user = RequestForm(m_context.Request, ik.a(24413));
				}

				password = RequestQueryString(m_context.Request, ik.a(24406));
				if(string.IsNullOrEmpty(password))
				{
					password = RequestQueryString(m_context.Request, ik.a(24458));
				}
				if(string.IsNullOrEmpty(password))
				{
					password = RequestForm(m_context.Request, ik.a(24457));
				}
				if(string.IsNullOrEmpty(password))
				{
					password = GetQueryStringValue(m_context, ik.a(24406));
				}
			}
		}

		/// <summary>
		/// Rebuilds the URI from the display URL and parses its query with HttpUtility; any failure
		/// or a missing key returns an empty string.
		/// </summary>
		private string GetQueryStringValue(HttpContext context, string key)
		{
			if(context != null && context.Request != null)
			{
				try
				{
					Uri uri = new Uri(context.Request.GetDisplayUrl());
					string query = uri.Query;
					NameValueCollection queryParameters = HttpUtility.ParseQueryString(query);
					if(queryParameters[key] != null)
					{
						return queryParameters[key];
					}
				}
				catch
				{
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// No-op hook; all ref arguments come back unchanged unless a subclass overrides it.
		/// </summary>
		public virtual void ExtractArguments(HttpContext context, string dateTimeFormat, ref int productID, ref int majorVersion, ref int minorVersion,
												ref string vendor, ref string qlmVersion, ref int[] features, ref string userData1, ref string affiliateID,
												ref bool useMultipleActivationsKey)
		{
		}

		/// <summary>
		/// Returns null by default, so callers must handle a null action list.
		/// </summary>
		public virtual List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
		{
			errorMessage = string.Empty;
			logMessage = string.Empty;
			return null;
		}

		/// <summary>
		/// Hashes the UTF-8 bytes with SHA-256 and joins each byte, formatted and lower-cased, into
		/// one string.
		/// </summary>
		public virtual string CalculateSha256(string input, string secretKey)
		{
			using SHA256 sha256 = SHA256.Create();
			byte[] bytes = Encoding.UTF8.GetBytes(input);
			bytes = sha256.ComputeHash(bytes);

			StringBuilder sb = new StringBuilder();
			foreach(byte b in bytes)
			{
				sb.Append(b.ToString(ik.a(24507)).ToLower());
			}
			return sb.ToString();
		}

		/// <summary>
		/// The HMAC key and the input are both UTF-8 encoded; the 32-byte digest becomes a
		/// 44-character Base64 string.
		/// </summary>
		public virtual string CalculateSha256Base64(string input, string secretKey)
		{
			Encoding encoding = Encoding.UTF8;
			using(HMACSHA256 hmac = new HMACSHA256(encoding.GetBytes(secretKey)))
			{
				byte[] inputBytes = encoding.GetBytes(input);
				return Convert.ToBase64String(hmac.ComputeHash(inputBytes));
			}
		}

		/// <summary>
		/// Same as the SHA-256 version, but the 64-byte digest becomes 88 Base64 characters.
		/// </summary>
		public virtual string CalculateSha512Base64(string input, string secretKey)
		{
			Encoding encoding = Encoding.UTF8;
			using(HMACSHA512 hmac = new HMACSHA512(encoding.GetBytes(secretKey)))
			{
				byte[] inputBytes = encoding.GetBytes(input);
				return Convert.ToBase64String(hmac.ComputeHash(inputBytes));
			}
		}

		/// <summary>
		/// Returns false when there is no license or no default web service URL. Otherwise it asks
		/// the server for the activation key tied to orderID, and the order counts as a duplicate
		/// only when the parsed reply carries a non-empty key. An unparsable reply sets message and
		/// returns false, and exceptions also return false.
		/// </summary>
		protected bool CheckIfDuplicateOrder(QlmLicense license, string orderID, out string message)
		{
			message = string.Empty;
			try
			{
				if(license == null || string.IsNullOrEmpty(license.DefaultWebServiceUrl))
				{
					return false;
				}

				string response;
				license.GetActivationKeyFromOrderID(string.Empty, orderID, out response);
				ILicenseInfo licenseInfo = new LicenseInfo();
				if(license.ParseResults(response, ref licenseInfo, ref message))
				{
					return !string.IsNullOrEmpty(licenseInfo.ActivationKey);
				}
				message = ik.a(22542) + orderID + ik.a(22566);
			}
			catch
			{
			}
			return false;
		}

		#endregion

		#region Order properties

		/// <summary>
		/// The credential setters trim non-null values and store null as is; the same rule applies
		/// to ValidPassword, User and Password.
		/// </summary>
		public virtual string ValidUser
		{
			get
			{
				return validUser;
			}
			set
			{
				if(value != null)
				{
					validUser = value.Trim();
					return;
				}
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
				if(value != null)
				{
					validPassword = value.Trim();
					return;
				}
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
				if(value != null)
				{
					user = value.Trim();
					return;
				}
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
				if(value != null)
				{
					password = value.Trim();
					return;
				}
				password = value;
			}
		}

		public virtual string OrderID
		{
			get{return orderID;}
			set{orderID = value;}
		}

		/// <summary>
		/// Read lazily while a context is bound and the stored status is 0. The form is checked
		/// first, then the query, and the text goes through Enum.Parse on EOrderStatus, which takes
		/// a member name or a number. Because 0 is also the "not read yet" value, a status of 0 is
		/// read from the request again on every access, and parse failures give 0.
		/// </summary>
		public virtual int OrderStatus
		{
			get
			{
				if(m_context != null)
				{
					if(orderStatus == 0)
					{
						string s = string.Empty;
						try
						{
							s = RequestForm(m_context.Request, ik.a(22594));
						}
						catch
						{
						}

						try
						{
							if(string.IsNullOrEmpty(s))
								s = RequestQueryString(m_context.Request, ik.a(22594));

							if(string.IsNullOrEmpty(s))
								orderStatus = 0;
							else
								orderStatus = (int)Enum.Parse(typeof(EOrderStatus), s);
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
			get{return receiptID;}
			set{receiptID = value;}
		}

		public virtual string CustomerEmail
		{
			get{return customerEmail;}
			set{customerEmail = value;}
		}

		public virtual string CustomerName
		{
			get{return customerName;}
			set{customerName = value;}
		}

		public virtual string CustomerCompany
		{
			get{return customerCompany;}
			set{customerCompany = value;}
		}

		public virtual string CustomerAddress1
		{
			get{return customerAddress1;}
			set{customerAddress1 = value;}
		}

		public virtual string CustomerAddress2
		{
			get{return customerAddress2;}
			set{customerAddress2 = value;}
		}

		public virtual string CustomerCity
		{
			get{return customerCity;}
			set{customerCity = value;}
		}

		public virtual string CustomerState
		{
			get{return customerState;}
			set{customerState = value;}
		}

		public virtual string CustomerZip
		{
			get{return customerZip;}
			set{customerZip = value;}
		}

		public virtual string CustomerCountry
		{
			get{return customerCountry;}
			set{customerCountry = value;}
		}

		public virtual string CustomerPhone
		{
			get{return customerPhone;}
			set{customerPhone = value;}
		}

		public virtual string CustomerIP
		{
			get{return customerIP;}
			set{customerIP = value;}
		}

		public virtual string CustomerNotes
		{
			get{return customerNotes;}
			set{customerNotes = value;}
		}

		public virtual int Quantity
		{
			get{return quantity;}
			set{quantity = value;}
		}

		/// <summary>
		/// Shares the quantity field with Quantity, so an override of Quantity in a subclass does
		/// not change what RawQuantity returns.
		/// </summary>
		public virtual int RawQuantity
		{
			get{return quantity;}
			set{quantity = value;}
		}

		public virtual int FloatingSeats
		{
			get{return floatingSeats;}
			set{floatingSeats = value;}
		}

		/// <summary>
		/// With a context bound, the request is read on every access and its value replaces any
		/// value set earlier: after setting 2, a request without the field makes the getter return
		/// 0. Non-numeric text also gives 0.
		/// </summary>
		public virtual int MaintenancePlan
		{
			get
			{
				if(m_context != null)
				{
					string s = string.Empty;
					try
					{
						s = RequestForm(m_context.Request, ik.a(22691));
					}
					catch
					{
					}

					try
					{
						if(string.IsNullOrEmpty(s))
							s = RequestQueryString(m_context.Request, ik.a(22691));

						if(string.IsNullOrEmpty(s))
							maintenancePlan = 0;
						else
							maintenancePlan = Convert.ToInt32(s);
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
		/// Fixed key names; subclasses override them to match their notification field names.
		/// </summary>
		public virtual string IpnKeyForActivationKey
		{
			get{return ik.a(22744);}
		}

		public virtual string IpnKeyForMaintenancePlan
		{
			get{return ik.a(18078);}
		}

		/// <summary>
		/// Like MaintenancePlan, this reads the form and then the query on each access while a
		/// context is bound, so a value assigned through the setter is replaced by the request
		/// value, even an empty one.
		/// </summary>
		public virtual string AffiliateID
		{
			get
			{
				if(m_context != null)
				{
					affiliateID = RequestForm(m_context.Request, ik.a(16803));
					try
					{
						if(string.IsNullOrEmpty(affiliateID))
							affiliateID = RequestQueryString(m_context.Request, ik.a(16803));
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
		/// Same lookup order and overwrite behavior as AffiliateID, kept as raw text with no date
		/// parsing.
		/// </summary>
		public virtual string ExpiryDate
		{
			get
			{
				if(m_context != null)
				{
					expiryDate = RequestForm(m_context.Request, ik.a(16844));
					try
					{
						if(string.IsNullOrEmpty(expiryDate))
							expiryDate = RequestQueryString(m_context.Request, ik.a(16844));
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
			get{return writeResponse;}
			set{writeResponse = value;}
		}

		#endregion

		#region Public properties
	
		/// <summary>
		/// Unlike the other request-backed getters, this one changes the stored value only when the
		/// request has a non-empty field that Convert.ToBoolean accepts; otherwise the earlier
		/// value stays.
		/// </summary>
		public bool PrivacyConsent
		{
			get
			{
				if(m_context != null)
				{
					string s = RequestForm(m_context.Request, var.Decode("D1p>{;q7\\"));
					try
					{
						if(string.IsNullOrEmpty(s))
							s = RequestQueryString(m_context.Request, var.Decode("D1p>{;q7\\"));
        
						if(!string.IsNullOrEmpty(s))
							bPrivacyConsent = Convert.ToBoolean(s);
					}
					catch
					{
					}
				}

				return bPrivacyConsent;
			}
			set
			{
				bPrivacyConsent = value;	
			}
		}

		public void WriteTheResponse(string txt)
		{
			if(writeResponse)
			{
				if(m_context != null)
				{
					HttpContextWrite(txt);
				}
			}
		}

		/// <summary>
		/// Response headers can be changed only before the body starts, so call this before any
		/// HttpContextWrite.
		/// </summary>
		public void WriteResponseContentType(string contentType)
		{
			if(writeResponse)
			{
				if(m_context != null)
				{
					m_context.Response.ContentType = contentType;
				}
			}
		}

		/// <summary>
		/// True for any well-formed XML element, not only for a header.
		/// </summary>
		private bool IsValidXmlHeader(string xmlString)
		{
			try
			{
				// Attempt to parse the xml string
				XElement.Parse(xmlString);
				return true;  // No exception was thrown, so it's valid
			}
			catch (XmlException)
			{
				return false; // Invalid XML header
			}
		}
		/// <summary>
		/// Tries a cheap prefix test first, then falls back to reading the string with XmlReader;
		/// input that is not XML returns false.
		/// </summary>
		private bool IsXmlDeclaration(string xmlString)
		{
			if (xmlString.StartsWith(var.Decode("DLb,\"bG%bp:boGl")))
				return true;

			try
			{
				using (var stringReader = new StringReader(xmlString))
				using (var xr = XmlReader.Create(stringReader))
				{
					xr.MoveToContent();

					return xr.NodeType == XmlNodeType.XmlDeclaration;
				}
			}
			catch (XmlException)
			{
				// If the string isn't valid XML at all, it definitely isn't a declaration
				return false;
			}
		}
		/// <summary>
		/// Acts only after XmlDeclarationWritten has been set, so a fragment added to an output
		/// that already has a declaration does not bring a second one. XmlResolver is null so
		/// loading does not fetch external resources. The fragment is saved again with
		/// OmitXmlDeclaration, and any parse failure returns the input unchanged.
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

					if ((doc.FirstChild.NodeType == XmlNodeType.XmlDeclaration))
					{
						doc.RemoveChild(doc.FirstChild);

						using (var stringWriter = new StringWriter())
						using (var xmlTextWriter = XmlWriter.Create(stringWriter, new XmlWriterSettings { OmitXmlDeclaration = true }))
						{
							doc.Save(xmlTextWriter);
							return stringWriter.ToString();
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
				return providerUrl;
			}
			set
			{
				providerUrl = value;
			}
		}
		public string ProviderApiKey
		{
			get
			{
				return providerApiKey;
			}
			set
			{
				providerApiKey = value;
			}
		}
		public string ProviderSharedKey
		{
			get
			{
				return providerSharedKey;
			}
			set
			{
				providerSharedKey = value;
			}
		}
		public string QlmActivationKey
		{
			get
			{
				return qlmActivationKey;
			}
			set
			{
				qlmActivationKey = value;
			}
		}
		public string QlmComputerKey
		{
			get
			{
				return qlmComputerKey;
			}
			set
			{
				qlmComputerKey = value;
			}
		}
		/// <summary>
		/// Replaceable log buffer; callers may swap in a shared StringBuilder to collect the log of
		/// a whole request.
		/// </summary>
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
		/// <summary>
		/// Set from QlmContext in every constructor when a context is given; LogEvent reads the
		/// connection string from QlmContext, not from this property.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				return m_connectionString;
			}
			set
			{
				m_connectionString= value;
			}
		}
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}
		public int QlmProductID
		{
			get{return nProductID;}
			set{nProductID = value;}
		}
		public int QlmMajorVersion
		{
			get{return nMajorVersion;}
			set{nMajorVersion = value;}
		}
		public int QlmMinorVersion
		{
			get{return nMinorVersion;}
			set{nMinorVersion = value;}
		}
		public string QlmPublicKey
		{
			get{return strPublicKey;}
			set{strPublicKey = value;}
		}
		/// <summary>
		/// When true, ValidateLicense checks the extension license until LicenseValid becomes true.
		/// </summary>
		public bool QlmRequiresLicense
		{
			get{ return bRequiresLicense;}
			set{ bRequiresLicense = value;}
		}
		/// <summary>
		/// Caches the last result of ValidateExtensionLicense; once it is true, ValidateLicense
		/// stops checking again.
		/// </summary>
		public bool LicenseValid
		{
			get{return bLicenseValid;}
			set{bLicenseValid = value;}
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
			get{return _allowQuantityMismatch;}
			set{_allowQuantityMismatch = value;}
		}

		/// <summary>
		/// Subclasses set this after writing an XML declaration, which turns on stripping in
		/// RemoveDuplicateXmlDeclaration.
		/// </summary>
		protected bool XmlDeclarationWritten
		{
			get{return bXmlDeclarationWritten;}
			set{bXmlDeclarationWritten = value;}
		}

		/// <summary>
		/// Compared with fixed version strings in HttpContextWrite, WriteEnd and WriteEndResponse
		/// to choose how and when responses are written.
		/// </summary>
		public string HttpApiVersion
		{
			get{return _httpApiVersion;}
			set{_httpApiVersion = value;}
		}
        public bool ValidatePayload
        {
            get { return validatePayload; }
            set { validatePayload = value; }
        }

		public EWriteType WriteType
		{
			get{return writeType;}
			set{writeType = value;}
		}

		#endregion
	
		#region Private/Protected methods

		/// <summary>
		/// Blank input, unparsable XML, or a missing target element all count as empty. The root is
		/// checked first, then the first matching descendant; an element counts as empty only when
		/// it has no child elements and only whitespace text.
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
				if (root.Name.LocalName == var.Decode("Dbq\\xb*\\p$o{"))
					return !root.HasElements && string.IsNullOrWhiteSpace(root.Value);

				var node = root.Descendants(var.Decode("Dbq\\xb*\\p$o{")).FirstOrDefault();
				if (node == null)
					return true;

				return !node.HasElements && string.IsNullOrWhiteSpace(node.Value);
			}
			catch
			{
				return true;
			}
		}

		/// <summary>
		/// Missing keys and null values are skipped. NameValueCollection.Add appends, so adding a
		/// key twice makes the indexer return both values joined by a comma.
		/// </summary>
		protected void AddToNvc(NameValueCollection nvc, System.Collections.Generic.IDictionary<string, object> dict, string dictKey, string nvcKey)
		{
			try
			{
				if(dict.ContainsKey(dictKey) && (dict[dictKey] != null))
				{
					nvc.Add(nvcKey, dict[dictKey].ToString());
				}
			}
			catch
			{
			}
		}

		protected void AddToNvc(NameValueCollection nvc, ExpandoObject eo, string dictKey, string nvcKey)
		{
			try
			{
				// ExpandoObject implements IDictionary<string, object>, so its members can be read
				// by name through the dictionary overload.
				System.Collections.Generic.IDictionary<string, object> dict = eo;
				AddToNvc(nvc, dict, dictKey, nvcKey);
			}
			catch
			{
			}
		}

		/// <summary>
		/// SelectSingleNode returns null for a missing tag, so this throws a
		/// NullReferenceException, and the XmlNode overload of AddToNvc lets it propagate.
		/// </summary>
		protected string GetInnerXml(XmlNode node, string tag)
		{
			return node.SelectSingleNode(tag).InnerText;
		}

		/// <summary>
		/// Adds only non-empty values but returns the value either way, so callers can use it even
		/// when nothing was added.
		/// </summary>
		protected string AddToNvc(NameValueCollection nvc, XmlNode node, string tag)
		{
			string sValue = GetInnerXml(node, tag);
			if(!string.IsNullOrEmpty(sValue))
			{
				nvc.Add(tag, sValue);
			}
			return sValue;
		}

		protected string GetDictValue(ExpandoObject eo, string dictKey)
		{
			System.Collections.Generic.IDictionary<string, object> dict = eo;
			return GetDictValue(dict, dictKey);
		}

		/// <summary>
		/// A missing key gives an empty string; a null value throws inside ToString, which is
		/// caught and also gives an empty string.
		/// </summary>
		protected string GetDictValue(System.Collections.Generic.IDictionary<string, object> dict, string dictKey)
		{
			try
			{
				if(dict.ContainsKey(dictKey))
				{
					return dict[dictKey].ToString();
				}
			}
			catch
			{
			}
			return string.Empty;
		}

		/// <summary>
		/// Falls back to the remote IP address when the request has no authenticated name; if
		/// neither is available, the result stays empty or null.
		/// </summary>
		private string CallingUser(HttpContext context)
		{
			string sReturnUser = string.Empty;
			if(context != null)
			{
				sReturnUser = context.User.Identity.Name;
				if(string.IsNullOrEmpty(sReturnUser))
				{
					try
					{
						sReturnUser = context.Features
							.Get<IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
					}
					catch
					{
					}
				}
			}
			return sReturnUser;
		}

		/// <summary>
		/// An event is logged only when all of its type bits are in the mask. With level 3, Error
		/// (1) gives 3&amp;1=1 and is logged, while Information (4) gives 3&amp;4=0 and is skipped.
		/// The QlmContext connection string is used when present; otherwise the adapter keeps its
		/// own. Any failure, including null details, is swallowed so logging never breaks the order
		/// flow.
		/// </summary>
		protected void LogEvent(string source, int eventID, EventType type, string category, string user, string details)
		{
			try
			{
				int nLogEventMask = (int)type; // Map EventType to appropriate log level

				if ((nLoggingLevel & nLogEventMask) == nLogEventMask)
				{
					EventLogTableAdapter evtLogTableAdapter = new EventLogTableAdapter();
					if (qlmContext != null)
					{
						evtLogTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
					}
					evtLogTableAdapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// -1 means the command line gave no quantity: GetQuantity(5) returns 5, and
		/// GetQuantity(-1) returns RawQuantity, which is itself -1 if nothing set it.
		/// </summary>
		public virtual int GetQuantity(int cmdLineQuantity)
		{
			if(cmdLineQuantity != -1)
			{
				return cmdLineQuantity;
			}
			else
			{
				return RawQuantity;
			}
		}

		/// <summary>
		/// Computes a plain, unkeyed SHA-256 over the UTF-8 message and joins the formatted bytes.
		/// </summary>
		public static string CalcHMACSHA256Hash(string message)
		{
			using (var hmac = SHA256.Create())
			{
				byte[] hashValue = hmac.ComputeHash(
					Encoding.UTF8.GetBytes(message));
				return string.Join("",
					hashValue.ToList().Select(b => b.ToString(var.Decode("ID\",>#-{,-l,>;!1"))).ToArray());
			}
		}

		/// <summary>
		/// The key is ASCII encoded, so non-ASCII characters become '?' before hashing.
		/// CalculateSha256Base64 encodes its key as UTF-8, so the two agree only for ASCII keys.
		/// </summary>
		public static string CalcHMACSHA256Hash(string message, string sharedKey)
		{
			using (HMACSHA256 hmac = new HMACSHA256(
				Encoding.ASCII.GetBytes(sharedKey)))
			{
				byte[] hashValue = hmac.ComputeHash(
					Encoding.UTF8.GetBytes(message));
				return string.Join("",
					hashValue.ToList().Select(b => b.ToString(var.Decode("ID\",>#-{,-l,>;:XX"))).ToArray());
			}
		}

		/// <summary>
		/// Same ASCII key and UTF-8 message as above, but the 32-byte digest is returned as 44
		/// Base64 characters.
		/// </summary>
		public static string CalcHMACSHA256HashBase64(string message, string sharedKey)
		{
			var encoding = new System.Text.ASCIIEncoding();
			var keyByte = encoding.GetBytes(sharedKey);
			var messageBytes = Encoding.UTF8.GetBytes(message);
			using (var hmacsha256 = new HMACSHA256(keyByte))
			{
				byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
				return Convert.ToBase64String(hashmessage);
			}
		}

		/// <summary>
		/// Computes MD5 over the UTF-8 input and lower-cases each formatted byte.
		/// </summary>
		public string CalcMD5Hash(string input)
		{
			using var md5 = new MD5CryptoServiceProvider();
			byte[] hashValue = md5.ComputeHash(
				Encoding.UTF8.GetBytes(input));
			return string.Join("",
				hashValue.ToList().Select(b => b.ToString(var.Decode("ID\",>#*'b4!")).ToLower()).ToArray());
		}

		/// <summary>
		/// Returns an empty string when no context is bound; the body stays readable afterward
		/// because ReadBodyFromRequest rewinds it.
		/// </summary>
		public virtual string ReadWebHookInput()
		{
			if(m_context != null)
			{
				return ReadBodyFromRequest(m_context.Request);
			}
			return string.Empty;
		}

        /// <summary>
        /// Returns true without checking when no license is required or a valid result is already
        /// cached. In that case both out values stay null, so callers must not assume they are set.
        /// </summary>
        public virtual bool ValidateLicense(string computerID, out ILicenseInfo licenseInfo, out QlmLicense license)
        {
            licenseInfo = null;
            license = null;

            if (this.QlmRequiresLicense)
            {
                if (LicenseValid == false)
                {
                    return this.ValidateExtensionLicense(QlmActivationKey, QlmComputerKey, computerID, QlmProductID,
                                                            QlmMajorVersion, QlmMinorVersion, QlmPublicKey, out licenseInfo, out license);
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a new LicenseCheck for each call and stores the outcome in LicenseValid, so the
        /// result drives the shortcut in ValidateLicense.
        /// </summary>
        public virtual bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID,
														int productID, int majorVersion, int minorVersion, string publicKey,
														out ILicenseInfo licenseInfo, out QlmLicense license)
        {
			LicenseCheck lc = null;
            licenseInfo = null;
            license = null;

			lc = new LicenseCheck(false,false,false);
            LicenseValid = lc.ValidateExtensionLicense(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, publicKey,
														out licenseInfo, out license);
            return LicenseValid;
        }
     
    #endregion

		#region Internal classes/constants/variables

		/// <summary>
		/// Static, so this flag is shared by every provider instance in the process.
		/// </summary>
		public static bool refreshServerProperties = true;
		/// <summary>
		/// Static cache shared across all instances; null until some code fills it.
		/// </summary>
		public static ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
		/// <summary>
		/// The values are single bits, so they combine into the LoggingLevel mask; the value is
		/// also stored as the event type number in LogEvent.
		/// </summary>
		public enum EventType
		{
			Error = 1,
			Warning = 2,
			Information = 4,
			Verbose = 8
		}

		/// <summary>
		/// Recorded by WriteStart for the current order and exposed through WriteType.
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
		#endregion
	}

	#endregion
}
