/*
 * Holds the settings of one e-commerce connector and supplies static helpers that turn an incoming
 * HTTP request into a Hashtable of typed license arguments. ParseUrl first expands a call-type
 * value, itself written as an '&'-joined query string, and then ParseHttpQuery reads each known
 * argument in turn. That argument can come from a stored "Get" collection, the query string, an
 * "HTTP_"-prefixed name or the posted form, and it is added only when its key is not yet present,
 * so earlier sources win. Failures for each argument are gathered into one error text instead of
 * being thrown. ExtractArguments and the ExtractArgument overloads then read the table into typed
 * variables, leaving defaults when a key is missing or will not convert.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using QlmLicenseLib;
using Brilanor;

namespace QlmServerUtils
{
	/// <summary>
	/// Instances carry one connector's configuration; the static members below handle request
	/// parsing and cannot touch instance state.
	/// </summary>
	public class QlmProvider
	{
		const string CLASSNAME = "QlmProvider";

		/// <summary>
		/// Like the other string fields filled by the constructor, this holds the argument after
		/// EmailSanitizer.ComputeHash when the argument was non-empty, but the property setter
		/// stores values exactly as given.
		/// </summary>
		string m_providerName;

		string m_providerClass;

		string m_providerDll;

		string m_user;

		string m_password;

		/// <summary>
		/// Both flags are stored exactly as passed, with no transformation.
		/// </summary>
		bool m_pwdEncrypted;

		bool m_enabled;

		string m_url;

		/// <summary>
		/// Starts as String.Empty, but the constructor always overwrites it, so a null argument
		/// leaves it null rather than empty; the same holds for the three key fields below.
		/// </summary>
		string m_apiKey = String.Empty;

		string m_sharedKey = String.Empty;

		string m_qlmActivationKey = String.Empty;

		string m_qlmComputerKey = String.Empty;

		/// <summary>
		/// Not set by the constructor, so it stays null until a caller assigns it; Equals does not
		/// compare it.
		/// </summary>
		public QlmProvidersMgr providersMgr;

		/// <summary>
		/// Plain stored text with no part in equality or in InitSettings.
		/// </summary>
		string m_Diff;
		public string Diff
		{
			get { return m_Diff; }
			set { m_Diff = value; }
		}

		/// <summary>
		/// Each non-empty string argument is passed through EmailSanitizer.ComputeHash before being
		/// kept, while null or empty ones are stored unchanged and the two bool flags are copied
		/// directly. Because the properties return these stored values, everything read back,
		/// compared or sent out by InitSettings is the transformed text, not the raw argument.
		/// Values assigned later through the setters are not transformed, so a provider built
		/// through the constructor and one filled through setters from the same raw values are not
		/// equal.
		/// </summary>
		public QlmProvider(  string providerName, string providerClass, string providerDll, 
												string user, string pwd, bool pwdEncrypted, bool enabled, string url,
												string apiKey, string sharedKey, string qlmActivationKey, string qlmComputerKey )
		{					
			m_providerClass = providerClass;
			if( !String.IsNullOrEmpty( m_providerClass) )
				m_providerClass = EmailSanitizer.ComputeHash(m_providerClass);

			m_providerDll = providerDll;
			if( !String.IsNullOrEmpty( m_providerDll) )
				m_providerDll = EmailSanitizer.ComputeHash(m_providerDll);

			m_providerName = providerName;
			if( !String.IsNullOrEmpty( m_providerName) )
				m_providerName = EmailSanitizer.ComputeHash(m_providerName);

			m_user = user;			
			if( !String.IsNullOrEmpty( m_user) )
				m_user = EmailSanitizer.ComputeHash(m_user);

			m_password = pwd;
			if( !String.IsNullOrEmpty( m_password) )
				m_password = EmailSanitizer.ComputeHash(m_password);

			m_pwdEncrypted = pwdEncrypted;			

			m_enabled = enabled;
			m_url = url;
			if( !String.IsNullOrEmpty( m_url) )
				m_url = EmailSanitizer.ComputeHash(m_url);

			m_apiKey = apiKey;
			if( !String.IsNullOrEmpty( m_apiKey) )
				m_apiKey = EmailSanitizer.ComputeHash(m_apiKey);

			m_sharedKey = sharedKey;
			if( !String.IsNullOrEmpty( m_sharedKey) )
				m_sharedKey = EmailSanitizer.ComputeHash(m_sharedKey);

			m_qlmActivationKey = qlmActivationKey;
			if( !String.IsNullOrEmpty( m_qlmActivationKey) )
				m_qlmActivationKey = EmailSanitizer.ComputeHash(m_qlmActivationKey);

			m_qlmComputerKey = qlmComputerKey;
			if( !String.IsNullOrEmpty( m_qlmComputerKey) )
				m_qlmComputerKey = EmailSanitizer.ComputeHash(m_qlmComputerKey);
		}

		/// <summary>
		/// Returns the stored, possibly transformed, name; this is null when the constructor got
		/// null or the setter was given null.
		/// </summary>
		public override string ToString()
		{
			return ProviderName;
		}

		/// <summary>
		/// Copies connection settings into the given connector in a fixed order: URL, API key,
		/// shared key, activation key, computer key, user and password. Name, class, DLL and both
		/// flags are not passed on. ep must not be null, since its methods are called directly.
		/// </summary>
		public void InitSettings( ECommerceProvider ep )
		{
			ep.SetUrl( Url );
			ep.SetApiKey( ApiKey );
			ep.SetSharedKey( SharedKey );
			ep.SetQlmActivationKey( QlmActivationKey );
			ep.SetQlmComputerKey( QlmComputerKey );
			ep.SetUser( User );
			ep.SetPassword( Password );
		}

		/// <summary>
		/// Two providers are equal only when all ten string properties match under String.Compare,
		/// which is culture-sensitive and case-sensitive and treats two nulls as equal, and both
		/// flags also match. Diff and providersMgr play no part. Any argument that is not a
		/// QlmProvider, including null, gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			QlmProvider provider = obj as QlmProvider;
			if( provider != null )
			{
				// The nested ifs form one chain, so a single mismatching string skips straight to
				// the final return false.
				if( String.Compare( ProviderName, provider.ProviderName ) == 0 )
				if( String.Compare( ProviderClass, provider.ProviderClass ) == 0 )
				if( String.Compare( ProviderDll, provider.ProviderDll ) == 0 )
				if( String.Compare( User, provider.User ) == 0 )
				if( String.Compare( Password, provider.Password ) == 0 )
				if( String.Compare( Url, provider.Url ) == 0 )
				if( String.Compare( ApiKey, provider.ApiKey ) == 0 )
				if( String.Compare( SharedKey, provider.SharedKey ) == 0 )
				if( String.Compare( QlmActivationKey, provider.QlmActivationKey ) == 0 )
				if( String.Compare( QlmComputerKey, provider.QlmComputerKey ) == 0 )
				{
					if( Enabled != provider.Enabled ) return false;
					if( PwdEncrypted != provider.PwdEncrypted ) return false;
					return true;
				}
			}
			return false;
		}

		public string ProviderName
		{
			get { return m_providerName; }
			set { m_providerName = value; }
		}

		public string ProviderClass
		{
			get { return m_providerClass; }
			set { m_providerClass = value; }
		}

		public string ProviderDll
		{
			get { return m_providerDll; }
			set { m_providerDll = value; }
		}

		public string User
		{
			get { return m_user; }
			set { m_user = value; }
		}

		public string Password
		{
			get { return m_password; }
			set { m_password = value; }
		}

		public bool PwdEncrypted
		{
			get { return m_pwdEncrypted; }
			set { m_pwdEncrypted = value; }
		}


		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public string Url
		{
			get { return m_url; }
			set { m_url = value; }
		}

		public string ApiKey
		{
			get { return m_apiKey; }
			set { m_apiKey = value; }
		}

		public string SharedKey
		{
			get { return m_sharedKey; }
			set { m_sharedKey = value; }
		}

		public string QlmActivationKey
		{
			get { return m_qlmActivationKey; }
			set { m_qlmActivationKey = value; }
		}

		public string QlmComputerKey
		{
			get { return m_qlmComputerKey; }
			set { m_qlmComputerKey = value; }
		}

		/// <summary>
		/// Builds the argument table for one request. The call-type value is looked up in the query
		/// first and then through RequestGetFieldValue, and when found its '&amp;'-separated pairs
		/// go in before ParseHttpQuery runs. ParseHttpQuery skips keys already present, so values
		/// carried inside the call-type string win over separate fields of the same name. With a
		/// null context or request an empty table is returned and errorMessage is left as passed.
		/// </summary>
		public static Hashtable ParseUrl(  HttpContext context, string dateTimeFormat, ref string errorMessage )
		{
			Hashtable hashArguments = new Hashtable();

			if( context != null )
			{
				if( context.Request != null )
				{
					string call = RequestQueryStringEx( context.Request, QlmLicenseConstants.QueryStringCallType );
					if( String.IsNullOrEmpty( call ) )
					{
						call = RequestGetFieldValue( context.Request, QlmLicenseConstants.QueryStringCallType );
					}

					// Both lookup helpers return an empty string rather than null when nothing is
					// found, so reading Length here cannot hit null.
					if( call.Length > 0 )
					{
						ParseQueryString( hashArguments, call, dateTimeFormat );
					}
				}
			}
			ParseHttpQuery( context, hashArguments, dateTimeFormat, ref errorMessage );

			return hashArguments;
		}

		/// <summary>
		/// Splits on '&amp;', drops empty pieces and splits each piece on '='. Keys are matched
		/// case-insensitively and stored under the constant names, overwriting any earlier value
		/// for that key, and unknown keys are ignored. Example: "DownloadVersion=3&amp;foo=1"
		/// stores the int 3 under "DownloadVersion" and skips foo.
		/// </summary>
		protected static void ParseQueryString( Hashtable hashArguments, string queryString, string dateTimeFormat )
		{
			try
			{
				string[] sampleQueries = { "&" };
				string[] queries = queryString.Split(sampleQueries, StringSplitOptions.RemoveEmptyEntries);

				string[] pair = null;
				int seckey = 0;
				while (queries != null && seckey < queries.Length)
				{
					// Only the first two '='-parts count, so "a=b=c" reads as a=b. A piece with no
					// value, such as "x=" or "x", yields one element, so pair[1] throws; the outer
					// catch then ends the whole loop, keeping pairs already stored and dropping
					// the rest.
					pair = queries[seckey].Split(new char[] {'='}, StringSplitOptions.RemoveEmptyEntries);

					// Download ID is stored as an int here, whereas ParseHttpQuery stores it as a
					// string, so readers should convert rather than cast.
					if(string.Compare(pair[0], QlmLicenseConstants.ArgDownloadID, true) == 0)
					{
						int downloadID = (int)Convert.ToInt32( pair[1] );
						hashArguments[QlmLicenseConstants.ArgDownloadID] = downloadID;
					}
					else if(string.Compare(pair[0], QlmLicenseConstants.ArgOrderID, true) == 0)
					{
						int orderID = (int)Convert.ToInt32( pair[1] );
						hashArguments[QlmLicenseConstants.ArgOrderID] = orderID;
					}
					else if(string.Compare(pair[0], "DownloadVersion", true) == 0)
					{
						int downloadVersion = (int)Convert.ToInt32( pair[1] );
						hashArguments["DownloadVersion"] = downloadVersion;
					}
					else if(string.Compare(pair[0], QlmLicenseConstants.ArgHashedDownloadID, true) == 0)
					{
						string hashedDownloadID= pair[1];
						hashArguments[QlmLicenseConstants.ArgHashedDownloadID] = hashedDownloadID;
					}
					else if(string.Compare(pair[0], QlmLicenseConstants.ArgHashedDownloadVersion, true ) == 0)
					{
						// Encrypt.MD5StrToArray turns the text into an int array, the same form
						// ParseHttpQuery stores for this key.
						int[] hashedDownloadVersion = QlmLicenseLib.Encrypt.MD5StrToArray( pair[1]);
						hashArguments[QlmLicenseConstants.ArgHashedDownloadVersion] = hashedDownloadVersion;
					}
					else if(string.Compare(pair[0], QlmLicenseConstants.ArgSerialNo, true ) == 0)
					{
						string serialNo = pair[1];
						hashArguments[QlmLicenseConstants.ArgSerialNo] = serialNo;
					}
					else if(string.Compare(pair[0], QlmLicenseConstants.ArgHashedActivationKey, true ) == 0)
					{
						string hashedActivationKey = pair[1];
						hashArguments[QlmLicenseConstants.ArgHashedActivationKey] = hashedActivationKey;
					}
					else if(string.Compare(pair[0], QlmLicenseConstants.ArgHashedComputerID, true ) == 0)
					{
						string hashedComputerID = pair[1];
						hashArguments[QlmLicenseConstants.ArgHashedComputerID] = hashedComputerID;
					}
					else if(string.Compare(pair[0], QlmLicenseConstants.ArgUseHashed, true ) == 0)
					{
						// Stores the IsUtils.IsBool result of Utilities.ParseBool, not a plain
						// bool.
						IsUtils.IsBool useHashed = Utils.Utilities.ParseBool(pair[1]);
						hashArguments[QlmLicenseConstants.ArgUseHashed] = useHashed;
					}
					else if(string.Compare(pair[0], QlmLicenseConstants.ArgOrderCount, true ) == 0)
					{
						int orderCount = (int)Convert.ToInt32( pair[1] );
						hashArguments[QlmLicenseConstants.ArgOrderCount] = orderCount;
					}
					else if(string.Compare(pair[0], QlmLicenseConstants.ArgLastActivation, true ) == 0)
					{
						// Parsed with the dateTimeFormat handed to ParseUrl; a parse exception
						// stops the loop like any other failure.
						DateTime lastActivation =  Utils.Utilities.ParseDateTime( pair[1], dateTimeFormat );
						hashArguments[QlmLicenseConstants.ArgLastActivation] = lastActivation;
					}
					else if(string.Compare(pair[0], "UtcLastActivation", true ) == 0)
					{
						IsUtils.IsBool useHashed = Utils.Utilities.ParseBool(pair[1]);
						hashArguments[QlmLicenseConstants.ArgUseHashed] = useHashed;
					}
					seckey++;
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// Fills hashArguments from the request one argument at a time. Each block runs only when
		/// its key is absent. It looks the name up with RequestQueryStringEx and, if that is empty,
		/// with RequestGetFieldValue, which tries the query again and then the form. It strips any
		/// '?name=value' tail through ParseSpecialCharacters, converts the value and stores it.
		/// Each block has its own try/catch, so a bad value such as "abc" for the order ID skips
		/// only that key and appends "name; exception" plus CRLF to the collected text, which
		/// becomes errorMessage at the end.
		/// </summary>
		protected static void ParseHttpQuery( HttpContext context, Hashtable hashArguments, string dateTimeFormat, ref string errorMessage )
		{
			int i = 0;
			int[] hashedDownloadVersion = new int[4];
			int version = -1;
			DateTime lastActivation = DateTime.MinValue;
			int orderCount = -3;
			int cmd = -3;
			IsUtils.IsBool useHashed = IsUtils.IsBool.IsNotSet;
			string str = String.Empty;
			string str1 = String.Empty;

			QlmLicenseLib.EOrderStatus orderStatus = QlmLicenseLib.EOrderStatus.ENone;
		
			StringBuilder exceptionMessages = new StringBuilder();

			// Returns before touching errorMessage, so the caller's value survives a missing
			// context or request.
			if( context == null || context.Request == null )
			{
				return;
			}

			string onlineID  = string.Empty;
			string downloadID = string.Empty;
			string downloadVersion  = string.Empty;
			string hashedDownloadID = string.Empty;
			string serialNo = string.Empty;
			string activationKey = string.Empty;
			string computerID  = string.Empty;
			string computerKey  = string.Empty;

			int orderID = -1;
			int orderItemID = -1;
			int licenseID = -1;
			int customerID = -1;
			string onlineOrderID = string.Empty;
			string onlineOrderItemID = string.Empty;
			string onlineLicenseID = string.Empty;
			string onlineCustomerID = string.Empty;
			DateTime expiryDate = DateTime.MinValue;

			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgCallType) )
				{
					string callType = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgCallType );
					if( String.IsNullOrEmpty(callType) )
						callType = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgCallType );
					// An empty value leaves the key absent, so later readers treat it as not
					// supplied.
					if( callType.Length>0 )
					{
						// ParseSpecialCharacters may cut the value at '?' and add the trailing
						// pair as its own argument before the main value is stored.
						ParseSpecialCharacters( hashArguments, ref callType );
						hashArguments[QlmLicenseConstants.ArgCallType] = callType;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgCallType+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgUserData) )
				{
					string userdata = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgUserData);
					if(String.IsNullOrEmpty(userdata))
					{
						userdata = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgUserData);
					}
					if( userdata.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref userdata );
						hashArguments[QlmLicenseConstants.ArgUserData] = userdata;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgUserData+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgUserName) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgUserName);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgUserName);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						hashArguments[QlmLicenseConstants.ArgUserName] = str;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgUserName+"; " +  exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgPassword) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgPassword);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgPassword);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						hashArguments[QlmLicenseConstants.ArgPassword] = str;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgPassword+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgOrderID) )
				{
					onlineID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgOrderID);
					if( String.IsNullOrEmpty(onlineID) )
					{
						onlineID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOrderID);
					}
					if( onlineID.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref onlineID );
						// int.Parse throws on non-numeric or out-of-range text; the catch below
						// records it and the key stays absent.
						orderID = int.Parse(onlineID);
						hashArguments[QlmLicenseConstants.ArgOrderID] = orderID;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgOrderID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgOrderItemID) )
				{
					onlineID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgOrderItemID);
					if( String.IsNullOrEmpty(onlineID) )
					{
						onlineID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOrderItemID);
					}
					if( onlineID.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref onlineID );
						orderItemID = int.Parse(onlineID);
						hashArguments[QlmLicenseConstants.ArgOrderItemID] = orderItemID;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgOrderItemID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgHashedOrderID) )
				{
					onlineID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgHashedOrderID);
					if( String.IsNullOrEmpty(onlineID) )
					{
						onlineID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgHashedOrderID);
					}
					if( onlineID.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref onlineID );
						// Hashed IDs are kept as text with no conversion.
						hashArguments[QlmLicenseConstants.ArgHashedOrderID] = onlineID;
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgHashedOrderID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgHashedOrderItemID) )
				{
					onlineID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgHashedOrderItemID);
					if( String.IsNullOrEmpty(onlineID) )
					{
						onlineID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgHashedOrderItemID);
					}
					if( onlineID.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref onlineID );
						hashArguments[QlmLicenseConstants.ArgHashedOrderItemID] = onlineID;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgHashedOrderItemID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgOnlineID) )
				{
					onlineID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgOnlineID);
					if( String.IsNullOrEmpty(onlineID) )
					{
						onlineID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOnlineID);
					}
					if( onlineID.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref onlineID );
						// Online IDs stay strings, unlike the numeric order and order-item IDs
						// above.
						onlineOrderID = onlineID;
						hashArguments[QlmLicenseConstants.ArgOnlineID] = onlineOrderID;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgOnlineID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgOnlineItemID) )
				{
					onlineID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgOnlineItemID);
					if( String.IsNullOrEmpty(onlineID) )
					{
						onlineID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOnlineItemID);
					}
					if( onlineID.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref onlineID );
						onlineOrderItemID = onlineID;
						hashArguments[QlmLicenseConstants.ArgOnlineItemID] = onlineOrderItemID;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgOnlineItemID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgLicenseID) )
				{
					onlineID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgLicenseID);
					if( String.IsNullOrEmpty(onlineID) )
					{
						onlineID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgLicenseID);
					}
					if( !String.IsNullOrEmpty(onlineID) )
					{
						ParseSpecialCharacters( hashArguments, ref onlineID );
                        // A value containing '-', or one that does not parse as an int, goes
                        // through Encrypt.GuidToInt. "42" becomes 42 directly, but any hyphenated
                        // value always goes through GuidToInt even when the rest is numeric, so
                        // "-5" is not read as minus five.
                        if (onlineID.IndexOf("-") != -1 || 
							!int.TryParse(onlineID, out licenseID ))
                        {
							licenseID = (int)QlmLicenseLib.Encrypt.GuidToInt(onlineID);
						}
						hashArguments[QlmLicenseConstants.ArgLicenseID] = licenseID;
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgLicenseID+"; " + exc.ToString()+"\r\n");
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgOnlineLicenseID) )
				{
					onlineID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgOnlineLicenseID);
					if( String.IsNullOrEmpty(onlineID) )
					{
						onlineID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOnlineLicenseID);
					}
					if( !String.IsNullOrEmpty(onlineID) )
					{
						ParseSpecialCharacters( hashArguments, ref onlineID );
						onlineLicenseID = onlineID;
						hashArguments[QlmLicenseConstants.ArgOnlineLicenseID] = onlineLicenseID;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgOnlineLicenseID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgCustomerID) )
				{
					onlineID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgCustomerID);
					if( String.IsNullOrEmpty(onlineID) )
					{
						onlineID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgCustomerID);
					}
					if( !String.IsNullOrEmpty(onlineID) )
					{
						ParseSpecialCharacters( hashArguments, ref onlineID );
						// Unlike the license ID, the customer ID has no GUID fallback; non-numeric
						// text fails and is recorded.
						customerID = int.Parse(onlineID);
						hashArguments[QlmLicenseConstants.ArgCustomerID] = customerID;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgCustomerID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgOnlineCustomerID) )
				{
					onlineID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgOnlineCustomerID);
					if( String.IsNullOrEmpty(onlineID) )
					{
						onlineID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOnlineCustomerID);
					}
					if( !String.IsNullOrEmpty(onlineID) )
					{
						ParseSpecialCharacters( hashArguments, ref onlineID );
						onlineCustomerID = onlineID;
						hashArguments[QlmLicenseConstants.ArgOnlineCustomerID] = onlineCustomerID;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgOnlineCustomerID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgDownloadID) )
				{
					downloadID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgDownloadID);
					if( String.IsNullOrEmpty(downloadID) )
					{
						downloadID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgDownloadID);
					}
					if( downloadID.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref downloadID );
						// Stored as the raw string; ParseQueryString stores an int for the same
						// key, and that value wins when both are present.
						hashArguments[QlmLicenseConstants.ArgDownloadID] = downloadID;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgDownloadID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgDownloadVersion) )
				{
					downloadVersion = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgDownloadVersion);
					if( String.IsNullOrEmpty(downloadVersion) )
					{
						downloadVersion = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgDownloadVersion);
					}
					if( downloadVersion.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref downloadVersion );
						version = int.Parse(downloadVersion );
						hashArguments[QlmLicenseConstants.ArgDownloadVersion] = version;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgDownloadVersion+"; " + exc.ToString() + "\r\n" );
			}
			try 
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgHashedDownloadID) )
				{
					hashedDownloadID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgHashedDownloadID);
					if( String.IsNullOrEmpty(hashedDownloadID) )
					{
						hashedDownloadID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgHashedDownloadID);
					}
					if( hashedDownloadID.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref hashedDownloadID );
						hashArguments[QlmLicenseConstants.ArgHashedDownloadID] = hashedDownloadID;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgHashedDownloadID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgHashedDownloadVersion) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgHashedDownloadVersion);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgHashedDownloadVersion);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						// Encrypt.MD5StrToArray produces the int array that is stored.
						hashedDownloadVersion = QlmLicenseLib.Encrypt.MD5StrToArray( str );
						hashArguments[QlmLicenseConstants.ArgHashedDownloadVersion] = hashedDownloadVersion;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgHashedDownloadVersion+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgSerialNo) )
				{
					serialNo = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgSerialNo);
					if( String.IsNullOrEmpty(serialNo) )
					{
						serialNo = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgSerialNo);
					}
					if( serialNo.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref serialNo );
						hashArguments[QlmLicenseConstants.ArgSerialNo] = serialNo;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgSerialNo+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgUseHashed) )
				{
					useHashed = IsUtils.IsBool.IsNotSet;
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgUseHashed);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgUseHashed);
					}
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgUseHashed);
					}
					if( !String.IsNullOrEmpty(str) )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						// A ParseBool failure stores IsNotSet instead of leaving the key absent,
						// so the presence of this key does not guarantee a usable value.
						try
						{
                            useHashed = Utils.Utilities.ParseBool(str);
                        }
                        catch
						{
							useHashed = IsUtils.IsBool.IsNotSet;
						}
						hashArguments[QlmLicenseConstants.ArgUseHashed] = useHashed;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgUseHashed+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgActivationKey) )
				{
					// The inner catch wraps the error with the argument name and the outer catch
					// records it, so the failure is logged and parsing goes on to the next
					// argument.
					try
					{
						activationKey = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgActivationKey);
						if( String.IsNullOrEmpty(activationKey) )
						{
							activationKey = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgActivationKey);
						}
						if( !String.IsNullOrEmpty(activationKey) )
						{
							ParseSpecialCharacters( hashArguments, ref activationKey );
							hashArguments[QlmLicenseConstants.ArgActivationKey] = activationKey;  
						}
					}
					catch( Exception exc )
					{
						 throw new Exception(QlmLicenseConstants.ArgActivationKey + "; " + exc.ToString());
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgActivationKey+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgComputerID) )
				{
					try
					{
						computerID = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgComputerID);
						if( String.IsNullOrEmpty(computerID) )
						{
							computerID = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgComputerID);
						}
						if( !String.IsNullOrEmpty(computerID) )
						{
							ParseSpecialCharacters( hashArguments, ref computerID );
							hashArguments[QlmLicenseConstants.ArgComputerID] = computerID;  
						}
					}
					catch( Exception exc )
					{
						throw new Exception(QlmLicenseConstants.ArgComputerID + "; " + exc.ToString());
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgComputerID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgComputerKey) )
				{
					try
					{
						computerKey = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgComputerKey);
						if( String.IsNullOrEmpty(computerKey) )
						{
							computerKey = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgComputerKey);
						}
						if( !String.IsNullOrEmpty(computerKey) )
						{
							ParseSpecialCharacters( hashArguments, ref computerKey );
							hashArguments[QlmLicenseConstants.ArgComputerKey] = computerKey;  
						}
					}
					catch( Exception exc )
					{
						throw new Exception(QlmLicenseConstants.ArgComputerKey + "; " + exc.ToString());
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgComputerKey+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgProductID) )
				{
					// Numeric fields are converted with the ToInt32 string extension and are not
					// passed through ParseSpecialCharacters. If the query yields
					// QlmLicenseConstants.ArgInt32NullValue, the combined query and form lookup is
					// tried. Only results of zero or more are stored, so a negative number is
					// dropped without any error text; the same pattern repeats for the next four
					// arguments.
					cmd = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgProductID).ToInt32();
					if( cmd == QlmLicenseConstants.ArgInt32NullValue )
					{
						cmd = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgProductID).ToInt32();
					}
					if( cmd >= 0 )
					{
						hashArguments[QlmLicenseConstants.ArgProductID] = cmd; 
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgProductID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgMajorVersion) )
				{
					cmd = ( RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgMajorVersion)).ToInt32();
					if( cmd == QlmLicenseConstants.ArgInt32NullValue )
					{
						cmd = ( RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgMajorVersion)).ToInt32();
					}
					if( cmd >= 0 )
					{
						hashArguments[QlmLicenseConstants.ArgMajorVersion] = cmd;
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgMajorVersion+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgMinorVersion) )
				{
					cmd = ( RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgMinorVersion)).ToInt32();
					if( cmd == QlmLicenseConstants.ArgInt32NullValue )
					{
						cmd = ( RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgMinorVersion)).ToInt32();
					}
					if( cmd >= 0 )
					{
						hashArguments[QlmLicenseConstants.ArgMinorVersion] = cmd; 
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgMinorVersion+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgActivationMethod) )
				{
					cmd = ( RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgActivationMethod)).ToInt32();
					if( cmd == QlmLicenseConstants.ArgInt32NullValue )
					{
						cmd = ( RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgActivationMethod)).ToInt32();
					}
					if( cmd >= 0 )
					{
						hashArguments[QlmLicenseConstants.ArgActivationMethod] = cmd; 
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgActivationMethod+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgMultiActivationLimit) )
				{
					cmd = ( RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgMultiActivationLimit)).ToInt32();
					if( cmd == QlmLicenseConstants.ArgInt32NullValue )
					{
						cmd = ( RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgMultiActivationLimit)).ToInt32();
					}
					if( cmd >= 0 )
					{
						hashArguments[QlmLicenseConstants.ArgMultiActivationLimit] = cmd; 
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgMultiActivationLimit+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgCommand) )
				{
					cmd = ( RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgCommand)).ToInt32();
					if( cmd == QlmLicenseConstants.ArgInt32NullValue )
					{
						cmd = ( RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgCommand)).ToInt32();
					}
					if( cmd >= 0 )
					{
						hashArguments[QlmLicenseConstants.ArgCommand] = cmd; 
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgCommand+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgExpiryTimebombDays) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgExpiryTimebombDays);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgExpiryTimebombDays);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						// The ToInt32 result is stored as is, without the non-negative check used
						// by the numeric blocks above.
						hashArguments[QlmLicenseConstants.ArgExpiryTimebombDays] = str.ToInt32();  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgExpiryTimebombDays+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgExpiryDate) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgExpiryDate);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgExpiryDate);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						// Utilities.ParseDateTime uses the dateTimeFormat given to ParseUrl, and
						// the result is stored as a DateTime.
						expiryDate = Utils.Utilities.ParseDateTime( str, dateTimeFormat );
						hashArguments[QlmLicenseConstants.ArgExpiryDate] = expiryDate;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgExpiryDate+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgFloatingLicense) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgFloatingLicense);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgFloatingLicense);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						try
						{
							// On success a bool is stored and on failure IsUtils.IsBool.IsNotSet,
							// so the stored type varies; ExtractArguments reads it through
							// Convert.ToString and BoolParser.
							hashArguments[QlmLicenseConstants.ArgFloatingLicense] = BoolParser.ParseBool(str); 
						}
						catch
						{
							hashArguments[QlmLicenseConstants.ArgFloatingLicense] = IsUtils.IsBool.IsNotSet;
						}
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgFloatingLicense+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgExpiryFloatingDays) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgExpiryFloatingDays);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgExpiryFloatingDays);
					}
					// When no floating-days value is given, the timebomb-days field is used
					// instead, so one request value can fill both keys.
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgExpiryTimebombDays);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						hashArguments[QlmLicenseConstants.ArgExpiryFloatingDays] = str.ToInt32();  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgExpiryFloatingDays+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgQuantity) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgQuantity );
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgQuantity );
					}
					// Falls back to the order-count field; a ToInt32 failure stores 0 instead of
					// recording an error.
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOrderCount );
					}
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOrderCount );
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						try
						{
							hashArguments[QlmLicenseConstants.ArgQuantity] = str.ToInt32(); 
						}
						catch
						{
							hashArguments[QlmLicenseConstants.ArgQuantity] = 0;
						}
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgQuantity+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgOrderCount) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgOrderCount);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOrderCount);
					}
					// Order count and quantity each fall back to the other's field, so a request
					// that sends only one fills both keys with the same number.
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgQuantity);
					}
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOrderCount);
					}
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOrderCount);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						try
						{
							hashArguments[QlmLicenseConstants.ArgOrderCount] = str.ToInt32(); 
						}
						catch
						{
							hashArguments[QlmLicenseConstants.ArgOrderCount] = 0;
						}
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgOrderCount+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgLicenseModel) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgLicenseModel);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgLicenseModel);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						// Enum.Parse accepts an ELicenseModel name or a numeric string and throws
						// on text that is neither; the result is stored as an int.
						hashArguments[QlmLicenseConstants.ArgLicenseModel] = (int)Enum.Parse( typeof(QlmLicenseLib.ELicenseModel), str); 
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgLicenseModel+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgRevoke) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgRevoke);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgRevoke);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						// Any exception from BoolParser.ParseBool reaches this block's handler, so
						// an unreadable value is recorded and the key stays absent.
						hashArguments[QlmLicenseConstants.ArgRevoke] = BoolParser.ParseBool(str);  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgRevoke+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgOrderStatus) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgOrderStatus);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgOrderStatus);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						// Stored as a boxed EOrderStatus, which ExtractArguments later unboxes
						// directly.
						hashArguments[QlmLicenseConstants.ArgOrderStatus] = (QlmLicenseLib.EOrderStatus)Enum.Parse(typeof(QlmLicenseLib.EOrderStatus), str); 
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgOrderStatus+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgUseMultipleActivationKeys) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgUseMultipleActivationKeys);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgUseMultipleActivationKeys);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						hashArguments[QlmLicenseConstants.ArgUseMultipleActivationKeys] = BoolParser.ParseBool(str); 
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgUseMultipleActivationKeys+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgVendor) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgVendor);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgVendor);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						hashArguments[QlmLicenseConstants.ArgVendor] = str;  
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgVendor+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgAffiliateID) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgAffiliateID);
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgAffiliateID);
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						hashArguments[QlmLicenseConstants.ArgAffiliateID] = str;
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgAffiliateID+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgFeatures) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgFeatures );
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgFeatures );
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						// Utilities.ConvertToIntArray turns the text into an int array;
						// ExtractArguments also accepts the string form.
						hashArguments[QlmLicenseConstants.ArgFeatures] = Utils.Utilities.ConvertToIntArray(str);
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgFeatures+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgProperties) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgProperties );
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgProperties );
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						hashArguments[QlmLicenseConstants.ArgProperties] = str;
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgProperties+"; " + exc.ToString() + "\r\n" );
			}
			try
			{
				if( !hashArguments.ContainsKey(QlmLicenseConstants.ArgRunProcAfter) )
				{
					str = RequestQueryStringEx( context.Request, QlmLicenseConstants.ArgRunProcAfter );
					if( String.IsNullOrEmpty(str) )
					{
						str = RequestGetFieldValue( context.Request, QlmLicenseConstants.ArgRunProcAfter );
					}
					if( str.Length>0 )
					{
						ParseSpecialCharacters( hashArguments, ref str );
						hashArguments[QlmLicenseConstants.ArgRunProcAfter] = BoolParser.ParseBool(str); 
					}
				}
			}
			catch( Exception exc )
			{
				exceptionMessages.Append(QlmLicenseConstants.ArgRunProcAfter+"; " + exc.ToString() + "\r\n" );
			}
			// Empty when every block succeeded; otherwise one line for each failed argument.
			errorMessage = exceptionMessages.ToString();
		}

		/// <summary>
		/// Looks up strField in up to four places and returns the first non-empty result. It tries
		/// a NameValueCollection stored under the "Get" key of HttpContext.Items, then the request
		/// query string, then the same two under "HTTP_" plus the name. The result is never null,
		/// and exceptions in either lookup are swallowed. Example: a missing field Foo leads to one
		/// recursive call for HTTP_Foo, which, if also missing, returns empty.
		/// </summary>
		protected static string RequestQueryStringEx( HttpRequest request, string strField )
		{
			object get;
			string val = string.Empty;
			try
			{
				HttpContext context = request.HttpContext;
				if(context != null && context.Items != null)
				{
					// The "Get" item, when it is a NameValueCollection, takes priority over the
					// real query string, and an empty value there falls through to the query.
					if( context.Items.TryGetValue("Get", out get ) )
					{
						NameValueCollection queryString = get as NameValueCollection;
						if( queryString != null )
						{
							val = queryString.Get(strField);
							if(!String.IsNullOrEmpty(val))
							{
								return val;
							}
						}
					}                
				}
			}
			catch
			{
			}
			try
			{
				// For an absent key, Query gives an empty StringValues whose ToString is an empty
				// string; the null check below covers any other null.
				val = request.Query[strField].ToString();
			}
			catch 
			{ 
			}
			if( val == null ) val = String.Empty;
			if( val.Length == 0 )
			{
				// A name already containing "HTTP_" anywhere stops the retry, which limits
				// recursion to one level.
				if( strField.IndexOf("HTTP_") == -1 )
				{
					strField = "HTTP_" + strField;
					return RequestQueryStringEx( request, strField );
				}
			}
			return val;
		}

		/// <summary>
		/// When value contains '?', it keeps only the text before it and treats the text after as
		/// one name=value pair. That pair is added to hashArguments as a string if the name is
		/// absent and the value non-empty. Returns true whenever a '?' was seen. Example:
		/// "ABC?Ref=7" leaves "ABC" and adds Ref="7"; "ABC?Ref=7?x=1" ignores the second '?' part;
		/// "ABC?Ref" becomes "ABC" and adds nothing.
		/// </summary>
		protected static bool ParseSpecialCharacters( Hashtable hashArguments, ref string value )
		{
			bool ret = false;
			try
			{
				if( !String.IsNullOrEmpty(value) && value.IndexOf("?") != -1 )
				{
					string[] sampleSplitStrings;
					char[]  sampleSplitChars1 = { '?' };
					
					ret = true;
					// Empty pieces are removed, so for "?Ref=7" the only piece is "Ref=7". value
					// becomes that, the [1] index then throws, and the catch returns true with
					// value already changed.
					sampleSplitStrings = value.Split(sampleSplitChars1, StringSplitOptions.RemoveEmptyEntries );
					value = sampleSplitStrings[0];
					char[]  sampleSplitChars2 = { '=' };
					string[] splitStrings = sampleSplitStrings[1].Split(sampleSplitChars2, StringSplitOptions.RemoveEmptyEntries );
					if( splitStrings.Length > 1 )
					{
						// An existing key is never overwritten, so values parsed earlier keep
						// priority over pairs found in a '?' tail.
						if( !hashArguments.ContainsKey(splitStrings[0]) && splitStrings[1].Length > 0 )
						{
							hashArguments[splitStrings[0]] = splitStrings[1];  
						}
					}
				}
			}
			catch{}
			return ret;
		}

		/// <summary>
		/// Passes argumentName through FileExtensionReader.MD5StrToStr before the lookup, unlike
		/// the other two overloads, which use the name as given. Returns defaultValue when the key
		/// is absent, while a present value that is not a boxed int makes the cast throw.
		/// </summary>
		public static int ExtractArgument( Hashtable hashArguments, string argumentName, int defaultValue)
		{
			argumentName = FileExtensionReader.MD5StrToStr(argumentName);
			if( !hashArguments.ContainsKey(argumentName) )
				return defaultValue;
			return (int)hashArguments[argumentName];
		}

		/// <summary>
		/// Unboxes directly, so a stored IsBool or string value throws InvalidCastException instead
		/// of falling back to the default.
		/// </summary>
		public static bool ExtractArgument( Hashtable hashArguments, string argumentName, bool defaultValue)
		{
			if( !hashArguments.ContainsKey(argumentName) )
				return defaultValue;
			return (bool)hashArguments[argumentName];
		}

		/// <summary>
		/// Convert.ToString renders any stored type, so both the int and the string forms of a key
		/// work; an absent key gives an empty string.
		/// </summary>
		public static string ExtractArgument( Hashtable hashArguments, string argumentName )
		{
			if( !hashArguments.ContainsKey(argumentName) )
				return string.Empty;
			return Convert.ToString(hashArguments[argumentName]);
		}

		/// <summary>
		/// Copies values from the table into the ref variables. Each variable changes only when its
		/// key is present and conversion succeeds, so callers must set defaults first. Strings are
		/// read with Convert.ToString, ints with Convert.ToInt32, which accepts ints or numeric
		/// strings, and bools through BoolParser on the string form. dateTimeFormat matters only
		/// when an expiry date was stored as text.
		/// </summary>
		public static void ExtractArguments(  Hashtable hashArguments,
											string dateTimeFormat,
											ref int productID,
											ref int majorVersion,
											ref int minorVersion,
											ref string vendor,
											ref string qlmVersion,
											ref int[] features,
											ref string userData1,
											ref string affiliateID,
											ref bool useMultipleActivationsKey,
											ref string activationKey, 
											ref int expiryDuration,
											ref DateTime expiryDate,
											ref bool floating,
											ref int quantity,
											ref int numberOfActivationsPerKey,
											ref int licenseModel,
											ref IsUtils.IsBool revoke,
											ref QlmLicenseLib.EOrderStatus orderStatus)
		{
			// No per-argument block in ParseHttpQuery fills this key; it can arrive through
			// ParseSpecialCharacters or TransferNvcToHashtable.
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgQlmVersion))
			{
				qlmVersion = Convert.ToString(hashArguments[QlmLicenseConstants.ArgQlmVersion]);
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgFeatures))
			{
				try
				{
					// The int[] stored by ParseHttpQuery is tried first, then the string form, for
					// example one added by ParseSpecialCharacters; if both fail, features keeps
					// its prior value.
					features = (int[])hashArguments[QlmLicenseConstants.ArgFeatures];
				}
				catch( Exception )
				{
					try
					{
						features = Utils.Utilities.ConvertToIntArray(Convert.ToString(hashArguments[QlmLicenseConstants.ArgFeatures]));
					}
					catch
					{
					}
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgUserData))
			{
				userData1 = Convert.ToString(hashArguments[QlmLicenseConstants.ArgUserData]);
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgAffiliateID))
			{
				affiliateID = Convert.ToString(hashArguments[QlmLicenseConstants.ArgAffiliateID]);
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgVendor))
			{
				vendor = Convert.ToString(hashArguments[QlmLicenseConstants.ArgVendor]);
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgProductID))
			{
				try
				{
					productID = Convert.ToInt32(hashArguments[QlmLicenseConstants.ArgProductID]);
				}
				catch
				{
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgMajorVersion))
			{
				try
				{
					majorVersion = Convert.ToInt32(hashArguments[QlmLicenseConstants.ArgMajorVersion]);
				}
				catch
				{
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgMinorVersion))
			{
				try
				{
					minorVersion = Convert.ToInt32(hashArguments[QlmLicenseConstants.ArgMinorVersion]);
				}
				catch
				{
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgUseMultipleActivationKeys))
			{
				try
				{
					useMultipleActivationsKey = BoolParser.ParseBool(Convert.ToString(hashArguments[QlmLicenseConstants.ArgUseMultipleActivationKeys]));
				}
				catch
				{
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgUseMultipleActivationKeys))
			{
				try
				{
					useMultipleActivationsKey = BoolParser.ParseBool(Convert.ToString(hashArguments[QlmLicenseConstants.ArgUseMultipleActivationKeys]));
				}
				catch
				{
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgActivationKey))
			{
				activationKey = Convert.ToString(hashArguments[QlmLicenseConstants.ArgActivationKey]);
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgExpiryTimebombDays))
			{
				try
				{
					expiryDuration = Convert.ToInt32(hashArguments[QlmLicenseConstants.ArgExpiryTimebombDays]);
				}
				catch
				{
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgExpiryDate))
			{
				try
				{
					// The text fallback in the catch is not guarded, so an unreadable date string
					// propagates to the caller.
					expiryDate = (DateTime)hashArguments[QlmLicenseConstants.ArgExpiryDate];
				}
				catch( Exception )
				{
					expiryDate = Utils.Utilities.ParseDateTime( Convert.ToString(hashArguments[QlmLicenseConstants.ArgExpiryDate]), dateTimeFormat );
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgFloatingLicense))
			{
				try
				{
					floating = BoolParser.ParseBool(Convert.ToString(hashArguments[QlmLicenseConstants.ArgFloatingLicense]));
				}
				catch
				{
				}
			}
			// Quantity is preferred; order count is used only when no quantity key exists.
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgQuantity))
			{
				try
				{
					quantity = Convert.ToInt32(hashArguments[QlmLicenseConstants.ArgQuantity]);
				}
				catch
				{
				}
			}
			else if(hashArguments.ContainsKey(QlmLicenseConstants.ArgOrderCount))
			{
				try
				{
					quantity = Convert.ToInt32(hashArguments[QlmLicenseConstants.ArgOrderCount]);
				}
				catch
				{
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgMultiActivationLimit))
			{
				try
				{
					numberOfActivationsPerKey = Convert.ToInt32(hashArguments[QlmLicenseConstants.ArgMultiActivationLimit]);
				}
				catch
				{
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgLicenseModel))
			{
				try
				{
					licenseModel = Convert.ToInt32(hashArguments[QlmLicenseConstants.ArgLicenseModel]);
				}
				catch
				{
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgRevoke))
			{
				try
				{
					// Maps to IsTrue or IsFalse; if the parse throws, revoke keeps its prior
					// value.
					revoke = BoolParser.ParseBool(Convert.ToString(hashArguments[QlmLicenseConstants.ArgRevoke])) ? IsUtils.IsBool.IsTrue : IsUtils.IsBool.IsFalse;
				}
				catch
				{
				}
			}
			if(hashArguments.ContainsKey(QlmLicenseConstants.ArgOrderStatus))
			{
				try
				{
					// A direct unbox, so an entry stored as text, such as one copied by
					// TransferNvcToHashtable, fails the cast and orderStatus is left unchanged.
					orderStatus = (QlmLicenseLib.EOrderStatus)hashArguments[QlmLicenseConstants.ArgOrderStatus];
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Looks up the product by ID and version, splits argument on "##" into items, matches each
		/// against the product's defined items and serializes the matches into serializeProperties.
		/// Returns false with empty output when argument is empty, productID is -1, the product is
		/// missing or has no items, or any step throws; items that do not match are skipped
		/// silently. Example: "A;B=5##C;D=7" yields two properties if both A;B and C;D are defined.
		/// </summary>
		public static bool ParseProductProperties( QlmServerHelper.QlmContext qlmContext, int productID, int majorVersion, int minorVersion, string argument, EProductPropertyEnforce enforce, out string serializeProperties)
		{
			serializeProperties = string.Empty;
			if( String.IsNullOrEmpty(argument) || productID == -1 )
			{
				return false;
			}
			try
			{
				// ProductGetProduct returning null leads to the false result at the end.
				QlmProduct qlmProduct = qlmContext.ProductGetProduct( productID, majorVersion, minorVersion );
				if( qlmProduct != null && qlmProduct.ProductItems.Count > 0 )
				{
					string[] sampleItemStrings = { "##" };
					string[] itemStrings = argument.Split(sampleItemStrings, StringSplitOptions.RemoveEmptyEntries);
					IQlmProductProperties productProperties = new QlmProductProperties();
					for( int i = 0;  i < itemStrings.Length; i++ )
					{
						var item =  ParseItem( itemStrings[i], qlmProduct.ProductItems, enforce );
						if( item != null )
						{
							productProperties.Add( item );
						}
					}
					// Serialized even when no item matched, so true can come with an empty
					// property set.
					serializeProperties = productProperties.Serialize();
					return true;
				}
			}
			catch( Exception  )
			{

			}
			return false;
		}

		/// <summary>
		/// Reads one item written as first;second=value with an optional third '=' part holding a
		/// date. Returns the property found by productProperties.Get after applying the value, date
		/// and enforce setting. It returns null when the text has fewer than two '='-parts, when
		/// the left side does not split into exactly two ';'-parts, or when no such property
		/// exists.
		/// </summary>
		public static IQlmProductProperty ParseItem( string item, QlmProductProperties productProperties, EProductPropertyEnforce enforce)
		{
			IQlmProductProperty itemProperty = null;
			string[] itemSplitters = { "=" };
			string[] nameValues = item.Split(itemSplitters, StringSplitOptions.RemoveEmptyEntries);
			if( nameValues.Length >= 2 )
			{
				string[] valueSplitters = { ";" };
				string[] names = nameValues[0].Split(valueSplitters, StringSplitOptions.RemoveEmptyEntries);
				if( names.Length == 2 )
				{
					itemProperty = productProperties.Get(names[0], names[1]);
					if( itemProperty != null )
					{
						try
						{
							string name = nameValues[1];
							// For boolean-typed properties, a leading '+' or '-' sets Increment or
							// Decrement and is stripped, so "+1" sets Increment and passes "1";
							// other types keep the sign in the value.
							if( String.Compare(itemProperty.PropertyType, QlmLicenseConstants.PropertyTypeBoolean) == 0)
							{
								if( name[0] == '+')
								{
									itemProperty.SetOperation( EProductPropertyOperation.Increment );
									name = name.Substring(1);
								}
								else if( name[0] == '-')
								{
									itemProperty.SetOperation( EProductPropertyOperation.Decrement );
									name = name.Substring(1);
								}
							}
							itemProperty.SetReportEventValue(name);
							// The date is read only when there are exactly three parts, so a
							// fourth '=' part causes the date to be ignored.
							if( nameValues.Length == 3 )
							{
								try
								{
									// Tried first with the invariant culture and then with en-US.
									// If both fail, the outer catch skips the enforce step, but
									// the property is still returned with its value set.
									itemProperty.SetExpiryDate(DateTime.Parse( nameValues[2], System.Globalization.CultureInfo.InvariantCulture ) );
								}
								catch
								{
									itemProperty.SetExpiryDate(DateTime.Parse( nameValues[2], System.Globalization.CultureInfo.GetCultureInfo("en-us") ) );
								}
							}
							// NotSet leaves the property's existing enforce setting alone.
							if( enforce != EProductPropertyEnforce.NotSet)
							{
								itemProperty.SetEnforce(enforce);
							}
						}
						catch
						{
						}
					}
				}
			}
			return itemProperty;
		}

        /// <summary>
        /// Reads a posted form field. Accessing Form throws when the request has no form content
        /// type, and the catch turns that into an empty string. The literal "&amp;quot;" is
        /// replaced with the BITSVAR_DOUBLE_QUOTE constant in any value found, and null is never
        /// returned.
        /// </summary>
        public static string RequestForm(HttpRequest request, string strField)
        {
            string val = string.Empty;
            try
            {
                val = request.Form[strField].ToString();
            }
            catch
            {
                val = string.Empty;
            }
            if( val == null ) val = string.Empty;
            else val = val.Replace("&quot;", QlmLicenseConstants.BITSVAR_DOUBLE_QUOTE);
            return val;
        }

		/// <summary>
		/// The query string comes first, including the "Get" item and the "HTTP_" retry, and the
		/// form second; the result is empty when neither has the field.
		/// </summary>
		public static string RequestGetFieldValue( HttpRequest request, string strField)
		{
			string strRet =  RequestQueryStringEx( request, strField );
			if(String.IsNullOrEmpty(strRet))
			{
				strRet = RequestForm( request, strField );
			}
			return strRet;
		}

		/// <summary>
		/// Returns defaultValue when the field is empty or BoolParser throws.
		/// </summary>
		public static bool RequestGetFieldValue( HttpRequest request, string strField, bool defaultValue )
		{
			bool ret = defaultValue;
			string val = RequestGetFieldValue( request, strField );
			if( !String.IsNullOrEmpty(val) )
			{
				try
				{
					ret = BoolParser.ParseBool(val);
				}
				catch{}
			}
			return ret;
		}

		/// <summary>
		/// Copies each key of nvc into hashArguments unless it is already present, so existing
		/// entries win. Values go in as strings, comma-joined when a key has several values, as the
		/// NameValueCollection indexer returns them. A null key makes ContainsKey throw, and the
		/// catch skips that entry.
		/// </summary>
		public static void TransferNvcToHashtable( NameValueCollection nvc, Hashtable hashArguments)
		{
			foreach(object o in nvc)
			{
				var key = (string)o;
				try
				{
					if(hashArguments.ContainsKey(key) == false)
					{
						hashArguments[key] = nvc[key];
					}
				}
				catch{}
			}
		}

        /// <summary>
        /// Returns a new collection holding nvc1's entries plus the nvc2 keys whose value in the
        /// copy is null, so nvc1 wins on shared keys. If either argument is null the other is
        /// returned itself rather than a copy, and two nulls give null.
        /// </summary>
        public static NameValueCollection MergeNamedValueCollection( NameValueCollection nvc1, NameValueCollection nvc2)
        {
            if( nvc1 == null ) return nvc2;
            if( nvc2 == null ) return nvc1;
            var namedValueCollection = new NameValueCollection( nvc1 );
            foreach(object o in nvc2)
            {
                var key = (string)o;
                // A key present in nvc1 with a null value counts as missing and is filled from
                // nvc2.
                if( namedValueCollection[key] == null)
                {
                    namedValueCollection[key] = nvc2[key];
                }
            }
            return namedValueCollection;
        }
	}
}
