/*
 * Holds one provider's connection settings and turns an incoming HTTP request into a Hashtable of
 * named license arguments. ParseUrl first reads a user_text field of KEY=value pairs into is_*
 * keys, then ParseHttpQuery adds only the keys still missing, taking each from its own
 * query-string or form field, so user_text wins over separate fields. Every field lookup goes
 * through RequestQueryStringEx (context items, then the query string, then an "amp;"-prefixed
 * retry) and falls back to RequestForm. ParseSpecialCharacters can split a %3F-appended name=value
 * pair off a value and store it as an extra key. ExtractArguments later copies table entries into
 * ref parameters, leaving each parameter alone when its key is absent or fails to convert.
 */
using System;

namespace QlmServerUtils;

public partial class QlmProvider
{
	#region " Class Constants "
	private const string SourceName = "QlmProvider";
	#endregion
	#region " Instance Fields "
	private string m_params = string.Empty;

	private string m_ProviderName;
	private string m_ProviderClass;
	private string m_ProviderDll;
	private string m_User;
	private string m_Pwd;
	private bool m_PwdEncrypted;
	private bool m_Enabled;
	private string m_Url;
	private string m_apiKey;
	private string m_sharedKey;
	private string m_qlmActivationKey; // Jan-2020
	private string m_qlmComputerKey; // Jan-2020
	private string m_Diff;
	/// <summary>
	/// Public and not set by the constructor, so it stays null until a caller assigns it.
	/// </summary>
	public QlmProvidersMgr providersMgr;
	#endregion

	#region " Public Properties "
	/// <summary>
	/// The constructor never sets this and Equals does not compare it, so two providers that differ
	/// only in Diff compare equal.
	/// </summary>
	public string Diff
	{
		get
		{
			return m_Diff;
		}
		set
		{
			m_Diff = value;
		}
	}
	#endregion
	#region " Constructor & Destructor "
	/// <summary>
	/// Every string argument is trimmed on the way in. Values assigned later through the property
	/// setters are stored exactly as given, with no trimming.
	/// </summary>
	public QlmProvider(string providerName, string providerClass, string providerDll, string user, string pwd, bool pwdEncrypted, bool enabled, string url, string apiKey, string sharedKey, string qlmActivationKey, string qlmComputerKey)
	{
		// save provider class 
		m_ProviderClass = providerClass;
		// Null and empty inputs are kept as they are and only non-empty strings are trimmed. A
		// whitespace-only value therefore becomes empty, for example "  " becomes "".
		if (!string.IsNullOrEmpty(m_ProviderClass))
		{
			m_ProviderClass = m_ProviderClass.Trim();
		}

		// save provider dll 
		m_ProviderDll = providerDll;
		if (!string.IsNullOrEmpty(m_ProviderDll))
		{
			m_ProviderDll = m_ProviderDll.Trim();
		}

		// save provider name 
		m_ProviderName = providerName;
		if (!string.IsNullOrEmpty(m_ProviderName))
		{
			m_ProviderName = m_ProviderName.Trim();
		}

		// save user 
		m_User = user;
		if (!string.IsNullOrEmpty(m_User))
		{
			m_User = m_User.Trim();
		}

		// save pwd
		m_Pwd = pwd;
		// The password is trimmed like the other strings whatever pwdEncrypted says, so any
		// leading or trailing spaces in it are removed before storage.
		if (!string.IsNullOrEmpty(m_Pwd))
		{
			m_Pwd = m_Pwd.Trim();
		}

		// save pwd encryption status
		m_PwdEncrypted = pwdEncrypted;

		// save enabled status
		m_Enabled = enabled;

		// save the provider url
		m_Url = url;
		if (!string.IsNullOrEmpty(m_Url))
		{
			m_Url = m_Url.Trim();
		}

		// save the web service api key
		m_apiKey = apiKey;
		if (!string.IsNullOrEmpty(m_apiKey))
		{
			m_apiKey = m_apiKey.Trim();
		}

		//save the web service shared password
		m_sharedKey = sharedKey;
		if (!string.IsNullOrEmpty(m_sharedKey))
		{
			m_sharedKey = m_sharedKey.Trim();
		}

		// save the web service QLM activation key
		m_qlmActivationKey = qlmActivationKey;
		if (!string.IsNullOrEmpty(m_qlmActivationKey))
		{
			m_qlmActivationKey = m_qlmActivationKey.Trim();
		}

		// save the web service QLM computer key
		m_qlmComputerKey = qlmComputerKey;
		if (!string.IsNullOrEmpty(m_qlmComputerKey))
		{
			m_qlmComputerKey = m_qlmComputerKey.Trim();
		}
	} // *** END OF CONSTRUCTOR
	#endregion
	#region " Public Methods "
	/// <summary>
	/// Returns the stored provider name, which is null when the provider was built with a null
	/// name.
	/// </summary>
	public override string ToString()
	{
		return ProviderName;
	}

	/// <summary>
	/// Copies the URL, keys and credentials onto the given commerce provider; name, class, dll,
	/// Enabled and PwdEncrypted are not copied. Password is passed exactly as stored whatever
	/// PwdEncrypted says. A null ep throws NullReferenceException at the first assignment.
	/// </summary>
	public void InitSettings(Brilanor.ECommerceProvider ep)
	{
		ep.ProviderUrl = Url;
		ep.ProviderApiKey = ApiKey;
		ep.ProviderSharedKey = SharedKey;
		ep.ValidUser = User;
		ep.ValidPassword = Password;
		ep.QlmActivationKey = QlmActivationKey;
		ep.QlmComputerKey = QlmComputerKey;
	} // *** END OF SUB InitSettings

	/// <summary>
	/// Compares every setting except Diff and providersMgr. The string comparisons use ==, which is
	/// ordinal and case-sensitive, so "Acme" and "acme" make two providers unequal.
	/// </summary>
	public override bool Equals(object obj)
	{
		// The as cast gives null both for a null argument and for an object of any other type, and
		// both cases return false.
		var otherObj = obj as QlmProvider;
		if (otherObj == null)
		{
			return false;
		}

		// compare the relevant fields of each object
		if (ProviderName != otherObj.ProviderName)
		{
			return false;
		}
		if (ProviderClass != otherObj.ProviderClass)
		{
			return false;
		}
		if (ProviderDll != otherObj.ProviderDll)
		{
			return false;
		}
		if (User != otherObj.User)
		{
			return false;
		}
		if (Password != otherObj.Password)
		{
			return false;
		}
		if (Url != otherObj.Url)
		{
			return false;
		}
		if (Enabled != otherObj.Enabled)
		{
			return false;
		}
		if (PwdEncrypted != otherObj.PwdEncrypted)
		{
			return false;
		}
		if (ApiKey != otherObj.ApiKey)
		{
			return false;
		}
		if (SharedKey != otherObj.SharedKey)
		{
			return false;
		}
		if (QlmActivationKey != otherObj.QlmActivationKey)
		{
			return false;
		}
		if (QlmComputerKey != otherObj.QlmComputerKey)
		{
			return false;
		}

		// all relevant fields are equal
		return true;
	} // *** END OF FUNCTION Equals
	#endregion
	#region " Properties "
	public string ProviderName
	{
		get
		{
			return m_ProviderName;
		}
		set
		{
			m_ProviderName = value;
		}
	}

	public string ProviderClass
	{
		get
		{
			return m_ProviderClass;
		}
		set
		{
			m_ProviderClass = value;
		}
	}

	public string ProviderDll
	{
		get
		{
			return m_ProviderDll;
		}
		set
		{
			m_ProviderDll = value;
		}
	}

	public string User
	{
		get
		{
			return m_User;
		}
		set
		{
			m_User = value;
		}
	}

	public string Password
	{
		get
		{
			return m_Pwd;
		}
		set
		{
			m_Pwd = value;
		}
	}

	public bool PwdEncrypted
	{
		get
		{
			return m_PwdEncrypted;
		}
		set
		{
			m_PwdEncrypted = value;
		}
	}

	public bool Enabled
	{
		get
		{
			return m_Enabled;
		}
		set
		{
			m_Enabled = value;
		}
	}

	public string Url
	{
		get
		{
			return m_Url;
		}
		set
		{
			m_Url = value;
		}
	}

	public string ApiKey
	{
		get
		{
			return m_apiKey;
		}
		set
		{
			m_apiKey = value;
		}
	}

	public string SharedKey
	{
		get
		{
			return m_sharedKey;
		}
		set
		{
			m_sharedKey = value;
		}
	}

	// Jan-2020
	public string QlmActivationKey
	{
		get
		{
			return m_qlmActivationKey;
		}
		set
		{
			m_qlmActivationKey = value;
		}
	}

	public string QlmComputerKey
	{
		get
		{
			return m_qlmComputerKey;
		}
		set
		{
			m_qlmComputerKey = value;
		}
	}

	#endregion

	/// <summary>
	/// Builds a new table on each call. user_text is read first so that its values take priority,
	/// and ParseHttpQuery then only adds keys the user_text parse did not set. When context or its
	/// Request is null, ParseHttpQuery returns before assigning errorMessage, so the caller's value
	/// is kept.
	/// </summary>
	public static System.Collections.Hashtable ParseUrl(Microsoft.AspNetCore.Http.HttpContext context, string dateTimeFormat, ref string errorMessage)
	{
		System.Collections.Hashtable hashArguments = new System.Collections.Hashtable();

		//find user_text parameter, maybe from one of the below. Search beyond the unfilled query string search for a post method
		if (context != null && context.Request != null)
		{
			// The query string is tried first and the form second. Neither lookup returns null, so
			// reading Length below does not throw.
			string sUserText = RequestQueryStringEx(context.Request, "user_text");
			if (string.IsNullOrEmpty(sUserText))
			{
				sUserText = RequestForm(context.Request, "user_text");
			}

			// Example: user_text "PROD_ID=5&VERSION_MAJOR=2" stores is_productid 5 and
			// is_majorversion 2 as boxed ints.
			if (sUserText.Length > 0)
			{
				ParseQueryString(hashArguments, sUserText, dateTimeFormat);
			}
		}

		//Additional arguments that were not filled in the query string will be used to set the values.
		ParseHttpQuery(context, hashArguments, dateTimeFormat, ref errorMessage);
		return (hashArguments);
	}




	/// <summary>
	/// Parses "KEY=value&amp;KEY=value" from user_text into is_* keys. Later duplicates of a key
	/// overwrite earlier ones. Each token has its own catch, so a bad token (non-numeric PROD_ID,
	/// or a token with no '=', which makes parsedTokens[1] throw) is skipped without reporting
	/// anything, and the remaining tokens are still read. Unknown keys are ignored.
	/// </summary>
	protected static void ParseQueryString(System.Collections.Hashtable hashArguments, string queryString, string dateTimeFormat)
	{
		int productId;
		int majorVersion;
		int minorVersion;
		string qlmVersion;
		int[] features;
		string userData1;
		string affiliateId;
		string vendor;
		IsUtils.IsBool useMultipleActivationsKey;
		int expiryDuration;
		System.DateTime expiryDate;
		IsUtils.IsBool floating;

		// A null queryString makes the first Split throw, and the outer catch then returns with
		// the table unchanged.
		try
		{
			// Split takes string arrays here. RemoveEmptyEntries drops the empty pieces that "&&"
			// or a trailing "&" would leave.
			string[] firstTokens = new string[1];
			firstTokens[0] = "&";
			string[] secondTokens = new string[1];
			secondTokens[0] = "=";
			//First parse by '&'
			string[] tokens = queryString.Split(firstTokens, StringSplitOptions.RemoveEmptyEntries);

			//Then parse by '='
			int nLenTokens1 = tokens.GetLength(0);
			for (int i = 0; i <= nLenTokens1 - 1; i++)
			{
				try
				{
				// Splitting on '=' with RemoveEmptyEntries cuts a value at its first '='. For
				// example "USER_DATA1=a=b" stores "a", and "KEY=" leaves one element, so reading
				// index 1 throws into the per-token catch.
				string[] parsedTokens = tokens[i].Split(secondTokens, StringSplitOptions.RemoveEmptyEntries);
				// Keys are matched exactly and case-sensitively, so "prod_id" falls through every
				// branch and is ignored.
				if (parsedTokens[0] == "PROD_ID")
				{
					productId = Convert.ToInt32(parsedTokens[1]);
					hashArguments["is_productid"] = productId;
				}
				else if (parsedTokens[0] == "VERSION_MAJOR")
				{
					majorVersion = Convert.ToInt32(parsedTokens[1]);
					hashArguments["is_majorversion"] = majorVersion;
				}
				else if (parsedTokens[0] == "VERSION_MINOR")
				{
					minorVersion = Convert.ToInt32(parsedTokens[1]);
					hashArguments["is_minorversion"] = minorVersion;
				}
				else if (parsedTokens[0] == "VENDOR")
				{
					vendor = parsedTokens[1];
					hashArguments["is_vendor"] = vendor;
				}
				else if (parsedTokens[0] == "QLM_VERSION")
				{
					qlmVersion = parsedTokens[1];
					hashArguments["is_qlmversion"] = qlmVersion;
				}
				else if (parsedTokens[0] == "FEATURES")
				{
					// The FEATURES text is converted by QlmProduct.GetSelectedFeatures and stored
					// as an int[], which is the shape ExtractArguments casts to first.
					features = QlmProduct.GetSelectedFeatures(parsedTokens[1]);
					hashArguments["is_features"] = features;
				}
				else if (parsedTokens[0] == "USER_DATA1")
				{
					userData1 = parsedTokens[1];
					hashArguments["is_userdata1"] = userData1;
				}
				else if (parsedTokens[0] == "AFFILIATE_ID")
				{
					affiliateId = parsedTokens[1];
					hashArguments["is_affiliateid"] = affiliateId;
				}
				else if (parsedTokens[0] == "USE_MULTIPLE_ACTIVATION_KEYS")
				{
					// This is stored as IsUtils.IsBool. ParseHttpQuery stores the same key as
					// IsBool too, whereas its is_floating value is a plain bool.
					useMultipleActivationsKey = IsUtils.IsBool.ConvertToIsBool(parsedTokens[1]);
					hashArguments["is_usemultipleactivationskey"] = useMultipleActivationsKey;
				}
				else if (parsedTokens[0] == "EXPIRATION_TYPE")
				{
					// EXPIRATION_TYPE feeds is_expduration, the same key ParseHttpQuery reads from
					// the is_expduration field.
					expiryDuration = Convert.ToInt32(parsedTokens[1]);
					hashArguments["is_expduration"] = expiryDuration;
				}
				else if (parsedTokens[0] == "EXPIRATION_DATE")
				{
					// The date is parsed with the caller's dateTimeFormat and stored as a
					// DateTime, which lets ExtractArguments unbox it directly.
					expiryDate = IsUtils.IsDate.ParseDate(parsedTokens[1], dateTimeFormat);
					hashArguments["is_expdate"] = expiryDate;
				}
				else if (parsedTokens[0] == "FLOATING")
				{
					floating = IsUtils.IsBool.ConvertToIsBool(parsedTokens[1]);
					hashArguments["is_floating"] = floating;
				}
				}
				catch (Exception ) // ignore this token and go on with the next one
				{
				}
			} // *** END OF FOR LOOP
		}
		catch (Exception ) // ignore parse errors
		{
		}
	} // *** END OF FUNCTION ParseQueryString



	/// <summary>
	/// Fills each is_* key from the request only when the table does not hold it yet. Entries from
	/// user_text, or extra keys split off by ParseSpecialCharacters in an earlier block, therefore
	/// take priority. Each field has its own try, so one bad value such as is_productid=abc adds a
	/// line to errorSB while the remaining fields are still read.
	/// </summary>
	protected static void ParseHttpQuery(Microsoft.AspNetCore.Http.HttpContext context, System.Collections.Hashtable hashArguments, string dateTimeFormat, ref string errorMessage)
	{
		int productId;
		int majorVersion;
		int minorVersion;
		string vendor;
		string qlmVersion;
		int[] features;
		string userData1;
		string externalUserId;
		string affiliateId;
		IsUtils.IsBool useMultipleActivationsKey;
		string activationKey;
		string legacyKey = string.Empty;

		// These initial values never reach the table. A key is only added once a value has been
		// read from the request, so fields that are absent stay absent and callers keep their own
		// defaults.
		int expiryDuration = -1;
		int quantity = -1;
		System.DateTime expiryDate = System.DateTime.MinValue;
		string pcKey;
		string pcId;
		string computerName;
		int numberOfActivationsPerKey = 1;
		int maintenanceDuration;
		System.DateTime maintenanceDate;
		int nLicenseModel = 0;
		QlmLicenseLib.EOrderStatus orderStatus = QlmLicenseLib.EOrderStatus.ENone;
		string email;
		string authCode;
		string deactivationCode;
		int maxReleaseCount = -3;
		int maxReleasePeriod = -3;
		System.Text.StringBuilder errorSB = new System.Text.StringBuilder();

		// Returning here leaves both the table and errorMessage untouched.
		if (context == null || context.Request == null)
		{
			return;
		}

		//QLM version identifier
		try
		{
			if (!hashArguments.Contains("is_qlmversion"))
			{
				qlmVersion = RequestQueryStringEx(context.Request, "is_qlmversion");

				if (string.IsNullOrEmpty(qlmVersion)) // try form 
				{
					qlmVersion = RequestForm(context.Request, "is_qlmversion");
				}

				if (qlmVersion.Length > 0)
				{
					// ParseSpecialCharacters runs before the value is stored. For example
					// "1.0%3Fis_email=a" stores "1.0" here and adds is_email "a" if that key is
					// absent, which then makes the later is_email block skip its own field.
					ParseSpecialCharacters(hashArguments, ref qlmVersion);
					hashArguments["is_qlmversion"] = qlmVersion;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_qlmversion. " + ex.Message);
			errorSB.AppendLine();
		}

		//product features
		try
		{
			if (!hashArguments.Contains("is_features"))
			{
				string features_str = RequestQueryStringEx(context.Request, "is_features");
				if (features_str.Length == 0)
				{
					// When features_str is non-empty, the inner catch below swallows both
					// ParseSpecialCharacters and GetSelectedFeatures failures. A bad feature
					// string therefore adds no key and writes no error line.
					features_str = RequestForm(context.Request, "is_features");
				}

				if (features_str.Length > 0)
				{
					try
					{
						ParseSpecialCharacters(hashArguments, ref features_str);
						features = QlmProduct.GetSelectedFeatures(features_str);
						hashArguments["is_features"] = features;
					}
					catch
					{
					}
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_features. " + ex.Message);
			errorSB.AppendLine();
		}

		//user data
		try
		{
			if (!hashArguments.Contains("is_userdata1"))
			{
				userData1 = RequestQueryStringEx(context.Request, "is_userdata1");
				if (userData1.Length == 0)
				{
					userData1 = RequestForm(context.Request, "is_userdata1");
				}

				if (userData1.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref userData1);
					hashArguments["is_userdata1"] = userData1;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_userdata1. " + ex.Message);
			errorSB.AppendLine();
		}

		// external user id, e.g. reader id
		try
		{
			if (!hashArguments.Contains("is_externaluserid"))
			{
				externalUserId = RequestQueryStringEx(context.Request, "is_externaluserid");
				if (externalUserId.Length == 0)
				{
					externalUserId = RequestForm(context.Request, "is_externaluserid");
				}

				if (externalUserId.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref externalUserId);
					hashArguments["is_externaluserid"] = externalUserId;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_externalUserID. " + ex.Message);
			errorSB.AppendLine();
		}

		//affiliate
		try
		{
			if (!hashArguments.Contains("is_affiliateid"))
			{
				affiliateId = RequestQueryStringEx(context.Request, "is_affiliateid");
				if (affiliateId.Length == 0)
				{
					affiliateId = RequestForm(context.Request, "is_affiliateid");
				}

				if (affiliateId.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref affiliateId);
					hashArguments["is_affiliateid"] = affiliateId;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_affiliateid. " + ex.Message);
			errorSB.AppendLine();
		}

		//vendor
		try
		{
			if (!hashArguments.Contains("is_vendor"))
			{
				vendor = RequestQueryStringEx(context.Request, "is_vendor");
				if (vendor.Length == 0)
				{
					vendor = RequestForm(context.Request, "is_vendor");
				}

				// Unlike the other text fields there is no length check here, so is_vendor is
				// added even when it is empty. ExtractArguments then overwrites the caller's
				// vendor with that empty string.
				ParseSpecialCharacters(hashArguments, ref vendor);
				hashArguments["is_vendor"] = vendor;
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_vendor. " + ex.Message);
			errorSB.AppendLine();
		}

		//productid
		try
		{
			if (!hashArguments.Contains("is_productid"))
			{
				string productId_str = RequestQueryStringEx(context.Request, "is_productid");
				if (productId_str.Length == 0)
				{
					productId_str = RequestForm(context.Request, "is_productid");
				}

				if (productId_str.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref productId_str);
					// Convert.ToInt32 throws FormatException for text such as "abc" and
					// OverflowException for values beyond the Int32 range. The message lands in
					// errorSB behind the "Error extracting is_productid." prefix.
					productId = Convert.ToInt32(productId_str);
					hashArguments["is_productid"] = productId;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_productid. " + ex.Message);
			errorSB.AppendLine();
		}

		//majorversion
		try
		{
			if (!hashArguments.Contains("is_majorversion"))
			{
				string majorVersion_str = RequestQueryStringEx(context.Request, "is_majorversion");
				if (majorVersion_str.Length == 0)
				{
					majorVersion_str = RequestForm(context.Request, "is_majorversion");
				}

				if (majorVersion_str.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref majorVersion_str);
					majorVersion = Convert.ToInt32(majorVersion_str);
					hashArguments["is_majorversion"] = majorVersion;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_majorversion. " + ex.Message);
			errorSB.AppendLine();
		}

		//minorversion
		try
		{
			if (!hashArguments.Contains("is_minorversion"))
			{
				string minorVersion_str = RequestQueryStringEx(context.Request, "is_minorversion");
				if (minorVersion_str.Length == 0)
				{
					minorVersion_str = RequestForm(context.Request, "is_minorversion");
				}

				if (minorVersion_str.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref minorVersion_str);
					minorVersion = Convert.ToInt32(minorVersion_str);
					hashArguments["is_minorversion"] = minorVersion;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_minorversion. " + ex.Message);
			errorSB.AppendLine();
		}

		//multiple activation keys
		try
		{
			// If either key is already present, the whole block is skipped. The single-key field
			// is read only when neither multiple-key lookup found text, and whichever name
			// supplied the value, the result is stored under is_usemultipleactivationskey.
			if (!(hashArguments.Contains("is_usemultipleactivationskey") || hashArguments.Contains("is_usesingleactivationkey")))
			{
				useMultipleActivationsKey = IsUtils.IsBool.IsNotSet;
				string useKey_str = RequestQueryStringEx(context.Request, "is_usemultipleactivationskey");
				if (useKey_str.Length == 0)
				{
					useKey_str = RequestForm(context.Request, "is_usemultipleactivationskey");
				}

				if (useKey_str.Length == 0)
				{
					useKey_str = RequestQueryStringEx(context.Request, "is_usesingleactivationkey");
					if (useKey_str.Length == 0)
					{
						useKey_str = RequestForm(context.Request, "is_usesingleactivationkey");
					}
				}

				if (useKey_str.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref useKey_str);
					try
					{
						useMultipleActivationsKey = IsUtils.IsBool.ConvertToIsBool(useKey_str);
					}
					catch
					{
						// A conversion failure is stored as IsNotSet instead of being reported, so
						// the key is still added and errorSB gets no line.
						useMultipleActivationsKey = IsUtils.IsBool.IsNotSet;
					}

					hashArguments["is_usemultipleactivationskey"] = useMultipleActivationsKey;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_usemultipleactivationskey. " + ex.Message);
			errorSB.AppendLine();
		}

		//av key
		try
		{
			if (!hashArguments.Contains("is_avkey"))
			{
				// The inner catch rethrows with its own prefix, so the recorded message reads
				// "Error extracting is_avkey. Exception setting is_avkey. " followed by the
				// original message.
				try
				{
					activationKey = RequestQueryStringEx(context.Request, "is_avkey");
					if (activationKey.Length == 0)
					{
						activationKey = RequestForm(context.Request, "is_avkey");
					}

					if (activationKey.Length > 0)
					{
						ParseSpecialCharacters(hashArguments, ref activationKey);
						hashArguments["is_avkey"] = activationKey;
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Exception setting is_avkey. " + ex.Message);
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_avkey. " + ex.Message);
			errorSB.AppendLine();
		}

		//pc key
		try
		{
			if (!hashArguments.Contains("is_pckey"))
			{
				try
				{
					pcKey = RequestQueryStringEx(context.Request, "is_pckey");
					if (pcKey.Length == 0)
					{
						pcKey = RequestForm(context.Request, "is_pckey");
					}

					if (pcKey.Length > 0)
					{
						ParseSpecialCharacters(hashArguments, ref pcKey);
						hashArguments["is_pckey"] = pcKey;
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Exception setting is_pckey. " + ex.Message);
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_pckey. " + ex.Message);
			errorSB.AppendLine();
		}

		//pc id
		try
		{
			if (!hashArguments.Contains("is_pcid"))
			{
				try
				{
					pcId = RequestQueryStringEx(context.Request, "is_pcid");
					if (string.IsNullOrEmpty(pcId))
					{
						pcId = RequestForm(context.Request, "is_pcid");
					}

					if (!string.IsNullOrEmpty(pcId))
					{
						ParseSpecialCharacters(hashArguments, ref pcId);
						hashArguments["is_pcid"] = pcId;
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Exception setting is_pcid. " + ex.Message);
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_pcid. " + ex.Message);
			errorSB.AppendLine();
		}

		//computer_name
		try
		{
			if (!hashArguments.Contains("is_computer_name"))
			{
				try
				{
					computerName = RequestQueryStringEx(context.Request, "is_computer_name");
					if (string.IsNullOrEmpty(computerName))
					{
						computerName = RequestForm(context.Request, "is_computer_name");
					}

					if (!string.IsNullOrEmpty(computerName))
					{
						ParseSpecialCharacters(hashArguments, ref computerName);
						hashArguments["is_computer_name"] = computerName;
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Exception setting is_computer_name. " + ex.Message);
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_computer_name. " + ex.Message);
			errorSB.AppendLine();
		}

		//email
		try
		{
			if (!hashArguments.Contains("is_email"))
			{
				try
				{
					email = RequestQueryStringEx(context.Request, "is_email");
					if (string.IsNullOrEmpty(email))
					{
						email = RequestForm(context.Request, "is_email");
					}

					if (!string.IsNullOrEmpty(email))
					{
						ParseSpecialCharacters(hashArguments, ref email);
						hashArguments["is_email"] = email;
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Exception setting is_email. " + ex.Message);
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_email. " + ex.Message);
			errorSB.AppendLine();
		}

		//authCode
		try
		{
			if (!hashArguments.Contains("is_authcode"))
			{
				try
				{
					authCode = RequestQueryStringEx(context.Request, "is_authcode");
					if (string.IsNullOrEmpty(authCode))
					{
						authCode = RequestForm(context.Request, "is_authcode");
					}

					if (!string.IsNullOrEmpty(authCode))
					{
						ParseSpecialCharacters(hashArguments, ref authCode);
						hashArguments["is_authcode"] = authCode;
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Exception setting is_authcode. " + ex.Message);
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_authcode. " + ex.Message);
			errorSB.AppendLine();
		}

		//expiryduration
		try
		{
			if (!hashArguments.Contains("is_expduration"))
			{
				string expiryDuration_str = RequestQueryStringEx(context.Request, "is_expduration");
				if (expiryDuration_str.Length == 0)
				{
					expiryDuration_str = RequestForm(context.Request, "is_expduration");
				}

				if (expiryDuration_str.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref expiryDuration_str);
					// is_expduration may already hold a value from the EXPIRATION_TYPE token in
					// user_text. In that case this request field is never consulted.
					expiryDuration = Convert.ToInt32(expiryDuration_str);
					hashArguments["is_expduration"] = expiryDuration;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_expduration. " + ex.Message);
			errorSB.AppendLine();
		}

		//expirydate
		try
		{
			if (!hashArguments.Contains("is_expdate"))
			{
				string expiryDate_str = RequestQueryStringEx(context.Request, "is_expdate");
				if (expiryDate_str.Length == 0)
				{
					expiryDate_str = RequestForm(context.Request, "is_expdate");
				}

				if (expiryDate_str.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref expiryDate_str);
					// Parsed with the same dateTimeFormat as EXPIRATION_DATE, so both sources
					// produce a DateTime under the same key.
					expiryDate = IsUtils.IsDate.ParseDate(expiryDate_str, dateTimeFormat);
					hashArguments["is_expdate"] = expiryDate;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_expdate. " + ex.Message);
			errorSB.AppendLine();
		}

		//maintDuration
		try
		{
			if (!hashArguments.Contains("is_maintduration"))
			{
				string maintenanceDuration_str = RequestQueryStringEx(context.Request, "is_maintduration");
				if (maintenanceDuration_str.Length == 0)
				{
					maintenanceDuration_str = RequestForm(context.Request, "is_maintduration");
				}

				if (maintenanceDuration_str.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref maintenanceDuration_str);
					maintenanceDuration = Convert.ToInt32(maintenanceDuration_str);
					hashArguments["is_maintduration"] = maintenanceDuration;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_maintduration. " + ex.Message);
			errorSB.AppendLine();
		}

		//maintDate
		try
		{
			if (!hashArguments.Contains("is_maintdate"))
			{
				string maintenanceDate_str = RequestQueryStringEx(context.Request, "is_maintdate");
				if (maintenanceDate_str.Length == 0)
				{
					maintenanceDate_str = RequestForm(context.Request, "is_maintdate");
				}

				if (maintenanceDate_str.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref maintenanceDate_str);
					// Any failure in IsUtils.IsDate.ParseDate is caught below and logged, and
					// is_maintdate is then left absent.
					maintenanceDate = IsUtils.IsDate.ParseDate(maintenanceDate_str, dateTimeFormat);
					hashArguments["is_maintdate"] = maintenanceDate;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_maintdate. " + ex.Message);
			errorSB.AppendLine();
		}

		// quantity
		try
		{
			if (!hashArguments.Contains("is_quantity"))
			{
				// Four sources are tried in order until one has text: is_quantity in the query,
				// is_quantity in the form, quantity in the query, then quantity in the form.
				string quantity_str = RequestQueryStringEx(context.Request, "is_quantity");

				// Nov-2020
				if (string.IsNullOrEmpty(quantity_str))
				{
					quantity_str = RequestForm(context.Request, "is_quantity");

					if (string.IsNullOrEmpty(quantity_str))
					{
						quantity_str = RequestQueryStringEx(context.Request, "quantity");

						if (string.IsNullOrEmpty(quantity_str))
						{
							quantity_str = RequestForm(context.Request, "quantity");
						}
					}
				}

				if (!string.IsNullOrEmpty(quantity_str))
				{
					ParseSpecialCharacters(hashArguments, ref quantity_str);
					quantity = Convert.ToInt32(quantity_str);

					// Jan-2023 get the additional activations parameter
					string addlactivations_str = RequestQueryStringEx(context.Request, "is_additionalactivations");

					// The additional count is read only through RequestQueryStringEx, never from
					// the form, and is added to the base value. For example quantity 5 with
					// is_additionalactivations 2 stores 7. A non-numeric additional value throws
					// before the store, which leaves is_quantity absent altogether.
					if (!string.IsNullOrEmpty(addlactivations_str))
					{
						int nAddlActivations = Convert.ToInt32(addlactivations_str);
						quantity += nAddlActivations;
					}

					hashArguments["is_quantity"] = quantity;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_quantity. " + ex.Message);
			errorSB.AppendLine();
		}

		//floating
		try
		{
			if (!hashArguments.Contains("is_floating"))
			{
				string floatingActivation_str = RequestQueryStringEx(context.Request, "is_floating");
				if (string.IsNullOrEmpty(floatingActivation_str))
				{
					floatingActivation_str = RequestForm(context.Request, "is_floating");
				}

				if (!string.IsNullOrEmpty(floatingActivation_str))
				{
					ParseSpecialCharacters(hashArguments, ref floatingActivation_str);
					// Convert.ToBoolean accepts only "true" or "false", ignoring case and
					// surrounding whitespace. Values such as "1" or "yes" throw and are logged.
					bool isFloatingActivation = Convert.ToBoolean(floatingActivation_str);
					hashArguments["is_floating"] = isFloatingActivation;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_floating. " + ex.Message);
			errorSB.AppendLine();
		}

		//maintenance plan
		try
		{
			if (!hashArguments.Contains("is_maintenance_plan"))
			{
				string maintPlan_str = RequestQueryStringEx(context.Request, "is_maintenance_plan");
				if (string.IsNullOrEmpty(maintPlan_str))
				{
					maintPlan_str = RequestForm(context.Request, "is_maintenance_plan");
				}

				if (!string.IsNullOrEmpty(maintPlan_str))
				{
					ParseSpecialCharacters(hashArguments, ref maintPlan_str);

					// The value is tried as an integer first. If that fails, or the number is -1,
					// it is read as a boolean instead. Example: "5" stores 5 and "true" stores 1,
					// while "-1" and "abc" make Convert.ToBoolean throw, so the error is logged
					// and no key is added.
					int nMaintPlan = -1;
					try
					{
						nMaintPlan = Convert.ToInt32(maintPlan_str);

					}
					catch
					{
					}
					if (nMaintPlan == -1)
					{
						hashArguments["is_maintenance_plan"] = Convert.ToBoolean(maintPlan_str) ? 1 : 0;
					}
					else
					{
						hashArguments["is_maintenance_plan"] = nMaintPlan;
					}
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_maintenance_plan. " + ex.Message);
			errorSB.AppendLine();
		}

		//NumberOfActivationsPerKey
		try
		{
			if (!hashArguments.Contains("is_numberofactivationsperkey"))
			{
				string numberOfActivationsPerKey_str = RequestQueryStringEx(context.Request, "is_numberofactivationsperkey");
				if (string.IsNullOrEmpty(numberOfActivationsPerKey_str))
				{
					numberOfActivationsPerKey_str = RequestForm(context.Request, "is_numberofactivationsperkey");
				}

				if (!string.IsNullOrEmpty(numberOfActivationsPerKey_str))
				{
					ParseSpecialCharacters(hashArguments, ref numberOfActivationsPerKey_str);
					numberOfActivationsPerKey = Convert.ToInt32(numberOfActivationsPerKey_str);
					hashArguments["is_numberofactivationsperkey"] = numberOfActivationsPerKey;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_numberofactivationsperkey. " + ex.Message);
			errorSB.AppendLine();
		}

		//LicenseModel
		try
		{
			if (!hashArguments.Contains("is_licensemodel"))
			{
				string licenseModel_str = RequestQueryStringEx(context.Request, "is_licensemodel");
				if (string.IsNullOrEmpty(licenseModel_str))
				{
					licenseModel_str = RequestForm(context.Request, "is_licensemodel");
				}
				if (!string.IsNullOrEmpty(licenseModel_str))
				{
					// Enum.Parse without ignoreCase is case-sensitive, so after lowercasing, only
					// a member name that is all lower case can match. A numeric string such as "2"
					// parses to 2 whether or not a member has that value, and the result is stored
					// as an int.
					licenseModel_str = licenseModel_str.ToLower();
					nLicenseModel = (int)Enum.Parse(typeof(QlmLicenseLib.ELicenseModel), licenseModel_str);
					hashArguments["is_licensemodel"] = nLicenseModel;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_licensemodel. " + ex.Message);
			errorSB.AppendLine();
		}

		//revoke
		try
		{
			if (!hashArguments.Contains("is_revoke"))
			{
				string revoke_str = RequestQueryStringEx(context.Request, "is_revoke");
				if (string.IsNullOrEmpty(revoke_str))
				{
					revoke_str = RequestForm(context.Request, "is_revoke");
				}
				if (!string.IsNullOrEmpty(revoke_str))
				{
					ParseSpecialCharacters(hashArguments, ref revoke_str);
					// Stored as a plain bool. ExtractArguments later converts it to IsUtils.IsBool
					// through its string form.
					bool nRevoke = Convert.ToBoolean(revoke_str);
					hashArguments["is_revoke"] = nRevoke;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_revoke. " + ex.Message);
			errorSB.AppendLine();
		}

		try
		{
			//OrderStatus
			if (!hashArguments.Contains("is_orderstatus"))
			{
				string orderStatus_str = RequestQueryStringEx(context.Request, "is_orderstatus");

				if (string.IsNullOrEmpty(orderStatus_str))
				{
					orderStatus_str = RequestForm(context.Request, "is_orderstatus");
				}
				if (!string.IsNullOrEmpty(orderStatus_str))
				{
					// Unlike most fields, this value does not pass through ParseSpecialCharacters,
					// and Enum.Parse must match a member name case-sensitively. The result is
					// stored as the enum type, which is what ExtractArguments unboxes.
					orderStatus = (QlmLicenseLib.EOrderStatus)Enum.Parse(typeof(QlmLicenseLib.EOrderStatus), orderStatus_str);
					hashArguments["is_orderstatus"] = orderStatus;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_orderstatus. " + ex.Message);
			errorSB.AppendLine();
		}

		//legacykey
		try
		{
			if (!hashArguments.Contains("is_legacykey"))
			{
				// This value also skips ParseSpecialCharacters, so any %3F text stays inside the
				// stored key.
				legacyKey = RequestQueryStringEx(context.Request, "is_legacykey");
				if (legacyKey.Length == 0)
				{
					legacyKey = RequestForm(context.Request, "is_legacykey");
				}

				if (legacyKey.Length > 0)
				{
					hashArguments["is_legacykey"] = legacyKey;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_legacykey. " + ex.Message);
			errorSB.AppendLine();
		}

		//deactivation code
		try
		{
			if (!hashArguments.Contains("is_deactivation_code"))
			{
				deactivationCode = RequestQueryStringEx(context.Request, "is_deactivation_code");
				if (deactivationCode.Length == 0)
				{
					deactivationCode = RequestForm(context.Request, "is_deactivation_code");
				}

				if (deactivationCode.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref deactivationCode);
					hashArguments["is_deactivation_code"] = deactivationCode;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_deactivation_code. " + ex.Message);
			errorSB.AppendLine();
		}

		//logrelease
		try
		{
			if (!hashArguments.Contains("is_logrelease"))
			{
				string logRelease_str = RequestQueryStringEx(context.Request, "is_logrelease");
				if (string.IsNullOrEmpty(logRelease_str))
				{
					logRelease_str = RequestForm(context.Request, "is_logrelease");
				}

				if (!string.IsNullOrEmpty(logRelease_str))
				{
					ParseSpecialCharacters(hashArguments, ref logRelease_str);

					bool elogRelease = Convert.ToBoolean(logRelease_str);
					hashArguments["is_logrelease"] = elogRelease;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_logrelease. " + ex.Message);
			errorSB.AppendLine();
		}

		//maxreleasecount
		try
		{
			if (!hashArguments.Contains("is_maxreleasecount"))
			{
				string maxReleaseCount_str = RequestQueryStringEx(context.Request, "is_maxreleasecount");
				if (maxReleaseCount_str.Length == 0)
				{
					maxReleaseCount_str = RequestForm(context.Request, "is_maxreleasecount");
				}

				if (maxReleaseCount_str.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref maxReleaseCount_str);
					// Stored only when the field has text, so an absent field never stores the
					// local's initial value.
					maxReleaseCount = Convert.ToInt32(maxReleaseCount_str);
					hashArguments["is_maxreleasecount"] = maxReleaseCount;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_maxreleasecount. " + ex.Message);
			errorSB.AppendLine();
		}

		//maxreleaseperiod
		try
		{
			if (!hashArguments.Contains("is_maxreleaseperiod"))
			{
				string maxReleasePeriod_str = RequestQueryStringEx(context.Request, "is_maxreleaseperiod");
				if (maxReleasePeriod_str.Length == 0)
				{
					maxReleasePeriod_str = RequestForm(context.Request, "is_maxreleaseperiod");
				}

				if (maxReleasePeriod_str.Length > 0)
				{
					ParseSpecialCharacters(hashArguments, ref maxReleasePeriod_str);
					maxReleasePeriod = Convert.ToInt32(maxReleasePeriod_str);
					hashArguments["is_maxreleaseperiod"] = maxReleasePeriod;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_maxreleaseperiod. " + ex.Message);
			errorSB.AppendLine();
		}

		//quantity mismatch
		try
		{
			if (!hashArguments.Contains("is_allow_quantity_mismatch"))
			{
				string allowQuantityMismatch_str = RequestQueryStringEx(context.Request, "is_allow_quantity_mismatch");
				if (string.IsNullOrEmpty(allowQuantityMismatch_str))
				{
					allowQuantityMismatch_str = RequestForm(context.Request, "is_allow_quantity_mismatch");
				}

				if (!string.IsNullOrEmpty(allowQuantityMismatch_str))
				{
					ParseSpecialCharacters(hashArguments, ref allowQuantityMismatch_str);

					// Same boolean rules as is_floating: only "true" or "false", in any case,
					// convert.
					bool allowQtyMismatch = Convert.ToBoolean(allowQuantityMismatch_str);
					hashArguments["is_allow_quantity_mismatch"] = allowQtyMismatch;
				}
			}
		}
		catch (Exception ex)
		{
			errorSB.Append("Error extracting is_allow_quantity_mismatch. " + ex.Message);
			errorSB.AppendLine();
		}

		// Replaces the caller's string instead of appending to it. Each failed field contributes
		// one line, and the result is empty when none failed.
		errorMessage = errorSB.ToString();
	} // *** END OF FUNCTION ParseHttpQuery

	/// <summary>
	/// Looks the field up in order: first a NameValueCollection stored under
	/// "MergedQueryParameters" in HttpContext.Items, then request.Query, then both again under an
	/// "amp;" prefix. A miss ends as an empty string, never null.
	/// </summary>
	protected static string RequestQueryStringEx(Microsoft.AspNetCore.Http.HttpRequest request, string strField)
	{
		string RequestQueryStr = string.Empty;

		// Get parameter from endpoint context items first if it was put there by the controller
		try
		{
			object pObj = null;
			if (request.HttpContext?.Items != null)
			{
				// If that item holds some other type, the as cast gives null and the lookup falls
				// through to request.Query.
				if (request.HttpContext.Items.TryGetValue("MergedQueryParameters", out pObj))
				{
					var mergedQueryParams = pObj as System.Collections.Specialized.NameValueCollection;
					if (mergedQueryParams != null)
					{
						// An empty or missing entry in the merged collection does not end the
						// search; the query string is still tried.
						RequestQueryStr = mergedQueryParams[strField];
						if (!string.IsNullOrEmpty(RequestQueryStr))
						{
							return RequestQueryStr; // Return the value from the endpoint context items first
						}
					}
				}
			}
		}
		catch 
		{
			// Fallback to request.Query if anything goes wrong
		}

		try
		{
			// StringValues.ToString joins repeated values with commas, so "?a=1&a=2" gives "1,2".
			// A missing key gives an empty string.
			RequestQueryStr = request.Query[strField].ToString();
		}
		catch
		{
			// ignore errors here because there are multiple ways of retrieving GET and POST parameters
		}

		// Covers a null left by the merged-collection lookup when the Query read then threw.
		if (RequestQueryStr == null)
		{
			RequestQueryStr = string.Empty;
		}

		// When a field is not found, the lookup retries once under "amp;"+name. This catches keys
		// left behind when "&amp;" was not decoded, so "a=1&amp;is_email=x" yields the key
		// "amp;is_email". The IndexOf guard stops the recursion after one extra level.
		if ((RequestQueryStr.Length == 0) && (strField.IndexOf("amp;", 0) == -1))
		{
			strField = "amp;" + strField;
			return RequestQueryStringEx(request, strField);
		}

		return RequestQueryStr;
	} // *** END OF FUNCTION RequestQueryStringEx

	/// <summary>
	/// Returns true whenever %3F appears, even when a later step throws. Example:
	/// "ABC%3Fis_pcid=XYZ" sets value to "ABC" and adds is_pcid "XYZ" if that key is absent.
	/// "ABC%3Fis_pcid=" sets value to "ABC" but adds no key, because reading the missing second
	/// part throws after the value was already replaced.
	/// </summary>
	protected static bool ParseSpecialCharacters(System.Collections.Hashtable hashArguments, ref string value)
	{
		bool retVal = false;

		try
		{
			if (!string.IsNullOrEmpty(value) && value.IndexOf("%3F", 0) != -1)
			{
				retVal = true;

				// Split on the encoded "%3F" marker. If nothing follows it, firstTokens has one
				// element, indexing [1] throws, and the catch leaves the value as it was.
				string[] firstTokens = value.Split(new string[] { "%3F" }, StringSplitOptions.RemoveEmptyEntries);
				// With nothing before the marker, as in "%3Fa=b", RemoveEmptyEntries leaves a
				// single element, so this line throws and value is left unchanged. Any text after
				// a second %3F is ignored.
				string[] secondTokens = firstTokens[1].Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
				value = firstTokens[0];
				if (!hashArguments.Contains(secondTokens[0]))
				{
					if (secondTokens[1].Length > 0)
					{
						// The extra key uses whatever name followed the marker, and its value is
						// stored as a string even for numeric fields. ExtractArguments converts
						// such strings with Convert, but the direct cast in the int
						// ExtractArgument overload throws InvalidCastException on them.
						hashArguments[secondTokens[0]] = secondTokens[1];
					}
				}
			}
		}
		catch
		{
		}

		return retVal;
	} // *** END OF FUNCTION ParseSpecialCharacters

	//returns the parsed value of a webservice parameter
	public static int ExtractArgument(System.Collections.Hashtable hashArguments, string argumentName, int defaultValue)
	{
		// Only this overload lowercases the name, so "IS_PRODUCTID" finds "is_productid". The cast
		// is an unbox, so it requires a boxed int: a string or long value throws
		// InvalidCastException.
		argumentName = argumentName.ToLower();
		if (hashArguments.Contains(argumentName))
		{
			return (int)hashArguments[argumentName];
		}
		return defaultValue;
	} // *** END OF FUNCTION ExtractArgument

	/// <summary>
	/// The name is used as given, with no lowercasing. The unbox needs a stored bool, so
	/// IsUtils.IsBool values such as is_floating from user_text, or is_usemultipleactivationskey,
	/// throw InvalidCastException.
	/// </summary>
	public static bool ExtractArgument(System.Collections.Hashtable hashArguments, string argumentName, bool defaultValue)
	{
		if (hashArguments.Contains(argumentName))
		{
			return (bool)hashArguments[argumentName];
		}
		return defaultValue;
	} // *** END OF FUNCTION ExtractArgument

	/// <summary>
	/// Returns the stored object's ToString form. A DateTime, for instance, comes back formatted by
	/// the current culture rather than by the dateTimeFormat it was parsed with.
	/// </summary>
	public static string ExtractArgument(System.Collections.Hashtable hashArguments, string argumentName)
	{
		if (hashArguments.Contains(argumentName))
		{
			return hashArguments[argumentName].ToString();
		}
		return string.Empty;
	} // *** END OF FUNCTION ExtractArgument

	/// <summary>
	/// Each ref parameter is overwritten only when its key exists and the value converts; otherwise
	/// the caller's value is kept, so callers must preset their defaults. Keys such as is_pckey,
	/// is_pcid, is_email, is_maintduration and is_maintdate are not read here.
	/// </summary>
	public static void ExtractArguments(System.Collections.Hashtable hashArguments, string dateTimeFormat, ref int productID, ref int majorVersion, ref int minorVersion, ref string vendor, ref string qlmVersion, ref int[] features, ref string userData1, ref string affiliateID, ref bool useMultipleActivationsKey, ref string activationKey, ref int expiryDuration, ref System.DateTime expiryDate, ref bool floating, ref int quantity, ref int numberOfActivationsPerKey, ref int licenseModel, ref IsUtils.IsBool revoke, ref QlmLicenseLib.EOrderStatus orderStatus)
	{
		if (hashArguments.Contains("is_qlmversion"))
		{
			qlmVersion = hashArguments["is_qlmversion"].ToString();
		}

		if (hashArguments.Contains("is_features"))
		{
			try
			{
				// Values parsed from the request are int[]. A string added by
				// ParseSpecialCharacters fails the cast and is converted through
				// GetSelectedFeatures instead, and if that also throws, features is left as the
				// caller set it.
				features = (int[])hashArguments["is_features"];
			}
			catch (Exception )
			{
				try
				{
					features = QlmProduct.GetSelectedFeatures(hashArguments["is_features"].ToString());
				}
				catch
				{
				}
			}
		}

		if (hashArguments.Contains("is_userdata1"))
		{
			userData1 = hashArguments["is_userdata1"].ToString();
		}

		if (hashArguments.Contains("is_affiliateid"))
		{
			affiliateID = hashArguments["is_affiliateid"].ToString();
		}

		if (hashArguments.Contains("is_vendor"))
		{
			vendor = hashArguments["is_vendor"].ToString();
		}

		if (hashArguments.Contains("is_productid"))
		{
			try
			{
				// Convert.ToInt32 handles both the boxed int from parsing and a string added by
				// ParseSpecialCharacters. It throws only for text that is not a number.
				productID = Convert.ToInt32(hashArguments["is_productid"]);
			}
			catch
			{
			}
		}

		if (hashArguments.Contains("is_majorversion"))
		{
			try
			{
				majorVersion = Convert.ToInt32(hashArguments["is_majorversion"]);
			}
			catch
			{
			}
		}

		if (hashArguments.Contains("is_minorversion"))
		{
			try
			{
				minorVersion = Convert.ToInt32(hashArguments["is_minorversion"]);
			}
			catch
			{
			}
		}


		if (hashArguments.Contains("is_usemultipleactivationskey"))
		{
			try
			{
				// The conversion goes through the value's string form, so it only succeeds when
				// that form reads "True" or "False". Otherwise the caller's value stays.
				useMultipleActivationsKey = Convert.ToBoolean(hashArguments["is_usemultipleactivationskey"].ToString());
			}
			catch
			{
			}
		}


		if (hashArguments.Contains("is_usemultipleactivationskey"))
		{
			try
			{
				useMultipleActivationsKey = Convert.ToBoolean(hashArguments["is_usemultipleactivationskey"].ToString());
			}
			catch
			{
			}
		}

		if (hashArguments.Contains("is_avkey"))
		{
			activationKey = hashArguments["is_avkey"].ToString();
		}

		if (hashArguments.Contains("is_expduration"))
		{
			try
			{
				expiryDuration = Convert.ToInt32(hashArguments["is_expduration"]);
			}
			catch
			{
			}
		}

		if (hashArguments.Contains("is_expdate"))
		{
			try
			{
				// A stored DateTime unboxes directly. A string falls back to ParseDate, which has
				// no try of its own, so a bad date string propagates out of ExtractArguments.
				expiryDate = (System.DateTime)hashArguments["is_expdate"];
			}
			catch (Exception )
			{
				expiryDate = IsUtils.IsDate.ParseDate(hashArguments["is_expdate"].ToString(), dateTimeFormat);
			}
		}

		if (hashArguments.Contains("is_floating"))
		{
			try
			{
				floating = Convert.ToBoolean(hashArguments["is_floating"].ToString());
			}
			catch
			{
			}
		}

		if (hashArguments.Contains("is_quantity"))
		{
			try
			{
				quantity = Convert.ToInt32(hashArguments["is_quantity"]);
			}
			catch
			{
			}
		}
		else if (hashArguments.Contains("is_numESeats"))
		{
			try
			{
				quantity = Convert.ToInt32(hashArguments["is_numESeats"]);
			}
			catch
			{
			}
		}

		if (hashArguments.Contains("is_numberofactivationsperkey"))
		{
			try
			{
				numberOfActivationsPerKey = Convert.ToInt32(hashArguments["is_numberofactivationsperkey"]);
			}
			catch
			{
			}
		}

		if (hashArguments.Contains("is_licensemodel"))
		{
			try
			{
				licenseModel = Convert.ToInt32(hashArguments["is_licensemodel"]);
			}
			catch
			{
			}
		}

		if (hashArguments.Contains("is_revoke"))
		{
			try
			{
				// The stored bool from ParseHttpQuery is round-tripped through its string form and
				// then explicitly converted to IsUtils.IsBool.
				revoke = (IsUtils.IsBool)Convert.ToBoolean(hashArguments["is_revoke"].ToString());
			}
			catch
			{
			}
		}

		if (hashArguments.Contains("is_orderstatus"))
		{
			try
			{
				// This is an unbox, so a string value, such as one added by
				// ParseSpecialCharacters, fails the cast and is ignored.
				orderStatus = (QlmLicenseLib.EOrderStatus)hashArguments["is_orderstatus"];
			}
			catch
			{
			}
		}
	} // *** END OF FUNCTION ExtractArguments

	/// <summary>
	/// Returns true with serialized output only when productID is defined, argument is non-empty,
	/// the product is found, and it has at least one property; every other path returns false with
	/// an empty string. Any exception is swallowed and also returns false. Items are ':'-separated
	/// and parsed by ParseItem against the product's property definitions, and items that do not
	/// match are skipped.
	/// </summary>
	public static bool ParseProductProperties(QlmServerHelper.QlmContext qlmContext, int productID, int majorVersion, int minorVersion, string argument, QlmLicenseLib.EProductPropertyEnforce enforce, out string serializeProperties)
	{
		bool retVal = false;

		serializeProperties = string.Empty;

		if (productID != QlmProduct.NotDefinedProduct)
		{
			if (!string.IsNullOrEmpty(argument))
			{
				//try to find the product in the secondary database
				try
				{
					// The product is looked up by id together with its major and minor versions,
					// so another version of the same product gives null and a false result.
					QlmProduct qlmProduct = QlmDbUtils.FindProduct(qlmContext, productID, majorVersion, minorVersion);
					if (qlmProduct != null)
					{
						if (qlmProduct.ProductProperties.Count > 0)
						{
							string[] firstTokens = new string[1];
							firstTokens[0] = ":";

							// Example: "features.seats?+3" is a single item. ParseItem looks up
							// group "features", name "seats", and for a number property records an
							// Increment of "3".
							string[] tokens = argument.Split(firstTokens, StringSplitOptions.RemoveEmptyEntries);
							QlmLicenseLib.QlmProductProperties productProperties = new QlmLicenseLib.QlmProductProperties();
							QlmLicenseLib.IQlmProductProperty item;

							int nLenTokens1 = tokens.Length;
							for (int i = 0; i <= nLenTokens1 - 1; i++)
							{
								item = ParseItem(tokens[i], qlmProduct.ProductProperties, enforce);

								if (item != null)
								{
									productProperties.Properties.Add(item);
								}
							}

							// The output is serialized even when no item matched, which leaves an
							// empty property list, and retVal is still true in that case.
							serializeProperties = productProperties.Serialize();
							retVal = true;
						}
					}
				}
				catch (Exception )
				{
				}
			}
		}

		return retVal;
	} // *** END OF FUNCTION ParseProductProperties

	/// <summary>
	/// Reads an item shaped "group.name?value" with an optional "?expiry" part, and returns the
	/// matching property object with its value set, or null. Anything after '=' in the first part
	/// is ignored, so "a.b=x?1" is treated as "a.b?1".
	/// </summary>
	public static QlmLicenseLib.IQlmProductProperty ParseItem(string item, QlmLicenseLib.QlmProductProperties productProperties, QlmLicenseLib.EProductPropertyEnforce enforce)
	{
		QlmLicenseLib.IQlmProductProperty qlmProductProperty = null;

		string[] firstTokens = new string[1];
		firstTokens[0] = "?";

		string[] secondTokens = new string[1];
		secondTokens[0] = "=";

		string[] thirdTokens = new string[1];
		thirdTokens[0] = ".";

		string[] tokens = item.Split(firstTokens, StringSplitOptions.RemoveEmptyEntries);
		// With fewer than two '?' parts, nothing is looked up and null is returned.
		if (tokens.Length >= 2)
		{
			string[] parsedTokens = tokens[0].Split(secondTokens, StringSplitOptions.RemoveEmptyEntries);
			string[] parsedArgumentTokens = parsedTokens[0].Split(thirdTokens, StringSplitOptions.RemoveEmptyEntries);
			// The name must have exactly two dot-separated parts, so "a.b.c" or "ab" returns null.
			if (parsedArgumentTokens.Length == 2)
			{
				if (qlmProductProperty == null)
				{
					try
					{
						qlmProductProperty = productProperties.GetProperty(parsedArgumentTokens[0], parsedArgumentTokens[1]);
						if (qlmProductProperty != null)
						{
							string prop = tokens[1];

							// The Type check is case-sensitive. For number properties, a leading
							// '+' or '-' sets Increment or Decrement and is stripped, so "+5"
							// stores "5"; for other types the sign stays in the value.
							if (qlmProductProperty.Type == "number")
							{
								if (prop[0] == '+')
								{
									qlmProductProperty.Operation = QlmLicenseLib.EProductPropertyOperation.Increment;
									prop = prop.Substring(1);
								}
								else if (prop[0] == '-')
								{
									qlmProductProperty.Operation = QlmLicenseLib.EProductPropertyOperation.Decrement;
									prop = prop.Substring(1);
								}
							}

							qlmProductProperty.PropValue = prop;

							// if there's an expiry then use it
							if (tokens.Length == 3)
							{
								// An expiry is set only when there are exactly three parts; with
								// four parts none is set. The 12-hour AM/PM format is tried first,
								// then 24-hour. If both fail, the outer catch still returns the
								// property with its value set but with no expiry and no enforce
								// change.
								try
								{
									qlmProductProperty.ExpiryDate = System.DateTime.ParseExact(tokens[2], "dd/MM/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture);
								}
								catch
								{
									qlmProductProperty.ExpiryDate = System.DateTime.ParseExact(tokens[2], "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
								}
							}

							//let the secondary db dictate the enforcement option, 
							if (enforce != QlmLicenseLib.EProductPropertyEnforce.eNotEnforced)
							{
								// eNotEnforced leaves the property's existing setting alone, while
								// any other value overrides it.
								qlmProductProperty.Enforce = enforce;
							}
						}
					}
					catch
					{
					}
				}
			}
		}
		return qlmProductProperty;
	} // *** END OF FUNCTION ParseItem
} // *** END OF CLASS QlmProvider
