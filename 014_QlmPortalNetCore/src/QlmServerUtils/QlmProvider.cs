/*
 * Holds the settings of one e-commerce provider and provides static helpers that turn an HTTP
 * request into a Hashtable of license arguments. ParseUrl first splits a packed "user_text" value
 * with ParseQueryString, then ParseHttpQuery fills each key still missing from the query string,
 * falling back to form fields. Every step checks Contains before writing, so a key set earlier is
 * never overwritten by a later source. ExtractArguments then copies table entries into typed ref
 * variables, and ParseProductProperties with ParseItem turns a second packed string into
 * serialized product properties. Most failures are swallowed per field; ParseHttpQuery reports
 * them only as text in errorMessage.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml.Serialization;
using System.Reflection;
using System.Text;
using QlmUtils;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Http;

namespace QlmServerUtils
{
	/// <summary>
	/// Summary description for QlmProvider.
	/// </summary>
	public class QlmProvider
	{
		private const string className = "QlmProvider";

		private string providerName;
		private string providerClass;
		private string providerDll;
		private string user;
		private string password;
		/// <summary>
		/// Only stored and compared in Equals; InitSettings copies Password as stored whatever this
		/// flag says.
		/// </summary>
		private bool pwdEncrypted;
		private bool enabled;
		private string url;
		private string apiKey;
		private string sharedKey;
		private string qlmActivationKey;
		private string qlmComputerKey;
		private string diff;

		/// <summary>
		/// Public and not assigned by the constructor, so it stays null until a caller sets it.
		/// </summary>
		public QlmProvidersMgr providersMgr;

		/// <summary>
		/// Diff is not a constructor argument and Equals does not compare it, so two providers that
		/// differ only here compare equal.
		/// </summary>
		public string Diff { 
			get { return diff; }
			set { diff = value;}
		}

		private string debugLog		= string.Empty;

		/// <summary>
		/// Every string argument is trimmed when it is non-empty, while null and "" are stored as
		/// given, so any string property can be null. Because of the trimming, " abc " and "abc"
		/// give providers that compare equal.
		/// </summary>
		public QlmProvider(string providerName, string providerClass, string providerDll, string user, string pwd,  bool pwdEncrypted, bool enabled, string url, string apiKey, string sharedKey,
						   string qlmActivationKey, string qlmComputerKey)
		{
			this.providerClass = providerClass;
			if (!string.IsNullOrEmpty(this.providerClass)) {
				this.providerClass = this.providerClass.Trim();
			}

			this.providerDll = providerDll;
			if (!string.IsNullOrEmpty(this.providerDll)) {
				this.providerDll = this.providerDll.Trim();
			}

			this.providerName = providerName;
			if (!string.IsNullOrEmpty(this.providerName)) {
				this.providerName = this.providerName.Trim();
			}

			this.user = user;
			if (!string.IsNullOrEmpty(this.user)) {
				this.user = this.user.Trim();
			}

			this.password = pwd;
			if (!string.IsNullOrEmpty(this.password)) {
				this.password = this.password.Trim();
			}

			this.pwdEncrypted = pwdEncrypted;
			this.enabled = enabled;

			this.url = url;
			if (!string.IsNullOrEmpty(this.url)) {
				this.url = this.url.Trim();
			}

			this.apiKey = apiKey;
			if (!string.IsNullOrEmpty(this.apiKey)) {
				this.apiKey = this.apiKey.Trim();
			}

			this.sharedKey = sharedKey;
			if (!string.IsNullOrEmpty(this.sharedKey)) {
				this.sharedKey = this.sharedKey.Trim();
			}

			this.qlmActivationKey = qlmActivationKey;
			if (!string.IsNullOrEmpty(this.qlmActivationKey)) {
				this.qlmActivationKey = this.qlmActivationKey.Trim();
			}

			this.qlmComputerKey = qlmComputerKey;
			if (!string.IsNullOrEmpty(this.qlmComputerKey)) {
				this.qlmComputerKey = this.qlmComputerKey.Trim();
			}
		}

		public override string ToString()
		{
			// Returns null when the provider was built with a null name.
			return this.ProviderName;
		}

		/// <summary>
		/// Copies only the connection and credential values onto ep, which must not be null. Name,
		/// class, dll, Enabled and PwdEncrypted are not passed on.
		/// </summary>
		public void InitSettings(Brilanor.ECommerceProvider ep)
		{
			ep.ProviderUrl = this.Url; 
			ep.ProviderSharedKey = this.sharedKey;
			ep.ProviderApiKey = this.ApiKey;
			ep.ValidUser = this.User;
			ep.QlmActivationKey = this.qlmActivationKey;
			ep.ValidPassword = this.Password;
			ep.QlmComputerKey = this.qlmComputerKey;
		}

		public override bool Equals(object obj)
		{
			// Returns false for null or for any object that is not a QlmProvider. Otherwise every
			// one of the twelve constructor values must match, with strings compared by ordinal
			// ==.
			QlmProvider p = obj as QlmProvider;
			if (p != null) {
				if (this.ProviderName == p.ProviderName &&
					this.ProviderClass == p.ProviderClass &&
					this.ProviderDll == p.ProviderDll &&
					this.User == p.User &&
					this.Password == p.Password &&
					this.PwdEncrypted == p.PwdEncrypted &&
					this.Enabled == p.Enabled &&
					this.Url == p.Url &&
					this.ApiKey == p.ApiKey &&
					this.SharedKey == p.SharedKey &&
					this.QlmActivationKey == p.QlmActivationKey &&
					this.QlmComputerKey == p.QlmComputerKey
				) {
					return true;
				}
			}

			return false;
		}

		public string ProviderName
		{
			get {
				return providerName;
			}
			set {
				providerName = value;
			}
		}

		public string ProviderClass
		{
			get {
				return providerClass;
			}
			set {
				providerClass = value;
			}
		}

		public string ProviderDll
		{
			get {
				return providerDll;
			}
			set {
				providerDll = value;
			}
		}

		public string User
		{
			get {
				return user;
			}
			set {
				user = value;
			}
		}

		public string Password
		{
			get {
				return password;
			}
			set {
				password = value;
			}
		}

		public bool PwdEncrypted
		{
			get {
				return pwdEncrypted;
			}
			set {
				pwdEncrypted = value;
			}
		}

		public bool Enabled
		{
			get {
				return enabled;
			}
			set {
				enabled = value;
			}
		}

		public string Url
		{
			get {
				return url;
			}
			set {
				url = value;
			}
		}

		public string ApiKey
		{
			get {
				return apiKey;
			}
			set {
				apiKey = value;
			}
		}

		public string SharedKey
		{
			get {
				return sharedKey;
			}
			set {
				sharedKey = value;
			}
		}

		public string QlmActivationKey
		{
			get {
				return qlmActivationKey;
			}
			set {
				qlmActivationKey = value;
			}
		}

		public string QlmComputerKey
		{
			get {
				return qlmComputerKey;
			}
			set {
				qlmComputerKey = value;
			}
		}


		/// <summary>
		/// Parse the url given by the user and extract the arguments inside the Hashtable object.
		/// </summary>
		/// <param name="request"></param>
		/// <param name="datetimeFormat"></param>
		/// <returns></returns>
		public static Hashtable ParseUrl(HttpContext context, string dateTimeFormat, ref String errorMessage)
		{
			// Always returns a new table, empty when context is null or no argument converts.
			Hashtable hashTable	= new Hashtable();
			if ( (context != null) && (context.Request != null) ) {
				// The packed value is read from the query string first, including merged
				// parameters and the "amp;" retry, and then from the form. Both helpers return ""
				// rather than null, so the Length check below sees a string.
				string user_text	= RequestQueryStringEx(context.Request, "user_text");
				if (string.IsNullOrEmpty(user_text)) {
					user_text	= RequestForm(context.Request, "user_text");
				}

				// A user_text of "is_quantity~=*5~#ex#~is_orderid~=*A12" gives is_quantity = 5 as
				// an int and is_orderid = "A12".
				if (user_text.Length > 0)
					ParseQueryString(hashTable, user_text, dateTimeFormat);
			}

			// Runs after the user_text step, so a name set there takes priority over the same
			// plain request field. With a null context this call returns at once and leaves
			// errorMessage as the caller passed it.
			ParseHttpQuery(context, hashTable, dateTimeFormat, ref errorMessage);

			return hashTable;
		}

		/// <summary>
		/// Parse the querystring and extract the arguments.
		/// </summary>
		/// <param name="hashArguments"></param>
		/// <param name="queryString"></param>
		/// <param name="request" type="string"></param>
		protected static void ParseQueryString(Hashtable hashArguments, string queryString, string dateTimeFormat)
		{
			try {
				// Entries are separated by "~#ex#~" and each name from its value by "~=*".
				// Splitting with RemoveEmptyEntries drops empty segments, so an input made only of
				// separators yields no entries.
				string[] SS			= new string[1] { "~#ex#~" };
				int iIndex			= 0;

				string[] AssStr		= new string[1] { "~=*" };
				string[] CS			= queryString.Split(SS, StringSplitOptions.RemoveEmptyEntries);		
				// Any failure silently skips that entry, and the remaining entries are still
				// parsed. This includes an entry with no value (Ss[1] out of range), a non-integer
				// number or a bad date. Unknown names are ignored.
				for ( ;  (CS.Length - iIndex) > 0; iIndex += 1) {
					try {
					// A value that itself contains "~=*" is cut short: "a~=*b~=*c" gives Ss[1] =
					// "b". Names are compared case-sensitively, and a later duplicate entry
					// overwrites an earlier one because the indexer replaces the value.
					string[] Ss = CS[iIndex].Split(AssStr, StringSplitOptions.RemoveEmptyEntries);

					if (Ss[0] == "is_quantity") {
						// Convert.ToInt32 throws on text such as "abc" or on values beyond Int32,
						// so the entry is dropped.
						int i = Convert.ToInt32(Ss[1]);
						hashArguments["is_quantity"] = i;
					}
					else if (Ss[0] == "is_numberofactivationsperkey") {
						int i = Convert.ToInt32(Ss[1]);
						hashArguments["is_numberofactivationsperkey"] = i;
					}
					else if (Ss[0] == "is_licensemodel") {
						int i = Convert.ToInt32(Ss[1]);
						hashArguments["is_licensemodel"] = i;
					}
					else if (Ss[0] == "is_languageid") {
						string i = Ss[1];
						hashArguments["is_languageid"] = i;
					}
					else if (Ss[0] == "is_orderid") {
						string orderID = Ss[1];
						hashArguments["is_orderid"] = orderID;
					}
					else if (Ss[0] == "is_features") {
						// Features are stored as an int[]; ExtractArguments expects that type
						// first and re-parses text only as a fallback.
						int[] id = QlmProduct.GetSelectedFeatures(Ss[1]);
						hashArguments["is_features"] = id;
					}
					else if (Ss[0] == "is_vendor") {
						string i = Ss[1];
						hashArguments["is_vendor"] = i;
					}
					else if (Ss[0] == "is_avkey") {
						string i = Ss[1];
						hashArguments["is_avkey"] = i;
					}
					else if (Ss[0] == "is_floating") {
						// Stored as IsUtils.IsBool, whereas ParseHttpQuery stores is_floating as a
						// plain bool. ExtractArguments reads either one through ToString and
						// Convert.ToBoolean.
						IsUtils.IsBool b = IsUtils.IsBool.ConvertToIsBool(Ss[1]);
						hashArguments["is_floating"] = b;
					}
					else if (Ss[0] == "is_expduration") {
						int i = -1;
						i = Convert.ToInt32(Ss[1]);
						hashArguments["is_expduration"] = i;
					}
					else if (Ss[0] == "is_expdate") {
						DateTime dt = DateTime.MinValue;
						dt = IsUtils.IsDate.ParseDate(Ss[1], dateTimeFormat);
						hashArguments["is_expdate"] = dt;
					}
					else if (Ss[0] == "is_maintenance_plan") {
						// As with is_floating, this stores IsUtils.IsBool, while ParseHttpQuery
						// stores an int for the same key.
						IsUtils.IsBool dt = IsUtils.IsBool.ConvertToIsBool(Ss[1]);
						hashArguments["is_maintenance_plan"] = dt;
					}
					else if (Ss[0] == "is_revoke") {
						// Convert.ToBoolean accepts only "true" or "false", in any case and with
						// surrounding white space. "1" or "yes" throws, so the entry is dropped.
						bool revokeBool = Convert.ToBoolean(Ss[1]);
						hashArguments["is_revoke"] = revokeBool;
					}
					}
					catch (Exception) {
					}
				}
			} 
			catch (Exception) {
			}
		}

		/// <summary>
		/// Parse the querystring and extract the arguments.
		/// </summary>
		/// <param name="hashArguments"></param>
		/// <param name="queryString"></param>
		/// <param name="request" type="string"></param>
		protected static void ParseHttpQuery(HttpContext context, Hashtable hashArguments, string dateTimeFormat, ref string errorMessage)
		{
			// These defaults never reach the table. A key is written only when a request value was
			// found and converted, and most of these locals serve only as scratch for that
			// conversion.
			int productID				= -1;
			int majorVersion			= -1;
			int minorVersion			= -1;
			int quantity				= -1;
			int numberOfActivationsKey	= 1;
			int licenseModel			= 0;
            QlmLicenseLib.EOrderStatus orderStatus = QlmLicenseLib.EOrderStatus.ENone;
			string legacyKey			= string.Empty;
			string computerCode         = string.Empty;
            int maxReleaseCount         = -3;
            int maxReleasePeriod        = -3;
			DateTime expDate			= DateTime.MinValue;
			// Collects one line for each field whose block threw. The text is assigned to
			// errorMessage only at the end.
			StringBuilder sb			= new StringBuilder();

			if ( (context == null) || (context.Request == null) )
				return;

			try {
				// Each field follows the same pattern: skip it if the table already has the key,
				// read the query string, then the form, strip any "&" tail with
				// ParseSpecialCharacters, convert, and store. Each field has its own try, so one
				// bad value does not stop the others.
				if (!hashArguments.Contains("is_qlmversion")) {
					string qlm_version	= RequestQueryStringEx(context.Request, "is_qlmversion");
					if (string.IsNullOrEmpty(qlm_version)) {
						qlm_version = RequestForm(context.Request, "is_qlmversion");
					}

					if (qlm_version.Length > 0) {
						// A value such as "5.0&is_vendor=abc" is cut to "5.0" and adds is_vendor =
						// "abc" when that key is absent. Later blocks check Contains, so an
						// injected key wins over the request's own field of that name.
						ParseSpecialCharacters(hashArguments,ref qlm_version);
						hashArguments["is_qlmversion"] = qlm_version;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_qlmversion. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_features")) {
					string features	= RequestQueryStringEx(context.Request, "is_features");
					if (features.Length == 0)
						features = RequestForm(context.Request, "is_features");

					if (features.Length > 0)	{
						// This inner catch swallows a failed feature parse, so no error line is
						// logged for is_features.
						try {
							ParseSpecialCharacters(hashArguments,ref features);
							int[] ids		= QlmProduct.GetSelectedFeatures(features);
							hashArguments["is_features"] = ids;
						}
						catch {
						}
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_features. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_userdata1")) {
					string userdata1	= RequestQueryStringEx(context.Request, "is_userdata1");
					if (userdata1.Length == 0)
						userdata1 = RequestForm(context.Request, "is_userdata1");

					if (userdata1.Length > 0) {
						ParseSpecialCharacters(hashArguments,ref userdata1);
						hashArguments["is_userdata1"] = userdata1;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_userdata1. " + err.Message);
				sb.AppendLine();
			}

            string externalUserID   = string.Empty;
			try {
				if (!hashArguments.Contains("is_externaluserid")) {
					externalUserID = RequestQueryStringEx(context.Request, "is_externaluserid");
					if (externalUserID.Length == 0)
						externalUserID = RequestForm(context.Request, "is_externaluserid");

					if (externalUserID.Length > 0) {
						ParseSpecialCharacters(hashArguments,ref externalUserID);
						hashArguments["is_externaluserid"] = externalUserID;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_externalUserID. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_affiliateid")) {
					string affiliateid	= RequestQueryStringEx(context.Request, "is_affiliateid");
					if (affiliateid.Length == 0)
						affiliateid = RequestForm(context.Request, "is_affiliateid");

					if (affiliateid.Length > 0) {
						ParseSpecialCharacters(hashArguments,ref affiliateid);
						hashArguments["is_affiliateid"] = affiliateid;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_affiliateid. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_vendor")) {
					string vendor	= RequestQueryStringEx(context.Request, "is_vendor");
					if (vendor.Length == 0)
						vendor = RequestForm(context.Request, "is_vendor");

					// Unlike the other fields, is_vendor is stored even when it is empty. After
					// this block the key is present, and ExtractArguments then sets vendor to "".
					ParseSpecialCharacters(hashArguments, ref vendor);
					hashArguments["is_vendor"] = vendor;
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_vendor. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_productid")) {
					string id		= RequestQueryStringEx(context.Request, "is_productid");
					if (id.Length == 0)
						id = RequestForm(context.Request, "is_productid");

					if (id.Length > 0) {
						ParseSpecialCharacters(hashArguments,ref id);
						// A non-numeric or overflowing id throws here. The message goes to sb and
						// is_productid stays absent, so ExtractArguments keeps the caller's
						// productID.
						productID		= Convert.ToInt32(id);
						hashArguments["is_productid"] = productID;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_productid. " + err.Message);
				sb.AppendLine();
			}
			
			try {
				if (!hashArguments.Contains("is_majorversion")) {
					string majorVer		= RequestQueryStringEx(context.Request, "is_majorversion");
					if (majorVer.Length == 0) 
						majorVer = RequestForm(context.Request, "is_majorversion");

					if (majorVer.Length > 0) {
						ParseSpecialCharacters(hashArguments,ref majorVer);
						majorVersion		= Convert.ToInt32(majorVer);
						hashArguments["is_majorversion"] = majorVersion;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_majorversion. " + err.Message);
				sb.AppendLine();
			}
			
			try {			
				if (!hashArguments.Contains("is_minorversion")) {
					string minorVer	= RequestQueryStringEx(context.Request, "is_minorversion");
					if (minorVer.Length == 0)
						minorVer = RequestForm(context.Request, "is_minorversion");

					if (minorVer.Length > 0) {
						ParseSpecialCharacters(hashArguments,ref minorVer);
						minorVersion		= Convert.ToInt32(minorVer);
						hashArguments["is_minorversion"] = minorVersion;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_minorversion. " + err.Message);
				sb.AppendLine();
			}
			
			try {
				// If either name is already in the table, the block is skipped. Otherwise the
				// multiple-key name is tried in the query and form before the single-key name, and
				// the result is always stored under is_usemultipleactivationskey.
				if (!hashArguments.Contains("is_usemultipleactivationskey") && !hashArguments.Contains("is_usesingleactivationkey")) {
                    IsUtils.IsBool useMultipleActivationKeys = IsUtils.IsBool.IsNotSet;
					string useMultipleActivationsKeys	= RequestQueryStringEx(context.Request, "is_usemultipleactivationskey");
					if (useMultipleActivationsKeys.Length == 0)
						useMultipleActivationsKeys = RequestForm(context.Request, "is_usemultipleactivationskey");

					if (useMultipleActivationsKeys.Length == 0)	{
						useMultipleActivationsKeys = RequestQueryStringEx(context.Request, "is_usesingleactivationkey");
						if (useMultipleActivationsKeys.Length == 0)
							useMultipleActivationsKeys = RequestForm(context.Request, "is_usesingleactivationkey");
					}

					if (useMultipleActivationsKeys.Length > 0) {
						ParseSpecialCharacters(hashArguments,ref useMultipleActivationsKeys);
						// A value that fails to convert is still stored, as IsNotSet, instead of
						// leaving the key absent.
						try {
							useMultipleActivationKeys		= IsUtils.IsBool.ConvertToIsBool(useMultipleActivationsKeys);
						} catch {
							useMultipleActivationKeys		= IsUtils.IsBool.IsNotSet;
						}
						
						hashArguments["is_usemultipleactivationskey"] = useMultipleActivationKeys;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_usemultipleactivationskey. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_avkey")) {
					try {
						string avkey		= RequestQueryStringEx(context.Request, "is_avkey");
						if (avkey.Length == 0)
							avkey = RequestForm(context.Request, "is_avkey");

						if (avkey.Length > 0) {
							ParseSpecialCharacters(hashArguments,ref avkey);
							hashArguments["is_avkey"] = avkey;
						}
					}
					catch (Exception err) {
						// The rethrow is caught by the outer catch, so the logged line reads
						// "Error extracting is_avkey. Exception setting is_avkey. " followed by
						// the original message.
						throw new Exception("Exception setting is_avkey. " + err.Message);
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_avkey. " + err.Message);
				sb.AppendLine();
			}


			try {
				if (!hashArguments.Contains("is_pckey")) {
					try {
						string pckey		= RequestQueryStringEx(context.Request, "is_pckey");
						if (pckey.Length == 0)
							pckey = RequestForm(context.Request, "is_pckey");

						if (pckey.Length > 0) {
							ParseSpecialCharacters(hashArguments,ref pckey);
							hashArguments["is_pckey"] = pckey;
						}
					}
					catch (Exception err) {
						throw new Exception("Exception setting is_pckey. " + err.Message);
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_pckey. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_pcid")) {
					try {
						string pcid		= RequestQueryStringEx(context.Request, "is_pcid");
						// Both helpers return "" rather than null, so IsNullOrEmpty here works the
						// same as the Length checks used by other fields.
						if (string.IsNullOrEmpty(pcid)) {
							pcid = RequestForm(context.Request, "is_pcid");
						}

						if (!string.IsNullOrEmpty(pcid)) {
							ParseSpecialCharacters(hashArguments,ref pcid);
							hashArguments["is_pcid"] = pcid;
						}
					}
					catch (Exception err) {
						throw new Exception("Exception setting is_pcid. " + err.Message);
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_pcid. " + err.Message);
				sb.AppendLine();
			}

            try {
                if (!hashArguments.Contains("is_computer_name")) {
                    try {
                        string computerName = RequestQueryStringEx(context.Request, "is_computer_name");
                        if (string.IsNullOrEmpty(computerName)) {
                            computerName = RequestForm(context.Request, "is_computer_name");
                        }

                        if (!string.IsNullOrEmpty(computerName)) {
                            ParseSpecialCharacters(hashArguments, ref computerName);
                            hashArguments["is_computer_name"] = computerName;
                        }
                    }
                    catch (Exception err) {
                        throw new Exception("Exception setting is_computer_name. " + err.Message);
                    }
                }
            } catch (Exception err) {
                sb.Append("Error extracting is_computer_name. " + err.Message);
                sb.AppendLine();
            }

			try {
				if (!hashArguments.Contains("is_email")) {
					try {
						string email		= RequestQueryStringEx(context.Request, "is_email");
						if (string.IsNullOrEmpty(email))
							email = RequestForm(context.Request, "is_email");

						if (!string.IsNullOrEmpty(email)) {
							ParseSpecialCharacters(hashArguments,ref email);
							hashArguments["is_email"] = email;
						}
					}
					catch (Exception err) {
						throw new Exception("Exception setting is_email. " + err.Message);
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_email. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_authcode")) {
					try {
						string authcode	= RequestQueryStringEx(context.Request, "is_authcode");
						if (string.IsNullOrEmpty(authcode))
							authcode = RequestForm(context.Request, "is_authcode");

						if (!string.IsNullOrEmpty(authcode)) {
							ParseSpecialCharacters(hashArguments,ref authcode);
							hashArguments["is_authcode"] = authcode;
						}
					}
					catch (Exception err) {
						throw new Exception("Exception setting is_authcode. " + err.Message);
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_authcode. " + err.Message);
				sb.AppendLine();
			}
			
			try {
				if (!hashArguments.Contains("is_expduration")) {
					string expDuration	= RequestQueryStringEx(context.Request, "is_expduration");
					if (expDuration.Length == 0)
						expDuration = RequestForm(context.Request, "is_expduration");

					if (expDuration.Length > 0) {
						ParseSpecialCharacters(hashArguments,ref expDuration);
						productID			= Convert.ToInt32(expDuration);
						hashArguments["is_expduration"] = productID;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_expduration. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_expdate")) {
					string expdate		= RequestQueryStringEx(context.Request, "is_expdate");
					if (expdate.Length == 0)
						expdate = RequestForm(context.Request, "is_expdate");

					if (expdate.Length > 0) {
						ParseSpecialCharacters(hashArguments,ref expdate);
						// The same dateTimeFormat is used for is_expdate and is_maintdate; a parse
						// failure leaves the key absent and logs the message.
						expDate				= IsUtils.IsDate.ParseDate(expdate, dateTimeFormat);
						hashArguments["is_expdate"] = expDate;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_expdate. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_maintduration")) {
					string maintduration = RequestQueryStringEx(context.Request, "is_maintduration");
					if (maintduration.Length == 0)
						maintduration = RequestForm(context.Request, "is_maintduration");

					if (maintduration.Length > 0) {
						ParseSpecialCharacters(hashArguments,ref maintduration);
						int md				= Convert.ToInt32(maintduration);
						hashArguments["is_maintduration"] = md;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_maintduration. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_maintdate")) {
					string maintdate	= RequestQueryStringEx(context.Request, "is_maintdate");
					if (maintdate.Length == 0)
						maintdate = RequestForm(context.Request, "is_maintdate");

					if (maintdate.Length > 0) {
						ParseSpecialCharacters(hashArguments,ref maintdate);
						DateTime md			= IsUtils.IsDate.ParseDate(maintdate, dateTimeFormat);
						hashArguments["is_maintdate"] = md;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_maintdate. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_quantity")) {
					string quan			= RequestQueryStringEx(context.Request, "is_quantity");
					// Lookup falls back in four steps: is_quantity in the query, is_quantity in
					// the form, plain "quantity" in the query, then plain "quantity" in the form.
					if (string.IsNullOrEmpty(quan)) {
						quan = RequestForm(context.Request, "is_quantity");
						if (string.IsNullOrEmpty(quan)) {
						    quan = RequestQueryStringEx(context.Request, "quantity");
						    if (string.IsNullOrEmpty(quan)) {
						        quan = RequestForm(context.Request, "quantity");
						    }
						}
					}

					if (!string.IsNullOrEmpty(quan)) {
						ParseSpecialCharacters(hashArguments,ref quan);
						quantity			= Convert.ToInt32(quan);
						// Extra activations are read only through RequestQueryStringEx, not from
						// the form, and are added to the quantity: 3 plus 2 stores 5. If this
						// value fails to convert, the block throws and is_quantity is not stored,
						// even though the quantity itself parsed.
						string extra_activations = RequestQueryStringEx(context.Request, "is_additionalactivations");
						if (!string.IsNullOrEmpty(extra_activations)) {
							int i = Convert.ToInt32(extra_activations);
							quantity += i;
						}
						hashArguments["is_quantity"] = quantity;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_quantity. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_floating")) {
					string floating		= RequestQueryStringEx(context.Request, "is_floating");
					if (string.IsNullOrEmpty(floating))
						floating = RequestForm(context.Request, "is_floating");

					if (!string.IsNullOrEmpty(floating)) {
						ParseSpecialCharacters(hashArguments,ref floating);
						// Stored as a plain bool here, unlike the IsUtils.IsBool that
						// ParseQueryString stores for the same key.
						bool fl					= Convert.ToBoolean(floating);
						hashArguments["is_floating"] = fl;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_floating. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_maintenance_plan")) {
					string maintenance_plan	= RequestQueryStringEx(context.Request, "is_maintenance_plan");
					if (string.IsNullOrEmpty(maintenance_plan))
						maintenance_plan = RequestForm(context.Request, "is_maintenance_plan");

					if (!string.IsNullOrEmpty(maintenance_plan)) {
						ParseSpecialCharacters(hashArguments,ref maintenance_plan);
                        // -1 marks "not an integer". "2" stores 2, "true" stores 1 and "False"
                        // stores 0. A literal "-1" also takes the boolean path, where
                        // Convert.ToBoolean throws and the error is logged.
                        int mp = -1;
						try {
                            mp = Convert.ToInt32(maintenance_plan);
						} catch {
                        }

                        if (mp == -1) {
						    hashArguments["is_maintenance_plan"]	= Convert.ToBoolean(maintenance_plan) ? 1 : 0;
                        } else {
						    hashArguments["is_maintenance_plan"]	= mp;
                        }
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_maintenance_plan. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_numberofactivationsperkey")) {
					string numberOfActivationsPerKey		= RequestQueryStringEx(context.Request, "is_numberofactivationsperkey");
					if (string.IsNullOrEmpty(numberOfActivationsPerKey))
						numberOfActivationsPerKey = RequestForm(context.Request, "is_numberofactivationsperkey");

					if (!string.IsNullOrEmpty(numberOfActivationsPerKey)) {
						ParseSpecialCharacters(hashArguments,ref numberOfActivationsPerKey);
						numberOfActivationsKey						= Convert.ToInt32(numberOfActivationsPerKey);
						hashArguments["is_numberofactivationsperkey"] = numberOfActivationsKey;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_numberofactivationsperkey. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_licensemodel")) {
					string requestLicModel		= RequestQueryStringEx(context.Request, "is_licensemodel");
					if (string.IsNullOrEmpty(requestLicModel))
						requestLicModel = RequestForm(context.Request, "is_licensemodel");

					if (!string.IsNullOrEmpty(requestLicModel)) {
                        // Enum.Parse here is case-sensitive, so after lowercasing the text matches
                        // only members whose names are all lowercase, or numeric text such as "2".
                        // No ParseSpecialCharacters step is applied, so an "&" tail makes the
                        // parse fail.
                        requestLicModel = requestLicModel.ToLower();
						licenseModel									= (int)Enum.Parse(typeof(QlmLicenseLib.ELicenseModel), requestLicModel);
						hashArguments["is_licensemodel"]				= licenseModel;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_licensemodel. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_revoke")) {
					string revoke		= RequestQueryStringEx(context.Request, "is_revoke");
					if (string.IsNullOrEmpty(revoke))
						revoke = RequestForm(context.Request, "is_revoke");

					if (!string.IsNullOrEmpty(revoke)) {
						ParseSpecialCharacters(hashArguments,ref revoke);
						bool revokeBool				= Convert.ToBoolean(revoke);
						hashArguments["is_revoke"]	= revokeBool;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_revoke. " + err.Message);
				sb.AppendLine();
			}

            try {
                if (!hashArguments.Contains("is_orderstatus")) {
                    string orderStatusString	= RequestQueryStringEx(context.Request, "is_orderstatus");
                    if (string.IsNullOrEmpty(orderStatusString))
                        orderStatusString = RequestForm(context.Request, "is_orderstatus");

                    if (!string.IsNullOrEmpty(orderStatusString)) {
                        // There is no lowercasing here, so the text must match a member name
                        // exactly or be numeric. The enum value is stored as is, and
                        // ExtractArguments casts it back directly.
                        orderStatus								= (QlmLicenseLib.EOrderStatus)Enum.Parse(typeof(QlmLicenseLib.EOrderStatus), orderStatusString);
                        hashArguments["is_orderstatus"]			= orderStatus;
                    }
                }
            } catch (Exception err) {
                sb.Append("Error extracting is_orderstatus. " + err.Message);
                sb.AppendLine();
            }

            try {
				if (!hashArguments.Contains("is_legacykey")) {
					// The legacy key is not passed through ParseSpecialCharacters, so any "&" in
					// it is kept as part of the value.
					legacyKey		= RequestQueryStringEx(context.Request, "is_legacykey");
					if (legacyKey.Length == 0)
						legacyKey = RequestForm(context.Request, "is_legacykey");

					if (legacyKey.Length > 0) {
						hashArguments["is_legacykey"] = legacyKey;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_legacykey. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_deactivation_code")) {
					computerCode		= RequestQueryStringEx(context.Request, "is_deactivation_code");
					if (computerCode.Length == 0)
						computerCode = RequestForm(context.Request, "is_deactivation_code");

					if (computerCode.Length > 0) {
						ParseSpecialCharacters(hashArguments, ref computerCode);
						hashArguments["is_deactivation_code"] = computerCode;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_deactivation_code. " + err.Message);
				sb.AppendLine();
			}

			try {
				if (!hashArguments.Contains("is_logrelease")) {
					string logRelease =	RequestQueryStringEx(context.Request, "is_logrelease");
					if (string.IsNullOrEmpty(logRelease))
						logRelease = RequestForm(context.Request, "is_logrelease");

					if (!string.IsNullOrEmpty(logRelease)) {
						ParseSpecialCharacters(hashArguments, ref logRelease);
						bool logReleaseBool = Convert.ToBoolean(logRelease);
						hashArguments["is_logrelease"] = logReleaseBool;
					}
				}
			} catch (Exception err) {
				sb.Append("Error extracting is_logrelease. " + err.Message);
				sb.AppendLine();
			}

            try {
                if (!hashArguments.Contains("is_maxreleasecount")) {
                    string releaseCount		= RequestQueryStringEx(context.Request, "is_maxreleasecount");
                    if (releaseCount.Length == 0)
                        releaseCount = RequestForm(context.Request, "is_maxreleasecount");

                    if (releaseCount.Length > 0) {
                        ParseSpecialCharacters(hashArguments, ref releaseCount);
                        // The -3 default is only a placeholder; the key is written only after a
                        // successful conversion.
                        maxReleaseCount				= Convert.ToInt32(releaseCount);
                        hashArguments["is_maxreleasecount"]	= maxReleaseCount;
                    }
                }
            } catch (Exception err) {
                sb.Append("Error extracting is_maxreleasecount. " + err.Message);
                sb.AppendLine();
            }

            try {
                if (!hashArguments.Contains("is_maxreleaseperiod")) {
                    string releasePeriod	= RequestQueryStringEx(context.Request, "is_maxreleaseperiod");
                    if (releasePeriod.Length == 0)
                        releasePeriod = RequestForm(context.Request, "is_maxreleaseperiod");

                    if (releasePeriod.Length > 0) {
                        ParseSpecialCharacters(hashArguments, ref releasePeriod);
                        maxReleasePeriod			= Convert.ToInt32(releasePeriod);
                        hashArguments["is_maxreleaseperiod"]	= maxReleasePeriod;
                    }
                }
            } catch (Exception err) {
                sb.Append("Error extracting is_maxreleaseperiod. " + err.Message);
                sb.AppendLine();
            }

            try {
                if (!hashArguments.Contains("is_allow_quantity_mismatch")) {
                    string allowQuantityMismatch =	RequestQueryStringEx(context.Request, "is_allow_quantity_mismatch");
                    if (string.IsNullOrEmpty(allowQuantityMismatch))
                        allowQuantityMismatch = RequestForm(context.Request, "is_allow_quantity_mismatch");

                    if (!string.IsNullOrEmpty(allowQuantityMismatch)) {
                        ParseSpecialCharacters(hashArguments, ref allowQuantityMismatch);
                        bool allowQuantityMismatchBool = Convert.ToBoolean(allowQuantityMismatch);
                        hashArguments["is_allow_quantity_mismatch"] = allowQuantityMismatchBool;
                    }
                }
            } catch (Exception err) {
                sb.Append("Error extracting is_allow_quantity_mismatch. " + err.Message);
                sb.AppendLine();
            }

			// Empty when every block succeeded or found nothing.
			errorMessage	= sb.ToString();
		}

		/// <summary>
		/// Extract a field that is in the query string.
		/// </summary>
		/// <param name="request"></param>
		/// <param name="strField"></param>
		/// <returns></returns>
		protected static string RequestQueryStringEx(HttpRequest request, string strField)
		{
			// Lookup order: a NameValueCollection placed in HttpContext.Items under
			// "MergedQueryParameters", then request.Query. A non-empty merged value returns at
			// once, and an empty one falls through to the real query string.
			string s				= string.Empty;
			try {
				HttpContext context	= request.HttpContext;
				object mergedParameters;
				if (context?.Items != null && context.Items.TryGetValue("MergedQueryParameters", out mergedParameters)) {
					NameValueCollection nvc = mergedParameters as NameValueCollection;
					if (nvc != null) {
						s			= nvc[strField];
						if (!string.IsNullOrEmpty(s))
							return s;
					}
				}
			}
			catch {
			}

			try {
				// StringValues.ToString gives "" for a missing key and joins repeated keys with
				// commas, so "a=1&a=2" yields "1,2".
				s					= request.Query[strField].ToString();
			}
			catch {
			}

			if (s == null)
				s					= string.Empty;

			// An empty result is retried once under the name prefixed with "amp;". This catches
			// query strings whose separators were HTML-encoded as "&amp;", which leaves keys such
			// as "amp;is_productid". The prefixed name already contains "amp;", so the recursion
			// stops after one retry.
			if ( (s.Length == 0) && (strField.IndexOf("amp;") == -1) ) {
				strField			= "amp;"+strField;
				return RequestQueryStringEx(request, strField);
			}

			return s;
		}

		/// <summary>
		/// Splits a value that carries further "name=value" text after an "&amp;". Only the first
		/// pair after the first "&amp;" is used: "A&amp;b=1&amp;c=2" sets value to "A", adds b =
		/// "1" if b is absent, and ignores c. The method returns true whenever an "&amp;" was
		/// present, even if nothing was added.
		/// </summary>
		protected static bool ParseSpecialCharacters(Hashtable hashArguments, ref string value)
		{
			bool bFound		= false;
			try {
				if (!string.IsNullOrEmpty(value) && value.IndexOf("&") != -1) {
					bFound		= true;
					char[] cc1	= new char[1] { (char)'&' };
					string[] Ss1	= value.Split(cc1, StringSplitOptions.RemoveEmptyEntries);

					char[] cc2	= new char[1] { (char)'=' };
					// With a value of "&b=1", the split drops the empty head, so Ss1[1] does not
					// exist. The exception is caught before value is reassigned, so value stays
					// "&b=1" and the method returns true.
					string[] Ss2 = Ss1[1].Split(cc2, StringSplitOptions.RemoveEmptyEntries);

					value = Ss1[0];

					// Existing keys are never overwritten. For "x&b=", Ss2 holds only "b", so
					// Ss2[1] throws after value has already become "x"; the result is "x" with no
					// key added.
					if (hashArguments.Contains(Ss2[0])	== false)
						if (Ss2[1].Length > 0)
							hashArguments[Ss2[0]] = Ss2[1];
				}
			} catch {
			}
			return bFound;
		}

		/// <summary>
		/// Extract a argument.
		/// </summary>
		/// <param name="hashArguments"></param>
		/// <param name="argumentName"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static int ExtractArgument(Hashtable hashArguments, string argumentName, int defaultValue)
		{
			// Only this overload lowercases the name. The stored value must be a boxed int; a
			// string entry, such as one from TransferNvcToHashtable, makes the unboxing cast throw
			// to the caller.
			argumentName	= argumentName.ToLower();
			if (hashArguments.Contains(argumentName))
				return (int)hashArguments[argumentName];

			return defaultValue;
		}

		/// <summary>
		/// Extract a argument.
		/// </summary>
		/// <param name="hashArguments"></param>
		/// <param name="argumentName"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static bool ExtractArgument(Hashtable hashArguments, string argumentName, bool defaultValue)
		{
			// The name is used as given, and the entry must be a boxed bool. An IsUtils.IsBool
			// entry, as ParseQueryString writes for is_floating, makes the cast throw.
			if (hashArguments.Contains(argumentName))
				return (bool)hashArguments[argumentName];

			return defaultValue;
		}

		/// <summary>
		/// Extract a argument.
		/// </summary>
		/// <param name="hashArguments"></param>
		/// <param name="argumentName"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static string ExtractArgument(Hashtable hashArguments, string argumentName)
		{
			// Returns "" when the key is absent; otherwise returns the entry's ToString text, such
			// as "5" for a stored int.
			if (hashArguments.Contains(argumentName))
				return hashArguments[argumentName].ToString();

			return string.Empty;
		}

		/// <summary>
		/// Extract the fields inside the hashtable that is related to a QLM Product. (product id, major and minor version)
		/// </summary>
		/// <param name="hashArguments"></param>
		/// <param name="productID"></param>
		/// <param name="majorVersion"></param>
		/// <param name="minorVersion"></param>
		/// <param name="vendor" ></param>
		/// <param name="features"></param>
		/// <param name="userData1"></param>
		/// <param name="affiliateID"></param>
		/// <param name="useMultipleActivationsKey"></param>
		/// <param name="activationKey"></param>
		/// <param name="expiryDuration"></param>
		/// <param name="expiryDate"></param>
		/// <param name="floating"></param>
		/// <param name="quantity"></param>
		/// <param name="numberOfActivationsPerKey"></param>
		/// <param name="licenseModel"></param>
		public static void ExtractArguments(Hashtable hashArguments, string dateTimeFormat, ref int productID, ref int majorVersion, 
				ref int minorVersion, ref string vendor, ref string qlmVersion, ref int[] features, ref string userData1, ref string affiliateID,
				ref bool useMultipleActivationsKey, ref string activationKey, 
				ref int expiryDuration, ref DateTime expiryDate, ref bool floating, ref int quantity, ref int numberOfActivationsPerKey, ref int licenseModel,
                ref IsUtils.IsBool revoke, ref QlmLicenseLib.EOrderStatus orderStatus)
		{
			// Each ref variable is assigned only when its key exists, so the caller's values act
			// as defaults. Most conversion failures are swallowed and leave the earlier value in
			// place.
			if (hashArguments.Contains("is_qlmversion"))
				qlmVersion					= hashArguments["is_qlmversion"].ToString();

			if (hashArguments.Contains("is_features"))	{
				try {
					// Parsers store an int[]; a text entry, for example from
					// TransferNvcToHashtable, fails this cast and is re-parsed from its string.
					features				= (int[])hashArguments["is_features"];
				}
				catch (Exception) {
					try {
					 	features			= QlmProduct.GetSelectedFeatures(hashArguments["is_features"].ToString());
					}
					catch {
					}
				}
			}

			if (hashArguments.Contains("is_userdata1"))
				userData1					= hashArguments["is_userdata1"].ToString();

			if (hashArguments.Contains("is_affiliateid"))
				affiliateID					= hashArguments["is_affiliateid"].ToString();

			if (hashArguments.Contains("is_vendor"))
				vendor						= hashArguments["is_vendor"].ToString();

			if (hashArguments.Contains("is_productid")) {
				try {
					productID				= Convert.ToInt32(hashArguments["is_productid"]);
				}
				catch {
				}
			}

			if (hashArguments.Contains("is_majorversion")) {
				try {
					majorVersion			= Convert.ToInt32(hashArguments["is_majorversion"]);
				}
				catch {
				}
			}
			
			if (hashArguments.Contains("is_minorversion")) {
				try {
					minorVersion			= Convert.ToInt32(hashArguments["is_minorversion"]);
				}
				catch {
				}
			}
			
			if (hashArguments.Contains("is_usemultipleactivationskey")) {
				try {
					// Goes through ToString, so bool entries and text both work; text that does
					// not parse as a boolean leaves the variable unchanged.
					useMultipleActivationsKey	= Convert.ToBoolean(hashArguments["is_usemultipleactivationskey"].ToString());
				}
				catch {
				}
			}

			if (hashArguments.Contains("is_usesingleactivationkey")) {
				try {
					// Read after the multiple-key name, so this one decides the result when both
					// are present. ParseHttpQuery stores only the multiple-key name, so this key
					// comes from other sources that fill the table.
					useMultipleActivationsKey	= Convert.ToBoolean(hashArguments["is_usesingleactivationkey"].ToString());
				}
				catch {
				}
			}

			if (hashArguments.Contains("is_avkey")) {
				activationKey				= hashArguments["is_avkey"].ToString();
			}

			if (hashArguments.Contains("is_expduration")) {
				try {
					expiryDuration			= Convert.ToInt32(hashArguments["is_expduration"]);
				}
				catch {
				}
			}

			if (hashArguments.Contains("is_expdate")) {
				try {
					// A DateTime entry is unboxed directly. Any other entry is parsed from text,
					// and a failure there is not caught, so it reaches the caller.
					expiryDate				= (DateTime)hashArguments["is_expdate"];
				}
				catch (Exception) {
					expiryDate				= IsUtils.IsDate.ParseDate(hashArguments["is_expdate"].ToString(), dateTimeFormat);
				}
			}
			
			if (hashArguments.Contains("is_floating")) {
				try {
					floating				= Convert.ToBoolean(hashArguments["is_floating"].ToString());
				}
				catch {
				}
			}
			
			if (hashArguments.Contains("is_quantity")) {
				try {
					// is_quantity is preferred; plain "quantity" is read only when is_quantity is
					// absent.
					quantity				= Convert.ToInt32(hashArguments["is_quantity"]);
				}
				catch {
				}
			}
			else if (hashArguments.Contains("quantity")) {
				try {
					quantity				= Convert.ToInt32(hashArguments["quantity"]);
				}
				catch {
				}
			}
			
			if (hashArguments.Contains("is_numberofactivationsperkey")) {
				try {
					numberOfActivationsPerKey	= Convert.ToInt32(hashArguments["is_numberofactivationsperkey"]);
				}
				catch {
				}
			}
			
			if (hashArguments.Contains("is_licensemodel")) {
				try {
					licenseModel					= Convert.ToInt32(hashArguments["is_licensemodel"]);
				}
				catch {
				}
			}
			
			if (hashArguments.Contains("is_revoke")) {
				try {
					// The text must parse as a boolean before it is converted to IsUtils.IsBool;
					// otherwise revoke keeps its value.
					revoke					= (IsUtils.IsBool)Convert.ToBoolean(hashArguments["is_revoke"].ToString());
				}
				catch {
				}
			}

            if (hashArguments.Contains("is_orderstatus")) {
                try {
                    // Works for the EOrderStatus value stored by ParseHttpQuery; a string entry
                    // fails the cast and leaves orderStatus unchanged.
                    orderStatus				= (QlmLicenseLib.EOrderStatus)hashArguments["is_orderstatus"];
                }
                catch {
                }
            }
        }
		
		/// <summary>
		/// Extract the fields inside the hashtable that is related to a QLM Product. (product id, major and minor version)
		/// </summary>
		/// <param name="hashArguments"></param>
		/// <param name="productID"></param>
		/// <param name="majorVersion"></param>
		/// <param name="minorVersion"></param>
		public static bool ParseProductProperties(QlmServerHelper.QlmContext qlmContext, int productID, int majorVersion, int minorVersion, string argument, QlmLicenseLib.EProductPropertyEnforce enforce, out string serializeProperties)
		{
			// Returns true only when productID is not -1, argument is non-empty, the product is
			// found with at least one defined property, and nothing throws. Otherwise
			// serializeProperties stays "".
			bool res							= false;
            serializeProperties			= string.Empty;
			if (productID != -1) {
                if (!string.IsNullOrEmpty(argument)) {
                        try {
                                QlmProduct qlmProduct           = QlmDbUtils.FindProduct(qlmContext, productID, majorVersion, minorVersion);
                                if (qlmProduct != null && qlmProduct.ProductProperties.Count > 0) {
                                        string[] SS                 = new string[1] { "~#ex#~" };
                                        // Items use the same "~#ex#~" separator as user_text, and
                                        // each item is matched against the product's defined
                                        // properties by ParseItem.
                                        string[] CS                 = argument.Split(SS, StringSplitOptions.RemoveEmptyEntries);
                                        QlmLicenseLib.IQlmProductProperties properties     = new QlmLicenseLib.QlmProductProperties();
                                        for (int iIndex = 0; iIndex < CS.Length; iIndex += 1) {
                                                QlmLicenseLib.IQlmProductProperty dfp = ParseItem(CS[iIndex], qlmProduct.ProductProperties, enforce);
                                                // Items that match no defined property, or are badly
                                                // formed, are dropped without any error.
                                                if (dfp != null) {
                                                        properties.Properties.Add(dfp);
                                                }
                                        }

                                        // Serialization runs even when no item matched, so an
                                        // argument with only unknown items still returns true with
                                        // an empty property list.
                                        serializeProperties = properties.Serialize();			
                                        res					= true;
                                }
                        }
                        catch (Exception) {
                        }
                }

                return res;
			}
			
			return res;
		}
		
		
		/// <summary>
		/// Extract the fields inside the hashtable that is related to a QLM Product. (product id, major and minor version)
		/// </summary>
		/// <param name="hashArguments"></param>
		/// <param name="productID"></param>
		/// <param name="majorVersion"></param>
		/// <param name="minorVersion"></param>
		public static QlmLicenseLib.IQlmProductProperty ParseItem(string item, QlmLicenseLib.QlmProductProperties productProperties, QlmLicenseLib.EProductPropertyEnforce enforce)
		{
			// Expects "a:b:c:d=value" or "a:b:c:d:date=value". At least four ":" pieces are
			// required: the first two select the property and the fifth, when there are exactly
			// five, is its expiry date. Anything shorter, or with no value after "=", returns
			// null.
			QlmLicenseLib.IQlmProductProperty dfp	= null;

			if (!string.IsNullOrEmpty(item) && item.Length > 0) {
				string[] AssociationString		= new string[1] { "=" };
				// RemoveEmptyEntries with "=" means a value that itself contains "=" is cut at
				// that sign.
				string[] arrayArgumentsFromUser = item.Split(AssociationString, StringSplitOptions.RemoveEmptyEntries);

				if (arrayArgumentsFromUser.Length > 1) {
					string[] separators	= new string[1] {":"};
					string[] splitString	= arrayArgumentsFromUser[0].Split(separators, StringSplitOptions.RemoveEmptyEntries);
					if (splitString.Length > 3) {
						dfp						= productProperties.GetProperty(splitString[0], splitString[1]);
						if (dfp != null) {
							try {
								string val				= arrayArgumentsFromUser[1];

								// Only numeric properties take a sign prefix: "grp:name:x:y=+5"
								// sets ADD and stores "5", and "-5" sets SUBSTRACT and stores "5".
								// For other types, a leading "+" or "-" stays in the value.
								bool parseOperation		= (dfp.Type == "numeric");
								if (parseOperation) {
									if (val[0] == '+') {
										dfp.Operation	= QlmLicenseLib.EProductPropertyOperation.ADD;
										val				= val.Substring(1);
									}
									else if (val[0] == '-') {
										dfp.Operation	= QlmLicenseLib.EProductPropertyOperation.SUBSTRACT;
										val				= val.Substring(1);
									}
								}

								dfp.PropValue				= val;
								if (splitString.Length == 5) {
									try {
										// Day-first format is tried before month-first. If both
										// fail, the outer catch returns the property with
										// PropValue already set but Enforce not updated.
										dfp.ExpiryDate			= DateTime.ParseExact(splitString[4], "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
									}
									catch {
										dfp.ExpiryDate			= DateTime.ParseExact(splitString[4], "MM-dd-yyyy", System.Globalization.CultureInfo.InvariantCulture);
									}
								}

								// TRUST keeps the enforce value that the property already has; any
								// other mode replaces it.
								if (enforce != QlmLicenseLib.EProductPropertyEnforce.TRUST) {
									dfp.Enforce = enforce;
								}
							}
							catch {
							}
						}
					}
				}
			}
			return dfp;
		}
				
		/// <summary>
		/// Extract a field that is in the query string.
		/// </summary>
		/// <param name="request"></param>
		/// <param name="strField"></param>
		/// <returns></returns>
		public static string RequestForm(HttpRequest request, string strField)
		{
			string s			= string.Empty;
			try {
				// HttpRequest.Form throws when the request has no form content type; that case is
				// caught and yields "". The cast joins repeated fields with commas and gives null
				// for a missing field.
				s				= (string)request.Form[strField];
			}
			catch {
				s				= string.Empty;
			}
			
			if (s == null)
				s				= string.Empty;
			else
				s				= s.Replace("'", " ");

			return s;
		}

		public static string RequestGetFieldValue(HttpRequest request, string strField)
		{
			// Uses the same query-then-form order as ParseHttpQuery, but does not strip "&" tails.
			string fieldValue		= RequestQueryStringEx(request, strField);
			if (string.IsNullOrEmpty(fieldValue)) {
				fieldValue			= RequestForm(request, strField);
			}
			return fieldValue;
		}

		public static bool RequestGetFieldValue(HttpRequest request, string strField, bool defaultValue)
		{
            bool retValue       = defaultValue;

			string fieldValue		= RequestGetFieldValue(request, strField);
			if (!string.IsNullOrEmpty(fieldValue)) {
				try {
					// Text that is not "true" or "false" in any case keeps defaultValue, as does a
					// missing field.
					retValue		= Convert.ToBoolean(fieldValue);
				} catch {
				}
			}
			return retValue;
		}

		public static void TransferNvcToHashtable(System.Collections.Specialized.NameValueCollection nvc, Hashtable hashArguments)
		{
			// Keys already in the table are kept. Values are stored as strings, with repeated keys
			// joined by commas, or as null. A null key, which NameValueCollection allows, makes
			// the Hashtable indexer throw, and that entry is skipped.
			foreach (string key in nvc) {
				try {
					if (hashArguments.Contains(key) == false)
						hashArguments[key] = nvc[key];
				}
				catch {
				}
			}
		}
		
        public static NameValueCollection MergeNamedValueCollection(NameValueCollection nvc1, NameValueCollection nvc2)
		{
			// When one side is null, the other collection itself is returned, not a copy, so a
			// later change to the result changes that input.
			if (nvc1 == null)
				return nvc2;
			if (nvc2 == null)
				return nvc1;
			
			// Works on a copy of nvc1, so neither input is changed, and nvc1's values win. A key
			// from nvc2 is added when nvc1 has no value for it, which includes a key that nvc1
			// holds with a null value.
			NameValueCollection nvc = new NameValueCollection(nvc1);
			foreach (string key in nvc2) {
				if (nvc[key] == null)
					nvc[key] = nvc2[key];
			}
			
			return nvc;
		}
		
	}
}
