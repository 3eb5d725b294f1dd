/*
 * Defines plain request payloads. Each class holds one private backing field per value and exposes
 * it through a public get/set property with no checks, conversion or side effects. None declares a
 * constructor, so each gets the implicit public parameterless one. Together with the public
 * read/write properties, that is the shape XmlSerializer needs to create an object and fill it
 * member by member. Members never assigned keep language defaults: null for strings and arrays, 0
 * or false for numbers and flags, DateTime.MinValue for dates. Two classes are extended by
 * inheritance, while the other variants repeat their fields independently.
 */
using System;
using System.Web;
using QlmLicenseLib;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace QlmWebService.Controllers
{
    #region SOAP Payload classes

    /// <summary>
    /// The underscored fields are private, so a serializer working on public members sees only the
    /// property names. Adding a value therefore needs both a field and a matching property.
    /// </summary>
    public class _UpgradeLicenseExRequest
    {
        private string _eActivationKey;
        private int _productID;
        private int _majorVersion;
        private int _minorVersion;
        private string _qlmVersion;
        /// <summary>
        /// Held as an int array here, while the trial-key and expiry-date requests carry features
        /// as a string, so moving values between them needs a conversion. The setter stores the
        /// array reference, so later changes to the caller's array show through this property.
        /// </summary>
        private int[] _features;
        /// <summary>
        /// DateTime is a value type and cannot be null. A request that never sets it holds
        /// DateTime.MinValue, which looks the same as an explicit MinValue.
        /// </summary>
        private DateTime _dtExpiry;
        /// <summary>
        /// Left unset this reads 0, so a zero duration and a missing one look the same.
        /// </summary>
        private int _expiryDuration;
        private string _comment;

        public string eActivationKey { get { return _eActivationKey; } set { _eActivationKey = value; } }
        public int productID { get { return _productID; } set { _productID = value; } }
        public int majorVersion { get { return _majorVersion; } set { _majorVersion = value; } }
        public int minorVersion { get { return _minorVersion; } set { _minorVersion = value; } }
        public string qlmVersion { get { return _qlmVersion; } set { _qlmVersion = value; } }
        public int[] features { get { return _features; } set { _features = value; } }
        public DateTime dtExpiry { get { return _dtExpiry; } set { _dtExpiry = value; } }
        public int expiryDuration { get { return _expiryDuration; } set { _expiryDuration = value; } }
        public string comment { get { return _comment; } set { _comment = value; } }
    }


    /// <summary>
    /// Groups one log entry's values side by side with no validation. A null or empty category or
    /// details is stored exactly as given.
    /// </summary>
    public class _RemoteLogEventRequest
    {
        private string _eSource;
        private int _eventID;
        private QlmEventType _type;
        private string _category;
        private string _details;

        public string eSource { get { return _eSource; } set { _eSource = value; } }
        public int eventID { get { return _eventID; } set { _eventID = value; } }
        public QlmEventType type { get { return _type; } set { _type = value; } }
        public string category { get { return _category; } set { _category = value; } }
        public string details { get { return _details; } set { _details = value; } }
    }



    /// <summary>
    /// Has the same two members as _AddUserEx4Request plus createUserAccount, but is declared
    /// separately rather than derived. A change to one class does not reach the other.
    /// </summary>
    public class _AddUserEx5Request
    {
        private QlmCustomerInfo _customerInfo;
        /// <summary>
        /// Both flags default to false when a caller omits them.
        /// </summary>
        private bool _updateIfExists;
        private bool _createUserAccount;

        public QlmCustomerInfo customerInfo { get { return _customerInfo; } set { _customerInfo = value; } }
        public bool updateIfExists { get { return _updateIfExists; } set { _updateIfExists = value; } }
        public bool createUserAccount { get { return _createUserAccount; } set { _createUserAccount = value; } }
    }

    public class _AddUserEx4Request
    {
        private QlmCustomerInfo _customerInfo;
        private bool _updateIfExists;

        public QlmCustomerInfo customerInfo { get { return _customerInfo; } set { _customerInfo = value; } }
        public bool updateIfExists { get { return _updateIfExists; } set { _updateIfExists = value; } }
    }

    /// <summary>
    /// Pairs an email string with a customer record. The two are stored independently, so nothing
    /// here keeps ePreviousEmail consistent with anything inside customerInfo.
    /// </summary>
    public class _UpdateUserEx4Request
    {
        private string _ePreviousEmail;
        private QlmCustomerInfo _customerInfo;

        public string ePreviousEmail { get { return _ePreviousEmail; } set { _ePreviousEmail = value; } }
        public QlmCustomerInfo customerInfo { get { return _customerInfo; } set { _customerInfo = value; } }
    }

    /// <summary>
    /// Each member is stored as given, and either may be left at its default without any error at
    /// this level.
    /// </summary>
    public class _ActivateLicenseKeyFromArgsRequest
    {
        private string _eActivationKey;
        private QlmArguments _qlmArguments;

        public string eActivationKey { get { return _eActivationKey; } set { _eActivationKey = value; } }
        public QlmArguments qlmArguments { get { return _qlmArguments; } set { _qlmArguments = value; } }
    }

    public class _CreateActivationKeyFromArgsRequest
    {
        private string _eEmail;
        private QlmArguments _qlmArguments;

        public string eEmail { get { return _eEmail; } set { _eEmail = value; } }
        public QlmArguments qlmArguments { get { return _qlmArguments; } set { _qlmArguments = value; } }
    }

    /// <summary>
    /// licenseModel is typed ELicenseModel here, but _CreateActivationKeyWithExpiryDateEx4Request
    /// carries licenseModel as a plain int.
    /// </summary>
    public class _GetNonInstalledOrdersCountRequest
    {
        private ELicenseModel _licenseModel;
        /// <summary>
        /// No check keeps minDate at or before maxDate. Either date left unset holds
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _minDate;
        private DateTime _maxDate;

        public ELicenseModel licenseModel { get { return _licenseModel; } set { _licenseModel = value; } }
        public DateTime minDate { get { return _minDate; } set { _minDate = value; } }
        public DateTime maxDate { get { return _maxDate; } set { _maxDate = value; } }
    }

    /// <summary>
    /// Has the same single string member as _UploadServerPropertiesRequest, but the two are
    /// distinct types and cannot stand in for each other where a specific type is expected.
    /// </summary>
    public class _UploadComputerPropertiesRequest
    {
        private string _ePropertiesXml;
        public string ePropertiesXml { get { return _ePropertiesXml; } set { _ePropertiesXml = value; } }
    }

    /// <summary>
    /// This is the largest of three product-upload payloads. _UploadProductsRequest has
    /// eProductsXml and updatedUtcDate, _UploadProductsExRequest renames the XML member to
    /// productsXml and adds eVersion, and this class adds overwrite. None derives from another, so
    /// an edit must be repeated in each class it applies to.
    /// </summary>
    public class _UploadProductsEx2Request
    {
        private string _eVersion;
        private string _productsXml;
        private DateTime _updatedUtcDate;
        /// <summary>
        /// Defaults to false when not supplied.
        /// </summary>
        private bool _overwrite;
        public string eVersion { get { return _eVersion; } set { _eVersion = value; } }
        public string productsXml { get { return _productsXml; } set { _productsXml = value; } }
        public DateTime updatedUtcDate { get { return _updatedUtcDate; } set { _updatedUtcDate = value; } }
        public bool overwrite { get { return _overwrite; } set { _overwrite = value; } }
    }

    public class _UploadProductsExRequest
    {
        private string _eVersion;
        private string _productsXml;
        private DateTime _updatedUtcDate;
        public string eVersion { get { return _eVersion; } set { _eVersion = value; } }
        public string productsXml { get { return _productsXml; } set { _productsXml = value; } }
        public DateTime updatedUtcDate { get { return _updatedUtcDate; } set { _updatedUtcDate = value; } }
    }

    /// <summary>
    /// The XML member here is named eProductsXml, unlike productsXml in the two larger
    /// product-upload classes. Code that maps members by name must use the name of the class in
    /// hand.
    /// </summary>
    public class _UploadProductsRequest
    {
        private string _eProductsXml;
        /// <summary>
        /// The property accepts a DateTime of any Kind. Nothing here converts it to UTC despite the
        /// member name.
        /// </summary>
        private DateTime _updatedUtcDate;
        public string eProductsXml { get { return _eProductsXml; } set { _eProductsXml = value; } }
        public DateTime updatedUtcDate { get { return _updatedUtcDate; } set { _updatedUtcDate = value; } }
    }

    /// <summary>
    /// Holds a single XML string with no date, unlike the product, affiliate, organization and
    /// vendor uploads.
    /// </summary>
    public class _UploadQueriesRequest
    {
        private string _eQueriesXml;
        public string eQueriesXml { get { return _eQueriesXml; } set { _eQueriesXml = value; } }
    }

    public class _UploadServerPropertiesRequest
    {
        private string _ePropertiesXml;
        public string ePropertiesXml { get { return _ePropertiesXml; } set { _ePropertiesXml = value; } }
    }

    public class _UploadUserAccountsRequest
    {
        private string _eUserAccountsXml;
        public string eUserAccountsXml { get { return _eUserAccountsXml; } set { _eUserAccountsXml = value; } }
    }

    /// <summary>
    /// Holds one opaque string. Its content is not parsed or checked at this level.
    /// </summary>
    public class _DownloadUserAccountsRequest
    {
        private string _eRequestData;
        public string eRequestData { get { return _eRequestData; } set { _eRequestData = value; } }
    }

    /// <summary>
    /// Has the same XML-plus-date shape as the organization and vendor uploads, each declared
    /// separately.
    /// </summary>
    public class _UploadAffiliatesRequest
    {
        private string _eAffiliatesXml;
        private DateTime _updatedUtcDate;
        public string eAffiliatesXml { get { return _eAffiliatesXml; } set { _eAffiliatesXml = value; } }
        public DateTime updatedUtcDate { get { return _updatedUtcDate; } set { _updatedUtcDate = value; } }
    }

    /// <summary>
    /// updatedUtcDate is stored with whatever DateTime.Kind the caller supplies.
    /// </summary>
    public class _UploadOrganizationsRequest
    {
        private string _eOrganizationsXml;
        private DateTime _updatedUtcDate;
        public string eOrganizationsXml { get { return _eOrganizationsXml; } set { _eOrganizationsXml = value; } }
        public DateTime updatedUtcDate { get { return _updatedUtcDate; } set { _updatedUtcDate = value; } }
    }

    /// <summary>
    /// The string is stored unparsed, so malformed XML is not detected here.
    /// </summary>
    public class _UploadVendorsRequest
    {
        private string _eVendorsXml;
        private DateTime _updatedUtcDate;
        public string eVendorsXml { get { return _eVendorsXml; } set { _eVendorsXml = value; } }
        public DateTime updatedUtcDate { get { return _updatedUtcDate; } set { _updatedUtcDate = value; } }
    }

    /// <summary>
    /// Has a single XML string and, unlike most upload payloads here, carries no updatedUtcDate.
    /// </summary>
    public class _UploadECommerceProvidersRequest
    {
        private string _eProvidersXml;
        public string eProvidersXml { get { return _eProvidersXml; } set { _eProvidersXml = value; } }
    }

    // _ValidateLicenseKeyRequest
    public class _ValidateLicenseKeyRequest
    {
        /// <summary>
        /// Heads a three-level chain. _ValidateLicenseKeyExRequest adds product, version and two
        /// flags, and _ValidateLicenseKeyExRequest2 adds aLogUserData1. An instance of either
        /// derived class can be used wherever this type is expected.
        /// </summary>
        private string _activationKey;
        private string _computerKey;
        private string _computerID;
        private string _computerName;
        private string _qlmVersion;
        private string _userData1;
        private string _affiliateID;
        /// <summary>
        /// Every member of this base class is a string, so numeric-looking values such as
        /// affiliateID are kept as text.
        /// </summary>
        private string _email;

        public string activationKey { get { return _activationKey; } set { _activationKey = value; } }
        public string computerKey { get { return _computerKey; } set { _computerKey = value; } }
        public string computerID { get { return _computerID; } set { _computerID = value; } }
        public string computerName { get { return _computerName; } set { _computerName = value; } }
        public string qlmVersion { get { return _qlmVersion; } set { _qlmVersion = value; } }
        public string userData1 { get { return _userData1; } set { _userData1 = value; } }
        public string affiliateID { get { return _affiliateID; } set { _affiliateID = value; } }
        public string email { get { return _email; } set { _email = value; } }
    }

    // _ValidateLicenseKeyExRequest
    public class _ValidateLicenseKeyExRequest : _ValidateLicenseKeyRequest
    {
        /// <summary>
        /// These fields are private, so subclasses such as _ValidateLicenseKeyExRequest2 reach them
        /// only through the public properties.
        /// </summary>
        private int _productID;
        private int _majorVersion;
        private int _minorVersion;
        /// <summary>
        /// Both flags default to false when not set.
        /// </summary>
        private bool _oaep;
        private bool _sign;

        public int productID { get { return _productID; } set { _productID = value; } }
        public int majorVersion { get { return _majorVersion; } set { _majorVersion = value; } }
        public int minorVersion { get { return _minorVersion; } set { _minorVersion = value; } }
        public bool oaep { get { return _oaep; } set { _oaep = value; } }
        public bool sign { get { return _sign; } set { _sign = value; } }
    }

    // _ValidateLicenseKeyExRequest2
    public class _ValidateLicenseKeyExRequest2 : _ValidateLicenseKeyExRequest
    {
        /// <summary>
        /// This is the only member this level adds. All other values come from the two base
        /// classes.
        /// </summary>
        private string _aLogUserData1;
        public string aLogUserData1 { get { return _aLogUserData1; } set { _aLogUserData1 = value; } }
    }

    /// <summary>
    /// Heads a two-level chain. _CreateComputerBoundTrialKeyExRequest adds only qlmVersion.
    /// </summary>
    public class _CreateComputerBoundTrialKeyRequest
    {
        /// <summary>
        /// Spelled eComputerid with a lowercase id, unlike computerID in
        /// _ValidateLicenseKeyRequest. Code that maps members by name must match this exact casing.
        /// </summary>
        private string _eComputerid;
        private string _computerName;
        private int _productID;
        private int _majorVersion;
        private int _minorVersion;
        private string _email;
        /// <summary>
        /// Features are carried as a string here rather than the int array used by
        /// _UpgradeLicenseExRequest.
        /// </summary>
        private string _features;
        private string _affiliateID;
        private string _userData1;

        public string eComputerid { get { return _eComputerid; } set { _eComputerid = value; } }
        public string computerName { get { return _computerName; } set { _computerName = value; } }
        public int productID { get { return _productID; } set { _productID = value; } }
        public int majorVersion { get { return _majorVersion; } set { _majorVersion = value; } }
        public int minorVersion { get { return _minorVersion; } set { _minorVersion = value; } }
        public string email { get { return _email; } set { _email = value; } }
        public string features { get { return _features; } set { _features = value; } }
        public string affiliateID { get { return _affiliateID; } set { _affiliateID = value; } }
        public string userData1 { get { return _userData1; } set { _userData1 = value; } }
    }

    /// <summary>
    /// Inherits all nine members of _CreateComputerBoundTrialKeyRequest, and instances can be
    /// passed where that base type is expected.
    /// </summary>
    public class _CreateComputerBoundTrialKeyExRequest : _CreateComputerBoundTrialKeyRequest
    {
        private string _qlmVersion;
        public string qlmVersion { get { return _qlmVersion; } set { _qlmVersion = value; } }
    }

    /// <summary>
    /// This flat payload has eighteen members and no base class. It repeats several names from
    /// other requests, such as productID, features and licenseModel, without sharing their
    /// declarations.
    /// </summary>
    public class _CreateActivationKeyWithExpiryDateEx4Request
    {
        private string _eEmail;
        private int _productID;
        private int _majorVersion;
        private int _minorVersion;
        private string _features;
        /// <summary>
        /// The counts default to 0 and have no range check, so zero or negative values are stored
        /// unchanged.
        /// </summary>
        private int _numKeysToCreate;
        private int _quantity;
        private int _numFloatingSeats;
        /// <summary>
        /// Defaults to false when not supplied.
        /// </summary>
        private bool _useMultipleActivationsKey;
        private string _qlmVersion;
        private string _vendor;
        private string _userData1;
        private string _affiliateID;
        /// <summary>
        /// expiryDate and expiryDuration are independent. Nothing here makes them exclusive, and an
        /// unset expiryDate holds DateTime.MinValue while an unset duration is 0.
        /// </summary>
        private DateTime _expiryDate;
        private int _expiryDuration;
        /// <summary>
        /// Both flags default to false when not supplied.
        /// </summary>
        private bool _maintenance;
        private bool _generic;
        /// <summary>
        /// Held as an int, whereas _GetNonInstalledOrdersCountRequest uses the ELicenseModel type.
        /// Any integer is accepted here.
        /// </summary>
        private int _licenseModel;

        public string eEmail { get { return _eEmail; } set { _eEmail = value; } }
        public int productID { get { return _productID; } set { _productID = value; } }
        public int majorVersion { get { return _majorVersion; } set { _majorVersion = value; } }
        public int minorVersion { get { return _minorVersion; } set { _minorVersion = value; } }
        public string features { get { return _features; } set { _features = value; } }
        public int numKeysToCreate { get { return _numKeysToCreate; } set { _numKeysToCreate = value; } }
        public int quantity { get { return _quantity; } set { _quantity = value; } }
        public int numFloatingSeats { get { return _numFloatingSeats; } set { _numFloatingSeats = value; } }
        public bool useMultipleActivationsKey { get { return _useMultipleActivationsKey; } set { _useMultipleActivationsKey = value; } }
        public string qlmVersion { get { return _qlmVersion; } set { _qlmVersion = value; } }
        public string vendor { get { return _vendor; } set { _vendor = value; } }
        public string userData1 { get { return _userData1; } set { _userData1 = value; } }
        public string affiliateID { get { return _affiliateID; } set { _affiliateID = value; } }
        public DateTime expiryDate { get { return _expiryDate; } set { _expiryDate = value; } }
        public int expiryDuration { get { return _expiryDuration; } set { _expiryDuration = value; } }
        public bool maintenance { get { return _maintenance; } set { _maintenance = value; } }
        public bool generic { get { return _generic; } set { _generic = value; } }
        public int licenseModel { get { return _licenseModel; } set { _licenseModel = value; } }
    }
    #endregion
}
