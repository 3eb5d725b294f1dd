/*
 * Plain holders for SOAP request bodies: each class only stores values through public get/set
 * properties over a private field or an auto-property, with no checks. Nulls, empty strings and
 * out-of-range numbers therefore pass through exactly as the caller set them. Several "Ex" classes
 * inherit a base request and add one member, so they carry every base property too. Look-alike
 * requests such as the mobile session ones are separate classes and must each be changed on their
 * own. Fields never set keep their defaults: null for strings, arrays and objects, 0 for int and
 * false for bool. Only one property carries an XML attribute; under XmlSerializer every other
 * property is written under its own name, so renaming a property changes the element a client must
 * send.
 */
using QlmLicenseLib;

namespace QlmWebService.Model.SOAP
{
	/// <summary>
	/// Both strings are stored as given; nothing here parses or checks the text of filter or
	/// eTable.
	/// </summary>
	public class GetCustomersEmailsRequest
	{
		private string _table;
		private string _filter;

		public string eTable
		{
			get
			{
				return _table;
			}
			set
			{
				_table = value;
			}
		}

		public string filter
		{
			get
			{
				return _filter;
			}
			set
			{
				_filter = value;
			}
		}
	}
	/// <summary>
	/// The field name, operator and value are kept as three separate strings and are never combined
	/// or validated here, so any operator text is stored as sent.
	/// </summary>
	public class GetCustomersInfoRequest
	{
		private string _fieldName;
		private string _fieldOperator;
		private string _fieldValue;

		public string eFieldName
		{
			get
			{
				return _fieldName;
			}
			set
			{
				_fieldName = value;
			}
		}

		public string fieldOperator
		{
			get
			{
				return _fieldOperator;
			}
			set
			{
				_fieldOperator = value;
			}
		}

		public string fieldValue
		{
			get
			{
				return _fieldValue;
			}
			set
			{
				_fieldValue = value;
			}
		}
	}
	/// <summary>
	/// Has no members, so an instance holds no input and every instance is alike.
	/// </summary>
	public class GetCustomersSchemaRequest
	{
	}
	public class GetDashboardInfoRequest
	{
		private string _customSearch;
		/// <summary>
		/// Both period values default to 0 when the caller does not set them, and no range is
		/// enforced, so negative numbers are kept as they are.
		/// </summary>
		private int _recentOrdersPeriod;
		private int _upcomingRenewalsPeriod;

		public string eCustomSearch
		{
			get
			{
				return _customSearch;
			}
			set
			{
				_customSearch = value;
			}
		}

		public int recentOrdersPeriod
		{
			get
			{
				return _recentOrdersPeriod;
			}
			set
			{
				_recentOrdersPeriod = value;
			}
		}

		public int upcomingRenewalsPeriod
		{
			get
			{
				return _upcomingRenewalsPeriod;
			}
			set
			{
				_upcomingRenewalsPeriod = value;
			}
		}
	}
	/// <summary>
	/// Inherits eCustomSearch and both period values; under XmlSerializer the base-class members
	/// are written before affiliateID.
	/// </summary>
	public class GetDashboardInfoExRequest : GetDashboardInfoRequest
	{
		private string _affiliateID;

		public string affiliateID
		{
			get
			{
				return _affiliateID;
			}
			set
			{
				_affiliateID = value;
			}
		}
	}
	/// <summary>
	/// Uses auto-properties instead of explicit backing fields, which gives the same plain get and
	/// set behaviour as the other classes.
	/// </summary>
	public class GetDashboardLicenseInfoRequest
	{
		public string eActivationKey { get; set; }

		public string computerKey { get; set; }

		public string computerID { get; set; }
	}
	/// <summary>
	/// Adds only affiliateID on top of the three inherited strings, in the same way
	/// GetDashboardInfoExRequest extends its base.
	/// </summary>
	public class GetDashboardLicenseInfoExRequest : GetDashboardLicenseInfoRequest
	{
		public string affiliateID { get; set; }
	}
	/// <summary>
	/// Like the other empty request classes in this file, it has no members, so adding a property
	/// here affects only this one request type.
	/// </summary>
	public class GetLicensesHttpRequest
	{
	}
	public class GetRecentOrdersHttpRequest
	{
	}
	public class PingHttpRequest
	{
	}
	public class ReleaseLicenseHttpRequest
	{
	}
	public class ReleasePortalCALRequest
	{
		private string _portalLicenseKey;

		public string ePortalLicenseKey
		{
			get
			{
				return _portalLicenseKey;
			}
			set
			{
				_portalLicenseKey = value;
			}
		}
	}
	/// <summary>
	/// Adds nothing to its base, so it carries exactly ePortalLicenseKey, and any property later
	/// added to ReleasePortalCALRequest also appears here.
	/// </summary>
	public class ReleasePortalLicenseKeyRequest : ReleasePortalCALRequest
	{
	}
	/// <summary>
	/// The type property uses QlmLicenseLib.QlmEventType, so the values it can hold are set by that
	/// library type and not by this class.
	/// </summary>
	public class RemoteLogEventRequest
	{
		private string _source;
		/// <summary>
		/// eventID reads as 0 when it is never set.
		/// </summary>
		private int _eventID;
		private QlmLicenseLib.QlmEventType _type;
		private string _category;
		private string _details;

		public string eSource
		{
			get
			{
				return _source;
			}
			set
			{
				_source = value;
			}
		}

		public int eventID
		{
			get
			{
				return _eventID;
			}
			set
			{
				_eventID = value;
			}
		}

		public QlmLicenseLib.QlmEventType type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		public string category
		{
			get
			{
				return _category;
			}
			set
			{
				_category = value;
			}
		}

		public string details
		{
			get
			{
				return _details;
			}
			set
			{
				_details = value;
			}
		}
	}
	public class RenewSubscriptionHttpRequest
	{
	}
	public class RequestAuthorizationCodeForActivationHttpRequest
	{
	}
	public class RetrieveActivationKeyHttpRequest
	{
	}
	public class RevokeLicenseHttpRequest
	{
	}
	public class SubscribeToMailListHttpRequest
	{
	}
	public class UnacrhiveLicensesRequest
	{
		/// <summary>
		/// The value is a single string; this class does not split, trim or count its contents.
		/// </summary>
		private string _activationKeys;

		public string eActivationKeys
		{
			get
			{
				return _activationKeys;
			}
			set
			{
				_activationKeys = value;
			}
		}
	}
	public class UnlockUserAccountRequest
	{
		private string _userAccount;

		public string userAccount
		{
			get
			{
				return _userAccount;
			}
			set
			{
				_userAccount = value;
			}
		}
	}
	/// <summary>
	/// Pairs an organization with a customerEmail; UpdateCustomersOrganizationByDomainRequest is a
	/// separate class that holds only eOrganization.
	/// </summary>
	public class UpdateCustomerOrganizationRequest
	{
		private string _organization;
		private string _customerEmail;

		public string eOrganization
		{
			get
			{
				return _organization;
			}
			set
			{
				_organization = value;
			}
		}

		public string customerEmail
		{
			get
			{
				return _customerEmail;
			}
			set
			{
				_customerEmail = value;
			}
		}
	}
	public class UpdateCustomersOrganizationByDomainRequest
	{
		private string _organization;

		public string eOrganization
		{
			get
			{
				return _organization;
			}
			set
			{
				_organization = value;
			}
		}
	}
	public class UpdateDataSetRequest
	{
		private string _table;
		/// <summary>
		/// The getter returns the stored array reference itself, so changing the array's bytes
		/// after assignment changes what this request holds; under XmlSerializer a byte array is
		/// written as base64 text.
		/// </summary>
		private byte[] _compressedDataSet;

		public string eTable
		{
			get
			{
				return _table;
			}
			set
			{
				_table = value;
			}
		}

		public byte[] compressedDataSet
		{
			get
			{
				return _compressedDataSet;
			}
			set
			{
				_compressedDataSet = value;
			}
		}
	}
	/// <summary>
	/// append defaults to false when not set; the inherited eTable and compressedDataSet behave
	/// exactly as in the base class.
	/// </summary>
	public class UpdateDataSetExRequest : UpdateDataSetRequest
	{
		private bool _append;

		public bool append
		{
			get
			{
				return _append;
			}
			set
			{
				_append = value;
			}
		}
	}
	public class UpdateLicenseHttpRequest
	{
	}
	public class UpdatePrivacyConsentHttpRequest
	{
	}
	public class ValidateLicenseHttpRequest
	{
	}
	public class CreateActivationKeyFromArgsRequest
	{
		private string _email;
		/// <summary>
		/// Stores a reference to the caller's QlmArguments object, so later changes to that object
		/// are visible through this request.
		/// </summary>
		private QlmArguments _qlmArguments;

		public string eEmail
		{
			get
			{
				return _email;
			}
			set
			{
				_email = value;
			}
		}

		public QlmArguments qlmArguments
		{
			get
			{
				return _qlmArguments;
			}
			set
			{
				_qlmArguments = value;
			}
		}
	}
	/// <summary>
	/// A flat request with fifteen independent fields and no base class; unset ints such as
	/// productID, majorVersion, minorVersion and computerType read as 0, and both bools read as
	/// false.
	/// </summary>
	public class ActivateKeyForUserEx5Request
	{
		private string _activationKey;
		private string _email;
		private string _pcid;
		private string _computerName;
		private int _productID;
		private int _majorVersion;
		private int _minorVersion;
		private string _qlmVersion;
		private string _userData1;
		private string _affiliateID;
		private int _computerType;
		private bool _privacyConsent;
		private string _clientVersion;
		private bool _incrementActivationCount;
		/// <summary>
		/// enforceProductProperties is a string, not a bool, so any text is accepted and nothing in
		/// this class interprets it.
		/// </summary>
		private string _enforceProductProperties;

		public string eActivationKey
		{
			get
			{
				return _activationKey;
			}
			set
			{
				_activationKey = value;
			}
		}

		public string email
		{
			get
			{
				return _email;
			}
			set
			{
				_email = value;
			}
		}

		public string pcid
		{
			get
			{
				return _pcid;
			}
			set
			{
				_pcid = value;
			}
		}

		public string computerName
		{
			get
			{
				return _computerName;
			}
			set
			{
				_computerName = value;
			}
		}

		public int productID
		{
			get
			{
				return _productID;
			}
			set
			{
				_productID = value;
			}
		}

		public int majorVersion
		{
			get
			{
				return _majorVersion;
			}
			set
			{
				_majorVersion = value;
			}
		}

		public int minorVersion
		{
			get
			{
				return _minorVersion;
			}
			set
			{
				_minorVersion = value;
			}
		}

		public string qlmVersion
		{
			get
			{
				return _qlmVersion;
			}
			set
			{
				_qlmVersion = value;
			}
		}

		public string userData1
		{
			get
			{
				return _userData1;
			}
			set
			{
				_userData1 = value;
			}
		}

		public string affiliateID
		{
			get
			{
				return _affiliateID;
			}
			set
			{
				_affiliateID = value;
			}
		}

		public int computerType
		{
			get
			{
				return _computerType;
			}
			set
			{
				_computerType = value;
			}
		}

		public bool privacyConsent
		{
			get
			{
				return _privacyConsent;
			}
			set
			{
				_privacyConsent = value;
			}
		}

		public string clientVersion
		{
			get
			{
				return _clientVersion;
			}
			set
			{
				_clientVersion = value;
			}
		}

		public bool incrementActivationCount
		{
			get
			{
				return _incrementActivationCount;
			}
			set
			{
				_incrementActivationCount = value;
			}
		}

		public string enforceProductProperties
		{
			get
			{
				return _enforceProductProperties;
			}
			set
			{
				_enforceProductProperties = value;
			}
		}
	}
	public class ActivateLicenseKeyFromArgsRequest
	{
		private string _activationKey;
		/// <summary>
		/// As in CreateActivationKeyFromArgsRequest, the QlmArguments object is stored by
		/// reference, not copied.
		/// </summary>
		private QlmArguments _qlmArguments;

		public string eActivationKey
		{
			get
			{
				return _activationKey;
			}
			set
			{
				_activationKey = value;
			}
		}

		public QlmArguments qlmArguments
		{
			get
			{
				return _qlmArguments;
			}
			set
			{
				_qlmArguments = value;
			}
		}
	}
	/// <summary>
	/// The password is held in a plain string field with no masking. Its property name is
	/// capitalized, unlike the other properties in this file; on the wire it is the clients' ePwd.
	/// </summary>
	public class AuthenticateUserRequest
	{
		private string _username;
		private string _password;

		public string username
		{
			get
			{
				return _username;
			}
			set
			{
				_username = value;
			}
		}

		/// <summary>
		/// Because this attribute fixes the element name, renaming the C# property leaves the
		/// serialized name unchanged; removing the attribute would make the element name Password.
		/// </summary>
		[System.Xml.Serialization.XmlElement("ePwd")]
		public string Password
		{
			get
			{
				return _password;
			}
			set
			{
				_password = value;
			}
		}
	}
	/// <summary>
	/// All five values are plain string auto-properties; xmlData is kept as raw text and not parsed
	/// here.
	/// </summary>
	public class UpdateLicenseInfoEx2Request
	{
		public string eActivationKey { get; set; }

		public string xmlData { get; set; }

		public string tableName { get; set; }

		public string filter { get; set; }

		public string qlmVersion { get; set; }
	}
	public class GetUserGroupRequest
	{
		private string _username;

		public string eUsername
		{
			get
			{
				return _username;
			}
			set
			{
				_username = value;
			}
		}
	}
	/// <summary>
	/// eXmlVersionInformation is stored as raw text, and productID, majorVersion and minorVersion
	/// each default to 0 when unset.
	/// </summary>
	public class UpdateProductLatestVersionInformationRequest
	{
		private string _xmlVersionInformation;
		private int _productID;
		private int _majorVersion;
		private int _minorVersion;

		public string eXmlVersionInformation
		{
			get
			{
				return _xmlVersionInformation;
			}
			set
			{
				_xmlVersionInformation = value;
			}
		}

		public int productID
		{
			get
			{
				return _productID;
			}
			set
			{
				_productID = value;
			}
		}

		public int majorVersion
		{
			get
			{
				return _majorVersion;
			}
			set
			{
				_majorVersion = value;
			}
		}

		public int minorVersion
		{
			get
			{
				return _minorVersion;
			}
			set
			{
				_minorVersion = value;
			}
		}
	}
	public class DownloadEmailTemplatesNamesRequest
	{
		/// <summary>
		/// eVersion is held as text and is not parsed as a number here.
		/// </summary>
		private string _version;

		public string eVersion
		{
			get
			{
				return _version;
			}
			set
			{
				_version = value;
			}
		}
	}
	/// <summary>
	/// Three independent strings; the template name is stored as given and not checked here.
	/// </summary>
	public class SendMailRequest
	{
		private string _email;
		private string _emailTemplateName;
		private string _activationKey;

		public string eEmail
		{
			get
			{
				return _email;
			}
			set
			{
				_email = value;
			}
		}

		public string emailTemplateName
		{
			get
			{
				return _emailTemplateName;
			}
			set
			{
				_emailTemplateName = value;
			}
		}

		public string activationKey
		{
			get
			{
				return _activationKey;
			}
			set
			{
				_activationKey = value;
			}
		}
	}
	/// <summary>
	/// The features, license XML and operator are three unrelated strings in this class; nothing
	/// here parses the XML or checks the operator.
	/// </summary>
	public class GetDataSetFromFeaturesRequest
	{
		private string _features;
		private string _licenseInfoXml;
		private string _featureOperator;

		public string eFeatures
		{
			get
			{
				return _features;
			}
			set
			{
				_features = value;
			}
		}

		public string licenseInfoXml
		{
			get
			{
				return _licenseInfoXml;
			}
			set
			{
				_licenseInfoXml = value;
			}
		}

		public string featureOperator
		{
			get
			{
				return _featureOperator;
			}
			set
			{
				_featureOperator = value;
			}
		}
	}
	/// <summary>
	/// The password property is named ePassword, not ePwd as in AuthenticateUserRequest, and has no
	/// XML attribute; forceLogin defaults to false.
	/// </summary>
	public class MobileAppLoginRequest
	{
		private string _userName;
		private string _password;
		private string _deviceId;
		private string _deviceName;
		private bool _forceLogin;

		public string userName
		{
			get
			{
				return _userName;
			}
			set
			{
				_userName = value;
			}
		}

		public string ePassword
		{
			get
			{
				return _password;
			}
			set
			{
				_password = value;
			}
		}

		public string deviceId
		{
			get
			{
				return _deviceId;
			}
			set
			{
				_deviceId = value;
			}
		}

		public string deviceName
		{
			get
			{
				return _deviceName;
			}
			set
			{
				_deviceName = value;
			}
		}

		public bool forceLogin
		{
			get
			{
				return _forceLogin;
			}
			set
			{
				_forceLogin = value;
			}
		}
	}
	public class MobileAppVerifySessionRequest
	{
		private string _userName;
		private string _password;
		private string _deviceId;

		public string userName
		{
			get
			{
				return _userName;
			}
			set
			{
				_userName = value;
			}
		}

		public string ePassword
		{
			get
			{
				return _password;
			}
			set
			{
				_password = value;
			}
		}

		public string deviceId
		{
			get
			{
				return _deviceId;
			}
			set
			{
				_deviceId = value;
			}
		}
	}
	/// <summary>
	/// Repeats the fields of MobileAppVerifySessionRequest plus deviceName without inheriting from
	/// it, so a change to one class is not reflected in the other.
	/// </summary>
	public class MobileAppVerifySessionExRequest
	{
		private string _userName;
		private string _password;
		private string _deviceId;
		private string _deviceName;

		public string userName
		{
			get
			{
				return _userName;
			}
			set
			{
				_userName = value;
			}
		}

		public string ePassword
		{
			get
			{
				return _password;
			}
			set
			{
				_password = value;
			}
		}

		public string deviceId
		{
			get
			{
				return _deviceId;
			}
			set
			{
				_deviceId = value;
			}
		}

		public string deviceName
		{
			get
			{
				return _deviceName;
			}
			set
			{
				_deviceName = value;
			}
		}
	}
	/// <summary>
	/// Unlike the login and verify requests, the user name property here is eUserName and there is
	/// no password, only a sessionToken string.
	/// </summary>
	public class MobileAppLogoutRequest
	{
		private string _userName;
		private string _deviceId;
		private string _sessionToken;

		public string eUserName
		{
			get
			{
				return _userName;
			}
			set
			{
				_userName = value;
			}
		}

		public string deviceId
		{
			get
			{
				return _deviceId;
			}
			set
			{
				_deviceId = value;
			}
		}

		public string sessionToken
		{
			get
			{
				return _sessionToken;
			}
			set
			{
				_sessionToken = value;
			}
		}
	}
	/// <summary>
	/// Carries only eUserName, with no device or token fields.
	/// </summary>
	public class MobileAppResetSessionsRequest
	{
		private string _userName;

		public string eUserName
		{
			get
			{
				return _userName;
			}
			set
			{
				_userName = value;
			}
		}
	}
}
